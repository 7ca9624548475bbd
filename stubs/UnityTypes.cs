// Stand-in for the game engine's (UnityEngine) value types, built-in components and static
// services: vectors, transforms, rendering and audio components that hold what they are given,
// 2D raycasts against box colliders, time, input, player prefs and the log.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 down => new Vector2(0, -1);
        public static Vector2 left => new Vector2(-1, 0);
        public static Vector2 right => new Vector2(1, 0);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x}, {y})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new Vector3(r.x, r.y, r.z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color operator /(Color c, float d) => new Color(c.r / d, c.g / d, c.b / d, c.a / d);

        public static Color HSVToRGB(float H, float S, float V)
        {
            float h = (H - MathF.Floor(H)) * 6, f = h - MathF.Floor(h);
            float p = V * (1 - S), q = V * (1 - S * f), t = V * (1 - S * (1 - f));
            return (int)h switch
            {
                0 => new Color(V, t, p), 1 => new Color(q, V, p), 2 => new Color(p, V, t),
                3 => new Color(p, q, V), 4 => new Color(t, p, V), _ => new Color(V, p, q),
            };
        }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        internal List<Transform> children = new List<Transform>();
        public Transform parent { get; internal set; }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 position
        {
            get => parent ? parent.TransformPoint(localPosition) : localPosition;
            set => localPosition = parent ? parent.InverseTransformPoint(value) : value;
        }

        public Quaternion rotation
        {
            get => parent ? parent.rotation * localRotation : localRotation;
            set => localRotation = parent ? Quaternion.Inverse(parent.rotation) * value : value;
        }

        /// <summary>Keeps the world position and rotation.</summary>
        public void SetParent(Transform p)
        {
            var (pos, rot) = (position, rotation);
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
            SetPositionAndRotation(pos, rot);
            gameObject.Wake();
        }

        public void SetPositionAndRotation(Vector3 pos, Quaternion rot) { position = pos; rotation = rot; }
        public void Translate(float x, float y, float z) => position += rotation * new Vector3(x, y, z);

        public Vector3 TransformPoint(Vector3 p)
        {
            var v = localPosition + localRotation * new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            return parent ? parent.TransformPoint(v) : v;
        }

        Vector3 InverseTransformPoint(Vector3 p)
        {
            var v = Quaternion.Inverse(localRotation) * ((parent ? parent.InverseTransformPoint(p) : p) - localPosition);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }
    }

    public class RectTransform : Component
    {
        public Vector2 anchoredPosition;
    }

    public class Camera : Behaviour
    {
        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);

        /// <summary>One pixel is one unit, counted from the camera's position.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + p;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public enum SpriteDrawMode { Simple, Sliced, Tiled }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public SpriteDrawMode drawMode;
        public Vector2 size = new Vector2(1, 1);
    }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[0];
        public void SetPositions(Vector3[] points) => positions = (Vector3[])points.Clone();
    }

    public class Animator : Behaviour
    {
        Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public HashSet<string> triggers = new HashSet<string>();

        protected override void Copied()
        {
            bools = new Dictionary<string, bool>(bools);
            triggers = new HashSet<string>(triggers);
        }

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Nothing here sets isPlaying back to false, so a played source reports playing for good;
        /// in Unity it turns false when the clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class ParticleSystem : Component { }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        /// <summary>
        /// The force goes straight into velocity, with no mass or time step; Unity's AddForce
        /// defaults to ForceMode2D.Force, which scales by mass and the physics step.
        /// </summary>
        public void AddForce(Vector2 force) => velocity += force;
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    /// <summary>What the host hands to OnCollisionEnter2D, Stay2D and Exit2D.</summary>
    public class Collision2D
    {
        public GameObject gameObject;
        public Vector2 relativeVelocity;
        public Collision2D(GameObject other, Vector2 relativeVelocity = default) { gameObject = other; this.relativeVelocity = relativeVelocity; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;
    }

    public static class Physics2D
    {
        /// <summary>The nearest box collider on the mask's layers that the ray meets within distance.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var hit = new RaycastHit2D { distance = float.MaxValue };
            // Only enabled BoxCollider2D components are tested, as axis-aligned boxes around the
            // transform's position sized by localScale, so rotation and parents' scale are
            // ignored. Unity tests every 2D collider shape with its real rotation.
            foreach (var go in GameObject.Live().Where(g => (layerMask & (1 << g.layer)) != 0))
            {
                var box = go.GetComponent<BoxCollider2D>();
                if (!box || !box.enabled) continue;
                Vector2 c = go.transform.position;
                var scale = go.transform.localScale;
                float near = 0, far = distance;
                if (Slab(origin.x, direction.x, c.x, box.size.x * scale.x / 2, ref near, ref far)
                    && Slab(origin.y, direction.y, c.y, box.size.y * scale.y / 2, ref near, ref far)
                    && near < hit.distance)
                    hit = new RaycastHit2D { collider = box, distance = near };
            }
            return hit;
        }

        static bool Slab(float o, float d, float center, float half, ref float near, ref float far)
        {
            if (d == 0) return Math.Abs(o - center) <= half;
            float t1 = (center - half - o) / d, t2 = (center + half - o) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }
    }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        /// <summary>
        /// The pivot argument is dropped; a Unity sprite keeps it.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect };
    }

    public class ScriptableObject : Object { }

    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
        public int order;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public static class Time
    {
        /// <summary>The fixed step of a frame; the host may set it.</summary>
        public static float deltaTime = 0.02f;
        public static float time;
        public static int frameCount;
    }

    public enum KeyCode { W, UpArrow, Escape, Keypad7, JoystickButton0 }

    public static class Input
    {
        /// <summary>Host: the keys pressed this frame, and the axes' values.</summary>
        public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        /// <summary>
        /// NextDouble never returns 1, while Unity's Random.value can return 1.
        /// </summary>
        public static float value => (float)random.NextDouble();
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public static class Application
    {
        public static string persistentDataPath = ".", temporaryCachePath = System.IO.Path.GetTempPath();
        /// <summary>Host: set once Quit is called.</summary>
        public static bool quitRequested;
        public static void Quit() => quitRequested = true;
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this dictionary for the process's life and are never written to
        /// disk, unlike Unity, which keeps them between runs.
        /// </summary>
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static int GetInt(string key, int defaultValue) => prefs.TryGetValue(key, out var v) ? (int)v : defaultValue;
        public static float GetFloat(string key, float defaultValue) => prefs.TryGetValue(key, out var v) ? (float)v : defaultValue;
        public static void SetInt(string key, int value) => prefs[key] = value;
        public static void SetFloat(string key, float value) => prefs[key] = value;
        public static void DeleteAll() => prefs.Clear();
    }

    public struct Resolution
    {
        public int width, height;
    }

    public static class Screen
    {
        public static bool fullScreen = true;
        public static Resolution currentResolution = new Resolution { width = 1920, height = 1080 };
        /// <summary>
        /// Width and height are ignored, and only the fullScreen flag changes; Unity applies the
        /// requested resolution.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) => fullScreen = fullscreen;
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }
}
