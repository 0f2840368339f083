// Stand-in for the Unity engine (UnityEngine): Time — game time that advances by a fixed step each frame (Host.FrameTime).
namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }

		public static float deltaTime { get { return Host.FrameTime * timeScale; } }

		public static float timeScale { get; set; } = 1f;

		public static int frameCount { get; private set; }

		internal static void Advance()
		{
			time += deltaTime;
			frameCount++;
		}

		internal static void Reset()
		{
			time = 0f;
			frameCount = 0;
			timeScale = 1f;
		}
	}
}
