// Stand-in for the Tapjoy Unity SDK (TapjoyUnity.Tapjoy): each analytics call prints one line.
using UnityEngine;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public static void SetUserID(string userId)
		{
			Print("SetUserID", userId);
		}

		public static void SetUserLevel(int userLevel)
		{
			Print("SetUserLevel", userLevel);
		}

		public static void TrackEvent(string category, string name, long value)
		{
			Print("TrackEvent", category, name, value);
		}

		public static void TrackEvent(string category, string name, string parameter1, string parameter2, long value)
		{
			Print("TrackEvent", category, name, parameter1, parameter2, value);
		}

		public static void TrackEvent(string category, string name, string parameter1, string parameter2, string valueName, long value)
		{
			Print("TrackEvent", category, name, parameter1, parameter2, valueName, value);
		}

		public static void TrackEvent(string category, string name, string parameter1, string parameter2,
			string value1Name, long value1, string value2Name, long value2, string value3Name, long value3)
		{
			Print("TrackEvent", category, name, parameter1, parameter2, value1Name, value1, value2Name, value2, value3Name, value3);
		}

		public static void TrackPurchase(string productId, string currencyCode, double productPrice, string campaignId)
		{
			Print("TrackPurchase", productId, currencyCode, productPrice, campaignId);
		}

		/// <summary>
		/// Unlike the real SDK, which passes these calls on to Tapjoy, this stub sends nothing: it
		/// joins the arguments with commas and writes a null one as null.
		/// </summary>
		static void Print(string call, params object[] args)
		{
			string[] texts = new string[args.Length];
			for (int i = 0; i < args.Length; i++)
				texts[i] = args[i] == null ? "null" : args[i].ToString();
			Engine.Output("[tapjoy] " + call + "(" + string.Join(", ", texts) + ")");
		}
	}
}
