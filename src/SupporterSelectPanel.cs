/*
 * Lets the player pick a supporter before battle. SupporterSelectPanel fills its grid with one
 * SupporterScrollItem per entry in the user's supporter list, adding one item per frame. Each item
 * sends a tap back to OnSelectSupporter and opens a character info dialog on a long touch.
 * SetBattleReadyPanel must run before a selection, which builds a new supporter from the chosen
 * one's Data and hands it to that panel.
 */
using UnityEngine;
using System.Collections;

public class SupporterScrollItem : MonoBehaviour 
{
	public UILabel nickLabel;
	public UILabel skillLabel;
	public UILabel skillDescLabel;
	public GameObject friendMark;
	public UISprite skillIcon;
	public CardIcon cardIcon;
	
	private ZZDP_Supporter supporter;
	private SupporterSelectPanel parentPanel;
	
	public void InitSupporterScrollItem(int index, SupporterSelectPanel _parentPanel, ZZDP_Supporter _supporter)
	{
		// The index starts at 1, so names run "supporter_item_1", "supporter_item_2" and so on.
		gameObject.name = "supporter_item_" + index;
		parentPanel = _parentPanel;
		supporter = _supporter;

		nickLabel.text = supporter.SupporterNickName;
		skillLabel.text = supporter.Card.ActiveSkill.SkillName;
		skillDescLabel.text = supporter.Card.ActiveSkill.SkillDesc;
		skillIcon.spriteName = ProjectCUtil.GetSkillTypeIconName (supporter.Card.ActiveSkill.SkillType);

		if (supporter.IsFriend)
		{
			friendMark.SetActive(true);
		} 
		else 
		{
			friendMark.SetActive(false);
		}
		
		cardIcon.SetCardIcon(supporter.Card);
	}
	
	void OnClick()
	{
		parentPanel.OnSelectSupporter(supporter);
	}

	void OnLongTouch()
	{
		if (supporter != null)
		{
			GameObject dialog = (GameObject)Singleton<DialogManager>.Instance.AddDialog("CharacterInfoDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
			dialog.GetComponent<CharacterInfoDlg>().InitCharacterInfoDlg(supporter.Card);
		}
	}	
}

public class SupporterSelectPanel : TweenAnimatorBasePanel
{
	public UIGrid grid;
	public GameObject prefab;

	private BattleReadyPanel battleReadyPanel;

	public void SetBattleReadyPanel(BattleReadyPanel _panel)
	{
		battleReadyPanel = _panel;
	}
	
	// Use this for initialization
	protected override void OnShowPanel () 
	{
		StartCoroutine(LoadSupporterScrollView());
	}
	
	/// <summary>
	/// Old items are removed first, then one item is added per frame through yield return null,
	/// with the grid repositioned after each item.
	/// </summary>
	IEnumerator LoadSupporterScrollView()
	{
		
		//既存アイテムを削除
		for(int i = 0; i < grid.transform.childCount; ++i)
		{
			Destroy(grid.transform.GetChild(i).gameObject);
		}

		int index = 1;
		foreach(ZZDP_Supporter supporter in Singleton<UserinfoManager>.Instance.SupporterList)
		{
			GameObject ob = NGUITools.AddChild(grid.gameObject, prefab);
			
			SupporterScrollItem item = ob.GetComponent<SupporterScrollItem>();
			item.InitSupporterScrollItem(index++, this, supporter);
			
			grid.repositionNow = true;
			
			yield return null;
		}
		
		grid.repositionNow = true;
	}
	
	public void OnSelectSupporter(ZZDP_Supporter supporter)
	{
		if (battleReadyPanel == null) {
			Debug.LogError ("battlereadypanel is null.");
		}

		// The 0.5 status penalty applies only when the rebuilt supporter is not a friend, and that
		// rebuilt supporter is what the battle receives.
		ZZDP_Supporter copySupporter = new ZZDP_Supporter (supporter.Data);

		// フレンドじゃ無い場合、全ステータスが0.5倍になる
		if (copySupporter.IsFriend == false) {
			copySupporter.Card.SetStatusPenalty (0.5f);
		}

		Singleton<GlobalDataManager>.Instance.SupporterForBattle =
			 copySupporter;

		battleReadyPanel.InitBattleReadyPanel(Singleton<QuestMainSceneManager>.Instance, copySupporter);

		HidePanel(battleReadyPanel);
	}

	protected override void OnBackComplete ()
	{
		for(int i = 0; i < grid.transform.childCount; ++i)
		{
			Destroy(grid.transform.GetChild(i).gameObject);
		}
	}
}
