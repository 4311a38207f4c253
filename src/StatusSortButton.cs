/*
 * On click, plays the button sound and passes this button's inspector-set sort type to its
 * StatusSortDlg.
 */
using UnityEngine;

public class StatusSortButton : MonoBehaviour 
{
	public ZZGameDefine.ViewOrderBy sortType;
	public StatusSortDlg parentPanel;
	
	void OnClick()
	{
		Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click");
		parentPanel.OnClickSortButton(sortType);
	}
}
