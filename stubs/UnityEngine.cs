// Stand-in for the Unity engine: what the game calls of it, and the engine's part of a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
  public string name;
  internal bool dead;

  public static implicit operator bool(Object o) => o != null && !(o is Component c ? c.gameObject : o).dead;

  /// <summary>
  /// Unlike Unity, where a destroyed object leaves the scene, this stub only marks it dead after
  /// LateUpdate and keeps it among its parent's children, so childCount still counts it.
  /// </summary>
  public static void Destroy(GameObject obj) => Engine.doomed.Add(obj);

  public static T[] FindObjectsOfType<T>() =>
    GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();

  public static T FindObjectOfType<T>() => FindObjectsOfType<T>().FirstOrDefault();

  public static GameObject Instantiate(GameObject original, Transform parent)
  {
    var copy = new GameObject();
    copy.transform.parent = parent;
    // Unlike Unity's Instantiate, this copy starts active even when the original is inactive, and
    // it takes neither the original's local position nor its name or tag.
    foreach (var c in original.components.Skip(1))
      copy.Add((Component)c.MemberwiseClone());
    foreach (var child in original.transform.children)
      Instantiate(child.gameObject, copy.transform);
    return copy;
  }
}

public class GameObject : Object
{
  internal static List<GameObject> all = new();
  internal List<Component> components = new();
  bool _active = true;
  public Transform transform;
  public string tag;

  public GameObject()
  {
    transform = AddComponent<Transform>();
    all.Add(this);
  }

  public bool activeInHierarchy => !dead && _active && (transform.parent?.gameObject.activeInHierarchy ?? true);

  public void SetActive(bool value) => _active = value;

  public T AddComponent<T>() where T : Component, new() => Add(new T());

  internal T Add<T>(T c) where T : Component
  {
    c.gameObject = this;
    components.Add(c);
    return c;
  }

  public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

  public T[] GetComponentsInChildren<T>() =>
    components.OfType<T>().Concat(transform.children.SelectMany(t => t.gameObject.GetComponentsInChildren<T>())).ToArray();

  public static GameObject FindGameObjectWithTag(string tag) => all.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
}

public class Component : Object
{
  public GameObject gameObject;
  public Transform transform => gameObject.transform;
  public T GetComponent<T>() => gameObject.GetComponent<T>();
  public T GetComponentInChildren<T>() => gameObject.GetComponentsInChildren<T>().FirstOrDefault();
}

public class MonoBehaviour : Component
{
  internal bool started;
  public void StartCoroutine(IEnumerator routine) => Engine.Step(routine);
}

public class Transform : Component
{
  internal List<Transform> children = new();
  Transform _parent;
  public Vector3 localPosition;

  public Transform parent
  {
    get => _parent;
    set
    {
      _parent?.children.Remove(this);
      (_parent = value)?.children.Add(this);
    }
  }

  public Vector3 position
  {
    // Unlike Unity, this ignores the parent's rotation and scale: world position is just the sum
    // of local positions up the chain.
    get => _parent ? _parent.position + localPosition : localPosition;
    set => localPosition = _parent ? value - _parent.position : value;
  }

  public int childCount => children.Count;
  public Transform GetChild(int index) => children[index];
  /// <summary>
  /// The body is empty here; Unity turns the transform to face the target.
  /// </summary>
  public void LookAt(Vector3 target) { }
}

public class RectTransform : Component
{
  public enum Axis { Horizontal }
  public Rect rect;
  public void SetSizeWithCurrentAnchors(Axis axis, float size) => rect.width = size;
}

public struct Rect { public float width; }

public record struct Vector3(float x, float y, float z)
{
  public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
  public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
  public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f, a.z * f);
  public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
  public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
}

// Yaw alone: the game's pitch and roll stay 0.
public record struct Quaternion(float y)
{
  public static Quaternion Euler(float x, float y, float z) => new(y);

  public static Vector3 operator *(Quaternion q, Vector3 v)
  {
    var (s, c) = MathF.SinCos(q.y * MathF.PI / 180);
    return new(v.x * c + v.z * s, v.y, v.z * c - v.x * s);
  }
}

public record struct Color(float r, float g, float b)
{
  public static Color red => new(1, 0, 0);
}

public class Camera : Component { }
public class ParticleSystem : Component { }
public class Sprite : Object { }
public class AudioClip : Object { }
public class SerializeField : Attribute { }

public class Collider : Component { public float radius = 0.5f; }
public class Light : Component { public Color color; }

public class Animator : Component
{
  public Dictionary<string, bool> bools = new();
  public void SetBool(string name, bool value) => bools[name] = value;
}

public class AudioSource : Component
{
  public void PlayOneShot(AudioClip clip) => Console.WriteLine($"sound: {clip.name}");
}

public record WaitForSeconds(float seconds);

public static class Time
{
  public static float deltaTime;
  internal static float time;
}

public static class Input
{
  public static HashSet<string> held = new(), down = held;
  public static bool GetKeyDown(string key) => down.Contains(key);
  /// <summary>
  /// Unlike Unity's default smoothed axes, this returns -1, 0 or 1 at once from the held keys.
  /// </summary>
  public static float GetAxis(string axis) => axis == "Horizontal" ? Key("d") - Key("a") : Key("w") - Key("s");
  static int Key(string key) => held.Contains(key) ? 1 : 0;
}

public static class Physics
{
  public static Collider[] OverlapSphere(Vector3 position, float radius) =>
    Object.FindObjectsOfType<Collider>().Where(c => (c.transform.position - position).magnitude < radius + c.radius).ToArray();
}

public static class Engine
{
  internal static List<GameObject> doomed = new();
  static List<(IEnumerator routine, float at)> _routines = new();
  static HashSet<(Collider, Collider)> _touching = new();

  public static void Reset()
  {
    GameObject.all.Clear();
    _routines.Clear();
  }

  internal static void Step(IEnumerator routine)
  {
    if (routine.MoveNext())
      _routines.Add((routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
  }

  public static void Frame()
  {
    Time.time += Time.deltaTime;
    var behaviours = Object.FindObjectsOfType<MonoBehaviour>();
    Send(behaviours.Where(b => !b.started).ToList(), "Start");
    Array.ForEach(behaviours, b => b.started = true);
    var colliders = Object.FindObjectsOfType<Collider>();
    foreach (var a in colliders)
      foreach (var b in colliders.Where(b => b != a))
      {
        var near = (a.transform.position - b.transform.position).magnitude < a.radius + b.radius;
        if (near ? _touching.Add((a, b)) : _touching.Remove((a, b)))
          Send(a.gameObject.components.OfType<MonoBehaviour>(), near ? "OnTriggerEnter" : "OnTriggerExit", b);
      }
    Send(behaviours, "Update");
    foreach (var r in _routines.Where(r => r.at <= Time.time).ToList())
    {
      _routines.Remove(r);
      Step(r.routine);
    }
    Send(behaviours, "LateUpdate");
    doomed.ForEach(g => g.dead = true);
    doomed.Clear();
  }

  static void Send(IEnumerable<MonoBehaviour> to, string message, params object[] args)
  {
    foreach (var b in to)
      b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, args);
  }
}
