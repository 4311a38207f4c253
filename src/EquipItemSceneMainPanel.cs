/*
 * Sets up the equipment list screen: it initializes the select panel, switches it to sell mode
 * once if a global flag requests it, and then shows it.
 */
using UnityEngine;


public class EquipItemSceneMainPanel : MonoBehaviour {

	public EquipItemSelectPanel equipListPanel;

	void Start () {

		equipListPanel.InitEquipItemSelectPanel( 1, null, null, false, ZZGameDefine.EquipCategory.All, 0L, true );

		if ( Singleton<GlobalDataManager>.Instance.bEquipSellModeReserved ) {
			equipListPanel.SellMode();
			Singleton<GlobalDataManager>.Instance.bEquipSellModeReserved = false;
		}

		equipListPanel.PanelInvoke();
	}
}
