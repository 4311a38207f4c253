// Stand-in for the game's scene files, which are not written: each scene's name and the objects at its root, built as placeholders.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
	public static class SceneTable
	{
		/// <summary>Build index (Define.SceneIndex) to the name the code compares and loads.</summary>
		public static readonly Dictionary<int, string> Names = new Dictionary<int, string>
		{
			{ 0, "CoreScene" }, { 1, "Entrance" }, { 2, "MainScene" }, { 3, "QuestMainScene" }, { 4, "IngameScene" },
			{ 5, "DeckSelectScene" }, { 6, "DeckEditScene" }, { 7, "CardBuildUpScene" }, { 8, "EquipItemListScene" },
			{ 9, "CardEquipScene" }, { 10, "EquipItemCombineScene" }, { 11, "CardEvolutionScene" }, { 12, "DataLoadingScene" },
			{ 13, "BattleLoadingScene" }, { 14, "BattleResultScene" }, { 15, "GachaShopScene" }, { 16, "MaterialItemListScene" },
			{ 17, "CardEvolutionResultScene" }, { 18, "EtcScene" }, { 19, "ShopScene" }, { 20, "MultiQuestScene" },
			{ 21, "GachaResultScene" }, { 22, "BattleEndLoadingScene" }, { 23, "OpeningMovie" },
		};

		/// <summary>Each scene's root objects: a name and the components it carries.</summary>
		static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>
		{
			{ 0, () => Root("CoreScene", typeof(ZZScene_CoreScene)) },
			{ 23, () => { Root("OpeningMainPanel", typeof(OpeningMainPanel)); Root("OpeningSpeedControlTouch", typeof(OpeningSpeedControlTouch)); } },
			{ 1, () => Root("EntranceMainPanel", typeof(EntranceMainPanel)) },
			{ 12, () => { Root("DataLoadingMainPanel", typeof(DataLoadingMainPanel)); Root("MiniGameQuiz", typeof(MiniGameQuiz)); Root("TipManager", typeof(TipManager)); } },
			{ 2, () => { Root("MainLobbySceneManager", typeof(MainLobbySceneManager)); Root("LobbyMainPanel", typeof(LobbyMainPanel)); CommonWidget(); } },
		};

		public static void Register()
		{
			foreach (KeyValuePair<int, string> scene in Names)
			{
				Action build;
				builders.TryGetValue(scene.Key, out build);
				Engine.RegisterScene(scene.Key, scene.Value, build ?? (() => { }));
			}
		}

		/// <summary>The top bar and bottom menu, kept across scenes once made; a scene that shows them adds them if they are not there.</summary>
		static void CommonWidget()
		{
			if (Singleton<CommonTopBottomWidgetController>.IsExist()) return;
			GameObject widget = Root("CommonTopBottomWidgetController", typeof(CommonTopBottomWidgetController));
			Engine.CreateSceneObject("CommonTopUserInfo", widget.transform, typeof(CommonTopUserInfo), typeof(TweenPosition));
			Engine.CreateSceneObject("CommonBottomMainMenu", widget.transform, typeof(CommonBottomMainMenu));
		}

		static GameObject Root(string name, params Type[] components)
		{
			return Engine.CreateSceneObject(name, null, components);
		}
	}
}
