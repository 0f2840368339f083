/*
 * Ensures the atlas bundle for a given version is saved under the persistent data path. It
 * downloads only when the recorded version differs or the file is missing. TopLoadStart and
 * LoadStart start the same coroutine, which records the version and bundle URL after a successful
 * download. It sets AssetBundleDataManager._isAwake unless the download fails.
 */
using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// アセットバンドル(アトラス)をサーバからダウンロードしてローカルに保存する
/// _ASSETBUNDLE_LOADER に付き、TopLoadStart / LoadStart で最新のバージョンを受け取る
/// </summary>
public class AssetBundleLoader : MonoBehaviour
{
	private const string AssetBundleDir = "AssetBundle";
	private const string FileNameFormat = "atlas_{0}.unity3d";

	/// <summary>
	/// アセットバンドルの置き場所（サーバのアドレスの下）
	/// </summary>
	public static string GetAssetBundleUrl()
	{
		return ApiConfig.ServerUrl + "assetbundle/";
	}

	void Awake()
	{
		// Kept across scene loads so a running download coroutine is not stopped by a scene
		// change.
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>トップ画面から</summary>
	void TopLoadStart(int atlasVersion)
	{
		StartCoroutine(LoadAsset(atlasVersion));
	}

	/// <summary>マイページから</summary>
	void LoadStart(int atlasVersion)
	{
		StartCoroutine(LoadAsset(atlasVersion));
	}

	private IEnumerator LoadAsset(int atlasVersion)
	{
		string fileName = string.Format(FileNameFormat, atlasVersion);
		string savePath = string.Format("{0}/{1}/{2}", SwitchPersistentDataPath.GetPersistentDataPath(), AssetBundleDir, fileName);
		if (AssetBundleDataManager._Atlas_version != atlasVersion || !File.Exists(savePath)) {
			WWW www = new WWW(GetAssetBundleUrl() + fileName);
			yield return www;
			if (!string.IsNullOrEmpty(www.error)) {
				Debug.Log("[AssetBundleLoader] download error : " + fileName + " : " + www.error);
				yield break;
			}
			Directory.CreateDirectory(Path.GetDirectoryName(savePath));
			File.WriteAllBytes(savePath, www.bytes);
			AssetBundleDataManager._Atlas_version = atlasVersion;
			PlayerPrefs.SetString("last_assetbundle_url", GetAssetBundleUrl());
		}
		AssetBundleDataManager._isAwake = true;
	}
}
