// Stand-in for the unity-webview plugin (WebViewObject): nothing is drawn, no page is fetched and no script is run. It keeps
// the url, margins and visibility it is given; a page's Unity.call(msg) is delivered by SendMessage("CallFromJS", msg)
// as the native side would, and reaches the callback given to Init.
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	public string url;
	public bool visible;
	public int left, top, right, bottom;

	Action<string> callback;

	public void Init(Action<string> cb = null)
	{
		callback = cb;
	}

	public void LoadURL(string url)
	{
		this.url = url;
	}

	public void SetMargins(int left, int top, int right, int bottom)
	{
		this.left = left;
		this.top = top;
		this.right = right;
		this.bottom = bottom;
	}

	public void SetVisibility(bool v)
	{
		visible = v;
	}

	public void EvaluateJS(string js)
	{
	}

	void CallFromJS(string message)
	{
		if (callback != null)
			callback(message);
	}
}
