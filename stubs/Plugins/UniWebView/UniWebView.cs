// Stand-in for UniWebView 2.x (UniWebView, UniWebViewEdgeInsets, UniWebViewHelper, UniWebViewMessage, UniWebViewTransitionEdge): no browser; loading, showing and hiding print the URL and run their callbacks.
using System;
using UnityEngine;

public enum UniWebViewTransitionEdge
{
	None = 0,
	Top,
	Left,
	Bottom,
	Right
}

/// <summary>Distances of the web view from the screen edges, in pixels.</summary>
public class UniWebViewEdgeInsets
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

	public override string ToString()
	{
		return "(top " + top + ", left " + left + ", bottom " + bottom + ", right " + right + ")";
	}
}

public static class UniWebViewHelper
{
	public static int screenHeight
	{
		get { return Screen.height; }
	}
}

/// <summary>A message a page sends to the game as a URL.</summary>
public class UniWebViewMessage
{
	public UniWebViewMessage(string rawMessage)
	{
		this.rawMessage = rawMessage;
	}

	public string rawMessage { get; private set; }
}

/// <summary>A web view with no page behind it: it keeps its URL and prints what it would display.</summary>
public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public delegate void ReceivedMessageDelegate(UniWebView webView, UniWebViewMessage message);
	public delegate void EvalJavaScriptFinishedDelegate(UniWebView webView, string result);
	public delegate bool WebViewShouldCloseDelegate(UniWebView webView);
	public delegate UniWebViewEdgeInsets InsetsForScreenOrientationDelegate(UniWebView webView, UniWebViewOrientation orientation);

	public event LoadCompleteDelegate OnLoadComplete;
	public event ReceivedMessageDelegate OnReceivedMessage;
	public event EvalJavaScriptFinishedDelegate OnEvalJavaScriptFinished;
	public event WebViewShouldCloseDelegate OnWebViewShouldClose;
	public event InsetsForScreenOrientationDelegate InsetsForScreenOreitation;

	public string url;

	UniWebViewEdgeInsets edgeInsets = new UniWebViewEdgeInsets(0, 0, 0, 0);

	public UniWebViewEdgeInsets insets
	{
		get { return edgeInsets; }
		set { edgeInsets = value ?? new UniWebViewEdgeInsets(0, 0, 0, 0); }
	}

	public void Load()
	{
		Engine.Output("[webview] load " + url);
		if (OnLoadComplete != null)
			OnLoadComplete(this, true, null);
	}

	public void Show(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
	{
		Engine.Output("[webview] show " + url);
		if (finishAction != null)
			finishAction();
	}

	public void Hide(bool fade = false, UniWebViewTransitionEdge direction = UniWebViewTransitionEdge.None, float duration = 0.4f, Action finishAction = null)
	{
		Engine.Output("[webview] hide " + url);
		if (finishAction != null)
			finishAction();
	}

	/// <summary>No page runs the script; the result is empty.</summary>
	public void EvaluatingJavaScript(string javaScript)
	{
		Engine.Output("[webview] eval " + javaScript);
		if (OnEvalJavaScriptFinished != null)
			OnEvalJavaScriptFinished(this, "");
	}

	/// <summary>The page's own close (its close link or the back key): asks OnWebViewShouldClose, then hides and removes the view.</summary>
	public void Close()
	{
		bool close = true;
		if (OnWebViewShouldClose != null)
			close = OnWebViewShouldClose(this);
		if (!close)
			return;
		Hide();
		Destroy(this);
	}
}
