/*
 * Holds a card icon and three stat labels for a multi-quest entry player row; its init method has
 * an empty body.
 */
using UnityEngine;

public class MultiQuestEntryPlayerItem : MonoBehaviour {

    public CardIcon cardicon;
    public UILabel attacklabel;
    public UILabel hplabel;
    public UILabel crtlabel;

	// Use this for initialization
	public void InitMultiQuestEntryPlayerItem () {
	
	}
	

}
