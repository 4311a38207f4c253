/*
 * Locks a menu button when the player's level is below the unlock level of the button's target
 * scene. Start first hides the "DeckSelectMenuLock" child, then reads nextScene from the required
 * ClickToNextSceneForTweenBasePanel. For four scenes it compares UserinfoManager's level with an
 * unlock value from ZZDataContainer's common values, and LockSetting shows the lock child with
 * that level. Any other scene stays unlocked.
 */
using UnityEngine;

/// <summary>
/// Makes sure the GetComponent call in Start finds the panel.
/// </summary>
[RequireComponent(typeof(ClickToNextSceneForTweenBasePanel))]
public class DeckSelectMenuLockHelper : MonoBehaviour {

	// Use this for initialization
	void Start () {
        Define.SceneIndex nextScene = GetComponent<ClickToNextSceneForTweenBasePanel>().nextScene;
        Transform containerObj = transform.FindChild("DeckSelectMenuLock");
        if (containerObj != null)
        {
            containerObj.gameObject.SetActive(false);
        }

        switch (nextScene)
        {
            case Define.SceneIndex.CARD_BUILDUP_SCENE:
                // The comparison is strict: with an unlock value of 10, level 9 locks and level 10
                // unlocks.
                if (Singleton<UserinfoManager>.Instance.Level < ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.UNLOCK_MENU_CARD_BUILD_UP))
                {
                    LockSetting(ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.UNLOCK_MENU_CARD_BUILD_UP));
                }
                break;
            case Define.SceneIndex.CARD_EQUIP_SCENE:
                if (Singleton<UserinfoManager>.Instance.Level < ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.UNLOCK_MENU_CARD_EQUIP))
                {
                    LockSetting(ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.UNLOCK_MENU_CARD_EQUIP));
                }
                break;
            case Define.SceneIndex.CARD_EVOLUTION_SCENE:
                if (Singleton<UserinfoManager>.Instance.Level < ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.UNLOCK_MENU_CARD_EVOLUTION))
                {
                    LockSetting(ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.UNLOCK_MENU_CARD_EVOLUTION));
                }
                break;
            case Define.SceneIndex.EQUIP_ITEM_COMBINE_SCENE:
                if (Singleton<UserinfoManager>.Instance.Level < ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.UNLOCK_MENU_EQUIP_COMBINE))
                {
                    LockSetting(ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.UNLOCK_MENU_EQUIP_COMBINE));
                }
                break;

        }
	}

    private void LockSetting(int level)
    {
        transform.FindChild("DeckSelectMenuLock").gameObject.SetActive(true);
        // The number is appended straight after the fixed text, so level 5 shows "必要なレベル5".
        transform.FindChild("DeckSelectMenuLock").FindChild("Label").GetComponent<UILabel>().text = "必要なレベル" + level;
    }
}
