/*
 * Plays the gacha result sequence one pulled item at a time. Start copies the global result list,
 * takes the first entry as the current item and keeps the rest as a queue. Animator animation
 * events call the public On methods to fill the equipment and character displays and play sounds.
 * The confirm buttons then decide what comes next: the card-get animation for a new character, a
 * conversion dialog for a bonus item, the next queued item, or the end. For a multi pull the end
 * is the result grid; for a single pull it is an equipment info dialog. Skipping works by running
 * the animator very fast, and bSkipLock blocks it while a card is being revealed.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaResultRoot : MonoBehaviour {
    public Animator animator;
    int currentIndex;
    GachaDataForServerProtocol currenGachaItem;
    List<GachaDataForServerProtocol> tempGachaList;
    public SimpleCharacterInfoItem characterInfo;
    public UISprite equipItemIcon;
    public RareGradeObject equipItemRareOb;
    public GachaResultEquipItem[] gacha10EquipItemList;
    public UILabel equipItemNameLabel;
    public UILabel equipItemLevelLabel;
    public UILabel cardNameLabel;
    /// <summary>
    /// True when more than one result came back; at the end it selects the result grid over the
    /// single equipment dialog.
    /// </summary>
    bool bMultiGacha = false;
    public GameObject bigEffect;
    /// <summary>
    /// Set when the card_get trigger fires and cleared in OnShowCharacterInfo, so skip is ignored
    /// during that stretch.
    /// </summary>
    bool bSkipLock = false;
    List<int> equipItemIdList = new List<int> ();
    /// <summary>
    /// Character ids already revealed in this sequence. Two results with the same character play
    /// card_get only for the first one.
    /// </summary>
    List<int> gachaResultCharacterCheck = new List<int> ();

    void Start () {
        if (Singleton<GlobalDataManager>.Instance.gachaResult.gachaResultList.Count > 1) {
            bMultiGacha = true;
        }
        Singleton<SoundManager>.Instance.StopBGM ();

        gachaResultCharacterCheck.Clear ();
        // A copy, so RemoveAt below leaves the global list intact; SettingGacha10Result still
        // walks the full list.
        tempGachaList = new List<GachaDataForServerProtocol> (
            Singleton<GlobalDataManager>.Instance.gachaResult.gachaResultList);
        if (Singleton<GlobalDataManager>.Instance.gachaResult != null &&
            tempGachaList.Count > 0) {
            // After this, tempGachaList holds only items not yet shown, so an empty queue means
            // the current item is the last one.
            currenGachaItem = tempGachaList [0];
            tempGachaList.RemoveAt (0);
         } 

        Singleton<SoundManager>.Instance.PlayEffect ("UI/ui_gacha_awake", false, 0.4f);
    }

    void InvokeStart () {
        animator.SetTrigger ("start");
    }

    void Update () {   
    }

    public void OnClickSkip () {
        if (bSkipLock)
            return;
        
        // At speed 1000 the remaining clips finish almost at once. The portal sound handlers check
        // the speed so they stay silent while skipping.
        animator.speed = 1000f;
        bigEffect.renderer.enabled = false;
        bigEffect.transform.GetChild (0).gameObject.SetActive (false);
        Singleton<SoundManager>.Instance.StopEffect ("UI/ui_gacha_portal");
    }

    public void OnSettingEquipItem () {
        // Returns the animator to normal speed, so a skip ends once the equipment is being
        // revealed.
        animator.speed = 1f;

        if (currenGachaItem.equipment == null || currenGachaItem.equipment.equipId == 0) {
            Debug.LogError ("equip id is invalid");
            return;
        }

        Singleton<SoundManager>.Instance.PlayEffect ("UI/ui_gacha_cha_text", false, 1f);

        ZZData_UserEquip userEquips = currenGachaItem.equipment;
        if (userEquips != null) {
            ZZDP_UserEquip dpEquip = new ZZDP_UserEquip (userEquips);

            equipItemIcon.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetEquipItemIcon (userEquips.equipId.ToString ());
            equipItemIcon.spriteName = userEquips.equipId.ToString ();
            equipItemIcon.MakePixelPerfect ();
            equipItemIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
            equipItemIcon.width = 160;

            if (equipItemRareOb != null) {
                equipItemRareOb.InitGrade (dpEquip.Equip.DpEquipGrade, false, 1f);
            }

            // A level above zero shows a "+N" label with a scale tween and the grade-up sound. For
            // example, level 3 shows "+3".
            if (dpEquip.Equip.DpEquipLevel > 0) {
                equipItemNameLabel.text = dpEquip.Equip.DpEquipName + " 獲得!";
                equipItemLevelLabel.text = "+" + dpEquip.Equip.DpEquipLevel;
                equipItemLevelLabel.GetComponent<TweenScale> ().ResetToBeginningCustom ();
                equipItemLevelLabel.GetComponent<TweenScale> ().Play ();
                Singleton<SoundManager>.Instance.PlayEffect ("UI/ui_gradeup", false, 1f);
            } else {
                equipItemNameLabel.text = dpEquip.Equip.DpEquipName + " 獲得!";
                equipItemLevelLabel.text = string.Empty;
            }

            if (dpEquip.Equip.DpEquipGrade == 4) {
                // The sound methods are called by name string after 0.25 s, so renaming them
                // silently stops these sounds.
                Invoke ("Invoke4GachaGetSound", 0.25f);
            } else if (dpEquip.Equip.DpEquipGrade >= 5) {
                Invoke ("Invoke5GachaGetSound", 0.25f);
            }

        }
    }

    void Invoke4GachaGetSound () {
        Singleton<SoundManager>.Instance.PlayEffect ("UI/ui_gacha_4_get", false, 1f);
    }

    void Invoke5GachaGetSound () {
        Singleton<SoundManager>.Instance.PlayEffect ("UI/ui_gacha_5_get", false, 1f);
    }

    public void OnShowCharacterInfo () {
        // Clears the lock set by OnClickGachaEquipConfirm, so skip works again once the card info
        // is shown.
        bSkipLock = false;
        
        if (currenGachaItem.character == null || currenGachaItem.character.characterId == 0) {
            Debug.LogError ("card id is invalid");
            return;
        }

        Singleton<SoundManager>.Instance.PlayEffect ("UI/ui_gacha_cha_text", false, 1f);

        ZZData_UserDeck userCard = currenGachaItem.character;

        if (userCard != null) {
            // Only the card data is supplied; every other argument is null.
            ZZDP_UserDeck dpCard = new ZZDP_UserDeck (userCard, null, null, null, null);
            characterInfo.InitCharacterInfo (dpCard.Card, false);
            cardNameLabel.text = dpCard.Card.Cha_Name + " 召喚!";
        }
    }

    public void OnClickGachaEquipConfirm () {
        animator.speed = 1f;
        
        // Order matters here: a new character is shown first. A duplicate character, or an item
        // with no character, falls through to the bonus item check and then to moving on.
        if (currenGachaItem.character != null && !gachaResultCharacterCheck.Contains (currenGachaItem.character.characterId)) {
            gachaResultCharacterCheck.Add (currenGachaItem.character.characterId);
            animator.SetTrigger ("card_get");
            bSkipLock = true;
        } else {
            if (currenGachaItem.bonusItem != null) {
                Singleton<SoundManager>.Instance.PlayEffect ("UI/ui_combine", false, 1f);

                GameObject obj = Singleton<DialogManager>.Instance.AddDialog ("CommonRewardDlg", string.Empty,
                                                                              new DialogBase.DialogCallback (OnDlgGetExpItem), Dialog.Option.BLACK_MASK);

                // The dialog's callback, OnDlgGetExpItem, resumes with the same advance-or-finish
                // choice as the branch below.
                obj.GetComponent<CommonRewardDlg> ().InitCommonRewardDlg (currenGachaItem.bonusItem, "カード変換", "既にカードを持っているため、\nこのアイテムに変換されました\n\n（ギフトボックスで確認できます）");
            } else {
                // An empty queue means the current item was the last one.
                if (tempGachaList.Count <= 0) {
                    if (bMultiGacha) {
                        SettingGacha10Result ();
                        animator.SetTrigger ("result");
                    } else {
                        ShowEquipItemInfoDlg ();
                    }
                } else {
                    NextGacha ();
                }
            }
        }
    }

    /// <summary>
    /// Shows the current item's equipment. Closing the dialog returns to the gacha shop scene
    /// through OnDlgEquipOk.
    /// </summary>
    void ShowEquipItemInfoDlg () {
        ZZDP_UserEquip dpEquip = new ZZDP_UserEquip (currenGachaItem.equipment);
        GameObject obj = Singleton<DialogManager>.Instance.AddDialog ("EquipItemInfoDlgShort", string.Empty,
                                                                      new DialogBase.DialogCallback (OnDlgEquipOk), Dialog.Option.BLACK_MASK);
        obj.GetComponent<EquipItemInfoDlg> ().InitEquipItemInfoDlg (dpEquip, null);
    }

    void OnDlgGetExpItem (string name) {
        if (tempGachaList.Count <= 0) {
            if (bMultiGacha) {
                SettingGacha10Result ();
                animator.SetTrigger ("result");
            } else {
                ShowEquipItemInfoDlg ();
            }
        } else {
            NextGacha ();
        }
    }

    void NextGacha () {
        currenGachaItem = tempGachaList [0];
        tempGachaList.RemoveAt (0);
        
        // Restarts the reveal animation, whose events fill the displays for the new current item.
        animator.SetTrigger ("next_gacha");
    }

    void OnDlgEquipOk (string name) {
        Singleton<SceneManager>.Instance.LoadScene (Define.SceneIndex.GACHA_SHOP_SCENE, true, 0.15f, 0f);
    }

    public void OnClickGachaCharacterConfirm () {
        if (tempGachaList.Count <= 0) {
            if (bMultiGacha) {
                SettingGacha10Result ();
                animator.SetTrigger ("result");
            } else {
                // For a single pull, the card is closed before the equipment dialog opens.
                animator.SetTrigger ("card_close");
                ShowEquipItemInfoDlg ();
            }
        } else {
            NextGacha ();
        }
    }

    void SettingGacha10Result () {
        // Result i fills grid slot i, so the grid needs at least as many slots as results: 10
        // results use slots 0 to 9. A result with no equipment leaves its slot untouched.
        for (int i = 0; i < Singleton<GlobalDataManager>.Instance.gachaResult.gachaResultList.Count; i++) {
            ZZData_UserEquip userEquip = Singleton<GlobalDataManager>.Instance.gachaResult.gachaResultList [i].equipment;
            if (userEquip != null) {
                ZZDP_UserEquip dpEquip = new ZZDP_UserEquip (userEquip);
                gacha10EquipItemList [i].InitGachaResultEquipItem (i, dpEquip);
            }
        }
    }

    public void OnGachaPotalRotateStart () {
        // Plays only at normal speed or slower, so skipping does not play portal sounds.
        if (animator.speed <= 1f)
            Singleton<SoundManager>.Instance.PlayEffect ("UI/ui_gacha_portal", false, 1f);
    }

    public void OnGachaPotalRotateEnd () {
        if (animator.speed <= 1f)
            Singleton<SoundManager>.Instance.PlayEffect ("UI/ui_gacha_stop", false, 1f);
    }

    public void OnGachaGlassBreak1 () {
        Singleton<SoundManager>.Instance.PlayEffect ("UI/ui_gacha_glass1", false, 1f);
    }

    public void OnGachaGlassBreak2 () {
        Singleton<SoundManager>.Instance.PlayEffect ("UI/ui_gacha_glass2", false, 1f);
    }

    public void OnGachaCharacterText () {
        Singleton<SoundManager>.Instance.PlayEffect ("UI/ui_gacha_result", false, 1f);
    }

    public void OnGachaCharacterShowEffect () {
        Singleton<SoundManager>.Instance.PlayEffect ("UI/ui_gacha_cha_text_wind", false, 1f);
    }

    public void OnGachaCharacterGet () {
        Singleton<SoundManager>.Instance.PlayEffect ("UI/ui_gacha_character", false, 1f);
    }

    /// <summary>
    /// Leaves the result screen for the gacha shop scene.
    /// </summary>
    public void OnConfirmButtonClick () {
        Singleton<SceneManager>.Instance.LoadScene (Define.SceneIndex.GACHA_SHOP_SCENE, true, 0.15f, 0f);
    }
}
