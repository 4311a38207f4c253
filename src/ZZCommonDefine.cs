/*
 * Game-wide constants: tween and fade times, drag thresholds, count limits, quiz time limits, item
 * icon sizes, the friend cap, session length and NGUI text color tags. The times are floats and
 * the limits are ints.
 */
using UnityEngine;

public class ZZCommonDefine{
    /// <summary>
    /// Equals the application id in UrlAddress's store links.
    /// </summary>
    public const string KeyChainAppId = "jp.ixmevan.projectc";

    #region デフォルトの時間
    public const float			TWEEN_TIME				= 0.3f;
	public const float			FADE_TIME				= 0.3f;
	public const float			SCROLL_ITEM_TWEEN_TIME	= 0.08f;

    //必ずしもDragしなくても切り替えできるように距離の閾値を設ける
    public const float			SCROLL_ITEM_DRAG_DISTANCE	    = 30f;
    public const float          MIN_DRAG_DISTANCE               = 15f;

    public const float SCROLL_ITEM_ARROW_TWINKLE_TIME	= 0.5f;

	public const int SCROLL_ITEM_ALL_ITEM_PANEL_SIZE = 16;
    #endregion

	#region 上限値
	public const int SUNSTONE_MAX_COUNT = 6; 
	public const int MAX_TEAM_DECK_COUNT = 3;
	public const int DECK_INVENTORY_ITEM_IN_CARD_COUNT = 10; 
	public const int EQUIP_INVENTORY_ITEM_IN_COUNT = 15; 
	public const int MATERIAL_INVENTORY_ITEM_IN_COUNT = 25; 	               
	public const int MAX_CARD_BUILDUP_MATERIAL_COUNT = 8; 
	public const int MAX_SELL_ITEM_COUNT = 10;
	#endregion
	 
	#region クイズの時間
	public const float QUIZ_TIME = 12f;
	public const float QUIZ_TIME_FOR_4OF1 = 20f;
	#endregion

	#region Item関係
	public const int EQUIP_ITEM_ICON_SIZE = 70; 
	public const int MATERIAL_ITEM_ICON_SIZE = 60; 
	#endregion

	#region フレンド
	public const int MAX_FRIEND_COUNT = 30; 
	#endregion
	        
	#region セッションの持続時間
	/// <summary>
	/// 300 minutes is five hours.
	/// </summary>
	public const int SESSION_TIME_LIMIT_MINUTE = 300;
	#endregion

    #region テキストカラー
    /// <summary>
    /// NGUI color tags in RRGGBB hex; text after a tag takes that color until a closing "[-]".
    /// </summary>
    public const string COMMON_TEXT_COLOR = "[431b00]";
    public const string RED_TEXT_COLOR = "[ff2600]";
    #endregion
}
