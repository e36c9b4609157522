// Stand-in for Unity's math types: vectors, quaternions (Euler in Unity's Z, X, Y order), colours,
// Mathf, Random (InitState seeds an own generator), AnimationCurve and Bounds.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 one => new Vector2(1, 1);
        public static Vector2 up => new Vector2(0, 1);
        public float magnitude => (float)Math.Sqrt(x * x + y * y);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator *(float d, Vector2 a) => a * d;
        public static bool operator ==(Vector2 a, Vector2 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector2 a, Vector2 b) => !(a == b);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
        public static float SignedAngle(Vector2 from, Vector2 to)
        {
            float den = from.magnitude * to.magnitude;
            if (den < 1e-15f) return 0;
            float angolo = (float)(Math.Acos(Mathf.Clamp((from.x * to.x + from.y * to.y) / den, -1, 1)) * 180 / Math.PI);
            return from.x * to.y - from.y * to.x < 0 ? -angolo : angolo;
        }
        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    [Serializable]
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0) { }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return a + (b - a) * t; }
        public static Vector3 LerpUnclamped(Vector3 a, Vector3 b, float t) => a + (b - a) * t;
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    [Serializable]
    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        static Quaternion Asse(float gradi, float ax, float ay, float az)
        {
            double m = gradi * Math.PI / 360;
            float s = (float)Math.Sin(m);
            return new Quaternion(ax * s, ay * s, az * s, (float)Math.Cos(m));
        }
        public static Quaternion Euler(float x, float y, float z) => Asse(y, 0, 1, 0) * Asse(x, 1, 0, 0) * Asse(z, 0, 0, 1);
        public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);
        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public Vector3 eulerAngles
        {
            get
            {
                Vector3 c0 = this * new Vector3(1, 0, 0), c1 = this * new Vector3(0, 1, 0), c2 = this * new Vector3(0, 0, 1);
                double gx = Math.Asin(Mathf.Clamp(-c2.y, -1, 1)), gy, gz;
                if (Math.Abs(c2.y) < 0.99999f) { gy = Math.Atan2(c2.x, c2.z); gz = Math.Atan2(c0.y, c1.y); }
                else { gy = Math.Atan2(-c0.z, c0.x); gz = 0; }
                return new Vector3(Gradi(gx), Gradi(gy), Gradi(gz));
            }
        }
        static float Gradi(double r) { float g = (float)(r * 180 / Math.PI) % 360; if (g < 0) g += 360; return g >= 359.9999f ? 0 : g; }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            Vector3 u = new Vector3(q.x, q.y, q.z);
            Vector3 t = Croce(u, v) * 2;
            return v + t * q.w + Croce(u, t);
        }
        static Vector3 Croce(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    }

    [Serializable]
    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);
        public static Color red => new Color(1, 0, 0);
        public static Color blue => new Color(0, 0, 1);
        /// <summary>
        /// Each channel may differ by up to 1e-4 here, whereas Unity compares colours as
        /// four-component vectors whose squared distance must be under 1e-10, a tighter test.
        /// </summary>
        public static bool operator ==(Color x, Color y) => Math.Abs(x.r - y.r) < 1e-4f && Math.Abs(x.g - y.g) < 1e-4f && Math.Abs(x.b - y.b) < 1e-4f && Math.Abs(x.a - y.a) < 1e-4f;
        public static bool operator !=(Color x, Color y) => !(x == y);
        public override string ToString() => $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})";
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
        public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
        public static float Clamp01(float v) => Clamp(v, 0, 1);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Abs(float v) => Math.Abs(v);
        public static float Sqrt(float v) => (float)Math.Sqrt(v);
        public static float Log10(float v) => (float)Math.Log10(v);
        public static float Sin(float v) => (float)Math.Sin(v);
        public static int CeilToInt(float v) => (int)Math.Ceiling(v);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static bool Approximately(float a, float b) => Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8);
    }

    public static class Random
    {
        static System.Random generatore = new System.Random();
        /// <summary>
        /// A seed gives the sequence of System.Random, so seeded runs do not reproduce the numbers
        /// Unity's own generator gives for the same seed.
        /// </summary>
        public static void InitState(int seed) => generatore = new System.Random(seed);
        /// <summary>
        /// Lies in [0, 1) here because NextDouble never returns 1, while Unity's Random.value can
        /// return 1.
        /// </summary>
        public static float value => (float)generatore.NextDouble();
        public static int Range(int min, int max) => max <= min ? min : generatore.Next(min, max);
        /// <summary>
        /// Never reaches max here for the same reason, while Unity's float Range includes both
        /// ends.
        /// </summary>
        public static float Range(float min, float max) => min + (float)generatore.NextDouble() * (max - min);
    }

    public enum WrapMode { Default = 0, Loop = 2 }

    [Serializable]
    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public WrapMode preWrapMode, postWrapMode;
        public AnimationCurve() : this(new Keyframe[0]) { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        /// <summary>
        /// Interpolates in straight lines between keys and has no tangents, where Unity's curves
        /// are smooth Hermite splines; with keys (0, 0) and (1, 2), t = 0.25 gives 0 + 2 * 0.25 / 1
        /// = 0.5 here.
        /// </summary>
        public float Evaluate(float t)
        {
            if (keys == null || keys.Length == 0) return 0;
            float inizio = keys[0].time, fine = keys[keys.Length - 1].time, durata = fine - inizio;
            if (durata > 0 && ((t > fine && postWrapMode == WrapMode.Loop) || (t < inizio && preWrapMode == WrapMode.Loop)))
            {
                t = (t - inizio) % durata;
                t = (t < 0 ? t + durata : t) + inizio;
            }
            if (t <= inizio) return keys[0].value;
            if (t >= fine) return keys[keys.Length - 1].value;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].time)
                    return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * (t - keys[i - 1].time) / (keys[i].time - keys[i - 1].time);
            return keys[keys.Length - 1].value;
        }
    }

    public struct Bounds
    {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents => size * 0.5f;
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
        public bool Intersects(Bounds b) => min.x <= b.max.x && max.x >= b.min.x && min.y <= b.max.y && max.y >= b.min.y && min.z <= b.max.z && max.z >= b.min.z;
    }
}
