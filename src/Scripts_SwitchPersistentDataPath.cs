using UnityEngine;

public static class SwitchPersistentDataPath
{
#if UNITY_ANDROID
	public static string GetPersistentDataPath ()
	{
		using (AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer")) {
			using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity")) {
				using (AndroidJavaObject filesDir = activity.Call<AndroidJavaObject> ("getFilesDir")) {
					string path = filesDir.Call<string> ("getAbsolutePath");
					return path;
				}
			}
		}
	}
#endif
}
