/*
 * Shows avatar item and furniture images, reading each PNG from a per-device cache under the
 * persistent data path and downloading it into that cache only when the file is absent. Each
 * public method builds a relative cache path and a download URL from the same ids. It then hands
 * both to the GetTexture coroutine, with a lambda that puts the loaded texture on the target.
 * GetTexture reports the outcome to an optional callback object through SendMessage. Awake must
 * run before any request, since every cache path is rooted in the directory it sets.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;

/// <summary>
/// 自分アバターのアイテム・お部屋(家具)アイテムの画像を表示するクラス
/// 端末に保存済みの画像があればそれを使い、無ければダウンロードして保存してから表示する
/// </summary>
public class AvatarUtility : MonoBehaviour {

	// セーブ先のディレクトリパス
	private string _avatarSavePath;

	/// <summary>
	/// Awake
	/// </summary>
	void Awake() {
		// Root of the cache; GetTexture prefixes every relative savePath with it.
		_avatarSavePath = string.Format("{0}/{1}", SwitchPersistentDataPath.GetPersistentDataPath(), AvatarConfig.LOCAL_AVATAR_DIR);
	}

	/// <summary>
	/// 家具の通常画像をスプライトに表示する
	/// </summary>
	/// <param name="spriteObj">表示先オブジェクト</param>
	/// <param name="houseItemId">家具アイテムID</param>
	/// <param name="level">家具のレベル</param>
	/// <param name="callBackObject">完了を通知するオブジェクト</param>
	/// <param name="callBackKey">通知に添えるキー</param>
	public void GetHouseNormalUISprite(GameObject spriteObj, string houseItemId, int level, GameObject callBackObject = null, string callBackKey = "") {
		string fileName = AvatarConfig.HOUSE_AVATAR_NORMAL_FILE_NAME;
		// Level 1 or lower uses the base file name; higher levels append a two-digit suffix, so
		// level 3 gives the base name plus "_03", in both the cache path and the URL.
		if (level > 1) {
			fileName = string.Format("{0}_{1:D2}", fileName, level);
		}
		string savePath = string.Format("{0}/{1}/{2}{3}", AvatarConfig.HOUSE_AVATAR_DIR_NAME, houseItemId, fileName, AvatarConfig.AVATAR_DATA_TYPE);
		string url = string.Format("{0}{1}/{2}{3}", AvatarConfig.HOUSE_ITEM_URL, houseItemId, fileName, AvatarConfig.AVATAR_DATA_TYPE);

		StartCoroutine(GetTexture(savePath, url, (Texture2D texture) => {
			// The sprite's rect covers the whole texture with a centred pivot; a SpriteRenderer is
			// added when the target has none.
			SpriteRenderer spriteRenderer = spriteObj.GetComponent<SpriteRenderer>();
			if (spriteRenderer == null) {
				spriteRenderer = spriteObj.AddComponent<SpriteRenderer>();
			}
			spriteRenderer.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		}, callBackObject, callBackKey));
	}

	/// <summary>
	/// 家具の通常画像をテクスチャグループ(アトラス)から表示する
	/// </summary>
	/// <param name="groupType">テクスチャのグループ</param>
	public void GetHouseNormalUISprite(E_TYPE groupType, GameObject spriteObj, string houseItemId, int level, GameObject callBackObject = null, string callBackKey = "") {
		TextureManager textureManager = TextureManager._textureManager;
		// Falls back to finding the town texture manager by object name when the static instance
		// is not set.
		if (textureManager == null) {
			textureManager = GameObject.Find("TownTextureManager").GetComponent<TextureManager>();
		}
		textureManager.CreateSprite(groupType, spriteObj, houseItemId, level);
		// This overload completes synchronously with no download or cache file, so success is
		// reported straight away.
		SendCallBackSuccess(callBackObject, callBackKey);
	}

	/// <summary>
	/// 自分アイテムのレイヤー毎の通常画像を表示する(着せ替え)
	/// </summary>
	/// <param name="uiTexture">表示先</param>
	/// <param name="itemId">自分アイテムID</param>
	/// <param name="layerName">レイヤー名</param>
	public void GetClosetNormalUITexture(UITexture uiTexture, string itemId, string layerName, GameObject callBackObject = null, string callBackKey = "") {
		string savePath = string.Format("{0}/{1}/{2}{3}", AvatarConfig.SELF_AVATAR_DIR_NAME, itemId, layerName, AvatarConfig.AVATAR_DATA_TYPE);
		// The URL joins item id and layer with an underscore, while the cache keeps each layer
		// inside a folder named after the item id.
		string url = string.Format("{0}{1}_{2}{3}", AvatarConfig.SELF_ITEM_LAYER_URL, itemId, layerName, AvatarConfig.AVATAR_DATA_TYPE);

		StartCoroutine(GetTexture(savePath, url, (Texture2D texture) => {
			uiTexture.mainTexture = texture;
		}, callBackObject, callBackKey));
	}

	/// <summary>
	/// 自分アイテムのサムネイル画像を表示する(クローゼット一覧)
	/// </summary>
	/// <param name="uiTexture">表示先</param>
	/// <param name="itemId">自分アイテムID</param>
	public void GetClosetThumbUITexture(UITexture uiTexture, string itemId, GameObject callBackObject = null, string callBackKey = "") {
		string savePath = string.Format("{0}/{1}/{2}{3}", AvatarConfig.SELF_AVATAR_DIR_NAME, itemId, AvatarConfig.SELF_AVATAR_THUMB_FILE_NAME, AvatarConfig.AVATAR_DATA_TYPE);
		string url = string.Format("{0}{1}/{2}{3}", AvatarConfig.SELF_ITEM_URL, itemId, AvatarConfig.SELF_AVATAR_THUMB_FILE_NAME, AvatarConfig.AVATAR_DATA_TYPE);

		StartCoroutine(GetTexture(savePath, url, (Texture2D texture) => {
			uiTexture.mainTexture = texture;
		}, callBackObject, callBackKey));
	}

	/// <summary>
	/// 保存済みの画像を読み込む(無ければダウンロードして保存する)
	/// </summary>
	/// <param name="savePath">保存先(セーブディレクトリからのパス)</param>
	/// <param name="url">ダウンロード元</param>
	/// <param name="setTexture">読み込んだ画像の表示処理</param>
	private IEnumerator GetTexture(string savePath, string url, Action<Texture2D> setTexture, GameObject callBackObject, string callBackKey) {
		string filePath = string.Format("{0}/{1}", _avatarSavePath, savePath);

		// A cached file is reused as is, without asking the server again.
		if (!File.Exists(filePath)) {
			WWW picGetter = new WWW(url);
			yield return picGetter;

			// On a download error nothing is written, the target is left unchanged and only the
			// failure message is sent.
			if (!string.IsNullOrEmpty(picGetter.error)) {
				Debug.Log(string.Format("load error : {0} \nerror : {1}", url, picGetter.error));
				SendCallBackFailed(callBackObject, callBackKey);
				yield break;
			}
			// Creates the item's subfolder on first use, since WriteAllBytes needs the directory
			// to exist.
			Directory.CreateDirectory(Path.GetDirectoryName(filePath));
			File.WriteAllBytes(filePath, picGetter.bytes);
		}

		// LoadImage replaces the 0x0 size with the image's own size; the texture is always read
		// back from the cache file, even right after a download.
		Texture2D texture = new Texture2D(0, 0, TextureFormat.ARGB32, false);
		texture.LoadImage(File.ReadAllBytes(filePath));
		setTexture(texture);

		SendCallBackSuccess(callBackObject, callBackKey);
	}

	/// <summary>
	/// 呼び出し元に完了を通知する
	/// </summary>
	private void SendCallBackSuccess(GameObject callBackObject, string callBackKey) {
		if (null != callBackObject) {
			// Uses the default SendMessage options, which require a receiver; the failure message
			// below is dropped silently when the object has no CallBackFailed method.
			callBackObject.SendMessage("CallBackSuccess", callBackKey);
		}
	}

	/// <summary>
	/// 呼び出し元に失敗を通知する
	/// </summary>
	private void SendCallBackFailed(GameObject callBackObject, string callBackKey) {
		if (null != callBackObject) {
			callBackObject.SendMessage("CallBackFailed", callBackKey, SendMessageOptions.DontRequireReceiver);
		}
	}
}
