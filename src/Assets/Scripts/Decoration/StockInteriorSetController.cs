/*
 * Places a furniture item taken from the stock box after a server call. SetPutonInterior reads the
 * selected item from the StockBoxInteriorData object and starts StockTownPartsSetAPICore. That
 * coroutine works out the layer, area and room from the object's parent chain, sends them through
 * a DataTranceiver instance and waits for it. On a true result, AvatarShopAPIFinish saves the
 * returned counts, records the part in TownMainData, updates TownMainController and destroys the
 * selection object, and a combo request follows with data built during the send.
 * SetBeforeInteriorParent must be called first, since the success step reads the stored parent.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Town;
using Town.Main;
using Shop.Avatar;

/// <summary>
/// 家具ストックボックスから家具を設置するコントローラー
/// </summary>
public class StockInteriorSetController : MonoBehaviour
{
	//-----------プレハブ参照-----------
	public GameObject DataTranceiverPref;
	//-----------------------------------

	//-----------変数-------------
	private const string ANCHOR = "Anchor";
	/// <summary>
	/// Handed to DataTranceiver.setApi; it is copied into callStockTownPartsSetApi only when the
	/// selection object was found.
	/// </summary>
	private const string STOCK_TOWN_PARTS_SET_API = "stock_town_parts_set_api";
	private string callStockTownPartsSetApi;
	private GameObject dataTranceiverPrefClone;
	private GameObject popUpWindow;
	private GameObject StockBoxItemData;
	private GameObject objectBuyConfirmWindow;
	private GameObject objectAnchor;
	/// <summary>
	/// Filled during the send and passed to RequestTownPartsComboApi after a true result; it is
	/// cleared before each fill, so it holds a single combo entry.
	/// </summary>
	private IDictionary sendComboData = new Dictionary<string,object>();
	private IDictionary selectedAvatar;
	private string paymentType;//支払いタイプ△
	//-----------------------------

	private GameObject stockBoxInteriorObj;//家具オブジェクト格納
	/// <summary>
	/// Parent the item had when first built; read on success to update the area info of that
	/// starting spot.
	/// </summary>
	private Transform beforeInteriorParent;
	private int osType = 2; //端末プラットフォーム(Windows:1,iOS:2,Android:3)
	private TownMainData TownMainData;
	private TownMainController TownMainController;
	private GameObject TownMainControllerObj;

	//初期化処理
	void Awake ()
	{
				//情報保存クラスを格納
				StockBoxItemData = GameObject.Find ("StockBoxInteriorData");
				// GetComponent is called straight on the Find result, so TownMainData and
				// TownMainController must exist in the scene at Awake.
				TownMainData = GameObject.Find ("TownMainData").GetComponent<TownMainData> ();
				TownMainController = GameObject.Find ("TownMainController").GetComponent<TownMainController> ();
				TownMainControllerObj = GameObject.Find ("TownMainController");

				//データを取得できなかったらエラーを出す
				if (null == StockBoxItemData) {
						Debug.Log ("Awake NO DATA");
				} else {//データを取得できたら
						objectAnchor = GameObject.Find (ANCHOR);

						//-----------確認画面ウィンドウ設定-------------
						popUpWindow = (GameObject)(Instantiate (Resources.Load ("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity));
						popUpWindow.layer = 0;
						popUpWindow.name = "ShopCommonPopupWindow";
						popUpWindow.transform.parent = objectAnchor.gameObject.transform;
						popUpWindow.transform.localPosition = new Vector3 (0, 0, -270);
						popUpWindow.transform.localScale = new Vector3 (1, 1, 1);
						// SendMessage needs a receiver named CloseButtonDelete on the popup;
						// without one Unity logs an error.
						popUpWindow.SendMessage ("CloseButtonDelete");
						//----------------------------------------------------------------
				}
		}

		/// <summary>
		/// 家具配置
		/// </summary>
		/// <param name="interiorObj"></param>
		/// <returns></returns>
		public IEnumerator SetPutonInterior (GameObject interiorObj)
		{
				if (null == StockBoxItemData) {
						Debug.Log ("NO DATA");
				} else {
						// The object passed in must already sit under its floor, because the send
						// step reads its parent chain.
						stockBoxInteriorObj = interiorObj;
						selectedAvatar = StockBoxItemData.GetComponent<StockBoxInteriorData> ().GetSelectStockBoxItemData ();
						callStockTownPartsSetApi = STOCK_TOWN_PARTS_SET_API;
				}
				SetStockBoxInterior ();
		
				// Yields once after only starting the send; this coroutine does not wait for the
				// server.
				yield return 0;
		}

		/// <summary>
		/// 家具の元々の配置場所を記憶しておく
		/// </summary>
		/// <param name="interiorParent"></param>
		public void SetBeforeInteriorParent (Transform interiorParent)
		{
				beforeInteriorParent = interiorParent;
		}

		/// <summary>
		/// 家具ストックボックスから家具設置API通信
		/// </summary>
		private void SetStockBoxInterior ()
		{
				//通信
				StartCoroutine (StockTownPartsSetAPICore ());
		}

		//家具ストック設置API通信
		private IEnumerator StockTownPartsSetAPICore ()
		{
				//DataTranceiver生成
				if (!dataTranceiverPrefClone) {
						//DataTranceiver Instantiate
						dataTranceiverPrefClone = Instantiate (DataTranceiverPref) as GameObject;
						//INSTANTIATE後にプロパティセット
						dataTranceiverPrefClone.GetComponent<DataTranceiver> ().setApi (callStockTownPartsSetApi);
			
						//---家具を設置したい場所を特定する---
						int areaName = 0;
						// 1 for garden, 2 for town, 3 for room; this value and roomNo + 1 go into
						// both the send data and the combo data.
						int areaCategoryType = 0;
						int roomNo = 0;
						// The floor is the item's parent and the container is the floor's
						// grandparent; the container's name picks the layer.
						Transform floorTrans = stockBoxInteriorObj.transform.parent;
						string ContainerName = floorTrans.parent.transform.parent.name;
			
						//家具がどの層に設置するかチェック
						if (ContainerName == "TownContainer") {	//1層目
								// The floor name must match a member of the enum, or Enum.Parse
								// throws ArgumentException.
								areaName = (int)System.Enum.Parse (typeof(TownMainConfig.TownArea), floorTrans.name);
								areaCategoryType = 2;
						} else if (ContainerName == "GardenContainer") {	//2層目
								areaName = (int)System.Enum.Parse (typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
								areaCategoryType = 1;
						} else {	//3層目
								areaName = (int)System.Enum.Parse (typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
								// Room containers carry their number after the first 14 characters
								// of their name; a suffix of 2 gives roomNo 2 and town_open_number
								// 3.
								roomNo = Convert.ToInt32 (ContainerName.Substring (14));
								areaCategoryType = 3;
						}

						//---APIを叩く---
						//API設定
						IDictionary sendDataArr = new Dictionary<string,object>();
			
						//-----------------------API送る値をセットする-----------------------------
						sendDataArr ["device_os_type"] = osType;
						sendDataArr ["m_town_parts_id"] = selectedAvatar [ShopAvatarConfig.EInOutAvatar.TOWNPARTSID];
						sendDataArr ["m_house_item_id"] = selectedAvatar [ShopAvatarConfig.EInOutAvatar.ID];
						sendDataArr ["area_category_type"] = areaCategoryType;
						// Town and garden keep roomNo 0, so they send 1.
						sendDataArr ["town_open_number"] = roomNo + 1;
						// The floor's own name is sent as the area, not the number parsed from it.
						sendDataArr ["area"] = stockBoxInteriorObj.transform.parent.name;
						// This id is read by a string key, while the two ids above use
						// ShopAvatarConfig.EInOutAvatar keys.
						sendDataArr ["u_stock_id"] = selectedAvatar ["u_stock_id"];
						sendComboData.Clear ();
						sendComboData.Add ("combo_list[0][area_category_type]", areaCategoryType);
						sendComboData.Add ("combo_list[0][town_open_number]", roomNo + 1);				
						//-----------------------API送る値をセットする-----------------------------
			
						//API送信データ設定
						dataTranceiverPrefClone.GetComponent<DataTranceiver> ().setSendData (sendDataArr);
						//通信始める
						dataTranceiverPrefClone.GetComponent<DataTranceiver> ().startTranceive (false);
						//完了するまで待つ
						while (!dataTranceiverPrefClone.GetComponent<DataTranceiver> ().isDone ()) {
								// Waits one frame per check until DataTranceiver reports done.
								yield return null;
						}  
				}
		
				// When a transceiver already existed on entry, setup and send are skipped and its
				// received data is read directly.
				IDictionary receiveDataArr = dataTranceiverPrefClone ? dataTranceiverPrefClone.GetComponent<DataTranceiver> ().getReceiveData () : null;
		
				if (receiveDataArr != null) {
						// Destroying and nulling the clone on a response lets the next call build
						// a fresh transceiver; a null response leaves it in place.
						Destroy (dataTranceiverPrefClone);
						dataTranceiverPrefClone = null;
						// result is cast straight to bool, so the response must carry that key as
						// a boolean.
						if ((bool)receiveDataArr ["result"] == true) {//APIが成功した時の処理
								//ポイントと服の追加処理等
								AvatarShopAPIFinish (receiveDataArr);
				
								//コンボデータのAPI通信
								TownMainData.RequestTownPartsComboApi (sendComboData);
						} else {//APIが失敗した時の処理
								//何もしない
						}
			
						// Nothing is done on a false result: no counts, no combo request.
						receiveDataArr = null;
				}

				yield return null;
		}

		/// <summary>
		/// 家具ストック設置処理のAPI
		/// </summary>
		/// <param name="receiveDataArr"></param>
		private void AvatarShopAPIFinish (IDictionary receiveDataArr)
		{
				//例外
				if (null == receiveDataArr) {
						GameObject.Find ("StatusBarAndMenuBar(Clone)").SendMessage ("StatusUpdate");
						return;
				}
		
				// ticket_count converts straight to int, while the two currencies pass through
				// double and truncate, so 120.0 is stored as 120.
				PlayerPrefs.SetInt ("ticket_count", Convert.ToInt32 (receiveDataArr ["ticket_count"]));
				PlayerPrefs.SetInt ("appli_point", (int)Convert.ToDouble (receiveDataArr ["appli_point"]));
				PlayerPrefs.SetInt ("exchange_coin", (int)Convert.ToDouble (receiveDataArr ["exchange_coin"]));
		
				// Status 0 is success; for 1 and 2 only the counts above and the status bar
				// refresh at the end take effect.
				switch ((int)Convert.ToDouble (receiveDataArr ["exchange_execute_status"])) {

				// 購入成功の場合
				case 0:				//購入成功
						//-------------家具設置-----------------
			
						//--------------情報更新---------
						PlayerPrefs.SetInt ("appli_point", Convert.ToInt32 (receiveDataArr ["appli_point"]));
						// Success writes both currencies again through Convert.ToInt32 and adds
						// the receivable stock count.
						PlayerPrefs.SetInt ("exchange_coin", Convert.ToInt32 (receiveDataArr ["exchange_coin"]));
						PlayerPrefs.SetInt ("stock_receivable_count", Convert.ToInt32 (receiveDataArr ["stock_receivable_count"]));
			
						//家具を設置する場所の特定----------------
						Transform floorTrans = this.stockBoxInteriorObj.transform.parent;
						// The same parent-chain layer choice as in the send step, so the item must
						// not be moved between send and response.
						string ContainerName = floorTrans.parent.transform.parent.name;
			
						// Each layer stores town_parts in its own table of TownMainData and
						// refreshes the matching object data, rooms also keyed by roomNo.
						if (ContainerName == "TownContainer") {					//1層目
							int AreaName = (int)System.Enum.Parse (typeof(TownMainConfig.TownArea), floorTrans.name);
							IDictionary townPartsData = (IDictionary)receiveDataArr ["town_parts"];
			
							TownMainData.AddTownPartsData (townPartsData, AreaName);
							TownMainController.UpdateTownInteriorObjectData (this.stockBoxInteriorObj, AreaName);
						} else if (ContainerName == "GardenContainer") {			//2層目
							int AreaName = (int)System.Enum.Parse (typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
							IDictionary townPartsData = (IDictionary)receiveDataArr ["town_parts"];
			
							TownMainData.AddTownGardenData (townPartsData, AreaName);
							TownMainController.UpdateGardenInteriorObjectData (this.stockBoxInteriorObj, AreaName);
						} else {															//3層目
							int AreaName = (int)System.Enum.Parse (typeof(TownMainConfig.GardenAndRoomArea), floorTrans.name);
							int roomNo = Convert.ToInt32 (ContainerName.Substring (14));
							IDictionary townPartsData = (IDictionary)receiveDataArr ["town_parts"];
			
							TownMainData.AddTownRoomData (townPartsData, AreaName, roomNo);
							TownMainController.UpdateRoomInteriorObjectData (this.stockBoxInteriorObj, AreaName, roomNo);
						}
			
						// Pairs the original spot's container and floor names from
						// SetBeforeInteriorParent with the new floor transform.
						TownMainController.UpdateAreaInfoInteriorBuy (this.beforeInteriorParent.transform.parent.transform.parent.name,
				                                              this.beforeInteriorParent.name,
				                                              this.stockBoxInteriorObj.transform.parent);
			
						TownMainController.UpdateFreeAreaInfo (this.stockBoxInteriorObj.transform.parent.gameObject, true);
			
						// The mode is set back to Normal before ChangeMode, and the area info is
						// built before it is saved.
						TownMainController.SetUpdateMode (Town.TownMainConfig.UpdateMode.Normal);
						TownMainController.ChangeMode (this.stockBoxInteriorObj);
						TownMainController.setAreaInteriorInfo ();
						TownMainController.saveFreeAreaInfo ();
			
						// クエスト進行度チェック
						if (1 == PlayerPrefs.GetInt ("is_mission")
						    && 2 == PlayerPrefs.GetInt ("mission_type")) {				// アイテムを所持しているかクエストのチェック
								// 存在する場合はストーリーミッション再読み込み
								if (null != GameObject.Find ("MissionCheckController(Clone)")) {
										// Reloads the story mission icon only when is_mission is
										// 1, mission_type is 2 and the checker object exists.
										GameObject MissionControllerObj = GameObject.Find ("MissionCheckController(Clone)").gameObject;
										MissionControllerObj.GetComponent<Story.Mission.StoryMissionCheckController> ().ReLoadMissionIcon ();
								}
						}
						//--------------------------------------
			
						//お掃除の通知セット
 			LocalNotificationUtility.UpdateLocalNotificationCleaning(TownMainData.GetInteriorNextTapDate(floorTrans), false);
						
						// Destroying the selection object means
						// StockItemSelectInterior.CheckStockItemData will not find it again and
						// will not place the item a second time.
						if(null != StockBoxItemData){
							Destroy(StockBoxItemData);
						}
			
			
						break;
						
				case 1:		//ゴールドが足りない
						break;
						
				case 2:		//シルバーが足りない
						break;
				}

				// Runs on every non-null path, whatever the status; the null path refreshes the
				// bar and returns earlier.
				GameObject.Find ("StatusBarAndMenuBar(Clone)").SendMessage ("StatusUpdate");
		}

		/// <summary>
		/// 指定した親オブジェクトの子オブジェクトを全部削除する
		/// </summary>
		/// <param name="parentObject"></param>
		private void DeleteChildAll (GameObject parentObject)
		{
				int childCount = parentObject.transform.childCount;
		
				// childCount is read once; Destroy takes effect at the end of the frame, so
				// GetChild(i) still sees every child while the loop runs.
				for (int i = 0; i < childCount; ++i) {
						Transform childTransform = parentObject.transform.GetChild (i);
						Destroy (childTransform.gameObject);
				}
		}
}
