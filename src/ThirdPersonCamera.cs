/*
 * Orbits the camera around the lookAt target at a fixed distance, turning it with the horizontal
 * input axis.
 */
using UnityEngine;

public class ThirdPersonCamera : MonoBehaviour
{
  public Transform lookAt;
  public Transform camTransform;
  
  public Camera cam;

  private float distance = 10.0f;
  private float currentX = 0.0f;
  private float currentY = 0.0f;
  private float sensivityX = 1.0f;
  private float sensivityY = 1.0f;

  public PlayerControl player;

  void Start()
  {
    camTransform = transform;

    if (cam == null)
    {
      cam = GetComponent<Camera>();
    }
  }

  void Update()
  {
    currentX += Input.GetAxis("Horizontal");
  }

  void LateUpdate()
  {
    Vector3 dir = new Vector3(0, 0, -distance);
    // currentY never changes, so the camera stays level; with currentX at 90, the offset (0,0,-10)
    // becomes (-10,0,0).
    Quaternion rotation = Quaternion.Euler(currentY, currentX, 0);
    camTransform.position = lookAt.position + rotation * dir;
    camTransform.LookAt(lookAt.position);
  }
}
