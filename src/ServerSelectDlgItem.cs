/*
 * Server list row with a name label, its connection info and its owning dialog.
 */
using UnityEngine;

public class ServerSelectDlgItem : MonoBehaviour 
{
	public UILabel namelabel;
	private ClientConnectInfo data;
	private ServerSelectDlg parentDlg;
}
