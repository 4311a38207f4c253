// Stand-in for the game's server: the card and equipment endpoints (level-up, evolution, equipment change, enhance, sell, combine, lists).
using System;
using System.Collections.Generic;

namespace GameServer
{
	public partial class Server
	{
		const int NOT_FOUND_TARGET_DATA = 201, NOT_ENOUGH_CONDITION = 202, WRONG_PARAMETER = 1001;
		/// <summary>The item spent instead of a moonstone to take off rare equipment (RareEquipItemChangeDlg).</summary>
		const int RARE_CHANGE_TICKET = 7001;
		/// <summary>Taking off or replacing equipment of this grade or more costs (CardEquipMainPanel.MOONSTONE_REQUIRE_GRADE).</summary>
		const int RARE_GRADE = 4, MAX_EQUIP_LEVEL = 10, COMBINE_MATERIALS = 5;

		void AddCardRoutes()
		{
			routes["/api/character/GetCharacterList"] = req => With("characterList", req.User.Cards);
			routes["/api/character/LevelUp"] = LevelUp;
			routes["/api/character/Evolution"] = Evolution;
			routes["/api/character/UpdateEquipments"] = UpdateEquipments;
			routes["/api/equipment/GetEquipmentList"] = req => With("equipmentList", req.User.Equips);
			routes["/api/equipment/Enhance"] = Enhance;
			routes["/api/equipment/Sell"] = Sell;
			routes["/api/equipment/Combine"] = Combine;
		}

		static Dictionary<string, object> With(string key, object value)
		{
			Dictionary<string, object> res = Ok();
			res[key] = value;
			return res;
		}

		static bool Attached(User u, long equipIndex)
		{
			return u.Cards.Exists(c => c.userEquipIndex1 == equipIndex || c.userEquipIndex2 == equipIndex || c.userEquipIndex3 == equipIndex || c.userEquipIndex4 == equipIndex);
		}

		static int ItemCount(User u, int itemId)
		{
			UserItem item = u.Items.Find(x => x.itemId == itemId);
			return item == null ? 0 : item.itemCnt;
		}

		/// <summary>The ConditionItemId1-5 / ConditionItemCount1-5 pairs of a master row.</summary>
		static List<int[]> Conditions(Row r)
		{
			List<int[]> list = new List<int[]>();
			for (int i = 1; i <= 5; i++)
				if (r.Int("ConditionItemId" + i) != 0 && r.Int("ConditionItemCount" + i) > 0) list.Add(new[] { r.Int("ConditionItemId" + i), r.Int("ConditionItemCount" + i) });
			return list;
		}

		/// <summary>Spends the condition items (already checked) and returns the used items with what remains of them.</summary>
		List<UserItem> SpendConditions(User u, List<int[]> conditions)
		{
			List<UserItem> used = new List<UserItem>();
			foreach (int[] c in conditions)
			{
				AddItem(u, c[0], -c[1]);
				UserItem item = u.Items.Find(x => x.itemId == c[0]);
				used.Add(new UserItem { itemId = item.itemId, itemCategory = item.itemCategory, itemCnt = item.itemCnt });
			}
			return used;
		}

		/// <summary>Distinct equipment of the user by the ids, none attached to a card; null when an id is not such an item.</summary>
		static List<UserEquip> FreeEquips(User u, List<string> ids)
		{
			List<UserEquip> list = new List<UserEquip>();
			foreach (string s in ids)
			{
				long id;
				long.TryParse(s, out id);
				UserEquip e = u.Equips.Find(x => x.userEquipIndex == id);
				if (e == null || list.Contains(e) || Attached(u, id)) return null;
				list.Add(e);
			}
			return list;
		}

		/// <summary>
		/// Consumes the EquipIds, adds their BaseExp to the card and raises its level by
		/// CharacterLevelMaster up to MaxLevel (+10 per evolution), for base + level * 100 + materials * base
		/// gold, base = NeedGold(CharacterLvUp, grade). 98 when gold is short, 202 at the maximum level.
		/// </summary>
		Dictionary<string, object> LevelUp(Request req)
		{
			User u = req.User;
			UserDeck card = u.Cards.Find(x => x.userDeckIndex == req.Long("TargetCharacterId"));
			List<UserEquip> materials = FreeEquips(u, req.All("EquipIds"));
			Row master = card == null ? null : Data.Character(card.characterId);
			if (master == null || materials == null || materials.Count == 0) return Fail(WRONG_PARAMETER, "TargetCharacterId or EquipIds are not the user's free items");
			int maxLevel = master.Int("MaxLevel") + card.evolutionCnt * 10;
			if (card.chaLevel >= maxLevel) return Fail(NOT_ENOUGH_CONDITION, "the card is at its maximum level");
			int baseGold = Data.NeedGold(GameData.GOLD_CHARACTER_LVUP, master.Int("Grade"));
			int gold = baseGold <= 0 ? 0 : baseGold + card.chaLevel * 100 + materials.Count * baseGold;
			if (u.Gold < gold) return Fail(98, "not enough gold");

			u.Gold -= gold;
			int exp = Math.Max(card.exp, Data.CardExpAt(card.chaLevel));
			foreach (UserEquip e in materials)
			{
				Row em = Data.Equip(e.equipId);
				exp += em == null ? 0 : em.Int("BaseExp");
				u.Equips.Remove(e);
			}
			card.exp = Math.Min(exp, Data.CardExpAt(maxLevel));
			while (card.chaLevel < maxLevel && Data.CharacterLevels.Exists(r => r.Int("Level") == card.chaLevel + 1) && Data.CardExpAt(card.chaLevel + 1) <= card.exp)
				card.chaLevel++;
			Dictionary<string, object> res = With("levelupResultCharacter", card);
			res["remainGold"] = u.Gold;
			return res;
		}

		/// <summary>
		/// One more evolution up to MaxEvolutionCount: spends the CharacterEvolutionMaster items of the
		/// card's grade, element and new count, and NeedGold(CharacterEvolution, grade) * new count gold.
		/// 202 without the row, the items or a further evolution; 98 when gold is short.
		/// </summary>
		Dictionary<string, object> Evolution(Request req)
		{
			User u = req.User;
			UserDeck card = u.Cards.Find(x => x.userDeckIndex == req.Long("TargetCharacterId"));
			Row master = card == null ? null : Data.Character(card.characterId);
			if (master == null) return Fail(WRONG_PARAMETER, "TargetCharacterId is not a card of the user");
			int next = card.evolutionCnt + 1;
			if (next > master.Int("MaxEvolutionCount")) return Fail(NOT_ENOUGH_CONDITION, "no further evolution");
			Row row = Data.Evolutions.Find(x => x.Int("Grade") == master.Int("Grade") && x.Int("EvolutionCount") == next && x.Int("ElementType") == master.Int("ElementType"));
			if (row == null) return Fail(NOT_ENOUGH_CONDITION, "no evolution row");
			List<int[]> conditions = Conditions(row);
			if (conditions.Exists(c => ItemCount(u, c[0]) < c[1])) return Fail(NOT_ENOUGH_CONDITION, "not enough evolution items");
			int gold = Math.Max(0, Data.NeedGold(GameData.GOLD_CHARACTER_EVOLUTION, master.Int("Grade"))) * next;
			if (u.Gold < gold) return Fail(98, "not enough gold");

			u.Gold -= gold;
			Dictionary<string, object> res = With("usedRemainItemList", SpendConditions(u, conditions));
			card.evolutionCnt = next;
			res["evolutionResultCharacter"] = card;
			res["remainGold"] = u.Gold;
			return res;
		}

		/// <summary>
		/// Sets the four slots of the card (weapon, cap, armor, accessory = EquipmentType 1-4; 0 empties a
		/// slot), taking the items off any other card. Each slot whose previous item of grade 4 or more is
		/// replaced or removed costs one moonstone, or with IsPayItem = 1 the change costs one item 7001;
		/// 97 when either is short.
		/// </summary>
		Dictionary<string, object> UpdateEquipments(Request req)
		{
			User u = req.User;
			UserDeck card = u.Cards.Find(x => x.userDeckIndex == req.Long("TargetCharacterId"));
			if (card == null) return Fail(WRONG_PARAMETER, "TargetCharacterId is not a card of the user");
			string[] fields = { "EquipWeaponUniqueId", "EquipCapUniqueId", "EquipArmorUniqueId", "EquipAccUniqueId" };
			int[] before = { card.userEquipIndex1, card.userEquipIndex2, card.userEquipIndex3, card.userEquipIndex4 };
			int[] after = new int[4];
			int need = 0;
			for (int slot = 0; slot < 4; slot++)
			{
				long id = req.Long(fields[slot]);
				UserEquip e = id == 0 ? null : u.Equips.Find(x => x.userEquipIndex == id);
				Row em = e == null ? null : Data.Equip(e.equipId);
				if (id != 0 && (em == null || em.Int("EquipmentType") != slot + 1 || em.Bool("IsMaterial"))) return Fail(WRONG_PARAMETER, fields[slot] + " is not the user's equipment of that slot");
				after[slot] = (int)id;
				UserEquip old = u.Equips.Find(x => x.userEquipIndex == before[slot]);
				Row om = old == null ? null : Data.Equip(old.equipId);
				if (before[slot] != 0 && before[slot] != after[slot] && om != null && om.Int("Grade") >= RARE_GRADE) need++;
			}
			bool payItem = req.Int("IsPayItem") == 1 && need > 0;
			if (payItem ? ItemCount(u, RARE_CHANGE_TICKET) < 1 : u.Moonstone < need) return Fail(97, payItem ? "not enough rare change tickets" : "not enough moonstone");

			if (payItem) AddItem(u, RARE_CHANGE_TICKET, -1);
			else SpendMoonstone(u, need);
			foreach (UserDeck other in u.Cards)
			{
				if (other == card) continue;
				if (Array.IndexOf(after, other.userEquipIndex1) >= 0) other.userEquipIndex1 = 0;
				if (Array.IndexOf(after, other.userEquipIndex2) >= 0) other.userEquipIndex2 = 0;
				if (Array.IndexOf(after, other.userEquipIndex3) >= 0) other.userEquipIndex3 = 0;
				if (Array.IndexOf(after, other.userEquipIndex4) >= 0) other.userEquipIndex4 = 0;
			}
			card.userEquipIndex1 = after[0];
			card.userEquipIndex2 = after[1];
			card.userEquipIndex3 = after[2];
			card.userEquipIndex4 = after[3];
			foreach (UserEquip e in u.Equips) e.isEquiped = Attached(u, e.userEquipIndex);

			Dictionary<string, object> res = With("equipmentOnOffResultCharacter", card);
			res["remainGold"] = u.Gold;
			res["remainMoonstone"] = u.Moonstone;
			res["remainPayItemCount"] = ItemCount(u, RARE_CHANGE_TICKET);
			res["isUsingPayItem"] = payItem;
			return res;
		}

		/// <summary>
		/// One level more (up to 10) for the EquipmentEnhanceMaster items of the grade, next level and
		/// accessory flag, and floor(500 * (level * sqrt(base))^1.5 + 500 * base) gold rounded down to
		/// 500, base = NeedGold(EquipBuildUp, grade). 202 without the row or the items; 98 when gold is short.
		/// </summary>
		Dictionary<string, object> Enhance(Request req)
		{
			User u = req.User;
			UserEquip e = u.Equips.Find(x => x.userEquipIndex == req.Long("TargetUniqueId"));
			Row em = e == null ? null : Data.Equip(e.equipId);
			if (em == null) return Fail(WRONG_PARAMETER, "TargetUniqueId is not equipment of the user");
			int grade = em.Int("Grade");
			bool accessory = em.Int("EquipmentType") == 4;
			Row row = e.equipLevel >= MAX_EQUIP_LEVEL ? null
				: Data.EquipEnhance.Find(x => x.Int("Grade") == grade && x.Int("EquipmentLevel") == e.equipLevel + 1 && x.Bool("IsAccessory") == accessory);
			if (row == null) return Fail(NOT_ENOUGH_CONDITION, "no further enhancement");
			List<int[]> conditions = Conditions(row);
			if (conditions.Exists(c => ItemCount(u, c[0]) < c[1])) return Fail(NOT_ENOUGH_CONDITION, "not enough enhance items");
			int baseGold = Data.NeedGold(GameData.GOLD_EQUIP_BUILDUP, grade), gold = 0;
			if (baseGold > 0) gold = (int)Math.Floor(500 * Math.Pow(e.equipLevel * Math.Sqrt(baseGold), 1.5) + 500 * baseGold) / 500 * 500;
			if (u.Gold < gold) return Fail(98, "not enough gold");

			u.Gold -= gold;
			Dictionary<string, object> res = With("usedRemainItemList", SpendConditions(u, conditions));
			e.equipLevel++;
			res["levelupResultEquipment"] = e;
			res["remainGold"] = u.Gold;
			return res;
		}

		/// <summary>Removes the listed equipment (not attached to a card, at most SELL_EQUIPITEM_MAX_NUM) for the sum of their Price.</summary>
		Dictionary<string, object> Sell(Request req)
		{
			User u = req.User;
			List<UserEquip> items = FreeEquips(u, req.All("UniqueId"));
			int max = Data.CommonInt(GameData.SELL_EQUIPITEM_MAX_NUM);
			if (items == null || items.Count == 0 || (max > 0 && items.Count > max)) return Fail(WRONG_PARAMETER, "UniqueId are not the user's free equipment");
			foreach (UserEquip e in items)
			{
				Row em = Data.Equip(e.equipId);
				u.Gold += em == null ? 0 : em.Int("Price");
				u.Equips.Remove(e);
			}
			return With("remainGold", u.Gold);
		}

		/// <summary>
		/// Consumes 5 free pieces of equipment for NeedGold(EquipCombine, 1) gold and makes one new piece:
		/// a random non-material equipment of the lowest material grade + 1, or of the highest grade below
		/// that which EquipmentMaster has. 98 when gold is short.
		/// </summary>
		Dictionary<string, object> Combine(Request req)
		{
			User u = req.User;
			List<UserEquip> materials = FreeEquips(u, req.All("UniqueId"));
			if (materials == null || materials.Count != COMBINE_MATERIALS) return Fail(WRONG_PARAMETER, "UniqueId must be 5 of the user's free equipment");
			int gold = Math.Max(0, Data.NeedGold(GameData.GOLD_EQUIP_COMBINE, 1));
			if (u.Gold < gold) return Fail(98, "not enough gold");
			int target = int.MaxValue;
			foreach (UserEquip e in materials)
			{
				Row em = Data.Equip(e.equipId);
				target = Math.Min(target, (em == null ? 1 : em.Int("Grade")) + 1);
			}
			List<Row> pick = new List<Row>();
			for (int grade = target; grade > 0 && pick.Count == 0; grade--)
				pick = Data.Equips.FindAll(x => x.Int("Grade") == grade && !x.Bool("IsMaterial"));
			if (pick.Count == 0) return Fail(NOT_FOUND_TARGET_DATA, "no equipment to make");

			u.Gold -= gold;
			foreach (UserEquip e in materials) u.Equips.Remove(e);
			Dictionary<string, object> res = With("combineResultEquipment", NewEquip(u, pick[Random.Next(pick.Count)].Int("EquipmentId"), 0));
			res["remainGold"] = u.Gold;
			return res;
		}
	}
}
