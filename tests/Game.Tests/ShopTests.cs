using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>J53-J59: the gacha, its reveal, the moonstone shop and its purchases, the equipment slots.</summary>
	public class ShopTests
	{
		/// <summary>The server's draws land where the test says: every roll below max is this value (modulo max).</summary>
		sealed class Rolls : System.Random
		{
			readonly int roll;
			public Rolls(int roll) { this.roll = roll; }
			/// <summary>
			/// Only this overload is overridden, so only draws made through Next(int) are fixed;
			/// for example, a roll of 25 with a max of 10 gives 5, and a roll of 0 always picks the
			/// first entry.
			/// </summary>
			public override int Next(int maxValue) { return roll % maxValue; }
		}

		/// <summary>A new user past the tutorial, from the lobby's button to the gacha screen.</summary>
		static GameSession ToGacha()
		{
			// Setting tutorial step 4 before the tap takes the bottom bar's button straight to the
			// gacha scene.
			return new GameSession().ToLobby().Do("call UserinfoManager.SetTutorialStep 4", "call CommonBottomSceneMoveItem@GachaButton.OnClick", "wait 3");
		}

		static GameSession ToShop()
		{
			return new GameSession().ToLobby().Do("call UserinfoManager.SetTutorialStep 4", "call CommonBottomSceneMoveItem@ShopButton.OnClick", "wait 3");
		}

		/// <summary>Taps a gacha button of the item-th group and confirms.</summary>
		static void Draw(GameSession game, int item, bool ten, string confirm)
		{
			// Answer closes the confirm dialog that Engine lists last under that name, so the draw
			// request is only sent once the confirm has been answered "yes".
			game.Do("call GachaItem#" + item + (ten ? ".OnClickGacha11Item" : ".OnClickGacha1Item"), "wait 0.5").Answer(confirm, "yes").Do("wait 2");
		}

		/// <summary>A one-draw of the moonstone gacha, the server rolling that value.</summary>
		static void MoonDraw(GameSession game, int roll)
		{
			// The server is static and reused across sessions, so its seeded generator is put back
			// even if the draw throws; otherwise later tests would keep getting this one roll.
			System.Random shared = GameSession.Server.Random;
			GameSession.Server.Random = new Rolls(roll);
			try { Draw(game, 1, false, "MoonstoneYesNoDlg"); }
			finally { GameSession.Server.Random = shared; }
		}

		/// <summary>
		/// Takes the last label Engine lists with that name, because earlier screens can leave
		/// labels with the same name still live.
		/// </summary>
		static string Label(string name) { return Engine.LiveComponents(typeof(UILabel)).Cast<UILabel>().Last(l => l.name == name).text; }

		[Fact]
		public void J53_TheGachaScreenListsTheOpenGroupsAndNoTickets()
		{
			using (GameSession game = ToGacha())
			{
				game.Do("show");
				game.AssertSaw("[scene] 15 GachaShopScene", "/api/gacha/GetGachaList -> 200", "moonGachaPrefab(Clone)/priceLabel1: x 5",
					"moonGachaPrefab(Clone)/priceLabel10: x 45", "goldGachaPrefab(Clone)/priceLabel1: x 1000", "GachaMainPanel/gachaTicketCountLabel: 0");
				// A new user holds no tickets, which is why the count reads 0 and the ticket
				// button is disabled.
				Assert.False(game.Find<GachaMainPanel>().gachaTicketButton.isEnabled);
				game.Do("call GachaItem#1.OnBannerClick", "wait 0.5");
				game.AssertSaw("[dialog] GachaRareInfoDlg");
				// The equipment of the preview (Flame Blade, grade 4) shows its grade's frame and stars.
				GachaRareInfoDlg preview = game.Find<GachaRareInfoDlg>();
				Assert.Equal(ProjectCUtil.GetEquipItemFrameNameByRareGrade(4), preview.equipFrame.spriteName);
				Assert.Equal(4, preview.equipGrade.transform.Cast<Transform>().Count(t => t.name.StartsWith("star_")));
				Assert.Empty(Engine.Errors);
			}
		}

		[Fact]
		public void J54_J56_AMoonstoneDrawSpendsAndRevealsItsEquipmentAndNewCardThenReturns()
		{
			using (GameSession game = ToGacha())
			{
				// The equipment count is read before the draw so the test checks the increase
				// rather than a fixed total.
				int equips = Singleton<UserinfoManager>.Instance.HasEquips.Count;
				MoonDraw(game, 25);
				game.AssertSaw("/api/gacha/ExecuteGacha -> 200", "[scene] 21 GachaResultScene");
				// The user starts with 10 moonstones and a one-draw costs 5 (the price J53 shows),
				// leaving 5 on both the server and the client.
				Assert.Equal(5, game.ServerUser.Moonstone);
				Assert.Equal(5, Singleton<UserinfoManager>.Instance.MoonStone);
				Assert.Equal(equips + 1, Singleton<UserinfoManager>.Instance.HasEquips.Count);
				Assert.Contains(Singleton<UserinfoManager>.Instance.HasCards, c => c.Card.Cha_Index == 106);

				// The wait lets the reveal play out until the equipment's name label is filled;
				// the card is only shown after the equipment is confirmed.
				game.Do("wait 4");
				Assert.EndsWith("獲得!", Label("equipItemNameLabel"));
				game.Do("call GachaResultRoot.OnClickGachaEquipConfirm", "wait 2");
				Assert.EndsWith("召喚!", Label("cardNameLabel"));
				game.Do("call GachaResultRoot.OnClickGachaCharacterConfirm", "wait 0.5");
				game.AssertSaw("[dialog] EquipItemInfoDlgShort");
				game.Answer("EquipItemInfoDlgShort", "ok").Do("wait 2");
				Assert.Equal(15, Application.loadedLevel);
				Assert.Empty(Engine.Errors);
			}
		}

		[Fact]
		public void J56_ACardAlreadyOwnedBecomesItsBonusItemInTheGiftBox()
		{
			using (GameSession game = ToGacha())
			{
				int gifts = game.ServerUser.Gifts.Count;
				// Roll 0 draws a card the new user already owns, so the server adds a gift
				// instead, and the client shows CommonRewardDlg before the equipment info.
				MoonDraw(game, 0);
				Assert.Equal(gifts + 1, game.ServerUser.Gifts.Count);
				Assert.Equal(1102, game.ServerUser.Gifts.Last().itemId);
				game.Do("wait 4", "call GachaResultRoot.OnClickGachaEquipConfirm", "wait 0.5");
				game.AssertSaw("[dialog] CommonRewardDlg");
				game.Answer("CommonRewardDlg", "ok").Do("wait 0.5");
				game.AssertSaw("[dialog] EquipItemInfoDlgShort");
			}
		}

		[Fact]
		public void J54_J56_AGoldTenDrawRevealsEachResultThenTheSummary()
		{
			using (GameSession game = ToGacha())
			{
				// Gold is raised on both sides: the client checks its own count before asking, and
				// the server charges its own record, taking 9000 from 10000.
				game.ServerUser.Gold = 10000;
				game.Do("call UserinfoManager.UpdateGold 10000");
				Draw(game, 2, true, "DefaultYesNo");
				Assert.Equal(1000, game.ServerUser.Gold);
				Assert.Equal(1000, Singleton<UserinfoManager>.Instance.Gold);
				GachaResultRoot result = game.Find<GachaResultRoot>();
				// Each of the ten results needs a skip and an equipment confirm before the next
				// one is shown; fewer rounds would leave the summary icons empty.
				for (int i = 0; i < 10; i++)
				{
					// The skip hurries the portal to the equipment.
					game.Do("wait 0.5", "call GachaResultRoot.OnClickSkip", "wait 0.2", "call GachaResultRoot.OnClickGachaEquipConfirm");
				}
				Assert.All(result.gacha10EquipItemList, item => Assert.False(string.IsNullOrEmpty(item.itemIcon.spriteName)));
				game.Do("call GachaResultRoot.OnConfirmButtonClick", "wait 2");
				Assert.Equal(15, Application.loadedLevel);
				Assert.Empty(Engine.Errors);
			}
		}

		[Fact]
		public void J54_ADrawTheUserCannotPayShowsTheMessageOrOffersTheShop()
		{
			using (GameSession game = ToGacha())
			{
				// With the gold a new user has, a gold ten-draw is refused on the client with a
				// message only.
				Draw(game, 2, true, "DefaultYesNo");
				game.AssertSaw("[dialog] DefaultOk: ゴールドが足りません");
				game.Answer("DefaultOk", "ok");
				// With 10 moonstones against a ten-draw price of 45, the client offers the shop
				// and never sends ExecuteGacha.
				Draw(game, 1, true, "MoonstoneYesNoDlg");
				Assert.False(game.Saw("ExecuteGacha"));

				// The client thinks it can pay; the server refuses with 601 and the client offers the shop.
				game.Answer("DefaultYesNo", "no").Do("call UserinfoManager.UpdateMoonStone 100");
				Draw(game, 1, true, "MoonstoneYesNoDlg");
				game.AssertSaw("/api/gacha/ExecuteGacha -> 200", "\"result\":601");
				// The server's record stays at 10 because the refusal comes before any charge;
				// answering "yes" to the offer then loads scene 19, the shop.
				Assert.Equal(10, game.ServerUser.Moonstone);
				game.Answer("DefaultYesNo", "yes").Do("wait 2");
				Assert.Equal(19, Application.loadedLevel);
			}
		}

		[Fact]
		public void J55_ATicketDrawSpendsTheTicketAndTheTutorialTicketDrawsWithoutThePicker()
		{
			using (GameSession game = new GameSession().ToLobby())
			{
				// The ticket is granted on the server before the gacha scene loads, so the
				// client's ticket count comes from the list it fetches then.
				game.ServerUser.Tickets[9002] = 1;
				game.Do("call UserinfoManager.SetTutorialStep 4", "call CommonBottomSceneMoveItem@GachaButton.OnClick", "wait 3");
				Assert.Equal("1", game.Find<GachaMainPanel>().gachaTicketCountLabel.text);
				game.Do("call GachaMainPanel.OnDefaultGachaTicketClick", "wait 0.5", "call GachaTicketUseDlgItem.OnClick", "wait 0.5")
					.Answer("DefaultYesNo", "yes").Do("wait 2");
				game.AssertSaw("[dialog] GachaTicketUseDlg", "/api/gacha/ExecuteGacha -> 200", "[scene] 21 GachaResultScene");
				Assert.Equal(0, game.ServerUser.Tickets[9002]);
				// Paying with the ticket leaves the gold untouched.
				Assert.Equal(5000, game.ServerUser.Gold);

				// The tutorial gacha's ticket shows as free and draws at once, with no picker.
				game.ServerUser.Tickets[9001] = 1;
				// Reloading the scene makes the panel fetch the list again and see the new ticket.
				game.Do("call SceneManager.LoadScene GACHA_SHOP_SCENE", "wait 3");
				Assert.Equal("Free", game.Find<GachaMainPanel>().gachaTicketCountLabel.text);
				game.Do("call GachaMainPanel.OnDefaultGachaTicketClick", "wait 2");
				// The counts prove the second draw reached the result scene without opening the
				// ticket picker again.
				Assert.Equal(2, game.Lines.Count(l => l == "[scene] 21 GachaResultScene"));
				Assert.Equal(1, game.Lines.Count(l => l == "[dialog] GachaTicketUseDlg"));
				Assert.Equal(0, game.ServerUser.Tickets[9001]);
			}
		}

		[Fact]
		public void J57_TheShopListsTheProducts()
		{
			using (GameSession game = ToShop())
			{
				game.Do("call ShopMainPanel.OnClickMoonStoneShop", "wait 1", "show");
				game.AssertSaw("[scene] 19 ShopScene", "/api/shop/GetMoonStoneShopList -> 200", "nameLabel: Moonstone x5", "priceLabel: 1,200円");
				// The moonstone shop list holds three products.
				Assert.Equal(3, Engine.LiveComponents(typeof(MoonStoneShopItem)).Count);
			}
		}

		[Fact]
		public void J58_ABuyInThePlayerEndsUnpaidWithTheFailureMessage()
		{
			using (GameSession game = ToShop())
			{
				game.Do("call ShopMainPanel.OnClickMoonStoneShop", "wait 1", "call MoonStoneShopItem#2.OnClickBuy", "wait 0.5").Answer("DefaultYesNo", "yes").Do("wait 1");
				game.AssertSaw("[billing] purchase moonstone_2: payment not completed", "[dialog] DefaultOk: 購入できませんでした。");
				// Because the store reports no payment, BuyMoonstone is never sent and both
				// balances stay at 10.
				Assert.False(game.Saw("BuyMoonstone"));
				Assert.Equal(10, game.ServerUser.Moonstone);
				Assert.Equal(10, Singleton<UserinfoManager>.Instance.MoonStone);
			}
		}

		[Fact]
		public void J58_AProductPaidInTheTestIsCreditedOnceAndNoOtherReceiptIsTaken()
		{
			using (GameSession game = ToShop())
			{
				// Collects every consume event so the test can check that exactly one receipt was
				// taken and can reuse it afterwards.
				List<AndroidBillingResult> consumed = new List<AndroidBillingResult>();
				Action<AndroidBillingResult> keep = consumed.Add;
				AndroidBillingClient.ConsumeFinished += keep;
				try
				{
					AndroidBillingClient.MarkPaidForTest("moonstone_2");
					game.Do("call ShopMainPanel.OnClickMoonStoneShop", "wait 1", "call MoonStoneShopItem#2.OnClickBuy", "wait 0.5").Answer("DefaultYesNo", "yes").Do("wait 2");
					game.AssertSaw("/api/shop/BuyMoonstone -> 200", "[dialog] DefaultOk: 購入に成功しました");
					// The paid product adds 26 moonstones, taking the balance from 10 to 36, and
					// that credit is applied once.
					Assert.Equal(36, game.ServerUser.Moonstone);
					Assert.Equal(36, Singleton<UserinfoManager>.Instance.MoonStone);

					// The same receipt again, then a forged and an empty one, as the shop would send them.
					game.Answer("DefaultOk", "ok");
					string receipt = consumed.Single().receipt, order = consumed.Single().orderId;
					MoonStoneShopPanel panel = game.Find<MoonStoneShopPanel>();
					// The private confirm method is called directly to resend receipts as the shop
					// would, without a new store purchase.
					MethodInfo send = typeof(MoonStoneShopPanel).GetMethod("RequestBuyConfirm", BindingFlags.Instance | BindingFlags.NonPublic);
					foreach (string sent in new[] { receipt, receipt.Replace("moonstone_2", "moonstone_3"), "" })
					{
						send.Invoke(panel, new object[] { "moonstone_2", order, sent });
						// Each rejected receipt opens NetworkErrorDlg; cancelling it clears the
						// way for the next attempt.
						game.Do("wait 1", "call NetworkErrorDlg.OnCancel");
					}
					Assert.Equal(3, game.Lines.Count(l => l.StartsWith("[warning] Response Error: 501")));
					Assert.Equal(36, game.ServerUser.Moonstone);
					Assert.Equal(36, Singleton<UserinfoManager>.Instance.MoonStone);
				}
				finally { AndroidBillingClient.ConsumeFinished -= keep; }
			}
		}

		[Fact]
		public void J6_J58_AnUnfinishedPurchaseIsSentAndClearedDuringDataLoading()
		{
			// The session stops at the title so the purchase is pending before data loading
			// begins.
			using (GameSession game = new GameSession().Register())
			{
				// Paid at the store while no one waited for it, as when the app was closed mid-purchase.
				AndroidBillingClient.MarkPaidForTest("moonstone_1");
				// Nothing in the scene waits for this purchase, so PurchaseManager keeps it as
				// unfinished.
				AndroidBillingClient.Purchase("moonstone_1");
				game.Do("wait 0.5");
				Assert.Single(Singleton<PurchaseManager>.Instance.GetNotCompetedPurchaseInfo());
				// These are the same steps ToLobby takes; data loading sends the pending receipt,
				// raising the balance from 10 to 15, and then consumes it.
				game.Do("call EntranceMainPanel.OnClickStartButton", "wait 0.5", "call WebViewUI.OnClose", "wait 10");
				game.AssertSaw("[billing] consume moonstone_1: done", "/api/shop/BuyMoonstone -> 200", "[scene] 2 MainScene");
				Assert.Equal(15, game.ServerUser.Moonstone);
				Assert.Equal(15, Singleton<UserinfoManager>.Instance.MoonStone);
				Assert.Empty(Singleton<PurchaseManager>.Instance.GetNotCompetedPurchaseInfo());
				Assert.Empty(AndroidBillingClient.UnfinishedPurchases);
			}
		}

		[Fact]
		public void J59_TheInventoryUpgradeSpendsMoonstonesAndRaisesTheSlotsOrOffersTheShop()
		{
			using (GameSession game = ToShop())
			{
				game.Do("call ShopMainPanel.OnClickBagUpgrade", "wait 0.5", "call InventoryUpgradeDlg.OnClickYes", "wait 1");
				game.AssertSaw("/api/shop/AddInventory -> 200", "[dialog] DefaultOk: 装備枠上限をアップしました。\\n\\n装備枠 30＞35");
				// The upgrade takes the balance from 10 to 9 and the slots from 30 to 35, on both
				// the server and the client.
				Assert.Equal(9, game.ServerUser.Moonstone);
				Assert.Equal(35, game.ServerUser.Inventory);
				Assert.Equal(9, Singleton<UserinfoManager>.Instance.MoonStone);
				Assert.Equal(35, Singleton<UserinfoManager>.Instance.Inventory);

				// Short by the client's count, the shop is offered with no call; short by the server's only, it refuses with 97.
				game.Answer("DefaultOk", "ok").Do("call UserinfoManager.UpdateMoonStone 0", "call ShopMainPanel.OnClickBagUpgrade", "wait 0.5", "call InventoryUpgradeDlg.OnClickYes", "wait 1");
				game.AssertSaw("[dialog] DefaultYesNo: ムーンストーンが足りません");
				// A count of one shows the refusal came from the client's own check, with no
				// second AddInventory call.
				Assert.Equal(1, game.Lines.Count(l => l.Contains("AddInventory ->")));
				// Both the shop offer and the upgrade dialog under it are closed, so the next tap
				// opens a fresh upgrade dialog.
				game.Answer("DefaultYesNo", "no").Answer("InventoryUpgradeDlg", "no");
				// Now only the server is short, so the client sends the request and the server
				// refuses it, leaving the slots at 35.
				game.ServerUser.Moonstone = 0;
				game.Do("call UserinfoManager.UpdateMoonStone 9", "call ShopMainPanel.OnClickBagUpgrade", "wait 0.5", "call InventoryUpgradeDlg.OnClickYes", "wait 1");
				game.AssertSaw("\"result\":97");
				Assert.Equal(35, game.ServerUser.Inventory);
			}
		}
	}
}
