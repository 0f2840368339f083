/*
 * Drives a story-album list screen for one character. Each tab or page change sends the category,
 * page and character id to a list API, and the response rebuilds the tab strip (on the first
 * response only), the pager and a grid of album buttons. Clicking a button opens a popup whose
 * content depends on ownership and tab: play an owned story, ask the server whether a locked
 * point-tab story can be exchanged for coins, or show its unlock condition. The exchange path is a
 * chain of popups steered by nextPopUp and OnButtonClose, ending in a purchase call and a scene
 * reload. One transceiver field gates every server call, and a persistent CollectionStoryManager
 * object carries character, tab, page and album id across scene loads.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class CollectionStoryListController : MonoBehaviour {

    #region CONST
    /// <summary>
    /// Keys read from or written to the server dictionaries. The list keys below follow the
    /// "story_album_type" + number + "_list" pattern that GetListKey builds from a TabState value;
    /// for example Bonus (3) maps to story_album_type3_list.
    /// </summary>
    private const string KEY_IS_HUNT_TERM           = "is_hunt_term";
    private const string KEY_COIN_PRICE             = "price";
    private const string KEY_IS_SALE_TERM           = "is_sale_term";
    private const string KEY_STORY_TITLE            = "title";
    private const string KEY_HUNT_TITLE             = "hunt_title";
    private const string KEY_CONDITION              = "condition_message";
    private const string KEY_BEFORE_COIN            = "before_coin";
    private const string KEY_IS_BUY_COMPLETE        = "is_buy_complete_flag";
    private const string KEY_AFTER_COIN             = "after_coin";
    private const string KEY_MAX_PAGE               = "max_page";
    private const string KEY_STORY_ALBUM_ID         = "m_story_album_id";
    private const string KEY_OPEN_FLAG              = "open_flag";
    private const string KEY_IS_HAVING              = "is_having";
    private const string KEY_MAIN_LIST              = "story_album_type1_list";
    private const string KEY_BONUS_LIST             = "story_album_type3_list";
    private const string KEY_FES_LIST               = "story_album_type2_list";
    private const string KEY_POINT_LIST             = "story_album_type4_list";
    private const string KEY_GACHA_LIST             = "story_album_type5_list";
    private const string KEY_SHOP_LIST              = "story_album_type6_list";
    private const string KEY_CARD_LIST              = "story_album_type8_list";
    private const string KEY_IS_GACHA_TERM          = "is_gacha_term";
    private const string KEY_COLLECTION_AVAILABLE_CNT = "collection_available_cnt";
    private const string KEY_SHOP_STORY_ID          = "m_story_shop_id";
    private const string KEY_SHOP_STORY_SERIES_ID   = "m_story_shop_series_id";
    private const string KEY_IS_DALSANIX              = "is_dalsanix";

    /// <summary>
    /// NGUI inline color tags placed in front of label text so the following characters take that
    /// color.
    /// </summary>
    private const string TEXT_COLOR_BLACK           = "[5c4a54]";
    private const string TEXT_COLOR_PINK            = "[f7398e]";

    /// <summary>
    /// Paths passed to Resources.Load, so they are relative to a Resources folder.
    /// </summary>
    private const string PATH_GRID                  = "CollectionCommon/Grid";
    private const string PATH_BUTTON                = "CollectionCommon/ButtonBase";
    private const string PATH_BUTTON_OFF            = "CollectionCommon/ButtonBaseOff";
    private const string PATH_POPUPWINDOW           = "Prefab/PopUpWindowDNGUI";
    private const string PATH_SALES_PANEL           = "CollectionStory/CollectionStorySalePanel";
    private const string PATH_TAB_BUTTON            = "CollectionStory/Button";

    /// <summary>
    /// Tab background sprites: SwitchTab gives the gray one to selectable tabs and the active one
    /// to the current tab.
    /// </summary>
    private const string SpriteNameGray             = "BtnFriendBaseG";
    private const string SpriteNameActive           = "BtnFriendBase";

    /// <summary>
    /// Text pieces placed after the price label in the exchange popup; PopUpAlbumSales picks the
    /// sufficient or the shortage variant depending on the player's coin count.
    /// </summary>
    private const string TEXT_SALES_MAIN_BACKWARD_SUFFICIENY = "\u3067\u4ea4\u63db\u3067\u304d\u308b\u3088\uff01";                              //で交換できるよ！
    private const string TEXT_SALES_MAIN_BACKWARD_SHORTAGE   = "\u5fc5\u8981\u3067\u3059";                                                      //必要です                                              
    private const string TEXT_SALES_SHORTAGE                 = "\u4e0d\u8db3\u3057\u3066\u3044\u307e\u3059";                                                    //不足しています

    #endregion

    #region VARIABLE

    /// <summary>
    /// Prefab instantiated once per server call; each instance carries the DataTranceiver that
    /// performs the request.
    /// </summary>
    public GameObject           dataTranceiverPref;

    /// <summary>
    /// The live transceiver instance, shared by ExecuteAPI and the three *_core coroutines.
    /// Non-null means a call is in flight; each call path checks it before creating its own, and
    /// each clears it when finished.
    /// </summary>
    private GameObject          dataTranceiverPrefClone;
    /// <summary>
    /// Persistent manager object, found by name in Awake and recreated by SaveSelectCharacter when
    /// missing; it carries character, tab, page and album id between scenes.
    /// </summary>
    private GameObject          collectionStoryManager;
    /// <summary>
    /// Currently selected album, -1 when none. OnClickButton sets it, Awake takes it over from the
    /// manager after a shop visit, and StoryCancel clears it.
    /// </summary>
    private int                 m_story_album_id                = -1;
    /// <summary>
    /// Shop-tab ids, -1 when unset; CollectionStoryStartAPI_core sends them only when both are
    /// positive, then resets them.
    /// </summary>
    private int                 m_shop_story_id                 = -1;
    private int                 m_shop_story_series_id          = -1;
    /// <summary>
    /// Holds a TabState value as int. It is the category_type sent to the list API, the suffix of
    /// the list key and the key into TabsPool.
    /// </summary>
    private int                 tabState                        = (int)TabState.Main;
    /// <summary>
    /// Local position and clip range of the list panel captured in Awake, restored before each
    /// rebuild so that spring movement does not accumulate.
    /// </summary>
    private Vector3             offSetPositionPanel             = new Vector3();
    private Vector4             offSetPositionViewArea          = new Vector4();

    [SerializeField]
    private Pager               pager;                // ページャー
    [SerializeField]
    private GameObject          addTabObj;
    [SerializeField]
    private GameObject          scrollBar;
    [SerializeField]
    private GameObject          tabScrollBar;
    [SerializeField]
    private UIDraggablePanel    tabDraggablePanel;
    [SerializeField]
    private UIGrid              grid;
    /// <summary>
    /// Zero-based page shown and zero-based last page index; the pager receives both plus one.
    /// </summary>
    private int                 pageIndex;
    private int                 maxPage;
    private UIPanel             listPanel;
    private UISprite            collectionBackground;
    private GameObject          PopUpMessageClone;
    /// <summary>
    /// Filled by CollectionStorySalesCheckAPI_finish with the first entry of the point list; all
    /// the exchange popups read title, price and condition from it.
    /// </summary>
    private IDictionary         SelectedSaleStoryData;          // 垣間見えるストーリーの特典情報
    private bool                redisplaySalePopUpFlag;         // 垣間見えるストーリーの、特別衣装ストーリー再生後、その章のポップを表示するか
    /// <summary>
    /// Tab entries keyed by category number, filled once by SetTabs; ScrollTab, SwitchTab and
    /// OnTabButton all look up by this key.
    /// </summary>
    private IDictionary<int, Tab> TabsPool;
    private int                 mCharaId;
    private string              charaName;
    private bool                isDalsanixStory;
    private int                 startSelectTab;
    private GameObject          background;
    private CollectionStoryManager manager;
    /// <summary>
    /// Value of collection_available_cnt from the last list response; MoveToGachaTopScene picks its
    /// target scene from it.
    /// </summary>
    private int                 gachaCount;
    
    /// <summary>
    /// Number of list entries the grid can show without scrolling; the scroll bar appears only when
    /// a page has more.
    /// </summary>
    [SerializeField]
    private int                 thresholdScrollBar;

    private OpenStatus          openStatus              = OpenStatus.CLOSE;
    /// <summary>
    /// Step that OnButtonClose schedules when the current exchange popup is dismissed with Yes.
    /// </summary>
    private NextPopUp           nextPopUp;

    [SerializeField]
    private string              album_list_api          = "story_collection_list_api";

    /// <summary>
    /// API name for the list request, taken from the serialized album_list_api field.
    /// </summary>
    private string API_ALBUM_LIST
    {
        get
        {
            return album_list_api;
        }
    }

    #endregion

    #region DELEGATE

    /// <summary>
    /// Signature of list callbacks: ExecuteAPI starts the returned coroutine with the parsed
    /// response.
    /// </summary>
    private delegate IEnumerator ApiCallBack(IDictionary receiveData);

    #endregion

    #region ENUM
    // 次のポップアップ
    private enum NextPopUp
    {
        Sales,
        Confilm,
        Result,
        ToShop,
        PeriodOutside
    }

    private enum OpenStatus
    {
        CLOSE,
        OPEN
    }

    #endregion

    #region ENUM

    /// <summary>
    /// Numbers match the server category_type and the list key suffix. SetShop (7) has no list key
    /// constant and no case in Start.
    /// </summary>
    public enum TabState
    {
        Main        = 1,
        Fes         = 2,
        Bonus       = 3,
        Point       = 4,
        Gacha       = 5,
        Shop        = 6,
        SetShop     = 7,
        Card        = 8,
    }
    #endregion

    #region STRUCT
    [System.Serializable]
    private class Tab
    {
        public UIButtonMessage button;
        public UISprite background;
        public UILabel label;
        public int categorynum = (int)TabState.Main;
    }

    #endregion

    #region METHOD

    /// <summary>
    /// Reads the persistent manager before the first frame. Without it the screen has no character,
    /// so the scene returns to collection select.
    /// </summary>
    void Awake()
    {
        // This name must match the one SaveSelectCharacter assigns, or the handover between scenes
        // is lost.
        collectionStoryManager = GameObject.Find("CollectionStoryManager_Remain");
        TabsPool = new Dictionary<int, Tab>();

        if (collectionStoryManager == null)
        {
            Application.LoadLevel((int)GlobalDefine.LoadLevel.Gacha_CollectionSelect);
            return;
        }

        manager = collectionStoryManager.GetComponent<CollectionStoryManager>();
        mCharaId = manager.mCharaId;
        charaName = manager.charaName;
        startSelectTab = manager.startSelectTab;

        // ショップから戻ってきた場合は選択していたアルバムIDを引き継ぐ
        if (manager.storyAlbumId >= 0)
        {
            // Consumed once: resetting the manager value to -1 stops a later load from reopening
            // the same album, and redisplaySalePopUpFlag records that the album came from the
            // shop.
            m_story_album_id = manager.storyAlbumId;
            manager.storyAlbumId = -1;
            redisplaySalePopUpFlag = true;
        }
        
        // Captures the list panel position and clip range before any drag or spring moves them;
        // CallBackAlbumList restores these values.
        Transform parent = grid.transform.parent;
        listPanel = parent.GetComponent<UIPanel>();

        offSetPositionPanel = parent.localPosition;
        offSetPositionViewArea = listPanel.clipRange;
    }

    // Use this for initialization
    void Start()
    {
        // The popup window is created only once and reused by every dialog on this screen, each of
        // which resets its labels and buttons first.
        if (!PopUpMessageClone)
        {
            PopUpMessageClone = (GameObject)GameObject.Instantiate(UnityEngine.Resources.Load(PATH_POPUPWINDOW),
                                                                    Vector3.zero,
                                                                    Quaternion.identity);
            PopUpMessageClone.layer = 0;
            PopUpMessageClone.transform.parent        = GameObject.Find("Anchor").gameObject.transform;
            PopUpMessageClone.transform.localPosition = new Vector3(0, 0, -90);
            PopUpMessageClone.transform.localScale    = new Vector3(1, 1, 1);
        }

        UILabel title                   = GameObject.Find("PageTitleLabel").GetComponent<UILabel>();
        // Prefixes the character name to whatever text the title label already holds.
        title.text = charaName + title.text;

        //選択タブがメインかフェスかビッグイベントより変更
        int startPage = manager.isSetStartPage ? manager.startPage : 0;
        // The saved page is used only when manager.isSetStartPage is true, otherwise page 0. Any
        // tab value without a case, SetShop included, opens the Main tab.
        switch (startSelectTab)
        {
            case (int)TabState.Main:
                OnMainTab(startPage);
                break;

            case (int)TabState.Bonus:
                OnBonusTab(startPage);
                break;

            case (int)TabState.Fes:
                OnFesTab(startPage);
                break;

            case (int)TabState.Point:
                OnPointTab(startPage);
                break;

            case (int)TabState.Gacha:
                OnGachaTab(startPage);
                break;

            case (int)TabState.Shop:
                OnShopTab(startPage);
                break;

            case (int)TabState.Card:
                OnCardTab(startPage);
                break;

            default:
                OnMainTab(startPage);
                break;
        }
    }


    /// <summary>
    /// Returns the vertical distance between the first tab in TabsPool and the target tab.
    /// targetState must be a key in TabsPool or the lookup throws; for example first tab at y 0 and
    /// target at y -240 gives 240.
    /// </summary>
    float ScrollTab(int targetState)
    {
        Transform start = TabsPool.First().Value.button.transform;
        Transform target = TabsPool[targetState].button.transform;
        return start.localPosition.y - target.localPosition.y;
    }

    /// <summary>
    /// メインストーリーへ
    /// </summary>
    public void OnMainTab()
    {
        // Parameterless overloads serve as button-message targets and always open the first page.
        OnMainTab(0);
    }

    /// <summary>
    /// Each tab handler follows the same pattern: store the category and page, then request that
    /// page from the server. The view refreshes only when the response arrives.
    /// </summary>
    public void OnMainTab(int viewPage)
    {
        tabState = (int)TabState.Main;
        pageIndex = viewPage;
        SendRequestList();
    }

    /// <summary>
    /// おまけストーリーへ
    /// </summary>
    public void OnBonusTab()
    {
        OnBonusTab(0);
    }

    public void OnBonusTab(int viewPage)
    {
        tabState = (int)TabState.Bonus;
        pageIndex = viewPage;
        SendRequestList();
    }
    /// <summary>
    /// フェスストーリーへ
    /// </summary>
    public void OnFesTab()
    {
        OnFesTab(0);
    }

    public void OnFesTab(int viewPage)
    {
        tabState = (int)TabState.Fes;
        pageIndex = viewPage;
        SendRequestList();
    }

    /// <summary>
    /// ビッグイベントストーリーへ
    /// </summary>
    public void OnPointTab()
    {
        OnPointTab(0);
    }

    public void OnPointTab(int viewPage)
    {
        tabState = (int)TabState.Point;
        pageIndex = viewPage;
        SendRequestList();
    }

    /// <summary>
    /// ガチャストーリーへ
    /// </summary>
    public void OnGachaTab()
    {
        OnGachaTab(0);
    }

    public void OnGachaTab(int viewPage)
    {
        tabState = (int)TabState.Gacha;
        pageIndex = viewPage;
        SendRequestList();
    }

    /// <summary>
    /// ショップストーリーへ
    /// </summary>
    public void OnShopTab()
    {
        OnShopTab(0);
    }

    public void OnShopTab(int viewPage)
    {
        tabState = (int)TabState.Shop;
        pageIndex = viewPage;
        SendRequestList();
    }

    /// <summary>
    /// カードストーリーへ
    /// </summary>
    public void OnCardTab()
    {
        OnCardTab(0);
    }

    public void OnCardTab(int viewPage)
    {
        tabState = (int)TabState.Card;
        pageIndex = viewPage;
        SendRequestList();
    }
    
    /// <summary>
    /// Converts the pager's one-based number to a zero-based index and ignores values outside
    /// 0..maxPage. For example, with maxPage 2, setPage(3) stores index 2 and setPage(4) leaves
    /// pageIndex unchanged. OnPager then requests the stored page.
    /// </summary>
    public void setPage(int nextPage)
    {
        nextPage--; // インデックスに合わせるためマイナス1
        if (0 > nextPage || nextPage > maxPage)
        {
            return;
        }
        pageIndex = nextPage;
    }

    /// <summary>
    /// Requests the page last stored by setPage for the current tab.
    /// </summary>
    public void OnPager()
    {
        SendRequestList();
    }

    /// <summary>
    /// Tab objects are named after their category number in SetTabs, so the touched object's name
    /// converts back to the TabsPool key. A tab switch always starts at page 0.
    /// </summary>
    public void OnTabButton(GameObject touchObj)
    {
        Tab tab = TabsPool[Convert.ToInt32(touchObj.name)];
        tabState = tab.categorynum;
        pageIndex = 0;
        SendRequestList();
    }

    // 選択中のタブとページのリストを要求する
    private void SendRequestList()
    {
        // A negative page index is clamped to 0 before sending; the upper bound is left to the
        // server.
        if (pageIndex < 0)
        {
            pageIndex = 0;
        }

        IDictionary send_data_arr = new Dictionary<string, object>();
        send_data_arr.Add("category_type", tabState);
        send_data_arr.Add("page", pageIndex);
        send_data_arr.Add("m_chara_id", mCharaId);

        // If another call is still in flight, ExecuteAPI returns at once and this request is
        // dropped, not queued.
        StartCoroutine(ExecuteAPI(API_ALBUM_LIST, send_data_arr, CallBackAlbumList));
    }

    #region INIT_GRID

    /// <summary>
    /// Rebuilds the screen from a list response: clears old buttons, builds tabs once, restyles
    /// tabs, resets the list panel, sets up the pager, then creates one button per album entry.
    /// </summary>
    private IEnumerator CallBackAlbumList(IDictionary receiveData)
    {
        //前回のリストの壁紙をデリート
        DeleteChild(grid.transform);

        //リスト生成前に配置されているリスト画像を消す
        yield return null;

        //タブ生成
        if (!manager.tabGenerateFlg)
        {
            // Tabs are built on the first response only; the flag lives on the persistent manager,
            // so later page or tab requests reuse the existing buttons.
            SetTabs(receiveData);
            manager.tabGenerateFlg = true;
        }

        // A second frame wait lets the tab grid position its new children before their positions
        // are measured below.
        yield return null;

        // Tabs are named by category number, so this finds the tab for startSelectTab; that
        // category must be among the server's tabs or .gameObject throws.
        GameObject startSelectTabObj = addTabObj.transform.FindChild(Convert.ToString(startSelectTab)).gameObject;

        // ドラッグ範囲とクリップ範囲を取得する
        Transform buttonGrid           = TabsPool.First().Value.button.transform.parent;
        // The tab panel's clip range and softness, together with the count of active tabs, give
        // the scrollable height.
        UIPanel panel                  = buttonGrid.parent.GetComponent<UIPanel>();
        int activeCount                = 0;

        foreach (Transform child in buttonGrid)
        {
            if (child.gameObject.activeSelf)
            {
                activeCount++;
            }
        }

        // Drag height is active tabs times cell height plus soft clip on both ends. Example: 6
        // tabs x 80 = 480, softness y 10 gives 500; with clip height 300, moveArea is 200.
        float dragAreaHeight           = activeCount * buttonGrid.GetComponent<UIGrid>().cellHeight;
        Vector2 maskArea               = panel.clipSoftness;
        float height                   = dragAreaHeight + (2 * maskArea.y);
        float dragMax                  = height;
        Vector4 clipSize               = panel.clipRange;
        float moveArea                 = dragMax - clipSize.w;

        // Distance from the first tab to the start tab, clamped below so it never exceeds
        // moveArea; with the numbers above, a tab 240 down is limited to 200.
        float moveLength               = ScrollTab(startSelectTab);

        if (moveArea < moveLength)
        {
            moveLength = moveArea;
        }
        // Marks the current tab as selected and makes all others clickable.
        SwitchTab(tabState);

        // パネルの位置を初期化する
        //! スプリングにより、相対位置がずれるため。
        listPanel.transform.localPosition = offSetPositionPanel;
        // The SpringPanel is disabled after the reset so that it does not pull the panel back
        // toward an old target.
        listPanel.clipRange = offSetPositionViewArea;

        SpringPanel spring = listPanel.GetComponent<SpringPanel>();
        if (spring != null)
        {
            spring.enabled = false;
        }

        // If max_page is absent, the previous maxPage is kept. Negative values are clamped to 0.
        if (!isEmpty(receiveData, KEY_MAX_PAGE))
        {
            maxPage = Convert.ToInt32(receiveData[KEY_MAX_PAGE]);
        }
        if (maxPage < 0)
        {
            maxPage = 0;
        }

        // maxPage is a zero-based last index, so 0 means a single page and hides the pager.
        // Example: max_page 2 with pageIndex 1 shows "page 2 of 3".
        if (maxPage != 0)
        {
            if (!pager.gameObject.activeSelf)
            {
                pager.gameObject.SetActive(true);
            }
            pager.SendMessage("setMaxPage", maxPage + 1);
            pager.SendMessage("setCurrentPage", pageIndex + 1);
            pager.SendMessage("setPagerInfo");
        }
        else
        {
            pager.gameObject.SetActive(false);
        }

        // ガチャタブ用のガチャ回数
        if (!isEmpty(receiveData, KEY_COLLECTION_AVAILABLE_CNT))
        {
            // Kept for MoveToGachaTopScene; if the key is missing, the previous count stays.
            gachaCount = Convert.ToInt32(receiveData[KEY_COLLECTION_AVAILABLE_CNT]);
        }

        IList albumList = null;
        // The entries for the current tab sit under the key built from tabState, e.g.
        // story_album_type5_list for Gacha.
        if (!isEmpty(receiveData, GetListKey(tabState)))
        {
            albumList = (IList)receiveData[GetListKey(tabState)];
        }

        // The scroll bar is hidden when there is no list or the list fits within
        // thresholdScrollBar entries.
        if ((albumList == null) || (albumList.Count <= thresholdScrollBar))
        {
            scrollBar.SetActive(false);
        }
        else
        {
            scrollBar.SetActive(true);
        }

        // アルバム情報がnullか要素数が0なら何もしない
        if ((albumList == null) || (albumList.Count == 0))
        {
            // Stops here on a missing or empty list, so the grid stays empty while tabs and pager
            // are already updated.
            yield break;
        }

        int counter       = 0;
        GameObject albumButton;

        // Both button prefabs are loaded once per rebuild instead of once per entry.
        UnityEngine.Object resurceOnAlbum   = UnityEngine.Resources.Load(PATH_BUTTON);
        UnityEngine.Object resurceOffAlbum  = UnityEngine.Resources.Load(PATH_BUTTON_OFF);

        foreach (IDictionary albumData in albumList)
        {
            // 解放状態なら解放ボタン、未解放ならディセーブボタン
            if ((!isEmpty(albumData, KEY_IS_HAVING)) && Convert.ToBoolean(albumData[KEY_IS_HAVING]))
            {
                // Owned entries use the active button. Its "new" marker is hidden once open_flag
                // says the story has been opened.
                albumButton = (GameObject)GameObject.Instantiate(resurceOnAlbum);
                if ((!isEmpty(albumData, KEY_OPEN_FLAG)) && Convert.ToBoolean(albumData[KEY_OPEN_FLAG]))
                {
                    albumButton.transform.FindChild("NewImage").gameObject.SetActive( false);
                }
            }
            else
            {
                // Unowned entries use the disabled button. A missing condition is set to an empty
                // string because OnClickButton calls ToString on it for unowned stories.
                albumButton = (GameObject)GameObject.Instantiate(resurceOffAlbum);
                if (isEmpty(albumData, KEY_CONDITION))
                {
                    albumData[KEY_CONDITION] = string.Empty;
                }
            }

            // 画像を管理するので名前を1つずつズラしていく
            string setName  = counter.ToString();
            // Zero-pads single digits, so names run "00".."09", "10"..., keeping name order equal
            // to list order for up to 100 entries.
            if (setName.Length <= 1)
            {
                setName     = "0" + setName;
            }
            albumButton.name = setName;
            // The button is reparented under the grid and reset to the origin with unit scale;
            // grid.repositionNow lays it out afterwards.
            albumButton.transform.parent = grid.transform;
            albumButton.transform.localPosition = Vector3.zero;
            albumButton.transform.localScale    = Vector3.one;

            // Splits the title at the opening bracket: "Ch.1『Start』" gives "Ch.1" for the number
            // label and "『Start』" for the title label. A missing title falls back to an empty
            // number and "『』".
            string[] filename = (!isEmpty(albumData, KEY_STORY_TITLE)) ? albumData[KEY_STORY_TITLE].ToString().Split(new string[] { "『" }, System.StringSplitOptions.None) : new string[] { string.Empty, "』" };
            
            albumButton.transform.FindChild("NumberLabel").GetComponent<UILabel>().text = filename[0];
            albumButton.transform.FindChild("TitleLabel").GetComponent<UILabel>().text = "『" + filename[1];

            Vector3 scale = albumButton.transform.FindChild("TitleLabel").transform.localScale;
            // The title label's scale is capped at 18 on x and y.
            if (scale.x > 18)
            {
                albumButton.transform.FindChild("TitleLabel").transform.localScale = new Vector3(18, 18, 1);
            }

            // 未見フラグがない場合はnew
            if ((Convert.ToBoolean(albumData[KEY_IS_HAVING])) && (Convert.ToBoolean(albumData[KEY_OPEN_FLAG])))
            {
                // Same check as above for owned and opened entries; it hides the "new" marker
                // regardless of which prefab was used.
                albumButton.transform.FindChild("NewImage").gameObject.SetActive(false);
            }

            //ボタンにクリック先とアルバム情報を登録
            albumButton.GetComponent<GridButtonStatus>().setTarget(this.gameObject, "OnClickButton");
            albumButton.GetComponent<GridButtonStatus>().setIDictionary(albumData);

            counter++;
        }
        // Asks the grid to lay out all new buttons at once after the loop.
        grid.repositionNow = true;


        resurceOnAlbum      = null;
        resurceOffAlbum     = null;
        // Dropping the local prefab references lets UnloadUnusedAssets release them.
        Resources.UnloadUnusedAssets();
    }

    #endregion

    #region COMMON_METHOD

    /// <summary>
    /// Destroy takes effect at the end of the frame, which is why CallBackAlbumList waits one frame
    /// before building new buttons.
    /// </summary>
    private void DeleteChild(Transform parent)
    {
        if (parent.childCount <= 0)
        {
            return;
        }

        foreach (Transform child in parent)
        {
            Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// True when the dictionary is null, lacks the key or holds null for it; otherwise false, even
    /// for empty strings or zero values.
    /// </summary>
    public bool isEmpty(IDictionary checkData, string key)
    {
        if ((checkData == null) || (!checkData.Contains(key)) || (checkData[key] == null))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Builds one tab button per entry of the response's "tabs" dictionary (category number to
    /// label) under addTabObj, wiring each to OnTabButton and registering it in TabsPool. A
    /// repeated category number replaces the earlier pool entry.
    /// </summary>
    private void SetTabs(IDictionary receiveData)
    {
        IDictionary tabData = new Dictionary<int, string>();
        tabData             = (IDictionary)receiveData["tabs"];

        foreach (object dicKey in tabData.Keys)
        {
            // Server keys may arrive as strings or other numeric types; they are converted to a
            // number for the pool key, while the raw key becomes the object name.
            int convKey = Convert.ToInt16(dicKey);

            //prefabの作成・登録　(addTabObjがグリッドの親)
            GameObject tab              = GameObject.Instantiate(Resources.Load(PATH_TAB_BUTTON), Vector3.zero, Quaternion.identity) as GameObject;
            tab.transform.parent        = addTabObj.transform;
            tab.transform.localScale    = new Vector3(1, 1, 1);
            tab.transform.localPosition = new Vector3(0, 0, -30);
            // OnTabButton and CallBackAlbumList find tabs by this name, so it must stay the
            // category number as text.
            tab.name                    = Convert.ToString(dicKey);

            // タブをクリックしたときにどこのスクリプトのどの関数を実行するかを指定する
            tab.GetComponent<UIButtonMessage>().target      = this.gameObject;
            tab.GetComponent<UIButtonMessage>().functionName = "OnTabButton";

            Tab t           = new Tab();
            t.categorynum   = convKey;
            t.background    = tab.transform.FindChild("Background").GetComponent<UISprite>();
            t.label         = tab.transform.FindChild("Label").GetComponent<UILabel>();            
            t.button        = tab.GetComponent<UIButtonMessage>();

            t.label.text    = Convert.ToString(tabData[dicKey]);
            TabsPool[convKey] = t;
        }

        // The tab grid repositions its new children on its next update.
        addTabObj.GetComponent<UIGrid>().repositionNow = true;

        // タブが少ない場合はスクロールバーを表示しない
        if (tabData.Count < 4)
        {
            // With fewer than four tabs all fit, so scrolling is turned off and the tab panel's
            // parent moves down 20 units; because SetTabs runs once per manager, the shift is
            // applied once.
            tabScrollBar.SetActive(false);
            tabDraggablePanel.enabled = false;

            tabDraggablePanel.transform.parent.localPosition = new Vector3(tabDraggablePanel.transform.parent.localPosition.x, (tabDraggablePanel.transform.parent.localPosition.y - 20), tabDraggablePanel.transform.parent.localPosition.z);
        }
    }

    /// <summary>
    /// Builds the response key for a category; e.g. 4 gives "story_album_type4_list", the same
    /// string as KEY_POINT_LIST.
    /// </summary>
    private string GetListKey(int selectTab)
    {
        string key      = null;
        key             = "story_album_type" + selectTab + "_list";
        return key;
    }

    #endregion

    #region UTILITY_METHOD

    #region API_CALL

    /// <summary>
    /// Single-flight request helper: starts a transceiver, polls it once per frame until done, then
    /// on a response that contains a non-null "result" stores ticket and stamina counts and starts
    /// the callback. The transceiver is destroyed and the field cleared on both the success and the
    /// missing-result paths.
    /// </summary>
    private IEnumerator ExecuteAPI(string api, IDictionary setSendData, ApiCallBack function)
    {
        // A call already in flight makes this one return without sending anything.
        if (dataTranceiverPrefClone != null)
        {
            yield break;
        }

        dataTranceiverPrefClone              = GameObject.Instantiate(dataTranceiverPref) as GameObject;
        DataTranceiver tranceiver            = dataTranceiverPrefClone.GetComponent<DataTranceiver>();

        dataTranceiverPrefClone.GetComponent<DataTranceiver>().setApi(api);
        dataTranceiverPrefClone.GetComponent<DataTranceiver>().setSendData(setSendData);
        dataTranceiverPrefClone.GetComponent<DataTranceiver>().startTranceive(false);
        // Polls once per frame; there is no timeout, so the wait lasts until the transceiver
        // reports done.
        while (!dataTranceiverPrefClone.GetComponent<DataTranceiver>().isDone())
        {
            yield return null;
        }

        // The transceiver may already have been destroyed elsewhere; a destroyed object reads as
        // false here and yields a null response.
        IDictionary receive_data_arr         = dataTranceiverPrefClone ? dataTranceiverPrefClone.GetComponent<DataTranceiver>().getReceiveData() : null;
        
        //レスポンス内容が空で受け取りがうまくいかなかったときはエラー
        if ((receive_data_arr == null) || (!receive_data_arr.Contains("result")) || (receive_data_arr["result"] == null))
        {
            // A missing or null "result" ends the call without running the callback, so the screen
            // keeps its previous contents.
            Destroy(dataTranceiverPrefClone);
            dataTranceiverPrefClone              = null;
            yield break;
        }
        
        // Counts may arrive as floating values; casting through double truncates, e.g. 12.0
        // becomes 12.
        PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receive_data_arr["ticket_count"]));
        PlayerPrefs.SetInt("stamina", (int)Convert.ToDouble(receive_data_arr["stamina"]));

        if (function != null)
        {
            // The callback runs as its own coroutine; the transceiver is destroyed right after it
            // starts, so the callback works only on the dictionary it was given.
            StartCoroutine(function(receive_data_arr));
        }
        Destroy(dataTranceiverPrefClone);
        dataTranceiverPrefClone              = null;
    }

    #endregion

    #region タブ切り替え

    /// <summary>
    /// The tab whose key equals selectTab is restyled as selected and made unclickable; every other
    /// tab becomes clickable again.
    /// </summary>
    private void SwitchTab(int selectTab)
    {
        foreach (KeyValuePair<int, Tab> tab in TabsPool)
        {
            if (selectTab == tab.Key)
            {
                UnableTabButton(tab.Value.button, tab.Value.background, tab.Value.label);
            }
            else
            {
                EnableTabButton(tab.Value.button, tab.Value.background, tab.Value.label);
            }
        }
    }

    /// <summary>
    /// Turns off click, press scaling and sound on the current tab and applies the active sprite
    /// with a pink outline color.
    /// </summary>
    private void UnableTabButton(UIButtonMessage button, UISprite buttonBackground, UILabel buttonLabel)
    {
        button.enabled                                   = false;
        button.GetComponent<UIButtonScale>().enabled     = false;
        button.GetComponent<UIButtonSound>().enabled     = false;
        buttonBackground.spriteName                      = SpriteNameActive;
        buttonLabel.effectColor                          = new Color(0.95f, 0.29f, 0.43f, 1.0f);
    }

    /// <summary>
    /// Restores click, scaling and sound and applies the gray sprite and gray outline color.
    /// </summary>
    private void EnableTabButton(UIButtonMessage button, UISprite buttonBackground, UILabel buttonLabel)
    {
        button.enabled                                   = true;
        button.GetComponent<UIButtonScale>().enabled     = true;
        button.GetComponent<UIButtonSound>().enabled     = true;
        buttonBackground.spriteName                      = SpriteNameGray;
        buttonLabel.effectColor                          = new Color(0.61f, 0.61f, 0.61f, 1.0f);
    }

    #endregion

    #region 所有ストーリー部分    

    /// <summary>
    /// Handles a click on an album button. It records the album and shop ids, then opens one of
    /// four popups: play for owned stories, the exchange check for point-tab stories, a gacha link
    /// during a gacha term, or the plain unlock condition.
    /// </summary>
    private void OnClickButton(GridButtonStatus elem)
    {
        // ストーリータイトルを『で分割したもの
        string[] filename = (!isEmpty(elem.dictionary, KEY_STORY_TITLE))
                                ? elem.dictionary[KEY_STORY_TITLE].ToString().Split(new string[] { "『" }, System.StringSplitOptions.None)
                                : new string[] { string.Empty, "』" };

        //ショップ用設定を格納（他は全て-1にしておく)
        if (tabState == (int)TabState.Shop)
        {
            // Shop ids are read only on the shop tab and fall back to -1 when absent or null, so a
            // previous selection never carries over.
            if ((elem.dictionary.Contains(KEY_SHOP_STORY_ID)) && (elem.dictionary[KEY_SHOP_STORY_ID] != null))
            {
                m_shop_story_id = Convert.ToInt32(elem.dictionary[KEY_SHOP_STORY_ID]);
            }
            else
            {
                m_shop_story_id = -1;
            }

            if ((elem.dictionary.Contains(KEY_SHOP_STORY_SERIES_ID)) && (elem.dictionary[KEY_SHOP_STORY_SERIES_ID] != null))
            {
                m_shop_story_series_id = Convert.ToInt32(elem.dictionary[KEY_SHOP_STORY_SERIES_ID]);
            }
            else
            {
                m_shop_story_series_id = -1;
            }

            // is_fes1stがnullか不在の場合は、全てfalse
            if (!Shop.Story.ShopStoryConfig.isEmpty(elem.dictionary, KEY_IS_DALSANIX) && Convert.ToBoolean(elem.dictionary[KEY_IS_DALSANIX]))
            {
                // Only a shop-tab story can set this flag; every other tab clears it, and
                // CollectionStoryStartAPI_finish uses it to pick the scene to load.
                isDalsanixStory = true;
            }
            else
            {
                isDalsanixStory = false;
            }
        }
        else
        {
            isDalsanixStory     = false;
        }

        // Stored for every click; StoryCancel clears it, and the play, sale check and buy calls
        // all send it.
        m_story_album_id = (elem.dictionary.Contains(KEY_STORY_ALBUM_ID) && elem.dictionary[KEY_STORY_ALBUM_ID] != null) ? Convert.ToInt32( elem.dictionary[KEY_STORY_ALBUM_ID]) : -1;

        // Clears labels from the previous dialog, since the popup object is shared.
        PopUpMessageClone.SendMessage("PULabelTextReset");

        //データが入っていたら描画詳細は変わる    
        if (Convert.ToBoolean(elem.dictionary[KEY_IS_HAVING]))
        {
            // Owned story: Yes calls StoryStart to request playback, and No calls StoryCancel to
            // clear the selection.
            PopUpMessageClone.SendMessage("PULabel", "『" + filename[1]);
            PopUpMessageClone.SendMessage("PULabel", "を再生しますか？");
            PopUpMessageClone.SendMessage("PUYesButtonMethodSetter", "StoryStart");
            PopUpMessageClone.SendMessage("PUNoButtonMethodSetter", "StoryCancel");
            PopUpMessageClone.SendMessage("PUYNButton", this.gameObject);
            PopUpMessageClone.SendMessage("SetSize", "Small");
            PopUpMessageClone.SendMessage("Active", true);
        }
        else if (tabState == (int)TabState.Point)
        {
            // Unowned point-tab stories ask the server for exchange terms first; the popup is
            // chosen in CollectionStorySalesCheckAPI_finish.
            CollectionStorySalesCheckAPI_Begin();
        }
        else if (tabState == (int)TabState.Gacha && !isEmpty(elem.dictionary, KEY_IS_GACHA_TERM) && Convert.ToBoolean(elem.dictionary[KEY_IS_GACHA_TERM]))
        {
            // The condition text uses "[BR]" as a line break marker, converted to newlines here;
            // the label width is widened to 580 for the longer text.
            string condition = elem.dictionary[KEY_CONDITION].ToString().Replace("[BR]", "\n");
            PopUpMessageClone.SendMessage("PULabel", condition);
            
            UILabel label = PopUpMessageClone.GetComponentInChildren<UILabel>();
            if (label)
            {
                label.lineWidth = 580;
            }

            // During a gacha term, Yes leaves for the gacha scene and No only closes the popup.
            PopUpMessageClone.SendMessage("CloseButtonDelete");
            PopUpMessageClone.GetComponent<NGUIDynamicPopUpWindowController>().PUYNButton(this.gameObject);
            PopUpMessageClone.SendMessage("PUYesButtonMethodSetter", "MoveToGachaTopScene");
            PopUpMessageClone.SendMessage("PUNoButtonMethodSetter", "StoryCancel");
            PopUpMessageClone.SendMessage("SetSize", "Small");
            PopUpMessageClone.SendMessage("Active", true);
        }
        else
        {
            // Any other unowned story shows its condition with a single OK that clears the
            // selection.
            string condition = elem.dictionary[KEY_CONDITION].ToString().Replace("[BR]", "\n");
            PopUpMessageClone.SendMessage("PULabel", condition);

            UILabel label = PopUpMessageClone.GetComponentInChildren<UILabel>();
            if (label)
            {
                label.lineWidth = 580;
            }

            PopUpMessageClone.SendMessage("CloseButtonDelete");
            PopUpMessageClone.SendMessage("PUOkButtonMethodSetter", "StoryCancel");
            PopUpMessageClone.SendMessage("PUOkButton", this.gameObject);
            PopUpMessageClone.SendMessage("SetSize", "Small");
            PopUpMessageClone.SendMessage("Active", true);
        }
    }

    /// <summary>
    /// Yes handler of the play dialog; the play request uses m_story_album_id set by the click.
    /// </summary>
    private void StoryStart()
    {
        CollectionStoryStartAPI_Begin();
    }

    /// <summary>
    /// Clears the selected album and closes the shared popup.
    /// </summary>
    private void StoryCancel()
    {
        m_story_album_id = -1;
        PopUpMessageClone.SendMessage("Close");
    }

    /// <summary>
    /// Picks the gacha scene from the stored count: more than 1 goes to Gacha_Top, while 1, 0 or a
    /// missing count goes to Gacha_Top_MoveCharaSelect.
    /// </summary>
    private void MoveToGachaTopScene()
    {
        if (gachaCount > 1)
        {
            NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)GlobalDefine.LoadLevel.Gacha_Top);
        }
        else
        {
            NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)GlobalDefine.LoadLevel.Gacha_Top_MoveCharaSelect);
        }
    }

    /// <summary>
    /// Shows the sale-check entry's condition text with an OK that clears the selection; used while
    /// the hunt term flag is set.
    /// </summary>
    private void PopUpNotHaving()
    {
        string condition = SelectedSaleStoryData[KEY_CONDITION].ToString().Replace("[BR]", "\n");
        PopUpMessageClone.SendMessage("PULabel", condition);

        UILabel label = PopUpMessageClone.GetComponentInChildren<UILabel>();
        if (label)
        {
            label.lineWidth = 580;
        }

        PopUpMessageClone.SendMessage("PUOkButtonMethodSetter", "StoryCancel");
        PopUpMessageClone.SendMessage("PUOkButton", this.gameObject);
        PopUpMessageClone.SendMessage("SetSize", "Small");
        PopUpMessageClone.SendMessage("Active", true);
    }
    #endregion

    #endregion

    #region 垣間見え特典部分
    
    //ダイヤ入手ポップアップを出す
    private void PopUpAlbumSales()
    {
        // Builds the exchange popup from SelectedSaleStoryData and the stored exchange_coin. It
        // shows either the before/after balance or the shortage and sets nextPopUp so that Yes
        // leads to the confirm dialog or to the shop.
        NGUIDynamicPopUpWindowController popUp = PopUpMessageClone.GetComponent<NGUIDynamicPopUpWindowController>();
        // Clears any close callback left by an earlier step, so closing this popup does not run it
        // again.
        popUp.PUCloseButtonMethodSetter((string)null, null);
        popUp.PULabelTextReset();

        GameObject popupPrefab = GameObject.Instantiate(Resources.Load<GameObject>(PATH_SALES_PANEL)) as GameObject;
        Transform popupInstance = popupPrefab.transform;
        popUp.PUGameObject(popupPrefab);

        Transform eventTitleTransform = popupInstance.FindChild("EventTitle");
        Transform storyTitleTransform = popupInstance.FindChild("StoryTitle");
        Transform mainLabelTransform = popupInstance.FindChild("MainText");
        Transform usePointLabelTransform = popupInstance.FindChild("UsePointLabel");

        eventTitleTransform.GetComponent<UILabel>().text = TEXT_COLOR_PINK + SelectedSaleStoryData[KEY_HUNT_TITLE].ToString();
        storyTitleTransform.GetComponent<UILabel>().text = TEXT_COLOR_BLACK + SelectedSaleStoryData[KEY_STORY_TITLE].ToString();

        Transform shortagePanel = popupInstance.transform.FindChild("Shortage");
        Transform sufficiencyPanel = popupInstance.transform.FindChild("Sufficiency");

        // exchange_coin was stored just before by CollectionStorySalesCheckAPI_finish.
        int num = PlayerPrefs.GetInt("exchange_coin");

        //足りているとき
        if (num >= int.Parse(SelectedSaleStoryData[KEY_COIN_PRICE].ToString()))
        {
            shortagePanel.gameObject.SetActive(false);
            sufficiencyPanel.gameObject.SetActive(true);

            Transform beforeParam = sufficiencyPanel.FindChild("BeforeParam");
            Transform afterParam = sufficiencyPanel.FindChild("AfterParam");

            beforeParam.GetComponent<UILabel>().text = TEXT_COLOR_BLACK + num.ToString();
            // Example: holding 120 with price 100 shows 120 before and 20 after; Yes then leads to
            // PopUpConfirm.
            afterParam.GetComponent<UILabel>().text = TEXT_COLOR_BLACK + (num - (Convert.ToInt32(SelectedSaleStoryData[KEY_COIN_PRICE]))).ToString();
            mainLabelTransform.GetComponent<UILabel>().text = "[5c4a54]" + TEXT_SALES_MAIN_BACKWARD_SUFFICIENY;
            usePointLabelTransform.GetComponent<UILabel>().text = TEXT_COLOR_PINK + SelectedSaleStoryData[KEY_COIN_PRICE].ToString();
                        
            popUp.PUYNButton(this.gameObject);
            popUp.PUYesButtonMethodSetter("OnButtonClose");
            popUp.PUNoButtonObjectSetter(popUp.gameObject);
            popUp.PUNoButtonMethodSetter("Close");

            // Yes on this popup goes through OnButtonClose, which reads this value to open the
            // confirm dialog.
            nextPopUp = NextPopUp.Confilm;
        }
        else
        {
            shortagePanel.gameObject.SetActive(true);
            sufficiencyPanel.gameObject.SetActive(false);

            UILabel numLabel = shortagePanel.GetComponentInChildren<UILabel>();
            // Example: holding 60 with price 100 shows a shortage of 40; Yes then opens the shop.
            numLabel.text = TEXT_COLOR_PINK + (Convert.ToInt32(SelectedSaleStoryData[KEY_COIN_PRICE]) - num).ToString() + "[5c4a54]" + TEXT_SALES_SHORTAGE;
            mainLabelTransform.GetComponent<UILabel>().text = "[5c4a54]" + TEXT_SALES_MAIN_BACKWARD_SHORTAGE;
            usePointLabelTransform.GetComponent<UILabel>().text = TEXT_COLOR_PINK + SelectedSaleStoryData[KEY_COIN_PRICE].ToString();
            
            popUp.PUYNButton(this.gameObject);
            popUp.PUYesButtonMethodSetter("OnButtonClose");
            popUp.PUNoButtonObjectSetter(popUp.gameObject);
            popUp.PUNoButtonMethodSetter("Close");

            // With too few coins, Yes leads to OpenShop instead of the purchase.
            nextPopUp = NextPopUp.ToShop;
        }

        int num_letter = SelectedSaleStoryData[KEY_COIN_PRICE].ToString().Length;
        // Moves the main text right of the price label by half the price's character count times
        // the label scale plus 5. Example: price "100" with scale x 24 gives 3 * 24 / 2 + 5 = 41.
        float offset = (num_letter * usePointLabelTransform.localScale.x / 2.0f) + 5.0f;
        mainLabelTransform.localPosition = new Vector3(usePointLabelTransform.localPosition.x + offset, mainLabelTransform.localPosition.y, mainLabelTransform.localPosition.z);

        // The exchange panel uses the large popup size with no close button, so only Yes or No
        // dismiss it.
        PopUpMessageClone.SendMessage("CloseButtonDelete");
        PopUpMessageClone.SendMessage("SetSize", "large");
        PopUpMessageClone.SendMessage("Active", true);
    }

    /// <summary>
    /// Moves the exchange flow to its next step: maps nextPopUp to a method name, registers it as
    /// the popup's close callback on this object, then closes the popup, so that step runs once the
    /// current dialog is gone.
    /// </summary>
    private void OnButtonClose()
    {
        string methodName = null;
        switch (nextPopUp)
        {
		case NextPopUp.Sales:
		{
		    methodName = "PopUpAlbumSales";
		    break;
		}
	                
		case NextPopUp.Confilm:
		{
		    methodName = "PopUpConfirm";
		    break;
		}

		case NextPopUp.Result:
		{
		    // Disabling the Yes collider blocks a second tap from starting a second purchase while
		    // the popup closes.
		    Transform buttonInstance = PopUpMessageClone.transform.FindChild("PUYesButton(Clone)");
		    if (buttonInstance != null)
		    {
				buttonInstance.GetComponent<BoxCollider>().enabled = false;
		    }

		    methodName = "ExcuteBuyCollectionStoryAPI_Begin";
		    break;
		}

		case NextPopUp.ToShop:
		{
		    methodName = "OpenShop";
		    break;
		}

		case NextPopUp.PeriodOutside:
		{
		    methodName = "PopUpSalesPeriodOutside";
		    break;
		}

		default:
		{
		    methodName = string.Empty;
		    break;
		}
        }

        // An unmapped state registers an empty name, so closing runs no follow-up step.
        PopUpMessageClone.GetComponent<NGUIDynamicPopUpWindowController>().PUCloseButtonMethodSetter(methodName, this.gameObject);
        PopUpMessageClone.SendMessage("Close");
    }

    //購入確認ダイアログを出す
    private void PopUpConfirm()
    {
        //ポップアップに追加してるオブジェクトがリストのアイテムを非表示にしてしまうからそれを防ぐ
        PopUpMessageClone.GetComponent<NGUIDynamicPopUpWindowController>().PUCloseButtonMethodSetter((string)null, null);

        // Purchase confirmation: shows the diamond icon and the price, and Yes leads through
        // OnButtonClose to the purchase call.
        PopUpMessageClone.SendMessage("PULabelTextReset");
        GameObject diaObj = (GameObject)(GameObject.Instantiate(Resources.Load("TownMain/DaiamondIcon")));    //ちゃんとpathのAssetsからパスを書かない場合読み込めない
        PopUpMessageClone.SendMessage("PUGameObject", diaObj);
        // Places the diamond icon at (30, 25) inside the popup, keeping its own z.
        diaObj.transform.localPosition = new Vector3(30, 25, diaObj.transform.localPosition.z);
        PopUpMessageClone.SendMessage("PULabel", string.Format("[5c4a54]を[f7398e]{0}[5c4a54]消費します。\nよろしいですか？", (int.Parse(SelectedSaleStoryData[KEY_COIN_PRICE].ToString()))));
        PopUpMessageClone.SendMessage("PUYNButton", this.gameObject);
        PopUpMessageClone.SendMessage("PUYesButtonMethodSetter", "OnButtonClose");
        PopUpMessageClone.SendMessage("PUNoButtonObjectSetter", PopUpMessageClone);
        PopUpMessageClone.SendMessage("PUNoButtonMethodSetter", "Close");
        PopUpMessageClone.SendMessage("CloseButtonCreate");
        PopUpMessageClone.SendMessage("SetSize", "Small");
        PopUpMessageClone.SendMessage("Active", true);

        // The next Yes goes through OnButtonClose, which starts ExcuteBuyCollectionStoryAPI_Begin.
        nextPopUp = NextPopUp.Result;
    }

    private void OpenShop()
    {
        // Creates an object named ShopCategoryData that is preset to the story category and item
        // category, for use by the shop.
        GameObject obj = (GameObject)Instantiate(Resources.Load("Shop/ShopCategoryData"));
        obj.GetComponent<ShopCategoryData>().SetDataShopCategory((int)ShopMenuController.Category.STORY, (int)ShopScrollController.ItemCategory.STORY);
        obj.name = "ShopCategoryData";
        
        //Shop情報
        GameObject barAndMenuObj = GameObject.Find("StatusBarAndMenuBar(Clone)");
        // Opens the shop through the status/menu bar object; GameObject.Find must find it in the
        // scene.
        barAndMenuObj.SendMessage("OnShopBtn");
        
        //ショップに移動した場合にアルバムIDを保存して遷移前のシーンに戻る
        GameObject shopCoinObject = GameObject.Find("ShopCoin");
        if (null != shopCoinObject)
        {
            // The shop coin controller is told to send SaveSelectAlbumData to this object; the -1
            // is passed as given.
            shopCoinObject.GetComponent<ShopCoinController>().SetSendMessage("SaveSelectAlbumData", this.gameObject, -1);
        }
    }
    
    /// <summary>
    /// Saves the character and tab for the return trip; the album id is kept only when the shop
    /// reports the story item category, which Awake then restores.
    /// </summary>
    private void SaveSelectAlbumData(int itemCategory)
    {
        SaveSelectCharacter();

        // ストーリー枠の場合のみ。
        if (itemCategory == (int)ShopScrollController.ItemCategory.STORY)
        {
            // Awake reads this value on return, sets m_story_album_id from it and resets it to -1.
            collectionStoryManager.GetComponent<CollectionStoryManager>().storyAlbumId = m_story_album_id;
        }
    }

    /// <summary>
    /// Tells the player that the exchange period has ended; OK only closes the popup.
    /// </summary>
    private void PopUpSalesPeriodOutside()
    {
        PopUpMessageClone.GetComponent<NGUIDynamicPopUpWindowController>().PUCloseButtonMethodSetter((string)null, null);
        PopUpMessageClone.SendMessage("PULabelTextReset");
        PopUpMessageClone.SendMessage("PULabel", "[5c4a54]このストーリーは");
        PopUpMessageClone.SendMessage("PULabel", TEXT_COLOR_PINK + SelectedSaleStoryData[KEY_HUNT_TITLE].ToString());
        PopUpMessageClone.SendMessage("PULabel", "[5c4a54]で配信された特典です。");
        PopUpMessageClone.SendMessage("PULabel", "※現在は配信終了しております※");
        PopUpMessageClone.SendMessage("PUOkButton", PopUpMessageClone.gameObject);
        PopUpMessageClone.SendMessage("PUOkButtonMethodSetter", "Close");
        PopUpMessageClone.SendMessage("CloseButtonCreate");
        PopUpMessageClone.SendMessage("SetSize", "Small");
        PopUpMessageClone.SendMessage("Active", true);
    }

    //購入後にポップアップを閉じたら画像の再読み込みをする
    private void Reload()
    {
        // Saves the selection before reloading the scene, so Awake reopens the same character and
        // tab with the purchased story.
        SaveSelectCharacter();
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)GlobalDefine.LoadLevel.CollectionStory);
    }

    #region サブシーンをまたいで値をもって行くための手段
    /// <summary>
    /// Writes character, name and current tab into the persistent manager, creating one if needed,
    /// and keeps it across scene loads.
    /// </summary>
    private void SaveSelectCharacter()
    {
        CollectionStoryManager manager = null;
        if (collectionStoryManager == null)
        {
            collectionStoryManager      = new GameObject();
            manager                     = collectionStoryManager.AddComponent<CollectionStoryManager>();
        }
        else
        {
            manager                     = collectionStoryManager.GetComponent<CollectionStoryManager>();
        }

        manager.mCharaId = mCharaId;
        manager.charaName = charaName;
        manager.startSelectTab      = tabState;

        // The object survives scene loads, and its name is the one Awake searches for.
        DontDestroyOnLoad(collectionStoryManager);              //シーン遷移しても削除しないオブジェクト
        collectionStoryManager.name = "CollectionStoryManager_Remain";
    }

    #endregion

    /// <summary>
    /// Returns to the collection select scene with a fade.
    /// </summary>
    void OnButtonReturn()
    {
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)GlobalDefine.LoadLevel.Gacha_CollectionSelect);
    }

    #region 購入部分

    #region ストーリー再生API

    /// <summary>
    /// Starts the play request for m_story_album_id.
    /// </summary>
    private void CollectionStoryStartAPI_Begin()
    {
        StartCoroutine(CollectionStoryStartAPI_core());
    }

    private IEnumerator CollectionStoryStartAPI_core()
    {
        // A new request is built only when no transceiver exists.
        if (!dataTranceiverPrefClone)
        {
            string callApi                                = "story_collection_play_api";
            dataTranceiverPrefClone                       = GameObject.Instantiate(dataTranceiverPref) as GameObject;
            dataTranceiverPrefClone.GetComponent<DataTranceiver>().setApi(callApi);

            IDictionary send_data_arr = new Dictionary<string, object>();

            //ショップ用の場合は、ショップのIDも送る
            if ((tabState == (int)TabState.Shop) && (m_shop_story_id > 0) && (m_shop_story_series_id > 0))
            {
                send_data_arr.Add(KEY_SHOP_STORY_ID, m_shop_story_id);
                send_data_arr.Add(KEY_SHOP_STORY_SERIES_ID, m_shop_story_series_id);

                m_shop_story_id               = -1;
                m_shop_story_series_id        = -1;
            }

            // The album id is always sent, even when it is -1.
            send_data_arr[KEY_STORY_ALBUM_ID] = m_story_album_id;
            m_shop_story_id                   = -1;

            //フェスストーリーだった場合はsecret_flagは必ず入れる
            if (tabState == (int)TabState.Fes)
            {
                // Fes-tab plays always carry secret_flag = true.
                send_data_arr["secret_flag"]  = true;
            }

            dataTranceiverPrefClone.GetComponent<DataTranceiver>().setSendData(send_data_arr);
            dataTranceiverPrefClone.GetComponent<DataTranceiver>().startTranceive(false);

            // Polls once per frame with no timeout until the transceiver reports done.
            while (!dataTranceiverPrefClone.GetComponent<DataTranceiver>().isDone())
            {
                yield return null;
            }
        }

        // A destroyed transceiver yields null here, which leads to the cleanup branch below.
        IDictionary receive_data_arr              = dataTranceiverPrefClone ? dataTranceiverPrefClone.GetComponent<DataTranceiver>().getReceiveData() : null;

        if (receive_data_arr != null)
        {
            // "result" must hold a boolean; on true the story is launched, on false only the error
            // code is logged and the popup stays as is.
            if( (bool)receive_data_arr["result"] )
            {
                CollectionStoryStartAPI_finish(receive_data_arr);
                Destroy(dataTranceiverPrefClone);
                dataTranceiverPrefClone               = null;
            }
            else
            {
                Destroy(dataTranceiverPrefClone);
                dataTranceiverPrefClone               = null;
                Debug.Log("ERROR_CODE:" + receive_data_arr["ERROR_CODE"]);						
            }

            receive_data_arr = null;
        }
        else if (dataTranceiverPrefClone && dataTranceiverPrefClone.GetComponent<DataTranceiver>().isDone())
        {
            // A finished transceiver without a readable response is destroyed so that later calls
            // can start.
            Destroy(dataTranceiverPrefClone);
            dataTranceiverPrefClone                       = null;
        }

        yield return null;
    }

    /// <summary>
    /// Stores the story to play in AppData, saves tab and page for the return, then fades to the
    /// story scene or, for a story carrying the is_dalsanix flag, to FesSelect_Main.
    /// </summary>
    private void CollectionStoryStartAPI_finish(IDictionary receive_data_arr)
    {        
        if (receive_data_arr != null)
        {
            // Same ticket and stamina update as in ExecuteAPI, truncating through double.
            PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receive_data_arr["ticket_count"]));
            PlayerPrefs.SetInt("stamina", (int)Convert.ToDouble(receive_data_arr["stamina"]));

            if (receive_data_arr["story_file_path"] != null)
            {
                // Nothing is launched when story_file_path is null; the screen stays as it is.
                AppData.StoryFilePath       = (string)receive_data_arr["story_file_path"];
                AppData.StoryFileID         = Convert.ToInt32(receive_data_arr["story_file_name"]);
                AppData.StoryPlayMode       = Config.StoryPlayMode.Collection;

                // Tab and page are saved so that the list can reopen where the player was after
                // the story ends.
                CollectionStoryManager mng  = collectionStoryManager.GetComponent<CollectionStoryManager>();
                mng.startSelectTab          = tabState;
                mng.startPage               = pageIndex;

                // The two paths write different PlayerPrefs status keys before loading their
                // scenes.
                if (isDalsanixStory)
                {
                    PlayerPrefs.SetInt("dalsanix_story_choice_type", (int)GlobalDefine.FesType.ALBUM);
                    PlayerPrefs.SetInt("dalsanix_story_play_status", (int)GlobalDefine.PlayStatus.COMMON);
                    NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)GlobalDefine.LoadLevel.FesSelect_Main);
                }
                else
                {
                    PlayerPrefs.SetInt("story_play_status", (int)GlobalDefine.PlayStatus.COMMON);
                    NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)GlobalDefine.LoadLevel.Story_Main);

                }
            }
        }
    }

    #endregion

    #region 垣間見え特典判定API

    /// <summary>
    /// Starts the exchange check for the selected point-tab album.
    /// </summary>
    private void CollectionStorySalesCheckAPI_Begin()
    {
        StartCoroutine(CollectionStorySalesCheckAPI_core());
    }

    private IEnumerator CollectionStorySalesCheckAPI_core()
    {
        // Same single-flight pattern as the play request.
        if (!dataTranceiverPrefClone)
        {
            string callApi                                   = "story_collection_sale_check_api";
            dataTranceiverPrefClone                          = GameObject.Instantiate(dataTranceiverPref) as GameObject;
            dataTranceiverPrefClone.GetComponent<DataTranceiver>().setApi(callApi);

            IDictionary send_data_arr                        = new Dictionary<string, object>();
            // Sends the album and character ids; the response carries the coin balance and the
            // album's terms.
            send_data_arr[KEY_STORY_ALBUM_ID]                = m_story_album_id;
            send_data_arr["m_chara_id"]                      = mCharaId;

            string logtext="Sale API m_story_album_id = " + m_story_album_id;
			Debug.Log(logtext);
            
            dataTranceiverPrefClone.GetComponent<DataTranceiver>().setSendData(send_data_arr);
            dataTranceiverPrefClone.GetComponent<DataTranceiver>().startTranceive(false);

            while (!dataTranceiverPrefClone.GetComponent<DataTranceiver>().isDone())
            {
                yield return null;
            }
        }

        IDictionary receive_data_arr                     = dataTranceiverPrefClone ? dataTranceiverPrefClone.GetComponent<DataTranceiver>().getReceiveData() : null;

        if (receive_data_arr != null)
        {
            // On a false result only the error code is logged, and no popup opens.
            if( (bool)receive_data_arr["result"] )
            {
                CollectionStorySalesCheckAPI_finish(receive_data_arr);
                Destroy(dataTranceiverPrefClone);
                dataTranceiverPrefClone                      = null;
            }
            else
            {
                Destroy(dataTranceiverPrefClone);
                dataTranceiverPrefClone                      = null;
                Debug.Log("ERROR_CODE:" + receive_data_arr["ERROR_CODE"]);						
            }

            receive_data_arr = null;
        }
        else if (dataTranceiverPrefClone && dataTranceiverPrefClone.GetComponent<DataTranceiver>().isDone())
        {
            Destroy(dataTranceiverPrefClone);
            dataTranceiverPrefClone                          = null;
        }

        yield return null;
    }
    
    /// <summary>
    /// Saves the counts and coin balance, takes the first point-list entry as
    /// SelectedSaleStoryData, then picks a popup: hunt term first, then sale term, otherwise period
    /// ended.
    /// </summary>
    private void CollectionStorySalesCheckAPI_finish(IDictionary receive_data_arr)
    {
        if (receive_data_arr != null)
        {
            PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receive_data_arr["ticket_count"]));
            PlayerPrefs.SetInt("stamina", (int)Convert.ToDouble(receive_data_arr["stamina"]));
            // PopUpAlbumSales reads this stored coin count to decide between the sufficient and
            // shortage cases.
            PlayerPrefs.SetInt("exchange_coin", Convert.ToInt32(receive_data_arr["exchange_coin"]));
            
            IList point_list                                 = (IList)receive_data_arr[KEY_POINT_LIST];
            // Only the first entry is used; a missing or empty list leaves SelectedSaleStoryData
            // null and no popup opens.
            SelectedSaleStoryData                            = (IDictionary)((point_list != null) && (point_list.Count > 0) ? point_list[0] : null);

            if (SelectedSaleStoryData == null)
            {
                Debug.Log("SelectedSaleStoryData is NULL");
                return;
            }

            // Hunt term is checked before sale term, so an entry with both flags shows the
            // condition popup.
            if (Convert.ToBoolean(SelectedSaleStoryData[KEY_IS_HUNT_TERM]))
            {
                PopUpNotHaving();
            }
            else if (Convert.ToBoolean(SelectedSaleStoryData[KEY_IS_SALE_TERM]))
            {
                PopUpAlbumSales();
            }
            else
            {
                PopUpSalesPeriodOutside();
            }
        }
    }

    #endregion

    #region アルバムを買う(垣間見え)API

    /// <summary>
    /// Starts the purchase call, reached only from OnButtonClose in the Result state.
    /// </summary>
    private void ExcuteBuyCollectionStoryAPI_Begin()
    {
        StartCoroutine(ExcuteBuyCollectionStoryAPI_core());
    }

    private IEnumerator ExcuteBuyCollectionStoryAPI_core()
    {
        // Same single-flight pattern as the other calls.
        if (!dataTranceiverPrefClone)
        {
            string callApi = "story_collection_buy_complete_api";
            dataTranceiverPrefClone = GameObject.Instantiate(dataTranceiverPref) as GameObject;
            dataTranceiverPrefClone.GetComponent<DataTranceiver>().setApi(callApi);

            IDictionary send_data_arr = new Dictionary<string, object>();
            // The purchase targets the album chosen in OnClickButton.
            send_data_arr[KEY_STORY_ALBUM_ID] = m_story_album_id;
            send_data_arr["m_chara_id"] = mCharaId;

            dataTranceiverPrefClone.GetComponent<DataTranceiver>().setSendData(send_data_arr);
            dataTranceiverPrefClone.GetComponent<DataTranceiver>().startTranceive(false);

            while (!dataTranceiverPrefClone.GetComponent<DataTranceiver>().isDone())
            {
				yield return null;
            }
        }

        IDictionary receive_data_arr                     = dataTranceiverPrefClone ? dataTranceiverPrefClone.GetComponent<DataTranceiver>().getReceiveData() : null;

        if(receive_data_arr != null)
        {
            // On a false result only the error code is logged; the Yes collider disabled in
            // OnButtonClose stays off.
            if( (bool)receive_data_arr["result"] )
            {
                ExcuteBuyCollectionStoryAPI_finish(receive_data_arr);
                Destroy(dataTranceiverPrefClone);
                dataTranceiverPrefClone = null;
            }
            else
            {
                Destroy(dataTranceiverPrefClone);
                dataTranceiverPrefClone = null;
                Debug.Log("ERROR_CODE:" + receive_data_arr["ERROR_CODE"]);						
            }

            receive_data_arr = null;
        }
        else if (dataTranceiverPrefClone && dataTranceiverPrefClone.GetComponent<DataTranceiver>().isDone())
        {
            Destroy(dataTranceiverPrefClone);
            dataTranceiverPrefClone = null;
        }

        yield return null;
    }

    /// <summary>
    /// Stores the new coin balance and shows either a success popup with the before and after
    /// balance or a failure notice.
    /// </summary>
    private void ExcuteBuyCollectionStoryAPI_finish(IDictionary receive_data_arr)
    {
        if (receive_data_arr != null)
        {
            PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receive_data_arr["ticket_count"]));
            PlayerPrefs.SetInt("stamina", (int)Convert.ToDouble(receive_data_arr["stamina"]));
            // after_coin is stored whether or not the purchase completed.
            PlayerPrefs.SetInt("exchange_coin", Convert.ToInt32(receive_data_arr[KEY_AFTER_COIN]));

            // On success, closing the popup reloads the scene through Reload so the list shows the
            // story as owned.
            if (Convert.ToBoolean(receive_data_arr[KEY_IS_BUY_COMPLETE]))
            {
                //ポップアップに追加してるオブジェクトがリストのアイテムを非表示にしてしまうからそれを防ぐ
                PopUpMessageClone.GetComponent<NGUIDynamicPopUpWindowController>().PUCloseButtonMethodSetter((string)null, null);

                PopUpMessageClone.SendMessage("PULabelTextReset");
                PopUpMessageClone.SendMessage("PULabel", TEXT_COLOR_BLACK + SelectedSaleStoryData[KEY_STORY_TITLE].ToString());
                PopUpMessageClone.SendMessage("PULabel", TEXT_COLOR_PINK + SelectedSaleStoryData[KEY_COIN_PRICE].ToString() + "[5c4a54]と交換しました。");
                PopUpMessageClone.SendMessage("PULabel", "所持ダイヤ" + receive_data_arr[KEY_BEFORE_COIN].ToString() + "→" + receive_data_arr[KEY_AFTER_COIN].ToString());

                UILabel label = PopUpMessageClone.transform.GetComponentInChildren<UILabel>(); //lineSpaceがクソなので特別措置
                label.lineWidth = 550;

                GameObject diaObj = (GameObject)(GameObject.Instantiate(Resources.Load("TownMain/DaiamondIcon")));    //ちゃんとpathのAssetsからパスを書かない場合読み込めない
                PopUpMessageClone.SendMessage("PUGameObject", diaObj);
                diaObj.transform.localPosition = new Vector3(25, 25, diaObj.transform.localPosition.z);
                PopUpMessageClone.SendMessage("CloseButtonCreate");
                PopUpMessageClone.SendMessage("PUOkButton", PopUpMessageClone);
                PopUpMessageClone.SendMessage("PUOkButtonMethodSetter", "Close");

                // The Reload callback is registered after the OK button is set up, so dismissing
                // the success popup reloads the scene.
                PopUpMessageClone.GetComponent<NGUIDynamicPopUpWindowController>().PUCloseButtonMethodSetter("Reload", this.gameObject);

                PopUpMessageClone.SendMessage("SetSize", "Small");
                PopUpMessageClone.SendMessage("Active", true);
            }
            else
            {
                //ポップアップに追加してるオブジェクトがリストのアイテムを非表示にしてしまうからそれを防ぐ
                PopUpMessageClone.GetComponent<NGUIDynamicPopUpWindowController>().PUCloseButtonMethodSetter((string)null, null);

                PopUpMessageClone.SendMessage("PULabelTextReset");
                // On failure the popup only closes; no reload is scheduled because the close
                // callback was cleared above.
                PopUpMessageClone.SendMessage("PULabel", "購入に失敗しました。");
                PopUpMessageClone.SendMessage("CloseButtonDelete");
                PopUpMessageClone.SendMessage("PUOkButton", PopUpMessageClone);
                PopUpMessageClone.SendMessage("PUOkButtonMethodSetter", "Close");

                PopUpMessageClone.SendMessage("SetSize", "Small");
                PopUpMessageClone.SendMessage("Active", true);
            }
        }
    }

    #endregion    

    #endregion

    #endregion

    #endregion
}
