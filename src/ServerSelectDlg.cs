/*
 * Server selection dialog with a grid, a row prefab and a connection list that starts empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class ServerSelectDlg : DialogBase
{
	public UIGrid grid;
	public GameObject prefab;
	
	private List<ClientConnectInfo> connectServerList = new List<ClientConnectInfo>();
}
