// Stand-in for the Unity engine (UnityEngine): Random, the engine's random numbers.
namespace UnityEngine
{
	public static class Random
	{
		static readonly System.Random source = new System.Random();

		/// <summary>min inclusive, max exclusive (max itself when min == max).</summary>
		public static int Range(int min, int max) { return max <= min ? min : source.Next(min, max); }
	}
}
