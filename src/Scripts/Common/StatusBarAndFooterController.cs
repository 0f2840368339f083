/*
 * Drives the shared top and bottom chrome of a scene: a name bar with the scene title, a status
 * bar with ticket, jewel and lesson-point counts, and a footer of navigation buttons carrying two
 * count badges. Start looks these objects up by name, parks the bars and footer off-screen, fills
 * the labels and decides which badges to show. Update then slides everything in over successive
 * frames and fades badges in or out. Counts flow one way: dataTranceive fetches values from the
 * server into PlayerPrefs, and StatusUpdate copies PlayerPrefs into the labels. Start must have
 * run first, since later calls use the objects it caches.
 */
using UnityEngine;
using System.Collections;
using System;

public class StatusBarAndFooterController : MonoBehaviour
{
    //Footerボタンタグ
    public enum FooterButton
    {
        /// <summary>
        /// Each member name is also the name of a footer child object: Start finds badges under
        /// StockBoxButton and MenuButton by ToString(), and _InadtivateContorol looks up every name
        /// with GameObject.Find.
        /// </summary>
        MypageButton,   //マイページ
        ClosetButton,   //クローゼット
        StockBoxButton, //クローゼット外部倉庫(急遽作った)
        MenuButton,     //メニュー
        ShopButton,     //ショップ
        InteriorButton  //インテリア
    };

    //フッター
    private const string FOOTER = "Footer";

    //まとめBatch
    private const string BATCH = "Batch";
    private const string BATCH_LABEL = "BatchLabel";

    //名前バー
    private const string NAME_BAR = "NameBar";
    private const string NAME_BAR_BG = "Background";
    private const string NAME_LABEL = "NameLabel";
    private const string NAME_LV_LABEL = "LvLabel";

    //ステータスバー
    private const string STATUS_BAR = "StatusBar";
    private const string TICKET_LABEL = "TicketLabel";
    private const string JEWEL_LABEL = "JewelLabel";
    private const string PT_LABEL = "PtLabel";
    private const string BAR1 = "Bar1";
    private const string BAR2 = "Bar2";

    public GameObject DataTranceiverPref;
    private GameObject DataTranceiverPrefClone;
    public string callApi;

    private GameObject NameBar;             //名前バー
    private UILabel NameLabel;              //名前
    private UILabel LvLabel;                //現在のレベル
    private GameObject StatusBar;           //ステータスバー
    private UILabel TicketLabel;            //チケット
    private UILabel JewelLabel;             //ジュエル
    private UILabel PtLabel;                //レッスンポイント
    private GameObject Footer;              //メニュー

    private float NameBar_pos_x;            //名前バーの位置
    private float NameBar_width;            //名前バーの幅

    private float StatusBar_pos_x; 
    private float footer_pos_y;             //フッターの位置
    private float footer_height;            //フッター本体の高さ

    /// <summary>
    /// Resting Y for the footer when FooterPos_Low is set, computed once in Start from the screen
    /// size.
    /// </summary>
    private float fotter_pos_low_Y;         //フッターの位置を下げる

    private GameObject StockBoxBatch;
    private UIPanel StockBoxBatchUIPanel;
    private UILabel StockBoxBatchUILabel;
    /// <summary>
    /// Each badge has an On and an Off flag; BatchCheck sets exactly one of them, and BatchOn or
    /// BatchOff clears it when the fade completes.
    /// </summary>
    private bool FlagStockBoxBatchOn;
    private bool FlagStockBoxBatchOff;

    private GameObject MateWaitBatch;
    private UIPanel MateWaitBatchUIPanel;
    private UILabel MateWaitBatchUILabel;
    private bool FlagMateWaitBatchOn;
    private bool FlagMateWaitBatchOff;
    
    public bool FooterOn = true;            //フッターのON/OFF
    public bool StatusBarOn = true;         //ステータスバーのON/OFF
    public bool NameBarOn = true;           //名前バーバーのON/OFF
    public bool FooterPos_Low;              //下の方に配置する(ガチャ結果時仕様)

    /// <summary>
    /// These stay true while the bars or the footer are still sliding in; Update keeps calling Move
    /// until both are false.
    /// </summary>
    private bool MoveFlag = true;           //バー演出動作フラグ
    private bool FooterMoveFlag = true;     //フッター演出動作フラグ

    /// <summary>
    /// Lazily created single instance holding a UI size normalized so the screen height maps to 854
    /// units.
    /// </summary>
    public class DisplaySize
    {
        protected static DisplaySize _instance;
        public static DisplaySize instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DisplaySize();
                }
                return _instance;
            }
        }
        /// <summary>
        /// 現在、使われているマネージャ
        /// </summary>
        public GameObject gameObject;
        /// <summary>
        /// 横幅サイズ
        /// </summary>
        public float width;
        /// <summary>
        /// 縦幅サイズ
        /// </summary>
        public float height;
        
        /// <summary>
        /// 端末に。あったUIサイズを計算
        /// </summary>
        public void CalculateSize()
        {
            UIRoot uiRoot = GameObject.Find("UI Root (2D)").GetComponent<UIRoot>();

            // Scales by height: on a 1920x1080 screen uiScale is 854/1080, about 0.791, so width
            // becomes ceil(1518.2) = 1519 and height comes out at about 854.
            float uiScale = (float)854 / Screen.height;				//port(854)
			width = Mathf.Ceil(Screen.width * uiScale);				//port幅に拡縮
			height = Mathf.Ceil(Screen.height * uiScale);			//port高に拡縮

        }
    }


    // Use this for initialization
    void Start()
    {
        // Objects are found by global name; NameBar and Footer are used below without checks, so
        // both must exist in the scene.
        NameBar = GameObject.Find(NAME_BAR);
        StatusBar = GameObject.Find(STATUS_BAR);
        Footer = GameObject.Find(FOOTER);
        MoveFlag = true;
        FooterMoveFlag = true;

        // The interior button is hidden on every start, whatever the registration state.
        gameObject.transform.FindChild("Footer/InteriorButton").gameObject.SetActive(false);

        NameLabel = NameBar.transform.FindChild(NAME_LABEL).gameObject.GetComponent("UILabel") as UILabel;
        LvLabel = NameBar.transform.FindChild(NAME_LV_LABEL).gameObject.GetComponent("UILabel") as UILabel;

        if (StatusBar)
        {
            TicketLabel = StatusBar.transform.FindChild(BAR1).gameObject.transform.FindChild(TICKET_LABEL).gameObject.GetComponent("UILabel") as UILabel;
            JewelLabel = StatusBar.transform.FindChild(BAR2).gameObject.transform.FindChild(JEWEL_LABEL).gameObject.GetComponent("UILabel") as UILabel;
            PtLabel = StatusBar.transform.FindChild(BAR2).gameObject.transform.FindChild(PT_LABEL).gameObject.GetComponent("UILabel") as UILabel;
        }

        // The Background's x scale serves as the bar width and sets how far off-screen the bars
        // start.
        NameBar_width = NameBar.transform.FindChild(NAME_BAR_BG).transform.gameObject.transform.localScale.x;

        // The bars start two widths off-screen on opposite sides; Move then multiplies each x by
        // 0.9 per frame toward 0.
        NameBar.transform.localPosition = new Vector3(-NameBar_width*2f, 0);
        StatusBar.transform.localPosition = new Vector3(NameBar_width*2f, 0);

        footer_height = 100f;
				
		// The footer starts at y = -200, below the view; Move shrinks this toward 0 or raises it
		// toward fotter_pos_low_Y.
		Footer.transform.localPosition = new Vector3(0, -footer_height * 2);
		
		float uiScale = Screen.width / 854f;
		// Difference between the height an 854x480 layout takes at this width and the real height,
		// made positive below. Example: 1708x1000 gives uiScale 2, and 960 - 1000 = -40 becomes
		// 40.
		float footerPosY480_Adjustment = (480f * uiScale) - Screen.height;
		if(footerPosY480_Adjustment < 0) footerPosY480_Adjustment = -footerPosY480_Adjustment;
		// The constants sum to 125, so the low position is 125 plus half the mismatch: 125 on an
		// 854x480 screen, and 145 in the 1708x1000 example.
		fotter_pos_low_Y = -240f + (footerPosY480_Adjustment/2f) + 45f + 320f;

        //Footerボタン取得
        StockBoxBatch = Footer.transform.FindChild((FooterButton.StockBoxButton).ToString()).gameObject.transform.FindChild(BATCH).gameObject;
        // The badges live under the stock-box and menu buttons; their panels' alpha is what
        // BatchOn and BatchOff animate.
        StockBoxBatchUIPanel = StockBoxBatch.GetComponent<UIPanel>();
        StockBoxBatchUILabel = StockBoxBatch.transform.FindChild(BATCH_LABEL).GetComponent<UILabel>();

        MateWaitBatch = Footer.transform.FindChild((FooterButton.MenuButton).ToString()).gameObject.transform.FindChild(BATCH).gameObject;
        MateWaitBatchUIPanel = MateWaitBatch.GetComponent<UIPanel>();
        MateWaitBatchUILabel = MateWaitBatch.transform.FindChild(BATCH_LABEL).GetComponent<UILabel>();

        SceneNameSet();

        // StatusUpdate also calls BatchCheck when the footer exists, so the next call repeats the
        // same badge decision.
        StatusUpdate();          
        BatchCheck();

        // Locks the footer buttons while the stored reg_step is below 10.
        _InadtivateContorol();
    }

    // Update is called once per frame
    void Update()
    {
        if (MoveFlag || FooterMoveFlag)
        {
            Move();
        }

        // The On and Off branches are independent, so one badge can fade in while the other fades
        // out in the same frame.
        if (FlagStockBoxBatchOn || FlagMateWaitBatchOn)
        {
            BatchOn();
        }

        if (FlagStockBoxBatchOff || FlagMateWaitBatchOff)
        {
            BatchOff();
        }

        // Once SceneNameSet has found the title's x scale at 25 or less, this holds its y scale at
        // 25 or more every frame and leaves x as it is; the flag is never cleared afterwards.
        if (NameLabel.gameObject.transform.localScale.y < 25f && SceneNameLabelSizeCheckFlag == true)
        {
            float _localScaleX = NameLabel.gameObject.transform.localScale.x;
            NameLabel.gameObject.transform.localScale = new Vector3(_localScaleX, 25, 1);
        }
    }

    /// <summary>
    /// シーンネームの代入
    /// </summary>
    private void SceneNameSet()
    {
        //かなりでかくて良いので、長くてシュリンクかける
        NameLabel.shrinkToFit = true;
        // Text wider than 180 is shrunk to fit rather than wrapped.
        NameLabel.lineWidth = 180;
        NameLabel.text = (CommonUtility.GetInstance()).GetSceneName(Application.loadedLevelName);

        //でかいと変なことになるので、縮めてみるテスト
        if (NameLabel.gameObject.transform.localScale.x > 25f ) NameLabel.gameObject.transform.localScale = new Vector3(25, 25, 1);
        else SceneNameLabelSizeCheckFlag = true;
    }
    /// <summary>
    /// Set only when the title's x scale was 25 or less at setup; it enables the y-scale floor in
    /// Update.
    /// </summary>
    private bool SceneNameLabelSizeCheckFlag;

    private void _InadtivateContorol()
    {
        // A missing reg_step reads as 0, so the buttons are also locked when the key was never
        // stored.
        if (PlayerPrefs.GetInt("reg_step") < 10)
        {
            foreach (string enm_name in System.Enum.GetNames(typeof(StatusBarAndFooterController.FooterButton)))
            {
                // Names with no matching object in the scene are skipped; a found object must
                // carry a UIButton and a Background child.
                GameObject _GameObject = GameObject.Find(enm_name);
                if (_GameObject)
                {
                    UIButton _button = (UIButton)_GameObject.GetComponent("UIButton");
                    // Both the button script and its collider are turned off, so the button
                    // neither changes its look nor receives touches.
                    _button.enabled = false;
                    _button.GetComponent<Collider>().enabled = false;

                    UISprite _bg = (UISprite)_button.transform.FindChild(NAME_BAR_BG).GetComponent("UISprite");
                    // Multiplying a Color by 0.8 scales all four channels, so white (1,1,1,1)
                    // becomes (0.8,0.8,0.8,0.8), darker and slightly transparent.
                    _bg.color = new Color(_bg.color.r, _bg.color.g, _bg.color.b, _bg.color.a) * 0.8f;

                }
            }
        }
        
    }

    /// <summary>
    /// A badge is shown when its stored count is non-zero and hidden otherwise; only the show path
    /// writes the number, so a hidden badge keeps its last text.
    /// </summary>
    private void BatchCheck()
    {
        // 仮ストックボックスのまとめ通知
        if (PlayerPrefs.GetInt("stock_receivable_count") != 0)
        {

            // Clearing Off first stops a fade-out in progress from working against the fade-in.
            FlagStockBoxBatchOff = false;
            FlagStockBoxBatchOn = true;
            StockBoxBatchUILabel.text = PlayerPrefs.GetInt("stock_receivable_count").ToString();

        }
        else
        {

            FlagStockBoxBatchOff = true;
            FlagStockBoxBatchOn = false;

        }

        // 仔馬の預かりが入った際のまとめ通知
        if (PlayerPrefs.GetInt("mate_wait_count") != 0)
        {

            FlagMateWaitBatchOff = false;
            FlagMateWaitBatchOn = true;
            MateWaitBatchUILabel.text = PlayerPrefs.GetInt("mate_wait_count").ToString();

        }
        else
        {

            FlagMateWaitBatchOff = true;
            FlagMateWaitBatchOn = false;
        }
    }

    /// <summary>
    /// Raises each active badge's alpha by 0.8 per second, so a full fade from 0 takes 1.25
    /// seconds.
    /// </summary>
    private void BatchOn()
    {

        float FlagBatchOnZ;

        if (FlagStockBoxBatchOn == true)
        {
            FlagBatchOnZ = 0.8f;
            StockBoxBatchUIPanel.alpha += FlagBatchOnZ * Time.deltaTime;
            // The flag clears only when alpha reads exactly 1, so the fade keeps running until the
            // panel reports that value.
            if (StockBoxBatchUIPanel.alpha == 1)
            {
                FlagStockBoxBatchOn = false;
            }
        }

        if (FlagMateWaitBatchOn == true)
        {
            FlagBatchOnZ = 0.8f;
            MateWaitBatchUIPanel.alpha += FlagBatchOnZ * Time.deltaTime;
            if (MateWaitBatchUIPanel.alpha == 1)
            {
                FlagMateWaitBatchOn = false;
            }
        }
    }

    /// <summary>
    /// Mirrors BatchOn: lowers alpha by 0.8 per second and clears each flag only when alpha reads
    /// exactly 0.
    /// </summary>
    private void BatchOff()
    {

        float FlagBatchOffZ;

        if (FlagStockBoxBatchOff == true)
        {
            FlagBatchOffZ = 0.8f;
            StockBoxBatchUIPanel.alpha -= FlagBatchOffZ * Time.deltaTime;
            if (StockBoxBatchUIPanel.alpha == 0)
            {
                FlagStockBoxBatchOff = false;
            }
        }

        if (FlagMateWaitBatchOff == true)
        {
            FlagBatchOffZ = 0.8f;
            MateWaitBatchUIPanel.alpha -= FlagBatchOffZ * Time.deltaTime;
            if (MateWaitBatchUIPanel.alpha == 0)
            {
                FlagMateWaitBatchOff = false;
            }
        }
    }

    /// <summary>
    /// ステータスを更新
    /// </summary>
    public IEnumerator StatusDownloadUpdate()
    {
        // Public entry for a status refresh; it waits until the request and the label update in
        // dataTranceive have both finished.
        yield return StartCoroutine(dataTranceive());
    }

    /// <summary>
    /// Copies counts from PlayerPrefs into the status labels, then refreshes the badges; missing
    /// keys show as 0.
    /// </summary>
    private void StatusUpdate()
    {


        //Statusbarの更新
        if (StatusBar)
        {
            // The labels are looked up again on every call rather than relying on the ones cached
            // in Start.
            TicketLabel = StatusBar.transform.FindChild(BAR1).gameObject.transform.FindChild(TICKET_LABEL).gameObject.GetComponent("UILabel") as UILabel;
            JewelLabel = StatusBar.transform.FindChild(BAR2).gameObject.transform.FindChild(JEWEL_LABEL).gameObject.GetComponent("UILabel") as UILabel;
            PtLabel =    StatusBar.transform.FindChild(BAR2).gameObject.transform.FindChild(PT_LABEL).gameObject.GetComponent("UILabel") as UILabel;
 
            TicketLabel.text = PlayerPrefs.GetInt("ticket_count").ToString();
            JewelLabel.text = PlayerPrefs.GetInt("exchange_coin").ToString();
            PtLabel.text = PlayerPrefs.GetInt("appli_point").ToString();
        }
        else
        {
            Debug.Log("Not Find StatusBar");
        }

        //Footerの更新
        if (Footer)
        {
            BatchCheck();
        }
        else
        {
            Debug.Log("Not Find Footer");
        }



    }

    /// <summary>
    /// StatusBarAndFooterを展開状態(NameBar:見えなくする & Footer : 見えなくする)に移行
    /// </summary>
    private void Move()
    {
        // Positions are read fresh each frame, so every step moves a fixed fraction of the
        // remaining distance; the step is per frame, not per second.
        NameBar_pos_x = NameBar.transform.localPosition.x;
        StatusBar_pos_x = StatusBar.transform.localPosition.x;
        footer_pos_y = ((Footer.transform.localPosition.y));


        //Footerの位置の移動
        if (!FooterPos_Low)
        {
			
            // Default mode: y shrinks by 10% a frame toward 0. From -200 it passes -0.1 after 73
            // steps, then the footer snaps to the fixed spot (-180, 140) and its animation stops.
            if (footer_pos_y > (-0.1f))
			{
                //現在の位置から次の目標地点まで足しこむことが出来ないので、一旦♂止めます。       
                if (FooterOn) 
                {
                    Footer.transform.localPosition = new Vector3(-180, 140);
                }
                FooterMoveFlag = false;
            }
            else
            {
                // With FooterOn false the footer stays at its start position, so this branch
                // repeats and FooterMoveFlag remains true.
                if (FooterOn && FooterMoveFlag)
                {
                    Footer.transform.localPosition = new Vector3(0, footer_pos_y * 0.9f);
                }
            }
        }
        else
        {
            // Low mode: each frame closes 10% of the gap to fotter_pos_low_Y. From -200 to 125 the
            // gap of 325 drops below 0.1 after 77 steps, then the footer snaps exactly onto the
            // target.
            if (footer_pos_y > (fotter_pos_low_Y - 0.1f))
			{    
                //現在の位置から次の目標地点まで足しこむことが出来ないので、一旦♂止めます。       
                if (FooterOn)
                {
					Footer.transform.localPosition = new Vector3(0, fotter_pos_low_Y);
                }
                FooterMoveFlag = false;
            }
            else
            {
                if (FooterOn && FooterMoveFlag)
                {
					Footer.transform.localPosition = new Vector3(0, footer_pos_y + (fotter_pos_low_Y - footer_pos_y) * 0.1f);
                }
            }
        }
            // The bars stop when each is either disabled or within 0.1 of x = 0, with NameBar
            // coming from the left and StatusBar from the right; the enabled ones then both snap
            // to the same fixed spot (-125, -145).
            if (((NameBar_pos_x > (-0.1f)) && (StatusBar_pos_x < (0.1))) || ((!NameBarOn) && (StatusBar_pos_x < (0.1))) || ((NameBar_pos_x > (-0.1f)) && (!StatusBarOn))
             || ((!NameBarOn) && (!StatusBarOn)))
        {
            //各バーの挙動停止
            if (NameBarOn) NameBar.transform.localPosition = new Vector3(-125, -145);
            if (StatusBarOn) StatusBar.transform.localPosition = new Vector3(-125, -145);
            MoveFlag = false;
        }
        else
        {
            //各バーの位置移動
            if (NameBarOn) NameBar.transform.localPosition = new Vector3(NameBar_pos_x * 0.9f , 0);
            // Each frame x shrinks by 10% and y is held at 0; a bar starting 400 out (width 200)
            // needs 79 steps to get within 0.1.
            if (StatusBarOn) StatusBar.transform.localPosition = new Vector3(StatusBar_pos_x * 0.9f, 0);
        }
    }

    /// <summary>
    /// Scene changes go through NGUIFadeInAndOut, which takes the scene's ENUM_SCENE value cast to
    /// int.
    /// </summary>
    private void MypageButton()
    {
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)ENUM_SCENE.MYPAGE_SCENE);
    }
    private void ClosetButton()
    {
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)ENUM_SCENE.COORDINATE_TOP_SCENE);
    }
    private void MateButton()
    {
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)ENUM_SCENE.MATE_SELECT_SCENE);
    }
    private void StockBoxButton()
    {
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)ENUM_SCENE.STOCK_BOX);
    }
    private void ShopButton()
    {
		// The shop opens as an overlay object inside the current scene instead of loading a new
		// scene.
		GameObject shopTopObject = (GameObject)Instantiate(Resources.Load("Shop/ShopTop"), Vector3.zero, Quaternion.identity);
		shopTopObject.name = "ShopTop";
		shopTopObject.layer = 0;
		// Parenting to Anchor comes before setting the local position and scale, so those values
		// are relative to Anchor.
		shopTopObject.transform.parent = GameObject.Find("Anchor").transform;
		shopTopObject.transform.localPosition = new Vector3(0, 0, -200);
		shopTopObject.transform.localScale = new Vector3(1, 1, 1);
    }
    private void MenuButton()
    {
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)ENUM_SCENE.MENU_TOP_SCENE);
    }


    /**
     * データ送受信処理。起動時、リフレッシュ時に呼び出して利用する。
     */
    public IEnumerator dataTranceive()
    {
        // A clone left from an earlier call is reused without sending a new request.
        if (!DataTranceiverPrefClone)
        {	// 送受信用プレハブ不在ならば生成
            DataTranceiverPrefClone = (GameObject)Instantiate(DataTranceiverPref);
            DataTranceiverPrefClone.GetComponent<DataTranceiver>().setApi(callApi);
            DataTranceiverPrefClone.GetComponent<DataTranceiver>().startTranceive(false);
            // Polls once per frame until the transceiver reports that it is done.
            while (!DataTranceiverPrefClone.GetComponent<DataTranceiver>().isDone())
            {
                yield return null;
            }
        }

        // If no data came back, the clone is kept, so a later call skips straight to reading its
        // data again.
        var r = DataTranceiverPrefClone ? DataTranceiverPrefClone.GetComponent<DataTranceiver>().getReceiveData() : null;
        var receive_data_arr = r;

        if (receive_data_arr != null)
        {
            Destroy(DataTranceiverPrefClone);
            DataTranceiverPrefClone = null;

            // When result is not true, the stored counts and labels stay as they were, though the
            // clone has already been destroyed.
            if ((bool)receive_data_arr["result"] == true)
            {
                PlayerPrefs.SetInt("ticket_count", (int)Convert.ToDouble(receive_data_arr["ticket_count"])); //チケット
                PlayerPrefs.SetInt("exchange_coin", (int)Convert.ToDouble(receive_data_arr["exchange_coin"])); //ジュエル
                PlayerPrefs.SetInt("appli_point", (int)Convert.ToDouble(receive_data_arr["appli_point"])); //レッスンポイント

                // Pushes the new PlayerPrefs values into the labels and badges.
                StatusUpdate();
            }

            receive_data_arr = null;
        }

        yield return null;
    }
}
