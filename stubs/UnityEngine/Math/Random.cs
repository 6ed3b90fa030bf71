// Stand-in for UnityEngine.Random (Unity 3 semantics, seeded and repeatable), part of the engine stand-in: see README.md.
namespace UnityEngine
{
	public static class Random
	{
		private static int currentSeed;
		private static System.Random generator = new System.Random(0);

		public static int seed
		{
			get { return currentSeed; }
			set
			{
				currentSeed = value;
				generator = new System.Random(value);
			}
		}

		// Inclusive of both 0 and 1.
		public static float value
		{
			get { return (float)(generator.Next(int.MaxValue) / (double)(int.MaxValue - 1)); }
		}

		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		public static int Range(int min, int max)
		{
			if (min < max)
				return generator.Next(min, max);
			if (min > max)
				return (int)(min - (long)(generator.NextDouble() * ((long)min - max)));
			return min;
		}

		// Uniform over all rotations (Shoemake's method).
		public static Quaternion rotation
		{
			get
			{
				float u1 = value, u2 = value * 2f * Mathf.PI, u3 = value * 2f * Mathf.PI;
				float a = Mathf.Sqrt(1f - u1), b = Mathf.Sqrt(u1);
				return new Quaternion(a * Mathf.Sin(u2), a * Mathf.Cos(u2), b * Mathf.Sin(u3), b * Mathf.Cos(u3));
			}
		}
	}
}
