/*
 * Downloads avatar images into a persistent Avatar folder and can hand them back to a caller as
 * textures. Start creates the Avatar and Avatar_tmp roots. sendStillSaveDataParam and
 * sendPartsSaveDataParam read URLs and relative paths from an IDictionary keyed by E_IN_OUT,
 * create the matching sub-folders and start AvatarSave. AvatarSave downloads into the tmp tree and
 * moves the file into place. When asked, it sends a Texture2D to the object and method stored by
 * setParent.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// アバター着せ替えを行うクラス
/// </summary>
public class ClosetAvatarUtility : MonoBehaviour {
	
	// セーブ処理に渡すパラメータのインデックス
	public enum E_IN_OUT
	{
		STILLURL,
		PARTSURL,
		STILLIMAGESAVEPATH,
		PARTSSAVEPATH,
		LAYERNAME,
	}
	
	// セーブデータのパス
	private string _targetPath;
	private string _picSavePath;
	// セーブ先のディレクトリパス
	private string _avatarSavePath;
	private string _avatarSavePathTmp;
	
	// ノーマルサイズのアバター画像の幅
	private int _normalPicHouseWidth;
	// ノーマルサイズのアバター画像の高さ
	private int _normalPicHouseHeight;
	
	// 呼び出し元オブジェクト格納変数
	private GameObject _parentObject;
	
	// 戻り値を投げるメッセージ
	private string _sendMessageMethod;

	// 格納用URL
	private string _url;
	
	// 格納用セーブパス
	private string _saveStillDirPath;
	private string _savePartrsDirPath;
	
	private string _saveStillDirTmpPath;
	private string _savePartsDirTmpPath;
	
	// paramを格納する変数
	private IDictionary _param;
	
	
	/// <summary>
	/// start
	/// </summary>
	void Start () {
		// セーブディレクトリパスのセット
		string persistentDataPath = SwitchPersistentDataPath.GetPersistentDataPath();
		// Every later path is built from these two roots, so Start must run before the send
		// methods or AvatarSave.
		_avatarSavePath = string.Format("{0}/{1}", persistentDataPath, "Avatar");
		_avatarSavePathTmp = string.Format("{0}/{1}", persistentDataPath, "Avatar_tmp");
		
		// ノーマルバナーのサイズセット
		_normalPicHouseWidth = 400;
		_normalPicHouseHeight = 400;
		
		// 安定しないのでファイル名に対して実行
		DirectoryInfo di = new DirectoryInfo(_avatarSavePath);
		if (! di.Exists)
		{
			di.Create();	
		}
		DirectoryInfo diTmp = new DirectoryInfo(_avatarSavePathTmp);
		if (! diTmp.Exists)
		{
			diTmp.Create();	
		}
	}
	
	/// <summary>
	/// 呼び出し元にメッセージを送るためのオブジェクト格納関数
	/// </summary>
	/// <param name="targetObj">呼び出し元オブジェクト格納変数</param>
	/// <param name="targetMethod">戻り値を投げるメッセージ</param>
	public void setParent(GameObject targetObj, string targetMethod)
	{
		_parentObject = targetObj;
		_sendMessageMethod = targetMethod;
	}
	
	/// <summary>
	/// アバター着せ替え処理
	/// </summary>
	public IEnumerator AvatarSet()
	{
		yield return null;
	}
	
	/// <summary>
	/// 全身のアバターを呼び出し元から受け取る関数
	/// </summary>
	/// <param name="param">呼び出し元から受け取るパラメータ</param>
	public void sendStillSaveDataParam(IDictionary param)
	{
		// 受け取ったデータを格納
		_param = param;
		
		// URlの格納
		_url = (string)_param[E_IN_OUT.STILLURL];
		
		// セーブパスの格納
		_saveStillDirPath = _avatarSavePath + (string)_param[E_IN_OUT.STILLIMAGESAVEPATH];
		// The same relative path is used under both roots, because AvatarSave writes into the tmp
		// tree first and then moves the file to the matching path in the main tree.
		_saveStillDirTmpPath = _avatarSavePathTmp + (string)_param[E_IN_OUT.STILLIMAGESAVEPATH];
		
		// 安定しないのでファイル名に対して実行
		DirectoryInfo dis = new DirectoryInfo(_saveStillDirPath);
		if (!dis.Exists)
		{
			dis.Create();	
		}
		DirectoryInfo diTmp = new DirectoryInfo(_saveStillDirTmpPath);
		if (! diTmp.Exists)
		{
			diTmp.Create();	
		}
		
		// アバター呼び出し処理
		StartCoroutine(AvatarSave((string)_url, string.Format("{0}/{1}",  _param[E_IN_OUT.STILLIMAGESAVEPATH], "StillImage.png")));
	}
	
	/// <summary>
	/// 全身のアバターのパーツを呼び出し元から受け取る関数
	/// </summary>
	/// <param name="param">呼び出し元から受け取るパラメータ</param>
	public void sendPartsSaveDataParam(IDictionary param)
	{
		// 受け取ったデータを格納
		_param = param;
		
		// URlの格納
		_url = (string)_param[E_IN_OUT.PARTSURL];
		
		// セーブパスの格納
		_savePartrsDirPath = _avatarSavePath + (string)_param[E_IN_OUT.PARTSSAVEPATH];
		_savePartsDirTmpPath = _avatarSavePathTmp + (string)_param[E_IN_OUT.PARTSSAVEPATH];
		
		// 安定しないのでファイル名に対して実行
		DirectoryInfo di = new DirectoryInfo(_savePartrsDirPath);
		if (!di.Exists)
		{
			di.Create();	
		}
		DirectoryInfo diTmp = new DirectoryInfo(_savePartsDirTmpPath);
		if (! diTmp.Exists)
		{
			diTmp.Create();	
		}
		
		// アバター呼び出し処理
		StartCoroutine(AvatarSave((string)_url, (string)_param[E_IN_OUT.PARTSSAVEPATH] + (string)_param[E_IN_OUT.LAYERNAME] + ".png"));
	}
	
	
	/// <summary>
	/// 全身アバターのセーブ
	/// </summary>
	/// <param name="url">通信パス</param>
	/// <param name="savePath">画像の保存パス</param>
	/// <param name="isDownload">画像のダウンロード判定</param>
	/// <param name="isReturn">判定</param>
	/// <param name="returnKey">判定元キー</param>
	public IEnumerator AvatarSave (string url, string savePath, bool isDownload = false, bool isReturn = false, string returnKey = null) {
		string checkFilePath = string.Format("{0}/{1}",  _avatarSavePath,  savePath );	// 呼び出し先ファイル名
		
		// 対象のファイルがない場合にisDownloadをtrueにする
		if (!isDownload && !File.Exists(checkFilePath))
		{
			// ダウンロードの判定をtrue
			isDownload = true;
		}
		
		// A download happens when isDownload forces it or when no file exists yet at the main
		// path. Otherwise the existing file is reused.
		if (isDownload)
		{
			// ダウンロードをtrue時の処理
			string picSavePath = string.Format("{0}/{1}",  _avatarSavePathTmp,  savePath );		// ダウンロードファイル名
			
			WWW picGetter = new WWW(url);
			
			// ダウンロード
			yield return picGetter;
			
		    if(picGetter.error != null){
		        Debug.Log( string.Format("load error : {0} \nerror : {1}", url, picGetter.error) );
		    }else{
				File.WriteAllBytes( picSavePath, picGetter.bytes );
		        Debug.Log(picSavePath + " Download OK");
		    }
			
			string tmpSavePath = string.Format("{0}/{1}",  _avatarSavePathTmp,  savePath );		// 一時保存ファイル名
			
			// The old file is deleted and the tmp file moved over it only when the request
			// reported no error, so a failed download leaves any earlier copy in place.
			FileInfo file = new FileInfo( checkFilePath );		// 指定ファイルパス
			// ファイルの存在確認
			if (file.Exists && picGetter.error == null)
			{
				// 既存ファイルを削除
				file.Delete();
			}
			FileInfo tmpFile = new FileInfo( tmpSavePath );
			if (tmpFile.Exists && picGetter.error == null)
			{
				//　指定のパスの名前にファイルを移動
				tmpFile.MoveTo(checkFilePath);
			}
		}
		
		// 判定がtrueだったら処理
		if (isReturn && !string.IsNullOrEmpty(returnKey))
		{
			// If the file is still missing, the texture stays blank at its initial size. Otherwise
			// LoadImage replaces its contents and size with the decoded image.
			byte[] image = new byte[]{};
			
			if (File.Exists(checkFilePath))
			{
				image = System.IO.File.ReadAllBytes( checkFilePath );
			}
			
			// 画像の宣言
			Texture2D imageTex = new Texture2D(_normalPicHouseWidth, _normalPicHouseWidth, TextureFormat.DXT1, false);
			if (image.Length > 0)
			{
				imageTex.LoadImage(image);
			}
			
			// 送信データを格納
			IDictionary saveData = new Dictionary<string, Texture2D>();
			// The result is keyed by returnKey so the receiver can tell requests apart. setParent
			// must have set _parentObject and _sendMessageMethod before this point.
			saveData.Add(returnKey, imageTex);
			
			// 呼び出し元にメッセージを送る
			_parentObject.SendMessage(_sendMessageMethod, saveData);
		}
	}
}
