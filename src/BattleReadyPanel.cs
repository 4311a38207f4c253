/*
 * Prepares the pre-battle screen. InitBattleReadyPanel stores the quest manager and supporter and
 * shows the stage's element requirement. OnShowPanel then runs the Loading coroutine, which fills
 * in the supporter details, builds one team item per complete deck and requests battle icons.
 * After a timed centering on the current deck, Update keeps the user's current deck index in step
 * with whichever team item the scroll view centers. OnBattleStartClick checks the current deck,
 * hands it to the battle controller, and starts the battle either directly or after the server
 * accepts a changed team composition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleReadyPanel : TweenAnimatorBasePanel {

	public UIGrid grid;
	public GameObject battleTeamItem;
    public ScrollviewPageGrid pageGrid;
    /// <summary>
    /// Found lazily from the grid in InitBattleReadyPanel; Update reads it once setup completes.
    /// </summary>
    private UICenterOnChild center;
    /// <summary>
    /// Last centered child seen by Update; a change to a different child triggers a deck index
    /// switch.
    /// </summary>
    private GameObject centerObject;
    /// <summary>
    /// Stays false until InvokeComplete runs, so Update ignores centering while the panel is still
    /// being built and scrolled to the current deck.
    /// </summary>
    private bool bCompleteSetting = false;

    private ZZDP_Supporter supporter;
    
    /// <summary>
    /// Deck index captured when Loading starts; OnBattleStartClick compares it with the current
    /// index to decide whether the server must be told about a new team.
    /// </summary>
    private int beforeTeamIndex = 1;

    [Header("サポーター情報")]
    public CardIcon supporterCardIcon;
    public GameObject friendMark;
    public GameObject tipMark;
    public UILabel supporterNickLabel;
    public UILabel supporterSkillNameLabel;
    public UILabel supporterSkillDescLabel;
    public UISprite supporterSkillIcon;

    [Header("バトル情報")]
    public UIGrid elementGrid;
    public GameObject elementPrefab;
    public UILabel stageLabel;

    private IQuestSceneManager questSceneManager;

	/// <summary>
	/// Must run before the panel is shown, since Loading reads the supporter stored here and Update
	/// relies on center.
	/// </summary>
	public void InitBattleReadyPanel(IQuestSceneManager manager , ZZDP_Supporter _supporter )
	{
        // 初期化
        for (int i = 0; i < elementGrid.transform.childCount; i++)
        {
            // Destroy takes effect at the end of the frame, so childCount does not shrink during
            // this loop and every old element icon is removed.
            Destroy(elementGrid.transform.GetChild(i).gameObject);
        }

        bCompleteSetting = false;
        questSceneManager = manager;
        this.supporter = _supporter;

        if (center == null)
        {
            center = grid.GetComponent<UICenterOnChild>();
        }

        if (Singleton<GlobalDataManager>.Instance.CurrentSelectStage != null)
        {
            // ステージレベル情報
            ZZData_QuestStage stagedata = ZZDataContainer.Instance.questStageList.Find(x => x.StageLevel == Singleton<GlobalDataManager>.Instance.CurrentSelectStage.StageLevel && x.MapId == Singleton<GlobalDataManager>.Instance.CurrentSelectStage.MapId);

            // Stage data is matched on both map id and stage level; an element type of 0 means no
            // required element, so the element row is hidden.
            if (stagedata != null && stagedata.UserElementType != 0)
            {
                // The parent holds the element grid; activating it shows the single
                // required-element icon added below.
                elementGrid.transform.parent.gameObject.SetActive(true);
                GameObject ob = NGUITools.AddChild(elementGrid.gameObject, elementPrefab);
                ob.GetComponent<UISprite>().spriteName = ProjectCUtil.GetElementSpriteName(stagedata.UserElementType);
                elementGrid.repositionNow = true;
            }
            else
            {
                elementGrid.transform.parent.gameObject.SetActive(false);
            }

            if (stageLabel != null)
            {
                stageLabel.text = Singleton<GlobalDataManager>.Instance.CurrentSelectStage.StageName;
            }
        }
        else
        {
            elementGrid.transform.parent.gameObject.SetActive(false);
        }

        // チュートリアル中でユーザのチュートリアルステップがバトル指示
        if (Singleton<TutorialManager>.IsExist() && Singleton<TutorialManager>.Instance.IsTutorialMode() && Singleton<UserinfoManager>.Instance.GetTutorialStep() == 1)
        {
            // During tutorial step 1 the scroll view is disabled, so the user cannot swipe away
            // from the centered deck.
            grid.transform.parent.GetComponent<UIScrollView>().enabled = false;
        }
    
	}
    
    /// <summary>
    /// Fills the labels from the supporter field set by InitBattleReadyPanel and then stores the
    /// passed supporter; OnShowPanel passes that same field.
    /// </summary>
    private IEnumerator Loading(ZZDP_Supporter _supporter)
    {
        supporterNickLabel.text = supporter.SupporterNickName;
        supporterSkillNameLabel.text = supporter.Card.ActiveSkill.SkillName;
        supporterSkillDescLabel.text = supporter.Card.ActiveSkill.SkillDesc;
        supporterSkillIcon.spriteName = ProjectCUtil.GetSkillTypeIconName(supporter.Card.ActiveSkill.SkillType);

        supporterCardIcon.SetCardIcon(supporter.Card);

        
        // Recorded before the items are built, because Update may later change the current deck
        // index as the user scrolls.
        beforeTeamIndex = Singleton<UserinfoManager>.Instance.TeamDeckHelper.CurrentDeckIndex;

        supporter = _supporter;
        List<ZZDP_UserDeck> currentTeamDeck = Singleton<UserinfoManager>.Instance.TeamDeckHelper.GetCurrentTeamDeck();
        if (currentTeamDeck == null)
        {
            Debug.LogError("current team deck is null : " + Singleton<UserinfoManager>.Instance.TeamDeckHelper.CurrentDeckIndex);
            yield break;
        }

        List<string> characterImgList = new List<string>();

        int deckindex = 0;
        // Team decks are numbered 1 to 3, so GetTeamDeck receives i + 1 while the grid child is
        // addressed by i.
        for (int i = 0; i < 3; i++)
        {
            List<ZZDP_UserDeck> teamdeck = Singleton<UserinfoManager>.Instance.TeamDeckHelper.GetTeamDeck(i + 1 );
            if (teamdeck != null)
            {
                bool bCompatible = true;
                foreach (ZZDP_UserDeck deck in teamdeck)
                {
                    // A null slot marks the deck incomplete, but the remaining members still
                    // contribute their character images.
                    if (deck == null)
                    {
                        bCompatible = false;
                        continue;
                    }

                    // Images are collected without duplicates, so each battle icon is requested
                    // once even if a character appears in several decks.
                    if (!characterImgList.Contains(deck.Card.Cha_Img))
                    {
                        characterImgList.Add(deck.Card.Cha_Img);
                    }
                }

                // Only decks with no empty slot and at least four members get a team item;
                // deckindex counts only these decks and sets the item's label.
                if (bCompatible && teamdeck.Count >= 4)
                {
                    if (grid.transform.GetChild(i) != null)
                    {
                        grid.transform.GetChild(i).GetComponent<BattleReadyTeamItem>().InitBattleReadyTeamItem(deckindex , teamdeck, supporter);
                    }
                    else
                    {
                        GameObject ob = NGUITools.AddChild(grid.gameObject, battleTeamItem);
                        ob.GetComponent<BattleReadyTeamItem>().InitBattleReadyTeamItem(deckindex , teamdeck, supporter);
                    }
                    // Yields one frame per initialized deck to spread the setup work over frames.
                    yield return null;
                    deckindex++;
                }
            }
        }

        if (supporter.IsFriend)
        {
            friendMark.SetActive(true);
            tipMark.SetActive(false);
        }
        else
        {
            friendMark.SetActive(false);
            tipMark.SetActive(true);
        }


        // Repositions the grid, then waits a frame so the layout settles before the page grid
        // reads it.
        grid.repositionNow = true;
        yield return null;

        pageGrid.InitScrollviewPageGrid();
        // The 0.1 second delay lets the page grid setup run before centering on the current deck;
        // the centering step then enables Update through InvokeComplete.
        Invoke("InvokeCurrentTeamMove", 0.1f);

        //----------------必要バトルアイコン取得
        List<string> reqList = new List<string>();
        foreach (string img in characterImgList)
        {
            // Each distinct character image maps to one asset path; for example, an image named x
            // becomes battle_x.png in the CharacterBattleIcon folder.
            reqList.Add("Assets/ABResource/_Resources/AB/Texture/CharacterBattleIcon/battle_" + img + ".png");
        }    

        AssetBundleManager.LoadSingleAssetbundle(reqList, OnCompleteBattleIconLoading);
    }

    /// <summary>
    /// On error the icons are left as they are; otherwise the loaded assets are handed to the first
    /// three team items.
    /// </summary>
    private void OnCompleteBattleIconLoading(Dictionary<string, UnityEngine.Object> output, string error)
    {
        if (!string.IsNullOrEmpty(error))
        {
            Debug.LogError(error);
            return;
        }

        for (int i = 0; i < 3; i++)
        {
            grid.transform.GetChild(i).GetComponent<BattleReadyTeamItem>().UpdateBattleIcon( output );
        }
    }

    //----------------中心に見せているチームが変わったら
    private void Update()
    {
        if (!bCompleteSetting)
        {
            return;
        }

        // Grid child order matches deck order, so child i is deck i + 1; for example, centering
        // the second child selects deck 2.
        if (center.centeredObject != centerObject)
        {
            centerObject = center.centeredObject;

            for (int i = 0; i < grid.transform.childCount; i++)
            {
                if (grid.transform.GetChild(i).gameObject == centerObject)
                {
                    Singleton<UserinfoManager>.Instance.TeamDeckHelper.ChangeDeckIndex(i+1);
                    break;
                }
            }
        }
    }

    //----------------バトル開始
    public void OnBattleStartClick()
    {
        //----------------デッキ正否チェック
        bool bCompatible = true;
        // Any null member makes the deck invalid and stops the battle with a dialog.
        foreach (ZZDP_UserDeck deck in Singleton<UserinfoManager>.Instance.TeamDeckHelper.GetCurrentTeamDeck() )
        {
            if (deck == null)
            {
                bCompatible = false;
            }
        }

        if(!bCompatible)
        {
            Singleton<DialogManager>.Instance.AddDialog( "DefaultOk" , "deck is invalid.");
            return;
        }
        //----------------デッキの正否チェックー
        
        Singleton<BattleDataController>.Instance.SetBattleTeamDeck(Singleton<UserinfoManager>.Instance.TeamDeckHelper.GetCurrentTeamDeck(), supporter);

        // チーム変更時はSendUpdateTeamでチーム編成をアップし、コールバックでOnBattleStartを呼ぶ
        // それ以外の場合は直接呼ぶ
        if (beforeTeamIndex != Singleton<UserinfoManager>.Instance.TeamDeckHelper.CurrentDeckIndex)
        {
            SendUpdateTeam();
        }
        else
        {
            questSceneManager.OnBattleStart();
        }
    }

    //----------------デッキ変更
    private void SendUpdateTeam()
    {
        // The server call takes exactly four character ids, so any other member count is logged
        // and the battle does not start.
        if (Singleton<UserinfoManager>.Instance.TeamDeckHelper.GetCurrentTeamDeck().Count != 4)
        {
            Debug.LogError("teamdeck is invalid");
            return;
        }

        List<ZZDP_UserDeck> userDeck = Singleton<UserinfoManager>.Instance.TeamDeckHelper.GetCurrentTeamDeck();

        // Slot order is kept: deck entries 0 to 3 become ids 1 to 4, each taken from the entry's
        // UserDeckIndex.
        APICharacterTeamComposeReq req = new APICharacterTeamComposeReq()
        {
            UserCharacterId1 = userDeck[0].UserDeckIndex,
            UserCharacterId2 = userDeck[1].UserDeckIndex,
            UserCharacterId3 = userDeck[2].UserDeckIndex,
            UserCharacterId4 = userDeck[3].UserDeckIndex,
        };
        
		// The last argument shows the loading indicator; the reply comes back through
		// ResponsUpdateTeam.
		NetworkProcesser.SendProcess( "/api/character/SetPosition" , req , ResponsUpdateTeam  , true  );
    }

    private void ResponsUpdateTeam( WWW response )
    {
        APICharacterTeamComposeRes res = NetworkProcesser.RecvProcess<APICharacterTeamComposeRes>(response );
        Debug.Log("@@@@@result : " +  res.result);
        // Only a success code starts the battle; other results leave the panel open, and any retry
        // dialog comes from RecvProcess.
        if (res.result == (int)ResponseCode.SUCCESS)
        {
            questSceneManager.OnBattleStart();
        }
    }

    protected override void OnShowPanel()
    {
        StartCoroutine(Loading( supporter ));
    }

    private void InvokeComplete()
    {
        // Set only after centering on the current deck, so Update's syncing does not act on the
        // initial scroll.
        bCompleteSetting = true;
    }

    private void InvokeCurrentTeamMove()
    {
        // CurrentDeckIndex is 1-based; when fewer items exist than that index, centering is
        // skipped and bCompleteSetting is never set.
        if (grid.transform.childCount > Singleton<UserinfoManager>.Instance.TeamDeckHelper.CurrentDeckIndex - 1)
        {
            grid.GetComponent<UICenterOnChild>().CenterOn(grid.transform.GetChild(Singleton<UserinfoManager>.Instance.TeamDeckHelper.CurrentDeckIndex-1));
            Invoke("InvokeComplete", 0.2f);
        }
    }
}
