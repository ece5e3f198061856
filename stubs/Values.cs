// A stand-in for Unity (UnityEngine), not Unity itself: its values, maths, randomness, time, input and log,
// only the members that the scripts and the example call.
using System;
using System.Collections.Generic;

namespace UnityEngine {

    public struct Vector2 {
        public float x;
        public float y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero { get { return new Vector2(0, 0); } }
    }

    public struct Vector3 {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }
    }

    public static class Mathf {

        public static float MoveTowards(float current, float target, float maxDelta) {
            if (Math.Abs(target - current) <= maxDelta)
                return target;
            return current + Math.Sign(target - current) * maxDelta;
        }

        public static float Clamp01(float value) {
            return Math.Clamp(value, 0f, 1f);
        }

        public static int CeilToInt(float f) {
            return (int)Math.Ceiling(f);
        }

        public static int Max(int a, int b) {
            return Math.Max(a, b);
        }

        // halves go to the even number, as in Unity
        public static int RoundToInt(float f) {
            return (int)Math.Round(f);
        }
    }

    public static class Random {

        private static System.Random s_Random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive) {
            return s_Random.Next(minInclusive, maxExclusive);
        }

        public static float value { get { return (float)s_Random.NextDouble(); } }
    }

    public static class Time {
        public static float deltaTime { get; internal set; }
    }

    public static class Debug {
        public static void Log(object message) {
            Console.Error.WriteLine(message);
        }
    }

    public enum KeyCode { Return = 13, Space = 32, F3 = 284 }

    // a key is down for the one frame that the host pressed it for
    public static class Input {

        internal static HashSet<KeyCode> pressed = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) {
            return pressed.Contains(key);
        }
    }
}
