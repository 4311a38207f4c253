/*
 * Runs the equipment combine screen. Material slots are filled from a selection panel, and once
 * five items are chosen and gold suffices, their ids are sent to the combine API. On success it
 * updates gold and the owned-equipment list, then runs an animation sequence that empties the
 * slots, reveals the result icon, steps through its grade and opens an info dialog. bAnimation and
 * the SceneManager lock bracket that sequence: StartAnimation sets both and ResultAnimation
 * releases both. currentSelectMaterialList is the shared selection; it is rebuilt from the slots
 * before the picker opens and replaced by the picker's callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EquipItemCombineMainPanel : TweenAnimatorBasePanel {

	/// <summary>
	/// The combine button shows its "on" sprite and a request is allowed only when at least this
	/// many materials are selected.
	/// </summary>
	private const int COMBINE_MATERIAL_COUNT = 5;			//재료 무기 숫자(5개가 들어와야함)

	/// <summary>
	/// These sprite names are swapped into combineButton.normalSprite to show whether a combine is
	/// ready.
	/// </summary>
	const string buttonOn = "ui_equip_combine_button_on";
	const string buttonOff = "ui_equip_combine_button_off";

	public EquipItemCombineMaterialItem[] materialItemList;

	public UILabel needGoldLabel;

	public UISprite resultIcon;

	public EquipItemSelectPanel equipItemSelectPanel;

	public Animator combineAnimator;
	public Transform animationItemRootTransform;

	public UIButton combineButton;

	/// <summary>
	/// Set from the server response and read by OnAnimationComplete to show the result icon.
	/// </summary>
	ZZDP_UserEquip resultEquipItem;

	public RareGradeObject resultItemRareOb;

	public Texture itemFrame_default;
	public Texture itemFrame_result;

	public UITexture itemFrameTexture;

	//합성 중에 걸어주는 플래그
	bool bAnimation = false;


	void Start () {
		ClearResultItem();

		foreach ( EquipItemCombineMaterialItem item in materialItemList ) {
			item.SetEquipItemCombineMaterialItem( this, null );
		}

		combineButton.normalSprite = buttonOff;


		// Invoke calls the method by its name string after 0.1 s, so renaming InvokeStart breaks
		// the call.
		Invoke( "InvokeStart", 0.1f );
	}

	private void InvokeStart() {
		ShowPanel( null );
	}

	/// <summary>
	/// Hiding this panel discards both the shown result and the selected materials.
	/// </summary>
	protected override void OnHideComplete() {
		ClearResultItem();
		ClearMaterialItem();
	}

	public void ClearMaterialItem() {
		//장착한 슬롯을 비워준다
		foreach ( EquipItemCombineMaterialItem item in materialItemList ) {
			item.SetEmpty();
		}

		currentSelectMaterialList.Clear();
	}

	List<ZZDP_UserEquip> currentSelectMaterialList = new List<ZZDP_UserEquip>();

	//화면 블러하고 선택 화면 뛰운다
	public void OnShowEquipItemSelectPanel() {
		// Ignored while the combine sequence runs, so the selection cannot change mid-animation.
		if ( bAnimation ) {
			return;
		}

		// Only filled slots are added, so the picker opens with exactly the items already placed.
		currentSelectMaterialList.Clear();
		foreach ( EquipItemCombineMaterialItem item in materialItemList ) {
			if ( item.GetData() != null ) {
				currentSelectMaterialList.Add( item.GetData() );
			}
		}

		//지금 들어와있는거 넘겨준다
		equipItemSelectPanel.InitEquipItemSelectPanel(
			COMBINE_MATERIAL_COUNT,
			OnCallbackEquipItemSelect,
			currentSelectMaterialList,
			true,
			ZZGameDefine.EquipCategory.All,
			0L,
			false );

		// The callback brings this panel back with SetActive(true) rather than ShowPanel.
		HidePanel( equipItemSelectPanel );
	}

	void OnCallbackEquipItemSelect( List<ZZDP_UserEquip> list ) {
		ClearResultItem();

		//hide대신 Active로 돌림
		base.gameObject.SetActive( true );

		// An oversized selection is rejected whole, and the existing slots are left as they were.
		if ( list.Count > materialItemList.Length ) {
			Debug.LogError("equip item select count is over");
			return;
		}

		ClearMaterialItem();

		// The picker's list object itself becomes the shared selection.
		currentSelectMaterialList = list;

		int index = 0;

		Debug.Log( list.Count );

		foreach ( ZZDP_UserEquip equipItem in list ) {
			materialItemList[ index ].SetEquipItemCombineMaterialItem( this, equipItem );
			index ++;
		}

		// The cost is shown with group separators; for example, 12000 is shown as 12,000 in an
		// English culture.
		if ( currentSelectMaterialList.Count >= COMBINE_MATERIAL_COUNT ) {
			combineButton.normalSprite = buttonOn;

			needGoldLabel.text = string.Format( "{0:N0}", ZZDP_Game.Instance.CManager.GetGoldForEquipCombine() );
		} else {
			needGoldLabel.text = "0";
		}

	}

	public void OnCombineButtonClick() {
		if ( bAnimation ) {
			return;
		}

		Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false, 1.0f);
		// Fewer than five materials does nothing. A cost exactly equal to the gold held is enough.
		if ( currentSelectMaterialList.Count >= COMBINE_MATERIAL_COUNT ) {
			if ( ZZDP_Game.Instance.CManager.GetGoldForEquipCombine() <= Singleton<UserinfoManager>.Instance.Gold ) {
				RequestCombine();
			} else {
				Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "ゴールドが足りません", null, Dialog.Option.BLACK_MASK );
			}
		}
	}

	void OnGoldBuyDlg( string name ) {
		if ( name == "yes" ) {
			Singleton<SceneManager>.Instance.LoadScene( Define.SceneIndex.SHOP_SCENE, true );
		}
	}

	void RequestCombine() {
		APIEquipmentCombineReq reqBody = new APIEquipmentCombineReq();
		reqBody.UniqueId = new List<long>();

		foreach ( ZZDP_UserEquip materialData in currentSelectMaterialList ) {
			// The request carries each material's UserEquipIndex.
			reqBody.UniqueId.Add( materialData.UserEquipIndex );
		}

		NetworkProcesser.SendProcess("/api/equipment/Combine", reqBody, OnResponsCombine, true);
	}


	private void OnResponsCombine( WWW respons ) {
		APIEquipmentCombineRes resBody = NetworkProcesser.RecvProcess< APIEquipmentCombineRes >( respons );

		// Non-zero results leave the screen unchanged.
		if ( resBody.result == 0 ) {
			resultEquipItem = new ZZDP_UserEquip( resBody.combineResultEquipment );

			// The gold spent is computed as the old gold minus remainGold, so this call must run
			// before UpdateGold. For example, 50,000 gold with 38,000 remaining logs 12,000.
			TapjoyUnity.Tapjoy.TrackEvent("Economy","UseGold","Combine",null,"combine",Singleton<UserinfoManager>.Instance.Gold - resBody.remainGold,null,0,null,0);

			Singleton<UserinfoManager>.Instance.UpdateGold( resBody.remainGold );

			// The new item is added, and the materials are removed by reference from the owned
			// list.
			Singleton<UserinfoManager>.Instance.HasEquips.Add( resultEquipItem );

			foreach ( ZZDP_UserEquip data in currentSelectMaterialList ) {
				Singleton<UserinfoManager>.Instance.HasEquips.Remove( data );
			}

			// Clearing the selection keeps a repeated click from resending the same ids.
			currentSelectMaterialList.Clear();

			StartCoroutine( StartAnimation() );
		}
	}

	public void OnAnimationComplete() {
		itemFrameTexture.mainTexture = itemFrame_result;
		resultIcon.gameObject.SetActive( true );
		// The equipment index string serves as both the atlas lookup key and the sprite name.
		resultIcon.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetEquipItemIcon( resultEquipItem.Equip.DpEquipIndex.ToString() );
		resultIcon.spriteName = resultEquipItem.Equip.DpEquipIndex.ToString();

		StartCoroutine( ResultAnimation( resultEquipItem ) );

		Singleton<SoundManager>.Instance.PlayEffect( "UI/ui_combine" );

		// SetEmpty shows the empty tip again, whereas the earlier SetVirtualEmpty kept it hidden
		// during the animation.
		foreach ( EquipItemCombineMaterialItem item in materialItemList ) {
			item.SetEmpty();
		}
	}

	IEnumerator ResultAnimation( ZZDP_UserEquip resultEquip ) {
		// Advances one grade every 0.5 s. For example, grade 3 shows 1, 2 and 3 over 1.5 s, then
		// waits 2 s before opening the dialog.
		for ( int i = 1; i <= resultEquip.Equip.DpEquipGrade; i++ ) {
			resultItemRareOb.InitGrade( i );
			yield return new WaitForSeconds( 0.5f );
		}

		yield return new WaitForSeconds( 2.0f );

		GameObject ob = Singleton<DialogManager>.Instance.AddDialog("EquipItemInfoDlgShort", string.Empty, null, Dialog.Option.BLACK_MASK );
		ob.GetComponent<EquipItemInfoDlg>().InitEquipItemInfoDlg( resultEquip );

		// Input is released only here, at the end of the sequence.
		ClearResultItem();
		bAnimation = false;
		Singleton<SceneManager>.Instance.UnLock();
	}

	public void ClearResultItem() {
		itemFrameTexture.mainTexture = itemFrame_default;
		resultIcon.gameObject.SetActive( false );
		resultItemRareOb.InitGrade( 0 );
	}

	/// <summary>
	/// Raises the animation move start event.
	/// </summary>
	public void OnAnimationMoveStart() {
		foreach ( EquipItemCombineMaterialItem item in materialItemList ) {
			item.SetVirtualEmpty();
		}
	}

	/// <summary>
	/// Each child of animationItemRootTransform must carry both TweenRotation and
	/// UI2DSpriteAnimation; both are restarted along with the animator trigger. After 0.5 s the
	/// slots are emptied without showing the empty tip.
	/// </summary>
	IEnumerator StartAnimation() {
		combineButton.normalSprite = buttonOff;
		bAnimation = true;
		Singleton<SceneManager>.Instance.Lock();

		Singleton<SoundManager>.Instance.PlayEffect( "UI/ui_levelup" );

		combineAnimator.SetTrigger( "combine" );
		for ( int i = 0; i < animationItemRootTransform.childCount; i++ ) {
			animationItemRootTransform.GetChild( i ).GetComponent<TweenRotation>().ResetToBeginningCustom();
			animationItemRootTransform.GetChild( i ).GetComponent<UI2DSpriteAnimation>().enabled = true;
			animationItemRootTransform.GetChild( i ).GetComponent<UI2DSpriteAnimation>().ResetToBeginning();
		}
		
		yield return new WaitForSeconds( 0.5f );
		
		//애니메이션 전에 무기 해제 처리
		foreach ( EquipItemCombineMaterialItem item in materialItemList ) {
			item.SetVirtualEmpty();
		}
	}

}
