// Stand-in for the Unity engine: Random, the engine's shared random number source.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random source = new System.Random();

		/// <summary>A float in 0..1, both ends included.</summary>
		public static float value { get { return source.Next(0, 0x800001) / (float)0x800000; } }

		/// <summary>An int in min..max-1 (min when max is not above min).</summary>
		public static int Range(int min, int max) { return max > min ? source.Next(min, max) : min; }

		/// <summary>A float in min..max, both ends included.</summary>
		public static float Range(float min, float max) { return min + (max - min) * value; }
	}
}
