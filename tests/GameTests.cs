using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// Plays the start's scene. A frame is 0.02 s, so RepairTime is 100 frames.
public class GameTests
{
  readonly System.IO.StringWriter _sounds = new();
  readonly UIManager _ui;
  readonly PlayerControl _player;

  public GameTests()
  {
    Console.SetOut(_sounds);
    Game.Build();
    Game.Play(1);
    _ui = Object.FindObjectOfType<UIManager>();
    _player = Object.FindObjectOfType<PlayerControl>();
  }

  static void Until(Func<bool> done, string key = "")
  {
    for (var i = 0; !done(); i++)
    {
      Assert.True(i < 20000);
      Game.Play(1, key);
    }
  }

  // The parts lie at the two ends of the line of systems.
  void WalkTo(Component target)
  {
    var x = target.transform.position.x;
    Until(() => MathF.Abs(x - _player.transform.position.x) < 0.05f, x > _player.transform.position.x ? "d" : "a");
  }

  static Part PartOf(PartType type) => Object.FindObjectsOfType<Part>()[(int)type];

  static Command[] Orders() => Object.FindObjectsOfType<Command>();

  static Sprite Marker(ShipSystem system) => system.minimapElement.GetComponent<Image>().sprite;

  ShipSystem Broken(SystemType type)
  {
    ShipSystem found = null;
    Until(() => found = _ui.ship.systems.FirstOrDefault(s => s.systemType == type && s.SystemState == SystemState.Broken));
    return found;
  }

  void Repair(ShipSystem system, PartType part)
  {
    WalkTo(PartOf(part));
    WalkTo(system);
    Game.Play(1, "space");
  }

  [Fact]
  public void IntroShowsFourMessagesThenLeaves()
  {
    var text = Object.FindObjectOfType<TextMeshProUGUI>();
    var seen = new string[4];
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
    var camera = Object.FindObjectOfType<Camera>().transform.position;
    Assert.Equal(new Vector3(3 - 10 * MathF.Sin(MathF.PI / 6), 0, -10 * MathF.Cos(MathF.PI / 6)).ToString(), camera.ToString());
  }

  [Fact]
  public void BreakdownShowsAndItsOrderSlidesIntoTheQueue()
  {
    Until(() => Orders().Length == 1);
    var system = _ui.ship.systems.Single(s => s.SystemState == SystemState.Broken);
    var order = Orders()[0];
    Assert.Equal((800f, system.systemId, system.systemType), (order.transform.localPosition.x, order.SystemId, order.Type));
    Game.Play(100);
    Assert.Equal((system.minimapElement.statusSprites[1], true, Color.red, 5f),
      (Marker(system), system.brokenProps.activeInHierarchy, system.lightManager.roomLight.color, order.transform.localPosition.x));
    Assert.Equal(28f / 30, order.GetComponentInChildren<Image>().fillAmount, 2);
    Until(() => Orders().Length == 2);
    Game.Play(100);
    Assert.Equal(170, Orders()[1].transform.localPosition.x);
  }

  [Fact]
  public void PlayerCarriesAPartAndOnlyTheMatchingOneShowsTheSpaceIndicator()
  {
    var system = Broken(SystemType.Shields);
    Repair(system, PartType.Circuit);
    Game.Play(110);
    Assert.Equal((PartOf(PartType.Circuit), false, SystemState.Broken), (_player.CarriedPart, _ui.spaceIndicator.activeInHierarchy, system.SystemState));

    WalkTo(PartOf(PartType.PowerCell));
    WalkTo(system);
    var image = _ui.spaceIndicator.GetComponent<Image>();
    var flips = 0;
    for (var i = 0; i < 130; i++)
    {
      var shown = image.sprite;
      Game.Play(1);
      flips += shown == image.sprite ? 0 : 1;
    }
    Assert.Equal(10, flips);
    Game.Play(30, "w");
    Assert.False(_ui.spaceIndicator.activeInHierarchy);
  }

  [Fact]
  public void RepairFulfilsTheOrderAndAWeaponsRepairDestroysAnEnemy()
  {
    var system = Broken(SystemType.Weapons);
    var order = Orders().Single(o => o.SystemId == system.systemId);
    Until(() => Orders().Last() != order);
    Repair(system, PartType.Circuit);
    Game.Play(95);
    Assert.Equal((true, SystemState.Broken), (_player.GetComponent<Animator>().bools["Repairing"], system.SystemState));
    Game.Play(7);
    Assert.False(order);
    Assert.Equal(Orders().Select((o, i) => i * 165 + 5f), Orders().Select(o => o.TargetPosition));
    Assert.Equal((SystemState.Functional, system.minimapElement.statusSprites[0], new Color(1, 1, 1), 4),
      (system.SystemState, Marker(system), system.lightManager.roomLight.color, _ui.enemiesContainer.transform.childCount));
    Assert.Contains("destroy-enemy", _sounds.ToString());
  }

  [Fact]
  public void DestroyingTheLastEnemyShowsTheWinScreen()
  {
    var winScreen = Object.FindObjectOfType<WinManager>().winScreen;
    for (var i = 0; _ui.enemiesContainer.transform.childCount > 0; i++)
    {
      Assert.True(i < 10 && !winScreen.activeInHierarchy);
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
    Until(() => _ui.life == 2);
    Assert.Equal((SystemState.Disabled, shields.minimapElement.statusSprites[2], false, false),
      (shields.SystemState, Marker(shields), shields.shieldCore.transform.GetChild(0).gameObject.activeInHierarchy, loseScreen.activeInHierarchy));
    Assert.Contains("lose-life", _sounds.ToString());
    Until(() => _ui.life == 0);
    Assert.True(loseScreen.activeInHierarchy);

    var weapons = Broken(SystemType.Weapons);
    var order = Orders().Single(o => o.SystemId == weapons.systemId);
    Until(() => !order);
    Assert.Equal(SystemState.Functional, weapons.SystemState);
  }
}
