/*
 * Runs a mate-list screen: it sends requests for mate lists, recommendations, ID search, pending
 * requests, invites and item gifts or exchanges through the inherited request machinery, then
 * rebuilds the on-screen list from each response. Each public entry point hides the current panels
 * with ResetParts, updates the shared sortType, searchConditionType or selectPage state, lazily
 * creates the prefabs it needs, and starts a request whose finish handler fills a grid with one
 * prefab instance per entry. The finish handlers also update counters, the pager, sort and search
 * button highlights, and the wait-count badge on MateListManager. mateCount ties creation and
 * cleanup together, because entries are named Mate_00, Mate_01 and so on and deleted by those
 * names. Awake must run first, because almost every method relies on the objects it looks up.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Controller attached next to MateListManager, which supplies DisplayType and receives badge, tab
/// and popup calls back from here.
/// </summary>
public class MateListDataAccess : BaseDataAccess
{
	/// <summary>
	/// Endpoint names assigned to CallApi before each ApiBegin call.
	/// </summary>
	private const string ApiNameMateList = "mate_list_api";
	private const string ApiNameMateRecommendList = "mate_recommend_list_api";
	private const string ApiNameMateIdSearch = "mate_id_search_api";
	private const string ApiNameMateRequestList = "mate_request_list_api";
	private const string ApiNameMateRequestWaitList = "mate_request_wait_list_api";
	private const string ApiNameMateInviteTop = "mate_invite_top_api";
	private const string ApiNameMateInviteCodeInput = "invite_code_input_api";
	private const string ApiNameMateItemRequest = "mate_item_request_api";
	private const string ApiNameMateItemSend = "mate_item_send_api";

	/// <summary>
	/// Message names wired into UIButtonMessage so the ID-search submit and copy buttons call
	/// methods on the MateListController object.
	/// </summary>
	private const string FunctionNameOnIdSearchSubmitButton = "OnIdSearchSubmitButton";
	private const string FunctionNameInviteCodeClipboard = "InviteCodeClipboard";

	/// <summary>
	/// Keys read from response dictionaries; invite_code_display is also reused as a PlayerPrefs
	/// key.
	/// </summary>
	private const string ApiRecieveDataKeyId = "sns_id";
	private const string ApiRecieveDataKeyPetType = "pet_type";
	private const string ApiRecieveDataKeyRankId = "m_rank_id";
	private const string ApiRecieveDataKeyLastName = "last_name";
	private const string ApiRecieveDataKeyFirstName = "first_name";
	private const string ApiRecieveDataKeyLastLogin = "last_login";
	private const string ApiRecieveDataKeyLastGiftSendDate = "last_gift_send_date";
	private const string ApiRecieveDataKeyEnableSendMessage = "enable_send_message";
	private const string ApiRecieveDataKeyInviteCodeDisplay = "invite_code_display";
	private const string ApiRecieveDataKeyInviteCampaignTerm = "invite_campaign_term";
	private const string ApiRecieveDataKeyInviteCampaignTermDisplay = "invite_campaign_term_display";
	private const string ApiRecieveDataKeyInviteCount = "invite_count";
	private const string ApiRecieveDataKeyPageMax = "page_max";
	private const string ApiRecieveDataKeyMateCount = "mate_count";
	private const string ApiRecieveDataKeyMateCountMax = "mate_count_max";
	private const string ApiRecieveDataKeyMateWaitCount = "mate_wait_count";
	private const string ApiRecieveDataKeyMRouteId = "m_route_id";

	/// <summary>
	/// Resources.Load paths; each prefab is instantiated at most once per panel field and then
	/// re-activated on later use, except the list entries, finger icons and popup contents.
	/// </summary>
	private const string ResourcesPathPopUpWindowDNGUI = "Prefab/PopUpWindowDNGUI";
	private const string ResourcesPathMateListBase = "Mate/MateListBase";
	private const string ResourcesPathMateListObject = "Mate/MateListObject";
	private const string ResourcesPathButtonSortPanel = "Mate/ButtonSortPanel";
	private const string ResourcesPathButtonSearchPanel = "Mate/ButtonSearchPanel";
	private const string ResourcesPathMateSearchPanel = "Mate/MateSearchPanel";
	private const string ResourcesPathMateInviteInfoPanel = "Mate/MateInviteInfoPanel";
	private const string ResourcesPathFingerIconRight = "Prefab/FingerIconRight";
	private const string ResourcesPathMissionPopUpExchange = "RequestMission/RequestMissionPopUpExchangeItem";

	/// <summary>
	/// Base for item thumbnail URLs, completed as base + item id + "_thumb.png".
	/// </summary>
	private const string ResourcesUrlItemIcon = "http://img.example/data/self_items/";

	private const string ResourceNameBtnFriendBase = "BtnFriendBase";
	private const string ResourceNameBtnFriendBaseG = "BtnFriendBaseG";
	private const string ResourceNameIconStatusChara = "IconStatusChara";

	private const string ObjectNameMateListController = "MateListController";
	private const string ObjectNameMateListPanel = "MateListPanel";
	private const string ObjectNameNoMateLabel = "NoMateLabel";
	private const string ObjectNameDraggablePanel = "DraggablePanel";
	private const string ObjectNameGrid = "Grid";
	private const string ObjectNameListLabel1 = "ListLabel1";
	private const string ObjectNameListLabel2 = "ListLabel2";
	private const string ObjectNamePagerPanel = "PagerPanel";
	private const string ObjectNamePager = "Pager";
	private const string ObjectNameMateCountPanel = "MateCountPanel";
	private const string ObjectNameSortLevelButton = "SortLevelButton";
	private const string ObjectNameSortPetButton = "SortPetButton";
	private const string ObjectNameSortLoginButton = "SortLoginButton";
	private const string ObjectNameSearchRecommendButton = "SearchRecommendButton";
	private const string ObjectNameSearchPetButton = "SearchPetButton";
	private const string ObjectNameSearchIdButton = "SearchIdButton";
	private const string ObjectNameInputPanel = "InputPanel";
	private const string ObjectNameInput = "Input";
	private const string ObjectNameSearchButton = "SearchButton";
	private const string ObjectNameLabel = "Label";
	private const string ObjectNameMyIdPanel = "MyIdPanel";
	private const string ObjectNameCopyButton = "CopyButton";
	private const string ObjectNameCharaImage = "CharaImage";
	private const string ObjectNameCountLabel = "CountLabel";
	private const string ObjectNameTermLabel = "TermLabel";
	private const string ObjectNamePortalButton = "PortalButton";
	private const string ObjectNameYesButton = "YesButton";
	private const string ObjectNameNoButton = "NoButton";

	private const string ApiRecieveDataKeyList = "list";
	private const string ApiRecieveDataKeyNpcList = "npc_list";

	/// <summary>
	/// Pet-button captions; the sort and search pet buttons swap to the captions for types 1 to 3
	/// and fall back to the default caption otherwise.
	/// </summary>
	private const string TextSortPetButtonDefault = "ペット順";
	private const string TextSortPetButtonDog = "ペット:イヌ順";
	private const string TextSortPetButtonCat = "ペット:ネコ順";
	private const string TextSortPetButtonRabbit = "ペット:ウサギ順";
	private const string TextSearchPetButtonDefault = "ペット別";
	private const string TextSearchPetButtonDog = "ペット:イヌ";
	private const string TextSearchPetButtonCat = "ペット:ネコ";
	private const string TextSearchPetButtonRabbit = "ペット:ウサギ";
	private const string TextSearchButtonIdSearch = "探す";
	private const string TextSearchButtonInvite = "特典をもらう";
	private const string TextSuffixInviteCount = "人";
	private const string TextInviteInputDefault = "ここに入力してね";
	/// <summary>
	/// Each list header is split in two, with the first character in ListLabel1 and the rest in
	/// ListLabel2.
	/// </summary>
	private const string TextListLabelMateList1 = "遊";
	private const string TextListLabelMateList2 = "びに行ってみよう！";
	private const string TextListLabelMateSearchList1 = "仲";
	private const string TextListLabelMateSearchList2 = "間を探そう！";
	private const string TextListLabelMateApplyList1 = "申";
	private const string TextListLabelMateApplyList2 = "請中の仲間だよ";
	private const string TextListLabelMateApproveList1 = "承";
	private const string TextListLabelMateApproveList2 = "認待ちの仲間だよ";

	private const int MateListDisplayMaxCount = 10;
	
	/// <summary>
	/// Sort code sent as sort_type: 1 to 3 select a pet sort, 4 is level and 5 is login, while
	/// DefaultSearch sends 0. Awake overwrites this initial value with 4.
	/// </summary>
	private int sortType = 1;
	/// <summary>
	/// Raw invite_success value from the invite-code response; InviteResult gives meaning to 1 and
	/// 2.
	/// </summary>
	public int InviteSuccess { get; set; }

	/// <summary>
	/// 表示中のタブ（MateListManager.DisplayType の値）
	/// </summary>
	public enum ApiDisplayType
	{
		MateList = 1,
		Search,
		ApplyRequest,
		ApproveRequest,
		Invite
	}

	/// <summary>
	/// 招待コード入力の結果（invite_success）
	/// </summary>
	public enum InviteResult
	{
		Success = 1,
		AlreadySuccess
	}

	private MateListManager mateListManager = null;
	private GameObject mateListController = null;
	private GameObject mateListPanel = null;
	private GameObject tabPanel = null;
	private GameObject noMateLabel = null;
	GameObject mateListBase = null;
	GameObject draggablePanel = null;
	GameObject grid = null;
	GameObject pagerPanel = null;
	GameObject pager = null;
	GameObject mateCountPanel = null;
	UIPanel uiDraggablePanel = null;
	UILabel listLabel1 = null;
	UILabel listLabel2 = null;
	UILabel mateCountLabel = null;
	/// <summary>
	/// Scroll position and clip range of the draggable panel, captured when the list base is first
	/// built so later rebuilds can scroll back to the top.
	/// </summary>
	Vector3 defaultLocalPosition = new Vector3();
	Vector4 defaultScrollListUIPanelclipRange = new Vector4();

	GameObject buttonSortPanel = null;
	UIButton sortLevelButton = null;
	UIButton sortPetButton = null;
	UIButton sortLoginButton = null;
	UISprite sortLevelButtonBackground = null;
	UISprite sortPetButtonBackground = null;
	UISprite sortLoginButtonBackground = null;
	UILabel sortPetButtonLabel = null;

	GameObject buttonSearchPanel = null;
	UIButton searchRecommendButton = null;
	UIButton searchPetButton = null;
	UIButton searchIdButton = null;
	UISprite searchRecommendButtonBackground = null;
	UISprite searchPetButtonBackground = null;
	UISprite searchIdButtonBackground = null;
	UILabel searchPetButtonLabel = null;

	GameObject mateSearchPanel = null;
	
	GameObject searchButton = null;
	GameObject copyButton = null;

	GameObject popUpWindow = null;
	GameObject popUpItemPresent = null;
	GameObject popUpMissionExchange = null;

	GameObject mateInviteInfoPanel = null;
	UILabel countLabel = null;
	UILabel termLabel = null;
	UISprite charaImage = null;

	/// <summary>
	/// Last response dictionary (or restored trial data); SaveTrialVisitData stores it for later
	/// replay.
	/// </summary>
	private IDictionary mateParam = null;

	private int sendType = 0;

	/// <summary>
	/// Search condition sent as search_condition_type: 0 is recommended, 1 to 3 select a pet, 99
	/// marks ID search.
	/// </summary>
	private int searchConditionType = 0;
	/// <summary>
	/// Mate id sent with both item send and item exchange requests; set through SetRequestMateId.
	/// </summary>
	private int requestMateId  = 0;
	private int requestItemId  = 0;
	private string requestItemName = string.Empty;
	private int sendItemId     = 0;
	private string sendItemName = string.Empty;

	private string inputText = string.Empty;

	private string inviteCode = string.Empty;
	/// <summary>
	/// Number of Mate_NN children currently in the grid; it names the next entry and bounds the
	/// cleanup loops.
	/// </summary>
	private int mateCount = 0;
	/// <summary>
	/// Page sent with list requests; reset to 1 whenever a list tab is opened, and changed only by
	/// ReSearchList.
	/// </summary>
	private int selectPage = 0;

	/// <summary>
	/// Target and message name notified after an item send or exchange succeeds, just before this
	/// object is destroyed.
	/// </summary>
	private GameObject callBackObject = null;
	private string callBackFunctionName = string.Empty;

	/// <summary>
	/// Local scale of the pet-button label: 21 for the default caption, 16 while a pet caption is
	/// shown.
	/// </summary>
	private Vector3 DefaultPetButtonSize = new Vector3(21f, 21f, 1f);
	private Vector3 ActivePetButtonSize = new Vector3(16f, 16f, 1f);

	/// <summary>
	/// GameObject.Find returns null when no object has that name, so the scene must contain
	/// MateListController and MateListPanel (with a NoMateLabel child), or the .gameObject access
	/// throws.
	/// </summary>
	void Awake()
	{
		mateListController = GameObject.Find (ObjectNameMateListController).gameObject;
		mateListPanel = GameObject.Find (ObjectNameMateListPanel).gameObject;
		noMateLabel = mateListPanel.transform.FindChild (ObjectNameNoMateLabel).gameObject;

		// Starts on level sort, so the first SetSortButton highlights the level button.
		sortType = 4;
		searchConditionType = 0;
		requestMateId = 0;
		requestItemId = 0;
		sendItemId    = 0;

		mateListManager = GetComponent<MateListManager>();

	}

	/// <summary>
	/// Opens the mate list at page 1: it builds or reshows the sort buttons, highlights the current
	/// sort, then requests the list with sort_type and page; MateListApiFinish draws the result.
	/// </summary>
	public void MateListApi()
	{
		selectPage = 1;

		CreateButtonSortPanel();
		SetSubButton();

		CallbackFunction = MateListApiFinish;
		CallApi = ApiNameMateList;
		var sendData  = (IDictionary)new Dictionary<string, object>();
		sendData ["sort_type"] = sortType;
		sendData ["page"] = selectPage;
		SendData = sendData;

		ApiBegin(false);
	}

	/// <summary>
	/// Recommendation search sends only search_condition_type, without a page, and shares
	/// MateListApiFinish with the list tabs.
	/// </summary>
	public void MateRecommendListApi()
	{
		CreateButtonSearchPanel();
		SetSubButton();

		CallbackFunction = MateListApiFinish;
		CallApi = ApiNameMateRecommendList;
		var sendData  = (IDictionary)new Dictionary<string, object>();
		sendData ["search_condition_type"] = searchConditionType;
		SendData = sendData;

		ApiBegin(false);
	}

	/// <summary>
	/// inputText must be filled beforehand, normally by GetInputText, because it is sent as
	/// friend_id.
	/// </summary>
	public void MateIdSearchApi()
	{
		CallbackFunction = MateIdSearchApiFinish;
		CallApi = ApiNameMateIdSearch;
		var sendData  = (IDictionary)new Dictionary<string, object>();
		sendData ["friend_id"] = inputText;
		SendData = sendData;

		ApiBegin(false);
	}

	public void MateRequestListApi()
	{
		selectPage = 1;

		CreateButtonSortPanel();
		SetSubButton();

		CallbackFunction = MateListApiFinish;
		CallApi = ApiNameMateRequestList;
		var sendData  = (IDictionary)new Dictionary<string, object>();
		sendData ["sort_type"] = sortType;
		sendData ["page"] = selectPage;
		SendData = sendData;

		ApiBegin(false);
	}

	public void MateRequestWaitListApi()
	{
		selectPage = 1;

		CreateButtonSortPanel();
		SetSubButton();

		CallbackFunction = MateListApiFinish;
		CallApi = ApiNameMateRequestWaitList;
		var sendData  = (IDictionary)new Dictionary<string, object>();
		sendData ["sort_type"] = sortType;
		sendData ["page"] = selectPage;
		SendData = sendData;

		ApiBegin(false);
	}

	/// <summary>
	/// Collision-only disabling blocks taps on the portal and submit buttons while the request
	/// runs, without greying them; MateInviteTopApiFinish then sets their final state. Both invite
	/// panels must already exist.
	/// </summary>
	public void MateInviteTopApi()
	{
		SetPortalButtonEnable(false, true);
		SetSearchButtonEnable(false, true);

		CallbackFunction = MateInviteTopApiFinish;
		CallApi = ApiNameMateInviteTop;

		ApiBegin(false);
	}

	public void MateInviteCodeInputApi()
	{
		CallbackFunction = MateInviteCodeInputFinish;
		CallApi = ApiNameMateInviteCodeInput;
		var sendData  = (IDictionary)new Dictionary<string, object>();
		sendData ["invite_code"] = inputText;
		SendData = sendData;

		ApiBegin(false);
	}

	/// <summary>
	/// Re-queries with a new page; for page 0 or below, the current selectPage is reused. For
	/// example, ReSearchList(3) sends page 3. CallApi is not assigned here, so the endpoint set by
	/// the previous request is called again, with both sort and search fields.
	/// </summary>
	public void ReSearchList(int page=0)
	{
		if ( 0 < page ) {
			selectPage = page;
		}
		
		CallbackFunction = MateListApiFinish;
		var sendData  = (IDictionary)new Dictionary<string, object>();
		sendData ["sort_type"] = sortType;
		sendData ["search_condition_type"] = searchConditionType;
		sendData ["page"] = selectPage;
		SendData = sendData;
		
		ApiBegin(false);
	}

	/// <summary>
	/// Sends the gift chosen in the present popup to requestMateId along with the stored device_uid
	/// from PlayerPrefs.
	/// </summary>
	public void MateItemSendApi()
	{
		CallbackFunction = MateItemSendApiFinish;
		CallApi = ApiNameMateItemSend;
		var sendData  = (IDictionary)new Dictionary<string, object>();
		sendData ["device_id"] = PlayerPrefs.GetString("device_uid");
		sendData ["mate_sns_id"] = requestMateId;
		sendData ["send_item_id"] = sendItemId;
		SendData = sendData;
		
		ApiBegin(false);
	}

	/// <summary>
	/// Exchange request: asks requestMateId for requestItemId in return for sendItemId.
	/// </summary>
	public void MateItemRequestApi()
	{
		CallbackFunction = MateItemRequestApiFinish;
		CallApi = ApiNameMateItemRequest;
		var sendData  = (IDictionary)new Dictionary<string, object>();
		sendData ["device_id"] = PlayerPrefs.GetString("device_uid");
		sendData ["request_sns_id"] = requestMateId;
		sendData ["request_item_id"] = requestItemId;
		sendData ["send_item_id"] = sendItemId;
		SendData = sendData;
		
		ApiBegin(false);
	}

	/// <summary>
	/// On first use, instantiates the list base under the list panel 10 units closer on z, and
	/// caches its scroll panel, grid, header labels, pager and counter. On later calls, it restores
	/// the saved scroll position and clip range so the list starts at the top again. The header
	/// text and pager visibility follow DisplayType.
	/// </summary>
	private void CreateMateListBase()
	{
		if (mateListBase == null) {
			mateListBase = (GameObject)Instantiate(Resources.Load(ResourcesPathMateListBase),
			                                              Vector3.zero, Quaternion.identity);
			mateListBase.transform.parent = mateListPanel.transform;
			mateListBase.transform.localPosition = new Vector3(0, 0, mateListPanel.transform.localPosition.z - 10);
			mateListBase.transform.localScale = new Vector3(1, 1, 1);
			
			draggablePanel = mateListBase.transform.FindChild(ObjectNameDraggablePanel).gameObject;
			uiDraggablePanel = draggablePanel.GetComponent<UIPanel>();

			grid = draggablePanel.transform.FindChild(ObjectNameGrid).gameObject;
			defaultLocalPosition = draggablePanel.transform.localPosition;
			defaultScrollListUIPanelclipRange = uiDraggablePanel.clipRange;

			listLabel1 = mateListBase.transform.FindChild(ObjectNameListLabel1).GetComponent<UILabel>();
			listLabel2 = mateListBase.transform.FindChild(ObjectNameListLabel2).GetComponent<UILabel>();

			// ページャー
			pagerPanel = mateListBase.transform.FindChild(ObjectNamePagerPanel).gameObject;
			pager = pagerPanel.transform.FindChild(ObjectNamePager).gameObject;
			
			// 通常カウンター
			mateCountPanel = mateListBase.transform.FindChild(ObjectNameMateCountPanel).gameObject;
			mateCountLabel = mateCountPanel.transform.FindChild(ObjectNameCountLabel).GetComponent<UILabel>();

		} else {
			draggablePanel.transform.localPosition = defaultLocalPosition;
			uiDraggablePanel.clipRange = defaultScrollListUIPanelclipRange;
			if (!mateListBase.activeSelf) {
				mateListBase.SetActive(true);
			}
		}

		listLabel1.text = string.Empty;
		listLabel2.text = string.Empty;

		// Only the search tab (2) hides the pager. For other types, such as 5, the headers stay
		// empty and the pager keeps its previous state.
		switch(mateListManager.DisplayType) {
			case 1:
				listLabel1.text = TextListLabelMateList1;
				listLabel2.text = TextListLabelMateList2;
				pagerPanel.SetActive(true);
				break;

			case 2:
				listLabel1.text = TextListLabelMateSearchList1;
				listLabel2.text = TextListLabelMateSearchList2;
				pagerPanel.SetActive(false);
				break;

			case 3:
				listLabel1.text = TextListLabelMateApplyList1;
				listLabel2.text = TextListLabelMateApplyList2;
				pagerPanel.SetActive(true);
				break;

			case 4:
				listLabel1.text = TextListLabelMateApproveList1;
				listLabel2.text = TextListLabelMateApproveList2;
				pagerPanel.SetActive(true);
				break;
		}
	}

	/// <summary>
	/// Built once; the three sort buttons send their clicks to MateListController and have their
	/// button, background sprite and pet label cached for SetSortButton.
	/// </summary>
	private void CreateButtonSortPanel()
	{
		if ( buttonSortPanel == null) {
			buttonSortPanel = (GameObject)Instantiate(Resources.Load(ResourcesPathButtonSortPanel),
			                                          Vector3.zero, Quaternion.identity);
			buttonSortPanel.layer = 0;
			buttonSortPanel.transform.parent = mateListPanel.transform;
			buttonSortPanel.transform.localPosition = new Vector3(0, 0, mateListPanel.transform.localPosition.z - 10);
			buttonSortPanel.transform.localScale = new Vector3(1, 1, 1);

			GameObject sortLevelButtonObject = buttonSortPanel.transform.FindChild(ObjectNameSortLevelButton).gameObject;
			GameObject sortPetButtonObject = buttonSortPanel.transform.FindChild(ObjectNameSortPetButton).gameObject;
			GameObject sortLoginButtonObject = buttonSortPanel.transform.FindChild(ObjectNameSortLoginButton).gameObject;

			// Clicks are routed to the controller object rather than to this component, so the
			// OnSort* handlers here are reached through that object.
			sortLevelButtonObject.GetComponent<UIButtonMessage>().target = mateListController;
			sortPetButtonObject.GetComponent<UIButtonMessage>().target = mateListController;
			sortLoginButtonObject.GetComponent<UIButtonMessage>().target = mateListController;

			sortLevelButton = sortLevelButtonObject.GetComponent<UIButton>();
			sortPetButton = sortPetButtonObject.GetComponent<UIButton>();
			sortLoginButton = sortLoginButtonObject.GetComponent<UIButton>();

			sortLevelButtonBackground = sortLevelButtonObject.GetComponentInChildren<UISprite>();
			sortPetButtonBackground = sortPetButtonObject.GetComponentInChildren<UISprite>();
			sortLoginButtonBackground = sortLoginButtonObject.GetComponentInChildren<UISprite>();
			sortPetButtonLabel = sortPetButtonObject.GetComponentInChildren<UILabel>();
		} else {
			buttonSortPanel.SetActive(true);
		}
	}

	private void CreateButtonSearchPanel()
	{
		if ( buttonSearchPanel == null) {
			buttonSearchPanel = (GameObject)Instantiate(Resources.Load(ResourcesPathButtonSearchPanel),
			                                            Vector3.zero, Quaternion.identity);
			buttonSearchPanel.transform.parent = mateListPanel.transform;
			buttonSearchPanel.transform.localPosition = new Vector3(0, 0, mateListPanel.transform.localPosition.z - 10);
			buttonSearchPanel.transform.localScale = new Vector3(1, 1, 1);

			GameObject searchRecommendButtonObject = buttonSearchPanel.transform.FindChild(ObjectNameSearchRecommendButton).gameObject;
			GameObject searchPetButtonObject = buttonSearchPanel.transform.FindChild(ObjectNameSearchPetButton).gameObject;
			GameObject searchIdButtonObject = buttonSearchPanel.transform.FindChild(ObjectNameSearchIdButton).gameObject;

			searchRecommendButtonObject.GetComponent<UIButtonMessage>().target = mateListController;
			searchPetButtonObject.GetComponent<UIButtonMessage>().target = mateListController;
			searchIdButtonObject.GetComponent<UIButtonMessage>().target = mateListController;

			searchRecommendButton = searchRecommendButtonObject.GetComponent<UIButton>();
			searchPetButton = searchPetButtonObject.GetComponent<UIButton>();
			searchIdButton = searchIdButtonObject.GetComponent<UIButton>();

			searchRecommendButtonBackground = searchRecommendButtonObject.GetComponentInChildren<UISprite>();
			searchPetButtonBackground = searchPetButtonObject.GetComponentInChildren<UISprite>();
			searchIdButtonBackground = searchIdButtonObject.GetComponentInChildren<UISprite>();
			searchPetButtonLabel = searchPetButtonObject.GetComponentInChildren<UILabel>();

		} else {
			buttonSearchPanel.SetActive(true);
		}
	}
	
	/// <summary>
	/// Places the ID-search panel 60 units to the right. A reused panel has its input label reset
	/// to the placeholder and inputText cleared. In both cases, the submit button and input are
	/// fully re-enabled.
	/// </summary>
	private void CreateMateSearchPanel()
	{
		if ( mateSearchPanel == null) {

			mateSearchPanel = (GameObject)Instantiate(Resources.Load(ResourcesPathMateSearchPanel),
			                                          Vector3.zero, Quaternion.identity);
			mateSearchPanel.transform.parent = mateListPanel.transform;
			mateSearchPanel.transform.localPosition = new Vector3(60, 0, mateListPanel.transform.localPosition.z - 10);
			mateSearchPanel.transform.localScale = new Vector3(1, 1, 1);

		} else {
			mateSearchPanel.SetActive(true);
			mateSearchPanel.transform.FindChild(ObjectNameInputPanel).transform.FindChild(ObjectNameInput).GetComponentInChildren<UILabel>().text = TextInviteInputDefault;
			inputText = string.Empty;
			
		}

		SetSearchButtonEnable(true, false);
	}

	/// <summary>
	/// The character image starts fully transparent and only becomes visible once
	/// MateInviteTopApiFinish receives a positive m_route_id; the portal button messages this
	/// component.
	/// </summary>
	private void CreateMateInviteInfoPanel()
	{
		if ( mateInviteInfoPanel == null) {
			
			mateInviteInfoPanel = (GameObject)Instantiate(Resources.Load(ResourcesPathMateInviteInfoPanel),
			                                              Vector3.zero, Quaternion.identity);
			mateInviteInfoPanel.transform.parent = mateListPanel.transform;
			mateInviteInfoPanel.transform.localPosition = new Vector3(0, 0, mateListPanel.transform.localPosition.z - 10);
			mateInviteInfoPanel.transform.localScale = new Vector3(1, 1, 1);

			charaImage = mateInviteInfoPanel.transform.FindChild(ObjectNameCharaImage).GetComponent<UISprite>();
			charaImage.GetComponent<UISprite>().color = new Color(1f , 1f , 1f , 0f);
			countLabel = mateInviteInfoPanel.transform.FindChild(ObjectNameCountLabel).GetComponent<UILabel>();
			termLabel = mateInviteInfoPanel.transform.FindChild(ObjectNameTermLabel).GetComponent<UILabel>();
			mateInviteInfoPanel.transform.FindChild(ObjectNamePortalButton).GetComponent<UIButtonMessage>().target = gameObject;
		} else {
			mateInviteInfoPanel.SetActive(true);
		}
	}

	
	/// <summary>
	/// Hides every panel created so far, so the next builder starts from a blank screen; panels not
	/// yet created are skipped.
	/// </summary>
	private void ResetParts()
	{
		if ( mateListBase != null) {
			mateListBase.SetActive(false);
		}

		if ( buttonSortPanel != null) {
			buttonSortPanel.SetActive(false);
		}

		if ( buttonSearchPanel != null) {
			buttonSearchPanel.SetActive(false);
		}

		if ( mateSearchPanel != null) {
			mateSearchPanel.SetActive(false);
		}

		if ( mateInviteInfoPanel != null) {
			mateInviteInfoPanel.SetActive(false);
		}

		noMateLabel.SetActive(false);
	}

	/// <summary>
	/// Left empty because every request here sets its own CallbackFunction handler.
	/// </summary>
	protected override void ApiFinish(IDictionary receiveData)
	{

	}
	
	private void MateListApiFinish(IDictionary receiveData)
	{
		if ( receiveData != null ) {
			PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receiveData["ticket_count"]));
			PlayerPrefs.SetInt("appli_point", (int)Convert.ToDouble(receiveData["appli_point"]));
			GameObject.Find("BaseWindowController").SendMessage("StatusUpdate");
			
			//おすすめだけ呼ばれる時がある
			string inviteCodeRes = Convert.ToString(receiveData[ApiRecieveDataKeyInviteCodeDisplay]);
			// An empty or missing invite code in the response keeps the previously known code.
			if ( !string.IsNullOrEmpty(inviteCodeRes) ) {
				inviteCode = inviteCodeRes;
			}

			mateParam = receiveData;
			// 一覧の削除
			if (mateCount > 0 && grid != null) {
				for(int i = 0; i < mateCount; i++) {
					if (grid.transform.FindChild ("Mate_" + i.ToString ("D2"))) {
						Destroy (grid.transform.FindChild ("Mate_" + i.ToString ("D2")).gameObject);
					}
				}
			}
			mateCount = 0;
			
			// 一覧の作成
			var npcDatasList = (IList)mateParam[ApiRecieveDataKeyNpcList];
			var mateDatasList = (IList)mateParam[ApiRecieveDataKeyList];


			// A non-empty npc_list takes precedence over list. Those entries get a pointing finger
			// icon, and dragging, the sort buttons and the tab buttons are all disabled, leaving
			// only those entries to interact with. No pager update or grid reposition happens in
			// this branch.
			if (npcDatasList != null && npcDatasList.Count > 0) {
				CreateMateListBase();
				npcDatasList.ForEach((IDictionary npcData) => {
					AddNpcList(npcData);
				});
				// The counter reads mate_count/mate_count_max, for example "12/50".
				mateCountLabel.text = Convert.ToString(mateParam[ApiRecieveDataKeyMateCount]) + '/' + Convert.ToString(mateParam[ApiRecieveDataKeyMateCountMax]);

				((UIDraggablePanel)draggablePanel.GetComponent<UIDraggablePanel>()).enabled = false;
				SetSortButtonEnabledFalse();
				mateListManager.SetTabButtonEnabledFalse();
			}else if (mateDatasList != null && mateDatasList.Count > 0) {
				CreateMateListBase();
				mateDatasList.ForEach((IDictionary mateData) => {
					AddMateList(mateData);
				});
				mateCountLabel.text = Convert.ToString(mateParam[ApiRecieveDataKeyMateCount]) + '/' + Convert.ToString(mateParam[ApiRecieveDataKeyMateCountMax]);

				// Convert.ToInt16 throws for a page_max above 32767. The pager is only configured
				// while its panel is active, which CreateMateListBase decides from DisplayType.
				int pageMax = Convert.ToInt16(mateParam[ApiRecieveDataKeyPageMax]);
				if (pagerPanel != null && pagerPanel.activeSelf) {
					pager.SendMessage("Start");
					pager.SendMessage("setMaxPage" , pageMax);
					pager.SendMessage("setCurrentPage" , selectPage);
					pager.SendMessage("setPagerInfo");
				}

				// UIGrid sorts children by name, and the D2 padding keeps that order equal to
				// arrival order for indices 0 to 99.
				UIGrid uiGrid = grid.GetComponent<UIGrid>();
				uiGrid.sorted = true;
				uiGrid.repositionNow = true;

				if (noMateLabel != null && noMateLabel.activeSelf) {
					noMateLabel.SetActive(false);
				}
			} else {
				if (mateListBase != null && mateListBase.activeSelf) {
					mateListBase.SetActive(false);
				}
				if (noMateLabel != null && !noMateLabel.activeSelf) {
					noMateLabel.SetActive(true);
				}
			}
			
			// 申請・承認数の更新
			int waitCount = Convert.ToInt32(mateParam[ApiRecieveDataKeyMateWaitCount]);
			mateListManager.BadgeUpdate(waitCount);
		}
	}

	/// <summary>
	/// SetSortButton runs before the response check and writes into the sort panel, so that panel
	/// must have been created earlier. An empty result leaves the search panel in place and shows
	/// the not-found popup through MateListManager.
	/// </summary>
	private void MateIdSearchApiFinish(IDictionary receiveData)
	{
		SetSortButton();
		if (receiveData != null) {
			PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receiveData["ticket_count"]));

			mateParam = receiveData;
			
			// 一覧の削除
			if (mateCount > 0 && grid != null) {
				for(int i = 0; i < mateCount; i++) {
					if (grid.transform.FindChild ("Mate_" + i.ToString ("D2"))) {
						Destroy (grid.transform.FindChild ("Mate_" + i.ToString ("D2")).gameObject);
					}
				}
			}
			
			// 一覧の作成
			mateCount = 0;
			
			var datasList = (IList)mateParam[ApiRecieveDataKeyList];

			if (datasList != null && datasList.Count > 0) {
				// Hides the search form so the found mates take its place.
				mateSearchPanel.SetActive(false);

				CreateMateListBase();
				datasList.ForEach((IDictionary mateData) => {
					AddMateList(mateData);
				});
				mateCountLabel.text = Convert.ToString(mateParam[ApiRecieveDataKeyMateCount]) + '/' + Convert.ToString(mateParam[ApiRecieveDataKeyMateCountMax]);
				
				UIGrid uiGrid = grid.GetComponent<UIGrid>();
				uiGrid.sorted = true;
				uiGrid.repositionNow = true;
				
				noMateLabel.SetActive(false);
			} else {
				mateListManager.DisplayPopUpWindowMateNotExists();
			}
		}
	}

	/// <summary>
	/// Shows the player's invite code, invite count with its suffix, and campaign term, and stores
	/// the code in PlayerPrefs. A non-null invite_campaign_term enables and brightens the portal
	/// and submit buttons; otherwise both are disabled and greyed.
	/// </summary>
	private void MateInviteTopApiFinish(IDictionary receiveData)
	{
		if ( receiveData != null ) {
			inviteCode = Convert.ToString(receiveData[ApiRecieveDataKeyInviteCodeDisplay]);
			mateSearchPanel.transform.FindChild(ObjectNameMyIdPanel).GetComponentInChildren<UILabel>().text = inviteCode;

			PlayerPrefs.SetString(ApiRecieveDataKeyInviteCodeDisplay, inviteCode);
			countLabel.text = Convert.ToString(receiveData[ApiRecieveDataKeyInviteCount]) + TextSuffixInviteCount;
			termLabel.text = Convert.ToString(receiveData[ApiRecieveDataKeyInviteCampaignTermDisplay]);
			
			// For example, route id 3 selects sprite IconStatusChara3 and makes the image opaque;
			// 0 or below leaves the image as it was.
			int route_id = Convert.ToInt16(receiveData[ApiRecieveDataKeyMRouteId]);
			if ( 0 < route_id ) {
				charaImage.spriteName = ResourceNameIconStatusChara + Convert.ToString(route_id);
				charaImage.GetComponent<UISprite>().color = new Color(1f ,1f , 1f , 1f);
			}

			if ( receiveData[ApiRecieveDataKeyInviteCampaignTerm] != null ) {
				SetPortalButtonEnable(true, false);
				SetSearchButtonEnable(true, false);
			} else {
				SetPortalButtonEnable(false, false);
				SetSearchButtonEnable(false, false);
			}



		}


	}

	/// <summary>
	/// Exposes the result through InviteSuccess before notifying MateListManager.
	/// </summary>
	private void MateInviteCodeInputFinish(IDictionary receiveData)
	{
		if ( receiveData != null ) {
			InviteSuccess = Convert.ToInt16(receiveData["invite_success"]);
			mateListManager.InviteMateFinish();
		}
	}

	/// <summary>
	/// After a successful send, it closes the popup, notifies the registered callback, then
	/// destroys this whole GameObject. That includes this component, so nothing should run on it
	/// afterwards.
	/// </summary>
	private void MateItemSendApiFinish(IDictionary receiveData)
	{
		if (receiveData != null) {

			PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receiveData["ticket_count"]));
			popUpWindow.SendMessage("Close");
			if (callBackObject != null) {
				callBackObject.SendMessage(callBackFunctionName);
			}
			Close();
		}
	}

	/// <summary>
	/// Same completion sequence as the send handler, for the exchange request.
	/// </summary>
	private void MateItemRequestApiFinish(IDictionary receiveData)
	{
		if (receiveData != null) {
			
			PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receiveData["ticket_count"]));
			popUpWindow.SendMessage("Close");
			if (callBackObject != null) {
				callBackObject.SendMessage(callBackFunctionName);
			}
			Close();
		}
	}

	/// <summary>
	/// Instantiates one list entry, names it from mateCount (entry 7 becomes Mate_07), puts it one
	/// unit in front of the grid on z, hands it the data and the manager, then increments
	/// mateCount. The grid must already exist.
	/// </summary>
	private void AddMateList(IDictionary mate )
	{
		GameObject mateObject = (GameObject)Instantiate(Resources.Load(ResourcesPathMateListObject),
		                                                Vector3.zero, Quaternion.identity);
		mateObject.name = "Mate_" + mateCount.ToString ("D2");
		mateObject.transform.parent = grid.transform;
		mateObject.transform.localPosition = new Vector3(0, 0, grid.transform.localPosition.z - 1);
		mateObject.transform.localScale = new Vector3(1, 1, 1);

		mateObject.GetComponent<MateObjectController>().SetParam(mate , GetComponent<MateListManager>());

		mateCount++;
	}

	/// <summary>
	/// Same as AddMateList but configures the entry as an NPC and attaches the finger icon.
	/// </summary>
	private void AddNpcList(IDictionary mate )
	{
		GameObject mateObject = (GameObject)Instantiate(Resources.Load(ResourcesPathMateListObject),
		                                                Vector3.zero, Quaternion.identity);
		mateObject.name = "Mate_" + mateCount.ToString ("D2");
		mateObject.transform.parent = grid.transform;
		mateObject.transform.localPosition = new Vector3(0, 0, grid.transform.localPosition.z - 1);
		mateObject.transform.localScale = new Vector3(1, 1, 1);

		mateObject.GetComponent<MateObjectController>().SetNpcParam(mate , GetComponent<MateListManager>());
		this.SetTutorialPrefab(mateObject);
		mateCount++;
	}

	/// <summary>
	/// The finger icon sits 210 to the right and 50 in front of the entry; its repeat handler
	/// starts swinging from that position.
	/// </summary>
	private void SetTutorialPrefab(GameObject go)
	{
		GameObject tutorial = Instantiate(Resources.Load(ResourcesPathFingerIconRight), Vector3.zero, Quaternion.identity) as GameObject;
		tutorial.layer = 0;
		tutorial.transform.parent = go.transform;
		tutorial.transform.localPosition = new Vector3(210,0,-50);
		tutorial.transform.localScale = Vector3.one;
		tutorial.name = "FingerIconRight";

		RepeatObjectHandler repeatObjectHandler = tutorial.GetComponent<RepeatObjectHandler>();
		repeatObjectHandler.Vec3PositionStart = tutorial.transform.localPosition;
		repeatObjectHandler.IsSwing = true;
	}

	/// <summary>
	/// The search tab (DisplayType 2) uses the search buttons; every other tab uses the sort
	/// buttons.
	/// </summary>
	private void SetSubButton()
	{
		if (mateListManager.DisplayType == 2) {
			SetSearchButton();
		} else {
			SetSortButton();
		}
	}

	/// <summary>
	/// All three sort buttons are first greyed and enabled. Then, for pet sorts 1 to 3, the pet
	/// button is highlighted with its pet caption and stays clickable so repeated taps cycle pets.
	/// Level (4) and login (5) are highlighted and made unclickable. Any other value, such as 0,
	/// leaves every button grey, and the label keeps its previous scale.
	/// </summary>
	public void SetSortButton()
	{
		ResetAllSortButton();

		sortPetButtonLabel.text = TextSortPetButtonDefault;

		switch(sortType) {
			case 1:
				sortPetButtonLabel.text = TextSortPetButtonDog;
				sortPetButtonLabel.transform.localScale = ActivePetButtonSize;
				sortPetButtonBackground.spriteName = ResourceNameBtnFriendBase;
				break;

			case 2:
				sortPetButtonLabel.text = TextSortPetButtonCat;
				sortPetButtonLabel.transform.localScale = ActivePetButtonSize;
				sortPetButtonBackground.spriteName = ResourceNameBtnFriendBase;
				break;

			case 3:
				sortPetButtonLabel.text = TextSortPetButtonRabbit;
				sortPetButtonLabel.transform.localScale = ActivePetButtonSize;
				sortPetButtonBackground.spriteName = ResourceNameBtnFriendBase;
				break;

			case 4:
				sortPetButtonLabel.text = TextSortPetButtonDefault;
				sortPetButtonLabel.transform.localScale = DefaultPetButtonSize;
				SetActiveButton(sortLevelButton, sortLevelButtonBackground);
				break;
			case 5:
				sortPetButtonLabel.text = TextSortPetButtonDefault;
				sortPetButtonLabel.transform.localScale = DefaultPetButtonSize;
				SetActiveButton(sortLoginButton, sortLoginButtonBackground);
				break;
		}
	}

	/// <summary>
	/// Mirrors SetSortButton for search: pet conditions 1 to 3 highlight the pet button, 0 locks
	/// the recommended button, and 99 locks the ID-search button.
	/// </summary>
	public void SetSearchButton()
	{
		ResetAllSearchButton();

		searchPetButtonLabel.text = TextSearchPetButtonDefault;

		switch(searchConditionType) {
			case 1:
				searchPetButtonLabel.text = TextSearchPetButtonDog;
				searchPetButtonLabel.transform.localScale = ActivePetButtonSize;
				searchPetButtonBackground.spriteName = ResourceNameBtnFriendBase;
				break;
			
			case 2:
				searchPetButtonLabel.text = TextSearchPetButtonCat;
				searchPetButtonLabel.transform.localScale = ActivePetButtonSize;
				searchPetButtonBackground.spriteName = ResourceNameBtnFriendBase;
				break;
			
			case 3:
				searchPetButtonLabel.text = TextSearchPetButtonRabbit;
				searchPetButtonLabel.transform.localScale = ActivePetButtonSize;
				searchPetButtonBackground.spriteName = ResourceNameBtnFriendBase;
				break;

			case 0:
				searchPetButtonLabel.text = TextSearchPetButtonDefault;
				searchPetButtonLabel.transform.localScale = DefaultPetButtonSize;
				SetActiveButton(searchRecommendButton, searchRecommendButtonBackground);
				break;

			case 99:
				searchPetButtonLabel.text = TextSearchPetButtonDefault;
				searchPetButtonLabel.transform.localScale = DefaultPetButtonSize;
				SetActiveButton(searchIdButton, searchIdButtonBackground);
				break;
		}
	}

	private void ResetAllSortButton()
	{
		sortLevelButton.isEnabled = true;
		sortLevelButton.GetComponent<Collider>().enabled = true;
		sortLevelButtonBackground.spriteName = ResourceNameBtnFriendBaseG;

		sortPetButton.isEnabled = true;
		sortPetButton.GetComponent<Collider>().enabled = true;
		sortPetButtonBackground.spriteName = ResourceNameBtnFriendBaseG;

		sortLoginButton.isEnabled = true;
		sortLoginButton.GetComponent<Collider>().enabled = true;
		sortLoginButtonBackground.spriteName = ResourceNameBtnFriendBaseG;
	}

	private void ResetAllSearchButton()
	{
		searchRecommendButton.isEnabled = true;
		searchRecommendButton.GetComponent<Collider>().enabled = true;
		searchRecommendButtonBackground.spriteName = ResourceNameBtnFriendBaseG;
		
		searchPetButton.isEnabled = true;
		searchPetButton.GetComponent<Collider>().enabled = true;
		searchPetButtonBackground.spriteName = ResourceNameBtnFriendBaseG;
		
		searchIdButton.isEnabled = true;
		searchIdButton.GetComponent<Collider>().enabled = true;
		searchIdButtonBackground.spriteName = ResourceNameBtnFriendBaseG;
	}

	/// <summary>
	/// Marks one button as current: its component and collider are switched off and it takes the
	/// non-grey sprite.
	/// </summary>
	private void SetActiveButton(UIButton button , UISprite sprite)
	{
		button.enabled = false;
		button.GetComponent<Collider>().enabled = false;
		sprite.spriteName = ResourceNameBtnFriendBase;
	}

	/// <summary>
	/// Turns off every sort button and its collider without changing sprites; used while NPC
	/// entries are shown.
	/// </summary>
	private void SetSortButtonEnabledFalse()
	{
		sortLevelButton.enabled = false;
		sortLevelButton.GetComponent<Collider>().enabled = false;

		sortPetButton.enabled = false;
		sortPetButton.GetComponent<Collider>().enabled = false;

		sortLoginButton.enabled = false;
		sortLoginButton.GetComponent<Collider>().enabled = false;
	}

	/// <summary>
	/// Target notified by SendMessage after a successful item send or exchange; with a null object,
	/// no message is sent.
	/// </summary>
	public void SetCallBack ( GameObject callObject , string callFunctionName)
	{
		callBackObject = callObject;
		callBackFunctionName = callFunctionName;
	}
	
	public int GetSendType()
	{
		return sendType;
	}
	
	public void SetRequestMateId(int mateId)
	{
		requestMateId = mateId;
	}

	/// <summary>
	/// The popup frame is created once and reused, but each call adds a fresh gift window inside
	/// it. The message names the mate as last name, space, first name, using NGUI colour tags. The
	/// thumbnail is loaded asynchronously with the same position as start and end, and the send and
	/// cancel buttons call back into this component.
	/// </summary>
	public void DisplayPresentPopUp(IDictionary mateData)
	{
		if (popUpWindow == null) {
			popUpWindow = (GameObject)Instantiate (Resources.Load (ResourcesPathPopUpWindowDNGUI),
			                                       Vector3.zero, Quaternion.identity);
			popUpWindow.layer = 0;
			popUpWindow.transform.parent = GameObject.Find ("Anchor").gameObject.transform;
			popUpWindow.transform.localPosition = new Vector3 (0, 0, -250);
			popUpWindow.transform.localScale = new Vector3 (1, 1, 1);
		}
		
		popUpItemPresent = (GameObject)Instantiate (Resources.Load ("Item/ItemGiftWindow"),
		                                            Vector3.zero, Quaternion.identity);
		popUpItemPresent.layer = 0;
		popUpItemPresent.transform.parent = popUpWindow.gameObject.transform;
		popUpItemPresent.transform.localPosition = new Vector3 (0, 0, -2);
		popUpItemPresent.transform.localScale = new Vector3 (1, 1, 1);

		string strName = (string)mateData[ApiRecieveDataKeyLastName] + " " + (string)mateData[ApiRecieveDataKeyFirstName];
		UILabel ItemLabel = popUpItemPresent.transform.FindChild("GiftItemLabel").gameObject.GetComponent<UILabel>();
		ItemLabel.text = string.Format("[f7398e]{0}さん[5c4a54]に[f7398e]「{1}」[5c4a54]を\n贈りますか？", strName,sendItemName);

		GameObject ItemGiftImage = popUpItemPresent.transform.FindChild ("GiftItemImage").gameObject;
		// For example, item 105 gives the base path followed by "105_thumb.png".
		string imageUrl = ResourcesUrlItemIcon + sendItemId.ToString() + '_' + "thumb.png";
		Vector3 vec3PosSmall = new Vector3 (ItemGiftImage.transform.localPosition.x,
		                                    ItemGiftImage.transform.localPosition.y,
		                                    ItemGiftImage.transform.localPosition.z);
		StartCoroutine(NGUIImageSetter.ImgSetUrl(imageUrl , ItemGiftImage, vec3PosSmall, vec3PosSmall, ItemGiftImage.transform.localScale));

		
		popUpItemPresent.transform.FindChild ("GiftSendButton").GetComponent<UIButtonMessage> ().target = gameObject;
		popUpItemPresent.transform.FindChild ("GiftSendButton").GetComponent<UIButtonMessage> ().functionName = "OnPresentSendButton";
		popUpItemPresent.transform.FindChild ("GiftCancelButton").GetComponent<UIButtonMessage> ().target = gameObject;
		popUpItemPresent.transform.FindChild ("GiftCancelButton").GetComponent<UIButtonMessage> ().functionName = "OnPresentCancelButton";
		
		popUpWindow.SendMessage("PUGameObject" , popUpItemPresent);
		popUpWindow.SendMessage("SetSize", "Large");
		popUpWindow.SendMessage("Active" , true);
	}

	/// <summary>
	/// Uses the same shared popup frame as the gift popup. The exchange content gets both items and
	/// the requested item's thumbnail URL, and its first button triggers OnExchangeSendButton.
	/// </summary>
	public void DisplayExchangePopUp(IDictionary mateData)
	{
		if (popUpWindow == null) {
			popUpWindow = (GameObject)Instantiate (Resources.Load (ResourcesPathPopUpWindowDNGUI),
			                                       Vector3.zero, Quaternion.identity);
			popUpWindow.layer = 0;
			popUpWindow.transform.parent = GameObject.Find ("Anchor").gameObject.transform;
			popUpWindow.transform.localPosition = new Vector3 (0, 0, -250);
			popUpWindow.transform.localScale = new Vector3 (1, 1, 1);
		}

		string imageUrl = ResourcesUrlItemIcon + requestItemId.ToString() + '_' + "thumb.png";

		popUpMissionExchange = (GameObject)Instantiate (Resources.Load (ResourcesPathMissionPopUpExchange),
		                                                Vector3.zero, Quaternion.identity);
		popUpMissionExchange.layer = 0;
		popUpMissionExchange.transform.parent = popUpWindow.gameObject.transform;
		popUpMissionExchange.transform.localPosition = new Vector3 (0, 0, -2);
		popUpMissionExchange.transform.localScale = new Vector3 (1, 1, 1);
		
		popUpMissionExchange.GetComponent<RequestMissionPopUpExchangeItem> ().SetParam (mateData, sendItemId, sendItemName, requestItemId, requestItemName, imageUrl);
		popUpMissionExchange.GetComponentInChildren<UIButtonMessage> ().target = gameObject;
		popUpMissionExchange.GetComponentInChildren<UIButtonMessage> ().functionName = "OnExchangeSendButton";

		popUpWindow.SendMessage("PUGameObject" , popUpMissionExchange);
		popUpWindow.SendMessage("SetSize", "Large");

		popUpWindow.SendMessage("Active" , true);
	}

	/// <summary>
	/// Destroys the GameObject that hosts this component, not just a popup.
	/// </summary>
	public void Close()
	{
		Destroy (gameObject);
	}

	public void OnPresentSendButton()
	{
		MateItemSendApi ();
	}
	
	/// <summary>
	/// Closes only the popup frame; the mate list stays open.
	/// </summary>
	public void OnPresentCancelButton()
	{
		popUpWindow.SendMessage("Close");
	}

	public void OnExchangeSendButton()
	{
		MateItemRequestApi ();
	}

	/// <summary>
	/// Sends sort code 0 for the list tabs 1, 3 and 4. For other tabs, the screen is only cleared.
	/// </summary>
	public void DefaultSearch()
	{
		ResetParts();
		sortType = 0;
		switch (mateListManager.DisplayType) {
			case 1:
				MateListApi();
				break;
			
			case 3:
				MateRequestListApi();
				break;
			
			case 4:
				MateRequestWaitListApi();
				break;
		}
	}

	public void OnSortLevelButton()
	{
		ResetParts();
		sortType = 4;
		switch (mateListManager.DisplayType) {
		case 1:
			MateListApi();
			break;
		
		case 3:
			MateRequestListApi();
			break;
		
		case 4:
			MateRequestWaitListApi();
			break;
		}
	}
	
	/// <summary>
	/// Cycles the pet sort 1 to 2 to 3 and back to 1. Any other current value, such as level 4,
	/// starts at 1, then the current tab is reloaded.
	/// </summary>
	public void OnSortPetButton()
	{
		ResetParts();
		if (sortType == 1) {
			sortType = 2;
		} else if (sortType == 2) {
			sortType = 3;
		} else if (sortType == 3) {
			sortType = 1;
		} else {
			sortType = 1;
		}
		switch (mateListManager.DisplayType) {
		case 1:
			MateListApi();
			break;
		
		case 3:
			MateRequestListApi();
			break;
		
		case 4:
			MateRequestWaitListApi();
			break;
		}
	}
	
	public void OnSortLoginButton()
	{
		ResetParts();
		sortType = 5;
		
		switch (mateListManager.DisplayType) {
			case 1:
				MateListApi();
				break;
			
			case 3:
				MateRequestListApi();
				break;
			
			case 4:
				MateRequestWaitListApi();
				break;
		}
	}

	public void OnSearchRecommendButton()
	{
		ResetParts();
		searchConditionType = 0;

		MateRecommendListApi();
	}
	
	/// <summary>
	/// Same cycling as the pet sort, applied to the search condition before re-running the
	/// recommendation search.
	/// </summary>
	public void OnSearchPetButton()
	{
		ResetParts();
		if (searchConditionType == 1) {
			searchConditionType = 2;
		} else if (searchConditionType == 2) {
			searchConditionType = 3;
		} else if (searchConditionType == 3) {
			searchConditionType = 1;
		} else {
			searchConditionType = 1;
		}
		
		MateRecommendListApi();
	}

	/// <summary>
	/// Stores the invite code in PlayerPrefs before showing the ID-search form with the player's
	/// code. The search panel is re-activated after ResetParts hid it, so it must already exist
	/// from an earlier recommendation search. Code 99 makes SetSearchButton lock the ID button.
	/// </summary>
	public void OnSearchIdButton()
	{
		searchConditionType = 99;

		PlayerPrefs.SetString(ApiRecieveDataKeyInviteCodeDisplay, inviteCode);

		ResetParts();
		CreateMateSearchPanel();
		SetIdSearchButton(TextSearchButtonIdSearch);
		SetIdCopyButton();
		
		mateSearchPanel.transform.FindChild(ObjectNameMyIdPanel).GetComponentInChildren<UILabel>().text = inviteCode;
		
		buttonSearchPanel.SetActive(true);
		SetSearchButton();
	}

	/// <summary>
	/// Reads the text from the input label, which still holds the placeholder if the player typed
	/// nothing after a panel reset.
	/// </summary>
	public string GetInputText()
	{
		inputText = mateSearchPanel.transform.FindChild(ObjectNameInputPanel).transform.FindChild(ObjectNameInput).GetComponentInChildren<UILabel>().text;
		
		return inputText;
	}
	
	public void ExecuteIdSearch()
	{
		MateIdSearchApi();
	}

	/// <summary>
	/// The info panel has to be created before MateInviteTopApi, which toggles its portal button.
	/// The same submit button is relabelled here for invite-code entry.
	/// </summary>
	public void OnInviteButton()
	{
		ResetParts();
		CreateMateSearchPanel();
		SetIdSearchButton(TextSearchButtonInvite);
		SetIdCopyButton();
		
		CreateMateInviteInfoPanel();
		MateInviteTopApi();
	}

	public void ExecuteMateInviteCodeInput()
	{
		MateInviteCodeInputApi();
	}
	
	/// <summary>
	/// The submit button is wired to the controller only once; later calls just change its caption,
	/// so ID search and invite-code entry share one handler.
	/// </summary>
	private void SetIdSearchButton(string text)
	{
		if (searchButton == null) {
			searchButton = mateSearchPanel.transform.FindChild(ObjectNameInputPanel).transform.FindChild(ObjectNameSearchButton).gameObject;
			UIButtonMessage searchButtonScript = searchButton.GetComponent<UIButtonMessage>();
			searchButtonScript.target = mateListController;
			searchButtonScript.functionName = FunctionNameOnIdSearchSubmitButton;
		}
		searchButton.GetComponentInChildren<UILabel>().text = text;
	}

	/// <summary>
	/// Wires the copy button under the player's ID to the controller's clipboard message; done
	/// once.
	/// </summary>
	private void SetIdCopyButton()
	{
		if (copyButton == null) {
			copyButton = mateSearchPanel.transform.FindChild(ObjectNameMyIdPanel).transform.FindChild(ObjectNameCopyButton).gameObject;
			UIButtonMessage copyButtonScript = copyButton.GetComponent<UIButtonMessage>();
			copyButtonScript.target = mateListController;
			copyButtonScript.functionName = FunctionNameInviteCodeClipboard;
		}
	}

	/// <summary>
	/// Rebuilds the list from data saved by SaveTrialVisitData instead of calling the server. It
	/// restores the condition and sort codes first so the buttons match, then repeats the
	/// list-building steps of MateListApiFinish. The saved data must contain a list, and a
	/// TrialVisitData object must exist in the scene.
	/// </summary>
	public void TrialVisitDataSetMateList()
	{
		GameObject trialData = GameObject.Find("TrialVisitData").gameObject;

		TrialVisitData trialVisitData = trialData.GetComponent<TrialVisitData>();

		ResetParts();

		searchConditionType = trialVisitData.GetConditionType();
		sortType = trialVisitData.GetSortType();

		CreateButtonSearchPanel();
		SetSubButton();

		mateParam = trialVisitData.GetMateSearchData();

		//おすすめだけ呼ばれる時がある
		string inviteCodeRes = Convert.ToString(mateParam[ApiRecieveDataKeyInviteCodeDisplay]);
		if ( !string.IsNullOrEmpty(inviteCodeRes) ) {
			inviteCode = inviteCodeRes;
		}
		
		// 一覧の削除
		if (mateCount > 0 && grid != null) {
			for(int i = 0; i < mateCount; i++) {
				if (grid.transform.FindChild ("Mate_" + i.ToString ("D2"))) {
					Destroy (grid.transform.FindChild ("Mate_" + i.ToString ("D2")).gameObject);
				}
			}
		}
		mateCount = 0;
		
		// 一覧の作成
		var datasList = (IList)mateParam[ApiRecieveDataKeyList];
		
		CreateMateListBase();
		datasList.ForEach((IDictionary mateData) => {
			AddMateList(mateData);
		});
		mateCountLabel.text = Convert.ToString(mateParam[ApiRecieveDataKeyMateCount]) + '/' + Convert.ToString(mateParam[ApiRecieveDataKeyMateCountMax]);
		
		int pageMax = Convert.ToInt16(mateParam[ApiRecieveDataKeyPageMax]);
		if (pagerPanel != null && pagerPanel.activeSelf) {
			pager.SendMessage("Start");
			pager.SendMessage("setMaxPage" , pageMax);
			pager.SendMessage("setCurrentPage" , selectPage);
			pager.SendMessage("setPagerInfo");
		}
		
		UIGrid uiGrid = grid.GetComponent<UIGrid>();
		uiGrid.sorted = true;
		uiGrid.repositionNow = true;
		
		if (noMateLabel != null && noMateLabel.activeSelf) {
			noMateLabel.SetActive(false);
		}

		// 申請・承認数の更新
		int waitCount = Convert.ToInt32(mateParam[ApiRecieveDataKeyMateWaitCount]);
		mateListManager.BadgeUpdate(waitCount);
	}

	/// <summary>
	/// Reuses or creates the TrialVisitData object, naming it so that later GameObject.Find calls
	/// locate it, and stores the last response together with the current search and sort codes.
	/// </summary>
	public void SaveTrialVisitData()
	{
		GameObject trialData;

		if (GameObject.Find("TrialVisitData") == null) {
			trialData = (GameObject)Instantiate(Resources.Load("Mate/TrialVisitData"),Vector3.zero, Quaternion.identity);
			trialData.name = "TrialVisitData";
		} else {
			trialData = GameObject.Find("TrialVisitData").gameObject;
		}

		TrialVisitData trialVisitData = trialData.GetComponent<TrialVisitData>();
		trialVisitData.SetMateSearchData(mateParam);
		trialVisitData.SetConditionType(searchConditionType);
		trialVisitData.SetSortType(sortType);
	}

	/// <summary>
	/// With collision_only set, only the collider changes, so the button looks unchanged; otherwise
	/// the background also turns white or 50% grey.
	/// </summary>
	private void SetPortalButtonEnable(bool enable,  bool collision_only = false)
	{
		Transform portalButtonTransform = mateInviteInfoPanel.transform.FindChild(ObjectNamePortalButton);

		Collider portalCollider = portalButtonTransform.GetComponent<Collider>();
		UISprite portalBackground = portalButtonTransform.FindChild("Background").GetComponent<UISprite>();

		if (enable) {
			portalCollider.enabled = true;
			if ( !collision_only ) {
				portalBackground.color = Color.white;
			}
		} else {
			portalCollider.enabled = false;
			if ( !collision_only ) {
				portalBackground.color = new Color(0.5f, 0.5f, 0.5f, 1f);
			}
		}
	}

	/// <summary>
	/// Enables or disables the submit button and the text input together. Because Color is a
	/// struct, the label colours are edited as copies and written back only when collision_only is
	/// false; for example, disabling sets both alphas to 0.5.
	/// </summary>
	private void SetSearchButtonEnable(bool enable,  bool collision_only = false)
	{
		Transform invideButtonTransform = mateSearchPanel.transform.FindChild(ObjectNameInputPanel).transform.FindChild(ObjectNameSearchButton);

		Collider invideButtonCollider = invideButtonTransform.GetComponent<Collider>();
		UISprite inviteButtonBackground = invideButtonTransform.FindChild("Background").GetComponent<UISprite>();
		UILabel inviteButtonLabel = invideButtonTransform.FindChild(ObjectNameLabel).GetComponent<UILabel>();

		Color labelEffectC = inviteButtonLabel.effectColor;
		Color labelC = inviteButtonLabel.color;

		Transform inputTransform = mateSearchPanel.transform.FindChild(ObjectNameInputPanel).transform.FindChild(ObjectNameInput);
		Collider inputCollider = inputTransform.GetComponent<Collider>();

		if (enable) {
			invideButtonCollider.enabled = true;
			inputCollider.enabled = true;
			if ( !collision_only ) {
				inviteButtonBackground.color = Color.white;
				labelEffectC.a = 1f;
				labelC.a = 1f;
			}
		} else {
			invideButtonCollider.enabled = false;
			inputCollider.enabled = false;
			if ( !collision_only ) {
				inviteButtonBackground.color = new Color(0.5f, 0.5f, 0.5f, 1f);
				labelEffectC.a = 0.5f;
				labelC.a = 0.5f;
			}
		}

		if ( !collision_only ) {
			inviteButtonLabel.effectColor = labelEffectC;
			inviteButtonLabel.color = labelC;
		}
	}


}
