/*
 * Shows a small character card icon with NGUI sprites: portrait, element frame, type badge,
 * optional background, level label and rarity grade. The data can come from a deck entry, a
 * character or a multiplayer ranking row. The portrait atlas comes from AtlasManagerForNGUI, so
 * character atlases must be loaded for the image to resolve. The stored deckItem or characterItem
 * decides what a long touch opens, and the deck entry is checked first.
 */
using UnityEngine;
using System.Collections.Generic;

public class CardIcon : MonoBehaviour
{
	// main item
	public UILabel cardLevel;
	public UISprite cardImage;
	public UISprite cardFrame;
	public UISprite cardElement;
	public UISprite backgroundBg;

	public RareGradeObject rareOb;

	private ZZDP_UserDeck deckItem;
	private ZZDP_Character characterItem;

	public void SetCardIcon(ZZDP_UserDeck deck)
	{
		deckItem = deck;
		SetItem(deckItem.Card);
	}

	/// <summary>
	/// Clears both stored items, so a long touch on a ranking icon opens nothing. The image name
	/// comes from the skill row whose character id and evolution count both match.
	/// </summary>
	public void SetCardIcon(MultiRanking data)
	{
		deckItem = null;
		characterItem = null;

		ZZData_CharacterSkill skillData = ZZDataContainer.Instance.CharacterSkillList.Find(x => x.CharacterId == data.characterId && x.EvolutionCount == data.evolutionCnt);

		// Temporary character built only to derive frame, badge, background and grade. Its level
		// is not shown, since the label is hidden below.
		ZZDP_Character card = new ZZDP_Character(new List<ZZDP_Equip>(), data.characterId, 1, data.evolutionCnt);

		cardImage.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetCharacterIcon(skillData.CharacterImg.ToString());
		cardImage.spriteName = skillData.CharacterImg.ToString();
		// MakePixelPerfect sizes the sprite to its source, and the next lines then force a 105 by
		// 105 square.
		cardImage.MakePixelPerfect();
		cardImage.color = Color.white;

		cardImage.width = 105;
		cardImage.height = 105;

		cardFrame.gameObject.SetActive(true);
		cardFrame.spriteName = ProjectCUtil.GetCharacterFrameNameByElement(card.Cha_ElementType);
		cardFrame.MakePixelPerfect();

		cardElement.gameObject.SetActive(true);
		cardElement.spriteName = card.Cha_Type_Img;
		cardElement.width = 28;
		cardElement.height = 28;

		if (backgroundBg != null)
		{
			backgroundBg.gameObject.SetActive(true);
			backgroundBg.spriteName = ProjectCUtil.GetElementBgSmallSpriteName(card.Cha_ElementType);
		}

		cardLevel.text = string.Empty;
		cardLevel.gameObject.SetActive(false);

		rareOb.InitGrade(card.Cha_Grade, true);
	}

	/// <summary>
	/// Clearing deckItem makes the long touch open this character rather than a deck entry left
	/// from an earlier call.
	/// </summary>
	public void SetCardIcon(ZZDP_Character card)
	{
		deckItem = null;
		characterItem = card;
		SetItem(card);
	}

	public void HideLevelLabel()
	{
		cardLevel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Shared by the deck and character setters. It shows the level label, which the ranking setter
	/// hides.
	/// </summary>
	private void SetItem(ZZDP_Character card)
	{
		// Card
		cardFrame.gameObject.SetActive(true);
		cardElement.gameObject.SetActive(true);

		cardImage.color = Color.white;

		cardImage.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetCharacterIcon(card.Cha_Img);
		cardImage.spriteName = card.Cha_Img;
		cardImage.MakePixelPerfect();

		cardImage.width = 105;
		cardImage.height = 105;
		cardFrame.spriteName = ProjectCUtil.GetCharacterFrameNameByElement(card.Cha_ElementType);
		cardFrame.MakePixelPerfect();

		if (backgroundBg != null)
		{
			backgroundBg.gameObject.SetActive(true);
			backgroundBg.spriteName = ProjectCUtil.GetElementBgSmallSpriteName(card.Cha_ElementType);
		}

		cardElement.spriteName = card.Cha_Type_Img;
		cardElement.width = 28;
		cardElement.height = 28;

		cardLevel.gameObject.SetActive(true); ;
		cardLevel.text = string.Format("{0}", card.Cha_Level);

		rareOb.InitGrade(card.Cha_Grade, true);
	}

	/// <summary>
	/// Only deckItem is reset, so characterItem set earlier stays and a long touch can still open
	/// it.
	/// </summary>
	public void InitCardIcon()
	{
		deckItem = null;

		// card
		cardFrame.gameObject.SetActive(false);
		cardElement.gameObject.SetActive(false);
		cardLevel.text = string.Empty;
		cardLevel.gameObject.SetActive(false);
		if (backgroundBg != null)
		{
			backgroundBg.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Puts the generic slot sprite from the default atlas in the portrait and hides frame, badge
	/// and level. The stored items are left as they are.
	/// </summary>
	public void SetCardIconQuestion()
	{
		cardElement.gameObject.SetActive(false);
		cardFrame.gameObject.SetActive(false);
		cardLevel.gameObject.SetActive(false);
		cardImage.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetDefaultUIAtlas();
		cardImage.spriteName = "ui_item_slot";

	}

	public void UpdateLevel(int level, bool isLevelup)
	{
		// A level-up draws the number in yellow, otherwise in white.
		cardLevel.color = isLevelup ? Color.yellow : Color.white;
		cardLevel.text = string.Format("{0}", level);
	}

	public void SetCharacterIconColor(Color color)
	{
		cardImage.color = color;
	}

	public void SetEmpty()
	{
		cardFrame.gameObject.SetActive(false);
		cardElement.gameObject.SetActive(false);
		cardLevel.text = string.Empty;
		cardLevel.gameObject.SetActive(false);
		if (backgroundBg != null)
		{
			backgroundBg.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Does nothing when neither item is stored. Both branches open the same info dialog with a
	/// black mask.
	/// </summary>
	void OnLongTouch()
	{
		if (deckItem != null)
		{
			GameObject obj = Singleton<DialogManager>.Instance.AddDialog("CharacterInfoDlg", string.Empty, null, Dialog.Option.BLACK_MASK);

			CharacterInfoDlg dlg = obj.GetComponent<CharacterInfoDlg>();
			dlg.InitCharacterInfoDlg(deckItem);
		}
		else if (characterItem != null)
		{
			GameObject obj = Singleton<DialogManager>.Instance.AddDialog("CharacterInfoDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
			CharacterInfoDlg dlg = obj.GetComponent<CharacterInfoDlg>();
			dlg.InitCharacterInfoDlg(characterItem);
		}
	}
}
