/*
 * Holds the fixed set of material slots and moves selections into and out of them in slot order.
 */
using UnityEngine;

using System.Collections.Generic;
using ZZDefinition;

public class CardBuildUpMaterialContainer : MonoBehaviour
{
	public CardBuildUpMaterialItem[] materialItemList;

	/// <summary>
	/// Clears every slot, then fills them in list order; items past the last slot are skipped.
	/// </summary>
	public void SetMaterialList(List<ZZDP_UserEquip> selectitemList)
	{
		ClearMaterial();
		
		int index = 0;
		foreach (ZZDP_UserEquip equip in selectitemList)
		{
			if(materialItemList.Length <= index)
			{
				continue;
			}
			
			materialItemList[index].SetMaterialItem(equip);
			index++;
		}
	}

	public void ClearMaterial()
	{
		foreach (CardBuildUpMaterialItem item in materialItemList)
		{
			item.Clear();
		}
	}
	
	public void ShowTip(bool bShow)
	{
		foreach (CardBuildUpMaterialItem item in materialItemList)
		{
			item.ShowTip(bShow);
		}
	}
	
	/// <summary>
	/// Returns a new list of the filled slots' data; its count drives the gold cost and animation
	/// trigger.
	/// </summary>
	public List<ZZDP_UserEquip> GetMaterialItemList()
	{
		List<ZZDP_UserEquip> tempList = new List<ZZDP_UserEquip>();
		foreach (CardBuildUpMaterialItem item in materialItemList)
		{
			if(item.GetData() != null)
			{
				tempList.Add(item.GetData());
			}
		}
		return tempList;
	}
}
