/*
 * Downloads one file per StartDownload call into a local path and exposes done, error and progress
 * for callers to poll. The coroutine sets done only after the save has succeeded or failed, so
 * isError means something only once isDone is true. Static helpers read a saved file back or
 * delete every folder under the persistent data path.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// ファイルをダウンロードしてローカル(persistentDataPath以下)に保存する
/// </summary>
public class DataDownloader : MonoBehaviour
{
	private WWW www;
	private bool done;
	private bool error;

	/// <summary>
	/// ダウンロード開始：url のファイルを savePath に保存する
	/// </summary>
	public void StartDownload(string savePath, string url)
	{
		// Reset before the coroutine starts so polling callers see the new download as unfinished.
		done = false;
		error = false;
		StartCoroutine(Download(savePath, url));
	}

	private IEnumerator Download(string savePath, string url)
	{
		www = new WWW(url);
		yield return www;
		if (string.IsNullOrEmpty(www.error)) {
			try {
				Directory.CreateDirectory(Path.GetDirectoryName(savePath));
				File.WriteAllBytes(savePath, www.bytes);
			} catch (Exception e) {
				Debug.Log("[DataDownloader] save error : " + savePath + " : " + e.Message);
				error = true;
			}
		} else {
			Debug.Log("[DataDownloader] download error : " + url + " : " + www.error);
			error = true;
		}
		done = true;
	}

	public bool isDone()
	{
		return done;
	}

	public bool isError()
	{
		return error;
	}

	public float getProgress()
	{
		return www != null ? www.progress : 0f;
	}

	/// <summary>
	/// ローカルに保存したファイルを読む（無ければnull）
	/// </summary>
	public static byte[] ReadLocalData(string path)
	{
		return File.Exists(path) ? File.ReadAllBytes(path) : null;
	}

	/// <summary>
	/// ダウンロードして保存したデータ（persistentDataPath以下のフォルダ）を全て消す
	/// </summary>
	public static void DeleteAllLocalData()
	{
		string path = SwitchPersistentDataPath.GetPersistentDataPath();
		if (!Directory.Exists(path)) {
			return;
		}
		foreach (string dir in Directory.GetDirectories(path)) {
			// Only subfolders are removed, recursively; files lying directly in the root remain.
			Directory.Delete(dir, true);
		}
	}
}
