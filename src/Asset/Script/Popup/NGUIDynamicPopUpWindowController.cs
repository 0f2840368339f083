/*
 * Drives one NGUI pop-up window: it sizes a background, adds optional parts (a message label,
 * yes/no/OK buttons, a custom object, a UniWebView page or a scrolling image list), and animates
 * the window open and closed. Callers pick a size with SetSize, add parts, then call Active(true),
 * often by SendMessage as PUDragImageList_OnClick does. Update then plays the open animation: the
 * window's height scale and the panel alpha rise from 0 to 1, and afterwards the dark wall behind
 * it fades in. Close destroys most parts and replays the same animation in reverse. Button clicks
 * and close events reach other objects through NGUI UIButtonMessage and Unity SendMessage, using
 * target objects and method names held in fields.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Awake needs child objects named "CloseButton" and "Wall" and a UIPanel on the same object. Any
/// size-dependent layout set while a part is created is overwritten by a later SetSize call, so
/// calling SetSize first or last gives different positions.
/// </summary>
public class NGUIDynamicPopUpWindowController : MonoBehaviour {
	//NGUIDynamicPopUpWindowController -------------------------------------------------------------------------

	protected const short LargeSize = 1;
	/// <summary>
	/// SizeType codes written by SetSize. Each is one more than its BackGroundScall index, e.g.
	/// ExtraSmallSize 4 pairs with BackGroundScall[3].
	/// </summary>
	protected const short MediumSize  = 2;
	protected const short SmallSize = 3;
	protected const short ExtraSmallSize = 4;
	protected const short ExtraLargeSize = 5;

	/// <summary>
	/// Used only by PUDragImageList. GameObject.Find looks up AnchorObjName in the scene, and each
	/// image is named ImgNamePrefix plus its index, e.g. "parts_0".
	/// </summary>
	private const string BasePanelPath = "Prefab/Promotion/BasePanel";
	private const string AnchorObjName = "Anchor";
	private const string GridObjName = "Grid";
	private const string ImgNamePrefix = "parts_";
	/// <summary>
	/// Items whose "type" value equals ItemTypeBtn become clickable in PUDragImageList. All other
	/// items are plain images.
	/// </summary>
	private const int ItemTypeBtn = 2;
	
	/// <summary>
	/// Compared with a clicked item's "transit_type" in PUDragImageList_OnClick when no click
	/// target is set. Any other value does nothing.
	/// </summary>
	private const int TransitTypeScene = 1;
	private const int TransitTypeWebview = 2;
	private const int TransitTypeOpenShop = 3;
	private const string PopUpWindow = "Prefab/PopUpWindowNGUI";
	
	/// <summary>
	/// Read only by the switch in PUDragImageList, which uses it to choose the clip range.
	/// </summary>
	protected enum SizeStatus{
		LARGE,
		MEDIUM,
		SMALL,
		EXTRASMALL,
		EXTRALARGE,
	}
	
	private GameObject Wall;//背景部分
	private UISprite Wall_Sprite;//背景画像
	/// <summary>
	/// Runs from 0 to 1 and is multiplied by 0.2 to give the wall's colour alpha, so the wall never
	/// gets darker than 20% black.
	/// </summary>
	private float wall_alpha = (float) 0;//背景用alpha

	///生成するウィンドウの種類
	///Large:640*400
	///Medium:640*320
	///Small:640*240
	private Vector3 WindowScale = Vector3.zero;

//position,scaleをサイズ別に

	protected Vector3[] BackGroundScall = {
		new Vector3(595,386,1), //Large
		new Vector3(595,311,1), //Medium
		new Vector3(595,235,1), //Small
		new Vector3(706,60,1),  //XSmall
		new Vector3(680,440,1)};//XLarge
	/// <summary>
	/// Created by the first setSize* call and reused by later ones, which only swap its sprite
	/// name, position and scale.
	/// </summary>
	protected GameObject BackGroundObj = null;
	
	protected GameObject puLabel  = null;//メッセージ更新　puLabel
	
	protected UILabel label = null;
	
	/// <summary>
	/// Holds every line passed to PULabel since the last reset. The label shows its full contents
	/// from the second call onward.
	/// </summary>
	protected System.Text.StringBuilder strBuilder  = null;//puLabel用strBuilder
	
	//webview用.
	GameObject puWebview;
	UniWebView uniWebview;
	/// <summary>
	/// Set when a web view is created and cleared by Update once the open animation has reached
	/// full scale. At that point the view is made visible.
	/// </summary>
	bool webViewReady = false;
	bool isFullScreen = false;
	
	//カスタマイズ可能スロット.
	[NonSerialized]
	public GameObject puGameObject  = null;
	
	/// <summary>
	/// The child found in Awake. Its UIButtonMessage is kept in uibuttonmessageClose, so the
	/// close-button setters can retarget it.
	/// </summary>
	protected GameObject CloseButton = null;
	protected GameObject puOkButton = null;
	protected GameObject puYesButton = null;
	protected GameObject puNoButton = null;
	/// <summary>
	/// Defaults used when the buttons are instantiated. The method-name setters replace them for
	/// buttons created later and also update any button that already exists.
	/// </summary>
	private string puNoButtonMethodName = "NoButton";
	private string puYesButtonMethodName = "YesButton";
	private string puOkButtonMethodName = "OkButton";
	/// <summary>
	/// Sent by Close to puCloseButtonGameObject. It is only used when that object has been set
	/// through the two-argument PUCloseButtonMethodSetter.
	/// </summary>
	private string puCloseButtonMethodName = string.Empty;
	
	/// <summary>
	/// True while an open or close animation is running. ScaleChange and AlphaChange clear it when
	/// their value reaches its end point.
	/// </summary>
	private bool activeflg = false;//動作用の人
	
	private float scale = (float) 0;//エフェクトscale
	private float alpha = (float) 0;//エフェクトalpha
	
	/// <summary>
	/// The direction of the animation: false while opening, true once Close has run.
	/// </summary>
	private bool close = false;
	
	//背景のエフェクト用の値
	private bool wall_active = false;//動作用の人
	/// <summary>
	/// Move writes the animated alpha into this panel's alpha.
	/// </summary>
	private UIPanel PopUpWindowPanel =  null;
	private GameObject puCloseButtonGameObject = null;
	private UIButtonMessage uibuttonmessageClose = null; 
	
	//サイズ別の設定.
	protected short SizeType;  
	
	//DragImageList 固有の変数.
	private SizeStatus sizeStatus;
	/// <summary>
	/// Incremented by each finished PUDragImageList_ImgSetter coroutine. PUDragImageList waits
	/// until it equals the item count.
	/// </summary>
	private int itemLoadCount = 0;
	private GameObject[] imgSprite;
	private bool is_dlCompleate = false;
	
	//DragImageList呼び出し用メッフソッド.
	private GameObject _PUDragImageListTarget;
	/// <summary>
	/// Set by PUDragImageListTargetSetter. When non-null, clicks on list items are forwarded here
	/// instead of running the built-in transit handling.
	/// </summary>
	private string _PUDragImageListMethodName;
	
	private GameObject _puDragImageListIsTimeOutTarget;
	private string _puDragImageListIsTimeOutMethodName;

	/// <summary>
	/// Hides the wall and the window by scaling them to zero. It first saves the window's designed
	/// scale in WindowScale, so Move can grow back toward it.
	/// </summary>
	protected virtual void Awake(){		
		CloseButton = this.transform.FindChild("CloseButton").gameObject;
		this.uibuttonmessageClose = this.CloseButton.GetComponent<UIButtonMessage>();
		Wall = this.transform.FindChild("Wall").gameObject;
		Wall_Sprite =(UISprite) Wall.GetComponent("UISprite");//壁の取得
		Wall_Sprite.transform.localScale = new Vector3(0,0,0); //消した状態にしておく.
		PopUpWindowPanel =(UIPanel) GetComponent("UIPanel");
		WindowScale = this.transform.localScale;
		this.transform.localScale = new Vector3(0,0,0);
		this.gameObject.tag = "PopUpWindow";	//魚眼のポップアップであることを差別化.
	}
	
	/// <summary>
	/// While activeflg is set, each frame moves scale and alpha one step and applies them.
	/// ExtraSmall windows jump straight to scale 0 or 1, but their alpha still fades.
	/// </summary>
	protected virtual void Update () {
		if (activeflg){//エフエクト処理
			if (SizeType != ExtraSmallSize) {
				ScaleChange();
			}
			else {
				if (close){
					scale = (float) 0;
				}
				else{
					scale = (float) 1;
				}
			}
			AlphaChange();
			Move();
		}else{
			// The exact comparison with 1 works because ScaleChange clamps scale to exactly 1. The
			// web view is only revealed after the window has finished growing. On that frame the
			// wall branch is skipped.
			if(scale == (float) 1 && webViewReady){
				//webviewだけscaleを調整してるのでウェイト後にsetvisibleを呼ぶ.
				puWebview.SendMessage("SetVisible",true);
				webViewReady = false;
			}else if(wall_active && !activeflg){//壁の表示コントロール
				Wall_Sprite.color = new Color(0f, 0f, 0f, 0.2f * wall_alpha);
				WallScaleChange();
				Wall_Sprite.transform.localScale = new Vector3(854f, 600f, 1f); 
			}
		}
	}
	
	//サイズ別の設定設定.
	protected virtual void SetSize(string type){
		// Only the two spellings listed for each size are matched. Any other string, including
		// "LARGE", falls back to Large.
		switch(type){
			case "Large":
			case "large":
				setSizeLarge();
				SizeType = LargeSize;
			break;
			
			case "Medium":
			case "medium":
				setSizeMedium();
				SizeType = MediumSize;
			break;
			
			case "Small":
			case "small":
				setSizeSmall();
				SizeType = SmallSize;
			break;
			
			case "XSmall":
			case "xsmall":
				setExtraSizeSmall();
				SizeType = ExtraSmallSize;
			break;
			
			case "XLarge":
			case "xlarge":
				setExtraSizeLarge();
				SizeType = ExtraLargeSize;
			break;
			
			default:
				setSizeLarge();
				SizeType = LargeSize;
			break;
		}
	}

	//label
	public void PULabel(string mes){
		// The label is created once and placed according to SizeType at that moment. Close only
		// deactivates it, so later calls reuse the same object.
		if(!puLabel){
			puLabel = (GameObject)Instantiate(Resources.Load("PopUpWindowParts/PULabel"), Vector3.zero, Quaternion.identity);
			puLabel.transform.parent = transform;
			puLabel.transform.localScale = new Vector3(23f,23f,1f);
			switch(SizeType) {
				case LargeSize:
				case MediumSize:
				case SmallSize:
					puLabel.transform.localPosition = new Vector3(0f,20f,-20f);
				break;
				case ExtraSmallSize:
					puLabel.transform.localPosition = new Vector3(0f,220f,-20f);
				break;
				default:
					puLabel.transform.localPosition = new Vector3(0f,20f,-20f);
				break;
			}
		}
		puLabel.SetActive(true);
		// The first call after creation or after Close sets the text directly. Later calls append
		// lines, e.g. PULabel("A") then PULabel("B") shows "A", then "A", "B", each followed by a
		// line break.
		if(!label){
			label = puLabel.GetComponent("UILabel") as UILabel;
			label.text = mes;
			strBuilder = new System.Text.StringBuilder();
			strBuilder.AppendLine (mes);
		} else {
			strBuilder.AppendLine (mes);
			label.text = strBuilder.ToString();
		}
	}
	
	//「はい」「いいえ」ボタン表示.
	public void PUYNButton(GameObject BackGameObject){		
		// Replaces both buttons if either is missing. The (±100,-50) positions set below are
		// always overwritten by the size switch, which either moves both buttons or hides them for
		// XSmall and XLarge.
		if(!puYesButton || !puNoButton){
			puYesButton = (GameObject)Instantiate(Resources.Load("PopUpWindowParts/PUYesButton"), Vector3.zero, Quaternion.identity);
			puNoButton = (GameObject)Instantiate(Resources.Load("PopUpWindowParts/PUNoButton"), Vector3.zero, Quaternion.identity);
			
			UIButtonMessage YesB = puYesButton.GetComponent("UIButtonMessage") as UIButtonMessage;
			YesB.target = BackGameObject;
			YesB.functionName = puYesButtonMethodName;
			puYesButton.transform.parent = transform;
			puYesButton.transform.localPosition = new Vector3(-100f,-50f,-5f);
			puYesButton.transform.localScale = new Vector3(1f,1f,1f);
			
			UIButtonMessage NoB = puNoButton.GetComponent("UIButtonMessage") as UIButtonMessage;
			NoB.target = BackGameObject;
			NoB.functionName = puNoButtonMethodName;
			puNoButton.transform.parent = transform;
			puNoButton.transform.localPosition = new Vector3(100f,-50f,-5f);
			puNoButton.transform.localScale = new Vector3(1f,1f,1f);	
			switch(SizeType) {
				//それぞれのサイズで基本的な位置は小さいほどバランスよく見えるからメニューはほぼ合わせる.
				case LargeSize:
					puYesButton.transform.localPosition = new Vector3(-100f,-120f,-5f);
					puNoButton.transform.localPosition = new Vector3(100f,-120f,-5f);
				break;
				
				case MediumSize:
					puYesButton.transform.localPosition = new Vector3(-100f,-80f,-5f);
					puNoButton.transform.localPosition = new Vector3(100f,-80f,-5f);
				break;
				
				case SmallSize:
					puYesButton.transform.localPosition = new Vector3(-100f,-60f,-5f);
					puNoButton.transform.localPosition = new Vector3(100f,-60f,-5f);
				break;
				
				case ExtraSmallSize:
				case ExtraLargeSize:
					puYesButton.SetActive(false);
					puNoButton.SetActive(false);
				break;
				
				default:
					puYesButton.transform.localPosition = new Vector3(-100f,-120f,-5f);
					puNoButton.transform.localPosition = new Vector3(100f,-120f,-5f);
				break;
			}
		}
	}
	
	//UIPanelでのサイズ調整といったイベント処理はやってないのでそこは任せた.
	public void PUYButton(GameObject BackGameObject){
		// A single Yes button, centred at (0,-50) for every size. No size switch is applied here.
		if(!puYesButton){
			puYesButton = (GameObject)Instantiate(Resources.Load("PopUpWindowParts/PUYesButton"), Vector3.zero, Quaternion.identity);
			UIButtonMessage YesB = puYesButton.GetComponent("UIButtonMessage") as UIButtonMessage;
			YesB.target = BackGameObject;
			YesB.functionName = puYesButtonMethodName;
			puYesButton.transform.parent = transform;
			puYesButton.transform.localPosition = new Vector3(0f,-50f,-5f);
			puYesButton.transform.localScale = Vector3.one;
		}
	}
	
	public void PUOkButton(GameObject BackGameObject){
		// The OK button's height depends on SizeType. For XSmall and XLarge it is created but
		// deactivated.
		if(!puOkButton){
			puOkButton = (GameObject)Instantiate(Resources.Load("PopUpWindowParts/PUOkButton"), Vector3.zero, Quaternion.identity);
			UIButtonMessage OkB = puOkButton.GetComponent("UIButtonMessage") as UIButtonMessage;
			OkB.target = BackGameObject;
			OkB.functionName = puOkButtonMethodName;
			puOkButton.transform.parent = transform;
			switch(SizeType) {
				case LargeSize:
					puOkButton.transform.localPosition = new Vector3(0f,-120f,-5f);
				break;
				
				case MediumSize:
					puOkButton.transform.localPosition = new Vector3(0f,-80f,-5f);
				break;
				
				case SmallSize:
					puOkButton.transform.localPosition = new Vector3(0f,-60f,-5f);
				break;
				
				case ExtraSmallSize:
				case ExtraLargeSize:
					puOkButton.SetActive(false);
				break;
								
				default:
					puOkButton.transform.localPosition = new Vector3(0f,-120f,-5f);
				break;
			}
			puOkButton.transform.localScale = Vector3.one;
		}
	}
	
	
	public void PUGameObject(GameObject gameObject){
		// Only one custom object is allowed. A second call logs a message and leaves the first
		// object in place. The object is centred at z -20, in front of the background.
		if (!puGameObject) {
			puGameObject = gameObject;
			puGameObject.transform.parent = transform;//x=0,y=0,z=-20で固定.
			puGameObject.transform.localPosition = new Vector3(0f,0f,-20f);
			puGameObject.transform.localScale = Vector3.one;
		} else {Debug.Log("Already Used Object");}
	}
	
	//リソースフォルダから参照するパターン
	public void PUGameObject(string ResourcesPath){
		// Same as the overload above, but the object is instantiated from a Resources path.
		if(!puGameObject){
			puGameObject = (GameObject)Instantiate(Resources.Load(ResourcesPath), Vector3.zero, Quaternion.identity);
			puGameObject.transform.parent = transform;//x=0,y=0,z=-20で固定.
			puGameObject.transform.localPosition = new Vector3(0f,0f,-20f);
			puGameObject.transform.localScale = new Vector3(1f,1f,1f);
		}else{Debug.Log("Already Used Object");}
	}
	
	//閉じるボタン消す.
	public void CloseButtonDelete(){
		this.CloseButton.SetActive(false);
	}
	
	//閉じるボタン表示.
	public void CloseButtonCreate(){
		this.CloseButton.SetActive(true);
	}
	
	//puLabelのtext初期化(ポップアップメッセージ).
	public void PULabelTextReset(){
		// Empties the accumulated message and the visible text but keeps the label. The next
		// PULabel call appends to the empty builder, so the text becomes that one line.
		this.strBuilder = null;
		this.strBuilder = new System.Text.StringBuilder();
		if (label) label.text = string.Empty;
	}
	
	//とりあえず有効にしておいた.
	private void OnKey(KeyCode key) {
		if (key == KeyCode.Backspace) 
		{
			return;
		}
	}
	
	//webview.
	public void PUWebview(string url){
		//サイズ最大にしておく.
		SetSize("xlarge");
		
		Vector3 scl;
		DisplaySize dispSize=new DisplaySize();
		dispSize.CalculateSize();
		
		// Does nothing if a web view already exists, though SetSize("xlarge") above still runs
		// each time.
		if(!puWebview){
			scl=BackGroundScall[4];
			puWebview=new GameObject("PUWebview");
			puWebview.transform.parent=transform;

			//指定のURLをロード.
			puWebview.AddComponent<UniWebView>();
			uniWebview= puWebview.GetComponent<UniWebView>();

			// 必要な機能のマッピング
			uniWebview.OnReceivedMessage+=OnReceivedMessage;
			uniWebview.OnLoadComplete+=OnLoadComplete;
			uniWebview.OnWebViewShouldClose+= OnWebViewShouldClose;

			//マージン計算
			float scal_w=scl.x;
			float scal_h=scl.y;
			int m=10;
			int marg_w;
			int marg_h;

			// On retina iOS the computed margins are halved.
			int ratio=UniWebViewHelper.RunningOnRetinaIOS()?2:1;
			// Margins shrink the view to the XLarge background's 680x440 size. For example, with
			// dispSize 960x640, Screen 960x640 and ratio 1: marg_w = (1008-680+10)/960*960/2 =
			// 169, and marg_h = (691.2-440+10)/640*640/2 ≈ 130.
			marg_w=(int)((dispSize.width*1.05f-scal_w+m)/dispSize.width*Screen.width/(2*ratio));
			marg_h=(int)((dispSize.height*1.08f-scal_h+m)/dispSize.height*Screen.height/(2*ratio));
	
			//デバッグログ	
			Debug.Log("dispSize.width:"+dispSize.width+"|dispSize.height:"+dispSize.height);
			Debug.Log("marg_w:"+marg_w+"|marg_h:"+marg_h);

			//BGサイズ調整
			uniWebview.insets=new UniWebViewEdgeInsets(marg_h,marg_w,marg_h,marg_w);
			
			uniWebview.url=url; //html5挿入.
			
			//scale調整させるのでwebviewフラグをオン.
			webViewReady = true;
		}
		
	}
	
	public void PUWebviewFullScreen(string url){
		DisplaySize dispSize=new DisplaySize();
		dispSize.CalculateSize();
		
		if(!puWebview){
			// Unlike PUWebview, this does not call SetSize. It uses a fixed 20-unit margin on
			// every side instead of margins derived from the background.
			isFullScreen = true;
			puWebview=new GameObject("PUWebview");
			puWebview.transform.parent=transform;

			//指定のURLをロード.
			puWebview.AddComponent<UniWebView>();
			uniWebview= puWebview.GetComponent<UniWebView>();

			// 必要な機能のマッピング
			uniWebview.OnReceivedMessage+=OnReceivedMessage;
			uniWebview.OnLoadComplete+=OnLoadComplete;
			uniWebview.OnWebViewShouldClose+= OnWebViewShouldClose;

			//マージン計算
			int marg_w=20;
			int marg_h=20;

			//デバッグログ	
			Debug.Log("dispSize.width:"+dispSize.width+"|dispSize.height:"+dispSize.height);
			Debug.Log("marg_w:"+marg_w+"|marg_h:"+marg_h);

			//BGサイズ調整
			uniWebview.insets=new UniWebViewEdgeInsets(marg_h,marg_w,marg_h,marg_w);
			
			uniWebview.url=url; //html5挿入.
			
			//scale調整させるのでwebviewフラグをオン.
			webViewReady = true;
		}
		
	}
	
	/// <summary>
	/// Shows the view with no edge transition over 0.4. A failed load is only logged, and the view
	/// stays hidden.
	/// </summary>
	void OnLoadComplete(UniWebView webView, bool success, string errorMessage) {
        if (success) {
            webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
        } else {
            Debug.Log("Something wrong in webview loading: " + errorMessage);
        }
    }
	
	/// <summary>
	/// Handles messages sent from the page. message.path picks the action ("SceneLoad", "Shop",
	/// "Story" or "close"). Every branch except a "Story" message without a "path" argument closes
	/// this window.
	/// </summary>
	void OnReceivedMessage (UniWebView webView, UniWebViewMessage message) 
    {
		Debug.Log(message.rawMessage);
				
		// The "scene" argument is parsed as a double and truncated to an int level index before
		// the fade-out load.
		if(string.Equals(message.path,"SceneLoad")){
			Debug.Log("scene="+message.args["scene"]);	
			if (message.args["scene"] != null ) {
			NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)Convert.ToDouble(message.args["scene"]));
			}
			Close();
		} else if (string.Equals(message.path,"Shop")) {
			
			
			// An existing ShopTop is reused. Category data is only prepared when no ShopTop exists
			// yet, using priority 1.
			GameObject ShopTop = GameObject.Find("ShopTop");
			
			
			if(!ShopTop && message.args.ContainsKey("type")){
				GameObject ShopCategoryData = GameObject.Find("ShopCategoryData");
				
				if(!ShopCategoryData){
					ShopCategoryData = Instantiate(Resources.Load("Shop/ShopCategoryData")) as GameObject;
				}
				global::ShopCategoryData scd = ShopCategoryData.GetComponent<global::ShopCategoryData>();
				scd.SetDataShopCategory( Convert.ToInt16(message.args["type"]), 1);
			}		
			
			if(!ShopTop){
				// The prefab path is built from message.path, which is "Shop" here, giving
				// "Shop/ShopTop".
				ShopTop = (GameObject)Instantiate(Resources.Load(message.path + "/ShopTop"), Vector3.zero, Quaternion.identity);
				ShopTop.name = "ShopTop";
				ShopTop.layer = 0;
				ShopTop.transform.parent = GameObject.Find(AnchorObjName).transform;
				ShopTop.transform.localPosition = new Vector3(0f, 0f, -200f);
				ShopTop.transform.localScale = new Vector3(1f, 1f, 1f);
			
			}else{
				// Without a "type" argument, the shop is opened with 99.
				if(message.args.ContainsKey("type")){
					ShopTop.GetComponent<ShopManager>().ShopOpen(Convert.ToInt16(message.args["type"]));
				}else{
					ShopTop.GetComponent<ShopManager>().ShopOpen(99);
				}
			}
			
			Close();
		}else if(string.Equals(message.path, "Story")){
			if(message.args.ContainsKey("path")){
				char[] chars = { '/', '.' };
				// The path is split on '/' and '.'. For "/story/12.dat" the parts are "", "story",
				// "12", "dat": the path is appended directly and the ID is 12. For "story/12" the
				// path gets a "/" and ".dat" added, and the ID is 12.
				string[] filePaths = message.args["path"].Split(chars);
				AppData.StoryFilePath = "http://content.example/app_mat";
				AppData.StoryFilePath = filePaths[0] == string.Empty ? AppData.StoryFilePath + message.args["path"] : AppData.StoryFilePath + "/" + message.args["path"] ;
				if(filePaths[filePaths.Length-1] != "dat"){
					AppData.StoryFilePath += ".dat";
					AppData.StoryFileID = Convert.ToInt32(filePaths[filePaths.Length-1]);
				}else{
					AppData.StoryFileID = Convert.ToInt32(filePaths[filePaths.Length-2]);
				}
				AppData.StoryPlayMode = Config.StoryPlayMode.WebView;
				
				// Scene values of 62 or more, and a missing "scene" argument, both fall back to 4.
				if(message.args.ContainsKey("scene")){
					int scene = Convert.ToInt32(message.args["scene"]);
					if(scene < 62){
						AppData.StoryPlayBackScene = scene;
					}else{
						AppData.StoryPlayBackScene = 4;
					}
				}else{
					AppData.StoryPlayBackScene = 4;
				}

				// The story state is reset before the fade-out loads level 17 in WebView play
				// mode.
				PlayerPrefs.SetInt("story_play_status", 0);
				NGUIFadeInAndOut.FadeOutApplicationLoadLevel(17);
				Close();
			}
		}else if(string.Equals(message.path,"close")){
			Close();
		}
    }
	
	/// <summary>
	/// Agrees to close only the web view this controller created, and drops the reference to it.
	/// Any other view is refused.
	/// </summary>
	bool OnWebViewShouldClose (UniWebView webView) 
    {
        if (webView == uniWebview) {
            uniWebview = null;
            return true;
        }
        return false;
    }
	
	//メソッド生成用.	
	public void PUYesButtonMethodSetter(string method){
		puYesButtonMethodName = method;
		
		if(puYesButton){
			UIButtonMessage YesB = puYesButton.GetComponent("UIButtonMessage") as UIButtonMessage;
			YesB.functionName = puYesButtonMethodName;
		}
	}
	
	/// <summary>
	/// Only affects a Yes button that already exists. The target is not stored, so a button created
	/// later still uses the object passed to PUYNButton or PUYButton.
	/// </summary>
	public void PUYesButtonObjectSetter(GameObject sendTarget){
		if(puYesButton){
			UIButtonMessage YesB = puYesButton.GetComponent("UIButtonMessage") as UIButtonMessage;
			YesB.target = sendTarget;
		}
	}
	
	public void PUNoButtonMethodSetter(string method){
		puNoButtonMethodName = method;
		
		if(puNoButton){
			UIButtonMessage NoB = puNoButton.GetComponent("UIButtonMessage") as UIButtonMessage;
			NoB.functionName = puNoButtonMethodName;
		}
	}
	
	public void PUNoButtonObjectSetter(GameObject sendTarget){
		if(puNoButton){
			UIButtonMessage NoB = puNoButton.GetComponent("UIButtonMessage") as UIButtonMessage;
			NoB.target = sendTarget;
		}
	}
	
	public void PUCloseButtonObjectSetter(GameObject sendTarget){
		// Changes the close button's message target directly. This is separate from the target
		// that Close notifies.
		this.uibuttonmessageClose.target = sendTarget;
	}
	
	public void PUCloseButtonMethodSetter(string method){
		// Changes the close button's click method directly. The two-argument overload instead sets
		// what Close itself sends.
		this.uibuttonmessageClose.functionName = method;
	}
	
	public void PUCloseButtonMethodSetter(string method,GameObject sendTarget){
		// Close calls SendMessage(method) on this target. It happens on every close, whatever
		// triggered it.
		this.puCloseButtonMethodName = method;
		this.puCloseButtonGameObject = sendTarget;
	}
	
	public void PUOkButtonMethodSetter(string method){
		puOkButtonMethodName = method;
		
		if(puOkButton){
			UIButtonMessage YesB = puOkButton.GetComponent("UIButtonMessage") as UIButtonMessage;
			YesB.functionName = puOkButtonMethodName;
		}
	}
	
	public void PUOkButtonObjectSetter(GameObject sendTarget){
		
		if(puOkButton){
			UIButtonMessage YesB = puOkButton.GetComponent("UIButtonMessage") as UIButtonMessage;
			YesB.target = sendTarget;
		}
	}
	
	//エフェクト処理.
	public bool scale_on = true;//Scaleエフェクトのかけるかのフラグ.
	public bool alpha_on = true;//Alphaエフェクトのかけるかのフラグ.
	/// <summary>
	/// With scale_on, scale moves by 5 per second. At 60 fps that is about 0.083 per frame, so 0 to
	/// 1 takes about 12 frames. The animation ends (activeflg false) at 1 while opening or at 0
	/// while closing.
	/// </summary>
	private void ScaleChange(){//エフェクト用.
		if (scale_on){
			if (scale < 1 && !close){
				scale += Time.deltaTime * 50f * 0.1f;
			}else if(close){
				if(scale > 0 ){
					scale -= Time.deltaTime * 50f * 0.1f;
				}else{
					activeflg = false;
				}
			}else{
				activeflg = false;
			}
		}else{
			scale = 1;
		}
		
		if(scale >= 1){ scale = 1;}
		else if(scale <= 0){ scale = 0;}
	}
	
	/// <summary>
	/// Same rate as ScaleChange, but alpha is not clamped, so it can step slightly past 1 or below
	/// 0. While opening, reaching 1 does not clear activeflg here.
	/// </summary>
	private void AlphaChange(){//エフェクト用.
		if (alpha_on){
			if (alpha < 1 && !close){
				alpha += Time.deltaTime * 50f * 0.1f;
			}else if(close){
				if(alpha > 0 ){
					alpha -= Time.deltaTime * 50f * 0.1f;
				}else{
					activeflg = false;
				}
			}
		}else{
			alpha = 1;
		}
	}	
	
	/// <summary>
	/// Fades the wall at the same rate. It stops the wall updates by clearing wall_active at 1
	/// while opening or at 0 while closing.
	/// </summary>
	private void WallScaleChange(){//エフェクト用.
		if (wall_alpha < 1 && !close){
			wall_alpha += Time.deltaTime * 50f * 0.1f;
		}else if(close){
			if(wall_alpha > 0 ){
				wall_alpha -= Time.deltaTime * 50f * 0.1f;
			}else{
				wall_active = false;
			}
		}else{
			wall_active = false;
		}
		
		if(wall_alpha >= 1){ wall_alpha = 1;}
		else if(wall_alpha <= 0){ wall_alpha = 0;}
	}
	
	/// <summary>
	/// Only the height is animated. Width stays at the saved WindowScale.x, so the window unfolds
	/// vertically.
	/// </summary>
	private void Move(){//変更を加える
		transform.localScale = new Vector3(WindowScale.x, WindowScale.y * scale, 1);
		PopUpWindowPanel.alpha = alpha;
	}
	
	/// <summary>
	/// Opening resets all effect values to 0 and enlarges the wall to cover the window. For sizes
	/// other than ExtraSmall, one animation step is applied immediately. Active(false) is the same
	/// as Close.
	/// </summary>
	private void Active(bool act){
		activeflg = act;
		if(act){
			alpha = 0;
			scale = 0;
			close = false;
			wall_alpha = 0;
			wall_active = true;//壁を有効に
			Wall_Sprite.transform.localScale = new Vector3(854f
				,680f,1f); //Puwindowよりデカイサイズにする
			if (SizeType != ExtraSmallSize) {
					ScaleChange();
					AlphaChange();
					Move();
				}
		}else{
			Close();
		}
	}
	
	/// <summary>
	/// Setting close and activeflg together starts the reverse animation in Update. The wall is
	/// hidden at once instead of fading. The background and close button are kept, so the window
	/// can be reused.
	/// </summary>
	private void Close(){
		close = true;
		activeflg = true;
		wall_active = true;
		Wall_Sprite.color = new Color(0f,0f,0f,0f);
		Wall_Sprite.transform.localScale = new Vector3(0f,0f,0f);
		wall_alpha = 0;
		
		// The label object is deactivated, not destroyed. Clearing label makes the next PULabel
		// call start fresh text.
		if(label){
			puLabel.SetActive(false);
			strBuilder = null;
			label = null;
		}
		
		if(puWebview){
			puWebview.SendMessage("SetVisible",false);
			Destroy(puWebview);
			puWebview = null;
		}
		
		if(puGameObject){
			Destroy(puGameObject);
			puGameObject= null;
		}
		
		if(puYesButton){
			Destroy(puYesButton as UnityEngine.Object);
			puYesButton = null;
		}
		
		if(puNoButton){
			Destroy(puNoButton);
			puNoButton = null;
		}
		
		if(puOkButton){
			Destroy(puOkButton);
			puOkButton = null;
		}
		
		//Close時に指定が会った場合でこのクラスを使ってる場合はこいつにＣloseメッセージを送る。
		if(puCloseButtonGameObject != null){
			// Only runs when the two-argument PUCloseButtonMethodSetter has set a target.
			puCloseButtonGameObject.SendMessage(this.puCloseButtonMethodName);
		}
	}
	
	/// <summary>
	/// Lays out parts that already exist for the Large size. Parts created later use the positions
	/// in their own creation methods instead, e.g. the label at y 20 rather than 50.
	/// </summary>
	protected virtual void setSizeLarge(){
		if(!BackGroundObj){
			BackGroundObj = (GameObject)Instantiate(Resources.Load("PopUpWindowParts/Pop_Background_Large"), Vector3.zero, Quaternion.identity);
			BackGroundObj.transform.parent = transform;
			BackGroundObj.transform.localPosition = Vector3.zero;
			BackGroundObj.transform.localScale = BackGroundScall[0];
		}else{
			BackGroundObj.GetComponent<UISprite>().spriteName = "BgPopUpBig";
			BackGroundObj.transform.localScale = BackGroundScall[0];
		}
		if(CloseButton)
			CloseButton.transform.localPosition = new Vector3(285f,185f,-30f);
		if(puLabel)
			puLabel.transform.localPosition = new Vector3(0f,50f,-20f);
		if(puOkButton){
			puOkButton.transform.localPosition = new Vector3(0f,-120f,-5f);
		}
		if(puYesButton || puNoButton){
			if(puYesButton) puYesButton.transform.localPosition = new Vector3(-100f,-120f,-5f);
			if(puNoButton) puNoButton.transform.localPosition = new Vector3(100f,-120f,-5f);
		}
	}
	
	protected virtual void setSizeMedium(){
		if(!BackGroundObj){
			BackGroundObj = (GameObject)Instantiate(Resources.Load("PopUpWindowParts/Pop_Background_medium"), Vector3.zero, Quaternion.identity);
			BackGroundObj.transform.parent = transform;
			BackGroundObj.transform.localPosition = Vector3.zero;
			BackGroundObj.transform.localScale = BackGroundScall[1];
		}else{
			BackGroundObj.GetComponent<UISprite>().spriteName = "BgPopUpMin";
			BackGroundObj.transform.localScale = BackGroundScall[1];
		}
		if(CloseButton)
			CloseButton.transform.localPosition = new Vector3(285f,150f,-30f);
		if(puLabel)
			puLabel.transform.localPosition = new Vector3(0f,75f,-20f);
		if(puOkButton){
			puOkButton.transform.localPosition = new Vector3(0f,-85f,-5f);
		}
		if(puYesButton || puNoButton){
			if(puYesButton) puYesButton.transform.localPosition = new Vector3(-100f,-85f,-5f);
			if(puNoButton) puNoButton.transform.localPosition = new Vector3(100f,-85f,-5f);
		}
	}
	
	protected virtual void setSizeSmall(){
		if(!BackGroundObj){
			BackGroundObj = (GameObject)Instantiate(Resources.Load("PopUpWindowParts/Pop_Background_small"), Vector3.zero, Quaternion.identity);
			BackGroundObj.transform.parent = transform;
			BackGroundObj.transform.localPosition = Vector3.zero;
			BackGroundObj.transform.localScale = BackGroundScall[2];
		}else{
			BackGroundObj.GetComponent<UISprite>().spriteName = "BgPopUpSmall";
			BackGroundObj.transform.localScale = BackGroundScall[2];
		}
		if(CloseButton)
			CloseButton.transform.localPosition = new Vector3(285f,115f,-30f);
		if(puLabel)
			puLabel.transform.localPosition = new Vector3(0f,43f,-20f);
		if(puOkButton){
			puOkButton.transform.localPosition = new Vector3(0f,-50f,-5f);
		}
		if(puYesButton || puNoButton){
			if(puYesButton) puYesButton.transform.localPosition = new Vector3(-100f,-50f,-5f);
			if(puNoButton) puNoButton.transform.localPosition = new Vector3(100f,-50f,-5f);
		}
	}
	
	/// <summary>
	/// The XSmall bar sits at the top (y 210). Its label is widened to 600, and any OK or yes/no
	/// buttons are hidden.
	/// </summary>
	private void setExtraSizeSmall(){
		if(!BackGroundObj){
			BackGroundObj = (GameObject)Instantiate(Resources.Load("PopUpWindowParts/Pop_Background_ExtraSmall"), Vector3.zero, Quaternion.identity);
			BackGroundObj.transform.parent = transform;
			BackGroundObj.transform.localPosition = new Vector3(0,210,0);
			BackGroundObj.transform.localScale = BackGroundScall[3];
		}else{
			BackGroundObj.GetComponent<UISprite>().spriteName = "BgPopUpAuto";
			BackGroundObj.transform.localPosition = new Vector3(0,210,0);
			BackGroundObj.transform.localScale = BackGroundScall[3];
		}
		if(CloseButton)
			CloseButton.transform.localPosition = new Vector3(315f,215f,-30f);
		if(puLabel)
			puLabel.transform.localPosition = new Vector3(0f,220f,-20f);
		if(label)
			label.lineWidth = 600;

		if(puOkButton){
			puOkButton.SetActive(false);
		}
		if(puYesButton || puNoButton){
			if(puYesButton) puYesButton.SetActive(false);
			if(puNoButton) puNoButton.SetActive(false);
		}
	}
	
	/// <summary>
	/// Used by PUWebview. It matches the 680x440 scale that the web view margins are computed from,
	/// and it hides any buttons.
	/// </summary>
	private void setExtraSizeLarge(){
		if(!BackGroundObj){
			BackGroundObj = (GameObject)Instantiate(Resources.Load("PopUpWindowParts/Pop_Background_ExtraLarge"), Vector3.zero, Quaternion.identity);
			BackGroundObj.transform.parent = transform;
			BackGroundObj.transform.localPosition = new Vector3(5,-3,0);
			BackGroundObj.transform.localScale = BackGroundScall[4];
		}else{
			BackGroundObj.GetComponent<UISprite>().spriteName = "BgPopUpWeb1";
			BackGroundObj.transform.localPosition = new Vector3(5,-3,0);
			BackGroundObj.transform.localScale = BackGroundScall[4];
		}
		
		if(CloseButton)
			CloseButton.transform.localPosition = new Vector3(330f,215f,-30f);
		if(puLabel)
			puLabel.transform.localPosition = new Vector3(0f,220f,-20f);
		if(label)
			label.lineWidth = 600;
		if(puOkButton){
			puOkButton.SetActive(false);
		}
		if(puYesButton || puNoButton){
			if(puYesButton) puYesButton.SetActive(false);
			if(puNoButton) puNoButton.SetActive(false);
		}
}
	
	//DragImageList 固有の処理.
	private static Dictionary<string,int> xf;
	/// <summary>
	/// A coroutine that downloads one image per item, stacks the images in a draggable panel and
	/// then opens the window. Each item is an IDictionary that needs "url", and "type" is checked
	/// for buttons. On timeout the window closes and the optional timeout target is notified.
	/// </summary>
	public IEnumerator PUDragImageList(IList itemList){
		
		// WaitLoadingを挿入開始アニメーションは個々で.
		WaitLoading wLoading = new WaitLoading();
		// If the images are not all loaded within this timeout, the wait loop below gives up.
		wLoading.setTimeoutTime(20);
		wLoading.StartLoadAnimation(new Vector3(0,0,this.gameObject.transform.localPosition.z-50f));
		
		int count = 0;
		itemLoadCount = 0;
		imgSprite = new GameObject[itemList.Count];
		GameObject BasePanel = (GameObject)Instantiate(Resources.Load(BasePanelPath), Vector3.zero, Quaternion.identity);
		BasePanel.layer = 0;
		BasePanel.transform.parent = GameObject.Find (AnchorObjName).gameObject.transform; 
		BasePanel.transform.localPosition = new Vector3(0,0,0);
		// A y scale of 0 hides the panel until PUGameObject reparents it into the window and
		// resets its scale to 1.
		BasePanel.transform.localScale  = new Vector3(1,0,1);
		BasePanel.GetComponent<UIDraggablePanel>().disableDragIfFits = true;
		GameObject Grid =(BasePanel.transform.FindChild(GridObjName)).gameObject;
		MoveObjectHandler BasePanelHandler = BasePanel.GetComponent<MoveObjectHandler>();

		//文字列は渡された項目を１つずつ抜き出して、
		AotSafe.ForEach<IDictionary>(itemList, itemStatus => {
			// count is shared with the lambda and gives each item its array slot and its "parts_N"
			// name.
			imgSprite[count] = new GameObject();
			imgSprite[count].AddComponent<UISprite>();
			imgSprite[count].AddComponent<BoxCollider>();
			imgSprite[count].AddComponent<UIDragPanelContents>();
			imgSprite[count].transform.parent = Grid.transform;
			imgSprite[count].name = ImgNamePrefix + count;
			
			// Button items send PUDragImageList_OnClick to this object through GridButtonStatus,
			// passing their own dictionary.
			if(Convert.ToInt32(itemStatus["type"]) == ItemTypeBtn){
				//とりあえずボタン用の設定.
				imgSprite[count].AddComponent<UIButton>();
				imgSprite[count].AddComponent<UIButtonMessage>();
				imgSprite[count].AddComponent<GridButtonStatus>();
				GridButtonStatus GBS = imgSprite[count].GetComponent<GridButtonStatus>();
				GBS.setTarget(this.gameObject, "PUDragImageList_OnClick");
				GBS.setIDictionary(itemStatus);
				
				UIButton uib = imgSprite[count].GetComponent<UIButton>();
				uib.hover = new Color(1f, 1f, 1f, 1f);
				uib.pressed = new Color(0.75f, 0.75f, 0.75f, 1f);
				uib.duration = 0f;
								
				UIButtonTween uit = imgSprite[count].GetComponent<UIButtonTween>();
				Destroy(uit);
			}
			
			// Every item's download starts at once. Each one increments itemLoadCount when it
			// finishes, in whatever order.
			StartCoroutine(PUDragImageList_ImgSetter(itemStatus["url"].ToString(),imgSprite[count],count));
			count++;
		});
		
		//画像が入りきったら.
		while(itemLoadCount != itemList.Count){
			// An empty list skips the wait, because 0 equals 0. A download that never finishes can
			// only end the wait through the timeout.
			yield return null;
			if(wLoading.is_Timeout()){
				break;
			}
		}
		
		// The partly built BasePanel is not attached to the window on this path.
		if(wLoading.is_Timeout()){
			wLoading.EndLoadAnimation();
			Close();
			
			Debug.Log("[PopUpWindow]download is timeout");
			if(_puDragImageListIsTimeOutTarget != null && _puDragImageListIsTimeOutMethodName != string.Empty){
				_puDragImageListIsTimeOutTarget.SendMessage(_puDragImageListIsTimeOutMethodName);				
			}
			
		}else{
			switch (sizeStatus){
				case SizeStatus.LARGE:
					BasePanel.GetComponent<UIPanel>().clipRange = new Vector4(0,0,640,400);
					// Top-aligns the first image in a 400-high clip. For example, a first image
					// 100 high gives grid y = 200 - 50 = 150, so its top edge sits at 200.
					Grid.transform.localPosition = new Vector3(0,200-(imgSprite.Length > 0 ? imgSprite[0].transform.localScale.y/2f : 0f),0);
				break;
				
				case SizeStatus.MEDIUM:
					BasePanel.GetComponent<UIPanel>().clipRange = new Vector4(0,0,640,400);
					Grid.transform.localPosition = new Vector3(0,200-(imgSprite.Length > 0 ? imgSprite[0].transform.localScale.y/2f : 0f),0);
				break;
				
				case SizeStatus.SMALL:
					BasePanel.GetComponent<UIPanel>().clipRange = new Vector4(0,0,640,240);
					Grid.transform.localPosition = new Vector3(0,120-(imgSprite.Length > 0 ? imgSprite[0].transform.localScale.y/2f : 0f),0);
				break;
				
				default:
					BasePanel.GetComponent<UIPanel>().clipRange = new Vector4(0,0,640,400);
					Grid.transform.localPosition = new Vector3(0,200-(imgSprite.Length > 0 ? imgSprite[0].transform.localScale.y/2f : 0f),0);
				break;
			}
			
			// Waits for the stacking step to run before the panel is attached.
			yield return StartCoroutine(PUDragImageList_PositionSetter());
			
			// Attaching the panel as the custom object resets its scale to 1 and puts it at z -20.
			// This only works if no custom object has been set yet.
			PUGameObject(BasePanel);
			wLoading.RemoveAnimaitonImg();
			//ここでPopUpの表示アクション.
			Active(true);
			BasePanelHandler.SetMovePosition(new Vector3(0f, 0f, -10f),new Vector3(0f, 0f, -50f),800,300);
			BasePanelHandler.SetAlpha(0f, 1f, 800, 300);
			BasePanelHandler.MoveStart ();
			while (!BasePanelHandler.IsDone ()) {
				yield return null;
			}
			
			wLoading.EndLoadAnimation ();
		}
		
	}
	
	/// <summary>
	/// Counts the item as loaded only after NGUIImageSetter.ImgSetUrlNonAnim finishes.
	/// </summary>
	IEnumerator PUDragImageList_ImgSetter(string url,GameObject ob,int num){
		yield return StartCoroutine(NGUIImageSetter.ImgSetUrlNonAnim(url,ob,Vector3.zero));
		itemLoadCount++;
	}
	
	//ポジションセッターはドラッグの場合位置を上過ぎると、下に流れて離れることがあるので完了後に並べなおす.
	IEnumerator PUDragImageList_PositionSetter(){
		// Treats localScale.y as each image's height and places each image directly below the
		// previous one. For heights 100, 80 and 60 with item 0 at y 0, item 1 goes to 0-50-40 =
		// -90 and item 2 to -90-40-30 = -160. Item 0 is not moved.
		float addHeight = 0;
		
		for(int i=1;imgSprite.Length > i;i++){
			addHeight = 0;
			addHeight = -imgSprite[i-1].transform.localPosition.y + imgSprite[i-1].transform.localScale.y/2f + imgSprite[i].transform.localScale.y/2f;
			imgSprite[i].transform.localPosition = new Vector3(0,-addHeight,-1);
		}
		
		
		yield return null;
	}
	
	/// <summary>
	/// Both values must be set for clicks to be forwarded. The method receives the clicked item's
	/// dictionary.
	/// </summary>
	private void PUDragImageListTargetSetter(GameObject target,string methodName){
		_PUDragImageListTarget = target;
		_PUDragImageListMethodName = methodName;
	}
	
	/// <summary>
	/// Without a forward target, "transit_type" decides the action. Types 1 and 2 leave this window
	/// open, while type 3 closes it.
	/// </summary>
	private void PUDragImageList_OnClick (GridButtonStatus GBS) {
		if(this._PUDragImageListTarget != null){
			this._PUDragImageListTarget.SendMessage(this._PUDragImageListMethodName,GBS.dictionary);
 		}else{
		//外部からメソット渡されてなかったら強制的に.
			if(Convert.ToInt32(GBS.dictionary["transit_type"]) == TransitTypeScene){
				//シーンロードタイプだった場合.
				NGUIFadeInAndOut.FadeOutApplicationLoadLevel((string)(GBS.dictionary["transit_url"].ToString()));
			}else if(Convert.ToInt32(GBS.dictionary["transit_type"]) == TransitTypeWebview){
				//ネットワーク画面(ブラウザ表示)タイプだった場合.
				GameObject PUWindow = (GameObject)Instantiate(Resources.Load(PopUpWindow), Vector3.zero, Quaternion.identity);
				// Opens a second pop-up as a sibling, 10 units in front of this one, and shows
				// transit_url in its web view.
				PUWindow.layer = 0;
				PUWindow.transform.parent = this.gameObject.transform.parent;
				PUWindow.transform.localPosition = new Vector3(0f,0f,this.gameObject.transform.localPosition.z-10f);
				PUWindow.transform.localScale  = new Vector3(1,1,1);
				PUWindow.name = "PUDragImageList_WebviewPopUpWindow";
				PUWindow.SendMessage("PUWebview",(string)(GBS.dictionary["transit_url"].ToString()));
				PUWindow.SendMessage("Active",true);
			}else if(Convert.ToInt32(GBS.dictionary["transit_type"]) == TransitTypeOpenShop){
				//PostMessageを送って使うパターンだとシーン読み込み後に実行されるため、引数に持たせて使う.
				
				string list_html_path = (GBS.dictionary ["transit_url"] == null) ? string.Empty :GBS.dictionary ["transit_url"].ToString();
				
				// After the fixed content-host prefix is removed, the rest must be a whole number,
				// or int.Parse below throws.
				list_html_path = list_html_path.Replace("http://content.example/", string.Empty);
	
				// A new ShopCategoryData is always instantiated here, unlike the "Shop" web
				// message, which reuses an existing one.
				GameObject ShopCategoryData = (GameObject)Instantiate(Resources.Load("Shop/ShopCategoryData")) as GameObject;
				global::ShopCategoryData scd = ShopCategoryData.GetComponent<global::ShopCategoryData>();
				scd.SetOpenShopScene(4);//戻るを押すとリストに戻ってほしいのでここでストーリーの設定.
				scd.SetDataShopCategory(int.Parse(list_html_path),4);//こいつらはあるシーンに移動後に表示するので優先順位高くしたい.
				
				GameObject ShopTop = (GameObject)Instantiate(Resources.Load("Shop/ShopTop"), Vector3.zero, Quaternion.identity);
				ShopTop.name = "ShopTop";
				ShopTop.layer = 0;
				ShopTop.transform.parent = GameObject.Find (AnchorObjName).transform;
				ShopTop.transform.localPosition = new Vector3(0f, 0f, -200f);
				ShopTop.transform.localScale = new Vector3(1f, 1f, 1f);
				
				Close();
			}
		}
	}
	
	/// <summary>
	/// Together with PUDragImageListIsTimeOutSetMethod, this sets who is told about a download
	/// timeout. The message is sent only when the target is non-null and the method name is not
	/// empty.
	/// </summary>
	private void PUDragImageListIsTimeOutSetTarget(GameObject go){
		_puDragImageListIsTimeOutTarget = go;
	}
	
	private void PUDragImageListIsTimeOutSetMethod(string methodName){
		_puDragImageListIsTimeOutMethodName = methodName;
	}
}
