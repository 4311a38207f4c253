/*
 * Serializable data row pairing a level with its needed exp.
 */
using System;

[Serializable]
public class ZZData_CharacterBuildUp
{
    public int Level;
    public int NeedExp;
}
