/*
 * Builds the closet-expansion tab of the shop and runs its purchase flow. setShopTypeCloset clears
 * the other tabs' lists, adds an explanation label and requests the item list. The response stores
 * balances in PlayerPrefs and creates one row per item, and each row reports clicks back to
 * ReturnClosetItemList. A click either asks for confirmation and calls coin_exchange_api or offers
 * the jewel shop, and the result updates balances, shows a notice and refreshes the status
 * display. Requests follow the BaseDataAccess pattern of setting CallbackFunction, CallApi and
 * SendData before ApiBegin, and all popups go through one shared window driven by SendMessage.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Shop.Closet;

public class ShopClosetController : BaseDataAccess {

	/// <summary>
	/// Static, so every instance shares these references; setShopTypeCloset sets them, and
	/// AnalyseItemList relies on them afterwards.
	/// </summary>
	private static GameObject objectItemListPanel = null;
	private static GameObject objectClosetList = null;
	private GameObject popUpWindow = null;
	private IList shopList = null;
	
	// クローゼット拡張するために必要なデータ
	private int confirmItemId;
	private string confirmText;
	private string confirmFinish;
	private int nawParam;
	private int maxParam;
	private int exchangeCoin;
	/// <summary>
	/// Sent as exchange_type when the item list is requested.
	/// </summary>
	private int exchangeType = 3;

	void Awake () {
		
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// The scene needs ShopCloset with a ShopClosetList child. The coroutine yields once after
	/// starting the request, before any rows exist.
	/// </summary>
	public IEnumerator setShopTypeCloset() {
		
		objectItemListPanel = GameObject.Find ("ShopCloset");
		
		GameObject objectCoinList = GameObject.Find ("ShopCoinListGrid");
		// Clears the lists of the other shop tabs so that only closet content is visible.
		DeleteChildAll (objectCoinList);
		
		GameObject objectSubButton = GameObject.Find ("ShopAvatarSubButton");
		Destroy (objectSubButton);
		
		GameObject objectAvatarList = GameObject.Find ("ShopAvatarList");
		DeleteChildAll (objectAvatarList);
		
		GameObject objectShopClosetLabel = GameObject.Find ("ShopClosetLabel");
		Destroy (objectShopClosetLabel);
		
		objectClosetList = objectItemListPanel.transform.FindChild ("ShopClosetList").gameObject;
		DeleteChildAll (objectClosetList);

		GameObject uiLabelExplanation = (GameObject)GameObject.Instantiate(Resources.Load("Shop/ShopClosetLabel"), Vector3.zero, Quaternion.identity);
		uiLabelExplanation.name = "ShopClosetLabel";
		uiLabelExplanation.transform.parent = objectItemListPanel.transform;
		uiLabelExplanation.transform.localPosition = new Vector3(0f,100f,objectItemListPanel.transform.localPosition.z - 10f);
		uiLabelExplanation.transform.localScale = new Vector3(30f,30f,0f);
		
		// The popup is looked up once and then reused.
		if (null == this.popUpWindow) {
			this.popUpWindow = GameObject.Find ("ShopCommonPopupWindow");
		}

		ShopListAPIBegin();
		
		yield return null;
	}

	private void ShopListAPIBegin() {
		base.StartCoroutine(GetAPIDataCore());
	}
	
	private IEnumerator GetAPIDataCore() {
		// The callback fields must be set before ApiBegin, because the response goes to whichever
		// CallbackFunction is current.
		CallbackFunction = new CallFunction(ShopListApiFinish);
		CallApi = "coin_exchange_item_list_api";
		IDictionary sendDataArr = new Dictionary<string, object>(){
			{"exchange_type", this.exchangeType}
		};
		SendData = sendDataArr;
		ApiBegin(false);
		yield return null;
	}

	private void ShopListApiFinish (IDictionary receiveDataArr)
	{
		// On a null response no rows are built.
		if (receiveDataArr != null) {
			PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receiveDataArr["ticket_count"]));
			PlayerPrefs.SetInt("exchange_coin", Convert.ToInt32(receiveDataArr["exchange_coin"]));
			
			this.shopList = (IList)receiveDataArr["item_shop_list"];
			base.StartCoroutine("AnalyseItemList");
		}
	}
	
	private IEnumerator AnalyseItemList(){
		#region private variables
		// Starts at 1 and is padded to three digits, so rows are named List_001, List_002 and so
		// on.
		int index = 1;
		// Each row gets this object and a method name, which is how a row click reaches
		// ReturnClosetItemList.
		IDictionary sendManagerData = new Dictionary<string,object>(){
			{"ManagerObject", this.gameObject},
			{"MethodName", "ReturnClosetItemList"}
		};
		#endregion
		
		#region アイテム状態格納
		if (shopList != null) {
			AotSafe.ForEach<IDictionary>(shopList, delegate(IDictionary item) {
				GameObject closetItem = null;
				
				closetItem = (GameObject)GameObject.Instantiate (Resources.Load("Shop/ShopClosetItem"), Vector3.zero, Quaternion.identity);
				closetItem.name = string.Format("List_{0:D3}",index);
				closetItem.transform.parent = objectClosetList.transform;
				closetItem.transform.localPosition = new Vector3(0f,0f,objectClosetList.transform.localPosition.z - 10f);
				closetItem.transform.localScale = new Vector3(1f,1f,1f);
				
				//UIパーツの状態を更新
				UILabel itemLabel = (UILabel)closetItem.gameObject.transform.FindChild ("ItemLabel").GetComponent ("UILabel");
				itemLabel.text = string.Format("{0} 着分",item["exchange_effect"]);
				
				UILabel itemPrice = (UILabel)closetItem.gameObject.transform.FindChild ("ItemPrice").GetComponent ("UILabel");
				itemPrice.text = string.Format("ダイヤ{0} 個",item["exchange_enable_count"]);
				
				string confirm = string.Format ("クローゼットを{0} 拡張しますか？", item["exchange_effect"]);
				string finish = string.Format("クローゼットを{0} 拡張しました",item["exchange_effect"]);
				
				// The enum keys here are the same ones ReturnClosetItemList reads back.
				IDictionary sendData = new Dictionary<ShopClosetConfig.EShopParamCloset, object>(){
					{ShopClosetConfig.EShopParamCloset.ITEM_ID, item["m_coin_exchange_item_id"]},
					{ShopClosetConfig.EShopParamCloset.COIN, Convert.ToInt32(item["exchange_enable_count"])},
					{ShopClosetConfig.EShopParamCloset.CONFIRM_TEXT, confirm},
					{ShopClosetConfig.EShopParamCloset.FINISH_TEXT, finish}
				};
				
				closetItem.SendMessage("SetManagerMethod", sendManagerData);
				closetItem.SendMessage("SetParam", sendData);
				
				index++;
			});
		}
		#endregion
		
		// Waiting one frame lets the destroyed old rows disappear and the new rows settle before
		// the panel and grid are repositioned.
		yield return 0;
		//リストのlocalPositionをリセット
		objectItemListPanel.GetComponent<UIDraggablePanel>().ResetPosition();
		objectClosetList.GetComponent<UIGrid>().Reposition();
	}
	
	// ボタンから押されたイベント
	public void ReturnClosetItemList (IDictionary dataArr) {
		
		this.confirmItemId = (int)Convert.ToDouble(dataArr[ShopClosetConfig.EShopParamCloset.ITEM_ID]);
		this.confirmText = (string)dataArr[ShopClosetConfig.EShopParamCloset.CONFIRM_TEXT];
		this.confirmFinish = (string)dataArr[ShopClosetConfig.EShopParamCloset.FINISH_TEXT];

		int haveCoin = PlayerPrefs.GetInt("exchange_coin");
		int needCoin = Convert.ToInt32(dataArr[ShopClosetConfig.EShopParamCloset.COIN]);
		if(haveCoin >= needCoin) {
			// Used only for the tracking label in OnConfirmExchange.
			this.exchangeCoin = needCoin;
			this.ShowConfirmWindow(this.confirmText, "OnConfirmExchange");
		} else {
			this.ShowConfirmPaymentPopup();
		}
	}
	
	// クローゼットを増やす処理
	private void CoinExchangeApiBegin() {
		base.StartCoroutine(CoinExchangeApiCore());
	}
	
	private IEnumerator CoinExchangeApiCore() {
		CallbackFunction = new CallFunction(CoinExchangeApiFinish);
		CallApi = "coin_exchange_api";
		IDictionary sendDataArr = new Dictionary<string, object>(){
			{"m_coin_exchange_item_id", this.confirmItemId}
		};
		
		#region ビンゴ用
		if (AppData.isBingoMissionCount) {
			int closetExtendCount = 0;
			// Sends the count this extension would make, but the count is saved only on success. A
			// stored 2 sends 3, and a missing key sends 1.
			if (PlayerPrefs.HasKey("closet_extend_count")) {
				closetExtendCount = PlayerPrefs.GetInt("closet_extend_count");
			}
			closetExtendCount = closetExtendCount + 1;
			
			sendDataArr.Add("condition", closetExtendCount);
			sendDataArr.Add("panel_type", 1);
		}
		#endregion
		
		SendData = sendDataArr;
		ApiBegin(false);
		yield return null;
	}
	
	private void CoinExchangeApiFinish (IDictionary receiveDataArr)
	{
		if (receiveDataArr != null) {
			PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receiveDataArr["ticket_count"]));
			PlayerPrefs.SetInt("exchange_coin", (int)Convert.ToDouble(receiveDataArr["exchange_coin"]));
			
			// 0 means success, 1 means too few coins and 2 means a setup mismatch. Any other value
			// shows no popup.
			switch((int)Convert.ToDouble(receiveDataArr["exchange_execute_status"])) {
				case 0: // 0--正常
					this.maxParam = Convert.ToInt32(receiveDataArr["avatar_item_count_max"]);
					this.ShowNoticeWindow(confirmFinish);
					
					#region ビンゴ
					if (AppData.isBingoMissionCount) {
						int closetExtendCount = 0;
						if (PlayerPrefs.HasKey("closet_extend_count")) {
							closetExtendCount = PlayerPrefs.GetInt("closet_extend_count");
						}
						closetExtendCount = closetExtendCount + 1;
						PlayerPrefs.SetInt("closet_extend_count", closetExtendCount);
						
						// Bingo stock is passed on only in level 4 during the bingo term, only
						// when the stock is above 0, and only if the controller exists.
						if (AppData.IsBingoTerm && Application.loadedLevel == 4) {
							if (receiveDataArr.Contains("bingo_receive_stock")) {
								int bingoReceiveStock = Convert.ToInt32(receiveDataArr["bingo_receive_stock"]);
								if (bingoReceiveStock > 0) {
									GameObject bingoControllerObj = GameObject.Find("BingoController(Clone)");
									if (bingoControllerObj != null) {
										BingoController bingoController = bingoControllerObj.GetComponent<BingoController>();
										bingoController.SetStockPrivilege(bingoReceiveStock);
									}
								}
							}
						}
					}
					#endregion
					break;
					
				case 1: // 1--交換コインが足りない
					this.ShowConfirmPaymentPopup();
					break;
					
				case 2: // 2--コイン交換設定ミス
					string replacementNotice = "購入する必要がありません";
	                this.ShowNoticeWindow(replacementNotice);
					break;
			}
			// Runs for every non-null response whatever the status, and needs BaseWindowController
			// in the scene.
			GameObject obj = GameObject.Find("BaseWindowController");
            obj.GetComponent<BaseWindowController>().StatusUpdate();
		}
	}
	
	/// <summary>
	/// Button actions are passed to the popup as method names together with this object, so
	/// renaming OnConfirmExchange, OnConfirmPayment or ClosePopUpWindow breaks the buttons.
	/// </summary>
	private void ShowConfirmWindow (string message, string yesMethodName) {
		this.popUpWindow.SendMessage ("PULabelTextReset");
		this.popUpWindow.SendMessage ("PULabel", message);
		this.popUpWindow.SendMessage ("PUYesButtonMethodSetter", yesMethodName);
		this.popUpWindow.SendMessage ("PUNoButtonMethodSetter", "ClosePopUpWindow");
		this.popUpWindow.SendMessage ("PUYNButton", this.gameObject);
		this.popUpWindow.SendMessage ("SetSize", "Small");
		this.popUpWindow.SendMessage ("CloseButtonCreate");
		this.popUpWindow.SendMessage ("Active", true);
	}

	private void OnConfirmExchange () {
		
		string act = string.Empty;
		string label = string.Empty;
		
		act = "[タブ]:クローゼット";
		// With exchangeCoin 3, the label reads "クローゼット拡張 3個消費".
		label = "クローゼット拡張 " + exchangeCoin + "個消費";
		
		FiveRocksUtility.SetTrackShop(act, label);
		// The popup closes before the request starts, and the result reopens it through
		// ShowNoticeWindow or ShowConfirmPaymentPopup.
		this.ClosePopUpWindow();
		this.CoinExchangeApiBegin();
	}
	
	private void ShowNoticeWindow (string message) {
		this.popUpWindow.SendMessage ("PULabel", message);
		this.popUpWindow.SendMessage ("PUOkButtonMethodSetter", "ClosePopUpWindow");
		this.popUpWindow.SendMessage ("PUOkButton", this.gameObject);
		this.popUpWindow.SendMessage ("SetSize", "Small");
		this.popUpWindow.SendMessage ("CloseButtonCreate");
		this.popUpWindow.SendMessage ("Active", true);
	}
	
	private void ClosePopUpWindow () {
		this.popUpWindow.SendMessage ("Active", false);
	}
	
	
	//ジュエルショップのポップアップへ移動する処理
	private void ShowConfirmPaymentPopup() {
		
		string txt = "[FF69B4]ダイヤが足りません\n\n[808080]ショップでダイヤを購入しますか？";
		
		ShowConfirmWindow(txt, "OnConfirmPayment");
	}
	
	private void OnConfirmPayment () {
		this.popUpWindow.SendMessage ("Active", false);
		// Switches to the jewel tab through the ShopManager on the ShopTop object.
		StartCoroutine (GameObject.Find ("ShopTop").GetComponent<ShopManager>().setShopTypeJewel());
	}

	
	private void DeleteChildAll(GameObject parentObject) {
		// childCount is read once, and because Destroy is deferred, the child indices stay valid
		// during the loop.
		for (int i=0,il=parentObject.transform.childCount; i<il; i++) {
			Transform objectChild = parentObject.transform.GetChild (i);
			Destroy (objectChild.gameObject);
		}
	}
	
	private void DeleteShopwindow() {
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Left empty; results in this class are handled by the methods assigned to CallbackFunction.
	/// </summary>
	protected override void ApiFinish (IDictionary receiveData)
	{
	}
}
