// Stand-in for the game's scene files, which are not written: each scene's name and the objects at its root, built as placeholders.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Player
{
	public static partial class SceneTable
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
			// The touch effect is kept across scenes from the first one, with its camera and effect.
			{ 0, () => { Root("CoreScene", typeof(ZZScene_CoreScene)); Root("ScreenTouchEffect", typeof(ScreenTouchEffect)); } },
			{ 23, () => { Root("OpeningMainPanel", typeof(OpeningMainPanel)); Root("OpeningSpeedControlTouch", typeof(OpeningSpeedControlTouch)); } },
			{ 1, () => Root("EntranceMainPanel", typeof(EntranceMainPanel)) },
			{ 12, () =>
				{
					DataLoadingMainPanel loading = Root("DataLoadingMainPanel", typeof(DataLoadingMainPanel)).GetComponent<DataLoadingMainPanel>();
					loading.miniGame = Root("MiniGameQuiz", typeof(MiniGameQuiz));
					loading.tip = Root("TipManager", typeof(TipManager));
				} },
			{ 2, () =>
				{
					Root("MainLobbySceneManager", typeof(MainLobbySceneManager));
					GameObject lobby = Root("LobbyMainPanel", typeof(LobbyMainPanel));
					Child(lobby, "QuestButton", typeof(QuestButton)).GetComponent<QuestButton>().nextScene = Define.SceneIndex.QUEST_MAIN_SCENE;
					CommonWidget();
				} },
			{ 3, () =>
				{
					Root("QuestMainSceneManager", typeof(QuestMainSceneManager));
					Root("QuestMainPanel", typeof(QuestMainPanel));
					Root("QuestSubStagePanel", typeof(QuestSubStagePanel)).SetActive(false);
					Root("SupporterSelectPanel", typeof(SupporterSelectPanel)).SetActive(false);
					BattleReady();
					CommonWidget();
				} },
			{ 13, () => Root("BattleLoadingMainPanel", typeof(BattleLoadingMainPanel)) },
			{ 4, BuildBattle },
			{ 14, () =>
				{
					GameObject result = Root("BattleResultMainPanel", typeof(BattleResultMainPanel));
					result.GetComponent<BattleResultMainPanel>().dropItemList = Items<BattleResultDropItem>(result, "dropItem", 8);
				} },
			{ 22, () => Root("BattleEndLoadingMainPanel", typeof(BattleEndLoadingMainPanel)) },
		};

		// Each area's scenes, in its own file: it adds its builders, or wraps one already here to add objects.
		static partial void AddQuestScenes();
		static partial void AddCardScenes();
		static partial void AddShopScenes();
		static partial void AddLobbyScenes();
		static partial void AddDemoScenes();

		public static void Register()
		{
			Engine.SceneScriptAssemblies.Add(typeof(ZZScene).Assembly);
			AddQuestScenes();
			AddCardScenes();
			AddShopScenes();
			AddLobbyScenes();
			AddDemoScenes();
			foreach (KeyValuePair<int, string> scene in Names)
			{
				Action build;
				builders.TryGetValue(scene.Key, out build);
				Engine.RegisterScene(scene.Key, scene.Value, build ?? (() => { }));
			}
		}

		/// <summary>The battle: the stage controller, its managers and the view panels with the children they look up by name.</summary>
		static void BuildBattle()
		{
			Root("ZZScene_Stage", typeof(ZZScene_Stage));
			GameObject manager = Root("GameManager", typeof(GameManager));
			// The line the enemies advance to and shoot at: the player's side of the screen.
			GameObject guide = Root("GuideLine", typeof(BoxCollider));
			guide.tag = "GuideLine";
			guide.transform.position = new Vector3(0f, -400f, 0f);
			guide.transform.localScale = new Vector3(20f, 0.2f, 1f);
			manager.GetComponent<GameManager>().playerGuidlineTrasform = guide.transform;
			// The quiz panels go by their names: the O/X one and, while a boss lives, the four-choice one with its answer slots.
			manager.GetComponent<GameManager>().quizPanel = Child(manager, "Panel - Quiz_OX", typeof(Animator)).GetComponent<Animator>();
			GameObject quiz4 = Child(manager, "Panel - Quiz_4of1", typeof(Animator));
			manager.GetComponent<GameManager>().quizPanelForBossNormal = quiz4.GetComponent<Animator>();
			for (int i = 1; i <= 4; i++) Child(Child(quiz4, "quiz_" + i), "Text", typeof(UILabel), typeof(CustomFloatingNguiLabel));
			GameObject player = Root("PlayerController", typeof(PlayerController));
			ZZVRP_CharacterPortrait[] portraits = Items<ZZVRP_CharacterPortrait>(player, "Portrait", 5);
			foreach (ZZVRP_CharacterPortrait portrait in portraits) portrait.gameObject.AddComponent<TweenPosition>();
			player.GetComponent<PlayerController>().uiCharacterList = portraits;
			Root("StageEventManager", typeof(StageEventManager));
			Root("ZZVRP_Root", typeof(ZZVRP_Root));
			// The party's shots start from the portraits along the bottom of the screen.
			GameObject bullets = Root("ZZVRP_Bullets", typeof(ZZVRP_Bullets));
			GameObject bulletRoot = Child(bullets, "BulletRoot");
			for (int i = 0; i < 5; i++)
				Child(bulletRoot, "Spawn - Portrait_0" + (i + 1)).transform.position = new Vector3(-240f + 120f * i, -350f, 0f);
			bullets.GetComponent<ZZVRP_Bullets>().bulletRootTrm = bulletRoot.transform;
			Root("ZZVRP_Enemies", typeof(ZZVRP_Enemies));
			Root("DRATETEC_EffectController", typeof(DRATETEC_EffectController));
			GameObject bossQuiz = Root("BossQuizController", typeof(BossQuizController));
			bossQuiz.GetComponent<BossQuizController>().itemList = Items<BossQuizWordItem>(bossQuiz, "Word", 5);
			GameObject number = Root("QuizNumberAnimationController", typeof(QuizNumberAnimationController), typeof(Animation));
			number.GetComponent<QuizNumberAnimationController>().numberAnimation = number.GetComponent<Animation>();
			Engine.AddAnimationEvent(number.GetComponent<Animation>(), "quizNumberAni", 1f, "OnCompleteAnimation");
			GameObject comboPanel = Root("QuizComboPanel", typeof(QuizComboPanel), typeof(TweenPosition));
			GameObject gauge = Child(comboPanel, "gaugeRoot");
			for (int i = 0; i < 9; i++) Child(gauge, "gauge" + i);
			comboPanel.GetComponent<QuizComboPanel>().gaugeRoot = gauge.transform;
			Root("ControlTargetPoint", typeof(ControlTargetPoint));
			// The touch area that, while pressed, lets the finger move the aim marker.
			Root("ControlTargetCheckBoxCollider", typeof(ControlTargetCheckBoxCollider));

			GameObject bg = Root("ZZVRP_BG", typeof(ZZVRP_BG));
			for (int i = 0; i < 3; i++) Child(bg, "Sprite - BG-" + i, typeof(tk2dSprite));

			GameObject bottom = Root("ZZVRP_BottomUI", typeof(ZZVRP_BottomUI));
			GameObject combo = Child(bottom, "Panel - Combo");
			foreach (string name in new[] { "Sprite - Number", "Sprite - Number2", "Sprite - Number3", "Sprite - Rush" })
				Child(combo, name, typeof(tk2dSprite));
			Child(Child(bottom, "Button - Correct"), "Sprite", typeof(tk2dSprite));
			Child(Child(bottom, "Button - Incorrect"), "Sprite", typeof(tk2dSprite));
			Child(bottom, "Panel - QuizSelect");
			for (int i = 1; i <= 4; i++)
			{
				Child(bottom, "Label - Category" + i, typeof(tk2dSprite));
				Child(Child(bottom, "Button - Category0" + i, typeof(BoxCollider), typeof(tk2dSpriteAnimator)), "Sprite - BG", typeof(tk2dSprite));
			}
			GameObject wave = Child(bottom, "Panel - Wave");
			Child(wave, "Sprite - Number1", typeof(tk2dSprite));
			Child(wave, "Sprite - Number2", typeof(tk2dSprite));

			GameObject center = Root("ZZVRP_CenterUI", typeof(ZZVRP_CenterUI));
			Child(center, "Panel - GameClear", typeof(ZZVRP_GameClear)).SetActive(false);
		}

		/// <summary>The battle-ready panel with its three team items of four card icons each, hidden until a supporter is picked.</summary>
		static void BattleReady()
		{
			GameObject ready = Root("BattleReadyPanel", typeof(BattleReadyPanel));
			GameObject teams = Child(ready, "grid", typeof(UIGrid));
			for (int i = 1; i <= 3; i++)
			{
				GameObject team = Child(teams, "team" + i, typeof(BattleReadyTeamItem));
				team.GetComponent<BattleReadyTeamItem>().characters = Items<CardIconDetail>(team, "card", 4);
			}
			ready.GetComponent<BattleReadyPanel>().grid = teams.GetComponent<UIGrid>();
			ready.SetActive(false);
		}

		/// <summary>The top bar and bottom menu with its scene buttons, kept across scenes once made; a scene that shows them adds them if they are not there.</summary>
		static void CommonWidget()
		{
			if (Singleton<CommonTopBottomWidgetController>.IsExist()) return;
			GameObject widget = Root("CommonTopBottomWidgetController", typeof(CommonTopBottomWidgetController));
			Engine.CreateSceneObject("CommonTopUserInfo", widget.transform, typeof(CommonTopUserInfo), typeof(TweenPosition));
			GameObject menu = Engine.CreateSceneObject("CommonBottomMainMenu", widget.transform, typeof(CommonBottomMainMenu));
			widget.GetComponent<CommonTopBottomWidgetController>().SceneButtonList = new[]
			{
				BottomMenuItem(menu, "HomeButton", Define.SceneIndex.MAIN_LOBBY_SCENE),
				BottomMenuItem(menu, "DeckButton", Define.SceneIndex.DECK_SELECT_SCENE),
				BottomMenuItem(menu, "EtcButton", Define.SceneIndex.ETC_SCENE),
			};
		}

		static CommonBottomSceneMoveItem BottomMenuItem(GameObject menu, string name, Define.SceneIndex scene)
		{
			CommonBottomSceneMoveItem item = Child(menu, name, typeof(CommonBottomSceneMoveItem)).GetComponent<CommonBottomSceneMoveItem>();
			item.Sceneindex = scene;
			return item;
		}

		static GameObject Root(string name, params Type[] components)
		{
			return Engine.CreateSceneObject(name, null, components);
		}

		static GameObject Child(GameObject parent, string name, params Type[] components)
		{
			return Engine.CreateSceneObject(name, parent.transform, components);
		}

		/// <summary>A row of children named prefix1..prefixN carrying T, as an Inspector array of them.</summary>
		static T[] Items<T>(GameObject parent, string prefix, int count) where T : Component
		{
			T[] items = new T[count];
			for (int i = 0; i < count; i++) items[i] = Child(parent, prefix + (i + 1), typeof(T)).GetComponent<T>();
			return items;
		}
	}
}
