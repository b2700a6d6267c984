// Stand-in for the Unity engine: the maths types that the game's scripts use. Written from what the
// scripts call; a 2D game turns things about the z axis only, so Quaternion holds that one angle.
namespace UnityEngine
{
    public record struct Vector2(float x, float y)
    {
        public static Vector2 right => new Vector2(1, 0);
        public float magnitude => Mathf.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 0 ? this * (1 / magnitude) : this;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x}, {y})";
    }

    public record struct Vector3(float x, float y, float z)
    {
        public float magnitude => Mathf.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : this;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x}, {y}, {z})";
    }

    /// <summary>A turn about the z axis; new Quaternion() is no turn.</summary>
    public struct Quaternion
    {
        private float angle;

        public static Quaternion Euler(float x, float y, float z) => new Quaternion { angle = z };
        public static Quaternion AngleAxis(float angle, Vector3 axis) => Euler(0, 0, axis.z < 0 ? -angle : angle);
        public Vector3 eulerAngles => new Vector3(0, 0, (angle % 360 + 360) % 360);
        internal Quaternion inverse => Euler(0, 0, -angle);

        public static Quaternion operator *(Quaternion a, Quaternion b) => Euler(0, 0, a.angle + b.angle);
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            double r = q.angle * System.Math.PI / 180, cos = System.Math.Cos(r), sin = System.Math.Sin(r);
            return new Vector3((float)(v.x * cos - v.y * sin), (float)(v.x * sin + v.y * cos), v.z);
        }
    }

    public static class Mathf
    {
        public const float Rad2Deg = 57.29578f;

        public static float Floor(float f) => (float)System.Math.Floor(f);
        public static float Sqrt(float f) => (float)System.Math.Sqrt(f);
        public static float Atan2(float y, float x) => (float)System.Math.Atan2(y, x);
        public static float Min(float a, float b) => System.Math.Min(a, b);
        public static float Max(float a, float b) => System.Math.Max(a, b);
    }

    public record struct Color(float r, float g, float b, float a);

    public static class Random
    {
        private static System.Random rng = new System.Random();

        /// <summary>Seeds the draws, so that a host can repeat a run.</summary>
        public static void InitState(int seed) => rng = new System.Random(seed);
        /// <summary>A whole number from min up to, but not including, max.</summary>
        public static int Range(int min, int max) => rng.Next(min, max);
    }

    public static class Time
    {
        public static float deltaTime;
    }
}
