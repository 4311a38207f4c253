/*
 * Shows one team-deck slot: a ZZDP_UserDeck's attack, HP, critical and level, its element frame
 * and background, its grade stars and its battle icon, or dashes when the slot is empty.
 * InitTeamDeckItemCard fills the view and stores the deck, and SetEmptyItem clears both. The swap
 * methods re-initialize one or two slots, play the equip animation, then ask the parent team item
 * and the scene manager's main panel to refresh. A click hands this slot to
 * DeckEditMainSceneManager, and a long touch opens a character info dialog whose callback
 * refreshes the stat labels.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Define;

public class DeckEditTeamDeckItemCard : MonoBehaviour {
    private const string EMPTY_SLOT_NAME = "ui_cha_slot";
    //タイトルラベル
    public UILabel atkLabel;
    public UILabel hpLabel;
    public UILabel criticalLabel;
    public UILabel lvLabel;

    public UITexture selectMark;
    public UISprite frameSprite;
    public UISprite bgSprite;

    /// <summary>
    /// Null marks an empty slot; GetData returns it, and UpdateBattleIcon and OnLongTouch return
    /// early on null.
    /// </summary>
    private ZZDP_UserDeck deckItem = null; 

	private UIAtlas defaultEmtpySlotUIAtlas = null;
	
	public UITexture iconTexture;
	public UISprite elementSprite;
    /// <summary>
    /// May be null; both swap methods check it before calling UpdateTeamStatus.
    /// </summary>
    private DeckEditTeamDeckItem parentItem;


    //★アイコン
    public RareGradeObject rareOb;

    #region Initialize
    /// <summary>
    /// The parent is stored before the null check, so an empty slot still knows its team item for
    /// later swaps. With bAutoLoad true the icon is loaded from its asset bundle; otherwise it is
    /// expected to come through UpdateBattleIcon.
    /// </summary>
    public void InitTeamDeckItemCard(DeckEditTeamDeckItem parent, ZZDP_UserDeck deck, bool bAutoLoad = false)
	{
        parentItem = parent;
		if (deck == null) {
			SetEmptyItem();
			return; 
		}

        // Turns back on the icon object that SetEmptyItem hides.
        this.transform.FindChild("cardimage").FindChild("characterIconBig").gameObject.SetActive(true);
        this.deckItem = deck;
        selectMark.mainTexture = Resources.Load("Texture/ui_card_frame") as Texture;
        selectMark.MakePixelPerfect();

        //Update Status
        atkLabel.text = string.Format("{0}", deckItem.Card.Cha_Attack);
        hpLabel.text = string.Format("{0}", deckItem.Card.Cha_Hp);
        // "N1" gives one decimal place with group separators, so 1234.56 shows as "1,234.6" under
        // an English culture.
        criticalLabel.text = string.Format("{0:N1}", deckItem.Card.Cha_Critical);
        lvLabel.text = string.Empty + deckItem.Card.Cha_Level;
        frameSprite.spriteName = ProjectCUtil.GetCharacterFrameNameByElement(deck.Card.Cha_ElementType);
        elementSprite.spriteName = deck.Card.Cha_Type_Img;

        //グレードUI初期化
        rareOb.InitGrade(deck.Card.Cha_Grade, true);
        // Casting to UnityEngine.Object uses Unity's overloaded null check, so an unassigned or
        // destroyed sprite is skipped.
        if ((UnityEngine.Object)bgSprite != null)
        {
            bgSprite.spriteName = ProjectCUtil.GetElementBgLargeSpriteName(deck.Card.Cha_ElementType);
        }
        //自動テクスチャ適用 
        if (bAutoLoad)
        {
            IconSetting();
        }
    }

    private void IconSetting () {
        // With Cha_Img "abc" this builds
        // "Assets/ABResource/_Resources/AB/Texture/CharacterBattleIcon/battle_abc.png".
        string path = ResourcePath.ASSETBUNDLE_PATH + ResourcePath.RES_CHARACTER_BATTLE_ICON + deckItem.Card.Cha_Img + ".png";
        AssetBundleManager.LoadSingleAssetbundle(path, (Dictionary<string,UnityEngine.Object> dicObj,string error) =>
        {
            // Every loaded object is assigned in turn, so the last key iterated decides the
            // texture.
            foreach( var key in dicObj.Keys )
            {
                this.iconTexture.mainTexture = dicObj[key] as Texture;
            }
        });
    }

    public void UpdateBattleIcon(Dictionary<string,UnityEngine.Object> output )
    {
        if(null == deckItem)
        {
            return;
        }
        // The key uses the same "battle_" prefix as RES_CHARACTER_BATTLE_ICON; if the key is
        // absent, the current texture stays.
        if(output.ContainsKey("battle_" + deckItem.Card.Cha_Img))
        {
            iconTexture.mainTexture = output["battle_" + deckItem.Card.Cha_Img] as Texture;
        }
    }
    #endregion

    /// <summary>
    /// Clears the data so GetData returns null, and hides the select mark and the icon.
    /// </summary>
    public void SetEmptyItem()
	{
		deckItem = null;

        //Update Status
        atkLabel.text = "-";
        hpLabel.text = "-";
        criticalLabel.text = "-";
        selectMark.gameObject.SetActive(false);
        this.transform.FindChild("cardimage").FindChild("characterIconBig").gameObject.SetActive(false);
    }
	
	public ZZDP_UserDeck GetData()
	{
		return deckItem;
	}
	
	#region ItemMode Setting
	public void NormalMode () {
		selectMark.gameObject.SetActive(false);
	}
	/// <summary>
	/// Shows the select mark and restarts its TweenAlpha from the beginning.
	/// </summary>
	public void EditMode () {
		selectMark.gameObject.SetActive(true);
		//tween start
		var tween = selectMark.GetComponent<TweenAlpha>();
		tween.ResetToBeginningCustom();
	}
	#endregion

    /// <summary>
    /// Takes the inventory item's deck, re-initializes with auto-load, plays the equip animation,
    /// then refreshes team status and the inventory list.
    /// </summary>
    public void SwapUserDeck(DeckEditInventoryCardItem item)
	{
        this.deckItem = item.GetData();
		InitTeamDeckItemCard(parentItem, this.deckItem, true);
	    ActiveAnimation.Play(iconTexture.GetComponent<Animator>(), "equipAnimation", AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable);
        if (null != parentItem)
        {
            parentItem.UpdateTeamStatus();
        }
        Singleton<DeckEditMainSceneManager>.Instance.mainPanel.UpdateInventoryItem();
    }

    public void SwapDeckPosition(DeckEditTeamDeckItemCard item)
    {
		// The first Init call overwrites this.deckItem, so the old deck is buffered first; without
		// this, both slots would end up with the other card. If either side was empty, that side
		// becomes empty and its animation is skipped.
		ZZDP_UserDeck dataBuf = this.deckItem; 
		InitTeamDeckItemCard(parentItem, item.GetData(), true);
		item.InitTeamDeckItemCard(parentItem, dataBuf, true);
        if (item.GetData() != null)
        {
            ActiveAnimation.Play(item.iconTexture.GetComponent<Animator>(), "equipAnimation", AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable);
        }
        if (this.GetData() != null)
        {
            ActiveAnimation.Play(iconTexture.GetComponent<Animator>(), "equipAnimation", AnimationOrTween.Direction.Forward, AnimationOrTween.EnableCondition.DoNothing, AnimationOrTween.DisableCondition.DoNotDisable);            
        }
        if (null != parentItem)
        {
            parentItem.UpdateTeamStatus();
        }
        Singleton<DeckEditMainSceneManager>.Instance.mainPanel.UpdateInventoryItem();
    }

    void OnClick()
    {
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false, 1);
        Debug.Log("deck click");
        // Plays the click sound first, then passes this slot to the scene manager.
        Singleton<DeckEditMainSceneManager>.Instance.SelectTeamDeckCardItem(this);
    }

    void OnLongTouch()
    {
        // An empty slot ignores long touches, so the dialog always receives a deck.
        if (null == deckItem)
        {
            return;
        }
        var charDlg = Singleton<DialogManager>.Instance.AddDialog("CharacterInfoDlg", string.Empty, null, Dialog.Option.BLACK_MASK).GetComponent<CharacterInfoDlg>();
        charDlg.InitCharacterInfoDlg(deckItem, UpdateStatus);
    }

    /// <summary>
    /// Refreshes only the labels, not the frame or grade. It relies on deckItem being set, which
    /// OnLongTouch ensured before it opened the dialog.
    /// </summary>
    private void UpdateStatus()
    {
        //Update Status
        atkLabel.text = string.Format("{0}", deckItem.Card.Cha_Attack);
        hpLabel.text = string.Format("{0}", deckItem.Card.Cha_Hp);
        criticalLabel.text = string.Format("{0:N1}", deckItem.Card.Cha_Critical);
        lvLabel.text = string.Empty + deckItem.Card.Cha_Level;
    }
}
