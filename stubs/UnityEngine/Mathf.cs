// Stand-in for UnityEngine.Mathf (Unity 4 engine, not available here): float maths helpers.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }

		public static float Clamp(float value, float min, float max)
		{
			if (value < min) return min;
			if (value > max) return max;
			return value;
		}
		public static int Clamp(int value, int min, int max)
		{
			if (value < min) return min;
			if (value > max) return max;
			return value;
		}
		public static float Clamp01(float value) { return Clamp(value, 0f, 1f); }

		// t is clamped to 0..1.
		public static float Lerp(float from, float to, float t) { return from + (to - from) * Clamp01(t); }

		public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
		// Halves go to the even number (as Unity's Math.Round).
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
	}
}
