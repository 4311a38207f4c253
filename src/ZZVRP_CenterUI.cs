/*
 * Handles the ShowGameClear message by showing the game-clear popup panel and passing the message
 * parameters on to its score display.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class ZZVRP_CenterUI : ZZViewPanel
{
    #region override
    public override List<ZZDefinition.ZZMessageInformation> MessageInformations
    {
        get
        {
            if (null == messageInformations)
            {
                messageInformations = new List<ZZDefinition.ZZMessageInformation>();
                messageInformations.Add(new ZZDefinition.ZZMessageInformation("ShowGameClear", "ShowGameClear", this.gameObject));
            }
            return messageInformations;
        }
        set
        {
            base.MessageInformations = value;
        }
    }
    #endregion

    // Game Clear UI 웨이브 클리어 팝업
    public void ShowGameClear(Hashtable parameter)
    {
        // Activates the panel before calling GameScoreShow, which receives the parameter table
        // unchanged.
        guiObjects["Panel - GameClear"].SetActive(true);
        guiObjects["Panel - GameClear"].GetComponent<ZZVRP_GameClear>().GameScoreShow(parameter);
    }
}
