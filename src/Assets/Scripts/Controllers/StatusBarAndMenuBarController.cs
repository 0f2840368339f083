/*
 * Shows the top-left user panel, the status bar and a slide-down menu bar, each in a normal and a
 * Dalsanix variant, and fills them from PlayerPrefs values. Start finds the bars by name and
 * instantiates one of four left-panel prefabs, chosen by the loaded scene index. It also repoints
 * the Multi and Mypage buttons to other handler names, then calls StatusUpdate once to fill the
 * labels and gray out locked buttons. The first Update shows or positions the bars from the public
 * On flags and then stops. The private button handlers are reached by message name: they open and
 * close the menu, load other scenes, and move tutorial step keys forward or back while creating
 * and destroying finger pointer icons.
 */
using UnityEngine;

/// <summary>
/// クラス名：ステータスバーとメニューバーコントローラ
/// クラス概要：ステータスバーとメニューバーの表示およびボタンアクション等を管理するクラス.<br />
/// </summary>
public class StatusBarAndMenuBarController : MonoBehaviour
{

	// ゲームオブジェクトの名前をすべて定義.
	// =============================================
	private const string ObjectNameLeftInfoPanel = "LeftInfoPanel";
	private const string ObjectNameUserNameLabel = "UserNameLabel";
	private const string ObjectNameTowmLevelLabel = "TownLevelLabel";
	private const string ObjectNameStatusBar = "StatusBar";
	private const string ObjectNameTicketLabel = "TicketLabel";
	private const string ObjectNameTicketExchangeLabel = "TicketExchangeLabel";
	private const string ObjectNameJewelLabel = "JewelLabel";
	private const string ObjectNamePtLabel = "PtLabel";
	private const string ObjectNameDalsanixStatusBar = "DalsanixStatusBar";
	/// <summary>
	/// This is a slash path, which Transform lookup follows through the FarmPoint child. The code
	/// later uses the label's parent to show, hide and move the whole point group.
	/// </summary>
	private const string ObjectNameDalsanixFarmPtLabel = "FarmPoint/Label";
	private const string ObjectNameDalsanixSpFarmPtLabel = "SpFarmPoint/Label";
	private const string ObjectNameMenuBar = "MenuBar";
	private const string ObjectNameMenuButtonPanel = "MenuButtonPanel";
	private const string ObjectNameDalsanixMenuBar = "DalsanixMenuBar";
	private const string ObjectNameBackground = "Background";
	private const string ObjectNameBar = "Bar";
	private const string ObjectNameBarBase = "Base";
	private const string ObjectNameTownLevelBar = "TownLevelBar";
	private const string ObjectNamePartyBar = "PartyBar";
	private const string ObjectNamePartyButton = "PartyButton";	
	private const string ObjectNameMultiButton = "MultiButton";
	private const string ObjectNameMypageButton = "MypageButton";
	private const string ObjectNameMapButton = "MapButton";
	private const string ObjectNameItemButton = "ItemButton";
	private const string ObjectNameShopButton = "ShopButton";
	private const string ObjectNameFingerIconRight = "FingerIconRight";
	/// <summary>
	/// This is a path relative to the instantiated EventTownFarmBar prefab, not to the status bar.
	/// </summary>
	private const string ObjectNameEventFarmEffctPointLabel = "FarmEffectPoint/Label";
	private const string ObjectNameEventSpFarmEffectPointLabel = "SpFarmEffectPoint/Label";
	private const string ObjectNameEventFarmItem1CountLabel = "EventFarmItem1CountLabel";
	private const string ObjectNameEventFarmItem2CountLabel = "EventFarmItem2CountLabel";
	private const string ObjectNameEventFarmItem3CountLabel = "EventFarmItem3CountLabel";
	// =============================================
	
	// Resourcesフォルダのパスをすべて定義.
	// =============================================
	private const string ResourcesPathTownInfoBar = "Prefab/TownInfoBar";
	private const string ResourcesPathUserNameBar = "Prefab/UserNameBar";
	private const string ResourcesPathDalsanixUserNameBar = "Prefab/DalsanixUserNameBar";
	private const string ResourcesPathEventTownFarmBar = "Prefab/EventTownFarmBar";
	private const string ResourcesPathFingerIconRight = "Prefab/FingerIconRight";
	private const string ResourcesPathFingerIconLeft = "Prefab/FingerIconLeft";
	// =============================================
	
	// テキストをすべて定義.
	// =============================================
	private const string TextPrefixTownLevel = "Lv.";
	/// <summary>
	/// This is a fixed denominator in the ticket text and is not compared with the stored count.
	/// With ticket_count 3 the label reads "3/5", and with 7 it reads "7/5".
	/// </summary>
	private const string TextMaxTicketCount = "5";
	/// <summary>
	/// This is the suffix inside the exchange-ticket parentheses. With charge_ticket_count 12 the
	/// label becomes "(12枚)".
	/// </summary>
	private const string TextSuffixTicket = "枚";
	private const string Textsolidus = "/";
	private const string TextParenthesisOpen = "(";
	private const string TextParenthesisClose = ")";
	/// <summary>
	/// This sprite replaces the Multi or Mypage button background in the town, party and Dalsanix
	/// scenes. The other scenes use BtnMypageMenu.
	/// </summary>
	private const string TextSpriteNameBtnMypageFriend = "BtnMypageFriend";
	private const string TextSpriteNameBtnMypageMenu = "BtnMypageMenu";
	private const string LevelUpAnimationResoucePath = "LWFAnimation/LevelUpAnimation";
	/// <summary>
	/// These strings are the method names that UIButtonMessage looks up at press time. Renaming
	/// OnMateBtn, OnMenuBtn or OnDalsanixMenuBtn without changing these strings leaves the button
	/// with no handler.
	/// </summary>
	private const string TextFunctionNameOnMateBtn = "OnMateBtn";
	private const string TextFunctionNameOnMenuBtn = "OnMenuBtn";
	private const string TextFunctionNameOnDalsanixMenuBtn = "OnDalsanixMenuBtn";
	// =============================================

	private const float DefaultBarPositionLeft = -1000f;
	private const float DefaultBarPositionRight = 1000f;
	private const float MaxTownScore = 30f;
	private const float MaxPartyScore = 100f;
	/// <summary>
	/// This suffix is appended to the current sprite name to show a locked button. For example,
	/// "BtnMypageFriend" becomes "BtnMypageFriendGray", so the atlas needs a sprite with that exact
	/// name. Appending twice would give "...GrayGray".
	/// </summary>
	private const string GrayScaleSpriteName = "Gray";
	/// <summary>
	/// These are the x positions of the farm-point groups inside the Dalsanix status bar. On a
	/// special stage the two groups sit at -200 and -70. Otherwise only the normal group shows, at
	/// -70.
	/// </summary>
	private const float DefaultFarmPointPositionLeft = -200f;
	private const float DefaultFarmPointPositionRight = -70f;
	// =============================================

	// 文化祭1回戦のユーザー名バーを表示するシーン番号.
	private static readonly int[] DalsanixUserNameBarSceneIndexes = { 44, 45, 46, 47, 48, 49, 50, 51, 52, 53, 54, 55, 56, 57, 58, 60, 61 };
	
	/// <summary>
	/// These visibility flags are read only on the first Update. After that moveFlag is false, so
	/// later changes do not show or hide the bars.
	/// </summary>
	public bool StatusBarOn = true;
	public bool leftInfoPanelOn = true;
	public bool MenuBarOn = true;
	/// <summary>
	/// While this is true, Update runs the one-time bar layout. Both the House branch and Move
	/// clear it.
	/// </summary>
	private bool moveFlag = true;

	public string callApi;
	/// <summary>
	/// The normal menu and the Dalsanix menu share this open state. Opening one and then toggling
	/// the other goes to the close branch.
	/// </summary>
	public bool isMenuOpen = false;
	public bool DalsanixStatusBarOn = false;
	public bool DalsanixMenuBarOn = false;
	
	private GameObject leftInfoPanel;
	
	private UILabel userNameLabel;
	
	private UILabel townLevelLabel;
	
	private GameObject townLevelBar;
	private GameObject partyBar;
	private float townLevelBarX;
	private float partyBarX;
	
	private GameObject statusBar;
	
	private UILabel ticketLabel;
	
	private UILabel ticketExchangeLabel;
	
	private UILabel jewelLabel;
	
	private UILabel ptLabel;

	private GameObject dalsanixStatusBar;
	private UILabel dalsanixJewelLabel;
	private UILabel dalsanixPtLabel;
	private UILabel dalsanixFarmPtLabel;
	private UILabel dalsanixSpFarmPtLabel;

	private GameObject menuBar;

	/// <summary>
	/// This is the panel slid between y 10 (open) and y 400 (closed) by OnMenuBar and OffMenuBar.
	/// MenuBarButtonStatus also grays and disables buttons inside it.
	/// </summary>
	private GameObject MenuButtonPanel;

	/// <summary>
	/// This is found lazily by name in OnMainButton or MakeBarButtonFingerIcon. It stays null until
	/// one of them runs, which is why OffMenuBar checks it.
	/// </summary>
	private GameObject BarButton;

	/// <summary>
	/// This is assigned only in the town and party branch of Start. StatusUpdate uses it only under
	/// the same five-scene check.
	/// </summary>
	private GameObject partyButtonObj;

	private GameObject dalsanixMenuBar;
	private GameObject dalsanixMenuButtonPanel;
	private GameObject dalsanixBarButton;

	/// <summary>
	/// This is created only in the DalsanixCycleType1Farm scene and only when dalsanix_farm_flag is
	/// 1. Its labels stay null otherwise.
	/// </summary>
	private GameObject eventTownFarmbar;
	private UILabel eventFarmEffectPointLabel;
	private UILabel eventSpFarmEffectPointLabel;
	private UILabel eventFarmItem1CountLabel;
	private UILabel eventFarmItem2CountLabel;
	private UILabel eventFarmItem3CountLabel;

	private float leftInfoPanel_pos_x;
	private float statusBar_pos_x;
	private float menuBar_pos_x;

	/// <summary>
	/// Each field is non-null only while its tutorial pointer exists. OnMainButton, OnMapBtn and
	/// OnMateBtn test these fields to decide whether to move tutorial_request_mission_step.
	/// </summary>
	private GameObject barButtonFingerIcon;
	private GameObject mapButtonFingerIcon;
	private GameObject multiButtonFingerIcon;
	
	/// <summary>
	/// These lookups assume the scene has active objects with these names and child paths. A
	/// missing one makes GameObject.Find or FindChild return null, and the following member access
	/// throws. The scene checks below must match the ones in StatusUpdate, because StatusUpdate
	/// writes only to the labels each branch assigns here.
	/// </summary>
	void Start ()
	{ 
		
		// ゲームオブジェクトを取得し、変数に格納する.
		// =============================================
		leftInfoPanel = GameObject.Find(ObjectNameLeftInfoPanel) as GameObject;
		statusBar = GameObject.Find(ObjectNameStatusBar) as GameObject;
		menuBar = GameObject.Find(ObjectNameMenuBar) as GameObject;
		dalsanixStatusBar = GameObject.Find(ObjectNameDalsanixStatusBar) as GameObject;
		dalsanixMenuBar = GameObject.Find(ObjectNameDalsanixMenuBar) as GameObject;
		// - ステータスバー
		ticketLabel = statusBar.transform.FindChild(ObjectNameTicketLabel).gameObject.GetComponent("UILabel") as UILabel;
		ticketExchangeLabel = statusBar.transform.FindChild(ObjectNameTicketExchangeLabel).gameObject.GetComponent("UILabel") as UILabel;
		jewelLabel = statusBar.transform.FindChild(ObjectNameJewelLabel).gameObject.GetComponent("UILabel") as UILabel;
		ptLabel = statusBar.transform.FindChild(ObjectNamePtLabel).gameObject.GetComponent("UILabel") as UILabel;

		dalsanixJewelLabel = dalsanixStatusBar.transform.FindChild(ObjectNameJewelLabel).gameObject.GetComponent("UILabel") as UILabel;
		dalsanixPtLabel = dalsanixStatusBar.transform.FindChild(ObjectNamePtLabel).gameObject.GetComponent("UILabel") as UILabel;
		dalsanixFarmPtLabel = dalsanixStatusBar.transform.FindChild(ObjectNameDalsanixFarmPtLabel).gameObject.GetComponent("UILabel") as UILabel;
		dalsanixSpFarmPtLabel = dalsanixStatusBar.transform.FindChild(ObjectNameDalsanixSpFarmPtLabel).gameObject.GetComponent<UILabel>();
		// - メニューボタンパネル
		MenuButtonPanel = menuBar.transform.FindChild(ObjectNameMenuButtonPanel).gameObject;
		dalsanixMenuButtonPanel = dalsanixMenuBar.transform.FindChild(ObjectNameMenuButtonPanel).gameObject;

		// - メニューのMultiボタン（臨時幹事依頼ボタン）
		GameObject MultiBtn = MenuButtonPanel.transform.FindChild(ObjectNameMultiButton).gameObject;
		UISprite MultiBtnBackground = MultiBtn.transform.FindChild(ObjectNameBackground).gameObject.GetComponent("UISprite") as UISprite;
		
		// - メニューのマイページボタン
		GameObject MypageBtn = MenuButtonPanel.transform.FindChild(ObjectNameMypageButton).gameObject;	
		UISprite MypageBtnBackground = MypageBtn.transform.FindChild(ObjectNameBackground).gameObject.GetComponent("UISprite") as UISprite;
			
		//- タウンはレベル表示
		if (Application.loadedLevel == (int)Config.SceneList.PartyAll || //パーティー全体
		    Application.loadedLevel == (int)Config.SceneList.PartyAssistantList || // アシスタント一覧
		    Application.loadedLevel == (int)Config.SceneList.PartyGet || // かけあわせ申し込み
		    Application.loadedLevel == (int)Config.SceneList.House || // タウン
		    Application.loadedLevel == (int)Config.SceneList.HouseFriend)
		{
			// ゲームオブジェクトを取得し、変数に格納する.
			GameObject TownInfoBar;
			// The town info bar brings the town-level and party progress bars and the party
			// button. StatusUpdate later finds these by name to set their progress.
			TownInfoBar = (GameObject)Instantiate(Resources.Load(ResourcesPathTownInfoBar), Vector3.zero, Quaternion.identity);
			TownInfoBar.transform.parent = leftInfoPanel.transform;
			TownInfoBar.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			TownInfoBar.transform.localPosition = new Vector3(0.0f, 0.0f, -50.0f);
			// The scale x of each Bar child is captured right after instantiation, before any
			// progress is applied.
			townLevelBar = TownInfoBar.transform.FindChild(ObjectNameTownLevelBar).transform.FindChild(ObjectNameBar).gameObject;
			townLevelBarX = townLevelBar.transform.localScale.x;
			partyBar = TownInfoBar.transform.FindChild(ObjectNamePartyBar).transform.FindChild(ObjectNameBar).gameObject;
			partyBarX = partyBar.transform.localScale.x;
			// StatusUpdate shows or hides this button from the fever score. The tutorial pointer
			// in Update depends on whether it is active.
			partyButtonObj = TownInfoBar.transform.FindChild(ObjectNamePartyButton).gameObject;
			// マイページボタン表示は「BtnMypageFriend」になる.
			MultiBtnBackground.spriteName = TextSpriteNameBtnMypageFriend;
			// メニューボタン押下時のメソッドはOnMateBtn.
			MultiBtn.GetComponent<UIButtonMessage>().functionName = TextFunctionNameOnMateBtn;
			
		}

		else if (Application.loadedLevel == (int)Config.SceneList.DalsanixCycleType1Farm)
		{
			// Without the flag, no farm bar is created. The farm branch of StatusUpdate checks the
			// same flag before touching its labels.
			if (PlayerPrefs.GetInt("dalsanix_farm_flag") == 1) {
				if (eventTownFarmbar == null) {
					eventTownFarmbar = (GameObject)Instantiate(Resources.Load(ResourcesPathEventTownFarmBar), Vector3.zero, Quaternion.identity);	
				}
				eventTownFarmbar.transform.parent = leftInfoPanel.transform;
				eventTownFarmbar.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				eventTownFarmbar.transform.localPosition = new Vector3(0.0f, 0.0f, -5.0f);
				eventFarmEffectPointLabel = eventTownFarmbar.transform.FindChild(ObjectNameEventFarmEffctPointLabel).gameObject.GetComponent<UILabel>();
				eventSpFarmEffectPointLabel = eventTownFarmbar.transform.FindChild(ObjectNameEventSpFarmEffectPointLabel).gameObject.GetComponent<UILabel>();

				// A missing key counts as not special, so the SP point group stays hidden.
				if (PlayerPrefs.HasKey("dalsanix_is_special_stage") && 
				    PlayerPrefs.GetInt("dalsanix_is_special_stage") == 1) {
					eventSpFarmEffectPointLabel.transform.parent.gameObject.SetActive(true);
				} else {
					eventSpFarmEffectPointLabel.transform.parent.gameObject.SetActive(false);
				}
			}
			// マイページボタン表示は「BtnMypageFriend」になる.
			MultiBtnBackground.spriteName = TextSpriteNameBtnMypageFriend;
			// メニューボタン押下時のメソッドはOnMateBtn.
			MultiBtn.GetComponent<UIButtonMessage>().functionName = TextFunctionNameOnMateBtn;
		}

		//- 文化祭1回戦はユーザー名姓のみ表示
		// ユーザー一覧、ソロ報酬、ニーズ、幹事依頼、幹事依頼受諾確認、幹事受諾完了、マイページ、マイオフィス
		else if (System.Array.IndexOf(DalsanixUserNameBarSceneIndexes, Application.loadedLevel) >= 0)
		{
		
			// ゲームオブジェクトを取得し、変数に格納する.
			GameObject DalsanixUserNameBar;
			// This branch is taken for scenes listed in DalsanixUserNameBarSceneIndexes. The town
			// and farm checks above win for any scene that also matches them.
			DalsanixUserNameBar = (GameObject)Instantiate(Resources.Load(ResourcesPathDalsanixUserNameBar), Vector3.zero, Quaternion.identity);
			DalsanixUserNameBar.transform.parent = leftInfoPanel.transform;
			DalsanixUserNameBar.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			DalsanixUserNameBar.transform.localPosition = new Vector3(0.0f, 0.0f, -50.0f);
			// ユーザー名ラベル
			userNameLabel = DalsanixUserNameBar.transform.FindChild(ObjectNameUserNameLabel).gameObject.GetComponent("UILabel") as UILabel;
			
			// マイページボタン表示は「BtnMypageFriend」になる.
			MypageBtnBackground.spriteName = TextSpriteNameBtnMypageFriend;
			// マイページボタン押下時のメソッドはOnMateBtn.
			MypageBtn.GetComponent<UIButtonMessage>().functionName = TextFunctionNameOnMateBtn;
			// The Mypage button here is repointed to OnMateBtn. When mate access is locked it is
			// grayed and its collider disabled, so it receives no presses.
			if (!UserData.IsBtnMateMenuBarEnable){
				MypageBtnBackground.spriteName = MypageBtnBackground.spriteName + GrayScaleSpriteName;
				MypageBtn.GetComponent<Collider>().enabled = false;
			}
			// メニューボタン押下時のメソッドはOnDalsanixMenuBtn.
			MultiBtn.GetComponent<UIButtonMessage>().functionName = TextFunctionNameOnDalsanixMenuBtn;

			// Move repeats this show or hide on the first Update for non-House scenes, and also
			// shifts the point groups' x positions.
			if (PlayerPrefs.HasKey("dalsanix_is_special_stage") && 
				PlayerPrefs.GetInt("dalsanix_is_special_stage") == 1) {
				dalsanixSpFarmPtLabel.transform.parent.gameObject.SetActive(true);
			} else {
				dalsanixSpFarmPtLabel.transform.parent.gameObject.SetActive(false);
			}

	  	}

		//- パーティー以外と文化祭系以外は、ユーザー情報表示（左上の地区）
		else
		{
			// This is the fallback for every other scene. It is the only branch that assigns
			// townLevelLabel, which the else branch of StatusUpdate writes.
			GameObject UserNameBar;
			UserNameBar = (GameObject)Instantiate(Resources.Load(ResourcesPathUserNameBar), Vector3.zero, Quaternion.identity);
			UserNameBar.transform.parent = leftInfoPanel.transform;
			UserNameBar.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			UserNameBar.transform.localPosition = new Vector3(0.0f, 0.0f, -50.0f);
			// ユーザー名ラベル
			userNameLabel = UserNameBar.transform.FindChild(ObjectNameUserNameLabel).gameObject.GetComponent("UILabel") as UILabel;
			// 町のレベルラベル
			townLevelLabel = UserNameBar.transform.FindChild(ObjectNameTowmLevelLabel).gameObject.GetComponent("UILabel") as UILabel;
			
			// マイページボタン表示は「BtnMypageMenu」になる.
			MultiBtnBackground.spriteName = TextSpriteNameBtnMypageMenu;
			// メニューボタン押下時のメソッドはOnMenuBtn.
			MultiBtn.GetComponent<UIButtonMessage>().functionName = TextFunctionNameOnMenuBtn;
		}
		
		// 毎フレームごと(Update)のバー表示処理を有効にする.
		moveFlag = true;
		
		// ステータス(デイリー回数等)情報を更新する
		StatusUpdate();
	}
	
	// 毎フレームごと
	void Update ()
	{
		// Start always sets moveFlag to true, so this block runs on the first frame and then
		// clears the flag.
		if (moveFlag == true) {
			// タウンは表示する各バーを初期位置に配置する.
			if (Application.loadedLevel == (int)Config.SceneList.House) {
				// In House the bars are only moved to the origin. Their active state is left as
				// the scene set it, while the two Dalsanix bars are switched by their flags.
				if (leftInfoPanelOn) {
					leftInfoPanel.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				}
				if (StatusBarOn) {
					statusBar.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				}
				if (MenuBarOn) {
					menuBar.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				}
				if (DalsanixStatusBarOn) {
					dalsanixStatusBar.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				}
				if (DalsanixMenuBarOn) {
					dalsanixMenuBar.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				}
				dalsanixStatusBar.SetActive(DalsanixStatusBarOn);
				dalsanixMenuBar.SetActive(DalsanixMenuBarOn);
				moveFlag = false;
			}
			else
			{
				// 各バーの表示を設定する.
				Move();
			}
		}
		
		// 初回チュートリアル時の幹事依頼のみ
		// メニューボタン誘導ポインタが存在する場合、削除する.
		if (PlayerPrefs.GetInt("is_tutorial_mission") == 1 && PlayerPrefs.GetInt("reqeust_mission_type") == 7 && PlayerPrefs.GetInt("tutorial_request_mission_step") == 1 && GameObject.Find(ObjectNameFingerIconRight) != null && GameObject.Find(ObjectNamePartyButton) == null) {
			// GameObject.Find returns only active objects. The party-button check above is
			// therefore true once the button is hidden, and the pointer beside it is removed on
			// that frame.
			GameObject go = GameObject.Find(ObjectNameFingerIconRight).gameObject;
			Destroy(go);
		}
	}
	
	// ステータス情報を更新する
	private void StatusUpdate () {
		// タウンはレベル表示
		if (Application.loadedLevel == (int)Config.SceneList.House || // タウン
			Application.loadedLevel == (int)Config.SceneList.HouseFriend || // タウン（マイオフィス）
		    Application.loadedLevel == (int)Config.SceneList.PartyGet || // かけあわせ申し込み
		    Application.loadedLevel == (int)Config.SceneList.PartyAll || // パーティー画面
		    Application.loadedLevel == (int)Config.SceneList.PartyAssistantList) // アシスタント一覧
		{

			// A missing key reads as 0f. With a zero condition the float quotient becomes infinity
			// or NaN, and that value is passed to setProgress as is.
			float town_score = PlayerPrefs.GetFloat("town_score");
			float town_fever_score = PlayerPrefs.GetFloat("town_fever_score");
			float town_level_up_condition = PlayerPrefs.GetFloat("town_level_up_condition");
			float town_fever_condition = PlayerPrefs.GetFloat("town_fever_condition");
			float setTownScore = 0f;
			float setPartyScore = 0f;
			
			// This gives a fill fraction. For example, town_score 12 with a level-up condition of
			// 30 gives 0.4.
			setTownScore = town_score / town_level_up_condition;
			
			setPartyScore = town_fever_score / town_fever_condition;
			
			// パーティースコアの表示条件 パーティークレア未達成
			if (town_fever_score < town_fever_condition) {
				// The party button shows only once the fever score reaches its condition, and
				// never in PartyAssistantList. For example, 80 against 100 hides it and 100
				// against 100 shows it.
				partyButtonObj.SetActive(false);
			} else {
				// パーティー画面時にパーティーボタンを表示しないようにする
				if (Application.loadedLevel != (int)Config.SceneList.PartyAssistantList) {
					partyButtonObj.SetActive(true);
				} else {
					partyButtonObj.SetActive(false);
				}
			}

			// 初回チュートリアル時の幹事依頼のみ
			// チュートリアルのパーティー案内をしていない場合、パーティーボタンに誘導ポインタを表示する
			if (PlayerPrefs.GetInt("is_tutorial_mission") == 1 && PlayerPrefs.GetInt("reqeust_mission_type") == 7 && PlayerPrefs.GetInt("tutorial_request_mission_step") == 1 && GameObject.Find(ObjectNamePartyButton) != null) {
				// ゲームオブジェクトを取得し、変数に格納する.
				GameObject partyButton = GameObject.Find(ObjectNamePartyButton).gameObject;
				// 誘導ポインタのPrefabを生成する.
				GameObject pointIcon = (GameObject)Instantiate(Resources.Load(ResourcesPathFingerIconRight), Vector3.zero, Quaternion.identity);
				// Hierarchy上で表示するオブジェクト名を設定する.
				pointIcon.name = ObjectNameFingerIconRight;
				// レイヤーを設定する.
				pointIcon.layer = partyButton.layer;
				// 親の位置と子の位置の設定する.
				pointIcon.transform.parent = partyButton.transform.parent.transform;
				// ローカル座標調整.
				pointIcon.transform.localPosition = new Vector3(partyButton.transform.localPosition.x + 50.0f, partyButton.transform.localPosition.y - 20.0f, partyButton.transform.localPosition.z - 30.0f);
				// ローカルスケール調整.
				pointIcon.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
				// 開始位置を設定する.
				pointIcon.GetComponent<RepeatObjectHandler>().Vec3PositionStart = pointIcon.transform.localPosition;
				// 移動開始状態にする.
				pointIcon.GetComponent<RepeatObjectHandler>().IsSwing = true;
			}

			 // These are found by the names inside the TownInfoBar that Start instantiated for the
			 // same five scenes.
			 ProgressBarStatusController Controller = GameObject.Find(ObjectNameTownLevelBar).GetComponent<ProgressBarStatusController>();
			 ProgressBarStatusController PartyController = GameObject.Find(ObjectNamePartyBar).GetComponent<ProgressBarStatusController>();
			
			 Controller.setProgress(setTownScore);
			 PartyController.setProgress(setPartyScore);
			
		}	
		// 文化祭1回戦作業パートトップ
		else if (Application.loadedLevel == (int)Config.SceneList.DalsanixCycleType1Farm)
		{
			// Start has already made the bar when this flag is 1, so creation here is skipped on
			// that first call and only the labels are refreshed.
			if (PlayerPrefs.GetInt("dalsanix_farm_flag") == 1) {
				if (eventTownFarmbar == null) {
					eventTownFarmbar = (GameObject)Instantiate(Resources.Load(ResourcesPathEventTownFarmBar), Vector3.zero, Quaternion.identity);	
					eventTownFarmbar.transform.parent = leftInfoPanel.transform;
					eventTownFarmbar.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
					eventTownFarmbar.transform.localPosition = new Vector3(0.0f, 0.0f, -5.0f);
					eventFarmEffectPointLabel = eventTownFarmbar.transform.FindChild(ObjectNameEventFarmEffctPointLabel).gameObject.GetComponent<UILabel>();
					eventSpFarmEffectPointLabel = eventTownFarmbar.transform.FindChild(ObjectNameEventSpFarmEffectPointLabel).gameObject.GetComponent<UILabel>();
					if (PlayerPrefs.HasKey("dalsanix_is_special_stage") && 
					    PlayerPrefs.GetInt("dalsanix_is_special_stage") == 1) {
						eventSpFarmEffectPointLabel.transform.parent.gameObject.SetActive(true);
					} else {
						eventSpFarmEffectPointLabel.transform.parent.gameObject.SetActive(false);
					}
				}

				// EVENTファーム用の表示情報
				eventFarmEffectPointLabel.text = PlayerPrefs.GetInt("dalsanix_farm_effect_point").ToString();
				// The SP label is written only when its group is shown. A missing point key is
				// displayed as "0".
				if (eventSpFarmEffectPointLabel.transform.parent.gameObject.activeSelf) {
					eventSpFarmEffectPointLabel.text = PlayerPrefs.HasKey("dalsanix_sp_farm_effect_point") ? PlayerPrefs.GetInt("dalsanix_sp_farm_effect_point").ToString() : "0";
				}
			}
		} else if (System.Array.IndexOf(DalsanixUserNameBarSceneIndexes, Application.loadedLevel) >= 0) {
			// ユーザー名
			userNameLabel.text = PlayerPrefs.GetString("first_name");

			// The Dalsanix status bar mirrors the jewel and point values that the common labels
			// below also show.
			dalsanixJewelLabel.text = PlayerPrefs.GetInt("exchange_coin").ToString();
			dalsanixPtLabel.text = PlayerPrefs.GetInt("appli_point").ToString();

			// 文化祭1回戦作業ポイント
			dalsanixFarmPtLabel.text = PlayerPrefs.GetInt("dalsanix_farm_effect_point").ToString();
			if (dalsanixSpFarmPtLabel.transform.parent.gameObject.activeSelf) {
				dalsanixSpFarmPtLabel.text = PlayerPrefs.HasKey("dalsanix_sp_farm_effect_point") ? PlayerPrefs.GetInt("dalsanix_sp_farm_effect_point").ToString() : "0";
			}

		}
		//- パーティー以外と文化祭系以外は、常に表示（ユーザー名、レベルの更新）
		else
		{
			// ユーザー名
			userNameLabel.text = PlayerPrefs.GetString("first_name");
			// 町のレベル
			townLevelLabel.text = TextPrefixTownLevel + PlayerPrefs.GetInt("town_level_id").ToString();
		}
		
		// 限時
		ticketLabel.text = PlayerPrefs.GetInt("ticket_count").ToString() + Textsolidus + TextMaxTicketCount;
		
		// 交換チケット
		ticketExchangeLabel.text = TextParenthesisOpen + PlayerPrefs.GetInt("charge_ticket_count").ToString() + TextSuffixTicket + TextParenthesisClose;
		
		// ジュエル
		jewelLabel.text = PlayerPrefs.GetInt("exchange_coin").ToString();
		
		// 獲得ポイント
		ptLabel.text = PlayerPrefs.GetInt("appli_point").ToString();
		
		// メニューバー ボタン操作制限設定
		MenuBarButtonStatus();

	}
	
	// メニューバー ボタン操作制限設定
	private void MenuBarButtonStatus() {
		
		// マップボタン
		if (!UserData.IsBtnMapMenuBarEnable){
			// Each locked button gets the gray suffix appended and its collider disabled. The
			// append is not guarded, so this method runs once per Start through StatusUpdate.
			GameObject go = MenuButtonPanel.transform.Find(ObjectNameMapButton).gameObject;
			UISprite Background = go.transform.Find(ObjectNameBackground).GetComponent<UISprite>();
			Background.spriteName = Background.spriteName + GrayScaleSpriteName;	
			go.GetComponent<Collider>().enabled = false;
		}
		
		// アイテムボタン
		if (!UserData.IsBtnItemMenuBarEnable){
			GameObject go = MenuButtonPanel.transform.Find(ObjectNameItemButton).gameObject;
			UISprite Background = go.transform.Find(ObjectNameBackground).GetComponent<UISprite>();
			Background.spriteName = Background.spriteName + GrayScaleSpriteName;	
			go.GetComponent<Collider>().enabled = false;
		}	
		
		// ショップボタン
		if (!UserData.IsBtnShopMenuBarEnable){
			GameObject go = MenuButtonPanel.transform.Find(ObjectNameShopButton).gameObject;
			UISprite Background = go.transform.Find(ObjectNameBackground).GetComponent<UISprite>();
			Background.spriteName = Background.spriteName + GrayScaleSpriteName;	
			go.GetComponent<Collider>().enabled = false;
		}else if(!UserData.IsShopAllEnable && Application.loadedLevel != (int)Config.SceneList.House)
		{ // 以下の条件以外のシーンのときは、ショップボタンを暗くする
			// The shop stays usable outside House only when every shop is unlocked. Otherwise this
			// branch grays it even though the shop button itself is enabled.
			GameObject go = MenuButtonPanel.transform.Find(ObjectNameShopButton).gameObject;
			UISprite Background = go.transform.Find(ObjectNameBackground).GetComponent<UISprite>();
			Background.spriteName = Background.spriteName + GrayScaleSpriteName;	
			go.GetComponent<Collider>().enabled = false;
		}
		
		// The Multi button is grayed only in these five scenes. PartyAssistantList and the scenes
		// in the Dalsanix list are left alone here; the Dalsanix list handles the Mypage button in
		// Start instead.
		if (Application.loadedLevel == (int)Config.SceneList.House || // タウン
			Application.loadedLevel == (int)Config.SceneList.HouseFriend || // タウン（マイオフィス）
			Application.loadedLevel == (int)Config.SceneList.PartyGet || // かけあわせ申し込み
			Application.loadedLevel == (int)Config.SceneList.PartyAll || // パーティー画面
			Application.loadedLevel == (int)Config.SceneList.DalsanixCycleType1Farm) // 文化祭1回戦作業パートトップ
		{
			// 多段活用ボタン
			if (!UserData.IsBtnMateMenuBarEnable){
				// FindChild is used here, so only a direct child of MenuButtonPanel named
				// MultiButton matches.
				GameObject go = MenuButtonPanel.transform.FindChild(ObjectNameMultiButton).gameObject;
				UISprite Background = go.transform.Find(ObjectNameBackground).GetComponent<UISprite>();
				Background.spriteName = Background.spriteName + GrayScaleSpriteName;	
				go.GetComponent<Collider>().enabled = false;
			}
			
		} 
	}	
	
	// 各バーの表示を設定する
	private void Move() {
		// 各バーを表示する
		leftInfoPanel.SetActive(leftInfoPanelOn);
		// SetActive takes the public flags as they are on the first Update, so another component
		// must set them before then.
		statusBar.SetActive(StatusBarOn);
		menuBar.SetActive(MenuBarOn);
		dalsanixStatusBar.SetActive(DalsanixStatusBarOn);
		dalsanixMenuBar.SetActive(DalsanixMenuBarOn);

		// 1回目のみ処理し、以降は無効にする.
		moveFlag = false;

		// This reads the same special-stage key as Start. On a special stage both point groups
		// show at -200 and -70; otherwise the SP group is hidden and the normal group moves to
		// -70.
		if (PlayerPrefs.HasKey("dalsanix_is_special_stage") && 
			PlayerPrefs.GetInt("dalsanix_is_special_stage") == 1) {
			dalsanixSpFarmPtLabel.transform.parent.gameObject.SetActive(true);

			Vector3 pos = dalsanixFarmPtLabel.transform.parent.localPosition;
			pos.x = DefaultFarmPointPositionLeft;
			dalsanixFarmPtLabel.transform.parent.localPosition = pos;
			pos = dalsanixSpFarmPtLabel.transform.parent.localPosition;
			pos.x = DefaultFarmPointPositionRight;
			dalsanixSpFarmPtLabel.transform.parent.localPosition = pos;
		} else {
			dalsanixSpFarmPtLabel.transform.parent.gameObject.SetActive(false);

			Vector3 pos = dalsanixFarmPtLabel.transform.parent.localPosition;
			pos.x = DefaultFarmPointPositionRight;
			dalsanixFarmPtLabel.transform.parent.localPosition = pos;
		}
	}
	
	/// <summary>
	/// プレイコントローラ＞右ボタン.
	/// メニューボタン押下時.
	/// </summary>
	private void OnMainButton ()
	{
		// BarButton is looked up on every press, so the field is set before OnMenuBar or
		// OffMenuBar uses it.
		BarButton = GameObject.Find("BarButton") as GameObject;
		
		// ボタンによりメニュー表示の場合
		if (isMenuOpen == false) {
			// When the menu opens in the House tutorial, tutorial_mission_step goes from 1 to 2.
			// Closing it sets the step back to 1, so the step follows the menu state.
			OnMenuBar();

			
			// チュートリアル
			if (Application.loadedLevel == (int)Config.SceneList.House && PlayerPrefs.GetInt("mission_type") == (int)Config.MissionType.Tutorial && PlayerPrefs.GetInt("tutorial_mission_step") != (int)Config.TutorialFarmEvent.FarmEventTutorial && PlayerPrefs.GetInt("tutorial_mission_step") == 1) {
				// メニューボタンを押し終わったので次のチュートリアルのステップへ進める
				PlayerPrefs.SetInt("tutorial_mission_step", 2);
			}
			
			// Opening the menu consumes the bar-button pointer and moves the request tutorial to
			// step 2. The checks below then add a pointer on the Map or Multi button.
			if (barButtonFingerIcon != null) {
				Destroy(barButtonFingerIcon);
				PlayerPrefs.SetInt("tutorial_request_mission_step", 2);
			}

			// 初回チュートリアルミッション
			if (PlayerPrefs.GetInt("is_tutorial_mission") == 1) {
				// Request mission type 2 points at the Map button. Type 5 points at the Multi
				// button, but only in the five scenes where that button leads to OnMateBtn.
				if (PlayerPrefs.GetInt("reqeust_mission_type") == 2 && PlayerPrefs.GetInt("tutorial_request_mission_step") == 2) {
					if (mapButtonFingerIcon == null) {
						MakeMapButtonFingerIcon();
					}
				} else if (PlayerPrefs.GetInt("reqeust_mission_type") == 5 && PlayerPrefs.GetInt("tutorial_request_mission_step") == 2) {
					if (Application.loadedLevel == (int)Config.SceneList.House || Application.loadedLevel == (int)Config.SceneList.HouseFriend || Application.loadedLevel == (int)Config.SceneList.PartyGet || Application.loadedLevel == (int)Config.SceneList.PartyAll || Application.loadedLevel == (int)Config.SceneList.DalsanixCycleType1Farm) {
						if (multiButtonFingerIcon == null) {
							MakeMultiButtonFingerIcon();
						}
					}
				}
			}


		} else {
			// メニューバーを閉じる
			OffMenuBar();

			
			// チュートリアル
			if (Application.loadedLevel == (int)Config.SceneList.House && PlayerPrefs.GetInt("mission_type") == (int)Config.MissionType.Tutorial && PlayerPrefs.GetInt("tutorial_mission_step") != (int)Config.TutorialFarmEvent.FarmEventTutorial && PlayerPrefs.GetInt("tutorial_mission_step") == 2) {
				// メニューを閉じたのでチュートリアルのステップを戻す
				PlayerPrefs.SetInt("tutorial_mission_step", 1);
			}
			// Closing the menu at step 2 undoes the step. The Map or Multi pointer is removed, the
			// step goes back to 1, and the pointer returns to the bar button.
			if (mapButtonFingerIcon != null) {
				Destroy(mapButtonFingerIcon);
				PlayerPrefs.SetInt("tutorial_request_mission_step", 1);
				MakeBarButtonFingerIcon();
			}
			// 初回チュートリアルミッション
			if (multiButtonFingerIcon != null) {
				// MakeBarButtonFingerIcon creates a pointer only when none exists, so reaching
				// this after the Map pointer branch does not make a second one.
				Destroy(multiButtonFingerIcon);
				PlayerPrefs.SetInt("tutorial_request_mission_step", 1);
				MakeBarButtonFingerIcon();
			}
		}
	}
	
	// メニューバー表示
	private void OnMenuBar ()
	{
		// Open state: the panel moves into view at y 10 and the bar button turns 90 degrees. Its
		// collider grows to 900 by 650, so a press over that wide area hits the button, and with
		// isMenuOpen true that press goes to the close branch.
		MenuButtonPanel.transform.localPosition = new Vector3 (300f, 10f, 0f);
		BarButton.transform.localRotation = Quaternion.Euler (0f, 0f, 90f);
		BarButton.GetComponent<BoxCollider>().center = new Vector3 (300, -150, -1.25f);
		BarButton.GetComponent<BoxCollider>().size = new Vector3 (900, 650, 0);
		if (multiButtonFingerIcon) {
			multiButtonFingerIcon.SetActive(true);
		}
		isMenuOpen = true;
	}
	
	// メニューバー非表示
	private void OffMenuBar ()
	{
		// Closed state: the panel moves to y 400 and the button returns to its 84 by 40 collider.
		// The null check covers OnItemBtn and OnShopBtn, which can call this before OnMainButton
		// has found BarButton.
		MenuButtonPanel.transform.localPosition = new Vector3 (300f, 400f, 0f);
		if (BarButton) {
			BarButton.transform.localRotation = Quaternion.identity;
			BarButton.GetComponent<BoxCollider>().center = new Vector3 (0, 0, -1.25f);
			BarButton.GetComponent<BoxCollider>().size = new Vector3 (84, 40, 0);
		}
		// The Multi pointer is hidden with the menu and shown again by OnMenuBar, without being
		// destroyed.
		if (multiButtonFingerIcon) {
			multiButtonFingerIcon.SetActive(false);
		}
		isMenuOpen = false;
	}

	// 文化祭1回戦作業パートトップ表示用バー
	private void OnDalsanixMainButton ()
	{
		// This finds the Dalsanix bar button on every press. OnDalsanixMenuBar has no null check,
		// so it relies on this lookup succeeding.
		dalsanixBarButton = GameObject.Find("DalsanixBarButton") as GameObject;
		
		// ボタンによりメニュー表示の場合
		if (isMenuOpen == false) {
			OnDalsanixMenuBar();
		} else {
			// メニューバーを閉じる
			OffDalsanixMenuBar();
		}
	}

	// 文化祭1回戦作業パートトップ表示用バー
	private void OnDalsanixMenuBar ()
	{
		// This uses the same open positions and collider sizes as OnMenuBar, applied to the
		// Dalsanix panel and button.
		dalsanixMenuButtonPanel.transform.localPosition = new Vector3 (300f, 10f, 0f);
		dalsanixBarButton.transform.localRotation = Quaternion.Euler (0f, 0f, 90f);
		dalsanixBarButton.GetComponent<BoxCollider>().center = new Vector3 (300, -150, -1.25f);
		dalsanixBarButton.GetComponent<BoxCollider>().size = new Vector3 (900, 650, 0);
		isMenuOpen = true;
	}
	
	// 文化祭1回戦作業パートトップ表示用バー
	private void OffDalsanixMenuBar ()
	{
		dalsanixMenuButtonPanel.transform.localPosition = new Vector3 (300f, 400f, 0f);
		// A null check is needed because OnDalsanixShopBtn can call this before any toggle has
		// found the button.
		if (dalsanixBarButton) {
			dalsanixBarButton.transform.localRotation = Quaternion.identity;
			dalsanixBarButton.GetComponent<BoxCollider>().center = new Vector3 (0, 0, -1.25f);
			dalsanixBarButton.GetComponent<BoxCollider>().size = new Vector3 (84, 40, 0);
		}
		isMenuOpen = false;
	}
	
	/// <summary>
	/// マイページボタン押下時.
	/// </summary>
	private void OnMypageBtn ()
	{
		// The closet avatar objects are removed before the fade starts the scene change.
		DestloyUITexture();
		// マイページ画面へロード.
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)Config.SceneList.Mypage);
	}

	/// <summary>
	/// マイページボタン押下時(文化祭).
	/// </summary>
	private void OnDalsanixMypageBtn ()
	{
		DestloyUITexture();
		// マイページ画面へロード.
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)Config.SceneList.DalsanixCycleType1My);
	}
	
	// マップボタン押下時
	private void OnMapBtn () {
		// Leaving for the map finishes the pointer step, setting tutorial_request_mission_step to
		// 3.
		if (mapButtonFingerIcon != null) {
			Destroy(mapButtonFingerIcon);
			PlayerPrefs.SetInt("tutorial_request_mission_step", 3);
		}
		DestloyUITexture();
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)Config.SceneList.Map);
	}
	
	// アイテムボタン押下時
	private void OnItemBtn () {
		// This expects an ItemController on the same GameObject; without one, GetComponent returns
		// null and the call throws.
		ItemController itemController = this.gameObject.GetComponent<ItemController>();
		itemController.DisplayItemPopUp();
		OffMenuBar();
	}
	
	// ショップボタン押下時
	private void OnShopBtn () {
		// The shop opens as an overlay under the object named Anchor, at z -200, instead of
		// loading a new scene. The menu is then closed.
		GameObject prefab = (GameObject)Instantiate(Resources.Load("Shop/ShopTop"), Vector3.zero, Quaternion.identity);
		prefab.name = "ShopTop";
		prefab.layer = (int)Config.GameObjectLayerType.Default;
		// This requires an active object named Anchor in the scene.
		prefab.transform.parent = GameObject.Find("Anchor").transform;
		prefab.transform.localPosition = new Vector3(0.0f, 0.0f, -200.0f);
		prefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		// チュートリアル
		if (Application.loadedLevel == (int)Config.SceneList.House && PlayerPrefs.GetInt("mission_type") == (int)Config.MissionType.Tutorial && PlayerPrefs.GetInt("tutorial_mission_step") != (int)Config.TutorialFarmEvent.FarmEventTutorial && PlayerPrefs.GetInt("tutorial_mission_step") == 2) {
			// ショップボタンを押し終わったので次のチュートリアルのステップへ進める
			PlayerPrefs.SetInt("tutorial_mission_step", 3);
		}
		OffMenuBar();
	}
	
	// ショップボタン押下時
	private void OnDalsanixShopBtn () {
		// 衣装ショップの初期設定をセットしたオブジェクトを生成する
		GameObject prefabCategory = (GameObject)Instantiate(Resources.Load("Shop/ShopCategoryData"), Vector3.zero, Quaternion.identity);
		prefabCategory.name = "ShopCategoryData";
		ShopCategoryData shopCategoryData = prefabCategory.GetComponent<ShopCategoryData>();
		// The category data object is created and configured before ShopTop is instantiated. It
		// selects the coordinate shop of the DalsanixType1 kind.
		shopCategoryData.SetDataShopCategory((int)Config.ShopType.Coordinate, (int)Config.ShopKasaiType.DalsanixType1);

		GameObject prefab = (GameObject)Instantiate(Resources.Load("Shop/ShopTop"), Vector3.zero, Quaternion.identity);
		prefab.name = "ShopTop";
		prefab.layer = (int)Config.GameObjectLayerType.Default;
		prefab.transform.parent = GameObject.Find("Anchor").transform;
		prefab.transform.localPosition = new Vector3(0.0f, 0.0f, -200.0f);
		prefab.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		// The Dalsanix menu is closed, not the normal one, so the shared isMenuOpen flag is reset
		// by this path.
		OffDalsanixMenuBar();
	}
	
	// メニュー押下時
	private void OnMenuBtn () {
		DestloyUITexture();
		// メニュー画面へロード.
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)Config.SceneList.Menu);
	}
	
	// メニュー押下時
	private void OnDalsanixMenuBtn () {
		DestloyUITexture();
		// メニュー画面へロード.
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)Config.SceneList.DalsanixMenu);
	}
	
	/// <summary>
	/// MATE.チュートリアル.
	/// 多段活用ボタン押下時.
	/// </summary>
	private void OnMateBtn () {
		// When the Multi pointer exists, pressing the button completes that tutorial step (step 3)
		// before PartyAll loads.
		if (multiButtonFingerIcon != null) {
			Destroy(multiButtonFingerIcon);
			PlayerPrefs.SetInt("tutorial_request_mission_step", 3);
		}
		DestloyUITexture();
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)Config.SceneList.PartyAll);
	}

	/// <summary>
	/// MATE.チュートリアル.
	/// 多段活用ボタン押下時.
	/// </summary>
	private void OnDalsanixMateBtn () {
		DestloyUITexture();
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)Config.SceneList.DalsanixCycleType1Mate);
	}
	
	/// <summary>
	/// This is public, so other code can put the pointer back on the bar button. It creates at most
	/// one pointer, because it does nothing while barButtonFingerIcon is still alive.
	/// </summary>
	public void MakeBarButtonFingerIcon() {
		if (BarButton == null) {
			BarButton = GameObject.Find("BarButton") as GameObject;
		}
		// The pointer is parented to the button at offset (-30, -30, -50). Its start position is
		// given to RepeatObjectHandler, which swings it around that point.
		if (barButtonFingerIcon == null) {
			barButtonFingerIcon = (GameObject)Instantiate(Resources.Load(ResourcesPathFingerIconLeft), Vector3.zero, Quaternion.identity);
			barButtonFingerIcon.layer = BarButton.layer;
			barButtonFingerIcon.transform.parent = BarButton.transform;
			barButtonFingerIcon.transform.localPosition = new Vector3(-30.0f, -30.0f, -50f);
			barButtonFingerIcon.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			barButtonFingerIcon.GetComponent<RepeatObjectHandler>().Vec3PositionStart = barButtonFingerIcon.transform.localPosition;
			barButtonFingerIcon.GetComponent<RepeatObjectHandler>().IsSwing = true;
		}
	}
	/// <summary>
	/// This does not check for an existing pointer, so callers test mapButtonFingerIcon first. It
	/// also requires an active MapButton, which means the menu must already be open.
	/// </summary>
	private void MakeMapButtonFingerIcon() {
		GameObject mapButton = GameObject.Find(ObjectNameMapButton);
		mapButtonFingerIcon = (GameObject)Instantiate(Resources.Load(ResourcesPathFingerIconLeft), Vector3.zero, Quaternion.identity);
		mapButtonFingerIcon.layer = mapButton.layer;
		mapButtonFingerIcon.transform.parent = mapButton.transform;
		mapButtonFingerIcon.transform.localPosition = new Vector3(-30.0f, -30.0f, -50f);
		mapButtonFingerIcon.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		mapButtonFingerIcon.GetComponent<RepeatObjectHandler>().Vec3PositionStart = mapButtonFingerIcon.transform.localPosition;
		mapButtonFingerIcon.GetComponent<RepeatObjectHandler>().IsSwing = true;
	}
	/// <summary>
	/// Callers test multiButtonFingerIcon first. The icon is later shown and hidden by OnMenuBar
	/// and OffMenuBar rather than recreated.
	/// </summary>
	private void MakeMultiButtonFingerIcon() {
		GameObject multiButton = GameObject.Find(ObjectNameMultiButton);
		multiButtonFingerIcon = (GameObject)Instantiate(Resources.Load(ResourcesPathFingerIconLeft), Vector3.zero, Quaternion.identity);
		multiButtonFingerIcon.layer = multiButton.layer;
		multiButtonFingerIcon.transform.parent = multiButton.transform;
		multiButtonFingerIcon.transform.localPosition = new Vector3(-30.0f, -30.0f, -50f);
		multiButtonFingerIcon.transform.localScale = new Vector3(1f, 1f, 1f);
		multiButtonFingerIcon.GetComponent<RepeatObjectHandler>().Vec3PositionStart = multiButtonFingerIcon.transform.localPosition;
		multiButtonFingerIcon.GetComponent<RepeatObjectHandler>().IsSwing = true;
	}
	
	/// <summary>
	/// UITextureを全て削除する.
	/// </summary>
	private void DestloyUITexture() {
		// The scene name is compared with the enum member's name, so this matches only while the
		// closet scene keeps the name AvatarClosetTop.
		if (Application.loadedLevelName == Config.SceneList.AvatarClosetTop.ToString()) {
			// Avatarを削除.
			Destroy(GameObject.Find("Avatar(Closet)"));
			// SelfAvatarListを削除.
			Destroy(GameObject.Find("SelfAvatarList"));
		}
	}

}
