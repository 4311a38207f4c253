/*
 * Holds the signed-in player's profile, currencies, owned cards, equipment and items, plus local
 * settings, as a single persistent object. SetUserInfoByServerData fills everything from a server
 * player record, builds the equipment wrappers before the card wrappers that look them up, and
 * restarts the sunstone recovery coroutine. That coroutine adds locally recovered sunstones on top
 * of the server count until the maximum is reached, and the server-driven update methods reset it.
 * Settings, tutorial progress, stage stamps and quest mode go to the local "user" CDS store loaded
 * in OnAwake, and each setter saves the store straight away.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using TapjoyUnity;

public class UserinfoManager : Singleton<UserinfoManager>
{
 #region SAVE_DATA

    /// <summary>
    /// Sunstones recovered locally since the last server update. The SunStone getter adds them to
    /// the server count, and every server-driven sunstone update resets them to 0.
    /// </summary>
    private ObscuredInt virtualSunStone = 0;

    /// <summary>
    /// Filled lazily from the device identifier the first time DeviceUid is read while it is empty.
    /// </summary>
    private ObscuredString deviceUid = string.Empty;

 #endregion

    /// <summary>
    /// Local "user" store for settings and progress flags, created in OnAwake and replaced in
    /// ClearCDS.
    /// </summary>
    private CDS cds;

    private readonly List<ZZDP_Friend> friendList = new List<ZZDP_Friend>();
    private List<ZZDP_Supporter> supporterList = new List<ZZDP_Supporter>();

    public List<long> equipFirstItemListForTutorial = new List<long>();

    public string NickName { get; private set; }

    /// <summary>
    /// Obscured types from the anti-cheat library keep these values encoded in memory; the
    /// properties convert to and from plain types.
    /// </summary>
    private ObscuredString uid_;
    private ObscuredString token_;

    public string Uid
    {
        get { return uid_; }
    }

    public string Token
    {
        get { return token_; }
    }

    private ObscuredInt userPublicKey_;

    public int UserPublicKey
    {
        get { return userPublicKey_; }
    }

    public string DeviceUid
    {
        get
        {
            if (string.IsNullOrEmpty(deviceUid))
                deviceUid = SystemInfo.deviceUniqueIdentifier;

            return deviceUid;
        }
    }

    public string MasterVer { get; private set; }

    private ObscuredInt level_;
    public int Level
    {
        get { return level_; }
        private set { level_ = value; }
    }

    private ObscuredInt totalExp_;
    public int TotalExp
    {
        get { return totalExp_; }
        private set { totalExp_ = value; }
    }

    private ObscuredInt sunstone_;
    public int SunStone
    {
        // Stored count plus locally recovered stones, e.g. 4 stored plus 2 recovered reads as 6;
        // the private setter writes only the stored part.
        get { return sunstone_ + virtualSunStone; }
        private set { sunstone_ = value; }
    }

    private ObscuredInt maxSunStone_;
    public int MaxSunStone
    {
        get { return maxSunStone_; }
        private set { maxSunStone_ = value; }
    }

    private ObscuredInt moonStone_;
    public int MoonStone
    {
        get { return moonStone_; }
        private set { moonStone_ = value; }
    }

    private ObscuredInt gold_;
    public int Gold
    {
        get { return gold_; }
        private set { gold_ = value; }
    }

    private ObscuredInt inventory_;
    public int Inventory
    {
        get { return inventory_; }
        private set { inventory_ = value; }
    }

    public int NewGiftCount { get; private set; }
    public int NewNoticeCount { get; private set; }
    public int NewRequestFriendCount { get; private set; }
    public int NewMissionDailyRewardCount { get; private set; }
    public int NewMissionWeekRewardCount { get; private set; }
    public int NewMissionMonthRewardCount { get; private set; }

    public DateTime SunstoneTimeStamp { get; private set; }
    public float SunstoneHealTimeSec { get; private set; }
    public List<ZZData_UserDeck> Characters { get; private set; }
    public List<ZZData_UserEquip> Equipments { get; private set; }
    public List<ZZData_UserItem> Items { get; private set; }
    public UserTeamDeckHelper TeamDeckHelper { get; private set; }

    public List<ZZDP_Supporter> SupporterList
    {
        get { return supporterList; }
    }

    public DateTime LoginTimeStamp
    {
        get { return loginTimeStamp; }
    }
    public LastStageInfo LastStageInfo { get; private set; }

    public void SetUID(string uid)
    {
        uid_ = uid;
    }

    public void SetToken(string token)
    {
        token_ = token;
    }

    /// <summary>
    /// The list is cleared before the null check, so a null input leaves it empty and logs an
    /// error.
    /// </summary>
    public void SetSupporterList(ZZData_Supporter[] list)
    {
        supporterList.Clear();

        if (list == null)
        {
            Debug.LogError("error supporter is null");
            return;
        }

        foreach (var d in list)
        {
            supporterList.Add(new ZZDP_Supporter(d));
        }
    }

    /// <summary>
    /// Runs every half second while SunStone is below MaxSunStone, and sets remainSunstoneTimeSec
    /// to the countdown to the next stone. If the stored count already meets the maximum, the loop
    /// body never runs.
    /// </summary>
    private IEnumerator SunstoneTimeProcess()
    {
        while (SunStone < MaxSunStone)
        {
            var elapsedTime = (DateTime.UtcNow.ToLocalTime() - SunstoneTimeStamp);
            // SunstoneHealTimeSec is the wait for the first stone after SunstoneTimeStamp; later
            // stones each take the common RECOVERY_SUNSTONE_SEC value.
            if (elapsedTime.TotalSeconds >= SunstoneHealTimeSec)
            { //충전이 된 경우
                var remainTotalSecond = elapsedTime.TotalSeconds - SunstoneHealTimeSec;
                var remainTotalSecondFloat = (float)remainTotalSecond;

                // Example with RECOVERY_SUNSTONE_SEC 300, SunstoneHealTimeSec 62 and 700 seconds
                // elapsed: 638 seconds remain after the first stone, so 1 + floor(638/300) = 3
                // stones are recovered.
                virtualSunStone = 1 + Mathf.FloorToInt(remainTotalSecondFloat / ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.RECOVERY_SUNSTONE_SEC));

                // Caps the recovered stones so the total never exceeds the maximum, and adds none
                // when the stored count is already above it.
                if (virtualSunStone + sunstone_ > maxSunStone_)
                {
                    if (sunstone_ > maxSunStone_)
                    {
                        virtualSunStone = 0;
                    }
                    else
                    {
                        virtualSunStone = maxSunStone_ - sunstone_;
                    }
                }

                // In the same example 638 % 300 = 38 seconds into the current interval, so the
                // countdown becomes 300 - 38 = 262.
                if (remainTotalSecondFloat > ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.RECOVERY_SUNSTONE_SEC))
                {
                    remainTotalSecondFloat %= ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.RECOVERY_SUNSTONE_SEC);
                }

                remainSunstoneTimeSec = ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.RECOVERY_SUNSTONE_SEC) - remainTotalSecondFloat;
            }
            else
            {//충전중인 상태
                remainSunstoneTimeSec = SunstoneHealTimeSec - (float)(elapsedTime.TotalSeconds);
            }

            yield return new WaitForSeconds(0.5f);
        }

        // Clearing the handle marks that no recovery is running once the maximum is reached.
        ieUpdateSunstone = null;
    }

    /// <summary>
    /// Truncates toward zero, so 262.9 seconds reads as 262.
    /// </summary>
    public int GetSunstoneRemainTimeSec()
    {
        return (int)remainSunstoneTimeSec;
    }

    private float remainSunstoneTimeSec;
    private DateTime loginTimeStamp;
    private IEnumerator ieUpdateSunstone;
    private List<ZZDP_UserDeck> hasCards;
    private List<ZZDP_UserEquip> hasEquips;

    public void SetNickName(string _nick)
    {
        NickName = _nick;
    }

    public void SetMasterVersion(string ver)
    {
        MasterVer = ver;
    }

    public void SetSingleRequireLevelLocked(int level)
    {
        cds.AddData<int>("single_require_level", level);
        cds.Save();
    }

    /// <summary>
    /// Returns 0 when no value has been stored.
    /// </summary>
    public int GetSingleRequireLevelLocked()
    {
        if (!cds.ExistData("single_require_level"))
        {
            return 0;
        }

        return cds.GetData<int>("single_require_level");
    }

    public bool IsReviewStamp()
    {
        if (cds.ExistData("review_stamp_time"))
        {
            return true;
        }

        return false;
    }

    public void ReviewStamp(string answer)
    {
        // Records the time in UTC; IsReviewStamp only checks that this key exists.
        cds.AddData<DateTime>("review_stamp_time", DateTime.UtcNow);
        cds.AddData<string>("review_answer", answer);
        cds.Save();
    }

    /// <summary>
    /// Full when the owned equipment count reaches the Inventory capacity, e.g. capacity 50 with 50
    /// items. hasEquips is null until SetUserInfoByServerData has run.
    /// </summary>
    public bool IsEquipInventoryFull()
    {
        return Inventory <= hasEquips.Count;
    }

    #region USER

    /// <summary>
    /// Clears recovered stones and, if the stored count is below the new maximum, fills it to the
    /// maximum; e.g. stored 5 with max 10 becomes 10, while stored 12 stays 12.
    /// </summary>
    public void SetMaxSunStone(int maxSunstone)
    {
        virtualSunStone = 0;
        MaxSunStone = maxSunstone;

        if (sunstone_ < maxSunstone)
        {
            SunStone = MaxSunStone;
        }
    }

    /// <summary>
    /// Unlike SetMaxSunStone, this always sets the count to the new maximum, even when the stored
    /// count is higher.
    /// </summary>
    public void UpdateSunStoneByUserLevelUp(int max)
    {
        MaxSunStone = max;
        SunStone = MaxSunStone;
        virtualSunStone = 0;
    }

    /// <summary>
    /// mission is expected as "daily|weekly|monthly", e.g. "2|0|1". It must have at least three
    /// fields. Any field that fails to parse counts as 0, and a null or empty string resets all
    /// three counts.
    /// </summary>
    public void SetNewInfo(int gift, int approval, string mission)
    {
        NewGiftCount = gift;
        NewRequestFriendCount = approval;

        if (!string.IsNullOrEmpty(mission))
        {
            var categoryInfo = mission.Split('|');
            var dayInfo = 0;
            var weekInfo = 0;
            var monthInfo = 0;

            int.TryParse(categoryInfo[0], out dayInfo);
            int.TryParse(categoryInfo[1], out weekInfo);
            int.TryParse(categoryInfo[2], out monthInfo);

            NewMissionDailyRewardCount = dayInfo;
            NewMissionMonthRewardCount = monthInfo;
            NewMissionWeekRewardCount = weekInfo;
        }
        else
        {
            NewMissionDailyRewardCount = 0;
            NewMissionWeekRewardCount = 0;
            NewMissionMonthRewardCount = 0;
        }
    }

    public void ClearNewGift()
    {
        NewGiftCount = 0;
    }

    public void ClearNewFriendRequest()
    {
        NewRequestFriendCount = 0;
    }

    public void ClearNewMissionDailyReward()
    {
        NewMissionDailyRewardCount = 0;
    }

    public void ClearNewMissionWeekReward()
    {
        NewMissionWeekRewardCount = 0;
    }

    public void ClearNewMissionMonthReward()
    {
        NewMissionMonthRewardCount = 0;
    }

    /// <summary>
    /// Level is assigned before the tutorial check below, so that check sees the server level.
    /// </summary>
    public void SetUserInfoByServerData(ZZData_Player player)
    {
        Level = player.userLevel;
        TotalExp = player.userExp;
        NickName = player.nickName;
        SunStone = player.sunstone;
        MoonStone = player.moonstone;
        MaxSunStone = player.maxSunstone;
        Gold = player.gold;
        Inventory = player.inventory;
        userPublicKey_ = player.userKey;

        uid_ = player.uid.ToString();

        // A player still on tutorial step 1 but already level 2 or higher is moved to step 4.
        if (Singleton<UserinfoManager>.Instance.GetTutorialStep() == 1 && Level >= 2)
        {// 과거에 단계를 건너뛰어서 플레이한 유저의 처리 
            Singleton<UserinfoManager>.Instance.SetTutorialStep(4);
        }

        SunstoneTimeStamp = DateTime.UtcNow.ToLocalTime();
        virtualSunStone = 0;

        // Adds two seconds to the server's remaining time before the first stone;
        // UpdateSunStoneWithTimestamp does the same.
        SunstoneHealTimeSec = (float)player.remainTimeRecoverySunstone + 2f;
        Characters = new List<ZZData_UserDeck>(player.characters);
        Equipments = new List<ZZData_UserEquip>(player.equipments);
        Items = new List<ZZData_UserItem>(player.itemList);
        UpdateStageInfo(player.userLastStageInfo);

        // Equipment wrappers must be built first, because each card wrapper below resolves its
        // four equip slots through GetUserEquip, which searches hasEquips and yields null for an
        // index with no match.
        hasEquips = new List<ZZDP_UserEquip>();
        Equipments.ForEach(x => hasEquips.Add(new ZZDP_UserEquip(x)));
        hasCards = new List<ZZDP_UserDeck>();
        Characters.ForEach(x => hasCards.Add(new ZZDP_UserDeck(x, GetUserEquip(x.userEquipIndex1), GetUserEquip(x.userEquipIndex2), GetUserEquip(x.userEquipIndex3), GetUserEquip(x.userEquipIndex4))));

        hasItems = new List<ZZDP_UserItem>();
        Items.ForEach(x => hasItems.Add(new ZZDP_UserItem(x)));

        TeamDeckHelper = new UserTeamDeckHelper();

        // A new team deck is built from the owned cards only when none can be loaded.
        if (!TeamDeckHelper.LoadTeamDeck())
        {
            TeamDeckHelper.InitUserTeamDeck(HasCards);
        }

        // Stops any recovery coroutine already running before a fresh one starts from the new
        // timestamp.
        StopAllCoroutines();
        StartCoroutine(SunstoneTimeProcess());

        loginTimeStamp = DateTime.UtcNow.ToLocalTime();

        //타업죠이 측에 사용자 정보 알려줌. (통계)
        TapjoyUnity.Tapjoy.SetUserID(Uid.ToString());
        TapjoyUnity.Tapjoy.SetUserLevel(Level);
    }

    public void UpdateLoginTimeStamp()
    {
        loginTimeStamp = DateTime.UtcNow.ToLocalTime();
    }

    public void UpdateUserLevel(int level, int exp)
    {
        Level = level;
        TotalExp = exp;
    }

    public void UpdateExp(int total)
    {
        TotalExp = total;
    }

    /// <summary>
    /// Writes to the singleton instance's LastStageInfo rather than to this object directly.
    /// </summary>
    public void UpdateStageInfo(LastStageInfo info)
    {
        Singleton<UserinfoManager>.Instance.LastStageInfo = info;
    }

    public void UpdateMaxInventoryCount(int inven)
    {
        Inventory = inven;
    }

    public void UpdateMoonStone(int moonStone)
    {
        MoonStone = moonStone;
    }

    public void UpdateGold(int gold)
    {
        Gold = gold;
    }

    /// <summary>
    /// Replaces the stored count and server countdown, clears recovered stones, and restarts the
    /// recovery coroutine from now. Recovered stones are measured from this new baseline.
    /// </summary>
    public void UpdateSunStoneWithTimestamp(int sun, double remainSunstoneHealTimeSec)
    {
        SunStone = sun;

        StopAllCoroutines();

        SunstoneHealTimeSec = (float)remainSunstoneHealTimeSec + 2f;
        SunstoneTimeStamp = DateTime.UtcNow.ToLocalTime();
        virtualSunStone = 0;

        ieUpdateSunstone = SunstoneTimeProcess();
        StartCoroutine(ieUpdateSunstone);
    }

    /// <summary>
    /// Stops the recovery coroutine and clears recovered stones. remainSunstoneTimeSec keeps its
    /// last value until another update starts the timer again.
    /// </summary>
    public void UpdateSunStoneFromBuy(int sun)
    {
        StopAllCoroutines();

        virtualSunStone = 0;

        if (sunstone_ != sun)
        {
            sunstone_ = sun;
        }
    }

 #endregion

    public List<ZZDP_UserDeck> HasCards
    {
        get { return hasCards; }
    }

    public List<ZZDP_UserEquip> HasEquips
    {
        get { return hasEquips; }
    }

    private List<ZZDP_UserItem> hasItems = new List<ZZDP_UserItem>();
    public List<ZZDP_UserItem> HasItems
    {
        get { return hasItems; }
    }

    public bool BGM_MUTE { get; set; }
    public bool SE_MUTE { get; set; }
    public string LANGUAGE { get; private set; }

    private void OnInjectionDetected()
    {
        // Shows a required dialog whose callback quits the application.
        Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "不正行為が検出されました\nInjection", OnDlgCheatDetected, Dialog.Option.NECESSARY);
    }

    private void OnSpeedHackDetected()
    {
        Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "不正行為が検出されました\nSpeedHack", OnDlgCheatDetected, Dialog.Option.NECESSARY);
    }

    private void OnDlgCheatDetected(string name)
    {
        //gameover
        Application.Quit();
    }

    /// <summary>
    /// Loads the "user" store. Missing mute and language keys are added in memory with default
    /// values, and the saved tutorial equip list is read. When nothing loads, defaults are written
    /// and saved, including tutorial step 1. The sound manager then receives the mute flags.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();

        DontDestroyOnLoad(this);

        var initLang = "jpn";

        cds = new CDS("user");
        if (cds.Load())
        {
            if (!cds.ExistData("bgm_mute"))
            {
                cds.AddData<bool>("bgm_mute", false);
                BGM_MUTE = false;
            }
            else
            {
                BGM_MUTE = cds.GetData<bool>("bgm_mute");
            }

            if (!cds.ExistData("se_mute"))
            {
                cds.AddData<bool>("se_mute", false);
                SE_MUTE = false;
            }
            else
            {
                SE_MUTE = cds.GetData<bool>("se_mute");
            }

            if (!cds.ExistData("language"))
            {
                cds.AddData<string>("language", initLang);

                LANGUAGE = initLang;
            }
            else
            {
                LANGUAGE = cds.GetData<string>("language");
            }

            if (!cds.ExistData("tutorial_equip_item_list"))
            {
                equipFirstItemListForTutorial.Clear();
            }

            else if (!cds.GetListTypeData<long>("tutorial_equip_item_list", out equipFirstItemListForTutorial, null))
            {
                equipFirstItemListForTutorial = new List<long>();
            }
        }
        else
        {
            BGM_MUTE = false;
            SE_MUTE = false;

            cds.AddData<bool>("bgm_mute", false);
            cds.AddData<bool>("se_mute", false);
            cds.AddData<int>("tutorial_step", 1);
            cds.AddData<string>("language", initLang);
            cds.Save();

            LANGUAGE = initLang;
        }

        Singleton<SoundManager>.Instance.BgmMute(BGM_MUTE);
        Singleton<SoundManager>.Instance.EffectMute(SE_MUTE);
    }

    public void InitAdbrixSetting()
    {
        IgaworksUnityAOS.IgaworksUnityPluginAOS.InitPlugin();
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startApplication();
    }

    public void AdbrixStartSesstion()
    {
        IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startSession();
    }

    //강화 작업 후 실행되는 부분.
    public void UpdateCharacterAttachItemForBuildUp()
    {
        foreach (var item in hasCards)
        {
            item.UpdateEquipItemForBuildUp();
        }
    }

    /// <summary>
    /// Defaults to Single mode when no mode has been saved.
    /// </summary>
    public ZZGameDefine.QuestMode GetLatestSelectQuestMode()
    {
        if (cds.ExistData("latest_select_quest_mode"))
        {
            return (ZZGameDefine.QuestMode)cds.GetData<int>("latest_select_quest_mode");
        }

        return ZZGameDefine.QuestMode.Single;
    }

    public void SetLatestSelectQuestMode(ZZGameDefine.QuestMode mode)
    {
        cds.AddData<int>("latest_select_quest_mode", (int)mode);
        cds.Save();
    }

    /// <summary>
    /// Starts a new store that keeps only the current mute flags, sets tutorial step 4 and language
    /// "jpn", then clears the team deck store and the tutorial equip list. The list is cleared
    /// last, so its empty value is saved into the new store.
    /// </summary>
    public void ClearCDS()
    {
        cds = new CDS("user");
        cds.AddData<bool>("bgm_mute", BGM_MUTE);
        cds.AddData<bool>("se_mute", SE_MUTE);
        cds.AddData<int>("tutorial_step", 4);
        cds.AddData<string>("language", "jpn");
        cds.Save();

        if (TeamDeckHelper == null)
            TeamDeckHelper = new UserTeamDeckHelper();

        TeamDeckHelper.ClearCDS();

        ClearTutorialEquipItemList();
    }

    /// <summary>
    /// Stamps are stored as "map_stage" strings, e.g. map 3 stage 12 is "3_12"; a missing or
    /// unreadable list counts as not stamped.
    /// </summary>
    public bool IsContainStageStamp(int map, int stage)
    {
        if (cds.ExistData("stage_stamp"))
        {
            List<string> data = new List<string>();
            cds.GetListTypeData<string>("stage_stamp", out data, null);

            if (data == null)
            {
                data = new List<string>();
            }

            return data.Contains(string.Format("{0}_{1}", map, stage));
        }

        return false;
    }

    /// <summary>
    /// Adds the "map_stage" key once, so repeated calls do not create duplicates, and saves the
    /// list again each time.
    /// </summary>
    public void StampStageProgress(int mapid, int stageid)
    {
        List<string> data = new List<string>();
        if (cds.ExistData("stage_stamp"))
        {
            cds.GetListTypeData<string>("stage_stamp", out data, null);

            if (data == null)
            {
                data = new List<string>();
            }
        }

        if (!data.Contains(string.Format("{0}_{1}", mapid, stageid)))
        {
            data.Add(string.Format("{0}_{1}", mapid, stageid));
        }

        cds.AddData<List<string>>("stage_stamp", data);
        cds.Save();
    }

    /// <summary>
    /// Writes "0" as the master and quiz data versions in the data loading's master store, which
    /// forces a data reload on next check.
    /// </summary>
    public void ClearCache()
    {
        // This local store is separate from the "user" store held in the cds field, which stays
        // untouched.
        var cds = new CDS("MASTER_INFO_0.6.5");
        cds.AddData<string>("quiz_data_ver", "0");
        cds.AddData<string>("master_data_ver", "0");
        cds.Save();
    }

    public void SetLanguage(string lan)
    {
        LANGUAGE = lan;
        cds.AddData<string>("language", lan);
        cds.Save();
    }

    public void BgmMute(bool bOn)
    {
        Singleton<SoundManager>.Instance.BgmMute(bOn);
        cds.AddData<bool>("bgm_mute", bOn);
        cds.Save();
        BGM_MUTE = bOn;
    }

    /// <summary>
    /// Also sets the UI library's sound volume to 0 when muted and to 1 otherwise.
    /// </summary>
    public void SoundEffectMute(bool bOn)
    {
        Singleton<SoundManager>.Instance.EffectMute(bOn);

        if (bOn)
        {
            NGUITools.soundVolume = 0;
        }
        else
        {
            NGUITools.soundVolume = 1;
        }

        cds.AddData<bool>("se_mute", bOn);
        cds.Save();

        SE_MUTE = bOn;
    }

    //옵션 및 설정
    public void SoundOnOff(bool bOn)
    {
        Singleton<SoundManager>.Instance.BgmMute(bOn);
    }

    /// <summary>
    /// Reads the key without an existence check, unlike the other store getters here.
    /// </summary>
    public int GetTutorialStep()
    {
        return cds.GetData<int>("tutorial_step");
    }

    public void SetTutorialStep(int step)
    {
        cds.AddData<int>("tutorial_step", step);
        cds.Save();
    }

    /// <summary>
    /// Saves the whole list again after each addition.
    /// </summary>
    public void AddTutorialEquipItem(long itemUid)
    {
        equipFirstItemListForTutorial.Add(itemUid);
        cds.AddData<List<long>>("tutorial_equip_item_list", equipFirstItemListForTutorial);
        cds.Save();
    }

    public void ClearTutorialEquipItemList()
    {
        equipFirstItemListForTutorial.Clear();
        cds.AddData<List<long>>("tutorial_equip_item_list", equipFirstItemListForTutorial);
        cds.Save();
    }

    /// <summary>
    /// Returns the live list, so callers' changes affect it directly, but they are not saved until
    /// a later save.
    /// </summary>
    public List<long> GetTutorialEquipItemList()
    {
        return equipFirstItemListForTutorial;
    }

    public ZZDP_UserEquip GetUserEquip(long userEquipIndex)
    {
        return hasEquips.FirstOrDefault(x => x.UserEquipIndex == userEquipIndex);
    }

    #region 세션 시간 재기
    public DateTime sessionTimeStamp { get; private set; }

    public void SessionTimeStamp()
    {
        sessionTimeStamp = DateTime.UtcNow;
    }
    
    /// <summary>
    /// True when more than 300 minutes (five hours) have passed in UTC since SessionTimeStamp. If
    /// it was never called, the stamp is DateTime.MinValue and this returns true.
    /// </summary>
    public bool IsSessionTimeOver()
    {
        var elaspedtime = (DateTime.UtcNow - sessionTimeStamp);
        Debug.Log(elaspedtime);
        if (elaspedtime.TotalMinutes > 300.0f)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// On resume, starts an analytics session and, if the session has timed out, shows a required
    /// dialog that returns to the title. On pause, ends the analytics session.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        Debug.Log("application pause " + pause);

        if (!pause)
        {
            IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.startSession();

            if (IsSessionTimeOver())
            {
                Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "長時間プレイしてなかったため、\nホームに戻ります。", Singleton<GlobalDataManager>.Instance.OnTitleMoveForDialogCallback, Dialog.Option.NECESSARY);
            }
        }
        else
        {
            IgaworksUnityAOS.IgaworksUnityPluginAOS.Common.endSession();
        }
    }
    #endregion
}
