// Plain stand-in for the Unity engine (not Unity): only the members this game calls, the lifecycle (Awake, Start,
// Update, coroutines), a frame step and a scene hook for the host. No rendering, no physics simulation.
// Statics start at their default values, so a host can reset them all for a fresh start (and set timeScale to 1).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;

    public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).kept = true;

    public static GameObject Instantiate(GameObject original)
    {
        // The copy keeps the original's name, where Unity appends (Clone), and Instantiate runs no
        // Awake here even for an active copy, unlike Unity.
        var copy = new GameObject(original.name) { active = original.active };
        copy.components = original.components.Select(c => c.CopyTo(copy)).ToList();
        copy.transform = copy.GetComponent<Transform>();
        return copy;
    }
}

public sealed class GameObject : Object
{
    static List<GameObject> list;
    internal static List<GameObject> all => list ??= new List<GameObject>();
    internal List<Component> components = new List<Component>();
    internal bool active = true, kept, destroyed;
    public Transform transform;

    public GameObject(string name)
    {
        this.name = name;
        all.Add(this);
        AddComponent<Transform>();
    }

    public bool activeSelf => active;

    public static GameObject Find(string name) => all.FirstOrDefault(g => g.active && g.name == name);

    public void SetActive(bool value)
    {
        active = value;
        // Awake runs when an object is first activated.
        if (value)
            components.OfType<MonoBehaviour>().ToList().ForEach(b => b.Wake());
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type type)
    {
        var component = (Component)Activator.CreateInstance(type);
        component.gameObject = this;
        if (component is Transform t)
        {
            components.Remove(transform);
            transform = t;
        }
        components.Add(component);
        if (active)
            (component as MonoBehaviour)?.Wake();
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T[] GetComponents<T>() => components.OfType<T>().ToArray();
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    internal Component CopyTo(GameObject owner)
    {
        var copy = (Component)MemberwiseClone();
        copy.gameObject = owner;
        return copy;
    }
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    static List<(MonoBehaviour owner, IEnumerator routine)> routines;
    internal bool awoken, started;

    /// <summary>
    /// Returns nothing here, where Unity returns a Coroutine.
    /// </summary>
    public void StartCoroutine(IEnumerator routine)
    {
        if (routine.MoveNext())
            (routines ??= new List<(MonoBehaviour, IEnumerator)>()).Add((this, routine));
    }

    internal object Call(string method, params object[] args) =>
        GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);

    internal void Wake()
    {
        if (!awoken)
        {
            awoken = true;
            Call("Awake");
        }
    }

    // yield null waits a frame; WaitForSeconds waits scaled time; a routine ends with its object.
    internal static void StepRoutines()
    {
        foreach (var r in routines?.ToArray() ?? new (MonoBehaviour, IEnumerator)[0])
            if (!r.owner.gameObject.active || r.owner.gameObject.destroyed
                || !(r.routine.Current is WaitForSeconds wait && (wait.seconds -= Time.deltaTime) > 0 || r.routine.MoveNext()))
                routines.Remove(r);
    }
}

// The host's side of the player loop.
public static class PlayerLoop
{
    public static void Frame(float seconds)
    {
        Time.deltaTime = seconds * Time.timeScale;
        var behaviours = Live();
        foreach (var b in behaviours)
            if (!b.started && !b.gameObject.destroyed)
            {
                b.started = true;
                b.Call("Start");
            }
        foreach (var b in behaviours)
            if (b.gameObject.active && !b.gameObject.destroyed)
                b.Call("Update");
        MonoBehaviour.StepRoutines();
    }

    public static void Quit() => Live().ForEach(b => b.Call("OnApplicationQuit"));

    static List<MonoBehaviour> Live() =>
        GameObject.all.Where(g => g.active).SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.enabled && b.awoken).ToList();
}

public class Transform : Component
{
    public Vector3 position, localScale = Vector3.one;
    public Quaternion rotation;
}

public class RectTransform : Transform
{
    public Vector2 anchoredPosition;
}

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y)
    {
        this.x = x;
        this.y = y;
    }

    public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
    public static Vector2 operator *(Vector2 a, float k) => new Vector2(a.x * k, a.y * k);
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    public override string ToString() => $"({x}, {y})";
}

public struct Vector3
{
    public float x, y, z;
    public static Vector3 zero => new Vector3();
    public static Vector3 one => new Vector3(1, 1, 1);

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : zero;

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float k) => new Vector3(a.x * k, a.y * k, a.z * k);
    public static bool operator ==(Vector3 a, Vector3 b) => a.x == b.x && a.y == b.y && a.z == b.z;
    public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    public override bool Equals(object other) => other is Vector3 v && v == this;
    public override int GetHashCode() => (x, y, z).GetHashCode();
    public override string ToString() => $"({x}, {y}, {z})";
}

public struct Quaternion
{
}

public struct Color
{
    public float r, g, b, a;

    public Color(float r, float g, float b, float a)
    {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }
}

public static class Time
{
    public static float timeScale, deltaTime;
}

public static class Application
{
    public static int targetFrameRate;
    /// <summary>
    /// An environment variable or the working directory, not Unity's per-application data folder.
    /// </summary>
    public static string persistentDataPath => Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH") ?? Environment.CurrentDirectory;
}

public static class Debug
{
    /// <summary>
    /// Writes to standard output, where Unity writes to its console and log.
    /// </summary>
    public static void Log(object message) => Console.WriteLine(message);
}

public static class SystemInfo
{
    /// <summary>
    /// The machine name here, not Unity's device identifier.
    /// </summary>
    public static string deviceUniqueIdentifier => Environment.MachineName;
}

public static class Random
{
    /// <summary>
    /// Scales NextSingle, which is below 1, while Unity's float Range treats max as inclusive.
    /// </summary>
    public static float Range(float min, float max) => min + System.Random.Shared.NextSingle() * (max - min);
}

public enum TextAnchor { UpperCenter }

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    public float gravityScale = 1f, angularDrag = 0.05f;

    // A force acts on a mass of 1 for one physics step of 0.02 s.
    public void AddForce(Vector2 force) => velocity += force * 0.02f;
}

public class Collider2D : Behaviour
{
    public bool isTrigger;
}

public class CircleCollider2D : Collider2D
{
}

public class PolygonCollider2D : Collider2D
{
}

public class SpriteRenderer : Component
{
    public Color color = new Color(1, 1, 1, 1);
}

public class LineRenderer : Component
{
    Vector3[] positions = new Vector3[0];
    public int positionCount { get => positions.Length; set => Array.Resize(ref positions, value); }
    public void SetPosition(int index, Vector3 position) => positions[index] = position;
    public Vector3 GetPosition(int index) => positions[index];
}

public class AudioClip : Object
{
}

public class AudioSource : Behaviour
{
    /// <summary>
    /// Only logs the clip's name; no sound plays, unlike Unity.
    /// </summary>
    public void PlayOneShot(AudioClip clip) => Debug.Log("PlayOneShot " + clip.name);
}

public class WaitForSeconds
{
    internal float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}
