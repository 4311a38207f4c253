/*
 * One row of the mission list, showing a mission's name, its description with progress, an
 * optional second description and the reward icon and count. The reward button's state follows the
 * mission status. InitMissionDlgItem must run before a click, because it stores the MissionDlg
 * that clicks are sent to.
 */
using UnityEngine;

public class MissionDlgItem : MonoBehaviour 
{
	public UILabel desc;
	public UILabel title;
	public UISprite itemIcon;
	public UISprite frameIcon;
	
	private ZZDP_Mission data;
	private MissionDlg parentPanel;
	public UIButton rewardButton;
	
	public UILabel countLabel;
	
	public GameObject clearMark;
	public UILabel desc2;
	
	
	public ZZDP_Mission GetData()
	{
		return data;
	}
	
	/// <summary>
	/// MISSION_ING and MISSION_REWARDED turn off the button's collider so taps are ignored, and
	/// MISSION_COMPLETE turns it on; any other status changes nothing.
	/// </summary>
	public void SetMissionState(ZZGameDefine.MissionStatus state )
	{
		switch( state )
		{
		case ZZGameDefine.MissionStatus.MISSION_ING:
			rewardButton.collider2D.enabled = false;
			break;
		case ZZGameDefine.MissionStatus.MISSION_COMPLETE:
			rewardButton.collider2D.enabled = true;
			rewardButton.SetState(UIButtonColor.State.Normal,true);
			break;
		case ZZGameDefine.MissionStatus.MISSION_REWARDED:
			rewardButton.collider2D.enabled = false;
			rewardButton.SetState(UIButtonColor.State.Disabled,true);
			clearMark.SetActive(true);
			break;
		}
	}
	
	public void InitMissionDlgItem( MissionDlg parent, ZZDP_Mission userMission )
	{
		data = userMission;
		
		title.text = data.DpMissionName;
		
		// Progress is capped at the condition: with UserValue 7 and a condition of 5, the row
		// shows 5/5.
		int prograssvalue = data.UserValue > data.DpMissionConditionNum ? data.DpMissionConditionNum : data.UserValue;
		// DpMissionDescription is used as a format string, with the condition number filling {0}.
		desc.text = string.Format(data.DpMissionDescription,data.DpMissionConditionNum) + "\n" + string.Format("{0}/{1}",prograssvalue , data.DpMissionConditionNum ) ;
		if(string.IsNullOrEmpty(data.DpMissionDescription2) )
		{
			desc2.text = string.Empty;
		}
		else
		{
			desc2.text = data.DpMissionDescription2;
		}

		ProjectCUtil.SetItemCategoryInfo( data.DpRewardItemCategory, data.DpRewardItemId,1,itemIcon,frameIcon,null,null,null );

		itemIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
		itemIcon.width = 70;
		// The icon was set up with a quantity of 1, so the count appears here, and only when it is
		// above 1.
		if( data.DpRewardNum > 1 )
		{
			countLabel.text = data.DpRewardNum.ToString();
		}
		else
		{
			countLabel.text = string.Empty;
		}
		parentPanel = parent;
		SetMissionState(data.MissionStatus);
	}

	public void OnClickReward()
	{
		parentPanel.OnRewardClick(this);
	}
}
