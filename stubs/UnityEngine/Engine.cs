// Stand-in for the Unity engine's player loop; not a Unity member. The host (example/, tests/)
// runs frames with Step, empties the scene with Clear and keeps prefabs out of the scene with Prefab.
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static readonly List<GameObject> Objects = new();
        public static double Now;
        internal static readonly List<(MonoBehaviour script, string method, double at, float repeat)> invokes = new();
        static readonly HashSet<MonoBehaviour> started = new();
        static readonly HashSet<(Collider2D, Collider2D)> touching = new();
        const double Early = 1e-4;

        //in the scene, not destroyed, and active with all its parents
        public static bool Live(GameObject go) =>
            Objects.Contains(go) && go.activeSelf && go.dies > Now + Early && (go.transform.parent == null || Live(go.transform.parent.gameObject));

        static bool Dying(GameObject go) =>
            go.dies <= Now + Early || go.transform.parent != null && Dying(go.transform.parent.gameObject);

        public static GameObject Prefab(GameObject go)
        {
            Objects.Remove(go);
            foreach (var child in go.transform.children)
                Prefab(child.gameObject);
            return go;
        }

        public static void Clear()
        {
            Objects.Clear();
            invokes.Clear();
            started.Clear();
            touching.Clear();
            Input.keys.Clear();
            Application.levelAsked = null;
            Now = 0;
        }

        public static void Step(float seconds)
        {
            // The host sets Time.deltaTime from the length of each step. In Unity it is read-only
            // and measured from real frame time.
            Time.deltaTime = seconds;
            Now += seconds;
            var scripts = Scripts();
            foreach (var script in scripts.Where(started.Add))
                Call(script, "Start");
            foreach (var script in scripts)
                Call(script, "Update");
            while (invokes.Where(i => i.at <= Now + Early).OrderBy(i => i.at).FirstOrDefault() is { script: not null } due)
            {
                invokes.Remove(due);
                if (due.repeat > 0)
                    invokes.Add(due with { at = due.at + due.repeat });
                Call(due.script, due.method);
            }
            var colliders = Colliders();
            // Each collider is tested as a circle of its own radius, and no Rigidbody2D is needed.
            // When a pair parts, it is only dropped from touching and gets no OnTriggerExit2D,
            // which Unity would send.
            foreach (var a in colliders)
                foreach (var b in colliders.Where(b => b.gameObject != a.gameObject))
                    if (Vector2.Distance(a.transform.position, b.transform.position) < a.radius + b.radius)
                    {
                        if (touching.Add((a, b)))
                            Send(a.gameObject, "OnTriggerEnter2D", b);
                        Send(a.gameObject, "OnTriggerStay2D", b);
                    }
                    else
                        touching.Remove((a, b));
            GUI.draws.Clear();
            foreach (var script in Scripts())
                Call(script, "OnGUI");
            Objects.RemoveAll(Dying);
        }

        internal static void Schedule(MonoBehaviour script, string method, float time, float repeat) =>
            invokes.Add((script, method, Now + time, repeat));

        internal static void Destroy(GameObject go, float t) => go.dies = Math.Min(go.dies, Now + t);

        internal static List<Collider2D> Colliders() =>
            Objects.Where(Live).SelectMany(o => o.components.OfType<Collider2D>()).ToList();

        static List<MonoBehaviour> Scripts() =>
            Objects.Where(Live).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();

        //calls each script's method, with the value where the method takes one
        internal static void Send(GameObject target, string methodName, object value)
        {
            foreach (var script in target.components.OfType<MonoBehaviour>().ToList())
                Call(script, methodName, value);
        }

        static void Call(MonoBehaviour script, string methodName, object value = null)
        {
            var method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null && Live(script.gameObject))
                method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 1 ? new[] { value } : null, null);
        }
    }
}
