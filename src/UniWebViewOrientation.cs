/// <summary>
/// Two orientations; Portrait is zero and so the default.
/// </summary>
public enum UniWebViewOrientation {
	Portrait = 0,
	LandScape = 1,
}
