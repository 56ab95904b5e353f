// Stand-in for UnityEngine's Mathf (Unity cannot be had here).
using System;

namespace UnityEngine
{
    public static class Mathf
    {
        public static int RoundToInt(float f)
        {
            return (int)Math.Round(f, MidpointRounding.ToEven);
        }

        public static int Max(int a, int b)
        {
            return Math.Max(a, b);
        }

        public static int Min(int a, int b)
        {
            return Math.Min(a, b);
        }
    }
}
