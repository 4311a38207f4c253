/// <summary>
/// A row of the server list CSV: the client version it serves, and the app, login and notice URLs
/// for that version.
/// </summary>
public class ClientConnectInfo
{
	public string ClientVer;
	public string App;
	public string Login;
	public string Notice;
}
