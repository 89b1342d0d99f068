// Stand-in for the Unity engine, which is not rebuilt here: the scene objects and script members
// that the game's scripts call, written from those calls. Positions are world positions: a parent
// does not carry its children. Rotations are not modelled.
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        //copies the object with its children and components; references into the copied hierarchy point at the copy
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var map = new Dictionary<object, object>();
            // Only a GameObject original is copied here: given a component, the cast yields null
            // and Copy throws, whereas Unity clones the component's whole object and returns the
            // matching component.
            var copy = Copy(original as GameObject, map);
            copy.transform.position = position;
            foreach (var component in map.Values.OfType<Component>())
                for (var type = component.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (field.GetValue(component) is object value && map.TryGetValue(value, out var inCopy))
                            field.SetValue(component, inCopy);
            return copy as T;
        }

        static GameObject Copy(GameObject original, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.position = original.transform.position;
            foreach (var component in original.components)
                copy.components.Add((Component)(map[component] = component.CloneTo(copy)));
            foreach (var child in original.transform.children)
                Copy(child.gameObject, map).transform.parent = copy.transform;
            return copy;
        }

        /// <summary>
        /// The cast means only a whole GameObject can be destroyed in this stub; Unity's Destroy
        /// also takes a single component and removes just that component.
        /// </summary>
        public static void Destroy(Object obj, float t = 0) => Engine.Destroy((GameObject)obj, t);

        public static Object FindObjectOfType(Type type) =>
            Engine.Objects.Where(Engine.Live).SelectMany(o => o.components).FirstOrDefault(type.IsInstanceOfType);
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        public readonly Transform transform;
        internal readonly List<Component> components = new();
        internal double dies = double.MaxValue;

        //a new object enters the running scene; Engine.Prefab takes it out
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.Objects.Add(this);
        }

        public GameObject gameObject => this;
        public void SetActive(bool value) => activeSelf = value;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        //host side: every component of a type, for the host and tests to read
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component CloneTo(GameObject owner)
        {
            var clone = (Component)MemberwiseClone();
            clone.gameObject = owner;
            return clone;
        }
    }

    public class Behaviour : Component { }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation;
        internal readonly List<Transform> children = new();
        Transform _parent;

        public Transform parent
        {
            get => _parent;
            set { _parent?.children.Remove(this); _parent = value; value?.children.Add(this); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) => Engine.Schedule(this, methodName, time, 0);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.Schedule(this, methodName, time, repeatRate);
        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.script == this && i.method == methodName);
        public void BroadcastMessage(string methodName, object value) => Broadcast(gameObject, methodName, value);

        static void Broadcast(GameObject target, string methodName, object value)
        {
            Engine.Send(target, methodName, value);
            foreach (var child in target.transform.children.ToList())
                Broadcast(child.gameObject, methodName, value);
        }
    }

    public class Collider2D : Behaviour
    {
        //a circle around its object's position
        public float radius = 0.5f;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        //the first collider the segment meets from start
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end)
        {
            var hit = new RaycastHit2D();
            var nearest = double.MaxValue;
            foreach (var collider in Engine.Colliders())
            {
                Vector2 center = collider.transform.position;
                float dx = end.x - start.x, dy = end.y - start.y, fx = start.x - center.x, fy = start.y - center.y;
                float a = dx * dx + dy * dy, b = 2 * (fx * dx + fy * dy), c = fx * fx + fy * fy - collider.radius * collider.radius;
                var discriminant = b * b - 4 * a * c;
                var t = c <= 0 ? 0 : discriminant < 0 || a == 0 ? -1 : (-b - Math.Sqrt(discriminant)) / (2 * a);
                if (t >= 0 && t <= 1 && t < nearest)
                {
                    nearest = t;
                    hit.collider = collider;
                }
            }
            return hit;
        }
    }
}
