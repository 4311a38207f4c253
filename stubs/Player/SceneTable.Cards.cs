// Stand-in for the card and equipment scene files and prefabs: the deck menu, deck edit, level-up, equipment list, card equip, combine, evolution and its result, the material list, and the equipment dialogs.
using System;
using UnityEngine;

namespace Player
{
	public static partial class SceneTable
	{
		static partial void AddCardScenes()
		{
			builders[5] = BuildDeckSelect;
			builders[6] = BuildDeckEdit;
			builders[7] = BuildCardBuildUp;
			builders[8] = () =>
			{
				CommonWidget();
				Root("EquipItemSceneMainPanel", typeof(EquipItemSceneMainPanel)).GetComponent<EquipItemSceneMainPanel>().equipListPanel = EquipSelectPanel(true);
			};
			builders[9] = BuildCardEquip;
			builders[10] = BuildEquipCombine;
			builders[11] = BuildCardEvolution;
			builders[16] = BuildMaterialList;
			builders[17] = BuildEvolutionResult;
			EquipInfoDialog();
		}

		/// <summary>The menu of card scenes; each button leaves through the panel's hide, under a lock below its unlock level.</summary>
		static void BuildDeckSelect()
		{
			CommonWidget();
			GameObject menu = Root("DeckSelectMainPanel", typeof(DeckSelectMainPanel));
			foreach (Define.SceneIndex scene in new[] { Define.SceneIndex.DECK_EDIT_SCENE, Define.SceneIndex.CARD_BUILDUP_SCENE, Define.SceneIndex.CARD_EQUIP_SCENE,
				Define.SceneIndex.CARD_EVOLUTION_SCENE, Define.SceneIndex.EQUIP_ITEM_COMBINE_SCENE, Define.SceneIndex.EQUIP_ITEM_LIST_SCENE,
				Define.SceneIndex.MATERIAL_ITEM_LIST_SCENE })
				MenuButton(menu, scene.ToString(), scene).AddComponent<DeckSelectMenuLockHelper>();
			MenuButton(menu, "BackButton", Define.SceneIndex.MAIN_LOBBY_SCENE);
		}

		static GameObject MenuButton(GameObject panel, string name, Define.SceneIndex scene)
		{
			GameObject button = Child(panel, name, typeof(ClickToNextSceneForTweenBasePanel));
			button.GetComponent<ClickToNextSceneForTweenBasePanel>().nextScene = scene;
			button.GetComponent<ClickToNextSceneForTweenBasePanel>().parentPanel = panel.GetComponent<TweenAnimatorBasePanel>();
			return button;
		}

		/// <summary>The owned cards in pages of 24 and the three team pages of four slots.</summary>
		static void BuildDeckEdit()
		{
			CommonWidget();
			GameObject panel = Root("DeckEditMainPanel", typeof(DeckEditMainPanel));
			DeckEditMainPanel edit = panel.GetComponent<DeckEditMainPanel>();
			Root("DeckEditMainSceneManager", typeof(DeckEditMainSceneManager)).GetComponent<DeckEditMainSceneManager>().mainPanel = edit;
			edit.inventoryGrid = Child(panel, "inventoryGrid", typeof(UIGrid), typeof(UICenterOnChild)).GetComponent<UIGrid>();
			edit.teamDeckGrid = Child(panel, "teamDeckGrid", typeof(UIGrid), typeof(UICenterOnChild)).GetComponent<UIGrid>();
			GameObject page = Engine.CreatePrefab("inventoryPackage", typeof(DeckEditinventroyPackageItem));
			page.GetComponent<DeckEditinventroyPackageItem>().itemList = Items<DeckEditInventoryCardItem>(page, "card", 24);
			edit.inventoryPackagePrefab = page;
			GameObject team = Engine.CreatePrefab("deckGroupItem", typeof(DeckEditTeamDeckItem));
			team.GetComponent<DeckEditTeamDeckItem>().cardList = Items<DeckEditTeamDeckItemCard>(team, "slot", 4);
			edit.deckGroupItemPrefab = team;
			MenuButton(panel, "BackButton", Define.SceneIndex.DECK_SELECT_SCENE);
			Child(panel, "LobbyButton", typeof(DeckEditClickToNextScene)).GetComponent<DeckEditClickToNextScene>().Sceneindex = Define.SceneIndex.MAIN_LOBBY_SCENE;
		}

		/// <summary>The target card, eight material slots, the card list and the equipment picker; the level-up animation ends by its event.</summary>
		static void BuildCardBuildUp()
		{
			CommonWidget();
			GameObject panel = Root("CardBuildUpMainPanel", typeof(CardBuildUpMainPanel), typeof(Animator));
			CardBuildUpMainPanel buildUp = panel.GetComponent<CardBuildUpMainPanel>();
			GameObject materials = Child(panel, "materialContainer", typeof(CardBuildUpMaterialContainer));
			materials.GetComponent<CardBuildUpMaterialContainer>().materialItemList = Items<CardBuildUpMaterialItem>(materials, "material", 8);
			buildUp.materialContainer = materials.GetComponent<CardBuildUpMaterialContainer>();
			buildUp.inventoryScrollView = CardInventory(panel);
			buildUp.buildupAnimator = panel.GetComponent<Animator>();
			for (int i = 1; i <= 8; i++) Engine.AddAnimatorEvent(buildUp.buildupAnimator, "buildup" + i, 1.5f, "OnBuildUpAnimationComplete");
			MenuButton(panel, "BackButton", Define.SceneIndex.DECK_SELECT_SCENE);
			CardBuildUpSceneManager manager = Root("CardBuildUpSceneManager", typeof(CardBuildUpSceneManager)).GetComponent<CardBuildUpSceneManager>();
			manager.mainPanel = buildUp;
			manager.equipItemSelectPanel = EquipSelectPanel(false);
		}

		/// <summary>The card's four equipment slots (weapon, cap, armor, accessory), the card list and the equipment picker.</summary>
		static void BuildCardEquip()
		{
			CommonWidget();
			GameObject panel = Root("CardEquipMainPanel", typeof(CardEquipMainPanel));
			CardEquipMainPanel equip = panel.GetComponent<CardEquipMainPanel>();
			equip.cardEquipPartItemList = Items<CardEquipPartItem>(panel, "part", 4);
			equip.cardInventoryScrollView = CardInventory(panel);
			equip.clicktoNextScene = MenuButton(panel, "BackButton", Define.SceneIndex.DECK_SELECT_SCENE).GetComponent<ClickToNextSceneForTweenBasePanel>();
			equip.equipSelectPanel = EquipSelectPanel(false);
		}

		/// <summary>Five material slots and the picker; the combine animation hides the materials and then shows the result by its events.</summary>
		static void BuildEquipCombine()
		{
			CommonWidget();
			GameObject panel = Root("EquipItemCombineMainPanel", typeof(EquipItemCombineMainPanel), typeof(Animator));
			EquipItemCombineMainPanel combine = panel.GetComponent<EquipItemCombineMainPanel>();
			combine.materialItemList = Items<EquipItemCombineMaterialItem>(panel, "material", 5);
			combine.combineAnimator = panel.GetComponent<Animator>();
			Engine.AddAnimatorEvent(combine.combineAnimator, "combine", 1f, "OnAnimationMoveStart");
			Engine.AddAnimatorEvent(combine.combineAnimator, "combine", 2f, "OnAnimationComplete");
			MenuButton(panel, "BackButton", Define.SceneIndex.DECK_SELECT_SCENE);
			combine.equipItemSelectPanel = EquipSelectPanel(false);
		}

		/// <summary>The target card, its next evolution's five material slots and six star places, and the card list.</summary>
		static void BuildCardEvolution()
		{
			CommonWidget();
			GameObject panel = Root("CardEvolutionMainPanel", typeof(CardEvolutionMainPanel));
			CardEvolutionMainPanel evolution = panel.GetComponent<CardEvolutionMainPanel>();
			evolution.evolutionMaterialList = Items<CardEvolutionMaterialItem>(panel, "material", 5);
			evolution.starEmptyTrm = Child(panel, "starEmpty").transform;
			Items<UISprite>(evolution.starEmptyTrm.gameObject, "star", 6);
			evolution.inventoryScrollView = CardInventory(panel);
			MenuButton(panel, "BackButton", Define.SceneIndex.DECK_SELECT_SCENE);
		}

		/// <summary>The card before and after, the materials used and six star places; the card's animation swaps it by its event when shown.</summary>
		static void BuildEvolutionResult()
		{
			GameObject panel = Root("CardEvolutionResultMainPanel", typeof(CardEvolutionResultMainPanel));
			CardEvolutionResultMainPanel result = panel.GetComponent<CardEvolutionResultMainPanel>();
			GameObject card = Child(panel, "CardAnimation", typeof(CardEvolutionResultCardAnimation), typeof(Animator));
			card.GetComponent<CardEvolutionResultCardAnimation>().parentPanel = result;
			Engine.AddAnimatorEvent(card.GetComponent<Animator>(), "", 1f, "OnCharacterEvolutionEatSound");
			Engine.AddAnimatorEvent(card.GetComponent<Animator>(), "", 2f, "OnCharacterCardChange");
			result.animationTargetObjectList = new[] { card };
			result.materialItemList = new GameObject[5];
			for (int i = 0; i < 5; i++) result.materialItemList[i] = Child(panel, "material" + (i + 1));
			result.emptyStarTrm = Child(panel, "emptyStar").transform;
			Items<UISprite>(result.emptyStarTrm.gameObject, "star", 6);
		}

		/// <summary>The owned items, 25 to a page.</summary>
		static void BuildMaterialList()
		{
			CommonWidget();
			GameObject panel = Root("MaterialItemListSelectPanel", typeof(MaterialItemListSelectPanel));
			GameObject page = Engine.CreatePrefab("materialPackage", typeof(MaterialInventoryPackageItem));
			page.GetComponent<MaterialInventoryPackageItem>().itemList = Items<MaterialInventoryItem>(page, "item", 25);
			panel.GetComponent<MaterialItemListSelectPanel>().itemPrefab = page;
			SortButtons(panel, panel.GetComponent<MaterialItemListSelectPanel>().OnSortButtonClick, "all", "equip_buildup", "cha_evolution", "others");
			MenuButton(panel, "BackButton", Define.SceneIndex.DECK_SELECT_SCENE);
			Root("MaterialItemListMainPanel", typeof(MaterialItemListMainPanel)).GetComponent<MaterialItemListMainPanel>().invenPanel = panel.GetComponent<MaterialItemListSelectPanel>();
		}

		/// <summary>A scroll view of the owned cards in pages of ten, as CardInventoryScrollView lays them out.</summary>
		static CardInventoryScrollView CardInventory(GameObject panel)
		{
			GameObject view = Child(panel, "CardInventoryScrollView", typeof(CardInventoryScrollView), typeof(UIScrollView));
			CardInventoryScrollView inventory = view.GetComponent<CardInventoryScrollView>();
			inventory.inventoryGrid = Child(view, "inventoryGrid", typeof(UIGrid), typeof(UICenterOnChild)).GetComponent<UIGrid>();
			GameObject page = Engine.CreatePrefab("inventoryPackage", typeof(CardInventoryScrollPackageItem));
			page.GetComponent<CardInventoryScrollPackageItem>().inventoryItemList = Items<CardInventoryScrollItem>(page, "card", 10);
			inventory.inventoryPackagePrefab = page;
			return inventory;
		}

		/// <summary>The equipment list, also the picker of other scenes (then hidden until shown): one row a piece of equipment.</summary>
		static EquipItemSelectPanel EquipSelectPanel(bool shown)
		{
			GameObject panel = Root("EquipItemSelectPanel", typeof(EquipItemSelectPanel));
			GameObject row = Engine.CreatePrefab("equipItem", typeof(EquipInventoryPackageItem));
			row.GetComponent<EquipInventoryPackageItem>().itemList = Items<EquipInventoryItem>(row, "item", 1);
			panel.GetComponent<EquipItemSelectPanel>().itemPrefab = row;
			SortButtons(panel, panel.GetComponent<EquipItemSelectPanel>().OnSortButtonClick, "all", "helmet", "armor", "weapon", "acc");
			panel.SetActive(shown);
			return panel.GetComponent<EquipItemSelectPanel>();
		}

		/// <summary>A list's filter buttons, named as its OnSortButtonClick reads them: a click sends the button's own object, as the scene's click delegate with the button as its parameter does.</summary>
		static void SortButtons(GameObject panel, Action<GameObject> onSort, params string[] names)
		{
			foreach (string name in names)
			{
				GameObject button = Child(panel, name, typeof(UIButton));
				button.GetComponent<UIButton>().onClick.Add(new EventDelegate(() => onSort(button)));
			}
		}

		/// <summary>
		/// The equipment info dialog's prefab: five enhance material slots over five animated icons, and the enhance
		/// animation, which hides the icons and then applies the result by its events. The short one
		/// (Resources/Dialog/EquipItemInfoDlgShort) has no enhance part.
		/// </summary>
		static void EquipInfoDialog()
		{
			EquipItemInfoDlg dialog = ((GameObject)Resources.Load("Dialog/EquipItemInfoDlg")).GetComponent<EquipItemInfoDlg>();
			dialog.buildUpMaterialItemList = Items<EquipItemInfoMaterialItem>(dialog.buildupMaterialPanel, "material", 5);
			foreach (UI2DSpriteAnimation icon in Items<UI2DSpriteAnimation>(dialog.forAnimationRoot.gameObject, "icon", 5)) icon.gameObject.AddComponent<TweenRotation>();
			Animator animator = dialog.gameObject.AddComponent<Animator>();
			Engine.AddAnimatorEvent(animator, "upgrade", 0.5f, "OnUpgradeAnimationHideObject");
			Engine.AddAnimatorEvent(animator, "upgrade", 1f, "OnUpgradeAnimationComplete");
		}
	}
}
