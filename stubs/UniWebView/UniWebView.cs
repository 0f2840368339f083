// Stand-in for the UniWebView plugin (web view component, 1.x/2.x API): nothing is drawn and no page is fetched. Its url
// "loads" on the frame after it is set (OnLoadComplete: success unless the url is empty); a page's message
// ("uniwebview://path?key=value&...") is delivered by SendMessage("ReceivedMessage", raw) as the native side would; the
// back key by SendMessage("ShouldClose").
using System;
using System.Collections.Generic;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
	public delegate bool WebViewShouldCloseDelegate(UniWebView webView);

	public event LoadCompleteDelegate OnLoadComplete;
	public event ReceivedMessageDelegate OnReceivedMessage;
	public event WebViewShouldCloseDelegate OnWebViewShouldClose;

	public UniWebViewEdgeInsets insets;
	public bool visible;

	string _url;
	bool loading;

	public string url
	{
		get { return _url; }
		set
		{
			_url = value;
			loading = true;
		}
	}

	void Update()
	{
		if (!loading)
			return;
		loading = false;
		bool success = !string.IsNullOrEmpty(_url);
		if (OnLoadComplete != null)
			OnLoadComplete(this, success, success ? null : "no url");
	}

	public void Show(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
	{
		// The fade, direction and duration arguments are ignored here. The view shows at once and
		// finishAction runs before Show returns, whereas UniWebView runs it after its transition
		// ends.
		visible = true;
		if (finishAction != null)
			finishAction();
	}

	void SetVisible(bool visible)
	{
		this.visible = visible;
	}

	void ReceivedMessage(string rawMessage)
	{
		if (OnReceivedMessage != null)
			OnReceivedMessage(this, new UniWebViewMessage(rawMessage));
	}

	void ShouldClose()
	{
		if (OnWebViewShouldClose == null || OnWebViewShouldClose(this))
		{
			visible = false;
			Destroy(this);
		}
	}
}

public class UniWebViewMessage
{
	public string rawMessage;
	public string path;
	public Dictionary<string, string> args = new Dictionary<string, string>();

	public UniWebViewMessage(string rawMessage)
	{
		this.rawMessage = rawMessage;
		string rest = rawMessage;
		int colon = rest.IndexOf("://", StringComparison.Ordinal);
		if (colon >= 0)
			rest = rest.Substring(colon + 3);
		int question = rest.IndexOf('?');
		path = Uri.UnescapeDataString(question < 0 ? rest : rest.Substring(0, question));
		if (question < 0)
			return;
		foreach (string pair in rest.Substring(question + 1).Split('&'))
		{
			if (pair.Length == 0)
				continue;
			int eq = pair.IndexOf('=');
			string key = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
			args[key] = eq < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
		}
	}
}

public struct UniWebViewEdgeInsets
{
	public int top;
	public int left;
	public int bottom;
	public int right;

	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight)
	{
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}
}

public enum UniWebViewTransitionEdge
{
	None,
	Top,
	Left,
	Bottom,
	Right
}
