/*
 * Manages a native web view whose margins are set as percentages of the screen. It opens on start
 * when onload_view is set, and otherwise through SetVisible, SetUrl and the margin setters.
 * OpenWebVIew creates the view only when none exists: it builds the request URL from the address,
 * a timestamp and stored identifiers, loads it, applies margins and injects page scripts. Page
 * messages either close the view or name a level to load. DisplaySize is a lazily created
 * singleton that converts the screen size into the UI root's units.
 */
using UnityEngine;
using System;
using System.Text;
using System.Text.RegularExpressions;

public class WebviewMain : MonoBehaviour {

	public string Url;
	public bool onload_view;
	public float margin_top;
	public float margin_bottom;
	public float margin_left;
	public float margin_right;
	public GUISkin back_gui_skin;
	public Texture windowTexture;
	private static WebViewObject webViewObject;
	private bool now_visible;
    public bool window_view = true;
    
	public class DisplaySize
	{
		protected static DisplaySize _instance;
		
		public static DisplaySize instance
		{
			get
			{
				if (_instance == null) {
					_instance = new WebviewMain.DisplaySize();
				}
				return _instance;
			}
		}
		
		public GameObject gameObject;
		
		public float width;
		
		public float height;
		
		public void CalculateSize()
		{
			UIRoot root = GameObject.Find("UI Root (2D)").GetComponent<UIRoot>();
			// For example, with activeHeight 720 on a 1920x1080 screen the ratio is about 0.667,
			// which gives width 1280 and height 720.
			float ratio = (float)root.activeHeight / (float)Screen.height;
			this.width = Mathf.Ceil((float)Screen.width * ratio);
			this.height = Mathf.Ceil((float)Screen.height * ratio);
		}
	}


	void Start() {
		if (onload_view) {
			now_visible = onload_view;
			OpenWebVIew ();
		}
		
	}
	
	// Update is called once per frame
	void Update () {
	}

    void OnDestroy()
    {
        // The global time scale is set back to normal speed when this component is destroyed.
        Time.timeScale = 1f;
    }

	void SetMargin () {
		// Integer division makes one percent of the screen size truncated, e.g. a width of 1080
		// gives 10, so margin_left 5 becomes 50 px. Below 100 px the unit is 0 and the raw margins
		// are used as pixels.
		var ax = Screen.width / 100;
		var bx = Screen.height / 100;

		float topMargin;
		float bottomMargin;
		if (bx != 0) {
			topMargin = margin_top * bx;
			bottomMargin = margin_bottom * bx;
		} else {
			topMargin = margin_top;
			bottomMargin = margin_bottom;
		}


		float leftMargin;
		float rightMargin;
		if (ax != 0) {
			leftMargin = margin_left * ax;
			rightMargin = margin_right * ax;
		} else {
			leftMargin = margin_left;
			rightMargin = margin_right;
		}
		
		webViewObject.SetMargins (
			(int)leftMargin,
			(int)topMargin,
			(int)rightMargin,
			(int)bottomMargin
		);

	}

	float GetButtonRectTOP () {
		var unit = Screen.height / 100;
		float top;
		if (unit != 0) {
			top = margin_top * unit;
		} else {
			top = margin_top;
		}
		return top;
	}


	/// <summary>
	/// For example, a width of 1080 with margin_right 5 gives a right edge at 1080 - 50 = 1030.
	/// </summary>
	float GetButtonRectRight() {
		var unit = Screen.width / 100;
		float right;
		if (unit != 0) {
			right = Screen.width - (margin_right * unit);
		} else {
			right = Screen.width;
		}
		return right;
	}

	void SetCallbackMessage () {
		switch(Application.platform)
		{
		case RuntimePlatform.IPhonePlayer:
		case RuntimePlatform.Android:
		case RuntimePlatform.OSXPlayer:
			webViewObject.EvaluateJS(
				""
				+ @"window.addEventListener('load', function() {"
				+ @"	window.Unity = {"
				+ @"		call:function(msg) {"
				+ @"			var iframe = document.createElement('IFRAME');"
				+ @"			iframe.setAttribute('src', 'unity:' + msg);"
				+ @"			document.documentElement.appendChild(iframe);"
				+ @"			iframe.parentNode.removeChild(iframe);"
				+ @"			iframe = null;"
				+ @"		}"
				+ @"	}"
				+ @"}, false);"
			);
			break;
		}
		// Defines page functions: getUserStatus returns a fixed '120', and getSetMarginSize
		// returns the four percentage margins as one CSS-like string.
		webViewObject.EvaluateJS(
			""
			+ @"function getUserStatus(){ return '120';}; function getSetMarginSize(){ return 'top:" + margin_top + "%;left:" + margin_left + "%;bottom:" + margin_bottom + "%;right:" + margin_right +"%';};"
			+ @""
		);
	}


	void SetCallbackMessageForInit () {
		webViewObject.Init (
			(message) => {
				// "close" only hides the view; any other message is treated as a level name, and
				// the level is loaded before the view is hidden.
				if (message.Equals("close")) {
					webViewObject.SetVisibility (false);
					now_visible = false;
				} else {
					Application.LoadLevel (message.ToString());
					webViewObject.SetVisibility (false);
					now_visible = false;
				}
			}
		);
	}

	void webviewWindow(int window_id)
	{
		if(window_id == 1)
		{
			// The texture covers the whole screen, and only for window id 1.
			GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),windowTexture);
		}
	}

	void SetVisible (bool visible) {
		now_visible = visible;
		// onload_view is updated too, because OpenWebVIew uses it for the initial visibility.
		onload_view = visible;
		if (now_visible) {
			OpenWebVIew ();
		} else {
			CloseWebView();
		}
	}
	void SetUrl (string url) {
		Url = url;
	}
	void SetMarginW (float w) {
		margin_left = w;
		margin_right = w;
	}
	void SetMarginH (float h) {
		margin_top = h;
		margin_bottom = h;
	}
	void CloseWebView() {
		webViewObject.SetVisibility (false);
		// Once the destruction takes effect, the static reference tests false in OpenWebVIew, so
		// the next open creates a new view.
		Destroy (GameObject.Find("WebviewObject"));
	}

	void OpenWebVIew(){
		// If a view already exists this does nothing, so URL and margin changes apply only when a
		// view is next created.
		if (!webViewObject) {
			webViewObject = (new GameObject ("WebviewObject")).AddComponent<WebViewObject> ();
			webViewObject.Init (null);
			SetCallbackMessageForInit ();
			// Any Url that starts with "http" is kept as it is; anything else is treated as a path
			// on the game host.
			var regecs = new Regex("^http");
			if (!regecs.IsMatch(Url)) {
                Url = "https://game-host.example/" + Url;
			}
			// Whole seconds since the Unix epoch become the first query parameter, so loads in
			// different seconds request different URLs.
			TimeSpan timeSpan = DateTime.UtcNow - new DateTime(1970, 1, 1);
			var timeStamp = String.Format("{0:D}", Convert.ToInt32(timeSpan.TotalSeconds));
			string baseUrl = Url;
			Url = (Url +"?" + timeStamp);
			string appId = "YOUR_APP_ID";
			string appSecret = "YOUR_APP_SECRET";
			if (PlayerPrefs.GetString("device_uid") != null) {
				// The device uid is placed between the app id and the app secret, UTF-8 encoded,
				// Base64 encoded, URL-escaped, and sent as the d parameter.
				byte[] byteData = Encoding.UTF8.GetBytes (appId + PlayerPrefs.GetString ("device_uid") + appSecret);
				string base64Str = Convert.ToBase64String (byteData);
				Url = Url + "&d={0}";
				
				Url = String.Format (Url, WWW.EscapeURL(base64Str));
			}
			if (PlayerPrefs.GetString("nsid") != null) {
				Url = Url +"&ns={0}";
				Url = String.Format (Url, PlayerPrefs.GetString("nsid"));
			}
			// The final URL takes the form base?<seconds>&d=...&ns=...&v=46.
			Url = String.Format(Url + "&v={0}",46);
			webViewObject.LoadURL (Url);
			// Url is restored to the base, so later opens do not pile up query parameters.
			Url = baseUrl;
			SetMargin();
			webViewObject.SetVisibility (onload_view);
			now_visible = onload_view;
			SetCallbackMessage ();
		}
	}
}
