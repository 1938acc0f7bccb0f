// Stand-in for the Unity engine, which can't be had here: vectors, rotations, colours and Random.
using System;

namespace UnityEngine {

    public struct Vector3 {
        public float x, y, z;

        public Vector3(float p_x, float p_y, float p_z) {
            x = p_x;
            y = p_y;
            z = p_z;
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }

        public static float Magnitude(Vector3 p_v) {
            return (float)Math.Sqrt(p_v.x * p_v.x + p_v.y * p_v.y + p_v.z * p_v.z);
        }

        public static Vector3 Scale(Vector3 p_a, Vector3 p_b) {
            return new Vector3(p_a.x * p_b.x, p_a.y * p_b.y, p_a.z * p_b.z);
        }

        public static Vector3 Cross(Vector3 p_a, Vector3 p_b) {
            return new Vector3(p_a.y * p_b.z - p_a.z * p_b.y, p_a.z * p_b.x - p_a.x * p_b.z, p_a.x * p_b.y - p_a.y * p_b.x);
        }

        public static Vector3 operator +(Vector3 p_a, Vector3 p_b) {
            return new Vector3(p_a.x + p_b.x, p_a.y + p_b.y, p_a.z + p_b.z);
        }

        public static Vector3 operator -(Vector3 p_a, Vector3 p_b) {
            return p_a + p_b * -1f;
        }

        public static Vector3 operator *(Vector3 p_v, float p_f) {
            return new Vector3(p_v.x * p_f, p_v.y * p_f, p_v.z * p_f);
        }
    }

    public struct Quaternion {
        public float x, y, z, w;

        public Quaternion(float p_x, float p_y, float p_z, float p_w) {
            x = p_x;
            y = p_y;
            z = p_z;
            w = p_w;
        }

        public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

        // Rotates about z, then x, then y, in degrees, as Unity does.
        public static Quaternion Euler(float p_x, float p_y, float p_z) {
            return Axis(new Vector3(0f, 1f, 0f), p_y) * Axis(new Vector3(1f, 0f, 0f), p_x) * Axis(new Vector3(0f, 0f, 1f), p_z);
        }

        public static Quaternion Euler(Vector3 p_angles) {
            return Euler(p_angles.x, p_angles.y, p_angles.z);
        }

        static Quaternion Axis(Vector3 p_axis, float p_degrees) {
            float half = p_degrees * 0.0087266463f;
            Vector3 v = p_axis * Mathf.Sin(half);
            return new Quaternion(v.x, v.y, v.z, Mathf.Cos(half));
        }

        public static Quaternion operator *(Quaternion p_a, Quaternion p_b) {
            Vector3 a = new Vector3(p_a.x, p_a.y, p_a.z), b = new Vector3(p_b.x, p_b.y, p_b.z);
            Vector3 v = b * p_a.w + a * p_b.w + Vector3.Cross(a, b);
            return new Quaternion(v.x, v.y, v.z, p_a.w * p_b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        public static Vector3 operator *(Quaternion p_q, Vector3 p_v) {
            Vector3 u = new Vector3(p_q.x, p_q.y, p_q.z);
            Vector3 t = Vector3.Cross(u, p_v) * 2f;
            return p_v + t * p_q.w + Vector3.Cross(u, t);
        }
    }

    public struct Color {
        public float r, g, b, a;

        public Color(float p_r, float p_g, float p_b, float p_a = 1f) {
            r = p_r;
            g = p_g;
            b = p_b;
            a = p_a;
        }

        public static Color white { get { return new Color(1f, 1f, 1f); } }

        public static Color Lerp(Color p_from, Color p_to, float p_t) {
            float t = Math.Clamp(p_t, 0f, 1f);
            return new Color(p_from.r + (p_to.r - p_from.r) * t, p_from.g + (p_to.g - p_from.g) * t, p_from.b + (p_to.b - p_from.b) * t, p_from.a + (p_to.a - p_from.a) * t);
        }
    }

    public static class Mathf {
        public static float Cos(float p_f) {
            return (float)Math.Cos(p_f);
        }

        public static float Sin(float p_f) {
            return (float)Math.Sin(p_f);
        }
    }

    public static class Random {
        static System.Random _random = new System.Random();

        public static void InitState(int p_seed) {
            _random = new System.Random(p_seed);
        }

        // The maximum is left out.
        public static int Range(int p_min, int p_max) {
            return _random.Next(p_min, p_max);
        }

        /// <summary>
        /// This float Range never returns p_max, unlike Unity's, which includes both ends.
        /// </summary>
        public static float Range(float p_min, float p_max) {
            return p_min + (float)_random.NextDouble() * (p_max - p_min);
        }
    }
}
