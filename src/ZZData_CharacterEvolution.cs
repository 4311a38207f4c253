/*
 * Serializable row keyed by grade, evolution count and element type, listing five condition item
 * ids, each paired with the count field of the same number.
 */
using System;

[Serializable]
public class ZZData_CharacterEvolution
{
    public int Grade;
    public int EvolutionCount;
    public int ElementType;
    public int ConditionItemId1;
    public int ConditionItemId2;
    public int ConditionItemId3;
    public int ConditionItemId4;
    public int ConditionItemId5;
    public int ConditionItemCount1;
    public int ConditionItemCount2;
    public int ConditionItemCount3;
    public int ConditionItemCount4;
    public int ConditionItemCount5;
}
