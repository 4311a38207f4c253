/*
 * Drives the card, deck and equipment screens through a GameSession by sending it command strings
 * (call, wait, show), then checks both the logged lines and the state of the in-process server
 * user and the client's UserinfoManager. NewUser builds a fresh session in the lobby, and Level
 * and Open move it to a level and a screen. CardCell and EquipCell turn a character or equipment
 * id into the name of the live list cell to tap. CardTests walks player flows end to end, while
 * CardRuleTests checks the cost tables, the exp table, sort orders and equipped stats directly.
 * The gold figures follow from a starting balance of 5000, which the sale and enhance asserts
 * imply.
 */
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>J42-J52: the deck menu, team decks, card level-up and evolution, equipment change, list, sale, enhance, combine, materials, card info.</summary>
	public class CardTests
	{
		/// <summary>A new user in the lobby, past the tutorial, whose starting set also holds these "kind,id,num" rows.</summary>
		internal static GameSession NewUser(params string[] extra)
		{
			// Each call starts its own session, but the Server.Data.NewUser list it reads is
			// shared, so the extra rows must be taken out again below.
			GameSession game = new GameSession();
			List<Row> start = GameSession.Server.Data.NewUser;
			// Each extra string is split on commas into Kind, Id and Num, so "item,1101,2" adds
			// two of item 1101. A string with fewer than three parts throws while ToList runs,
			// before the shared list is touched.
			List<Row> added = extra.Select(e => e.Split(',')).Select(e => new Row(new Dictionary<string, string> { { "Kind", e[0] }, { "Id", e[1] }, { "Num", e[2] } })).ToList();
			start.AddRange(added);
			// The rows only need to be present while ToLobby creates the user. The finally removes
			// them even when reaching the lobby fails, so later NewUser calls start from the
			// unchanged set.
			try { game.ToLobby(); }
			finally { start.RemoveAll(added.Contains); }
			// Tutorial step 4 is set on the client last, so the returned session is in the lobby
			// with the tutorial treated as done.
			return game.Do("call UserinfoManager.SetTutorialStep 4");
		}

		/// <summary>The user has reached this level, as playing quests would have brought them.</summary>
		internal static void Level(GameSession game, int level)
		{
			// The server's level is written directly and the client is told the same level, so
			// server checks and the client's level locks agree without playing quests.
			game.ServerUser.Level = level;
			game.Do("call UserinfoManager.UpdateUserLevel " + level + " 0");
		}

		/// <summary>From the lobby's bottom menu through the deck menu to one of its screens.</summary>
		internal static GameSession Open(GameSession game, Define.SceneIndex scene)
		{
			// Presses the bottom-menu Deck button, waits for the deck menu, then presses the panel
			// named after the enum value and waits longer for that scene. It returns the same
			// session so calls can chain.
			return game.Do("call CommonBottomSceneMoveItem@DeckButton.OnClick", "wait 2", "call ClickToNextSceneForTweenBasePanel@" + scene + ".OnClick", "wait 3");
		}

		/// <summary>The live cell of the card list (or picker) showing that character (or equipment), as a target of the player's commands.</summary>
		static string CardCell(int characterId)
		{
			// Takes the first live CardInventoryScrollItem with data that holds this character.
			// First throws when the list has not built such a cell yet, so callers wait for the
			// screen before calling.
			return "CardInventoryScrollItem@" + Engine.LiveComponents(typeof(CardInventoryScrollItem)).Cast<CardInventoryScrollItem>()
				.First(c => c.GetData() != null && c.GetData().Card.Cha_Index == characterId).name;
		}

		/// <summary>
		/// Works like CardCell for equipment, but skip chooses among cells holding the same
		/// equipment id. Skip 1 gives the second copy, which the combine test needs when the user
		/// owns two of 2001.
		/// </summary>
		static string EquipCell(int equipId, int skip = 0)
		{
			return "EquipInventoryItem@" + Engine.LiveComponents(typeof(EquipInventoryItem)).Cast<EquipInventoryItem>()
				.Where(c => c.GetData() != null && c.GetData().Equip.DpEquipIndex == equipId).Skip(skip).First().name;
		}

		/// <summary>
		/// Reads the client's UserinfoManager singleton on every access, so asserts see the values
		/// current at that moment.
		/// </summary>
		internal static UserinfoManager Client { get { return Singleton<UserinfoManager>.Instance; } }

		/// <summary>
		/// The build-up and evolution entries carry lock labels naming levels 2 and 5, while the
		/// edit entry has no lock and opens its scene straight away.
		/// </summary>
		[Fact]
		public void J42_TheBottomMenuOpensTheDeckMenuWithItsLevelLocksAndItsButtonsLeadOn()
		{
			using (GameSession game = NewUser())
			{
				game.Do("call CommonBottomSceneMoveItem@DeckButton.OnClick", "wait 2", "show");
				game.AssertSaw("[scene] 5 DeckSelectScene", "CARD_BUILDUP_SCENE/DeckSelectMenuLock/Label: 必要なレベル2", "CARD_EVOLUTION_SCENE/DeckSelectMenuLock/Label: 必要なレベル5");
				Assert.False(game.Saw("DECK_EDIT_SCENE/DeckSelectMenuLock"));
				game.Do("call ClickToNextSceneForTweenBasePanel@DECK_EDIT_SCENE.OnClick", "wait 2");
				game.AssertSaw("[scene] 6 DeckEditScene");
			}
		}

		[Fact]
		public void J43_MovingACardIntoTheTeamAndLeavingSavesItOnTheServerAndTheDevice()
		{
			// Opens the deck edit screen for a fresh user, whose card list holds five cards.
			using (GameSession game = Open(NewUser(), Define.SceneIndex.DECK_EDIT_SCENE))
			{
				// A new sort order replaces the list's pages, so each card still shows once.
				game.Do("call DeckEditMainPanel.OnClickCharacterInventorySort", "call StatusSortDlg.OnClickSortButton HP_UP", "wait 1");
				// There must be five cells with data, one per owned card; a sort that appended
				// pages would count duplicates here.
				Assert.Equal(5, Engine.LiveComponents(typeof(DeckEditInventoryCardItem)).Cast<DeckEditInventoryCardItem>().Count(c => c.GetData() != null));
				DeckEditInventoryCardItem elle = Engine.LiveComponents(typeof(DeckEditInventoryCardItem)).Cast<DeckEditInventoryCardItem>().First(c => c.GetData() != null && c.GetData().Card.Cha_Index == 105);
				long elleIndex = elle.GetData().UserDeckIndex;
				// A save the server refuses keeps the player here, and the button saves again.
				UserDeck card = game.ServerUser.Cards.Single(c => c.userDeckIndex == elleIndex);
				game.ServerUser.Cards.Remove(card);
				// Taps the card in the list, then slot 1_1 of team 1 to move the card there, then
				// tries to leave for the lobby.
				game.Do("call DeckEditInventoryCardItem@" + elle.name + ".OnClick", "call DeckEditTeamDeckItemCard@TeamDeckItem1_1.OnClick", "call DeckEditClickToNextScene@LobbyButton.OnClick", "wait 2");
				game.Do("call NetworkErrorDlg.OnCancel", "wait 0.5");
				game.ServerUser.Cards.Add(card);
				game.Do("call DeckEditClickToNextScene@LobbyButton.OnClick", "wait 2");
				game.AssertSaw("/api/character/SetPosition -> 200", "[scene] 2 MainScene");
				Assert.Equal((int)Define.SceneIndex.MAIN_LOBBY_SCENE, Application.loadedLevel);
				// The server stores the moved card at position 1, and card 101 now reads position
				// 0.
				Assert.Equal(1, game.ServerUser.Cards.Single(c => c.userDeckIndex == elleIndex).position);
				Assert.Equal(0, game.ServerUser.Cards.Single(c => c.characterId == 101).position);
				// A new helper reads the deck back from device storage, so this checks the local
				// save rather than the in-memory deck.
				UserTeamDeckHelper stored = new UserTeamDeckHelper();
				Assert.True(stored.LoadTeamDeck());
				Assert.Equal(elleIndex, stored.GetCurrentTeamDeck()[0].UserDeckIndex);
			}
		}

		[Fact]
		public void J44_ALevelUpWithTwoEquipmentItemsSpendsGoldRemovesThemAndRaisesTheLevel()
		{
			using (GameSession game = Open(NewUser(), Define.SceneIndex.CARD_BUILDUP_SCENE))
			{
				// Chooses card 105 and opens the picker for the equipment to feed it.
				game.Do("call " + CardCell(105) + ".OnClick", "call CardBuildUpMainPanel.OnShowEquipItemSelectPanel", "wait 2");
				// The first row (2001) is only shown, not spent: the two tapped items are.
				game.Do("call " + EquipCell(2002) + ".OnClick", "call " + EquipCell(2003) + ".OnClick", "call EquipItemSelectPanel.OnConfirm", "wait 1", "show");
				// The grade 2 card at level 1 with two items: 200 + 100 + 2 x 200 gold, 2 x 50 exp, level 3.
				game.AssertSaw("buildupGoldLabel: 700", "maxLevelLabel: Level 3/40");
				// The confirm dialog must be answered yes before the request goes out; wait 8
				// leaves time for the result dialog.
				game.Do("call CardBuildUpMainPanel.OnClickBuildUpButton").Answer("DefaultYesNo", "yes").Do("wait 8", "show");
				game.AssertSaw("/api/character/LevelUp -> 200", "[dialog] CardBuildUpResultDlg", "selectedCharacter/cardLevel: 3", "targetLevelLabel: Lv3");
				UserDeck card = game.ServerUser.Cards.Single(c => c.characterId == 105);
				Assert.Equal(3, card.chaLevel);
				// Exp 100 is the 2 x 50 that the two items give.
				Assert.Equal(100, card.exp);
				// The starting 5000 minus the 700 shown on the label leaves 4300, on both server
				// and client.
				Assert.Equal(4300, game.ServerUser.Gold);
				Assert.Equal(4300, Client.Gold);
				// Only the two spent items go; 2001, shown but not tapped, and the untouched 2004
				// remain.
				Assert.Equal(new[] { 2001, 2004 }, game.ServerUser.Equips.Select(e => e.equipId).OrderBy(i => i));
				Assert.Equal(new[] { 2001, 2004 }, Client.HasEquips.Select(e => e.Equip.DpEquipIndex).OrderBy(i => i));
				Assert.Equal(3, Client.HasCards.Single(c => c.Card.Cha_Index == 105).Card.Cha_Level);
				// Engine.Errors collects errors logged during the run, so an empty list means the
				// result flow logged none.
				Assert.Empty(Engine.Errors);
			}
		}

		[Fact]
		public void J44_TooLittleGoldIsRefusedByTheClientAndThenByTheServerWith98()
		{
			using (GameSession game = Open(NewUser(), Define.SceneIndex.CARD_BUILDUP_SCENE))
			{
				game.Do("call " + CardCell(101) + ".OnClick", "call CardBuildUpMainPanel.OnShowEquipItemSelectPanel", "wait 2");
				game.Do("call " + EquipCell(2001) + ".OnClick", "call EquipItemSelectPanel.OnConfirm", "wait 1");
				// The gold is lowered to 100 only on the device, so the client-side check refuses
				// before any LevelUp request is made.
				game.Do("call UserinfoManager.UpdateGold 100", "call CardBuildUpMainPanel.OnClickBuildUpButton");
				game.AssertSaw("[dialog] DefaultOk: ゴールドが足りません");
				Assert.False(game.Saw("/api/character/LevelUp"));
				// The server knows better than the device: it refuses, and the client says so.
				game.ServerUser.Gold = 100;
				// The client's gold goes back to 5000 while the server keeps 100, so the request
				// is sent and the server's own check must refuse it.
				game.Answer("DefaultOk", "ok").Do("call UserinfoManager.UpdateGold 5000", "call CardBuildUpMainPanel.OnClickBuildUpButton").Answer("DefaultYesNo", "yes").Do("wait 2");
				game.AssertSaw("/api/character/LevelUp -> 200");
				// The refusal arrives as HTTP 200 carrying a result code, so the client shows a
				// DefaultOk message rather than the network error dialog.
				Assert.True(GameSession.OpenDialog("DefaultOk"));
				Assert.False(GameSession.OpenDialog("NetworkErrorDlg"));
				// Nothing changed on the server: all four items remain and the card is still level
				// 1.
				Assert.Equal(4, game.ServerUser.Equips.Count);
				Assert.Equal(1, game.ServerUser.Cards.Single(c => c.characterId == 101).chaLevel);
			}
		}

		[Fact]
		public void J45_AnEvolutionWithItsMaterialsReachesTheResultSceneAndReturns()
		{
			// The two extra copies of item 1101 are the evolution material, matching the 2/2
			// label.
			using (GameSession game = NewUser("item,1101,2"))
			{
				Open(game, Define.SceneIndex.CARD_EVOLUTION_SCENE);
				game.Do("call " + CardCell(101) + ".OnClick", "show");
				game.AssertSaw("material1/requireCountLabel: 2/2", "needGoldLabel: [431b00]1,000", "afterMaxLevelLabel: 40");
				game.Do("call CardEvolutionMainPanel.OnEvolutionButtonClick").Answer("DefaultYesNo", "yes").Do("wait 6", "show");
				game.AssertSaw("/api/character/Evolution -> 200", "[scene] 17 CardEvolutionResultScene", "afterAtkLabel: 250", "maxLvLabel: 40");
				Assert.Equal(1, game.ServerUser.Cards.Single(c => c.characterId == 101).evolutionCnt);
				// This is 5000 minus the 1000 evolution cost shown on needGoldLabel.
				Assert.Equal(4000, Client.Gold);
				// Both copies of 1101 are spent, and the client keeps a row with count 0 rather
				// than dropping it, or Single would throw.
				Assert.Equal(0, Client.HasItems.Single(i => i.ItemId == 1101).ItemCnt);
				Assert.Equal(4, game.ServerUser.Items.Single(i => i.itemId == 1001).itemCnt);
				// Touching the result scene returns to the evolution scene, which now shows the
				// new maximum level of 40.
				game.Do("call CardEvolutionResultMainPanel.OnTouchClick", "wait 2", "show");
				game.AssertSaw("[scene] 11 CardEvolutionScene", "evolutionCharacterNameLabel: Aria", "currentMaxLevelLabel: 40");
				Assert.Equal(1, Client.HasCards.Single(c => c.Card.Cha_Index == 101).Card.CurrentEvolutionCnt);
			}
		}

		/// <summary>Puts the equipment into the card's weapon slot and confirms the change up to the payment.</summary>
		static void Equip(GameSession game, int equipId)
		{
			// Opens the picker for slot 1, then picks, confirms and presses equip. Any dialog this
			// raises is left open for the caller to answer.
			game.Do("call CardEquipPartItem@CardEquipPartItem1.OnClick", "wait 2");
			game.Do("call " + EquipCell(equipId) + ".OnClick", "call EquipItemSelectPanel.OnConfirm", "wait 1", "call CardEquipMainPanel.OnClickEquipButton", "wait 0.5");
		}

		[Fact]
		public void J47_EquippingARareItemWarnsAndReplacingItIsPaidWithTheChosenTicketOrMoonstones()
		{
			// The user is given the rare item 2101 and one 7001, the change ticket spent below.
			using (GameSession game = NewUser("equip,2101,1", "item,7001,1"))
			{
				// The level is raised before Open, so the deck menu is built with that level.
				Level(game, 5);
				Open(game, Define.SceneIndex.CARD_EQUIP_SCENE);
				game.Do("call " + CardCell(105) + ".OnClick");
				Equip(game, 2101);
				game.AssertSaw("[dialog] DefaultYesNo: ★4以上の装備の解除、変更は");
				// The first yes answers the rare-item warning, and the second answers the
				// DefaultYesNo that follows it.
				game.Answer("DefaultYesNo", "yes").Answer("DefaultYesNo", "yes").Do("wait 2", "show");
				UserDeck elle = game.ServerUser.Cards.Single(c => c.characterId == 105);
				// The card's first slot index points at the server's copy of 2101.
				Assert.Equal(2101, game.ServerUser.Equips.Single(e => e.userEquipIndex == elle.userEquipIndex1).equipId);
				game.AssertSaw("CardEquipMainPanel/equipSkillListLabel: Sharp Edge");

				// Taking the rare blade off again costs: the ticket, when chosen.
				Equip(game, 2001);
				game.AssertSaw("[dialog] RareEquipItemChangeDlg");
				// Choosing the ticket and confirming CommonUseItemDlg pays with it, so the
				// moonstone balance stays at 10.
				game.Do("call RareEquipItemChangeDlg.OnClickRareEquipChangeTicket").Answer("CommonUseItemDlg", "yes").Do("wait 2");
				Assert.Equal(2001, game.ServerUser.Equips.Single(e => e.userEquipIndex == elle.userEquipIndex1).equipId);
				Assert.Equal(0, game.ServerUser.Items.Single(i => i.itemId == 7001).itemCnt);
				Assert.Equal(0, Client.HasItems.Single(i => i.ItemId == 7001).ItemCnt);
				Assert.Equal(10, game.ServerUser.Moonstone);

				// Without a ticket, moonstones.
				Equip(game, 2101);
				game.Answer("DefaultYesNo", "yes").Answer("DefaultYesNo", "yes").Do("wait 2");
				Equip(game, 2001);
				// The only ticket was spent, so its button is disabled and moonstones are the
				// remaining way to pay.
				Assert.False(game.Find<RareEquipItemChangeDlg>().ticketButton.isEnabled);
				game.Do("call RareEquipItemChangeDlg.OnClickMoonstoneChange").Answer("MoonstoneYesNoDlg", "yes").Do("wait 2");
				// One moonstone is charged, so 10 becomes 9 on both sides.
				Assert.Equal(9, game.ServerUser.Moonstone);
				Assert.Equal(9, Client.MoonStone);
				Assert.Equal(2001, game.ServerUser.Equips.Single(e => e.userEquipIndex == elle.userEquipIndex1).equipId);

				// The slot's picker hides the items not below the attached 2001; the equipment list shows them again.
				game.Do("call CardEquipPartItem@CardEquipPartItem1.OnClick", "wait 2", "call EquipItemSelectPanel.OnConfirm", "wait 1");
				Open(game, Define.SceneIndex.EQUIP_ITEM_LIST_SCENE);
				Assert.Equal("Flame Blade", game.Find<EquipItemSelectPanel>().nameLabel.text);
			}
		}

		[Fact]
		public void J48_SellingTwoItemsCreditsTheirPriceAndRemovesThem()
		{
			using (GameSession game = Open(NewUser(), Define.SceneIndex.EQUIP_ITEM_LIST_SCENE))
			{
				game.Do("show");
				// A new user fills 4 of 30 slots.
				game.AssertSaw("[scene] 8 EquipItemListScene", "EquipItemSelectPanel/invenCountLabel: 4/30");
				game.Do("call EquipItemSelectPanel.OnSellModeButtonClick", "call " + EquipCell(2001) + ".OnClick", "call " + EquipCell(2003) + ".OnClick", "show");
				// 200 is the combined sale price of the two tapped items.
				game.AssertSaw("sellGoldLabel: 200");
				game.Do("call EquipItemSelectPanel.OnClickSellButton").Answer("DefaultYesNo", "yes").Do("wait 2", "show");
				// The sale adds 200 to 5000, and two of the four slots remain in use.
				game.AssertSaw("/api/equipment/Sell -> 200", "goldLabel: 5,200", "invenCountLabel: 2/30");
				Assert.Equal(5200, game.ServerUser.Gold);
				Assert.Equal(new[] { 2002, 2004 }, game.ServerUser.Equips.Select(e => e.equipId).OrderBy(i => i));
				Assert.Equal(new[] { 2002, 2004 }, Client.HasEquips.Select(e => e.Equip.DpEquipIndex).OrderBy(i => i));
				// A sale after the list reloads sells only what was tapped, not the first row (2002).
				game.Do("call " + EquipCell(2004) + ".OnClick", "call EquipItemSelectPanel.OnClickSellButton").Answer("DefaultYesNo", "yes").Do("wait 2");
				// Only 2002 remains after 2004 is sold, so the sale did not also take the first
				// row.
				Assert.Equal(new[] { 2002 }, game.ServerUser.Equips.Select(e => e.equipId));
			}
		}

		[Fact]
		public void J49_EnhancingFromTheInfoDialogRaisesTheItemsLevelForItsStoneAndGold()
		{
			using (GameSession game = NewUser())
			{
				// The level is set before opening, and the info dialog's enhance button is then
				// enabled, as asserted below.
				Level(game, 4);
				Open(game, Define.SceneIndex.EQUIP_ITEM_LIST_SCENE);
				game.Do("call " + EquipCell(2001) + ".OnClick", "call EquipItemSelectPanel.OnEquipItemDetailInfoButtonClick", "wait 1", "show");
				game.AssertSaw("[dialog] EquipItemInfoDlg", "equipNameLabel: Wood Sword (+0)", "material1/requireCountLabel: 5/1", "needGoldLabel: 500");
				Assert.True(game.Find<EquipItemInfoDlg>().buildupButton.collider2D.enabled);
				game.Do("call EquipItemInfoDlg.OnClickBuildup").Answer("DefaultYesNo", "yes").Do("wait 2", "show");
				game.AssertSaw("/api/equipment/Enhance -> 200", "equipNameLabel: Wood Sword (+1)");
				// The item is now +1 on server and client, one of the five 1001 stones is used,
				// and 500 gold is paid. This matches GetGoldForEquipBuildUp at level 0.
				Assert.Equal(1, game.ServerUser.Equips.Single(e => e.equipId == 2001).equipLevel);
				Assert.Equal(1, Client.HasEquips.Single(e => e.Equip.DpEquipIndex == 2001).Equip.DpEquipLevel);
				Assert.Equal(4, Client.HasItems.Single(i => i.ItemId == 1001).ItemCnt);
				Assert.Equal(4500, game.ServerUser.Gold);
				Assert.Equal(4500, Client.Gold);
				Assert.Empty(Engine.Errors);
			}
		}

		[Fact]
		public void J50_CombiningFiveItemsTakesThemForTheItemTheServerMakes()
		{
			// A second 2001 is added, so the user owns five items, two of them 2001.
			using (GameSession game = NewUser("equip,2001,1"))
			{
				Open(game, Define.SceneIndex.EQUIP_ITEM_COMBINE_SCENE).Do("call EquipItemCombineMainPanel.OnShowEquipItemSelectPanel", "wait 2");
				// Four taps, none on the first row (the first 2001): too few to combine.
				foreach (string cell in new[] { EquipCell(2002), EquipCell(2003), EquipCell(2004), EquipCell(2001, 1) }) game.Do("call " + cell + ".OnClick");
				game.Do("call EquipItemSelectPanel.OnConfirm", "wait 1", "call EquipItemCombineMainPanel.OnCombineButtonClick");
				// With four items chosen, the combine button sends nothing.
				Assert.False(game.Saw("/api/equipment/Combine"));
				game.Do("call EquipItemCombineMainPanel.OnShowEquipItemSelectPanel", "wait 2");
				// The picker is opened again and the first 2001 is tapped, bringing the choice to
				// the five items that the successful combine below needs.
				game.Do("call " + EquipCell(2001) + ".OnClick", "call EquipItemSelectPanel.OnConfirm", "wait 1", "show");
				game.AssertSaw("needGoldLabel: 500");
				game.Do("call EquipItemCombineMainPanel.OnCombineButtonClick", "wait 8", "show");
				game.AssertSaw("/api/equipment/Combine -> 200", "[dialog] EquipItemInfoDlgShort", "equipNameLabel: Iron Sword (+0)");
				// All five items are consumed: the server's single remaining equipment is the new
				// 2201, and the client lists it under the same index.
				UserEquip made = game.ServerUser.Equips.Single();
				Assert.Equal(2201, made.equipId);
				Assert.Equal(made.userEquipIndex, Client.HasEquips.Single().UserEquipIndex);
				// This is 5000 minus the 500 combine cost.
				Assert.Equal(4500, Client.Gold);
			}
		}

		[Fact]
		public void J51_TheMaterialListShowsTheOwnedItemsAndTheTappedOnesInfoAndFiltersThem()
		{
			using (GameSession game = Open(NewUser("item,1101,2"), Define.SceneIndex.MATERIAL_ITEM_LIST_SCENE))
			{
				// Single fails unless exactly one cell holds item 8003.
				MaterialInventoryItem potion = Engine.LiveComponents(typeof(MaterialInventoryItem)).Cast<MaterialInventoryItem>().Single(i => i.GetData() != null && i.GetData().ItemId == 8003);
				game.Do("call MaterialInventoryItem@" + potion.name + ".OnClick", "show");
				game.AssertSaw("[scene] 16 MaterialItemListScene", potion.name + "/countLabel: 3", "/countLabel: 5", "nameLabel: Heal Potion", "descLabel: Heals in battle.");
				// The evolution filter keeps the evolution materials and, by its rule, the other items; the enhance stone goes.
				game.Do("call UIButton@cha_evolution.OnClick", "wait 1");
				Assert.Equal(new[] { 1101, 8003 }, Engine.LiveComponents(typeof(MaterialInventoryItem)).Cast<MaterialInventoryItem>()
					.Where(i => i.GetData() != null).Select(i => i.GetData().ItemId).OrderBy(i => i));
			}
		}

		[Fact]
		public void J52_TheCardInfoDialogLeadsToTheCardsLevelUpEvolutionAndEquipmentOnceUnlocked()
		{
			using (GameSession game = Open(NewUser(), Define.SceneIndex.DECK_EDIT_SCENE))
			{
				// At the starting level, the info dialog's build-up and evolution buttons are both
				// disabled.
				game.Do("call DeckEditTeamDeckItemCard@TeamDeckItem1_1.OnLongTouch");
				Assert.False(game.Find<CharacterInfoDlg>().kyoukaButton.isEnabled);
				Assert.False(game.Find<CharacterInfoDlg>().shinkaButton.isEnabled);
				game.Answer("CharacterInfoDlg", "close").Do("wait 0.5");
				// After level 5, the same long touch leads on to each screen.
				Level(game, 5);
				game.Do("call DeckEditTeamDeckItemCard@TeamDeckItem1_1.OnLongTouch", "call CharacterInfoDlg.OnClickCardBuildUp", "wait 3", "show");
				game.AssertSaw("[scene] 7 CardBuildUpScene", "CardBuildUpMainPanel/cardNameLabel: Aria");
				// The equip route asks a yes/no question that must be answered before the scene
				// loads.
				game.Do("call " + CardCell(102) + ".OnLongTouch", "call CharacterInfoDlg.OnClickCardEquip").Answer("DefaultYesNo", "yes").Do("wait 3", "show");
				game.AssertSaw("[scene] 9 CardEquipScene", "CardEquipMainPanel/cardNameLabel: Blue");
				game.Do("call " + CardCell(103) + ".OnLongTouch", "call CharacterInfoDlg.OnClickCardEvolution", "wait 3", "show");
				game.AssertSaw("[scene] 11 CardEvolutionScene", "evolutionCharacterNameLabel: Cyan");
			}
		}
	}

	/// <summary>The rules the card screens rest on: the gold and exp tables, the sort orders, an equipped card's stats.</summary>
	public class CardRuleTests
	{
		[Fact]
		public void EachCardAndEquipmentActionCostsWhatTheGoldTableSays()
		{
			using (GameSession game = CardTests.NewUser())
			{
				// Calls the cost methods directly on the game's CashManager, outside any screen.
				CashManager cash = ZZDP_Game.Instance.CManager;
				// Level-up: base + level x 100 + items x base, nothing without items; base 200 for grade 2.
				Assert.Equal(1100, cash.GetGoldForCharacterLvUp(ZZGameDefine.CharacterGrade.A, 5, 2));
				// Zero items cost nothing, whatever the level.
				Assert.Equal(0, cash.GetGoldForCharacterLvUp(ZZGameDefine.CharacterGrade.A, 5, 0));
				// Evolution: base x the evolution reached.
				Assert.Equal(2000, cash.GetGoldForCharacterEvolution(ZZGameDefine.CharacterGrade.A, 1));
				// Enhance: 500 (level x sqrt(base))^1.5 + 500 base, down to a multiple of 500.
				Assert.Equal(500, cash.GetGoldForEquipBuildUp(ZZGameDefine.EquipGrade.C, 0));
				Assert.Equal(3000, cash.GetGoldForEquipBuildUp(ZZGameDefine.EquipGrade.C, 3));
				Assert.Equal(6000, cash.GetGoldForEquipBuildUp(ZZGameDefine.EquipGrade.S, 2));
				// Combining has a flat price, the same 500 seen in the combine test.
				Assert.Equal(500, cash.GetGoldForEquipCombine());
			}
		}

		[Fact]
		public void TheLevelTableIsCumulativeOnBothSidesAndTheBarStopsAtTheCardsMaximum()
		{
			using (GameSession game = CardTests.NewUser())
			{
				ZZDP_Character aria = CardTests.Client.HasCards.Single(c => c.Card.Cha_Index == 101).Card;
				// The client's cumulative total for level 7 and the server's table give the same
				// 540, so both sides agree.
				Assert.Equal(540, aria.GetTotalExpByLv(7));
				Assert.Equal(540, GameSession.Server.Data.CardExpAt(7));
				GameObject go = new GameObject("bar");
				go.AddComponent<UISlider>();
				ExperienceProgressBar bar = go.AddComponent<ExperienceProgressBar>();
				// The bar takes the per-level NeedExp list from the build-up data and is capped at
				// Aria's maximum level.
				bar.SetTableByNeedExpTable(ZZDataContainer.Instance.CharacterBuildUpList.Select(r => r.NeedExp).ToList());
				bar.SetMaxLevel(aria.MaxLevel);
				// 600 is past the 540 needed for level 7 but short of level 8.
				bar.SetExp(600);
				Assert.Equal(7, bar.GetLevel());
				// 400 exp from a build-up lands exactly on level 6 with nothing left over.
				Assert.Equal(6, aria.GetNextLvByBuildup(400, out int rest));
				Assert.Equal(0, rest);
				// A huge amount stops at 30, the cap set by SetMaxLevel.
				bar.SetExp(1000000);
				Assert.Equal(30, bar.GetLevel());
			}
		}

		/// <summary>
		/// Reads each live cell's id, drops cells whose id is 0 (no data), and orders them by the
		/// digits in the cell's name. The result therefore follows the cell numbering rather than
		/// the order the components are found; a cell named CardInventoryScrollItem#12 sorts as 12.
		/// </summary>
		static int[] Shown<T>(System.Func<T, int> id) where T : Component
		{
			return Engine.LiveComponents(typeof(T)).Cast<T>().Select(c => new { c, i = id(c) }).Where(x => x.i != 0)
				.OrderBy(x => int.Parse(new string(x.c.name.Where(char.IsDigit).ToArray()))).Select(x => x.i).ToArray();
		}

		[Fact]
		public void TheCardAndEquipmentListsSortByTheOrderChosenInTheSortDialogAndTheEquipmentByTheTappedFilter()
		{
			using (GameSession game = CardTests.Open(CardTests.NewUser(), Define.SceneIndex.CARD_BUILDUP_SCENE))
			{
				System.Func<CardInventoryScrollItem, int> card = c => c.GetData() == null ? 0 : c.GetData().Card.Cha_Index;
				// The default order shows 105 first.
				Assert.Equal(105, Shown(card)[0]);
				game.Do("call CardBuildUpMainPanel.OnClickCharacterInventorySort", "call StatusSortDlg.OnClickSortButton HP_UP", "wait 1");
				Assert.Equal(new[] { 105, 102, 104, 101, 103 }, Shown(card));
				game.Do("call CardBuildUpMainPanel.OnClickCharacterInventorySort", "call StatusSortDlg.OnClickSortButton UID_DOWN", "wait 1");
				// UID_DOWN lists the cards from 101 to 105.
				Assert.Equal(new[] { 101, 102, 103, 104, 105 }, Shown(card));

				// The first cell's card only serves to open the equipment picker; the sort checks
				// below do not depend on which card it is.
				game.Do("call CardInventoryScrollItem#1.OnClick", "call CardBuildUpMainPanel.OnShowEquipItemSelectPanel", "wait 2");
				System.Func<EquipInventoryItem, int> equip = c => c.GetData() == null ? 0 : c.GetData().Equip.DpEquipIndex;
				game.Do("call EquipItemSelectPanel.OnClickSortItem", "call StatusSortDlg.OnClickSortButton HP_UP", "wait 1");
				Assert.Equal(new[] { 2003, 2002, 2004, 2001 }, Shown(equip));
				game.Do("call EquipItemSelectPanel.OnClickSortItem", "call StatusSortDlg.OnClickSortButton AP_UP", "wait 1");
				Assert.Equal(new[] { 2001, 2004, 2002, 2003 }, Shown(equip));
				// A filter tapped while the sorted list is still adding its rows shows only its own.
				game.Do("call EquipItemSelectPanel.OnClickSortItem", "call StatusSortDlg.OnClickSortButton HP_UP", "call UIButton@weapon.OnClick", "wait 1");
				Assert.Equal(new[] { 2001 }, Shown(equip));
			}
		}

		[Fact]
		public void AnEquippedCardHasItsOwnStatsPlusTheSumOfItsEquipments()
		{
			using (GameSession game = CardTests.NewUser())
			{
				UserinfoManager user = CardTests.Client;
				ZZDP_Character bare = user.HasCards.Single(c => c.Card.Cha_Index == 101).Card;
				ZZDP_Equip sword = user.HasEquips.Single(e => e.Equip.DpEquipIndex == 2001).Equip, ring = user.HasEquips.Single(e => e.Equip.DpEquipIndex == 2004).Equip;
				// Builds character 101 at the bare card's level with the sword and ring, so its
				// totals can be compared with the bare stats.
				ZZDP_Character equipped = new ZZDP_Character(new List<ZZDP_Equip> { sword, ring }, 101, bare.Cha_Level, 0);
				Assert.Equal(sword.Ap + ring.Ap, equipped.Cha_EquipAttack);
				Assert.Equal(ring.Hp, equipped.Cha_EquipHp);
				Assert.Equal(bare.Cha_Attack + sword.Ap + ring.Ap, equipped.Cha_Attack);
				Assert.Equal(bare.Cha_Hp + ring.Hp, equipped.Cha_Hp);
				// Critical is fractional and is compared to 3 decimal places.
				Assert.Equal(bare.Cha_Critical + sword.Crt + ring.Crt, equipped.Cha_Critical, 3);
				// An enhanced item adds its enhanced stats.
				int before = equipped.Cha_Attack;
				// Level 10 changes the sword's stats, and UpdateEquipItem must be called for the
				// character to pick them up.
				sword.ChangeLevel(10);
				equipped.UpdateEquipItem(new List<ZZDP_Equip> { sword, ring });
				Assert.Equal(before + sword.EnhanceAp, equipped.Cha_Attack);
				// Requires a bonus of at least 30, so the sum checked above is a real increase.
				Assert.True(sword.EnhanceAp >= 30);
			}
		}
	}
}
