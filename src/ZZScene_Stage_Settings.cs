/*
 * Serializable setting classes that Unity shows in the inspector. ZZScene_Stage_Data holds default
 * quiz delays, background moving speeds and the player attack delay. Test_Character_Setting groups
 * test characters by slot, each with its own equipment list, plus test flags, a forced skill type
 * and map and stage indexes.
 */
using UnityEngine;

[System.Serializable]
public class ZZScene_Stage_Data
{
	public float	QuizCorrectDelay 	= 2.0f;
	public float	QuizIncorrectDelay 	= 2.0f;

	public float	BgMovingStartSpeed	= 2.0f;
	public float	BgMovingCategorySpeed= 0.5f;
	public float	BgMovingActionSpeed	= 0.3f;
	public float	BgMovingBossSpeed	= 0.15f;

	public float	PlayerAttackDelay	= 0.35f;

}

[System.Serializable]
public class Test_Character_Setting
{
	public Test_Character	support;
	public Test_Character	left;
	public Test_Character	center;
	public Test_Character	right;
	public Test_Character	friend;
	public bool	QuizAnswerMarsterMode;
	public bool	isMulti;

	public bool	bForceSkillTest = false;
	public int forceSkillTypeId = 0;


	/// <summary>
	/// Both indexes default to 1.
	/// </summary>
	public int	mapIndex = 1;
	public int	stageIndex = 1;

	public bool bForceIncorrect = false;
	public bool bLastWave = false;


}





[System.Serializable]
public class Test_Character
{
	public int	id;
	public int	level = 1;
	public int	evolutionCount;
	public Test_CharacterEquip[] equipList;
}

[System.Serializable]
public class Test_CharacterEquip
{
	public int	id;
	public int	level = 1;
}
