// Stand-in for the Unity engine (UnityEngine): Host — not Unity API; the player's side of the engine, for stubs/Player and the tests (new world, scenes, frames).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Host
	{
		/// <summary>Game time per frame (Time.deltaTime at timeScale 1).</summary>
		public static float FrameTime = 1f / 30f;

		/// <summary>Builds scene N's root objects (set by the player and the tests).</summary>
		public static Action<int> BuildScene;

		/// <summary>The build's scene names by index (Application.loadedLevelName, LoadLevel(string)).</summary>
		public static string[] SceneNames = new string[0];

		/// <summary>Application.streamingAssetsPath; Reset sets it to DEVICE/StreamingAssets.</summary>
		public static string StreamingAssetsPath = "";

		/// <summary>A new world: every object gone, time and frame 0, the device's folder (persistentDataPath, PlayerPrefs) at deviceDir.</summary>
		public static void Reset(string deviceDir)
		{
			World.Clear();
			Time.Reset();
			Application.loadedLevel = -1;
			Application.persistentDataPath = Path.GetFullPath(deviceDir);
			Directory.CreateDirectory(Application.persistentDataPath);
			PlayerPrefs.Reload();
			StreamingAssetsPath = Path.Combine(Application.persistentDataPath, "StreamingAssets");
		}

		/// <summary>Loads scene N now (as Application.LoadLevel does at the end of a frame).</summary>
		public static void LoadScene(int index)
		{
			World.pendingLevel = -1;
			World.LoadLevel(index);
		}

		/// <summary>Runs one frame.</summary>
		public static void Frame()
		{
			World.Frame();
		}

		/// <summary>Runs frames while something waits (a level load, a tracked task, a coroutine, an Invoke, a Start), at most maxSeconds of game time; returns the frames run.</summary>
		public static int RunUntilIdle(float maxSeconds = 10f)
		{
			int frames = 0;
			int max = (int)Math.Ceiling(maxSeconds / FrameTime);
			while (frames < max && World.Waiting())
			{
				World.Frame();
				frames++;
			}
			return frames;
		}

		/// <summary>A task (e.g. a WWW request) that each frame waits for, so that it completes within one frame.</summary>
		public static void Track(Task task)
		{
			World.tasks.Add(task);
		}

		/// <summary>The scene's root objects in creation order (no prefabs).</summary>
		public static IEnumerable<GameObject> Roots
		{
			get { return World.objects.Where(go => !go.destroyed && !go.asset && go.transform.parentT == null).ToArray(); }
		}
	}
}
