/*
 * New account registration dialog. After the agreement and nickname checks, the nickname and
 * device id are sent to the server. On success the user data is reset, the tutorial step is set to
 * 1, and the nickname is passed to OnButtonClick before the dialog closes. Mask taps and the
 * Android back button are ignored.
 */
using UnityEngine;

public class RegistAccountDlg : DialogBase
{
	public UIInput inputID;
	public UIToggle privacyToggle;
	public GameObject webviewPrefab;
	
	public override void OnMaskClicked()
	{
		// NOTHING
	}
	
	public string GetInputNickname()
	{
		string ret = inputID.value;
		return ret;
	}
	
	public void OnClickConfirm()
	{
		if( !privacyToggle.value )
		{
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk","利用規約に同意をチェックしてください",null,Dialog.Option.NONE);
			return;
		}
		
		if( string.IsNullOrEmpty( GetInputNickname() ) )
		{
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk","ニックネームを入力してください",null,Dialog.Option.NONE);
			return;
		}
		
		// At least two characters are needed: "a" is rejected and "ab" passes.
		if( GetInputNickname().Length <= 1 )
		{
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk","2文字以上入力してください",null,Dialog.Option.NONE);
			return;
		}
		
		// Rejects the nickname if any bad-word entry occurs anywhere in it, and names the first
		// match in the message.
		ZZData_BadWord badWord = ZZDataContainer.Instance.badWorldList.Find( x=> GetInputNickname().Contains(x.WORD));
		if( badWord != null )
		{
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk","不適切な表現が含まれています\n\n対象文字 : " + badWord.WORD ,null,Dialog.Option.NONE);
			return;
		}
		SendPlayerRegist(GetInputNickname());		
	}
	
	public void SendPlayerRegist( string nick )
	{
		APIRegistUserReq req= new APIRegistUserReq();
		req.NickName = nick;
		req.DeviceId = Singleton<UserinfoManager>.Instance.DeviceUid;
		// Stored locally before the request is sent, so it stays set even if registration fails.
		Singleton<UserinfoManager>.Instance.SetNickName(nick);
		NetworkProcesser.SendProcess("/api/user/AddNewUser",req,OnPlayerRegistRespons,true);
	}
	
	void OnPlayerRegistRespons( WWW respons )
	{
		APIRegistUserRes res = NetworkProcesser.RecvProcess<APIRegistUserRes>(respons,null,true,true);
		if( res.result == (int)ResponseCode.SUCCESS )
		{
			Singleton<UserinfoManager>.Instance.ClearCDS();
			Singleton<UserinfoManager>.Instance.SetTutorialStep(1);
			// The nickname is read from the input again here, at the moment the response arrives.
			OnButtonClick(GetInputNickname());
			Close();
		}
	}
	
	public void OnClickUserDataContine()
	{
		Close();
		Singleton<DialogManager>.Instance.AddDialog("UserDataContinueInputDlg",string.Empty,null,Dialog.Option.BLACK_MASK).
			GetComponent<UserDataContinueInputDlg>().InitUserDataContinueInputDlg(true);
	}
	
	public void OnClickPrivacy()
	{
		// NOTHING
	}
	
	public void OnClickTemsofUse()
	{
		GameObject a = (GameObject)Object.Instantiate(Resources.Load("Webview/WebviewUI_Notice") as GameObject);
		WebViewUI wu = a.GetComponent<WebViewUI>();
		wu.InitWebview("http://terms.example/web/rule/termsOfUse.html",null,"利用規約");
	}
	
	public override void OnBackButtonClickForAndroid()
	{
		// NOTHING :)
	}
}
