/*
 * Maps the sound toggles to the user's mute settings and offers a confirmed cache reset that
 * returns to the entrance scene.
 */
using UnityEngine;

public class EtcOptionPanel : TweenAnimatorBasePanel {
	public UIToggle bgmToggle, seToggle;
	
	void Start() {
		// Each toggle shows the inverse of its mute flag, so "on" means the sound plays.
		bgmToggle.value = !Singleton<UserinfoManager>.Instance.BGM_MUTE;
		seToggle.value = !Singleton<UserinfoManager>.Instance.SE_MUTE;
	}

	public void OnBgmClick() {
		Singleton<UserinfoManager>.Instance.BgmMute( !bgmToggle.value );
	}
	
	public void OnSEClick() {
	 	Singleton<UserinfoManager>.Instance.SoundEffectMute( !seToggle.value );		
	}

	public void OnCacheClearClick() {
		Singleton<DialogManager>.Instance.AddDialog( "DefaultYesNo", "キャッシュを削除しますか？\nタイトル画面に移動して\nリソースのロードがもう一度行われます", OnCacheClear,
		                                                 Dialog.Option.BLACK_MASK );
	}

	private void OnCacheClear( string name ) {
		// Only the "yes" button proceeds; any other answer leaves the cache untouched.
		if ( name == "yes" ) {
			//캐시 클리어
			Caching.CleanCache();

			//시각 클리어
			Singleton<UserinfoManager>.Instance.ClearCache();

			//퀴즈의 시각도 초기화
			Singleton< QuizDataManager >.Instance.ClearCDS();

			//entrance씬으로 리셋
			Singleton<SceneManager>.Instance.LoadScene( Define.SceneIndex.ENTRANCE_SCENE, true, 0.15f, 0.0f );
		}
	}
}
