/*
 * Shows an NPC supporter's nickname, card icon and active skill name, description and type icon.
 * The Card and its ActiveSkill are used directly, so neither may be null.
 */
using UnityEngine;

public class NpcSupporterInfoDlg : DialogBase
{
	public UILabel nickLabel;
	public UILabel skillLabel;
	public UILabel skillDescLabel;
	public CardIcon cardIcon;
	public UISprite skillIcon;
	
	public void InitNpcSupporterInfo( ZZDP_Supporter supporter )
	{
		nickLabel.text = supporter.SupporterNickName;
		skillLabel.text = supporter.Card.ActiveSkill.SkillName;
		skillDescLabel.text = supporter.Card.ActiveSkill.SkillDesc;
		
		cardIcon.SetCardIcon(supporter.Card);
		skillIcon.spriteName = ProjectCUtil.GetSkillTypeIconName(supporter.Card.ActiveSkill.SkillType);
	}
}
