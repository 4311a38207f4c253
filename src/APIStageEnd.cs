/*
 * Response data for ending a stage. It carries the user's new level, experience, sunstone and
 * gold, the last stage reached and whether the map was cleared. It also holds the rewards, which
 * nest RewardItem and LastStageInfo records. Lists and nested objects start as null, so readers
 * must check for null when they are absent.
 */
using System.Collections.Generic;

public class APIStageEndRes : APIResponse
{
	public int userLevel = 0;
	public int userExp = 0;
	public int currentUserSunstone = 0;
	public int maxSunstone = 0;
	public int currentUserGold = 0;

	public LastStageInfo userLastStageInfo = null;
	public bool isClearMap = false;
	public RewardItem rewardForClearMap = null;

	public List<RewardItem> rewardItemList = null;
	public List<RewardItem> rewardItemsForUserLevelup = null;

	public APIStageEndRes()
	{}
}

/// <summary>
/// Equipment stats come in base and full pairs, where crit is a float and attack and hp are ints.
/// </summary>
[System.Serializable]
public class RewardItem
{
    public int rewardItemId = 0;
    public int rewardItemCategory = 0;
    public int rewardItemNum = 0;
    public long userInvenUniqueId = 0;
    public int evolutionRank = 0;
    public int equipLevel = 0;
    public int equipAttackBase = 0;
    public int equipHpBase = 0;
    public float equipCrtBase = 0;
    public int equipAttackFull = 0;
    public int equipHpFull = 0;
    public float equipCrtFull = 0;
}

[System.Serializable]
public class LastStageInfo
{
    public int mapId = 1;
    public int stageId = 1;
    public bool isEndOfMap = false;
}
