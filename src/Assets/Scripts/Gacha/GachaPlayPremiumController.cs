/*
 * Runs the premium gacha play screen. Button handlers set callApi and send_data_arr, then run
 * GetAPIData, which instantiates a DataTranceiver, waits for it and dispatches the response by
 * callApi. Avatar search results rebuild the avatar list. Play results update the balances in
 * PlayerPrefs and pass the result to KeepDataObject by message. Status 1 or 2 opens a confirm
 * dialog that leads to the greeting scene or the coin shop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GachaPlayPremiumController : MonoBehaviour {
	
	public GameObject DataTranceiverPref;
	private GameObject DataTranceiverPrefClone;
	/// <summary>
	/// Picks both the endpoint and the response branch; each button handler sets it before starting
	/// GetAPIData.
	/// </summary>
	public string callApi;

	/// <summary>
	/// OnExchangeAvatarPlay replaces this with the caller's dictionary, so the Clear after a
	/// successful response empties that same dictionary.
	/// </summary>
	private IDictionary send_data_arr;

	private GameObject _popUpWindow;
	private GameObject _keepDataObject;

	private GameObject AvatarListObj;

	void Awake()
	{
		_popUpWindow = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowNGUI"), Vector3.zero, Quaternion.identity);
		_popUpWindow.layer = 0;
		_popUpWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
		//Closet/ClosetWindowはカメラのz=-0の位置にゲーム開始時にロードされているため、これより前方に出さないと電話機能等でUIが隠れてしまいます。
		_popUpWindow.transform.localPosition = new Vector3(0.0f, 0.0f, -90.0f);
		_popUpWindow.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
	}

	// Use this for initialization
	void Start () 
	{
		// A missing object is only logged; AnalysPlayResult later sends its result to this object.
		_keepDataObject = GameObject.Find("KeepDataObject");
		if(null == _keepDataObject)
		{
			Debug.Log("GachaTopから遷移して下さい.");
		}

		send_data_arr = new Dictionary<string, object>();

		AvatarListObj = transform.FindChild("GachaPlayAvatarList").gameObject;
	}

	/// <summary>
	/// キャラ画像セット
	/// </summary>
	/// <param name="collectionSeriesId">Collection series identifier.</param>
	private void _SetCharaImage(int collectionSeriesId)
	{
        UISprite charaSprite = transform.FindChild("CharaImage").GetComponent<UISprite>();
        UISprite backSprite = transform.FindChild("BackgroundTitle").GetComponent<UISprite>();

        //シリーズIDで判別。
        switch(collectionSeriesId)
        {
            case 2:
                charaSprite.spriteName = "IconGachaSubaru";
                backSprite.spriteName = "BgGachaSubaru";
                break;
            case 3:
                charaSprite.spriteName = "IconGachaKatsuragi";
                backSprite.spriteName = "BgGachaKatsuragi";
                break;
            case 4:
                charaSprite.spriteName = "IconGachaSora";
                backSprite.spriteName = "BgGachaSora";
                break;
            case 5:
                charaSprite.spriteName = "IconGachaKurosawa";
                backSprite.spriteName = "BgGachaKurosawa";
                break;
            default:
                break;
        }
          
	}

    #region button action


	/// <summary>
	/// 戻るボタン
	/// </summary>
	public void OnButtonReturn()
	{
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)ScenePath.ActionResultBlack);
	}
	
	private IEnumerator OnButtonPlay()
	{
		callApi = "collection_gacha_play_api";

		//プレイ可能なガチャ種別により「series_type」を渡す
		//ガチャTOP情報を取得した時点で、プレミアムは常に表示させる(仕様) #3459の問分を参照
        send_data_arr["series_type"] = (int)GachaKeepData.E_SERIES.PREMIUM;

        send_data_arr["play_type"] = "exchange_coin";

		yield return StartCoroutine (GetAPIData ());
	}
	
	private void OnButtonCollection()
	{
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)ScenePath.GachaCollection);
	}

	private IEnumerator OnButtonAvatarPlay()
	{
		callApi = "collection_gacha_search_exchangeable_avatar_api";
		// Search request with fixed rare and is_puton values; the response goes to
		// displayExchangeableAvatar.
		send_data_arr["rare"] = 2;
		send_data_arr["is_puton"] = 0;
		yield return StartCoroutine (GetAPIData ());
	}

	private IEnumerator OnExchangeAvatarPlay(IDictionary avatarData)
	{
		callApi = "collection_gacha_play_api";
		send_data_arr = avatarData;
		yield return StartCoroutine (GetAPIData ());
	}

    #endregion

    #region action method

	/// <summary>
	/// Gets the API data.
	/// 共通化サブルーチン化した組み合わせは IEnumerator型になるので呼び出すときは StartCoroutine() してください
	/// </summary>
	/// <returns>The API data.</returns>
	private IEnumerator GetAPIData()
	{
		// Starts a transfer only when no clone exists; otherwise it reads the existing clone's
		// data without waiting.
		if (!DataTranceiverPrefClone){
			DataTranceiverPrefClone = Instantiate (DataTranceiverPref) as GameObject;
			DataTranceiverPrefClone.GetComponent<DataTranceiver>().setApi(callApi);
			Debug.Log ("send_data_arr: "+send_data_arr.Count);
			DataTranceiverPrefClone.GetComponent<DataTranceiver>().setSendData(send_data_arr);
			DataTranceiverPrefClone.GetComponent<DataTranceiver>().startTranceive(false);
			while(!DataTranceiverPrefClone.GetComponent<DataTranceiver>().isDone()){
				yield return null;
			};
		} 
		
		IDictionary receive_data_arr = DataTranceiverPrefClone? DataTranceiverPrefClone.GetComponent<DataTranceiver>().getReceiveData() as IDictionary: null;
		if (null != receive_data_arr) {
			DataTranceiverPrefClone.GetComponent<DataTranceiver>().DestroyTranceiver();
			Destroy(DataTranceiverPrefClone);
			if((bool)receive_data_arr["result"])
			{
				switch(callApi){
				// ガチャプレイ_アバター選択
				case "collection_gacha_search_exchangeable_avatar_api":
					displayExchangeableAvatar(receive_data_arr);
					break;
					
					// ガチャプレイ_結果
				case "collection_gacha_play_api":
					AnalysPlayResult(receive_data_arr);
					break;
				}
				// Cleared only after a successful response; a false result keeps the parameters
				// for another attempt.
				send_data_arr.Clear();
			}
			receive_data_arr = null;
		}
	}

	#endregion
	
	#region analys

    /// <summary>
    /// ガチャプレイ実行結果から情報を抽出.
    /// </summary>
    /// <param name="receive_data_arr"></param>
    private void AnalysPlayResult(IDictionary receive_data_arr)
    {
        PlayerPrefs.SetInt("ticket_count", (int)System.Convert.ToDouble(receive_data_arr["ticket_count"]));
        PlayerPrefs.SetInt("appli_point", (int)System.Convert.ToDouble(receive_data_arr["appli_point"]));
        PlayerPrefs.SetInt("exchange_coin", (int)System.Convert.ToDouble(receive_data_arr["exchange_coin"]));

		// Status 0 only stores the result and the receivable count; this method does not change
		// the scene.
		switch(System.Convert.ToInt16(receive_data_arr["gacha_status"]))
		{
		case 0:
		{
				//並行演出するため、ガチャ演出用一時保存領域にセットしておく.
                _keepDataObject.SendMessage("SetDataGachaPlayResult", receive_data_arr);

                //Action_Result_LowerBarから常に参照できるように受け渡し領域にｶﾞﾁｬ受取数をセット.
                PlayerPrefs.SetInt("stock_receivable_count", System.Convert.ToInt32(receive_data_arr["stock_receivable_count"]));
            
			break;
		}
		case 1:
			// ペロがたらなくてプレイできない場合
			_ShowConfirmGreetingPopup();
			break;
		case 2:
			// ラブダイヤがたらなくてプレイできない場合
			_ShowConfirmPaymentPopup();
			break;
		}
	}
	
	// 受取状況からターゲットの商品が着れるかどうかを判定.
	private void displayExchangeableAvatar(IDictionary user_closet_data)
	{
		// 一覧をリビルド
        AvatarListObj.SendMessage("RebuildItemList", user_closet_data);
	}
	
	#endregion

	#region confirmWindow
	/// <summary>
	/// Same message sequence as the dialog in GachaPlayController, without a content prefab or a
	/// size setting.
	/// </summary>
	private void _ShowConfirmWindow(string message, string yesMethodName)
	{
		_popUpWindow.SendMessage("PULabel", message);
		_popUpWindow.SendMessage("PUYesButtonMethodSetter", yesMethodName);
		_popUpWindow.SendMessage("PUNoButtonMethodSetter", "OnConfirmNegative");
		_popUpWindow.SendMessage("PUYNButton", gameObject);
		_popUpWindow.SendMessage("Active", true);
	}
	
	public void OnConfirmNegative()
	{
		_popUpWindow.SendMessage("Active", false);
	}
	
	private void _ShowConfirmPaymentPopup()
	{
		// メッセージ
		string message = "ラブダイヤが不足しています" + "\n\n" + "ラブダイヤを購入しますか？";
		_ShowConfirmWindow(message, "OnConfirmPayment");
	}
	
	public void OnConfirmPayment()
	{
		_popUpWindow.SendMessage("Active", false);
		// The closed popup is reused to show the coin shop prefab and then reopened.
		_popUpWindow.SendMessage("PUGameObject", "Shop/ShopCoin");
		_popUpWindow.SendMessage("Active", true);
	}
	
	private void _ShowConfirmGreetingPopup()
	{
		// メッセージ
		string message = "ギャラが不足しています" + "\n\n" + "あいさつをしてギャラを稼ぎますか？";
		_ShowConfirmWindow(message, "OnConfirmGreeting");
	}
	
	public void OnConfirmGreeting()
	{
		_popUpWindow.SendMessage("Active", false);
		// Closes the dialog and loads the greeting scene so the player can earn the missing
		// currency.
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)ScenePath.Greeting);
	}
	#endregion
}
