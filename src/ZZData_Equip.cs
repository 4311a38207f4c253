/*
 * Serializable row for one equipment item: id, type, grade, name and description, a growth value,
 * and base and full min–max ranges for attack, HP and critical. It also holds a skill id, a
 * material flag, base exp and a price.
 */
using System;

[Serializable]
public class ZZData_Equip
{
    public int EquipmentId;
    public int EquipmentType;
    public int Grade;
    public string Name;
    public string Description;
    public float GrowValue;
    public int BaseAttackMin;
    public int BaseAttackMax;
    public int FullAttackMin;
    public int FullAttackMax;
    public int BaseHpMin;
    public int BaseHpMax;
    public int FullHpMin;
    public int FullHpMax;
    public float BaseCriticalMin;
    public float BaseCriticalMax;
    public float FullCriticalMin;
    public float FullCriticalMax;
    public int SkillId;
    public bool IsMaterial;
    public int BaseExp;
    public int Price;
}
