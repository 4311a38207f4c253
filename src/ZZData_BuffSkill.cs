/*
 * Serializable skill row that extends ZZData_Skill with three integer buff fields.
 */
using System;

[Serializable]
public class ZZData_BuffSkill : ZZData_Skill
{

	public int BuffType;
	public int ActiveTime;
	public int ApplyType;

}
