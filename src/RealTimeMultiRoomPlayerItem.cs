/*
 * Shows one room player's nickname and deck. InitPlayerItem keeps the player data and fills slot n
 * of items with the card of the nth entry in cardList, after converting each entry to ZZDP_Friend.
 */
using UnityEngine;

public class RealTimeMultiRoomPlayerItem : MonoBehaviour
{
	public SimpleCharacterInfoItem[] items;
	public UILabel nickLabel;
	private ZZDP_Friend data;
	private RealTimePlayerInfo playerData;

	public void InitPlayerItem(string nick, RealTimePlayerInfo deck)
	{
		playerData = deck;
		nickLabel.text = nick;
		
		int loop = 0;
		foreach( ZZData_Friend cont in deck.cardList )
		{
			ZZDP_Friend fr = new ZZDP_Friend(cont) ;
			items[loop].InitCharacterInfo(fr.Card, true);
			++loop;
		}
	}
	
	public ZZDP_Friend GetDeckData()
	{
		return data;
	}
	
	public RealTimePlayerInfo GetPlayerData()
	{
		return playerData;
	}
}
