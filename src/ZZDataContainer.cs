/*
 * Keeps the master data lists in one MonoBehaviour and, through DataSetting, builds dictionary
 * indexes from them for lookup by id. Callers reach it through the static Instance property, which
 * finds or creates the container. The lists must be filled before DataSetting runs, because the
 * indexes copy only what the lists hold at that moment. If a list changes later, DataSetting must
 * run again or the dictionaries stay stale. The common-value getters read only dicCommonValue, so
 * they return their defaults until DataSetting has run.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Scene-held holder of the master tables plus lookup indexes built from them by DataSetting.
/// </summary>
public class ZZDataContainer : MonoBehaviour
{
    /// <summary>
    /// These lists are public so other code can fill them; inside this class they are only read, by
    /// DataSetting.
    /// </summary>
    public List<ZZData_Character> characterList = new List<ZZData_Character>();
    public List<ZZData_CharacterSkillType> characterSkillTypeMaster = new List<ZZData_CharacterSkillType>();
    public List<ZZData_CharacterEvent> characterEventList = new List<ZZData_CharacterEvent>();
    public List<ZZData_BulletSkill> bulletSkillList = new List<ZZData_BulletSkill>();
    public List<ZZData_BuffSkill> buffSkillList = new List<ZZData_BuffSkill>();
    public List<ZZData_Monster> monsterList = new List<ZZData_Monster>();
    public List<ZZData_MonsterFormation> monsterFormationList = new List<ZZData_MonsterFormation>();
    public List<ZZData_MonsterSummon> monsterSummonList = new List<ZZData_MonsterSummon>();
    public List<ZZData_QuestMap> questMapList = new List<ZZData_QuestMap>();
    public List<ZZData_QuestStage> questStageList = new List<ZZData_QuestStage>();
    public List<ZZData_Item> itemList = new List<ZZData_Item>();
    public List<ZZData_Mission> missionList = new List<ZZData_Mission>();
    public List<ZZData_MissionReward> missionRewardList = new List<ZZData_MissionReward>();
    public List<ZZData_QuizCategory> quizCategory = new List<ZZData_QuizCategory>();
    public List<ZZData_QuizBoss> quizBossList = new List<ZZData_QuizBoss>();
    public List<ZZData_QuizBoss> quizBossNormalList = new List<ZZData_QuizBoss>();
    public List<ZZData_Quiz> quizListForMiniGame = new List<ZZData_Quiz>();
    public List<ZZData_StageEvent> stageEvent = new List<ZZData_StageEvent>();
    public List<ZZData_MultiStageEvent> multiStageEvent = new List<ZZData_MultiStageEvent>();
    public List<ZZData_Equip> equipList = new List<ZZData_Equip>();
    public List<ZZData_EquipBuildUp> equipBuildUpList = new List<ZZData_EquipBuildUp>();
    public List<ZZData_CharacterSkill> CharacterSkillList = new List<ZZData_CharacterSkill>();
    public List<ZZData_CharacterBuildUp> CharacterBuildUpList = new List<ZZData_CharacterBuildUp>();
    public List<ZZData_CharacterEvolution> CharacterEvolutionList = new List<ZZData_CharacterEvolution>();
    public List<ZZData_Gold> GoldList = new List<ZZData_Gold>();
    public List<ZZData_CommonValue> commonValueList = new List<ZZData_CommonValue>();
    public List<ZZData_EquipSkill> equipSkillList = new List<ZZData_EquipSkill>();
    public List<ZZData_UserLevel> userLevelList = new List<ZZData_UserLevel>();

    public List<ZZData_BattleCombo> battleComboList = new List<ZZData_BattleCombo>();

    /// <summary>
    /// The dictionaries are derived data: DataSetting clears them and refills them from the lists,
    /// so any entries added to them directly are lost on the next call.
    /// </summary>
    public Dictionary<int, List<ZZData_MonsterFormation>> dicMonsterFormationList = new Dictionary<int, List<ZZData_MonsterFormation>>();
    /// <summary>
    /// Unlike dicMonsterList, which stores the raw rows, this index holds a new ZZDP_MonsterSummon
    /// built from each summon row.
    /// </summary>
    public Dictionary<int, ZZDP_MonsterSummon> dicMonsterSummonList = new Dictionary<int, ZZDP_MonsterSummon>();
    public Dictionary<int, ZZData_Monster> dicMonsterList = new Dictionary<int, ZZData_Monster>();
    public Dictionary<ZZGameDefine.ZZDATA_COMMON_VALUE_KEY, ZZData_CommonValue> dicCommonValue = new Dictionary<ZZGameDefine.ZZDATA_COMMON_VALUE_KEY, ZZData_CommonValue>();

    /// <summary>
    /// Keyed by the base skill id with the last digit set to zero, each entry's list holds every
    /// level row of that skill, in list order.
    /// </summary>
    public Dictionary<int, List<ZZData_BulletSkill>> dicCharacterBulletSkillList = new Dictionary<int, List<ZZData_BulletSkill>>();
    public Dictionary<int, List<ZZData_BulletSkill>> dicMonsterBulletSkillList = new Dictionary<int, List<ZZData_BulletSkill>>();

    public List<ZZData_Tutorial> tutorialList = new List<ZZData_Tutorial>();
    public List<ZZData_StoryTalk> storyTalkList = new List<ZZData_StoryTalk>();
    public List<ZZData_BadWord> badWorldList = new List<ZZData_BadWord>();

    private static ZZDataContainer instance = null;
    /// <summary>
    /// Uses the object in the scene if present; otherwise instantiates the "ZZDataContainer" prefab
    /// from Resources and keeps it across scene loads.
    /// </summary>
    public static ZZDataContainer Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(ZZDataContainer)) as ZZDataContainer;
                if (instance == null)
                {
                    GameObject containerPrefab = Resources.Load<GameObject>("ZZDataContainer");
                    GameObject container = Instantiate(containerPrefab) as GameObject;
                    instance = container.GetComponent<ZZDataContainer>();
                    // Only a container created from the prefab is marked here. A container found
                    // in the scene is not marked and goes away with its scene. Unity's overloaded
                    // null check then makes instance compare equal to null, so the next call
                    // searches again.
                    DontDestroyOnLoad(container);
                }
            }
            return instance;
        }
    }

    private void Awake()
    {
    }

    void OnApplicationQuit()
    {
        // Cleared on quit so a stale reference to the destroyed object is not reused.
        instance = null;
    }

    /// <summary>
    /// Rebuilds every index from the lists; call it after the lists are loaded. Dictionary.Add
    /// throws on a duplicate summon id, common id or monster id.
    /// </summary>
    public void DataSetting()
    {
        // Clearing first makes DataSetting safe to call again. Without it, the Add calls below
        // would throw on a second call for keys that are already present.
        dicMonsterFormationList.Clear();
        dicMonsterSummonList.Clear();
        dicMonsterList.Clear();
        dicCommonValue.Clear();
        dicMonsterBulletSkillList.Clear();
        dicCharacterBulletSkillList.Clear();

        foreach (var monsterSummon in monsterSummonList)
        {
            dicMonsterSummonList.Add(monsterSummon.summonId, new ZZDP_MonsterSummon(monsterSummon));
        }

        // Several rows can share a FormationId, so rows with the same id are grouped into one list
        // in their original order. For example, three rows with id 5 become one entry holding
        // three rows.
        foreach (var formation in monsterFormationList)
        {
            if (dicMonsterFormationList.ContainsKey(formation.FormationId) == false)
            {
                dicMonsterFormationList.Add(formation.FormationId, new List<ZZData_MonsterFormation>());
            }
            dicMonsterFormationList[formation.FormationId].Add(formation);
        }

        foreach (var commonValue in commonValueList)
        {
            // The cast does not check the value; a CommonId with no named enum member is still
            // stored under that number.
            dicCommonValue.Add((ZZGameDefine.ZZDATA_COMMON_VALUE_KEY)commonValue.CommonId, commonValue);
        }

        foreach (var monster in monsterList)
        {
            dicMonsterList.Add(monster.MonsterId, monster);
        }

        foreach (var bullet in bulletSkillList)
        {
            // Strips the last digit to group skill levels under one base id. For example, 1234
            // maps to 1230.
            int bulletId = bullet.SkillId - (bullet.SkillId % 10);
            // Any owner other than MONSTER is indexed as a character skill.
            if (bullet.SkillOwner == (int)ZZGameDefine.SkillOwner.MONSTER)
            {
                if (dicMonsterBulletSkillList.ContainsKey(bulletId) == false)
                {
                    dicMonsterBulletSkillList.Add(bulletId, new List<ZZData_BulletSkill>());
                }

                dicMonsterBulletSkillList[bulletId].Add(bullet);
            }
            else
            {
                if (dicCharacterBulletSkillList.ContainsKey(bulletId) == false)
                {
                    dicCharacterBulletSkillList.Add(bulletId, new List<ZZData_BulletSkill>());
                }

                dicCharacterBulletSkillList[bulletId].Add(bullet);
            }
        }
    }

    public int GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY key)
    {
        // A missing key, or a value that is not an integer, yields 0, so 0 cannot be told apart
        // from absence.
        if (dicCommonValue.ContainsKey(key) == false) { return 0; }

        int resultValue = 0;
        // On a failed parse TryParse sets resultValue to 0. Integer parsing rejects fractions, so
        // "12" gives 12 but "12.5" gives 0.
        int.TryParse(dicCommonValue[key].CommonValue, out resultValue);
        return resultValue;
    }

    public string GetCommonValueString(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY key)
    {
        // A missing key returns an empty string, not null.
        if (dicCommonValue.ContainsKey(key) == false) { return string.Empty; }
        return dicCommonValue[key].CommonValue;
    }
}
