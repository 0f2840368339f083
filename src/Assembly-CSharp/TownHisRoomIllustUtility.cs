/*
 * Loads illustration images into NGUI UITextures. It prefers a copy already cached under the
 * persistent data path; otherwise it downloads the file with a DataDownloader prefab and then
 * reads the saved file. Awake sets the cache folder paths and creates the folders, so it must run
 * before any request. The optional callback object is told the outcome through SendMessage
 * "CallBackSuccess" or "CallBackFailed", carrying the caller's key.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class TownHisRoomIllustUtility : MonoBehaviour 
{
	/// <summary>
	/// Cache folder for downloaded illustrations, set in Awake.
	/// </summary>
	private string _illustSaveDir;
	/// <summary>
	/// Second folder, only built and created in Awake here.
	/// </summary>
	private string _illustSaveTmpDir;
	
	/// <summary>
    /// Awake this instance.
	/// </summary>
	void Awake()
	{
		// 各ディレクトリパスを取得
		string path = SwitchPersistentDataPath.GetPersistentDataPath();
		this._illustSaveDir = string.Format("{0}/{1}", path, "Hisroom");
		this._illustSaveTmpDir = string.Format("{0}/{1}", path, "Hisroom_tmp");
        
		// 各ディレクトリがない場合は作成
		DirectoryInfo tDirectory_a = new DirectoryInfo(this._illustSaveDir);
		// Each folder is created only when missing, so repeated Awakes are harmless.
		if (!tDirectory_a.Exists) {
            tDirectory_a.Create();
        }
		DirectoryInfo tDirectory_b = new DirectoryInfo(this._illustSaveTmpDir);
		if (!tDirectory_b.Exists) {
            tDirectory_b.Create();
        }
	}
	
	/// <summary>
    /// Gets the collection illust texture.
	/// </summary>
    public void GetCollectionIllustTexture( UITexture uiTexture, string illustFilePath, GameObject callBackObject = null, string callBackKey = "" )
	{
		// The greedy pattern strips everything up to the last slash. For example,
		// "img/hisroom/a01.png" becomes "a01.png". A path with no slash is left unchanged.
		string fileName = Regex.Replace(illustFilePath, @".+\/", string.Empty); 
		string filePath = string.Format("{0}/{1}", this._illustSaveDir, fileName); 
		// The full path is the download source, but the cache key is only the file name. Two URLs
		// ending in the same file name therefore share one cache file.
		string tRequestUrl = illustFilePath;
		
		StartCoroutine(this.GetUITexture( filePath, tRequestUrl, uiTexture, callBackObject, callBackKey));
    }
    
	/// <summary>
    /// Gets the texture.
    /// </summary>
    /// <returns>The texture.</returns>
    /// <param name="filePath">File path.</param>
    private IEnumerator GetUITexture (string filePath, string requestUrl, UITexture uiTexture, GameObject callBackObject, string callBackKey)
	{
		// A zero-sized placeholder. LoadImage resizes it to the image's real size.
		Texture2D texture = new Texture2D (0, 0, TextureFormat.ARGB32, false);
		// Cache hit: the texture is assigned, success is reported, and no download happens.
		if (this.GetLocalTexture(filePath, texture)) {
			uiTexture.shader = Shader.Find( "Mobile/Particles/Alpha Blended" );
			uiTexture.mainTexture = texture;
			this.SendCallBackSuccess( callBackObject, callBackKey );
			Resources.UnloadUnusedAssets();
			yield break;
		}

        // ダウンロードジェネレータ
        GameObject objectTextureDounloader = (GameObject)Instantiate( Resources.Load( "Common/DataDownloader" ), Vector3.zero, Quaternion.identity );
        DataDownloader textureDounloader = objectTextureDounloader.GetComponent<DataDownloader>();
        
		// ダウンロードスタート
		textureDounloader.StartDownload( filePath, requestUrl );

		// ダウンロードの完了を待つ
		while (!textureDounloader.isDone()) {
			// Polls once per frame until the downloader reports done.
			yield return null;
		}

		// エラーチェック
        if (textureDounloader.isError()) {
			this.SendCallBackFailed( callBackObject, callBackKey );
		} else {
			// After a download without error, success is reported whether or not this read finds
			// the file.
			if (this.GetLocalTexture(filePath, texture)) {
                uiTexture.shader = Shader.Find( "Mobile/Particles/Alpha Blended" );
                uiTexture.mainTexture = texture;
            }
			this.SendCallBackSuccess( callBackObject, callBackKey );
		}
        
		// オブジェクトを削除
        Destroy( objectTextureDounloader );
		// Unused assets are released on both the cache-hit path and the download path.
		Resources.UnloadUnusedAssets();
		yield break;
    }
	
	/// <summary>
    /// Calls the back success.
    /// </summary>
    /// <param name="callBackObject">Call back object.</param>
    private void SendCallBackSuccess( GameObject callBackObject, string callBackKey )
	{
		// A null callback object means no notification is sent.
		if (null != callBackObject) {
			callBackObject.SendMessage( "CallBackSuccess", callBackKey );
		}
	}
	
	/// <summary>
    /// Calls the back failed.
    /// </summary>
    /// <param name="callBackObject">Call back object.</param>
    private void SendCallBackFailed( GameObject callBackObject, string callBackKey )
	{
		if (null != callBackObject) {
			callBackObject.SendMessage( "CallBackFailed", callBackKey );
		}
	}
	
	/// <summary>
    /// Gets the local texture.
    /// </summary>
    /// <returns><c>true</c>, if local texture was gotten, <c>false</c> otherwise.</returns>
    /// <param name="filePath">File path.</param>
	/// <param name="returnTexture">Return texture.</param>
    private bool GetLocalTexture(string filePath, Texture2D returnTexture) {
		// A null result means the file is not cached.
		byte[] fileData = DataDownloader.ReadLocalData(filePath);
		if (null != fileData) {
			// LoadImage's result is not checked, so true is returned whenever bytes were read.
			returnTexture.LoadImage(fileData);
			return true;
		}
		return false;
    }
}
