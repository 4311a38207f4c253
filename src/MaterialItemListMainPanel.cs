/*
 * On Start, sets up the selection panel for all item types and then calls its PanelInvoke.
 */
using UnityEngine;

public class MaterialItemListMainPanel : MonoBehaviour {

    public MaterialItemListSelectPanel invenPanel;
	
	void Start () 
    {
        invenPanel.InitEquipItemSelectPanel(ZZGameDefine.ItemType.All);
        invenPanel.PanelInvoke();
	}
}
