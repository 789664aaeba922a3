// A stand-in for the Unity engine's API, not the engine: only the members the scripts in src/ call, and
// Engine, the host's side that the example and tests use to build scenes, hold keys and run fixed steps.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Engine
{
    internal static readonly List<GameObject> scene = new();
    internal static readonly List<Coroutine> coroutines = new();
    internal static int? pendingScene;
    private static HashSet<(BoxCollider, BoxCollider)> touching = new();
    private static int steps;

    public static readonly Dictionary<int, Action> scenes = new();
    public static readonly HashSet<KeyCode> keys = new();

    /// <summary>An object kept out of the scene: not found, not woken, only copied.</summary>
    public static GameObject Prefab(string name) => new GameObject(name, false);

    public static void Step()
    {
        if (pendingScene is int index)
        {
            pendingScene = null;
            scene.Clear();
            coroutines.Clear();
            scenes[index]();
        }
        Time.time = steps++ * Time.fixedDeltaTime;
        foreach (var b in Components<MonoBehaviour>().Where(b => b.enabled && !b.started))
        {
            b.started = true;
            Call(b, "Start");
        }
        Each("FixedUpdate");
        // Bodies move only by their velocity here, with no gravity or drag, unlike Unity, where a
        // Rigidbody falls under gravity by default.
        Components<Rigidbody>().ForEach(body => body.transform.position += body.velocity * Time.fixedDeltaTime);
        var colliders = Components<BoxCollider>().Where(c => c.enabled).ToList();
        var now = new HashSet<(BoxCollider, BoxCollider)>();
        foreach (var (a, b) in colliders.SelectMany((a, i) => colliders.Skip(i + 1).Select(b => (a, b))))
        {
            Vector3 gap = a.transform.position - b.transform.position, reach = (a.size + b.size) * 0.5f;
            // Any overlapping pair gets OnTriggerEnter here once either has a Rigidbody, whether
            // or not a collider is a trigger, and OnTriggerExit is never sent; Unity sends
            // OnTriggerEnter only when one collider is a trigger, and OnCollisionEnter otherwise.
            if (Math.Abs(gap.x) >= reach.x || Math.Abs(gap.y) >= reach.y || Math.Abs(gap.z) >= reach.z
                || a.GetComponent<Rigidbody>() == null && b.GetComponent<Rigidbody>() == null)
            {
                continue;
            }
            now.Add((a, b));
            if (!touching.Contains((a, b)))
            {
                Send(a.gameObject, "OnTriggerEnter", b);
                Send(b.gameObject, "OnTriggerEnter", a);
            }
        }
        touching = now;
        foreach (var c in coroutines.ToList())
        {
            if (Time.time >= c.resume - 1e-4f && !c.Next())
            {
                coroutines.Remove(c);
            }
        }
        var view = Components<Camera>().FirstOrDefault()?.transform;
        // OnBecameInvisible goes here, once, to any object whose position falls behind the
        // camera's plane; Unity sends it to renderers that no camera sees any more.
        foreach (var g in scene.Where(g => view != null && !g.unseen && Vector3.Dot(g.transform.position - view.position, view.forward) < 0).ToList())
        {
            g.unseen = true;
            Send(g, "OnBecameInvisible");
        }
        Each("OnGUI");
        scene.RemoveAll(g => g.destroyed);
    }

    internal static List<T> Components<T>() => scene.SelectMany(g => g.components).OfType<T>().ToList();

    private static void Each(string message) =>
        Components<MonoBehaviour>().Where(b => b.enabled && b.started).ToList().ForEach(b => Call(b, message));

    private static void Send(GameObject target, string message, params object[] args) =>
        target.components.OfType<MonoBehaviour>().ToList().ForEach(b => Call(b, message, args));

    internal static void Call(object target, string message, params object[] args) =>
        target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            ?.Invoke(target, args);
}

public class Object
{
    public string name { get; set; }

    /// <summary>Copies a GameObject with its children and their public fields, references inside the
    /// copied hierarchy pointing at the copies; the copy enters the scene and wakes.</summary>
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
    {
        var copies = new Dictionary<object, object>();
        // Only a GameObject can be copied here; Unity's Instantiate also accepts a component.
        var copy = (original as GameObject).Copy(copies);
        foreach (var pair in copies)
        {
            foreach (var field in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // Only public fields are carried over here, while Unity also copies private fields
                // marked SerializeField.
                field.SetValue(pair.Value, Remap(field.GetValue(pair.Key), copies));
            }
        }
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        Engine.scene.AddRange(copies.Values.OfType<GameObject>());
        copies.Values.OfType<MonoBehaviour>().ToList().ForEach(b => Engine.Call(b, "Awake"));
        return copy as T;
    }

    private static object Remap(object value, Dictionary<object, object> copies)
    {
        if (value is Array array)
        {
            var copy = (Array)array.Clone();
            for (int i = 0; i < copy.Length; i++)
            {
                copy.SetValue(Remap(copy.GetValue(i), copies), i);
            }
            return copy;
        }
        return value != null && copies.TryGetValue(value, out var mapped) ? mapped : value;
    }

    /// <summary>Takes a GameObject and its children out of the scene at the end of the step.</summary>
    public static void Destroy(Object obj)
    {
        // Only GameObjects can be destroyed here; Unity's Destroy also removes single components.
        var target = (GameObject)obj;
        target.destroyed = true;
        target.transform.children.ForEach(c => Destroy(c.gameObject));
    }

    public static T FindObjectOfType<T>() where T : Object => Engine.Components<T>().FirstOrDefault();

    public static Object[] FindObjectsOfType(Type type) => Engine.Components<Object>().Where(type.IsInstanceOfType).ToArray();
}

public class GameObject : Object
{
    internal readonly List<Component> components = new();
    internal bool destroyed, unseen;

    public Transform transform { get; }

    public GameObject(string name) : this(name, true) { }

    internal GameObject(string name, bool inScene)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        if (inScene)
        {
            Engine.scene.Add(this);
        }
    }

    public static GameObject Find(string name) => Engine.scene.FirstOrDefault(g => g.name == name);

    public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();

    public T[] GetComponents<T>() where T : class => components.OfType<T>().ToArray();

    public T AddComponent<T>() where T : Component, new()
    {
        var component = new T { gameObject = this };
        components.Add(component);
        if (Engine.scene.Contains(this))
        {
            Engine.Call(component, "Awake");
        }
        return component;
    }

    internal GameObject Copy(Dictionary<object, object> copies)
    {
        var copy = new GameObject(name, false);
        copy.transform.local = transform.local;
        copies[this] = copy;
        foreach (var component in components.Skip(1))
        {
            var twin = (Component)Activator.CreateInstance(component.GetType());
            twin.gameObject = copy;
            copy.components.Add(twin);
            copies[component] = twin;
        }
        foreach (var child in transform.children)
        {
            var twin = child.gameObject.Copy(copies).transform;
            twin.parent = copy.transform;
            copy.transform.children.Add(twin);
        }
        return copy;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }

    public Transform transform => gameObject.transform;

    public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();

    public T GetComponentInChildren<T>() where T : class =>
        GetComponent<T>() ?? transform.children.Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
}

public class Transform : Component
{
    internal Vector3 local;
    internal Transform parent;
    internal readonly List<Transform> children = new();

    public Quaternion rotation { get; set; } = Quaternion.identity;

    /// <summary>World position; children move with their parent (its rotation is not applied).</summary>
    public Vector3 position
    {
        get => parent == null ? local : parent.position + local;
        set => local = parent == null ? value : value - parent.position;
    }

    /// <summary>The rotation's z axis.</summary>
    public Vector3 forward => new Vector3(2 * (rotation.x * rotation.z + rotation.w * rotation.y),
        2 * (rotation.y * rotation.z - rotation.w * rotation.x), 1 - 2 * (rotation.x * rotation.x + rotation.y * rotation.y));

    public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);

    public void SetParent(Transform newParent)
    {
        var world = position;
        parent?.children.Remove(this);
        parent = newParent;
        parent?.children.Add(this);
        position = world;
    }

    public void Rotate(float x, float y, float z) => rotation *= Quaternion.Euler(x, y, z);
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool started;

    /// <summary>Runs the routine to its first yield at once; Engine.Step resumes it.</summary>
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        var coroutine = new Coroutine { routine = routine };
        if (coroutine.Next())
        {
            Engine.coroutines.Add(coroutine);
        }
        return coroutine;
    }
}

public class Coroutine
{
    internal IEnumerator routine;
    internal float resume;

    internal bool Next()
    {
        if (!routine.MoveNext())
        {
            return false;
        }
        resume = Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0f);
        return true;
    }
}

public class WaitForSeconds
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds)
    {
        this.seconds = seconds;
    }
}

public class Rigidbody : Component
{
    public Vector3 velocity;

    /// <summary>A plain push: the force lifts the body (mass 1) over one step.</summary>
    public void AddExplosionForce(float force, Vector3 position, float radius, float upwards) =>
        velocity += new Vector3(0, force * Time.fixedDeltaTime, 0);
}

public class Collider : Component
{
    public bool enabled = true;
}

/// <summary>An axis-aligned box about its object's position.</summary>
public class BoxCollider : Collider
{
    public Vector3 size = new Vector3(1, 1, 1);
}

public class AudioSource : Behaviour
{
    public AudioClip clip;

    public bool isPlaying { get; private set; }

    /// <summary>Plays the clip from a new object there; no clip ends here.</summary>
    public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
    {
        // The one-shot object stays in the scene here; Unity removes it once the clip has played.
        var sound = new GameObject("One shot audio").AddComponent<AudioSource>();
        sound.transform.position = position;
        sound.clip = clip;
        sound.Play();
    }

    /// <summary>
    /// isPlaying stays true until Stop here; in Unity it turns false when the clip ends.
    /// </summary>
    public void Play() => isPlaying = true;

    public void Stop() => isPlaying = false;
}

public class AudioClip : Object { }

public class Canvas : Behaviour { }

/// <summary>The one view; objects behind it are sent OnBecameInvisible.</summary>
public class Camera : Behaviour { }

public static class Input
{
    public static bool GetKey(KeyCode key) => Engine.keys.Contains(key);
}

public enum KeyCode { LeftArrow, RightArrow, A, D, U }

public static class Time
{
    /// <summary>
    /// Fixed at 0.02 here; Unity's default is the same, but there it can be set.
    /// </summary>
    public static float fixedDeltaTime => 0.02f;

    /// <summary>Only fixed steps run here, so a step's time is the fixed one.</summary>
    public static float deltaTime => fixedDeltaTime;

    public static float time { get; internal set; }
}
