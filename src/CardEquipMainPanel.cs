/*
 * Runs the screen where a chosen card's four equipment slots are edited, previewed and then
 * committed to the server. Choosing a target records its attached equipment ids in
 * beforeCardEquipList and fills the CardEquipPartItem slots, where slot i holds category i+1. Slot
 * edits come back through OnCallbackFromEquipItemSelectPanel, which recomputes the stat preview
 * and the moonstone cost. Leaving the screen or switching cards while the slots differ from that
 * record asks for confirmation first. A commit runs OnClickEquipButton, an optional grade warning,
 * CardEquipConfirm, OnConfirmEquipButton and SendEquipOnOff, and OnResponsEquipOnOff then applies
 * the server result and records the new baseline.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZZDefinition;
using static ZZGameDefine;
using TapjoyUnity;

/// <summary>
/// Passed to the inventory scroll view in Start as its event handler.
/// </summary>
public class CardEquipMainPanel : TweenAnimatorBasePanel, ICardInventoryEventHandler
{
	private const string UpSpriteName = "ui_souchaku_ob_up";
	private const string DownSpriteName = "ui_souchaku_ob_down";
	/// <summary>
	/// Equipment grade at or above which removing a committed item costs one moonstone in
	/// GetTotalNeedMoonStone, and adding a new item triggers the warning in IsAlertEquipItem.
	/// </summary>
	private const int MOONSTONE_REQUIRE_GRADE = 4;
	public UILabel atkLabel;
	public UILabel hpLabel;
	public UILabel criticalLabel;
	public UISprite atkUpDown;
	public UISprite hpUpDown;
	public UISprite criticalUpDown;
	public UILabel equipSkillListLabel;
	private int originalEquipAtk;
	private int originalEquipHp;
	private int originalEquipCritical;
	public CardIconDetail selectedCharacter;
	public UILabel equipMoonstoneLabel;
	public CardInventoryScrollView cardInventoryScrollView;
	/// <summary>
	/// Card being edited; null until a target is chosen, and several methods check it for null
	/// before use.
	/// </summary>
	private ZZDP_UserDeck currentEquipTargetDeck;
	/// <summary>
	/// Slot widgets in category order: element i is initialised with EquipCategory i+1, and
	/// SendEquipOnOff reads elements 0 to 3 as weapon, cap, armor and accessory.
	/// </summary>
	public CardEquipPartItem[] cardEquipPartItemList;
	public EquipItemSelectPanel equipSelectPanel;
	/// <summary>
	/// Slot whose selection panel is open; OnCallbackFromEquipItemSelectPanel writes the returned
	/// choice into it.
	/// </summary>
	private CardEquipPartItem currentSelectEquipPartItem;
	public UILabel deckCount;
	public UILabel cardNameLabel;
	public GameObject targetlockObject;
	/// <summary>
	/// Continuation supplied by the shared bottom bar, run once leaving is confirmed.
	/// </summary>
	System.Action equipConfirmCallback;
	/// <summary>
	/// Card tapped while edits were pending, held until the discard dialog is answered.
	/// </summary>
	private ZZDP_UserDeck tempTargetCard;

	/// <summary>
	/// UserEquipIndex values attached when the target was set or last saved; IsEquipitemChanged
	/// compares the slots against this list.
	/// </summary>
	List<long> beforeCardEquipList = new List<long>();

	public ClickToNextSceneForTweenBasePanel clicktoNextScene;
	/// <summary>
	/// Continuation supplied by the click-to-next-scene control.
	/// </summary>
	System.Action clicktoNextSceneCallback;


	void Start()
	{
		// Both navigation routes are intercepted so that unsaved slot edits prompt before the
		// scene changes.
		clicktoNextScene.SetCallback(OnCardEquipCorfirmCheckByClickToNextButton);
		Singleton<CommonTopBottomWidgetController>.Instance.SetSceneMoveItemCallback(OnCardEquipCorfirmCheckByCommonBottom);
		if (Singleton<GlobalDataManager>.Instance.CardEquipTargetDeck == null) {
			CardEquipTargetEmptySetting();
		} else {
			CardEquipTargetSetting(Singleton<GlobalDataManager>.Instance.CardEquipTargetDeck);
		}

		// The global hand-off is cleared after it is read, so a later visit does not reopen the
		// same card.
		Singleton<GlobalDataManager>.Instance.CardEquipTargetDeck = null;
		
		deckCount.text = string.Format("{0}", ZZGlobalSingletonData<ZZDP_Game>.Instance.CdManager.GetUserCardListCount());

		cardInventoryScrollView.InitCardInventoryScrollView(this);
		
		// Invoke calls InvokeShowPanel by name after 0.1 s, so renaming that method breaks the
		// panel's appearance.
		Invoke("InvokeShowPanel", 0.1f);
	}

	/// <summary>
	/// Stores the continuation so the dialog answer can run it; with no pending edits it runs at
	/// once. The callback is invoked directly, so a non-null callback is required.
	/// </summary>
	void OnCardEquipCorfirmCheckByCommonBottom(System.Action callback = null)
	{
		equipConfirmCallback = callback;
		if (IsEquipitemChanged()) {
			Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "装備の変更がまだ終わっていません。\n装備の変更をキャンセルしますか？", OnCancelCardEquipAndSceneMoveFromCommonBottom, Dialog.Option.BLACK_MASK);
		} else {
			equipConfirmCallback();
		}
	}

	/// <summary>
	/// Same flow as the bottom-bar check, but for the click-to-next-scene control with its own
	/// stored continuation.
	/// </summary>
	void OnCardEquipCorfirmCheckByClickToNextButton(System.Action callback = null)
	{
		clicktoNextSceneCallback = callback;
		if (IsEquipitemChanged()) {
			Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "装備の変更がまだ終わっていません。\n装備の変更をキャンセルしますか？", OnCancelCardEquipAndSceneMoveFromClickToNextScene, Dialog.Option.BLACK_MASK);
		} else {
			clicktoNextSceneCallback();
		}
	}
	
	/// <summary>
	/// Only a "yes" answer, which discards the edits, proceeds with the move; any other answer
	/// stays on this screen with the slots unchanged.
	/// </summary>
	void OnCancelCardEquipAndSceneMoveFromCommonBottom(string name)
	{
		if (name == "yes") {
			equipConfirmCallback();
		}
	}
	
	void OnCancelCardEquipAndSceneMoveFromClickToNextScene(string name)
	{
		if (name == "yes") {
			clicktoNextSceneCallback();
		}
	}
	
	/// <summary>
	/// On "yes" the pending edits are discarded by re-initialising the screen from the tapped card.
	/// </summary>
	void OnCancelCardEquipAndCardChange(string name) {
		if (name == "yes") {
			CardEquipTargetSetting(tempTargetCard);
			tempTargetCard = null;
		}
	}
	
	void InvokeShowPanel()
	{
		ShowPanel(null);
	}
	
	public void OnTargetCardClick(ZZDP_UserDeck deck)
	{
		if (IsEquipitemChanged()) {
			tempTargetCard = deck;
			Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "装備の変更がまだ終わっていません。\n装備の変更をキャンセルしますか？", OnCancelCardEquipAndCardChange, Dialog.Option.BLACK_MASK);
		} else {
			CardEquipTargetSetting(deck);
		}
	}
	
	/// <summary>
	/// A null deck falls through to the empty layout. Otherwise the baseline list is rebuilt from
	/// the deck before the slots are filled, so IsEquipitemChanged starts out false.
	/// </summary>
	public void CardEquipTargetSetting(ZZDP_UserDeck deck)
	{
		if (deck == null) {
			CardEquipTargetEmptySetting();
			return;
		}

		beforeCardEquipList.Clear();
		
		targetlockObject.SetActive(false);
		
		currentEquipTargetDeck = deck;
		
		selectedCharacter.SetCardIcon(deck, true);
		foreach (var copyItem in currentEquipTargetDeck.AttachedUserEquipList) {
			beforeCardEquipList.Add(copyItem.UserEquipIndex);
		}

		UpdateEquipInfo();
		
		ActiveAnimation.Play(selectedCharacter.GetComponent<Animator>(), "equipAnimation", AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable);

		// Category ids start at 1; each slot gets the attached equip of its category, or null,
		// which shows the slot empty. Find runs immediately, so each lookup sees the current
		// index.
		int index = 1;
		foreach (CardEquipPartItem item in cardEquipPartItemList) {
			ZZDP_UserEquip tempEquipItem = currentEquipTargetDeck.AttachedUserEquipList.Find(x => x.Equip.DpEquipCategory == index);
			item.InitCardEquipPartItem(this, (EquipCategory)index, tempEquipItem);
			++index;
		}
	}

	/// <summary>
	/// Compares slot contents with the baseline by UserEquipIndex, ignoring slot order. Example:
	/// the baseline is [10, 20] and the slots hold 10 and 30; the counts match but 20 is missing,
	/// so the result is true.
	/// </summary>
	public bool IsEquipitemChanged()
	{
		List<long> afterEquipItemList = new List<long>();
		
		foreach (CardEquipPartItem item in cardEquipPartItemList) {
			if (item.GetData() == null) {
				continue;
			}
			afterEquipItemList.Add(item.GetData().UserEquipIndex);
		}
		
		if (afterEquipItemList.Count != beforeCardEquipList.Count) {
			return true;
		}
		
		foreach (long beforeItem in beforeCardEquipList) {
			if (!afterEquipItemList.Contains(beforeItem)) {
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Refreshes the deck's equipment-derived data and redraws the card icon; a slot calls this
	/// after an item's build-up changes.
	/// </summary>
	public void UpdateCharacterCard()
	{
		currentEquipTargetDeck.UpdateEquipItemForBuildUp();
		selectedCharacter.SetCardIcon(currentEquipTargetDeck, true);
	}

	/// <summary>
	/// Shows the saved state of the target: committed equip stats in white with arrows hidden, plus
	/// one line per attached equip with a nonzero DpSkillIndex. It does not read the slots, so it
	/// wipes any preview drawn by OnCallbackFromEquipItemSelectPanel.
	/// </summary>
	public void UpdateEquipInfo()
	{
		if (currentEquipTargetDeck == null) {
			return;
		}

		atkLabel.text = currentEquipTargetDeck.Card.Cha_EquipAttack.ToString();
		hpLabel.text = currentEquipTargetDeck.Card.Cha_EquipHp.ToString();
		// Critical rate is shown with one decimal place.
		criticalLabel.text = string.Format("{0:N1}", currentEquipTargetDeck.Card.Cha_EquipCritical);
		atkLabel.color = Color.white;
		hpLabel.color = Color.white;
		criticalLabel.color = Color.white;
		cardNameLabel.text = currentEquipTargetDeck.Card.Cha_Name;
		
		atkUpDown.gameObject.SetActive(false);
		criticalUpDown.gameObject.SetActive(false);
		hpUpDown.gameObject.SetActive(false);
		
		equipSkillListLabel.text = string.Empty;
		int skillCount = 0;
		if (currentEquipTargetDeck.AttachedUserEquipList.Count > 0) {
			foreach (ZZDP_UserEquip equip in currentEquipTargetDeck.AttachedUserEquipList) {
				if (equip.Equip.DpSkillIndex == 0) continue;
				
				equipSkillListLabel.text += equip.Equip.GetSkillName();
				equipSkillListLabel.text += "\n";
				++skillCount;
			}
		}
		
		if (skillCount == 0) {
			// Placeholder text shown when no attached equip carries a skill.
			equipSkillListLabel.text = "無し";
		}
		
		equipMoonstoneLabel.GetComponent<TweenAlpha>().enabled = false;
		// The moonstone counter is reset to 0, with the same colour tag used for an affordable
		// cost, and its pulsing tween is stopped.
		equipMoonstoneLabel.text = "[431b00]0";
		equipMoonstoneLabel.alpha = 1.0f;
	}

	/// <summary>
	/// カード装備のターゲットが無い場合のセッティング
	/// </summary>
	void CardEquipTargetEmptySetting()
	{
		// Clears the baseline, so IsEquipitemChanged reports false while all the slots are empty.
		beforeCardEquipList.Clear();
		
		selectedCharacter.InitCardIcon();
		
		atkLabel.text = "-";
		hpLabel.text = "-";
		criticalLabel.text = "-";
		
		equipSkillListLabel.text = "無し";
		
		atkUpDown.gameObject.SetActive(false);
		hpUpDown.gameObject.SetActive(false);
		criticalUpDown.gameObject.SetActive(false);
		
		// The lock object is shown until a card is picked.
		targetlockObject.SetActive(true);
		
		int index = 1;
		foreach (CardEquipPartItem item in cardEquipPartItemList) {
			// Slots receive their categories but no item; their empty-slot tips are then hidden.
			item.InitCardEquipPartItem(this, (EquipCategory)index, null);
			item.ShowTip(false);
			++index;
		}
	}

	public void OnShowEquipItemSelectPanel(CardEquipPartItem partItem, ZZDP_UserEquip currentEquipItem)
	{
		// A slot click with no target only shows a prompt.
		if (currentEquipTargetDeck == null) {
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "カードを選択してください", null, Dialog.Option.BLACK_MASK);
			return;
		}
		
		currentSelectEquipPartItem = partItem;

		// Finds the committed equip for this slot's category (0 if none, and the last match wins),
		// so the selection panel knows which item already belongs to this card.
		long needUserEquipIndex = 0;
		foreach (ZZDP_UserEquip equipItem in currentEquipTargetDeck.AttachedUserEquipList) {
			if (equipItem.Equip.DpEquipCategory == (int)partItem.GetCategory()) {
				needUserEquipIndex = equipItem.UserEquipIndex;
			}
		}
		
		// The slot's current item, which may be an unsaved choice, is passed as the initial
		// selection.
		if (currentEquipItem == null) {
			equipSelectPanel.InitEquipItemSelectPanel(1, OnCallbackFromEquipItemSelectPanel, null, true, partItem.GetCategory(), needUserEquipIndex, false);
		} else {
			List<ZZDP_UserEquip> initSelect = new List<ZZDP_UserEquip>();
			initSelect.Add(currentEquipItem);
			equipSelectPanel.InitEquipItemSelectPanel(1, OnCallbackFromEquipItemSelectPanel, initSelect, true, partItem.GetCategory(), needUserEquipIndex, false);
		}

		HidePanel(equipSelectPanel);
	}

	/// <summary>
	/// EquipItemSelectPanelからのコールバック設定
	/// </summary>
	/// <param name="selectList">Select list.</param>
	public void OnCallbackFromEquipItemSelectPanel(List<ZZDP_UserEquip> selectList)
	{
		// Callbacks are ignored when no slot is pending.
		if (currentSelectEquipPartItem == null) return;

		gameObject.SetActive(true);
		
		// An empty selection clears the slot. Otherwise only the first entry is used, and the slot
		// is re-initialised with that equip's own category.
		if (selectList.Count == 0) {
			currentSelectEquipPartItem.SetEmpty();
		} else {
			currentSelectEquipPartItem.InitCardEquipPartItem(this, (EquipCategory)selectList[0].Equip.DpEquipCategory, selectList[0]);
		}

		// The cost turns red when it exceeds the user's moonstones and pulses while above zero.
		// Example: two grade-4 items replaced while holding 1 moonstone shows a red 2.
		int needMoonStoneCount = GetTotalNeedMoonStone();
		if (needMoonStoneCount > Singleton<UserinfoManager>.Instance.MoonStone) {
			equipMoonstoneLabel.text = "[ff2600]" + needMoonStoneCount.ToString();
		} else {
			equipMoonstoneLabel.text = "[431b00]" + needMoonStoneCount.ToString();
		}
		
		if (needMoonStoneCount > 0) {
			equipMoonstoneLabel.GetComponent<TweenAlpha>().Play();
		} else {
			equipMoonstoneLabel.GetComponent<TweenAlpha>().enabled = false;
			equipMoonstoneLabel.alpha = 1.0f;
		}

		// Builds a preview character from the slot contents, so the stat labels show the values
		// after the change next to the committed card.
		List<ZZDP_Equip> equipList = new List<ZZDP_Equip>();
		foreach(CardEquipPartItem partItem in cardEquipPartItemList) {
			if(partItem.GetData() != null) {
				equipList.Add(partItem.GetData().Equip);
			}
		}
		
		ZZDP_Character afterCharacterCard = new ZZDP_Character(equipList, currentEquipTargetDeck.Card.Cha_Index, currentEquipTargetDeck.Card.Cha_Level, currentEquipTargetDeck.Card.CurrentEvolutionCnt);
		
		SetUpDown(atkLabel, atkUpDown, currentEquipTargetDeck.Card.Cha_EquipAttack, afterCharacterCard.Cha_EquipAttack);
		SetUpDown(hpLabel, hpUpDown, currentEquipTargetDeck.Card.Cha_EquipHp, afterCharacterCard.Cha_EquipHp);
		SetUpDown(criticalLabel, criticalUpDown, currentEquipTargetDeck.Card.Cha_EquipCritical, afterCharacterCard.Cha_EquipCritical);

		int skillCount = 0;
		equipSkillListLabel.text = string.Empty;
		if (afterCharacterCard.AttachedEquip.Count > 0) {
			foreach (ZZDP_Equip equip in afterCharacterCard.AttachedEquip) {
				if (equip.DpSkillIndex == 0) continue;
				
				// Skills from equips that are not already attached, matched by DpEquipIndex, are
				// tinted with a colour tag, and the colour is reset afterwards.
				if (currentEquipTargetDeck.AttachedUserEquipList.Find(x => x.Equip.DpEquipIndex == equip.DpEquipIndex) == null) {
					equipSkillListLabel.text += "[f3b43c]";
					equipSkillListLabel.text += equip.GetSkillName();
					equipSkillListLabel.text += "[ffffff]";
				} else {
					equipSkillListLabel.text += equip.GetSkillName();
				}
				++skillCount;
				
				equipSkillListLabel.text += "\n";
			}
		}
		
		// With no skills the label ends up as the placeholder text.
		if (skillCount == 0) {
			if (currentEquipTargetDeck.Card.AttachedEquip.Count > 0) {
				equipSkillListLabel.text = "[f3b43c]";
			}
			equipSkillListLabel.text = "無し";
		}
	}
	
	/// <summary>
	/// アップダウン処理(int)
	/// </summary>
	/// <param name="label">Label.</param>
	/// <param name="updownSprite">Updown sprite.</param>
	/// <param name="current">Current.</param>
	/// <param name="after">After.</param>
	void SetUpDown(UILabel label, UISprite updownSprite, int current, int after)
	{
		// The label shows the new value with thousands separators, and the arrow and colour follow
		// the sign of the difference. Example: 120 to 150 gives a gap of 30, the up sprite and a
		// green "150"; equal values hide the arrow and reset the colour to white.
		var gap = after - current;
		
		label.text = string.Format("{0:N0}", after);
		
		if (gap != 0) {
			updownSprite.gameObject.SetActive(true);
			if (gap > 0) {
				updownSprite.spriteName = UpSpriteName;
				label.color = Color.green;
			} else {
				updownSprite.spriteName = DownSpriteName;
				label.color = Color.red;
			}
		} else {
			updownSprite.gameObject.SetActive(false);
			label.color = Color.white;
		}
	}
	
	/// <summary>
	/// アップダウン処理(float)
	/// </summary>
	/// <param name="label">Label.</param>
	/// <param name="updownSprite">Updown sprite.</param>
	/// <param name="current">Current.</param>
	/// <param name="after">After.</param>
	void SetUpDown(UILabel label, UISprite updownSprite, float current, float after)
	{
		// Float variant for the critical rate: same rules with one decimal place, and the gap is
		// compared exactly against zero.
		float gap = after - current;
		
		label.text = string.Format("{0:N1}", after);
		
		if (gap != 0f) {
			updownSprite.gameObject.SetActive(true);
			if (gap > 0f) {
				updownSprite.spriteName = UpSpriteName;
				label.color = Color.green;
			} else {
				updownSprite.spriteName = DownSpriteName;
				label.color = Color.red;
			}
		} else {
			updownSprite.gameObject.SetActive(false);
			label.color = Color.white;
		}
	}

	public void OnClickCharacterInventorySort()
	{
		// The sort dialog's choice is applied to the card inventory through OnCallbackSort.
		GameObject sortDlgObject = Singleton<DialogManager>.Instance.AddDialog("StatusSortDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
		sortDlgObject.GetComponent<StatusSortDlg>().SetCallbackFunc(OnCallbackSort);
	}

	void OnCallbackSort(ViewOrderBy sort)
	{
		cardInventoryScrollView.SortInventory(sort);
	}
	
	public void OnClickEquipButton()
	{
		Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false, 1.0f);
		// Nothing happens unless a slot differs from the committed equip. Adding any item of grade
		// 4 or more first shows a warning that needs "yes".
		if (IsChangedEquipItem() == false) {
			return;
		}
		
		if (IsAlertEquipItem()) {
			Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "★4以上の装備の解除、変更は\n[da5100]レア装備解除メダル[431b00]か[da5100]ムーンストーン[431b00]が必要になります\n\nよろしいですか？", OnCardEquipAlert, Dialog.Option.BLACK_MASK);
		} else {
			CardEquipConfirm();
		}
	}
	
	void OnCardEquipAlert(string name)
	{
		if (name == "yes") {
			CardEquipConfirm();
		}
	}
	
	void CardEquipConfirm()
	{
		// With no moonstone cost a plain confirmation is shown; otherwise a dialog initialised
		// with the cost. Both answer through OnConfirmEquipButton.
		int needMoonStone = GetTotalNeedMoonStone();
		
		if (needMoonStone == 0) {
			Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "装着の変更を確定しますか？", OnConfirmEquipButton, Dialog.Option.BLACK_MASK);
		} else {
			GameObject dialog = Singleton<DialogManager>.Instance.AddDialog("RareEquipItemChangeDlg", string.Empty, OnConfirmEquipButton, Dialog.Option.BLACK_MASK);
			dialog.GetComponent<RareEquipItemChangeDlg>().InitRareEquipItemChangeDlg(needMoonStone);
		}
	}
	
	/// <summary>
	/// 装備変更(OK/キャンセル)
	/// </summary>
	/// <param name="name">Name.</param>
	void OnConfirmEquipButton(string name)
	{
		// "yes" and "moonstone" both pay with moonstones, rechecking the balance first and
		// offering the shop if it is short. "ticket" pays with the held item whose ItemId is 7001
		// and needs at least one of it. Other answers do nothing.
		if (name == "yes") {
			if (Singleton<UserinfoManager>.Instance.MoonStone >= GetTotalNeedMoonStone()) {
				SendEquipOnOff(false);
			} else {
				Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "ムーンストーンが足りません\nムーントーンを購入しますか？", OnMoonStoneBuy, Dialog.Option.BLACK_MASK);
			}
		} else if (name == "moonstone") {
			if (Singleton<UserinfoManager>.Instance.MoonStone >= GetTotalNeedMoonStone()) {
				SendEquipOnOff(false);
			} else {
				Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "ムーンストーンが足りません\nムーントーンを購入しますか？", OnMoonStoneBuy, Dialog.Option.BLACK_MASK);
			}
		} else if (name == "ticket") {
			var hasTicket = Singleton<UserinfoManager>.Instance.HasItems.Find(x => x.ItemId == 7001);
			if (hasTicket != null && hasTicket.ItemCnt > 0) {
				SendEquipOnOff(true);
			} else {
				Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "レア装備解除メダルが足りません", null, Dialog.Option.BLACK_MASK);
			}
		} else {	
			// nop
		}
	}
	
	void OnMoonStoneBuy(string name)
	{
		// Only "yes" loads the shop scene.
		if(name == "yes") {
			Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.SHOP_SCENE, true, 0.15f, 0.0f);
		}
	}
	
	void SendEquipOnOff(bool isPayItem)
	{
		// Slot order fixes the field mapping: elements 0 to 3 go to weapon, cap, armor and
		// accessory, and an empty slot is sent as 0. At least four slots and a target are
		// required.
		ZZDP_UserEquip w = cardEquipPartItemList[0].GetData();
		ZZDP_UserEquip c = cardEquipPartItemList[1].GetData();
		ZZDP_UserEquip a = cardEquipPartItemList[2].GetData();
		ZZDP_UserEquip h = cardEquipPartItemList[3].GetData();
		
		APIEquipmentOnOffReq request = new APIEquipmentOnOffReq();
		request.TargetCharacterId = currentEquipTargetDeck.UserDeckIndex;
		request.EquipWeaponUniqueId = ((w == null) ? 0 : w.UserEquipIndex);
		request.EquipCapUniqueId = ((c == null) ? 0 : c.UserEquipIndex);
		request.EquipArmorUniqueId = ((a == null) ? 0 : a.UserEquipIndex);
		request.EquipAccUniqueId = ((h == null) ? 0 : h.UserEquipIndex);
		request.IsPayItem = (isPayItem ? 1 : 0);
		NetworkProcesser.SendProcess("/api/character/UpdateEquipments", request, OnResponsEquipOnOff, true);
	}
	
	void OnResponsEquipOnOff(WWW response)
	{
		// NOT_ENOUGH_MOONSTONE is listed in this call and handled below by offering the shop.
		var res = NetworkProcesser.RecvProcess<APIEquipmentOnOffRes>(response, new [] { ResponseCode.NOT_ENOUGH_MOONSTONE }, true, true);
		
		if (res.result == (int)ResponseCode.SUCCESS) {
			// Spend is the local balance minus the server's remaining amount, taken before
			// UpdateMoonStone overwrites it. Example: 10 held and 8 remaining gives 2.
			if (Singleton<UserinfoManager>.Instance.MoonStone != res.remainMoonstone) {
				var useCount = Singleton<UserinfoManager>.Instance.MoonStone - res.remainMoonstone;
				Tapjoy.TrackEvent("Economy", "UseMoonstone", "CardEquipItemChange", null, "equipOff", useCount, null, 0, null, 0);
			}
			
			if (res.isUsingPayItem) {
				var hasTicket = Singleton<UserinfoManager>.Instance.HasItems.Find(x => x.ItemId == 7001);
				// The local item count is updated, and the amount used is tracked, only when the
				// held count differs from the server's.
				if (hasTicket != null && hasTicket.ItemCnt > 0 && hasTicket.ItemCnt != res.remainPayItemCount) {
					var useCount = hasTicket.ItemCnt - res.remainPayItemCount;
					hasTicket.UpdateItem(res.remainPayItemCount);
					Tapjoy.TrackEvent("Economy", "UseItem", "CardEquipItemChange", null, "equipOff", useCount, null, 0, null, 0);
				}
			}
			
			Singleton<UserinfoManager>.Instance.UpdateGold(res.remainGold);
			Singleton<UserinfoManager>.Instance.UpdateMoonStone(res.remainMoonstone);
			
			ZZData_UserDeck characterData = res.equipmentOnOffResultCharacter;
			if (characterData != null) {
				// The card reference is read before UpdateUserDeck so the coroutine can compare
				// stats before and after the server result.
				ZZDP_Character beforeCharacterCard = currentEquipTargetDeck.Card;
				currentEquipTargetDeck.UpdateUserDeck(characterData);
				ZZDP_Character afterCharacterCard = currentEquipTargetDeck.Card;
				
				StartCoroutine(StatusFlowAnimation(beforeCharacterCard, afterCharacterCard));
				
				selectedCharacter.SetCardIcon(currentEquipTargetDeck, true);

				// The same server data is applied to the matching card in the user's card list.
				var originalData = Singleton<UserinfoManager>.Instance.HasCards.Find(x => x.UserDeckIndex == characterData.userDeckIndex);
				if (originalData != null) {
					originalData.UpdateUserDeck(characterData);
				}
                UpdateEquipInfo();

				// Rebuilding the baseline from the saved result makes IsEquipitemChanged compare
				// against what the server now holds.
				beforeCardEquipList.Clear();
				foreach (var copyItem in currentEquipTargetDeck.AttachedUserEquipList) {
					beforeCardEquipList.Add(copyItem.UserEquipIndex);
				}
            }
			else {
				Debug.LogError("no data");
			}
			
		} else if (res.result == (int)ResponseCode.NOT_ENOUGH_MOONSTONE) {
			Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "ムーンストーンが足りません\nムーントーンを購入しますか？", OnMoonStoneBuy, Dialog.Option.BLACK_MASK);
		}
	}
	
	/// <summary>
	/// Floats one label over the card for each nonzero change in base attack, HP and critical rate,
	/// 0.5 s apart. Gains are green with a plus sign, and losses are red with the value's own minus
	/// sign. Example: attack 100 to 130 shows a green +30.
	/// </summary>
	IEnumerator StatusFlowAnimation(ZZDP_Character before, ZZDP_Character after)
	{
		var attackGap = after.Cha_Attack - before.Cha_Attack;
		
		var hpGap = after.Cha_Hp - before.Cha_Hp;
		
		var criticalGap = after.Cha_Critical - before.Cha_Critical;
		
		GameObject flowLabelPrefab = Resources.Load("UI/FlowLabelForNGUI") as GameObject;
		
		if (attackGap > 0) {
			GameObject flowLabel = NGUITools.AddChild(selectedCharacter.gameObject, flowLabelPrefab);
			flowLabel.GetComponent<FlowLabel>().SetText("[7bfa13]攻撃 +" + attackGap);
			yield return new WaitForSeconds(0.5f);
		} else if (attackGap < 0) {
			GameObject flowLabel = NGUITools.AddChild(selectedCharacter.gameObject, flowLabelPrefab);
			flowLabel.GetComponent<FlowLabel>().SetText("[ff2600]攻撃 " + attackGap);
			yield return new WaitForSeconds(0.5f);
		}
		
		if (hpGap > 0) {
			GameObject flowLabel = NGUITools.AddChild(selectedCharacter.gameObject, flowLabelPrefab);
			flowLabel.GetComponent<FlowLabel>().SetText("[7bfa13]体力 +" + hpGap);
			yield return new WaitForSeconds(0.5f);
		} else if (hpGap < 0) {
			GameObject flowLabel = NGUITools.AddChild(selectedCharacter.gameObject, flowLabelPrefab);
			flowLabel.GetComponent<FlowLabel>().SetText("[ff2600]体力 " + hpGap);
			yield return new WaitForSeconds(0.5f);
		}
		
		if (criticalGap > 0f) {
			GameObject flowLabel = NGUITools.AddChild(selectedCharacter.gameObject, flowLabelPrefab);
			flowLabel.GetComponent<FlowLabel>().SetText("[7bfa13]会心 +" + string.Format("{0:N1}", criticalGap));
			yield return new WaitForSeconds(0.5f);
		} else if (criticalGap < 0f) {
			GameObject flowLabel = NGUITools.AddChild(selectedCharacter.gameObject, flowLabelPrefab);
			flowLabel.GetComponent<FlowLabel>().SetText("[ff2600]会心 " + string.Format("{0:N1}", criticalGap));
			yield return new WaitForSeconds(0.5f);
		}
		
		yield return null;
	}
	
	/// <summary>
	/// 必要ムーンストーンの計算
	/// </summary>
	/// <returns>The total need moon stone.</returns>
	private int GetTotalNeedMoonStone()
	{
		// Adds one for each slot whose committed equip has grade 4 or more and is no longer the
		// same object in the slot, so replacing or removing it costs one. Example: a grade-5
		// weapon swapped and a grade-3 cap removed gives 1. A non-null target is required.
		int totalNeed = 0;

		int index = 1;
		foreach (CardEquipPartItem item in cardEquipPartItemList) {
			ZZDP_UserEquip currentEquipItem = currentEquipTargetDeck.AttachedUserEquipList.Find(x => x.Equip.DpEquipCategory == index);
			
			var afterEquipItem = item.GetData();
			
			if (currentEquipItem != null && afterEquipItem != currentEquipItem && currentEquipItem.Equip.DpEquipGrade >= MOONSTONE_REQUIRE_GRADE) {
				totalNeed += 1;
			}
			
			index++;
		}
		
		return totalNeed;
	}
	
	bool IsChangedEquipItem()
	{
		// Returns true as soon as any slot's object differs from the committed equip of its
		// category; a null target gives false.
		if (currentEquipTargetDeck == null) return false;

		int index = 1;
		foreach (CardEquipPartItem item in cardEquipPartItemList) {
			ZZDP_UserEquip currentEquipItem = currentEquipTargetDeck.AttachedUserEquipList.Find(x => x.Equip.DpEquipCategory == index);
			var afterEquipItem = item.GetData();
			if (currentEquipItem != afterEquipItem) {
				return true;
			}
			index++;
		}
		
		return false;
	}
	
	bool IsAlertEquipItem()
	{
		// Looks only at incoming items: true if a slot holds an equip other than the committed one
		// and that equip's grade is 4 or more. Removing items alone never triggers it.
		if (currentEquipTargetDeck == null) return false;

		int index = 1;
		foreach (CardEquipPartItem item in cardEquipPartItemList) {		
			var afterEquipItem = item.GetData();
			if (afterEquipItem != null) {
				ZZDP_UserEquip currentEquipItem = currentEquipTargetDeck.AttachedUserEquipList.Find(x => x.Equip.DpEquipCategory == index);
				if (currentEquipItem != afterEquipItem && afterEquipItem.Equip.DpEquipGrade >= MOONSTONE_REQUIRE_GRADE) {
					return true;
				}
			}
			index++;
		}
		
		return false;
	}
}
