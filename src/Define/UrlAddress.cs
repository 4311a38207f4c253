/*
 * External pages the app opens: its two store pages, the official site, the terms of use, two
 * legal notices, help, and a store review link. APP_ANDROID and MAKET_REVIEW_URL carry the same
 * application id, one as a web page and one through the store app's URI scheme.
 */
namespace Define
{
	public class UrlAddress
	{
		public  const string APP_IOS 							= "https://itunes.apple.com/app/id0000000000";
		public  const string APP_ANDROID  						= "https://play.google.com/store/apps/details?id=jp.ixmevan.projectc";
		
		public  const string OFFICIAL							= "https://official.example/";
		public 	const string TERMS_OF_USE						= "http://docs.example/web/rule/termsOfUse.html";
		public  const string PAYMENTLAW							= "http://docs.example/web/rule/fundSettlement.html";
		public  const string COMMERCIALLAW						= "http://docs.example/web/rule/commercialTransactions.html";
		public 	const string HELP								= "http://docs.example/web/help/list.html";
		public  const string MAKET_REVIEW_URL					= "market://details?id=jp.ixmevan.projectc";

	}
}
