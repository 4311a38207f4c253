// Stand-in for the game's scene files, which are not written: the lobby's remaining objects and the Etc scene.
using System;
using UnityEngine;

namespace Player
{
	public static partial class SceneTable
	{
		static partial void AddLobbyScenes()
		{
			Action lobby = builders[2];
			builders[2] = () =>
			{
				lobby();
				// The tutorial lights the quest button by its NGUI button.
				GameObject.Find("QuestButton").AddComponent<UIButton>();
			};
			builders[18] = BuildEtc;
		}

		/// <summary>The Etc menu and its sub-panels, which it shows in its place.</summary>
		static void BuildEtc()
		{
			EtcMainPanel main = Root("EtcMainPanel", typeof(EtcMainPanel)).GetComponent<EtcMainPanel>();
			GameObject info = Root("EtcUserInfoPanel", typeof(EtcUserInfoPanel));
			EtcUserInfoPanel panel = info.GetComponent<EtcUserInfoPanel>();
			panel.categoryMonthlyArray = Items<UILabel>(info, "categoryMonthly", 6);
			panel.userAvgMonthlyArray = Items<UILabel>(info, "avgMonthly", 6);
			panel.categoryArray = Items<UILabel>(info, "category", 6);
			panel.userAvgArray = Items<UILabel>(info, "avg", 6);
			main.etcUserInfoPanel = panel;
			main.etcOptionPanel = Root("EtcOptionPanel", typeof(EtcOptionPanel)).GetComponent<EtcOptionPanel>();
			main.dataContinuePanel = Root("EtcDataContinuePanel", typeof(EtcDataContinuePanel)).GetComponent<EtcDataContinuePanel>();
			foreach (TweenAnimatorBasePanel sub in new TweenAnimatorBasePanel[] { panel, main.etcOptionPanel, main.dataContinuePanel })
				sub.gameObject.SetActive(false);
			CommonWidget();
		}
	}
}
