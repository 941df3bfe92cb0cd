// A plain stand-in for the Unity engine, not the engine: the values, time, input and attributes
// that the scripts use, and no more. Rotations are about z only, the project being 2D.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class HideInInspector : Attribute { }
    public class SerializeField : Attribute { }
    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// min and max are dropped here, while Unity's RangeAttribute keeps them in its min and max
        /// fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }

        public static Vector2 MoveTowards(Vector2 current, Vector2 target, float maxDistanceDelta)
        {
            Vector2 d = target - current;
            float length = (float)Math.Sqrt(d.x * d.x + d.y * d.y);
            return length <= maxDistanceDelta ? target : current + d * (maxDistanceDelta / length);
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
    }

    public struct Quaternion
    {
        float angle;
        /// <summary>
        /// Only z is kept, whereas Unity composes rotations about all three axes.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) { return new Quaternion { angle = z }; }
        /// <summary>
        /// Only axis.z is used, so this matches Unity only for axes along z.
        /// </summary>
        public static Quaternion AngleAxis(float angle, Vector3 axis) { return Euler(0, 0, angle * axis.z); }
        public Vector3 eulerAngles { get { return new Vector3(0, 0, (angle % 360 + 360) % 360); } }
    }

    public static class Mathf
    {
        public const float Rad2Deg = (float)(180 / Math.PI);
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
    }

    public struct Color
    {
        /// <summary>
        /// These fields hold no colour, unlike Unity, where red is (1, 0, 0, 1) and green is (0, 1,
        /// 0, 1).
        /// </summary>
        public static Color red, green;
    }

    public static class Time
    {
        // The host sets and advances these every frame.
        public static float deltaTime, time, timeScale = 1;
    }

    public static class Input
    {
        static Dictionary<string, float> held = new Dictionary<string, float>();
        public static bool anyKeyDown { get; private set; }
        public static float GetAxis(string axisName)
        {
            float value;
            return held.TryGetValue(axisName, out value) ? value : 0;
        }

        // Host side: the axes held this frame.
        public static void Hold(Dictionary<string, float> axes)
        {
            anyKeyDown = false;
            foreach (string axis in axes.Keys)
            {
                anyKeyDown |= !held.ContainsKey(axis);
            }
            held = axes;
        }
    }

    public static class Debug
    {
        // There is no renderer here: nothing is drawn.
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}
