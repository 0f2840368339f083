/*
 * Holds gacha state that must outlive scene changes: the gachas keyed by series ID, the selected
 * series ID, the latest play result, and the flags used for tracking. It marks itself as kept
 * across scene loads, then destroys itself on any load outside the gacha and room scenes. The top
 * screen fills the list and the selection. The play flow sets the payment type, free flag and
 * complete flag before it stores a result, and storing a result also sends a tracking event. The
 * result getters then read the stored values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lanleto.Constant;

/// <summary>
/// ガチャ：キープデータ
/// </summary>
public class GachaKeepData : MonoBehaviour {
	#region 定数
	/// <summary>
	/// These play type values are compared with the value given to SetGachaPlayType to pick the
	/// payment label used for tracking.
	/// </summary>
	public const string PLAY_APPLI_POINT = "appli_point";
	public const string PLAY_EXCHANGE_COIN = "exchange_coin";
	private const string KEY_ALBUM_FLAG = "send_album_flag";
	private const string KEY_CHARA_ID = "chara_id";
	#endregion
	
	#region 構造体/列挙系
	/// <summary>
	/// These are the keys of the play result dictionary; ALBUM_FLAG and CHARA_ID are present only
	/// for album results.
	/// </summary>
	public enum E_PARAM {
		ITEM_IMAGE,					// ガチャアイテム画像
		ITEM_NAME,					// ガチャアイテム名称
		ITEM_DETAIL,				// ガチャアイテム説明文
		ITEM_CHARM,					// ガチャ魅力度
		ITEM_IS_NEW_FLAG,			// NEWフラグ
		ITEM_EFFECT,				// ガチャ演出
		ITEM_AVATAR_TYPE,			// アバタータイプ
		ITEM_STORY_FILE_NAME,		// ストーリーファイル名
		ITEM_STORY_FILE_PATH,		// ストーリーファイルパス
		ALBUM_FLAG,					// アルバム種別
		CHARA_ID,					// ルーム画像
		PLAY_DIA_COUNT,				// 実行回数
	}
	
	/// <summary>
	/// アバタータイプ
	/// </summary>
	public enum E_AVATAR_TYPE {
		SELF = 1,	// 自分アバター
		HOUSE,		// ハウス内アバター
	}
	
	public enum E_SERIES {
		NORMAL = 1,         // 通常ガチャ
		PREMIUM,            // プレミアムガチャ
		EVENT,              // イベントガチャ
	}
	#endregion

	#region メンバ変数
	/// <summary>
	/// This is null until SetDataGachaPlayResult runs, and it is rebuilt on each call; the result
	/// getters read from it.
	/// </summary>
	private System.Collections.IDictionary _dataGachaResultItem;	// ガチャ結果：アイテム情報
	
	private string				   _gachaPlayType = string.Empty;	// ガチャの実行タイプ
	/// <summary>
	/// This is the key into gachaDataList; lookups that miss fall back to default values.
	/// </summary>
	private int _selectGachaId;		// 選択したガチャのID
	private bool isAppliPointFreeFlag;
	private bool isExchangeCoinFreeFlag;
	private bool isEventExchangeCoinFreeFlag;
	private bool _isFreeFlagCommon = false;	// 初回無料フラグ
	private bool _completeFlag = false;			// トラッキング用 コンプリートフラグ
	private bool isReturnSceneGachaTopFlag = false;
	// Gachaクラスのリスト
	private Dictionary<int,Gacha> gachaDataList = new Dictionary<int,Gacha>();		// ガチャ一覧
	#endregion
	#region プロパティ
	public bool IsReturnSceneGachaTopFlag {
		get { return isReturnSceneGachaTopFlag; }
		set { isReturnSceneGachaTopFlag = value; }
	}
	#endregion
	#region 関数
	/// <summary>
	/// Keeps this object across scene loads; OnLevelWasLoaded decides when it goes away.
	/// </summary>
	private void Awake() {
		// シーンを切り替えても破棄しないようにする
		DontDestroyOnLoad(gameObject);
		
	}
	
	// Called when the level is lodad
	private void OnLevelWasLoaded(int sceneLevel) {
		// The loaded scene index is read as a scene enum value; the listed scenes keep the data,
		// and any other scene, such as the house, destroys this object.
		EnumSceneNumber scenenum = (EnumSceneNumber) sceneLevel;
		
		// ガチャとアバタールーム以外の画面に遷移した時はキープデータを破棄する
		switch (scenenum) {
		case EnumSceneNumber.GACHA:
		case EnumSceneNumber.GACHA2:
		case EnumSceneNumber.ROOM:
		case EnumSceneNumber.GT_SHOUSAI:
		case EnumSceneNumber.GT_RESULT_MOVIE:
		case EnumSceneNumber.GT_LOADING:
		case EnumSceneNumber.GT_SHOUSAI_COUNT:
			break;

		default:
			Destroy(this.gameObject);
			break;
		}
	}
	
	void Start() {
		
	}
	
	void Update() {
	}

	#region データ格納メソッド
	// ガチャリストデータをセットする
	public void SetDataGachaList(System.Collections.IList gachaList) {
		// Each entry is stored by its series ID, so a repeated ID overwrites the earlier gacha.
		// The selection is also set on every entry, so with IDs 10 then 20 the selection ends at
		// 20.
		AotSafe.ForEach<System.Collections.IDictionary>(gachaList, (System.Collections.IDictionary gacha) => {
			// Gacha クラスのインスタンスを作る
			Gacha tempGacha = new Gacha(gacha);
			int tempId = tempGacha.CollectionSeriesId;
			gachaDataList[tempId] = tempGacha;
			SetSelectSeriesId(tempId);
			return;
		});
	}
	
	// Gachaデータ取得
	public Gacha GetDataGacha() {
		// Returns null when the selected ID is not in the list, for example before the list has
		// been stored.
		if (gachaDataList.ContainsKey(_selectGachaId)) {
			return gachaDataList[_selectGachaId];
		}
		return null;
	}


	// ガチャ結果：アイテム情報
	public void SetDataGachaPlayResult(System.Collections.IDictionary gachaResultItem) {
		// 全ての値を初期化する
		_dataGachaResultItem = new Dictionary<E_PARAM, object>();
		
		// Charm and dia count are converted to Int16 when stored, so their int getters convert
		// them back.
		_dataGachaResultItem.Add(E_PARAM.ITEM_IMAGE,		(string)gachaResultItem["gacha_img_path"]);
		_dataGachaResultItem.Add(E_PARAM.ITEM_NAME,			(string)gachaResultItem["gacha_name"]);
		_dataGachaResultItem.Add(E_PARAM.ITEM_DETAIL,		(string)gachaResultItem["gacha_detail"]);
		_dataGachaResultItem.Add(E_PARAM.ITEM_CHARM,		Convert.ToInt16(gachaResultItem["gacha_charm"]));
		_dataGachaResultItem.Add(E_PARAM.ITEM_IS_NEW_FLAG,	(bool)gachaResultItem["is_new_gacha_flag"]);
		_dataGachaResultItem.Add(E_PARAM.ITEM_EFFECT, 		(string)gachaResultItem["effect"]);
		_dataGachaResultItem.Add(E_PARAM.PLAY_DIA_COUNT, 	Convert.ToInt16(gachaResultItem["play_dia_count"]));
		// 1:自分アバター 2:ハウス内アバター
		if (Convert.ToInt16(gachaResultItem["avatar_type"]) == 1) {
			_dataGachaResultItem.Add(E_PARAM.ITEM_AVATAR_TYPE, E_AVATAR_TYPE.SELF);
		} else {
			_dataGachaResultItem.Add(E_PARAM.ITEM_AVATAR_TYPE, E_AVATAR_TYPE.HOUSE);
		}
		// A null story name or path is stored as an empty string, so those getters return empty
		// rather than null.
		string storyFileName = gachaResultItem["story_file_name"] != null ? (string)gachaResultItem["story_file_name"] : string.Empty;
		string storyFilePath = gachaResultItem["story_file_path"] != null ? (string)gachaResultItem["story_file_path"] : string.Empty;
		_dataGachaResultItem.Add(E_PARAM.ITEM_STORY_FILE_NAME,	storyFileName);
		_dataGachaResultItem.Add(E_PARAM.ITEM_STORY_FILE_PATH,	storyFilePath);

		// アルバム表示フラグを格納する
		if (gachaResultItem.Contains(KEY_ALBUM_FLAG) && gachaResultItem[KEY_ALBUM_FLAG] != null) {
			bool isAlbumFlag = Convert.ToBoolean(gachaResultItem[KEY_ALBUM_FLAG]);
			if (isAlbumFlag) {
				// キャラID が存在しているかチェックする
				if (gachaResultItem.Contains(KEY_CHARA_ID) && gachaResultItem[KEY_CHARA_ID] != null && Convert.ToInt32(gachaResultItem[KEY_CHARA_ID]) > 0) {
					_dataGachaResultItem.Add(E_PARAM.ALBUM_FLAG, isAlbumFlag);
					_dataGachaResultItem.Add(E_PARAM.CHARA_ID, Convert.ToInt32(gachaResultItem[KEY_CHARA_ID]));
					
					// ルームボタンを押下可能にする
					UserData.IsBtnAlbumEnable = true;
				}
			}
		}
		
		// トラッキング: コンポリしたタイミングで イベント作成 [サーバーから送られてきた情報で完了したかチェック]
		string strPaymentType = string.Empty;
		string strGachaResult = string.Empty;
		// The free-play flag takes priority over the play type; an unknown play type leaves the
		// payment label empty.
		if (_isFreeFlagCommon) {
			strPaymentType = "初回無料";
		} else {
			switch (_gachaPlayType) {
			case PLAY_APPLI_POINT:
				strPaymentType = "ペロ消費";
				break;
			case PLAY_EXCHANGE_COIN:
				strPaymentType = "ダイヤ消費";
				break;
			default: break;
			}
		}
		
		
		// An avatar_type of 0, 1 or 2 prefixes the name with story, avatar or interior; any other
		// value sends the name alone.
		switch (Convert.ToInt16(gachaResultItem["avatar_type"])) {
			case 0://ストーリー解放
			strGachaResult = "ストーリー : " + Convert.ToString(gachaResultItem["gacha_name"]);
			break;
			case 1://アバター解放
			strGachaResult = "アバター : " + Convert.ToString(gachaResultItem["gacha_name"]);
			break;
			case 2://インテリア解放
			strGachaResult = "インテリア : " + Convert.ToString(gachaResultItem["gacha_name"]);
			break;
			default:
			strGachaResult = Convert.ToString(gachaResultItem["gacha_name"]);
			break;
		}
		// The event uses the selected series ID and the complete flag, so SetSelectSeriesId and
		// SetCompleteFlag must be called before this method.
		FiveRocksUtility.SetTrackEventGacha(Convert.ToString(_selectGachaId), strPaymentType, strGachaResult, _completeFlag);
	}
	#endregion

	#region データ取得メソッド
	// ガチャアイテム：Gacha画像
	public string GetDataGachaPlayResultItemImage() {
		// Like the other result getters, this requires SetDataGachaPlayResult to have run, since
		// the dictionary is null before that.
		return (string)_dataGachaResultItem[E_PARAM.ITEM_IMAGE];
	}
	
	// ガチャアイテム：名称
	public string GetDataGachaPlayResultItemName() {
		return (string)_dataGachaResultItem[E_PARAM.ITEM_NAME];
	}
	
	// ガチャアイテム：詳細文
	public string GetDataGachaPlayResultItemDetail() {
		return (string)_dataGachaResultItem[E_PARAM.ITEM_DETAIL];
	}
	
	// ガチャアイテム：魅力度
	public int GetDataGachaPlayResultItemCharm() {
		return Convert.ToInt16(_dataGachaResultItem[E_PARAM.ITEM_CHARM]);
	}
	
	//　NEW判定あるかどうか
	public bool GetDataGachaPlayResultIsNewFlag() {
		return (bool)_dataGachaResultItem[E_PARAM.ITEM_IS_NEW_FLAG];
	}
	
	// ガチャアイテム：演出
	public string GetDataGachaPlayResultItemEffect() {
		return (string)_dataGachaResultItem[E_PARAM.ITEM_EFFECT];
	}
	
	// アバタータイプ取得
	public int GetDataGachaPlayResultItemAvatarType() {
		// The stored enum is read back as its number, 1 for SELF and 2 for HOUSE.
		return (int)_dataGachaResultItem[E_PARAM.ITEM_AVATAR_TYPE];
	}
	
	// ストーリーファイル名取得
	public string GetDataGachaPlayResultItemStoryName() {
		return (string)_dataGachaResultItem[E_PARAM.ITEM_STORY_FILE_NAME];
	}
	
	// ストーリーファイルパス取得
	public string GetDataGachaPlayResultItemStoryPath() {
		return (string)_dataGachaResultItem[E_PARAM.ITEM_STORY_FILE_PATH];
	}
	
	// ダイヤ消費:実行回数取得
	public int GetPlayDiaCount() {
		return System.Convert.ToInt16(_dataGachaResultItem[E_PARAM.PLAY_DIA_COUNT]);
	}
	
	// アルバムフラグ取得
	public bool GetDataGachaPlayResultItemAlbumFlag() {
		// This getter and the chara ID getter check for the key first, since those two entries are
		// optional.
		return (_dataGachaResultItem.Contains(E_PARAM.ALBUM_FLAG) && _dataGachaResultItem[E_PARAM.ALBUM_FLAG] != null) ? Convert.ToBoolean(_dataGachaResultItem[E_PARAM.ALBUM_FLAG]) : false;
	}
	
	// キャラID取得
	public int GetDataGachaPlayResultItemCharaId() {
		return (_dataGachaResultItem.Contains(E_PARAM.CHARA_ID) && _dataGachaResultItem[E_PARAM.CHARA_ID] != null) ? Convert.ToInt32(_dataGachaResultItem[E_PARAM.CHARA_ID]) : -1;
	}


	// 先頭画面のシリーズIDのセット
	public void SetSelectSeriesId(int selectGachaId) {
		Debug.Log("[set Gacha seriesID]:" + selectGachaId.ToString());
		_selectGachaId = selectGachaId;
	}

	// 選択したガチャのシリーズタイプ取得する
	public E_SERIES GetSelectSeries() {
		// An unknown selection logs an error and falls back to NORMAL.
		if (gachaDataList.ContainsKey(_selectGachaId)) {
			return (E_SERIES)gachaDataList[_selectGachaId].SeriesType;
		}
		Debug.LogError("GachaID NotFound [id]" + _selectGachaId);
		return E_SERIES.NORMAL;
	}

	// 現在登録されてるシリーズIDを取得
	public int GetSelectSeriesId() {
		// Returns -1 and logs an error when the selection is not in the list.
		if (gachaDataList.ContainsKey(_selectGachaId)) {
			return gachaDataList[_selectGachaId].CollectionSeriesId;
		}
		Debug.LogError("GachaID NotFound [id]" + _selectGachaId);
		return -1;
		
	}
	
	// 現在登録されてるシリーズタイプでの初期無料ガチャを取得する
	public bool IsSelectSeriesFirstPlay() {
		// Returns false when the selection is not in the list.
		if (gachaDataList.ContainsKey(_selectGachaId)) {
			Gacha gacha = gachaDataList[_selectGachaId];
			return gacha.IsPossibleFreePlay;
		}
		return false;
	}

	// ペロ消費で回すガチャかどうか
	public static bool isUseAppliPointGacha(Gacha gacha){
		bool isUseAppliPoint = false;
		// 通常ガチャ
		if (gacha.SeriesType == (int) GachaKeepData.E_SERIES.NORMAL) {
			isUseAppliPoint = true;
		// プレミアムガチャ
		} else if (gacha.SeriesType == (int)GachaKeepData.E_SERIES.PREMIUM) {
			isUseAppliPoint = false;
		// イベントガチャ
		} else if (gacha.SeriesType == (int) GachaKeepData.E_SERIES.EVENT) {
			if (gacha.UseAppliPoint > 0) {
				isUseAppliPoint = true;
			} else if (gacha.UseExchangeCoin > 0) {
				isUseAppliPoint = false;
			}
		}

		return isUseAppliPoint;
	}

	#endregion

	#region ガチャの情報をセットする

	/// <summary>
	/// 初回無料フラグ
	/// </summary>
	public void SetFirstGachaPlayFlag(bool PlayFlag) {
		_isFreeFlagCommon = PlayFlag;
	}

	/// <summary>
	/// ガチャの実行タイプ
	/// </summary>
	public void SetGachaPlayType(string PlayType) {
		_gachaPlayType = PlayType;
	}

	/// <summary>
	/// コンプリートフラグ
	/// </summary>
	public void SetCompleteFlag(bool CompleteFlag) {
		_completeFlag = CompleteFlag;
	}

	#endregion
	#endregion
}
