/*
 * Downloads the event atlas bundle for DalsanixAssetBundleDataManager._Atlas_version on start and
 * saves it under the persistent data path, with no check for a saved copy. Progress goes to
 * DalsanixAssetBundleErrorManager: LOADBEGIN first, then timeout, error or success through
 * RecieveError. On success it also records the download time and sets _isAwake.
 */
using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// イベント(Dalsanix)のアセットバンドルをダウンロードしてローカルに保存する
/// 失敗はDalsanixAssetBundleErrorManagerへ送り、再通信はそこから loadAsset を呼ぶ
/// </summary>
public class DalsanixAssetBundleLoader : MonoBehaviour
{
	private const string AssetBundleDir = "AssetBundle";
	private const string FileNameFormat = "dalsanix_atlas_{0}.unity3d";
	/// <summary>タイムアウトまでの秒数</summary>
	private const float TimeOut = 30f;

	IEnumerator Start()
	{
		DontDestroyOnLoad(gameObject);
		yield return StartCoroutine(loadAsset());
	}

	public IEnumerator loadAsset()
	{
		DalsanixAssetBundleErrorManager._STATUS = DalsanixAssetBundleErrorManager.E_ASSETBUNDLE_STATUS.LOADBEGIN;
		string fileName = string.Format(FileNameFormat, DalsanixAssetBundleDataManager._Atlas_version);
		WWW www = new WWW(AssetBundleLoader.GetAssetBundleUrl() + fileName);
		float waited = 0f;
		// Counts scaled frame time rather than the wall clock, so the 30 seconds stretch when the
		// time scale is lowered.
		while (!www.isDone && waited < TimeOut) {
			waited += Time.deltaTime;
			yield return null;
		}
		if (!www.isDone) {
			DalsanixAssetBundleErrorManager.RecieveError(DalsanixAssetBundleErrorManager.E_ASSETBUNDLE_STATUS.ERROR_TIMEOUT);
			yield break;
		}
		if (!string.IsNullOrEmpty(www.error)) {
			// Every request error is reported as ERROR_404, whatever the actual status.
			DalsanixAssetBundleErrorManager.RecieveError(DalsanixAssetBundleErrorManager.E_ASSETBUNDLE_STATUS.ERROR_404);
			yield break;
		}
		string savePath = string.Format("{0}/{1}/{2}", SwitchPersistentDataPath.GetPersistentDataPath(), AssetBundleDir, fileName);
		Directory.CreateDirectory(Path.GetDirectoryName(savePath));
		File.WriteAllBytes(savePath, www.bytes);
		DalsanixAssetBundleDataManager._downloadTime = System.DateTime.Now;
		DalsanixAssetBundleDataManager._isAwake = true;
		DalsanixAssetBundleErrorManager.RecieveError(DalsanixAssetBundleErrorManager.E_ASSETBUNDLE_STATUS.SUCCESS);
	}
}
