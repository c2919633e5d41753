using UnityEngine;
using UnityEngine.UI;

public class MinimapElement : MonoBehaviour
{
  // One per MinimapElementStatus, in its order.
  public Sprite[] statusSprites;

  public void SetStatus(MinimapElementStatus status)
  {
    GetComponent<Image>().sprite = statusSprites[(int)status];
  }
}
