// Stand-in for the Unity engine: a plain replacement that lets the game's scripts run here, not the
// engine. Vectors, colours, noise and random numbers.
using System;

namespace UnityEngine
{
    public struct Vector2Int
    {
        public int x;
        public int y;

        public Vector2Int(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2Int zero
        {
            get { return new Vector2Int(0, 0); }
        }

        public static Vector2Int operator +(Vector2Int a, Vector2Int b)
        {
            return new Vector2Int(a.x + b.x, a.y + b.y);
        }

        public static Vector2Int operator -(Vector2Int a, Vector2Int b)
        {
            return new Vector2Int(a.x - b.x, a.y - b.y);
        }

        public static bool operator ==(Vector2Int a, Vector2Int b)
        {
            return a.x == b.x && a.y == b.y;
        }

        public static bool operator !=(Vector2Int a, Vector2Int b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return other is Vector2Int v && v == this;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y);
        }

        public static float Distance(Vector2Int a, Vector2Int b)
        {
            return (float)Math.Sqrt((double)(a.x - b.x) * (a.x - b.x) + (double)(a.y - b.y) * (a.y - b.y));
        }

        public static Vector2Int Max(Vector2Int a, Vector2Int b)
        {
            return new Vector2Int(Math.Max(a.x, b.x), Math.Max(a.y, b.y));
        }

        /// <summary>
        /// Explicit in this stub, whereas Unity converts Vector2Int to Vector2 implicitly.
        /// </summary>
        public static explicit operator Vector2(Vector2Int v)
        {
            return new Vector2 { x = v.x, y = v.y };
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0f);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero
        {
            get { return new Vector3(0f, 0f, 0f); }
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red
        {
            get { return new Color(1f, 0f, 0f, 1f); }
        }

        public static Color grey
        {
            get { return new Color(0.5f, 0.5f, 0.5f, 1f); }
        }

        public static Color white
        {
            get { return new Color(1f, 1f, 1f, 1f); }
        }
    }

    public static class Mathf
    {
        /// <summary>
        /// Gradient noise: a unit gradient hashed from each corner of the unit square around the point,
        /// blended with a smooth curve; 0.5 on every whole point and within 0..1 elsewhere.
        /// </summary>
        public static float PerlinNoise(float x, float y)
        {
            int x0 = (int)Math.Floor(x);
            int y0 = (int)Math.Floor(y);
            float dx = x - x0;
            float dy = y - y0;
            float u = dx * dx * dx * (dx * (dx * 6f - 15f) + 10f);
            float v = dy * dy * dy * (dy * (dy * 6f - 15f) + 10f);
            float bottom = Lerp(Corner(x0, y0, dx, dy), Corner(x0 + 1, y0, dx - 1f, dy), u);
            float top = Lerp(Corner(x0, y0 + 1, dx, dy - 1f), Corner(x0 + 1, y0 + 1, dx - 1f, dy - 1f), u);
            // The blend of unit gradients stays within plus or minus the square root of one half.
            return 0.5f + Lerp(bottom, top, v) * 0.7071f;
        }

        static float Corner(int cornerX, int cornerY, float dx, float dy)
        {
            uint hash = (uint)cornerX * 73856093u ^ (uint)cornerY * 19349663u;
            hash = (hash ^ (hash >> 15)) * 2246822519u;
            hash ^= hash >> 13;
            double angle = hash * (2.0 * Math.PI / uint.MaxValue);
            return (float)(Math.Cos(angle) * dx + Math.Sin(angle) * dy);
        }

        static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }
    }

    public static class Random
    {
        static readonly System.Random m_Random = new System.Random();

        /// <summary>
        /// NextDouble never returns 1, while Unity's Random.value can return 1.0.
        /// </summary>
        public static float value
        {
            get { return (float)m_Random.NextDouble(); }
        }

        /// <summary>
        /// From min up to, not including, max.
        /// </summary>
        public static int Range(int min, int max)
        {
            return m_Random.Next(min, max);
        }
    }
}
