/*
 * Offers two NPC supporters for a multiplayer quest. Each pick or info button plays a click sound,
 * reads that NPC's character id from common values and wraps a locally built supporter record in
 * ZZDP_Supporter. Picking hands it to the battle-ready panel and then calls HidePanel with that
 * panel, while info opens an NpcSupporterInfoDlg with it.
 */
using UnityEngine;
using Spine;
using System.Collections.Generic;


public class MultiQuestSupporterSelectPanel : TweenAnimatorBasePanel
{
	


	public void OnClickNpc1()
	{
		Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click");
		// The NPC 1 and NPC 2 handlers differ only in which common-value key supplies the
		// character id.
		int charId = ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.NPC_1_SUPPORT_CHARACTER_ID);
		ZZDP_Supporter npcSupporter = new ZZDP_Supporter(CreateSupporterData(charId));
		Singleton<MultiQuestSceneManager>.Instance.battleReadyPanel.InitBattleReadyPanel(Singleton<MultiQuestSceneManager>.Instance, npcSupporter);
		this.HidePanel(Singleton<MultiQuestSceneManager>.Instance.battleReadyPanel);
	}
	
	public void OnClickNpc2()
	{
		Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click");
		int charId = ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.NPC_2_SUPPORT_CHARACTER_ID);
		ZZDP_Supporter npcSupporter = new ZZDP_Supporter(CreateSupporterData(charId));
		Singleton<MultiQuestSceneManager>.Instance.battleReadyPanel.InitBattleReadyPanel(Singleton<MultiQuestSceneManager>.Instance, npcSupporter);
		this.HidePanel(Singleton<MultiQuestSceneManager>.Instance.battleReadyPanel);
	}

	public void OnClickInfoNpc1()
	{
		Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click");
		int charId = ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.NPC_1_SUPPORT_CHARACTER_ID);
		ZZDP_Supporter npcSupporter = new ZZDP_Supporter(CreateSupporterData(charId));
		Singleton<DialogManager>.Instance.AddDialog("NpcSupporterInfoDlg", string.Empty, null, Dialog.Option.NONE)
			.GetComponent<NpcSupporterInfoDlg>().InitNpcSupporterInfo(npcSupporter);
	}
	
	public void OnClickInfoNpc2()
	{
		Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click");
		int charId = ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.NPC_2_SUPPORT_CHARACTER_ID);
		ZZDP_Supporter npcSupporter = new ZZDP_Supporter(CreateSupporterData(charId));
		Singleton<DialogManager>.Instance.AddDialog("NpcSupporterInfoDlg", string.Empty, null, Dialog.Option.NONE)
			.GetComponent<NpcSupporterInfoDlg>().InitNpcSupporterInfo(npcSupporter);
	}


	private ZZData_Supporter CreateSupporterData(int characterId)
	{
		Debug.Log(characterId);
		// A throwaway character with no equipment, built only to read the display name from
		// Cha_Name.
		ZZDP_Character npcCharacter = new ZZDP_Character(new List<ZZDP_Equip> (),
		                                                 characterId, 1, 0);

		ZZData_Supporter tempData = new ZZData_Supporter();
		// Evolution is fixed at 0, the level is copied from the player's own level, and the NPC is
		// flagged as a friend; no server data is involved.
		tempData.chaEvolutionLevel = 0;
		tempData.characterId = characterId;
		tempData.chaLevel = Singleton<UserinfoManager>.Instance.Level;
		tempData.isFriend = true;
		tempData.supporterNickName = npcCharacter.Cha_Name;
		return tempData;
	}
}
