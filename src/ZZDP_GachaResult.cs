/*
 * Holds gacha result types: an empty result class and a gacha equipment record that copies its ids
 * and stats from the data object.
 */
using UnityEngine;


[System.Serializable]
public class ZZDP_GachaResult
{
    public ZZDP_GachaResult()
    {
    }
}

[System.Serializable]
public class ZZDP_GachaEquip
{
    public int EquipId { get; private set; }
	public int EquipAp { get; private set; }
	public int EquipHp { get; private set; }
	/// <summary>
	/// Critical is stored here as an int, unlike the float used by ZZDP_Equip.
	/// </summary>
	public int EquipCrt { get; private set; }
	public int CardId { get; private set; }
	public ZZDP_GachaEquip(ZZData_GachaEquip ge)
	{
		EquipId = ge.EquipId;
		EquipAp = ge.EquipAp;
		EquipHp = ge.EquipHp;
		EquipCrt = ge.EquipCrt;
		CardId = ge.CardId;
	}
}
