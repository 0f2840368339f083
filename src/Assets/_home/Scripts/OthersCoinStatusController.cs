/*
 * Shows the user's coin balance in a popup. Awake builds a PopUpWindowNGUI under the Anchor and
 * nests the CoinStatusPanel content inside it. Start finds the Label_Middle label and starts the
 * coin_status_api request through the BaseDataAccess base. When the response arrives,
 * _CoinStatusAPI_finish stores the ticket and stamina counts in PlayerPrefs, keeps the three
 * balance strings and writes them into that label. OnCoinStatusButton only resizes and shows the
 * popup.
 */
using UnityEngine;
using System.Collections;
using System;


/// <summary>
/// Uses the CallbackFunction, CallApi and ApiBegin members of BaseDataAccess to issue the request.
/// The display label is found in Start before ApiBegin is called, so it is set before the callback
/// writes to it.
/// </summary>
public class OthersCoinStatusController : BaseDataAccess
{
	// プレファブパス
	private const string PopupObjPath = "Prefab/PopUpWindowNGUI";						// PopUpWindow

	// アンカー名
	private const string ObjAnchorName = "Anchor";										// アンカー

	// ポップアップコンテント
	private const string ObjPopupContent = "OthersPurchaseHistory/CoinStatusPanel";		// ラブダイヤ残高確認画面ポップアップコンテント

	// 残り回数
	private const string ObjLavelMiddle = "Label_Middle";

	// ユーザー残高情報(DB:購入データ)
	private string _buyExchangeCoin = null;												// 購入ラブダイヤ
	private string _freeExchangeCoin = null;											// フリーラブダイヤ
	/// <summary>
	/// The total sits on its own line after a blank line. For example, values 10, 5 and 15 give two
	/// lines of ラブダイヤ, the tagged number and 個 for 10 and 5, then an empty line, then the tagged 15
	/// and 個. The bracketed hex tags are NGUI colour codes switching colour around each number.
	/// </summary>
	private string _totalExchangeCoin = null;											// 合計ラブダイヤ

	// 表示用情報
	private string _coinCtatusDisplayLabel = null;										// 画面表示用ラブダイヤ情報


	// ゲームオブジェクトのインスタンス
	private GameObject _objCoinCtatus;													// ラブダイヤ残高情報ラベル
	/// <summary>
	/// Created in Awake and only resized and shown by OnCoinStatusButton; the balance text goes to
	/// the Label_Middle object found in Start.
	/// </summary>
	private GameObject _objPopup;														// PopUpWindow
	private GameObject _objPopupContent;												// 確認画面ポップアップコンテント


	/// <summary>
	/// API終了時の処理
	/// </summary>
	protected override void ApiFinish(System.Collections.IDictionary receiveData) {
	}

	/// <summary>
	///  ラブダイヤ残高確認ページへの画面遷移前初期化
	/// </summary>
	void Awake () 
	{
		// PopUpWindowの生成
		_objPopup = (GameObject)Instantiate(Resources.Load(PopupObjPath), Vector3.zero, Quaternion.identity);
		// Parenting to the Anchor keeps the world transform, so local z -100 and unit scale are
		// applied afterwards.
		_objPopup.layer = 0;
		_objPopup.transform.parent = GameObject.Find(ObjAnchorName).gameObject.transform;
		_objPopup.transform.localPosition = new Vector3(0f, 0f, -100.0f);
		_objPopup.transform.localScale = new Vector3(1f, 1f, 1f);

		// ポップアップコンテントをインスタンス化
		_objPopupContent = (GameObject)Instantiate(Resources.Load(ObjPopupContent), Vector3.zero, Quaternion.identity);
		_objPopupContent.layer = 0;
		// The content is parented to the popup, then placed 40 units up at local z -10, again
		// after parenting for the same reason.
		_objPopupContent.transform.parent = _objPopup.transform;
		_objPopupContent.transform.localPosition = new Vector3(0f, 40f, -10.0f); 
		_objPopupContent.transform.localScale = new Vector3(1f, 1f, 1f);
	}


	/// <summary>
	/// ラブダイヤ残高情報ページ開始
	/// </summary>
	void Start () 
	{
		// ラベルオブジェクトを探す
		_objCoinCtatus = GameObject.Find(ObjLavelMiddle).gameObject;

		// ラブダイヤ残高情報APIを実行
		_CoinStatusAPI ();
	}


	/// <summary>
	/// ラブダイヤ残高情報API実行
	/// </summary>
	public void _CoinStatusAPI () {
		// コールバック関数登録
		this.CallbackFunction = this._CoinStatusAPI_finish;
		
		// API名
		this.CallApi = "coin_status_api";
		
		// API実行
		this.ApiBegin(false);
	}

	/// <summary>
	/// ラブダイヤ残高情報API実行後の処理
	/// </summary>
	/// <param name="receive_data_arr">Receive_data_arr.データ</param>
	private void _CoinStatusAPI_finish(System.Collections.IDictionary receive_data_arr) {
		if(receive_data_arr != null) {	
			// 各ユーザ情報
			// チケット
			PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receive_data_arr["ticket_count"]));
			// スタミナ
			PlayerPrefs.SetInt("stamina", (int)Convert.ToDouble(receive_data_arr["stamina"]));

			// ユーザー残高情報(DB:購入データ)
			this._buyExchangeCoin = Convert.ToString(receive_data_arr["buy_exchange_coin"]);			// 購入ラブダイヤ
			// Convert.ToString turns a null value into an empty string, which leaves only the tags
			// and 個 on that line.
			this._freeExchangeCoin = Convert.ToString(receive_data_arr["free_exchange_coin"]);			// フリーラブダイヤ
			this._totalExchangeCoin = Convert.ToString(receive_data_arr["total_exchange_coin"]);		// 合計ラブダイヤ

			// ラブダイヤ情報表記処理
			this._coinStatusDisplay();
		}
	}


	/// <summary>
	/// ラブダイヤ残高情報ボタンを押す
	/// </summary>
	public void OnCoinStatusButton()
	{
		// ポップアップをSmallサイズで表示させる 
		_objPopup.SendMessage("SetSize", "Small");
		// ポップアップを表示
		_objPopup.SendMessage("Active", true);
	}


	#region 表示データ作成

	/// <summary>
	/// ラブダイヤ情報表記処理
	/// </summary>
	private void _coinStatusDisplay() {
		// ラブダイヤ情報表記作成
		this._coinCtatusDisplayLabel = string.Format("ラブダイヤ" + "[f7398e]" + this._buyExchangeCoin + "[424e4c]" + "個" + "\n" +
		                                             "ラブダイヤ" + "[f7398e]" + this._freeExchangeCoin + "[424e4c]" + "個" + "\n" + "\n" +
		                                             "[f7398e]" + this._totalExchangeCoin + "[424e4c]" + "個" 
		                                             );

		// 画面に表記
		this._objCoinCtatus.GetComponent<UILabel>().text = this._coinCtatusDisplayLabel;
	}

	#endregion
}
