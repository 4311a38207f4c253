/*
 * Player data for a real-time room, with a nickname, uid and card list per player, plus a room
 * dialog with a grid, prefab, players and a master flag that is true by default.
 */
using UnityEngine;
using System.Collections.Generic;


public class RealTimePlayerInfo
{
	public string nick;
	public string userUid;
	public List<ZZData_Friend> cardList = new List<ZZData_Friend>();
}

public class RealTimePlayers
{
	public List<RealTimePlayerInfo> list = new List<RealTimePlayerInfo>();
}

public class RealTimeMultiRoomDlg : DialogBase
{
	public UIGrid grid;
	public GameObject itemPrefab;
	private RealTimePlayers players = new RealTimePlayers();
	
	public bool bMasterClient = true;
}
