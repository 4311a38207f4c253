/*
 * Runs the card evolution screen. Start restores a target card handed over through
 * GlobalDataManager, or shows the empty state if there is none. It then fills the inventory scroll
 * view with this panel as its handler and fades the panel in shortly after. Selecting a card goes
 * through EvolutionTargetSetting, which either shows the capped-out state or works out the next
 * stage's gold cost, fills the material slots and enables the button once every slot reports its
 * material as owned. The button path checks the cap and the gold, asks for confirmation and sends
 * the request. On success it syncs items and gold, stores the result and target for the result
 * scene and loads that scene. Target selection sets currentEvolutionTargetDeck and
 * evolutionNeedGold, and the button handler reads them later.
 */
using UnityEngine;
using System.Linq;
using ZZDefinition;
using static ZZGameDefine;
using Holoville.HOTween;
public class CardEvolutionMainPanel : TweenAnimatorBasePanel
                                    , ICardInventoryEventHandler
{
    #region member
    /// <summary>
    /// UIオブジェクトポインタ
    /// </summary>
    public UILabel evolutionCharacterNameLabel;
    public UILabel evolutionCharacterSkillNameLabel;
    public UILabel evolutionCharacterSkillDescLabel;
    public CardIconDetail selectedCharacter;
    public CardInventoryScrollView inventoryScrollView; // 装備1インベントリスクロールビュー
    public CardEvolutionMaterialItem[] evolutionMaterialList;
    public UILabel materialDescLabel;
    public UILabel needGoldLabel;
    public UIButton evolutionButton;
    public UILabel deckCount;
    /// <summary>
    /// The selected evolution target; the click handler dereferences it without a check, so
    /// EvolutionTargetEmptySetting keeps the button disabled while nothing is selected.
    /// </summary>
    private ZZDP_UserDeck currentEvolutionTargetDeck;
    public UILabel currentMaxLevelLabel;
    public UILabel afterMaxLevelLabel;
    public UILabel requireLabel;
    public GameObject targetLockObject;
    /// <summary>
    /// Gold cost of the next stage, cached when a target is set and compared with current gold
    /// again on click; only the evolvable branch assigns it.
    /// </summary>
    private int evolutionNeedGold;
    /// <summary>
    /// Children are star slots; the first Cha_Base_Grade + MaxEvolutionCnt of them are shown to
    /// mark the card's highest reachable grade.
    /// </summary>
    public Transform starEmptyTrm;
    public RareGradeObject rareOb;

    public GameObject evolutionMaxMark;
    #endregion

    #region Mthod
    private void Start()
    {
        // BGM開始
        SoundManager.Instance.PlayBgmFromResource("bgm_home");

        // Clear every slot before a target is applied so none shows stale material data.
        foreach (CardEvolutionMaterialItem item in evolutionMaterialList)
        {
            item.SetEmpty();
        }

        // A non-null value carries a target from another screen, such as the card stored here
        // before the result scene is loaded.
        if (GlobalDataManager.Instance.EvolutionTargetDeck != null)
        {
            this.EvolutionTargetSetting(GlobalDataManager.Instance.EvolutionTargetDeck);
        }
        else
        {
            this.EvolutionTargetEmptySetting();
        }

        // Clear the hand-off so the next visit to this scene does not pick up the same target
        // again.
        GlobalDataManager.Instance.EvolutionTargetDeck = null;
        // ソート画面などから戻ってきた場合、以前ひょんじされていた
        // デッキ一覧を復帰するため
        inventoryScrollView.InitCardInventoryScrollView(this);

        // デッキ数
        deckCount.text = string.Format("{0}", ZZDP_Game.Instance.CdManager.GetUserCardListCount());

        // Invoke calls the method by its name string after 0.1 seconds, so renaming
        // InvokeShowPanel would silently stop the show animation.
        Invoke("InvokeShowPanel", 0.1f);
    }

    private void InvokeShowPanel()
    {
        //演出開始
        ShowPanel(null);
    }

    public void OnTargetCardClick(ZZDP_UserDeck deck)
    {
        this.EvolutionTargetSetting(deck);
    }

    /// <summary>
    /// Rebuilds the whole target display for deck; null falls back to the empty state, otherwise
    /// one of two branches runs depending on whether another evolution stage exists.
    /// </summary>
    public void EvolutionTargetSetting(ZZDP_UserDeck deck)
    {
        if (deck == null)
        {
            this.EvolutionTargetEmptySetting();
            return;
        }

        targetLockObject.SetActive(false);
        // 対象キャラクターの当たり判定を有効化させる
        selectedCharacter.gameObject.SetActive(true);

        currentEvolutionTargetDeck = deck;

        // キャラクターの表示設定
        selectedCharacter.SetCardIcon(deck, true);
        // キャラクタ選択時の演出
        ActiveAnimation.Play(selectedCharacter.GetComponent<Animator>(),
                             "equipAnimation",
                             AnimationOrTween.Direction.Forward,
                             AnimationOrTween.EnableCondition.DoNothing,
                             AnimationOrTween.DisableCondition.DoNotDisable);
        // キャラレベル関連設定　
        currentMaxLevelLabel.text = string.Empty + currentEvolutionTargetDeck.Card.MaxLevel;
        // Hide all star slots, then show base grade plus max evolution count of them, e.g. base 3
        // with 2 evolutions shows 5; GetChild throws if that sum exceeds childCount.
        for (int i = 0; i < starEmptyTrm.childCount; i++)
        {
            starEmptyTrm.GetChild(i).gameObject.SetActive(false);
        }
        for (int i = 0; i < currentEvolutionTargetDeck.Card.Cha_Base_Grade
                 + currentEvolutionTargetDeck.Card.MaxEvolutionCnt; i++)
        {
            starEmptyTrm.GetChild(i).gameObject.SetActive(true);
        }
        evolutionCharacterNameLabel.text = currentEvolutionTargetDeck.Card.Cha_Name;

        // NOTE: -ｹｰｽ1 進化情報実態が存在しない場合＞
        if (currentEvolutionTargetDeck.Card.CurrentEvolutionCnt + 1 > currentEvolutionTargetDeck.Card.MaxEvolutionCnt)
        {
            // 進化後のレアリティ＞＞
            starEmptyTrm.gameObject.SetActive(true);
            rareOb.gameObject.SetActive(true);
            // 進化後のレアリティ＞＞

            //レアリティオブジェクト制御＞進化後のものではなく、進化前のレアに定義
            rareOb.InitGrade(currentEvolutionTargetDeck.Card.Cha_Grade, false, 1f);
            // 必要ゴールド設定
            needGoldLabel.text = string.Empty;
            evolutionCharacterNameLabel.text = currentEvolutionTargetDeck.Card.Cha_Name;
            evolutionCharacterSkillNameLabel.text = string.Empty;
            evolutionCharacterSkillDescLabel.text = string.Empty;

            afterMaxLevelLabel.text = "-";

            evolutionMaxMark.SetActive(true);

            foreach (CardEvolutionMaterialItem item in evolutionMaterialList)
            {
                item.SetEmpty();
            }
            
        }
        // NOTE: -ｹｰｽ2 進化情報実態が存在する場合＞
        else
        {
            starEmptyTrm.gameObject.SetActive(true);
            rareOb.gameObject.SetActive(true);

            // 進化後のレアリティ＞＞
            rareOb.InitGrade(currentEvolutionTargetDeck.Card.Cha_Grade + 1, false, 1f);
            //点滅のエフェクトを加える。
            HOTween.To(rareOb.transform.GetChild(rareOb.transform.childCount - 1).GetComponent<UISprite>()
                , 0.5f
                , new TweenParms()
                .Prop("color", new Color(1, 1, 1, 0))
                .Loops(-1, LoopType.Yoyo));
            // 進化後のレアリティ＞＞

            // 必要ゴールド設定
            ZZDP_Character card = currentEvolutionTargetDeck.Card;
            // Stages are numbered from 1: a card with 0 evolutions looks up cost, materials and
            // skill for stage 1.
            int plusEvolutionCount = card.CurrentEvolutionCnt + 1;
            int requiredGold = ZZDP_Game.Instance.CManager.GetGoldForCharacterEvolution(
                (CharacterGrade)card.Cha_Base_Grade, plusEvolutionCount);

            // The affordability result only changes the NGUI color tag prefix; {0:N0} adds group
            // separators, e.g. 12500 becomes "12,500".
            if (UserinfoManager.Instance.Gold >= requiredGold)
            {
                needGoldLabel.text = "[431b00]" + string.Format("{0:N0}", requiredGold);
            }
            else
            {
                needGoldLabel.text = "[ff2600]" + string.Format("{0:N0}", requiredGold);
            }

            evolutionNeedGold = requiredGold;

            // Conditions for the next stage depend on base grade, element and stage number.
            ZZDP_CharacterEvolution data = new ZZDP_CharacterEvolution(card.Cha_Base_Grade,
                                                                        card.Cha_ElementType,
                                                                        plusEvolutionCount);
            // Conditions fill slots by index, so the condition count must not exceed
            // evolutionMaterialList.Length or the indexing throws.
            int count = 0;
            foreach (EvolutionConditionItem material in data.ConItemList)
            {
                evolutionMaterialList[count].InitCardEvolutionMaterialItem(this, material);
                count++;
            }

            // 進化後の最大レベル
            afterMaxLevelLabel.text = string.Empty + (currentEvolutionTargetDeck.Card.MaxLevel + 10);

            // 進化ボタンの有効化
            if (this.IsEvolution())
            {
                this.ControlCollider(true);
            }
            else
            {
                this.ControlCollider(false);
            }

            // キャラ情報の情報表示 
            evolutionCharacterNameLabel.text = card.Cha_Name;

            // Skill preview comes from the master row for this character and the next stage;
            // masterSkillData is read without a null check, so such a row is required.
            ZZData_CharacterSkill masterSkillData = ZZDataContainer.Instance.CharacterSkillList.Find(x => x.CharacterId == card.Cha_Index && x.EvolutionCount == plusEvolutionCount);
            ZZDP_Skill activeSkillData = new ZZDP_Skill(card.Cha_Index, masterSkillData.SkillTypeActiveId);

            evolutionCharacterSkillNameLabel.text = activeSkillData.SkillName;
            evolutionCharacterSkillDescLabel.text = activeSkillData.SkillDesc;

            evolutionMaxMark.SetActive(false);
        }
    }

    /// <summary>
    /// Only materials are checked; level is not part of this decision.
    /// </summary>
    private bool IsEvolution()
    {
        // 素材のを所持しているかどうか
        if (!this.IsEvolutionTargetAllExistMaterials())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// evolutionの進化素材の所持判定
    /// </summary>
    /// <returns></returns>
    private bool IsEvolutionTargetAllExistMaterials()
    {
        // 素材枠が存在しない場合はfalse
        if (!evolutionMaterialList.Any())
        {
            return false;
        }

        // A slot cleared by SetEmpty has its red mark off and so counts as owned, which means
        // unused slots never block evolution.
        foreach (CardEvolutionMaterialItem item in evolutionMaterialList)
        {
            // １つの必要素材が一致しない検証ならfalseを返す
            if (!item.IsHasMaterialItem())
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Cardが、進化できるレベルに達しているか同行
    /// </summary>
    /// <returns></returns>
    private bool IsEvolutionTargetMaxLevel()
    {
        // 最高レベルと現在のレベルが進化できるレベルに達成していない場合
        if (currentEvolutionTargetDeck.Card.MaxLevel > currentEvolutionTargetDeck.Card.Cha_Level)
        {
            // Below the cap means not eligible, e.g. level 48 with MaxLevel 50 returns false;
            // level 50 returns true.
            return false;
        }

        return true;
    }

    /// <summary>
    /// Collider and visual state change together so a greyed-out button also ignores taps.
    /// </summary>
    private void ControlCollider(bool isActive)
    {
        // 当たり判定の設定・画像の色調の設定
        evolutionButton.collider2D.enabled = isActive;
        evolutionButton.SetState(isActive ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled, true);
    }

    /// <summary>
    /// Resets the screen to the no-target state; the button is disabled because the click path
    /// needs a selected card.
    /// </summary>
    private void EvolutionTargetEmptySetting()
    {
        targetLockObject.SetActive(true);
        selectedCharacter.InitCardIcon();

        currentMaxLevelLabel.text = "-";
        afterMaxLevelLabel.text = "-";
        materialDescLabel.text = string.Empty;
        starEmptyTrm.gameObject.SetActive(false);
        rareOb.gameObject.SetActive(false);

        this.ControlCollider(false);
    }

    /// <summary>
    /// 進化素材の情報を画面に表示させる
    /// </summary>
    /// <param name="itemdesc"></param>
    public void OnShowMaterialInfo(string itemdesc)
    {
        // Called by a tapped material slot to show that item's name.
        materialDescLabel.text = itemdesc;
    }

    /// <summary>
    /// 進化ボタンをクリックしたら・・・
    /// </summary>
    public void OnEvolutionButtonClick()
    {


        // 進化ボタンを押したsE
        SoundManager.Instance.PlayEffect("UI/btn_click", false, 1f);

        // 進化の上限に達している場合
        if (currentEvolutionTargetDeck.Card.CurrentEvolutionCnt + 1 > currentEvolutionTargetDeck.Card.MaxEvolutionCnt)
        {
            // Same cap test as EvolutionTargetSetting; here it reports the limit instead of
            // sending a request.
            DialogManager.Instance.AddDialog("DefaultOk", "これ以上進化はできません", null, Dialog.Option.BLACK_MASK);
            return;
        }

        // Uses the cost cached at selection; this check is needed because the button is enabled by
        // materials alone.
        if (evolutionNeedGold > UserinfoManager.Instance.Gold)
        {

            // 進化に必要なゴールドが足りない場合
            DialogManager.Instance.AddDialog("DefaultOk", "ゴールドが足りません", null, Dialog.Option.BLACK_MASK);
            return;
        }

        // The request is sent only from OnEvolutionConfirm when the answer is "yes".
        DialogManager.Instance.AddDialog("DefaultYesNo",
                                        "カードの進化を行いますか？",
                                        new DialogBase.DialogCallback(OnEvolutionConfirm),
                                        Dialog.Option.BLACK_MASK);

        // The image cache is cleared as soon as the dialog opens, whatever the answer turns out to
        // be.
        currentEvolutionTargetDeck.Card.ClearChaImgCache();
    }

    // 進化ダイアログコールバックメソッド
    private void OnEvolutionConfirm(string name)
    {
        //　イエスの場合
        if (name == "yes")
        {
            // 進化が確定したので進化リクエスト開始
            this.RequestCharacterEvolution();
        }
    }

    private void RequestCharacterEvolution()
    {
        APICharacterEvolutionReq req = new APICharacterEvolutionReq();
        // Only the user deck index is sent; the stats come back in the response.
        req.TargetCharacterId = currentEvolutionTargetDeck.UserDeckIndex;

        NetworkProcesser.SendProcess("/api/character/Evolution"
                                     , req
                                     , this.OnResponsCharacterEvolution
                                     , true);
    }

    private void OnResponsCharacterEvolution(WWW response)
    {

        APICharacterEvolutionRes res = NetworkProcesser.RecvProcess<APICharacterEvolutionRes>(response, null, true, true);
        // Only result 0 is handled; any other result changes nothing in this method.
        if (res.result == 0)
        {
            // The result scene reads both values: the response for after-stats and the stored
            // target for before-stats.
            GlobalDataManager.Instance.EvolutionResult = res;
            GlobalDataManager.Instance.EvolutionTargetDeck = currentEvolutionTargetDeck;

            ZZData_UserDeck data = res.evolutionResultCharacter;

            // 進化素材の使用情報を更新
            foreach (ZZData_UserItem item in res.usedRemainItemList)
            {
                // Replace local counts with the remaining counts from the server; items not held
                // locally are skipped.
                ZZDP_UserItem userItemData = UserinfoManager.Instance.HasItems.Find(x => x.ItemId == item.itemId);
                if (userItemData != null)
                {
                    userItemData.UpdateItem(item.itemCnt);
                }
            }

            // 残りのゴールド数を更新
            UserinfoManager.Instance.UpdateGold(res.remainGold);

            if (data != null)
            {
                Debug.Log("@@@@@result : " + data.characterId);
            }
            else
            {
                Debug.LogError("no data");
            }

            // The result scene reads the values stored above.
            SceneManager.Instance.LoadScene(Define.SceneIndex.CARD_EVOLUTION_RESULT_SCENE, true, 0.15f, 0f);
        }
    }

    public void OnClickCharacterInventorySort()
    {
        GameObject dialog =
            DialogManager.Instance.AddDialog("StatusSortDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
        // The chosen order is applied to the inventory view through OnCallbackSort.
        dialog.GetComponent<StatusSortDlg>().SetCallbackFunc(OnCallbackSort);
    }

    private void OnCallbackSort(ViewOrderBy sort)
    {
        inventoryScrollView.SortInventory(sort);
    }
    #endregion
}
