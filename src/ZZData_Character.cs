/*
 * Serializable row for one character: id, name, grade and element, min–max attack, critical and HP
 * ranges, a growth value, evolution and level caps, two descriptions and a balance type.
 */
using System;

[Serializable]
public class ZZData_Character
{
    public int CharacterId;
    public string Name;
    public int Grade;
    public int ElementType;
    public int AttackMin;
    public int AttackMax;
    public float CriticalMin;
    public float CriticalMax;
    public int HpMin;
    public int HpMax;
    public float GrowValue;
    public int MaxEvolutionCount;
    public int MaxLevel;
    public string Description1;
    public string Description2;
    public int BalanceType;
}
