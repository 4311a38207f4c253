/*
 * Lists the player's gacha tickets as tappable rows, skipping the tutorial gacha and any ticket
 * with a count of zero. Tapping a row with at least one ticket hands it to the parent gacha panel
 * and closes this dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class GachaTicketUseDlg : DialogBase {
    public UIGrid grid;
    public GameObject prefab;
    
    private GachaMainPanel parent;

    public void InitGachaTicketUseDlg(GachaMainPanel parentPanel, List<GachaTicketPair> myGachaTicketList) {
        parent = parentPanel;
        
        foreach (GachaTicketPair item in myGachaTicketList) {
            // The tutorial gacha id is read from the common value table again for each ticket.
            if( item.gachaId == ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.TUTORIAL_GACHA_ID) ) {
                continue;
            }

            if (item.ticketCount == 0) {
                continue;
            }
            
            GameObject go = NGUITools.AddChild(grid.gameObject, prefab);
            GachaTicketUseDlgItem useDlgItem = go.GetComponent<GachaTicketUseDlgItem>();
            useDlgItem.InitItem(this, item);

        }
        // Asks the grid to lay out the rows just added.
        grid.repositionNow = true;
    }

    public void OnClickGachaTicketItem(GachaTicketPair item) {
        if (item.ticketCount <= 0) {
            return;
        }

        parent.OnGachaTicketClick(item);
        Close(true);
    }
}
