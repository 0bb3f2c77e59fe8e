// Stand-in for the Unity engine's Random: pseudo-random ranges.
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random s_Rng = new System.Random();

		/// <summary>A float in [min, max].</summary>
		public static float Range(float min, float max) { return min + (float)s_Rng.NextDouble() * (max - min); }

		/// <summary>An int in [min, max) (max excluded); min when max &lt;= min.</summary>
		public static int Range(int min, int max) { return max <= min ? min : s_Rng.Next(min, max); }
	}
}
