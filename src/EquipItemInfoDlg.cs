/*
 * Shows an equipment item's stats, skill and build-up requirements, and drives the build-up flow.
 * The owned-equip init keeps the user equip and a callback, which enables build-up; the
 * master-equip init is view-only. Build-up asks for confirmation, sends an enhance request and
 * plays the upgrade animation on success. OnUpgradeAnimationComplete then applies the result,
 * redraws the panel and calls back. bServerConnect stays true from the request until that
 * completion or a failed result, and blocks the back key in the meantime.
 */
using UnityEngine;
using System.Linq;

public class EquipItemInfoDlg : DialogBase
{
	public UILabel equipNameLabel;
	public UILabel myAtkLabel;
	public UILabel myHpLabel;
	public UILabel myCriticalLabel;
	public UILabel myAtkPlusLabel;
	public UILabel myHpPlusLabel;
	public UILabel myCriticalPlusLabel;
	public UILabel skillInfoLabel;
	public UILabel skillInfoDescLabel;
	public UILabel itemDescLabel;
	public UISprite itemIcon;
	public RareGradeObject rareOb;

	public GameObject buildupMaterialPanel;
	public GameObject buildupMaxLabel;
	public UILabel buildUpMaterialDesc;
	/// <summary>
	/// Slots are matched by index to the children of forAnimationRoot and to the condition list of
	/// the next level's build-up data.
	/// </summary>
	public EquipItemInfoMaterialItem[] buildUpMaterialItemList;
	public UILabel needGoldLabel;
	public UIButton buildupButton;
	public Transform forAnimationRoot;

	/// <summary>
	/// Equipment returned by a successful enhance, held until OnUpgradeAnimationComplete applies
	/// it.
	/// </summary>
	ZZData_UserEquip resultEquip;

	public GameObject maxMark;

	System.Action<ZZDP_UserEquip> buildUpCallback;

	/// <summary>
	/// Set only by the owned-equip init; while it is null the build-up button is disabled and
	/// OnClickBuildup returns early.
	/// </summary>
	ZZDP_UserEquip userEquipItem;
	ZZDP_Equip equipItem;

	public void InitEquipItemInfoDlg(ZZDP_UserEquip item , System.Action<ZZDP_UserEquip> callback = null )
	{
		userEquipItem = item;
		buildUpCallback = callback;

		if( maxMark != null )
		{
			maxMark.SetActive( false );
		}

		InitInfo(userEquipItem.Equip);
	}

	/// <summary>
	/// View-only path: userEquipItem is left untouched, so on a fresh dialog it stays null and no
	/// build-up can start.
	/// </summary>
	public void InitEquipItemInfoDlg(ZZDP_Equip item)
	{
		equipItem = item;
		InitInfo(equipItem);
	}


	/// <summary>
	/// In tutorial mode, mask taps are ignored so the dialog can't be dismissed.
	/// </summary>
	public override void OnMaskClicked()
	{
		if (Singleton<TutorialManager>.Instance.IsTutorialMode() == true)
		{
			return;
		}

		base.OnMaskClicked();
	}

	/// <summary>
	/// Redraws the whole panel from equip; bStatusAnimation makes the plus values tween and is
	/// passed as true only after an upgrade.
	/// </summary>
	void InitInfo(ZZDP_Equip equip , bool bStatusAnimation = false )
	{
		itemIcon.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetEquipItemIcon(equip.DpEquipIndex.ToString());
		itemIcon.spriteName = equip.DpEquipIndex.ToString();
		itemIcon.MakePixelPerfect();

		itemIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
		itemIcon.width = 120;
        equipNameLabel.text = string.Format( "{0} (+{1})", equip.DpEquipName, equip.DpEquipLevel );
		UpdateStatus(equip, bStatusAnimation );

		this.itemDescLabel.text = equip.DpDesc1;
		this.rareOb.InitGrade(equip.DpEquipGrade);

		// Material equips and master-only items get a disabled button and skip the material panel
		// entirely.
		if (equip.DpIsMaterial == true || userEquipItem == null )
		{
			if (buildupButton != null )
			{
				buildupButton.isEnabled = false;
				buildupButton.GetComponent<UISprite>().spriteName = "ui_souchaku_list_button_off";					
			}
		}
		else
		{
			if (buildupMaterialPanel != null)
			{
				ViewBuildupMaterial(equip.DpEquipGrade, equip.DpEquipLevel , equip.DpEquipCategory == 4 );
			}
		}

		skillInfoLabel.text = equip.GetSkillName();
		// Skill text stores line breaks as a literal backslash-n, which is converted to real
		// newlines here.
		skillInfoDescLabel.text = equip.GetSkillDesc().Replace("\\n", "\n");

	}

	/// <summary>
	/// Called by a material slot tap with its item id; shows that item's name in the description
	/// label, and logs an error for an unknown id.
	/// </summary>
	public void OnSelectBuildUpMaterial(int itemIndex)
	{

		var itemMasterData = ZZDataContainer.Instance.itemList.Find(x => x.ItemId == itemIndex );

		if (itemMasterData == null)
		{
			Debug.LogError(" item master data is null");
			return;
		}

		buildUpMaterialDesc.text = itemMasterData.Name;
	}

	/// <summary>
	/// At level 10 or above, shows the max state with no materials. Otherwise the requirements are
	/// for level + 1: for example, level 4 shows the materials for reaching 5.
	/// </summary>
	void ViewBuildupMaterial(int grade, int level , bool isAccesory )
	{

		if( level >= 10 )
		{
			buildupMaterialPanel.SetActive( false );
			buildupMaxLabel.SetActive(true);
			buildupButton.isEnabled = false;

			if( maxMark != null )
			{
				maxMark.SetActive( true );
			}

			return;
		}

		// Animation children are hidden first, then re-shown only for slots that hold a real item.
		for( int i = 0; i < forAnimationRoot.childCount; i++ )
		{
			forAnimationRoot.GetChild( i ).gameObject.SetActive( false );
		}

        var buildupData = new ZZDP_EquipBuildUp(grade, level + 1, isAccesory);

        int index = 0;
        // Expects ConItemList to have no more entries than buildUpMaterialItemList and than
        // forAnimationRoot has children.
        foreach (var itemCon in buildupData.ConItemList)
        {
            this.buildUpMaterialItemList[index].InitItem(this, itemCon);
            if (itemCon != null && itemCon.ItemId != 0)
            {
                forAnimationRoot.GetChild(index).gameObject.SetActive(true);                
            }
            index++;
        }
		this.buildUpMaterialDesc.text = "強化素材";
        // The gold cost is looked up with the current level, not level + 1.
        int needComGold = ZZDefinition.ZZGlobalSingletonData<ZZDP_Game>.Instance.CManager.GetGoldForEquipBuildUp((ZZGameDefine.EquipGrade)grade,level);

		// Must run after the slots are filled, because availability reads each slot's red mark.
		bool bAvail = IsAvailableBuildup( needComGold );

		// Below the unlock level from the common values, the button stays disabled even with
		// enough gold and materials.
		if( Singleton<UserinfoManager>.Instance.Level < ZZDataContainer.Instance.GetCommonValueInt( ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.UNLOCK_MENU_EQUIP_BUILD_UP ) )
		{
			bAvail = false;
		}	

		this.buildupButton.collider2D.enabled = bAvail;
		this.buildupButton.SetState( bAvail ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled , true );

		if( bAvail == false )
		{
			this.buildupButton.GetComponent<UISprite>().spriteName = "ui_souchaku_list_button_off";					
		}
		else
		{
			this.buildupButton.GetComponent<UISprite>().spriteName = "ui_souchaku_list_button_on";					
		}


		// Shows the cost with thousands separators, in red when the player holds less than it.
		this.needGoldLabel.text = string.Format( "{0:N0}", needComGold );
		if (Singleton<UserinfoManager>.Instance.Gold >= needComGold)
		{
			this.needGoldLabel.color = Color.white;
		}
		else
		{
			this.needGoldLabel.color = Color.red;
		}
    }

    public void OnUpgradeAnimationHideObject()
    {
        for (int i = 0; i < forAnimationRoot.childCount; i++)
        {
            forAnimationRoot.GetChild(i).gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// Applies resultEquip to the matching owned equip and refreshes character-attached items. It
	/// then redraws with stat tweens, hands the updated owned entry to the callback, and clears
	/// bServerConnect so the back key works again.
	/// </summary>
	public void OnUpgradeAnimationComplete()
	{
		var hasItemUpdated = Singleton<UserinfoManager>.Instance.HasEquips.Find(x => x.UserEquipIndex == resultEquip.userEquipIndex);

        if (hasItemUpdated != null)
        {		
            hasItemUpdated.UpdateData(resultEquip);
        }

        Singleton<UserinfoManager>.Instance.UpdateCharacterAttachItemForBuildUp();

        // Redrawing re-runs ViewBuildupMaterial, so the slot counts and the button reflect the
        // consumed items.
        InitInfo( new ZZDP_UserEquip( resultEquip ).Equip , true );

        if (buildUpCallback != null)
        {
            buildUpCallback( hasItemUpdated );
        }

        bServerConnect = false;
	}

	/// <summary>
	/// The base labels show totals. The plus labels show the current level's enhance bonus, tweened
	/// up from the previous level's bonus when bAnimatioin is true.
	/// </summary>
	public void UpdateStatus( ZZDP_Equip equip , bool bAnimatioin = false )
	{
		if( equip.DpEquipLevel > 0 )
		{		
			myAtkLabel.text = string.Format( "{0}" , equip.Ap );
			myHpLabel.text = string.Format( "{0}" , equip.Hp );
			myCriticalLabel.text = string.Format( "{0:N1}" , equip.Crt );
			
			// 強化前の強化値
			equip.ChangeLevel(  equip.DpEquipLevel - 1 );
			// equip is moved down one level to read its previous bonuses, then moved up by one
			// before the current values are read.
			int lastEnhanceAp = equip.EnhanceAp;
			int lastEnhanceHp = equip.EnhanceHp;
			float lastEnhanceCrt = equip.EnhanceCrt;
			
			// 強化後の強化値		
			equip.ChangeLevel(  equip.DpEquipLevel + 1 );
			// A bonus below 1 (below 0.1 for critical) leaves its plus label blank.
			if( equip.EnhanceAp >= 1 )
			{
				
				if( bAnimatioin )
				{
					myAtkPlusLabel.GetComponent<TweenScale>().ResetToBeginning();
					// iTween calls the named method with the interpolated value over 0.5 seconds,
					// so the name strings here must match the handler methods below.
					iTween.ValueTo(this.gameObject, iTween.Hash("from", (float)lastEnhanceAp, "to", (float)equip.EnhanceAp, "time", 0.5f, "onupdate", "OnUpdateStatusPlusAtk"));
				}
				else
				{
					myAtkPlusLabel.text = string.Format( "[fed062](+{0})" , equip.EnhanceAp );
				}
			}
			else
			{
				myAtkPlusLabel.text = string.Empty;
			}
			if( equip.EnhanceHp >= 1 )
			{
				if( bAnimatioin )
				{
					myHpPlusLabel.GetComponent<TweenScale>().ResetToBeginning();
					iTween.ValueTo(this.gameObject, iTween.Hash("from", (float)lastEnhanceHp, "to", (float)equip.EnhanceHp, "time", 0.5f, "onupdate", "OnUpdateStatusPlusHp"));
				}
				else
				{
					myHpPlusLabel.text = string.Format( "[fed062](+{0})" , equip.EnhanceHp );
				}
			}
			else
			{
				myHpPlusLabel.text = string.Empty;
			}
			
			
			if( equip.EnhanceCrt >= 0.1f )
			{
				if( bAnimatioin )
				{
					myCriticalPlusLabel.GetComponent<TweenScale>().ResetToBeginning();
					iTween.ValueTo(this.gameObject, iTween.Hash("from", (float)lastEnhanceCrt, "to", (float)equip.EnhanceCrt, "time", 0.5f, "onupdate", "OnUpdateStatusPlusCritical"));
				}
				else
				{
					myCriticalPlusLabel.text = string.Format( "[fed062](+{0:N1})" , equip.EnhanceCrt );
				}
			}
			else
			{
				myCriticalPlusLabel.text = string.Empty;
			}
		}
		else
		{
			myAtkLabel.text = string.Format( "{0:N0}" , equip.Ap );
			myHpLabel.text = string.Format( "{0:N0}" , equip.Hp );
			myCriticalLabel.text = string.Format( "{0:N1}" , equip.Crt );					
			
			myAtkPlusLabel.text = string.Empty;
			myHpPlusLabel.text = string.Empty;
			myCriticalPlusLabel.text = string.Empty;
		}
	}
	
	private void OnUpdateStatusPlusAtk( float value )
	{
		myAtkPlusLabel.text = string.Format( "[fed062](+{0})" , (int)value );
	}
	
	private void OnUpdateStatusPlusCritical( float value )
	{
		myCriticalPlusLabel.text = string.Format( "[fed062](+{0:N1})" , value );
	}
	
	private void OnUpdateStatusPlusHp( float value )
	{
		this.myHpPlusLabel.text = string.Format( "[fed062](+{0})" , (int)value );
	}

	/// <summary>
	/// Empty slots count as satisfied because SetEmpty hides their red mark; an empty slot array
	/// returns false.
	/// </summary>
	bool IsAvailableBuildup(int needGold)
	{

		if (this.buildUpMaterialItemList.Any() == false)
		{
			return false;
		}

		bool bAvail = Singleton<UserinfoManager>.Instance.Gold >= needGold;
        foreach (var itemMaterial in buildUpMaterialItemList)
        {

            if (itemMaterial.IsHasMaterialItem() == false)
            {
                bAvail = false;
                break;
            }
        }

        return bAvail;
    }

    /// <summary>
    /// Opens a DefaultYesNo confirmation whose callback starts the request only for "yes".
    /// </summary>
    public void OnClickBuildup()
    {
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false, 1.0f);

		if (userEquipItem == null)
		{
			return;
		}

		Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "装備を強化しますか？", OnDlgBuildUp, Dialog.Option.NONE );
    }

	void OnDlgBuildUp(string name)
	{
		if( name == "yes" )
		{
			RequestEquipBuildup();
		} 
	}
	
	bool bServerConnect = false;
	void RequestEquipBuildup()
	{
		// Set before sending, so the back key stays blocked until a failed response or the end of
		// the upgrade animation.
		bServerConnect = true;		
		
		APIEquipmentLevelupReq req = new APIEquipmentLevelupReq();
		req.TargetUniqueId = userEquipItem.UserEquipIndex;
		
		NetworkProcesser.SendProcess( "/api/equipment/Enhance"  , req , OnResponseEquipBuildup , true );		
	}
	
	void OnResponseEquipBuildup(WWW response)
	{
		APIEquipmentLevelupRes res = NetworkProcesser.RecvProcess<APIEquipmentLevelupRes>( response );
		
		// Only result 0 counts as success; any other code just clears bServerConnect.
		if( res.result == 0 )
        {
			this.buildupButton.isEnabled = false;
			this.buildupButton.GetComponent<UISprite>().spriteName = "ui_souchaku_list_button_off";					

			var updateEquip = res.levelupResultEquipment;
			
			if( updateEquip != null )
			{
				// Each animation child needs a TweenRotation and a UI2DSpriteAnimation; both
				// restart for the upgrade effect.
				for( int i = 0; i < forAnimationRoot.childCount; i++ )
				{
					forAnimationRoot.GetChild( i ).GetComponent<TweenRotation>().ResetToBeginningCustom();

					forAnimationRoot.GetChild( i ).GetComponent<UI2DSpriteAnimation>().enabled = true;
					forAnimationRoot.GetChild( i ).GetComponent<UI2DSpriteAnimation>().ResetToBeginning();
				}

				// Clears the slot icons 0.6 seconds in, while the "upgrade" Animator trigger
				// plays.
				Invoke( "InvokeClearForAnimation" , 0.6f );

				GetComponent<Animator>().SetTrigger( "upgrade" );
				resultEquip = updateEquip;

				Singleton<SoundManager>.Instance.PlayEffect( "UI/ui_levelup" , false , 1.0f );

				// Consumed materials take the server's remaining counts rather than being
				// subtracted locally.
				foreach (var updatedItem in res.usedRemainItemList)
				{

					var item = Singleton<UserinfoManager>.Instance.HasItems.Find(x => x.ItemId == updatedItem.itemId);
					if (item != null)
					{
						item.UpdateItem(updatedItem.itemCnt);
					}
				}
			}
			else
			{
				Debug.LogError( "no data result code : " + res.result );
			}

            // Tapjoy
            int price = Singleton<UserinfoManager>.Instance.Gold - res.remainGold;
			Singleton<UserinfoManager>.Instance.UpdateGold(res.remainGold);
			TapjoyUnity.Tapjoy.TrackEvent( "Economy" , "UseGold" , "EquipItemBuildup" , null , "equipItemBuipdUp" , price , null , 0 , null , 0 );
		}
		else
		{
			bServerConnect = false;
			return;
		}

	}

	// 次の強化でアニペシ終わったらそこも非表示
	void InvokeClearForAnimation()
	{
		// Each slot's IconHide also hides its red mark, so IsHasMaterialItem reports true until
		// the next InitItem.
		foreach (var material in this.buildUpMaterialItemList)
		{
			material.IconHide();
		}
	}

	/// <summary>
	/// The back key is ignored while a build-up request or its animation is pending.
	/// </summary>
	public override void OnBackButtonClickForAndroid()
	{
		if (bServerConnect == true)
		{
			return;
		}

		base.OnBackButtonClickForAndroid();
	}

}
