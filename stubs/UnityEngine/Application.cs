// Stand-in for the Unity engine (UnityEngine): Application — level loads (done by the frame loop, scenes built by the host), the device's folders, the platform (Android).
namespace UnityEngine
{
	public static class Application
	{
		public static int loadedLevel { get; internal set; } = -1;

		public static string loadedLevelName
		{
			get { return loadedLevel >= 0 && loadedLevel < Host.SceneNames.Length ? Host.SceneNames[loadedLevel] : ""; }
		}

		public static void LoadLevel(int index)
		{
			World.pendingLevel = index;
		}

		public static void LoadLevel(string name)
		{
			int index = System.Array.IndexOf(Host.SceneNames, name);
			if (index < 0) Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			else LoadLevel(index);
		}

		public static string persistentDataPath { get; internal set; } = "";

		public static string streamingAssetsPath { get { return Host.StreamingAssetsPath; } }

		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

		public static void OpenURL(string url)
		{
			Debug.Log("OpenURL: " + url);
		}
	}

	public enum RuntimePlatform
	{
		OSXPlayer = 1,
		IPhonePlayer = 8,
		Android = 11
	}
}
