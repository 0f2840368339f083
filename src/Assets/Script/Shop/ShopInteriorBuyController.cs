/*
 * Runs the purchase flow for an interior item that the player has already placed in the town,
 * garden or a room. SetPutonInterior starts it by storing the placed object and the selected shop
 * item. It then shows either a coin-or-point choice or a single-currency confirmation, all inside
 * one shared popup window. Confirming sends a purchase request through a DataTranceiver clone and
 * polls it each frame; the reply updates cached balances in PlayerPrefs, town data and area info.
 * Cancelling removes the placed object and reopens the shop. SetBeforeInteriorParent must be
 * called before a successful reply is handled, because the success path reads the stored previous
 * parent.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ショップのインテリア購入への通信処理
/// </summary>
public class ShopInteriorBuyController : MonoBehaviour {

	/// <summary>
	/// 呼び出すAPI
	/// </summary>
	string callExchangeApi;

	/// <summary>
	/// dataTranceiverPref プレハブ
	/// </summary>
	public GameObject DataTranceiverPref;

	/// <summary>
	/// dataTranceiverPref クローン
	/// </summary>
	private GameObject dataTranceiverPrefClone;

	/// <summary>
	/// アンカー
	/// </summary>
	const string ANCHOR = "Anchor";

	/// <summary>
	/// ウィンドウ
	/// </summary>
	private GameObject popUpWindow;

	/// <summary>
	/// ShopItemDataオブジェクト
	/// </summary>
	private GameObject shopItemData;

	/// <summary>
	/// 購入確認ウィンドウオブジェクト
	/// </summary>
	private GameObject objectBuyConfirmWindow;
	
	/// <summary>
	/// Anchor
	/// </summary>
	private GameObject objectAnchor;

	/// <summary>
	/// 購入するインテリアのデータ
	/// </summary>
	private System.Collections.IDictionary selectedAvatar;

	/// <summary>
	/// 購入方法
	/// </summary>
	private string paymentType;

	/// <summary>
	/// 購入するインテリアのオブジェクト
	/// </summary>
	private GameObject buyInteriorObj;

	/// <summary>
	/// インテリアの以前の親
	/// </summary>
	private Transform beforeInteriorParent;

	/// <summary>
	/// デバイスのOS種別
	/// </summary>
	private int osType = 2;

	/// <summary>
	/// TownMainDataオブジェクト
	/// </summary>
	private Town.Main.TownMainData TownMainData;

	/// <summary>
	/// TownMainControllerオブジェクト
	/// </summary>
	private Town.Main.TownMainController TownMainController;

	/// <summary>
	/// TownMainControllerオブジェクトgameobject
	/// </summary>
	private GameObject TownMainControllerObj;

	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		// Scene objects are looked up by name once, so every object must already exist when this
		// component wakes.
		shopItemData = GameObject.Find("ShopItemData");
		
		TownMainData = GameObject.Find("TownMainData").GetComponent<Town.Main.TownMainData>();
		TownMainController = GameObject.Find("TownMainController").GetComponent<Town.Main.TownMainController>();
		TownMainControllerObj = GameObject.Find("TownMainController");
		
		// Without ShopItemData this returns before the popup is built, so popUpWindow stays null
		// and every later popup call depends on this branch not being taken.
		if (null == shopItemData )
		{
			Debug.Log( "Awake NO DATA" );
			return;
		}

		objectAnchor = GameObject.Find(ANCHOR);
		// A single popup is created here and reused by every dialog in this class; each dialog
		// swaps its content with PUGameObject and toggles it with Active.
		popUpWindow = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"),Vector3.zero,Quaternion.identity);
		popUpWindow.layer = 0;
		popUpWindow.name = "ShopCommonPopupWindow";
		popUpWindow.transform.parent	= objectAnchor.gameObject.transform;
		popUpWindow.transform.localPosition = new Vector3(0,0,-270);
		popUpWindow.transform.localScale = new Vector3(1, 1,1);
		// The close button is removed at start; later dialogs recreate it with CloseButtonCreate
		// when they need it.
		popUpWindow.SendMessage("CloseButtonDelete");
	}

	/// <summary>
	/// Entry point of the purchase: it remembers the placed object, reads the selected item's data,
	/// fixes the API name used by AvatarShopAPICore, then starts the confirmation step.
	/// </summary>
	public IEnumerator SetPutonInterior(GameObject interiorObj)
	{
		if (null == shopItemData )
		{
			Debug.Log( "NO DATA" );
		}
		else
		{
			buyInteriorObj = interiorObj;

			selectedAvatar = shopItemData.GetComponent<ShopItemData>().GetSelectShopItemData();

			callExchangeApi = "town_parts_shop_api";

			StartCoroutine(SetBuyConfirm());
		}
		
		yield return 0;
	}

	/// <summary>
	/// The stored transform is read only on purchase success, where its parent's parent name and
	/// its own name go to UpdateAreaInfoInteriorBuy.
	/// </summary>
	public void SetBeforeInteriorParent(Transform interiorParent)
	{
		beforeInteriorParent = interiorParent;
	}

	public IEnumerator SetBuyConfirm()
	{
		// Both prices come from the selected item data; a missing or non-numeric entry makes
		// Convert throw here.
		int useCoin = System.Convert.ToInt32(selectedAvatar[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.COIN]);
		int usePoint = System.Convert.ToInt32(selectedAvatar[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.POINT]);
		
		// Both prices positive shows the currency choice; otherwise each positive price starts its
		// own window. For example, coin 100 and point 0 goes to the coin path only, and if both
		// are 0 no window is shown.
		if(0 < useCoin &&  0 < usePoint) {
			StartCoroutine(SetBuyConfirmBoth());
		}else{
			if(0 < useCoin) StartCoroutine(SetBuyConfirmCoin());
			if(0 < usePoint) StartCoroutine(SetBuyConfirmPoint());
		}
		
		yield return null;
	}

	public IEnumerator SetBuyConfirmBoth()
	{
		int useCoin = System.Convert.ToInt32(selectedAvatar[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.COIN]);
		int usePoint = System.Convert.ToInt32(selectedAvatar[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.POINT]);
		
		IDictionary sendManagerDataCoin = new System.Collections.Generic.Dictionary<string,object>();
		IDictionary sendManagerDataPoint = new System.Collections.Generic.Dictionary<string,object>();
		IDictionary sendManagerDataCancel = new System.Collections.Generic.Dictionary<string,object>();
		
		// The choice window is parented under the shared popup and sits at local z -100.
		GameObject objectBuyTypeWindow = (GameObject)Instantiate(Resources.Load("Shop/ShopAvatarSelectBuyTypeWindow"),Vector3.zero,Quaternion.identity);
		objectBuyTypeWindow.name = "ShopAvatarSelectBuyTypeWindow";
		objectBuyTypeWindow.transform.parent	= popUpWindow.transform;
		objectBuyTypeWindow.transform.localPosition	= new Vector3(0,0, -100);
		objectBuyTypeWindow.transform.localScale = new Vector3(1, 1,1);
		
		UILabel uiLabelItemName = (UILabel)((objectBuyTypeWindow.gameObject as GameObject).transform.FindChild("ItemLabel")).GetComponent("UILabel");
		uiLabelItemName.text = string.Format("『{0}』", selectedAvatar[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.NAME]);
		
		UILabel uiLabelDetail = (UILabel)((objectBuyTypeWindow.gameObject as GameObject).transform.FindChild("DetailLabel")).GetComponent("UILabel");
		uiLabelDetail.text = string.Format("所持: {0}つ\n魅力: {1}\nダイヤ: {2}\nペロ: {3}", 
		                                   selectedAvatar[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.USER_COUNT],
		                                   selectedAvatar[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.CHARM],
		                                   useCoin, 
		                                   usePoint);
		
		GameObject icon = (GameObject)(objectBuyTypeWindow.gameObject as GameObject).transform.FindChild("ItemImage").gameObject;
		Vector3 iconPos = new Vector3(icon.transform.localPosition.x,icon.transform.localPosition.y,icon.transform.localPosition.z);
		Vector3 iconScale = icon.transform.localScale;
		// The icon image is loaded from the item's image URL asynchronously, keeping the icon's
		// current local position and scale.
		StartCoroutine(NGUIImageSetter.ImgSetUrl((string)selectedAvatar[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.IMAGE], icon, iconPos, iconPos, iconScale));
		
		GameObject objectCoinButton = (GameObject)(objectBuyTypeWindow.gameObject as GameObject).transform.FindChild("ButtonCoin").gameObject;
		// Each button is given this object and a method name, so a press calls back into
		// SetBuyConfirmSelectCoin, SetBuyConfirmSelectPoint or OnCancelBuy here.
		sendManagerDataCoin["ManagerObject"] = gameObject;
		sendManagerDataCoin["MethodName"] = "SetBuyConfirmSelectCoin";
		objectCoinButton.SendMessage("SetManagerMethod", sendManagerDataCoin);
		
		GameObject objectPointButton = (GameObject)(objectBuyTypeWindow.gameObject as GameObject).transform.FindChild("ButtonPoint").gameObject;
		sendManagerDataPoint["ManagerObject"] = gameObject;
		sendManagerDataPoint["MethodName"] = "SetBuyConfirmSelectPoint";
		objectPointButton.SendMessage("SetManagerMethod", sendManagerDataPoint);
		
		GameObject objectCancelButton = (GameObject)(objectBuyTypeWindow.gameObject as GameObject).transform.FindChild("ButtonCancel").gameObject;
		sendManagerDataCancel["ManagerObject"] = gameObject;
		sendManagerDataCancel["MethodName"] = "OnCancelBuy";
		objectCancelButton.SendMessage("SetManagerMethod", sendManagerDataCancel);
		
		// The popup is shown at large size with a close button and the choice window as content.
		popUpWindow.SendMessage("CloseButtonCreate", true);
		popUpWindow.SendMessage("PUGameObject",objectBuyTypeWindow); 
		popUpWindow.SendMessage("SetSize", "Large");
		popUpWindow.SendMessage("Active",true);
		
		yield return null;
	}

	public IEnumerator SetBuyConfirmCoin()
	{
		// paymentType is set before the balance check, so later steps (analytics, the request, the
		// shortage handling) follow the currency picked here.
		paymentType = "exchange_coin";
		// The balance is the cached PlayerPrefs value, which is 0 if the key was never written. A
		// balance equal to the price counts as enough.
		int userCoin = PlayerPrefs.GetInt("exchange_coin");
		if (userCoin >= System.Convert.ToInt32(selectedAvatar[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.COIN]))
		{
			string itemCoin = string.Format("{0}ダイヤ", selectedAvatar[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.COIN]);
			
			ShowBuyConfirmWindow(itemCoin);
		}
		else
		{
			string message = "[FF69B4]ダイヤが足りません\n\n[808080]ショップでダイヤを購入しますか？";
			// When coins are short, the yes button leads to OnConfirmPayment, which opens the
			// shop's coin category.
			ShowConfirmWindow(message, "OnConfirmPayment");
		}
		
		yield return null;
	}
	
	public IEnumerator SetBuyConfirmPoint()
	{
		paymentType = "appli_point";
		int userPoint = PlayerPrefs.GetInt("appli_point");
		if (userPoint >= System.Convert.ToInt32(selectedAvatar[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.POINT]))
		{
			string itemPoint = string.Format("{0}ペロ", selectedAvatar[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.POINT]);
			
			ShowBuyConfirmWindow(itemPoint);
		}
		else
		{
			string message = "[FF69B4]ペロが足りません\n\n[808080]畑でペロを獲得しに行きますか？";
			// When points are short, the yes button leads to OnConfirmLoadFarm, unless
			// ShowConfirmWindow switches to the OK-only variant.
			ShowConfirmWindow(message, "OnConfirmLoadFarm");
		}
		
		yield return null;
	}

	// 購入ウィンドウを表示の処理
	private void ShowBuyConfirmWindow(string itemPrice)
	{
		// The window is built only while the field is null; while it holds a window, calls return
		// without touching the popup.
		if (null == objectBuyConfirmWindow)
		{
			objectBuyConfirmWindow = (GameObject)Instantiate(Resources.Load("Shop/ShopAvatarBuyConfirmWindow"),Vector3.zero,Quaternion.identity);
			objectBuyConfirmWindow.name = "ShopAvatarBuyConfirmWindow";
			objectBuyConfirmWindow.transform.parent	= popUpWindow.transform;
			objectBuyConfirmWindow.transform.localPosition	= new Vector3(0,0, -10);
			objectBuyConfirmWindow.transform.localScale = new Vector3(1, 1, 1);
			
			UILabel uiLabelItemName = (UILabel)((objectBuyConfirmWindow.gameObject as GameObject).transform.FindChild("ItemLabel")).GetComponent("UILabel");
			uiLabelItemName.text = string.Format("『{0}』", selectedAvatar[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.NAME]);
			
			UILabel uiLabelDetail = (UILabel)((objectBuyConfirmWindow.gameObject as GameObject).transform.FindChild("DetailLabel")).GetComponent("UILabel");
			uiLabelDetail.text = string.Format("所持: {0}つ\n魅力: {1}\n値段: {2}", 
			                                   selectedAvatar[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.USER_COUNT],
			                                   selectedAvatar[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.CHARM],
			                                   itemPrice);
			
			UILabel uiLabelConfirm = (UILabel)((objectBuyConfirmWindow.gameObject as GameObject).transform.FindChild("ConfirmLabel")).GetComponent("UILabel");
			uiLabelConfirm.text = itemPrice + "で本当に購入しますか？";
			
			GameObject icon = (GameObject)(objectBuyConfirmWindow.gameObject as GameObject).transform.FindChild("ItemImage").gameObject;
			Vector3 iconPos = new Vector3(icon.transform.localPosition.x,icon.transform.localPosition.y,icon.transform.localPosition.z);
			Vector3 iconScale = icon.transform.localScale;
			StartCoroutine(NGUIImageSetter.ImgSetUrl((string)selectedAvatar[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.IMAGE], icon, iconPos, iconPos, iconScale));
			
			popUpWindow.SendMessage("PUGameObject",objectBuyConfirmWindow); 
			// Yes and No are routed by name to OnConfirmBuy and OnCancelBuy on this object through
			// PUYNButton.
			popUpWindow.SendMessage("PUYesButtonMethodSetter","OnConfirmBuy");
			popUpWindow.SendMessage("PUNoButtonMethodSetter","OnCancelBuy");
			popUpWindow.SendMessage("PUYNButton",gameObject);
			
			//ポップアップ表示
			popUpWindow.SendMessage("CloseButtonCreate", true);
			popUpWindow.SendMessage("SetSize", "Large");
			popUpWindow.SendMessage("Active",true);
		}
	}

	public IEnumerator SetBuyConfirmSelectCoin()
	{
		// The choice window is hidden first, and the single-currency step then shows the popup
		// again with new content.
		popUpWindow.SendMessage("Active",false);
		StartCoroutine(SetBuyConfirmCoin());
		yield return null;
	}
	
	public IEnumerator SetBuyConfirmSelectPoint()
	{
		popUpWindow.SendMessage("Active",false);
		StartCoroutine(SetBuyConfirmPoint());
		yield return null;
	}

	/// <summary>
	/// 確認ウィンドウの表示
	/// </summary>
	/// <param name="message">メッセージ</param>
	/// <param name="yesMethodName">はいを押したときのメソッド名</param>
	private void ShowConfirmWindow(string message, string yesMethodName)
	{
		Debug.Log("ShowConfirmWindow");
		
		GameObject warningWindow = (GameObject)Instantiate(Resources.Load("Shop/ShopWarningWindow"),Vector3.zero,Quaternion.identity);
		UILabel uiLabel = warningWindow.transform.FindChild("MessageLabel").gameObject.GetComponent<UILabel>();
		
		// When the farm button is disabled, the point-shortage message becomes an OK-only notice
		// instead of offering the farm trip.
		if(yesMethodName == "OnConfirmLoadFarm" && !UserData.IsBtnFarmEnable)
		{
			uiLabel.text = "[FF69B4]ペロが足りません";
			
			//sendMessage
			popUpWindow.SendMessage("PUGameObject",warningWindow); 
			popUpWindow.SendMessage("PUOkButtonMethodSetter","OnCancelBuy");
			// The OK button targets the TownMainController object rather than this one, so
			// OnCancelBuy is looked up there.
			popUpWindow.SendMessage("PUOkButton",TownMainControllerObj);
			
			popUpWindow.SendMessage("SetSize", "Medium");
			popUpWindow.SendMessage("Active",true);
		}
		else
		{
			uiLabel.text = message;
			
			//sendMessage
			popUpWindow.SendMessage("PUGameObject",warningWindow); 
			// The yes handler is whatever method name the caller passed, and No always cancels the
			// purchase.
			popUpWindow.SendMessage("PUYesButtonMethodSetter",yesMethodName);
			popUpWindow.SendMessage("PUNoButtonMethodSetter","OnCancelBuy");
			popUpWindow.SendMessage("PUYNButton",gameObject);
			
			popUpWindow.SendMessage("CloseButtonCreate", true);
			popUpWindow.SendMessage("SetSize", "Medium");
			popUpWindow.SendMessage("Active",true);
		}
	}

	public void OnConfirmBuy()
	{
		string iosLogPageName = string.Empty;
		string iosLogPathName = string.Empty;
		// Shop tracking is sent only for coin purchases, labelled with the item name and its ID in
		// brackets.
		if(paymentType == "exchange_coin")
		{
			iosLogPageName = "[タブ]:インテリア";
			iosLogPathName = System.Convert.ToString(selectedAvatar[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.NAME]) + "["+System.Convert.ToString(selectedAvatar[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.ID])+"]";
			FiveRocksUtility.SetTrackShop(iosLogPageName,iosLogPathName);
		}
		
		// The popup is hidden before the request starts; a result or failure notice reopens it
		// later.
		popUpWindow.SendMessage("Active",false);
		PaymentAvatarShop();
	}

	// No押された時の処理
	public void OnCancelBuy()
	{
		// Cancelling closes the popup, returns the town to Normal update mode, and destroys the
		// placed object and the item data. It then rebuilds the shop top with category data (2,
		// 1).
		ShopAvatarItemController shopAvatarItemController
		= new ShopAvatarItemController();
		
		popUpWindow.SendMessage("Close");
		
		TownMainController.SetUpdateMode(Town.TownMainConfig.UpdateMode.Normal);
		// ChangeMode receives the placed object before Destroy runs, because Destroy takes effect
		// only at the end of the frame.
		TownMainController.ChangeMode(buyInteriorObj);

		Destroy(buyInteriorObj);
		
		if(shopItemData != null)
		{
			shopAvatarItemController.ObjectShopItemData = null;
			Destroy(shopItemData);
		}
		
		// A fresh ShopCategoryData object must exist, named exactly like this, before ShopTop is
		// instantiated.
		GameObject shopCategoryData = (GameObject)Instantiate(Resources.Load("Shop/ShopCategoryData"), Vector3.zero, Quaternion.identity);
		shopCategoryData.name = "ShopCategoryData";
		shopCategoryData.GetComponent<ShopCategoryData>().SetDataShopCategory(2, 1);
		
		GameObject objectShopTop = (GameObject)Instantiate(Resources.Load("Shop/ShopTop"), Vector3.zero, Quaternion.identity);
		objectShopTop.name = "ShopTop";
		objectShopTop.layer = 0;
		objectShopTop.transform.parent	= GameObject.Find(ANCHOR).transform;
		objectShopTop.transform.localPosition  = new Vector3(0, 0, -200);
		objectShopTop.transform.localScale = new Vector3(1,1, 1);
	}

	// Yesが押された時のPayment
	private void OnConfirmPayment()
	{
		// Opens the shop top on category data (4, 1), the route offered when coins are short.
		popUpWindow.SendMessage("Active",false);
		
		// ゲットコイン
		GameObject shopTopData = (GameObject)Instantiate(Resources.Load("Shop/ShopCategoryData"), Vector3.zero, Quaternion.identity);
		shopTopData.name = "ShopCategoryData";
		shopTopData.GetComponent<ShopCategoryData>().SetDataShopCategory(4, 1);
		GameObject objectShopTop = (GameObject)Instantiate(Resources.Load("Shop/ShopTop"), Vector3.zero, Quaternion.identity);
		objectShopTop.name = "ShopTop";
		objectShopTop.layer = 0;
		objectShopTop.transform.parent	= GameObject.Find(ANCHOR).transform;
		objectShopTop.transform.localPosition  = new Vector3(0, 0, -200);
		objectShopTop.transform.localScale = new Vector3(1,1, 1);
	}

	// Yesが押された時のFarm
	public void OnConfirmLoadFarm()
	{
		// Fades out and loads scene index 35.
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel(35);
	}
	
	/// <summary>
	/// Target of the notice window's OK button; it only hides the popup.
	/// </summary>
	public IEnumerator OnCloceWindow()
	{
		popUpWindow.SendMessage("Active", false);
		yield return null;
	}

	private void PaymentAvatarShop()
	{
		StartCoroutine(AvatarShopAPICore());
	}

	/// <summary>
	/// インテリア購入
	/// </summary>
	private IEnumerator AvatarShopAPICore()
	{
		// The request is built and sent only when no transceiver clone exists. If one is left
		// over, this skips straight to reading its reply.
		if (null == dataTranceiverPrefClone) {
			dataTranceiverPrefClone = Instantiate(DataTranceiverPref) as GameObject;
			dataTranceiverPrefClone.GetComponent<DataTranceiver>().setApi(callExchangeApi);

			int areaName = 0;
			int areaCategoryType = 0;
			int roomNo = 0;
			
			// The placed object's parent is the floor, and the floor's grandparent name decides
			// the area kind, so this hierarchy depth is assumed.
			Transform floorTrans = buyInteriorObj.transform.parent;
			string ContainerName = floorTrans.parent.parent.name;
			
			// Town gives area type 2, Garden gives 1, and any other container is a room (type 3).
			// The floor name must parse to the matching enum or Enum.Parse throws.
			if(ContainerName == "TownContainer"){
				areaName = (int)System.Enum.Parse(typeof(Town.TownMainConfig.TownArea), floorTrans.name);
				areaCategoryType = 2;
			}else if(ContainerName == "GardenContainer"){
				areaName = (int)System.Enum.Parse(typeof(Town.TownMainConfig.GardenAndRoomArea), floorTrans.name);
				areaCategoryType = 1;
			}else{
				areaName = (int)System.Enum.Parse(typeof(Town.TownMainConfig.GardenAndRoomArea), floorTrans.name);
				// The room number is the container name from index 14 onward; a name of 14
				// characters or fewer, or a non-numeric tail, makes this throw.
				roomNo = System.Convert.ToInt32(ContainerName.Substring(14));
				areaCategoryType = 3;
			}
			
			IDictionary sendDataArr = new System.Collections.Generic.Dictionary<string, object>();
			sendDataArr["payment_type"] = paymentType;
			sendDataArr["device_os_type"] = osType;
			sendDataArr["m_town_parts_id"] = selectedAvatar[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.TOWNPARTSID];
			sendDataArr["m_house_item_id"] = selectedAvatar[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.ID];
			sendDataArr["area_category_type"] = areaCategoryType;
			//area_category_type 1:ガーデン 2:タウン 3:ルーム
			sendDataArr["town_open_number"] = roomNo + 1;
			sendDataArr["area"] = buyInteriorObj.transform.parent.name;
			
			dataTranceiverPrefClone.GetComponent<DataTranceiver>().setSendData(sendDataArr );
			dataTranceiverPrefClone.GetComponent<DataTranceiver>().startTranceive (false);
			
			// Polls once per frame until the transceiver reports completion.
			while(!dataTranceiverPrefClone.GetComponent<DataTranceiver>().isDone()) {
				yield return null; // waiting http req
			}
		}
		System.Collections.IDictionary receiveDataArr;
		if (dataTranceiverPrefClone){
			receiveDataArr = dataTranceiverPrefClone.GetComponent<DataTranceiver>().getReceiveData();
		}else{
			receiveDataArr = null;
		}
		
		// With a null reply, the clone is kept and nothing is shown, so the popup stays hidden.
		if (receiveDataArr != null) {
			Object.Destroy(dataTranceiverPrefClone);
			dataTranceiverPrefClone = null;
			// The result entry must be a bool; false shows only the failure notice.
			if((bool)receiveDataArr["result"]) {
				AvatarShopAPIFinish(receiveDataArr);
			} else {
				OnNoticeRegist("購入に失敗しました");
			}
			receiveDataArr = null;
		}
		yield return null;
	}

	/// <summary>
	/// インテリア購入 終了
	/// </summary>
	/// <param name="receiveDataArr">受け取ったデータ</param>
	private void AvatarShopAPIFinish(IDictionary receiveDataArr)
	{
		if (receiveDataArr != null) {
			//count
			PlayerPrefs.SetInt("ticket_count", System.Convert.ToInt32(receiveDataArr["ticket_count"]));
			PlayerPrefs.SetInt("appli_point", (int)System.Convert.ToDouble(receiveDataArr["appli_point"]));
			PlayerPrefs.SetInt("exchange_coin", (int)System.Convert.ToDouble(receiveDataArr["exchange_coin"]));
			
			// The status arrives as a number, possibly fractional, so it is converted through
			// double before the switch; values other than 0, 1 and 2 do nothing here.
			switch ((int)System.Convert.ToDouble(receiveDataArr["exchange_execute_status"]))
			{
			// 成功
			case 0:
				// ポイント値設定
				PlayerPrefs.SetInt("appli_point", System.Convert.ToInt32(receiveDataArr["appli_point"]));
				// コイン値設定
				PlayerPrefs.SetInt("exchange_coin", System.Convert.ToInt32(receiveDataArr["exchange_coin"]));
				
				PlayerPrefs.SetInt("stock_receivable_count", System.Convert.ToInt32(receiveDataArr["stock_receivable_count"]));
				
				OnNoticeRegist(string.Format("『{0} 』\nを購入しました！",(string)selectedAvatar[Shop.Avatar.ShopAvatarConfig.EInOutAvatar.NAME]));

				// The same container classification as the request decides which data store and
				// controller update receives the returned town_parts entry.
				Transform parentTrans = buyInteriorObj.transform.parent;
				string containerName = parentTrans.parent.parent.name;
				
				if(containerName == "TownContainer"){
					int areaName = (int)System.Enum.Parse(typeof(Town.TownMainConfig.TownArea), parentTrans.name);
					IDictionary townPartsArr = (IDictionary)receiveDataArr["town_parts"];
					TownMainData.AddTownPartsData(townPartsArr, areaName);
					
					TownMainController.UpdateTownInteriorObjectData(buyInteriorObj, areaName);
				}else if(containerName == "GardenContainer"){
					int areaName = (int)System.Enum.Parse(typeof(Town.TownMainConfig.GardenAndRoomArea), parentTrans.name);
					IDictionary townPartsArr = (IDictionary)receiveDataArr["town_parts"];
					TownMainData.AddTownGardenData(townPartsArr, areaName);
					
					TownMainController.UpdateGardenInteriorObjectData(buyInteriorObj, areaName);
				}else{
					int areaName = (int)System.Enum.Parse(typeof(Town.TownMainConfig.GardenAndRoomArea), parentTrans.name);
					int roomNo = System.Convert.ToInt32(containerName.Substring(14));
					IDictionary townPartsArr = (IDictionary)receiveDataArr["town_parts"];
					TownMainData.AddTownRoomData(townPartsArr, areaName, roomNo);
					
					TownMainController.UpdateRoomInteriorObjectData(buyInteriorObj, areaName, roomNo);
				}
				
				// The returned next_tap_date is stored for the floor and then used below to
				// reschedule the cleaning notification.
				TownMainData.SetInteriorNextTapDate(parentTrans, System.Convert.ToDateTime(((IDictionary)receiveDataArr["town_parts"])["next_tap_date"]));
								
				// Moves the area bookkeeping from the previous parent recorded by
				// SetBeforeInteriorParent to the new floor, then marks the new floor's free-area
				// info.
				TownMainController.UpdateAreaInfoInteriorBuy(beforeInteriorParent.transform.parent.transform.parent.name, beforeInteriorParent.name, buyInteriorObj.transform.parent);
				TownMainController.UpdateFreeAreaInfo (buyInteriorObj.transform.parent.gameObject, true);
				
				TownMainController.SetUpdateMode(Town.TownMainConfig.UpdateMode.Normal);
				TownMainController.ChangeMode(buyInteriorObj);
				
				//エリア情報更新
				TownMainController.setAreaInteriorInfo();
				
				TownMainController.saveFreeAreaInfo();
				
				// 掃除ローカル通知
				LocalNotificationUtility.UpdateLocalNotificationCleaning(TownMainData.GetInteriorNextTapDate(parentTrans), false);
				
				// The mission icon is reloaded only during an active mission of type 2 whose
				// checker object exists in the scene.
				if (PlayerPrefs.GetInt("is_mission") == 1 &&
				    PlayerPrefs.GetInt("mission_type") == 2 &&
				    GameObject.Find("MissionCheckController(Clone)") != null)
				{
					GameObject missionCheckControllerObj = GameObject.Find("MissionCheckController(Clone)").gameObject;
					missionCheckControllerObj.GetComponent<Story.Mission.StoryMissionCheckController>().ReLoadMissionIcon();
				}
				
				//購入した情報削除
				if (shopItemData != null)
				{
					Destroy(shopItemData);
				}
				
				break;
			// 不足
			case 1:
				// On shortage, points lead to the farm scene and coins to the shop's coin
				// category.
				if(paymentType.Equals("appli_point"))
				{
					OnConfirmLoadFarm();
				}
				else
				{
					OnConfirmPayment();
				}
				break;
			case 2:
				OnNoticeRegist("購入する必要がありません");
				break;
			}
		}

		// The status bar refreshes after every handled reply, and it needs an object with this
		// exact name in the scene.
		GameObject.Find("StatusBarAndMenuBar(Clone)").SendMessage("StatusUpdate");
	}
	
	/// <summary>
	/// Shows a small text-only notice whose OK button calls OnCloceWindow on this object.
	/// </summary>
	private void OnNoticeRegist(string message)
	{
		popUpWindow.SendMessage("PULabel",message);
		popUpWindow.SendMessage("PUOkButtonMethodSetter","OnCloceWindow");
		popUpWindow.SendMessage("PUOkButton",gameObject);
		popUpWindow.SendMessage("CloseButtonCreate", true);
		popUpWindow.SendMessage("SetSize", "Small");
		popUpWindow.SendMessage("Active",true);
	}
	
	/// <summary>
	/// Destroys every child. Because Destroy is deferred to the end of the frame, childCount and
	/// the indices stay valid through the loop.
	/// </summary>
	private void DeleteChildAll(GameObject parentObject)
	{
		int childCount = parentObject.transform.childCount;
		for(int idx = 0; idx < childCount; idx++)
		{
			Transform p = parentObject.transform.GetChild(idx);
			Destroy(p.gameObject);
		}
	}
}
