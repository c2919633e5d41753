/*
 * Tracks one repairable ship system through the Broken, Functional and Disabled states, and
 * updates its visuals every frame. Update shows the broken props and turns the light red while the
 * system is broken. It also starts a timed repair when a nearby player presses space while
 * carrying the matching part. When the repair finishes, it reports to UIManager, sets the system
 * to Functional and stops the animation. Break and Disable are called from elsewhere to change
 * state, and both reset the repair timer.
 */
using UnityEngine;

public class ShipSystem : MonoBehaviour
{
  public const float RepairTime = 2;

  public SystemState SystemState { get; private set; }

  public SystemType systemType;
  public float interactionRange = 3f;
  public UIManager uiManager;
  public MinimapElement minimapElement;
  public PlayerControl playerControl;
  public int systemId;
  public PartType repairPart;
  public GameObject brokenProps;
  public LightManager lightManager;

  /// <summary>
  /// Seconds left in a running repair; zero means no repair is in progress, so Break cancels a
  /// repair that is under way.
  /// </summary>
  float _timeToRepairCompletion;

  public GameObject shieldCore;

  public void Update()
  {
    if (brokenProps)
    {
      brokenProps.SetActive(SystemState == SystemState.Broken);
    }

    if (lightManager)
    {
      lightManager.isRed = SystemState == SystemState.Broken;
    }

    if (Input.GetKeyDown("space"))
    {
      // Every player collider within interactionRange is checked, but the animation always plays
      // on the playerControl field, not on the character that was found.
      var collidersInRange = Physics.OverlapSphere(transform.position, interactionRange);
      foreach (var collider in collidersInRange)
      {
        var character = collider.gameObject.GetComponent<PlayerControl>();
        if (character)
        {
          var part = character.CarriedPart;
          if (part && part.partType == repairPart && SystemState == SystemState.Broken)
          {
            _timeToRepairCompletion = RepairTime;
            playerControl.RepairAnimationStart();
          }
        }
      }
    }

    if (_timeToRepairCompletion > 0)
    {
      _timeToRepairCompletion -= Time.deltaTime;
    }
    // The repair completes on the frame the countdown drops below zero: at 60 fps, 2 seconds is
    // about 120 frames. The timer is then reset to 0 so this block runs once per repair.
    if (_timeToRepairCompletion < 0)
    {
      _timeToRepairCompletion = 0;

      uiManager.FulfillCommand(systemId, systemType);
      SystemState = SystemState.Functional;
      minimapElement.SetStatus(MinimapElementStatus.Normal);
      playerControl.RepairAnimationStop();
    }
  }

  void OnTriggerEnter(Collider collider)
  {
    if (SystemState == SystemState.Broken)
    {
      var character = collider.gameObject.GetComponent<PlayerControl>();
      if (character)
      {
        var part = character.CarriedPart;
        if (part && part.partType == repairPart)
        {
          uiManager.spaceIndicator.SetActive(true);
        }
      }
    }
  }

  private void OnTriggerExit(Collider collider)
  {
    var character = collider.gameObject.GetComponent<PlayerControl>();
    if (character)
    {
      uiManager.spaceIndicator.SetActive(false);
    }
  }

  public void Break()
  {
    _timeToRepairCompletion = 0;
    minimapElement.SetStatus(MinimapElementStatus.Danger);
    SystemState = SystemState.Broken;

    playerControl.RepairAnimationStop();
  }

  public void Disable()
  {
    _timeToRepairCompletion = 0;
    // Only shields end up Disabled; any other system type is set back to Functional.
    if (systemType == SystemType.Shields)
    {
      SystemState = SystemState.Disabled;

      minimapElement.SetStatus(MinimapElementStatus.Destroyed);

      var particles = shieldCore.GetComponentsInChildren<ParticleSystem>();
      foreach (var particle in particles)
      {
        particle.gameObject.SetActive(false);
      }
    }
    else
    {
      SystemState = SystemState.Functional;
      minimapElement.SetStatus(MinimapElementStatus.Normal);
    }
  }
}
