// Stand-in for the Unity engine's scripting API (UnityEngine, .SceneManagement, .UI, .U2D): the members
// that the scripts call, plainly. Nothing turns or moves by itself (no physics); a prefab is a
// GameObject holding the builder that the start gave it.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name;

        public static void Destroy(Object o)
        {
            if (o) Engine.doomed.Add(o);
        }

        public static void DontDestroyOnLoad(Object o) => ((o as GameObject) ?? ((Component)o).gameObject).kept = true;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)");
            // The copy gets only what the prefab's builder adds, and the rotation is ignored.
            // Unity instead clones the original's components and children and applies the
            // rotation.
            original.build(copy);
            copy.transform.position = position;
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal bool kept;
        internal System.Action<GameObject> build;
        internal List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name) : this(name, null) => Engine.roots.Add(this);

        // A prefab: kept out of the scenes; Instantiate runs its builder on a fresh object.
        public GameObject(string name, System.Action<GameObject> prefab)
        {
            this.name = name;
            build = prefab;
            transform = AddComponent<Transform>();
        }

        public bool activeInHierarchy => activeSelf && (!transform.parent || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => activeSelf = value;
        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(t => t.gameObject.Tree()));
        public static GameObject Find(string name) => Engine.All().FirstOrDefault(g => g.name == name);

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            // Awake runs at once even on an inactive object, unlike Unity, which waits until the
            // object becomes active.
            Engine.Call(c, "Awake");
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => Tree().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        public void SendMessage(string method, object value)
        {
            // A message with no receiver is skipped silently, unlike Unity, whose default logs an
            // error.
            foreach (var c in components.ToList()) Engine.Call(c, method, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() where T : Component => GetComponent<T>() ?? (transform.parent ? transform.parent.GetComponentInParent<T>() : null);
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get => parentTransform;
            set
            {
                // Reparenting keeps localPosition, so the world position shifts with the new
                // parent; Unity's parent setter keeps the world position instead.
                if (parentTransform) parentTransform.children.Remove(this);
                else Engine.roots.Remove(gameObject);
                parentTransform = value;
                if (value) value.children.Add(this);
                else Engine.roots.Add(gameObject);
            }
        }

        public Vector3 position
        {
            // Parent positions are only added, with no parent rotation or scale applied as in
            // Unity.
            get => parent ? parent.position + localPosition : localPosition;
            set => localPosition = parent ? value - parent.position : value;
        }

        public Vector3 lossyScale => parent ? Vector3.Scale(parent.lossyScale, localScale) : localScale;
        /// <summary>
        /// Always world up, unlike Unity, where up follows the transform's rotation.
        /// </summary>
        public Vector3 up => new Vector3(0, 1, 0);
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopCoroutine(Coroutine c) => Engine.coroutines.Remove(c);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double until;

        internal void Step()
        {
            // Only WaitForSeconds delays. Any other yielded value, null or a nested IEnumerator
            // included, gives no delay, unlike Unity, which waits a frame for null and runs a
            // yielded IEnumerator as a nested coroutine.
            if (routine.MoveNext()) until = Engine.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0);
            else Engine.coroutines.Remove(this);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 down => new Vector2(0, -1);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public override string ToString() => $"({x}, {y})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public override string ToString() => $"({x}, {y}, {z})";
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color yellow => new Color(1, 0.92f, 0.016f);
        public static Color white => new Color(1, 1, 1);
        public override string ToString() => $"RGBA({r}, {g}, {b}, {a})";
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
    }

    public enum KeyCode { A, D, W }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => Engine.keys.Contains(key);
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public class ParticleSystem : Component
    {
        public bool isEmitting { get; private set; } = true;
        public void Play() => isEmitting = true;
        public void Stop() => isEmitting = false;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity;
        /// <summary>
        /// Adds the force straight to velocity, ignoring mass and time step, unlike Unity, which
        /// divides by mass and scales by the time step.
        /// </summary>
        public void AddForce(Vector2 force) => velocity += force;
        public void AddTorque(float torque) => angularVelocity += torque;
    }

    public class PhysicsMaterial2D : Object
    {
        public float friction, bounciness;
        public override string ToString() => $"friction {friction} bounciness {bounciness}";
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public PhysicsMaterial2D sharedMaterial;
    }

    public class Collision2D
    {
        public Collider2D collider;
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit2D
    {
        public Vector2 point;
        public Collider2D collider;
    }

    public static class Physics2D
    {
        // Straight down only: the highest point of a terrain spline's edge within the distance below.
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            // direction and layerMask are ignored and only sprite-shape splines are hit, unlike
            // Unity, which casts along direction against the colliders on the masked layers.
            var hit = new RaycastHit2D();
            foreach (var shape in Engine.All().SelectMany(g => g.GetComponents<U2D.SpriteShapeController>()))
            {
                var p = shape.spline.points.Select(q => (Vector2)(shape.transform.position + q.position)).ToList();
                for (int i = 1; i < p.Count; i++)
                {
                    if (origin.x < p[i - 1].x || origin.x > p[i].x) continue;
                    float y = p[i - 1].y + (p[i].y - p[i - 1].y) * (origin.x - p[i - 1].x) / (p[i].x - p[i - 1].x);
                    if (y <= origin.y && origin.y - y <= distance && (!hit.collider || y > hit.point.y))
                        hit = new RaycastHit2D { point = new Vector2(origin.x, y), collider = shape.GetComponent<Collider2D>() };
                }
            }
            return hit;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name;
    }

    // Single loads only: at the start of the next frame the scene's objects go and the builder runs.
    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Engine.scene };
        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single) => Engine.loading = name;
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
    }
}

namespace UnityEngine.U2D
{
    public enum ShapeTangentMode { Linear, Continuous, Broken }

    public class SplineControlPoint
    {
        public Vector3 position, leftTangent, rightTangent;
        public ShapeTangentMode mode;
        public override string ToString() => mode == 0 ? $"{position}" : $"{position} {mode} {leftTangent} {rightTangent}";
    }

    public class Spline
    {
        public List<SplineControlPoint> points = new List<SplineControlPoint>();
        public Vector3 GetPosition(int index) => points[index].position;
        public void SetPosition(int index, Vector3 point) => points[index].position = point;
        public void InsertPointAt(int index, Vector3 point) => points.Insert(index, new SplineControlPoint { position = point });
        public void SetTangentMode(int index, ShapeTangentMode mode) => points[index].mode = mode;
        public void SetLeftTangent(int index, Vector3 tangent) => points[index].leftTangent = tangent;
        public void SetRightTangent(int index, Vector3 tangent) => points[index].rightTangent = tangent;
        public override string ToString() => string.Join(", ", points);
    }

    public class SpriteShapeController : MonoBehaviour
    {
        public Spline spline { get; } = new Spline();
    }
}
