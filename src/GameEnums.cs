/// <summary>
/// メニューの種類
/// </summary>
public enum MenuType {
	DeckSelect = 0,
	Else = 1,
}

/// <summary>
/// サーバーからの応答コード
/// </summary>
public enum ResponseCode {
	/// <summary>
	/// Declared out of numeric order and grouped by range: 10–12, 96–99, the 100s, 200s, 300s
	/// friends, 501, 601, 701–702, then 998–999. SUCCESS alone is 0.
	/// </summary>
	SUCCESS = 0,
	SYSTEM_ERROR = 99,
	CLIENT_FAIL = 10,
	NOT_JSON = 11,
	NOT_CONNECTION = 12,
	WRONG_PARAMETER = 1001,
	NOT_REGIST_PLAYER = 101,
	NOT_FOUND_UID = 102,
	NOT_ENOUGH_SUNSTONE = 96,
	NOT_ENOUGH_MOONSTONE = 97,
	NOT_ENOUGH_GOLD = 98,
	MASTER_DATA_VERSION_ERROR = 110,
	INVALID_STAGE_INDEX = 111,
	NOT_ENOUGH_USER_LEVEL_FOR_STAGE_ENTER = 112,
	EVENT_EXPIRED = 120,
	EXCHANGE_COUNT_OVER = 121,
	NOT_ENOUGH_EXCHANGE_POINT = 122,
	NOT_FOUND_TARGET_DATA = 201,
	NOT_ENOUGH_CONDITION = 202,
	OVER_MY_FRIEND_MAX_NUM = 301,
	OVER_TARGET_FRIEND_MAX_NUM = 302,
	ALREADY_REGISTED_FRIEND = 303,
	ALREADY_SENT_FRIEND_REQUEST = 304,
	FAIL_PURCHASE_ON_ANDROID = 501,
	NOT_ENOGHT_PRICE_GACHA = 601,
	STAGE_TOKEN_EXPIRED = 701,
	USER_TOKEN_EXPIRED = 702,
	NOT_REGIST_DEVICE = 998,
	MAINTENANCE = 999,
}

/// <summary>
/// 画面上の位置
/// </summary>
public enum ScreenPosition {
	/// <summary>
	/// A 3×3 grid in row-major order, value = row × 3 + column; LowerMiddle is row 2, column 1, so
	/// 2 × 3 + 1 = 7.
	/// </summary>
	UpperLeft = 0,
	UpperMiddle = 1,
	UpperRight = 2,
	Left = 3,
	Middle = 4,
	Right = 5,
	LowerLeft = 6,
	LowerMiddle = 7,
	LowerRight = 8,
}

/// <summary>
/// ショップの通貨種別
/// </summary>
public enum ShopCurrencyType {
	Cash = 0,
	MoonStone = 1,
	Gold = 2,
}

/// <summary>
/// ショップの商品
/// </summary>
public enum ShopItem {
	/// <summary>
	/// Starts at 1, so an unset ShopItem (0) names no product.
	/// </summary>
	PurchasingMoonStone = 1,
	RecoverySunStone = 2,
	ExtensionInventory = 3,
}

/// <summary>
/// 雲の流れ方
/// </summary>
public enum eCloudFlowBehavior {
	SwitchLeftRight = 0,
	FlowTheSameWay = 1,
}
