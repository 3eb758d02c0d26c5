// Stand-in for the Unity engine (not Unity itself): Random, a seedable generator over System.Random.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();

		public static void InitState(int seed) { rng = new System.Random(seed); }

		// inclusive of both ends
		public static float Range(float min, float max)
		{
			double t = rng.Next(0, int.MaxValue) / (double)(int.MaxValue - 1);
			return (float)(min + (max - min) * t);
		}

		// max exclusive (returns min when max <= min)
		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return rng.Next(min, max);
		}

		public static float value { get { return Range(0f, 1f); } }

		public static Vector2 insideUnitCircle
		{
			get
			{
				double a = rng.NextDouble() * System.Math.PI * 2.0;
				double r = System.Math.Sqrt(rng.NextDouble());
				return new Vector2((float)(r * System.Math.Cos(a)), (float)(r * System.Math.Sin(a)));
			}
		}
	}
}
