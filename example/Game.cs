// The start, in the engine's place: builds the scene and plays it from typed lines.
using System;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Game
{
  public static void Build()
  {
    // Clears the stub's list of all objects and its pending coroutines, so calling Build again, as
    // each test does, starts from an empty scene instead of adding to the old one.
    Engine.Reset();
    var ui = New();
    ui.AddComponent<RectTransform>().rect.width = 800;
    var uiManager = ui.AddComponent<UIManager>();
    (uiManager.commandsListPanel = New(ui)).AddComponent<RectTransform>();
    // Both order templates come from Order: an inactive object with a Command and a child Image,
    // which the stub's Instantiate copies component by component, children included.
    uiManager.commandWeaponPrefab = Order();
    uiManager.commandShieldsPrefab = Order();

    // The indicator starts inactive, so find calls skip it and it gets no Start or Update until
    // something shows it.
    var spaceIndicator = uiManager.spaceIndicator = New(ui, 0, false);
    var spaceBar = spaceIndicator.AddComponent<SpaceBarAnimator>();
    spaceIndicator.AddComponent<Image>().sprite = spaceBar.spacebarDefault = Art<Sprite>("spacebar");
    spaceBar.spacebarDown = Art<Sprite>("spacebar-down");
    spaceBar.secondsPerFrame = 0.25f;

    var intro = New(ui);
    // waitSeconds is a non-public field, so it is set to 2 seconds through reflection; GetField
    // returns null when no such field exists, and SetValue then throws.
    typeof(TextWriter).GetField("waitSeconds", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(intro.AddComponent<TextWriter>(), 2f);
    New(intro).AddComponent<TextMeshProUGUI>();

    uiManager.enemiesContainer = New();
    // Five empty children stand for the enemies, and Main prints how many are left.
    for (var i = 0; i < 5; i++)
      New(uiManager.enemiesContainer);

    var player = New().AddComponent<PlayerControl>();
    player.gameObject.AddComponent<Collider>();
    player.gameObject.AddComponent<Animator>();
    var camera = New().AddComponent<ThirdPersonCamera>();
    camera.lookAt = player.transform;

    var ship = uiManager.ship = New().AddComponent<Ship>();
    (ship.uiManager, ship.systems) = (uiManager, new ShipSystem[5]);
    // One sprite per MinimapElementStatus name, in enum order and named after the status, so
    // casting a status to int picks its sprite and the printed sprite name is the status name.
    var markers = Enum.GetNames<MinimapElementStatus>().Select(Art<Sprite>).ToArray();
    for (var i = 0; i < 5; i++)
    {
      // The systems sit at x = -9, -3, 3, 9 and 15 (6 * i - 9), on the same line as the player's
      // start at 0.
      var system = ship.systems[i] = New(null, 6 * i - 9).AddComponent<ShipSystem>();
      // Radius 1.5 against the player's default 0.5 means the player touches a system within 2
      // units of its centre.
      system.gameObject.AddComponent<Collider>().radius = 1.5f;
      (system.systemId, system.uiManager, system.playerControl) = (i, uiManager, player);
      var marker = New(ui);
      marker.AddComponent<Image>().sprite = markers[0];
      (system.minimapElement = marker.AddComponent<MinimapElement>()).statusSprites = markers;
      var light = New(system.gameObject);
      (system.lightManager = light.AddComponent<LightManager>()).roomLight = light.AddComponent<Light>();
      system.brokenProps = New(system.gameObject);
      // Systems 2, 3 and 4 become shields fixed with a power cell; systems 0 and 1 keep the type
      // and part ShipSystem starts with.
      if (i > 1)
      {
        (system.systemType, system.repairPart) = (SystemType.Shields, PartType.PowerCell);
        New(system.shieldCore = New(system.gameObject)).AddComponent<ParticleSystem>();
      }
    }

    for (var i = 0; i < 2; i++)
    {
      // Part 0 (Circuit) goes to x = -15 and part 1 (PowerCell) to x = 21, past both ends of the
      // system row; the tests index parts by type through this creation order.
      var part = New(null, 36 * i - 15);
      part.AddComponent<Part>().partType = (PartType)i;
      part.AddComponent<Collider>();
    }

    var audioManager = New().AddComponent<AudioManager>();
    audioManager.gameObject.AddComponent<AudioSource>();
    (audioManager.loseLifeClip, audioManager.destroyEnemyClip) = (Art<AudioClip>("lose-life"), Art<AudioClip>("destroy-enemy"));

    var winManager = New().AddComponent<WinManager>();
    winManager.gameObject.tag = "WinLoseManager";
    (winManager.winScreen = New(ui, 0, false)).AddComponent<TextMeshProUGUI>().text = "YOU WIN";
    (winManager.loseScreen = New(ui, 0, false)).AddComponent<TextMeshProUGUI>().text = "YOU LOSE";
  }

  /// <summary>
  /// The active flag is set before parenting, and x is a local offset, so it is world x only for
  /// root objects.
  /// </summary>
  static GameObject New(GameObject parent = null, float x = 0, bool active = true)
  {
    var obj = new GameObject();
    obj.SetActive(active);
    obj.transform.parent = parent?.transform;
    obj.transform.localPosition = new Vector3(x, 0, 0);
    return obj;
  }

  static GameObject Order()
  {
    var order = New(null, 0, false);
    order.AddComponent<Command>();
    New(order).AddComponent<Image>();
    return order;
  }

  static T Art<T>(string name) where T : Object, new() => new T { name = name };

  /// <summary>
  /// Frames are 0.02 s and the keys stay held for the whole call, but they count as newly pressed
  /// only on the first frame: Play(3, "space") makes GetKeyDown("space") true on frame 0 alone,
  /// while GetAxis sees held keys on all three.
  /// </summary>
  public static void Play(int frames, params string[] keys)
  {
    (Input.held, Time.deltaTime) = (keys.ToHashSet(), 0.02f);
    for (var i = 0; i < frames; i++)
    {
      Input.down = i == 0 ? Input.held : new();
      Engine.Frame();
    }
  }

  static void Main()
  {
    Build();
    for (string line; (line = Console.ReadLine()) != null;)
    {
      var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
      // A last word that parses as an integer is the frame count, otherwise one frame is played;
      // "d 30" holds d for 30 frames, and the number itself also lands among the held keys.
      Play(int.TryParse(words.LastOrDefault(), out var frames) ? frames : 1, words);
      var ui = Object.FindObjectOfType<UIManager>();
      var player = ui.ship.systems[0].playerControl;
      // Only active objects are found, so hidden screens and text under inactive parents are not
      // printed.
      foreach (var text in Object.FindObjectsOfType<TextMeshProUGUI>())
        Console.WriteLine(text.text);
      foreach (var order in Object.FindObjectsOfType<Command>())
        Console.WriteLine($"order {order.Type} x={order.transform.localPosition.x:F0} time {order.Timeout:F1}");
      if (ui.spaceIndicator.activeInHierarchy)
        Console.WriteLine(ui.spaceIndicator.GetComponent<Image>().sprite.name);
      foreach (var s in ui.ship.systems)
        Console.WriteLine($"{s.systemType} {s.systemId}: {s.SystemState}, {s.minimapElement.GetComponent<Image>().sprite.name}, {s.lightManager.roomLight.color}");
      Console.WriteLine($"player {player.transform.position} {player.CarriedPart?.partType}, camera {Object.FindObjectOfType<ThirdPersonCamera>().transform.position}, enemies {ui.enemiesContainer.transform.childCount}, lives {ui.life}");
    }
  }
}
