/*
 * Shows a card's details and routes to the build-up, evolution and equip scenes.
 * InitCharacterInfoDlg with a user deck is the owned-card mode, where player level gates the
 * buttons. With a bare character it is view-only: both buttons are disabled and only a short equip
 * dialog is available. Each scene jump stores the target deck in GlobalDataManager and records
 * movesceneindex, then picks a path by the current scene. In the deck edit scene the team is saved
 * first, with MoveScene as the callback. In the card equip scene, unsaved equip changes bring up a
 * yes/no prompt before leaving.
 */
using UnityEngine;

public class CharacterInfoDlg : DialogBase
{
	public SimpleCharacterInfoItem infoItem;
	public UITweener[] detailTweenSet;
	public UIButton kyoukaButton;
	public UIButton shinkaButton;
	public UISprite elementSprite;
	public UISprite skillIconNormal;
	public UISprite skillIconActive;

	/// <summary>
	/// MoveScene reads this, so it must be set before any save or dialog that later calls
	/// MoveScene.
	/// </summary>
	private Define.SceneIndex movesceneindex;

	private ZZDP_UserDeck userDeck;
	private ZZDP_Character character;

	private System.Action statusUpdateCallback;

	public void InitCharacterInfoDlg(ZZDP_UserDeck userdeck, System.Action updatecallback = null)
	{
		userDeck = userdeck;
		statusUpdateCallback = updatecallback;
		infoItem.InitCharacterInfo(userDeck.Card, true);

		elementSprite.spriteName = ProjectCUtil.GetElementBigSpriteName(userdeck.Card.Cha_ElementType);
		skillIconNormal.spriteName = ProjectCUtil.GetSkillTypeIconName(userdeck.Card.NormalSkill.SkillType);
		skillIconActive.spriteName = ProjectCUtil.GetSkillTypeIconName(userdeck.Card.ActiveSkill.SkillType);


		// The comparison is strict. With an unlock value of 10, level 9 disables and greys the
		// button, while level 10 leaves it enabled.
		if (Singleton<UserinfoManager>.Instance.Level < ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.UNLOCK_MENU_CARD_EVOLUTION))
		{
			shinkaButton.isEnabled = false;
			shinkaButton.transform.FindChild("Label").GetComponent<UILabel>().color = Color.gray;
		}

		if (Singleton<UserinfoManager>.Instance.Level < ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.UNLOCK_MENU_CARD_BUILD_UP))
		{
			kyoukaButton.isEnabled = false;
			kyoukaButton.transform.FindChild("Label").GetComponent<UILabel>().color = Color.gray;
		}
	}

	/// <summary>
	/// Does not set userDeck, so the scene-jump and equip handlers return at once and
	/// DetailEquiInfo takes the character branch.
	/// </summary>
	public void InitCharacterInfoDlg(ZZDP_Character Card)
	{
		elementSprite.spriteName = ProjectCUtil.GetElementBigSpriteName(Card.Cha_ElementType);
		skillIconNormal.spriteName = ProjectCUtil.GetSkillTypeIconName(Card.NormalSkill.SkillType);
		skillIconActive.spriteName = ProjectCUtil.GetSkillTypeIconName(Card.ActiveSkill.SkillType);

		character = Card;
		infoItem.InitCharacterInfo(Card, true);
		shinkaButton.isEnabled = false;
		kyoukaButton.isEnabled = false;
	}

	public void OnClickDetailButton()
	{
		foreach (UITweener eachTw in detailTweenSet)
		{
			// Toggle reverses each tween's direction, so repeated clicks switch the details
			// between their two tween states.
			eachTw.Toggle();
		}
	}

	public void OnClickCardBuildUp()
	{
		if (userDeck == null)
		{
			return;
		}

		Singleton<GlobalDataManager>.Instance.BuildUpTargetDeck = userDeck;
		movesceneindex = Define.SceneIndex.CARD_BUILDUP_SCENE;

		if (Application.loadedLevelName == "DeckEditScene")
		{
			Singleton<DeckEditMainSceneManager>.Instance.mainPanel.TeamSave(MoveScene);
		}
		else if (Application.loadedLevelName == "CardEquipScene")
		{
			GameObject obj = GameObject.Find("CardEquipMainPanel");
			if (obj.GetComponent<CardEquipMainPanel>().IsEquipitemChanged())
			{
				Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "装備の変更がまだ終わっていません。\n装備の変更をキャンセルしますか？", OnOnCancelCardEquip, Dialog.Option.BLACK_MASK);
			}
			else
			{
				Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.CARD_BUILDUP_SCENE);
			}
		}
		else
		{
			Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.CARD_BUILDUP_SCENE);
		}

		// Runs on every path past the null check, including when a save or confirm dialog was just
		// opened, so this dialog closes without waiting for them.
		Close(false);
	}

	void OnOnCancelCardEquip(string name)
	{
		// Only a "yes" answer loads the scene. Any other answer drops the pending jump.
		if (name == "yes")
		{
			MoveScene();
		}
	}

	void MoveScene()
	{
		Singleton<SceneManager>.Instance.LoadScene(movesceneindex);
	}

	public void OnClickCardEvolution()
	{
		if (userDeck == null)
		{
			return;
		}

		Singleton<GlobalDataManager>.Instance.EvolutionTargetDeck = userDeck;
		movesceneindex = Define.SceneIndex.CARD_EVOLUTION_SCENE;

		if (Application.loadedLevelName == "DeckEditScene")
		{
			Singleton<DeckEditMainSceneManager>.Instance.mainPanel.TeamSave(MoveScene);
		}
		else if (Application.loadedLevelName == "CardEquipScene")
		{
			GameObject obj = GameObject.Find("CardEquipMainPanel");
			if (obj.GetComponent<CardEquipMainPanel>().IsEquipitemChanged())
			{
				Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "装備の変更がまだ終わっていません。\n装備の変更をキャンセルしますか？", OnOnCancelCardEquip, Dialog.Option.BLACK_MASK);
			}
			else
			{
				Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.CARD_EVOLUTION_SCENE);
			}
		}
		else
		{
			Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.CARD_EVOLUTION_SCENE);
		}

		Close(false);
	}

	public override void OnMaskClicked()
	{
	}

	public void OnClickCardEquip()
	{
		// Gated by the UNLOCK_MENU_CARD_EVOLUTION value, the same key that the evolution button
		// checks.
		if (userDeck == null || Singleton<UserinfoManager>.Instance.Level < ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.UNLOCK_MENU_CARD_EVOLUTION))
		{
			return;
		}

		Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "このカードの装備を変更しますか？", OnMoveCardEquip, Dialog.Option.BLACK_MASK);
	}

	void OnMoveCardEquip(string name)
	{
		if (name == "yes")
		{
			Singleton<GlobalDataManager>.Instance.CardEquipTargetDeck = userDeck;
			movesceneindex = Define.SceneIndex.CARD_EQUIP_SCENE;

			// Inside the card equip scene no scene is loaded. Only the target deck is stored, and
			// the dialog closes.
			if (Application.loadedLevelName == "DeckEditScene")
			{
				Singleton<DeckEditMainSceneManager>.Instance.mainPanel.TeamSave(MoveScene);
			}
			else if (Application.loadedLevelName == "CardEquipScene")
			{
			}
			else
			{
				Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.CARD_EQUIP_SCENE);
			}

			Close(false);
		}
	}

	void OnLongTouchHelmet()
	{
		DetailEquiInfo(ZZGameDefine.EquipCategory.Hat);
	}

	void DetailEquiInfo(ZZGameDefine.EquipCategory category)
	{
		if (userDeck != null)
		{
			// Takes the first attached equip whose category matches. An empty slot opens nothing.
			ZZDP_UserEquip equip = userDeck.AttachedUserEquipList.Find(x => x.Equip.DpEquipCategory == (int)category);

			if (equip == null)
			{
				return;
			}

			GameObject equipInfoDlg = Singleton<DialogManager>.Instance.AddDialog("EquipItemInfoDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
			// Owned equips get the full dialog with UpdateBuildUp as the callback, so changes made
			// there refresh this panel.
			equipInfoDlg.GetComponent<EquipItemInfoDlg>().InitEquipItemInfoDlg(equip, UpdateBuildUp);
		}
		else if (character != null)
		{
			ZZDP_Equip equip = character.AttachedEquip.Find(x => x.DpEquipCategory == (int)category);

			if (equip == null)
			{
				return;
			}

			GameObject equipInfoDlg = Singleton<DialogManager>.Instance.AddDialog("EquipItemInfoDlgShort", string.Empty, null, Dialog.Option.BLACK_MASK);
			equipInfoDlg.GetComponent<EquipItemInfoDlg>().InitEquipItemInfoDlg(equip);
		}
	}

	private void UpdateBuildUp(ZZDP_UserEquip data)
	{
		// Redraws from userDeck.Card, then notifies the opener through the callback passed to
		// InitCharacterInfoDlg, if one was given.
		infoItem.InitCharacterInfo(userDeck.Card, true);

		if (statusUpdateCallback != null)
		{
			statusUpdateCallback();
		}
	}

	void OnLongTouchWeapon()
	{
		DetailEquiInfo(ZZGameDefine.EquipCategory.Weapon);
	}

	void OnLongTouchArmor()
	{
		DetailEquiInfo(ZZGameDefine.EquipCategory.Shield);
	}

	void OnLongTouchAcc()
	{
		DetailEquiInfo(ZZGameDefine.EquipCategory.Accessory);
	}
}
