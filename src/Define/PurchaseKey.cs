/*
 * Purchase keys for seven moonstone products, numbered 1 to 7; each value is its constant's name
 * in lower case.
 */
namespace Define
{
	public class PurchaseKey
	{
		public const string MOONSTONE_1 = "moonstone_1";
		public const string MOONSTONE_2 = "moonstone_2";
		public const string MOONSTONE_3 = "moonstone_3";
		public const string MOONSTONE_4 = "moonstone_4";
		public const string MOONSTONE_5 = "moonstone_5";
		public const string MOONSTONE_6 = "moonstone_6";
		public const string MOONSTONE_7 = "moonstone_7";



	}
}
