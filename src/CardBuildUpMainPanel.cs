/*
 * Drives the card level-up screen: a target card is chosen, equipment items are picked as
 * materials through a separate selection panel, and the panel previews the resulting level, gained
 * exp and gold cost before sending a level-up request. The exp bar is used as a calculator for
 * that preview and is then reset to the card's real exp. A successful response starts an Animator
 * sequence; OnBuildUpAnimationComplete then animates the gained exp, after which the target card,
 * the user's card list and the inventory view are updated. bAnimation blocks input from the
 * request's success until that bar animation finishes.
 */
using UnityEngine;

using System.Collections.Generic;
using System.Linq;
using JsonFx.Json;
using ZZDefinition;
using static ZZGameDefine;

public class CardBuildUpMainPanel : TweenAnimatorBasePanel, ICardInventoryEventHandler
{
	public CardIconDetail selectedCharacter;
	public UILabel buildupGoldLabel;
	public ExperienceProgressBar expBar;
	
	public UISprite virtualExpBar;//가상의 경험치바

	public CardBuildUpMaterialContainer materialContainer;
	/// <summary>
	/// Card being levelled up; null until a target is chosen, and every preview and request reads
	/// it.
	/// </summary>
	private ZZDP_UserDeck currentBuildUpTargetDeck;

	public CardInventoryScrollView inventoryScrollView;

	public UIButton buildUpButton;
	
	public UILabel deckCount;

	public Animator buildupAnimator;
	public Transform animationItemRootTransform;
	
	public UILabel maxLevelLabel;
	public UILabel getExpLabel;
	public UILabel cardNameLabel;
	
	/// <summary>
	/// Server's post-level-up card data, kept from the response until the bar animation completes.
	/// </summary>
	private ZZData_UserDeck resultCardDeck;
	/// <summary>
	/// Gold cost from the latest material selection; the build-up button checks the user's gold
	/// against this value.
	/// </summary>
	private int needGold;
	
	public GameObject buildTargetlockObject;
	
	/// <summary>
	/// Set on a successful response and cleared in OnExpbarCompleteEvent; three input handlers
	/// return early while it is true.
	/// </summary>
	private bool bAnimation = false;//애니매이션 중인지아닌지 판단
	/// <summary>
	/// Filled in OnBuildUpAnimationComplete before the deck is updated, so the completion handler
	/// can tell whether the level changed.
	/// </summary>
	private int currentCardLevel = 0;//초기선택된 카드의 레벨을 저장하는 변수
	
	void Start()
	{
		materialContainer.ClearMaterial();
		// Applies the target handed over through GlobalDataManager, then clears it there so the
		// handoff is used only once.
		BuildUpTargetSetting(Singleton<GlobalDataManager>.Instance.BuildUpTargetDeck);
		
		Singleton<GlobalDataManager>.Instance.BuildUpTargetDeck = null;
		
		deckCount.text = string.Format("{0}", ZZGlobalSingletonData<ZZDP_Game>.Instance.CdManager.GetUserCardListCount());
		inventoryScrollView.InitCardInventoryScrollView(this);
		virtualExpBar.fillAmount = 0f;

		// Invoke finds the method by name, so renaming InvokeShowPanel stops the panel from
		// showing; it appears 0.1 seconds later.
		Invoke("InvokeShowPanel", 0.1f);
	}

	void InvokeShowPanel()
	{
		ShowPanel(null);
	}

	public void OnTargetCardClick(ZZDP_UserDeck deck)
	{
		if(bAnimation == true)
		{
			return;
		}
		
		BuildUpTargetSetting(deck);
	}

	public void UpdateBuildUpTarget()
	{
		// Rebuilds the bar's need-exp table from CharacterBuildUpList in list order, then applies
		// the card's max level and total exp; used after a level-up to show the new values.
		List<int> expTable = (from data in ZZDataContainer.Instance.CharacterBuildUpList select data.NeedExp).ToList();
		expBar.SetTableByNeedExpTable(expTable);
		expBar.SetMaxLevel(currentBuildUpTargetDeck.Card.MaxLevel);
		expBar.SetExp(currentBuildUpTargetDeck.CurrentTotalExp);
	}
	
	public void BuildUpTargetSetting(ZZDP_UserDeck deck)
	{
		if(deck == null)
		{
			BuildUpTargetEmptySetting();
			
			return;
		}
		
		// Hides the lock overlay that BuildUpTargetEmptySetting shows when no target is set.
		buildTargetlockObject.SetActive(false);
		
		currentBuildUpTargetDeck = deck;
		materialContainer.ShowTip(true);
		
		selectedCharacter.SetCardIcon(deck, true);
		
		List<int> expTable = (from data in ZZDataContainer.Instance.CharacterBuildUpList select data.NeedExp).ToList();
		expBar.SetTableByNeedExpTable(expTable);
		expBar.SetMaxLevel(currentBuildUpTargetDeck.Card.MaxLevel);
		expBar.SetExp(deck.CurrentTotalExp);
		// The virtual bar starts equal to the real progress, so it only shows extra fill once
		// materials are chosen.
		virtualExpBar.fillAmount = expBar.GetProgressBarValue();

		ActiveAnimation.Play(selectedCharacter.GetComponent<Animator>(), "equipAnimation", AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable);

		// Materials chosen for a previous target are dropped and the labels reset, so the preview
		// always matches the new card.
		materialContainer.ClearMaterial();
		buildupGoldLabel.text = string.Empty;

		maxLevelLabel.text = string.Format("Level {0}/{1}", currentBuildUpTargetDeck.Card.Cha_Level, currentBuildUpTargetDeck.Card.MaxLevel);
		maxLevelLabel.color = Color.white;
		getExpLabel.text = "0";

		cardNameLabel.text = currentBuildUpTargetDeck.Card.Cha_Name;
	}

	/// <summary>
	/// Enables or disables the button's collider and visual state together, so it cannot be clicked
	/// while shown as disabled.
	/// </summary>
	void ControlCollider(bool isActive)
	{
		buildUpButton.collider2D.enabled = isActive;
		buildUpButton.SetState(isActive ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled, true);
	}
	
	//선택된 타겟카드 초기 화면
	void BuildUpTargetEmptySetting()
	{
		maxLevelLabel.text = string.Empty;
		buildupGoldLabel.text = "0";
		getExpLabel.text = string.Empty;
		materialContainer.ShowTip(false);
		selectedCharacter.InitCardIcon();
		
		buildTargetlockObject.SetActive(true);
		
		ControlCollider(false);
	}
	
	/// <summary>
	/// Opens the equipment selection with the current materials pre-selected, unless an animation
	/// is running, no target is set or the target is already at max level; each refusal except the
	/// animation one shows a dialog.
	/// </summary>
	public void OnShowEquipItemSelectPanel()
	{
		if(bAnimation == true)
		{
			return;
		}
		
		if(currentBuildUpTargetDeck == null)
		{
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "カードを選択してください", null, Dialog.Option.BLACK_MASK);
			return;
		}
		
		if(currentBuildUpTargetDeck.Card.MaxLevel <= currentBuildUpTargetDeck.Card.Cha_Level)
		{
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "これ以上強化は出来ません", null, Dialog.Option.BLACK_MASK);
			return;
		}
		
		Singleton<CardBuildUpSceneManager>.Instance.equipItemSelectPanel.InitEquipItemSelectPanel(8, OnCallbackFromEquipItemSelectPanel, materialContainer.GetMaterialItemList(), true, ZZGameDefine.EquipCategory.All, 0L, true);
		
		// Hides this panel in favour of the selection panel; its result comes back through
		// OnCallbackFromEquipItemSelectPanel.
		HidePanel(Singleton<CardBuildUpSceneManager>.Instance.equipItemSelectPanel);
	}
	
	/// <summary>
	/// Fills the slots from the selection and previews the result: the bar is set to the card's
	/// exp, advanced by the materials' summed DpBaseExp, read for level and progress, then set
	/// back. Example: materials worth 30 and 50 add 80; if the card's exp plus 80 reaches a level
	/// above Cha_Level, the label turns yellow and the virtual bar is shown full.
	/// </summary>
	public void OnCallbackFromEquipItemSelectPanel(List<ZZDP_UserEquip> selectList)
	{
		materialContainer.SetMaterialList(selectList);
		
		if(currentBuildUpTargetDeck == null)
		{
			return;
		}
		
		ControlCollider(selectList.Count > 0); //재료카드가 있으면 강화버튼 활성화
		
		int addTotalExp = 0;
		selectList.ForEach(x => addTotalExp += x.Equip.DpBaseExp);

		expBar.SetExp(currentBuildUpTargetDeck.CurrentTotalExp); //바의 시작은 타겟카드의 현재 경험치로 시작 하도록
		
		expBar.AddExp(addTotalExp);
		getExpLabel.text = addTotalExp.ToString();
		
		Debug.Log("total Exp :" + (currentBuildUpTargetDeck.CurrentTotalExp + addTotalExp));

		int level = expBar.GetLevel();

		// Cost depends on the card's base grade, its current level and how many materials are
		// used, not on the exp they give.
		needGold = ZZGlobalSingletonData<ZZDP_Game>.Instance.CManager.GetGoldForCharacterLvUp(
			(CharacterGrade)currentBuildUpTargetDeck.Card.Cha_Base_Grade, currentBuildUpTargetDeck.Card.Cha_Level, selectList.Count);

		maxLevelLabel.text = string.Format("Level {0}/{1}", level, currentBuildUpTargetDeck.Card.MaxLevel); //득된 경험치로 계산된 레벨 대입

		if(currentBuildUpTargetDeck.Card.Cha_Level < level)
		{
			maxLevelLabel.color = Color.yellow;
			virtualExpBar.fillAmount = 1;
		}
		else
		{
			maxLevelLabel.color = Color.white;
			virtualExpBar.fillAmount = expBar.GetProgressBarValue();
		}
			
		// Restores the real exp so the preview leaves the displayed bar unchanged.
		expBar.SetExp(currentBuildUpTargetDeck.CurrentTotalExp); //바의 시작은 타겟카드의 현재 경험치로 시작 하도록

		buildupGoldLabel.text = string.Format("{0:N0}", needGold);
	}
	
	/// <summary>
	/// Checks run in order: materials present, card below max level, enough gold for needGold. In
	/// tutorial mode the request goes out at once; otherwise a yes/no dialog shows the cost label
	/// and OnBuildUpDialog sends it.
	/// </summary>
	public void OnClickBuildUpButton()
	{
		if(bAnimation == true)
		{
			return;
		}

		Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false, 1f);

		if (materialContainer.GetMaterialItemList().Count <= 0)
		{
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "強化素材が選択されていません", null, Dialog.Option.BLACK_MASK);
			return;
		}

		if(currentBuildUpTargetDeck.Card.MaxLevel <= currentBuildUpTargetDeck.Card.Cha_Level)
		{
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "これ以上強化は出来ません", null, Dialog.Option.BLACK_MASK);
			return;
		}

		if(needGold > Singleton<UserinfoManager>.Instance.Gold)
		{
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "ゴールドが足りません", null, Dialog.Option.BLACK_MASK);
			return;
		}

        if (Singleton<TutorialManager>.IsExist() && Singleton<TutorialManager>.Instance.IsTutorialMode())
        {
            RequestCharacterBuildUp();
        }
        else
        {
            Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", string.Format("カードを強化しますか？\n\n必要ゴールド: {0}", buildupGoldLabel.text), new DialogBase.DialogCallback(OnBuildUpDialog), Dialog.Option.BLACK_MASK);
        }
	}
	
	void OnNotEnoughGold(string name)
	{
		if (name == "yes")
		{
			Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.SHOP_SCENE, true, 0.15f, 0f);
		}
	}
	
	void OnBuildUpDialog(string buttonName)
	{
		// Compared case-insensitively; any other button cancels.
		if (buttonName.ToLower() == "yes")
		{
			RequestCharacterBuildUp();
		}
	}
	
	/// <summary>
	/// Sends the target's UserDeckIndex and the UserEquipIndex of each filled material slot.
	/// </summary>
	void RequestCharacterBuildUp()
	{
		APICharacterLevelUpReq requestData = new APICharacterLevelUpReq();
		
		requestData.TargetCharacterId = currentBuildUpTargetDeck.UserDeckIndex;
		List<long> list = new List<long>(); 
		
		foreach (ZZDP_UserEquip e in materialContainer.GetMaterialItemList())
		{
			if(e != null)
			{
				list.Add(e.UserEquipIndex);
			}
		}
		requestData.EquipIds = list;

        NetworkProcesser.SendProcess("/api/character/LevelUp", requestData, OnResponsCharacterBuildUp, true);
	}
	
	/// <summary>
	/// Result 0 plays the success effects, removes the used materials from the user's equipment
	/// list and updates gold; result 98 shows a dialog; other results change nothing here.
	/// </summary>
	void OnResponsCharacterBuildUp(WWW response)
	{
		APICharacterLevelUpRes result = NetworkProcesser.RecvProcess<APICharacterLevelUpRes>(response, new ResponseCode[] { ResponseCode.NOT_ENOUGH_GOLD }, true, true);
		
		ZZData_UserDeck dp = result.levelupResultCharacter;
		
		if (result.result == 0)
		{
			// Shows and rewinds every animation item under the root; OnBuildUpAnimationComplete
			// hides them again.
			for(int i = 0; i < animationItemRootTransform.childCount; i++)
			{
				animationItemRootTransform.GetChild(i).gameObject.SetActive(true);
				animationItemRootTransform.GetChild(i).GetComponent<TweenRotation>().ResetToBeginningCustom();
				animationItemRootTransform.GetChild(i).GetComponent<UI2DSpriteAnimation>().enabled = true;
				animationItemRootTransform.GetChild(i).GetComponent<UI2DSpriteAnimation>().ResetToBeginning();
			}
			
			if(dp != null)
			{
				resultCardDeck = result.levelupResultCharacter;
				
				// Trigger name carries the material count, e.g. three materials fire "buildup3",
				// so the Animator needs a trigger for each possible count.
				string animationName = "buildup" + materialContainer.GetMaterialItemList().Count;
				buildupAnimator.SetTrigger(animationName);
				
				Singleton<SoundManager>.Instance.PlayEffect("UI/ui_levelup", false, 1f);
				
				bAnimation = true;
				
				virtualExpBar.fillAmount = 0f;
				
				// Slots are cleared 0.6 seconds later; the removal loop below still reads them
				// during this call.
				Invoke("InvokeClear", 0.6f);
			}
			
			foreach (ZZDP_UserEquip e in materialContainer.GetMaterialItemList())
			{
				Singleton<UserinfoManager>.Instance.HasEquips.Remove(e);
			}

            // Spent gold is old gold minus remainGold, taken before UpdateGold overwrites the old
            // value; e.g. 5,000 before and 3,800 remaining gives 1,200.
            int useGold = Singleton<UserinfoManager>.Instance.Gold - result.remainGold;

			Singleton<UserinfoManager>.Instance.UpdateGold(result.remainGold);

            // Reports the spent gold as an economy event.
            TapjoyUnity.Tapjoy.TrackEvent("Economy", "UseGold", "CardBuildUp", null, "cardBuildUp", useGold, null, 0L, null, 0L);
		}
		else if (result.result == 98)
		{
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "ゴールドが足りません", null, Dialog.Option.BLACK_MASK);
		}
	}
	
	void InvokeClear()
	{
		materialContainer.ClearMaterial();
	}
	
	/// <summary>
	/// Hides the animation items, records the pre-update level, then animates the bar from the
	/// card's old exp by the gain the server returned, e.g. 200 - 120 = 80. The scene stays locked
	/// until OnExpbarCompleteEvent unlocks it.
	/// </summary>
	public void OnBuildUpAnimationComplete()
	{
		for(int i = 0; i < animationItemRootTransform.childCount; i++)
		{
			animationItemRootTransform.GetChild(i).gameObject.SetActive(false);
		}
		
		currentCardLevel = currentBuildUpTargetDeck.Card.Cha_Level;
		
		expBar.SetExp(currentBuildUpTargetDeck.CurrentTotalExp); //바의 시작은 타겟카드의 현재 경험치로 시작 하도록
		
		expBar.AddExpWithAnimation(resultCardDeck.exp - currentBuildUpTargetDeck.CurrentTotalExp, OnExpbarLevelupEvent, OnExpbarCompleteEvent);
		
		Debug.Log("@@@@@result : " + resultCardDeck.characterId);

		Singleton<SceneManager>.Instance.Lock();
	}
	
	void OnExpbarLevelupEvent(int level)
	{
	}
	
	void OnExpbarCompleteEvent(int level)
	{
		ZZDP_UserDeck dp = new ZZDP_UserDeck(resultCardDeck);
		
		// Compares with the level recorded before the update; the result dialog gets the old card
		// data because currentBuildUpTargetDeck is only updated after it.
		if(currentCardLevel != dp.Card.Cha_Level)
		{
			Singleton<DialogManager>.Instance.AddDialog("CardBuildUpResultDlg", string.Empty, null, Dialog.Option.BLACK_MASK).GetComponent<CardBuildUpResultDlg>().InitCardBuildUpResultDlg(currentBuildUpTargetDeck.Card, dp.Card);
		}
		
		// The panel's target and the matching HasCards entry both take the server data, then the
		// bar, icon, labels and inventory item are refreshed from it.
		currentBuildUpTargetDeck.UpdateUserDeck(resultCardDeck);
		
		ZZDP_UserDeck findDeck = Singleton<UserinfoManager>.Instance.HasCards.Find(x => x.UserDeckIndex == resultCardDeck.userDeckIndex);
		
		if(findDeck != null)
		{
			findDeck.UpdateUserDeck(resultCardDeck);
		}
		
		UpdateBuildUpTarget();
		
		selectedCharacter.SetCardIcon(findDeck, true);
		getExpLabel.text = "0";
		maxLevelLabel.text = string.Format("Level {0}/{1}", currentBuildUpTargetDeck.Card.Cha_Level, currentBuildUpTargetDeck.Card.MaxLevel);

		maxLevelLabel.color = Color.white;
		buildupGoldLabel.text = "0";
		
		inventoryScrollView.UpdateInventoryCard(findDeck.UserDeckIndex);

		Singleton<SceneManager>.Instance.UnLock();
        
		// Releases the input guard only after everything is updated.
		bAnimation = false;
	}

	/// <summary>
	/// Opens the sort dialog; the chosen order is applied to the inventory scroll view.
	/// </summary>
	public void OnClickCharacterInventorySort()
	{
		GameObject sortDialog = Singleton<DialogManager>.Instance.AddDialog("StatusSortDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
		sortDialog.GetComponent<StatusSortDlg>().SetCallbackFunc(OnCallbackSort);
	}

	void OnCallbackSort(ViewOrderBy sort)
	{
		inventoryScrollView.SortInventory(sort);
	}
}
