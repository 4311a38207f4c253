/// <summary>The client's build. VERSION is matched against ClientVer in the server list.</summary>
public static class BuildInfo
{
	public const string VERSION = "1.0.0";
}
