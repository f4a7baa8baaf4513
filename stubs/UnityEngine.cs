// Stand-in for the Unity engine and the Android host app, not the real ones: only what the scripts and
// the example call, with a plain frame loop (Player), object tree and 2D physics.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine;

public class Object
{
    public string name;

    /// <summary>
    /// Copies only the components, shallowly, and the copy starts active; Unity also clones
    /// children and keeps the original's active state.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
    {
        GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
        copy.transform.parent = parent;
        copy.transform.position = position;
        copy.transform.eulerAngles = rotation.eulerAngles;
        copy.components.AddRange(original.components.Select(component => component.CopyTo(copy)));
        return copy;
    }

    public static void Destroy(GameObject obj) => Player.destroyed.Add(obj);
}

public class GameObject : Object
{
    public string tag;
    public bool activeSelf = true;
    public readonly Transform transform;
    internal readonly List<Component> components = new();

    public GameObject(string name)
    {
        this.name = name;
        transform = new Transform { gameObject = this };
        Player.objects.Add(this);
    }

    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    public void SetActive(bool value) => activeSelf = value;
    public bool CompareTag(string tag) => this.tag == tag;
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new()
    {
        T component = new T { gameObject = this };
        components.Add(component);
        return component;
    }
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();

    internal Component CopyTo(GameObject obj)
    {
        Component copy = (Component)MemberwiseClone();
        copy.gameObject = obj;
        return copy;
    }
}

public class MonoBehaviour : Component
{
    public bool enabled = true;
    internal bool started;
    public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;

    public void InvokeRepeating(string methodName, float time, float repeatRate)
    {
        double next = Player.time + time;
        Player.invokes.Add(() => { for (; next <= Player.time + 1e-6; next += repeatRate) Player.Call(this, methodName); });
    }
}

public class Transform : Component
{
    public Transform parent;
    public Vector3 localPosition;
    Vector3 angles;

    /// <summary>
    /// Parents' positions add up, but their rotation and scale are ignored, unlike Unity.
    /// </summary>
    public Vector3 position
    {
        get => parent == null ? localPosition : parent.position + localPosition;
        set => localPosition = parent == null ? value : value - parent.position;
    }

    // z is read back from 0 to 360, as Unity gives it.
    public Vector3 eulerAngles
    {
        get => angles;
        set => angles = new Vector3(value.x, value.y, (value.z % 360 + 360) % 360);
    }

    public Quaternion rotation => new Quaternion { eulerAngles = angles };
    public Transform Find(string name) => Player.objects.FirstOrDefault(o => o.transform.parent == this && o.name == name)?.transform;
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
}

public struct Vector2
{
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
}

public struct Quaternion { public Vector3 eulerAngles; }
public class Sprite : Object { }
public class Texture : Object { }
public class Material { public Texture mainTexture; }
public class SpriteRenderer : Component { public Sprite sprite; }
public class MeshRenderer : Component { public Material material = new(); }
public class Collision2D { public GameObject gameObject; }
public class BoxCollider2D : Collider2D { }

public class AudioSource : Component
{
    public void Play() => Console.WriteLine("sound: " + gameObject.name);
}

// A box centred on its object.
public class Collider2D : Component
{
    public Vector2 size;
}

public class Rigidbody2D : Component
{
    public Vector2 velocity;
    bool awake = true;

    public void Sleep() => awake = false;
    public void WakeUp() => awake = true;

    // Falls and moves; running into another collider it stops where it was, and its scripts hear of it.
    internal void Step(float dt)
    {
        // Unlike Unity, OnCollisionEnter2D goes only to this body's scripts and comes again on
        // each step that overlaps, not once per contact.
        if (!awake) return;
        velocity.y -= 9.81f * dt;
        Vector3 before = transform.position;
        transform.position = before + new Vector3(velocity.x, velocity.y, 0) * dt;
        Collider2D own = GetComponent<Collider2D>();
        foreach (Collider2D other in Player.Live<Collider2D>().Where(other => other != own && Overlap(own, other)))
        {
            transform.position = before;
            velocity = new Vector2(0, 0);
            foreach (MonoBehaviour script in gameObject.components.OfType<MonoBehaviour>())
                Player.Call(script, "OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
        }
    }

    static bool Overlap(Collider2D a, Collider2D b)
    {
        Vector3 d = a.transform.position - b.transform.position;
        return Math.Abs(d.x) < (a.size.x + b.size.x) / 2 && Math.Abs(d.y) < (a.size.y + b.size.y) / 2;
    }
}

public static class Time { public static float deltaTime; }

public static class Random
{
    static readonly System.Random random = new();
    public static int Range(int min, int max) => random.Next(min, max);
    /// <summary>
    /// Never returns max, while Unity's float Range can.
    /// </summary>
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}

public static class Debug
{
    public static void Log(object message) => Console.Error.WriteLine(message);
}

public static class Mathf
{
    public static float Clamp(float value, float min, float max) => Math.Max(min, Math.Min(max, value));
}

public enum KeyCode { Escape }

public static class Input
{
    public static bool GetMouseButtonDown(int button) => button == 0 && Player.tap;
    public static bool GetKeyDown(KeyCode key) => key == KeyCode.Escape && Player.escape;
}

// The Unity player's loop: the example and the tests register scenes and run frames.
public static class Player
{
    public static readonly Dictionary<string, Action> scenes = new();
    public static readonly List<GameObject> objects = new();
    internal static readonly List<GameObject> destroyed = new();
    internal static readonly List<Action> invokes = new();
    internal static string loading;
    internal static double time;
    internal static bool tap, escape, overUI;

    // An object outside the scene, only copied from.
    public static GameObject Prefab(string name)
    {
        GameObject prefab = new GameObject(name);
        objects.Remove(prefab);
        return prefab;
    }

    // One frame of dt seconds; a click is a tap over UI on that button.
    public static void Frame(float dt, bool tap = false, bool escape = false, Button click = null)
    {
        Load();
        Time.deltaTime = dt;
        Player.tap = tap || click != null;
        Player.escape = escape;
        overUI = click != null;
        if (click != null && click.isActiveAndEnabled) click.onClick();
        // Start runs even for disabled scripts here; Unity starts a script only once it is
        // enabled.
        foreach (MonoBehaviour behaviour in Live<MonoBehaviour>().Where(b => !b.started))
        {
            behaviour.started = true;
            Call(behaviour, "Start");
        }
        foreach (MonoBehaviour behaviour in Live<MonoBehaviour>().Where(b => b.enabled && b.started)) Call(behaviour, "Update");
        foreach (Rigidbody2D body in Live<Rigidbody2D>()) body.Step(dt);
        invokes.ForEach(invoke => invoke());
        objects.RemoveAll(destroyed.Contains);
        destroyed.Clear();
        Load();
        time += dt;
    }

    internal static List<T> Live<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

    internal static void Call(object target, string method, params object[] args) =>
        target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, args);

    static void Load()
    {
        if (loading == null) return;
        objects.Clear();
        invokes.Clear();
        string scene = loading;
        loading = null;
        scenes[scene]();
    }
}

public class AndroidJavaObject
{
    public static readonly List<string> calls = new();

    /// <summary>
    /// Nothing reaches Java: the call is only recorded in calls and printed.
    /// </summary>
    public void Call(string methodName, params object[] args)
    {
        calls.Add(methodName + "(" + string.Join(", ", args) + ")");
        Console.WriteLine("android: " + calls.Last());
    }
}

public class AndroidJavaClass : AndroidJavaObject
{
    public AndroidJavaClass(string className) { }
    /// <summary>
    /// fieldName is ignored and a new object is returned, where Unity reads the named Java static
    /// field.
    /// </summary>
    public T GetStatic<T>(string fieldName) => (T)(object)new AndroidJavaObject();
}
