/*
 * Every breakInterval seconds, breaks a functional system chosen at random and queues a repair
 * order for it through the UIManager, carrying its id, type, repair part and commandTimeout.
 * DisableSystem finds a system by id and type and disables it.
 */
using System.Linq;
using UnityEngine;

public class Ship : MonoBehaviour
{
  public ShipSystem[] systems;
  public UIManager uiManager;
  public float breakInterval = 8f;
  public float commandTimeout = 30f;

  private readonly System.Random _rand = new System.Random();
  float _timeSinceBreak;

  void Update()
  {
    _timeSinceBreak += Time.deltaTime;
    if (_timeSinceBreak < breakInterval)
    {
      return;
    }
    // Resetting to 0 drops any time past the interval; with 0.02 s frames, 8 s is about 400
    // frames.
    _timeSinceBreak = 0;

    // When no system is functional, nothing breaks and the wait starts over.
    var system = systems.Where(s => s.SystemState == SystemState.Functional).OrderBy(_ => _rand.Next()).FirstOrDefault();
    if (system)
    {
      system.Break();
      uiManager.AddCommand(system.systemId, system.systemType, system.repairPart, commandTimeout);
    }
  }

  public void DisableSystem(int systemId, SystemType type)
  {
    // First throws InvalidOperationException when no system matches both id and type.
    systems.First(system => system.systemId == systemId && system.systemType == type).Disable();
  }
}
