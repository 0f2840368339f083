/*
 * On start, creates a native web view, loads Url inside the configured pixel margins, and leaves
 * it hidden. A fixed on-screen button drawn in OnGUI toggles it. Messages from page JavaScript are
 * only logged. On iPhone, Android and macOS players a page-load script also defines
 * window.Unity.call, which passes a message by briefly inserting an iframe whose src is a unity:
 * URL.
 */
using UnityEngine;
using System;

public class WebView : MonoBehaviour
{

    public string Url;
    public int size_top;
    public int size_bottom;
    public int size_left;
    public int size_right;
    public GUISkin guiskin;
    /// <summary>
    /// This field is static, so the most recently started WebView replaces the reference that every
    /// instance uses.
    /// </summary>
    private static WebViewObject webViewObject;
    private GUIStyle style;
    private bool now_visible;
    static Action<string>yo;

    // Use this for initialization
    void Start ()
    {
        webViewObject = (new GameObject ("WebViewObject")).AddComponent<WebViewObject> ();
        webViewObject.Init (
			(msg) => {
				Debug.Log (string.Format ("CallFromJS[{0}]", msg));
			}
		);

        webViewObject.LoadURL (Url);
        webViewObject.SetMargins (size_left, size_top, size_right, size_bottom);
        webViewObject.SetVisibility (false);
        now_visible = false;
        
        switch (Application.platform) {
        case RuntimePlatform.IPhonePlayer:
        case RuntimePlatform.Android:
        case RuntimePlatform.OSXPlayer:
            webViewObject.EvaluateJS (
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
        // This handler runs in the page's JavaScript context, so the names it uses are resolved
        // there and not against this component's fields.
        webViewObject.EvaluateJS (
			""
			+ @"window.addEventListener('load', function() {"
			+ @"	window.addEventListener('click', function() {"
			+ @"		webViewObject.SetVisibility(false);now_visible = false;"
			+ @"	}, false);"
			+ @"}, false);"
		);
    }

    // Update is called once per frame
    void Update ()
    {
    }

    void OnGUI ()
    {
        GUI.skin = guiskin;
        // The button has a fixed 100x100 pixel rect at (400, 20). Each press flips both the view's
        // visibility and now_visible, so the two stay in step.
        if (GUI.Button (new Rect (400, 20, 100, 100), "i")) {
            if (now_visible) {
                webViewObject.SetVisibility (false);
                now_visible = false;
            } else {
                webViewObject.SetVisibility (true);
                now_visible = true;
            }
        }
    }

    static void is_visible(){
    }

    /// <summary>
    /// Clones the object named Sphere and moves the clone 2 units along its own x axis.
    /// </summary>
    void copyObj (string message)
    {
    
        GameObject parent = GameObject.Find ("Sphere");
        GameObject child = Instantiate (parent) as GameObject;
        child.transform.Translate (2, 0, 0);
    }
}
