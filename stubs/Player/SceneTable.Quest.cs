// Stand-in for the game's scene files, event and multi quests: the lobby's event and multi quest buttons and the multi quest scene.
using System;
using UnityEngine;

namespace Player
{
	public static partial class SceneTable
	{
		static partial void AddQuestScenes()
		{
			Action lobby = builders[2];
			builders[2] = () =>
			{
				lobby();
				GameObject panel = GameObject.Find("LobbyMainPanel");
				Child(panel, "EventQuestButton", typeof(EventQuestButton)).GetComponent<EventQuestButton>().nextScene = Define.SceneIndex.QUEST_MAIN_SCENE;
				// The tutorial lights the multi quest button by its NGUI button.
				GameObject multi = Child(panel, "MultiQuestButton", typeof(MultiQuestButton), typeof(UISprite), typeof(UIButton));
				multi.GetComponent<MultiQuestButton>().nextScene = Define.SceneIndex.MULTI_QUEST_SCENE;
				// The multi quest link sends its click on to this button.
				panel.GetComponent<LobbyMainPanel>().multiQuestButton = multi.transform;
			};
			builders[20] = () =>
			{
				Root("MultiQuestSceneManager", typeof(MultiQuestSceneManager));
				GameObject main = Root("MultiQuestMainPanel", typeof(MultiQuestMainPanel));
				Child(main, "BackButton", typeof(ClickToNextSceneForTweenBasePanel)).GetComponent<ClickToNextSceneForTweenBasePanel>().nextScene = Define.SceneIndex.MAIN_LOBBY_SCENE;
				Root("MultiQuestSupporterSelectPanel", typeof(MultiQuestSupporterSelectPanel)).SetActive(false);
				BattleReady();
				CommonWidget();
			};
		}
	}
}
