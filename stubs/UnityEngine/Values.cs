// Stand-in for the Unity engine, which is not rebuilt here: the value types and the static
// services that the game's scripts call, written from those calls.
namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 zero => new(0, 0);
        public static Vector2 left => new(-1, 0);
        public static Vector2 right => new(1, 0);
        public static Vector2 up => new(0, 1);
        public static Vector2 down => new(0, -1);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
        /// <summary>
        /// Components are compared exactly, unlike Unity's Vector2 ==, which also counts very close
        /// vectors as equal.
        /// </summary>
        public static bool operator ==(Vector2 a, Vector2 b) => a.x == b.x && a.y == b.y;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public override bool Equals(object other) => other is Vector2 v && v == this;
        public override int GetHashCode() => (x, y).GetHashCode();

        public static float Distance(Vector2 a, Vector2 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));

        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            float dx = target.x - current.x, dy = target.y - current.y, dz = target.z - current.z;
            var distance = MathF.Sqrt(dx * dx + dy * dy + dz * dz);
            if (distance <= maxDistanceDelta)
                return target;
            var k = maxDistanceDelta / distance;
            return new Vector3(current.x + dx * k, current.y + dy * k, current.z + dz * k);
        }
    }

    /// <summary>
    /// Holds no rotation in this stub, unlike Unity's Quaternion with its x, y, z and w.
    /// </summary>
    public struct Quaternion { }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        //the keys the host holds this frame
        public static readonly HashSet<KeyCode> keys = new();
        public static bool GetKey(KeyCode key) => keys.Contains(key);
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed size, where Unity reports the real screen or window size in pixels.
        /// </summary>
        public static int width = 800, height = 480;
    }

    //in memory, kept across scene loads
    public static class PlayerPrefs
    {
        /// <summary>
        /// Values last only as long as the process, whereas Unity saves PlayerPrefs to disk.
        /// </summary>
        static readonly Dictionary<string, int> values = new();
        public static int GetInt(string key) => values.GetValueOrDefault(key);
        public static void SetInt(string key, int value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class Application
    {
        //the scene asked for, for the host to load
        public static string levelAsked;
        public static void LoadLevel(string name) => levelAsked = name;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}
