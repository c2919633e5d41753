/*
 * Sets the room light to red while isRed holds and back to its Start colour otherwise, every
 * frame.
 */
using UnityEngine;

public class LightManager : MonoBehaviour
{
  public Light roomLight;
  public bool isRed;

  Color _normalColor;

  void Start()
  {
    _normalColor = roomLight.color;
  }

  void Update()
  {
    roomLight.color = isRed ? Color.red : _normalColor;
  }
}
