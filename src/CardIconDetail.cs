/*
 * Shows a larger character card with attack, HP and critical labels and a battle portrait texture.
 * The texture is loaded from an asset bundle path built as "battle_" plus the character's image
 * name. SetItem fills the labels and frame and either loads the texture itself or leaves that to
 * the caller. The caller can then pass a batch result to UpdateBattleIcon, which looks up the same
 * "battle_" key. A long touch on a deck entry opens the info dialog with UpdateStatus as callback,
 * so the stat labels refresh after it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CardIconDetail : MonoBehaviour
{
	public UILabel cardLevel;
	public UITexture iconTexture;
	public UISprite cardFrame;
	public UISprite cardElement;

	private ZZDP_UserDeck deckItem;
	private ZZDP_Character characterItem;

	public UILabel atkLabel;
	public UILabel hpLabel;
	public UILabel criticalLabel;
	public UISprite cardBg;
	public RareGradeObject rareOb;

	/// <summary>
	/// With bAutoImgLoad false the texture is left as it is, and UpdateBattleIcon is expected to
	/// supply it later.
	/// </summary>
	private void SetItem(ZZDP_Character card, bool bAutoImgLoad = true)
	{
		cardFrame.gameObject.SetActive(true);
		cardElement.gameObject.SetActive(true);
		atkLabel.gameObject.SetActive(true);
		hpLabel.gameObject.SetActive(true);
		criticalLabel.gameObject.SetActive(true);

		cardFrame.spriteName = ProjectCUtil.GetCharacterFrameNameByElement(card.Cha_ElementType);

		cardElement.spriteName = card.Cha_Type_Img;
		cardElement.width = 32;
		cardElement.height = 32;

		cardLevel.text = string.Format("{0}", card.Cha_Level);
		atkLabel.text = string.Format("{0}", card.Cha_Attack);
		hpLabel.text = string.Format("{0}", card.Cha_Hp);
		// N1 gives one decimal with group separators from the current culture, e.g. 12.345 becomes
		// "12.3" and 1234.5 becomes "1,234.5".
		criticalLabel.text = string.Format("{0:N1}", card.Cha_Critical);

		if (cardBg != null)
		{
			cardBg.spriteName = ProjectCUtil.GetElementBgLargeSpriteName(card.Cha_ElementType);
		}

		if (rareOb != null)
		{
			rareOb.InitGrade(card.Cha_Grade, true);
		}

		// batle Image
		if (bAutoImgLoad)
		{
			IconSetting(card);
		}
	}

	public void SetCardIcon(ZZDP_UserDeck deck, bool bAutoLoadImg = true)
	{
		deckItem = deck;
		SetItem(deck.Card, bAutoLoadImg);
		
	}

	/// <summary>
	/// Only applies when a deck entry is set, and only if the dictionary holds the key built from
	/// that card's image name. Otherwise the texture stays unchanged.
	/// </summary>
	public void UpdateBattleIcon(Dictionary<string, UnityEngine.Object> output)
	{
		if (deckItem == null)
		{
			return;
		}

		if (output.ContainsKey("battle_" + deckItem.Card.Cha_Img))
		{
			iconTexture.gameObject.SetActive(true);
			iconTexture.mainTexture = output["battle_" + deckItem.Card.Cha_Img] as Texture;
		}
	}

	public void SetCardIcon(ZZDP_Character card)
	{
		deckItem = null;
		characterItem = card;
		SetItem(card);
	}

	/// <summary>
	/// Hides the stat labels and texture and clears rarity children. The frame and badge are
	/// hidden, and only deckItem is reset.
	/// </summary>
	public void InitCardIcon()
	{
		deckItem = null;
		// card
		cardFrame.gameObject.SetActive(false);
		cardElement.gameObject.SetActive(false);
		cardLevel.text = string.Empty;

		iconTexture.gameObject.SetActive(false);
		atkLabel.gameObject.SetActive(false);
		hpLabel.gameObject.SetActive(false);
		criticalLabel.gameObject.SetActive(false);
		if (rareOb != null)
		{
			rareOb.ClearChildItem();
		}
	}

	private void IconSetting(ZZDP_Character card)
	{
		String filename = "Assets/ABResource/_Resources/AB/Texture/CharacterBattleIcon/battle_" + card.Cha_Img;
		string url = filename + ".png";	
		// The texture object is activated even if the result is empty. If several entries arrive,
		// the last one iterated sets the texture.
		AssetBundleManager.LoadSingleAssetbundle(url, (dicObj, error) => {
			iconTexture.gameObject.SetActive(true);

			foreach (var key in dicObj.Keys)
			{

				iconTexture.mainTexture = dicObj[key] as Texture;
				
			}
		});
		
	}

	void OnLongTouch()
	{
		if (deckItem != null)
		{
			GameObject obj = Singleton<DialogManager>.Instance.AddDialog("CharacterInfoDlg", string.Empty, null, Dialog.Option.BLACK_MASK);

			CharacterInfoDlg dlg = obj.GetComponent<CharacterInfoDlg>();
			dlg.InitCharacterInfoDlg(deckItem, UpdateStatus);
		}
		else if (characterItem != null)
		{
			GameObject obj = Singleton<DialogManager>.Instance.AddDialog("CharacterInfoDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
			CharacterInfoDlg dlg = obj.GetComponent<CharacterInfoDlg>();
			dlg.InitCharacterInfoDlg(characterItem);
		}
	}

	/// <summary>
	/// Reads deckItem.Card again when called, so the labels show whatever the info dialog changed.
	/// </summary>
	private void UpdateStatus()
	{
		atkLabel.text = string.Format("{0}", deckItem.Card.Cha_Attack);
		hpLabel.text = string.Format("{0}", deckItem.Card.Cha_Hp);
		criticalLabel.text = string.Format("{0:N1}", deckItem.Card.Cha_Critical);
	}
}
