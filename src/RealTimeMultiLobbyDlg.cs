/*
 * Lobby dialog that only holds a grid and an item prefab set in the inspector.
 */
using UnityEngine;

public class RealTimeMultiLobbyDlg : DialogBase
{
	public UIGrid grid;
	public GameObject itemPrefab;
}
