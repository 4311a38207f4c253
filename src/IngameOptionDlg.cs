/*
 * In-game options: the BGM and sound-effect toggles show "on" when the matching mute flag is off.
 * Clicking a toggle passes its inverted value as the new mute state. Retire forwards to the
 * current stage scene.
 */
using UnityEngine;

public class IngameOptionDlg : DialogBase {
    
    public UIToggle bgmToggle;
    public UIToggle seToggle;
    
    public override void Start()
    {
        base.Start();
        
        bgmToggle.value = Singleton<UserinfoManager>.Instance.BGM_MUTE ? false : true;
        seToggle.value = Singleton<UserinfoManager>.Instance.SE_MUTE ? false : true;
    }

    public void OnBgmClick() {
        Singleton<UserinfoManager>.Instance.BgmMute(!bgmToggle.value);
    }
    
    public void OnSEClick() {
        Singleton<UserinfoManager>.Instance.SoundEffectMute(!seToggle.value);
    }

    public void OnRetireClick() {
        Singleton<GameManager>.Instance.ZZSceneStage.OnRetireClick();
    }
}
