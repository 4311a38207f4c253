/*
 * Fills an item info dialog for an item id. The icon is taken from the atlas manager with the id
 * as its sprite name and sized to 70 pixels; the frame, name and description come from the entry
 * with that id in ZZDataContainer's item list.
 */
using UnityEngine;

public class MaterialItemInfoDlg : DialogBase 
{
	public UILabel	name;
	public UILabel	desc;
	public UISprite	icon;
	public UISprite	frame;
	
	public override void Start()
	{
		base.Start();
	}
	
	public void InitMaterialItemInfoDlg(int itemid)
	{
		icon.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetItemIcon(itemid.ToString());
		icon.spriteName = itemid.ToString();
		ProjectCUtil.SetSpriteSizeByMakePixelPerfact(icon,70);
		
		ZZData_Item targetItem = ZZDataContainer.Instance.itemList.Find( x => x.ItemId == itemid );
		if( targetItem != null )
		{
			frame.spriteName = ProjectCUtil.GetMaterialItemFrameNameByRareGrade(targetItem.Grade);
		}
		else
		{
			// When the id is not in the item list, the frame falls back to grade 1 and the name
			// and description labels keep their previous text.
			frame.spriteName = ProjectCUtil.GetMaterialItemFrameNameByRareGrade(1);
		}
		
		ZZData_Item itemInfo = ZZDataContainer.Instance.itemList.Find( x=> x.ItemId == itemid );
		if( itemInfo != null )
		{
			name.text = itemInfo.Name;
			desc.text = itemInfo.Description;
		}
	}
}
