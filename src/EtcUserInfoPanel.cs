/*
 * Fills the user profile panel. On Start it writes the level, nickname, experience progress, the
 * grouped public key and the main character card from UserinfoManager, then asks the server for
 * quiz statistics. The response callback fills the monthly and all-time correct rates for each
 * category, their overall averages and the split between cash and free moonstones. Result labels
 * are matched to categories by position: the label at array index i shows category number i + 1,
 * and the title at index i shows the i-th entry of the category table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZZDefinition;
using UnityEngine;

public class EtcUserInfoPanel : TweenAnimatorBasePanel
{
    public CardIcon mainCharacter;
    public UILabel nickNameLabel;

    public UILabel userLevelLabel;
    public UISlider userExpSlider;

    public UILabel characterNameLabel;
    public UILabel characterActiveSkillLabel;

    public UILabel currentExpLabel;
    public UILabel remainExpToNextLevelLabel;

    public UILabel[] categoryMonthlyArray;
    public UILabel[] userAvgMonthlyArray;
    public UILabel   totalMonthlyAverage;

    public UILabel[] categoryArray;
    public UILabel[] userAvgArray;
    public UILabel   totalAverage;

    public UILabel moonstoneCashLabel;
    public UILabel moonstoneFreeLabel;
    
    public UILabel userPublicKeyLabel;

    /// <summary>
    /// Local profile data is drawn at once; the quiz and moonstone labels keep their prefab text
    /// until the request's callback runs.
    /// </summary>
    private void Start()
    {
        SetBaseInfo();
        OnQuizInfoList();
    }

    private void SetBaseInfo()
    {
        UserinfoManager userinfoManager = Singleton<UserinfoManager>.Instance;

        userLevelLabel.text = string.Format("Lv.{0}", userinfoManager.Level);
        nickNameLabel.text = userinfoManager.NickName;

        int expToNexLevel = 0;
        // CalculateExp also sets userExpSlider, so the slider is updated here as a side effect.
        int currentExp = CalculateExp(userinfoManager.Level, userinfoManager.TotalExp, out expToNexLevel);

        currentExpLabel.text = string.Format("EXP {0}", currentExp);
        remainExpToNextLevelLabel.text = string.Format("次のLvまで {0}", expToNexLevel);

        // Splits the key's string form into groups of three characters, e.g. "12345678" becomes
        // "123", "456", "78".
        List<string> strList = new List<string>();
        
        for (int i = 0; i < Singleton<UserinfoManager>.Instance.UserPublicKey.ToString().Length;)
        {
            int count = 3;
            // Shortens the last group when fewer than three characters remain, so Substring stays
            // in range.
            if ((Singleton<UserinfoManager>.Instance.UserPublicKey.ToString().Length - i) < 3) count = Singleton<UserinfoManager>.Instance.UserPublicKey.ToString().Length - i;

            strList.Add(Singleton<UserinfoManager>.Instance.UserPublicKey.ToString().Substring(i,count));
            i += 3;
        }

        string tmpStr = string.Empty;
        // Each group is followed by a space, so the label text ends with a trailing space.
        foreach(string str in strList)
        {
            tmpStr += str;
            tmpStr += " ";
        } 
        userPublicKeyLabel.text = tmpStr;

        // The main character is the current team deck entry at Position 2; when there is none, the
        // icon and character labels keep their prefab values.
        ZZDP_UserDeck mainCharacterDeck = userinfoManager.TeamDeckHelper.GetCurrentTeamDeck().Find(x => x.Position == 2);
        if (mainCharacterDeck != null)
        {
            mainCharacter.SetCardIcon(mainCharacterDeck);
            characterNameLabel.text = mainCharacterDeck.Card.Cha_Name;

            // The skill is looked up by character index and evolution count; a null result leaves
            // the skill label unchanged.
            ZZData_CharacterSkillType data = ZZGlobalSingletonData<ZZDP_Game>.Instance.CdManager.GetActiveSkillInfo(mainCharacterDeck.Card.Cha_Index, mainCharacterDeck.Card.CurrentEvolutionCnt);
            if (data != null)
            {
                characterActiveSkillLabel.text = string.Format("{0} : {1}", "スキル", data.SkillName);
            }
        }
    }

    /// <summary>
    /// Treats the NeedExp of level L as the experience needed to reach L from L - 1. For example,
    /// with NeedExp 0, 100 and 150 for levels 1 to 3, level 2 and totalExp 130: the sum up to level
    /// 2 is 100, 30 is earned in this level, 150 is needed for level 3, 120 remain, and the slider
    /// shows 0.2.
    /// </summary>
    private int CalculateExp(int currentLevel, int totalExp, out int expToNextLevel)
    {
        // 경험치 Max
        if (ZZDataContainer.Instance.userLevelList.Count <= currentLevel)
        {
            // When the level table has no more rows than the current level, the level counts as
            // maximum: the bar is full and both outputs are 0.
            userExpSlider.value = 1;
            expToNextLevel = 0;
            return 0;
        }

        // 지금까지 들어간 총 경험치 구하고
        List<int> needExpLit = ZZDataContainer.Instance.userLevelList.Where(x => x.UserLevel <= currentLevel).Select(x => x.NeedExp).ToList();

        int currentLevelExp = 0;
        needExpLit.ForEach(x => currentLevelExp += x);

        // 현재경험지에서 위의 경험치를 빼면 이번 레벨에서 들어간 경험치가 나오고
        int resultExp = totalExp - currentLevelExp;
        // Expects a table row for currentLevel + 1; reaching this line means the max-level check
        // above did not apply.
        int needExp = ZZDataContainer.Instance.userLevelList.Find(x => x.UserLevel == (currentLevel + 1)).NeedExp;

        expToNextLevel = needExp - resultExp;

        // Both operands are cast to float so the ratio is a fraction between 0 and 1 and not an
        // integer division.
        userExpSlider.value = (float)resultExp / (float)needExp;

        return resultExp;
    }

    private void OnQuizInfoList()
    {
        APIEtcUserInfoReq req = new APIEtcUserInfoReq
        {
        };
        // The empty request is sent, and QuizInfoList handles the reply.
        NetworkProcesser.SendProcess("/api/user/GetUserQuizInfo", req, this.QuizInfoList);
    }

    private void QuizInfoList(WWW response)
    {
        APIEtcUserInfoRes res = NetworkProcesser.RecvProcess<APIEtcUserInfoRes>(response);
        // A non-zero result leaves every quiz and moonstone label unchanged.
        if (res.result == 0)
        {
            SetQuizInfo(res.userQuizInfoList);
            if (res.userinfo != null)
            {
                moonstoneCashLabel.text = string.Format("{0:N0}", res.userinfo.cashMoonstone);
                // Free moonstones are the total minus the cash part; {0:N0} adds group separators.
                moonstoneFreeLabel.text = string.Format("{0:N0}", res.userinfo.moonstone - res.userinfo.cashMoonstone);
            }
            else
            {
                moonstoneCashLabel.text = "0";
                // Without userinfo from the server, the whole local moonstone count is shown as
                // free and the cash part as 0.
                moonstoneFreeLabel.text = Singleton<UserinfoManager>.Instance.MoonStone.ToString();
            }

        }
    }

    private void SetQuizInfo(List<UserQuizInfo> quizInfoList)
    {
        SetCategoryTitle();

        // Both maps are keyed by quizCategory, and Dictionary.Add throws if the server sends the
        // same category twice.
        Dictionary<int, string> strArray = new Dictionary<int, string>();
        Dictionary<int, string> strMonthlyArray = new Dictionary<int, string>();

        // The averages of every received category are collected here, including categories that
        // have no label.
        List<double> totalMonthlyAvgArray = new List<double>();
        List<double> totalAvgArray = new List<double>();

        if (quizInfoList != null)
        {
            quizInfoList.ForEach(x =>
            {
                double avgMonthly = GetAverage(x.totalCountCorrectMonthly, x.totalCountMonthly);
                double avg        = GetAverage(x.totalCountCorrect, x.totalCount);

                strMonthlyArray.Add(x.quizCategory, string.Format("{0:N1}%", avgMonthly));
                strArray.Add(x.quizCategory, string.Format("{0:N1}%", avg));

                totalMonthlyAvgArray.Add(avgMonthly);
                totalAvgArray.Add(avg);
            });
        }

        // Categories are numbered from 1, so the first label looks up key 1.
        int i = 1;
        foreach (UILabel label in userAvgMonthlyArray)
        {
            string quizInfo = string.Empty;
            bool result = strMonthlyArray.TryGetValue(i, out quizInfo);

            // A category the server did not send is shown as "0%".
            label.text = (result == true) ? quizInfo : "0%";
            ++i;
        }

        i = 1;
        foreach (UILabel label in userAvgArray)
        {
            string quizInfo = string.Empty;

            bool result = strArray.TryGetValue(i, out quizInfo);

            label.text = (result == true) ? quizInfo : "0%";
            ++i;
        }

        // The overall figure is the unweighted mean of the category percentages, so 50 and 100
        // give 75 whatever the question counts. The empty check avoids Average throwing on an
        // empty list.
        double avgOfMonthlyAvg = totalMonthlyAvgArray.Count == 0 ? 0 : Math.Round(totalMonthlyAvgArray.Average(), 2);
        double avgOfTotalAvg   = totalAvgArray.Count == 0 ? 0 : Math.Round(totalAvgArray.Average(), 2);

        // The first argument is a string, so the N1 format does not change it; only the number
        // gets one decimal.
        totalMonthlyAverage.text = string.Format("{0:N1} {1:N1}%", "平均正解率", avgOfMonthlyAvg);
        totalAverage.text        = string.Format("{0:N1} {1:N1}%", "平均正解率", avgOfTotalAvg);
    }

    /// <summary>
    /// Returns the correct rate as a percentage rounded to two decimals, e.g. 7 of 9 gives 77.78,
    /// shown later as 77.8 by N1. A zero total returns 0 and avoids dividing by zero.
    /// </summary>
    private double GetAverage(int correctCnt, int totalCnt)
    {
        if (totalCnt == 0) return 0;
        return Math.Round((double)correctCnt * 100 / (double)totalCnt, 2);
    }

    /// <summary>
    /// Only the first six categories get titles. Both label arrays need an entry at every index
    /// used, which is the smaller of six and the number of categories.
    /// </summary>
    private void SetCategoryTitle()
    {
        List<ZZData_QuizCategory> categoryData = ZZDataContainer.Instance.quizCategory;

        int i = 0;
        categoryData.ForEach(x =>
        {
            if (i < 6)
            {
                UILabel apiLabel = categoryMonthlyArray[i];
                UILabel totalLabel = categoryArray[i];
                string title = x.CategoryName;

                totalLabel.text = title;
                apiLabel.text = title;
            }

            ++i;
        });
    }
}
