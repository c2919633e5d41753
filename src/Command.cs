/*
 * A queued repair order holds the system, type and part it asks for and its remaining time. Each
 * frame it slides left toward TargetPosition and fills its child Image by Timeout over the maximum
 * given to SetMaxTimeout.
 */
using UnityEngine;
using UnityEngine.UI;

public class Command : MonoBehaviour
{
  public int SystemId { get; set; }
  public SystemType Type { get; set; }
  public PartType PartType { get; set; }
  public float Timeout { get; set; }
  public float TargetPosition { get; set; }

  public float slideSpeed = 400f;

  float _maxTimeout;

  public void SetMaxTimeout(float timeout)
  {
    _maxTimeout = timeout;
  }

  void Update()
  {
    var pos = transform.localPosition;
    // At 400 per second and 0.02 s frames an order moves 8 units a frame, so from 800 it reaches a
    // target of 5 after 100 frames (795 / 8 = 99.4), and Max stops it from overshooting.
    pos.x = System.Math.Max(TargetPosition, pos.x - slideSpeed * Time.deltaTime);
    transform.localPosition = pos;
    GetComponentInChildren<Image>().fillAmount = Timeout / _maxTimeout;
  }
}
