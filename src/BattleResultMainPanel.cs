/*
 * Shows the post-battle result screen and decides which scene comes next. Start clears audio and
 * caches, hides both mode-specific object groups, then picks the base-quest or multi-quest setup
 * from the client battle result's stage type. Each setup seeds the experience bar from a
 * cumulative level table and applies the server's level and sunstone values. It then starts a
 * chain of coroutines that count labels up, each starting the next when it finishes. The chains
 * end in ResultDropItems, which unlocks the lobby button and plays the experience animation; its
 * callbacks queue the level-up, reward and world-clear dialogs, and bGoToLobby decides where the
 * confirm handlers go.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleResultMainPanel : MonoBehaviour
{
    public UILabel	clearTimeLabel;
    public UILabel	clearScoreLabel;
    public UILabel	clearGoldabel;
    public UILabel	remainHpLabel;
    public UILabel getExpLabel;
    public UILabel remainExpLabel;
    public ExperienceProgressBar expBar;
    public UITexture rankTexture;
    public UITexture rankFlashLight;
    /// <summary>
    /// Slots filled in order by ResultDropItems, one per reward item.
    /// </summary>
    public BattleResultDropItem[] dropItemList;
    /// <summary>
    /// Start hides this group and the stage group, then only the group for the current stage type
    /// is turned back on.
    /// </summary>
    public GameObject[] forMultiObject;
    public GameObject[] forStageObject;
    /// <summary>
    /// Shared widgets sit at the origin for base quests and 55 units lower for multi quests.
    /// </summary>
    public Transform commonSet;
    public UILabel multiTotalLabel;
    public UILabel multiQuizComboLabel;
    public UILabel multiMonsterKillScoreLabel;
    public UILabel multiQuizPercentLabel;
    public UILabel multiWaveScoreLabel;
    public UILabel multiKoukenScoreLabel;
    public UIButton lobbyButton;

    /// <summary>
    /// Set when a tutorial step ends on this screen; read by the confirm handlers to load the main
    /// lobby instead of the quest or multi scene.
    /// </summary>
    private bool bGoToLobby;
    /// <summary>
    /// Gained experience, as the server's new total minus the client's old total; for example 1250
    /// - 1000 gives 250.
    /// </summary>
    private int getExpForExpAnimation;
    /// <summary>
    /// Max sunstone captured in Start before setup can change it, so the level-up dialog can show
    /// old and new values.
    /// </summary>
    private int oldSunstoneMax;
    /// <summary>
    /// Set by OnLevelUp during the experience animation and read once it completes.
    /// </summary>
    private bool bLevelUp;
    /// <summary>
    /// Polled by RankStamp so drop items are not shown before the atlases finish loading.
    /// </summary>
    private bool bAtlasLoadComplete;

    public GameObject koukenObject;

    // Use this for initialization
    private void Start()
    {
        ScreenTouchEffect.Instance.gameObject.SetActive(true);

        SoundManager.Instance.StopEffectLoopAll();

        SoundManager.Instance.PlayAssetbundleBGM(SoundManager.BGM_INDEX.GAME_CLEAR);

        // Battle-only quiz and resource caches are released once the result screen starts.
        QuizDataManager.Instance.ClearCache();
        IngameResourceManager.Instance.Clear();

        // Both groups start hidden so that exactly one is reactivated by the setup below.
        foreach(GameObject obj in forMultiObject)
        {
            obj.SetActive(false);
        }

        foreach (GameObject obj in forStageObject)
        {
            obj.SetActive(false);
        }

        // Must run before InitBaseQuestResult, which may call SetMaxSunStone.
        oldSunstoneMax = UserinfoManager.Instance.MaxSunStone;

        // The lobby button stays unusable until ResultDropItems reaches the end of the count-up
        // chain.
        lobbyButton.GetComponent<Collider2D>().enabled = false;
        lobbyButton.isEnabled = false;

        // Only these two stage types start a count-up chain.
        switch (BattleDataController.Instance.GetBattleResultForClient().stageType)
        {
            case ZZGameDefine.STAGE_DATA_TYPE.BASE_QUEST:
                {
                    InitBaseQuestResult();
                }
                break;
            case ZZGameDefine.STAGE_DATA_TYPE.MULTI_QUEST:
                {
                    InitMultiQuestResult();
                }
                break;
        }

		// 튜토리얼이 ingame result 에서 끝난다면 lobby로 강제 이동합니다
		// 여기서 끝나는 튜토리얼은 게임 클리어가 포함되어 있다는 뜻입니다
		if(UserinfoManager.Instance.GetTutorialStep() == (int)ZZGameDefine.TUTORIAL_STEP.TUTORIAL_DECK_EDIT)
		{
			bGoToLobby = true;
		}

        // The callback may fire at any point during the counting; RankStamp waits on the flag it
        // sets.
        AtlasManagerForNGUI.Instance.LoadAtlasAll(OnCompleteAtlasLoad);
    }

    void OnCompleteAtlasLoad()
    {
        bAtlasLoadComplete = true;
    }

    void InitBaseQuestResult()
    {
        foreach (GameObject obj in forStageObject)
        {
            obj.SetActive(true);
        }

        commonSet.transform.localPosition = Vector3.zero;

        // Builds a cumulative table where each entry is the total experience that ends that level;
        // NeedExp values 100, 150, 200 give 100, 250, 450.
        List<int> expLevelTable = new List<int>();
        int totalExp = 0;

        foreach(ZZData_UserLevel userLevel in ZZDataContainer.Instance.userLevelList)
        {
            totalExp += userLevel.NeedExp;
            expLevelTable.Add(totalExp);
        }

        expBar.SetMaxLevel(expLevelTable.Count);
        expBar.SetTable(expLevelTable);
        // TotalExp still holds the pre-battle value here, because UpdateUserLevel runs further
        // down.
        expBar.SetExp(UserinfoManager.Instance.TotalExp);

        Debug.Log("total exp " + UserinfoManager.Instance.TotalExp);
        Debug.Log("level " + expBar.GetLevel());

        // Must be computed before UpdateUserLevel below replaces TotalExp with the server value.
        getExpForExpAnimation = BattleDataController.Instance.GetBattleResultByServerData().userExp - UserinfoManager.Instance.TotalExp;

        // Shows 0 until ResultDropItems writes the gained amount.
        getExpLabel.text = "0";

        // sun stone full 상태라면 첫대기111 시작할때부터 최대치임.
        if (BattleDataController.Instance.GetBattleResultByServerData().currentUserSunstone ==
            BattleDataController.Instance.GetBattleResultByServerData().maxSunstone)
        {
            // When the server reports a full sunstone count, the client is raised to the max as
            // well.
            UserinfoManager.Instance.UpdateSunStoneByUserLevelUp(BattleDataController.Instance.GetBattleResultByServerData().maxSunstone);
        }

        // Computed from the old TotalExp; ResultDropItems rewrites it from the server's
        // experience.
        remainExpLabel.text = ProjectCUtil.GetRemainExpForNextLevel(UserinfoManager.Instance.TotalExp).ToString();
        UserinfoManager.Instance.UpdateUserLevel(BattleDataController.Instance.GetBattleResultByServerData().userLevel,
                                                            BattleDataController.Instance.GetBattleResultByServerData().userExp);

        // 클리어 타임 출력에서 레벨업 처리
        if (UserinfoManager.Instance.MaxSunStone != BattleDataController.Instance.GetBattleResultByServerData().maxSunstone)
        {
            // After this, MaxSunStone differs from oldSunstoneMax, which selects the longer
            // level-up dialog text.
            UserinfoManager.Instance.SetMaxSunStone(BattleDataController.Instance.GetBattleResultByServerData().maxSunstone);
        }

        // Starts the base chain: ClearTime, QuizScore, ClearGold, RemainHP, RankStamp, then
        // ResultDropItems.
        StartCoroutine(ClearTime((int)BattleDataController.Instance.GetBattleResultForClient().clearTime));
    }

    void InitMultiQuestResult()
    {
        foreach (GameObject obj in forMultiObject)
        {
            obj.SetActive(true);
        }

        // Moves the shared widgets down to make room for the multi-only rows.
        commonSet.transform.localPosition = Vector3.down * 55.0f;

        List<int> expLevelTable = new List<int>();
        int totalExp = 0;

        foreach (ZZData_UserLevel userLevel in ZZDataContainer.Instance.userLevelList)
        {
            totalExp += userLevel.NeedExp;
            expLevelTable.Add(totalExp);
        }

        expBar.SetMaxLevel(expLevelTable.Count);
        expBar.SetTable(expLevelTable);
        expBar.SetExp(UserinfoManager.Instance.TotalExp);

        Debug.Log("total exp " + UserinfoManager.Instance.TotalExp);
        Debug.Log("level " + expBar.GetLevel());

        // Taken before UpdateUserLevel below, for the same reason as the base-quest path.
        getExpForExpAnimation = BattleDataController.Instance.GetMultiBattleResultByServerData().userExp - UserinfoManager.Instance.TotalExp;

        getExpLabel.text = "0";

        remainExpLabel.text = ProjectCUtil.GetRemainExpForNextLevel(UserinfoManager.Instance.TotalExp).ToString();

        // The kouken row is shown only for limited multi battles.
        if (BattleDataController.Instance.GetMultiBattleResultByServerData().isLimitedMulti)
        {
            koukenObject.SetActive(true);
        }
        else
        {
            koukenObject.SetActive(false);
        }

        // sun stone full 상태라면 첫대기111 시작할때부터 최대치임.
        if (BattleDataController.Instance.GetMultiBattleResultByServerData().currentUserSunstone ==
            BattleDataController.Instance.GetMultiBattleResultByServerData().maxSunstone)
        {
            UserinfoManager.Instance.UpdateSunStoneByUserLevelUp(BattleDataController.Instance.GetMultiBattleResultByServerData().maxSunstone);
        }

        UserinfoManager.Instance.UpdateUserLevel(BattleDataController.Instance.GetMultiBattleResultByServerData().userLevel,
                                                    BattleDataController.Instance.GetMultiBattleResultByServerData().userExp);

        // Two coroutines run at once on different labels. The quiz one leads through monster kill,
        // combo, wave, kouken and total scores to ResultDropItems. The gold one ends on its own.
        StartCoroutine(MultiQuizCorrectPercentScore((int)BattleDataController.Instance.CorrectCount, (int)BattleDataController.Instance.CorrectCount + (int)BattleDataController.Instance.InCorrectCount));
        StartCoroutine(MultiClearGold((int)BattleDataController.Instance.GetBattleReward().rewardCoin));
    }

    void CheckLevelUpReward(int level)
    {
        // Chosen by stage type; for any other type it stays empty and goes straight to the
        // world-clear check.
        List<RewardItem> rewardList = new List<RewardItem>();

        switch (BattleDataController.Instance.GetBattleResultForClient().stageType)
        {
            case ZZGameDefine.STAGE_DATA_TYPE.BASE_QUEST:
                rewardList = BattleDataController.Instance.GetBattleResultByServerData().rewardItemsForUserLevelup;
                break;
            case ZZGameDefine.STAGE_DATA_TYPE.MULTI_QUEST:
                rewardList = BattleDataController.Instance.GetMultiBattleResultByServerData().rewardItemsForUserLevelup;
                break;
        }
        
        // 레벨업 보상으로 장비카드를 받았다면 목록에서 지워줘야 함
		// 튜토리얼 아이템은 레벨업 보상으로 줬다가, 83-2 스토리 클리어에서 다시 지급된다
		UserinfoManager.Instance.ClearTutorialEquipItemList();

        if (rewardList.Count > 0)
        {
            // Looks up the row for the client's current Level, which UpdateUserLevel has already
            // set.
            ZZData_UserLevel uerLevel = ZZDataContainer.Instance.userLevelList.Find(x => x.UserLevel == UserinfoManager.Instance.Level);

            // When IsView is set, one dialog opens per reward item, and each dialog's close runs
            // CheckWorldClearReward.
            if (uerLevel != null && uerLevel.IsView)
            {
                foreach (RewardItem rewardItem in rewardList)
                {
                    GameObject dlg = DialogManager.Instance.AddDialog("UserLevelupRewardDlg", string.Empty, OnLevelUpRewardDlgClose, Dialog.Option.BLACK_MASK);
                    dlg.GetComponent<UserLevelUpRewardDlg>().InitUserLevelUpRewardDlg(rewardItem);
                }
            }
            else
            {
                // Without dialogs, equipment rewards are queued by inventory unique id for the
                // lobby, then the world-clear check runs directly.
                foreach (RewardItem rewardItem in rewardList)
                {
                    Debug.Log("levelup reward : " + rewardItem.rewardItemId);
                    Debug.Log("levelup reward uid : " + rewardItem.userInvenUniqueId);

                    // 로비에서 받게될 장비카드 리스트를 쌓아둔다
                    if (rewardItem.rewardItemCategory == (int)ZZGameDefine.ItemCategory.Equip)
                    {
                        UserinfoManager.Instance.AddTutorialEquipItem(rewardItem.userInvenUniqueId);
                    }
                }
                CheckWorldClearReward();
            }
        }
        else
        {
            CheckWorldClearReward();
        }

		// 튜토리얼은 레벨업 팝업이랑 연계되는 것도 있습니다
		// 먼저 여기서 튜토리얼 연계 상황인지 체크하고,
		if (UserinfoManager.Instance.GetTutorialStep() == (int)ZZGameDefine.TUTORIAL_STEP.TUTORIAL_WAIT_FOR_USER_LEVEL)
		{
			// 팝업을 위한 함수를 통해서 레벨업을 했는지 체크한다
			bool levelUp = true;

			// The reached level is compared with each menu-unlock level from common values in this
			// order, and the first match sets the tutorial step. If card build-up unlocks at 5 and
			// level is 5, the step becomes TUTORIAL_CARD_BUILDUP.
			if (level == ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.UNLOCK_MENU_CARD_BUILD_UP))
			{
				UserinfoManager.Instance.SetTutorialStep((int)ZZGameDefine.TUTORIAL_STEP.TUTORIAL_CARD_BUILDUP);
			}
			else if (level == ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.UNLOCK_MENU_CARD_EQUIP))
			{
				UserinfoManager.Instance.SetTutorialStep((int)ZZGameDefine.TUTORIAL_STEP.TUTORIAL_CARD_EQUIP);
			}
			else if (level == ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.UNLOCK_MENU_CARD_EVOLUTION))
			{
				UserinfoManager.Instance.SetTutorialStep((int)ZZGameDefine.TUTORIAL_STEP.TUTORIAL_CARD_EVOLUTION);
			}
			else if (level == ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.UNLOCK_MENU_EQUIP_BUILD_UP))
			{
				UserinfoManager.Instance.SetTutorialStep((int)ZZGameDefine.TUTORIAL_STEP.TUTORIAL_EQUIP_BUILDUP);
			}
			else if (level == ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.UNLOCK_MENU_MULTI_QUEST))
			{
				UserinfoManager.Instance.SetTutorialStep((int)ZZGameDefine.TUTORIAL_STEP.TUTORIAL_MULTI_QUESET);
			}
			else
			{
				levelUp = false;
			}

			// 튜토리얼 결과 다음은 모두 로비로 나가게 되어있다
			if (levelUp == true)
			{
                // A tutorial step triggered here clears the next-stage flag and forces the lobby.
                GlobalDataManager.Instance.bNextQuestStage = false;
				bGoToLobby = true;
			}
		}
    }

    void CheckWorldClearReward()
    {
        // Multi quests never show the world-clear reward.
        if (BattleDataController.Instance.GetBattleResultForClient().stageType == ZZGameDefine.STAGE_DATA_TYPE.MULTI_QUEST)
            return;

        if (BattleDataController.Instance.GetBattleResultByServerData().isClearMap)
        {
            GameObject worldDlg = DialogManager.Instance.AddDialog("WorldClearRewardDlg", string.Empty, OnWorldClearRewardClose, Dialog.Option.BLACK_MASK);

            // The map row is found by the selected stage's MapId; if none matches, the dialog is
            // still added but not initialised.
            ZZData_QuestMap questMap = ZZDataContainer.Instance.questMapList.Find(x => x.MapId == GlobalDataManager.Instance.CurrentSelectStage.MapId);

            if (questMap != null)
            {
                worldDlg.GetComponent<WorldClearRewardDlg>().InitWorldClearRewardDlg(questMap, BattleDataController.Instance.GetBattleResultByServerData().rewardForClearMap);
            }

            int sumDeckCardLevel = 0;
            foreach (ZZDP_UserDeck deck in BattleDataController.Instance.GetBattleTeamDeck())
            {
                sumDeckCardLevel += deck.Card.Cha_Level;
            }

            // Average card level of the battle deck.
            float avgLevel = (float)sumDeckCardLevel / BattleDataController.Instance.GetBattleTeamDeck().Count;
            // Rounds to the nearest ten through RoundToInt, which rounds halves to even. An
            // average of 34.6 gives 30 and 35.2 gives 40, while 25.0 gives 20 because 2.5 rounds
            // to 2.
            int roundAvgLevel = Mathf.RoundToInt(avgLevel * 0.1f) * 10;

            // Analytics event that carries the map id and the rounded average level.
            TapjoyUnity.Tapjoy.TrackEvent("LevelDesign", "World Total", "World " + GlobalDataManager.Instance.CurrentSelectStage.MapId.ToString() + "Clear", "card_avg_Lv_" + roundAvgLevel.ToString(), 0);
        }
    }

    void OnWorldClearRewardClose(string name)
    {
        // The review popup appears only while IsReviewStamp is false; onRatePopUpClose records the
        // answer through ReviewStamp.
        if (!UserinfoManager.Instance.IsReviewStamp())
        {
            AndroidRateUsPopUp popUp = AndroidRateUsPopUp.Create("運営チームからのお願い",
                                                                "ゲームは楽しんでいただけてるでしょうか？ もしよろしければ、レビューを書いてくださるとすごく嬉しいです(⌒▽⌒)",
                                                                "market://details?id=jp.ixmevan.projectc",
                                                                "書く",
                                                                "後で",
                                                                "書かない");
            popUp.ActionComplete += onRatePopUpClose;
        }
    }

    void onRatePopUpClose(AndroidDialogResult result)
    {
        // The dialog result's name string is stored and also sent as an analytics event.
        UserinfoManager.Instance.ReviewStamp(result.ToString());
        TapjoyUnity.Tapjoy.TrackEvent("Others", "Review", result.ToString(),null,0);
    }

    void OnLevelUpRewardDlgClose(string name)
    {
        CheckWorldClearReward();
    }

    void OnLevelUp(int level)
    {
        Debug.Log("level up! :" + level);
        // May fire once per level gained during the animation; it only sets the flag read at
        // completion.
        bLevelUp = true;
    }

    void OnExpAnimationComplete(int level)
    {
        // level is the final level, and the dialog shows level - 1 to level, so reaching 8 shows
        // 7>8. Both dialogs close into OnLevelUpDlgComplete, which goes on to the reward check.
        if (bLevelUp)
        {
            // The longer text, with old and new sunstone caps, is used only when the cap changed
            // since Start.
            if (oldSunstoneMax != UserinfoManager.Instance.MaxSunStone)
            {
                DialogManager.Instance.AddDialog("DefaultOk", string.Format("おめでとうございます！\n\nレベルアップ {0}>[ff2600]{1}[431b00]\nサンストーン上限アップ {2}>[ff2600]{3}[431b00]\n\nサンストーンが全回復しました。", level - 1, level, oldSunstoneMax, UserinfoManager.Instance.MaxSunStone), OnLevelUpDlgComplete, Dialog.Option.BLACK_MASK | Dialog.Option.NOT_AUTO_CLOSE);
            }
            else
            {
                DialogManager.Instance.AddDialog("DefaultOk", string.Format("おめでとうございます！\n\nレベルアップ {0}>[ff2600]{1}[431b00]\nサンストーンが全回復されました。", level - 1, level), OnLevelUpDlgComplete, Dialog.Option.BLACK_MASK | Dialog.Option.NOT_AUTO_CLOSE);
            }
        }
        else
        {
            // Without a level-up there are no reward dialogs, so the world-clear check runs now.
            CheckWorldClearReward();
        }
    }

    void OnLevelUpDlgComplete(string name)
    {
        CheckLevelUpReward(UserinfoManager.Instance.Level);
    }

    IEnumerator ClearTime(int clearTime)
    {
        // Speed is chosen so the count takes about 0.3 seconds whatever the target; 90 seconds
        // counts at 300 per second.
        float speed = clearTime * 1.0f / 0.3f;
        float currentTime = 0;
        // With a target of 0 the loop is skipped, the label keeps its previous text, and the next
        // coroutine starts in the same frame.
        while((int)currentTime < clearTime)
        {
            currentTime += Time.deltaTime * speed;
            // Clamps the overshoot of the last frame so the final value shown is exact.
            if((int)currentTime > clearTime)
            {
                currentTime = clearTime;
            }

			// Formats as minutes:seconds, so 125 gives 02:05; more than 99 minutes prints extra
			// digits.
			clearTimeLabel.text = string.Format("{0:D2}:{1:D2}", (int)currentTime / 60, (int)currentTime % 60);

            yield return null;
        }

        // Total questions are correct plus incorrect answers.
        StartCoroutine(QuizScore((int)BattleDataController.Instance.CorrectCount, (int)BattleDataController.Instance.InCorrectCount + (int)BattleDataController.Instance.CorrectCount));

    }

    IEnumerator QuizScore(int correct, int total)
    {
        // Counts up over about 0.2 seconds and shows correct over total, such as 7/10.
        float speed = correct * 1.0f / 0.2f;
        float current = 0;
        while ((int)current < correct)
        {
            current += Time.deltaTime * speed;
            if ((int)current > correct)
            {
                current = correct;
            }

            clearScoreLabel.text = string.Format("{0}/{1}", (int)current, total);

            yield return null;
        }

        // Continues the base chain with the reward coin count.
        StartCoroutine(ClearGold((int)BattleDataController.Instance.GetBattleReward().rewardCoin));

    }

    IEnumerator ClearGold(int gold)
    {
        // Counts up over about 0.3 seconds, then hands over to RemainHP.
        float speed = gold * 1.0f / 0.3f;
        float current = 0;
        while ((int)current < gold)
        {
            current += Time.deltaTime * speed;
            if ((int)current > gold)
            {
                current = gold;
            }

            clearGoldabel.text = string.Format("{0}G", (int)current);

            yield return null;
        }

        StartCoroutine(RemainHP((int)BattleDataController.Instance.GetBattleResultForClient().remainHpPercent));
    }

    IEnumerator MultiClearGold(int gold)
    {
        // The multi gold counter runs alongside the quiz chain and does not start anything when it
        // ends.
        float speed = gold * 1.0f / 0.2f;
        float current = 0;
        while ((int)current < gold)
        {
            current += Time.deltaTime * speed;
            if ((int)current > gold)
            {
                current = gold;
            }

            clearGoldabel.text = string.Format("{0}G", (int)current);

            yield return null;
        }
    }

    IEnumerator MultiTotalScore(int score)
    {
        // Counts up over about one second; N0 adds thousand separators for the current culture.
        float speed = score * 1.0f / 1.0f;
        float current = 0;
        while ((int)current < score)
        {
            current += Time.deltaTime * speed;
            if ((int)current > score)
            {
                current = score;
            }

            multiTotalLabel.text = string.Format("{0:N0}", (int)current);

            yield return null;
        }

        // Passes an empty list, so no drop slots are filled; the call still unlocks the lobby
        // button and starts the experience animation.
        StartCoroutine(ResultDropItems(new List<RewardItem>()));
    }

    IEnumerator MultiQuizCorrectPercentScore(int correct, int total)
    {
        // Shows counts such as 7/10 over about 0.2 seconds, then starts the monster-kill score.
        float speed = correct * 1.0f / 0.2f;
        float current = 0;
        while ((int)current < correct)
        {
            current += Time.deltaTime * speed;
            if ((int)current > correct)
            {
                current = correct;
            }

            multiQuizPercentLabel.text = string.Format("{0}/{1}", (int)current, total);

            yield return null;
        }

        StartCoroutine(MultiMonsterKillScore(BattleDataController.Instance.MultiMonsterKillScore));
    }

    IEnumerator MultiMonsterKillScore(int score)
    {
        float speed = score * 1.0f / 0.2f;
        float current = 0;
        while ((int)current < score)
        {
            current += Time.deltaTime * speed;
            if ((int)current > score)
            {
                current = score;
            }

            multiMonsterKillScoreLabel.text = string.Format("{0:N0}", (int)current);

            yield return null;
        }

        // Continues the multi chain with the wave clear score.
        StartCoroutine(MultiQuizComboScore(BattleDataController.Instance.MultiQuizComboScore));

    }

    IEnumerator MultiQuizComboScore(int score)
    {
        float speed = score * 1.0f / 0.2f;
        float current = 0;
        while ((int)current < score)
        {
            current += Time.deltaTime * speed;
            if ((int)current > score)
            {
                current = score;
            }

            multiQuizComboLabel.text = string.Format("{0:N0}", (int)current);

            yield return null;
        }

        StartCoroutine(MultiWaveScore(BattleDataController.Instance.MultiWaveClearScore));

    }

    IEnumerator MultiKoukenScore(int score)
    {
        // Counts up over about 0.3 seconds, then starts the total score from multiScore.
        float speed = score * 1.0f / 0.3f;
        float current = 0;
        while ((int)current < score)
        {
            current += Time.deltaTime * speed;
            if ((int)current > score)
            {
                current = score;
            }

            multiKoukenScoreLabel.text = string.Format("{0:N0}", (int)current);

            yield return null;
        }

        StartCoroutine(MultiTotalScore((int)GlobalDataManager.Instance.multiScore));

    }

    IEnumerator MultiWaveScore(int score)
    {
        // Counts up over about 0.5 seconds.
        float speed = score * 1.0f / 0.5f;
        float current = 0;
        while ((int)current < score)
        {
            current += Time.deltaTime * speed;
            if ((int)current > score)
            {
                current = score;
            }

            multiWaveScoreLabel.text = string.Format("{0:N0}", (int)current);

            yield return null;
        }

        // The kouken score is the last wave reached times 100, so wave 12 gives 1200.
        StartCoroutine(MultiKoukenScore(BattleDataController.Instance.MultiLastWave * 100));
    }
    
    IEnumerator RemainHP(int remainHp)
    {
        // Counts the remaining HP percent over about 0.3 seconds, then stamps the rank.
        float speed = remainHp * 1.0f / 0.3f;
        float current = 0;
        while ((int)current < remainHp)
        {
            current += Time.deltaTime * speed;
            if ((int)current > remainHp)
            {
                current = remainHp;
            }

            remainHpLabel.text = string.Format("{0}%", (int)current);

            yield return null;
        }

        StartCoroutine(RankStamp());
    }

    IEnumerator RankStamp()
    {
        SoundManager.Instance.PlayEffect("Ingame/battle_rank_stamp", false);

        rankTexture.gameObject.SetActive(true);

        RankSetting((int)BattleDataController.Instance.GetBattleResultForClient().rank);

        rankTexture.GetComponent<TweenScale>().ResetToBeginning();
        // Restarts the scale tween from its first frame each time the stamp is shown.
        rankTexture.GetComponent<TweenScale>().Play();

        // Gives the stamp tween a second, then polls every 0.1 seconds until the atlases have
        // loaded.
        yield return new WaitForSeconds(1.0f);

        while(!bAtlasLoadComplete)
        {
            yield return new WaitForSeconds(0.1f);
        }

        StartCoroutine(ResultDropItems(BattleDataController.Instance.GetBattleResultByServerData().rewardItemList));
    }

    IEnumerator ResultDropItems(List<RewardItem> list)
    {
        int index = 0;
        // Fills one slot per reward item, 0.2 seconds apart.
        foreach (RewardItem item in list)
        {
            dropItemList[index].InitItem(item);
            index++;
            yield return new WaitForSeconds(0.2f);
        }

        // Only here, at the end of either chain, can the player leave the screen.
        lobbyButton.isEnabled = true;
        lobbyButton.GetComponent<Collider2D>().enabled = true;

        getExpLabel.text = getExpForExpAnimation.ToString();
        // The animation calls OnLevelUp for levels gained and OnExpAnimationComplete at the end.
        expBar.AddExpWithAnimation(getExpForExpAnimation, OnLevelUp, OnExpAnimationComplete);

        switch (BattleDataController.Instance.GetBattleResultForClient().stageType)
        {
            case ZZGameDefine.STAGE_DATA_TYPE.BASE_QUEST:
                // The remaining amount is now taken from the server's experience total, matching
                // the animated bar.
                remainExpLabel.text = ProjectCUtil.GetRemainExpForNextLevel(BattleDataController.Instance.GetBattleResultByServerData().userExp).ToString();
                break;
            case ZZGameDefine.STAGE_DATA_TYPE.MULTI_QUEST:
                remainExpLabel.text = ProjectCUtil.GetRemainExpForNextLevel(BattleDataController.Instance.GetMultiBattleResultByServerData().userExp).ToString();
                break;
        }
    }

    void RankSetting(int rank)
    {
        // Ranks 1 to 4 show the c, b, a and s textures, and only 3 and 4 turn on the flash light.
        // Any other value leaves the texture and light as they were.
        switch(rank)
        {
            case 1:
                rankTexture.mainTexture = Resources.Load("Texture/ui_result_font_c") as Texture;
                rankFlashLight.gameObject.SetActive(false);
                break;
            case 2:
                rankTexture.mainTexture = Resources.Load("Texture/ui_result_font_b") as Texture;
                rankFlashLight.gameObject.SetActive(false);
                break;
            case 3:
                rankTexture.mainTexture = Resources.Load("Texture/ui_result_font_a") as Texture;
                rankFlashLight.gameObject.SetActive(true);
                break;
            case 4:
                rankTexture.mainTexture = Resources.Load("Texture/ui_result_font_s") as Texture;
                rankFlashLight.gameObject.SetActive(true);
                break;
        }

        // Resizes the widget to the loaded texture's native size.
        rankTexture.MakePixelPerfect();
    }

    bool IsLastStageClear()
    {
        // Returns true when the selected stage is the one just before the user's last stage. For a
        // last stage of map 3 stage 1, any stage on map 2 counts; on the same map, stageId - 1
        // must equal the selected StageLevel.
        if (GlobalDataManager.Instance.CurrentSelectStage.MapId < UserinfoManager.Instance.LastStageInfo.mapId)
        {
            if (GlobalDataManager.Instance.CurrentSelectStage.MapId == UserinfoManager.Instance.LastStageInfo.mapId - 1 &&
                UserinfoManager.Instance.LastStageInfo.stageId == 1)
            {
                return true;
            }
            return false;
        }

        if (GlobalDataManager.Instance.CurrentSelectStage.MapId == UserinfoManager.Instance.LastStageInfo.mapId &&
            UserinfoManager.Instance.LastStageInfo.stageId - 1 == GlobalDataManager.Instance.CurrentSelectStage.StageLevel)
        {
            return true;
        }
        return false;
    }

    bool IsCurrentQuestMapPlayed()
    {
        // Void mode always counts as played; Event mode counts only when the selected map is the
        // user's last map; other modes return false.
        if (GlobalDataManager.Instance.CurrentQuestCategory == (int)ZZGameDefine.QuestMode.Void)
        {
            return true;
        }

        if (GlobalDataManager.Instance.CurrentQuestCategory == (int)ZZGameDefine.QuestMode.Event)
        {
            if (GlobalDataManager.Instance.CurrentSelectStage.MapId == UserinfoManager.Instance.LastStageInfo.mapId)
            {
                return true;
            }
        }
        return false;
    }

    public void OnClickConfirmButton()
    {
        // For base quests, a friend supporter leads straight to navigation. A non-friend opens the
        // invite dialog first, and navigation then waits for OnFriendInviteResult.
        if (BattleDataController.Instance.GetBattleResultForClient().stageType == ZZGameDefine.STAGE_DATA_TYPE.BASE_QUEST)
        {
            if (BattleDataController.Instance.GetSupporter().IsFriend)
            {
                if (IsCurrentQuestMapPlayed())
                {
                    GlobalDataManager.Instance.bNextQuestStage = true;
                }

                if (bGoToLobby)
                {
                    SceneManager.Instance.LoadScene(Define.SceneIndex.MAIN_LOBBY_SCENE);
                }
                else
                {
                    SceneManager.Instance.LoadScene(Define.SceneIndex.QUEST_MAIN_SCENE);
                }
                SoundManager.Instance.PlayBgmFromResource("bgm_home");
            }
            else
            {
                GameObject dlg = DialogManager.Instance.AddDialog("FriendInviteDlg", string.Empty, OnFriendInviteResult);
                dlg.GetComponent<FriendInviteDlg>().InitFriendInviteDlg(BattleDataController.Instance.GetSupporter());
            }
        }
        else
        {
            // Multi results ask the server for stage info and pick the scene in the response.
            RequestMultiStageInfo();
            SoundManager.Instance.PlayBgmFromResource("bgm_home");
        }
    }

    void OnFriendInviteResult(string name)
    {
        // The invite dialog's close applies the same next-stage and scene rules as the friend
        // path.
        if (IsCurrentQuestMapPlayed())
        {
            GlobalDataManager.Instance.bNextQuestStage = true;
        }

        if (BattleDataController.Instance.GetBattleResultForClient().stageType == ZZGameDefine.STAGE_DATA_TYPE.BASE_QUEST)
        {
            if (bGoToLobby)
            {
                SceneManager.Instance.LoadScene(Define.SceneIndex.MAIN_LOBBY_SCENE);
            }
            else
            {
                SceneManager.Instance.LoadScene(Define.SceneIndex.QUEST_MAIN_SCENE);
            }
        }
        else
        {
            if (bGoToLobby)
            {
                SceneManager.Instance.LoadScene(Define.SceneIndex.MAIN_LOBBY_SCENE);
            }
            else
            {
                RequestMultiStageInfo();
            }
        }
        SoundManager.Instance.PlayBgmFromResource("bgm_home");
    }

    void RequestMultiStageInfo()
    {
        APIMultiStageInfoReq req = new APIMultiStageInfoReq();
        // Shows a loading indicator while the request runs; the scene change happens in the
        // response callback.
        NetworkProcesser.SendProcess("/api/ranking/GetMultiStageInfo", req, OnResponsMultriStageInfo, bShowLoading : true);
    }

    void OnResponsMultriStageInfo(WWW response)
    {
        APIMultiStageInfoRes res = NetworkProcesser.RecvProcess<APIMultiStageInfoRes>(response);

        // Only result 0 is handled; any other result leaves this screen in place.
        if (res.result == 0)
        {
            GlobalDataManager.Instance.CurrentQuestCategory = (int)ZZGameDefine.QuestMode.Multi;
            // Stores the response for the next scene together with the multi quest mode.
            GlobalDataManager.Instance.multiStageInfo = res;

            // Goes to the multi quest scene when stage info is present, otherwise back to the main
            // lobby.
            if (res.stageInfo != null)
            {
                Debug.Log(string.Format("@@@@@score: {0} rank: {1} stagemaster : {2}", res.myTotalAccomplishmentPoint, res.myRank, res.stageInfo.stageName));
                SceneManager.Instance.LoadScene(Define.SceneIndex.MULTI_QUEST_SCENE);
            }
            else
            {
                SceneManager.Instance.LoadScene(Define.SceneIndex.MAIN_LOBBY_SCENE);
            }
        }
    }
}
