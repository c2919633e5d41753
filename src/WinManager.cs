/*
 * Shows the win or lose screen by activating it; nothing here hides either one again.
 */
using UnityEngine;

public class WinManager : MonoBehaviour
{
  public GameObject winScreen;
  public GameObject loseScreen;

  public void Win()
  {
    winScreen.SetActive(true);
  }

  public void Lose()
  {
    loseScreen.SetActive(true);
  }
}
