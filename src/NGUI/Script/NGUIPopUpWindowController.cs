/*
 * A pop-up window component built on NGUI. Other objects configure it mostly through SendMessage:
 * they choose a size, then add label text, Yes/No/OK buttons, a child object, a web view or a
 * scrolling image list, and finally call Active(true). While active is set, Update grows the
 * window's height and panel alpha a little every frame. Close sets close and keeps active set, so
 * the same per-frame path shrinks the window back to nothing. Close also clears the label,
 * buttons, web view, child object and blocking wall, then notifies the close-button target.
 * Messages posted from a web page are routed to scene loads, external URLs, the shop or story
 * playback.
 */
using UnityEngine;
using System.Collections;

public class NGUIPopUpWindowController : MonoBehaviour
{
    /// <summary>
    /// Prefab for the draggable, clipped container that PUDragImageList fills with one sprite per
    /// item.
    /// </summary>
    private const string BasePanelPath = "Prefab/Promotion/BasePanel";

    /// <summary>
    /// Scene object that the image-list container and any shop screen opened from here are parented
    /// under.
    /// </summary>
    private const string AnchorObjName = "Anchor";
    /// <summary>
    /// Child of the container that holds the image sprites; its position is shifted so the first
    /// image starts at the top of the clip area.
    /// </summary>
    private const string GridObjName = "Grid";
    /// <summary>
    /// Image sprites are named with this prefix followed by their item index, giving parts_0,
    /// parts_1 and so on.
    /// </summary>
    private const string ImgNamePrefix = "parts_";

    /// <summary>
    /// An item whose "type" entry converts to this value gets button components and becomes
    /// clickable.
    /// </summary>
    private const int ItemTypeBtn = 2;
    /// <summary>
    /// Values of an item's "transit_type" entry, compared in PUDragImageList_OnClick when no click
    /// target has been set.
    /// </summary>
    private const int TransitTypeScene = 1;
    private const int TransitTypeWebview = 2;
    private const int TransitTypeOpenShop = 3;

    /// <summary>
    /// Prefab of a new pop-up instance, opened by PUDragImageList_OnClick to show a web view item.
    /// </summary>
    private const string PopUpWindow = "Prefab/PopUpWindowNGUI";

    /// <summary>
    /// Read once in Awake. When false, the window starts in the closed state; in both cases its
    /// scale is zeroed until Move runs.
    /// </summary>
    public bool default_on;
    public float labelSize = 25f;
    /// <summary>
    /// When false, ScaleChange pins scale to 1, so the window appears at full height at once.
    /// alpha_on does the same for alpha in AlphaChange.
    /// </summary>
    public bool scale_on = true;
    public bool alpha_on = true;

    public UIFont   labelFont;

    private GameObject CloseButton;
    private GameObject Wall;
    private GameObject Background_xs;
    private GameObject Backgrownd_s;
    private GameObject Backgrownd_m;
    private GameObject Backgrownd_l;
    private GameObject Background_xl;
    /// <summary>
    /// Only index 4 (680 by 440) is read. PUWebview uses it as the background size when working out
    /// the web view insets.
    /// </summary>
    private Vector3[] BackGroundScall = new Vector3[]{
        new Vector3(595f,386f,1f),
        new Vector3(595f,311f,1f),
        new Vector3(595f,235f,1f),
        new Vector3(706f,60f,1f),
        new Vector3(680f,440f,1f),
    };
    /// <summary>
    /// Captured in Awake before the window scale is zeroed. Move scales only its y by the scale
    /// progress.
    /// </summary>
    private Vector3 CloseButtonScale;
    private Vector3 WindowScale;
    private float bg_w;
    private float bg_h;
    private UIPanel PopUpWindowPanel;
    private UISprite Wall_Sprite;
    /// <summary>
    /// Scale and alpha hold animation progress from 0 to 1, where 0 is collapsed or transparent and
    /// 1 is fully open.
    /// </summary>
    private float scale;
    private float alpha;
    /// <summary>
    /// Active means Update is animating; close picks the direction, shrinking when true and growing
    /// when false. Close sets both fields to true.
    /// </summary>
    private bool close;
    private bool active;
    /// <summary>
    /// Fade state of the Wall sprite. It runs only once the window has stopped animating and is
    /// cleared once the fade settles.
    /// </summary>
    private bool wall_active;
    private float wall_alpha;
    /// <summary>
    /// Instance created by WallInstatiate and destroyed by Close. Unity's null check treats a
    /// destroyed object as null, so the next Active(true) creates a new one.
    /// </summary>
    private GameObject DontTotchWallClone;

    /// <summary>
    /// Function names sent to the caller by the Yes, No and OK buttons. The setters must run before
    /// PUYNButton, PUYButton or PUOkButton copy them into the buttons.
    /// </summary>
    private string puNoButtonMethodName = "NoButton";
    private string puYesButtonMethodName = "YesButton";
    private string puOkButtonMethodName = "OkButton";

    /// <summary>
    /// When the target object is set, Close sends it this method name as its last step.
    /// </summary>
    private string puCloseButtonMethodName = string.Empty;
    private GameObject puCloseButtonGameObject = null;

    private GameObject puLabel;
    private UILabel label = null;
    /// <summary>
    /// Collects every line passed to PULabel, so the label shows all of them joined by newlines.
    /// </summary>
    private System.Text.StringBuilder strBuilder = null;

    //PopUpWindow Webview
    private GameObject puWebview;
    private UniWebView uniWebview = null;
    /// <summary>
    /// Set when a web view is created. Update clears it after making the view visible, so that
    /// reveal happens only once per view.
    /// </summary>
    private bool webViewReady;

    //PopUpWindow fullscreen webview
    private bool isFullScreen;
    
    private GameObject puYesButton;
    private GameObject puNoButton;
    public GameObject puGameObject;
    public GameObject puOkButton;
    
    private enum SizeStatus{
        LARGE,
        MEDIUM,
        SMALL,
        XSMALL,
        XLARGE,
    }
    /// <summary>
    /// PUDragImageList switches on this value to size the image list's clip area.
    /// </summary>
    private SizeStatus sizeStatus;
    
    // Use this for initialization
    void Awake(){

        // Each child is found by its fixed name. A missing child makes .gameObject throw here, so
        // the prefab must contain all of them.
        puLabel =  base.gameObject.transform.FindChild("PULabel").gameObject;

        puYesButton = base.gameObject.transform.FindChild("PUYesButton").gameObject;
        puNoButton = base.gameObject.transform.FindChild("PUNoButton").gameObject;
        puOkButton = base.gameObject.transform.FindChild("PUOkButton").gameObject;
        
        Background_xs = base.gameObject.transform.FindChild("Pop_Background_xsmall").gameObject;
        Backgrownd_m = base.gameObject.transform.FindChild("Pop_Background_medium").gameObject;
        Backgrownd_s = base.gameObject.transform.FindChild("Pop_Background_small").gameObject;
        Backgrownd_l = base.gameObject.transform.FindChild("Pop_Background").gameObject;
        Background_xl = base.gameObject.transform.FindChild("Pop_Background_xlarge").gameObject;

        // Only the large background stays visible at start, which makes large the default layout
        // until SetSize is called.
        puLabel.SetActive (false);
        
        puYesButton.SetActive(false);
        puNoButton.SetActive(false);
        puOkButton.SetActive(false);
        
        Backgrownd_m.SetActive(false);
        Backgrownd_s.SetActive(false);
        Background_xs.SetActive(false);
        Background_xl.SetActive(false);
        
        puNoButtonMethodName = "NoButton";
        puYesButtonMethodName = "YesButton";
        puCloseButtonMethodName = string.Empty;
        puCloseButtonGameObject = null;
        puOkButtonMethodName = "OkButton";

        CloseButton = base.transform.FindChild("CloseButton").gameObject;
        Wall = base.transform.FindChild("Wall").gameObject;
        Wall_Sprite = (UISprite)Wall.GetComponent("UISprite");
        // A zero scale hides the Wall until Update enlarges it once the open animation has
        // finished.
        Wall_Sprite.transform.localScale = new Vector3(0f,0f,0f);
        
        CloseButtonScale = CloseButton.transform.FindChild("Background").transform.localScale;
        // Must be read before the window scale is zeroed below, or Move would multiply every frame
        // by zero.
        WindowScale = base.transform.localScale;
        
        PopUpWindowPanel = (UIPanel)GetComponent("UIPanel");
        alpha = 0f;
        scale = 0f;
        if(default_on){
            close = false;
            active = true;
        }else{
            close = true;
            active = false;
            // Close sets active with close true. The first Update frames then run the shrink path,
            // which ends at once because scale is already 0.
            Close ();
        }
        wall_active = true;
        wall_alpha = 0f;  
        this.transform.localScale = new Vector3(0,0,0);

        this.gameObject.tag = "PopUpWindow";
    }    
    void Start ()
    {
    }  	
    // Update is called once per frame
    void Update () 
    {
        // While active, ScaleChange and AlphaChange advance the progress values and Move applies
        // them. At 5 units per second and 60 fps, each frame adds about 0.083, so opening takes
        // about 12 frames.
        if (active) 
        {
            ScaleChange();
            AlphaChange();
            Move ();
        } 
        else 
        {
            // Once the window is fully open and no longer animating, a web view waiting to be
            // shown is made visible exactly once.
            if (scale == 1f && webViewReady)
            {
                puWebview.SendMessage("SetVisible", true);
                webViewReady = false;
            }
            else if (wall_active && !active) 
            {
                // Wall alpha is 0.2 times wall_alpha, so the wall never darkens the screen beyond
                // 20 percent black. Its full size is restored after the first fade step.
                Wall_Sprite.color = new Color (0f, 0f, 0f, 0.2f * wall_alpha);
                WallScaleChange ();
                Wall_Sprite.transform.localScale = new Vector3 (854f, 500f, 1f);
            }
        }
    }

    //ウィンドウのサイズを変更するメソッド
    void SetSize (string type){

        // The comparison ignores case, so "Large" and "LARGE" both match. An unknown value such as
        // "huge" leaves the current layout unchanged.
        string str_1 = type.ToLower();
        if(str_1 == "large")
        {
            setSizeLarge();
        }
        else if(str_1 == "medium")
        {
            setSizeMedium();
        }
        else if(str_1 == "small")
        {
            setSizeSmall();
        }
        else if(str_1 == "xsmall")
        {
            setExtraSizeSmall();
        }
        else if(str_1 == "xlarge")
        {
            setExtraSizeLarge();
        }
    }

    //setLargeウィンドサイズメソッド
    private void setSizeLarge(){
        // Exactly one background is active after each size setter. The buttons and label are moved
        // to fit that background, and each is checked first in case it is missing.
        Backgrownd_l.SetActive(true);
        Backgrownd_m.SetActive(false);
        Backgrownd_s.SetActive(false);
        Background_xs.SetActive(false);
        Background_xl.SetActive(false);
        
        if(CloseButton){
            CloseButton.transform.localPosition = new Vector3(285f, 185f, -30f);
        }
        if(puOkButton){
            puOkButton.transform.localPosition = new Vector3(0f, -60f ,-20f);
        }
        if(puYesButton){
            puYesButton.transform.localPosition = new Vector3(-100f,-120f,-20f);
        }
        if(puNoButton){
            puNoButton.transform.localPosition = new Vector3(100f,-120f,-20f);
        }
        if(puLabel){
            puLabel.transform.localPosition = new Vector3(0f, 0f ,-20f);
        }
    }

    /// <summary>
    /// Unlike the other sizes, medium does not move puLabel, so the label keeps the position set by
    /// the previous layout.
    /// </summary>
    private void setSizeMedium(){
        Backgrownd_l.SetActive(false);
        Backgrownd_m.SetActive(true);
        Backgrownd_s.SetActive(false);
        Background_xs.SetActive(false);
        Background_xl.SetActive(false);
        
        if(CloseButton){
            CloseButton.transform.localPosition = new Vector3(170f, 230f, -30f);
        }
        if(puOkButton){
            puOkButton.transform.localPosition = new Vector3(0f, -150f ,-20f);
        }
        if(puYesButton){
            puYesButton.transform.localPosition = new Vector3(-100f,-150f,-20f);
        }
        if(puNoButton){
            puNoButton.transform.localPosition = new Vector3(100f,-150f,-20f);
        }
    }

    //setSmallウィンドウサイズメソッド
    private void setSizeSmall(){
        // Small keeps the buttons but raises them to y -95 and lifts the label 20 units to fit the
        // shorter background.
        Backgrownd_l.SetActive(false);
        Backgrownd_m.SetActive(false);
        Backgrownd_s.SetActive(true);
        Background_xs.SetActive(false);
        Background_xl.SetActive(false);
        
        if(CloseButton){
            CloseButton.transform.localPosition = new Vector3(285f, 150f, -30f);
        }
        if(puOkButton){
            puOkButton.transform.localPosition = new Vector3(0f, -95f ,-20f);
        }
        if(puYesButton){
            puYesButton.transform.localPosition = new Vector3(-100f,-95f,-20f);
        }
        if(puNoButton){
            puNoButton.transform.localPosition = new Vector3(100f,-95f,-20f);
        }
        if(puLabel){
            puLabel.transform.localPosition = new Vector3(0f, 20f ,-20f);
        }
    }
    
    //setExtraSmallウィンドウサイズメソッド
    private void setExtraSizeSmall(){
        // Extra small hides all three buttons and moves the label near the top. The 600 line width
        // applies only if PULabel has already run, because label stays null until then.
        Backgrownd_l.SetActive(false);
        Backgrownd_m.SetActive(false);
        Backgrownd_s.SetActive(false);
        Background_xs.SetActive(true);
        Background_xl.SetActive(false);
        
        if(CloseButton){
            CloseButton.transform.localPosition = new Vector3(315f, 215f, -30f);
        }
        if(puOkButton){
            puOkButton.SetActive(false);
        }
        if (puYesButton)
        {
            puYesButton.SetActive(false);
        }
        if(puNoButton){
            puNoButton.SetActive(false);
        }
        if(puLabel){
            puLabel.transform.localPosition = new Vector3(0f, 220f ,-20f);
        }
        if(label)
        {
            label.lineWidth = 600;
        }
    }

    //setExtraLargeウィンドウサイズメソッド
    private void setExtraSizeLarge(){
        // Extra large is the web view layout. It hides the buttons, centres the label and, like
        // extra small, widens an existing label to 600.
        Backgrownd_l.SetActive(false);
        Backgrownd_m.SetActive(false);
        Backgrownd_s.SetActive(false);
        Background_xs.SetActive(false);
        Background_xl.SetActive(true);
        
        if(CloseButton){
            CloseButton.transform.localPosition = new Vector3(330f, 215f, -30f);
        }
        if(puOkButton){
            puOkButton.SetActive(false);
        }
        if (puYesButton)
        {
            puYesButton.SetActive(false);
        }
        if(puNoButton){
            puNoButton.SetActive(false);
        }
        if(puLabel){
            puLabel.transform.localPosition = new Vector3(0f, 0f ,-20f);
        }
        if(label)
        {
            label.lineWidth = 600;
        }
    }

    //"mes"はメッセージボックスに表示したい文字列を渡すことで使用可能
    void PULabel(string mes){
        // The first call fetches the UILabel and shows mes as it is. Later calls append, so
        // PULabel("A") then PULabel("B") shows "A", then "A\nB\n", because AppendLine adds a
        // newline after each line.
        puLabel.SetActive (true);
        if(label == null){
            label = puLabel.GetComponent("UILabel") as UILabel;
            label.text = mes;

            strBuilder = new System.Text.StringBuilder();
            strBuilder.AppendLine(mes);
        }else{
            strBuilder.AppendLine(mes);
            label.text = strBuilder.ToString();
        }
    }

    /// <summary>
    /// The key is only inspected. Nothing is done for Backspace or for any other key.
    /// </summary>
    void OnKey(KeyCode key)
    {
        if (key == KeyCode.Backspace)
        {
            // チートメニューと同じように Back ボタンでウィンドウを閉じようと思ったのですが、
            // ここでキー入力を消費しないと、画面描画で同じ入力を受け取ってしまい、タッチが有効な
            // ボタンがタップされたのと同じ動作が発生してしまいました。以上。
            return;
        }
    }
    
    /// <summary>
    /// Switches to the extra-large layout and creates a hidden web view sized inside the
    /// background. While a view already exists, further calls keep the old page and ignore the new
    /// URL.
    /// </summary>
    void PUWebview(string url){
        SetSize ("xlarge");
        DisplaySize dispSize = new DisplaySize();
        dispSize.CalculateSize ();
        if (puWebview == null) {
            Vector3 bgScale = BackGroundScall[4];
            puWebview = new GameObject ("PUWebview");
            puWebview.transform.parent = transform;
            puWebview.AddComponent<UniWebView> ();
            uniWebview = puWebview.GetComponent<UniWebView> ();

            uniWebview.OnReceivedMessage += OnReceivedMessage;
            uniWebview.OnLoadComplete += OnLoadComplete;
            uniWebview.OnWebViewShouldClose += OnWebViewShouldClose;

            float bg_w = bgScale.x;
            float bg_h = bgScale.y;
            
            // The insets place the web view inside the 680 by 440 background, plus the 10-unit
            // margin.
            int mergin = 10;
            int marg_w, marg_h;
            int retinaFactor = UniWebViewHelper.RunningOnRetinaIOS() ? 2 : 1;
            
            // Free space around the background, in layout units, is converted to screen pixels and
            // halved per side, and halved again on Retina iOS. Example: with a 960 by 640 layout
            // on a 960 by 640 screen, the width gives (1008 - 680 + 10) / 2 = 169 and the height
            // gives (691.2 - 440 + 10) / 2, truncated to 130.
            marg_w = (int)(((dispSize.width*1.05f - bg_w + mergin) / dispSize.width) * Screen.width / (2 * retinaFactor));
            marg_h = (int)(((dispSize.height*1.08f - bg_h + mergin) / dispSize.height) * Screen.height / (2 * retinaFactor));
            
            Debug.Log("dispSize.width:"+dispSize.width + "|dispSize.height:"+dispSize.height);
            Debug.Log("bgScaleWidth:"+bg_w + "|bgScaleHeight:"+bg_h);
            Debug.Log("marg_w:"+marg_w+ "|marg_h:"+marg_h);
            
            uniWebview.insets = new UniWebViewEdgeInsets (
                marg_h,
                marg_w,
                marg_h,
                marg_w);
            uniWebview.url = url;
            // The view is shown either by Update once the window is fully open, or by
            // OnLoadComplete when the page finishes loading.
            webViewReady = true;
        }
    }

    /// <summary>
    /// Fills the screen apart from a fixed 20-unit inset on each side. The size layout and the
    /// background-based margins are not used here.
    /// </summary>
    void PUWebviewFullScreen(string url) {
        DisplaySize dispSize = new DisplaySize();
        dispSize.CalculateSize();
        
        if (puWebview == null) {
            // With this flag set, AlphaChange leaves alpha untouched, so Move keeps writing
            // whatever alpha holds (0 after Active(true)).
            isFullScreen = true;
            puWebview = new GameObject ("PUWebview");
            puWebview.transform.parent = transform;
            puWebview.AddComponent<UniWebView> ();
            uniWebview = puWebview.GetComponent<UniWebView> ();

            uniWebview.OnReceivedMessage += OnReceivedMessage;
            uniWebview.OnLoadComplete += OnLoadComplete;
            uniWebview.OnWebViewShouldClose += OnWebViewShouldClose;

            int mergin = 20;
            
            int marg_w = mergin;
            int marg_h = mergin;
            
            Debug.Log("dispSize.width:"+dispSize.width + "|dispSize.height:"+dispSize.height);
            Debug.Log("marg_w:"+marg_w+ "|marg_h:"+marg_h);
            
            uniWebview.insets = new UniWebViewEdgeInsets (
                marg_h,
                marg_w,
                marg_h,
                marg_w);
            uniWebview.url = url;
            webViewReady = true;
        }
    }
    
    /// <summary>
    /// A successful load shows the view with no slide edge over 0.4 seconds. A failed load is only
    /// logged, and the window stays open.
    /// </summary>
    void OnLoadComplete(UniWebView webView, bool success, string errorMessage) {
        if (success) {
            webView.Show(false, UniWebViewTransitionEdge.None, 0.4f, null);
        }
        else {
            Debug.Log("Something wrong in webview loading: " + errorMessage);
        }
    }
    
    /// <summary>
    /// Routes each web page message by its path. Every recognised path closes the window, except
    /// Story, which closes only when a "path" argument is given; unknown paths are only logged.
    /// </summary>
    void OnReceivedMessage(UniWebView webView, UniWebViewMessage message) {
        Debug.Log(message.rawMessage);
        
        if (string.Equals(message.path, "SceneLoad")) {
            Debug.Log("scene="+message.args["scene"]);
            if (message.args["scene"] != null)
            {
                // The scene argument is parsed as a double and truncated, so "3" and "3.7" both
                // load scene 3. The window closes even when the argument is null.
                NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)System.Convert.ToDouble(message.args["scene"]));
            }
            Close ();
        } else if(string.Equals(message.path, "OpenUrl")) {
            if (message.args["url"] != null)
            {
                message.args["url"] = message.args["url"].Replace("http", "http://");
                Application.OpenURL(message.args["url"]);
            }
            Close ();
        } else if(string.Equals(message.path, "Shop")) {
            // An existing ShopTop is reused and told which category to open. Otherwise category
            // data is prepared and a new ShopTop is created in front of the Anchor.
            GameObject SHOP=GameObject.Find("ShopTop");
            if (SHOP == null && message.args.ContainsKey("type"))
            {
                GameObject CatData=GameObject.Find("ShopCategoryData");
                if (CatData == null)
                {
                    CatData = Instantiate(Resources.Load("Shop/ShopCategoryData")) as GameObject;
                }
                ShopCategoryData ShopData=CatData.GetComponent<ShopCategoryData>();
                // Category data is set only for a new shop screen, and it is set before ShopTop is
                // instantiated.
                ShopData.SetDataShopCategory(System.Convert.ToInt16(message.args["type"]),1);
            }
            if(SHOP == null){
                // The resource path is built from the message path, giving "Shop/ShopTop".
                SHOP = (GameObject) Instantiate(Resources.Load(message.path+ "/" +"ShopTop"), Vector3.zero, Quaternion.identity);
                SHOP.name ="ShopTop";
                SHOP.layer = 0;
                SHOP.transform.parent = GameObject.Find("Anchor").transform;
                SHOP.transform.localPosition=new Vector3(0f,0f,-200f);
                SHOP.transform.localScale=new Vector3(1f,1f,1f);
            }else{
                if (message.args.ContainsKey("type"))
                {
                    SHOP.GetComponent<ShopManager>().ShopOpen(System.Convert.ToInt16(message.args["type"]));
                }
                else
                {
                    // When the message has no "type" argument, 99 is passed to ShopOpen instead of
                    // a category.
                    SHOP.GetComponent<ShopManager>().ShopOpen(99);
                }
            }
            Close ();
        } else if(string.Equals(message.path, "Story")) {
            if (message.args.ContainsKey("path"))
            {
                char[] spliter = {'/', '.'};
                // Splitting on '/' and '.' isolates the story number. "story/12.dat" gives
                // ["story","12","dat"] and ID 12. "story/12" gives ["story","12"]: ".dat" is
                // appended and the ID is still 12.
                string[] arr = message.args["path"].Split(spliter);
                AppData.StoryFilePath = "http://content.example/app_mat";
                // A path with a leading slash leaves arr[0] empty and is appended as it is. Any
                // other path gets a slash inserted after the base address.
                AppData.StoryFilePath = arr[0] == string.Empty ? AppData.StoryFilePath + message.args["path"] : AppData.StoryFilePath + "/" + message.args["path"];
                if (arr[arr.Length - 1] != "dat")
                {
                    AppData.StoryFilePath += ".dat";
                    AppData.StoryFileID = System.Convert.ToInt32(arr[arr.Length-1]);
                }
                else
                {
                    AppData.StoryFileID = System.Convert.ToInt32(arr[arr.Length - 2]);
                }
                AppData.StoryPlayMode = Config.StoryPlayMode.WebView;
                if (message.args.ContainsKey("scene"))
                {
                    int tempScene = System.Convert.ToInt32(message.args["scene"]);
                    // Only scenes numbered below SHOP are kept as the return scene after playback.
                    // Any other value, or a missing scene argument, returns to HOME.
                    if (tempScene < (int)Config.SCENE.SHOP)
                    {
                        AppData.StoryPlayBackScene = tempScene;
                    } else {
                        AppData.StoryPlayBackScene = (int) Config.SCENE.HOME;
                    }
                } else
                {
                    AppData.StoryPlayBackScene = (int)Config.SCENE.HOME;
                }
                // The story_play_status pref is reset to 0 before the fade into the story scene
                // starts.
                PlayerPrefs.SetInt("story_play_status", 0);
                NGUIFadeInAndOut.FadeOutApplicationLoadLevel((int)Config.SCENE.STORY);
                Close ();
            }
        } else if(string.Equals(message.path, "close")) {
            Close ();
        }
    }
    
    /// <summary>
    /// Lets the web view close only if it is the one this window created, and drops the reference
    /// to it. The GameObject itself is destroyed later by Close.
    /// </summary>
    bool OnWebViewShouldClose(UniWebView webView) {
        if (webView == uniWebview) {
            uniWebview = null;
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Shows both buttons and points their UIButtonMessage at the caller, using the method names
    /// set so far. The z of -5 overrides the positions from SetSize, so calling SetSize afterwards
    /// moves the buttons back.
    /// </summary>
    void PUYNButton(GameObject BackGameObject){

        puYesButton.SetActive (true);
        puNoButton.SetActive (true);
        UIButtonMessage yesButton = puYesButton.GetComponent ("UIButtonMessage") as UIButtonMessage;
        yesButton.target = BackGameObject;
        yesButton.functionName = puYesButtonMethodName;
        puYesButton.transform.localPosition = new Vector3(-100f,-120f,-5f);

        UIButtonMessage noButton = puNoButton.GetComponent ("UIButtonMessage") as UIButtonMessage;
        noButton.target = BackGameObject;
        noButton.functionName = puNoButtonMethodName;
        puNoButton.transform.localPosition = new Vector3(100f,-120f,-5f);
        
    }

    /// <summary>
    /// A single centred Yes button. It uses the same target and method name mechanism as
    /// PUYNButton.
    /// </summary>
    void PUYButton(GameObject BackGameObject){
        
        puYesButton.SetActive (true);
        UIButtonMessage yesButton = puYesButton.GetComponent ("UIButtonMessage") as UIButtonMessage;
        yesButton.target = BackGameObject;
        yesButton.functionName = puYesButtonMethodName;
        puYesButton.transform.localPosition = new Vector3(0f,-130f,-5f);
    }    

    /// <summary>
    /// A single centred OK button. Its method name comes from PUOkButtonMethodSetter, or defaults
    /// to "OkButton".
    /// </summary>
    void PUOkButton(GameObject BackGameObject){
        
        puOkButton.SetActive(true);
        UIButtonMessage okButton = puOkButton.GetComponent ("UIButtonMessage") as UIButtonMessage;
        okButton.target = BackGameObject;
        okButton.functionName = puOkButtonMethodName;
        puOkButton.transform.localPosition = new Vector3(0f,-130f,-5f);
    }
    
    //--------------------------------
    //提供されたメソッドをYesButtonに紐づける。
    //メソッドはstring型で渡す。
    //--------------------------------
    void PUYesButtonMethodSetter(string method){
        // Takes effect only for buttons bound afterwards, because PUYNButton and PUYButton copy
        // the name when they run.
        puYesButtonMethodName = method;
    }
    //--------------------------------
    //提供されたメソッドをNoButtonに紐づける。
    //メソッドはstring型で渡す。
    //--------------------------------
    void PUNoButtonMethodSetter(string method){
        puNoButtonMethodName = method;
    }
    //--------------------------------
    //提供されたメソッドをCloseButtonに紐づける。
    //メソッドはstring型で渡し、発動gameobjectを指定する。
    //--------------------------------
    public void PUCloseButtonMethodSetter(string method, GameObject sendTarget){
        // The target stays set after Close, so every later close sends this method again.
        puCloseButtonMethodName = method;
        puCloseButtonGameObject = sendTarget;
    }
    
    void PUOkButtonMethodSetter(string method){
        puOkButtonMethodName = method;
    }
    
    /// <summary>
    /// Only the first object is adopted, reparented in front of the window at z -20 and scale 1.
    /// Later calls are ignored until Close destroys it and clears the field.
    /// </summary>
    void PUGameObject(GameObject gameObject){
        if(puGameObject == null){
            puGameObject = gameObject;
            puGameObject.transform.parent = base.transform;
            puGameObject.transform.localPosition = new Vector3(0f, 0f, -20f);
            puGameObject.transform.localScale =new Vector3(1f,1f,1f);
        }
    }

    /// <summary>
    /// Same as the GameObject overload, but it instantiates the resource first, and only when no
    /// child is held yet.
    /// </summary>
    void PUGameObject(string ResourcesPath){
        if(puGameObject == null){
            puGameObject =(GameObject) Instantiate(Resources.Load(ResourcesPath), Vector3.zero, Quaternion.identity);
            puGameObject.transform.parent = base.transform;
            puGameObject.transform.localPosition = new Vector3(0f, 0f, -20f);
            puGameObject.transform.localScale =new Vector3(1f,1f,1f);
        }
    }

    void CloseButtonDelete(){
        CloseButton.SetActive (false);
    }
    void CloseButtonCreate(){
        CloseButton.SetActive (true);
    }

    //--------------------------------
    //labelに格納されている文字を空にするメソッド
    //--------------------------------
    void PULabelTextReset(){
        // Empties the accumulated text but keeps label, so the next PULabel appends to an empty
        // builder and shows "mes\n".
        strBuilder = null;
        strBuilder = new System.Text.StringBuilder();
        if(label){
            label.text = string.Empty;
        }
    }
    
    /// <summary>
    /// Only the height follows scale, so the window opens and closes vertically. The panel alpha
    /// gives the fade.
    /// </summary>
    void Move(){
        base.transform.localScale = new Vector3(WindowScale.x,WindowScale.y*scale,1f);
        PopUpWindowPanel.alpha = alpha;
    }
    /// <summary>
    /// Starts the shrink animation by setting close and active. The cleanup below runs at once
    /// rather than after the shrink finishes.
    /// </summary>
    void Close(){
        close = true;
        active = true;
        wall_active = true;
        Wall_Sprite.color = new Color(0f,0f,0f,0f);
        Wall_Sprite.transform.localScale = new Vector3(0f,0f,0f);
        wall_alpha = 0f;

        // Label properties are cleared when the popup is closed.
        if (label) {
            puLabel.SetActive(false);

            strBuilder = null;
            // Clearing label makes the next PULabel fetch the component again and restart the text
            // from its own message.
            label = null;
        }

        // Destroy the webview after close.
        if (puWebview) {
            // The web view is hidden before it is destroyed, and both references are cleared so a
            // later PUWebview call creates a new one.
            puWebview.SendMessage("SetVisible", false);
            UnityEngine.Object.Destroy(puWebview);
            puWebview = null;
            uniWebview = null;
        }
        
        //セットされているボタンをリセットする処理
        if(puYesButton && puNoButton){
            puYesButton.SetActive(false);
            puNoButton.SetActive(false);
        }
        if(puYesButton){
            puYesButton.SetActive(false);
        }

        //子オブジェクトの消滅
        if(puGameObject){
            Destroy (puGameObject);
            puGameObject = null;
        }

        if(puOkButton){
            puOkButton.SetActive(false);
        }
        
        //壁オブジェクトの消滅
        if(DontTotchWallClone){
            Destroy (DontTotchWallClone);
        }
        
        if(puCloseButtonGameObject!=null){
            // Sent last, after the buttons, child object and wall have already been removed.
            puCloseButtonGameObject.SendMessage(puCloseButtonMethodName);
        }    
    }
    /// <summary>
    /// true resets all progress values to 0 and creates the blocking wall, so the window grows from
    /// nothing. false simply closes the window.
    /// </summary>
    void Active(bool act){
        active = act;
        if(act){
            WallInstatiate();
            alpha = 0f;
            scale = 0f;
            close = false;
            wall_alpha = 0f;
            wall_active = true;
        }else{
            Close();
        }
    }

    //壁の生成
    void WallInstatiate(){
        // Creates the wall only when none exists. It becomes a sibling of the window, is offset 2
        // units in z and is named after the window with "_Wall".
        if(DontTotchWallClone == null){
            DontTotchWallClone =(GameObject) Instantiate(Resources.Load("Prefab/DataTranceiverWall"), Vector3.zero, Quaternion.identity);
            DontTotchWallClone.layer = 0;
            DontTotchWallClone.transform.parent = base.gameObject.transform.parent;
            DontTotchWallClone.transform.localPosition = new Vector3(0f,0f,base.gameObject.transform.localPosition.z+2f);
            DontTotchWallClone.transform.localScale = new Vector3(1f, 1f, 1f);
            DontTotchWallClone.name =  base.gameObject.name + "_Wall";
        }
    }

    //ウィンドウのスケール変更
    void ScaleChange(){
        // Moves scale by 5 units per second toward 1 while opening, or toward 0 while closing.
        // Active is cleared when scale reaches the target, and the result is clamped to 0–1.
        if(scale_on){
            if(scale < 1f && close == false){
                scale += Time.deltaTime * 50f * 0.1f;
            }else if(close == true){
                if(scale > 0f){
                    scale -= Time.deltaTime * 50f * 0.1f;
                }else{
                    active = false;
                }
            }else{
                active = false;
            }
        }else{
            scale = 1f;
        }
        
        if(scale >= 1f){
            scale = 1f;
        }else if(scale <= 0f){
            scale = 0f;
        }
    }

    /// <summary>
    /// Uses the same rate as ScaleChange but does not clamp, so alpha can pass 1 or 0 by up to one
    /// frame's step. When closing, whichever of scale or alpha reaches 0 first ends the animation.
    /// </summary>
    void AlphaChange(){
        if (!isFullScreen) {
            if(alpha_on){
                if(alpha < 1f && close == false){
                    alpha += Time.deltaTime * 50f * 0.1f;
                }else if(close == true){
                    if(alpha > 0f){
                        alpha -= Time.deltaTime * 50f * 0.1f;
                    }else{
                        active = false;
                    }
                }
            }else{
                alpha = 1f;
            }
        }
    }

    /// <summary>
    /// Fades wall_alpha at the same rate and clamps it. Once it is fully up and not closing, or
    /// down to 0 while closing, wall_active is cleared and Update stops touching the wall.
    /// </summary>
    void WallScaleChange(){
        if(wall_alpha < 1f && close == false){
            wall_alpha += Time.deltaTime * 50f * 0.1f;
        }else if(close == true){
            if(wall_alpha > 0f){
                wall_alpha -= Time.deltaTime * 50f * 0.1f;
            }else{
                wall_active = false;
            }
        }else{
            wall_active = false;
        }
        
        if(wall_alpha >= 1f){
            wall_alpha = 1f;
        }else if(wall_alpha <= 0f){
            wall_alpha = 0f;
        }
    }

    //--------------------------------
    //Wallオブジェクトactiveメソッド
    //trueで表示、falseで非表示
    //--------------------------------
    void SetWallActive(bool isActive){

        // The wall clone is used directly, so this must follow Active(true), which creates the
        // clone. Before that it throws.
        Debug.Log("Wall is :" + Wall.name);

        if(isActive){
            wall_active = true;
            Wall.SetActive(true);
            DontTotchWallClone.SetActive(true);
        }else{
            wall_active = false;
            Wall.SetActive(false);
            DontTotchWallClone.SetActive(false);
        }
    }

    // #############################################################
    // #                                                           #
    // #                    DragImageList                         #
    // #                                                           #
    // #############################################################
    private GameObject[] imgSprite;
	private bool is_dlCompleate = false;
    /// <summary>
    /// When set, image clicks are forwarded here with the item dictionary instead of running the
    /// built-in transit handling.
    /// </summary>
    private GameObject _PUDragImageListTarget = null;
    private string _PUDragImageListMethodName = null;
    
    private GameObject _puDragImageListIsTimeOutTarget = null;
    private string _puDragImageListIsTimeOutMethodName = null;
    
    /// <summary>
    /// Each download coroutine increments this when it ends. PUDragImageList waits until it equals
    /// the number of items.
    /// </summary>
    private int itemLoadCount = 0;
    
    /// <summary>
    /// A coroutine that builds a scrolling image list. It starts a download per item, waits for all
    /// of them or the timeout, stacks the images, then adopts the panel and opens the window. On
    /// timeout it closes the window and notifies the timeout target instead.
    /// </summary>
    private IEnumerator PUDragImageList(IList itemList)
    {       
        WaitLoading waitLoading = new WaitLoading();
        //タイムアウトする秒数の設定
        waitLoading.setTimeoutTime(20);
        // The loading animation sits 50 units nearer in z than the window.
        waitLoading.StartLoadAnimation(new Vector3(0, 0, base.gameObject.transform.localPosition.z - 50));
        
        int count = 0;
        itemLoadCount = 0;
        //UIAnchorの下にuiDragを付けたGameObject作成
        imgSprite = new GameObject[itemList.Count];
        GameObject BasePanel =(GameObject) Instantiate(Resources.Load (BasePanelPath), Vector3.zero, Quaternion.identity);
        BasePanel.layer = 0;
        BasePanel.transform.parent = GameObject.Find (AnchorObjName).gameObject.transform;
        BasePanel.transform.localPosition = new Vector3(0f,0f,0f);
        // A y scale of 0 keeps the panel flat until PUGameObject adopts it and resets its scale to
        // 1.
        BasePanel.transform.localScale = new Vector3(1f,0f,1f);
        BasePanel.GetComponent<UIDraggablePanel>().disableDragIfFits = true;
        
        GameObject Grid = BasePanel.transform.FindChild (GridObjName).gameObject;
        
        MoveObjectHandler BasePanelHandler = BasePanel.GetComponent<MoveObjectHandler>();
        
        
        
        // Every item must be a dictionary with "type" and "url" entries. Button items also need
        // "transit_type" and "transit_url" for the default click handling.
        AotSafe.ForEach<IDictionary>(itemList, delegate (IDictionary itemStatus)
        {
            imgSprite[count] = new GameObject();
            imgSprite[count].AddComponent<UISprite>();
            imgSprite[count].AddComponent<BoxCollider>();
            imgSprite[count].AddComponent<UIDragPanelContents>();
            
            imgSprite[count].transform.parent = Grid.transform;
            imgSprite[count].name = ImgNamePrefix+ count;
            
            if(System.Convert.ToInt32(itemStatus["type"]) == ItemTypeBtn)
            {
                imgSprite[count].AddComponent<UIButton>();
                imgSprite[count].AddComponent<UIButtonMessage>();
                imgSprite[count].AddComponent<GridButtonStatus>();
                
                GridButtonStatus status = imgSprite[count].GetComponent<GridButtonStatus>();
                // The status component keeps this window, the handler name and the item
                // dictionary, which PUDragImageList_OnClick receives back as GBS.
                status.setTarget(base.gameObject, "PUDragImageList_OnClick");
                status.setIDictionary(itemStatus);
                
                UIButton button = imgSprite[count].GetComponent<UIButton>();
                button.hover = new Color(1f,1f,1f,1f);
                button.pressed = new Color(0.75f, 0.75f, 0.75f ,1f);
                button.duration = 0f;
                
                UIButtonTween tween = imgSprite[count].GetComponent<UIButtonTween>();
                GameObject.Destroy(tween);
            }
            
            // count is passed by value here, so each download keeps its own index even though the
            // loop goes on incrementing.
            StartCoroutine(PUDragImageList_ImgSetter(itemStatus["url"].ToString(), imgSprite[count], count));
            
            count++;
            
        });
        
        // Checks once per frame. The timeout breaks out even when some images are still loading.
        while(itemLoadCount != itemList.Count){
            yield return null;
            if(waitLoading.is_Timeout()){
                break;
            }
        }
        if(waitLoading.is_Timeout())
        {
            //＊＊＊＊＊＊＊＊重要重要重要重要重要重要重要重要重要重要重要重要重要重要重要
            //ロードアニメーションを止める処理。
            //ここで撤去しないとこのオブジェクトと一緒にロードアニメーションが延々と表示されてしまいます。
            waitLoading.EndLoadAnimation();
            //＊＊＊＊＊＊＊＊重要重要重要重要重要重要重要重要重要重要重要重要重要重要重要
            
            Close();
            Debug.Log("[PopUpWindow]download is timeout");
            // Notification needs both a target and a method name from the two timeout setters.
            if(_puDragImageListIsTimeOutTarget != null && _puDragImageListIsTimeOutMethodName != string.Empty)
            {
                _puDragImageListIsTimeOutTarget.SendMessage(_puDragImageListIsTimeOutMethodName);
            }
        }
        else
        {
			
			
            // The clip area is 640 wide and 400 tall, or 240 tall for SMALL. The grid is shifted
            // so the first image's top edge meets the top of the clip area. Example: a first image
            // 100 high gives grid y = 200 - 50 = 150.
            switch(sizeStatus)
            {
                case SizeStatus.LARGE:
                    BasePanel.GetComponent<UIPanel>().clipRange = new Vector4(0, 0, 640f, 400f);
                    Grid.transform.localPosition = new Vector3(0, 200f - (imgSprite.Length > 0 ? imgSprite[0].transform.localScale.y/2 : 0f), 0);
                    break;
                
                case SizeStatus.MEDIUM:
                    BasePanel.GetComponent<UIPanel>().clipRange = new Vector4(0, 0, 640f, 400f);
                    Grid.transform.localPosition = new Vector3(0, 200f - (imgSprite.Length > 0 ? imgSprite[0].transform.localScale.y/2 : 0f), 0);
                    break;
                
                case SizeStatus.SMALL:
                    BasePanel.GetComponent<UIPanel>().clipRange = new Vector4(0, 0, 640f, 240f);
                    Grid.transform.localPosition = new Vector3(0, 120f - (imgSprite.Length > 0 ? imgSprite[0].transform.localScale.y/2 : 0f), 0);
                    break;
                
                default:
                    BasePanel.GetComponent<UIPanel>().clipRange = new Vector4(0, 0, 640f, 400f);
                    Grid.transform.localPosition = new Vector3(0, 200f - (imgSprite.Length > 0 ? imgSprite[0].transform.localScale.y/2 : 0f), 0);
                    break;
            }
            // The images must be stacked before the panel is adopted and the window opens.
            yield return StartCoroutine(PUDragImageList_PositionSetter());
            
            PUGameObject(BasePanel);
            
            waitLoading.RemoveAnimaitonImg();

            // Opening the window now makes the list grow in with the window animation.
            Active(true);
            
            BasePanelHandler.SetMovePosition(new Vector3(0, 0, -10), new Vector3(0, 0, -50), 800, 300);
            BasePanelHandler.SetAlpha (0, 1, 800, 300);
            BasePanelHandler.MoveStart();
            // The loading animation is ended only after the panel's move and fade have finished.
            while(!BasePanelHandler.IsDone()){
                yield return null;
            }
			
            waitLoading.EndLoadAnimation();
        }
    }
    private IEnumerator PUDragImageList_ImgSetter(string url, GameObject ob, int num)
    {    
        
        // The counter is incremented after the download coroutine finishes, whether or not an
        // image was set.
        yield return StartCoroutine(NGUIImageSetter.ImgSetUrlNonAnim(url, ob, Vector3.zero));
        
        itemLoadCount ++; 
    }
    /// <summary>
    /// Places each image directly under the previous one using scale y as height: y_i = y_(i-1) -
    /// h_(i-1)/2 - h_i/2. Example: with heights 100, 80 and 60 and the first image at 0, the others
    /// land at -90 and -160. The first image is not moved.
    /// </summary>
    private IEnumerator PUDragImageList_PositionSetter()
    {
        float addHeight = 0f;
        for(var i = 1; i < imgSprite.Length; i++)
        {
            addHeight = 0f;
            addHeight = -(imgSprite[i-1].transform.localPosition.y) + (imgSprite[i-1].transform.localScale.y/2) + (imgSprite[i].transform.localScale.y/2);
            imgSprite[i].transform.localPosition = new Vector3(0, -addHeight, -1);
        }
        yield return null;
    }
    
    /// <summary>
    /// When a target is set, every click on a button item is handed to it instead of the built-in
    /// transit handling.
    /// </summary>
    void PUDragImageListTargetSetter(GameObject target, string methodName)
    {
        _PUDragImageListTarget = target;
        _PUDragImageListMethodName = methodName;
        
    }
    
    /// <summary>
    /// Without a click target, transit type 1 loads the scene named by transit_url and type 2 opens
    /// a new pop-up showing transit_url in a web view. Type 3 opens a shop category; other values
    /// do nothing. Only the shop case closes this window.
    /// </summary>
    void PUDragImageList_OnClick(GridButtonStatus GBS)
    {
        if(_PUDragImageListTarget != null)
        {
            _PUDragImageListTarget.SendMessage(_PUDragImageListMethodName, GBS.dictionary);
        }
        else
        {
            if(System.Convert.ToInt32(GBS.dictionary["transit_type"]) == TransitTypeScene)
            {
                NGUIFadeInAndOut.FadeOutApplicationLoadLevel(GBS.dictionary["transit_url"].ToString());
            }
            else if(System.Convert.ToInt32(GBS.dictionary["transit_type"]) == TransitTypeWebview)
            {
                //デフォルトのwebview呼び出し
                GameObject webViewWindow = (GameObject)Instantiate(Resources.Load(PopUpWindow), Vector3.zero, Quaternion.identity);
                webViewWindow.layer = 0;
                webViewWindow.transform.parent = base.gameObject.transform.parent;
                webViewWindow.transform.localPosition = new Vector3(0f, 0f, base.gameObject.transform.localPosition.z-10);
                webViewWindow.transform.localScale = new Vector3(1f, 1f, 1f);
                webViewWindow.name = "PUDragImageList_WebviewPopUpWindow";
                // PUWebview is sent before Active so the new window already has its web view and
                // layout when it starts opening.
                webViewWindow.SendMessage("PUWebview", GBS.dictionary["transit_url"].ToString());
                webViewWindow.SendMessage("Active", true);
            }
            else if(System.Convert.ToInt32(GBS.dictionary["transit_type"]) == TransitTypeOpenShop)
            {
                string shopCategory = GBS.dictionary["transit_url"] == null ? string.Empty : GBS.dictionary["transit_url"].ToString();
                // After the base address prefix is removed, the rest must be an integer. int.Parse
                // throws FormatException on anything else, including an empty or missing URL.
                shopCategory = shopCategory.Replace("http://content.example/", string.Empty);
                GameObject catData = Instantiate(Resources.Load("Shop/ShopCategoryData")) as GameObject;
                ShopCategoryData ShopData=catData.GetComponent<ShopCategoryData>();
                // The shop opens with HOME as its return scene and mode 4, unlike the mode 1 used
                // by the web page Shop message.
                ShopData.SetOpenShopScene((int)Config.SCENE.HOME);
                ShopData.SetDataShopCategory(int.Parse(shopCategory), 4);

                GameObject SHOP=(GameObject) Instantiate(Resources.Load("Shop/ShopTop"), Vector3.zero, Quaternion.identity);
                SHOP.name ="ShopTop";
                SHOP.layer = 0;
                SHOP.transform.parent = GameObject.Find("Anchor").transform;
                SHOP.transform.localPosition=new Vector3(0f,0f,-200f);
                SHOP.transform.localScale=new Vector3(1f,1f,1f);
                Close ();
            }
        }
    }
    
    //タイムアウト時の通知先を設定するメソッド
    private void PUDragImageListIsTimeOutSetTarget(GameObject go)
    {
        // The target and the method name must both be set for PUDragImageList to send a timeout
        // notification.
        _puDragImageListIsTimeOutTarget = go;
    }
    /// <summary>
    /// This is the method sent to the timeout target when the image downloads exceed the loading
    /// timeout.
    /// </summary>
    private void PUDragImageListIsTimeOutSetMethod(string methodName)
    {
        _puDragImageListIsTimeOutMethodName = methodName;
    }
}
