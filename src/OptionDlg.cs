/*
 * Options dialog with BGM and sound-effect toggles. It also opens the data-continue input, replays
 * the opening scene, and clears caches after a yes/no confirmation.
 */
using UnityEngine;

public class OptionDlg : DialogBase
{
	public UIToggle bgmToggle;
	public UIToggle seToggle;
	
	public override void OnMaskClicked()
	{
		base.OnMaskClicked();
	}
	
	public override void Start()
	{
		// A toggle that is on means not muted, so the click handlers pass the negated toggle value
		// as the mute setting.
		bgmToggle.value = !Singleton<UserinfoManager>.Instance.BGM_MUTE;
		seToggle.value = !Singleton<UserinfoManager>.Instance.SE_MUTE;
		
	}
	
	public void OnBgmClick()
	{
		Singleton<UserinfoManager>.Instance.BgmMute(!bgmToggle.value);
	}
	
	public void OnSEClick()
	{
		Singleton<UserinfoManager>.Instance.SoundEffectMute(!seToggle.value);
	}
	
	public void OnClickDataContinue()
	{
		Singleton<DialogManager>.Instance.AddDialog("UserDataContinueInputDlg",string.Empty,null,Dialog.Option.BLACK_MASK).
			GetComponent<UserDataContinueInputDlg>().InitUserDataContinueInputDlg(false);
	}
	
	public void OnCacheClearClick()
	{
		Singleton<DialogManager>.Instance.AddDialog( "DefaultYesNo", "キャッシュを削除しますか？\nタイトル画面に移動して\nリソースのロードがもう一度行われます", OnCacheClear , Dialog.Option.BLACK_MASK);
	}
	
	public void OnIntroClick()
	{
		Singleton<GlobalDataManager>.Instance.bForceOpening = true;
		Singleton<SceneManager>.Instance.LoadScene( Define.SceneIndex.OPENING_SCENE , true, 0.15f, 0.0f );
		Singleton<DialogManager>.Instance.CloseAll(false);
	}
	
	void OnCacheClear( string name )
	{
		// Only a "yes" answer acts: Unity's asset cache and the user and quiz data are cleared,
		// then the dialog closes and the entrance scene loads.
		if( name == "yes")
		{
			Caching.CleanCache();
			Singleton<UserinfoManager>.Instance.ClearCache();
			Singleton<UserinfoManager>.Instance.ClearCDS();
			Singleton<QuizDataManager>.Instance.ClearCDS();
			Close(false);
			Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.ENTRANCE_SCENE, true, 0.15f, 0.0f );
		}
	}
}
