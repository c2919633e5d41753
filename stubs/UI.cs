// Stand-in for the Unity engine's UI and TMPro parts that the game calls.
namespace UnityEngine.UI
{
  public class Image : Component { public Sprite sprite; public float fillAmount; }
}

namespace TMPro
{
  public class TextMeshProUGUI : UnityEngine.Component { public string text; }
}
