/*
 * Unity component that requests several kinds of mate lists from the server, builds one
 * scroll-list row per returned entry, and runs the sort tabs, search tabs, ID-search panel and the
 * present and exchange popups around those lists. Each request method sets the inherited
 * CallbackFunction, CallApi and SendData and then calls ApiBegin, and the matching *ApiFinish
 * handler takes the response dictionary, copies balances into PlayerPrefs, destroys the previous
 * rows by their Mate_NN names and instantiates new ones. UI parts are loaded from Resources on
 * first use and only toggled active after that, and ResetParts hides them all before a new
 * request. sortType, searchConditionType, selectPage, mateCount and mateParam are shared by the
 * request, response and button handlers, and MateListManager.DisplayType decides which request,
 * labels and tabs apply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

using Dalsanix.Mate;

namespace Dalsanix.Mate {
/// <summary>
/// Inherits the request plumbing (CallbackFunction, CallApi, SendData, ApiBegin, ApiFinish) from
/// BaseDataAccess and expects a MateListManager on the same GameObject, which Awake fetches.
/// </summary>
public class DalsanixMateListDataAccess : BaseDataAccess
{
	#region const
	/// <summary>
	/// Server API names. Each request method assigns one of these to CallApi, and ReSearchList
	/// reuses whichever one was assigned last.
	/// </summary>
	private const string ApiNameMateList = "dalsanix_mate_list_api";
	private const string ApiNameMateRecommendList = "dalsanix_mate_recommend_list_api";
	private const string ApiNameMateIdSearch = "dalsanix_mate_id_search_api";
	private const string ApiNameMateRequestList = "dalsanix_mate_request_list_api";
	private const string ApiNameMateRequestWaitList = "dalsanix_mate_request_wait_list_api";
	private const string ApiNameMainMateList = "dalsanix_main_mate_list_api";
	private const string ApiNameAssistHistory = "dalsanix_mate_assist_history_api";
	private const string ApiNameMateItemRequest = "mate_item_request_api";
	private const string ApiNameMateItemSend = "mate_item_send_api";
	
	/// <summary>
	/// Method name that the ID-search submit button sends to mateListController, wired once in
	/// SetIdSearchButton.
	/// </summary>
	private const string FunctionNameOnIdSearchSubmitButton = "OnIdSearchSubmitButton";
	
	//通信の受け取りデータキー
	private const string ApiRecieveDataKeyId = "sns_id";
	private const string ApiRecieveDataKeyPetType = "pet_type";
	private const string ApiRecieveDataKeyRankId = "m_rank_id";
	private const string ApiRecieveDataKeyLastName = "last_name";
	private const string ApiRecieveDataKeyFirstName = "first_name";
	private const string ApiRecieveDataKeyLastLogin = "last_login";
	private const string ApiRecieveDataKeyLastGiftSendDate = "last_gift_send_date";
	private const string ApiRecieveDataKeyEnableSendMessage = "enable_send_message";
	private const string ApiRecieveDataKeyPageMax = "page_max";
	private const string ApiRecieveDataKeyMateCount = "mate_count";
	private const string ApiRecieveDataKeyMateListCount = "mate_list_count";
	private const string ApiRecieveDataKeyMateCountMax = "mate_count_max";
	private const string ApiRecieveDataKeyMateWaitCount = "mate_wait_count";
	/// <summary>
	/// Response keys. Each response handler reads the list, count, count-max, page-max and
	/// wait-count keys, while the row controllers receive each entry dictionary whole.
	/// </summary>
	private const string ApiRecieveDataKeyMRouteId = "m_route_id";
	
	// リソースパス
	private const string ResourcesPathPopUpWindowDNGUI = "Prefab/PopUpWindowDNGUI";
	/// <summary>
	/// Prefab paths under Resources. Each prefab is instantiated with
	/// Instantiate(Resources.Load(path)) and cast to GameObject, so a wrong path fails at that cast
	/// or at the first FindChild on the result.
	/// </summary>
	private const string ResourcesPathMateListBase = "Dalsanix/Mate/MateListBase";
	private const string ResourcesPathMateListObject = "Dalsanix/Mate/MateListObject";
	private const string ResourcesPathAssistHistoryObject = "Dalsanix/Mate/AssistHistoryListObject";
	private const string ResourcesPathButtonSortPanel = "Dalsanix/Mate/ButtonSortPanel";
	private const string ResourcesPathButtonSearchPanel = "Dalsanix/Mate/ButtonSearchPanel";
	private const string ResourcesPathMateSearchPanel = "Dalsanix/Mate/MateSearchPanel";
	private const string ResourcesPathFingerIconRight = "Prefab/FingerIconRight";
	private const string ResourcesPathMissionPopUpExchange = "RequestMission/RequestMissionPopUpExchangeItem";
	
	// リソース名
	private const string ResourceNameBtnFriendBase = "BtnFriendBase";
	/// <summary>
	/// Sprite names that mark tab state. ResetAllSortButton and ResetAllSearchButton give every tab
	/// the G variant, and SetActiveButton gives the selected tab the plain variant.
	/// </summary>
	private const string ResourceNameBtnFriendBaseG = "BtnFriendBaseG";
	private const string ResourceNameIconStatusChara = "IconStatusChara";
	
	// オブジェクト名
	private const string ObjectNameMateListController                   = "MateListController";
	/// <summary>
	/// Child names looked up with GameObject.Find or Transform.FindChild. They must match the scene
	/// and the prefab hierarchy exactly, or the lookups return null and the chained .gameObject or
	/// GetComponent calls throw.
	/// </summary>
	private const string ObjectNameMateListPanel                        = "MateListPanel";
	private const string ObjectNameNoMateLabel                          = "NoMateLabel";
	private const string ObjectNameDraggablePanel                       = "DraggablePanel";
	private const string ObjectNameGrid                                 = "Grid";
	private const string ObjectNameListLabel1                           = "ListLabel1";
	private const string ObjectNameListLabel2                           = "ListLabel2";
	private const string ObjectNamePagerPanel                           = "PagerPanel";
	private const string ObjectNamePager                                = "Pager";
	private const string ObjectNameMateCountPanel                       = "MateCountPanel";
	
	private const string ObjectNameSortFarmPointButton                  = "SortFarmPointButton";
	private const string ObjectNameSortHelpButton                       = "SortHelpButton";
	private const string ObjectNameSortLoginButton                      = "SortLoginButton";
	
	private const string ObjectNameSearchRecommendButton                = "SearchRecommendButton";
	private const string ObjectNameSearchIdButton                       = "SearchIdButton";
	private const string ObjectNameInputPanel                           = "InputPanel";
	private const string ObjectNameInput                               = "Input";
	private const string ObjectNameSearchButton                        = "SearchButton";
	private const string ObjectNameLabel                                = "Label";
	private const string ObjectNameMyIdPanel                            = "MyIdPanel";
	private const string ObjectNameCharaImage                           = "CharaImage";
	private const string ObjectNameCountLabel                           = "CountLabel";
	private const string ObjectNameTermLabel                            = "TermLabel";
	
	private const string ObjectNamePortalButton                         = "PortalButton";
	private const string ObjectNameYesButton                            = "YesButton";
	private const string ObjectNameNoButton                             = "NoButton";
	
	//受け取りデータキー
	private const string ApiRecieveDataKeyList                       = "list";
	
	/// <summary>
	/// On-screen texts. Each list heading is split into a first character (ListLabel1) and the rest
	/// (ListLabel2), and CreateMateListBase picks the pair by display type.
	/// </summary>
	private const string TextSearchButtonIdSearch                    = "探す";
	private const string TextSearchButtonInvite                      = "特典をもらう";
	private const string TextSuffixInviteCount                       = "人";
	private const string TextInviteInputDefault                      = "ここに入力してね";
	private const string TextListLabelMateList1                      = "遊";
	private const string TextListLabelMateList2                      = "びに行ってみよう！";
	private const string TextListLabelMateSearchList1                = "仲";
	private const string TextListLabelMateSearchList2                = "間を探そう！";
	private const string TextListLabelMateApplyList1                 = "申";
	private const string TextListLabelMateApplyList2                 = "請中の仲間だよ";
	private const string TextListLabelMateApproveList1               = "承";
	private const string TextListLabelMateApproveList2               = "認待ちの仲間だよ";
	private const string TextListLabelMainMateList1                  = "仲";
	private const string TextListLabelMainMateList2                  = "間を探そう！";
	private const string TextListLabelAssistHistoryList1             = "お";
	private const string TextListLabelAssistHistoryList2             = "手伝いしてくれたよ！";
	
	private const string TextNoAssistHistory                         = "お手伝い履歴はないよ";
	private const string TextNoMainMate                              = "本編仲間はいないよ";
	/// <summary>
	/// Shown by MateListApiFinish when a list comes back empty. MainMate and AssistHistory use
	/// their own empty texts instead.
	/// </summary>
	private const string TextDefaultNoMate                           = "イベント仲間申請して\n仲間を増やそう！";
	private const int MateListDisplayMaxCount                        = 10;
	#endregion
	
	#region variable
	// 仲間リスト管理クラス
	private MateListManager mateListManager;
	
	/// <summary>
	/// Scene object found in Awake. Every sort, search and ID-search button sends its messages
	/// here.
	/// </summary>
	private GameObject mateListController;
	private GameObject mateListPanel;
	private GameObject tabPanel;
	private GameObject noMateLabel;
	/// <summary>
	/// Instantiated list frame. It is created once in CreateMateListBase and then only reactivated,
	/// and its cached children below stay null until that first creation.
	/// </summary>
	private GameObject mateListBase;
	private GameObject draggablePanel;
	/// <summary>
	/// Parent of the row objects named Mate_00, Mate_01 and so on. The response handlers destroy
	/// and refill these rows.
	/// </summary>
	private GameObject grid;
	private GameObject pagerPanel;
	private GameObject pager;
	private GameObject mateCountPanel;
	
	// Transform,UIGrid,UIDraggablePanel
	private UIPanel uiDraggablePanel;
	private UILabel listLabel1;
	private UILabel listLabel2;
	private UILabel mateCountLabel;
	
	// CachedValue
	private Vector3 defaultLocalPosition;
	/// <summary>
	/// Scroll position and clip range captured when the list base is first built.
	/// CreateMateListBase restores both so that a new list starts scrolled to the top.
	/// </summary>
	private Vector4 defaultScrollListUIPanelclipRange;
	
	// ButtonSortPanel
	private GameObject buttonSortPanel;
	private UIButton sortFarmPointButton;
	private UIButton sortHelpButton;
	private UIButton sortLoginButton;
	private UISprite sortFarmPointButtonBackground;
	private UISprite sortHelpButtonBackground;
	private UISprite sortLoginButtonBackground;
	
	// ButtonSearchPanel
	private GameObject buttonSearchPanel;
	private UIButton searchRecommendButton;
	private UIButton searchIdButton;
	private UISprite searchRecommendButtonBackground;
	private UISprite searchIdButtonBackground;
	
	// MateSearchPanel
	private GameObject mateSearchPanel;
	private GameObject searchButton;
	
	// popUp関連
	private GameObject popUpWindow;
	private GameObject popUpItemPresent;
	private GameObject popUpMissionExchange;
	
	// Others
	private UILabel countLabel;
	private UILabel termLabel;
	
	//サイズ
	private Vector3 DefaultPetButtonSize = new Vector3(21,21,1);
	private Vector3 ActivePetButtonSize = new Vector3(16,16,1);
	
	private UISprite charaImage;
	
	// ソートタイプ
	// 「6=遊び回数順,7=お手伝い回数順,8=Sp遊び回数順,5=最終ログイン日順,99=招待コード検索」
	private int sortType = 1;
	
	// 検索条件タイプ
	// 「0=おすすめ,99=ID検索」
	private int searchConditionType;
	
	// 送信タイプ
	// 0=なし,1=(デフォルト)プレゼント,(2=プレソンチケ贈呈,3=銀チケトレード申請)
	private int sendType;
	
	// リクエストメイトID
	private int requestMateId;
	
	// リクエストアイテムID
	private int requestItemId;
	
	// 送信アイテムID
	private int sendItemId;
	
	// リクエストアイテム名
	private string requestItemName = string.Empty;
	
	// 送信アイテム名
	private string sendItemName = string.Empty;
	
	// 入力されたテキスト文字列
	private string inputText = string.Empty;
	
	// 招待コード
	private string inviteCode = string.Empty;
	
	/// <summary>
	/// Last response dictionary, or the restored trial-visit data. SaveTrialVisitData stores
	/// exactly this object.
	/// </summary>
	private IDictionary mateParam;
	
	/// <summary>
	/// Number of rows currently under grid. It is incremented by AddMateList and
	/// AddAssistHistoryList and reset to 0 by each handler after the old rows are destroyed, so it
	/// also bounds the Mate_NN names that the destroy loops search for.
	/// </summary>
	private int mateCount;
	
	/// <summary>
	/// 1-based page sent to the server and handed to the pager. The first request of each list type
	/// resets it to 1, and ReSearchList changes it only when given a positive page.
	/// </summary>
	private int selectPage;
	
	/// <summary>
	/// Object and method name that receive a SendMessage after a present or exchange request
	/// succeeds. They are set through SetCallBack, and a null object skips the call.
	/// </summary>
	private GameObject callBackObject;
	private string callBackFunctionName = string.Empty;
	#endregion
	
	#region Unity methods
	/// <summary>
	/// Finds the scene parts by name, so MateListController and MateListPanel (with a NoMateLabel
	/// child) must already exist when this component wakes. sortType is set to 6 here, which
	/// replaces the field initializer's 1, so the first list highlights the farm-point tab.
	/// </summary>
	private void Awake()
	{
		mateListController = GameObject.Find(ObjectNameMateListController).gameObject;
		mateListPanel = GameObject.Find(ObjectNameMateListPanel).gameObject;
		noMateLabel = mateListPanel.transform.FindChild(ObjectNameNoMateLabel).gameObject;
		
		sortType = 6;
		searchConditionType = 0;
		requestMateId = 0;
		requestItemId = 0;
		sendItemId = 0;
		
		// 仲間リスト管理クラス
		mateListManager = GetComponent<MateListManager>();
	}
	#endregion
	
	#region Api methods
	// 遊びに行く時のリストデータを取得
	public void MateListApi()
	{
		// Every paged list request starts again from page 1. Only ReSearchList changes the page
		// afterwards.
		selectPage = 1;
		
		// The tab panel is built or shown and the active tab highlighted before the request is
		// sent, so the tabs already show the chosen sort while the response is pending.
		CreateButtonSortPanel();
		SetSubButton();
		
		// Callback, API name and payload are assigned first and ApiBegin is called last, which is
		// the order every request method here follows.
		CallbackFunction = MateListApiFinish;
		CallApi = ApiNameMateList;
		SendData = new Dictionary<string, object>() {
			{"sort_type", sortType},
			{"page", selectPage}
		};
		ApiBegin();
	}
	
	// おすすめ仲間リストデータを取得
	public void MateRecommendListApi()
	{
		// The recommend list shows the search tabs instead of the sort tabs and sends only the
		// condition type, with no sort or page.
		CreateButtonSearchPanel();
		SetSubButton();
		CallbackFunction = MateListApiFinish;
		CallApi = ApiNameMateRecommendList;
		SendData = new Dictionary<string, object>() {
			{"search_condition_type", searchConditionType}
		};
		ApiBegin();
	}
	
	// ID検索時のリストデータを取得
	public void MateIdSearchApi()
	{
		// inputText is filled only by GetInputText and is cleared when the search panel is shown
		// again, so the ID sent is whatever GetInputText last read from the input label.
		CallbackFunction = MateIdSearchApiFinish;
		CallApi = ApiNameMateIdSearch;
		SendData = new Dictionary<string, object>() {
			{"friend_id", inputText}
		};
		ApiBegin();
	}
	
	// 申請中リストデータを取得
	public void MateRequestListApi()
	{
		// Same flow as MateListApi, only with the request-list API name.
		selectPage = 1;
		
		CreateButtonSortPanel();
		SetSubButton();
		
		CallbackFunction = MateListApiFinish;
		CallApi = ApiNameMateRequestList;
		
		SendData = new Dictionary<string, object>() {
			{"sort_type", sortType},
			{"page", selectPage}
		};
		ApiBegin();
	}
	
	// 承認待ちリストデータを取得
	public void MateRequestWaitListApi()
	{
		// Same flow as MateListApi, only with the request-wait-list API name.
		selectPage = 1;
		
		CreateButtonSortPanel();
		SetSubButton();
		
		CallbackFunction = MateListApiFinish;
		CallApi = ApiNameMateRequestWaitList;
		
		SendData = new Dictionary<string, object>() {
			{"sort_type", sortType},
			{"page", selectPage}
		};
		ApiBegin();
	}
	
	// 本編仲間リストデータを取得
	public void MainMateApi()
	{
		// Uses MainMateApiFinish so that an empty result shows the main-mate empty text instead of
		// the default one.
		selectPage = 1;
		
		CallbackFunction = MainMateApiFinish;
		CreateButtonSortPanel();
		SetSubButton();
		
		CallApi = ApiNameMainMateList;
		SendData = new Dictionary<string, object>() {
			{"sort_type", sortType},
			{"page", selectPage}
		};
		ApiBegin();
	}
	
	// お手伝い履歴リストを取得
	public void AssistHistoryApi()
	{
		// Uses AssistHistoryApiFinish, which builds assist-history rows and hides the mate count.
		selectPage = 1;
		
		CallbackFunction = AssistHistoryApiFinish;
		CreateButtonSortPanel();
		SetSubButton();
		
		CallApi = ApiNameAssistHistory;
		SendData = new Dictionary<string, object>() {
			{"sort_type", sortType},
			{"page", selectPage}
		};
		ApiBegin();
	}
	
	// SortTypeで再検索
	public void ReSearchList(int page = 0)
	{
		// A page of 0 or less keeps the current selectPage. For example, ReSearchList(3) requests
		// page 3, and a later ReSearchList() requests page 3 again.
		if(0 < page){
			selectPage = page;
		}
		
		// Default callback for display types outside the switch. CallApi is not reassigned, so the
		// request goes to whichever API the last list request set.
		CallbackFunction = MateListApiFinish;
		switch(mateListManager.DisplayType)
		{
		case MateListManager.ListDisplayType.Mate:
			CallbackFunction = MateListApiFinish;
			break;
		case MateListManager.ListDisplayType.MateSearch:
			CallbackFunction = MateListApiFinish;
			break;
		case MateListManager.ListDisplayType.MateApply:
			CallbackFunction = MateListApiFinish;
			break;
		case MateListManager.ListDisplayType.MateApprove:
			CallbackFunction = MateListApiFinish;
			break;
		case MateListManager.ListDisplayType.MainMate:
			CallbackFunction = MainMateApiFinish;
			break;
		case MateListManager.ListDisplayType.AssistHistory:
			CallbackFunction = AssistHistoryApiFinish;
			break;
		default:
			break;
		}
		// Sends both the sort type and the search condition type, whichever list is showing,
		// together with the page.
		SendData = new Dictionary<string, object>() {
			{"sort_type", sortType},
			{"search_condition_type", searchConditionType},
			{"page", selectPage}
		};
		ApiBegin();
	}
	
	// アイテム送信(プレゼント)
	public void MateItemSendApi()
	{
		// device_id comes from the device_uid PlayerPrefs key (GetString gives an empty string
		// when the key is missing). requestMateId is set through SetRequestMateId, and sendItemId
		// is the value held in the field at the time of the call.
		CallbackFunction = MateItemSendApiFinish;
		CallApi = ApiNameMateItemSend;
		SendData = new Dictionary<string, object>() {
			{"device_id", PlayerPrefs.GetString("device_uid")},
			{"mate_sns_id", requestMateId},
			{"send_item_id", sendItemId}
		};
		ApiBegin();
	}
	
	// アイテム交換リクエスト
	public void MateItemRequestApi()
	{
		// Exchange request. It carries the partner's id, the item asked for and the item offered,
		// read from the fields at the time of the call.
		CallbackFunction = MateItemRequestApiFinish;
		CallApi = ApiNameMateItemRequest;
		SendData = new Dictionary<string, object>() {
			{"device_id", PlayerPrefs.GetString("device_uid")},
			{"request_sns_id", requestMateId},
			{"request_item_id", requestItemId},
			{"send_item_id", sendItemId}
		};
		
		ApiBegin();
	}
	#endregion
	
	#region Create methods
	/// <summary>
	/// Builds the list frame on the first call and caches its children. Later calls only restore
	/// the saved scroll state and reactivate it. Either way the heading labels are cleared and then
	/// refilled for the current display type, and the pager is hidden only for MateSearch, which
	/// the response handlers check through pagerPanel.activeSelf.
	/// </summary>
	private void CreateMateListBase()
	{
		if(!mateListBase){
			mateListBase = (GameObject)Instantiate(Resources.Load(ResourcesPathMateListBase), Vector3.zero, Quaternion.identity);
			mateListBase.transform.parent = mateListPanel.transform;
			// Local z is taken from the parent panel's own local z minus 10. The sort, search and
			// ID-search panels use the same rule.
			mateListBase.transform.localPosition = new Vector3(0,0,mateListPanel.transform.localPosition.z - 10);
			mateListBase.transform.localScale = new Vector3(1,1,1);
			
			draggablePanel = mateListBase.transform.FindChild(ObjectNameDraggablePanel).gameObject;
			uiDraggablePanel = draggablePanel.GetComponent<UIPanel>();
			grid = draggablePanel.transform.FindChild(ObjectNameGrid).gameObject;
			defaultLocalPosition = draggablePanel.transform.localPosition;
			defaultScrollListUIPanelclipRange = uiDraggablePanel.clipRange;
			listLabel1 = mateListBase.transform.FindChild(ObjectNameListLabel1).GetComponent<UILabel>();
			listLabel2 = mateListBase.transform.FindChild(ObjectNameListLabel2).GetComponent<UILabel>();
			pagerPanel = mateListBase.transform.FindChild(ObjectNamePagerPanel).gameObject;
			pager = pagerPanel.transform.FindChild(ObjectNamePager).gameObject;
			mateCountPanel = mateListBase.transform.FindChild(ObjectNameMateCountPanel).gameObject;
			mateCountLabel	= mateCountPanel.transform.FindChild(ObjectNameCountLabel).GetComponent<UILabel>();
		}
		else{
			// Dragging moves the draggable panel and shifts its clip range, so both are reset to
			// the values cached at creation.
			draggablePanel.transform.localPosition = defaultLocalPosition;
			uiDraggablePanel.clipRange = defaultScrollListUIPanelclipRange;
			
			if(!mateListBase.activeSelf){
				mateListBase.SetActive(true);
			}
		}
		listLabel1.text = string.Empty;
		listLabel2.text = string.Empty;
		
		switch(mateListManager.DisplayType)
		{
		case MateListManager.ListDisplayType.Mate:
			listLabel1.text = TextListLabelMateList1;
			listLabel2.text = TextListLabelMateList2;
			pagerPanel.SetActive(true);
			break;
		case MateListManager.ListDisplayType.MateSearch:
			listLabel1.text = TextListLabelMateSearchList1;
			listLabel2.text = TextListLabelMateSearchList2;
			pagerPanel.SetActive(false);
			break;
		case MateListManager.ListDisplayType.MateApply:
			listLabel1.text = TextListLabelMateApplyList1;
			listLabel2.text = TextListLabelMateApplyList2;
			pagerPanel.SetActive(true);
			break;
		case MateListManager.ListDisplayType.MateApprove:
			listLabel1.text = TextListLabelMateApproveList1;
			listLabel2.text = TextListLabelMateApproveList2;
			pagerPanel.SetActive(true);
			break;
		case MateListManager.ListDisplayType.MainMate:
			listLabel1.text = TextListLabelMainMateList1;
			listLabel2.text = TextListLabelMainMateList2;
			pagerPanel.SetActive(true);
			break;
		case MateListManager.ListDisplayType.AssistHistory:
			listLabel1.text = TextListLabelAssistHistoryList1;
			listLabel2.text = TextListLabelAssistHistoryList2;
			pagerPanel.SetActive(true);
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Builds the sort tab panel once, pointing its three buttons at mateListController and caching
	/// their UIButton and background sprite. Later calls only reactivate it. The help-sort tab and
	/// the login tab's position are adjusted on every call because they depend on the current
	/// display type.
	/// </summary>
	private void CreateButtonSortPanel()
	{
		if(!buttonSortPanel){
			buttonSortPanel = (GameObject)Instantiate(Resources.Load(ResourcesPathButtonSortPanel), Vector3.zero, Quaternion.identity);
			// Forces layer 0 on the new panel.
			buttonSortPanel.layer = 0;
			buttonSortPanel.transform.parent = mateListPanel.transform;
			buttonSortPanel.transform.localPosition = new Vector3(0,0,mateListPanel.transform.localPosition.z - 10);
			buttonSortPanel.transform.localScale = new Vector3(1,1,1);
			
			GameObject buttonSortFarmPoint	= buttonSortPanel.transform.FindChild(ObjectNameSortFarmPointButton).gameObject;
			GameObject buttonSortHelp		= buttonSortPanel.transform.FindChild(ObjectNameSortHelpButton).gameObject;
			GameObject buttonSortLogin		= buttonSortPanel.transform.FindChild(ObjectNameSortLoginButton).gameObject;
			buttonSortFarmPoint.GetComponent<UIButtonMessage>().target	= mateListController;
			buttonSortHelp.GetComponent<UIButtonMessage>().target		= mateListController;
			buttonSortLogin.GetComponent<UIButtonMessage>().target		= mateListController;
			sortFarmPointButton				= buttonSortFarmPoint.GetComponent<UIButton>();
			sortHelpButton					= buttonSortHelp.GetComponent<UIButton>();
			sortLoginButton					= buttonSortLogin.GetComponent<UIButton>();
			sortFarmPointButtonBackground	= buttonSortFarmPoint.GetComponentInChildren<UISprite>();
			sortHelpButtonBackground		= buttonSortHelp.GetComponentInChildren<UISprite>();
			sortLoginButtonBackground		= buttonSortLogin.GetComponentInChildren<UISprite>();
			
			// swfと切り替わりが分かりやすい様にするステージ別名前変更
			UILabel labelSortFarmPoint = buttonSortFarmPoint.GetComponentInChildren<UILabel>();
			// Stage type 1 in PlayerPrefs switches the farm-point tab label to the Sp variant. The
			// same check picks sortType 8 instead of 6 in the farm-point handlers. The label is
			// set only at creation, so a stage change while the panel exists keeps the old label.
			if(PlayerPrefs.HasKey("dalsanix_play_stage_type") && 1 == PlayerPrefs.GetInt("dalsanix_play_stage_type")){
				// フォーチュン
				labelSortFarmPoint.text = "Sp収穫pt順";
			}
			else{
				labelSortFarmPoint.text = "収穫pt順";
			}
		}
		else{
			buttonSortPanel.SetActive(true);
		}
		
		// Mate and AssistHistory lists show the help-sort tab, and the login tab sits below it at
		// y = -90. Other lists hide the help tab and move the login tab up to y = -30 to fill the
		// gap.
		if(MateListManager.ListDisplayType.Mate == mateListManager.DisplayType || 
			MateListManager.ListDisplayType.AssistHistory == mateListManager.DisplayType
			){
			sortHelpButton.gameObject.SetActive(true);
			sortLoginButton.transform.localPosition = new Vector3(-260,-90,0);
		}
		else{
			sortHelpButton.gameObject.SetActive(false);
			sortLoginButton.transform.localPosition = new Vector3(-260,-30,0);
		}
	}
	
	/// <summary>
	/// Builds the recommend and ID-search tabs once and routes their button messages to
	/// mateListController. Later calls only reactivate the panel. The cached buttons must exist
	/// before SetSearchButton runs, because ResetAllSearchButton does not check for null.
	/// </summary>
	private void CreateButtonSearchPanel()
	{
		if(!buttonSearchPanel){
			buttonSearchPanel = (GameObject)Instantiate(Resources.Load(ResourcesPathButtonSearchPanel), Vector3.zero, Quaternion.identity);
			buttonSearchPanel.transform.parent = mateListPanel.transform;
			buttonSearchPanel.transform.localPosition = new Vector3(0,0,mateListPanel.transform.localPosition.z - 10);
			buttonSearchPanel.transform.localScale = new Vector3(1,1,1);
			
			GameObject buttonSearchRecommend	= buttonSearchPanel.transform.FindChild(ObjectNameSearchRecommendButton).gameObject;
			GameObject buttonSearchId			= buttonSearchPanel.transform.FindChild(ObjectNameSearchIdButton).gameObject;
			buttonSearchRecommend.GetComponent<UIButtonMessage>().target		= mateListController;
			buttonSearchId.GetComponent<UIButtonMessage>().target				= mateListController;
			searchRecommendButton				= buttonSearchRecommend.GetComponent<UIButton>();
			searchIdButton						= buttonSearchId.GetComponent<UIButton>();
			searchRecommendButtonBackground		= buttonSearchRecommend.GetComponentInChildren<UISprite>();
			searchIdButtonBackground			= buttonSearchId.GetComponentInChildren<UISprite>();
		}
		else{
			buttonSearchPanel.SetActive(true);
		}
	}
	
	/// <summary>
	/// The ID-search panel is offset 60 units to the right. When it is shown again, the input label
	/// is reset to the prompt text and inputText is cleared so an old ID is not sent. A freshly
	/// instantiated panel keeps the prefab's own label text.
	/// </summary>
	private void CreateMateSearchPanel()
	{
		if(!mateSearchPanel){
			mateSearchPanel = (GameObject)Instantiate(Resources.Load(ResourcesPathMateSearchPanel), Vector3.zero, Quaternion.identity);
			mateSearchPanel.transform.parent = mateListPanel.transform;
			mateSearchPanel.transform.localPosition = new Vector3(60,0,mateListPanel.transform.localPosition.z - 10);
			mateSearchPanel.transform.localScale = new Vector3(1,1,1);
		}
		else{
			mateSearchPanel.SetActive(true);
			(
				mateSearchPanel.transform.FindChild(ObjectNameInputPanel).transform.FindChild(ObjectNameInput)
			).GetComponentInChildren<UILabel>().text = TextInviteInputDefault;
			inputText = string.Empty;
		}
	}
	#endregion
	
	/// <summary>
	/// Hides every optional part before a new request or tab change. The lazily built parts are
	/// checked because they may not exist yet, while noMateLabel is found in Awake and is used
	/// directly.
	/// </summary>
	private void ResetParts()
	{
		if(mateListBase){
			mateListBase.SetActive(false);
		}
		if(buttonSortPanel){
			buttonSortPanel.SetActive(false);
		}
		if(buttonSearchPanel){
			buttonSearchPanel.SetActive(false);
		}
		if(mateSearchPanel){
			mateSearchPanel.SetActive(false);
		}
		noMateLabel.SetActive(false);
	}
	
	#region Receive data operetions
	// 未使用 - 呼び先で ApiBegin(true) とすれば有効
	protected override void ApiFinish (IDictionary receiveData)
	{
	}
	
	/// <summary>
	/// Handles the mate, recommend, request and request-wait lists, and also ReSearchList for those
	/// types. A null response is ignored. Otherwise balances are stored, old rows destroyed, and
	/// either new rows are built with the count, pager and grid updated, or the frame is hidden and
	/// the empty text shown. The wait-list badge is updated in both cases.
	/// </summary>
	private void MateListApiFinish(IDictionary receiveData)
	{
		if(null != receiveData){
			// Converting through double and then casting truncates toward zero, so numbers that
			// arrive as doubles, longs or numeric strings all work. For example, 12.0 is stored as
			// 12.
			PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receiveData ["ticket_count"]));
			PlayerPrefs.SetInt("appli_point", (int)Convert.ToDouble(receiveData ["appli_point"]));
			PlayerPrefs.SetInt("dalsanix_farm_effect_point",	Convert.ToInt32(receiveData["total_farm_point"]));
			// Asks the BaseWindowController scene object to refresh its status display after the
			// PlayerPrefs values change.
			GameObject
				.Find("BaseWindowController")
					.SendMessage("StatusUpdate");
			
			// Convert.ToString turns a missing or null value into an empty string, so the stored
			// invite code is replaced only when the response carries a non-empty one.
			string _inviteCode = Convert.ToString(receiveData["invite_code_display"]);
			if(!string.IsNullOrEmpty(_inviteCode)){
				inviteCode = _inviteCode;
			}
			
			mateParam = receiveData;
			// Grid内のGameObjectをDestroyしておく
			if(0 < mateCount && null != grid){
				for(int i=0; i < mateCount ; i++){
					// Rows are found by the same zero-padded names AddMateList gives them. With
					// mateCount 12 the loop looks for Mate_00 through Mate_11. The padding also
					// keeps the sorted grid in creation order up to index 99.
					if(grid.transform.FindChild("Mate_" + i.ToString("D2"))){
						Destroy(grid.transform.FindChild("Mate_" + i.ToString("D2")).gameObject);
					}
				}
			}
			// Reset before the new rows are added so that their names start again at Mate_00.
			mateCount = 0;
			
			// The list value is cast to IList. A missing key leaves it null, and the code then
			// takes the empty branch.
			IList resultTime = (IList)mateParam[ApiRecieveDataKeyList];
			if(null != resultTime && 0 < resultTime.Count){
				CreateMateListBase();
				
				AotSafe.ForEach<IDictionary>(resultTime, (IDictionary mateData) =>{
						// 仲間情報を追加
						AddMateList(mateData);
				});
				
				// Mate数をラベル表示
				mateCountLabel.transform.parent.gameObject.SetActive(true);
				// Shows count over maximum. For example, mate_count 12 and mate_count_max 50 give
				// 12/50.
				mateCountLabel.text = Convert.ToString(mateParam[ApiRecieveDataKeyMateCount]) + "/" + Convert.ToString(mateParam[ApiRecieveDataKeyMateCountMax]);
				
				// ページャーの最大ページ数
				int pageMax = Convert.ToInt16(mateParam[ApiRecieveDataKeyPageMax]);
				// The pager is updated only when CreateMateListBase left the pager panel active,
				// so the MateSearch display skips it. Start is sent first, then the page maximum,
				// then selectPage, and setPagerInfo last.
				if(pagerPanel && pagerPanel.activeSelf){
					pager.SendMessage("Start");
					pager.SendMessage("setMaxPage", pageMax);
					pager.SendMessage("setCurrentPage", selectPage);
					pager.SendMessage("setPagerInfo");
				}
				
				// リストデータ整形
				UIGrid gridCmp = grid.GetComponent<UIGrid>();
				// Marks the grid to sort and lay out the new rows.
				gridCmp.sorted			= true;
				gridCmp.repositionNow	= true;
				
				if(noMateLabel && noMateLabel.activeSelf){
					noMateLabel.SetActive(false);
				}
				
			}
			else{
				if(mateListBase && mateListBase.activeSelf){
					mateListBase.SetActive(false);
				}
				// The empty text is set only when the label was hidden. A label that is already
				// showing keeps whatever text it had.
				if(noMateLabel && !noMateLabel.activeSelf){
					noMateLabel.SetActive(true);
					
					noMateLabel.GetComponent<UILabel>().text = TextDefaultNoMate;
				}
			}
			
			// バッジ表示
			int applyCount = Convert.ToInt32(mateParam[ApiRecieveDataKeyMateWaitCount]);
			// Convert.ToInt32 of a missing value gives 0, which is then passed to BadgeUpdate.
			mateListManager.BadgeUpdate(applyCount);
		}
	}
	
	/// <summary>
	/// Response to an ID search. It builds rows like MateListApiFinish but hides the ID-search
	/// panel first and has no pager or badge step. An empty result asks MateListManager for its
	/// not-found popup and leaves the current view as it is. The tab highlight is refreshed before
	/// the null check, so it runs even on a null response.
	/// </summary>
	private void MateIdSearchApiFinish(IDictionary receiveData)
	{
		// ボタン表示を押下されたボタンにハイライト
		SetSortButton();
		
		if(null != receiveData){
			PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receiveData ["ticket_count"]));
			PlayerPrefs.SetInt("dalsanix_farm_effect_point",	Convert.ToInt32(receiveData["total_farm_point"]));
			
			mateParam = receiveData;
			// Grid内のGameObjectをDestroyしておく
			if(0 < mateCount && null != grid){
				for(int i=0; i < mateCount ; i++){
					if(grid.transform.FindChild("Mate_" + i.ToString("D2"))){
						Destroy(grid.transform.FindChild("Mate_" + i.ToString("D2")).gameObject);
					}
				}
			}
			mateCount = 0;
			
			IList resultTime = (IList)mateParam[ApiRecieveDataKeyList];
			if(null != resultTime && 0 < resultTime.Count){
				// Requires the ID-search panel to exist, which is the case once OnSearchIdButton
				// has created it.
				mateSearchPanel.SetActive(false);
				CreateMateListBase();
				
				AotSafe.ForEach<IDictionary>(resultTime, (IDictionary mateData) =>{
						// 仲間情報を追加
						AddMateList(mateData);
				});
				
				// Mate数をラベル表示
				mateCountLabel.transform.parent.gameObject.SetActive(true);
				mateCountLabel.text = Convert.ToString(mateParam[ApiRecieveDataKeyMateCount]) + "/" + Convert.ToString(mateParam[ApiRecieveDataKeyMateCountMax]);
				
				// リストデータ整形
				UIGrid gridCmp = grid.GetComponent<UIGrid>();
				gridCmp.sorted			= true;
				gridCmp.repositionNow	= true;
				
				noMateLabel.SetActive(false);
			}
			else{
				// ポップアップ表示
				mateListManager.DisplayPopUpWindowMateNotExists();
			}
		}
	}
	
	/// <summary>
	/// Same flow as MateListApiFinish. The only difference is the main-mate empty text when the
	/// list comes back empty.
	/// </summary>
	private void MainMateApiFinish(IDictionary receiveData)
	{
		if(null != receiveData){
			PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receiveData ["ticket_count"]));
			PlayerPrefs.SetInt("appli_point", (int)Convert.ToDouble(receiveData ["appli_point"]));
			PlayerPrefs.SetInt("dalsanix_farm_effect_point",	Convert.ToInt32(receiveData["total_farm_point"]));
			GameObject
				.Find("BaseWindowController")
					.SendMessage("StatusUpdate");
			
			string _inviteCode = Convert.ToString(receiveData["invite_code_display"]);
			if(!string.IsNullOrEmpty(_inviteCode)){
				inviteCode = _inviteCode;
			}
			
			mateParam = receiveData;
			// Grid内のGameObjectをDestroyしておく
			if(0 < mateCount && null != grid){
				for(int i=0; i < mateCount ; i++){
					if(grid.transform.FindChild("Mate_" + i.ToString("D2"))){
						Destroy(grid.transform.FindChild("Mate_" + i.ToString("D2")).gameObject);
					}
				}
			}
			mateCount = 0;
			
			IList resultTime = (IList)mateParam[ApiRecieveDataKeyList];
			if(null != resultTime && 0 < resultTime.Count){
				CreateMateListBase();
				
				AotSafe.ForEach<IDictionary>(resultTime, (IDictionary mateData) =>{
						// 仲間情報を追加
						AddMateList(mateData);
				});
				
				// Mate数をラベル表示
				mateCountLabel.transform.parent.gameObject.SetActive(true);
				mateCountLabel.text = Convert.ToString(mateParam[ApiRecieveDataKeyMateCount]) + "/" + Convert.ToString(mateParam[ApiRecieveDataKeyMateCountMax]);
				
				// ページャーの最大ページ数
				int pageMax = Convert.ToInt16(mateParam[ApiRecieveDataKeyPageMax]);
				if(pagerPanel && pagerPanel.activeSelf){
					pager.SendMessage("Start");
					pager.SendMessage("setMaxPage", pageMax);
					pager.SendMessage("setCurrentPage", selectPage);
					pager.SendMessage("setPagerInfo");
				}
				
				// リストデータ整形
				UIGrid gridCmp = grid.GetComponent<UIGrid>();
				gridCmp.sorted			= true;
				gridCmp.repositionNow	= true;
				
				if(noMateLabel && noMateLabel.activeSelf){
					noMateLabel.SetActive(false);
				}
				
			}
			else{
				if(mateListBase && mateListBase.activeSelf){
					mateListBase.SetActive(false);
				}
				if(noMateLabel && !noMateLabel.activeSelf){
					noMateLabel.SetActive(true);
					noMateLabel.GetComponent<UILabel>().text = TextNoMainMate;
				}
			}
			
			// バッジ表示
			int applyCount = Convert.ToInt32(mateParam[ApiRecieveDataKeyMateWaitCount]);
			mateListManager.BadgeUpdate(applyCount);
		}
	}
	
	/// <summary>
	/// Same flow as MateListApiFinish, except that rows come from the assist-history prefab, the
	/// mate count label is hidden, and the assist-history empty text is used.
	/// </summary>
	private void AssistHistoryApiFinish(IDictionary receiveData)
	{
		if(null != receiveData){
			PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receiveData ["ticket_count"]));
			PlayerPrefs.SetInt("appli_point", (int)Convert.ToDouble(receiveData ["appli_point"]));
			PlayerPrefs.SetInt("dalsanix_farm_effect_point",	Convert.ToInt32(receiveData["total_farm_point"]));
			GameObject
				.Find("BaseWindowController")
					.SendMessage("StatusUpdate");
			
			string _inviteCode = Convert.ToString(receiveData["invite_code_display"]);
			if(!string.IsNullOrEmpty(_inviteCode)){
				inviteCode = _inviteCode;
			}
			mateParam = receiveData;
			// Grid内のGameObjectをDestroyしておく
			if(0 < mateCount && null != grid){
				for(int i=0; i < mateCount ; i++){
					if(grid.transform.FindChild("Mate_" + i.ToString("D2"))){
						Destroy(grid.transform.FindChild("Mate_" + i.ToString("D2")).gameObject);
					}
				}
			}
			mateCount = 0;
			
			IList resultTime = (IList)mateParam[ApiRecieveDataKeyList];
			if(null != resultTime && 0 < resultTime.Count){
				CreateMateListBase();
				AotSafe.ForEach<IDictionary>(resultTime, (IDictionary mateData) =>{
						// 仲間情報を追加
						AddAssistHistoryList(mateData);
				});
				
				// Mate数をラベル非表示
				mateCountLabel.transform.parent.gameObject.SetActive(false);
				
				// ページャーの最大ページ数
				int pageMax = Convert.ToInt16(mateParam[ApiRecieveDataKeyPageMax]);
				if(pagerPanel && pagerPanel.activeSelf){
					pager.SendMessage("Start");
					pager.SendMessage("setMaxPage", pageMax);
					pager.SendMessage("setCurrentPage", selectPage);
					pager.SendMessage("setPagerInfo");
				}
				
				// リストデータ整形
				UIGrid gridCmp = grid.GetComponent<UIGrid>();
				gridCmp.sorted			= true;
				gridCmp.repositionNow	= true;
				
				if(noMateLabel && noMateLabel.activeSelf){
					noMateLabel.SetActive(false);
				}
				
			}
			else{
				if(mateListBase && mateListBase.activeSelf){
					mateListBase.SetActive(false);
				}
				if(noMateLabel && !noMateLabel.activeSelf){
					noMateLabel.SetActive(true);
					noMateLabel.GetComponent<UILabel>().text = TextNoAssistHistory;
				}
			}
			
			// バッジ表示
			int applyCount = Convert.ToInt32(mateParam[ApiRecieveDataKeyMateWaitCount]);
			mateListManager.BadgeUpdate(applyCount);
		}
	}
	
	/// <summary>
	/// Runs only for a non-null response. The popup is closed first, then the registered callback
	/// is sent, and only after that is this whole GameObject destroyed, so the callback runs while
	/// this component still exists. popUpWindow must already exist, which the present popup
	/// ensures.
	/// </summary>
	private void MateItemSendApiFinish(IDictionary receiveData)
	{
		if(null != receiveData){
			PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receiveData ["ticket_count"]));
			PlayerPrefs.SetInt("dalsanix_farm_effect_point",	Convert.ToInt32(receiveData["total_farm_point"]));
			
			// ポップアップ閉じる
			popUpWindow.SendMessage("Close");
			// 呼び出し元のファンクションがあれば実行
			if(null != callBackObject){
				callBackObject.SendMessage(callBackFunctionName);
			}
			Close();
		}
	}
	
	/// <summary>
	/// Same completion sequence as MateItemSendApiFinish, for the exchange popup.
	/// </summary>
	private void MateItemRequestApiFinish(IDictionary receiveData)
	{
		if(null != receiveData){
			PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receiveData ["ticket_count"]));
			PlayerPrefs.SetInt("dalsanix_farm_effect_point",	Convert.ToInt32(receiveData["total_farm_point"]));
			
			// ポップアップ閉じる
			popUpWindow.SendMessage("Close");
			// 呼び出し元のファンクションがあれば実行
			if(null != callBackObject){
				callBackObject.SendMessage(callBackFunctionName);
			}
			Close();
		}
	}
	#endregion
	
	#region AddScrollList
	/// <summary>
	/// Instantiates one row under grid, names it Mate_ plus the two-digit mateCount, and passes the
	/// entry dictionary and MateListManager to its MateObjectController. mateCount is incremented
	/// afterward, so the name and the later destroy loop stay in step.
	/// </summary>
	private void AddMateList(IDictionary mate)
	{
		GameObject AddObject = (GameObject)Instantiate(Resources.Load(ResourcesPathMateListObject), Vector3.zero, Quaternion.identity);
		AddObject.name = "Mate_" + mateCount.ToString("D2");
		AddObject.transform.parent = grid.transform;
		// Rows sit 1 unit below the grid's own local z, and the UIGrid positions them once
		// repositionNow is set.
		AddObject.transform.localPosition = new Vector3(0,0,grid.transform.localPosition.z - 1);
		AddObject.transform.localScale = new Vector3(1,1,1);
		
		AddObject.GetComponent<MateObjectController>().SetParam(mate, mateListManager);
		
		mateCount ++;
	}
	
	/// <summary>
	/// Same as AddMateList but with the assist-history prefab and its controller. It shares the
	/// Mate_NN names and mateCount, so the same destroy loops also clear these rows.
	/// </summary>
	private void AddAssistHistoryList(IDictionary mate)
	{
		GameObject AddObject = (GameObject)Instantiate(Resources.Load(ResourcesPathAssistHistoryObject), Vector3.zero, Quaternion.identity);
		AddObject.name = "Mate_" + mateCount.ToString("D2");
		AddObject.transform.parent = grid.transform;
		AddObject.transform.localPosition = new Vector3(0,0,grid.transform.localPosition.z - 1);
		AddObject.transform.localScale = new Vector3(1,1,1);
		
		AddObject.GetComponent<AssistHistoryObjectController>().SetParam(mate, mateListManager);
		
		mateCount ++;
	}
	#endregion
	
	// ボタン表示を押下されたボタンにハイライト
	private void SetSubButton()
	{
		// The MateSearch display highlights the search tabs. Every other display highlights the
		// sort tabs.
		if(MateListManager.ListDisplayType.MateSearch == mateListManager.DisplayType){
			SetSearchButton();
		}
		else{
			SetSortButton();
		}
	}
	
	/// <summary>
	/// All sort tabs are reset and then the one matching sortType is locked as the selected tab, so
	/// pressing the current sort again does nothing. Both 6 and 8 map to the farm-point tab. Any
	/// value not listed, such as 99, leaves every tab selectable.
	/// </summary>
	public void SetSortButton()
	{
		ResetAllSortButton();		
		switch(sortType)
		{
		case 6:
		case 8:
			if(null != sortFarmPointButton){
				SetActiveButton(sortFarmPointButton, sortFarmPointButtonBackground);
			}
			break;
		case 7:
			if(null != sortHelpButton){
				SetActiveButton(sortHelpButton, sortHelpButtonBackground);
			}
			break;
		case 5:
			if(null != sortLoginButton){
				SetActiveButton(sortLoginButton, sortLoginButtonBackground);
			}
			break;
		}
	}
	
	/// <summary>
	/// Condition 0 selects the recommend tab and 99 selects the ID tab. Any other value leaves both
	/// selectable. Needs the search panel to have been built.
	/// </summary>
	public void SetSearchButton()
	{
		ResetAllSearchButton();		
		switch(searchConditionType)
		{
		case 0:
			SetActiveButton(searchRecommendButton, searchRecommendButtonBackground);
			break;
		case 99:
			SetActiveButton(searchIdButton, searchIdButtonBackground);
			break;
		}
	}
	
	/// <summary>
	/// Each sort button is checked for null because the sort panel may not exist yet. Reset tabs
	/// become clickable again and get the G sprite.
	/// </summary>
	private void ResetAllSortButton()
	{
		if(null != sortFarmPointButton){
			sortFarmPointButton.isEnabled							= true;
			sortFarmPointButton.GetComponent<Collider>().enabled	= true;
			sortFarmPointButtonBackground.spriteName				= ResourceNameBtnFriendBaseG;
		}

		if(null != sortHelpButton){
			sortHelpButton.isEnabled						= true;
			sortHelpButton.GetComponent<Collider>().enabled	= true;
			sortHelpButtonBackground.spriteName				= ResourceNameBtnFriendBaseG;
		}

		if(null != sortLoginButton){
			sortLoginButton.isEnabled							= true;
			sortLoginButton.GetComponent<Collider>().enabled	= true;
			sortLoginButtonBackground.spriteName				= ResourceNameBtnFriendBaseG;
		}
	}
	
	/// <summary>
	/// No null checks, so CreateButtonSearchPanel must have run before this.
	/// </summary>
	private void ResetAllSearchButton()
	{
		searchRecommendButton.isEnabled							= true;
		searchRecommendButton.GetComponent<Collider>().enabled	= true;
		searchRecommendButtonBackground.spriteName				= ResourceNameBtnFriendBaseG;
		
		searchIdButton.isEnabled							= true;
		searchIdButton.GetComponent<Collider>().enabled	= true;
		searchIdButtonBackground.spriteName				= ResourceNameBtnFriendBaseG;
	}
	
	// button のオブジェクト, スプライトを渡す
	private void SetActiveButton(UIButton button, UISprite sprite)
	{
		// Disables the selected button component and its collider so it stops taking clicks, and
		// switches its background to the plain sprite.
		button.enabled							= false;
		button.GetComponent<Collider>().enabled	= false;
		sprite.spriteName						= ResourceNameBtnFriendBase;
	}
	
	// 未使用
	private void SetSortButtonEnabledFalse()
	{
		// Disables all three sort tabs and their colliders, with no null checks.
		sortFarmPointButton.enabled					= false;
		sortFarmPointButton.GetComponent<Collider>().enabled	= false;

		sortHelpButton.enabled						= false;
		sortHelpButton.GetComponent<Collider>().enabled	= false;

		sortLoginButton.enabled						= false;
		sortLoginButton.GetComponent<Collider>().enabled	= false;
	}
	
	#region Events
	/// <summary>
	/// The target and method name receive a SendMessage after a successful present or exchange
	/// request, just before this object destroys itself.
	/// </summary>
	public void SetCallBack(GameObject callObject, string callFunctionName)
	{
		callBackObject = callObject;
		callBackFunctionName = callFunctionName;
	}
	#endregion
	
	#region Getter,Setter
	/// <summary>
	/// sendType is never assigned in this class, so it keeps its default of 0.
	/// </summary>
	public int GetSendType()
	{
		return sendType;
	}
	
	// リクエストメイトID
	public void SetRequestMateId(int mateId)
	{
		// The partner id sent by both MateItemSendApi and MateItemRequestApi.
		requestMateId = mateId;
	}
	#endregion
	
	#region PopUp
	// プレゼント送信ポップアップ表示
	public void DisplayPresentPopUp(IDictionary mateData)
	{
		// ポップアップウィンドウがない場合は生成、あれば表示
		if(!popUpWindow){
			// The popup window is created once under the scene object named Anchor and reused. Its
			// content is instantiated again on every call.
			popUpWindow = (GameObject)Instantiate(Resources.Load(ResourcesPathPopUpWindowDNGUI), Vector3.zero, Quaternion.identity);
			popUpWindow.layer = 0;
			popUpWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
			popUpWindow.transform.localPosition = new Vector3(0,0,-250);
			popUpWindow.transform.localScale = new Vector3(1, 1, 1);
		}
		
		// ポップアップ生成
		popUpItemPresent = (GameObject)Instantiate(Resources.Load("Item/ItemGiftWindow"), Vector3.zero, Quaternion.identity);
		// Layer 0 is forced on the popup content.
		popUpItemPresent.layer = 0; // これ未設定だと表示がおかしくなるぜ
		popUpItemPresent.transform.parent = popUpWindow.gameObject.transform;
		popUpItemPresent.transform.localPosition = new Vector3(0,0,-2);
		popUpItemPresent.transform.localScale = new Vector3(1, 1, 1);
		
		// メイト名
		//スペースを入れ、FirstNameをつける
		string mateName = (string)mateData[ApiRecieveDataKeyLastName] + " " + (string)mateData[ApiRecieveDataKeyFirstName];
		//贈るアイテム名
		
		UILabel giftItemLabel = popUpItemPresent.transform.FindChild("GiftItemLabel").gameObject.GetComponent<UILabel>();
		// The markup colours the name and item pink and the connecting words brown. The name is
		// last_name, a space, then first_name, cast straight to string from the entry.
		giftItemLabel.text = String.Format("[f7398e]{0}さん[5c4a54]に[f7398e]「{1}」[5c4a54]を\n贈りますか？", mateName, sendItemName);
		//贈るアイテム画像
		GameObject giftItemImage = popUpItemPresent.transform.FindChild("GiftItemImage").gameObject;
		//画像DLパス
		string imgUrl = "http://img.example/data/self_items/" + sendItemId + "_thumb.png";
		// The start and end positions are the same value, so the image stays at the slot's current
		// position and scale.
		Vector3 imgOriginalPos = new Vector3(
			giftItemImage.transform.localPosition.x, 
			giftItemImage.transform.localPosition.y,
			giftItemImage.transform.localPosition.z
		);
		Vector3 imgresultPos = imgOriginalPos;
		Vector3 imgOriginalScale = giftItemImage.transform.localScale;
		// The thumbnail loads in a coroutine on this component, so destroying this GameObject
		// stops a download that is still running.
		StartCoroutine(NGUIImageSetter.
			ImgSetUrl(imgUrl, giftItemImage, imgOriginalPos, imgresultPos, imgOriginalScale));
		
		// ボタンイベントの設定
		popUpItemPresent.transform.FindChild("GiftSendButton").GetComponent<UIButtonMessage>().target		= gameObject;
		popUpItemPresent.transform.FindChild("GiftSendButton").GetComponent<UIButtonMessage>().functionName	= "OnPresentSendButton";
		popUpItemPresent.transform.FindChild("GiftCancelButton").GetComponent<UIButtonMessage>().target		= gameObject;
		popUpItemPresent.transform.FindChild("GiftCancelButton").GetComponent<UIButtonMessage>().functionName	= "OnPresentCancelButton";

		// The content is passed to the window first, then sized, then shown.
		popUpWindow.SendMessage("PUGameObject", popUpItemPresent);
		popUpWindow.SendMessage("SetSize", "Large");
		popUpWindow.SendMessage("Active", true);
	}
	
	// 交換ポップアップ表示
	public void DisplayExchangePopUp(IDictionary mateData)
	{
		// ポップアップウィンドウがない場合は生成、あれば表示
		if(!popUpWindow){
			popUpWindow = (GameObject)Instantiate(Resources.Load(ResourcesPathPopUpWindowDNGUI), Vector3.zero, Quaternion.identity);
			popUpWindow.layer = 0;
			popUpWindow.transform.parent = GameObject.Find("Anchor").gameObject.transform;
			popUpWindow.transform.localPosition = new Vector3(0,0,-250);
			popUpWindow.transform.localScale = new Vector3(1, 1, 1);
		}
		
		// Thumbnail of the requested item, built from requestItemId and passed to the exchange
		// content together with both item ids and names.
		string imgUrl = "http://img.example/data/self_items/" + requestItemId + "_thumb.png";
		
		// ポップアップ生成
		popUpMissionExchange = (GameObject)Instantiate(Resources.Load(ResourcesPathMissionPopUpExchange), Vector3.zero, Quaternion.identity);
		
		// Layer 0 is forced here, as for the present popup.
		popUpMissionExchange.layer = 0; // これ未設定だと表示がおかしくなるぜ
		popUpMissionExchange.transform.parent = popUpWindow.gameObject.transform;
		popUpMissionExchange.transform.localPosition = new Vector3(0,0,-2);
		popUpMissionExchange.transform.localScale = new Vector3(1, 1, 1);
		// The exchange content receives the entry and both items and fills its own labels and
		// image.
		popUpMissionExchange.GetComponent<RequestMissionPopUpExchangeItem>().SetParam(mateData, sendItemId, sendItemName, requestItemId, requestItemName, imgUrl);
		
		// ボタンイベントの設定
		popUpMissionExchange.GetComponentInChildren<UIButtonMessage>().target		= gameObject;
		// Only the first UIButtonMessage found under the content is pointed at
		// OnExchangeSendButton.
		popUpMissionExchange.GetComponentInChildren<UIButtonMessage>().functionName= "OnExchangeSendButton";

		popUpWindow.SendMessage("PUGameObject", popUpMissionExchange);
		popUpWindow.SendMessage("SetSize", "Large");
		popUpWindow.SendMessage("Active", true);
	}
	#endregion
	
	/// <summary>
	/// Destroys this whole GameObject, including this component and any coroutines it started.
	/// </summary>
	public void Close()
	{
		Destroy(gameObject);
	}
	
	#region PopUp Button Events
	// アイテム送信ポップアップの送信ボタン押下
	public void OnPresentSendButton()
	{
		// 送信API
		MateItemSendApi();
	}
	
	// アイテム送信ポップアップのキャンセルボタン押下
	public void OnPresentCancelButton()
	{
		// ポップアップ消す
		popUpWindow.SendMessage("Close");
	}
	
	// 交換ポップアップの送信ボタン押下
	public void OnExchangeSendButton()
	{
		// 送信API
		MateItemRequestApi();
	}
	#endregion
	
	#region ListButton Events
	/// <summary>
	/// Restarts the current list with the farm-point sort, using 8 for stage type 1 and 6
	/// otherwise. MateSearch has no case, so for that display this only hides the parts and changes
	/// sortType.
	/// </summary>
	public void DefaultSearch()
	{
		ResetParts();
		
		if(PlayerPrefs.HasKey("dalsanix_play_stage_type") && PlayerPrefs.GetInt("dalsanix_play_stage_type") == 1){
			sortType = 8;
		}
		else{
			sortType = 6;
		}
		
		switch(mateListManager.DisplayType)
		{
		case MateListManager.ListDisplayType.Mate:
			MateListApi();
			break;
		case MateListManager.ListDisplayType.MateApply:
			MateRequestListApi();
			break;
		case MateListManager.ListDisplayType.MateApprove:
			MateRequestWaitListApi();
			break;
		case MateListManager.ListDisplayType.MainMate:
			MainMateApi();
			break;
		case MateListManager.ListDisplayType.AssistHistory:
			AssistHistoryApi();
			break;
		}
	}
	/// <summary>
	/// Farm-point tab handler, with the same logic as DefaultSearch. The list request builds the
	/// tab panel again and highlights this tab.
	/// </summary>
	public void OnSortFarmPointButton()
	{
		ResetParts();
		
		if(PlayerPrefs.HasKey("dalsanix_play_stage_type") && PlayerPrefs.GetInt("dalsanix_play_stage_type") == 1){
			sortType = 8;
		}
		else{
			sortType = 6;
		}
		
		switch(mateListManager.DisplayType)
		{
		case MateListManager.ListDisplayType.Mate:
			MateListApi();
			break;
		case MateListManager.ListDisplayType.MateApply:
			MateRequestListApi();
			break;
		case MateListManager.ListDisplayType.MateApprove:
			MateRequestWaitListApi();
			break;
		case MateListManager.ListDisplayType.MainMate:
			MainMateApi();
			break;
		case MateListManager.ListDisplayType.AssistHistory:
			AssistHistoryApi();
			break;
		}
	}
	
	/// <summary>
	/// Help-count tab handler. It sets sort 7 and reloads the current list from page 1. This tab is
	/// shown only for the Mate and AssistHistory lists.
	/// </summary>
	public void OnSortHelpButton()
	{
		ResetParts();
		
		sortType = 7;
		switch(mateListManager.DisplayType)
		{
		case MateListManager.ListDisplayType.Mate:
			MateListApi();
			break;
		case MateListManager.ListDisplayType.MateApply:
			MateRequestListApi();
			break;
		case MateListManager.ListDisplayType.MateApprove:
			MateRequestWaitListApi();
			break;
		case MateListManager.ListDisplayType.MainMate:
			MainMateApi();
			break;
		case MateListManager.ListDisplayType.AssistHistory:
			AssistHistoryApi();
			break;
		}
	}
	/// <summary>
	/// Last-login tab handler. It sets sort 5 and reloads the current list from page 1.
	/// </summary>
	public void OnSortLoginButton()
	{
		ResetParts();
		
		sortType = 5;
		switch(mateListManager.DisplayType)
		{
		case MateListManager.ListDisplayType.Mate:
			MateListApi();
			break;
		case MateListManager.ListDisplayType.MateApply:
			MateRequestListApi();
			break;
		case MateListManager.ListDisplayType.MateApprove:
			MateRequestWaitListApi();
			break;
		case MateListManager.ListDisplayType.MainMate:
			MainMateApi();
			break;
		case MateListManager.ListDisplayType.AssistHistory:
			AssistHistoryApi();
			break;
		}
	}

	/// <summary>
	/// Sets the recommend condition before the request, so SetSubButton inside MateRecommendListApi
	/// highlights the recommend tab.
	/// </summary>
	public void OnSearchRecommendButton()
	{
		ResetParts();
		searchConditionType = 0;
		MateRecommendListApi();
	}
	/// <summary>
	/// Shows the ID-search form instead of a list, without making a request. The search tabs are
	/// reactivated after ResetParts hid them, so buttonSearchPanel must already exist from an
	/// earlier recommend or trial-visit display. The player's own code is shown in the MyIdPanel
	/// label.
	/// </summary>
	public void OnSearchIdButton()
	{
		searchConditionType = 99;
		ResetParts();
		CreateMateSearchPanel();
		SetIdSearchButton(TextSearchButtonIdSearch);
		(
			mateSearchPanel.transform.FindChild(ObjectNameMyIdPanel)
		).GetComponentInChildren<UILabel>().text = inviteCode;
		buttonSearchPanel.SetActive(true);
		SetSearchButton();
	}
	/// <summary>
	/// Reads the input label directly, so an untouched field returns the prompt text. It must be
	/// called before ExecuteIdSearch, because only this method updates inputText.
	/// </summary>
	public string GetInputText()
	{
		inputText = (
			mateSearchPanel.transform.FindChild(ObjectNameInputPanel).transform.FindChild(ObjectNameInput)
		).GetComponentInChildren<UILabel>().text;
		return inputText;
	}
	/// <summary>
	/// Sends the ID read by the last GetInputText.
	/// </summary>
	public void ExecuteIdSearch()
	{
		MateIdSearchApi();
	}
	
	/// <summary>
	/// The submit button is found and wired to mateListController only once and then cached. Its
	/// label is updated on every call.
	/// </summary>
	private void SetIdSearchButton(string text)
	{
		// ボタンにイベントをつける
		if(!searchButton){
			searchButton = mateSearchPanel.transform.FindChild(ObjectNameInputPanel).transform.FindChild(ObjectNameSearchButton).gameObject;
			UIButtonMessage uiCmp = searchButton.GetComponent<UIButtonMessage>();
			uiCmp.target = mateListController;
			uiCmp.functionName = FunctionNameOnIdSearchSubmitButton;
		}
		searchButton.GetComponentInChildren<UILabel>().text = text;
	}
	#endregion
	
	#region TrialVisitData
	// 保存しておいた検索結果からリストを表示
	public void TrialVisitDataSetMateList()
	{
		// Requires a scene object named TrialVisitData, which SaveTrialVisitData creates if it is
		// missing.
		GameObject trialVisitDataObject = GameObject.Find("TrialVisitData").gameObject;
		TrialVisitData trialVisitData = trialVisitDataObject.GetComponent<TrialVisitData>();
		
		// Rebuilds a saved search result without a server request: the condition type, sort type
		// and response dictionary stored by SaveTrialVisitData are restored, and rows, count,
		// pager and badge are rebuilt from them.
		ResetParts();
		searchConditionType = trialVisitData.GetConditionType();
		sortType = trialVisitData.GetSortType();
		CreateButtonSearchPanel();
		SetSubButton();
		
		mateParam = trialVisitData.GetMateSearchData();
		string _inviteCode = Convert.ToString(mateParam["invite_code_display"]);
		if(!string.IsNullOrEmpty(_inviteCode)){
			inviteCode = _inviteCode;
		}
		
		// Grid内のGameObjectをDestroyしておく
		if(0 < mateCount && null != grid){
			// Old rows are cleared by their Mate_NN names before the saved entries are added, as
			// in the response handlers.
			for(int i=0; i < mateCount ; i++){
				if(grid.transform.FindChild("Mate_" + i.ToString("D2"))){
					Destroy(grid.transform.FindChild("Mate_" + i.ToString("D2")).gameObject);
				}
			}
		}
		mateCount = 0;
		
		// Unlike the response handlers, there is no empty-list branch here: the frame is always
		// built and the empty label hidden.
		IList resultTime = (IList)mateParam[ApiRecieveDataKeyList];
		CreateMateListBase();
		AotSafe.ForEach<IDictionary>(resultTime, (IDictionary mateData) =>{
				// 仲間情報を追加
				AddMateList(mateData);
		});
		
		// Mate数をラベル表示
		mateCountLabel.transform.parent.gameObject.SetActive(true);
		mateCountLabel.text = Convert.ToString(mateParam[ApiRecieveDataKeyMateCount]) + "/" + Convert.ToString(mateParam[ApiRecieveDataKeyMateCountMax]);
		
		// ページャーの最大ページ数
		int pageMax = Convert.ToInt16(mateParam[ApiRecieveDataKeyPageMax]);
		if(pagerPanel && pagerPanel.activeSelf){
			pager.SendMessage("Start");
			pager.SendMessage("setMaxPage", pageMax);
			// The pager gets the current selectPage, because the saved data holds no page.
			pager.SendMessage("setCurrentPage", selectPage);
			pager.SendMessage("setPagerInfo");
		}
		
		// リストデータ整形
		UIGrid gridCmp = grid.GetComponent<UIGrid>();
		gridCmp.sorted			= true;
		gridCmp.repositionNow	= true;
		
		if(noMateLabel && noMateLabel.activeSelf){
			noMateLabel.SetActive(false);
		}
		
		// バッジ表示
		int applyCount = Convert.ToInt32(mateParam[ApiRecieveDataKeyMateWaitCount]);
		mateListManager.BadgeUpdate(applyCount);
	}
	
	// 現在の検索結果を保存
	public void SaveTrialVisitData()
	{
		// Finds the TrialVisitData object or instantiates it from Resources and names it so that
		// later finds succeed. It then stores the current response dictionary, condition type and
		// sort type that TrialVisitDataSetMateList restores.
		GameObject trialVisitDataObject;
		if(null == GameObject.Find("TrialVisitData")){
			trialVisitDataObject = (GameObject)Instantiate(Resources.Load("Dalsanix/Mate/TrialVisitData"), Vector3.zero, Quaternion.identity);
			trialVisitDataObject.name = "TrialVisitData";
		}
		else{
			trialVisitDataObject = GameObject.Find("TrialVisitData").gameObject;
		}
		TrialVisitData trialVisitData = trialVisitDataObject.GetComponent<TrialVisitData>();
		// Stores the mateParam reference from the last response or restore.
		trialVisitData.SetMateSearchData(mateParam);
		trialVisitData.SetConditionType(searchConditionType);
		trialVisitData.SetSortType(sortType);
	}
	#endregion
}
}
