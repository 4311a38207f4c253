/*
 * Prices gold costs for character and equipment upgrades from the gold master table, keyed by cost
 * type and grade; each public method fetches a base amount through GetApplyGold and returns or
 * scales it.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;

public class CashManager
{
    public CashManager()
    {
    }

    public int GetGoldForCharacterLvUp(ZZGameDefine.CharacterGrade grade, int chaLv, int equipCnt)
    {
        if (equipCnt == 0)
            return 0;

        int baseCnt = this.GetApplyGold(ZZGameDefine.ApplyGoldType.CharacterLvUp, (int)grade);
        if (baseCnt <= 0)
            return 0;

        // With base 1000, level 5 and 3 equips: 1000 + 500 + 3000 = 4500.
        return (baseCnt + (chaLv * 100)) + (equipCnt * baseCnt);
    }

    public int GetGoldForCharacterEvolution(ZZGameDefine.CharacterGrade grade, int evolutionCnt)
    {
        if (evolutionCnt == 0)
            return 0;

        int baseCnt = this.GetApplyGold(ZZGameDefine.ApplyGoldType.CharacterEvolution, (int)grade);
        if (baseCnt <= 0)
            return 0;

        return baseCnt * evolutionCnt;
    }

    public int GetGoldForEquipBuildUp(ZZGameDefine.EquipGrade grade, int equipLv)
    {
        int baseCnt = this.GetApplyGold(ZZGameDefine.ApplyGoldType.EquipBuildUp, (int)grade);
        if (baseCnt <= 0)
            return 0;

        int value = 500;
        double value2 = 1.5f;
        int value3 = 500;

        // With base 4 and level 1: 500 × (1 × 2)^1.5 ≈ 1414.2, plus 500 × 4 = 2000, floors to
        // 3414, then rounds down to a multiple of 500: 3000.
        double temp = value * Math.Pow(equipLv * Math.Sqrt(baseCnt), value2) + value3 * baseCnt;

        int buildUpGold = (int)Math.Floor(temp);

        int result = (buildUpGold / 500) * 500;

        return result;
    }

    public int GetGoldForEquipCombine()
    {
        return this.GetApplyGold(ZZGameDefine.ApplyGoldType.EquipCombine, 1);
    }

    public int GetGoldForEquipOff(ZZGameDefine.EquipGrade grade)
    {
        return this.GetApplyGold(ZZGameDefine.ApplyGoldType.EquipOff, (int)grade);
    }

    /// <summary>
    /// -1 means no row; callers that check baseCnt turn it into 0, but the combine and equip-off
    /// prices return it as is.
    /// </summary>
    private int GetApplyGold(ZZGameDefine.ApplyGoldType applyType, int grade)
    {
        ZZData_Gold goldMaster = ZZDataContainer.Instance.GoldList.FirstOrDefault(x => x.Key == (int)applyType && x.Grade == grade);
        return goldMaster != null ? goldMaster.Gold : -1;
    }
}
