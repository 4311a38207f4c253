/*
 * Loads the evolution requirements for a character grade, element type and evolution count from
 * the evolution table. It exposes the row's fields and a list of its five item conditions.
 * EvolutionConditionItem is the small immutable record used for each condition.
 */
using System.Collections.Generic;

public class ZZDP_CharacterEvolution
{
    private ZZData_CharacterEvolution dataChaEvolution;

    /// <summary>
    /// This stays null when the constructor finds no matching row.
    /// </summary>
    private readonly List<EvolutionConditionItem> conItemList;

    public ZZDP_CharacterEvolution(int chaGrade, int chaType, int evolutionCnt)
    {
        dataChaEvolution =
            ZZDataContainer.Instance.CharacterEvolutionList.Find(
                x => x.Grade == chaGrade && x.ElementType == chaType && x.EvolutionCount == evolutionCnt);
        
        // On a miss the constructor logs and returns, so conItemList stays null and the row-backed
        // properties below rely on a match.
        if (dataChaEvolution == null)
        {
            UnityEngine.Debug.Log(string.Format("grade {0} evolcount {1}", chaGrade, evolutionCnt));
            UnityEngine.Debug.LogError("could not find character evolution data");
            return;
        }
        
        List<EvolutionConditionItem> tempConItemList = new List<EvolutionConditionItem>();
        
        // All five slots are added in order, with Index 1 to 5, whether or not a slot holds an
        // item; the properties below supply the ids and counts.
        tempConItemList.Add(new EvolutionConditionItem(ConditionItem1, ItemCnt1, 1));
        tempConItemList.Add(new EvolutionConditionItem(ConditionItem2, ItemCnt2, 2));
        tempConItemList.Add(new EvolutionConditionItem(ConditionItem3, ItemCnt3, 3));
        tempConItemList.Add(new EvolutionConditionItem(ConditionItem4, ItemCnt4, 4));
        tempConItemList.Add(new EvolutionConditionItem(ConditionItem5, ItemCnt5, 5));

        conItemList = tempConItemList;
    }

    public int ChaGrade
    {
        get { return dataChaEvolution.Grade; }
    }

    public int EvolutionCount
    {
        get { return dataChaEvolution.EvolutionCount; }
    }

    public int ChaType
    {
        get { return dataChaEvolution.ElementType; }
    }

    public int ConditionItem1
    {
        get { return dataChaEvolution.ConditionItemId1; }
    }

    public int ConditionItem2
    {
        get { return dataChaEvolution.ConditionItemId2; }
    }

    public int ConditionItem3
    {
        get { return dataChaEvolution.ConditionItemId3; }
    }

    public int ConditionItem4
    {
        get { return dataChaEvolution.ConditionItemId4; }
    }

    public int ConditionItem5
    {
        get { return dataChaEvolution.ConditionItemId5; }
    }

    public int ItemCnt1
    {
        get { return dataChaEvolution.ConditionItemCount1; }
    }

    public int ItemCnt2
    {
        get { return dataChaEvolution.ConditionItemCount2; }
    }

    public int ItemCnt3
    {
        get { return dataChaEvolution.ConditionItemCount3; }
    }

    public int ItemCnt4
    {
        get { return dataChaEvolution.ConditionItemCount4; }
    }

    public int ItemCnt5
    {
        get { return dataChaEvolution.ConditionItemCount5; }
    }

    public List<EvolutionConditionItem> ConItemList
    {
        get { return conItemList; }
    }
}

/// <summary>
/// Holds one required item: its id, the count needed and its 1-based slot in the evolution row. The
/// constructor sets each value once.
/// </summary>
public class EvolutionConditionItem
{
    public EvolutionConditionItem(int id, int cnt, int index)
    {
        ItemId = id;
        ItemCnt = cnt;
        Index = index;
    }

    public int Index { get; private set; }

    public int ItemId { get; private set; }

    public int ItemCnt { get; private set; }
}
