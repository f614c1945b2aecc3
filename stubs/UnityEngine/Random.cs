// Stand-in for UnityEngine.Random (Unity 4 engine, not available here): xorshift128 generator, seeded anew at each launch as in Unity.
namespace UnityEngine
{
	public static class Random
	{
		static int s_seed;
		static uint s_x, s_y, s_z, s_w;

		static Random() { seed = System.Random.Shared.Next(); }

		// Setting the seed restarts the sequence.
		public static int seed
		{
			get { return s_seed; }
			set
			{
				s_seed = value;
				s_x = (uint)value;
				s_y = s_x * 1812433253u + 1u;
				s_z = s_y * 1812433253u + 1u;
				s_w = s_z * 1812433253u + 1u;
			}
		}

		static uint Next()
		{
			uint t = s_x ^ (s_x << 11);
			s_x = s_y; s_y = s_z; s_z = s_w;
			s_w = s_w ^ (s_w >> 19) ^ t ^ (t >> 8);
			return s_w;
		}

		// 0..1, both ends included.
		public static float value { get { return (Next() & 0x7FFFFFu) / 8388607f; } }

		// min..max, both ends included.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// min..max-1 (max excluded); min when they are equal; counts down from min when max < min.
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			long span = (long)max - min;
			long off = (long)(Next() % (ulong)System.Math.Abs(span));
			return (int)(span > 0 ? min + off : min - off);
		}
	}
}
