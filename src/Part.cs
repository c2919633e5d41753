/*
 * Marks an object as a repair part that the player picks up on touching it.
 */
using UnityEngine;

public class Part : MonoBehaviour
{
  public PartType partType;
}
