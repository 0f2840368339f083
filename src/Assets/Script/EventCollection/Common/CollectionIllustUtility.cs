/*
 * Loads collection illustrations into NGUI widgets. Each image is cached in an "Illust" folder
 * under the persistent data path, keyed by its file name. A cached file is read straight from
 * disk. Otherwise a DataDownloader prefab fetches it to that path, and the file is read back once
 * the download ends. The caller can get the outcome through CallBackSuccess or CallBackFailed
 * messages carrying its own key.
 */
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

public class CollectionIllustUtility : MonoBehaviour {
	private string _illustSaveDir;
	private string _illustSaveTmpDir;

	private void Awake() {
		var persistentDataPath = SwitchPersistentDataPath.GetPersistentDataPath();
		// Both folder paths are set only here, so the public load methods rely on Awake having run
		// first.
		this._illustSaveDir = string.Format("{0}/{1}", persistentDataPath, "Illust");
		this._illustSaveTmpDir = string.Format("{0}/{1}", persistentDataPath, "Illust_tmp");
		// PersistentDataPathに保存用のディレクトリを作る
		var illustSaveDirInf = new DirectoryInfo(this._illustSaveDir);
		if (!illustSaveDirInf.Exists)
		{
			illustSaveDirInf.Create();
		}
		var illustSaveTmpDirInf = new DirectoryInfo(this._illustSaveTmpDir);
		if (!illustSaveTmpDirInf.Exists)
		{
			illustSaveTmpDirInf.Create();
		}
	}

	public void GetCollectionIllustTexture(UITexture uiTexture, string illustFilePath, GameObject callBackObject = null, string callBackKey = "") {
		// The greedy pattern strips everything up to the last slash, so "a/b/x.png" gives "x.png".
		// Two URLs that end in the same file name share one cache file. A path with no slash is
		// kept whole.
		var fileName = Regex.Replace(illustFilePath,      ".+\\/", string.Empty);
		var localPath = string.Format("{0}/{1}", this._illustSaveDir, fileName);
		var requestUrl = illustFilePath;
		StartCoroutine (this.GetUITexture (localPath, requestUrl, uiTexture, callBackObject, callBackKey));
	}
	
	private IEnumerator GetUITexture(string filePath, string requestUrl, UITexture uiTexture, GameObject callBackObject, string callBackKey) {
		// 一回TextureをDLしか読み込んでなくて透過状態になっている画像の透過を解除する
		var tex2d = new Texture2D (0, 0, TextureFormat.ARGB32, false);
		// On a cache hit, the image is shown and success is reported without any download.
		if (this.GetLocalTexture (filePath, tex2d)) {
			uiTexture.shader = Shader.Find ("Mobile/Particles/Alpha Blended");
			uiTexture.mainTexture = tex2d;
			this.SendCallBackSuccess(callBackObject, callBackKey);
			Resources.UnloadUnusedAssets ();
			yield break;
		}

		// 通信を開始する
		var objectTextureDounloader = (GameObject)Instantiate (Resources.Load ("Common/DataDownloader"), Vector3.zero, Quaternion.identity);
		var textureDounloader = objectTextureDounloader.GetComponent<DataDownloader> ();
		// After a download, the file is read back from filePath, so this path is where the
		// downloaded data is expected to land.
		textureDounloader.StartDownload (filePath, requestUrl);
		// 通信が終わるまで待つ
		while (!textureDounloader.isDone ()) {
			yield return null;
		}

		if (textureDounloader.isError ()) {
			// 通信失敗
			this.SendCallBackFailed(callBackObject, callBackKey);
		} else {
			// 通信成功
			if (this.GetLocalTexture (filePath, tex2d)) {
				uiTexture.shader = Shader.Find ("Mobile/Particles/Alpha Blended");
				uiTexture.mainTexture = tex2d;
			}
			this.SendCallBackSuccess(callBackObject, callBackKey);
		}

		// The downloader object is destroyed on both the failure and the success branch.
		Destroy (objectTextureDounloader);
		Resources.UnloadUnusedAssets ();
		yield break;
	}

	//フェス1stバージョンで使用 呼び出し側ではUISpriteを用意しておく必要がある
	public void GetCollectionDalsanixIllustTexture(GameObject uiSpriteObj, string illustFilePath, GameObject callBackObject = null, string callBackKey = "")
	{
		var fileName = Regex.Replace(illustFilePath, ".+\\/", string.Empty);
		var localPath = string.Format("{0}/{1}", this._illustSaveDir, fileName);
		var requestUrl = illustFilePath;
		StartCoroutine(this.GetUISprite(localPath, requestUrl, uiSpriteObj, callBackObject, callBackKey));
	}

	private IEnumerator GetUISprite(string filePath, string requestUrl, GameObject uiSpriteObj, GameObject callBackObject, string callBackKey)
	{
		// 一回TextureをDLしか読み込んでなくて透過状態になっている画像の透過を解除する
		var tex2d = new Texture2D(0, 0, TextureFormat.ARGB32, false);
		if (this.GetLocalTexture(filePath, tex2d))
		{
			// The sprite is placed at its own current local position, so only its image changes.
			NGUIImageSetter.ImgSet(tex2d, uiSpriteObj, uiSpriteObj.transform.localPosition.x, uiSpriteObj.transform.localPosition.y, uiSpriteObj.transform.localPosition.z);
			this.SendCallBackSuccess(callBackObject, callBackKey);
			Resources.UnloadUnusedAssets();
			yield break;
		}

		// 通信を開始する
		var objectTextureDounloader = (GameObject)Instantiate(Resources.Load("Common/DataDownloader"), Vector3.zero, Quaternion.identity);
		var textureDounloader = objectTextureDounloader.GetComponent<DataDownloader>();
		textureDounloader.StartDownload(filePath, requestUrl);
		// 通信が終わるまで待つ
		while (!textureDounloader.isDone())
		{
			yield return null;
		}

		if (textureDounloader.isError())
		{
			// 通信失敗
			this.SendCallBackFailed(callBackObject, callBackKey);
		}
		else
		{
			// 通信成功
			if (this.GetLocalTexture(filePath, tex2d))
			{
				NGUIImageSetter.ImgSet(tex2d, uiSpriteObj, uiSpriteObj.transform.localPosition.x, uiSpriteObj.transform.localPosition.y, uiSpriteObj.transform.localPosition.z);
			}
			this.SendCallBackSuccess(callBackObject, callBackKey);
		}

		Destroy(objectTextureDounloader);
		Resources.UnloadUnusedAssets();
		yield break;
	}

	// Util

	private void SendCallBackSuccess(GameObject callBackObject, string callBackKey) {
		// A null callBackObject means the caller wants no notification.
		if(null != callBackObject) {
			callBackObject.SendMessage("CallBackSuccess", callBackKey);
		}
	}

	private void SendCallBackFailed(GameObject callBackObject, string callBackKey) {
		if(null != callBackObject) {
			callBackObject.SendMessage("CallBackFailed", callBackKey);
		}
	}

	private bool GetLocalTexture(string filePath, Texture2D returnTexture) {
		// A null result means nothing is cached at this path. A true return only means bytes were
		// found, since LoadImage's own result is ignored.
		var imageBytes = DataDownloader.ReadLocalData(filePath);		
		// ローカルにTextureがあったら読み込ませて終わり
		if(null != imageBytes) {
			returnTexture.LoadImage(imageBytes);
			return true;
		}
		return false;
	}
}
