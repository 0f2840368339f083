/*
 * Slides the page's top bars into view and handles the menu-bar buttons. Start finds the left info
 * panel, the status bar and both menu bars by name, attaches a mate-name bar prefab, chooses which
 * point labels stay visible, and parks every bar off screen at x = ±1000. Update then calls Move
 * each frame while moveFlag is set, easing the enabled bars toward x = 0 until they snap into
 * place. The tap handlers share isMenuOpen to toggle either menu panel. The remaining buttons load
 * scenes through NGUIFadeInAndOut or open the item and shop popups.
 */
using UnityEngine;

//============================================
// OnlyMenuBarの制御
//============================================
public class OnlyMenuBarController : MonoBehaviour
{
	// UI:フレンドページ上部
	private const string ObjectNameLeftInfoPanel = "LeftInfoPanel";		// オブジェクト名：左側の情報パネル
	private const string ObjectNameMateNameLabel = "UserNameLabel";		// オブジェクト名：左側のメイト名バー
	private const string ObjectNameTowmLevelLabel = "TownLevelLabel";	// オブジェクト名：左側のタウンレベルバー
	private const string ObjectNameStatusBar = "StatusBar";				// オブジェクト名：ステータスバー(右上)
	private const string ObjectNameTicketLabel = "TicketLabel";			// オブジェクト名：デート回数
	private const string ObjectNameTicketExchangeLabel = "TicketExchangeLabel";	// オブジェクト名：預け回数
	private const string ObjectNameJewelLabel = "JewelLabel";			// オブジェクト名：ジュエル
	private const string ObjectNamePtLabel = "PtLabel";					// オブジェクト名：pt
	private const string ObjectNameMenuBar = "MenuBar";					// オブジェクト名：メニューバー(右上)
	private const string ObjectNameMenuButtonPanel = "MenuButtonPanel";	// オブジェクト名：メニューボタンパネル
	private const string ObjectNameDalsanixMenuBar = "DalsanixMenuBar";					// フェス開催時オブジェクト名：メニューバー(右上)


	// UI/SmoothMove:フレンドページ上部
	private const string ObjectNameBackground = "Background";			// オブジェクト名：背景
	private const string ObjectNameBar = "Bar";							// オブジェクト名：バー
	private const string ObjectNameBarBase = "Base";					// オブジェクト名：バーベース
	private const string ObjectNameTownLevelBar = "TownLevelBar";		// オブジェクト名：タウンレベルバー
	private const string ObjectNamePartyBar = "PartyBar";				// オブジェクト名：パーティーレベルバー
	private const string ObjectNameMultiButton = "MultiButton";			// オブジェクト名：メニューボタン
	private const string ObjectNameFarmPointIcon = "FarmPointIcon";		// オブジェクト名：藍しずくアイコン
	private const string ObjectNameFarmPointLabel = "FarmPoint/Label";			// オブジェクト名：スナップ中ご飯表示
	private const string ObjectNameSpFarmPointLabel = "SpFarmPoint/Label";	// オブジェクト名：SPスナップ中ご飯表示


	// リソースパス
	private const string ResourcesPathTownInfoBar = "Prefab/TownInfoBar";						// タウン名、オーナー名、タウンレベルバー＆ポイント
	private const string ResourcesPathMateNameBar = "Prefab/MateNameBar";						// メイト名、メイトレベルバー＆ポイント

	// 表示用テキスト打出し
	private const string TextPrefixTownLevel = "Lv.";					// タウンレベル表記
	private const string TextMaxTicketCount = "5";						// デート＆預け回数表記
	private const string TextSuffixTicket = "枚";						// デート＆預け回数表記
	private const string Textsolidus = "/" ;
	private const string TextParenthesisOpen = "(" ;
	private const string TextParenthesisClose = ")" ;
	// スプライト名
	private const string TextSpriteNameBtnMypageFriend = "BtnMypageFriend";
	private const string TextSpriteNameBtnMypageMenu = "BtnMypageMenu";
	// 関数名
	private const string TextFunctionNameOnMateBtn = "OnMateBtn";
	private const string TextFunctionNameOnMenuBtn = "OnMenuBtn";
	//スムース用
	private const float DefaultBarPositionLeft = -1000.0f;						// 初期バー表示位置(左)
	private const float DefaultBarPositionRight = 1000.0f;						// 初期バー表示位置(右)
	private const float MaxTownScore = 30f;
	private const float MaxPartyScore = 100f;

	//防止
	public string callApi = null;
	/// <summary>
	/// Open state shared by the normal and the DalsanixMenuBar toggles. Opening one menu therefore
	/// makes the next tap on the other toggle take its close branch.
	/// </summary>
	public bool isMenuOpen = false;
	/// <summary>
	/// Read in Start and Move. When false and MenuBarOn is true, Start hides the FarmPoint label's
	/// parent; when true, Move also slides dalsanixMenuBar in. Being public, it can be set in the
	/// Inspector before Start reads it.
	/// </summary>
	public bool DalsanixMenuBarOn = false;

	private GameObject leftInfoPanel = null;							// 左側の情報パネル
	private UILabel mateNameLabel = null;									// メイト名ラベル
	private GameObject townLevelBar = null;							// 左側のタウンレベルバー
	private GameObject partyBar = null;								// 左側のパーティーレベルバー
	private float townLevelBarX = 0f;									// タウンレベルバーの最大値(X)
	private float partyBarX = 0f;										// パーティーレベルバーの最大値(X)
	private GameObject statusBar = null;								// ステータスバー(右上)
	private GameObject menuBar = null;									// メニューバー(左側：一般)
	private GameObject MenuButtonPanel = null;		// メニューバーボタン説明
	private GameObject BarButton = null;
	private GameObject dalsanixMenuBar = null;						// フェス出すとのメニューバー(左側)
	private GameObject dalsanixMenuButtonPanel = null;				// フェス出すとのメニューバーボタン説明
	private GameObject dalsanixBarButton = null;

	//スムース用
	private float leftInfoPanel_pos_x;
	private float statusBar_pos_x;
	private float menuBar_pos_x;
	private float dalsanix_menuBar_pos_x;
	/// <summary>
	/// StatusBarOn and leftInfoPanelOn gate both the easing and Move's finish test, while MenuBarOn
	/// gates only the easing and Start's label hiding. A panel whose flag is false is never moved
	/// by Move, so it stays where Start parked it at x = ±1000.
	/// </summary>
	public bool StatusBarOn = true;
	public bool leftInfoPanelOn = true;
	public bool MenuBarOn = true;
	/// <summary>
	/// Set in Start and cleared by Move once the bars snap to x = 0; nothing here sets it again, so
	/// the slide-in runs once per component.
	/// </summary>
	private bool moveFlag = true;

	//============================================
	// 開始
	//============================================
    void Start()
    {
		// GameObject.Find returns only active objects, and the lines below dereference these
		// results without null checks, so all four bars must exist and be active when Start runs.
		leftInfoPanel = GameObject.Find(ObjectNameLeftInfoPanel);
		statusBar = GameObject.Find(ObjectNameStatusBar);
		menuBar = GameObject.Find(ObjectNameMenuBar);
		dalsanixMenuBar = GameObject.Find(ObjectNameDalsanixMenuBar);
		// Both menu bars need a direct child named MenuButtonPanel. The normal one is moved by
		// OnMenuBar/OffMenuBar, the Dalsanix one by the Dalsanix toggles.
		MenuButtonPanel = menuBar.transform.FindChild(ObjectNameMenuButtonPanel).gameObject;
		dalsanixMenuButtonPanel = dalsanixMenuBar.transform.FindChild(ObjectNameMenuButtonPanel).gameObject;

		//中央ボタン
		GameObject multiButton = MenuButtonPanel.transform.FindChild(ObjectNameMultiButton).gameObject;
		UISprite background = multiButton.transform.FindChild(ObjectNameBackground).gameObject.GetComponent("UISprite") as UISprite;

		// 左情報パネル(メイト名　追加)
		GameObject mateNameBar = (GameObject)Instantiate(
			Resources.Load(ResourcesPathMateNameBar),
			Vector3.zero,
			Quaternion.identity
		);
		// Assigning transform.parent keeps the world transform, so local scale and position are
		// reset right after, placing the bar at the panel's origin at local z -50.
		mateNameBar.transform.parent = leftInfoPanel.transform;
		mateNameBar.transform.localScale = new Vector3(1f, 1f, 1f);
		mateNameBar.transform.localPosition = new Vector3(0f, 0f, -50f);

		// メイト名
		mateNameLabel = mateNameBar.transform.FindChild(ObjectNameMateNameLabel).gameObject.GetComponent("UILabel") as UILabel;		

		// メニューボタン画像(ハンバーガー)
		background.spriteName = TextSpriteNameBtnMypageMenu;	// メニュー

		// With the normal menu bar on and the Dalsanix bar off, the FarmPoint object (the label's
		// parent) is hidden; a missing child is tolerated by the null check.
		if (MenuBarOn == true && !DalsanixMenuBarOn){
			Transform dalsanixGrayObj = mateNameBar.transform.FindChild(ObjectNameFarmPointLabel);
			if( null != dalsanixGrayObj ) {
				dalsanixGrayObj.transform.parent.gameObject.SetActive(false);
			}
		}

		// 通常と通常フェス非表示
		if (MenuBarOn == true && !DalsanixMenuBarOn
		    || !PlayerPrefs.HasKey ("dalsanix_is_special_stage")
		    || PlayerPrefs.GetInt ("dalsanix_is_special_stage") == 0) {
			// フェススペシャルＳＰ→ただの
			Transform dalsanixGrayObj = mateNameBar.transform.FindChild(ObjectNameSpFarmPointLabel);
			if( null != dalsanixGrayObj ) {
				dalsanixGrayObj.transform.parent.gameObject.SetActive(false);
			}
		}
		
		// 中央ボタン
		// タップで呼ばれるイベント設定
		multiButton.GetComponent<UIButtonMessage>().functionName = TextFunctionNameOnMenuBtn ;
		
		moveFlag = true;

		// Parks every bar off screen regardless of the On flags; only bars whose flag is true are
		// brought back by Move.
		leftInfoPanel.transform.localPosition = new Vector3(DefaultBarPositionLeft*1,0f,0f);
		statusBar.transform.localPosition = new Vector3(DefaultBarPositionRight,0f,0f);
		menuBar.transform.localPosition = new Vector3(DefaultBarPositionRight,0f,0f);
		dalsanixMenuBar.transform.localPosition = new Vector3(DefaultBarPositionRight,0f,0f);

	}

	//============================================
	// 更新
	//============================================
	void Update()
	{
		// Move uses the references found in Start, which Unity runs before the first Update; once
		// Move clears moveFlag, this does nothing.
		if(moveFlag)Move();
	}

	//============================================
	// Move
	//============================================
	private void Move(){
		// Each frame every enabled bar's x is scaled by 0.9, a geometric ease toward 0. From 1000
		// the offset after n frames is 1000·0.9^n, which is 0.105 after 87 scalings and 0.094
		// after 88; the next call sees it past 0.1 and snaps. The left panel mirrors this from
		// -1000.
		leftInfoPanel_pos_x = leftInfoPanel.transform.localPosition.x;
		statusBar_pos_x = statusBar.transform.localPosition.x;
		menuBar_pos_x = menuBar.transform.localPosition.x;
		dalsanix_menuBar_pos_x = dalsanixMenuBar.transform.localPosition.x;

		// Finish test: the left panel must be above -0.1 and the status bar below 0.1, but a panel
		// whose On flag is false counts as done. With both flags false the bars snap on the first
		// call. The menu bars are not tested and snap together with these two.
		if((leftInfoPanel_pos_x > -0.1f && statusBar_pos_x < 0.1)
			|| leftInfoPanelOn == false && statusBar_pos_x < 0.1
			|| leftInfoPanel_pos_x > -0.1f && StatusBarOn == false
		    || leftInfoPanelOn == false && StatusBarOn == false){
			
			// Snapping to exactly 0 removes the residual offset that multiplying by 0.9 never
			// fully clears.
			if(leftInfoPanelOn == true)leftInfoPanel.transform.localPosition = new Vector3(0f,0f,0f);
			if(StatusBarOn == true)statusBar.transform.localPosition = new Vector3(0f,0f,0f);
			if(MenuBarOn == true)menuBar.transform.localPosition = new Vector3(0f,0f,0f);
			if(DalsanixMenuBarOn == true)dalsanixMenuBar.transform.localPosition = new Vector3(0f,0f,0f);

			moveFlag = false;
		}else{
			if(leftInfoPanelOn == true)leftInfoPanel.transform.localPosition = new Vector3(leftInfoPanel_pos_x*0.9f,0f,0f);
			if(StatusBarOn == true)statusBar.transform.localPosition = new Vector3(statusBar_pos_x*0.9f,0f,0f);
			if(MenuBarOn == true)menuBar.transform.localPosition = new Vector3(menuBar_pos_x*0.9f,0f,0f);
			if(DalsanixMenuBarOn == true)dalsanixMenuBar.transform.localPosition = new Vector3(dalsanix_menuBar_pos_x*0.9f,0f,0f);
		}
	}

	//---------------------------------------------------------------
	// メニューボタンタップ (通常)
	//---------------------------------------------------------------
	private void OnMainButton(){
		// BarButton is looked up by name on every tap, so it must be active in the scene for
		// OnMenuBar and OffMenuBar to use it.
		BarButton = GameObject.Find("BarButton");
		if (!isMenuOpen) OnMenuBar();
			else OffMenuBar();
	}
	private void OnMenuBar(){
		// メニューリストを表示
		MenuButtonPanel.transform.localPosition = new Vector3(300f,50f,0f);
		BarButton.transform.localRotation = Quaternion.Euler(0f,0f,90f);
		isMenuOpen = true;
	}
	/// <summary>
	/// Also called by OnItemBtn and OnShopBtn, so those handlers rely on OnMainButton having
	/// already set BarButton.
	/// </summary>
	private void OffMenuBar(){
		// メニューリストを非表示
		MenuButtonPanel.transform.localPosition = new Vector3(300f,400f,0f);
		BarButton.transform.localRotation = Quaternion.identity;
		isMenuOpen = false;
	}

	//---------------------------------------------------------------
	// メニューボタンタップ (フェス出すとの日追加)
	//---------------------------------------------------------------
	private void OnDalsanixMainButton(){
		// The Dalsanix bar button is looked up by name on every tap, like BarButton in
		// OnMainButton.
		dalsanixBarButton = GameObject.Find("DalsanixBarButton");
		if (!isMenuOpen) OnDalsanixMenuBar();
			else OffDalsanixMenuBar();
	}
	private void OnDalsanixMenuBar(){
		// メニューリストを表示
		dalsanixMenuButtonPanel.transform.localPosition = new Vector3(300f,10f,0f);
		dalsanixBarButton.transform.localRotation = Quaternion.Euler(0f,0f,90f);
		// While open, the button's BoxCollider grows to 900×650 centred at (300, -150).
		// OffDalsanixMenuBar restores the 84×40 collider at the origin.
		dalsanixBarButton.GetComponent<BoxCollider>().center   = new Vector3( 300f,-150f,-1.25f );
		dalsanixBarButton.GetComponent<BoxCollider>().size = new Vector3( 900f, 650f,0.0f );
		isMenuOpen = true;
	}
	private void OffDalsanixMenuBar(){
		dalsanixMenuButtonPanel.transform.localPosition = new Vector3(300f,400f,0f);
		// Unity's bool conversion is false for an unset or destroyed object. In that case the
		// rotation and collider reset is skipped, but the panel still moves and isMenuOpen is
		// still cleared.
		if(dalsanixBarButton){
			dalsanixBarButton.transform.localRotation = Quaternion.identity;
			dalsanixBarButton.GetComponent<BoxCollider>().center   = new Vector3( 0f,0f,-1.25f );
			dalsanixBarButton.GetComponent<BoxCollider>().size = new Vector3( 84f, 40f ,0.0f);
		}
		isMenuOpen = false;
	}

	//---------------------------------------------------------------
	// マイページボタンタップ
	//---------------------------------------------------------------
	private void OnMypageBtn(){
			// Fades out and loads scene index 4. Each scene button below works the same way and
			// differs only in the index passed.
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel (4);
	}

	//--------------------------------------------------------
	// フェス出すとの日マイページボタンタップ
	//--------------------------------------------------------
	private void OnDalsanixMypageBtn(){
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel(44);
	}

	//---------------
	// マップページへ遷移
	//---------------
	private void OnMapBtn(){
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel(33);
	}

	//----------------
	// アイテム一覧
	//----------------
	private void OnItemBtn(){
		// Expects an ItemController on this same GameObject; the popup is shown before the menu is
		// closed.
		ItemController itemController = base.gameObject.GetComponent<ItemController>() as ItemController;
		itemController.DisplayItemPopUp();

		OffMenuBar();
	}
	
	//----------------
	// ショップ一覧
	//----------------
	private void OnShopBtn(){
		// The ShopTop prefab is parented under the Anchor object at local z -200. Position and
		// scale are set after parenting because reparenting keeps world values.
		GameObject shopPrefab = (GameObject)Instantiate(Resources.Load("Shop/ShopTop"), Vector3.zero, Quaternion.identity);
		shopPrefab.name = "ShopTop";
		shopPrefab.layer = 0;
		shopPrefab.transform.parent = GameObject.Find("Anchor").transform;
		shopPrefab.transform.localPosition = new Vector3(0f, 0f, -200.0f);
		shopPrefab.transform.localScale = new Vector3(1f, 1f, 1f);

		OffMenuBar();
	}

	//--------------------------------------
	// defaultメニューボタンタップ(バーガーボタン)
	//--------------------------------------
	private void OnMenuBtn(){
		// The centre MultiButton reaches this handler because Start sets its UIButtonMessage
		// function name to OnMenuBtn.
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel(26);
	}

	//----------------------------------------------
	// フェス出すとの日モードのメニューフェードinアウトボタン
	//----------------------------------------------
	private void OnDalsanixMenuBtn(){
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel(52);
	}

	//----------------------------------------------
	// メイトボタンタップ(アイコンは変わってない)
	//----------------------------------------------
	private void OnMateBtn(){
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel(5);
	}
	
	//----------------------------------------------
	// フェス出すの日メイトボタンタップ
	//----------------------------------------------
	private void OnDalsanixMateBtn(){
		// Dalsanix counterpart of OnMateBtn, fading to scene index 55 instead of 5.
		NGUIFadeInAndOut.FadeOutApplicationLoadLevel(55);
	}
}
