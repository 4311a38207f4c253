using System;
using LitJson;

/// <summary>
/// 사용자 장비 정보
/// </summary>
[System.Serializable]
public class ZZDP_UserEquip
{
    /// <summary>
    /// 장비 아이템 최대 증폭량
    /// </summary>
    public const int MaxLevel = 10;

    /// <summary>
    /// 장비 아이템 생성자
    /// </summary>
    /// <param name="userEquipIndex"></param>
    /// <param name="equipId"></param>
    /// <param name="isEquiped"></param>
    /// <param name="baseAp"></param>
    /// <param name="baseHp"></param>
    /// <param name="baseCrt"></param>
    /// <param name="fullAp"></param>
    /// <param name="fullHp"></param>
    /// <param name="fullCrt"></param>
    /// <param name="lv"></param>
    public ZZDP_UserEquip(long userEquipIndex, int equipId, bool isEquiped, int baseAp, int baseHp, float baseCrt, int fullAp, int fullHp, float fullCrt, int lv)
    {
        UserEquipIndex = userEquipIndex;
        Equip = new ZZDP_Equip(equipId, baseAp, baseHp, baseCrt, fullAp, fullHp, fullCrt ,lv);
        IsEquiped = isEquiped;
    }
    /// <summary>
    /// 장비 아템 생성자
    /// </summary>
    /// <param name="data">다운받은 데이터</param>
    public ZZDP_UserEquip(ZZData_UserEquip data)
    {
        UserEquipIndex = data.userEquipIndex;
        Equip = new ZZDP_Equip(data.equipId, data.equipAttackBase, data.equipHpBase, data.equipCrtBase, data.equipAttackFull, data.equipHpFull, data.equipCrtFull, data.equipLevel);
        IsEquiped = data.isEquiped;
    }

    public long UserEquipIndex { get; set; }

    /// <summary>
    /// 장비 아이템
    /// </summary>
    public ZZDP_Equip Equip
    {
        get;
        set;
    }

    public bool IsEquiped
    {
        get;
        set;
    }

    /// <summary>
    /// View state of the equipment list: hidden, not selectable, and whether the item's skill counts.
    /// </summary>
    public bool IgnoreView { get; set; }
    public bool IgnoreCheck { get; set; }
    public bool HaveSkill { get; set; }

    /// <summary>The enhancement level, shown as +N.</summary>
    public int DpPlusValue { get { return Equip.DpEquipLevel; } }
    public int Hp { get { return Equip.Hp; } }
    public int Ap { get { return Equip.Ap; } }
    public float Crt { get { return Equip.Crt; } }

    /// <summary>A real piece of equipment, which materials can be fed into; materials are not.</summary>
    public bool IsAttachFunctionItem()
    {
        return !Equip.DpIsMaterial;
    }

    public void UpdateData(ZZData_UserEquip data)
    {
        UserEquipIndex = data.userEquipIndex;
        Equip = new ZZDP_Equip(data.equipId, data.equipAttackBase, data.equipHpBase, data.equipCrtBase, data.equipAttackFull, data.equipHpFull, data.equipCrtFull, data.equipLevel);
        IsEquiped = data.isEquiped;
    }
}
