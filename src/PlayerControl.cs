/*
 * Moves the player on the ground plane from the two input axes, remembers the last part it
 * touched, and switches the Animator's Repairing flag on request.
 */
using UnityEngine;

public class PlayerControl : MonoBehaviour
{
  public float speed = 5f;

  public Part CarriedPart { get; private set; }

  void Update()
  {
    // Holding d alone gives axis values (1, 0): 1 * 5 * 0.02 = 0.1 units along x per frame.
    transform.position += new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical")) * speed * Time.deltaTime;
  }

  void OnTriggerEnter(Collider collider)
  {
    var part = collider.gameObject.GetComponent<Part>();
    if (part)
    {
      CarriedPart = part;
    }
  }

  public void RepairAnimationStart()
  {
    GetComponent<Animator>().SetBool("Repairing", true);
  }

  public void RepairAnimationStop()
  {
    GetComponent<Animator>().SetBool("Repairing", false);
  }
}
