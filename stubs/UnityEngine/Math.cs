// A plain stand-in for the Unity engine, written from what the scripts call; not Unity's code.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static float Distance(Vector2 a, Vector2 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));

        public void Normalize()
        {
            float magnitude = Distance(this, new Vector2(0, 0));
            // A vector too short to have a direction becomes zero, as in Unity.
            this = magnitude > 1e-5f ? new Vector2(x / magnitude, y / magnitude) : new Vector2(0, 0);
        }

        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(float f, Vector3 v) => new Vector3(f * v.x, f * v.y, f * v.z);

        public static float Distance(Vector3 a, Vector3 b)
        {
            Vector3 d = a - b;
            return MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + Math.Clamp(t, 0f, 1f) * (b - a);
    }

    // Turns about the z axis only, the one that the scripts' top-down scene turns about.
    public struct Quaternion
    {
        float z;

        public static Quaternion Euler(float x, float y, float z)
        {
            float angle = z % 360;
            if (angle < 0) angle += 360;
            return new Quaternion { z = angle < 360 ? angle : 0 };
        }

        public Vector3 eulerAngles => new Vector3(0, 0, z);
    }

    public static class Mathf
    {
        public const float Rad2Deg = 180 / MathF.PI;

        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
        public static float Abs(float f) => MathF.Abs(f);

        // Unity's Sign is 1 for zero.
        public static float Sign(float f) => f >= 0 ? 1 : -1;

        // The shortest signed turn from current to target, in -180..180.
        public static float DeltaAngle(float current, float target)
        {
            // A turn of exactly -180 stays -180 here, where Unity's DeltaAngle gives 180.
            float delta = (target - current) % 360;
            return delta > 180 ? delta - 360 : delta < -180 ? delta + 360 : delta;
        }
    }

    public static class Random
    {
        // One fixed seed, so that runs repeat.
        internal static System.Random generator = new System.Random(1);

        // The int range leaves max out.
        public static int Range(int min, int max) => min < max ? generator.Next(min, max) : min;

        // The float range takes max in.
        public static float Range(float min, float max) => min + (max - min) * (generator.Next(0x1000001) / (float)0x1000000);
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white => new Color(1, 1, 1);
    }
}
