/*
 * One ticket row: it shows the gacha name with literal backslash-n sequences turned into line
 * breaks, and the count as "x3" for three tickets. A click passes the stored pair back to the
 * owning dialog.
 */
using UnityEngine;

public class GachaTicketUseDlgItem : MonoBehaviour {

    public UILabel nameLabel;
    public UILabel countLabel;

    GachaTicketUseDlg parentPanel;
    GachaTicketPair data;
    
    public void InitItem(GachaTicketUseDlg parent, GachaTicketPair pair) {
        parentPanel = parent;
        nameLabel.text = pair.gachaName.Replace("\\n", "\n");
        countLabel.text = "x" + pair.ticketCount;
        data = pair;
    }

    void OnClick() {
        parentPanel.OnClickGachaTicketItem(data);
    }

}
