/*
 * Runs the diamond and ticket purchase screen: it clears the other shop tabs, asks the server for
 * the item list, builds one grid row per item, and carries a store purchase through server and
 * plugin calls. ShopListAPIBegin must run first, because it records the category and age type,
 * finds the grid and starts GetAPIDataCore, whose reply ShopListApiFinish stores in ShopList
 * before AnalyseItemList builds the rows. For purchasable items, AnalyseItemList asks the
 * PurchaseObject plugin for store prices and purchased flags, then offers to resume the first
 * pending purchase. A purchase runs through PurchaseItemTask, which calls the start API, the store
 * plugin and the finish API in turn, waiting on each callback through a flag polled once per
 * frame. The single popUpWindow is created on first use and reused, and its buttons call back into
 * this object by method name.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using System.Linq;
using Shop.Coin;
using Shop.Common;
using MiniJSON;

/// <summary>
/// 購入コインアイテム
/// </summary>
public class ShopCoinController : BaseDataAccess {
	/// <summary>商品一覧パネル</summary>
	private static GameObject objectItemListPanel;
	/// <summary>商品リスト</summary>
	private static GameObject objectCoinList;
	/// <summary>衣装リスト</summary>
	private static GameObject objectShopAvatar;

	#region 一覧リスト
	/// <summary> 商品リスト </summary>
	private IList ShopList = null;
	/// <summary> 年齢種別 </summary>
	private int ageType = 0;
	/// <summary> 端末OS(2:Android) </summary>
	private int osType = 2;
	/// <summary> アイテム種類区分 </summary>
	private int itemCategory = (int)ShopConfig.EItemCategory.JEWEL;
	#endregion

	/// <summary> 購入オブジェクト </summary>
	private PurchaseObject purchaseObject;
	/// <summary> 購入フラグ </summary>
	private bool isPurchasing = false;
	/// <summary>
	/// True from the start of PurchaseItemTask until that coroutine ends, on success or on any
	/// early exit.
	/// </summary>
	public bool IsPurchasing { get { return this.isPurchasing; } }
	/// <summary> 購入する商品 </summary>
	private IDictionary SelectItemData = null;
	/// <summary> 購入済みの商品 </summary>
	private IDictionary PurchasedItemDic = new Dictionary<string, IDictionary>();

    /// <summary> ポップアップウィンドウ</summary>
	private GameObject popUpWindow;
	/// <summary>
	/// Found by its clone name in ShopListAPIBegin, and sent StatusUpdate by PurchaseFinish after a
	/// successful purchase.
	/// </summary>
	private GameObject StatusBarAndMenuBarPref;
	/// <summary> 戻り先のオブジェクト </summary>
	private GameObject targetObject = null;
	/// <summary> 戻り先のメソッド名 </summary>
	private string sendMethodName = null;
	/// <summary> 戻り先に通知するアイテム種別(-1:種別を問わない) </summary>
	private int targetItemCategory = 0;

	/// <summary>
	/// objectItemListPanel is static, so the panel found here is shared by every instance of this
	/// class.
	/// </summary>
	void Awake() {
		// UIオブジェクトを取得
		objectItemListPanel = GameObject.Find("ShopCoinListPanel");
		// 購入オブジェクトを代入
		this.purchaseObject = new GameObject(ShopConfig.SHOP_COIN_TOP).AddComponent<PurchaseObject>();
		// As a child, the purchase object is destroyed together with this controller.
		this.purchaseObject.transform.parent = this.transform;
	}

	// Use this for initialization
	void Start() {    }
	
	// Update is called once per frame
	void Update() {    }

	/// <summary>
	/// 購入コイン実行処理
	/// </summary>
	public IEnumerator ShopListAPIBegin(int selectedCategory, int selectedageType) {
		//アイテムの種類を記憶しておく
		this.itemCategory = selectedCategory;
		//アイテム年齢制限を記憶しておく
		this.ageType = selectedageType;

		// Every run clears the closet and avatar tabs, then empties the coin grid, so rows from an
		// earlier list never remain.
		this.StatusBarAndMenuBarPref = GameObject.Find("StatusBarAndMenuBar(Clone)");

		// クローゼットの表示を消す
		GameObject objectClosetList = GameObject.Find("ShopClosetList");
		DeleteChildAll(objectClosetList);
		GameObject objectClosetLabel = GameObject.Find("ShopClosetLabel");
		Destroy(objectClosetLabel);

		// アバターの表示を消す
		GameObject objectSubButton = GameObject.Find("ShopAvatarSubButton");
		Destroy(objectSubButton);
		GameObject objectAvatarList = GameObject.Find("ShopAvatarList");
		DeleteChildAll(objectAvatarList);

		// 購入物リストGRIDを取得する
		objectCoinList = objectItemListPanel.transform.FindChild(ShopConfig.SHOP_COIN_LIST_GRID).gameObject;
		//中にある商品を削除する
		DeleteChildAll(objectCoinList);

		// APIアクセス
		StartCoroutine(GetAPIDataCore());
		// The API coroutine runs on its own, so this method returns after one frame without
		// waiting for the list.
		yield return null;
	}

	#region APIアクセス処理
	/// <summary>
	/// Sets the callback, the API name and SendData before ApiBegin; the server reply arrives in
	/// ShopListApiFinish.
	/// </summary>
	public IEnumerator GetAPIDataCore() {
		/** ここからAPIアクセスの共通処理 **/
		// API実行メソッドをセット
		this.CallbackFunction = ShopListApiFinish;
		// API名を代入
		this.CallApi = ShopCoinConfig.SET_COIN_SHOP_LIST_API;
		// 送信するデータ配列に変数を代入
		IDictionary dataArr = new Dictionary<string, object>();
		// 購入制限区分
		dataArr["payment_limit_type"] = ageType;
		// デバイスOS区分
		dataArr["device_os_type"] = osType;
		// アイテム種類区分
		dataArr["item_category_type"] = itemCategory;
		// SendData must be set before ApiBegin, because the request is built from these three
		// values.
		this.SendData = dataArr;
		// APIアクセス 暗号化しない場合はfalse
		this.ApiBegin(false);
		yield return null;
	}

	/// <summary>
	/// APIアクセス完了のデータを返却された後に動くメソッド
	/// </summary>
	/// <param name="receiveDataArr">返却されたデータ配列</param>
	private void ShopListApiFinish(IDictionary receiveDataArr) {
		// データが設定されているか
		if (receiveDataArr != null) {
			//チケット数保存
			PlayerPrefs.SetInt("ticket_count", (int)System.Convert.ToDouble(receiveDataArr["ticket_count"]));
			// ショップリスト情報
			this.ShopList = ( IList )receiveDataArr["shop_list"];
			// カードアイテム販売期間内 フラグ
			AppData.IsCardItemSaleTerm = System.Convert.ToBoolean(receiveDataArr["card_item_term"]);
			// 一覧リスト表示
			StartCoroutine("AnalyseItemList");
		}
	}
	#endregion

	/// <summary>
	/// 商品一覧情報解析
	/// </summary>
	/// <returns></returns>
	private IEnumerator AnalyseItemList() {
		// 購入済情報をクリア
		PurchasedItemDic.Clear();
		// ITEM_LISTのindex
		int index = 1;

		if (this.ShopList != null) {
			// Only purchasable items are sent to the store plugin, so non-purchasable rows keep
			// their server price.
			IList productIdList = new List<string>();
			//each文（集計要素：List<IDictionary>）～購入可能なアイテムに限る
			AotSafe.ForEach<IDictionary>(ShopList, (IDictionary item) => {
					if ((bool)item["is_purchasable"]) {
						productIdList.Add((string)item["purchase_item_key"]);
					}
				}
			);

			IDictionary<string, string> purchasePriceDic = new Dictionary<string, string>();
			IDictionary<string, object> purchasedFlagDic = new Dictionary<string, object>();

			if (0 < productIdList.Count) {
				// The plugin answers through a callback, so the coroutine polls this flag once per
				// frame until the callback sets it, on success or on failure.
				bool isTaskFinished = false;
				purchaseObject.CallPluginGetProducts(productIdList, (string resultJson, bool success) => {
						if (success) {
							//json解析
							IDictionary<string, object> deserializedJsonObject = Json.Deserialize(resultJson) as Dictionary<string, object>;
							// The plugin reply holds a "products" map keyed by product id, and
							// each entry has a "price" string.
							IDictionary<string, object> productsInfo = deserializedJsonObject["products"] as Dictionary<string, object>;
							IDictionary<string, object> productInfo;
							// Removes every character that is not a digit, so a store price such
							// as "¥1,200" becomes "1200".
							Regex rejectReg = new Regex("[^0-9]");

							foreach (string key in productIdList) {
								// Products the store did not return get no entry, and their rows
								// keep the price sent by the server.
								if (productsInfo.ContainsKey(key)) {
									productInfo = productsInfo[key] as Dictionary<string, object>;
									//記号は除外
									purchasePriceDic.Add(key, rejectReg.Replace((string)productInfo["price"], string.Empty));
								}
							}
						}
						isTaskFinished = true;
					}
				);
				while (!isTaskFinished) {
					yield return null;
				}

				//購入済商品取得	
				isTaskFinished = false;
				purchaseObject.CallPluginCheckPurchased(productIdList, (string resultJson, bool success) => {
						if (success) {
							//json解析
							IDictionary<string, object> deserializedJsonObject = Json.Deserialize(resultJson) as Dictionary<string, object>;
							// Replaces the empty map only on success; after a failure the map
							// stays empty, and no item is queued for resumption.
							purchasedFlagDic = deserializedJsonObject["results"] as Dictionary<string, object>;
						}
						isTaskFinished = true;
					}
				);
				while (!isTaskFinished) {
					yield return null;
				}
			}

			//ストーリー以外の時はダイヤの処理を行う
			AotSafe.ForEach<IDictionary>(ShopList, (IDictionary item) => {
					GameObject itemRow = null;
					// Category values other than STORY get the coin row prefab with a fixed
					// sprite, while STORY gets the panel prefab with a comment and a remote image.
					if (this.itemCategory != (int)ShopConfig.ESelectCategory.STORY) {
						// 価格情報を上書きする
						if ((bool)item["is_purchasable"] 
						    && purchasePriceDic.ContainsKey((string)item["purchase_item_key"])) {
							// Remove then Add swaps in the digits-only store price, which
							// PurchaseItemTask later parses for the purchase trackers.
							item.Remove("price");
							item.Add("price", purchasePriceDic[(string)item["purchase_item_key"]]);
						}
						// プレハブ生成
						itemRow = (GameObject)Instantiate(Resources.Load(ShopCoinConfig.GRID_SHOP_COIN_PATH), Vector3.zero, Quaternion.identity);
						// オブジェクト名を設定
						itemRow.name = "List_" + string.Format("{0:D3}", index);
						// Each row is parented to the grid and pulled 10 units in front of the
						// grid on z.
						itemRow.transform.parent = objectCoinList.transform;
						itemRow.transform.localPosition = new Vector3(0, 0, objectCoinList.transform.localPosition.z - 10);
						itemRow.transform.localScale = new Vector3(1f, 1f, 1f);

						// 名前を渡す
						UILabel itemLabel = (UILabel)itemRow.gameObject.transform
								.FindChild(ShopCoinConfig.SHOP_COIN_ITEM_LABEL).GetComponent("UILabel");
						itemLabel.text = string.Format("{0}", item["name"]);

						// 値段を渡す
						UILabel itemPrice = (UILabel)itemRow.gameObject.transform
								.FindChild(ShopCoinConfig.SHOP_COIN_ITEM_PRICE).GetComponent("UILabel");
						itemPrice.text = string.Format(ShopCoinConfig.TEXT_COIN_ITEM_PRICE, item["price"]);

						// アイテムのタイプに応じて画像を切り分け
						GameObject image = itemRow.transform.FindChild(ShopCoinConfig.SHOP_COIN_ITEM_IMAGE).gameObject;
						// Only JEWEL and TICKET set a sprite, and any other category keeps the
						// prefab's default image.
						switch (this.itemCategory) {
						case (int)ShopConfig.EItemCategory.JEWEL:
							image.GetComponent<UISprite>().spriteName = ShopCoinConfig.SPRITE_NAME_DAIA;
							break;
						case (int)ShopConfig.EItemCategory.TICKET:
							image.GetComponent<UISprite>().spriteName = ShopCoinConfig.SPRITE_NAME_LOVEPASS;
							break;
						default:
							break;
						}

						// ボタン
						GameObject button = itemRow.gameObject.transform.FindChild("ButtonBuy").gameObject;
						// Non-purchasable rows are still shown, but their buy button collider is
						// turned off so they cannot be tapped.
						if ((bool)item["is_purchasable"]) {
							//購入完了時に値を返す
							IDictionary passValue = new Dictionary<string, object>();
							passValue["ManagerObject"] = this.gameObject;
							passValue["MethodName"] = "PurchaseItem";
							// The row is told to call PurchaseItem on this object, and SetParam
							// gives it the item that is passed back.
							itemRow.SendMessage("SetManagerMethod", passValue);
							itemRow.SendMessage("SetParam", item);
							//タッチ可能にする
							button.GetComponent<BoxCollider>().enabled = true;
							string productId = (string)item["purchase_item_key"];
							// Only purchasable items that the plugin reports as purchased (true)
							// are queued for the resume prompt below.
							if (purchasedFlagDic.ContainsKey(productId) && (bool)purchasedFlagDic[productId]) {
								PurchasedItemDic.Add(productId, item);
							}
						} else {
							//タッチ不能にする
							button.GetComponent<BoxCollider>().enabled = false;
						}
					} else {
						// プレハブ生成
						itemRow = (GameObject)Instantiate(Resources.Load(ShopCoinConfig.SHOP_COIN_LIST_PANEL), Vector3.zero, Quaternion.identity);
						// オブジェクト名を設定
						itemRow.name = "List_" + string.Format("{0:D3}", index);
						itemRow.transform.parent = objectCoinList.transform;
						itemRow.transform.localPosition = new Vector3(0, 0, objectCoinList.transform.localPosition.z - 10);
						itemRow.transform.localScale = new Vector3(1f, 1f, 1f);

						// 名前を渡す
						UILabel itemLabel = (UILabel)itemRow.gameObject.transform
								.FindChild(ShopCoinConfig.SHOP_COIN_ITEM_LABEL).GetComponent("UILabel");
						itemLabel.text = (string)item["name"];

						// 値段を渡す
						UILabel itemPrice = (UILabel)itemRow.gameObject.transform
								.FindChild(ShopCoinConfig.SHOP_COIN_ITEM_PRICE).GetComponent("UILabel");
						itemPrice.text = string.Format(ShopCoinConfig.TEXT_COIN_ITEM_PRICE_COIN, item["price"]);

						// 詳細を渡す
						UILabel itemDetail = (UILabel)itemRow.gameObject.transform
								.FindChild(ShopCoinConfig.SHOP_COIN_ITEM_DETAIL).GetComponent("UILabel");
						itemDetail.text = (string)item["comment"];

						//画像設置
						GameObject image = itemRow.transform.FindChild(ShopCoinConfig.SHOP_COIN_ITEM_IMAGE).gameObject;

						Vector3 getImagePos = new Vector3(image.transform.localPosition.x, image.transform.localPosition.y, image.transform.localPosition.z);
						Vector3 getImageScale = image.transform.localScale;
						// The image is loaded from the item's URL by a separate coroutine, placed
						// at the prefab's own position and scale.
						StartCoroutine(NGUIImageSetter.ImgSetUrl((string)item["image"], image, getImagePos, getImagePos, getImageScale));
						//購入完了時に値を返す
						IDictionary passValue = new Dictionary<string, object>();
						passValue["ManagerObject"] = this.gameObject;
						passValue["MethodName"] = "PurchaseItem";
						itemRow.SendMessage("SetManagerMethod", passValue);
						itemRow.SendMessage("SetParam", item);
					}
					// Counts every item, STORY or not, so the names run List_001, List_002 and so
					// on in list order.
					index++;
				}
			);
		}

		// Waits one frame so the new rows exist before the draggable panel and the grid are
		// repositioned.
		yield return 0;
		// リストを再配置・グリッドを再配置
		objectItemListPanel.GetComponent<UIDraggablePanel>().ResetPosition();
		objectCoinList.GetComponent<UIGrid>().Reposition();
		yield return new WaitForSeconds(0.2f);

		//中断している商品の復帰処理
		if (0 < PurchasedItemDic.Count) {
			// Offers only the first pending item; the break ends the loop after one prompt.
			foreach (string productId in PurchasedItemDic.Keys) {
				IDictionary item = (IDictionary)PurchasedItemDic[productId];
				//未作成だったら作成
				if (!popUpWindow) {
					popUpWindow = (GameObject)Instantiate(Resources.Load(ShopConfig.POPUPWINDOW_NGUI_PATH), Vector3.zero, Quaternion.identity);
					popUpWindow.layer = 0;
					popUpWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
					popUpWindow.transform.localPosition = new Vector3(0, 0, -330);
					popUpWindow.transform.localScale = new Vector3(1, 1, 1);
				}

                popUpWindow.SendMessage("PULabel", string.Format("{0}の購入が中断しています", item["name"]));
                popUpWindow.SendMessage("PULabel", string.Empty);
                popUpWindow.SendMessage("PULabel", "再開しますか？");
                // Yes resumes through RestoreItem and No closes the popup through PurchaseCancel,
                // both called on this object.
                popUpWindow.SendMessage("PUYesButtonMethodSetter", "RestoreItem");
                popUpWindow.SendMessage("PUNoButtonMethodSetter", "PurchaseCancel");
                popUpWindow.SendMessage("PUYNButton", this.gameObject);
				popUpWindow.SendMessage("CloseButtonDelete");
                popUpWindow.SendMessage("SetSize", "Small");
				popUpWindow.SendMessage("Active", true);
				//１個ずつ復活
				break;
			}
		}
	}

	/// <summary>
	/// 商品購入から戻り値を使う
	/// </summary>
	/// <param name="data_arr">商品情報</param>
	public void ReturnItemList(IDictionary data_arr) {
		//選択されたアイテム情報を保持しておく
		this.SelectItemData = data_arr;
		//未作成だったら作成
		if (!popUpWindow) {
			// The popup is created once under "Anchor", at z -330, and reused by every later
			// prompt.
			popUpWindow = (GameObject)Instantiate(Resources.Load(ShopConfig.POPUPWINDOW_NGUI_PATH), Vector3.zero, Quaternion.identity);
			popUpWindow.layer = 0;
			popUpWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
			popUpWindow.transform.localPosition = new Vector3(0, 0, -330);
			popUpWindow.transform.localScale = new Vector3(1, 1, 1);
		}

		//有効  PULabelの内容を変更 PopUpWindowDNGUI Small
		popUpWindow.SendMessage("PULabel", "購入しますか？");
		// The Yes button targets PurchaseItem, and the item selected here is kept in
		// SelectItemData.
		popUpWindow.SendMessage("PUYesButtonMethodSetter", "PurchaseItem");
		popUpWindow.SendMessage("PUNoButtonMethodSetter", "PurchaseCancel");
		popUpWindow.SendMessage("PUYNButton", this.gameObject);
		popUpWindow.SendMessage("SetSize", "Small");
		popUpWindow.SendMessage("Active", true);
	}
	
	/// <summary>
	/// 商品を購入選択した時のコールバック
	/// </summary>
	/// <param name="data_arr"></param>
	private void PurchaseItem(IDictionary data_arr) {
		// Runs the purchase as a coroutine, because every step waits on an asynchronous callback.
		StartCoroutine(PurchaseItemTask(data_arr));
	}
	/// <summary>
	/// Closes the resume prompt and restarts the purchase for the first pending entry, the same one
	/// the prompt named.
	/// </summary>
	public void RestoreItem() {
		this.popUpWindow.SendMessage("Close");

		//先頭だけ
		foreach (string productId in this.PurchasedItemDic.Keys) {
			IDictionary item = (IDictionary)PurchasedItemDic[productId];
			StartCoroutine(PurchaseItemTask(item));
			break;
		}
	}

	/// <summary>
	/// Three steps in order: the start API returns purchase_id, the store plugin buys with that id,
	/// and the finish API checks the receipt and grants the item.
	/// </summary>
	private IEnumerator PurchaseItemTask(IDictionary data_arr) {
		this.isPurchasing = true;	//購入中フラグON
		bool isSuccess = false;
		bool isTaskFinished = false;
		string transactionId = string.Empty;

		// APIアクセス
		this.CallApi = ShopCoinConfig.SET_PURCHASE_START_AOS_API;
		// The callback reads purchase_id, which becomes the transaction id passed to the store
		// plugin.
		this.CallbackFunction = (IDictionary receiveDataArr) => {
			isTaskFinished = true;
			transactionId = (string)receiveDataArr["purchase_id"];
		};
		this.ApiBegin(false);
		while (!isTaskFinished) {
			yield return null;
		}
		
		isSuccess = false;
		isTaskFinished = false;
		//購入情報取得
		IDictionary purchasedDic = new Dictionary<string, object>();
		purchaseObject.CallPluginstartPurchase((string)data_arr["purchase_item_key"], transactionId, (string resultJson, bool success) => {
				if (success) {
					isSuccess = true;
					//json解析
					purchasedDic = Json.Deserialize(resultJson) as Dictionary<string, object>;
				}
				isTaskFinished = true;
			}
		);
		while (!isTaskFinished) {
			yield return null;
		}
		// When the store purchase fails, the coroutine ends without a popup and only clears the
		// purchasing flag.
		if (!isSuccess) {
			this.isPurchasing = false;
			yield break;
		}
		
		isSuccess = false;
		isTaskFinished = false;
		IDictionary sendDataArr = new Dictionary<string, object>();
		// The receipt data and its signature from the plugin result are the only values sent to
		// the finish API.
		sendDataArr["purchase_data"] = ((string)(purchasedDic["purchaseData"]));
		sendDataArr["data_signature"] = ((string)(purchasedDic["dataSignature"]));
		// APIアクセス
		this.CallApi = ShopCoinConfig.SET_PURCHASE_FINISH_AOS_API;
		
		int giveStatus = 0;
		this.CallbackFunction = (IDictionary receiveDataArr) => {
			// give_status 1 means granted now, 2 means already granted, and any other value counts
			// as a failure.
			giveStatus = System.Convert.ToInt16(receiveDataArr["give_status"]);
			// The coin and ticket balances returned by the server are stored locally whatever the
			// status.
			PlayerPrefs.SetInt("exchange_coin", System.Convert.ToInt16(receiveDataArr["exchange_coin"]));
			PlayerPrefs.SetInt("charge_ticket_count", System.Convert.ToInt16(receiveDataArr["charge_ticket_count"]));
			// 1:成功 2:付与済み
			if (giveStatus == 1
			    || giveStatus == 2) {
				isSuccess = true;
			} else {
				isSuccess = false;
			}
			isTaskFinished = true;
		};
		
		SendData = sendDataArr;
		this.ApiBegin(false);
		
		while (!isTaskFinished) {
			yield return null;
		}
		
		if (isSuccess) {
			// Trackers fire only for a new grant (1), not for status 2; the price "1200" becomes
			// 1200.0.
			if (giveStatus == 1) {
				// 購入計測送信
				AdStoreUtility.Action((string)data_arr["action_key"]);				//adstore
				FiveRocksUtility.SetTrackPurchase((string)data_arr["name"], System.Convert.ToDouble(System.Convert.ToString(data_arr["price"])), null);		//ファイブロックス
				AdjustUtility.SetTrackEventPurchase(System.Convert.ToString(data_arr["price"]));	// アジャスト
			}
			// For both status 1 and 2 the store purchase is finished with the productId the plugin
			// returned; on failure it is not.
			this.purchaseObject.CallPluginfinishPurchase((string)purchasedDic["productId"], true);
		}
			
		string message = string.Empty;
		string nextMethod = string.Empty;
		if (giveStatus == 1) {
			message = string.Format("{0}を購入しました", data_arr["name"]);
			// Only a new grant leads to PurchaseFinish and its scene reload; status 2 only closes
			// the popup.
			nextMethod = "PurchaseFinish";
		} else if (giveStatus == 2) {
			message = string.Format("{0}は付与済みでした\nメニューの購入履歴をご確認ください", data_arr["name"]);
			nextMethod = "PurchaseCancel";
		} else {
			message = string.Format("{0}の付与に失敗しました\n時間をおいてから再度お試しください", data_arr["name"]);
			nextMethod = "PurchaseCancel";
			// For any other status the flag is cleared and the coroutine ends here, before the
			// popup step.
			this.isPurchasing = false;
			yield break;
		}
		
		//未作成だったら作成
		if (!popUpWindow) {
			popUpWindow = (GameObject)Instantiate(Resources.Load(ShopConfig.POPUPWINDOW_NGUI_PATH), Vector3.zero, Quaternion.identity);
			popUpWindow.layer = 0;
			popUpWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
			popUpWindow.transform.localPosition = new Vector3(0, 0, -330);
			popUpWindow.transform.localScale = new Vector3(1, 1, 1);
		}

        popUpWindow.SendMessage("PULabel", message);
		// The OK button calls nextMethod on this object, and the popup's close button is removed.
		popUpWindow.SendMessage("PUOkButtonMethodSetter", nextMethod);
        popUpWindow.SendMessage("PUOkButton", this.gameObject);
		popUpWindow.SendMessage("CloseButtonDelete");
		popUpWindow.SendMessage("SetSize", "Small");
		popUpWindow.SendMessage("Active", true);
		
		//購入中フラグOFF
		this.isPurchasing = false;
	}

	/// <summary>
	/// 購入完了
	/// </summary>
	private void PurchaseFinish() {
		// ポップアップウィンドウ削除
		popUpWindow.SendMessage("Close");
		//コイン・チケットショップか。
		if (this.targetObject != null && this.sendMethodName != null && !this.sendMethodName.Equals(string.Empty)) {
			//通知対象の種別である
			if (this.targetItemCategory == -1 || this.targetItemCategory == this.itemCategory) {
				//戻り先に購入した種別を渡す
				targetObject.SendMessage(this.sendMethodName, this.itemCategory);
				//後処理
				this.targetObject = null;
				// Clearing the target makes the notice one-shot, so a later purchase notifies no
				// one until SetSendMessage runs again.
				this.sendMethodName = null;
				this.targetItemCategory = 0;
			}
		}

		// Casting a GameObject to bool uses Unity's check, which is false when the object is null
		// or destroyed.
		if((bool)this.StatusBarAndMenuBarPref){
			StatusBarAndMenuBarPref.SendMessage("StatusUpdate");
		}
		//画面の更新
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel(Application.loadedLevel);
	}

	/// <summary>
	/// 購入の取りやめ
	/// </summary>
	private void PurchaseCancel() {
		// ポップアップウィンドウ削除
		popUpWindow.SendMessage("Close");
	}

	/// <summary>
	/// 子要素を全て削除
	/// </summary>
	/// <param name="parentObject">親オブジェクト</param>
	private void DeleteChildAll(GameObject parentObject) {
		// Destroy takes effect at the end of the frame, so child indices stay valid while this
		// loop runs.
		int childCount = parentObject.transform.childCount;
		for (int i = 0; i < childCount; i ++) {
			Transform target = parentObject.transform.GetChild(i);	//子要素取得
			Destroy(target.gameObject);
		}
	} 

	#region 抽象メソッド
	#pragma warning disable 672

	/// <summary>
	/// API完了後
	/// </summary>
	/// <param name="receiveData">受信データ</param>
	protected override void ApiFinish(IDictionary receiveData) {
	}
	#endregion

	/// <summary>
	/// 購入完了時の通知先を設定する
	/// </summary>
	/// <param name="method">コールバック対象メソッド</param>
	/// <param name="target">コールバック対象ゲームオブジェクト</param>
	/// <param name="category">ダイヤとチケット以外はこれに-1</param>
	public void SetSendMessage(string method, GameObject target, int category = -1) {
		// With the default category of -1, PurchaseFinish notifies the target for any purchased
		// category; otherwise it does so only when the category matches.
		this.targetObject = target;
		this.sendMethodName = method;
		this.targetItemCategory = category;
	}
}
