using UnityEngine;

/***
    스테이지에서 보상 아이템을 표시하고 전달해주는

    ex ) 강화석, 알, 진화석         

***/

public class ZZDP_StageRewardItem
{
    public ZZDP_StageRewardItem()
    {
    }

    public int RewardItemGroupId
    {
        get;
        set;
    }

    public int RewardItemCategory
    {
        get;
        set;
    }

    public int RewardItemId
    {
        get;
        set;
    }

    public int RewardItemNum
    {
        get;
        set;
    }
}
