// Stand-in for UnityEngine: a plain object model, not an engine. Box colliders are axis-aligned
// boxes (rotation is ignored), the physics queries test them against the live scene, and
// PlayerLoop.RunFrame runs one frame of Update calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Il2CppInterop.Runtime.InteropTypes;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one => new Vector3(1f, 1f, 1f);
        public static Vector3 up => new Vector3(0f, 1f, 0f);
        public static Vector3 down => new Vector3(0f, -1f, 0f);
        public float sqrMagnitude => x * x + y * y + z * z;
        public float this[int i] => i == 0 ? x : i == 1 ? y : z;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
    }

    // Holds the Euler angles it was made from.
    public struct Quaternion
    {
        public Vector3 eulerAngles;
        public static Quaternion Euler(float x, float y, float z) => new Quaternion { eulerAngles = new Vector3(x, y, z) };
    }

    public static class Mathf { public static float Max(float a, float b) => a > b ? a : b; }

    public static class Time { public static float deltaTime { get; internal set; } }

    public class Object : Il2CppObjectBase
    {
        internal bool destroyed;
        public Object() { }
        public Object(IntPtr ptr) : base(ptr) { }
        public virtual string name { get; set; } = "";
        public int GetInstanceID() => (int)Pointer;
        /// <summary>
        /// Destroy takes effect at once here: the object leaves the scene and compares equal to
        /// null immediately. Unity delays the actual destruction until after the current frame's
        /// Update loop.
        /// </summary>
        public static void Destroy(Object obj) { if (obj != null) obj.Kill(); }
        // The components of every active GameObject.
        public static T[] FindObjectsOfType<T>() where T : Component =>
            GameObject.Scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        internal virtual void Kill() => destroyed = true;
        // As in Unity, a destroyed object compares equal to null.
        static bool Dead(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : !Dead(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => base.Equals(o);
        public override int GetHashCode() => base.GetHashCode();
    }

    public enum PrimitiveType { Cube }

    public sealed class GameObject : Object
    {
        // Every live GameObject: the scene.
        internal static readonly List<GameObject> Scene = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        public Transform transform { get; }
        public int layer { get; set; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public GameObject(string name) { this.name = name; transform = AddComponent<Transform>(); Scene.Add(this); }
        public void SetActive(bool value) => activeSelf = value;
        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T), NewPointer())!;
            c.gameObject = this; components.Add(c); return c;
        }
        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
        // A cube with its unit box collider.
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            // Only a BoxCollider is added. Unity's CreatePrimitive also gives the cube a
            // MeshFilter and a MeshRenderer.
            var go = new GameObject(type.ToString()); go.AddComponent<BoxCollider>(); return go;
        }
        internal override void Kill()
        {
            base.Kill(); Scene.Remove(this);
            foreach (var c in components) c.destroyed = true;
            foreach (var child in Scene.Where(o => ReferenceEquals(o.transform.parent, transform)).ToList()) child.Kill();
        }
    }

    public class Component : Object
    {
        public Component(IntPtr ptr) : base(ptr) { }
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        internal override void Kill() { base.Kill(); gameObject.components.Remove(this); }
    }

    public class Transform : Component
    {
        Vector3 _local;
        public Transform(IntPtr ptr) : base(ptr) { }
        public Transform parent { get; private set; }
        // Follows the parent's position; the parent's rotation and scale are not applied.
        public Vector3 position
        {
            get => parent == null ? _local : parent.position + _local;
            set => _local = parent == null ? value : value - parent.position;
        }
        public Quaternion rotation { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public void SetParent(Transform p, bool worldPositionStays)
        {
            var world = position; parent = p;
            if (worldPositionStays) position = world;
        }
    }

    public class MonoBehaviour : Component { public MonoBehaviour(IntPtr ptr) : base(ptr) { } }

    public class Collider : Component { public Collider(IntPtr ptr) : base(ptr) { } }

    public class BoxCollider : Collider
    {
        public BoxCollider(IntPtr ptr) : base(ptr) { }
        public Vector3 size { get; set; } = Vector3.one;
    }

    public struct RaycastHit { public Collider collider; public float distance; }

    public enum QueryTriggerInteraction { Ignore }

    public static class Physics
    {
        // The active box colliders on the masked layers, as boxes from min to max.
        static IEnumerable<(BoxCollider c, Vector3 min, Vector3 max)> Boxes(int mask) =>
            from go in GameObject.Scene
            where go.activeInHierarchy && (mask & (1 << go.layer)) != 0
            from c in go.components.OfType<BoxCollider>()
            let half = Vector3.Scale(c.size, go.transform.localScale) * 0.5f
            select (c, go.transform.position - half, go.transform.position + half);

        // The nearest box the ray enters within maxDistance. As in Unity, a box around the
        // origin is not hit, and the default mask leaves out layer 2 (Ignore Raycast).
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask = ~4)
        {
            hit = default;
            direction = direction * (1f / MathF.Sqrt(direction.sqrMagnitude));
            // Each box is scaled only by its own object's localScale. Unity sizes a box collider
            // by the scales of all its parents as well.
            foreach (var (c, min, max) in Boxes(layerMask))
            {
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                for (int i = 0; i < 3; i++)
                {
                    if (direction[i] == 0f) { if (origin[i] < min[i] || origin[i] > max[i]) far = -1f; continue; }
                    float a = (min[i] - origin[i]) / direction[i], b = (max[i] - origin[i]) / direction[i];
                    near = Math.Max(near, Math.Min(a, b)); far = Math.Min(far, Math.Max(a, b));
                }
                if (near >= 0f && near <= far && near <= maxDistance && (hit.collider == null || near < hit.distance))
                    hit = new RaycastHit { collider = c, distance = near };
            }
            return hit.collider != null;
        }

        static float Gap(float p, float lo, float hi) => p < lo ? lo - p : p > hi ? p - hi : 0f;

        // Every box that the sphere touches. No collider here is a trigger.
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction queryTriggerInteraction) =>
            Boxes(layerMask).Where(b => Enumerable.Range(0, 3).Select(i => Gap(position[i], b.min[i], b.max[i])).Sum(g => g * g) <= radius * radius)
                .Select(b => (Collider)b.c).ToArray();
    }

    // Unity's player loop: each call runs one frame.
    public static class PlayerLoop
    {
        public static void RunFrame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            foreach (var go in GameObject.Scene.ToList())
                if (go != null && go.activeInHierarchy)
                    foreach (var mb in go.components.OfType<MonoBehaviour>().ToList())
                        mb.GetType().GetMethod("Update", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(mb, null);
        }
    }
}
