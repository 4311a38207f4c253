/*
 * Serializable row mapping a character and evolution count to two skill ids and an image field.
 */
using System;


[Serializable]
public class ZZData_CharacterSkill
{
	public int CharacterId;
	public int EvolutionCount;
	public int SkillTypeNormalId;
	public int SkillTypeActiveId;
	public int CharacterImg;
}
