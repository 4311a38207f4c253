/*
 * One cell of the card inventory grid. It keeps a user-deck entry, draws it through a card icon
 * built once from the UI/characterIcon prefab and then reused, and shows a mark on cards equipped
 * in any team deck. Clicks go to the parent handler and long touches open a CharacterInfoDlg.
 * UpdateCard re-reads the entry from the user's card list by UserDeckIndex.
 */
using UnityEngine;

public class CardInventoryScrollItem : MonoBehaviour
{
	public GameObject equipMark;

	private ZZDP_UserDeck userDeck;

	private ICardInventoryEventHandler parentPanel;

	private CardIcon cardIcon;

	public void InitInventoryCardItem(int index, ICardInventoryEventHandler parent, ZZDP_UserDeck data)
	{
		parentPanel = parent;
		userDeck = data;
		gameObject.name = "CardInventoryScrollItem" + index;

		// The icon is added only on first use, so re-initialising a recycled cell does not stack
		// extra icons.
		if (cardIcon == null)
		{
			cardIcon = NGUITools.AddChild(gameObject, Resources.Load("UI/characterIcon") as GameObject).GetComponent<CardIcon>();
		}

		cardIcon.SetCardIcon(data.Card);

		if (Singleton<UserinfoManager>.Instance.TeamDeckHelper.GetEquipDeckByAllTeamDeck().Contains(data.UserDeckIndex))
		{
			equipMark.SetActive(true);
		}
		else
		{
			equipMark.SetActive(false);
		}
	}

	public ZZDP_UserDeck GetData()
	{
		return userDeck;
	}

	public void UpdateCard()
	{
		if (userDeck == null)
		{
			return;
		}

		// The held object is replaced by the entry in HasCards with the same index. If none is
		// found, the error is logged and the cell keeps its old data and icon.
		var targetData = Singleton<UserinfoManager>.Instance.HasCards.Find(x => x.UserDeckIndex == userDeck.UserDeckIndex);

		if (targetData == null)
		{
			Debug.LogError("not found userdeck : " + userDeck.UserDeckIndex);
			return;
		}

		userDeck = targetData;
		cardIcon.SetCardIcon(targetData.Card);

		if (Singleton<UserinfoManager>.Instance.TeamDeckHelper.GetEquipDeckByAllTeamDeck().Contains(targetData.UserDeckIndex))
		{
			equipMark.SetActive(true);
		}
		else
		{
			equipMark.SetActive(false);
		}
	}

	public void SetEmpty()
	{
		equipMark.SetActive(false);

		if (cardIcon == null)
		{
			cardIcon = NGUITools.AddChild(gameObject, Resources.Load("UI/characterIcon") as GameObject).GetComponent<CardIcon>();
		}

		cardIcon.SetEmpty();
	}

	public void OnClick()
	{
		if (parentPanel != null)
		{
			parentPanel.OnTargetCardClick(userDeck);
		}

		Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click");
	}

	void OnLongTouch()
	{
		if (userDeck == null)
		{
			return;
		}

		GameObject charInfo = Singleton<DialogManager>.Instance.AddDialog("CharacterInfoDlg", string.Empty, null, Dialog.Option.BLACK_MASK);

		charInfo.GetComponent<CharacterInfoDlg>().InitCharacterInfoDlg(userDeck);
	}
}
