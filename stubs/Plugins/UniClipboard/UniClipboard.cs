// Stand-in for UniClipboard: the device clipboard is a value held in memory.
public static class UniClipboard
{
	public static string value { get; set; }
}
