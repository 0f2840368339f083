/*
 * Runs an item exchange flow: it lists exchange offers, asks for confirmation, calls the coin
 * exchange API and reports the result. Start creates two popup windows from one prefab, and every
 * later step drives them by SendMessage with method names as callbacks, so the handlers here must
 * keep their names. ExchangeStart fills the main popup, OnClickYesButton starts the request
 * coroutine, and _CoinExchangeAPI_Finish stores the new counts, refreshes the status display and
 * shows a success, not-needed or shortage message. SetGameObject must run before any handler that
 * closes the base window.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ShortageLovepassControler : MonoBehaviour
{
	/// <summary>
	/// Offer id sent to the API; 0 until ExchangeStart sets it.
	/// </summary>
	private int _exchangeID;
	private string _itemName;
	/// <summary>
	/// Outer window supplied through SetGameObject and closed together with the popups.
	/// </summary>
	private GameObject _objPopupBase;
	private GameObject _objPopupMain;
	private GameObject _objPopupNotice;

	/// <summary>
	/// Both popups are parented under the object named Anchor at different z offsets, main at -75
	/// and notice at -80.
	/// </summary>
	void Start()
	{
		// Create POPUP
		_objPopupMain = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowNGUI"), Vector3.zero, Quaternion.identity);
		_objPopupMain.layer = 0;
		_objPopupMain.transform.parent = GameObject.Find("Anchor").gameObject.transform;
		_objPopupMain.transform.localPosition = new Vector3(0, 0, -75);
		_objPopupMain.transform.localScale = new Vector3(1, 1, 1);
		
		// Create POPUP
		_objPopupNotice = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowNGUI"), Vector3.zero, Quaternion.identity);
		_objPopupNotice.layer = 0;
		_objPopupNotice.transform.parent = GameObject.Find("Anchor").gameObject.transform;
		_objPopupNotice.transform.localPosition = new Vector3(0, 0, -80);
		_objPopupNotice.transform.localScale = new Vector3(1, 1, 1);
		
		_exchangeID = 0;
	}

	void Update()
	{
	}

	//--------------
    public void OnClickYesButton()
	{
		_objPopupMain.SendMessage("Close");
		_CoinExchangeAPI_Begin();
	}

	public void OnClickNoButton()
	{
		Debug.Log("_objPopupBase = " + _objPopupBase);
		// Throws if SetGameObject was never called, since _objPopupBase is then null.
		_objPopupBase.SendMessage("Close");		
		_objPopupMain.SendMessage("Close");
	}

	public void SetGameObject(GameObject obj)
	{
		_objPopupBase = obj;
	}

    public void OnClickComplete()
	{
		_objPopupBase.SendMessage("Close");
		_objPopupMain.SendMessage("Close");
		_objPopupNotice.SendMessage("Close");
	}
	
	//--------------
	public void ExchangeStart( int aExhangeID, string name )
	{
		Debug.Log( string.Format("exchangeID = {0}", aExhangeID));

		_exchangeID = aExhangeID;
		_itemName = name;
		
		_objPopupMain.SendMessage("PULabel", string.Format("『{0}』と交換します", _itemName));
        _objPopupMain.SendMessage("PULabel", "よろしいですか？");
        // The popup is told which method names its yes and no buttons call on this object, which
        // PUYNButton then supplies as the target.
        _objPopupMain.SendMessage("PUYesButtonMethodSetter", "OnClickYesButton");		
		_objPopupMain.SendMessage("PUNoButtonMethodSetter",  "OnClickNoButton");
		_objPopupMain.SendMessage("CloseButtonDelete");		
        _objPopupMain.SendMessage("PUYNButton", this.gameObject);
		_objPopupMain.SendMessage("setSizeMedium");
		_objPopupMain.SendMessage("Active", true);
		_objPopupMain.GetComponent<NGUIPopUpWindowController>().default_on = true;
	}

	public void Addparam(IList list)
    {
		// Creates one LovepassItem per offer under DraggablePanel/VerticalGrid; an offer with
		// exchange_effect 3 and exchange_enable_count 50 is named ラブパス3枚 and described as trading
		// 3 of those for 50.
		if( 0 < list.Count ) 
		{
			GameObject vg = gameObject.transform.FindChild("DraggablePanel/VerticalGrid").gameObject;
			for( int i = 0; i < list.Count; ++i )
			{
				GameObject coinitem = (GameObject)Instantiate(Resources.Load("Prefab/LovepassItem"), Vector3.zero, Quaternion.identity);
				coinitem.transform.parent = vg.transform;
				coinitem.transform.localPosition = new Vector3( 0, 0, -3 );
				coinitem.transform.localScale = new Vector3( 1, 1, 1 );
				
				IDictionary param = (IDictionary)list[i];
				int count = Convert.ToInt32(param["exchange_enable_count"]);
				int exchange_effect = Convert.ToInt32(param["exchange_effect"]);

				Dictionary<LovepassItemController.Param, object> dataSet = new Dictionary<LovepassItemController.Param, object>();
				dataSet[LovepassItemController.Param.ExchangeID] = Convert.ToString(param["m_coin_exchange_item_id"]);
				dataSet[LovepassItemController.Param.Name] = string.Format("ラブパス{0}枚", exchange_effect);
				dataSet[LovepassItemController.Param.Info] = string.Format("ラブパス{0}枚とラブダイヤ{1}個を交換します", exchange_effect, count);
				dataSet[LovepassItemController.Param.Avatar] = Convert.ToString(param["m_avatar_item_id"]);
				dataSet[LovepassItemController.Param.AvatarRoom] = Convert.ToString(param["m_avatar_room_item_id"]);
				dataSet[LovepassItemController.Param.Count] = Convert.ToString(param["exchange_enable_count"]);
				dataSet[LovepassItemController.Param.Effect] = Convert.ToString(param["exchange_effect"]);
				coinitem.GetComponent<LovepassItemController>().SetParam( dataSet, this.gameObject );
			}
		}
    }
	#region -EXCHANGE-

	public GameObject _DataTranceiverPref; //ローディング用のプレハブ DataTranceiverPref はinspectorでセットされる
	private GameObject _dataTranceiverPrefClone;

	private void _CoinExchangeAPI_Begin()
	{
		StartCoroutine( _CoinExchangeAPI_Core() );
	}

    private IEnumerator _CoinExchangeAPI_Core()
	{
		// A transceiver still held from an earlier press blocks a new request; the existing one's
		// data is then read at once without waiting.
		if(!(_dataTranceiverPrefClone)){
			_dataTranceiverPrefClone = Instantiate<GameObject>(_DataTranceiverPref);
			string call_api = "coin_exchange_api";
			_dataTranceiverPrefClone.GetComponent<DataTranceiver>().setApi(call_api);
			IDictionary send_data_arr = new Dictionary<string,object>();
			send_data_arr.Add("m_coin_exchange_item_id", (int)_exchangeID);
			_dataTranceiverPrefClone.GetComponent<DataTranceiver>().setSendData(send_data_arr);
			_dataTranceiverPrefClone.GetComponent<DataTranceiver>().startTranceive(false);

			// Polls once per frame until the request reports done.
			while( ! _dataTranceiverPrefClone.GetComponent<DataTranceiver>().isDone() ) {
				yield return null;
			}
		}
		// Success and failure results both destroy the transceiver, which lets the next press send
		// a new request; a finished request with no data is dropped the same way.
		IDictionary receive_data_arr = _dataTranceiverPrefClone ? _dataTranceiverPrefClone.GetComponent<DataTranceiver>().getReceiveData() : null;
		if(receive_data_arr != null){
			// The result value is cast directly, so it must be a boxed bool.
			if( (bool)receive_data_arr["result"] ){
				_CoinExchangeAPI_Finish(receive_data_arr);
				Destroy(_dataTranceiverPrefClone);
				_dataTranceiverPrefClone = null;
			}else{
				Debug.Log( "ERROR_CODE:" + receive_data_arr["ERROR_CODE"]);
				Destroy(_dataTranceiverPrefClone);
				_dataTranceiverPrefClone = null;
			}
			receive_data_arr = null;
		}else if(_dataTranceiverPrefClone && _dataTranceiverPrefClone.GetComponent<DataTranceiver>().isDone()){
			Destroy(_dataTranceiverPrefClone);
			_dataTranceiverPrefClone = null;
		}
		yield return null;
    }

    private void _CoinExchangeAPI_Finish(IDictionary receive_data_arr)
	{
		// Counts pass through double before int, so a value of 12.7 is stored as 12.
		if(receive_data_arr != null)
		{
			/// サーバからのレスポンスを処理
			// ラブパスとラブダイヤ数を更新
			PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receive_data_arr["ticket_count"])   );
			PlayerPrefs.SetInt("exchange_coin",(int)Convert.ToDouble(receive_data_arr["exchange_coin"]) );

			// 各シーンのサーバー情報を更新
			if(GameObject.Find("BaseWindowController")){
				// BaseWindowController takes priority; HeaderFooter is refreshed only when it is
				// absent.
				GameObject.Find("BaseWindowController").SendMessage("StatusUpdate");
			}else if(GameObject.Find("HeaderFooter")){
				GameObject.Find("HeaderFooter").SendMessage("StatusUpdate");
			}

			// ラブパス交換に必要かどうかを判断
			string message = string.Empty;
			// Status 0 shows the exchanged message and refreshes the status again, 1 offers to buy
			// more through the main popup, 2 shows the not-needed message; any other value shows
			// nothing.
			switch((int)Convert.ToDouble(receive_data_arr["exchange_execute_status"]))
			{
			case 0:
				message = string.Format("『{0}』と交換しました", _itemName );

				_objPopupNotice.SendMessage("PULabel", message);
				_objPopupNotice.SendMessage("PUOkButtonMethodSetter", "OnClickComplete");

				_objPopupNotice.SendMessage("PUOkButton", this.gameObject);
				_objPopupNotice.SendMessage("setSizeSmall");
				_objPopupNotice.SendMessage("Active", true);

				Debug.Log("case : 0");

				GameObject obj;

				// In scene 4 the header is refreshed, elsewhere the base window; a missing object
				// is only logged.
				if(Application.loadedLevel == 4)
				{
					obj = GameObject.Find("HeaderFooter");
				}
				else
				{
					obj = GameObject.Find("BaseWindowController");
				}


				if(obj)
				{
					Debug.Log("StatusUpdate OK !!");
					obj.SendMessage("StatusUpdate");
				}
				else
				{
					Debug.Log("StatusUpdate NG !!");
				}

				// Scene 19 also tells the object named Controller to refresh its pass count.
				if(Application.loadedLevel == 19)
				{
					GameObject objct = GameObject.Find("Controller").gameObject;
					if(objct)
					{
						objct.SendMessage("_UpdateLovepass");
					}
				}

				break;

			case 1:
				////交換不足の場合
				////申し立てを行う		
				Debug.Log("case : 1");
				_ShowConfirmPaymentPopup();
				break;
			case 2:
				Debug.Log("case : 2");
				message = "交換する必要がありません";
				_objPopupNotice.SendMessage("PULabel", message);
				_objPopupNotice.SendMessage("PUOkButtonMethodSetter", "OnClickComplete");

				_objPopupNotice.SendMessage("PUOkButton", this.gameObject);
				_objPopupNotice.SendMessage("setSizeSmall");
				_objPopupNotice.SendMessage("Active", true);
				break;
			}
		}
    }
	#endregion

	/// <summary>
	/// Reuses the main popup: it is closed, relabelled and reopened, and its no button goes to
	/// OnClickComplete, which closes the base window and both popups.
	/// </summary>
	private void _ShowConfirmWindow( string message, string yesMethodName )
	{
        _objPopupMain.SendMessage("Close");
        _objPopupMain.SendMessage("PULabel", message );
        _objPopupMain.SendMessage("PUYesButtonMethodSetter", yesMethodName );
        _objPopupMain.SendMessage("PUNoButtonMethodSetter", "OnClickComplete");
        _objPopupMain.SendMessage("PUYNButton", this.gameObject );
		_objPopupMain.SendMessage("setSizeMedium");
		_objPopupMain.SendMessage("Active", true);
	}

    public void OnConfirmExchange() 
	{
		_objPopupMain.SendMessage("Close");
		_CoinExchangeAPI_Begin();
	}

    /// <summary>
    /// After closing the outer window, turns the main popup into a large window hosting the
    /// Shop/ShopCoin content with a close button.
    /// </summary>
    public void OnConfirmPayment() 
	{
		_objPopupBase.SendMessage("Close");
        _objPopupMain.SendMessage("Close");
		_objPopupMain.SendMessage("PUGameObject", "Shop/ShopCoin");
		_objPopupMain.SendMessage("CloseButtonCreate");
        _objPopupMain.SendMessage("setSizeLarge");
        _objPopupMain.SendMessage("Active", true);
	}

	private void _ShowConfirmPaymentPopup()
	{
		string message = "ラブダイヤが不足しています\n\nラブダイヤを購入しますか？";
		_ShowConfirmWindow( message, "OnConfirmPayment" );
	}
}
