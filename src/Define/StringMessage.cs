/*
 * Japanese messages shown to the user; NETWORK_ERROR and NOT_CONNECT_INTERNET differ only by the
 * closing full stop.
 */
namespace Define
{
	public class StringMessage
	{
		public const string NETWORK_ERROR = "ネットワークの状態が不安定です。";
		
		/// <summary>
		/// インターネットに繋がってないとき
		/// </summary>
		public const string NOT_CONNECT_INTERNET = "ネットワークの状態が不安定です";

		/// <summary>
		/// ユーザー登録してないとき
		/// </summary>
		public const string NOT_REGIST_PLAYER = "問い合わせはユーザー登録後に可能になります。";
	}
}
