/*
 * Plays the intro briefing at start. Each of the four lines shows in the child TextMeshPro text
 * for waitSeconds, then the whole object is destroyed, so the sequence lasts four times
 * waitSeconds.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class TextWriter : MonoBehaviour
{

  [SerializeField]
  private float waitSeconds;

  string[] Message = {
        "We would like to welcome our new hire to the space base.",
        "As your first assignment, we are under attack by 5 grolz destroyers.",
        "Guns destroy grolz, shields keep you alive.",
        "Good luck!"
    };
  
  TextMeshProUGUI text;

  // Use this for initialization
  void Start()
  {
    text = GetComponentInChildren<TextMeshProUGUI>();
    StartCoroutine(IntroText());
  }

  IEnumerator IntroText()
  {
    text.text = Message[0];
    yield return new WaitForSeconds(waitSeconds);

    text.text = Message[1];
    yield return new WaitForSeconds(waitSeconds);

    text.text = Message[2];
    yield return new WaitForSeconds(waitSeconds);

    text.text = Message[3];
    yield return new WaitForSeconds(waitSeconds);

    // Destroying the object also ends this coroutine and removes the briefing text.
    Destroy(gameObject);

  }
}
