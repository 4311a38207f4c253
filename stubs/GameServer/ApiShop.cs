// Stand-in for the game's server: the gacha and shop endpoints (gacha list and draws, moonstone products and purchases, equipment slots).
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class Server
	{
		// GACHA_CURRENCY_TYPE, GIFT_REASON.FROM_GACHA_GIFT, ResponseCode.FAIL_PURCHASE_ON_ANDROID / NOT_ENOGHT_PRICE_GACHA.
		const int PAY_MOONSTONE = 1, PAY_GOLD = 2, PAY_TICKET = 3, FROM_GACHA_GIFT = 31, FAIL_PURCHASE = 501, NOT_ENOUGH_PRICE_GACHA = 601;

		/// <summary>Order ids of the purchases credited so far.</summary>
		readonly HashSet<string> creditedOrders = new HashSet<string>();

		void AddShopRoutes()
		{
			routes["/api/gacha/GetGachaList"] = GetGachaList;
			routes["/api/gacha/ExecuteGacha"] = ExecuteGacha;
			routes["/api/shop/GetMoonStoneShopList"] = GetMoonStoneShopList;
			routes["/api/shop/BuyMoonstone"] = BuyMoonstone;
			routes["/api/shop/AddInventory"] = AddInventory;
		}

		Dictionary<string, object> GachaInfo(Row g)
		{
			return new Dictionary<string, object>
			{
				{ "gachaId", g.Int("gachaId") }, { "name", g.Str("name") }, { "price", g.Int("price") },
				{ "lotsCount", g.Int("lotsCount") }, { "currencyType", g.Int("currencyType") },
			};
		}

		/// <summary>The user's tickets (GachaTicketPair): the gacha a ticket draws has the ticket's item id.</summary>
		List<Dictionary<string, object>> Tickets(User u)
		{
			List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
			foreach (KeyValuePair<int, int> t in u.Tickets)
			{
				if (t.Value <= 0) continue;
				Row g = Data.Gachas.Find(x => x.Int("gachaId") == t.Key);
				Row item = Data.Item(t.Key);
				list.Add(new Dictionary<string, object> { { "gachaId", t.Key }, { "ticketCount", t.Value }, { "gachaName", g != null ? g.Str("name") : item != null ? item.Str("Name") : "" } });
			}
			return list;
		}

		static DateTime Date(string s)
		{
			DateTime d;
			return GameData.ParseDate(s, out d) ? d : DateTime.MinValue;
		}

		/// <summary>The gacha groups of GachaGroup.csv open now, by displayOrder, each with its one-draw and multi-draw gacha.</summary>
		Dictionary<string, object> GetGachaList(Request req)
		{
			List<Row> groups = Data.GachaGroups.FindAll(x => GameData.InPeriod(x.Str("fromDate"), x.Str("toDate"), DateTime.Now));
			groups.Sort((a, b) => a.Int("displayOrder").CompareTo(b.Int("displayOrder")));
			List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
			foreach (Row r in groups)
			{
				Row one = Data.Gachas.Find(x => x.Int("gachaId") == r.Int("gacha1")), ten = Data.Gachas.Find(x => x.Int("gachaId") == r.Int("gacha10"));
				if (one == null || ten == null) continue;
				list.Add(new Dictionary<string, object>
				{
					{ "gachaGroupId", r.Int("gachaGroupId") }, { "currencyType", r.Int("currencyType") },
					{ "fromDate", Date(r.Str("fromDate")) }, { "toDate", Date(r.Str("toDate")) },
					{ "bannerurl", r.Str("bannerurl").Replace("{base}", BaseUrl) },
					{ "bannerItemList", new List<string>(r.Str("bannerItemList").Split('/', StringSplitOptions.RemoveEmptyEntries)) },
					{ "gachaItemListUrl", r.Str("gachaItemListUrl").Replace("{base}", BaseUrl) }, { "displayOrder", r.Int("displayOrder") },
					{ "gachaInfo1", GachaInfo(one) }, { "gachaInfo10", GachaInfo(ten) },
				});
			}
			Dictionary<string, object> res = With("gachaGroupList", list);
			res["generalGachaTicketCount"] = Tickets(req.User);
			return res;
		}

		/// <summary>
		/// Charges the gacha's price in its currency (moonstone, gold, or that many tickets of the gacha's
		/// id; 601 when short) and draws lotsCount results from GachaItem.csv rows of the gacha's group:
		/// each a piece of equipment (by rate among the equipment rows) and, when a roll of 0-99 falls in a
		/// character row's rate, that character. A character the user has already becomes the row's bonus
		/// item, sent to the gift box.
		/// </summary>
		Dictionary<string, object> ExecuteGacha(Request req)
		{
			User u = req.User;
			Row gacha = Data.Gachas.Find(x => x.Int("gachaId") == req.Int("GachaId"));
			if (gacha == null) return Fail(NOT_FOUND_TARGET_DATA, "no such gacha");
			int currency = gacha.Int("currencyType"), price = gacha.Int("price"), have;
			Row group = Data.GachaGroups.Find(x => x.Int("gachaGroupId") == gacha.Int("gachaGroupId"));
			if (currency != PAY_TICKET && (group == null || !GameData.InPeriod(group.Str("fromDate"), group.Str("toDate"), DateTime.Now))) return Fail(EVENT_EXPIRED, "gacha not open");
			List<Row> pool = Data.GachaItems.FindAll(x => x.Int("gachaGroupId") == gacha.Int("gachaGroupId"));
			List<Row> equips = pool.FindAll(x => x.Int("itemCategory") == EQUIP && x.Int("rate") > 0);
			if (equips.Count == 0) return Fail(NOT_FOUND_TARGET_DATA, "the gacha has no items");
			u.Tickets.TryGetValue(gacha.Int("gachaId"), out have);
			bool cannotPay = currency == PAY_MOONSTONE ? u.Moonstone < price : currency == PAY_GOLD ? u.Gold < price : have < Math.Max(1, price);
			if (cannotPay) return Fail(NOT_ENOUGH_PRICE_GACHA, "not enough to pay the gacha");

			if (currency == PAY_MOONSTONE) SpendMoonstone(u, price);
			else if (currency == PAY_GOLD) u.Gold -= price;
			else u.Tickets[gacha.Int("gachaId")] = have - Math.Max(1, price);
			int total = 0;
			foreach (Row r in equips) total += r.Int("rate");
			List<Row> cards = pool.FindAll(x => x.Int("itemCategory") == CHARACTER);
			List<Dictionary<string, object>> results = new List<Dictionary<string, object>>();
			for (int lot = 0; lot < Math.Max(1, gacha.Int("lotsCount")); lot++)
			{
				Row equip = ByRate(equips, Random.Next(total));
				Dictionary<string, object> result = new Dictionary<string, object> { { "equipment", NewEquip(u, equip.Int("itemId"), 0) }, { "character", null }, { "bonusItem", null } };
				Row card = ByRate(cards, Random.Next(100));
				if (card != null && !u.Cards.Exists(x => x.characterId == card.Int("itemId"))) result["character"] = NewCard(u, card.Int("itemId"));
				else if (card != null && card.Int("bonusCategory") != 0)
				{
					AddGift(u, FROM_GACHA_GIFT, "Card conversion bonus", card.Int("bonusCategory"), card.Int("bonusId"), card.Int("bonusNum"));
					result["bonusItem"] = new RewardItem { rewardItemCategory = card.Int("bonusCategory"), rewardItemId = card.Int("bonusId"), rewardItemNum = card.Int("bonusNum") };
				}
				results.Add(result);
			}
			RecordMission(u, MISSION_GACHA, results.Count);
			Dictionary<string, object> res = With("gachaResultList", results);
			res["remainMoonStone"] = u.Moonstone;
			res["remainGold"] = u.Gold;
			res["generalGachaTicketCount"] = Tickets(u);
			return res;
		}

		/// <summary>The row whose share of the rates (in order) holds the roll; null when the roll lies past them all.</summary>
		static Row ByRate(List<Row> rows, int roll)
		{
			foreach (Row r in rows)
			{
				roll -= r.Int("rate");
				if (roll < 0) return r;
			}
			return null;
		}

		Dictionary<string, object> GetMoonStoneShopList(Request req)
		{
			List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
			foreach (Row r in Data.MoonStoneShop)
				list.Add(new Dictionary<string, object>
				{
					{ "name", r.Str("name") }, { "itemId", r.Int("itemId") }, { "itemCount", r.Int("itemCount") },
					{ "itemPrice", r.Int("itemPrice") }, { "dispOrder", r.Int("dispOrder") }, { "storeKey", r.Str("storeKey") },
				});
			return With("moonStoneShopList", list);
		}

		Dictionary<string, object> ShopBalances(User u)
		{
			Dictionary<string, object> res = With("remainMoonStone", u.Moonstone);
			res["remainGold"] = u.Gold;
			res["currentSunStone"] = u.Sunstone;
			res["currentEquipMaxInventory"] = u.Inventory;
			return res;
		}

		/// <summary>
		/// Credits a product's itemCount moonstones (paid ones) only for a receipt the billing stand-in
		/// signed (AndroidBillingClient.VerifyReceipt) for a product of MoonStoneShop.csv, once per order
		/// id: the same order sent again is refused, as is an empty, forged or unknown receipt, or an
		/// OrderInfo other than the receipt's order (501).
		/// </summary>
		Dictionary<string, object> BuyMoonstone(Request req)
		{
			User u = req.User;
			string productId, orderId, info = req.Str("OrderInfo");
			if (!AndroidBillingClient.VerifyReceipt(req.Str("Receipt"), out productId, out orderId)) return Fail(FAIL_PURCHASE, "the receipt is not valid");
			Row product = Data.MoonStoneShop.Find(x => x.Str("storeKey") == productId);
			if (product == null || (info.Length > 0 && info != orderId)) return Fail(FAIL_PURCHASE, "the receipt is not for a product of this shop");
			if (!creditedOrders.Add(orderId)) return Fail(FAIL_PURCHASE, "the order was credited already");
			u.Moonstone += product.Int("itemCount");
			u.CashMoonstone += product.Int("itemCount");
			return ShopBalances(u);
		}

		/// <summary>INVENTORY_INCREASE_NUM more equipment slots for PRICE_INVENTORY_INCREASE moonstones; 97 when short.</summary>
		Dictionary<string, object> AddInventory(Request req)
		{
			User u = req.User;
			int price = Data.CommonInt(GameData.PRICE_INVENTORY_INCREASE);
			if (u.Moonstone < price) return Fail(97, "not enough moonstone");
			SpendMoonstone(u, price);
			u.Inventory += Data.CommonInt(GameData.INVENTORY_INCREASE_NUM);
			return ShopBalances(u);
		}
	}
}
