/*
 * Hosts a UniWebView inside an NGUI panel. The caller passes a URL, a completion callback and an
 * optional title through InitWebview. Start sizes the native view's insets from the anchors of the
 * UITexture on the web view object and keeps the close button disabled for 1.5 seconds. Closing,
 * by button or Escape, plays a click sound, runs the callback and destroys the panel, and
 * OnDestroy then hides and removes the web view.
 */
using UnityEngine;

public class WebViewUI : MonoBehaviour {

	[SerializeField]
	private UILabel titleLabel_;
	[SerializeField]
	private UITexture headerTexture_;

	private System.Action onComplete;

	[SerializeField]
	private UniWebView _webView;	//웹뷰

	public UIButton closeButton;
	
	void Awake()
	{
		name = "WebViewUI_Notice";
	}
	void Start ()
	{
		if (closeButton != null) {
			closeButton.isEnabled = false;
		}

		// Anchor offsets are laid out for a 1136-pixel-tall screen, so they are scaled to the real
		// height; on a 2272-high screen an anchor of -40 becomes -80 pixels.
		float baseSize = UniWebViewHelper.screenHeight/1136f;
		var targetTexture = _webView.GetComponent<UITexture>();
		var left = (int)(targetTexture.leftAnchor.absolute * baseSize);
		var right = (int)(targetTexture.rightAnchor.absolute * baseSize);
		var top = (int)(targetTexture.topAnchor.absolute * baseSize);
		var bottom = (int)(targetTexture.bottomAnchor.absolute * baseSize);
		
		// Anchors on the far edges are usually negative, so Abs turns each offset into a positive
		// inset; the argument order is top, left, bottom, right.
		_webView.insets = new UniWebViewEdgeInsets(Mathf.Abs(top), Mathf.Abs(left), Mathf.Abs(bottom), Mathf.Abs(right));

		// Keeps the panel from being dismissed within 1.5 seconds of appearing.
		Invoke("InvokeCloseEnable", 1.5f);
	}
	void InvokeCloseEnable()
	{
		if (closeButton != null) {
			closeButton.isEnabled = true;
		}
	}
	public void SetTitle(string title)
	{
		titleLabel_.text = title;
	}

	public void SetUrl(string url)
	{
		_webView.url = url;
		_webView.Load ();
	}

	public void InitWebview(string url, System.Action callback, string title="")
	{
		SetUrl (url);
		// OnClose runs the stored callback, and a later call replaces it. An empty title leaves
		// the label's current text.
		onComplete = callback;
		if(!string.IsNullOrEmpty(title))
			SetTitle(title);
	}
	
	public void OnClose()
	{
		Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false, 1.0f);
		if(onComplete != null)
			onComplete();
		Destroy(gameObject);
	}

	void Update()
	{
		// Escape acts only while close is enabled, and runs the button's own onClick delegates so
		// the same handlers fire as on a tap.
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			if(closeButton.isEnabled)
			{
				EventDelegate.Execute(closeButton.onClick);
			}
		}
	}
	void OnDestroy()
	{
		if (_webView != null) {
			_webView.Hide();
			
			_webView.OnReceivedMessage -= OnReceivedMessage;
			_webView.OnLoadComplete -= OnLoadComplete;
			_webView.OnWebViewShouldClose -= OnWebViewShouldClose;
			_webView.OnEvalJavaScriptFinished -= OnEvalJavaScriptFinished;
			_webView.InsetsForScreenOreitation -= InsetsForScreenOreitation;
			
			Destroy(_webView);
			_webView = null;
		}
	}

	/// <summary>
	/// Only a successful load makes the web view visible; on failure it stays hidden and the error
	/// is only logged.
	/// </summary>
	private void OnLoadComplete(UniWebView webView, bool success, string errorMessage) {
		if (success) {
			webView.Show();
		} else {
			Debug.Log("Something wrong in webview loading: " + errorMessage);
		}
	}
	
	private void OnReceivedMessage(UniWebView webView, UniWebViewMessage message) {
		Debug.Log(message.rawMessage);
	}
	
	public void ShowAlertInWebview(float time, bool first) {
		if (first) {
			// Calls the page's sample function with the time as its argument; when first is false
			// nothing runs.
			_webView.EvaluatingJavaScript("sample(" +time+ ")");
		}
	}
	
	private void OnEvalJavaScriptFinished(UniWebView webView, string result) {
		Debug.Log("js result: " + result);
	}
	
	private bool OnWebViewShouldClose(UniWebView webView) {
		// Accepts the close only for this panel's own view and clears the field, so OnDestroy then
		// skips its cleanup.
		if (webView == _webView) {
			_webView = null;
			return true;
		}
		return false;
	}

	private UniWebViewEdgeInsets InsetsForScreenOreitation(UniWebView webView, UniWebViewOrientation orientation) {
		float baseSize = UnityEngine.Screen.height/1136f;

		var targetTexture = _webView.GetComponent<UITexture>();
		var left = (int)(targetTexture.leftAnchor.absolute * baseSize);
		var right = (int)(targetTexture.rightAnchor.absolute * baseSize);
		var top = (int)(targetTexture.topAnchor.absolute * baseSize);
		var bottom = (int)(targetTexture.bottomAnchor.absolute * baseSize);

		Debug.Log(left);
		Debug.Log(right);
		Debug.Log(top);
		Debug.Log(bottom);
		// Unlike Start, these offsets are passed without Abs, so negative anchors give negative
		// insets.
		return new UniWebViewEdgeInsets(top, left, bottom, right);
	}
}
