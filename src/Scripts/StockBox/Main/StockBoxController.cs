/*
 * Drives the stock box screen: it fetches pages of held gifts from a server API through a
 * DataTranceiver clone, renders each row into a freshly built grid, and handles receiving one item
 * or every item on the page. Tab methods and setters write one-shot request fields (receive type,
 * item category, stock id or id list, page, delete and sell flags), which GetAPIData_core reads,
 * sends and then clears. Each successful response updates PlayerPrefs counters and fills name,
 * type and price dictionaries keyed by u_stock_id. Its stock_status then chooses a result popup,
 * and ReceiveProc picks the message and follow-up action from the received item's type. Popup
 * button handlers close the shared popup and then open another screen, load another level, or send
 * a further request such as selling or discarding a blocked item.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Unity.Linq;
using DeviceKit.Data;
using Shop.Avatar;
using Item.User;
using Town.Main;
using Shop;
using Village.ArchitecturalMode;

//! ストックボックスコントローラー
public class StockBoxController : MonoBehaviour 
{

	/// <summary>
	/// String values of a stock row's "type" field, compared in ReceiveProc's switch; ALL matches
	/// the "all" entry that Start stores under id 0.
	/// </summary>
	private class ItemCategory
	{
        /// <summary>
        /// Matched in ReceiveProc; items then branch further on response flags and point changes.
        /// </summary>
        public const string ITEM = "item";
        public const string FARM_POINT = "farm_point";
        public const string SPECIAL_FARM_POINT = "special_farm_point";
        public const string AVATAR_ITEM = "avatar_item";
        public const string APPLI_POINT = "appli_point";
        public const string TOWN_PARTS_ITEM = "town_parts_item";
        public const string CHARA_CLOTHES = "chara_clothes";
        /// <summary>
        /// Not a server type: it is the value Start puts in stock_type[0], so a receive-all call
        /// (get_popdata_id 0) lands in the ALL case.
        /// </summary>
        public const string ALL = "all";
	}

	//! ストック状態
	public enum STOCK_STATUS
	{
		/// <summary>
		/// Zero falls into an empty case in GetAPIData_core, so no popup is shown and only the list
		/// is rebuilt.
		/// </summary>
		STOCK_STATUS_UNEXECUTE = 0x00,
		/// <summary>
		/// Only this status calls ReceiveProc; the other non-zero statuses show a failure popup
		/// instead.
		/// </summary>
		STOCK_STATUS_NORMAL = 0x01,									//! 通常
		STOCK_STATUS_UNRECEIVABLE = 0x02,							//! 受け取り不可能
		STOCK_STATUS_TERMOUT = 0x03,								//! 受け取り期限切れ
		/// <summary>
		/// With receive_all_flag set this gives a plain message; for a single item it opens the
		/// closet-full popup with discard and shop buttons.
		/// </summary>
		STOCK_STATUS_SHORT_AVATAR_CLOSET = 0x04,					//! クローゼットに空きがない
		/// <summary>
		/// For a single item this fills sendButtonParam from not_receive_town_parts before showing
		/// the interior-full popup.
		/// </summary>
		STOCK_STATUS_SHORT_AVATAR_ROOM_CLOSET = 0x05,				//! インテリアに空きがない
	}

	//! アイテムカテゴリータイプ
	public enum ITEM_CATEGORY_TYPE
	{
		/// <summary>
		/// Never sent alone: the "other" tab sends it together with PASS, TIME, BONE, FISH, CARROT
		/// and GENERAL_ELECTION as item_category_type[0..6].
		/// </summary>
		ITEM_CATEGORY_OTHER = 0x00,		//! その他
		/// <summary>
		/// Sent by itself as item_category_type[0] when the coin tab is active.
		/// </summary>
		ITEM_CATEGORY_COIN = 0x01,		//! ペロ
		ITEM_CATEGORY_PASS = 0x02,		//! パスカード
		ITEM_CATEGORY_TIME = 0x03,		//! ジクー
		ITEM_CATEGORY_BONE = 0x04,		//! ホネホネ
		ITEM_CATEGORY_FISH = 0x05,		//! サカナ
		ITEM_CATEGORY_CARROT = 0x06,	//! ニンジン
		/// <summary>
		/// Sent as 77 (0x4D), the last entry of the "other" tab's category list.
		/// </summary>
		ITEM_CATEGORY_GENERAL_ELECTION	= 0x4D,	//! イヌキャラ総選挙
	}

	//! 一覧パネルゲームオブジェクト名
	private const string listPanelGameObject = "ScrollList";
	//! グリッドプレハブパス
	private const string GRID = "StockBox/Grid";
	//! ストックボックスアイテムプレハブパス
	private const string STOCK_ITEM = "StockBox/item1";

	//! アイテム群ギフト名前
	private const string STOCK_ITEM_NAME = "name";
	//! アイテムギフトメッセージ
	private const string STOCK_ITEM_SEND_IFNO = "send_info";
	//! アイテムギフトアイコン
	private const string STOCK_ITEM_ICON = "icon";
	//! ギフト送信日時
	private const string STOCK_ITEM_GET_DATE = "get_time";
	//! ギフト受取期限
	private const string STOCK_ITEM_LIMIT_DATE = "limit_date";
	//! ギフト受取期限表示
	private const string STOCK_ITEM_LIMIT_LABEL = "limit_date_label";

	//! ハウスアバターアイテムパス
	private const string DATA_STOCK_BOX_HOUSE_AVATAR_ITEM_PATH = "StockBox/StockBoxInteriorData";
	//! ハウスアバターアイテムゲームオブジェクト名
	private const string STOCK_BOX_HOUSE_AVATAR_DATA = "StockBoxInteriorData";

	//! ポップアップウィンドウゲームオブジェクトパス
	private const string PANEL_ITEM = "StockBox/PopUpWindow/";
	//! 最大文字列数
	private const int MaxCharacterNum = 11;
	//! ポップアップウィンドウ内ラベル
	private const string NAME_POPUP_LABEL = "PULabel";

	//! 収穫pt表示時のラベル位置
	private readonly Vector3 POS_POPUP_LABEL_FARM_POINT = new Vector3(0f, 40f, -20f);

	//! 標準のラベル位置
	private readonly Vector3 POS_POPUP_LABEL_DEFAULT = new Vector3(0f, 0f, -20f);

	//! イベントミッション挑戦中の着せ替え表示位置
	private readonly Vector3 POS_POPUP_LABEL_IS_MISSION = new Vector3(0f, 20f, -20f);

	/// <summary>
	/// Prefab cloned for every request in GetAPIData_core; the clone is destroyed once its response
	/// has been read.
	/// </summary>
	public GameObject DataTranceiverPref;
	//! API名
	public string callApi = "stock_list_api";
	//! データトランシーバークローンクラス
	private GameObject DataTranceiverPrefClone;
	//! ポップアップウィンドウクローン情報
	private GameObject PopUpWindowClone;
	//! グリッド
	private GameObject gridGameobject;
	//! アイテムコントローラーオブジェクト
	private GameObject ItemController;
	//! インテリアギフトデータ
	private static GameObject objectStockBoxItemData;
	//! 受け取り種別
	private string receive_type;
	//! 送信用受け取り種別
	private string send_receive_type;
	//! 送信用アイテムカテゴリー
	private string send_item_category;
	//! 受け取り対象ストックID
	private int? send_u_stock_id;
	//! 受け取り対象ストックリストID
	private string send_u_stock_id_list;
	//! 受け取り対象ストックリスト
	private string u_stock_id_list;
	// 広場開放回数
	private int townOpenCount = 0;
	// 選択タブ
	private int selectTab;

	//! リストパネル
	private GameObject ScrollList;
	//! 全て受け取るボタン
	private UIButton _uibuttonBtnReceiveAll;
	//! 全てボタン
	private UIButton _uibuttonBtnReceiveTypeAll;
	//! ペロボタン
	private UIButton _uibuttonBtnReceiveTypeItem;
	//! アプリケーションポイントボタン
	private UIButton _uibuttonBtnReceiveTypeAppliPoint;
	//! アバターボタン
	private UIButton _uibuttonBtnReceiveTypeAvatar;
	//! 家具ボタン
	private UIButton _uibuttonBtnReceiveTypeTownParts;
	//! その他ボタン
	private UIButton _uibuttonBtnReceiveTypeOther;
	//! 受け取れるプレゼントがないメッセージ
	private UILabel LabelNoReceivableStockMessage;

	//! API用パス
	private string path;
	//! エラーメッセージ
	private string ErrorMessage;
	//! ページ
	private int page = 0;
	//! ページ最大数
	private int page_max = 0;
	//! 受け取りカウント
	private int receive_count = 0;
	//! ストック名
	private IDictionary<int, string> stock_name;
	//! ストック種類
	private IDictionary<int, string> stock_type;
	//! ストック商品価格
	private IDictionary<int, string> stock_price;
	//! ストック商品家具タイプ
	private IDictionary<int, bool> stock_town_parts_type;
	//! 押下時のID
	private int get_popdata_id;
	//! すべてを受け取る判定
	private int? receive_all_flag = null;
	//! インテリアのポップアップ時に渡すデータ
	private IDictionary sendButtonParam;
	//! アバター削除判定
	private int? avatar_delete_flag = null;
	//! インテリア売却判定
	private int? town_sell_flag = null;
    //! 総選挙URL
    private string joshige_url;

	/// <summary>
	/// ギフトのデータの取得＆設定のプロパティ
	/// </summary>
	public GameObject ObjectShopItemData {
		// Backed by a static field, so every instance of this controller reads and writes the same
		// object; BtnToInteriaSet creates it lazily and OnArrangementButton destroys it.
		set{ objectStockBoxItemData = value; }
		get{ return objectStockBoxItemData; }
	}

	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
		// ポップアップディスプレイインスタンス化
		instantiatePopUpWindow();

		// Found by name once; RevuildScrollList and RebuildGridObject use it later, and the grid
		// is parented under it.
		this.ScrollList = GameObject.Find( listPanelGameObject );

		// UILabel取得
		LabelNoReceivableStockMessage = GameObject.Find("LabelNoReceivableStockMessage").gameObject.GetComponent("UILabel") as UILabel;
		// Hidden at start; RebuildPagerInfo shows it again when the response reports page_max 0.
		LabelNoReceivableStockMessage.enabled = false;

		// UIButtonインスタンス取得
		_uibuttonBtnReceiveAll         = GameObject.Find("BtnReceiveAll").GetComponent<UIButton>();

		// イベント進行中は狩りのステータスボタンを表示する
		if (UserData.HuntId != 0) {
			// Spawned only while a hunt is active and renamed so that DisplayHuntStatusPopUp can
			// later find it by this exact name.
			GameObject obj = ((GameObject)Instantiate(Resources.Load("Hunt/HuntPopUpController"),Vector3.zero,Quaternion.identity));
			obj.name = "HuntPopUpController";
		}
		
		// UIButtonインスタンス取得
		_uibuttonBtnReceiveTypeAll     = GameObject.Find("BtnReceiveTypeAll").GetComponent<UIButton>();
		// Every tab button is cached here because Start and setUIButtonReceiveType toggle all six
		// on each tab change.
		_uibuttonBtnReceiveTypeItem    = GameObject.Find("BtnReceiveTypeItem").GetComponent<UIButton>();
		_uibuttonBtnReceiveTypeAppliPoint = GameObject.Find("BtnReceiveTypeAppliPoint").GetComponent<UIButton>();
		_uibuttonBtnReceiveTypeAvatar  = GameObject.Find("BtnReceiveTypeAvatar").GetComponent<UIButton>();
		_uibuttonBtnReceiveTypeTownParts = GameObject.Find("BtnReceiveTypeTownParts").GetComponent<UIButton>();
		// The six buttons cached here are the full set that setUIButtonReceiveType switches off
		// before lighting the chosen one.
		_uibuttonBtnReceiveTypeOther = GameObject.Find("BtnReceiveTypeOther").GetComponent<UIButton>();
	}

	/// <summary>
	/// アイテムギフトコントローラースタート時
	/// </summary>
	IEnumerator Start() {
		// The dictionaries are created once and never cleared, so names and types collected from
		// earlier pages and tabs remain available for later lookups by stock id.
		stock_name = new Dictionary<int, string>();
		stock_type = new Dictionary<int, string>();
		stock_price = new Dictionary<int, string>();
		// all選択時の処理をしておく
		stock_name[0] = null;
		// Id 0 is reserved for receive-all: GetAPIData_core sets get_popdata_id to 0 when an id
		// list is sent, and ReceiveProc then reads "all" here and runs its count-based summary
		// case.
		stock_type[0] = "all";
		stock_town_parts_type = new Dictionary<int, bool>();

		// my_itemのItemControllerを取得
		ItemController = GameObject.Find("Anchor/StatusBarAndMenuBar(Clone)");

		// Both flags are one-shot request markers; GetAPIData_core adds them to the request only
		// when non-null and then resets them.
		avatar_delete_flag = null;
		town_sell_flag = null;

		// 全て取得判定
		receive_all_flag = null;

		// 押された感を再現
		((MonoBehaviour) _uibuttonBtnReceiveTypeAll).SendMessage("setOnOff", true);
		((MonoBehaviour) _uibuttonBtnReceiveTypeItem).SendMessage("setOnOff", false);

		((MonoBehaviour) _uibuttonBtnReceiveTypeAppliPoint).SendMessage("setOnOff", false);
		((MonoBehaviour) _uibuttonBtnReceiveTypeAvatar).SendMessage("setOnOff", false);
		((MonoBehaviour) _uibuttonBtnReceiveTypeTownParts).SendMessage("setOnOff", false);
		((MonoBehaviour) _uibuttonBtnReceiveTypeOther).SendMessage("setOnOff", false);

		// First load runs with page 0, so no page key is sent, and with whatever receive type
		// setReceiveType stored before Start, or none.
		yield return StartCoroutine(GetAPIData());
	}
	
	/// <summary>
	/// Only stores the type for the next request and does not fetch; the caller must run GetAPIData
	/// afterwards.
	/// </summary>
	public IEnumerator setReceiveType(string val) {
		send_receive_type = val;
		// Yields one frame so callers can chain it with yield return StartCoroutine like the other
		// setters.
		yield return null;
	}

	//! 戻るボタン
	private void BtnBack() {
		// Fades out and loads scene index 4 as the back destination.
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel(4);
	}

	//! stock_list_view /受け取るボタン
	public IEnumerator BtnReceiveStockAllItem() {
		// Marks the request as receive-all so a closet or storage shortage shows the generic
		// message rather than the single-item shop popup.
		receive_all_flag = 1;

		// 現在の一覧を文字列で取得
		yield return StartCoroutine(setUStockIdList(u_stock_id_list));

		// 受け取り
		yield return StartCoroutine(GetAPIData());
		// The id list used is the comma-joined string built by SetStockList for the rows currently
		// on screen.
		yield return null;
	}
	
	//! タブボタン押下時の挙動
	private void setUIButtonReceiveType(string receive_type, string item_category = null) {
		((MonoBehaviour) _uibuttonBtnReceiveTypeAll).SendMessage("setOnOff", false);
		((MonoBehaviour) _uibuttonBtnReceiveTypeItem).SendMessage("setOnOff", false);
		((MonoBehaviour) _uibuttonBtnReceiveTypeAppliPoint).SendMessage("setOnOff", false);
		((MonoBehaviour) _uibuttonBtnReceiveTypeAvatar).SendMessage("setOnOff", false);
		((MonoBehaviour) _uibuttonBtnReceiveTypeTownParts).SendMessage("setOnOff", false);
		((MonoBehaviour) _uibuttonBtnReceiveTypeOther).SendMessage("setOnOff", false);

		// Maps the receive type to selectTab (0 all, 1 coin, 2 app point, 3 avatar, 4 interior, 5
		// other) so ReloadLatestTab can reopen the same tab; an unknown type leaves every button
		// off and selectTab unchanged.
		switch (receive_type) {
		case "all":
			selectTab = 0;
			((MonoBehaviour) _uibuttonBtnReceiveTypeAll).SendMessage("setOnOff", true);
			break;
		case "item":
			// The "item" type serves two tabs, told apart by category: "coin" is tab 1 and
			// anything else is tab 5.
			if (item_category == "coin") {
				selectTab = 1;
				((MonoBehaviour) _uibuttonBtnReceiveTypeItem).SendMessage("setOnOff", true);
			}
			else {
				// Any item_category other than "coin", including null, selects the other tab.
				selectTab = 5;
				((MonoBehaviour) _uibuttonBtnReceiveTypeOther).SendMessage("setOnOff", true);
			}
			// Ends the shared "item" case, whichever of the two tabs was chosen.
			break;
		case "appli_point":
			selectTab = 2;
			((MonoBehaviour) _uibuttonBtnReceiveTypeAppliPoint).SendMessage("setOnOff", true);
			// Ends the app point case, which selected tab 2.
			break;
		case "avatar_item":
			selectTab = 3;
			((MonoBehaviour) _uibuttonBtnReceiveTypeAvatar).SendMessage("setOnOff", true);
			// Ends the avatar case, which selected tab 3.
			break;
		case "town_parts_item":
			selectTab = 4;
			((MonoBehaviour) _uibuttonBtnReceiveTypeTownParts).SendMessage("setOnOff", true);
			// Ends the interior case, which selected tab 4.
			break;
		}
	}

	//! タブボタン押下時の挙動(全て)
	public IEnumerator setReceiveTypeAll() {
		// Every tab handler resets to page 1 so that switching tabs never keeps a page number from
		// the previous tab.
		page = 1;
		// send_item_category is left as it was, but GetAPIData_core only reads it when the receive
		// type is "item".
		send_receive_type = "all";
		// Buttons and selectTab are updated before the request, so the tab looks selected while
		// the data loads.
		setUIButtonReceiveType(send_receive_type);

		// API通信
		yield return StartCoroutine(GetAPIData());
	}

	//! タブボタン押下時の挙動(ペロ)
	public IEnumerator setReceiveTypeItem() {
		// Coin tab: resets to page 1 like the other tab handlers.
		page = 1;
		send_receive_type = "item";
		// Together with receive type "item", this makes GetAPIData_core send only the coin
		// category.
		send_item_category = "coin";
		// The category is passed through so the coin button lights and selectTab becomes 1.
		setUIButtonReceiveType(send_receive_type, send_item_category);
		
		// API通信
		yield return StartCoroutine(GetAPIData());
	}

	//! タブボタン押下時の挙動(アバター)
	public IEnumerator setReceiveTypeAvatar() {
		// Avatar tab: resets to page 1 like the other tab handlers.
		page = 1;
		send_receive_type = "avatar_item";
		// Lights the avatar button and sets selectTab to 3 before the request.
		setUIButtonReceiveType(send_receive_type);
		
		// API通信
		yield return StartCoroutine(GetAPIData());
	}

	//! タブボタン押下時の挙動(家具)
	public IEnumerator setReceiveTypeTownParts() {
		// Interior tab: resets to page 1 like the other tab handlers.
		page = 1;
		send_receive_type = "town_parts_item";
		// Lights the interior button and sets selectTab to 4 before the request.
		setUIButtonReceiveType(send_receive_type);
		
		// API通信
		yield return StartCoroutine(GetAPIData());
	}

	//! タブボタン押下時の挙動(アプリケーションポイント)
	public IEnumerator setReceiveTypeAppliPoint() {
		// App point tab: resets to page 1 like the other tab handlers.
		page = 1;
		send_receive_type = "appli_point";
		// Lights the app point button and sets selectTab to 2 before the request.
		setUIButtonReceiveType(send_receive_type);
		
		// API通信
		yield return StartCoroutine(GetAPIData());
	}

	//! タブボタン押下時の挙動(その他)
	public IEnumerator setReceiveTypeOther() {
		// Other tab: resets to page 1 like the other tab handlers.
		page = 1;
		send_receive_type = "item";
		// Any category but "coin" makes GetAPIData_core send the seven non-coin category codes.
		send_item_category = "other";
		// The category is passed through so the other button lights and selectTab becomes 5.
		setUIButtonReceiveType(send_receive_type, send_item_category);
		
		// API通信
		yield return StartCoroutine(GetAPIData());
	}

	//! 対象ストックIDセッター
	public IEnumerator setUStockId(int id) {
		// Consumed by the next GetAPIData_core, which also copies it into get_popdata_id so the
		// result popup can name the item.
		send_u_stock_id = id;
		yield return null;
	}

	//! 受け取り対象ストックIDリストセッター
	public IEnumerator setUStockIdList(string id_list) {
		// Consumed by the next GetAPIData_core; if a single id is pending as well, the list wins
		// because it writes the same "u_stock_id" key afterwards.
		send_u_stock_id_list = id_list;
		yield return null;
	}

	//! ページャー処理
	public IEnumerator setPage(int p) {
		// Stored only; the caller fetches afterwards, and the response's "page" value overwrites
		// it.
		page = p;
		yield return null;
	}

	//! APIをたたく
	public IEnumerator GetAPIData() {
		// ページ情報を復元し、非アクティブに
		GameObject.Find("Pager").SendMessage("setUnEnable");

		// The pager is told setUnEnable before the request and is rebuilt through RebuildPagerInfo
		// only when a successful response reaches SetStockList.
		yield return StartCoroutine(GetAPIData_core());
	}

	//! API通信
	public IEnumerator GetAPIData_core() {
		// API通信
		if( !DataTranceiverPrefClone ) {
			// データトランシーバーを生成
			DataTranceiverPrefClone = (GameObject)Instantiate(DataTranceiverPref);
			// A fresh clone is configured for every request; callApi defaults to "stock_list_api"
			// and may be changed from the inspector.
			DataTranceiverPrefClone.GetComponent<DataTranceiver>().setApi(callApi);
			IDictionary send_data_arr = new Dictionary<string, object>();

			// The mission flag is read from PlayerPrefs and sent only when equal to 1, so the
			// server can report mission-related avatar and interior flags.
			if (PlayerPrefs.GetInt("is_mission") == 1) {
				send_data_arr["is_mission"] = 1;
			}

			// With no receive type the request has no type or category keys, which is the case for
			// the first load from Start.
			if (send_receive_type != null) {
				send_data_arr["receive_type"] = send_receive_type;
				if (send_receive_type == "item") {
					if (send_item_category == "coin") {
						// The coin tab asks for category 1 only, as a one-element array key.
						send_data_arr.Add("item_category_type[0]", (int)ITEM_CATEGORY_TYPE.ITEM_CATEGORY_COIN);
					}
					else {
						// The other tab sends seven indexed keys, item_category_type[0] to [6]:
						// every category listed in the enum except coin.
						send_data_arr.Add("item_category_type[0]", (int)ITEM_CATEGORY_TYPE.ITEM_CATEGORY_OTHER);
						send_data_arr.Add("item_category_type[1]", (int)ITEM_CATEGORY_TYPE.ITEM_CATEGORY_PASS);
						send_data_arr.Add("item_category_type[2]", (int)ITEM_CATEGORY_TYPE.ITEM_CATEGORY_TIME);
						send_data_arr.Add("item_category_type[3]", (int)ITEM_CATEGORY_TYPE.ITEM_CATEGORY_BONE);
						send_data_arr.Add("item_category_type[4]", (int)ITEM_CATEGORY_TYPE.ITEM_CATEGORY_FISH);
						send_data_arr.Add("item_category_type[5]", (int)ITEM_CATEGORY_TYPE.ITEM_CATEGORY_CARROT);
                        send_data_arr.Add("item_category_type[6]", (int)ITEM_CATEGORY_TYPE.ITEM_CATEGORY_GENERAL_ELECTION);
					}
				}
				
			}
			// One-shot: the id is sent, remembered in get_popdata_id for name lookups in the
			// result popups, and then cleared so a later request does not resend it.
			if (send_u_stock_id != null) {
				send_data_arr["u_stock_id"] = send_u_stock_id;
				get_popdata_id = ((int)send_u_stock_id);
				send_u_stock_id = null;
			}
			// Runs after the single-id block and writes the same key, so a pending id list
			// replaces a pending single id; get_popdata_id 0 makes ReceiveProc use the "all" entry
			// Start stored.
			if (send_u_stock_id_list != null) {
				send_data_arr["u_stock_id"] = send_u_stock_id_list;
				// Zero is the reserved receive-all key in stock_name and stock_type.
				get_popdata_id = 0;
				send_u_stock_id_list = null;
			}

			// Page 0 (only the initial value) is left out; tab handlers and the response always
			// set a non-zero page afterwards.
			if (page != 0) {
				send_data_arr["page"] = page;
			}
			// Set by _BtnClosetDump; sent once as "avatar" and then cleared.
			if (avatar_delete_flag != null) {
				send_data_arr["avatar"] = avatar_delete_flag;
				avatar_delete_flag = null;
			}
			// Set by _BtnInteriaSell; sent once as "town_parts" and then cleared.
			if (town_sell_flag != null) {
				send_data_arr["town_parts"] = town_sell_flag;
				town_sell_flag = null;
			}
			// 送信データセット
			DataTranceiverPrefClone.GetComponent<DataTranceiver>().setSendData(send_data_arr);
			// Drops the local reference once the dictionary has been handed to the tranceiver.
			send_data_arr = null;

			// 開始
			DataTranceiverPrefClone.GetComponent<DataTranceiver>().startTranceive(false);
			
			// Polls once per frame until the tranceiver reports completion, so callers that yield
			// on this coroutine resume only after the response has arrived.
			while(DataTranceiverPrefClone.GetComponent<DataTranceiver>().isDone() == false) {
				yield return null;
			}
		}
		// 受信データ
		IDictionary receive_data_arr = DataTranceiverPrefClone ? DataTranceiverPrefClone.GetComponent<DataTranceiver>().getReceiveData() : null;
		// If no data came back, the clone is kept; the next call then skips building a new request
		// and only checks this clone's receive data again.
		if(receive_data_arr != null) {
			// クローンを削除
			DataTranceiverPrefClone.GetComponent<DataTranceiver>().DestroyTranceiver();
			// The clone is destroyed before the result is examined, so a response with result
			// false also frees it and the next call builds a new request.
			Destroy(DataTranceiverPrefClone);
			// A false result skips every update below, leaving the list and counters as they were.
			if((bool)receive_data_arr["result"]) {

				var stock_list = (IList)receive_data_arr["stock_list"];
				// The stored farm points are read before the response is applied, so the popups
				// can show "before ⇒ after".
				int beforeFarmPoint = 0;
				if(PlayerPrefs.HasKey("dalsanix_farm_effect_point")){
					beforeFarmPoint = PlayerPrefs.GetInt("dalsanix_farm_effect_point");
				}
				int beforeSpFarmPoint = 0;
				if(PlayerPrefs.HasKey("dalsanix_sp_farm_effect_point"))
				{
					beforeSpFarmPoint = PlayerPrefs.GetInt("dalsanix_sp_farm_effect_point");
				}
				PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receive_data_arr["ticket_count"]));
				PlayerPrefs.SetInt("charge_ticket_count", (int)Convert.ToDouble(receive_data_arr["charge_ticket_count"]));
				PlayerPrefs.SetInt("stamina", (int)Convert.ToDouble(receive_data_arr["stamina"]));
				PlayerPrefs.SetInt("appli_point", (int)Convert.ToDouble(receive_data_arr["appli_point"]));
				PlayerPrefs.SetInt("exchange_coin", (int)Convert.ToDouble(receive_data_arr["exchange_coin"]));
				PlayerPrefs.SetInt("stock_receivable_count", (int)Convert.ToDouble(receive_data_arr["stock_receivable_count"]));
				// The stored farm point only ever rises: a response value at or below the saved
				// one leaves it unchanged. Example: saved 120, response 150 stores 150 while
				// beforeFarmPoint stays 120.
				if( receive_data_arr.Contains ("farm_point")){
					if(int.Parse(receive_data_arr["farm_point"].ToString()) > beforeFarmPoint){
						PlayerPrefs.SetInt("dalsanix_farm_effect_point",
						                   int.Parse(receive_data_arr["farm_point"].ToString()));
					}
				}
				// The special farm point follows the same rise-only rule, and is skipped when
				// Helper.IsEmpty reports the key empty.
				if(!Helper.IsEmpty(receive_data_arr, "special_farm_point"))
				{
					if(Convert.ToInt32(receive_data_arr["special_farm_point"]) > beforeSpFarmPoint)
					{
						PlayerPrefs.SetInt("dalsanix_sp_farm_effect_point", int.Parse(receive_data_arr["special_farm_point"].ToString()));
					}
				}
                // Kept for DisplayGeneralElection, which opens this address when the election
                // popup's yes button is pressed.
                if (receive_data_arr.Contains("joshige_url")) {
                    joshige_url = Convert.ToString(receive_data_arr["joshige_url"]);
                }

				// Sent after the PlayerPrefs counters above have been written.
				GameObject.Find("BaseWindowController").SendMessage("StatusUpdate");
				// Kept for ShowInteriorNoSpaceConfirmWindow, which hands it to the no-space
				// window.
				townOpenCount = Convert.ToInt32(receive_data_arr["town_open_count"]);

				// 名前の抽出
				stock_list.ForEach<IDictionary<string, object>>( stock_data => {
					// Each row's id keys the name, type, price and wall-flag dictionaries; a
					// repeated id overwrites the earlier values.
					int u_stock_id = (int)Convert.ToDouble( stock_data[ "u_stock_id" ] );
					stock_name[ u_stock_id ] = (string)stock_data[ "stock_name"];
					stock_type[ u_stock_id ] = (string)stock_data[ "type" ];
					// The price is present only on rows that carry add_appli_point;
					// _BtnInteriaSellConf reads it for the sell prompt.
					if (stock_data.ContainsKey("add_appli_point")) {
						stock_price[ u_stock_id ] = Convert.ToString(stock_data[ "add_appli_point" ]);
					}
					// Present on interior rows; ReceiveProc uses true to send the player to the
					// wall tab rather than the interior storage.
					if (stock_data.ContainsKey("town_parts_wall_flag")) {
						stock_town_parts_type[ u_stock_id ] = Convert.ToBoolean(stock_data[ "town_parts_wall_flag" ]);
					}
				});
				// Chooses the result popup; an unlisted value matches no case and shows nothing.
				int stock_status = (int)Convert.ToDouble(receive_data_arr["stock_status"]);
				
				switch (stock_status) {
				case (int)STOCK_STATUS.STOCK_STATUS_UNEXECUTE:
					break;

				case (int)STOCK_STATUS.STOCK_STATUS_NORMAL:		// 通常
					// The before values are passed so ReceiveProc can show how the farm points
					// changed with this receive.
					ReceiveProc(receive_data_arr, beforeFarmPoint, beforeSpFarmPoint);
					break;
				case (int)STOCK_STATUS.STOCK_STATUS_UNRECEIVABLE:	// 受け取れませんでした
					_ShowPopUpMessage("受け取りできませんでした。\nページ更新されますので再度「受け取る」ボタンを押してください");
					break;
				case (int)STOCK_STATUS.STOCK_STATUS_TERMOUT:		// 受け取りの期限切れ
					_ShowPopUpMessage("期間外の為、\n受け取ることができませんでした");
					break;
				case (int)STOCK_STATUS.STOCK_STATUS_SHORT_AVATAR_CLOSET: 		// クローゼットの空き不足
					// After receive-all only a generic message is shown, and the flag is cleared
					// here; a single item gets a popup naming it with discard and shop options.
					if (receive_all_flag != null) {
						_ShowPopUpMessage("クローゼット不足の為、\n受け取ることができませんでした");
						receive_all_flag = null;
					}
					else {
						// get_popdata_id is the id sent with this request, so the popup names the
						// item that did not fit.
						_ShowPopUpMessageToShop("クローゼット不足の為、\n「" + stock_name[get_popdata_id] + "」を\n受け取ることができませんでした" , "closet");
					}
					break;
				case (int)STOCK_STATUS.STOCK_STATUS_SHORT_AVATAR_ROOM_CLOSET:	// インテリア倉庫
					// Same split as the closet case: the generic message clears receive_all_flag,
					// and a single item gets the interior-specific popup.
					if (receive_all_flag != null) {
						_ShowPopUpMessage("インテリア倉庫不足の為、\n受け取ることができませんでした");
						receive_all_flag = null;
					}
					else {
						// ここに入る時はインテリアしかこない
						sendButtonParam = new Dictionary<object, object>();
						// sendButtonParam is replaced with a new dictionary and filled only when
						// the response describes the blocked interior; BtnToInteriaSet later reads
						// its TYPE entry.
						if (receive_data_arr["not_receive_town_parts"] != null)
						{
							IDictionary avatar = (IDictionary)receive_data_arr["not_receive_town_parts"];
							// The thumbnail address is assembled from the house item id and passed
							// to the next screen as the IMAGE entry.
							string imageUrl = "http://img.example/data/house_items/" + avatar["m_house_item_id"] + '/' + "thumb.png";
							// 受け取るストックのIDをセット
							sendButtonParam[ "u_stock_id" ] = Convert.ToInt32(get_popdata_id);
							sendButtonParam[ ShopAvatarConfig.EInOutAvatar.ID ] = Convert.ToInt32(avatar["m_house_item_id"]);
							sendButtonParam[ ShopAvatarConfig.EInOutAvatar.TOWNPARTSID ] = Convert.ToInt32(avatar["m_town_parts_id"]);
							sendButtonParam[ ShopAvatarConfig.EInOutAvatar.TYPE ] = Convert.ToInt32(avatar["type"]);
							sendButtonParam[ ShopAvatarConfig.EInOutAvatar.CATEGORYID ] = Convert.ToInt32(avatar["category_id"]);
							sendButtonParam[ ShopAvatarConfig.EInOutAvatar.NAME ] = stock_name[get_popdata_id];
							// The controller's own GameObject is passed as MANAGER so the
							// receiving screen can address this object.
							sendButtonParam[ ShopAvatarConfig.EInOutAvatar.MANAGER ] = this.gameObject;
							sendButtonParam[ ShopAvatarConfig.EInOutAvatar.IMAGE ] = imageUrl;
							sendButtonParam[ShopAvatarConfig.EInOutAvatar.OBJECT_NAME] = STOCK_BOX_HOUSE_AVATAR_DATA;
						}
						// Shown even when not_receive_town_parts is missing, in which case
						// sendButtonParam stays empty.
						_ShowPopUpMessageToShop("インテリア倉庫不足の為、\n「" + stock_name[get_popdata_id] + "」を\n受け取ることができませんでした", "interior");
					}
					break;
				}

				// ストック一覧取得
				if(stock_list != null) {
					// A null stock list leaves receive_count at its previous value.
					receive_count = stock_list.Count;
				}

				// ページ情報取得
				page = (int)Convert.ToDouble(receive_data_arr["page"]);
				page_max = (int)Convert.ToDouble(receive_data_arr["page_max"]);

				// Runs for every successful response, including after receive, sell and discard
				// calls, so the list always shows the server's current page.
				SetStockList(stock_list);
			}
			receive_data_arr = null;
		}
		yield return null;
	}

    /// <summary>
    /// Chooses the success popup from the type stored for get_popdata_id; farmPoint and spFarmPoint
    /// are the values saved before this response, used for "before ⇒ after" text.
    /// </summary>
    private void ReceiveProc(IDictionary receive, int farmPoint, int spFarmPoint){
        // Id 0 maps to "all", so a receive-all call always ends in the ALL case below.
        switch (stock_type[get_popdata_id]) {
        case ItemCategory.AVATAR_ITEM:
            // Mission avatars get a longer message and a label moved to
            // POS_POPUP_LABEL_IS_MISSION; both variants offer the closet.
            if ((bool)receive["is_get_mission_avatar_item"]) {
                _ShowPopUpMessageToAvatarClosetTop(stock_name[get_popdata_id] + "を\n受け取りました\n\nすぐに着替えて\nミッションに挑戦しよう！\n\nクローゼットで着替えますか？", true);
            } else {
                _ShowPopUpMessageToAvatarClosetTop(stock_name[get_popdata_id] + "を\n受け取りました\n\nクローゼットで着替えますか？");
            }
            break;
        case ItemCategory.TOWN_PARTS_ITEM:
            // Interior rows flagged as wall go to the items screen's wall tab; other interior rows
            // go to the interior storage popup.
            if (stock_town_parts_type.ContainsKey(get_popdata_id) && Convert.ToBoolean(stock_town_parts_type[get_popdata_id])) {
                _ShowPopUpMessageToItemTop(stock_name[get_popdata_id] + "を\n受け取りました\n\n持ち物を確認しますか？", ItemConfig.ESearchType.Wall);
            } else {
                // For non-wall interiors the mission flag only changes the text and the label
                // position.
                if ((bool)receive["is_get_mission_town_parts_item"]) {
                    _ShowPopUpMessageToTownPartsItemTop(stock_name[get_popdata_id] + "を\n受け取りました\n\nインテリアを置いてミッションに\n挑戦しよう！\nインテリアを置きますか？", true);
                } else {
                    _ShowPopUpMessageToTownPartsItemTop(stock_name[get_popdata_id] + "を\n受け取りました\n\nインテリア倉庫を確認しますか？");
                }
            }
            break;
        case ItemCategory.ITEM:
            // The checks run in order and the first match wins: move to item list, then hunt item,
            // then a farm point rise, then a special point rise, then election item, then a plain
            // message.
            if ((bool)receive["is_move_item_list"]) {
                _ShowPopUpMessageToItemTop(stock_name[get_popdata_id] + "を\n受け取りました\n\n持ち物を確認しますか？", ItemConfig.ESearchType.Item);
            } else if((bool)receive["is_get_hunt_item"]) {
                // The yes button later finds the HuntPopUpController spawned in Awake during a
                // hunt.
                _ShowPopUpMessageToHuntStatus(stock_name[get_popdata_id] + "を受け取りました\n\n現在のポイントを確認しますか？");
            } else if( receive.Contains("farm_point") && int.Parse(receive["farm_point"].ToString()) > farmPoint )
            {
                // Example: saved 120 and response 150 give "収穫pt:120 ⇒ 150" with colour tags
                // around the numbers.
                _ShowPopUpMessageToFarmPoint("[5c4a54]" + stock_name[get_popdata_id] + "を\n受け取りました。\n\n収穫pt:" + farmPoint + " ⇒ [ff46aa]" + receive["farm_point"] + "\n\n[5c4a54]イベントマイページに行きますか？");
            }
            else if( !Helper.IsEmpty (receive, "special_farm_point") 
			    && Convert.ToInt32(receive["special_farm_point"]) > spFarmPoint )
            {
				// Reached only when the regular farm point did not rise; it compares the special
				// point with the value saved before the response.
				_ShowPopUpMessageToFarmPoint("[5c4a54]" + stock_name[get_popdata_id] + "を\n受け取りました。\n\nSp収穫pt:" + spFarmPoint + " ⇒ [ff46aa]" + receive["special_farm_point"] + "\n\n[5c4a54]イベントマイページに行きますか？");
			} else if((bool)receive["is_get_general_election_item"]) {
                // Yes opens joshige_url from this same response in DisplayGeneralElection.
                _ShowPopUpMessageToGeneralElection(stock_name[get_popdata_id] + "を受け取りました\n\n総選挙投票ページを確認しますか？");
            } else {
                // Fallback for an item with none of the flags and no point rise.
                _ShowPopUpMessage(stock_name[get_popdata_id] + "を\n受け取りました");
            }
            break;
        case ItemCategory.CHARA_CLOTHES:
            // Sends the player to the HisAvatar tab of the items screen.
            _ShowPopUpMessageToItemTop(stock_name[get_popdata_id] + "を\n受け取りました\n\n持ち物を確認しますか？", ItemConfig.ESearchType.HisAvatar);
            break;
        case ItemCategory.APPLI_POINT:
            // App point receipts only get a confirmation, with no follow-up screen.
            _ShowPopUpMessage(stock_name[get_popdata_id] + "を\n受け取りました");
            break;
        case ItemCategory.FARM_POINT:
            // Shown without checking for a rise, so the before value may equal the after value.
            _ShowPopUpMessageToFarmPoint("[5c4a54]" + stock_name[get_popdata_id] + "を\n受け取りました。\n\n収穫pt:" + farmPoint + " ⇒ [ff46aa]" + receive["farm_point"] + "\n\n[5c4a54]イベントマイページに行きますか？");
            break;
		case ItemCategory.SPECIAL_FARM_POINT:
            // Same as FARM_POINT but for the special point, again without checking for a rise.
            _ShowPopUpMessageToFarmPoint("[5c4a54]" + stock_name[get_popdata_id] + "を\n受け取りました。\n\nSp収穫pt:" + spFarmPoint + " ⇒ [ff46aa]" + receive["special_farm_point"] + "\n\n[5c4a54]イベントマイページに行きますか？");
            break;
        case ItemCategory.ALL:
            // 複数アイテム受けられるやつ
			string message = "[5c4a54]" + receive_count.ToString() + "件受け取りました。";
			// Tracks which point lines were appended, so the event page prompt and the larger
			// popup appear only when at least one point rose.
			bool farm = false;
			bool special = false;
			if( receive.Contains("farm_point") && int.Parse(receive["farm_point"].ToString()) > farmPoint ){
				farm = true;
				// Example: 3 items, farm 120 → 150: "3件受け取りました。\n\n収穫pt:120 ⇒ 150", followed by
				// the prompt added below.
				message +=  "\n\n収穫pt:" + farmPoint + " ⇒ [ff46aa]" + receive["farm_point"];
			}
			if( receive.Contains("special_farm_point") && int.Parse(receive["special_farm_point"].ToString()) > spFarmPoint ){
				// Without a farm line this adds a newline so the special point line has the same
				// spacing as under a farm line.
				if( !farm ) message += "\n";
				special = true;
				message +=  "\n[5c4a54]Sp収穫pt:" + spFarmPoint + "[5c4a54] ⇒ [ff46aa]" + receive["special_farm_point"];
			}
			// With no point rise the coloured message is dropped and a plain count message is
			// shown.
			if(farm || special) {
                message += "\n\n[5c4a54]イベントマイページに行きますか？";
                _ShowPopUpMessageToFarmPoint(message); 
            } else {
                // Plain text variant of the count message, with no colour tags.
                _ShowPopUpMessage(receive_count + "件受け取りました");
            }
            break;
        // Types not listed above only get a generic confirmation.
        default:
            // その他
            _ShowPopUpMessage("受け取りました");
            break;
        }
    }

	//! データによって一覧にSet
	public void SetStockList(IList stock_list)
	{
		// ページャーの情報再構築
		RebuildPagerInfo();

		// スクロールリスト再構築
		RevuildScrollList();

		// リソースロード
		RebuildGridObject();

		// ギフトの表示数
		int CreateStockBoxItemNum = 0;
		// A null or empty list only resets the pager, the scroll list and the grid, which leaves
		// an empty grid.
		if(stock_list != null && stock_list.Count > 0) {
			CreateStockBoxItemNum = stock_list.Count;
			// 受け取り対象ストックIDリストを初期化
			u_stock_id_list = null;
			// Rows are built in response order, each named List_000, List_001 and so on from its
			// index.
			for (int i = 0; CreateStockBoxItemNum > i; i++) {
				string dateString = null;
				string itemName = null;
				IDictionary row = (IDictionary)stock_list[i];

				// Builds a comma-separated list of every id on this page. Example: ids 10, 11, 12
				// give "10,11,12", which BtnReceiveStockAllItem sends as u_stock_id.
				if( u_stock_id_list != null ) {
					u_stock_id_list = u_stock_id_list + ",";
				}
				// Appending to the null value at the start yields just the id, so no leading comma
				// appears.
				u_stock_id_list = u_stock_id_list + Convert.ToString(row["u_stock_id"]);

				// アイテム生成
				GameObject instance = ((GameObject)Instantiate(Resources.Load(STOCK_ITEM),Vector3.zero,Quaternion.identity));
				// 名前
				instance.name = string.Format("List_{0:D3}", i);
				// 位置
				instance.transform.parent = gridGameobject.transform;
				// Placed one unit below the grid's own local z.
				instance.transform.localPosition = new Vector3(0,0,gridGameobject.transform.localPosition.z - 1);
				// スケール
				instance.transform.localScale = new Vector3(1,1,1);
				
				// 名前部品設定
				UILabel nameLabel = instance.transform.FindChild(STOCK_ITEM_NAME).gameObject.GetComponent("UILabel") as UILabel;
	
				// 文字数超過時は3点リーダを付加
				itemName = CommonUtility.GetInstance().CheckEllipsisText((string)row[ "stock_name" ], MaxCharacterNum);

				// The name is cut to MaxCharacterNum (11) characters with an ellipsis by
				// CommonUtility, and the label is limited to one line.
				nameLabel.text = itemName;
				nameLabel.maxLineCount = 1;
				nameLabel.lineWidth = 240;

				// 情報
				UILabel sendInfo = instance.transform.FindChild(STOCK_ITEM_SEND_IFNO).gameObject.GetComponent("UILabel") as UILabel;
				// The send info comes from the row's "send_info" key and may wrap to two lines.
				sendInfo.text = (string)row[ STOCK_ITEM_SEND_IFNO ];
				sendInfo.maxLineCount = 2;
				sendInfo.lineWidth = 240;

				// 受け取り期限
				if (Convert.ToString(row[ "receive_end_date" ]) != string.Empty) {
					// The limit label is turned on only for rows with a non-empty
					// receive_end_date.
					instance.transform.FindChild(STOCK_ITEM_LIMIT_LABEL).gameObject.SetActive(true);
					// The time left is measured against the device clock at the moment the list is
					// built; it is not refreshed afterwards.
					DateTime limitdate = Convert.ToDateTime(row[ "receive_end_date" ]);
					
					TimeSpan lmtDate = limitdate - DateTime.Now;
					
					// Whole days, hours and minutes of the remaining span are used as strings to
					// choose a format.
					string str_lmtDate = Convert.ToString(lmtDate.Days);
					string str_lmtDateHour = Convert.ToString(lmtDate.Hours);
					string str_lmtDateMinutes = Convert.ToString(lmtDate.Minutes);
					
					// Zero units are dropped from the left. Examples: 1 d 3 h 5 m gives
					// "あと1日3時間5分", 0 d 2 h 10 m gives "あと2時間10分", and 45 minutes gives "あと45分".
					if (str_lmtDate != "0") {
						dateString = "あと" + str_lmtDate + "日" + str_lmtDateHour + "時間" + str_lmtDateMinutes + "分";
					}
					else if (str_lmtDateHour != "0") {
						dateString = "あと" + str_lmtDateHour + "時間" + str_lmtDateMinutes + "分";
					}
					else
					{
						dateString = "あと" + str_lmtDateMinutes + "分";
					}

					// ギフト受取期限
					UILabel limitDate = instance.transform.FindChild(STOCK_ITEM_LIMIT_DATE).gameObject.GetComponent("UILabel") as UILabel;
					// Written into the "limit_date" label, separate from the "limit_date_label"
					// object enabled above.
					limitDate.text = dateString;
				}

				// ギフト取得時刻
				UILabel getDate = instance.transform.FindChild(STOCK_ITEM_GET_DATE).gameObject.GetComponent("UILabel") as UILabel;
				// The acquisition time is receive_start_date shown as month, day, hour and minute
				// without zero padding, e.g. 3/7 09:05 gives "3月7日9時5分".
				DateTime sendDate = Convert.ToDateTime(row[ "receive_start_date" ]);
				string dateMonth = Convert.ToString(sendDate.Month);
				string dateDay = Convert.ToString(sendDate.Day);
				string dateHour = Convert.ToString(sendDate.Hour);
				string dateMinutes = Convert.ToString(sendDate.Minute);
				// The year is not shown.
				getDate.text = "獲得日時 " + dateMonth + "月" + dateDay + "日"
					+ dateHour + "時" + dateMinutes + "分";
				// Kept to a single line of width 240 like the name label.
				getDate.maxLineCount = 1;
				getDate.lineWidth = 240;

				// StockBoxManagerにIDを渡す
				instance.GetComponent<StockBoxManager>().setUStockId((int)Convert.ToDouble(row["u_stock_id"]));

				// アイコン画像部品設定
				GameObject iconSprite = instance.transform.FindChild(STOCK_ITEM_ICON).gameObject;
				// The icon is placed one unit in front of its current z so the loaded image draws
				// over the row.
				Vector3 iconPosition = new Vector3(
					iconSprite.transform.localPosition.x,
					iconSprite.transform.localPosition.y,
					iconSprite.transform.localPosition.z - 1
				);
				// Each icon downloads in its own coroutine, so rows appear first and their images
				// fill in later.
				StartCoroutine(NGUIImageSetter.ImgSetUrl(
					(string)row[ "img_path" ],
					iconSprite,
					iconPosition,
					iconPosition,
					iconSprite.transform.localScale
				));
			}
		}
	}

	//! スクロールリストを再構築
	private void RevuildScrollList()
	{
			// Resets the scroll list to its default position so a new page starts from the top.
			this.ScrollList.SendMessage("setDefaultLocalPosition");
	}

	//! グリッド再構築
	private void RebuildGridObject()
	{
		// 中継点となるグリッドセンターを再生成
		if(null != gridGameobject)
		{
			// Destroying the old grid removes all previous rows with it, since they are parented
			// to it.
			Destroy(gridGameobject);
			gridGameobject = null;
		}

		// A fresh grid is loaded for every list rebuild and parented under ScrollList.
		gridGameobject = ((GameObject)GameObject.Instantiate(Resources.Load(GRID),Vector3.zero,Quaternion.identity));
		
		// 位置
		gridGameobject.transform.parent        = this.ScrollList.transform;
		// Offset 43 upward and one unit in front of the scroll list's z.
		gridGameobject.transform.localPosition = new Vector3(0,43, this.ScrollList.transform.localPosition.z - 1);
		// スケール
		gridGameobject.transform.localScale    = new Vector3(1,1,1);
	}

	//! ページャーの情報再構築
	private void RebuildPagerInfo()
	{
		// ボタンのアクティブ切り替え
		LabelNoReceivableStockMessage.enabled = (page_max == 0)?true:false;
		// With no pages the no-gift message is shown and the receive-all button is disabled;
		// otherwise the message is hidden and the button enabled.
		_uibuttonBtnReceiveAll.isEnabled            = (page_max == 0)?false:true;
		
		// ページャー情報コンソールを取得
		GameObject.Find("Pager").SendMessage("setMaxPage", page_max);
		// Page and page_max come from the latest response.
		GameObject.Find("Pager").SendMessage("setCurrentPage", page);
		// Sent after max and current page so the pager rebuilds from both values.
		GameObject.Find("Pager").SendMessage("setPagerInfo");
	}

	#region ポップアップウィンドウ

	//! ポップアップウィンドウをクローン
	private void instantiatePopUpWindow() {
		// Created once per controller; every popup method below reuses this clone and reconfigures
		// it through SendMessage.
		if(!PopUpWindowClone) {
			PopUpWindowClone = ((GameObject)Instantiate(
				Resources.Load("Prefab/PopUpWindowNGUI"),
				Vector3.zero,Quaternion.identity));
			PopUpWindowClone.layer = 0;
			// Parented under the scene's Anchor at z -90.
			PopUpWindowClone.transform.parent        = GameObject.Find("Anchor").gameObject.transform;
			PopUpWindowClone.transform.localPosition = new Vector3(0,0,-90);
			PopUpWindowClone.transform.localScale    = new Vector3(1,1,1);
		}
	}

	//! 汎用メッセージ用ポップアップを表示
	private void _ShowPopUpMessage(string message) {
		// The label is reset first so text or layout from an earlier popup does not carry over.
		PopUpWindowClone.SendMessage("PULabelTextReset");
		PopUpWindowClone.SendMessage(NAME_POPUP_LABEL, message);
		// The OK button calls BtnYes on this object, which only closes the popup.
		PopUpWindowClone.SendMessage("PUOkButtonMethodSetter", "BtnYes");
		PopUpWindowClone.SendMessage("PUOkButton", this.gameObject);
		PopUpWindowClone.SendMessage("SetSize", "Small");
		PopUpWindowClone.SendMessage("Active", true );
	}
	//! 満杯になった時のための汎用メッセージ用ポップアップを表示
	private void _ShowPopUpMessageToShop(string message, string type) {
		// Closet shortage: a MaxCloset panel is embedded with its three buttons aimed at this
		// object; only the discard button has its function name set here, to _BtnClosetDumpConf.
		if (type == "closet") {
			GameObject obj = ((GameObject)Instantiate(Resources.Load("StockBox/PopUpWindow/MaxCloset" ),Vector3.zero,Quaternion.identity));
			obj.transform.FindChild("BtnClosetDump").GetComponent<UIButtonMessage>().target = this.gameObject;
			obj.transform.FindChild("BtnClosetDump").GetComponent<UIButtonMessage>().functionName = "_BtnClosetDumpConf";
			obj.transform.FindChild("BtnToCloset").GetComponent<UIButtonMessage>().target = this.gameObject;
			obj.transform.FindChild("BtnToShopCloset").GetComponent<UIButtonMessage>().target = this.gameObject;
			// The panel is handed to the shared popup before the label text is set.
			PopUpWindowClone.SendMessage("PUGameObject", obj);
			PopUpWindowClone.SendMessage("PULabelTextReset");
			PopUpWindowClone.SendMessage(NAME_POPUP_LABEL, message);
		}
		else if (type == "interior") {
			// Interior shortage: a MaxInteria panel is embedded with warehouse, place and sell
			// buttons aimed at this object.
			GameObject obj = ((GameObject)Instantiate(Resources.Load("StockBox/PopUpWindow/MaxInteria" ),Vector3.zero,Quaternion.identity));
			obj.transform.FindChild("BtnToInteriaWarehouse").GetComponent<UIButtonMessage>().target = this.gameObject;
			obj.transform.FindChild("BtnToInteriaSet").GetComponent<UIButtonMessage>().target = this.gameObject;
			obj.transform.FindChild("BtnInteriaSellConf").GetComponent<UIButtonMessage>().target = this.gameObject;
			PopUpWindowClone.SendMessage("PUGameObject", obj);
			PopUpWindowClone.SendMessage("PULabelTextReset");
			PopUpWindowClone.SendMessage(NAME_POPUP_LABEL, message);
			
			// The label is moved back to the default spot, since other popups may have shifted it.
			Transform labelPanel = PopUpWindowClone.transform.FindChild(NAME_POPUP_LABEL);
			labelPanel.localPosition = POS_POPUP_LABEL_DEFAULT;
		}
		else {
			// Any other type falls back to the plain OK popup and returns early, skipping the
			// shared sizing below.
			_ShowPopUpMessage(message);
			return;
		}
		// Shared sizing and activation for both panel variants.
		PopUpWindowClone.SendMessage("SetSize", "Small");
		PopUpWindowClone.SendMessage("Active", true );
	}
	//! 新規アバター追加アイテム用ポップアップを表示
	private void _ShowPopUpMessageToAvatarClosetTop(string message, bool isMission = false) {
		PopUpWindowClone.SendMessage("PULabelTextReset");
		PopUpWindowClone.SendMessage(NAME_POPUP_LABEL, message);
		PopUpWindowClone.SendMessage(NAME_POPUP_LABEL, String.Empty);
		// Yes leads to the avatar closet scene and no just closes the popup.
		PopUpWindowClone.SendMessage("PUYesButtonMethodSetter", "BtnYesToAvatarCloset");
		PopUpWindowClone.SendMessage("PUNoButtonMethodSetter", "BtnYes");
		PopUpWindowClone.SendMessage("PUYNButton", this.gameObject);
		PopUpWindowClone.SendMessage("SetSize", "Small");
		PopUpWindowClone.SendMessage("Active", true );
		// ラベルの表示位置を微調整
		Transform labelPanel = PopUpWindowClone.transform.FindChild(NAME_POPUP_LABEL);
		// Mission text is longer, so the label sits at POS_POPUP_LABEL_IS_MISSION, 20 units up.
		if (isMission) {
			labelPanel.localPosition = POS_POPUP_LABEL_IS_MISSION;
		} 
		else {
			labelPanel.localPosition = POS_POPUP_LABEL_DEFAULT;
		}
	}

	// 広場アイテムで受け取ったタイプにより遷移先をかえる
	private void _ShowPopUpMessageToItemTop(string message, ItemConfig.ESearchType openTab = ItemConfig.ESearchType.Item)
	{
		PopUpWindowClone.SendMessage("PULabelTextReset");
		PopUpWindowClone.SendMessage(NAME_POPUP_LABEL, message);
		PopUpWindowClone.SendMessage(NAME_POPUP_LABEL, String.Empty);
		
		// The search type chooses the yes handler; any type not listed falls back to the item tab
		// handler.
		switch (openTab) {
		case ItemConfig.ESearchType.Item:
			PopUpWindowClone.SendMessage("PUYesButtonMethodSetter", "BtnYesToItem");
			break;
		case ItemConfig.ESearchType.Wall:
			PopUpWindowClone.SendMessage("PUYesButtonMethodSetter", "BtnYesToWall");
			break;
		case ItemConfig.ESearchType.HisAvatar:
			PopUpWindowClone.SendMessage("PUYesButtonMethodSetter", "BtnYesToCharaAvatar");
			break;
		default:
			PopUpWindowClone.SendMessage("PUYesButtonMethodSetter", "BtnYesToItem");
			break;
		}

		// No always just closes the popup.
		PopUpWindowClone.SendMessage("PUNoButtonMethodSetter", "BtnYes");
		PopUpWindowClone.SendMessage("PUYNButton", this.gameObject);
		PopUpWindowClone.SendMessage("SetSize", "Small");
		PopUpWindowClone.SendMessage("Active", true );
		// ラベルの表示位置を微調整
		Transform labelPanel = PopUpWindowClone.transform.FindChild(NAME_POPUP_LABEL);
		// Reset to the default position, since earlier popups may have moved the label.
		labelPanel.localPosition = POS_POPUP_LABEL_DEFAULT;

	}

	//! ステータスボタン押して狩りページへ　ダイアログ表示
	private void _ShowPopUpMessageToHuntStatus(string message)
	{
		PopUpWindowClone.SendMessage("PULabelTextReset");
		PopUpWindowClone.SendMessage(NAME_POPUP_LABEL, message);
		PopUpWindowClone.SendMessage(NAME_POPUP_LABEL, String.Empty);
		// Yes opens the hunt status popup through DisplayHuntStatusPopUp.
		PopUpWindowClone.SendMessage("PUYesButtonMethodSetter", "DisplayHuntStatusPopUp");
		PopUpWindowClone.SendMessage("PUNoButtonMethodSetter", "BtnYes");
		PopUpWindowClone.SendMessage("PUYNButton", this.gameObject);
		PopUpWindowClone.SendMessage("SetSize", "Small");
		PopUpWindowClone.SendMessage("Active", true );
		// ラベルの表示位置を微調整
		Transform labelPanel = PopUpWindowClone.transform.FindChild(NAME_POPUP_LABEL);
		labelPanel.localPosition = POS_POPUP_LABEL_DEFAULT;
	}

    //! 総選挙投票ページへ　ダイアログ表示
    private void _ShowPopUpMessageToGeneralElection(string message) {
        PopUpWindowClone.SendMessage("PULabelTextReset");
        PopUpWindowClone.SendMessage(NAME_POPUP_LABEL, message);
        PopUpWindowClone.SendMessage(NAME_POPUP_LABEL, String.Empty);
        // Yes runs DisplayGeneralElection, which opens the stored election address.
        PopUpWindowClone.SendMessage("PUYesButtonMethodSetter", "DisplayGeneralElection");
        PopUpWindowClone.SendMessage("PUNoButtonMethodSetter", "BtnYes");
        PopUpWindowClone.SendMessage("PUYNButton", this.gameObject);
        PopUpWindowClone.SendMessage("SetSize", "Small");
        PopUpWindowClone.SendMessage("Active", true );
    }

	//! 広場アイテム（建築様式家具装飾品）を受け取る用ポップアップを表示
	private void _ShowPopUpMessageToTownPartsItemTop(string message, bool isMission = false)
	{
		PopUpWindowClone.SendMessage("PULabelTextReset");
		PopUpWindowClone.SendMessage(NAME_POPUP_LABEL, message);
		PopUpWindowClone.SendMessage(NAME_POPUP_LABEL, String.Empty);
		// Yes opens the interior storage popup through the cached ItemController.
		PopUpWindowClone.SendMessage("PUYesButtonMethodSetter", "BtnToTownPartsItem");
		PopUpWindowClone.SendMessage("PUNoButtonMethodSetter", "BtnYes");
		PopUpWindowClone.SendMessage("PUYNButton", this.gameObject);
		PopUpWindowClone.SendMessage("SetSize", "Small");
		PopUpWindowClone.SendMessage("Active", true );
		// ラベルの表示位置を微調整
		Transform labelPanel = PopUpWindowClone.transform.FindChild(NAME_POPUP_LABEL);
		// Mission messages are longer, so the label moves 20 units up.
		if (isMission) {
			labelPanel.localPosition = POS_POPUP_LABEL_IS_MISSION;
		} 
		else {
			labelPanel.localPosition = POS_POPUP_LABEL_DEFAULT;
		}
	}

	//! 収穫ptを受け取ったことを告知
	private void _ShowPopUpMessageToFarmPoint(string message)
	{
		PopUpWindowClone.SendMessage("PULabelTextReset");
		PopUpWindowClone.SendMessage(NAME_POPUP_LABEL, message);
		PopUpWindowClone.SendMessage("PUYesButtonMethodSetter", "BtnToEventMyPage");
		PopUpWindowClone.SendMessage("PUNoButtonMethodSetter", "BtnYes");
		PopUpWindowClone.SendMessage("PUYNButton", this.gameObject);
		// Farm point messages use the larger popup and a label 40 units higher to fit the
		// multi-line before/after text.
		PopUpWindowClone.SendMessage("SetSize", "large");
		PopUpWindowClone.SendMessage("Active", true );
		Transform labelPanel = PopUpWindowClone.transform.FindChild(NAME_POPUP_LABEL);
		labelPanel.localPosition = POS_POPUP_LABEL_FARM_POINT;
	}

	//! YESボタン押下時の挙動(クローゼット)
	private void BtnYesToCloset()
	{
		// Closes the popup, prepares ShopCategoryData with (3, 1), then opens ShopTop under Anchor
		// at z -200.
		PopUpWindowClone.SendMessage("Close");
		GameObject shopCategoryObj = ((GameObject)Instantiate(Resources.Load("Shop/ShopCategoryData" ),Vector3.zero,Quaternion.identity));
		shopCategoryObj.name = "ShopCategoryData";
		shopCategoryObj.GetComponent<ShopCategoryData>().SetDataShopCategory(3, 1);
		GameObject shopTop = ((GameObject)Instantiate(Resources.Load("Shop/ShopTop"), Vector3.zero,Quaternion.identity));
		shopTop.name = "ShopTop";
		shopTop.layer = 0;
		shopTop.transform.parent        = GameObject.Find("Anchor").transform;
		shopTop.transform.localPosition = new Vector3(0,0,-200);
		shopTop.transform.localScale    = new Vector3(1,1,1);
	}

	//! YESボタン押下時の挙動(ハウスアバター)
	private void BtnYesToInterior()
	{
		// Same as BtnYesToCloset but with ShopCategoryData (2, 1).
		PopUpWindowClone.SendMessage("Close");
		GameObject shopCategoryObj = ((GameObject)Instantiate(Resources.Load("Shop/ShopCategoryData" ),Vector3.zero,Quaternion.identity));
		shopCategoryObj.name = "ShopCategoryData";
		shopCategoryObj.GetComponent<ShopCategoryData>().SetDataShopCategory(2, 1);
		GameObject shopTop = ((GameObject)Instantiate(Resources.Load("Shop/ShopTop"), Vector3.zero,Quaternion.identity));
		shopTop.name = "ShopTop";
		shopTop.layer = 0;
		shopTop.transform.parent        = GameObject.Find("Anchor").transform;
		shopTop.transform.localPosition = new Vector3(0,0,-200);
		shopTop.transform.localScale    = new Vector3(1,1,1);
	}

	//! YESボタン押下時の挙動(クローゼット)
	private void BtnYesToAvatarCloset()
	{
		// Closes the popup, then fades out and loads scene index 14.
		PopUpWindowClone.SendMessage("Close");
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel(14);
	}

	//! YESボタン押下時の挙動(受け取ったアイテムタブへ)
	private void BtnYesToItem() {
		// Sets the item list's open tab first and then asks the cached ItemController to show the
		// item popup on that tab.
		PopUpWindowClone.SendMessage("Close");
		ItemListManager itemListManager = ItemListManager.Instance;
		itemListManager.SetOpenTab(ItemConfig.ESearchType.Item);
		ItemController.GetComponent<ItemController>().DisplayItemPopUp();
	}
	//! YESボタン押下時の挙動(壁タブへ)
	private void BtnYesToWall() {
		// Same flow as BtnYesToItem, but opens the wall tab.
		PopUpWindowClone.SendMessage("Close");
		ItemListManager itemListManager = ItemListManager.Instance;
		itemListManager.SetOpenTab(ItemConfig.ESearchType.Wall);
		ItemController.GetComponent<ItemController>().DisplayItemPopUp();
	}

	//! YESボタン押下時の挙動(受け取ったアバターキャラクタータブへ)
	private void BtnYesToCharaAvatar() {
		// Same flow as BtnYesToItem, but opens the HisAvatar tab.
		PopUpWindowClone.SendMessage("Close");
		ItemListManager itemListManager = ItemListManager.Instance;
		itemListManager.SetOpenTab(ItemConfig.ESearchType.HisAvatar);
		ItemController.GetComponent<ItemController>().DisplayItemPopUp();
	}

	//! YESボタン押下時の挙動(インテリア倉庫へ)
	private void BtnToTownPartsItem() {
		// Closes the popup and asks the cached ItemController for the interior storage popup.
		PopUpWindowClone.SendMessage("Close");
		ItemController.GetComponent<ItemController>().GetStockTownPartsPopUp();
	}

	//! YESボタン押下時の挙動(インテリア倉庫から受け取る)
	private void BtnToInteriaSet() {
		// Handles the place-interior button; it reads sendButtonParam, which GetAPIData_core
		// filled for the blocked interior.
		PopUpWindowClone.SendMessage("Close");
		// A local ItemController is looked up here by name, separate from the cached field.
		ItemController ItemController = GameObject.Find("StatusBarAndMenuBar(Clone)").GetComponent<ItemController>();
		bool flag = false;
		bool codeFlag = false;

		Debug.Log(sendButtonParam[ ShopAvatarConfig.EInOutAvatar.TYPE]);
		// Interior types 1 to 4 each check a PlayerPrefs area flag; a stored "0" counts as no
		// space. If TYPE is missing, the non-generic lookup yields null, ToInt16 turns it into 0
		// and the default case marks the data invalid.
		switch (Convert.ToInt16(sendButtonParam[ ShopAvatarConfig.EInOutAvatar.TYPE])) {
		case 1:
			if ("0" == PlayerPrefs.GetString("free_floor_one_area")) {
				flag = true;
			}
			break;
		case 2:
			if ("0" == PlayerPrefs.GetString("free_floor_two_area")) {
				flag = true;
			}
			break;
		case 3:
			if ("0" == PlayerPrefs.GetString("free_sfloor_one_area")) {
				flag = true;
			}
			break;
		case 4:
			if ("0" == PlayerPrefs.GetString("free_sfloor_two_area")) {
				flag = true;
			}
			break;
		default:
			codeFlag = true;
			break;
		}
		// An invalid type shows an error, no space opens the expansion window, and otherwise the
		// data is handed over and scene 37 is loaded.
		if (codeFlag) {
			OnNoticeRegist("不正データです");
		}
		else if (flag) {
			ShowInteriorNoSpaceConfirmWindow(townOpenCount);
		}
		else {
			// The data object is created only if the static reference is null, and then named so
			// it can be identified as StockBoxInteriorData.
			if (null == objectStockBoxItemData) {
				objectStockBoxItemData = ((GameObject)Instantiate(
					Resources.Load(DATA_STOCK_BOX_HOUSE_AVATAR_ITEM_PATH),
					Vector3.zero,
					Quaternion.identity));
				objectStockBoxItemData.name = STOCK_BOX_HOUSE_AVATAR_DATA;
			}
			// The parameters are handed over before the scene change, so the next scene can read
			// them from this object.
			objectStockBoxItemData.SendMessage("SetDataStockBoxItem",sendButtonParam);
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel(37);
		}
	}

	//! YESボタン押下時の挙動(イベントマイページに行く)
	private void BtnToEventMyPage()
	{
		// Closes the popup, then fades out and loads scene index 44.
		PopUpWindowClone.SendMessage("Close");
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel(44);
	}

	//! ポップアップ用OKメソッド
	void OnNoticeRegist(string message) {
		// Used for error notices: the OK button targets the popup itself with "Close", not this
		// controller.
		PopUpWindowClone.SendMessage(NAME_POPUP_LABEL, message);
		PopUpWindowClone.SendMessage("PUOkButtonMethodSetter", "Close");
		PopUpWindowClone.SendMessage("PUOkButton", PopUpWindowClone);
		PopUpWindowClone.SendMessage("SetSize", "Small");
		PopUpWindowClone.SendMessage("Active", true);
	}

	//! インテリアに空きがないことを通知する
	private void ShowInteriorNoSpaceConfirmWindow(int OpenCount){
		// ポップアップディスプレイインスタンス化
		instantiatePopUpWindow();

		// The no-space window is nested under the shared popup at z -100, with the saved
		// townOpenCount passed to it.
		GameObject obj = ((GameObject)Instantiate(Resources.Load("Shop/ShopInteriorNoSpaceWindow" ),Vector3.zero,Quaternion.identity));
		obj.name = "ShopInteriorNoSpaceWindow";
		obj.transform.parent = PopUpWindowClone.transform;
		obj.transform.localPosition = new Vector3(0,0,-100);
		obj.transform.localScale    = new Vector3(1,1,1);
		
		// ショップを開いた回数を渡す
		obj.GetComponent<TownMainPopUp>().SetExtendNum(OpenCount);
		
		// 配置ボタンにイベント送信先を設定
		UIButtonMessage uiButtonMessageArrangement = obj.transform.FindChild("ArrangementButton").gameObject.GetComponent<UIButtonMessage>();
		// The arrangement button is aimed at this object, where OnArrangementButton is the public
		// handler.
		uiButtonMessageArrangement.target = this.gameObject;
		
		// Embeds the window and adds a close button to the shared popup, which uses the large
		// size.
		PopUpWindowClone.SendMessage("PUGameObject", obj);
		PopUpWindowClone.SendMessage("CloseButtonCreate", true);
		PopUpWindowClone.SendMessage("SetSize", "Large");
		PopUpWindowClone.SendMessage("Active", true );
	}
	
	//! 商品の適用ボタンコールバック
	public void OnArrangementButton() {
		// Clears the shared interior data object if one exists, then loads scene 37.
		if(objectStockBoxItemData) {
			Destroy(objectStockBoxItemData);
		}
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel(37);
	}

	//! インテリアの売却確認
	private void _BtnInteriaSellConf() {
		PopUpWindowClone.SendMessage("Close");
		// The price comes from the row's add_appli_point, captured when the list was parsed.
		string message = stock_name[get_popdata_id] + "を\n" + stock_price[get_popdata_id] + "ペロで売りますか。";
		PopUpWindowClone.SendMessage("PULabelTextReset");
		PopUpWindowClone.SendMessage(NAME_POPUP_LABEL, message);
		PopUpWindowClone.SendMessage(NAME_POPUP_LABEL, String.Empty);
		// Yes starts the _BtnInteriaSell coroutine.
		PopUpWindowClone.SendMessage("PUYesButtonMethodSetter", "_BtnInteriaSell");
		PopUpWindowClone.SendMessage("PUNoButtonMethodSetter", "BtnYes");
		PopUpWindowClone.SendMessage("PUYNButton", this.gameObject);
		PopUpWindowClone.SendMessage("SetSize", "Small");
		PopUpWindowClone.SendMessage("Active", true );
	}

	//! インテリアを売却
	public IEnumerator _BtnInteriaSell() {
		PopUpWindowClone.SendMessage("Close");
		// The flag and stock id must be set before GetAPIData, because GetAPIData_core reads them
		// and then clears them.
		town_sell_flag = 1;
		yield return StartCoroutine(setUStockId(get_popdata_id));
		yield return StartCoroutine(GetAPIData());
		// Shown only after the request and list refresh have finished; the label reset drops any
		// text the response handling put there.
		string message = stock_name[get_popdata_id] + "を売りました。";
		PopUpWindowClone.SendMessage("PULabelTextReset");
		PopUpWindowClone.SendMessage(NAME_POPUP_LABEL, message);
		PopUpWindowClone.SendMessage("PUOkButtonMethodSetter", "BtnYes");
		PopUpWindowClone.SendMessage("PUOkButton", this.gameObject);
		PopUpWindowClone.SendMessage("SetSize", "Small");
		PopUpWindowClone.SendMessage("Active", true );
	}

	//! 着せ替え削除確認
	private void _BtnClosetDumpConf() {
		PopUpWindowClone.SendMessage("Close");
		// Confirmation names the blocked avatar item; yes leads to _BtnClosetDump.
		string message = stock_name[get_popdata_id] + "を捨てますか。";
		PopUpWindowClone.SendMessage("PULabelTextReset");
		PopUpWindowClone.SendMessage(NAME_POPUP_LABEL, message);
		PopUpWindowClone.SendMessage(NAME_POPUP_LABEL, String.Empty);
		PopUpWindowClone.SendMessage("PUYesButtonMethodSetter", "_BtnClosetDump");
		PopUpWindowClone.SendMessage("PUNoButtonMethodSetter", "BtnYes");
		PopUpWindowClone.SendMessage("PUYNButton", this.gameObject);
		PopUpWindowClone.SendMessage("SetSize", "Small");
		PopUpWindowClone.SendMessage("Active", true );
	}

	//! クローゼット削除
	public IEnumerator _BtnClosetDump() {
		PopUpWindowClone.SendMessage("Close");
		// Same order as selling: set the delete flag and stock id, then send, so both go out in
		// the same request.
		avatar_delete_flag = 1;
		yield return StartCoroutine(setUStockId(get_popdata_id));
		yield return StartCoroutine(GetAPIData());
		// Replaces whatever popup the refreshed response produced with the discard confirmation.
		string message = stock_name[get_popdata_id] + "を捨てました。";
		PopUpWindowClone.SendMessage("PULabelTextReset");
		PopUpWindowClone.SendMessage(NAME_POPUP_LABEL, message);
		PopUpWindowClone.SendMessage("PUOkButtonMethodSetter", "BtnYes");
		PopUpWindowClone.SendMessage("PUOkButton", this.gameObject);
		PopUpWindowClone.SendMessage("SetSize", "Small");
		PopUpWindowClone.SendMessage("Active", true );
	}

	// ステータス一覧
	private void DisplayHuntStatusPopUp()
	{
		PopUpWindowClone.SendMessage("Close");
		// Looks up the controller spawned in Awake while a hunt is running, and gives it a
		// reference back to this controller.
		HuntPopUpController huntPopUpController = GameObject.Find("HuntPopUpController").GetComponent<HuntPopUpController>();
		huntPopUpController.StockBoxController = this;
		huntPopUpController.BeginHuntStatusApi();
	}
    // 総選挙
    private IEnumerator DisplayGeneralElection() {
        PopUpWindowClone.SendMessage("Close");
        // Waits 0.05 s after closing the popup before opening the election address.
        yield return new WaitForSeconds(0.05f);
		Application.OpenURL(joshige_url);
    }

	//! 汎用YESボタン押下時の挙動
	private void BtnYes() {
		// Used as the default no or OK handler by most popups above; it only closes.
		PopUpWindowClone.SendMessage("Close");
	}
	
	//! アイテム取得や削除時に現在のストックボックスをリロードする
	public IEnumerator ReloadLatestTab()
	{
		// 少し待ってから再取得
		yield return new WaitForSeconds(0.5f);

		// Restarts the handler for the tab last chosen in setUIButtonReceiveType, which resets to
		// page 1; any unknown value reloads the all tab. The reload is started without being
		// awaited.
		switch (selectTab)
	    {
	    case 0: // 全て
			StartCoroutine(setReceiveTypeAll());
			break;
	    case 1: // ペロ
	        StartCoroutine(setReceiveTypeItem());
			break;
	    case 2: // DG
	        StartCoroutine(setReceiveTypeAppliPoint());
			break;
	    case 3: //アバター
			StartCoroutine(setReceiveTypeAvatar());
	        break;
	    case 4: //家具
	        StartCoroutine(setReceiveTypeTownParts());
	        break;
	    case 5: //その他
			StartCoroutine(setReceiveTypeOther());
	        break;
	    default: // all
	        StartCoroutine(setReceiveTypeAll());
	        break;
	    }
	}
	#endregion
}
