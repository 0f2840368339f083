/*
 * Keeps the closet's pending outfit as a dictionary from parts ID to item ID, redraws each avatar
 * layer's UITexture as items are tried on, and sends the final set to the server. SetParam changes
 * one part per call and picks the texture to show. PutonParam records the item IDs the server
 * reports as worn. DecisionParam merges both into closet[item_id] fields and starts the change-all
 * API through the AvatarClosetTopDataAccess found in Awake, then clears all three collections, so
 * PutonParam has to be fed again before the next DecisionParam.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// アバターの着せ替え処理用コントローラ
/// </summary>
public class AvatarController : MonoBehaviour {
	//API情報
	public const string SET_AVATAR_CLOSET_CHANGE_ALL_API = "avatar_closet_change_all_api";
	

	/// <summary>
	/// Pending selection: the key is a parts ID and the value an item ID, both as strings, so each
	/// part holds at most one item. Other components read it through IsAppliPutDictionary.
	/// </summary>
	private Dictionary<string, string> isAppliPutDictionary = new Dictionary<string, string>();
	private List<string> _isWebPutList = new List<string>();	// IsWebPutListを保持(通信用)
	/// <summary>
	/// Public, so other code can read or add to it. Keys are item IDs and values are the strings
	/// "0" or "1" built in DecisionParam.
	/// </summary>
	public Dictionary<string, string> _sendIsPutDictionary = new Dictionary<string, string>();	// 通信用

    //アバターUIオブジェクトのレイヤー名が格納されているインデクス
    public enum E_IN_OUT
	{
		ITEMID,
		LAYERNAME,
		PARTSSAVEPATH,
		COUNT,
		PARTSID,
	}

	//変更のあったパラメータ
	AvatarClosetTopDataAccess.PutOnItem param;
	AvatarClosetTopDataAccess dataAccesser;
	
	//==============================================================================
	// プロパティ
	//==============================================================================
	public Dictionary<string, string> IsAppliPutDictionary {
		get { return isAppliPutDictionary; }
	}
	
	//==============================================================================
	// プライベート関数
	//==============================================================================
	/// <summary>
	/// Awakeメソッド
	/// </summary>
	private void Awake() {
		// Find's result is used without a check, so an object named AvatarClosetTop must be active
		// when this component wakes.
		dataAccesser = GameObject.Find("AvatarClosetTop").GetComponent<AvatarClosetTopDataAccess>();
	}
	
	
	//==============================================================================
	// パブリック関数
	//==============================================================================
	/// <summary>
	/// IsWebPutList送信データ取得・格納関数
	/// </summary>
	/// <param name="putonParam">受け取ったデータ格納変数</param>
	public void PutonParam(IDictionary putonParam)
	{
		// Appends without removing duplicates. A repeated ID adds nothing later, because
		// DecisionParam checks ContainsKey before adding.
		putonParam.Values.ForEach((string isPutItemId) => {
			// IsWebPutListにputonParamの値を代入
			_isWebPutList.Add(isPutItemId);
		});
	}
	
	/// <summary>
	/// 着付けパラメータ送信データ取得・格納関数
	/// </summary>
	/// <param name="receiveData">受け取ったデータ格納変数</param>
	public void SetParam(AvatarClosetTopDataAccess.PutOnItem receiveData, bool isTextureChange) {
		//送信データを格納
		param = receiveData;
		
		//レイヤー毎に着付けを行う
		string layerName = param.LayerName;
		
		UITexture tex = GameObject.Find(layerName).GetComponent<UITexture>();
		if(!tex.enabled)
		{
			tex.enabled = true;
		}
		tex.shader = Shader.Find("Unlit/Transparent");
		
		int itemId = param.ItemKey;
		int partsId = param.PartsId;
		
		// Only an item with a Count of zero that is not one of the base avatar's own items changes
		// the pending dictionary; other calls just redraw. Choosing a part's current item again
		// removes it: a second call with item 105 for part 3 takes {"3":"105"} back to {}.
		if(param.Count == 0 && !AvatarConfig.SelfBaseAvatar.ContainsValue(param.ItemKey))
		{
			// IsAppliPutDictionaryのキーがpartsid、値がitemidになるよう代入
			if(!isAppliPutDictionary.ContainsKey(partsId.ToString()))
			{
				isAppliPutDictionary.Add(partsId.ToString(), itemId.ToString());
				Debug.Log("ADD");
			}
			else if(isAppliPutDictionary[partsId.ToString()] != itemId.ToString())
			{
				// Replaces the item held for this part, so a part never keeps two items.
				isAppliPutDictionary.Remove(partsId.ToString());
				isAppliPutDictionary[partsId.ToString()] = itemId.ToString();
				Debug.Log("CHANGE");
			}
			else
			{
				isAppliPutDictionary.Remove(partsId.ToString());
				Debug.Log("REMOVE");
			}
		}
		
		if(isTextureChange) // テクスチャ変更
		{
			GameObject saveObj = GameObject.Find("SelfAvatarSave");
			
			// Searches the values, not this part's key. After a REMOVE the item is gone, so the
			// layer falls back to the base avatar's item from SelfBaseAvatar, or is hidden when
			// the base avatar has nothing for that part.
			if( isAppliPutDictionary.ContainsValue(itemId.ToString()) )
			{
				saveObj.GetComponent<AvatarUtility>().GetClosetNormalUITexture(
					tex, itemId.ToString(), layerName, null, ""
				);
			}
			else if(AvatarConfig.SelfBaseAvatar.ContainsKey(partsId.ToString()))
			{
				int baseItemId = AvatarConfig.SelfBaseAvatar[partsId.ToString()];
				
				saveObj.GetComponent<AvatarUtility>().GetClosetNormalUITexture(
					tex, baseItemId.ToString(), layerName, null, ""
				);
			}
			else
			{
				// The texture is cleared and the widget disabled before UnloadUnusedAssets, so
				// this layer no longer holds the old texture when unused assets are unloaded.
				tex.mainTexture = null;
				tex.enabled = false;
				Resources.UnloadUnusedAssets();
			}
		}
	}
	
	/// <summary>
	/// テクスチャー削除関数
	/// </summary>
	/// <param name="LayerName">レイヤー名</param>
	public void RemoveTexture(string layerName) {
		//削除
		//指定レイヤーのオブジェクトのUITextureを取得
		GameObject findObj = GameObject.Find(layerName);
		
		if (findObj != null)
		{
			UITexture itex = findObj.GetComponent<UITexture>();
			//UITextureのメインテクスチャを削除
			itex.mainTexture = null;
			//UITextureを非表示にする
			itex.enabled = false;
		}
	}
	
	/// <summary>
	/// パラメータリセット関数
	/// </summary>
	/// <param name="LayerName">レイヤー名</param>
	public void ResetParam(string layerName) {
		//辞書クリア
		isAppliPutDictionary.Clear();
		Debug.Log(layerName);
		//レイヤー毎にリセットを行う
		UITexture tex = GameObject.Find(layerName).GetComponent<UITexture>();
		
		//レイヤー内のテクスチャがある場合
		if(tex.mainTexture != null)
		{
			tex.shader = Shader.Find("Unlit/Transparent Colored (SoftClip)");
		}
	}
	
	/// <summary>
	/// 確定関数
	/// </summary>
	public void DecisionParam () {
		// AvatarConfig.SelfBaseAvatarに含まれるキーがあったら行う処理
		DeleteBaseSelfAvatarData();
		// _isWebPutListに含まれていないvalueを_sendIsPutDictionaryにセット
		
		// _isWebPutListに含まれていないvalueの場合(装備)、_sendIsPutDictionaryの値を"0"
		isAppliPutDictionary.Values.ForEach((string isApliPutItemId) =>
		{
			// First pass: every pending item ID gets "0" unless it is already present.
			if(!_sendIsPutDictionary.ContainsKey(isApliPutItemId))
			{
				_sendIsPutDictionary.Add(isApliPutItemId, "0");
			}
		});
		// _isWebPutListに含まれるvalueの場合(SP特性"どんな時も装備解除不可"により装備解除を行わない)、_sendIsPutDictionaryに含まれていなかったら_sendIsPutDictionaryの値を"1"でセット、含んでいたらセットしない
		_isWebPutList.ForEach((string isWebPutItemId) =>
		{
			// Second pass over the IDs the server reports as worn. An ID not yet present gets "1",
			// and an ID already marked "0" is removed, so nothing is sent for it. Example: pending
			// {"3":"105"} with worn ["105","200"] gives {"105":"0"} after the first pass and
			// {"200":"1"} after this one, sent as closet[200]=1.
			if(!_sendIsPutDictionary.ContainsKey(isWebPutItemId))
			{
				_sendIsPutDictionary.Add(isWebPutItemId, "1");
			}
			else if(_sendIsPutDictionary.ContainsKey(isWebPutItemId) && _sendIsPutDictionary[isWebPutItemId] == "0")
			{
				_sendIsPutDictionary.Remove(isWebPutItemId);
			}
		});
		
		//送信データを格納
		IDictionary sendData = new Dictionary<string, object>();
		
		// _sendIsPutDictionaryに含まれているキーを追加
		_sendIsPutDictionary.Keys.ForEach((string item_id) =>
		{
			// closet[item_id]はサーバ側の仕様
			sendData.Add("closet[" + item_id + "]", _sendIsPutDictionary[item_id]);
		});
		
		//API方向指定
		dataAccesser.CallApi = SET_AVATAR_CLOSET_CHANGE_ALL_API;
		
		//sendDataのセット
		dataAccesser.SendData = sendData;
		
		//セッティング終了、通信を開始
		dataAccesser.ApiBegin(false);
		
        // Clearing right after ApiBegin means the next DecisionParam starts from empty
        // collections. The request keeps the separate sendData dictionary built above.
        AllResetIsPutData();
    }

	/// <summary>
	/// AvatarConfig.SelfBaseAvatarに含まれた場合の処理
	/// </summary>
	private void DeleteBaseSelfAvatarData()
	{
		// Drops any pending part whose item equals the base avatar's item for that part, so
		// choosing the default item is not sent as a change.
		AvatarConfig.SelfBaseAvatar.Keys.ForEach((string partsId) =>
		{
			int itemId = System.Convert.ToInt32(partsId);
			
			// IsAppliPutDictionaryにpartsidを持っているか判定
			if(isAppliPutDictionary.ContainsKey(partsId))
			{
				// partsIdのバリューがSelfBaseAvatarのitemIdと同じならば、isAppliPutDictionaryから外す
				if(isAppliPutDictionary[partsId] == AvatarConfig.SelfBaseAvatar[partsId].ToString())
				{
					isAppliPutDictionary.Remove(partsId);
				}
			}
		});
	}
	
	/// <summary>
	/// すべてのIsPutリストのデータの消去
	/// </summary>
	public void AllResetIsPutData()
	{
		// Empties the pending, server-worn and send collections together. ResetParam clears only
		// the pending one.
		isAppliPutDictionary.Clear();
		_isWebPutList.Clear();
		_sendIsPutDictionary.Clear();
	}

    /// <summary>
    /// セレクトボタンを押した時の辞書を返す
    /// </summary>
    public Dictionary<string, string> ReturnIsPutApliParam()
    {
        //base_selfの判定を行う
        DeleteBaseSelfAvatarData();

        // Returns the live dictionary after the base-item pruning, not a copy, so a caller that
        // edits it changes this controller's pending state.
        return isAppliPutDictionary;
    }
}
