/*
 * Turns a supporter record into a supporter entry, with a character built from its equipment, and
 * keeps the record so the friend flag can be updated later.
 */
using System;
using UnityEngine;

using System.Collections.Generic;

[Serializable]
public class ZZDP_Supporter
{
	public ZZData_Supporter Data;

	public int SupporterUserLevel { get; set; }
	public int SupporterId { get; private set; }
	public string SupporterNickName { get; private set; }
	public ZZDP_Character Card { get; private set; }
	public bool IsFriend { get; private set; }


	public ZZDP_Supporter (ZZData_Supporter f)
	{
		Data = f;
		SupporterUserLevel = f.supporterLevel;
		SupporterId = f.supporterId;
		SupporterNickName = f.supporterNickName;
		IsFriend = f.isFriend;

		var equipitems = new List<ZZDP_Equip>();

		// A null equipment list yields a character with no equipment.
		if (f.attachedEquips != null)
		{
			f.attachedEquips.ForEach(x =>
				{
					equipitems.Add(new ZZDP_Equip(x.equipId, x.equipApBase, x.equipHpBase, x.equipCrtBase, x.equipApFull, x.equipHpFull, x.equipCrtFull, x.equipLevel));
				});
		}

		Card = new ZZDP_Character(equipitems, f.characterId, f.chaLevel, f.chaEvolutionLevel);
	}

	/// <summary>
	/// Sets the flag on both the stored record and this object so the two stay the same.
	/// </summary>
	public void SetFriend()
	{
		Data.isFriend = true;
		IsFriend = true;
	}
}
