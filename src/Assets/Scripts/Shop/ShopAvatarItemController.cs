/*
 * Runs the avatar and interior tabs of the shop. A tab or category entry sets the mode fields,
 * clears the item grid and requests one page. ShopListApiFinish then passes the response to
 * AnalyseItemList, which builds one item object per entry and tells each one to report clicks to
 * SetAvatarItemBtn. The stored selection moves through try-on, payment choice and a balance check
 * to OnConfirmBuy and the purchase request, whose status picks the closing popup.
 * SetPutonInteriorConfirm instead hands an interior selection to the ShopItemData object and loads
 * scene 37, and a second popup drives the room-extension requests.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Town;
using Town.Main;
using Shop.Avatar;


/// <summary>
/// Uses the request fields inherited from BaseDataAccess; each request in this class sets
/// CallbackFunction, CallApi and SendData and then calls ApiBegin, so the handler in force is the
/// one set by that request.
/// </summary>
public class ShopAvatarItemController : BaseDataAccess {
    /// <summary>
    /// Filter sent as category_id for the dress tab; it is a comma-joined list, and 7, 9 and 10 are
    /// also ids that GetCategoryImageName gives their own icons.
    /// </summary>
    private const string AVATAR_TYPE_DRESS = "7,9,10";
    private const string AVATAR_TYPE_COSMETICS = "8";
    /// <summary>
    /// Single category ids for the mission tabs; 17 and 18 share the mission icon in
    /// GetCategoryImageName, while 20 falls to its default icon.
    /// </summary>
    private const string AVATAR_TYPE_MISSION_NORMAL = "17";
    private const string AVATAR_TYPE_MISSION_SWEET = "18";
    private const string AVATAR_TYPE_MISSION_FES = "20";
    /// <summary>
    /// Names of the list and purchase requests for the current mode; every tab entry point sets
    /// them, and GetAPIDataCore and AvatarShopAPICore read them.
    /// </summary>
    private string callListApi;
    private string callExchangeApi;
    /// <summary>
    /// Static, so all instances share these objects; objectShopAvatar receives the payment-type
    /// button messages, and objectShopItemData carries an interior selection into scene 37.
    /// </summary>
    private static GameObject objectShopAvatar;
    private static GameObject objectShopItemData;
    private static GameObject objectItemListPanel;
    private static GameObject objectAvatarList;
    private string avatarPagerTargetObject = "ShopTop";
    /// <summary>
    /// Main popup, found by name the first time SetShopTypeAvatar runs; every try-on, purchase and
    /// notice step sends to it, so a list load must come first.
    /// </summary>
    private GameObject popUpWindow;
    /// <summary>
    /// Second popup used only by the room-extension flow; instantiatePopUpWindowExtension creates
    /// it lazily, and each payment choice recreates it.
    /// </summary>
    private GameObject popUpWindowExtension;
    private GameObject objectButtonList;
    private GameObject objectPagerButton;
    private GameObject objectConfirmButton;
    private GameObject objectShopWall;
    /// <summary>
    /// Entries of the last list response (avatar_list or town_parts_list), or null when the
    /// response carried none.
    /// </summary>
    private IList avatarList;
    private IList categoryList;
    /// <summary>
    /// Base URL of the user's avatar image from the list response; try-on images append .png or
    /// _origin.png plus the item id.
    /// </summary>
    private string putonTmpUrl;
    private string categoryId;
    /// <summary>
    /// page is the requested page and is then overwritten by the page the server returns; pageMax
    /// comes from the response and decides whether the pager shows.
    /// </summary>
    private int page = 1;
    private int pageMax = 1;
    private int townPartsCategoryType;
    /// <summary>
    /// 0 for avatar items, 1 for interior items; it picks the request payload, the response list
    /// key, the icon set, the image path and the confirm prefab.
    /// </summary>
    private int itemType;
    /// <summary>
    /// Try-on toggle read by UpdateUserAvatarImage: 1 means the next press shows the _origin image,
    /// 0 means it shows the plain image; every new selection resets it to 1.
    /// </summary>
    private int putonType;
    private int confirmItemId;
    private int interiorBuyFlag = 1;
    private string confirmText;
    private string confirmFinish;
    /// <summary>
    /// Parameter dictionary of the clicked item, keyed by ShopAvatarConfig.EInOutAvatar; every
    /// later try-on and purchase step reads it.
    /// </summary>
    private IDictionary selectedAvatar;
    /// <summary>
    /// Either exchange_coin or appli_point; SetBuyConfirmCoin or SetBuyConfirmPoint sets it, and
    /// the purchase request sends it.
    /// </summary>
    private string paymentType;
    /// <summary>
    /// GetCategoryImageName writes this field instead of returning a value, and AnalyseItemList
    /// reads it right afterwards.
    /// </summary>
    private string categoryImageName;
    /// <summary>
    /// Resources path of the category button prefab; it must be set before
    /// SetShopTypeAvatarMissionButton instantiates it.
    /// </summary>
    private string avatarCategoryType = "Shop/ShopAvatarFashionButton";
    /// <summary>
    /// Fixed value sent as device_os_type with each purchase.
    /// </summary>
    private int osType = 2;
    /// <summary>
    /// Background sprite of the try-on toggle; SetPutonAvatarConfirm sets it, and
    /// UpdateUserAvatarImage needs it.
    /// </summary>
    private UISprite btnPutoffSprite;
    /// <summary>
    /// Room count taken from town_open_count of the interior list response and bumped by
    /// CountUpRoomExtendNum; it sets the extension cost and the limit in OnExtensionButton.
    /// </summary>
    private int roomExtendNum = 0;

    /// <summary>
    /// Category buttons and their Background sprites, looked up by name after the button prefab
    /// exists; the sprites switch between plain and G-suffixed names to mark the active tab.
    /// </summary>
    private UIButton uibuttonBtnDress;
    private UIButton uibuttonBtnCosmetic;
    private UIButton uibuttonBtnMissionNormal;
    private UIButton uibuttonBtnMissionSweet;
    private UIButton uibuttonBtnInteriorNormal;
    private UIButton uibuttonBtnInteriorPremium;
    private UIButton uibuttonBtnInteriorMission;

    private UISprite uispriteBtnDress;
    private UISprite uispriteBtnCosmetic;
    private UISprite uispriteBtnMissionNormal;
    private UISprite uispriteBtnMissionSweet;
    private UISprite uispriteBtnInteriorNormal;
    private UISprite uispriteBtnInteriorPremium;
    private UISprite uispriteBtnInteriorMission;

    /// <summary>
    /// ShopAvatar無しおめでとうラベル
    /// </summary>
    public GameObject noAvatarLabel;

    /// <summary>
    /// Exposes the static ShopItemData object, so a value set here is seen by every instance.
    /// </summary>
    public GameObject ObjectShopItemData {
        get {
            return objectShopItemData;
        }
        set {
            objectShopItemData = value;
        }
    }

	// Use this for initialization
	void Awake () {
		// Both objects are found once here by scene name and later used without another lookup.
		objectShopAvatar = GameObject.Find ("ShopAvatar");
        objectItemListPanel = GameObject.Find("ShopAvatarListPanel");

        // Created only while the static reference is null; Unity's null check also treats a
        // destroyed object as null, so after OnArrangementButton destroys it the next Awake makes
        // a new one.
        if (null == objectShopItemData) {
            objectShopItemData = (GameObject)GameObject.Instantiate(Resources.Load ("Shop/ShopItemData"), Vector3.zero, Quaternion.identity);
            objectShopItemData.name = "ShopItemData";
        }
        // Tutorial condition, repeated in two other places: scene 37, mission_type 2, and a
        // tutorial_mission_step that is not 10 and below 7. In that case dragging of the item list
        // is turned off.
        if (37 == Application.loadedLevel &&
            PlayerPrefs.GetInt("mission_type") == 2 &&
            PlayerPrefs.GetInt("tutorial_mission_step") != 10 &&
            PlayerPrefs.GetInt("tutorial_mission_step") < 7) {
            objectItemListPanel.GetComponent<UIDraggablePanel>().enabled = false;
        }

	}
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    //------------------------------------
    //   Public Mathod
    //------------------------------------

    /// <summary>
    /// ShopTypeAvatarbuttonを押下した時の処理
    /// </summary>
    /// <returns></returns>
    public IEnumerator SetShopTypeAvatarDefault() {
        // Switches to avatar mode; avatarCategoryType has to be set before
        // SetShopTypeAvatarMissionButton runs so that the fashion button prefab is the one
        // created.
        avatarCategoryType   = "Shop/ShopAvatarFashionButton";
        itemType             = 0;
        callListApi          = "avatar_shop_list_api";
        callExchangeApi      = "avatar_shop_api";
        // The button group is built and the four buttons and sprites are cached only while
        // uibuttonBtnDress is null; the lookups follow the instantiation because GameObject.Find
        // only sees active objects already in the scene.
        if(null == uibuttonBtnDress) {
            SetShopTypeAvatarMissionButton();
            uibuttonBtnDress              = GameObject.Find("DressButton").GetComponent<UIButton>();
            uibuttonBtnCosmetic           = GameObject.Find("CosmeticsButton").GetComponent<UIButton>();
            uibuttonBtnMissionNormal      = GameObject.Find("MissionNormalButton").GetComponent<UIButton>();
            uibuttonBtnMissionSweet       = GameObject.Find("MissionSweetButton").GetComponent<UIButton>();
            uispriteBtnDress                = (UISprite) uibuttonBtnDress.gameObject.transform.FindChild("Background").GetComponent("UISprite");
            uispriteBtnCosmetic             = (UISprite) uibuttonBtnCosmetic.gameObject.transform.FindChild("Background").GetComponent("UISprite");
            uispriteBtnMissionNormal        = (UISprite) uibuttonBtnMissionNormal.gameObject.transform.FindChild("Background").GetComponent("UISprite");
            uispriteBtnMissionSweet         = (UISprite) uibuttonBtnMissionSweet.gameObject.transform.FindChild("Background").GetComponent("UISprite");
        }
        // Opens the sweet mission category as the default tab, which also sends the first list
        // request.
        StartCoroutine(SetShopTypeAvatarMissionSweet());
        yield return (0);
    }

    /// <summary>
    /// ShopTypeInteriorbuttonを押下した時の処理
    /// </summary>
    /// <returns></returns>
    public IEnumerator SetShopTypeInteriorDefault() {
        // Same pattern for interior mode: set the prefab path first, then build and cache the
        // three interior buttons once.
        avatarCategoryType          = "Shop/ShopAvatarInteriorButton";
        itemType                    = 1;
        callListApi                 = "town_parts_shop_list_api";
        callExchangeApi             = "town_parts_shop_api";
        if (null == uibuttonBtnInteriorNormal)
        {
            // Rebuilds the button group with the interior prefab path set just above.
            SetShopTypeAvatarMissionButton();
            uibuttonBtnInteriorNormal     = GameObject.Find("InteriorNormalButton").GetComponent<UIButton>();
            uibuttonBtnInteriorPremium    = GameObject.Find("InteriorPremiumButton").GetComponent<UIButton>();
            uibuttonBtnInteriorMission    = GameObject.Find("InteriorMissionButton").GetComponent<UIButton>();
            uispriteBtnInteriorNormal       = (UISprite)uibuttonBtnInteriorNormal.gameObject.transform.FindChild("Background").GetComponent("UISprite");
            uispriteBtnInteriorPremium      = (UISprite)uibuttonBtnInteriorPremium.gameObject.transform.FindChild("Background").GetComponent("UISprite");
            uispriteBtnInteriorMission      = (UISprite)uibuttonBtnInteriorMission.gameObject.transform.FindChild("Background").GetComponent("UISprite");
        }
        // When the interior button is enabled but the whole shop is not, the mission tab opens;
        // otherwise the premium tab opens. In the tutorial case the step is forced to 4 first.
        if (UserData.IsBtnShopInteriorEnable && !UserData.IsShopAllEnable)
        {
            if (37 == Application.loadedLevel && 
                PlayerPrefs.GetInt("mission_type") == 2 &&
                PlayerPrefs.GetInt("tutorial_mission_step") != 10 &&
                PlayerPrefs.GetInt("tutorial_mission_step") < 7) {
                PlayerPrefs.SetInt("tutorial_mission_step", 4);
            }
            StartCoroutine(SetShopTypeInteriorMission());
        }
        else
        {
            StartCoroutine(SetShopTypeInteriorPremium());
        }
        yield return (0);
    }


    /// <summary>
    /// ShopTypeAvatarMissionDress(ドレス)を押下した時の処理
    /// </summary>
    /// <returns></returns>
    public IEnumerator SetShopTypeAvatarMissionDress()
    {
        // Each category entry resets to page 1, sets its filter, sets every category sprite to its
        // G name and then gives its own sprite the plain name. Greying must come first, or it
        // would overwrite the chosen sprite. It ends by clearing the grid and requesting the list.
        page = 1;
        categoryId = AVATAR_TYPE_DRESS;
        setOffAvatarCategoryButton();
        uispriteBtnDress.spriteName   = "BtnShopFCloth";
        SetShopTypeAvatar();
        yield return (0);
    }

    /// <summary>
    /// ShopTypeAvatarMissionCosmetics(コスメ)を押下した時の処理
    /// </summary>
    /// <returns></returns>
    public IEnumerator SetShopTypeAvatarMissionCosmetics()
    {
        page = 1;
        // Same steps with category 8.
        categoryId = AVATAR_TYPE_COSMETICS;
        setOffAvatarCategoryButton();
        uispriteBtnCosmetic.spriteName   = "BtnShopFHair";
        SetShopTypeAvatar();
        yield return (0);
    }

    /// <summary>
    /// ShopTypeAvatarMissionNormal(おしゃミッション)を押下した時の処理
    /// </summary>
    /// <returns></returns>
    public IEnumerator SetShopTypeAvatarMissionNormal()
    {
        page = 1;
        // Same steps with category 17.
        categoryId = AVATAR_TYPE_MISSION_NORMAL;
        setOffAvatarCategoryButton();
        uispriteBtnMissionNormal.spriteName = "BtnShopFMishionN";
        SetShopTypeAvatar();
        yield return (0);
    }

    /// <summary>
    /// ShopTypeAvatarMissionSweet(きゅんきゅんミッション)を押下した時の処理
    /// </summary>
    /// <returns></returns>
    public IEnumerator SetShopTypeAvatarMissionSweet()
    {
        // Also the default tab chosen by SetShopTypeAvatarDefault.
        page = 1;
        categoryId = AVATAR_TYPE_MISSION_SWEET;
        setOffAvatarCategoryButton();
        uispriteBtnMissionSweet.spriteName = "BtnShopFMissionS";
        SetShopTypeAvatar();
        yield return (0);
    }


    /// <summary>
    /// ShopTypeMissionFesAvatarMission(フェスアバター)を押下した時の処理
    /// </summary>
    /// <returns></returns>
    public IEnumerator SetShopTypeFesAvatarMission()
    {
        // Sets the avatar request names itself because this entry does not pass through
        // SetShopTypeAvatarDefault, and it marks its button through ShopSpecialController rather
        // than the category sprites.
        itemType = 0;
        callListApi = "avatar_shop_list_api";
        callExchangeApi = "avatar_shop_api";
        page = 1;
        categoryId = AVATAR_TYPE_MISSION_FES;

        var specialController = this.gameObject.GetComponent<ShopSpecialController>();
        specialController.SetFesAvatarMissionButtonOn();

        // Borrows the special controller's pager when none was created here, so RebuildPagerInfo
        // has a pager to drive.
        if (objectPagerButton == null)
        {
            objectPagerButton = specialController.ObjectPagerButton;
        }
        // Sets the pager's FunctioName to BtnShopTypeAvatarPager before the list loads.
        objectPagerButton.GetComponent<Pager>().FunctioName = "BtnShopTypeAvatarPager";
        SetShopTypeAvatar();
        yield return (0);
    }

    /// <summary>
    /// ShopTypeInteriorPremium(スペシャル)を押下した時の処理
    /// </summary>
    /// <returns></returns>
    public IEnumerator SetShopTypeInteriorPremium()
    {
        // Interior categories send townPartsCategoryType instead of categoryId; premium is 2 in
        // TownPartsCategoryType.
        page = 1;
        townPartsCategoryType = (int)TownPartsCategoryType.premium;
        setOffInteriorCategoryButton();
        uispriteBtnInteriorPremium.spriteName = "BtnShopIPremium";
        SetShopTypeAvatar();
        yield return (0);
    }

    /// <summary>
    /// ShopTypeInteriorNormal(ガーリー)を押下した時の処理
    /// </summary>
    /// <returns></returns>
    public IEnumerator SetShopTypeInteriorNormal()
    {
        page = 1;
        // Same steps with normal, value 3.
        townPartsCategoryType = (int)TownPartsCategoryType.normal;
        setOffInteriorCategoryButton();
        uispriteBtnInteriorNormal.spriteName = "BtnShopINormal";
        SetShopTypeAvatar();
        yield return (0);
    }

    /// <summary>
    /// ShopTypeInteriorMission(おしゃミッションinterior)を押下した時の処理
    /// </summary>
    /// <returns></returns>
    public IEnumerator SetShopTypeInteriorMission()
    {
        page = 1;
        // Same steps with mission, value 1; SetShopTypeInteriorDefault opens this tab in the
        // restricted case.
        townPartsCategoryType = (int)TownPartsCategoryType.mission;
        setOffInteriorCategoryButton();
        uispriteBtnInteriorMission.spriteName = "BtnShopIMission";
        SetShopTypeAvatar();
        yield return (0);
    }

    /// <summary>
    /// ShopTypeMissionFesInteriorMission(フェスインテリア)を押下した時の処理
    /// </summary>
    /// <returns></returns>
    public IEnumerator SetShopTypeFesInteriorMission()
    {
        // itemType 1 makes the list request send town_parts_category_type 4 even though the
        // request names are the avatar ones, and the response is read from town_parts_list.
        itemType = 1;
        callListApi = "avatar_shop_list_api";
        callExchangeApi = "avatar_shop_api";
        page = 1;
        townPartsCategoryType = (int)TownPartsCategoryType.fesMission;
        var specialController = this.gameObject.GetComponent<ShopSpecialController>();
        specialController.SetFesAvatarMissionButtonOn();

        // Pager borrowed as in SetShopTypeFesAvatarMission, but its FunctioName is left unchanged
        // here.
        if (objectPagerButton == null)
        {
            objectPagerButton = specialController.ObjectPagerButton;
        }
        SetShopTypeAvatar();
        yield return (0);
    }

    /// <summary>
    /// itemListを再構築します(page+1)
    /// </summary>
    /// <param name="pageNum"></param>
    /// <returns></returns>
    public IEnumerator RebuildShopTypeAvatarList(int pageNum)
    {
        // Keeps the current mode and filter and only changes the page before reloading. In the
        // tutorial case the step is set to 4 for page 1 and to 3 for any other page; for example,
        // going to page 2 sets 3.
        page = pageNum;
        if (37 == Application.loadedLevel && 
            PlayerPrefs.GetInt("mission_type") == 2 &&
            PlayerPrefs.GetInt("tutorial_mission_step") != 10 &&
            PlayerPrefs.GetInt("tutorial_mission_step") < 7) {
            if (1 == page) {
                PlayerPrefs.SetInt("tutorial_mission_step", 4);
            } else {
                PlayerPrefs.SetInt("tutorial_mission_step", 3);
            }
        }
        SetShopTypeAvatar();
        yield return (0);
    }


    //------------------------------------
    //   Private Mathod
    //------------------------------------

    /// <summary>
    /// ShopTypeAvatarbuttonを作成します
    /// </summary>
    private void SetShopTypeAvatarMissionButton() {
        //ShopTypeInteriorの部屋数分をDestroy
        DeleateObject();
        // Objects left by other shop tabs, including a previous ShopAvatarSubButton, are cleared
        // before this group is built, so later name lookups meet only one set of category buttons.
        objectButtonList = GameObject.Find("ShopAvatarButtonList");

        //ShopTypeAvatarMajorButtonを作成
        GameObject objectAvatarMajorButton = (GameObject) GameObject.Instantiate(Resources.Load(avatarCategoryType), Vector3.zero, Quaternion.identity);
        objectAvatarMajorButton.name = "ShopAvatarSubButton";
        objectAvatarMajorButton.transform.parent           = objectButtonList.transform;
        // Fixed local offsets place the category group inside ShopAvatarButtonList; the pager is
        // made a child of this group, so destroying the group also removes the pager.
        objectAvatarMajorButton.transform.localPosition    = new Vector3(35, -10, -1);
        objectAvatarMajorButton.transform.localScale       = new Vector3(1, 1, 1);

        //ShopAvatarListの下にPagerを作成
        objectPagerButton = (GameObject) GameObject.Instantiate(Resources.Load("Shop/ShopPager"), Vector3.zero, Quaternion.identity);
        objectPagerButton.name = "ShopPager";
        objectPagerButton.transform.parent              = objectAvatarMajorButton.transform;
        objectPagerButton.transform.localPosition       = new Vector3(30, -250, -1);
        objectPagerButton.transform.localScale          = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// Works through scene-wide name lookups; Destroy is deferred to the end of the frame, so these
    /// objects still exist until then.
    /// </summary>
    private void DeleateObject(){
        //ShopCoinListの中を削除
        GameObject shopCoinListGridObject = GameObject.Find("ShopCoinListGrid");
        DeleteChildAll(shopCoinListGridObject);

        //ShopTypeInteriorの部屋数分を削除
        GameObject shopClosetListObject = GameObject.Find("ShopClosetList");
        DeleteChildAll(shopClosetListObject);

        //ShopTypeInteriorの部屋数を示すLabelを削除
        GameObject shopClosetLabelObject = GameObject.Find("ShopClosetLabel");
        Destroy(shopClosetLabelObject);

        //ShopTypeAvatarMajorButtonを削除
        GameObject avatarMajorButtonObject = GameObject.Find("ShopAvatarSubButton");
        Destroy(avatarMajorButtonObject);

    }

    /// <summary>
    /// ShopTypeAvatarのカテゴリ部のボタンを押下した扱いにすり替える
    /// </summary>
    private void setOffAvatarCategoryButton()
    {
        // Sets every avatar category sprite to its G-suffixed name, so only the sprite that the
        // caller sets afterwards differs.
        uispriteBtnDress.spriteName = "BtnShopFClothG";
        uispriteBtnCosmetic.spriteName = "BtnShopFHairG";
        uispriteBtnMissionNormal.spriteName = "BtnShopFMishionNG";
        uispriteBtnMissionSweet.spriteName = "BtnShopFMissionSG";
    }

    /// <summary>
    /// ShopTypeInteriorのカテゴリ部のボタンを押下した扱いにすり替える
    /// </summary>
    private void setOffInteriorCategoryButton()
    {
        // Same for the three interior category sprites.
        uispriteBtnInteriorNormal.spriteName = "BtnShopINormalG";
        uispriteBtnInteriorPremium.spriteName = "BtnShopIPremiumG";
        uispriteBtnInteriorMission.spriteName = "BtnShopIMissionG";
    }

    /// <summary>
    /// ShopTypeAvatarを処理します
    /// </summary>
    private void SetShopTypeAvatar() {
        // popUpWindow is found once and cached, while the item list is looked up again on each
        // call.
        if (null == popUpWindow) {
            popUpWindow = GameObject.Find("ShopCommonPopupWindow");
        }
        // Old item objects are destroyed before the request, so the grid is empty when the new
        // items arrive.
        objectAvatarList = GameObject.Find("ShopAvatarList");

        //objectAvatarListの中を削除
        DeleteChildAll(objectAvatarList);

        //リストを取得します
        GetShopListData();
    }

    /// <summary>
    /// ShopAvatarのアバターやインテリアなどのアイテムliistを処理します
    /// </summary>
    private void GetShopListData() {
        StartCoroutine(GetAPIDataCore());
    }

    /// <summary>
    /// 各カテゴリアイテムリストを取得するAPI処理
    /// </summary>
    IEnumerator GetAPIDataCore() {
        // The callback must be set before ApiBegin, since ShopListApiFinish is what builds the new
        // list.
        CallbackFunction = new CallFunction(ShopListApiFinish);

        CallApi = callListApi;
        IDictionary sendDataArr = new Dictionary<string, object>();
        // Payload example: the dress tab on page 2 sends page 2 and category_id "7,9,10"; interior
        // premium on page 1 sends page 1 and town_parts_category_type 2. Any other itemType sends
        // only the page.
        sendDataArr["page"] = this.page;
        switch (itemType) {
        case 0:
            sendDataArr["category_id"] = this.categoryId;
            break;
        case 1:
            sendDataArr["town_parts_category_type"] = this.townPartsCategoryType;
            break;
        }
        SendData = sendDataArr;

        ApiBegin(false);
        yield return (0);
    }

    /// <summary>
    /// お部屋拡張(ペロ)APIを呼び出す
    /// </summary>
    public void RequestTownMainExpansionAppliPointApi()
    {
        // Extension request paid with appli_point; CnvTownExpansionAppliPointInfo handles the
        // result.
        CallbackFunction = new CallFunction(CnvTownExpansionAppliPointInfo);
        CallApi = "town_main_expansion_api";
        IDictionary sendDataArr = new Dictionary<string, object>();
        sendDataArr["payment_type"] = TownMainConfig.PaymentType.appli_point.ToString();
        SendData = sendDataArr;
        ApiBegin(false);
    }

    /// <summary>
    /// お部屋拡張(コイン)APIを呼び出す
    /// </summary>
    public void RequestTownMainExpansionExchangeCoinApi()
    {
        // Same extension request paid with exchange_coin; CnvTownExpansionExchangeCoinInfo handles
        // the result.
        CallbackFunction = new CallFunction(CnvTownExpansionExchangeCoinInfo);
        CallApi = "town_main_expansion_api";
        IDictionary sendDataArr = new Dictionary<string, object>();
        sendDataArr["payment_type"] = TownMainConfig.PaymentType.exchange_coin.ToString();
        SendData = sendDataArr;
        ApiBegin(false);
    }

    /// <summary>
    /// 各ライストのapi処理が完了した場合、割り当て
    /// </summary>
    /// <param name="receiveDataArr"></param>
    private void ShopListApiFinish(IDictionary receiveDataArr) {
        // A null response changes nothing, so the grid cleared by SetShopTypeAvatar stays empty
        // and the pager is not updated.
        if (null != receiveDataArr) {

            // Balances are cached in PlayerPrefs; ticket_count goes through double and a cast,
            // which truncates, for example 3.0 becomes 3.
            PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receiveDataArr["ticket_count"]));
            PlayerPrefs.SetInt("exchange_coin", Convert.ToInt32(receiveDataArr["exchange_coin"]));

            // The list key depends on the mode, and only interior responses update roomExtendNum,
            // from town_open_count.
            switch (itemType) {
            case 0:
                if (receiveDataArr["avatar_list"] != null) {
                    avatarList = (IList)receiveDataArr["avatar_list"];
                } else {
                    avatarList = null;
                }
                break;
            case 1:
                if (receiveDataArr["town_parts_list"] != null) {
                    avatarList = (IList)receiveDataArr["town_parts_list"];
                } else {
                    avatarList = null;
                }
                roomExtendNum = Convert.ToInt32(receiveDataArr["town_open_count"]);
                break;
            }

            putonTmpUrl         = (string)receiveDataArr["self_avatar_url"];
            // The server's page replaces the requested one, so the pager shows the page that was
            // actually returned.
            page                = (int)Convert.ToDouble(receiveDataArr["page"]);
            pageMax             = Convert.ToInt16(receiveDataArr["page_max"]);

            AppData.IsCardItemSaleTerm = Convert.ToBoolean(receiveDataArr["card_item_term"]);

            // Run as a coroutine so it can wait a frame before laying out the grid.
            StartCoroutine("AnalyseItemList");

        }
    }

    /// <summary>
    /// お部屋拡張API(ペロ)が完了した場合実施
    /// </summary>
    /// <param name="receiveData"></param>
    private void CnvTownExpansionAppliPointInfo(IDictionary receiveData)
    {
        // Status 0 reports success and 1 a shortage; other statuses open no popup.
        switch (Convert.ToInt32(receiveData["exchange_execute_status"]))
        {
            case 0: //購入完了
                //PopUpWindowExtension作成
                instantiatePopUpWindowExtension();
                // OK on this popup calls ExtendRoomOk on this object; the appli_point balance is
                // then stored and the status display refreshed.
                popUpWindowExtension.SendMessage("SetSize", "Small");
                popUpWindowExtension.SendMessage("PULabel", "お部屋を拡張しました。");
                popUpWindowExtension.SendMessage("PUOkButton", this.gameObject);
                popUpWindowExtension.SendMessage("PUOkButtonMethodSetter", "ExtendRoomOk");
                popUpWindowExtension.SendMessage("Active", true);

                //ペロ更新
                PlayerPrefs.SetInt("appli_point", Convert.ToInt32(receiveData["appli_point"]));
                GameObject.Find("BaseWindowController").GetComponent<BaseWindowController>().StatusUpdate();
                break;
            case 1: //ポイント不足
                //PopUpWindowExtension作成
                instantiatePopUpWindowExtension();
                popUpWindowExtension.SendMessage("SetSize", "Small");
                popUpWindowExtension.SendMessage("PULabel", "ペロが足りません");
                popUpWindowExtension.SendMessage("PUOkButton", this.gameObject);
                popUpWindowExtension.SendMessage("PUOkButtonMethodSetter", "ClosePopUpWindowExtension");
                popUpWindowExtension.SendMessage("Active", true);
                break;
            case 2: //上限
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// お部屋拡張API(コイン)が完了した場合実施
    /// </summary>
    /// <param name="receiveData"></param>
    private void CnvTownExpansionExchangeCoinInfo(IDictionary receiveData)
    {
        // Same handling as the appli_point version, but it stores exchange_coin.
        switch (Convert.ToInt32(receiveData["exchange_execute_status"]))
        {
            case 0: //購入完了
                //PopUpWindowExtension作成
                instantiatePopUpWindowExtension();
                popUpWindowExtension.SendMessage("SetSize", "Small");
                popUpWindowExtension.SendMessage("PULabel", "お部屋が増えたよ！\n素敵なお部屋にしてね");
                popUpWindowExtension.SendMessage("PUOkButton", this.gameObject);
                popUpWindowExtension.SendMessage("PUOkButtonMethodSetter", "ExtendRoomOk");
                popUpWindowExtension.SendMessage("Active", true);

                //ダイヤ更新
                PlayerPrefs.SetInt("exchange_coin", Convert.ToInt32(receiveData["exchange_coin"]));
                GameObject.Find("BaseWindowController").GetComponent<BaseWindowController>().StatusUpdate();
                break;
            case 1: //ポイント不足
                //PopUpWindowExtension作成
                instantiatePopUpWindowExtension();
                popUpWindowExtension.SendMessage("SetSize", "Small");
                popUpWindowExtension.SendMessage("PULabel", "ダイヤが足りません");
                popUpWindowExtension.SendMessage("PUOkButton", this.gameObject);
                popUpWindowExtension.SendMessage("PUOkButtonMethodSetter", "ClosePopUpWindowExtension");
                popUpWindowExtension.SendMessage("Active", true);
                break;
            case 2: //上限
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 配列でアイテムリストを分解させます
    /// </summary>
    /// <returns></returns>
    private IEnumerator AnalyseItemList() {
        // index numbers the created items from 1; after the loop it is still 1 only when no item
        // was created.
        int index = 1;

        // The pager is updated first, from the page and pageMax just stored by ShopListApiFinish.
        RebuildPagerInfo();

        // Every item gets the same manager and method name, so each item reports its click to
        // SetAvatarItemBtn on this object.
        IDictionary sendManagerData = new Dictionary<string, object>();
        sendManagerData["ManagerObject"] = this.gameObject;
        sendManagerData["MethodName"] = "SetAvatarItemBtn";

        if (null != avatarList) {
            AotSafe.ForEach (avatarList, (IDictionary avatar) => {
                GameObject objectAvatarItem = null;
                objectAvatarItem = (GameObject) GameObject.Instantiate(Resources.Load("Shop/ShopAvatarItem"), Vector3.zero, Quaternion.identity);
                // Names are zero-padded, for example ShopAvatarItemList_001 for the first entry;
                // SetAvatarItemBtn later finds the clicked item by this name.
                objectAvatarItem.name = string.Format("ShopAvatarItemList_{0:D3}", index);
                objectAvatarItem.transform.parent = objectAvatarList.transform;
                // z is placed 10 in front of the list's own z.
                objectAvatarItem.transform.localPosition = new Vector3(0, 0, objectAvatarList.transform.localPosition.z - 10);
                objectAvatarItem.transform.localScale = new Vector3(1, 1, 1);

                //itemName
                UILabel itemLabel = (UILabel) objectAvatarItem.gameObject.transform.FindChild("ItemLabel").GetComponent("UILabel");
                // The item name is shortened by CheckEllipsisText with limit 20.
                itemLabel.text = CommonUtility.GetInstance().CheckEllipsisText((String)avatar["name"], 20);

                //itemCharm(魅力値)
                UILabel itemCharmLabel = (UILabel) objectAvatarItem.gameObject.transform.FindChild("ItemCharm").GetComponent("UILabel");
                itemCharmLabel.text = string.Format("魅力:{0}", avatar["charm"]);

                //itemPrice(値段、ポイント/コイン)
                UILabel itemPriceLabel = (UILabel) objectAvatarItem.gameObject.transform.FindChild("ItemPrice").GetComponent("UILabel");
                // Price text rule: with both prices above 0 both lines show, with one above 0 only
                // that one shows, and with neither it shows ペロ:0. Example: appli_point 300 and
                // exchange_coin 0 shows ペロ:300.
                if(0 < Convert.ToInt32(avatar["appli_point"])
                && 0 < Convert.ToInt32(avatar["exchange_coin"]))
                {
                    itemPriceLabel.text = string.Format("ペロ:{0}\nダイヤ:{1}", avatar["appli_point"], avatar["exchange_coin"]);
                }
                else if (0 < Convert.ToInt32(avatar["appli_point"]))
                {
                    itemPriceLabel.text = string.Format("ペロ:{0}", avatar["appli_point"]);
                }
                else if (0 < Convert.ToInt32(avatar["exchange_coin"]))
                {
                    itemPriceLabel.text = string.Format("ダイヤ:{0}", avatar["exchange_coin"]);
                }
                else
                {
                    itemPriceLabel.text = string.Format("ペロ:{0}", "0");
                }
                //itemDetail(説明)
                UILabel itemDetailBtn = (UILabel) objectAvatarItem.gameObject.transform.FindChild("ItemDetail").GetComponent("UILabel");
                itemDetailBtn.text = (String)avatar["details"];

                // Interior entries take their icon id from type and avatar entries from
                // category_id; this local categoryId shadows the field of the same name.
                int categoryId = 0;
                string tmpItemImageUrl;
                if (itemType == 1)
                {
                    categoryId              = Convert.ToInt16(avatar["type"]);
                }
                else
                {
                    categoryId              = Convert.ToInt16(avatar["category_id"]);
                }

                GetCategoryImageName(categoryId);
                UISprite categorySprite = (UISprite)objectAvatarItem.gameObject.transform.FindChild("ItemCategory").GetComponent("UISprite");
                categorySprite.spriteName = categoryImageName;


                if (itemType == 1)
                {
                    // The interior thumbnail path is built from m_house_item_id.
                    tmpItemImageUrl = "http://images.example/data/house_items/" + avatar["m_house_item_id"] + '/' + "thumb.png";
                    //個数指定あり
                    if (0 < Convert.ToInt16(avatar["item_count"]))
                    {
                        GameObject objectAvatarCount = null;
                        objectAvatarCount = (GameObject)GameObject.Instantiate(Resources.Load("Shop/ShopAvatarItemCount"), Vector3.zero, Quaternion.identity);
                        objectAvatarCount.name = "AvatarCount";
                        objectAvatarCount.transform.parent = objectAvatarItem.transform;
                        objectAvatarCount.transform.localPosition = new Vector3(50, 54, -10);
                        objectAvatarCount.transform.localScale = new Vector3(1, 1, 1);

                        UILabel itemCountLabel = (UILabel)objectAvatarCount.gameObject.transform.FindChild("AvatarCountLabel").GetComponent("UILabel");
                        itemCountLabel.text = string.Format("{0}", avatar["item_count"]);
                    }
                    // Level lock: when the stored town_level_id is below limit_min_level_id, a
                    // label shows the required level and the item's UIButtonMessage is turned off.
                    // Example: level 2 and limit 5 shows 5. Otherwise only the image's UIButton is
                    // turned off.
                    if (PlayerPrefs.GetInt("town_level_id") < Convert.ToInt32(avatar["limit_min_level_id"]))
                    {
                        GameObject limitLabel = (GameObject)GameObject.Instantiate(Resources.Load("Shop/LimitLabel"), Vector3.zero, Quaternion.identity);
                        limitLabel.name = "LimitLabel";
                        limitLabel.transform.parent = objectAvatarItem.transform;
                        limitLabel.transform.localPosition = new Vector3(0, 110, -10);
                        limitLabel.transform.localScale = new Vector3(14, 14, 0);

                        UILabel itemCountLabel = (UILabel)limitLabel.GetComponent("UILabel");
                        itemCountLabel.text = string.Format("おうちLv{0}で\n解放されるよ", avatar["limit_min_level_id"]);

                        UIButtonMessage itemImageButton = (UIButtonMessage)objectAvatarItem.GetComponent("UIButtonMessage");
                        itemImageButton.enabled = false;
                    }
                    else
                    {
                        UIButton itemImageButton = (UIButton) objectAvatarItem.gameObject.transform.FindChild("ItemImage").GetComponent("UIButton");
                        itemImageButton.enabled = false;
                    }
                }
                else
                {
                    // Avatar items get the same count badge, and their image UIButton is turned
                    // off in every case.
                    if (0 < Convert.ToInt16(avatar["item_count"]))
                    {
                        GameObject objectAvatarCount = null;
                        objectAvatarCount = (GameObject)GameObject.Instantiate(Resources.Load("Shop/ShopAvatarItemCount"), Vector3.zero, Quaternion.identity);
                        objectAvatarCount.name = "AvatarCount";
                        objectAvatarCount.transform.parent = objectAvatarItem.transform;
                        objectAvatarCount.transform.localPosition = new Vector3(50, 54, -10);
                        objectAvatarCount.transform.localScale = new Vector3(1, 1, 1);

                        UILabel itemCountLabel = (UILabel)objectAvatarCount.gameObject.transform.FindChild("AvatarCountLabel").GetComponent("UILabel");
                        itemCountLabel.text = string.Format("{0}", avatar["item_count"]);
                    }
                    // The avatar thumbnail path is built from m_avatar_item_id.
                    tmpItemImageUrl = "http://images.example/data/self_items/" + avatar["m_avatar_item_id"] + '/' + "thumb.png";
                    UIButton itemImageButton = (UIButton)objectAvatarItem.gameObject.transform.FindChild("ItemImage").GetComponent("UIButton");
                    itemImageButton.enabled = false;
                }

                //画像取得処理
                GameObject objectAvatarImage = objectAvatarItem.transform.FindChild("ItemImage").gameObject;
                // The image object's current position and scale are handed to
                // NGUIImageSetter.ImgSetUrl along with the URL.
                Vector3 beforePosition = new Vector3(objectAvatarImage.transform.localPosition.x, objectAvatarImage.transform.localPosition.y, objectAvatarImage.transform.localPosition.z);
                Vector3 beforeScale = objectAvatarImage.transform.localScale;
                StartCoroutine(NGUIImageSetter.ImgSetUrl(tmpItemImageUrl, objectAvatarImage, beforePosition, beforePosition, beforeScale));

                //戻り値に使う連想配列にパラメータをセット
                IDictionary imgParams = new Dictionary<ShopAvatarConfig.EInOutAvatar, object>();
                // ID is a string for avatar items and an int for interior items, and interior
                // items also carry the town parts id. Later steps either format ID into text or
                // pass it through Convert.ToInt32.
                if (itemType == 0) {
                    imgParams[ShopAvatarConfig.EInOutAvatar.ID]              = string.Format("{0}", avatar["m_avatar_item_id"]);
                }
                if (itemType == 1) {
                    imgParams[ShopAvatarConfig.EInOutAvatar.ID]          = Convert.ToInt32(avatar["m_house_item_id"]);
                    imgParams[ShopAvatarConfig.EInOutAvatar.TOWNPARTSID] = Convert.ToInt32(avatar["m_town_parts_id"]);
                }
                imgParams[ShopAvatarConfig.EInOutAvatar.TYPE]        = Convert.ToInt32(avatar["type"]);
                imgParams[ShopAvatarConfig.EInOutAvatar.IMAGE]       = tmpItemImageUrl;
                imgParams[ShopAvatarConfig.EInOutAvatar.NAME]        = (String)avatar["name"];
                imgParams[ShopAvatarConfig.EInOutAvatar.CHARM]       = string.Format("{0}", avatar["charm"]);
                imgParams[ShopAvatarConfig.EInOutAvatar.POINT]       = Convert.ToInt32(avatar["appli_point"]);
                imgParams[ShopAvatarConfig.EInOutAvatar.COIN]        = Convert.ToInt32(avatar["exchange_coin"]);
                imgParams[ShopAvatarConfig.EInOutAvatar.USER_COUNT]  = Convert.ToInt32(avatar["item_count"]);
                imgParams[ShopAvatarConfig.EInOutAvatar.MANAGER]     = this.gameObject;
                imgParams[ShopAvatarConfig.EInOutAvatar.OBJECT_NAME] = objectAvatarItem.name;
                // CATEGORYID is read from category_id in both modes.
                imgParams[ShopAvatarConfig.EInOutAvatar.CATEGORYID]  = Convert.ToInt16(avatar["category_id"]);


                // Both messages go to the item root by SendMessage: first the click target, then
                // the parameters the item hands back when clicked.
                objectAvatarItem.SendMessage("SetManagerMethod", sendManagerData);
                objectAvatarItem.SendMessage("SetParam", imgParams);

                index++;
            });

            // The empty-list label shows only in avatar mode, with no entries or a null list;
            // interior mode hides it in every case.
            if (index == 1) {
                if (itemType == 1)
                {
                    noAvatarLabel.SetActive(false);
                }
                else
                {
                    noAvatarLabel.SetActive(true);
                }
            } else {
                noAvatarLabel.SetActive(false);
            }
        } else {
            if (itemType == 1)
            {
                noAvatarLabel.SetActive(false);
            }
            else
            {
                noAvatarLabel.SetActive(true);
            }
        }
        // Waits one frame so that the old items destroyed in SetShopTypeAvatar are gone before the
        // panel is reset and the grid repositioned.
        yield return (0);

        // DraggablePanelを使うならResetPositionしよう、じゃないとcomponentがNULLになっちまっているからな！ハッハッハ！！！
        objectItemListPanel.GetComponent<UIDraggablePanel>().ResetPosition();
        // Reposition lays out only the children present after that frame.
        objectAvatarList.GetComponent<UIGrid>().Reposition();

        //画像取得が終わったら解放する
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// AvatarListのボタンにeventをセットする
    /// </summary>
    /// <param name="dataArr"></param>
    public void SetAvatarItemBtn(IDictionary dataArr) {
        // 選択したアイテムを格納し、後々の参照に使い回し
        selectedAvatar = dataArr;

        // 新規購入する場合は試着も全裸状態に戻るので初期化
        putonType = 1;

        string balloonHeight = "Shop/ShopSelfAvatarConfirmButton";
        // The clicked item is found by the OBJECT_NAME it was given in AnalyseItemList, and the
        // confirm buttons are parented to it.
        GameObject objectAvatarItem = GameObject.Find((string)dataArr[ShopAvatarConfig.EInOutAvatar.OBJECT_NAME]);
        // Avatar mode uses the self-avatar confirm prefab and interior mode the house one; any
        // other itemType keeps the self-avatar default.
        switch (itemType)
        {
            case 0:
                balloonHeight = "Shop/ShopSelfAvatarConfirmButton";
                break;
            case 1:
                balloonHeight = "Shop/ShopHouseAvatarConfirmButton";
                break;
        }

        objectConfirmButton = (GameObject) GameObject.Instantiate(Resources.Load(balloonHeight), Vector3.zero, Quaternion.identity);
        objectConfirmButton.name = "ShopConfirmButton";
        objectConfirmButton.transform.parent = objectAvatarItem.transform;
        objectConfirmButton.transform.localPosition = new Vector3(0, -60, -40);
        objectConfirmButton.transform.localScale = new Vector3(1, 1, 1);

        UIPanel listPanel = objectItemListPanel.GetComponent<UIPanel>();
        UIPanel confirmPanel = objectConfirmButton.GetComponent<UIPanel>();

        // A wall object goes under the list, offset by the negated panel x and at z -20;
        // DeleteConfirmBtn destroys it together with the confirm buttons.
        objectShopWall = (GameObject) GameObject.Instantiate(Resources.Load("Shop/ShopWall"), Vector3.zero, Quaternion.identity);
        objectShopWall.name = "ShopWall";
        objectShopWall.transform.parent = objectAvatarList.transform;
        objectShopWall.transform.localPosition = new Vector3(-listPanel.transform.localPosition.x, 0, -20);
        objectShopWall.transform.localScale = new Vector3(1, 1, 1);

        //ConfirmボタンのクリッピングをItemListPanelに合わせる
        confirmPanel.clipping = listPanel.clipping;
        // The clip range x is shifted by the item's x because the confirm panel sits inside the
        // item. Example: list clip x 0 and item x 200 give -200, so the confirm panel clips to the
        // same area as the list.
        confirmPanel.clipRange = new Vector4(listPanel.clipRange.x - objectAvatarItem.transform.localPosition.x, listPanel.clipRange.y, listPanel.clipRange.z, listPanel.clipRange.w);
        confirmPanel.clipSoftness = listPanel.clipSoftness;
    }

    /// <summary>
    /// ShopAvatarItemImgボタンを押下した、装着状態のアバターを確定する処理
    /// </summary>
    /// <returns></returns>
    public IEnumerator SetPutonAvatarConfirm() {
        //Confirmボタン削除処理
        StartCoroutine(DeleteConfirmBtn());

        //着用状態画像を表示-新規作成
        GameObject objectPutonWindow = (GameObject) GameObject.Instantiate(Resources.Load("Shop/ShopAvatarPutonWindow"), Vector3.zero, Quaternion.identity);
        // The try-on window is handed to popUpWindow by SendMessage further down.
        objectPutonWindow.name = "ShopAvatarPutonWindow";

        //ItemLabel
        UILabel uiLabelPutonItem = (UILabel) objectPutonWindow.gameObject.transform.FindChild("PutonItemLabel").GetComponent("UILabel");
        uiLabelPutonItem.text = string.Format("『{0}』", selectedAvatar[ShopAvatarConfig.EInOutAvatar.NAME]);

        //ButtonPutoff
        GameObject putoffButton = objectPutonWindow.transform.FindChild("ButtonPutoff").gameObject;
        // Cached for UpdateUserAvatarImage, which switches this sprite on each toggle.
        btnPutoffSprite = putoffButton.transform.FindChild("Background").GetComponent<UISprite>();
        btnPutoffSprite.spriteName = "BtnShopTakeoff";

        // URL pattern is base, .png, then the item id; for example, a base of abc and id 12 give
        // abc.png?items[0]=12.
        string imageUrl = string.Format("{0}{1}?items[0]={2}", putonTmpUrl, ".png", selectedAvatar[ShopAvatarConfig.EInOutAvatar.ID]);

        //ItemImage
        GameObject avatarImage = objectPutonWindow.transform.FindChild("AvatarImage").gameObject;

        //画像取得処理
        Vector3 beforePosition = avatarImage.transform.localPosition;
        Vector3 beforeScale = avatarImage.transform.localScale;
        StartCoroutine(NGUIImageSetter.ImgSetUrl(imageUrl, avatarImage, beforePosition, beforePosition, beforeScale));

        //アバター着用状態表示窓を作成
        popUpWindow.SendMessage("CloseButtonDelete");
        popUpWindow.SendMessage("PUGameObject", objectPutonWindow);
        popUpWindow.SendMessage("SetSize", "Large");
        popUpWindow.SendMessage("Active", true);
        yield return (0);
    }

    /// <summary>
    /// 着用ウィンドウからの疲露確認
    /// </summary>
    /// <returns></returns>
    public IEnumerator SetPutonBuyConfirm() {
        // Hides the try-on popup and moves on to the payment check.
        popUpWindow.SendMessage("Active", false);

        StartCoroutine(SetBuyConfirm());

        yield return (0);
    }

    /// <summary>
    /// ShopAvatarItemボタンを押下した、装着状態のアバターを確定する処理
    /// </summary>
    /// <returns></returns>
    public IEnumerator UpdateUserAvatarImage() {
        string tmpImageUrl = null;
        //全裸
        switch (putonType) {
        case 0:
            tmpImageUrl = string.Format("{0}{1}?items[0]={2}", putonTmpUrl, ".png", selectedAvatar[ShopAvatarConfig.EInOutAvatar.ID]);
            putonType = 1;
            btnPutoffSprite.spriteName = "BtnShopTakeoff";
            break;
        case 1:
            tmpImageUrl = string.Format("{0}_{1}{2}?items[0]={3}", putonTmpUrl, "origin", ".png", selectedAvatar[ShopAvatarConfig.EInOutAvatar.ID]);
            putonType = 0;
            btnPutoffSprite.spriteName = "BtnShopTakeon";
            break;
        }

        //アバター着用状態切替
        GameObject objectAvatarImage = GameObject.Find("AvatarImage");

        //画像取得処理
        Vector3 beforePosition = objectAvatarImage.transform.localPosition;
        Vector3 beforeScale = objectAvatarImage.transform.localScale;
        // Reloads the object found by the name AvatarImage, so the try-on window must be open for
        // that lookup to succeed.
        StartCoroutine(NGUIImageSetter.ImgSetUrl(tmpImageUrl, objectAvatarImage, beforePosition, beforePosition, beforeScale));

        yield return (0);
    }

    /// <summary>
    /// ShopAvatarItemImgボタンを押下した、装着状態のアバターを確定する処理
    /// </summary>
    /// <returns></returns>
    public IEnumerator SetBuyConfirm() {
        //Confirmボタン削除処理
        StartCoroutine(DeleteConfirmBtn());

        // Payment window choice: with both prices above 0 the selection window opens; otherwise
        // the coin or point check runs for whichever price is above 0. If neither is above 0, no
        // window opens.
        int useCoin = Convert.ToInt32(selectedAvatar[ShopAvatarConfig.EInOutAvatar.COIN]);
        int usePoint = Convert.ToInt32(selectedAvatar[ShopAvatarConfig.EInOutAvatar.POINT]);

        if (0 < useCoin && 0 < usePoint)
        {
            StartCoroutine(SetBuyConfirmBoth());
        }
        else
        {
            if (0 < useCoin)
            {
                StartCoroutine(SetBuyConfirmCoin());
            }
            
            if (0 < usePoint)
            {
                StartCoroutine(SetBuyConfirmPoint());
            }
        }

        yield return (0);
    }

    /// <summary>
    /// ShopAvatarItemImgボタンを押下した、購入確認
    /// </summary>
    /// <returns></returns>
    public IEnumerator SetBuyConfirmBoth() {
        int useCoin = Convert.ToInt32(selectedAvatar[ShopAvatarConfig.EInOutAvatar.COIN]);
        int usePoint = Convert.ToInt32(selectedAvatar[ShopAvatarConfig.EInOutAvatar.POINT]);
        IDictionary sendManagerDataCoin = new Dictionary<string, object>();
        IDictionary sendManagerDataPoint = new Dictionary<string, object>();
        IDictionary sendManagerDataCancel = new Dictionary<string, object>();

        //支払方法選択窓を作成
        GameObject objectBuyTypeWindow = (GameObject) GameObject.Instantiate(Resources.Load("Shop/ShopAvatarSelectBuyTypeWindow"), Vector3.zero, Quaternion.identity);
        // Built as a child of popUpWindow at z -100 and then handed to it as content.
        objectBuyTypeWindow.name = "ShopAvatarSelectBuyTypeWindow";
        objectBuyTypeWindow.transform.parent = popUpWindow.transform;
        objectBuyTypeWindow.transform.localPosition = new Vector3(0, 0, -100);
        objectBuyTypeWindow.transform.localScale = new Vector3(1, 1, 1);

        //ItemLabel
        UILabel uiLabelItemName = (UILabel) objectBuyTypeWindow.gameObject.transform.FindChild("ItemLabel").GetComponent("UILabel");
        uiLabelItemName.text = string.Format("『{0}』", selectedAvatar[ShopAvatarConfig.EInOutAvatar.NAME]);

        //DetailLabel(所持数、魅力値、金額)
        UILabel uiLabelDetail = (UILabel) objectBuyTypeWindow.gameObject.transform.FindChild("DetailLabel").GetComponent("UILabel");
        // The detail text shows the owned count, the charm and both prices.
        uiLabelDetail.text = string.Format("所持: {0}つ\n魅力: {1}\nダイヤ: {2}\nペロ: {3}",
selectedAvatar[ShopAvatarConfig.EInOutAvatar.USER_COUNT],
selectedAvatar[ShopAvatarConfig.EInOutAvatar.CHARM],
useCoin,
usePoint
);

        //ItemImage 画像を取得
        GameObject icon = objectBuyTypeWindow.gameObject.transform.FindChild("ItemImage").gameObject;

        //画像取得処理
        Vector3 iconPos = new Vector3(icon.transform.localPosition.x, icon.transform.localPosition.y, icon.transform.localPosition.z);
        Vector3 iconScale = icon.transform.localScale;
        StartCoroutine(NGUIImageSetter.ImgSetUrl((string)selectedAvatar[ShopAvatarConfig.EInOutAvatar.IMAGE], icon, iconPos, iconPos, iconScale));

        //ButtonCoin
        GameObject objectCoinButton = objectBuyTypeWindow.gameObject.transform.FindChild("ButtonCoin").gameObject;
        // The three buttons report to the object found as ShopAvatar in Awake, with the method
        // names SetBuyConfirmSelectCoin, SetBuyConfirmSelectPoint and OnCloceWindow.
        sendManagerDataCoin["ManagerObject"] = objectShopAvatar;
        sendManagerDataCoin["MethodName"] = "SetBuyConfirmSelectCoin";
        objectCoinButton.SendMessage("SetManagerMethod", sendManagerDataCoin);

        //ButtonPoint
        GameObject objectPointButton = objectBuyTypeWindow.gameObject.transform.FindChild("ButtonPoint").gameObject;
        sendManagerDataPoint["ManagerObject"] = objectShopAvatar;
        sendManagerDataPoint["MethodName"] = "SetBuyConfirmSelectPoint";
        objectPointButton.SendMessage("SetManagerMethod", sendManagerDataPoint);

        //ButtonCancel
        GameObject objectCancelButton = objectBuyTypeWindow.gameObject.transform.FindChild("ButtonCancel").gameObject;
        sendManagerDataCancel["ManagerObject"] = objectShopAvatar;
        sendManagerDataCancel["MethodName"] = "OnCloceWindow";
        objectCancelButton.SendMessage("SetManagerMethod", sendManagerDataCancel);

        //支払方法選択窓を作成
        popUpWindow.SendMessage("CloseButtonCreate", true);
        popUpWindow.SendMessage("PUGameObject", objectBuyTypeWindow);
        popUpWindow.SendMessage("SetSize", "Large");
        popUpWindow.SendMessage("Active", true);
        yield return (0);
    }

    /// <summary>
    /// ShopAvatarItemImgボタンを押下した、購入ウィンドウ
    /// </summary>
    /// <returns></returns>
    public IEnumerator SetBuyConfirmCoin() {
        // paymentType is set before the check so that OnConfirmBuy and the purchase request see
        // the chosen method. The balance comes from PlayerPrefs, last written from a server
        // response.
        paymentType = "exchange_coin";
        int userCoin = PlayerPrefs.GetInt("exchange_coin");

        // An equal balance is enough: 5 owned and price 5 open the purchase confirm, while 4 owned
        // open the shortage window, whose Yes goes to OnConfirmPayment.
        if (userCoin >= Convert.ToInt32(selectedAvatar[ShopAvatarConfig.EInOutAvatar.COIN])) {
            string itemCoin = string.Format("{0}ダイヤ", selectedAvatar[ShopAvatarConfig.EInOutAvatar.COIN]);
            ShowBuyConfirmWindow(itemCoin);
        } else {
            string message = "[FF69B4]ダイヤが足りません\n\n[808080]ショップでダイヤを購入しますか？";
            ShowConfirmWindow(message, "OnConfirmPayment");
        }

        yield return (0);
    }

    /// <summary>
    /// ShopAvatarItemImgボタンを押下した、購入ウィンドウ
    /// </summary>
    /// <returns></returns>
    public IEnumerator SetBuyConfirmPoint() {
        // Same check against appli_point; on a shortage the Yes handler is OnConfirmLoadFarm,
        // which ShowConfirmWindow can replace with an OK-only message.
        paymentType = "appli_point";
        int userPoint = PlayerPrefs.GetInt("appli_point");

        if (userPoint >= Convert.ToInt32(selectedAvatar[ShopAvatarConfig.EInOutAvatar.POINT])) {
            string itemPoint = string.Format("{0}ペロ", selectedAvatar[ShopAvatarConfig.EInOutAvatar.POINT]);
            ShowBuyConfirmWindow(itemPoint);         
        } else {
            string message = "[FF69B4]ペロが足りません\n\n[808080]畑でペロを獲得しに行きますか？";
            ShowConfirmWindow(message, "OnConfirmLoadFarm");
        }

        yield return (0);
    }

    /// <summary>
    /// ShopAvatarItemImgボタンを押下した、ダイヤで支払うを選択した場合
    /// </summary>
    /// <returns></returns>
    public IEnumerator SetBuyConfirmSelectCoin() {
        // Hides the payment-type popup before the coin check reuses popUpWindow.
        popUpWindow.SendMessage("Active", false);

        StartCoroutine(SetBuyConfirmCoin());

        yield return (0);
    }


    /// <summary>
    /// ShopAvatarItemImgボタンを押下した、ペロで支払うを選択した場合
    /// </summary>
    /// <returns></returns>
    public IEnumerator SetBuyConfirmSelectPoint() {
        // Same as the coin selection, for points.
        popUpWindow.SendMessage("Active", false);

        StartCoroutine(SetBuyConfirmPoint());
        yield return (0);
    }

    /// <summary>
    /// ShopInteriorItemImgボタンを押下した、装着状態のアバターを確定する処理
    /// </summary>
    /// <returns></returns>
    public IEnumerator SetPutonInteriorConfirm() {
        bool isBlankArea = false;
        bool isErrorData = false;

        // TYPE 1 to 4 each select a PlayerPrefs string flag, and a value equal to "0" leads to the
        // no-space window; any other TYPE shows an invalid-data notice. Example: TYPE 3 with
        // free_sfloor_one_area "0" opens the no-space window.
        switch (System.Convert.ToInt32(selectedAvatar[ShopAvatarConfig.EInOutAvatar.TYPE]))
        {
            case 1:
                if ("0" == PlayerPrefs.GetString("free_floor_one_area"))
                {
                    isBlankArea = true;
                }
                break;
            case 2:
                if ("0" == PlayerPrefs.GetString("free_floor_two_area"))
                {
                    isBlankArea = true;
                }
                break;
            case 3:
                if ("0" == PlayerPrefs.GetString("free_sfloor_one_area"))
                {
                    isBlankArea = true;
                }
                break;
            case 4:
                if ("0" == PlayerPrefs.GetString("free_sfloor_two_area"))
                {
                    isBlankArea = true;
                }
                break;
            default:
                isErrorData = true;
                break;
        }
        if (isErrorData)
        {
            OnNoticeRegist("不正データです");
        }
        else if (isBlankArea)
        {
            ShowInteriorNoSpaceConfirmWindow();
        }
        else
        {
            // Otherwise the selection goes to the ShopItemData object and scene 37 is loaded with
            // a fade.
            objectShopItemData.SendMessage("SetDataShopItem", selectedAvatar);
            NGUIFadeInAndOut.FadeOutApplicationLoadLevel(37);
        }

        yield return (0);
    }

    /// <summary>
    /// ShopAvatarItemImgボタンを押下した際、生じたConfirmウィンドウを処理します。
    /// </summary>
    /// <returns></returns>
    public IEnumerator DeleteConfirmBtn() {
        // Removes the confirm buttons and the wall made in SetAvatarItemBtn; Destroy takes effect
        // at the end of the frame.
        Destroy(objectConfirmButton);
        Destroy(objectShopWall);
        yield return (0);
    }

    /// <summary>
    /// 購入を確認した場合API処理
    /// </summary>
    public void OnConfirmBuy() {
        //GA取得用
        string tmpCategory = string.Empty;
        string tmpLabel = string.Empty;
        // The tracking call is made only for exchange_coin payments; its label is the item name
        // followed by the id in brackets, for example name[12]. An itemType other than 0 or 1
        // leaves the category empty.
        if (paymentType == "exchange_coin"){
            if (itemType == 0)
            {
                tmpCategory = "[タブ]:アバター";
            }
            else if (itemType == 1)
            {
                tmpCategory = "[タブ]:インテリア";
            }
            tmpLabel = Convert.ToString(selectedAvatar[ShopAvatarConfig.EInOutAvatar.NAME]) + "[" + Convert.ToString(selectedAvatar[ShopAvatarConfig.EInOutAvatar.ID]) + "]";
            FiveRocksUtility.SetTrackShop(tmpCategory, tmpLabel);
        }
        // Hides the confirm popup before the purchase request.
        popUpWindow.SendMessage("Active", false);
        PaymentAvatarShop();
    }

    /// <summary>
    /// PaymentAvatarShopのAPI動作を処理にブレイク
    /// </summary>
    private void PaymentAvatarShop() {
        StartCoroutine(AvatarShopAPICore());
    }

    /// <summary>
    /// ShopAvatarItemImgボタンを押下した際購入確認が完了した後のAPI処理
    /// </summary>
    /// <returns></returns>
    IEnumerator AvatarShopAPICore() {
        CallbackFunction = new CallFunction(AvatarShopAPIFinish);
        CallApi = callExchangeApi;
        IDictionary sendDataArr = new Dictionary<string, object>();
        // The selection's ID is sent as m_self_item_id in both modes, converted to int;
        // paymentType, the fixed osType and the stored mission_type go with it.
        sendDataArr["m_self_item_id"] = Convert.ToInt32(selectedAvatar[ShopAvatarConfig.EInOutAvatar.ID]);
        sendDataArr["payment_type"] = paymentType;
        sendDataArr["device_os_type"] = osType;
        sendDataArr["mission_type"] = PlayerPrefs.GetInt("mission_type");
        SendData = sendDataArr;

        ApiBegin(false);
        yield return (0);
    }

    /// <summary>
    /// 購入APIが完了した場合、割り当て
    /// </summary>
    /// <param name="receiveDataArr"></param>
    private void AvatarShopAPIFinish(IDictionary receiveDataArr) {
        // Balances from the response are stored before the status is read.
        if (null != receiveDataArr) {

            PlayerPrefs.SetInt("ticket_count", Convert.ToInt32(receiveDataArr["ticket_count"]));
            PlayerPrefs.SetInt("appli_point", (int)Convert.ToDouble(receiveDataArr["appli_point"]));
            PlayerPrefs.SetInt("exchange_coin", (int)Convert.ToDouble(receiveDataArr["exchange_coin"]));

            // Status 0 stores the balances and stock_receivable_count and shows the done popup; 1
            // shows the shortage window for the paymentType in use; 2 shows a notice.
            switch ((int)Convert.ToDouble(receiveDataArr["exchange_execute_status"])) {
                case 0: //購入完了
                    //ペロ、ダイヤ更新
                    PlayerPrefs.SetInt("appli_point", Convert.ToInt32(receiveDataArr["appli_point"]));
                    PlayerPrefs.SetInt("exchange_coin", Convert.ToInt32(receiveDataArr["exchange_coin"]));
                    //ストックボックス受取可能数更新　ペロSE上書き対策
                    PlayerPrefs.SetInt("stock_receivable_count", Convert.ToInt32(receiveDataArr["stock_receivable_count"]));
                    ShowAvatarConfirmEndPopUp();
                    break;
                case 1: //ポイント不足
                    if (paymentType.Equals("appli_point")) {
                        string message = "[FF69B4]ペロが足りません\n\n[808080]畑でペロを獲得しに行きますか？";
                        ShowConfirmWindow(message, "OnConfirmLoadFarm");
                    } else {
                        string message = "[FF69B4]ダイヤが足りません\n\n[808080]ショップでダイヤを購入しますか？";
                        ShowConfirmWindow(message, "OnConfirmPayment");
                    }
                    break;
                case 2:
                    OnNoticeRegist("購入する必要がありません");
                    break;
            }

        }
        //ステータス再取得
        GameObject objectStatusBarAndMenuBar =  GameObject.Find("StatusBarAndMenuBar(Clone)");
        // The status bar, found by its clone name, is refreshed even for a null response, since
        // this code sits outside the null check.
        objectStatusBarAndMenuBar.SendMessage("StatusUpdate");
    }


    /// <summary>
    /// AvatarのBuy完了POPUPを処理します。
    /// </summary>
    private void ShowAvatarConfirmEndPopUp() {
        // Yes calls OnConfirmLoadStockBox, which loads scene 12; No calls OnCloceWindow.
        popUpWindow.SendMessage("PULabel", (string.Format("『{0} 』\nが受取BOXへ入りました\n受取BOXへ移動しますか？", (string)selectedAvatar[ShopAvatarConfig.EInOutAvatar.NAME])));
        popUpWindow.SendMessage("PUYesButtonMethodSetter", "OnConfirmLoadStockBox");
        popUpWindow.SendMessage("PUNoButtonMethodSetter", "OnCloceWindow");
        popUpWindow.SendMessage("PUYNButton", this.gameObject);
        popUpWindow.SendMessage("SetSize", "Small");
        popUpWindow.SendMessage("Active", true);

    }

    /// <summary>
    /// ペロ不足POP処理をスタブ化
    /// </summary>
    private void OnConfirmPayment() {
        // Closes the popup and starts setShopTypeJewel on the ShopManager of the object named
        // ShopTop.
        StartCoroutine(OnCloceWindow());
        GameObject objTop = GameObject.Find("ShopTop");
        StartCoroutine(objTop.GetComponent<ShopManager>().setShopTypeJewel());
    }


    /// <summary>
    /// コインで購入する場合はファーム（畑）にロードさせる
    /// </summary>
    public void OnConfirmLoadFarm() {
        // Loads scene 35 with a fade.
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel(35);
    }

    /// <summary>
    /// 購入完了した場合、プレハブから部屋へロードさせる
    /// </summary>
    public void OnConfirmLoadLiving() {
        // Loads scene 37 with a fade.
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel(37);
    }

    /// <summary>
    /// 購入完了した場合、ストックボックスへロードさせる
    /// </summary>
    public void OnConfirmLoadStockBox() {
        // Loads scene 12 with a fade.
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel(12);
    }

    /// <summary>
    /// BuyConfirmウィンドウを処理します
    /// </summary>
    /// <param name="itemPrice"></param>
    private void ShowBuyConfirmWindow(string itemPrice) {
        //ShopWindow生成
        GameObject objectBuyConfilmWindow = (GameObject) GameObject.Instantiate(Resources.Load("Shop/ShopAvatarBuyConfirmWindow"), Vector3.zero, Quaternion.identity);
        // Built under popUpWindow at z -100 and then handed to it as content.
        objectBuyConfilmWindow.name = "ShopAvatarBuyConfirmWindow";
        objectBuyConfilmWindow.transform.parent = popUpWindow.transform;
        objectBuyConfilmWindow.transform.localPosition = new Vector3(0, 0, -100);
        objectBuyConfilmWindow.transform.localScale = new Vector3(1, 1, 1);

        //ItemLabel
        UILabel uiLabelItemName = (UILabel) objectBuyConfilmWindow.gameObject.transform.FindChild("ItemLabel").GetComponent("UILabel");
        uiLabelItemName.text = string.Format("『{0}』", selectedAvatar[ShopAvatarConfig.EInOutAvatar.NAME]);

        //DetailLabel(所持数、魅力値、金額)
        UILabel uiLabelDetail = (UILabel) objectBuyConfilmWindow.gameObject.transform.FindChild("DetailLabel").GetComponent("UILabel");
        // The detail text is the same in both modes: owned count, charm and the price string
        // passed in, for example 5ダイヤ.
        if (itemType == 0) {
            uiLabelDetail.text = string.Format("所持: {0}つ\n魅力: {1}\n値段: {2}",
selectedAvatar[ShopAvatarConfig.EInOutAvatar.USER_COUNT],
selectedAvatar[ShopAvatarConfig.EInOutAvatar.CHARM],
itemPrice
);
        } else {
            uiLabelDetail.text = string.Format("所持: {0}つ\n魅力: {1}\n値段: {2}",
selectedAvatar[ShopAvatarConfig.EInOutAvatar.USER_COUNT],
selectedAvatar[ShopAvatarConfig.EInOutAvatar.CHARM],
itemPrice
);
        }

        //ConfirmLabel
        UILabel uiLabelConfirm = (UILabel) objectBuyConfilmWindow.gameObject.transform.FindChild("ConfirmLabel").GetComponent("UILabel");
        uiLabelConfirm.text = itemPrice + "で本当に購入しますか？";

        //ItemImage 画像を取得
        GameObject icon = objectBuyConfilmWindow.gameObject.transform.FindChild("ItemImage").gameObject;

        //画像取得処理
        Vector3 iconPos = new Vector3(icon.transform.localPosition.x, icon.transform.localPosition.y, icon.transform.localPosition.z);
        Vector3 iconScale = icon.transform.localScale;
        StartCoroutine(NGUIImageSetter.ImgSetUrl((string)selectedAvatar[ShopAvatarConfig.EInOutAvatar.IMAGE], icon, iconPos, iconPos, iconScale));

        //購入確認窓を表示
        popUpWindow.SendMessage("PUGameObject", objectBuyConfilmWindow);
        // Yes calls OnConfirmBuy and No calls OnCloceWindow on this object.
        popUpWindow.SendMessage("PUYesButtonMethodSetter", "OnConfirmBuy");
        popUpWindow.SendMessage("PUNoButtonMethodSetter", "OnCloceWindow");
        popUpWindow.SendMessage("PUYNButton", this.gameObject);
        popUpWindow.SendMessage("CloseButtonCreate", true);
        popUpWindow.SendMessage("SetSize", "Large");
        popUpWindow.SendMessage("Active", true);
    }

    /// <summary>
    /// ConfirmWindowを処理します
    /// </summary>
    private void ShowConfirmWindow(string message, string yesMethodName) {
        //ShopWindow生成
        GameObject objectWarningWindow = (GameObject) GameObject.Instantiate(Resources.Load("Shop/ShopWarningWindow"), Vector3.zero, Quaternion.identity);
        // The warning prefab's MessageLabel carries the text.
        UILabel warningMessage = objectWarningWindow.transform.FindChild("MessageLabel").gameObject.GetComponent<UILabel>();
        // ペロ不足で畑へ誘導する場合、畑ボタンが無効なら文言のみ表示
        if (yesMethodName == "OnConfirmLoadFarm" && UserData.IsBtnFarmEnable == false){
            warningMessage.text = "[FF69B4]ペロが足りません";
            popUpWindow.SendMessage("PUGameObject", objectWarningWindow);
            popUpWindow.SendMessage("PUOkButtonMethodSetter", "Close");
            popUpWindow.SendMessage("PUOkButton", popUpWindow);
            popUpWindow.SendMessage("SetSize", "Medium");
            popUpWindow.SendMessage("Active", true);
        } else {
            warningMessage.text = message;
            popUpWindow.SendMessage("PUGameObject", objectWarningWindow);
            popUpWindow.SendMessage("PUYesButtonMethodSetter", yesMethodName);
            popUpWindow.SendMessage("PUNoButtonMethodSetter", "OnCloceWindow");
            popUpWindow.SendMessage("PUYNButton", this.gameObject);
            popUpWindow.SendMessage("SetSize", "Medium");
            popUpWindow.SendMessage("Active", true);
        }
    }

    /// <summary>
    /// インテリア購入時の空きがない場合のポップアップ表示
    /// </summary>
    private void ShowInteriorNoSpaceConfirmWindow()
    {
        GameObject objectNoSpaceConfirmWindow = (GameObject)GameObject.Instantiate(Resources.Load("Shop/ShopInteriorNoSpaceWindow"), Vector3.zero, Quaternion.identity);
        objectNoSpaceConfirmWindow.name = "ShopInteriorNoSpaceWindow";
        objectNoSpaceConfirmWindow.transform.parent = popUpWindow.transform;
        objectNoSpaceConfirmWindow.transform.localPosition = new Vector3(0, 0, -100);
        objectNoSpaceConfirmWindow.transform.localScale = new Vector3(1, 1, 1);

        // Passes the room count from the last interior list response to the popup's TownMainPopUp.
        objectNoSpaceConfirmWindow.GetComponent<TownMainPopUp>().SetExtendNum(roomExtendNum);

        UIButtonMessage btn = objectNoSpaceConfirmWindow.transform.FindChild("ArrangementButton").gameObject.GetComponent<UIButtonMessage>();
        // Aims the arrangement button's message at this controller.
        btn.target = this.gameObject;

        popUpWindow.SendMessage("PUGameObject", objectNoSpaceConfirmWindow);
        popUpWindow.SendMessage("CloseButtonCreate", true);
        popUpWindow.SendMessage("SetSize", "Large");
        popUpWindow.SendMessage("Active", true);
    }

    /// <summary>
    /// PopUpWindowExtensionのインスタンス化
    /// </summary>
    private void instantiatePopUpWindowExtension()
    {
        // Created only when absent, under the object named Anchor, at z -400 and on layer 0.
        if (!popUpWindowExtension)
        {
            popUpWindowExtension = (GameObject)GameObject.Instantiate(Resources.Load("Prefab/PopUpWindowDNGUI"), Vector3.zero, Quaternion.identity);
            popUpWindowExtension.name = "PopUpWindowExtension";
            popUpWindowExtension.transform.parent = GameObject.Find("Anchor").gameObject.transform;
            popUpWindowExtension.transform.localPosition = new Vector3(0, 0, -400);
            popUpWindowExtension.transform.localScale = new Vector3(1, 1, 1);
            popUpWindowExtension.layer = 0;
        }
    }

    /// <summary>
    /// お部屋拡張ボタン押下時の処理
    /// </summary>
    public void OnExtensionButton()
    {
        //PopUpWindow削除
        popUpWindow.SendMessage("Close");

        //PopUpWindowExtension作成
        instantiatePopUpWindowExtension();
        // Below 4 rooms the cost popup opens. The first extension costs 5 diamonds or 30000
        // points; after that the costs are 10 and 60000 times roomExtendNum, so 2 gives 20 and
        // 120000. At 4 or more only a limit message with OK appears.
        if (roomExtendNum < 4)
        {
            popUpWindowExtension.SendMessage("SetSize", "Large");
            popUpWindowExtension.SendMessage("PUGameObject", "TownMain/PopupExtend");

            //コスト表示
            GameObject titleLabel = GameObject.Find("TitleLable");
            // These labels are found by name right after PUGameObject, so the popup content must
            // already be in the scene.
            GameObject exchangeCoinCostNumLabel = GameObject.Find("ExchangeCoinInfo");
            GameObject appliPointCostNumLabel = GameObject.Find("AppliPointInfo");
            titleLabel.GetComponent<UILabel>().text = string.Format("[5c4a54]お部屋を拡張しますか？[5c4a54]");
            if (roomExtendNum == 0)
            {
                exchangeCoinCostNumLabel.GetComponent<UILabel>().text = string.Format("[5c4a54]{0}[5c4a54]", 5);
                appliPointCostNumLabel.GetComponent<UILabel>().text = string.Format("[5c4a54]{0}[5c4a54]", 30000);
            }
            else
            {
                exchangeCoinCostNumLabel.GetComponent<UILabel>().text = string.Format("[5c4a54]{0}[5c4a54]", 10 * roomExtendNum);
                appliPointCostNumLabel.GetComponent<UILabel>().text = string.Format("[5c4a54]{0}[5c4a54]", 60000 * roomExtendNum);
            }

            //popUpWindowExtensionのイベント
            GameObject butAppliPoint = GameObject.Find("AppliPointUseLabel");
            GameObject butExchangeCoin = GameObject.Find("DiamondUseLabel");
            GameObject butCancel = GameObject.Find("CancelLabel");
            // Aims the three buttons' messages at this controller.
            butAppliPoint.transform.GetComponent<UIButtonMessage>().target = this.gameObject;
            butExchangeCoin.transform.GetComponent<UIButtonMessage>().target = this.gameObject;
            butCancel.transform.GetComponent<UIButtonMessage>().target = this.gameObject;
        }
        else
        {
            popUpWindowExtension.SendMessage("SetSize", "Small");
            popUpWindowExtension.SendMessage("PULabel", string.Format("[5c4a54]お部屋の拡張はこれ以上できません。[5c4a54]"));
            popUpWindowExtension.SendMessage("PUOkButton", this.gameObject);
        }
        popUpWindowExtension.SendMessage("Active", true);
    }

    /// <summary>
    /// ペロボタン押下時の処理
    /// </summary>
    private void OnAppliPoint()
    {
        // The popup is destroyed and the field set to null because Destroy only takes effect at
        // frame end; without the null, instantiatePopUpWindowExtension would still see the old
        // object and skip creating a new one.
        Debug.Log(popUpWindowExtension.name);
        popUpWindowExtension.SendMessage("Active", false);

        Destroy(popUpWindowExtension);
        popUpWindowExtension = null;

        //PopUpWindowExtension作成
        instantiatePopUpWindowExtension();
        // In the new small popup, Yes calls OnExtendPoint and No closes it.
        popUpWindowExtension.SendMessage("SetSize", "Small");
        popUpWindowExtension.SendMessage("PUYNButton", this.gameObject);
        popUpWindowExtension.SendMessage("PUYesButtonMethodSetter", "OnExtendPoint");
        popUpWindowExtension.SendMessage("PUNoButtonMethodSetter", "ClosePopUpWindowExtension");
        popUpWindowExtension.SendMessage("PULabel", ("コインでお部屋を増やしますか？"));
        popUpWindowExtension.SendMessage("Active", true);
    }

    /// <summary>
    /// ダイヤボタン押下時の処理
    /// </summary>
    private void OnDiamond()
    {
        // Same recreation for the diamond path, where Yes calls OnExtendDiamond.
        Debug.Log(popUpWindowExtension.name);
        popUpWindowExtension.SendMessage("Active", false);

        Destroy(popUpWindowExtension);
        popUpWindowExtension = null;

        //PopUpWindowExtension作成
        instantiatePopUpWindowExtension();
        popUpWindowExtension.SendMessage("SetSize", "Small");
        popUpWindowExtension.SendMessage("PUYNButton", this.gameObject);
        popUpWindowExtension.SendMessage("PUYesButtonMethodSetter", "OnExtendDiamond");
        popUpWindowExtension.SendMessage("PUNoButtonMethodSetter", "ClosePopUpWindowExtension");
        popUpWindowExtension.SendMessage("PULabel", ("ダイヤでお部屋を増やしますか？"));
        popUpWindowExtension.SendMessage("Active", true);
    }

    /// <summary>
    /// お部屋増やすボタン(ペロ)押下時の処理
    /// </summary>
    private void OnExtendPoint()
    {
        // Hides the popup, then sends the extension request paid with points.
        popUpWindowExtension.SendMessage("Active", false);
        RequestTownMainExpansionAppliPointApi();
    }

    /// <summary>
    /// お部屋増やすボタン(コイン)押下時の処理
    /// </summary>
    private void OnExtendDiamond()
    {
        // Hides the popup, then sends the extension request paid with exchange_coin.
        popUpWindowExtension.SendMessage("Active", false);
        RequestTownMainExpansionExchangeCoinApi();
    }

    /// <summary>
    /// ポップアップウィンドウＯＫボタン押下後の処理（タウン画面ならお部屋を拡張する）
    /// </summary>
    private void ExtendRoomOk()
    {
        // Hides the popup; TownMainController is asked to extend the room only in scene 37.
        popUpWindowExtension.SendMessage("Active", false);
        if (Application.loadedLevel == 37)
        {
            TownMainController town = GameObject.Find("TownMainController").GetComponent<TownMainController>();
            town.ExtendRoom();
        }
    }

    /// <summary>
    /// ポップアップウィンドウＯＫボタン押下後、お部屋増やすボタンのキャッシュを用いて表示更新させるためのもの
    /// </summary>
    public void CountUpRoomExtendNum()
    {
        // Keeps the cached count in step, so the next OnExtensionButton shows the next cost.
        roomExtendNum++;
    }

    /// <summary>
    /// ポップアップ退出処理
    /// </summary>
    private void ClosePopUpWindowExtension()
    {
        // Hides the extension popup without destroying it.
        popUpWindowExtension.SendMessage("Active", false);
    }

    /// <summary>
    /// お部屋を模様替えボタン押下時の処理
    /// </summary>
    public void OnArrangementButton()
    {
        // Destroys the ShopItemData object before loading scene 37; the next Awake sees the
        // destroyed reference as null and creates a new one.
        Destroy(objectShopItemData);

        //applicationloadlevelさせる
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel(37);
    }

    /// <summary>
    /// 画像処理を終了後Closeをコールさせます(画像取得に時間がかかるため)
    /// </summary>
    /// <returns></returns>
    public IEnumerator OnCloceWindow() {
        // Hides popUpWindow; it is the No, Cancel and OK handler name used throughout this class.
        popUpWindow.SendMessage("Active", false);

        yield return (0);
    }

    /// <summary>
    /// NoticeWindowを処理します
    /// </summary>
    private void OnNoticeRegist(string message) {
        // Shows a small notice whose OK calls OnCloceWindow.
        popUpWindow.SendMessage("PULabel", (message));
        popUpWindow.SendMessage("PUOkButtonMethodSetter", "OnCloceWindow");
        popUpWindow.SendMessage("PUOkButton", this.gameObject);
        popUpWindow.SendMessage("SetSize", "Small");
        popUpWindow.SendMessage("Active", true);
    }

    /// <summary>
    /// Pager情報を再構築します
    /// </summary>
    private void RebuildPagerInfo() {
        // The pager shows only when there is more than one page: pageMax 3 with page 2 sets max 3
        // and current 2, while pageMax 1 or 0 hides it.
        if (1 < pageMax) {
            objectPagerButton.SetActive(true);
            objectPagerButton.SendMessage("setMaxPage", (int)pageMax);
            objectPagerButton.SendMessage("setCurrentPage", page);
            objectPagerButton.SendMessage("setPagerInfo");
        } else {
            objectPagerButton.SetActive(false);
        }
    }

    /// <summary>
    /// カテゴリのイメージ名を取得する
    /// </summary>
    /// <param name="categoryType"></param>
    private void GetCategoryImageName(int categoryType) {
        // Avatar ids 7, 8, 9 and 10 each have an icon, 11, 17 and 18 share the mission icon, and
        // others get the default. For interior, mission and premium share one icon, and normal and
        // fesMission another. Example: avatar id 9 gives IconShopFShoes. Any other itemType leaves
        // the previous name in place.
        switch (itemType) {
        case 0:
            switch (categoryType) {
            case 7:
                categoryImageName = "IconShopFCloth";
                break;
            case 8:
                categoryImageName = "IconShopFBeauty";
                break;
            case 9:
                categoryImageName = "IconShopFShoes";
                break;
            case 10:
                categoryImageName = "IconShopFItem";
                break;
            case 11:
            case 17:
            case 18:
                categoryImageName = "IconShopFMission";
                break;
            default:
                categoryImageName = "IconShopMOther";
                break;
            }
            break;
        case 1:
            switch (categoryType) {
            case ((int)TownPartsCategoryType.mission):
                categoryImageName = "IconShopIOku";
                break;
            case ((int)TownPartsCategoryType.premium):
                categoryImageName = "IconShopIOku";
                break;
            case ((int)TownPartsCategoryType.normal):
                categoryImageName = "IconShopITemae";
                break;
            case ((int)TownPartsCategoryType.fesMission):
                categoryImageName = "IconShopITemae";
                break;
            default:
                categoryImageName = "IconShopMOther";
                break;
            }
            break;
        }
    }
    #region 親があるオブジェクトを捜査しDestroyする
    /// <summary>
    /// 親があるオブジェクトを捜査しDestroyする
    /// </summary>
    /// <param name="parentObject"></param>
    private void DeleteChildAll(GameObject parentObject){
        // childCount is read once, and Destroy is deferred to the end of the frame, so the
        // children stay in place and GetChild(i) stays valid for the whole loop.
        int pc = parentObject.transform.childCount;
        for (int i = 0; i < pc; i++) {
            Transform trans_child = parentObject.transform.GetChild(i);
            Destroy(trans_child.gameObject);
        }
    }
    #endregion

    /// <summary>
    /// ダイヤ購入画面遷移前のOKボタンメソッド
    /// </summary>
    private void OkButton()
    {
        // Hides the extension popup.
        popUpWindowExtension.SendMessage("Active", false);
    }

    /// <summary>
    /// Values sent as town_parts_category_type and compared with each interior item's type in
    /// GetCategoryImageName.
    /// </summary>
    private enum TownPartsCategoryType {
        mission = 1,
        premium = 2,
        normal = 3,
        fesMission = 4,
    }

    /// <summary>
    /// オバーライド対策
    /// </summary>
    /// <param name="receiveData">dictionary</param>
    protected override void ApiFinish(IDictionary receiveData) { }
}
