/*
 * Runs the scene headless under xUnit, which makes a new instance for each test, so every test
 * gets a freshly built scene with console output captured for the printed sounds. Time moves only
 * through Game.Play: Until steps one frame per check while holding a key and fails after 20000
 * frames, Broken waits for a system of a given type to break, and Repair walks the player along x
 * to the part, then to the system, and presses space.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// A frame is 0.02 s, so RepairTime is 100 frames.
public class GameTests
{
  readonly System.IO.StringWriter _sounds = new();
  readonly UIManager _ui;
  readonly PlayerControl _player;

  public GameTests()
  {
    Console.SetOut(_sounds);
    Game.Build();
    _ui = Object.FindObjectOfType<UIManager>();
    _player = _ui.ship.systems[0].playerControl;
  }

  static void Until(Func<bool> done, string key = "")
  {
    // The condition is checked before each frame, so no frame is played when it already holds.
    for (var i = 0; !done(); i++, Game.Play(1, key))
      Assert.True(i < 20000);
  }

  static Command[] Orders() => Object.FindObjectsOfType<Command>();

  static string Marker(ShipSystem system) => system.minimapElement.GetComponent<Image>().sprite.name;

  ShipSystem Broken(SystemType type)
  {
    ShipSystem found = null;
    // The lambda stores its match in found while testing it, so the system matched on the last
    // check is returned.
    Until(() => found = _ui.ship.systems.FirstOrDefault(s => s.systemType == type && s.SystemState == SystemState.Broken));
    return found;
  }

  void Repair(ShipSystem system, PartType part)
  {
    // Parts, systems and the player all lie on the x axis, so only x must match. The key is picked
    // once per target, from the side the player starts on, and 0.05 is half the 0.1 units that one
    // walking frame covers.
    foreach (var x in new[] { Object.FindObjectsOfType<Part>()[(int)part].transform.position.x, system.transform.position.x })
      Until(() => MathF.Abs(x - _player.transform.position.x) < 0.05f, x > _player.transform.position.x ? "d" : "a");
    // A single frame, so space counts as newly pressed exactly once.
    Game.Play(1, "space");
  }

  [Fact]
  public void IntroShowsFourMessagesThenLeaves()
  {
    var text = Object.FindObjectOfType<TextMeshProUGUI>();
    var seen = new string[4];
    // With the 100-frame steps below, the first word is sampled at 1, 3, 5 and 7 seconds, and 9
    // seconds have passed by the final check.
    Game.Play(50);
    for (var i = 0; i < 4; i++, Game.Play(100))
      seen[i] = text.text.Split(' ')[0];
    Assert.Equal(new[] { "We", "As", "Guns", "Good" }, seen);
    Assert.Null(Object.FindObjectOfType<TextMeshProUGUI>());
  }

  [Fact]
  public void CameraStaysBehindThePlayerAndTurnsWithTheHorizontalAxis()
  {
    Game.Play(30, "d");
    Assert.Equal("(-2.0, 0.0, -8.7)", Object.FindObjectOfType<ThirdPersonCamera>().transform.position.ToString());
  }

  [Fact]
  public void BreakdownShowsAndItsOrderSlidesIntoTheQueue()
  {
    Until(() => Orders().Length == 1);
    var system = _ui.ship.systems.Single(s => s.SystemState == SystemState.Broken);
    var order = Orders()[0];
    // An order moving 8 units a frame goes from 800 to its target of 5 within the next 100 frames.
    Assert.Equal(800, order.transform.localPosition.x);
    Game.Play(100);
    Assert.Equal(("Danger", true, Color.red, 5f),
      (Marker(system), system.brokenProps.activeInHierarchy, system.lightManager.roomLight.color, order.transform.localPosition.x));
  }

  [Fact]
  public void PlayerCarriesAPartAndOnlyTheMatchingOneShowsTheSpaceIndicator()
  {
    var system = Broken(SystemType.Shields);
    Repair(system, PartType.Circuit);
    Game.Play(110);
    Assert.Equal((PartType.Circuit, false, SystemState.Broken), (_player.CarriedPart.partType, _ui.spaceIndicator.activeInHierarchy, system.SystemState));

    Repair(system, PartType.PowerCell);
    var image = _ui.spaceIndicator.GetComponent<Image>();
    // Counts sprite switches over 130 frames: 2.6 s at 0.25 s per animation frame gives 10.
    Assert.Equal(10, Enumerable.Range(0, 130).Count(_ =>
    {
      var shown = image.sprite;
      Game.Play(1);
      return shown != image.sprite;
    }));
    // Thirty frames of w move the player 3 units along z, past the 2-unit reach of the system.
    Game.Play(30, "w");
    Assert.False(_ui.spaceIndicator.activeInHierarchy);
  }

  [Fact]
  public void RepairFulfilsTheOrderAndWeaponsRepairsDestroyEnemiesUntilWon()
  {
    var system = Broken(SystemType.Weapons);
    var order = Orders().Single(o => o.SystemId == system.systemId);
    // Waits until a newer order is queued behind this one, so more than one order is listed when
    // it is fulfilled.
    Until(() => Orders().Last() != order);
    Repair(system, PartType.Circuit);
    Assert.True(_player.GetComponent<Animator>().bools["Repairing"]);
    Game.Play(102);
    Assert.False(order);
    // The remaining orders' targets step by 165 from 5: three orders give 5, 170 and 335.
    Assert.Equal(Orders().Select((o, i) => i * 165 + 5f), Orders().Select(o => o.TargetPosition));
    Assert.Equal((SystemState.Functional, "Normal", default(Color), 4),
      (system.SystemState, Marker(system), system.lightManager.roomLight.color, _ui.enemiesContainer.transform.childCount));
    Assert.Contains("destroy-enemy", _sounds.ToString());

    var winScreen = Object.FindObjectOfType<WinManager>().winScreen;
    for (var i = 0; _ui.enemiesContainer.transform.childCount > 0; i++)
    {
      Assert.True(i < 10);
      Repair(Broken(SystemType.Weapons), PartType.Circuit);
      Game.Play(102);
    }
    Assert.True(winScreen.activeInHierarchy);
  }

  [Fact]
  public void ExpiredOrdersDisableShieldsForGoodAndCostLivesUntilLost()
  {
    var shields = Broken(SystemType.Shields);
    var loseScreen = Object.FindObjectOfType<WinManager>().loseScreen;
    Repair(shields, PartType.PowerCell);
    // Each Play(1, "space") counts space as newly pressed, so space is pressed again on every
    // frame until a life is lost.
    Until(() => _ui.life == 2, "space");
    Game.Play(100);
    Assert.Equal((SystemState.Disabled, "Destroyed", false, false),
      (shields.SystemState, Marker(shields), shields.shieldCore.transform.GetChild(0).gameObject.activeInHierarchy, loseScreen.activeInHierarchy));
    Until(() => _ui.life == 0);
    Assert.True(loseScreen.activeInHierarchy);

    var weapons = Broken(SystemType.Weapons);
    var order = Orders().Single(o => o.SystemId == weapons.systemId);
    // A Command counts as false once its object is destroyed, so this waits for the order to be
    // removed.
    Until(() => !order);
    Assert.Equal(SystemState.Functional, weapons.SystemState);
  }
}
