/*
 * Pairs a mission's master row and reward row with the player's progress value and status.
 */
using UnityEngine;

public class ZZDP_Mission
{
    ZZData_Mission dataMission;

    public int DpMissionId { get { return dataMission.MissionId; } }
    public ZZGameDefine.MissionType DpMissionType { get { return (ZZGameDefine.MissionType)dataMission.MissionType; } }
    public int DpMissionTypePattern { get { return dataMission.MissionTypePattern; } }
    public int DpMissionRecordCategory { get { return dataMission.RecordCategory; } }
    public string DpMissionName { get { return dataMission.Name; } }
    public string DpMissionDescription { get { return dataMission.Description; } }
    public string DpMissionDescription2 { get { return dataMission.Description2; } }
    public int DpMissionConditionNum { get { return dataMission.ConditionNumber; } }
    public int DpMissionRewardId { get { return dataMission.RewardId; } }
    public int DpDispOrder { get { return dataMission.DispOrder; } }
    public string DpFromDate { get { return dataMission.FromDate; } }

    public int UserValue { get; private set; }
    public ZZGameDefine.MissionStatus MissionStatus { get; private set; }

    public int DpRewardId { get; private set; }
    public int DpRewardItemCategory { get; private set; }
    public int DpRewardItemId { get; private set; }
    public int DpRewardNum { get; private set; }

    public ZZDP_Mission(int missionId, int userValue, int userStatus)
    {
        // Progress and status are set even when the lookups fail.
        RefreshData(missionId);
        UserValue = userValue;
        MissionStatus = (ZZGameDefine.MissionStatus)userStatus;
    }

    private void RefreshData(int missionId)
    {
        dataMission = ZZDataContainer.Instance.missionList.Find(x => x.MissionId == missionId);
        if (dataMission == null)
        {
            Debug.LogError("could not find data Mission // mission id :" + missionId);
            return;
        }

        var missionReward = ZZDataContainer.Instance.missionRewardList.Find(x => x.RewardId == dataMission.RewardId);
        // With no reward row, the four reward properties stay 0.
        if (missionReward == null)
        {
            Debug.LogError("could not find data mission reward // mission id : " + dataMission.MissionId);
            return;
        }

        DpRewardId = missionReward.RewardId;
        DpRewardItemCategory = missionReward.ItemCategory;
        DpRewardItemId = missionReward.RewardItemId;
        DpRewardNum = missionReward.RewardNum;
    }
}
