// Stand-in for the Unity engine's vectors, rotations and Mathf (UnityEngine): the members the scripts use.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => default;
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1e-5f ? this / magnitude : zero;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new(a.x / d, a.y / d);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0f);
        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;

        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            Vector2 toTarget = target - current;
            float distance = toTarget.magnitude;
            // Unity returns the target whenever the points coincide. Here that holds only for a
            // step of zero or more; a negative step at zero distance divides zero by zero and
            // gives NaN.
            return distance <= maxDistanceDelta ? target : current + toTarget / distance * maxDistanceDelta;
        }

        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => default;
        public static Vector3 one => new(1f, 1f, 1f);
        public static Vector3 back => new(0f, 0f, -1f);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new(a.x / d, a.y / d, a.z / d);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new(0f, 0f, 0f, 1f);

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            Vector3 v = axis.normalized * MathF.Sin(angle * Mathf.Deg2Rad / 2f);
            return new(v.x, v.y, v.z, MathF.Cos(angle * Mathf.Deg2Rad / 2f));
        }

        // z, then x, then y, as Unity turns
        public static Quaternion Euler(float x, float y, float z)
        {
            var q = System.Numerics.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad);
            return new(q.X, q.Y, q.Z, q.W);
        }

        public Vector3 eulerAngles
        {
            get
            {
                float n = MathF.Sqrt(x * x + y * y + z * z + w * w);
                if (n == 0f) return Vector3.zero;
                float qx = x / n, qy = y / n, qz = z / n, qw = w / n;
                return new Vector3(
                    Degrees(MathF.Asin(Math.Clamp(2f * (qw * qx - qy * qz), -1f, 1f))),
                    Degrees(MathF.Atan2(2f * (qw * qy + qx * qz), 1f - 2f * (qx * qx + qy * qy))),
                    Degrees(MathF.Atan2(2f * (qw * qz + qx * qy), 1f - 2f * (qx * qx + qz * qz))));
            }
        }

        static float Degrees(float radians) => (radians * Mathf.Rad2Deg % 360f + 360f) % 360f;
    }

    public static class Mathf
    {
        public const float Rad2Deg = 180f / MathF.PI, Deg2Rad = MathF.PI / 180f;
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    }
}
