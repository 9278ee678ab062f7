// A stand-in for the Unity engine, not the engine: only the members that the scripts in src/ call,
// written from their callers, and the frame loop (Engine) that a host program drives in its place.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // As in the engine, a destroyed object is false and equals null.
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static GameObject Instantiate(GameObject original)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            var map = new Dictionary<object, object> { [original] = copy };
            foreach (Component c in original.components)
                map[c] = c.MemberwiseClone();
            copy.components = original.components.Select(c => (Component)map[c]).ToList();
            // Fields that point at the original's object or components point at the copy's.
            foreach (Component c in copy.components)
                for (Type t = c.GetType(); t != null; t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is object v && map.TryGetValue(v, out object mapped))
                            f.SetValue(c, mapped);
            Engine.Send(copy, "Awake");
            return copy;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Instantiate(original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        /// <summary>
        /// Casts to GameObject, so a component passed here throws; Unity accepts a component and
        /// keeps its GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

        /// <summary>
        /// Takes effect at once here: the object leaves the scene list and tests false straight
        /// away, and a destroyed component stays in its object's list, so GetComponent can still
        /// return it; Unity waits until after the current Update loop and removes the component.
        /// </summary>
        public static void Destroy(Object obj)
        {
            obj.destroyed = true;
            if (obj is GameObject go)
            {
                Engine.objects.Remove(go);
                go.components.ForEach(c => c.destroyed = true);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        internal List<Component> components = new List<Component>();
        internal bool kept;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf => active;
        /// <summary>
        /// Only sets the flag here; Unity also calls OnEnable or OnDisable on the object's scripts.
        /// </summary>
        public void SetActive(bool value) => active = value;
        public Transform transform => GetComponent<Transform>();
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        // Only active objects in the scene, or kept across loads, are found.
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.active && o.name == name);
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(o => o.active && o.tag == tag);
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        // The translation is in the object's own space.
        public void Translate(Vector3 translation) => position = position + rotation * translation;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Cross(u, v) * 2;
            return v + t * q.w + Cross(u, t);
        }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        // Degrees about z, then x, then y.
        public static Quaternion Euler(float x, float y, float z)
        {
            double r = Math.PI / 360, cx = Math.Cos(x * r), sx = Math.Sin(x * r), cy = Math.Cos(y * r), sy = Math.Sin(y * r), cz = Math.Cos(z * r), sz = Math.Sin(z * r);
            return new Quaternion((float)(cy * sx * cz + sy * cx * sz), (float)(sy * cx * cz - cy * sx * sz),
                (float)(cy * cx * sz - sy * sx * cz), (float)(cy * cx * cz + sy * sx * sz));
        }
    }

    public enum KeyCode { Space, Escape }

    public static class Input
    {
        // Set by the host for one frame.
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// An axis the host has not set gives 0 and a set one is returned as is; Unity throws for
        /// an axis that is not set up and smooths keyboard axes over several frames.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Application
    {
        public static bool quitCalled;
        public static void Quit() => quitCalled = true;
    }

    public class Animator : Component
    {
        public string lastTrigger = "";
        public void SetTrigger(string name) => lastTrigger = name;
    }

    public class Collider2D : Component { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    // The host's side: the scene builder, the frame loop and the messages.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        public static Action<string> sceneBuilder;
        public static string scene, pendingScene;

        public static void Reset()
        {
            objects.Clear();
            touching.Clear();
            scene = pendingScene = null;
            Input.keysDown.Clear();
            Input.axes.Clear();
            Application.quitCalled = false;
        }

        // A prefab stays outside the scene: not found, no messages, left by a load.
        public static void MakePrefab(GameObject go) => objects.Remove(go);

        public static void Frame()
        {
            if (pendingScene != null)
                Load();
            List<MonoBehaviour> scripts = objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour s in scripts.Where(s => !s.started && Live(s)))
            {
                s.started = true;
                Call(s, "Start");
            }
            Physics();
            foreach (MonoBehaviour s in scripts.Where(s => s.started && Live(s)))
                Call(s, "Update");
            Input.keysDown.Clear();
            Input.axes.Clear();
        }

        static bool Live(Component c) => !c.destroyed && c.gameObject.activeSelf;

        static void Load()
        {
            foreach (GameObject o in objects.Where(o => !o.kept).ToList())
                Object.Destroy(o);
            scene = pendingScene;
            pendingScene = null;
            int first = objects.Count;
            sceneBuilder(scene);
            foreach (GameObject o in objects.Skip(first).ToList())
                Send(o, "Awake");
        }

        /// <summary>
        /// Only positions and sizes of box colliders count, with no Rigidbody2D or trigger flag
        /// needed; in Unity a trigger message needs a trigger collider and a Rigidbody2D on one
        /// side.
        /// </summary>
        static void Physics()
        {
            touching.RemoveWhere(p => p.Item1.destroyed || p.Item2.destroyed);
            List<BoxCollider2D> colliders = objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<BoxCollider2D>()).ToList();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    BoxCollider2D a = colliders[i], b = colliders[j];
                    Vector3 pa = a.transform.position, pb = b.transform.position;
                    bool overlap = Math.Abs(pa.x - pb.x) < (a.size.x + b.size.x) / 2 && Math.Abs(pa.y - pb.y) < (a.size.y + b.size.y) / 2;
                    if (overlap == touching.Contains((a, b)))
                        continue;
                    string message = overlap ? "OnTriggerEnter2D" : "OnTriggerExit2D";
                    if (overlap)
                        touching.Add((a, b));
                    else
                        touching.Remove((a, b));
                    Send(a.gameObject, message, b);
                    Send(b.gameObject, message, a);
                }
        }

        internal static void Send(GameObject go, string message, params object[] args)
        {
            foreach (MonoBehaviour s in go.components.OfType<MonoBehaviour>().ToList())
                Call(s, message, args);
        }

        static void Call(MonoBehaviour s, string message, params object[] args) =>
            s.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(s, args);
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Takes effect at the start of the next frame.
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}
