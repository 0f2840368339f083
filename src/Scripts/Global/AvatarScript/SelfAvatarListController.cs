/*
 * Runs the owned-items closet list. A tab handler fetches that tab's item list and last page from
 * AvatarClosetTopDataAccess, then LoadPage rebuilds a block of thumbnail slots for the current
 * page and blocks taps until SetFinishLoadingFlag reports every filled slot loaded. A thumbnail
 * press starts a timer that Update advances: releasing within 0.7 seconds dresses the avatar in
 * that item through AvatarController, while holding longer opens a detail popup. The tab, page,
 * list and pressed item live in fields these methods share, and the reset and decision buttons
 * reapply the items in dataAccesser.PutonItem or commit the outfit.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SelfAvatarListController : MonoBehaviour {

	/// <summary>
	/// Slots per page: pageIndex multiplies the page number by it and the loading flags are sized
	/// by it, so the block prefab's slot count has to match it or pages would overlap or skip
	/// items.
	/// </summary>
	public static readonly int DISPLAY_THAMB_NUMBER = 6;
	private const string GRID = "Closet/Grid";
	private const string SELF_AVATAR_LIST_BLOCK = "Closet/SelfAvatarListBlock";
	private const string POPUP_WINDOW_PANEL = "Closet/PopUpWindowPanel";
	private const string SELF_AVATAR_LIST_PANEL = "Closet/ListPanel";
	private const string ALL = "BtnAllSideTab";
	private const string PUTON = "BtnPutonSideTab";
	private const string CLOTH = "BtnClothTab";
	private const string BEAUTY = "BtnBeautyTab";
	private const string SHOES = "BtnShoesTab";
	private const string GOODS = "BtnGoodsTab";
	private const string MISSION = "BtnMissionTab";
	private const string GRAY_SUFFIX = "Gray";
	/// <summary>
	/// Used by the popup: a name is shortened to MaxCharacterNum, and if it is still longer than
	/// LimitCharacterNum its label is scaled to ModifyFontSize.
	/// </summary>
	private const int LimitCharacterNum = 15;
	private const int ModifyFontSize = 25;
	private const int MaxCharacterNum = 20;
    private const string SET_AVATAR_CLOSET_LISTS_API
        = "avatar_closet_lists_api";

	//お着替えリストの要素格納用
	public enum E_IN_OUT
	{    
	    /// <summary>
	    /// Values count up from 0 in declaration order, so NOWPOSITION is 10.
	    /// </summary>
	    CLOSETITEMKEY = 0,
	    ITEMID,
	    TOTALCOUNT,
	    ISPUTON,
	    NAME,
	    URL,
		CHARM,
		CATEGORYID,
		PARTSID,
		AVAILABLECOUNT,
		NOWPOSITION
	}

	//タブの状態
	public enum TabState
	{
		/// <summary>
		/// Passed to the data accessor to choose which items a list shows; MaxState follows the
		/// seven real tabs, so its value is 7.
		/// </summary>
		All = 0,
		PutOn,
		Mission,
		Goods,
		Shoes,
		Clothes,
		Beauty,
		MaxState
	}	

	/// <summary>
	/// Item of the thumbnail pressed last; OnThumbnailButton sets it, the tap and long-press paths
	/// read it, and the popup writes its shortened name back into it.
	/// </summary>
	private AvatarClosetTopDataAccess.Closet listContents;
	[SerializeField]
	private AvatarClosetTopDataAccess dataAccesser;
	[SerializeField]
    private AvatarController avatarController;
	private GameObject cloneListPanel;
	/// <summary>
	/// SelfAvatarDetailPopUp sends messages to this window without a null check, so it has to exist
	/// before a hold completes; instantiatePopIpWindow creates it once.
	/// </summary>
	[HideInInspector]public GameObject clonePopUpMessage;
	public GameObject dataTranceiverPref = null;
	private GameObject dataTranceiverPrefClone = null;
	//摘んでるアバターだけをキャッシュしておいて（putonItem）、表示には使わない情報にする
	//登録しているサーバー情報（closets）も同じく表示には使わない情報にする
	Dictionary<string, Dictionary<string, AvatarClosetTopDataAccess.PutOnItem>> putonItem;
	Dictionary<string, AvatarClosetTopDataAccess.Closet> closets;
	List<AvatarClosetTopDataAccess.Closet> closetList = new List<AvatarClosetTopDataAccess.Closet>();
	/// <summary>
	/// Seconds since the last thumbnail press, advanced every frame; popUpFlag stays true from the
	/// press until release or popup, so together they detect a hold longer than 0.7 seconds.
	/// </summary>
	private float time = 0;
	private bool popUpFlag = false;
	private UISprite allImg;
	private UISprite putonImg;
	private UISprite clothImg;
	private UISprite beautyImg;
	private UISprite shoesImg;
	private UISprite goodsImg;
	private UISprite missionImg;
	/// <summary>
	/// pageNum is zero-based and maxPage is the last reachable page, inclusive: with maxPage 2,
	/// pages 0, 1 and 2 can be shown.
	/// </summary>
	private int pageNum = 0;
	private int maxPage = 0;
	[SerializeField]
	private GameObject pagerLeft;
	[SerializeField]
	private GameObject pagerRight;
	/// <summary>
	/// Starts at All, so a Reload before any tab press shows the full list.
	/// </summary>
	private TabState tabState = SelfAvatarListController.TabState.All;
	[SerializeField]
	private GameObject loadingNowPrefab;
	private GameObject loadingNowInstance;
	[SerializeField]
	private GameObject wallPrefab;
	private GameObject wallInstance;
	/// <summary>
	/// One flag per slot on the current page; true means that slot needs no more loading.
	/// </summary>
	private bool[] finishedLoadingArray = new bool[DISPLAY_THAMB_NUMBER];

	private int pageIndex
	{
		// Index in closetList of the page's first item: page 2 gives 2 × 6 = 12.
		get { return pageNum * DISPLAY_THAMB_NUMBER; }
	}

	/// <summary>
	/// ポップアップウィンドウ（モーダルウィンドウ・通信エラー）
	/// </summary>
	private void instantiatePopIpWindow()
	{
		// Builds the window only when none exists, so repeated calls reuse the first one.
		if (!clonePopUpMessage)
		{
		    clonePopUpMessage = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowNGUI"), Vector3.zero, Quaternion.identity);
            //モーダルはオブジェクト生成時にレイヤーを変える、通常は９
		    clonePopUpMessage.layer = 0;
	        // Parents the window under the scene object Anchor, places it at z -90 and resets its
	        // scale before configuring it by message.
	        clonePopUpMessage.transform.parent = GameObject.Find("Anchor").gameObject.transform;
	        clonePopUpMessage.transform.localPosition = new Vector3(0, 0, -90);
	        clonePopUpMessage.transform.localScale = new Vector3(1, 1, 1);
			clonePopUpMessage.SendMessage ("SetSize", "Small");
			clonePopUpMessage.SendMessage ("CloseButtonCreate");
		}
	}

	private void Awake()
	{
		// References left empty in the Inspector are found by scene object name instead; if the
		// object is missing, the GetComponent call that follows throws.
		if(dataAccesser == null){
			GameObject nearobj = GameObject.Find("AvatarClosetTop");
			dataAccesser = nearobj.GetComponent<AvatarClosetTopDataAccess>();
		}
		if(avatarController == null){
            avatarController = GameObject.Find("Avatar(Closet)").GetComponent<AvatarController>();
		}

		if (null == pagerLeft) {
			pagerLeft = transform.FindChild ("PagerLeft").gameObject;
		}
		if (null == pagerRight) {
			pagerRight = transform.FindChild ("PagerRight").gameObject;
		}

		avatarController.AllResetIsPutData ();
        GameObject buttonSide = GameObject.Find("SelfCategoryButtonGrid");
        Debug.Log(buttonSide);
        // Caches each tab button's ButtonImage sprite so SwitchButtonSprite can recolor them
        // without searching again.
        allImg = buttonSide.transform.Find("01_AllListButton").Find("ButtonImage").GetComponent<UISprite> () as UISprite;
		putonImg = buttonSide.transform.Find("07_PutonButton").Find("ButtonImage").GetComponent<UISprite> () as UISprite;
		clothImg = buttonSide.transform.Find("02_ClothListButton").Find("ButtonImage").GetComponent<UISprite> () as UISprite;
		beautyImg = buttonSide.transform.Find("03_BeautyListButton").Find("ButtonImage").GetComponent<UISprite> () as UISprite;
		shoesImg = buttonSide.transform.Find("04_ShoesListButton").Find("ButtonImage").GetComponent<UISprite> () as UISprite;
		goodsImg = buttonSide.transform.Find("05_GoodsListButton").Find("ButtonImage").GetComponent<UISprite> () as UISprite;
		missionImg = buttonSide.transform.Find("06_MissionButton").Find("ButtonImage").GetComponent<UISprite> () as UISprite;

	}

	private void Update()
	{
		// The timer runs even with no press; only popUpFlag makes the elapsed time count as a
		// hold.
		time += Time.deltaTime;
		//長押し判定
		if (time > 0.7 && popUpFlag)
		{
			// SelfAvatarDetailPopUp clears popUpFlag first, so one hold opens one popup, not one
			// per frame.
			SelfAvatarDetailPopUp();
		}
	}

	/// <summary>
	/// お着替え・着用中の全てのリスト表示
	/// </summary>
	public void SelfAllListButton()
	{
		// Every tab handler follows this order: set tabState, reset to page 0, fetch the list and
		// last page for that tab, call LoadPage, which reads all three, and then recolor the tab
		// buttons.
		tabState = TabState.All;
		//動的に表示する項目は表示前に計算を終わらせる
		pageNum = 0;
        closetList = dataAccesser.GetClosetList(tabState);
		maxPage = dataAccesser.GetMaxPage(tabState);
		LoadPage ();
		SwitchButtonSprite(tabState);
	}

	/// <summary>
	/// 着用中のリスト表示
	/// </summary>
	public void SelfPutonListButton()
	{
		tabState = TabState.PutOn;
		//動的に表示する項目は表示前に計算を終わらせる
		pageNum = 0;
        closetList = dataAccesser.GetClosetList(tabState);
		maxPage = dataAccesser.GetMaxPage(tabState);
		LoadPage ();
		SwitchButtonSprite(tabState);
	}

	/// <summary>
	/// 美髪リスト表示
	/// </summary>
	public void SelfBeautyListButton()
	{
		tabState = TabState.Beauty;
		//動的に表示する項目は表示前に計算を終わらせる
		pageNum = 0;
        closetList = dataAccesser.GetClosetList(tabState);
		maxPage = dataAccesser.GetMaxPage(tabState);
		LoadPage ();
		SwitchButtonSprite(tabState);
	}

	/// <summary>
	/// 靴リスト表示
	/// </summary>
	public void SelfShoesListButton()
	{
		tabState = TabState.Shoes;
		//動的に表示する項目は表示前に計算を終わらせる
		pageNum = 0;
        closetList = dataAccesser.GetClosetList(tabState);
		maxPage = dataAccesser.GetMaxPage(tabState);
		LoadPage ();
		SwitchButtonSprite(tabState);
	}

	/// <summary>
	/// 服リスト表示
	/// </summary>
	public void SelfClothListButton()
	{
		tabState = TabState.Clothes;
		//動的に表示する項目は表示前に計算を終わらせる
		pageNum = 0;
        closetList = dataAccesser.GetClosetList(tabState);
		maxPage = dataAccesser.GetMaxPage(tabState);
		LoadPage ();
		SwitchButtonSprite(tabState);
	}

	/// <summary>
	/// 小物リスト表示
	/// </summary>
	public void SelfGoodsListButton()
	{
		tabState = TabState.Goods;
		//動的に表示する項目は表示前に計算を終わらせる
		pageNum = 0;
        closetList = dataAccesser.GetClosetList(tabState);
		maxPage = dataAccesser.GetMaxPage(tabState);
		LoadPage ();
		SwitchButtonSprite(tabState);
	}

	/// <summary>
	/// ミッションリスト表示
	/// </summary>
	public void SelfMissionListButton()
	{
		tabState = TabState.Mission;
		//動的に表示する項目は表示前に計算を終わらせる
		pageNum = 0;
        closetList = dataAccesser.GetClosetList(tabState);
		maxPage = dataAccesser.GetMaxPage(tabState);
		LoadPage ();
		SwitchButtonSprite(tabState);
	}

	/// <summary>
	/// ボタンのスプライトを切り替える
	/// </summary>
	/// <param name="selectTabState">Select tab state.</param>
	private void SwitchButtonSprite(TabState selectTabState)
	{
		// Each of the seven sprites gets its plain name when selected and that name plus Gray
		// otherwise, so exactly one tab looks active; for Shoes, shoesImg becomes BtnShoesTab and
		// the other six names end in Gray.
		if (selectTabState == TabState.All){
			allImg.spriteName = ALL;
		}
		else{
			allImg.spriteName = ALL + GRAY_SUFFIX;
		}
		if (selectTabState == TabState.Beauty){
			beautyImg.spriteName = BEAUTY;
		}
		else{
			beautyImg.spriteName = BEAUTY + GRAY_SUFFIX;
		}
		if (selectTabState == TabState.Clothes){
			clothImg.spriteName = CLOTH;
		}
		else{
			clothImg.spriteName = CLOTH + GRAY_SUFFIX;
		}
		if (selectTabState == TabState.Goods){
			goodsImg.spriteName = GOODS;
		}
		else{
			goodsImg.spriteName = GOODS + GRAY_SUFFIX;
		}
		if (selectTabState == TabState.Mission){
			missionImg.spriteName = MISSION;
		}
		else{
			missionImg.spriteName = MISSION + GRAY_SUFFIX;
		}
		if (selectTabState == TabState.Shoes){
			shoesImg.spriteName = SHOES;
		}
		else{
			shoesImg.spriteName = SHOES + GRAY_SUFFIX;
		}
		if (selectTabState == TabState.PutOn){
			putonImg.spriteName = PUTON;
		}
		else{
			putonImg.spriteName = PUTON + GRAY_SUFFIX;
		}
	}

	private void LoadPage()
	{
		// Detaching before Destroy takes the old block out of the hierarchy at once, because
		// Destroy only removes it at the end of the frame.
		if (cloneListPanel != null) {
			cloneListPanel.transform.parent = null;
			Destroy (cloneListPanel);
		}

		// With a null or empty list the old block is still removed, nothing replaces it and no tap
		// block is raised.
		if (closetList != null && closetList.Count > 0) {
			// Counts the items from this page's start onward: 14 items on page 2 give 14 − 12 = 2,
			// so slots 0 and 1 wait and slots 2 to 5 count as loaded.
			InitLoadingFlag (closetList.Count - pageIndex);

			//1ページの表示分のサムネイル読み込みが終わるまで操作不能にする
			TapBlockSetActive (true);

			cloneListPanel = (GameObject)Instantiate (Resources.Load(SELF_AVATAR_LIST_BLOCK), Vector3.zero, Quaternion.identity);
			cloneListPanel.transform.parent = this.transform;
			//表示するリストの場所調整
			cloneListPanel.transform.localPosition = new Vector3(-13, 13, this.transform.localPosition.z - 2);
			cloneListPanel.transform.localScale = Vector3.one;
			// Slots are the children of the block's first child, filled in order.
			Transform panel = cloneListPanel.transform.GetChild(0);
			int i = 0;
			foreach(Transform child in panel)
			{
                if (pageIndex + i < closetList.Count)
                {
                    // Slots are named by absolute item index, such as 12 and 13 on page 2, not by
                    // slot number.
                    child.name = (pageIndex + i).ToString();
                    child.GetComponent<SelfAvatarListContents>().SetParam(closetList[pageIndex + i]);
                }
                else
                {
                    // Slots past the end of the list are hidden, not destroyed.
                    child.gameObject.SetActive(false);
                }
				i++;
			}
		}
	
		//下のシーン遷移ボタンの調整
		if (pagerLeft.activeSelf && pageNum <= 0) {
			// The left button is hidden on page 0 and shown on later pages; the activeSelf tests
			// only skip setting a state already in place.
			pagerLeft.SetActive(false);
		} else if (!pagerLeft.activeSelf && pageNum > 0) {
			pagerLeft.SetActive(true);
		}

		// The right button is hidden once pageNum reaches maxPage, so with maxPage 0 a single page
		// shows neither button.
		if (pagerRight.activeSelf && pageNum >= maxPage) {
			pagerRight.SetActive(false);
		} else if (!pagerRight.activeSelf && pageNum < maxPage) {
			pagerRight.SetActive(true);
		}
		//不要アセットの解放
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// Slots below thumbnailCount start unloaded and the rest count as done; a count of 6 or more
	/// clears all six, and zero or less marks all of them done.
	/// </summary>
	private void InitLoadingFlag(int thumbnailCount){
		for (int i=0; i < finishedLoadingArray.Length; i++) {
			if(i < thumbnailCount){
				finishedLoadingArray[i] = false;
			} else {
				finishedLoadingArray[i] = true;
			}
		}
	}

	public void SetFinishLoadingFlag(int thumbnailNumber){
		bool isAllFinished = true;
		// The number is reduced modulo 6, so an absolute index such as 13 maps to slot 1; C# keeps
		// the sign of a negative number, so -1 gives -1 and the range check ignores it.
		int modulo = thumbnailNumber % DISPLAY_THAMB_NUMBER;
		if(0 <= modulo && DISPLAY_THAMB_NUMBER > modulo) finishedLoadingArray[modulo] = true;
		// Returns at the first unloaded slot, so the block is lifted only when all six flags are
		// true.
		for(int i = 0; i < finishedLoadingArray.Length; i++){
			isAllFinished = isAllFinished && finishedLoadingArray[i]; 
			if(false == isAllFinished) return;
		}
		if(isAllFinished && null != loadingNowInstance){
			TapBlockSetActive(false);
		}
	}

	/// <summary>
	/// 読み込み遷移中のみ操作可能にする(ロード中のみ動作フラグをオンにする)
	/// </summary>
	private void TapBlockSetActive(bool isActive)
	{
		// Showing reuses the overlay and wall if they exist and otherwise instantiates them as
		// children; hiding destroys both, so the next show builds new ones.
		if (isActive)
		{
			if (loadingNowInstance != null)
			{
				loadingNowInstance.SetActive(true);
			}
			else
			{
				loadingNowInstance = Instantiate(loadingNowPrefab) as GameObject;
				loadingNowInstance.transform.parent = this.transform;
				//表示位置調整
				loadingNowInstance.transform.localPosition = new Vector3(300 - this.transform.localPosition.x, -160, -100);
				loadingNowInstance.transform.localScale = Vector3.one;
			}
			if (wallInstance != null)
			{
				wallInstance.SetActive(true);
			}
			else
			{
				// The wall's x and y negate this object's local position, which puts it at the
				// parent's origin when this object is unscaled; its scale is 900 by 500.
				wallInstance = Instantiate(wallPrefab) as GameObject;
				wallInstance.transform.parent = this.transform;
				//表示位置調整
				wallInstance.transform.localPosition = new Vector3(-this.transform.localPosition.x, -this.transform.localPosition.y, -300);
				wallInstance.transform.localScale = new Vector3(900, 500, 1);
			}
		}
		else if (isActive == false && wallInstance != null && loadingNowInstance != null)
		{
			// Runs only when both objects exist; if either is missing, a hide request leaves
			// everything in place.
			Destroy(wallInstance);
			Destroy(loadingNowInstance);
		}
	}


	public void Reload()
	{
        // Fetches the current tab again but keeps the page, clamped to the new last page: on page
        // 3 with a new maxPage of 2, page 2 is shown.
        closetList = dataAccesser.GetClosetList(tabState);
		maxPage = dataAccesser.GetMaxPage(tabState);
		if (pageNum > maxPage) {
			pageNum = maxPage;
		}
		LoadPage();
	}

	/// <summary>
	/// 手で摘んだアバターを配置するコールバック
	/// </summary>
	public void OnThumbnailButton(AvatarClosetTopDataAccess.Closet receiveData)
	{
		// A press only records the item and restarts the hold timer; ReleaseThumbnailButton or
		// Update then decides whether it was a tap or a hold.
		listContents = receiveData;
		time = 0;
		popUpFlag = true;
	}

	/// <summary>
	/// 手持ち衣装から衣装を探し、設定
	/// </summary>
	public void ReleaseThumbnailButton()
	{
		// Clearing the flag first stops Update from opening the popup after release.
		popUpFlag = false;
		// A release within 0.7 seconds counts as a tap, the same threshold Update uses for a hold.
		if(time <= 0.7){
			int count = 0;

			// Looks up the layer names for the item's part id and sends a separate PutOnItem for
			// each one. A part with layers A and B gets counts 0 and 1, with the same ItemKey and
			// the folder path /SelfItems/<ItemKey>/Parts.
			IList layerNameList = AvatarConfig.SelfAvatarPartsId[listContents.PartsId];
				foreach(string layerName in layerNameList)
				{
					string todd = "/SelfItems/"
						+ listContents.ItemKey.ToString () + "/Parts";
                    AvatarClosetTopDataAccess.PutOnItem sendParam = new AvatarClosetTopDataAccess.PutOnItem();
                    sendParam.ItemKey = listContents.ItemKey;
                    sendParam.PartsSaveDirPath = todd;
                    sendParam.LayerName = layerName;
					sendParam.Count = count;
					sendParam.PartsId = listContents.PartsId;

					avatarController.SetParam(sendParam, true);

					count++;
				}
		}
	}

	private void SelfAvatarDetailPopUp()
	{
		// Cleared first so Update does not open the popup again on the next frame.
		popUpFlag = false;
		GameObject popUpWindow = (GameObject)Instantiate(Resources.Load(POPUP_WINDOW_PANEL), Vector3.zero, Quaternion.identity);
		GameObject thumbnailImages = popUpWindow.transform.FindChild("PopUpAvatarImage").gameObject;
		// Hands the new panel to the shared window, which the Active message at the end shows.
		clonePopUpMessage.SendMessage("PUGameObject", popUpWindow);

		thumbnailImages.transform.localScale = new Vector3(150, 150, 1);
		UITexture effectThumbnailImagesTexture = thumbnailImages.GetComponent<UITexture>();
		GameObject SavePat = GameObject.Find("SelfAvatarSave");
		// Loads the item's thumbnail into the popup's texture through the AvatarUtility on the
		// scene object SelfAvatarSave.
		SavePat.GetComponent<AvatarUtility>().GetClosetThumbUITexture(effectThumbnailImagesTexture, listContents.ItemKey.ToString(), null, string.Empty);

		// Only the name, available count and both keys are copied for ClosetPopUpButton; the other
		// fields of the new Closet keep their defaults.
		AvatarClosetTopDataAccess.Closet paramData = new AvatarClosetTopDataAccess.Closet();
		paramData.Name = listContents.Name;
		paramData.AvailableCount = listContents.AvailableCount;
		paramData.ClosetItemKey = listContents.ClosetItemKey;
		paramData.ItemKey = listContents.ItemKey;

		//着せ替えの要素
		popUpWindow.GetComponent<ClosetPopUpButton>().ChangeAvatarParam(paramData);

		UILabel popUpAvatarCharm = popUpWindow.transform.Find("PopUpAvatarCharm").GetComponent<UILabel>();
		UILabel popUpAvatarCount = popUpWindow.transform.Find("PopUpAvatarCount").GetComponent<UILabel>();
		UILabel popUpAvatarName  = popUpWindow.transform.Find("AvatarName").GetComponent<UILabel>();

		// Each label's existing text serves as the format string, so its placeholder receives the
		// charm or count.
		popUpAvatarCharm.text = string.Format (popUpAvatarCharm.text, listContents.Charm.ToString ());
		popUpAvatarCount.text = string.Format (popUpAvatarCount.text, listContents.TotalCount.ToString ());

		//文字列の調整
		listContents.Name = CommonUtility.GetInstance().CheckEllipsisText(listContents.Name, MaxCharacterNum);
		// The name is shortened to MaxCharacterNum and stored back in listContents before
		// formatting, and the length test runs on that result: a name that is 18 characters after
		// shortening is over 15, so its label scale becomes 25.
		popUpAvatarName.text = string.Format (popUpAvatarName.text, listContents.Name);
		if(listContents.Name.Length > LimitCharacterNum){
			popUpAvatarName.transform.localScale = new Vector3(ModifyFontSize, ModifyFontSize, 1);
		}
		clonePopUpMessage.SendMessage ("Active", true);
	}

	/// <summary>
	/// 左のページ送りボタン
	/// </summary>
	public void OnLeftButton()
	{
		// Ignored on page 0, so the page never goes below zero.
		if (pageNum - 1 < 0) {
			return;
		}
		pageNum--;
		LoadPage();
	}

	/// <summary>
	/// 右のページ送りボタン
	/// </summary>
	public void OnRightButton()
	{
		// Ignored on the last page: with maxPage 2, a press on page 2 leaves the page unchanged.
		if (pageNum + 1 > maxPage) {
			return;
		}
		pageNum++;
		LoadPage();
	}

	/// <summary>
	/// First clears every layer of part ids 1 up to the table's count minus 1, then rebuilds each
	/// worn part from dataAccesser.PutonItem.
	/// </summary>
	private void OnResetButton(){
		for(int partsId = 1; partsId < AvatarConfig.SelfAvatarPartsId.Count; partsId++)
		{
			IList layerNameList = AvatarConfig.SelfAvatarPartsId[partsId];
			foreach(string layerName in layerNameList)
			{
				avatarController.ResetParam(layerName);
			}
		}
		int count = 0;

        // putonItem is filled only while it is still null; the loop below reads
        // dataAccesser.PutonItem directly.
        if (putonItem == null)
        {
            putonItem = dataAccesser.PutonItem;
        }
        foreach (string partsId in dataAccesser.PutonItem.Keys)
		{
			Dictionary<string, AvatarClosetTopDataAccess.PutOnItem> layerItemData = dataAccesser.PutonItem[partsId];
            // Keys are part ids stored as strings, converted to look up that part's layer names.
            IList layerNameList = AvatarConfig.SelfAvatarPartsId[Convert.ToInt32(partsId)];
			foreach(string layerName in layerNameList)
			{
				// Only the item stored for the first layer name is used: for layers A, B and C,
				// the item at A is sent three times as A/0, B/1 and C/2, and that one object is
				// changed between sends.
				if (count == 0) {
					// layerItemData must hold an entry for the part's first layer name, or the
					// indexer throws KeyNotFoundException.
					AvatarClosetTopDataAccess.PutOnItem sendParam = layerItemData[layerName];

					int innerCount = 0;
					foreach (string innerLayerName in layerNameList)
					{
						sendParam.LayerName = innerLayerName;
						sendParam.Count = innerCount;
						avatarController.SetParam(sendParam, true);
						++innerCount;
					}
				}
				++count;
			}
			count = 0;
		}	
	}
	
    private void OnDecisionButton()
	{
        // The preference is written only after DecisionParam returns, so if DecisionParam throws,
        // update_avatar is left unchanged.
        avatarController.DecisionParam();

		PlayerPrefs.SetInt("update_avatar", 1);
	}
}
