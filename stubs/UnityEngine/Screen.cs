// Stand-in for the Unity engine (UnityEngine): Screen, the device's screen (a portrait phone).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get { return 640; } }
		public static int height { get { return 1136; } }
	}
}
