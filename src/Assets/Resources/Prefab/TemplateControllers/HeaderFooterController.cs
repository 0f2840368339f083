/*
 * Drives the shared header and footer bars. On start it fills the name, level and currency labels
 * from PlayerPrefs and parks the header to the left and the footer below. Each frame it then
 * slides both in until Move snaps them to fixed spots. BatchCheck switches on the footer badges
 * for the stock-box and menu buttons when their PlayerPrefs counts are nonzero, and BatchOn fades
 * them in frame by frame. setMusicStatus builds the song and dance icon rows and the first-run
 * tutorial hint, and MusicStatusOnClick toggles the numeric panel and finishes that tutorial. The
 * button handlers load scenes or open popups under the scene's "Anchor" object.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Collection.Common;

public class HeaderFooterController : MonoBehaviour
{
    // constants
    private const string MYPAGE_SCENE = "Mypage";
    private const string HEADER = "Header";
    private const string FOOTER = "Footer";
    private const string MYPAGE_BUTTON = "MypageButton";
    private const string CLOSET_BUTTON = "ClosetButton";
    private const string NAME_LABEL = "NameLabel";
    private const string LV_LABEL = "LvLabel";
    private const string NAME_BAR = "NameBar";
    private const string NAME_STATUS_BAR = "StatusBar";
    private const string NAME_STAMINA_LABEL = "StaminaLabel";
    private const string NAME_TICKET_LABEL = "TicketLabel";
    private const string NAME_JEWEL_LABEL = "JewelLabel";
    private const string NAME_PT_LABEL = "PtLabel";
    private const string NAME_BAR1 = "Bar1";
    private const string NAME_BAR2 = "Bar2";

    // params
    private GameObject NameLabel;
    private GameObject LvLabel;
    private UILabel NameLabel_UILabel;
    private UILabel LvLabel_UILabel;

    private GameObject Header;
    private GameObject Footer;

    private GameObject StockBoxBatch;
    private UIPanel StockBoxBatchUIPanel;
    private UILabel StockBoxBatchUILabel;
    /// <summary>
    /// Set by BatchCheck when items are receivable and cleared by BatchOn once the badge panel's
    /// alpha reads 1; while it is true, Update keeps fading the badge in.
    /// </summary>
    private bool FlagStockBoxBatch = false;

    private GameObject MateWaitBatch;
    private UIPanel MateWaitBatchUIPanel;
    private UILabel MateWaitBatchUILabel;
    /// <summary>
    /// Same role as FlagStockBoxBatch, for the menu button badge driven by mate_wait_count.
    /// </summary>
    private bool FlagMateWaitBatch = false;

    private GameObject StatusBar;
    
    private UILabel StaminaLabel;
    private UILabel TicketLabel;
    private UILabel JewelLabel;
    private UILabel PtLabel;

	// 音楽ステータス情報
	private GameObject MusicStatusLabelPanel;
	/// <summary>
	/// Filled by setMusicStatus and shown as "point/next" by MusicStatusOnClick; if the panel is
	/// opened before setMusicStatus runs, these are still 0 and it reads 0/0.
	/// </summary>
	private int songPoint;
	private int dancePoint;
	private int nextSongPoint;
	private int nextDancePoint;
	
	/// <summary>
	/// Number of lit icons out of five in each row; five minus this is the number of unlit icons.
	/// </summary>
	private int dancePointThreshold;
	private int songPointThreshold;
	
	private GameObject songGrid;
	private GameObject danceGrid;

	/// <summary>
	/// Tutorial touch hint made by MusicStatusTutorial and destroyed on the first
	/// MusicStatusOnClick while the tutorial is unfinished.
	/// </summary>
	private GameObject touchTopUp;
	private GameObject musicStatusTutorialTouchPopUp;

    /// <summary>
    /// Scratch copies of the current positions, rewritten on every Move call.
    /// </summary>
    private float header_pos_x;
    private float header_width;
    private float footer_pos_y;
    private float footer_height;

    private GameObject webViewPopup;
    /// <summary>
    /// Keeps Update calling Move until the slide-in ends; nothing here sets it back to true, so the
    /// slide runs once per instance.
    /// </summary>
    private bool MoveFlag = true;

    // Use this for initialization
    void Start()
    {

        // One popup is made at start and kept for InformationButton, placed under the scene's
        // "Anchor" object at z -90.
        webViewPopup = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowNGUI"), Vector3.zero, Quaternion.identity);
        webViewPopup.layer = 0;
        webViewPopup.transform.parent = GameObject.Find("Anchor").gameObject.transform;
        webViewPopup.transform.localPosition = new Vector3(0, 0, -90);
        webViewPopup.transform.localScale = new Vector3(1, 1, 1);
        webViewPopup.name = "InformationPopup";

        // Header and Footer are found by name across the whole scene, and every FindChild lookup
        // below assumes these children exist under them.
        Header = GameObject.Find(HEADER);
        Footer = GameObject.Find(FOOTER);
        
        NameLabel = Header.transform.FindChild(NAME_LABEL).gameObject;
        LvLabel = Header.transform.FindChild(LV_LABEL).gameObject;
        StatusBar = Header.transform.FindChild(NAME_STATUS_BAR).gameObject;
        
        // Stamina and ticket counts live under Bar1, jewel and point counts under Bar2.
        StaminaLabel = StatusBar.transform.FindChild(NAME_BAR1).gameObject.transform.FindChild(NAME_STAMINA_LABEL).gameObject.GetComponent("UILabel") as UILabel;
        TicketLabel = StatusBar.transform.FindChild(NAME_BAR1).gameObject.transform.FindChild(NAME_TICKET_LABEL).gameObject.GetComponent("UILabel") as UILabel;
        JewelLabel = StatusBar.transform.FindChild(NAME_BAR2).gameObject.transform.FindChild(NAME_JEWEL_LABEL).gameObject.GetComponent("UILabel") as UILabel;
        PtLabel = StatusBar.transform.FindChild(NAME_BAR2).gameObject.transform.FindChild(NAME_PT_LABEL).gameObject.GetComponent("UILabel") as UILabel;

		// 音楽ステータス情報
		MusicStatusLabelPanel = Header.transform.FindChild("MusicStatus/LabelPanel").gameObject;
		// Hidden at start, so the first MusicStatusOnClick opens it.
		MusicStatusLabelPanel.SetActive(false);

        NameLabel_UILabel = NameLabel.GetComponent("UILabel") as UILabel;
        LvLabel_UILabel = LvLabel.GetComponent("UILabel") as UILabel;

        // The NameBar's x scale serves as the header width; the header starts two widths to the
        // left so Move can slide it in.
        header_width = Header.transform.FindChild(NAME_BAR).transform.gameObject.transform.localScale.x;
        Header.transform.localPosition = new Vector3(-(header_width * 2), 0, 0);

        footer_height = 100;
        // The footer starts at y -200, twice a fixed height of 100, below its resting place.
        Footer.transform.localPosition = new Vector3(0, -(footer_height * 2), 0);

        NameLabel_UILabel.text = PlayerPrefs.GetString("last_name") + " " + PlayerPrefs.GetString("first_name");
        LvLabel_UILabel.text = "絆Lv. " + PlayerPrefs.GetInt("m_rank_id");

        NameLabel_UILabel.gameObject.transform.localScale = new Vector3(20, 20, 1);
        Debug.Log(LvLabel_UILabel.text);

        // Longer names get a smaller label scale, and the length includes the space between the
        // two names. For example, a 4-letter and a 5-letter name give 10 characters, so the scale
        // becomes 12.5 x 16. Lengths of 4 or less, or over 12, keep the 20 x 20 set above.
        if (8 < NameLabel_UILabel.text.Length && NameLabel_UILabel.text.Length <= 12)
        {
            NameLabel_UILabel.gameObject.transform.localScale = new Vector3(12.5f, 16, 1);
        }
        else if (6 < NameLabel_UILabel.text.Length && NameLabel_UILabel.text.Length <= 8)
        {
            NameLabel_UILabel.gameObject.transform.localScale = new Vector3(16, 16, 1);
        }
        else if (4 < NameLabel_UILabel.text.Length && NameLabel_UILabel.text.Length <= 6)
        {
            NameLabel_UILabel.gameObject.transform.localScale = new Vector3(18, 18, 1);
        }

        // StatusUpdate runs BatchCheck a second time and replaces the level text set above with a
        // fixed title, so that title is what shows after Start.
        BatchCheck();
        StatusUpdate();
    }
    
    // Update is called once per frame
    void Update()
    {
        if (MoveFlag == true)
        {
            Move();
        }

        // Keeps BatchOn running while either badge is still fading in.
        if (FlagStockBoxBatch || FlagMateWaitBatch == true)
        {
            BatchOn();
        }
    }

    /// <summary>
    /// Copies the four counters from PlayerPrefs, where a missing key reads as 0, then rechecks the
    /// badges; it is public and can be called again after those values change.
    /// </summary>
    public void StatusUpdate()
    {
        StaminaLabel.text = PlayerPrefs.GetInt("stamina").ToString();
        TicketLabel.text = PlayerPrefs.GetInt("ticket_count").ToString();
        JewelLabel.text = PlayerPrefs.GetInt("exchange_coin").ToString();
        PtLabel.text = PlayerPrefs.GetInt("appli_point").ToString();

        LvLabel_UILabel.text = "称号：ミスキャンパス";

        BatchCheck();
    }
    
    /// <summary>
    /// Only turns badges on: a count of 0 leaves the flag and badge as they were. For each nonzero
    /// count it finds the badge under this object's Footer child and writes the count into its
    /// Label.
    /// </summary>
    private void BatchCheck()
    {
        if (PlayerPrefs.GetInt("stock_receivable_count") != 0)
        {
            FlagStockBoxBatch = true;

            StockBoxBatch = base.gameObject.transform.FindChild("Footer/StockBoxButton/Batch").gameObject;
            StockBoxBatchUIPanel = StockBoxBatch.GetComponent<UIPanel>();
            StockBoxBatchUILabel = StockBoxBatch.transform.FindChild("Label").GetComponent<UILabel>();

            StockBoxBatchUILabel.text = PlayerPrefs.GetInt("stock_receivable_count").ToString();
        }

        if (PlayerPrefs.GetInt("mate_wait_count") != 0)
        {
            FlagMateWaitBatch = true;

            MateWaitBatch = base.gameObject.transform.FindChild("Footer/MenuButton/Batch").gameObject;
            MateWaitBatchUIPanel = MateWaitBatch.GetComponent<UIPanel>();
            MateWaitBatchUILabel = MateWaitBatch.transform.FindChild("Label").GetComponent<UILabel>();
            
            MateWaitBatchUILabel.text = PlayerPrefs.GetInt("mate_wait_count").ToString();
        }
    }

    /// <summary>
    /// Raises each active badge's panel alpha by 0.8 per second of frame time, so going from alpha
    /// 0 takes about 1.25 seconds; the flag is cleared only when alpha reads exactly 1.
    /// </summary>
    private void BatchOn()
    {
        if (FlagStockBoxBatch == true)
        {
            StockBoxBatchUIPanel.alpha += 0.8f * Time.deltaTime;

            if (StockBoxBatchUIPanel.alpha == 1)
            {
                FlagStockBoxBatch = false;
            }
        }

        if (FlagMateWaitBatch == true)
        {
            MateWaitBatchUIPanel.alpha += 0.8f * Time.deltaTime;

            if (MateWaitBatchUIPanel.alpha == 1)
            {
                FlagMateWaitBatch = false;
            }
        }
    }

    /// <summary>
    /// Each frame moves the header x and footer y 10 percent closer to 0, and once both are above
    /// -0.1 it sets both to fixed positions and clears MoveFlag. For example, the footer goes from
    /// -200 to about -0.09 after 73 steps (-200 × 0.9^73). A header 300 wide starts at -600 and
    /// needs 83 steps, and the snap waits for the slower of the two.
    /// </summary>
    private void Move()
    {
        header_pos_x = Header.transform.localPosition.x;
        footer_pos_y = Footer.transform.localPosition.y;

        if (header_pos_x > -0.1f && footer_pos_y > -0.1f) {
            Header.transform.localPosition = new Vector3(-200, -140, 0);
            Footer.transform.localPosition = new Vector3(-180, 140, 0);

            MoveFlag = false;
        }else{
            // During the slide the header's y and the footer's x are held at 0.
            Header.transform.localPosition = new Vector3(header_pos_x * 0.9f, 0, 0);
            Footer.transform.localPosition = new Vector3(0, footer_pos_y * 0.9f, 0);
        }
    }

    private void MypageButton()
    {
        // Fades out and loads the scene whose index is given by the APPLICATION_SCENE value; the
        // closet, menu and stock-box handlers below do the same for other scenes.
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)APPLICATION_SCENE.MY_PAGE);
    }

    private void ClosetButton()
    {
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)APPLICATION_SCENE.COORDINATE);
    }

    private void ShopButton()
    {
		// Each press makes a new ShopTop instance under "Anchor" at z -200; it is not kept in a
		// field.
		GameObject shopPopup = (GameObject)Instantiate(Resources.Load("Shop/ShopTop"), Vector3.zero, Quaternion.identity);
		shopPopup.name = "ShopTop";
		shopPopup.layer = 0;
		shopPopup.transform.parent = GameObject.Find("Anchor").transform;
		shopPopup.transform.localPosition = new Vector3(0, 0, -200);
		shopPopup.transform.localScale = new Vector3(1, 1, 1);
    }

    private void MenuButton()
    {
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)APPLICATION_SCENE.MENU);
    }

    private void StockBoxButton()
    {
        NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)APPLICATION_SCENE.STOCK_BOX);
    }

    private void InformationButton()
    {
        // The path goes unchanged through SendMessage to the popup's PUWebview receiver, and then
        // Active is sent with true.
        string url = "/webview/portal_top.php";
        webViewPopup.SendMessage("PUWebview", url);
        webViewPopup.SendMessage("Active", true);
    }

	// 音楽ステータス情報
	private void setMusicStatus(IDictionary musicStatus)
    {
		// Reads six values by key; Convert.ToInt32 turns a null value into 0, so a threshold that
		// comes back null gives no lit icons.
		dancePointThreshold      = Convert.ToInt32(musicStatus["next_dance_point_threshold"]);
		songPointThreshold       = Convert.ToInt32(musicStatus["next_song_point_threshold"]);
        
        songPoint                = Convert.ToInt32(musicStatus["song_point"]);
        dancePoint               = Convert.ToInt32(musicStatus["dance_point"]);
        nextSongPoint            = Convert.ToInt32(musicStatus["next_song_point"]);
        nextDancePoint           = Convert.ToInt32(musicStatus["next_dance_point"]);

        // Each call makes new icons under these grids.
        songGrid = Header.transform.FindChild("MusicStatus/SongPointStatus/Grid").gameObject;
        danceGrid = Header.transform.FindChild("MusicStatus/DancePointStatus/Grid").gameObject;

		Vector3 cutInIconScale = new Vector3(14, 16, 1);
		Vector3 cutInDanceIconScale = new Vector3(15, 19, 1);

        // SONG:品のON
        if (songPointThreshold != 0)
        {
            // Builds songPointThreshold lit, flashing icons, then five minus that many unlit ones,
            // so a threshold of 3 gives 3 lit and 2 unlit; above 5, the unlit loop runs zero
            // times. The 0_ and 1_ name prefixes put lit icons ahead of unlit ones if the grid
            // orders its children by name.
            for (int i = 0; i < songPointThreshold; i++)
            {
                GameObject img = (GameObject)Instantiate(Resources.Load("Mypage/SongStatusOnImg"), Vector3.zero, Quaternion.identity);

                img.layer = 0;
                img.transform.parent = songGrid.transform;
                img.transform.localPosition = new Vector3(0, 0, 0);
                img.transform.localScale = cutInIconScale;
                img.name = "0_Song_on" + i.ToString();
                img.GetComponent<SpliteEffectFlashing>().SetActive(true);
            }
        }
        
        // SONG:品のOFF
        for (int i = 0; i < (5 - songPointThreshold); i++)
        {
            GameObject img = (GameObject)Instantiate(Resources.Load("Mypage/SongStatusOffImg"), Vector3.zero, Quaternion.identity);

            img.layer = 0;
            img.transform.parent = songGrid.transform;
            img.transform.localPosition = new Vector3(0, 0, 0);
            img.transform.localScale = cutInIconScale;
            img.name = "1_Song_off" + i.ToString();
        }

        // Reposition lays out the grid once all of its new children are added.
        songGrid.GetComponent<UIGrid>().Reposition();

        // DANCE:舞のON
        if (dancePointThreshold != 0)
        {
            // Same layout for the dance row, with its own icon scale.
            for (int i = 0; i < dancePointThreshold; i++)
            {
                GameObject img = (GameObject)Instantiate(Resources.Load("Mypage/DanceStatusOnImg"), Vector3.zero, Quaternion.identity);

                img.layer = 0;
                img.transform.parent = danceGrid.transform;
                img.transform.localPosition = new Vector3(0, 0, 0);
                img.transform.localScale = cutInDanceIconScale;
                img.name = "0_Dance_on" + i.ToString();
                img.GetComponent<SpliteEffectFlashing>().SetActive(true);
            }
        }
        
        // DANCE:舞のOFF
        for (int i = 0; i < (5 - dancePointThreshold); i++)
        {
            GameObject img = (GameObject)Instantiate(Resources.Load("Mypage/DanceStatusOffImg"), Vector3.zero, Quaternion.identity);

            img.layer = 0;
            img.transform.parent = danceGrid.transform;
            img.transform.localPosition = new Vector3(0, 0, 0);
            img.transform.localScale = cutInDanceIconScale;
            img.name = "1_Dance_off" + i.ToString();
        }

		danceGrid.GetComponent<UIGrid>().Reposition();

		// Adds the tutorial touch hint if the tutorial is still unfinished.
		MusicStatusTutorial();

    }

	private void MusicStatusOnClick()
	{
		// Toggles the numeric panel. On opening it writes "point/next" and narrows the label by
		// total digit count: 8 digits give x 12, 9 give 11, 10 give 10, and any other count keeps
		// the current scale. For example, 1234/56789 has 9 digits, so x becomes 11.
		GameObject songStatusNumeric = MusicStatusLabelPanel.transform.FindChild("SongStatusLabel").gameObject;
		GameObject danceStatusNumeric = MusicStatusLabelPanel.transform.FindChild("DanceStatusLabel").gameObject;

		if (!MusicStatusLabelPanel.activeSelf)
		{

			// 品
			songStatusNumeric.GetComponent<UILabel>().text = songPoint + "/" + nextSongPoint;
			switch (songPoint.ToString().Length + nextSongPoint.ToString().Length) {
				case 8:
					songStatusNumeric.transform.localScale = new Vector3(12, 16, 1f);
					break;
				case 9:
					songStatusNumeric.transform.localScale = new Vector3(11, 16, 1f);
					break;
				case 10:
					songStatusNumeric.transform.localScale = new Vector3(10, 16, 1f);
					break;
			}


			// 舞
			danceStatusNumeric.GetComponent<UILabel>().text = dancePoint + "/" + nextDancePoint;
			switch (dancePoint.ToString().Length + nextDancePoint.ToString().Length) {
				case 8:
					danceStatusNumeric.transform.localScale = new Vector3(12, 16, 1f);
					break;
				case 9:
					danceStatusNumeric.transform.localScale = new Vector3(11, 16, 1f);
					break;
				case 10:
					danceStatusNumeric.transform.localScale = new Vector3(10, 16, 1f);
					break;
			}

			MusicStatusLabelPanel.SetActive(true);

		}else{

			MusicStatusLabelPanel.SetActive(false);
		}

		// Runs on any click, opening or closing, while the tutorial is unfinished: it removes the
		// touch hint, stores the finished value and opens an OK-only popup whose OK calls
		// MusicStatusTutorialTouchPopUpClose on this object.
		if (PlayerPrefs.GetInt("music_status_tutorial") == (int)DIRECT_TYPE.TUTORIAL_NOT_FINISHED){
			Destroy(touchTopUp);
			PlayerPrefs.SetInt("music_status_tutorial", (int)DIRECT_TYPE.TUTORIAL_FINISHED);
			
			musicStatusTutorialTouchPopUp = (GameObject)Instantiate(Resources.Load("Prefab/PopUpWindowNGUI"), Vector3.zero, Quaternion.identity);
			musicStatusTutorialTouchPopUp.layer = 0;
			musicStatusTutorialTouchPopUp.transform.parent             = Header.transform.FindChild("MusicStatus");
			musicStatusTutorialTouchPopUp.transform.localPosition      = new Vector3(0,0,-90);
			musicStatusTutorialTouchPopUp.transform.localScale         = new Vector3(1, 0, 1);
			musicStatusTutorialTouchPopUp.name                         = "MusicStatusTutorialTouchPopUp";
			
			musicStatusTutorialTouchPopUp.SendMessage("PUOkButtonMethodSetter", "MusicStatusTutorialTouchPopUpClose");
			musicStatusTutorialTouchPopUp.SendMessage("PUOkButton", base.gameObject);
			musicStatusTutorialTouchPopUp.SendMessage("PUGameObject", "Mypage/MusicStatusTutorialImg");
			musicStatusTutorialTouchPopUp.SendMessage("CloseButtonDelete");
			musicStatusTutorialTouchPopUp.SendMessage("SetSize", "Large");
			musicStatusTutorialTouchPopUp.SendMessage("Active", true);
			
		}
	}

	/// <summary>
	/// Reached from the tutorial popup's OK button through the method name set in
	/// MusicStatusOnClick.
	/// </summary>
	private void MusicStatusTutorialTouchPopUpClose()
	{
		musicStatusTutorialTouchPopUp.SendMessage("Close");
	}

	private void MusicStatusTutorial(){
		// Places the touch hint under the MusicStatus node only while the tutorial is unfinished;
		// MusicStatusOnClick destroys it.
		if (PlayerPrefs.GetInt("music_status_tutorial") == (int)DIRECT_TYPE.TUTORIAL_NOT_FINISHED){

			touchTopUp = (GameObject)Instantiate(Resources.Load("Prefab/TouchIconTopUp"), Vector3.zero, Quaternion.identity);
			touchTopUp.layer = 0;
			touchTopUp.transform.parent = Header.transform.FindChild("MusicStatus");
			touchTopUp.transform.localPosition = new Vector3(35, 280, -5);
			touchTopUp.transform.localScale = new Vector3(1, 1, 1);
			touchTopUp.name = "MusicStatusTutorialTouchIcon";
		}
	}


}
