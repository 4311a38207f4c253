// Stand-in for the IGAWorks Android plug-in (IgaworksUnityAOS.IgaworksUnityPluginAOS): each call prints one line.
using UnityEngine;

namespace IgaworksUnityAOS
{
	public class IgaworksUnityPluginAOS
	{
		public static void InitPlugin()
		{
			Engine.Output("[igaworks] InitPlugin");
		}

		public class Common
		{
			public static void startApplication()
			{
				Engine.Output("[igaworks] startApplication");
			}

			public static void startSession()
			{
				Engine.Output("[igaworks] startSession");
			}

			public static void endSession()
			{
				Engine.Output("[igaworks] endSession");
			}
		}
	}
}
