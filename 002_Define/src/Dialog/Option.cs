namespace Dialog {
	/// <summary>
	/// ダイアログの表示オプション
	/// </summary>
	public enum Option {
		/// <summary>
		/// Values are powers of two so they can be combined with OR. For example, CLOSE_PREV_DLG |
		/// BLACK_MASK = 9. There is no [Flags] attribute, so such a mix prints as a number.
		/// </summary>
		NONE = 0,
		CLOSE_PREV_DLG = 1,
		CLOSE_ALL_DLG = 2,
		STOP_TIME_SCAIL = 4,
		BLACK_MASK = 8,
		NO_MASK = 16,
		OUT_SIDE_TOUCH_NOT_CLOSE = 32,
	}
}
