/*
 * Acts as a menu for miscellaneous screens. Each button plays a click sound and then either hides
 * this panel in favour of a sub-panel, or instantiates the notice web view prefab from Resources
 * and points it at a page.
 */
using UnityEngine;

public class EtcMainPanel : TweenAnimatorBasePanel {
	public EtcUserInfoPanel etcUserInfoPanel;

	public TweenAnimatorBasePanel dataContinuePanel;
	public TweenAnimatorBasePanel etcOptionPanel;

	public GameObject webviewPrefab;

	private void Start() {
		// Invoke calls the method by its name string, so renaming InvokeShowPanel breaks the
		// delayed show.
		Invoke( "InvokeShowPanel", 0.1f );
	}

	private void InvokeShowPanel() {
		ShowPanel(null);
	}

	public void OnNoticeClick() {
		Singleton< SoundManager >.Instance.PlayEffect( "UI/btn_click" );
		GameObject webObject = (GameObject)Instantiate((GameObject)Resources.Load("Webview/WebviewUI_Notice"));
		WebViewUI webview = webObject.GetComponent<WebViewUI>();

		// noticeUrl is the global value that the entrance screen sets from the version-matched
		// server entry.
		webview.SetUrl( Singleton<GlobalDataManager>.Instance.noticeUrl );
	}

	public void OnShowUserInfo() {
		Singleton< SoundManager >.Instance.PlayEffect( "UI/btn_click" );
		HidePanel( etcUserInfoPanel );
	}

	public void OnOptionClick() {
		Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click");
		HidePanel( etcOptionPanel );
	}

	public void OnClickDataContinue() {
		Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click");
		HidePanel( dataContinuePanel );
	}

	public void OnClickTermsOfUse() {
		Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click");

		GameObject webObject = (GameObject)Instantiate((GameObject)Resources.Load("Webview/WebviewUI_Notice"));
		WebViewUI webview = webObject.GetComponent<WebViewUI>();

		// The terms and help pages use InitWebview with a title and no close callback.
		webview.InitWebview( "http://cdn.projectc.example/web/rule/termsOfUse.html",
		                     null,
		                    "利用規約");
	}

	public void OnClickTip() {
		Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click");
		
		GameObject webObject = (GameObject)Instantiate((GameObject)Resources.Load("Webview/WebviewUI_Notice"));
		WebViewUI webview = webObject.GetComponent<WebViewUI>();
		
		webview.InitWebview( "http://cdn.projectc.example/web/help/list.html",
		                    null,
		                    "ヘルプ");
	}
}
