/*
 * Sets up one day cell of a login bonus list from a DailyLoginRewardItem and a STATE. It shows the
 * day number, the reward icon and count, and a get mark. For the current day the mark starts
 * hidden, a sound plays, and the mark then appears with its TweenScale enabled, so the reward
 * looks stamped.
 */
using UnityEngine;

public class LoginBonusItem : MonoBehaviour {

	public UILabel countLabel;
	public UILabel dayLabel;
	public UISprite	iconSprite;
	public GameObject getMark;
	public RareGradeObject rareObject;		// レアリティにより変化するパーツを処理
	
	private DailyLoginRewardItem data;
	
	public enum STATE
	{
		REWARDED,
		REWARD_CURRENT,
		NOT_YET,
	}
	
	public void InitLoginBonusItem(DailyLoginRewardItem item,STATE state)
	{
		data = item;
		countLabel.text = string.Empty;
		dayLabel.text = data.loginCount.ToString();
		ProjectCUtil.SetItemCategoryInfo( data.itemCategory, data.itemId , data.itemNum, iconSprite, null,null,  countLabel ,rareObject);
		iconSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
		iconSprite.width = 70;
		
		switch( state )
		{
		case STATE.REWARD_CURRENT:
			getMark.GetComponent<TweenScale>().enabled = true;
			getMark.SetActive(false);

			// Invoke finds these methods by their name strings, so renaming InvokeRewardSound or
			// InvokeRewardEnable silently stops them; the mark appears half a second after the
			// sound.
			Invoke("InvokeRewardSound",1.0f);
			Invoke("InvokeRewardEnable",1.5f);
			break;
		case STATE.REWARDED:
			getMark.GetComponent<TweenScale>().enabled = false;
			getMark.SetActive(true);
			break;
		case STATE.NOT_YET:
			getMark.SetActive(false);
			break;
		}
	}
	
	void InvokeRewardSound()
	{
		Singleton<SoundManager>.Instance.PlayEffect("UI/ui_gradeup");
	}
	
	void InvokeRewardEnable()
	{
		getMark.SetActive(true);
	}
	
	void OnClick()
	{
		Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click");
	}
}
