/*
 * Serializable row linking a grade and character id to a base evolution count.
 */
using System;

[Serializable]
public class ZZData_CharacterEvent
{
    public int Grade;
    public int CharacterId;
    public int BaseEvolutionCount;
}
