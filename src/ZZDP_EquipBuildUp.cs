/*
 * Finds the build-up requirement row for an equipment grade, build-up level and accessory flag,
 * then turns its five item-id and count column pairs into a list of condition items. Each
 * condition item remembers its slot number from 1 to 5 so callers can tell which column it came
 * from.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZZDP_EquipBuildUp
{
    ZZData_EquipBuildUp dataEquipBuildUp;

    public int EquipGrade { get { return dataEquipBuildUp.Grade; } }
    public int BuildUpLevel { get { return dataEquipBuildUp.EquipmentLevel; } }
    public bool IsAccessory { get { return dataEquipBuildUp.IsAccessory; } }

    public int ConditionItem1 { get { return dataEquipBuildUp.ConditionItemId1; } }
    public int ConditionItem2 { get { return dataEquipBuildUp.ConditionItemId2; } }
    public int ConditionItem3 { get { return dataEquipBuildUp.ConditionItemId3; } }
    public int ConditionItem4 { get { return dataEquipBuildUp.ConditionItemId4; } }
    public int ConditionItem5 { get { return dataEquipBuildUp.ConditionItemId5; } }

    public int ItemCnt1 { get { return dataEquipBuildUp.ConditionItemCount1; } }
    public int ItemCnt2 { get { return dataEquipBuildUp.ConditionItemCount2; } }
    public int ItemCnt3 { get { return dataEquipBuildUp.ConditionItemCount3; } }
    public int ItemCnt4 { get { return dataEquipBuildUp.ConditionItemCount4; } }
    public int ItemCnt5 { get { return dataEquipBuildUp.ConditionItemCount5; } }
    // --------------------------------------------

    private readonly List<EquipBuildupConditionItem> conItemList;
    public List<EquipBuildupConditionItem> ConItemList { get { return conItemList; } }

    // constructor ------------------------------

    public ZZDP_EquipBuildUp(int equipGrade, int buildUpLv, bool isAccessory)
    {
        // All three keys must match; an accessory and a non-accessory of the same grade and level
        // use different rows.
        dataEquipBuildUp = ZZDataContainer.Instance.equipBuildUpList.Find(x => x.Grade == equipGrade && x.EquipmentLevel == buildUpLv && x.IsAccessory == isAccessory);

        if (dataEquipBuildUp == null)
        {
            Debug.LogError(string.Format("could not find equipBuildUp data   grade:{0} lv: {1}", equipGrade, buildUpLv));
            // On a miss the list is never built and ConItemList stays null.
            return;
        }

        // Always five entries in slot order, including slots whose item id is 0.
        var temp = new List<EquipBuildupConditionItem>();
        temp.Add(new EquipBuildupConditionItem(ConditionItem1, ItemCnt1, 1));
        temp.Add(new EquipBuildupConditionItem(ConditionItem2, ItemCnt2, 2));
        temp.Add(new EquipBuildupConditionItem(ConditionItem3, ItemCnt3, 3));
        temp.Add(new EquipBuildupConditionItem(ConditionItem4, ItemCnt4, 4));
        temp.Add(new EquipBuildupConditionItem(ConditionItem5, ItemCnt5, 5));

        conItemList = temp;
    }
}

public class EquipBuildupConditionItem
{
    public int Index { get; private set; } // item index of Condition list
    public int ItemId { get; private set; }
    public int ItemCnt { get; private set; }

    public EquipBuildupConditionItem(int id, int cnt, int index)
    {
        ItemId = id;
        ItemCnt = cnt;
        Index = index;
    }

    /// <summary>
    /// Makes a separate object with the same id, count and slot.
    /// </summary>
    public EquipBuildupConditionItem(EquipBuildupConditionItem clone)
    {
        this.ItemId = clone.ItemId;
        this.ItemCnt = clone.ItemCnt;
        this.Index = clone.Index;
    }

}
