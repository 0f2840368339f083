/*
 * Handles button messages from an item detail panel. It drives a shared popup by SendMessage,
 * where strings name methods of this class as the popup's button callbacks. Expansion starts at
 * OnExtendButton, whose yes button runs ExchangeCoinToTowmParts; that method stores the
 * CoinExchangeAccess in a field, and FinishExchangeCoinToTowmParts later reads the status and
 * counts from it, so it must run after the exchange call. The item and wall handlers read the
 * selected item from the ItemController on "StatusBarAndMenuBar(Clone)" and store it in the
 * "ItemData" object. They then either act in place when level 37 is already loaded or load that
 * level.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class ItemSubButtonController : MonoBehaviour
{
	/// <summary>
	/// ポップアップウィンドウ
	/// </summary>
	private GameObject popUpWindow = null;
	/// <summary>
	/// コイン交換API
	/// </summary>
	private CoinExchangeAccess coinExchangeAccess = null;

	/// <summary>
	/// 拡張ボタンをタッチしたとき
	/// </summary>
	private void OnExtendButton(GameObject touchObject)
	{
		// Unity's bool conversion makes this true both when the field was never set and when the
		// referenced popup was destroyed, so in either case a new popup is built.
		if( !popUpWindow ){
			popUpWindow = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity);
			popUpWindow.layer = 0;
			// Needs an object named "ItemPanel(Clone)" in the scene; position and scale are set
			// after parenting, so they are relative to that panel.
			popUpWindow.transform.parent = GameObject.Find("ItemPanel(Clone)").gameObject.transform;
			popUpWindow.transform.localPosition = new Vector3(0.0f,0.0f,-90f);
			popUpWindow.transform.localScale = new Vector3(1f, 1f, 1f);
		}

		//メッセージをフォーム初期化
		popUpWindow.SendMessage("PULabelTextReset");

		//表示したいメッセージをセット
		popUpWindow.SendMessage("PULabel", "1ダイヤで倉庫を開放しますか？");

		//ボタンの動きやりとりをセット
		popUpWindow.SendMessage("PUYesButtonMethodSetter", "ExchangeCoinToTowmParts");
		// Callbacks are passed as method-name strings and invoked on the object given to
		// PUYNButton, so renaming these private methods breaks the popup buttons.
		popUpWindow.SendMessage("PUNoButtonMethodSetter", "ClosePopUpWindow");
		popUpWindow.SendMessage("PUYNButton", gameObject);

		//ウィンドウのサイズ設定
		popUpWindow.SendMessage("SetSize", "Small");
		popUpWindow.SendMessage("Active", true);
	}

	/// <summary>
	/// 拡張をするAPI
	/// </summary>
	private void ExchangeCoinToTowmParts()
	{
		// Fills the field that FinishExchangeCoinToTowmParts depends on; if that method runs
		// before this one, the field is still null.
		coinExchangeAccess = gameObject.GetComponent<CoinExchangeAccess>();
		coinExchangeAccess.CallApi = "coin_exchange_api";
		// Hands the access object the first ItemSubButtonController on this GameObject, which is
		// this component when only one is attached.
		coinExchangeAccess.ItemSubButtonController = gameObject.GetComponent<ItemSubButtonController>();
		IDictionary dictionary = new Dictionary<string,object>();
		// The request carries a fixed exchange item id under m_coin_exchange_item_id.
		dictionary["m_coin_exchange_item_id"]=46;
		coinExchangeAccess.SendData = dictionary;
		coinExchangeAccess.ApiBegin(false);
		// The confirm popup closes right after the request starts and does not wait for the
		// result.
		popUpWindow.SendMessage("Close");
	}

	/// <summary>
	/// ポップアップをクローズする
	/// </summary>
	private void ClosePopUpWindow(){
		popUpWindow.SendMessage("Close");
	}

	/// <summary>
	/// ショップウィンドウを開く
	/// </summary>
	private void OpenShopWindow(){
		// The panel and its "_Wall" touch blocker are both destroyed, and the popup goes with the
		// panel because it was parented under it.
		Destroy(GameObject.Find("ItemPanel(Clone)").gameObject);
		Destroy(GameObject.Find("ItemPanel(Clone)_Wall").gameObject);

		GameObject shopCategoryData = (GameObject)Instantiate(Resources.Load("Shop/ShopCategoryData"), Vector3.zero, Quaternion.identity);
		shopCategoryData.name = "ShopCategoryData";
		shopCategoryData.GetComponent<ShopCategoryData>().SetDataShopCategory(4, 1);
		GameObject shopMain = (GameObject)Instantiate(Resources.Load("Shop/ShopTop"), Vector3.zero, Quaternion.identity);
		shopMain.name = "ShopTop";
		shopMain.layer = 0;
		// The shop is parented under the object named "Anchor", and its local position and scale
		// are then set relative to it.
		shopMain.transform.parent = GameObject.Find("Anchor").transform;
		shopMain.transform.localPosition = new Vector3(0.0f,0.0f,-200f);
		shopMain.transform.localScale = new Vector3(1f, 1f, 1f);
	}

	/// <summary>
	/// 交換完了
	/// </summary>
	public void FinishExchangeCoinToTowmParts()
	{
		int status = coinExchangeAccess.GetExchangeExecuteStatus();

		//メッセージをフォーム初期化
		popUpWindow.SendMessage("PULabelTextReset");

		// Only statuses 0 and 1 set text and buttons; for any other status the popup is still
		// resized and shown after its text was reset.
		switch(status)
		{

			//交換できました
		case 0:
			//表示したいメッセージをセット
			popUpWindow.SendMessage("PULabel", "倉庫を開放しました。");

			//ボタンの動きやりとりをセット
			popUpWindow.SendMessage("PUOkButtonMethodSetter", "ClosePopUpWindow");
			// The OK callback targets this GameObject, so ClosePopUpWindow runs on this component.
			popUpWindow.SendMessage("PUOkButton", this.gameObject);

			//閉じるボタン
			popUpWindow.SendMessage("CloseButtonCreate",true);
	
			//ステータスとメニューバー更新
			GameObject.Find("StatusBarAndMenuBar(Clone)").transform.gameObject.SendMessage("RestartApi");
			// Both messages go to the same status bar object, RestartApi first and then
			// StatusUpdate.
			GameObject.Find("StatusBarAndMenuBar(Clone)").transform.gameObject.SendMessage("StatusUpdate");

			//タウンのパーツ数更新の為、TownMainData更新
			if (GameObject.Find("TownMainData") != null)
			{
				// Runs only when a TownMainData object exists; it copies the part count and
				// maximum from the exchange result.
				Town.Main.TownMainData townMainData = GameObject.Find("TownMainData").GetComponent<Town.Main.TownMainData>();
				townMainData.SetTownPartsCount(coinExchangeAccess.GetTownPartsCount());
				townMainData.SetTownPartsCountMax(coinExchangeAccess.GetTownPartsCountMax());
			}
			break;

			//ダイヤが足りない
		case 1:
			popUpWindow.SendMessage("PULabel", "ダイヤが足りません。");
			popUpWindow.SendMessage("PULabel", "ショップで買いますか？");

			//ボタンの動きやりとりをセット
			popUpWindow.SendMessage("PUYesButtonMethodSetter", "OpenShopWindow");
			popUpWindow.SendMessage("PUNoButtonMethodSetter", "ClosePopUpWindow");
			popUpWindow.SendMessage("PUYNButton", this.gameObject);
			break;
		}

		//ウィンドウのサイズ設定
		popUpWindow.SendMessage("SetSize", "Small");
		popUpWindow.SendMessage("Active", true);
	}

	/// <summary>
	/// タウンパーツ設置ボタンを押したとき
	/// </summary>
	private void OnTownPartsInstallationButton()
	{
		// Reads the detail dictionary of the selected item; every later branch decides from it.
		ItemController itemController = GameObject.Find("StatusBarAndMenuBar(Clone)").GetComponent<ItemController>();
		IDictionary itemList = itemController.GetItemDetailInfo();
		bool isNoSpace = false;
		bool isInvalid = false;

		// Area ids 1 to 4 each check their own PlayerPrefs key, and the string "0" marks that area
		// as full. For example, area_id 3 with free_sfloor_one_area set to "0" sets isNoSpace. A
		// missing key returns "" and so counts as free. Any other id, including a missing area_id
		// that converts to 0, is treated as invalid.
		switch (Convert.ToInt16(itemList["area_id"])){
		case 1:
			if ("0" == PlayerPrefs.GetString("free_floor_one_area")){
				isNoSpace = true;
			}
			break;
		case 2:
			if ("0" == PlayerPrefs.GetString("free_floor_two_area")){
				isNoSpace = true;
			}
			break;
		case 3:
			if ("0" == PlayerPrefs.GetString("free_sfloor_one_area")){
				isNoSpace = true;
			}
			break;
		case 4:
			if ("0" == PlayerPrefs.GetString("free_sfloor_two_area")){
				isNoSpace = true;
			}
			break;
		default:
			isInvalid = true;
			break;
		}

		// OnNoticeRegist uses popUpWindow without creating it, so this branch needs the popup to
		// have been built earlier by OnExtendButton or ShowInteriorNoSpaceConfirmWindow.
		if (isInvalid){
			//不正データの場合は
			OnNoticeRegist("不正データです");
		} else if (isNoSpace){
			//配置できない場合は。
			ShowInteriorNoSpaceConfirmWindow(itemController.GetTownOpenCount());
		} else {
			//ItemDataにアイテムをセット
			if (GameObject.Find("ItemData")) {
				// ItemData is optional here; without it the level still loads, but no selection is
				// stored.
				ItemData itemData = GameObject.Find("ItemData").GetComponent<ItemData>();
				itemData.SetSelectItemData(itemList);
				// This uses search type 0, while the wall handlers below use 1.
				itemData.SetSelectItemSearchType(0);
			}
		
			//タウン画面へ遷移
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel(37);
		}
	}

	/// <summary>
	/// 通知をセットする
	/// </summary>
	private void OnNoticeRegist(string message)
	{
		//メッセージをセット
		popUpWindow.SendMessage("PULabel", message);

		//ボタンの動きやりとりをセット
		popUpWindow.SendMessage("PUOkButtonMethodSetter", "OnCloceWindow");
		popUpWindow.SendMessage("PUOkButton", gameObject);

		//ウィンドウのサイズ設定
		popUpWindow.SendMessage("SetSize", "Small");
		popUpWindow.SendMessage("Active", true);
	}

	/// <summary>
	/// 配置スペースがない場合の確認ウィンドウを表示
	/// </summary>
	private void ShowInteriorNoSpaceConfirmWindow(int townOpenCount)
	{
		// Uses the same lazy creation as OnExtendButton, so either path can be the one that builds
		// the popup.
		if( !popUpWindow ){
			popUpWindow = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity);
			popUpWindow.layer = 0;
			popUpWindow.transform.parent = GameObject.Find("ItemPanel(Clone)").gameObject.transform;
			popUpWindow.transform.localPosition = new Vector3(0.0f,0.0f,-90f);
			popUpWindow.transform.localScale = new Vector3(1f, 1f, 1f);
		}
		
		//コンテンツを生成
		GameObject content = (GameObject)Instantiate(Resources.Load("Shop/ShopInteriorNoSpaceWindow"), Vector3.zero, Quaternion.identity);
		content.name = "ShopInteriorNoSpaceWindow";
		// The content is parented under the popup, and its position and scale are then set
		// relative to it.
		content.transform.parent = popUpWindow.transform;
		content.transform.localPosition = new Vector3(0.0f,0.0f,-100f);
		content.transform.localScale = new Vector3(1f, 1f, 1f);

		//何部屋あるか
		content.GetComponent<Town.Main.TownMainPopUp>().SetExtendNum(townOpenCount);
	
		// 配置ボタンのターゲットを設定
		UIButtonMessage arrangementButton = content.transform.FindChild("ArrangementButton").gameObject.GetComponent<UIButtonMessage>();
		// Points the button's UIButtonMessage at this GameObject so its message reaches this
		// object's components.
		arrangementButton.target = gameObject;
	
		// Hands the built content object to the popup before its close button, size and activation
		// are set.
		popUpWindow.SendMessage("PUGameObject", content);

		//閉じるボタン
		popUpWindow.SendMessage("CloseButtonCreate",true);
		
		//ウィンドウのサイズ設定
		popUpWindow.SendMessage("SetSize", "Large");
		popUpWindow.SendMessage("Active", true);
	}

	/// <summary>
	/// 配置ボタンを押したとき
	/// </summary>
	public void OnArrangementButton()
	{
		GameObject itemDataObject = GameObject.Find("ItemData").gameObject;
		// Requires an "ItemData" object, because Find returning null makes the .gameObject access
		// throw; it is destroyed before the level loads.
		Destroy(itemDataObject);
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel(37);
	}
	
	/// <summary>
	/// 売却ボタンを押したとき
	/// </summary>
	private void OnTownPartsSellButton()
	{
		// These short handlers each look up the ItemController on the status bar object and pass
		// the action to one of its methods.
		ItemController itemController = GameObject.Find("StatusBarAndMenuBar(Clone)").GetComponent<ItemController>();
		itemController.ShowSellConfirmWindow();
	}

	/// <summary>
	/// ウォールオブジェクトを選択されたとき
	/// </summary>
	private void OnWallSelectButton()
	{
		ItemController itemController = GameObject.Find("StatusBarAndMenuBar(Clone)").GetComponent<ItemController>();
		ItemData itemData = GameObject.Find("ItemData").GetComponent<ItemData>();
		IDictionary itemList = itemController.GetItemDetailInfo();
		//ItemDataにアイテムをセット
		itemData.SetSelectItemData(itemList);
		itemData.SetSelectItemSearchType(1);
		// Wall command type 1 is used here and 2 in OnWallRemoveButton, which tells setting a wall
		// apart from removing one.
		itemData.SetSelectWallCommandType(1);

		// On level 37 the wall is swapped at once and this panel closes; on any other level, level
		// 37 loads with the selection stored in ItemData.
		if (Application.loadedLevel == 37)
		{
			//壁を差し替え
			GameObject townMainController = GameObject.Find("TownMainController");
			// Passes the selected item's wall_category and m_house_item_id, both converted to int.
			townMainController.GetComponent<Town.Main.TownMainController>().ChangeWallProc(
				Convert.ToInt32(itemList["wall_category"]),
				Convert.ToInt32(itemList["m_house_item_id"]));

			//自身のタッチブロッカーを削除
			Transform messageBlocker = gameObject.transform.parent.FindChild(this.gameObject.name + "_Wall");
			// The blocker is a sibling named after this object plus "_Wall", so a panel named
			// "ItemPanel(Clone)" has the blocker "ItemPanel(Clone)_Wall".
			Destroy(messageBlocker.gameObject);

			// Destroy is deferred to the end of the frame, so this object still exists while the
			// method returns.
			Destroy(gameObject);

		}
		else
		{
			//タウン画面へ遷移
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel(37);
		}
	}

	/// <summary>
	/// 壁外すボタンを押したとき
	/// </summary>
	private void OnWallRemoveButton()
	{
		ItemController itemController = GameObject.Find("StatusBarAndMenuBar(Clone)").GetComponent<ItemController>();
		ItemData itemData = GameObject.Find("ItemData").GetComponent<ItemData>();
		ItemDataAccess itemDataAccess = itemController.gameObject.GetComponent<ItemDataAccess>();
		IDictionary itemList = itemController.GetItemDetailInfo();
		IList wallList = itemDataAccess.GetDefaultWallList();
		IDictionary setWallDictionary = null;

		// int.Parse on ToString throws if wall_category is missing or not numeric.
		int smallCategory = int.Parse(itemList["wall_category"].ToString());
		//Defaultデータを引っ張ってきてitemDataを差し替える
		if (wallList != null){
			// Takes the first default wall with the same wall_category and also stores it in
			// ItemData. For example, a selected wall of category 2 is replaced by the default
			// entry whose wall_category is 2.
			foreach (IDictionary defaultWallData in wallList){
				int testCategory = int.Parse(defaultWallData["wall_category"].ToString());
				if (testCategory == smallCategory){
					setWallDictionary = defaultWallData;
					itemData.SetDefaultWallData(defaultWallData);
					break;
				}
			}
		}
		
		//ItemDataにアイテムをセット
		itemData.SetSelectItemData(itemList);
		itemData.SetSelectItemSearchType(1);
		itemData.SetSelectWallCommandType(2);

		// On level 37 this needs a matching default; setWallDictionary stays null when wallList is
		// null or no category matched.
		if (Application.loadedLevel == 37)
		{
			//外した時デフォルトに変える。
			GameObject townMainController = GameObject.Find("TownMainController");
			townMainController.GetComponent<Town.Main.TownMainController>().ChangeWallProc(
				Convert.ToInt32(setWallDictionary["wall_category"]),
				Convert.ToInt32(setWallDictionary["m_house_item_id"]));

			//自身のタッチブロッカーを削除
			Transform messageBlocker = gameObject.transform.parent.FindChild(this.gameObject.name + "_Wall");
			Destroy(messageBlocker.gameObject);

			Destroy(gameObject);

		}
		else
		{
			//タウン画面へ遷移
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel(37);
		}
	}

	/// <summary>
	/// ウォールパーツの捨てるボタンを押したとき
	/// </summary>
	private void OnWallThrowAway()
	{
		ItemController itemController = GameObject.Find("StatusBarAndMenuBar(Clone)").GetComponent<ItemController>();

		//捨てる
		itemController.ShowThrowAwayConfirmWindow();
	}

	/// <summary>
	/// 使用ボタン
	/// </summary>
	private void OnItemUseButton()
	{
		//アイテムデータオブジェクトを削除
		GameObject itemData = GameObject.Find("ItemData").gameObject;
		// Destroys ItemData before loading, as OnArrangementButton does.
		Destroy(itemData);

		//次のページに遷移
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel(37);
	}

	/// <summary>
	/// 贈るボタンを押したとき
	/// </summary>
	private void OnItemGiftButton()
	{
		ItemController itemController = GameObject.Find("StatusBarAndMenuBar(Clone)").GetComponent<ItemController>();
		itemController.DisplayMateList();
	}

	/// <summary>
	/// 装備外しボタンを押したとき
	/// </summary>
	private void OnHisWaerPutOffButton()
	{
		ItemController itemController = GameObject.Find("StatusBarAndMenuBar(Clone)").GetComponent<ItemController>();
		itemController.ShowHisWearPutOffConfirmWindow();
	}

	/// <summary>
	/// 装備ボタンを押したとき
	/// </summary>
	private void OnHisWaerPutOnButton()
	{
		ItemController itemController = GameObject.Find("StatusBarAndMenuBar(Clone)").GetComponent<ItemController>();
		itemController.ChangeCharaAvatarClothesAPI_Start();
	}
	
	/// <summary>
	/// カードアイテム送信確認ボタンを押したとき
	/// </summary>
	private void OnCardItemSendConfirmButton()
	{
		ItemController itemController = GameObject.Find("StatusBarAndMenuBar(Clone)").GetComponent<ItemController>();
		itemController.DisplayCardItemConfirm();
	}
}
