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
		/// <summary>
		/// The next four keep the dialog open until one of its buttons answers it: outside taps and
		/// the back key don't close it, so its callback always runs.
		/// </summary>
		NECESSARY = 64,
		NOT_AUTO_CLOSE = 128,
		SYSTEM = 256,
		/// <summary>Closes without the closing animation.</summary>
		NO_TAIL_ANIM = 512,
		/// <summary>Above every other open dialog.</summary>
		TOPMOST = 1024,
	}
}
