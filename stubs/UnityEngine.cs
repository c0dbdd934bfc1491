// Stand-in for the Unity engine (UnityEngine), not Unity itself: objects, components, the frame loop,
// coroutines, scene loading, input, PlayerPrefs and the screen, with only what the game's scripts and
// the start call. The host (the start) gives the build list and runs Engine.Frame, one call a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Cinemachine;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in Unity, a destroyed object equals null.
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();

        public static void Destroy(Object o)
        {
            // Destruction is immediate here: the object leaves the scene at once and compares
            // equal to null straight away. Unity instead destroys it after the current frame's
            // update loop.
            o.destroyed = true;
            if (o is GameObject g)
            {
                g.components.ForEach(c => c.destroyed = true);
                Engine.objects.Remove(g);
            }
            else if (o is Component c) c.gameObject.components.Remove(c);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new();
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;
        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this, name = name };
            components.Add(c);
            return c;
        }
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.activeInHierarchy && o.name == name);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
    }

    public class Behaviour : Component { public bool enabled = true; }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;
        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
        public Transform parent;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    /// <summary>The host's side of the stand-in: the objects of the loaded scene and the frame loop.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new();
        class Routine { public Object owner; public IEnumerator it; public float until; public int frame; }
        static readonly List<Routine> routines = new();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new();
        static int frame;
        static float time;

        public static IReadOnlyList<GameObject> Objects => objects;

        /// <summary>The objects of the loaded scene that are active, as they stand now.</summary>
        public static List<GameObject> Active() => objects.Where(o => o.activeInHierarchy).ToList();

        internal static void Run(Object owner, IEnumerator it)
        {
            var r = new Routine { owner = owner, it = it };
            routines.Add(r);
            Advance(r);
        }

        static void Advance(Routine r)
        {
            r.frame = frame;
            if (!r.it.MoveNext()) routines.Remove(r);
            else r.until = r.it.Current is WaitForSeconds w ? time + w.seconds : 0;
        }

        static void Call(Object target, string method, params object[] args)
        {
            var key = (target.GetType(), method);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = key.Item1.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        static void Each(string method, Func<MonoBehaviour, bool> when)
        {
            foreach (var s in Active().SelectMany(o => o.GetComponents<MonoBehaviour>()).ToList())
                if (!s.destroyed && s.gameObject.activeInHierarchy && when(s)) Call(s, method);
        }

        internal static T Find<T>() where T : Component => Active().Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);

        /// <summary>One frame of the given seconds, in Unity's order.</summary>
        public static void Frame(float seconds)
        {
            SceneManager.LoadPending();
            frame++;
            Time.deltaTime = seconds * Time.timeScale;
            time += Time.deltaTime;
            // Awake runs only at the start of the next frame, for the objects active then, with
            // Start right after in the same frame. Unity calls Awake as soon as an active object
            // is loaded or a component is added.
            Each("Awake", s => !s.awoken && (s.awoken = true));
            Each("Start", s => s.enabled && !s.started && (s.started = true));
            Each("Update", s => s.enabled && s.started);
            if (Time.timeScale != 0)
            {
                // FixedUpdate and movement run once a frame with the frame's deltaTime. Unity runs
                // them zero or more times a frame at a fixed step.
                Each("FixedUpdate", s => s.enabled && s.started);
                Physics();
            }
            foreach (var r in routines.ToList())
            {
                // A coroutine stops only when its owner is destroyed, whereas Unity also stops an
                // object's coroutines when the object is deactivated.
                if (r.owner == null) routines.Remove(r);
                else if (r.frame < frame && time >= r.until) Advance(r);
            }
            var vcam = Find<CinemachineVirtualCamera>();
            var cam = Camera.main;
            if (vcam != null && cam != null)
            {
                var p = vcam.transform.position;
                if (vcam.Follow != null) vcam.transform.position = new Vector3(vcam.Follow.position.x, vcam.Follow.position.y, p.z);
                cam.transform.position = vcam.transform.position;
                cam.orthographicSize = vcam.m_Lens.OrthographicSize;
            }
            Input.down.Clear();
        }

        static void Physics()
        {
            var active = Active();
            foreach (var rb in active.SelectMany(o => o.GetComponents<Rigidbody2D>()))
            {
                var p = rb.transform.position;
                rb.transform.position = new Vector3(p.x + rb.velocity.x * Time.deltaTime, p.y + rb.velocity.y * Time.deltaTime, p.z);
            }
            var colliders = active.SelectMany(o => o.GetComponents<Collider2D>()).Where(c => c.enabled).ToList();
            foreach (var trigger in colliders.Where(c => c.isTrigger))
                foreach (var other in colliders.Where(c => c != trigger && c.GetComponent<Rigidbody2D>() != null))
                {
                    var d = trigger.transform.position - other.transform.position;
                    if (Math.Abs(d.x) * 2 >= trigger.size.x + other.size.x || Math.Abs(d.y) * 2 >= trigger.size.y + other.size.y) trigger.inside.Remove(other);
                    else if (trigger.inside.Add(other))
                        foreach (var s in trigger.GetComponents<MonoBehaviour>()) Call(s, "OnTriggerEnter2D", other);
                }
        }
    }

    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static readonly HashSet<string> Buttons = new();
        public static readonly Dictionary<string, float> Axes = new();
        internal static readonly HashSet<KeyCode> down = new();

        /// <summary>The key is down for the next frame.</summary>
        public static void Press(KeyCode key) => down.Add(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetButton(string buttonName) => Buttons.Contains(buttonName);
        public static float GetAxis(string axisName) => Axes.GetValueOrDefault(axisName);
    }

    public static class PlayerPrefs
    {
        static string file = "PlayerPrefs.txt";
        static Dictionary<string, string> prefs;

        /// <summary>The file the prefs are kept in, beside where the game is started.</summary>
        public static string FilePath { get => file; set { file = value; prefs = null; } }

        static Dictionary<string, string> Prefs => prefs ??= System.IO.File.Exists(file)
            ? System.IO.File.ReadAllLines(file).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
            : new();

        static void Set(string key, string value)
        {
            Prefs[key] = value;
            // Every change is written to the file at once; Unity keeps prefs in memory and writes
            // them on Save or when the game quits.
            System.IO.File.WriteAllLines(file, Prefs.Select(p => p.Key + "=" + p.Value));
        }

        public static bool HasKey(string key) => Prefs.ContainsKey(key);
        public static int GetInt(string key) => HasKey(key) ? int.Parse(Prefs[key]) : 0;
        public static string GetString(string key) => Prefs.GetValueOrDefault(key, "");
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static void SetString(string key, string value) => Set(key, value);
    }

    public static class Screen
    {
        public static int width = 1024, height = 768;
        public static bool fullScreen;

        /// <summary>
        /// The new size applies at once, whereas in Unity a resolution switch happens when the
        /// current frame ends.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            (Screen.width, Screen.height, fullScreen) = (width, height, fullscreen);
            Console.WriteLine($"Screen: {width}x{height} {(fullscreen ? "fullscreen" : "windowed")}");
        }
    }

    public static class Application
    {
        public static bool HasQuit { get; private set; }
        public static void Quit()
        {
            HasQuit = true;
            Console.WriteLine("Quit");
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("Log: " + message);
    }

    public static class Mathf
    {
        public const float Rad2Deg = 57.29578f;
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
        public static float Round(float f) => MathF.Round(f);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) => (this.x, this.y) = (x, y);
        public float magnitude => MathF.Sqrt(x * x + y * y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
        public static readonly Vector3 forward = new(0, 0, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float k) => new(a.x * k, a.y * k, a.z * k);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            float half = angle / Mathf.Rad2Deg / 2, sin = MathF.Sin(half);
            return new Quaternion { x = axis.x * sin, y = axis.y * sin, z = axis.z * sin, w = MathF.Cos(half) };
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) => (this.r, this.g, this.b, this.a) = (r, g, b, a);
        public static Color red => new(1, 0, 0);
        public override string ToString() => $"RGBA({r:0.###}, {g:0.###}, {b:0.###}, {a:0.###})";
    }

    /// <summary>A blank placeholder for a sound, with its name.</summary>
    public class AudioClip : Object { }

    /// <summary>A blank placeholder for a picture, with its name.</summary>
    public class Sprite : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public void Play() => Console.WriteLine("Sound: " + (clip ? clip.name : "(no clip)"));
    }

    public class SpriteRenderer : Component { public Sprite sprite; }

    public class Rigidbody2D : Component { public Vector2 velocity; }

    /// <summary>A box around its object; a trigger calls OnTriggerEnter2D when a body comes in.</summary>
    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 size = new(1, 1);
        internal readonly HashSet<Collider2D> inside = new();
    }

    public class Animator : Behaviour
    {
        public string State { get; private set; }
        public void Play(string stateName, int layer) => State = stateName;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        /// <summary>
        /// Takes the first camera on any active object; Unity's Camera.main is the first enabled
        /// camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.Find<Camera>();

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            float pixels = Screen.height / (2 * orthographicSize);
            return new Vector3(Screen.width / 2f + (p.x - c.x) * pixels, Screen.height / 2f + (p.y - c.y) * pixels, p.z - c.z);
        }
    }
}
