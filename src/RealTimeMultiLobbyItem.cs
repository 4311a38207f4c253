/*
 * Lobby row holding room name and description labels.
 */
using UnityEngine;

public class RealTimeMultiLobbyItem : MonoBehaviour 
{
	public UILabel roomName;
	public UILabel descLabel;
}
