/*
 * Represents one combine material slot: it shows an equipment's level, icon and grade frame, or an
 * empty state. Clicks are forwarded to the owning panel to open the picker. The panel reads
 * equipData back through GetData when it rebuilds its selection.
 */
using UnityEngine;

public class EquipItemCombineMaterialItem : MonoBehaviour {
	
	public UILabel levelLabel;
	public GameObject emptyTipObject;
	public UISprite iconSprite;
	public UISprite frameSprite;
	
	ZZDP_UserEquip equipData;
	EquipItemCombineMainPanel parentPanel;

	public RareGradeObject rareOb;

	public void SetEquipItemCombineMaterialItem( EquipItemCombineMainPanel parent , ZZDP_UserEquip data ) {
		this.parentPanel = parent;
		equipData = data;


		if (equipData == null) {
			SetEmpty();
		} else {
			// Level 0 shows no label; any other level shows as "+N", for example "+3".
			if (equipData.Equip.DpEquipLevel != 0) {
				levelLabel.text = "+" + equipData.Equip.DpEquipLevel;
			} else {
				levelLabel.text = string.Empty;
			}
			Debug.Log(data.Equip.DpEquipIndex);

			iconSprite.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetEquipItemIcon( equipData.Equip.DpEquipIndex.ToString() );

			iconSprite.spriteName = equipData.Equip.DpEquipIndex.ToString();
			
			frameSprite.spriteName = ProjectCUtil.GetEquipItemFrameNameByRareGrade(equipData.Equip.DpEquipGrade);
			// Each sprite is first set to its native size, then given a fixed width with the
			// height following the aspect ratio: 100 for the frame and 70 for the icon.
			frameSprite.MakePixelPerfect();

			frameSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
			frameSprite.width = 100;

			iconSprite.MakePixelPerfect();


			iconSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
			iconSprite.width = 70;

			emptyTipObject.SetActive(false);
		}
	}
	
	public void SetEmpty() {
		equipData = null;
		levelLabel.text = string.Empty;
		iconSprite.spriteName = string.Empty;
		frameSprite.spriteName = string.Empty;
		emptyTipObject.SetActive( true );
		emptyTipObject.GetComponent<TweenAlpha>().ResetToBeginning();
	}

	/// <summary>
	/// Like SetEmpty, this drops the data, but it keeps the empty tip hidden instead of showing it
	/// and restarting its fade.
	/// </summary>
	public void SetVirtualEmpty() {
		equipData = null;
		levelLabel.text = string.Empty;
		iconSprite.spriteName = string.Empty;
		frameSprite.spriteName = string.Empty;
		emptyTipObject.SetActive( false );
	}
	
	public ZZDP_UserEquip GetData() {
		return equipData;
	}
	
	private void OnClick() {
		
		Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false, 1.0f);
		
		// parentPanel stays null until the panel assigns it, so clicks before that only play the
		// sound.
		if ( parentPanel != null ) {
			parentPanel.OnShowEquipItemSelectPanel();
		}
	}
}
