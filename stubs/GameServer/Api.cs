// Stand-in for the game's server: the API endpoints of the boot path and the single-quest battle (server-api.md §6-§8).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace GameServer
{
	public partial class Server
	{
		// ItemCategory (ZZGameDefine.ItemCategory).
		const int GOLD = 1, MOONSTONE = 2, SUNSTONE = 3, ITEM = 4, CHARACTER = 6, EQUIP = 7, BATTLE_ITEM = 8, GACHA_TICKET = 9;
		// GIFT_REASON.
		const int FROM_LOGIN_BONUS = 1, FROM_WORLD_CLEAR_REWARD = 20;
		const int STORY = 1, EVENT = 3, EVENT_LIMITED = 4;

		void AddRoutes()
		{
			routes["/api/user/CheckRegistedDevice"] = CheckRegistedDevice;
			routes["/api/user/AddNewUser"] = AddNewUser;
			routes["/api/user/GetInfos"] = GetInfos;
			routes["/api/user/CheckDailyLogin"] = GetInfos;
			routes["/api/user/GetUserNewInfo"] = GetUserNewInfo;
			routes["/api/friend/GetSupporterList"] = GetSupporterList;
			routes["/api/character/SetPosition"] = SetPosition;
			routes["/api/shop/BuySunstone"] = BuySunstone;
			routes["/api/quest/startStage"] = StartStage;
			routes["/api/quest/endStage"] = EndStage;
			routes["/api/quest/ContinueStage"] = ContinueStage;
			withoutLogin.Add("/api/user/CheckRegistedDevice");
			withoutLogin.Add("/api/user/AddNewUser");
			AddCardRoutes();
			AddShopRoutes();
			AddQuestRoutes();
			AddSocialRoutes();
		}

		static Dictionary<string, object> Ok()
		{
			return new Dictionary<string, object> { { "result", 0 }, { "result_message", "" } };
		}

		static Dictionary<string, object> Fail(int code, string message)
		{
			return new Dictionary<string, object> { { "result", code }, { "result_message", message } };
		}

		static string NewToken() { return Guid.NewGuid().ToString("N"); }

		// ---- user and login ----

		Dictionary<string, object> CheckRegistedDevice(Request req)
		{
			if (InMaintenance()) return Fail(999, "maintenance");
			User u = FindUserByDevice(req.Str("DeviceId"));
			if (u == null) return Fail(101, "not registered");
			if (u.Token != null) byToken.Remove(u.Token);
			u.Token = NewToken();
			byToken[u.Token] = u;
			Dictionary<string, object> res = Ok();
			res["token"] = u.Token;
			return res;
		}

		bool InMaintenance()
		{
			DateTime now = DateTime.Now, from, to;
			foreach (Row r in Csv.Load(Path.Combine(DataDir, "maintenance.csv")))
				if (DateTime.TryParse(r.Str("FromDate"), CultureInfo.InvariantCulture, DateTimeStyles.None, out from)
					&& DateTime.TryParse(r.Str("ToDate"), CultureInfo.InvariantCulture, DateTimeStyles.None, out to)
					&& from <= now && now <= to) return true;
			return false;
		}

		Dictionary<string, object> AddNewUser(Request req)
		{
			string device = req.Str("DeviceId"), nick = req.Str("NickName").Trim();
			if (device.Length == 0 || nick.Length == 0) return Fail(1001, "DeviceId and NickName are needed");
			User u = FindUserByDevice(device);
			if (u == null)
			{
				u = NewUser(device, nick);
				byDevice[device] = u;
			}
			Dictionary<string, object> res = Ok();
			res["uid"] = u.Uid;
			return res;
		}

		/// <summary>A user with the starting set of data/server/NewUser.csv (Kind: gold, moonstone, inventory, character, equip, item).</summary>
		User NewUser(string device, string nick)
		{
			User u = new User { Uid = ++lastUid, DeviceId = device, NickName = nick, Inventory = Data.CommonInt(GameData.MAX_INVENTORY_NUM) };
			u.Level = Data.LevelForExp(0);
			u.Sunstone = Data.MaxSunstone(u.Level);
			u.SunstoneTime = DateTime.Now;
			foreach (Row r in Data.NewUser)
			{
				int id = r.Int("Id"), num = r.Int("Num");
				switch (r.Str("Kind"))
				{
					case "gold": u.Gold += num; break;
					case "moonstone": u.Moonstone += num; break;
					case "inventory": u.Inventory = num; break;
					case "item": AddItem(u, id, num); break;
					case "equip": NewEquip(u, id, r.Int("Level")); break;
					case "character":
						UserDeck card = NewCard(u, id);
						card.chaLevel = Math.Max(1, r.Int("Level"));
						card.position = r.Int("Position");
						card.isEquiped = card.position > 0;
						break;
				}
			}
			return u;
		}

		UserDeck NewCard(User u, int characterId)
		{
			UserDeck card = new UserDeck { userDeckIndex = u.NewId(), characterId = characterId };
			u.Cards.Add(card);
			return card;
		}

		/// <summary>A piece of equipment with the middle of EquipmentMaster's base and full ranges.</summary>
		UserEquip NewEquip(User u, int equipId, int level)
		{
			Row e = Data.Equip(equipId) ?? new Row(new Dictionary<string, string>());
			UserEquip equip = new UserEquip
			{
				userEquipIndex = u.NewId(), equipId = equipId, equipLevel = level,
				equipAttackBase = (e.Int("BaseAttackMin") + e.Int("BaseAttackMax")) / 2,
				equipAttackFull = (e.Int("FullAttackMin") + e.Int("FullAttackMax")) / 2,
				equipHpBase = (e.Int("BaseHpMin") + e.Int("BaseHpMax")) / 2,
				equipHpFull = (e.Int("FullHpMin") + e.Int("FullHpMax")) / 2,
				equipCrtBase = (e.Float("BaseCriticalMin") + e.Float("BaseCriticalMax")) / 2,
				equipCrtFull = (e.Float("FullCriticalMin") + e.Float("FullCriticalMax")) / 2,
			};
			u.Equips.Add(equip);
			return equip;
		}

		/// <summary>Adds to an item count; a new item's category is ItemMaster's EffectType, as the client files it.</summary>
		void AddItem(User u, int itemId, int count)
		{
			UserItem item = u.Items.Find(x => x.itemId == itemId);
			if (item == null)
			{
				Row r = Data.Item(itemId);
				item = new UserItem { itemId = itemId, itemCategory = r == null ? 99 : r.Int("EffectType") };
				u.Items.Add(item);
			}
			item.itemCnt += count;
		}

		/// <summary>Credits a reward to the user; the RewardItems describe what the client adds (one per new card or piece of equipment).</summary>
		List<RewardItem> Grant(User u, int category, int id, int num)
		{
			List<RewardItem> list = new List<RewardItem>();
			switch (category)
			{
				case GOLD: u.Gold += num; break;
				case MOONSTONE: u.Moonstone += num; break;
				case SUNSTONE: u.Sunstone += num; break;
				case ITEM:
				case BATTLE_ITEM: AddItem(u, id, num); break;
				case GACHA_TICKET:
					int have;
					u.Tickets.TryGetValue(id, out have);
					u.Tickets[id] = have + num;
					break;
				case CHARACTER:
					if (u.Cards.Exists(x => x.characterId == id)) break;
					list.Add(new RewardItem { rewardItemCategory = category, rewardItemId = id, rewardItemNum = 1, userInvenUniqueId = NewCard(u, id).userDeckIndex });
					return list;
				case EQUIP:
					for (int i = 0; i < num; i++)
					{
						UserEquip e = NewEquip(u, id, 0);
						list.Add(new RewardItem
						{
							rewardItemCategory = category, rewardItemId = id, rewardItemNum = 1, userInvenUniqueId = e.userEquipIndex,
							equipAttackBase = e.equipAttackBase, equipHpBase = e.equipHpBase, equipCrtBase = e.equipCrtBase,
							equipAttackFull = e.equipAttackFull, equipHpFull = e.equipHpFull, equipCrtFull = e.equipCrtFull,
						});
					}
					return list;
			}
			list.Add(new RewardItem { rewardItemCategory = category, rewardItemId = id, rewardItemNum = num });
			return list;
		}

		void AddGift(User u, int reason, string message, int category, int id, int num)
		{
			u.Gifts.Add(new Gift { giftIndex = u.NewId(), reason = reason, giftMsg = message, itemCategory = category, itemId = id, itemCnt = num, remainHour = 24 * 30 });
		}

		/// <summary>Brings the sunstone up to date: one more every RECOVERY_SUNSTONE_SEC seconds up to the level's maximum.</summary>
		void Refill(User u)
		{
			DateTime now = DateTime.Now;
			int max = Data.MaxSunstone(u.Level), sec = Math.Max(1, Data.CommonInt(GameData.RECOVERY_SUNSTONE_SEC));
			if (u.Sunstone < max)
			{
				int n = (int)((now - u.SunstoneTime).TotalSeconds / sec);
				u.Sunstone = Math.Min(max, u.Sunstone + n);
				u.SunstoneTime = u.SunstoneTime.AddSeconds((double)n * sec);
			}
			if (u.Sunstone >= max) u.SunstoneTime = now;
		}

		/// <summary>Seconds to the next sunstone; 0 when full.</summary>
		double SunstoneRemainSec(User u)
		{
			if (u.Sunstone >= Data.MaxSunstone(u.Level)) return 0;
			int sec = Math.Max(1, Data.CommonInt(GameData.RECOVERY_SUNSTONE_SEC));
			return Math.Max(0, sec - (DateTime.Now - u.SunstoneTime).TotalSeconds);
		}

		static void SpendMoonstone(User u, int n)
		{
			u.Moonstone -= n;
			u.CashMoonstone = Math.Min(u.CashMoonstone, u.Moonstone);
		}

		/// <summary>GetInfos and CheckDailyLogin: the whole user, the login bonus and the download URLs.</summary>
		Dictionary<string, object> GetInfos(Request req)
		{
			User u = req.User;
			Refill(u);
			Dictionary<string, object> res = Ok();
			res["userinfo"] = PlayerInfo(u);
			res["todayDailyLoginCount"] = DailyLogin(u);
			List<Dictionary<string, object>> calendar = new List<Dictionary<string, object>>();
			foreach (Row r in Data.LoginBonus)
				calendar.Add(new Dictionary<string, object> { { "loginCount", r.Int("loginCount") }, { "itemCategory", r.Int("itemCategory") }, { "itemId", r.Int("itemId") }, { "itemNum", r.Int("itemNum") } });
			res["dailyLoginRewardItemList"] = calendar;
			res["s3CsvMasterUrl"] = BaseUrl + "/master/" + Data.MasterVersion + "/";
			res["s3CsvQuizUrl"] = BaseUrl + "/quiz/" + Data.QuizVersion + "/";
			res["s3MasterCurrentVer"] = Data.MasterVersion;
			res["s3AssetBundleUrl"] = BaseUrl + "/bundle/";
			return res;
		}

		/// <summary>
		/// The first call of a day counts a login day (cycling through the calendar) and puts that
		/// day's bonus in the gift box; it returns the day's number, and later calls of the day 0.
		/// </summary>
		int DailyLogin(User u)
		{
			if (u.LastLoginDay == DateTime.Today || Data.LoginBonus.Count == 0) return 0;
			u.LastLoginDay = DateTime.Today;
			u.LoginCount = u.LoginCount % Data.LoginBonus.Count + 1;
			Row r = Data.LoginBonus[u.LoginCount - 1];
			AddGift(u, FROM_LOGIN_BONUS, "Login bonus day " + u.LoginCount, r.Int("itemCategory"), r.Int("itemId"), r.Int("itemNum"));
			return u.LoginCount;
		}

		Dictionary<string, object> PlayerInfo(User u)
		{
			double remain = SunstoneRemainSec(u);
			return new Dictionary<string, object>
			{
				{ "nickName", u.NickName }, { "userKey", u.Uid }, { "uid", u.Uid },
				{ "sunstone", u.Sunstone }, { "maxSunstone", Data.MaxSunstone(u.Level) },
				{ "sunstoneHealTime", DateTime.Now.AddSeconds(remain) }, { "remainTimeRecoverySunstone", remain },
				{ "moonstone", u.Moonstone }, { "cashMoonstone", u.CashMoonstone }, { "gold", u.Gold },
				{ "inventory", u.Inventory }, { "userLevel", u.Level }, { "userExp", u.Exp },
				{ "characters", u.Cards }, { "equipments", u.Equips }, { "supporters", new List<object>() },
				{ "itemList", u.Items }, { "stageInfo", "" }, { "userLastStageInfo", u.LastStage },
			};
		}

		Dictionary<string, object> GetUserNewInfo(Request req)
		{
			// What is due is delivered first, so that the counts hold it.
			DeliverServiceGifts(req.User);
			SettleMultiRanks(req.User);
			Dictionary<string, object> res = Ok();
			res["newGiftCount"] = req.User.Gifts.FindAll(x => x.isConfirmed == 0).Count;
			res["newApproveFriendCount"] = req.User.FriendRequestsReceived.Count;
			res["newMissionRewardCount"] = MissionsToClaim(req.User, 1) + "|" + MissionsToClaim(req.User, 2) + "|" + MissionsToClaim(req.User, 3);
			List<Dictionary<string, object>> banners = new List<Dictionary<string, object>>();
			DateTime now = DateTime.Now, from, to;
			foreach (Row r in Data.Banners)
			{
				DateTime.TryParse(r.Str("fromDate"), CultureInfo.InvariantCulture, DateTimeStyles.None, out from);
				if (!DateTime.TryParse(r.Str("toDate"), CultureInfo.InvariantCulture, DateTimeStyles.None, out to)) to = DateTime.MaxValue;
				if (now < from || now > to) continue;
				banners.Add(new Dictionary<string, object>
				{
					{ "bannerId", r.Int("bannerId") }, { "bannerType", r.Int("bannerType") }, { "fromDate", from }, { "toDate", to },
					{ "bannerUrl", r.Str("bannerUrl").Replace("{base}", BaseUrl) }, { "detailUrl", r.Str("detailUrl").Replace("{base}", BaseUrl) },
					{ "eventId", r.Int("eventId") },
				});
			}
			res["lobbyBannerList"] = banners;
			return res;
		}

		Dictionary<string, object> GetSupporterList(Request req)
		{
			List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
			foreach (Row r in Data.Supporters)
				list.Add(new Dictionary<string, object>
				{
					{ "supporterId", r.Int("supporterId") }, { "supporterNickName", r.Str("supporterNickName") }, { "supporterLevel", r.Int("supporterLevel") },
					{ "characterId", r.Int("characterId") }, { "chaLevel", r.Int("chaLevel") }, { "chaEvolutionLevel", r.Int("chaEvolutionLevel") },
					{ "attachedEquips", new List<object>() },
				});
			AddUserSupporters(req.User, list);
			Dictionary<string, object> res = Ok();
			res["supporterList"] = list;
			return res;
		}

		// ---- team and shop ----

		/// <summary>The cards UserCharacterId1..4 take positions 1..4; every other card leaves the team.</summary>
		Dictionary<string, object> SetPosition(Request req)
		{
			User u = req.User;
			List<long> ids = new List<long>();
			for (int i = 1; i <= 4; i++)
			{
				long id = req.Long("UserCharacterId" + i);
				if (!u.Cards.Exists(x => x.userDeckIndex == id) || ids.Contains(id)) return Fail(1001, "UserCharacterId" + i + " is not a card of the user");
				ids.Add(id);
			}
			foreach (UserDeck card in u.Cards)
			{
				card.position = ids.IndexOf(card.userDeckIndex) + 1;
				card.isEquiped = card.position > 0;
			}
			return Ok();
		}

		/// <summary>Refills the sunstone for PRICE_RECORVERY_SUNSTONE moonstones (nothing is charged when it is full).</summary>
		Dictionary<string, object> BuySunstone(Request req)
		{
			User u = req.User;
			Refill(u);
			int max = Data.MaxSunstone(u.Level), price = Data.CommonInt(GameData.PRICE_RECORVERY_SUNSTONE);
			if (u.Sunstone < max)
			{
				if (u.Moonstone < price) return Fail(97, "not enough moonstone");
				SpendMoonstone(u, price);
				u.Sunstone = max;
				u.SunstoneTime = DateTime.Now;
			}
			Dictionary<string, object> res = Ok();
			res["remainMoonStone"] = u.Moonstone;
			res["remainGold"] = u.Gold;
			res["currentSunStone"] = u.Sunstone;
			res["currentEquipMaxInventory"] = u.Inventory;
			return res;
		}

		// ---- quests ----

		/// <summary>Whether the story stage is open: on an earlier map, or on the reached map up to the reached stage.</summary>
		static bool Reached(User u, int mapId, int stageLevel)
		{
			return mapId < u.LastStage.mapId || (mapId == u.LastStage.mapId && stageLevel <= u.LastStage.stageId);
		}

		Dictionary<string, object> StartStage(Request req)
		{
			User u = req.User;
			int mapId = req.Int("MapId"), stageLevel = req.Int("StageLevel");
			Row map = Data.Map(mapId);
			Row stage = map == null ? null : Data.Stage(mapId, stageLevel, map.Int("QuestType"));
			if (stage == null) return Fail(111, "no such stage");
			int questType = stage.Int("QuestType");
			if (questType == STORY && !Reached(u, mapId, stageLevel)) return Fail(111, "stage not open yet");
			if ((questType == EVENT || questType == EVENT_LIMITED) && !GameData.InPeriod(map, DateTime.Now)) return Fail(120, "event expired");
			if (stage.Int("NeedUserLevel") > u.Level) return Fail(112, "user level too low");
			Refill(u);
			int need = stage.Int("NeedSunstone");
			if (u.Sunstone < need) return Fail(96, "not enough sunstone");
			u.Sunstone -= need;

			int from = stage.Int("GoldFrom"), to = Math.Max(from, stage.Int("GoldTo"));
			StageRun run = new StageRun { Token = NewToken(), MapId = mapId, StageLevel = stageLevel, SupporterUid = req.Int("SupporterUid"), Gold = Random.Next(from, to + 1) };
			foreach (Row r in Data.StageDrops)
				if (r.Int("RewardId") == stage.Int("RewardId") && Random.Next(100) < r.Int("Rate"))
					run.Drops.Add(new RewardItem { rewardItemCategory = r.Int("ItemCategory"), rewardItemId = r.Int("ItemId"), rewardItemNum = Math.Max(1, r.Int("Num")) });
			u.Run = run;

			Dictionary<string, object> res = Ok();
			res["stageStartRemainSunstone"] = u.Sunstone;
			res["stageDropGold"] = run.Gold;
			res["remainTimeRecoverySunstone"] = SunstoneRemainSec(u);
			res["monsterDropItems"] = run.Drops;
			res["token"] = run.Token;
			return res;
		}

		/// <summary>
		/// Ends the running stage of the token (701 when it is not the running one or already ended).
		/// A clear credits the gold and drops issued at the start (not the amounts sent), the stage's
		/// exp with level-ups, the story progress and a first map clear; the quiz results count
		/// either way.
		/// </summary>
		Dictionary<string, object> EndStage(Request req)
		{
			User u = req.User;
			StageRun run = u.Run;
			if (run == null || run.Used || run.Token != req.Str("Token")) return Fail(701, "stage token expired");
			if (run.MapId != req.Int("MapId") || run.StageLevel != req.Int("StageLevel")) return Fail(1001, "MapId and StageLevel are not those of the stage token");
			run.Used = true;
			Refill(u);
			AddQuizResults(u, req.All("QuizResult"));

			List<RewardItem> items = new List<RewardItem>(), levelRewards = new List<RewardItem>();
			bool clearMap = false;
			RewardItem mapReward = null;
			if (req.Int("IsClear") == 1)
			{
				Row map = Data.Map(run.MapId);
				Row stage = Data.Stage(run.MapId, run.StageLevel, map.Int("QuestType"));
				u.Gold += run.Gold;
				foreach (RewardItem d in run.Drops)
					if (d.rewardItemCategory != GOLD) items.AddRange(Grant(u, d.rewardItemCategory, d.rewardItemId, d.rewardItemNum));
					else u.Gold += d.rewardItemNum;
				u.MonsterKills += req.Int("MonsterKillCount");
				string key = run.MapId + "-" + run.StageLevel;
				int best;
				u.BestRank.TryGetValue(key, out best);
				u.BestRank[key] = Math.Max(best, req.Int("QuestResultRank"));

				levelRewards = AddUserExp(u, stage.Int("GetUserExp"));

				if (stage.Int("QuestType") == STORY && Advance(u, run.MapId, run.StageLevel))
				{
					clearMap = true;
					mapReward = new RewardItem { rewardItemCategory = map.Int("RewardItemCategory"), rewardItemId = map.Int("RewardItemId"), rewardItemNum = map.Int("RewardItemNum") };
					AddGift(u, FROM_WORLD_CLEAR_REWARD, map.Str("Name") + " clear", mapReward.rewardItemCategory, mapReward.rewardItemId, mapReward.rewardItemNum);
				}
			}

			Dictionary<string, object> res = Ok();
			res["userLevel"] = u.Level;
			res["userExp"] = u.Exp;
			res["currentUserSunstone"] = u.Sunstone;
			res["maxSunstone"] = Data.MaxSunstone(u.Level);
			res["currentUserGold"] = u.Gold;
			res["userLastStageInfo"] = u.LastStage;
			res["isClearMap"] = clearMap;
			res["rewardForClearMap"] = mapReward;
			res["rewardItemList"] = items;
			res["rewardItemsForUserLevelup"] = levelRewards;
			AfterEndStage(req, res);
			return res;
		}

		/// <summary>
		/// Moves the story progress past a cleared stage when it was the reached one: to the next
		/// stage, else to stage 1 of the next story map, else marks the end. True when that cleared a map.
		/// </summary>
		bool Advance(User u, int mapId, int stageLevel)
		{
			LastStageInfo last = u.LastStage;
			if (last.mapId != mapId || last.stageId != stageLevel || last.isEndOfMap) return false;
			if (Data.Stage(mapId, stageLevel + 1, STORY) != null)
			{
				last.stageId = stageLevel + 1;
				return false;
			}
			int next = int.MaxValue;
			foreach (Row m in Data.Maps)
				if (m.Int("QuestType") == STORY && m.Int("MapId") > mapId && m.Int("MapId") < next && Data.Stage(m.Int("MapId"), 1, STORY) != null) next = m.Int("MapId");
			if (next == int.MaxValue) last.isEndOfMap = true;
			else { last.mapId = next; last.stageId = 1; }
			return true;
		}

		/// <summary>Adds "category|level|total|correct" entries to the user's quiz totals, overall and for this month.</summary>
		static void AddQuizResults(User u, List<string> results)
		{
			int month = DateTime.Now.Year * 100 + DateTime.Now.Month;
			foreach (string s in results)
			{
				string[] p = s.Split('|');
				int category, total, correct;
				if (p.Length < 4 || !int.TryParse(p[0], out category) || !int.TryParse(p[2], out total) || !int.TryParse(p[3], out correct)) continue;
				QuizStat stat;
				if (!u.Quiz.TryGetValue(category, out stat)) u.Quiz[category] = stat = new QuizStat();
				if (stat.Month != month) { stat.Month = month; stat.MonthTotal = 0; stat.MonthCorrect = 0; }
				stat.Total += total; stat.Correct += correct;
				stat.MonthTotal += total; stat.MonthCorrect += correct;
			}
		}

		/// <summary>Spends PRICE_CONTINUE_STAGE moonstones (96 when short, as the client expects) for the running stage.</summary>
		Dictionary<string, object> ContinueStage(Request req)
		{
			User u = req.User;
			if (u.Run == null || u.Run.Used) return Fail(701, "no running stage");
			int price = Math.Max(1, Data.CommonInt(GameData.PRICE_CONTINUE_STAGE));
			if (u.Moonstone < price) return Fail(96, "not enough moonstone");
			SpendMoonstone(u, price);
			u.Run.Continues++;
			Dictionary<string, object> res = Ok();
			res["continueRemainMoonStone"] = u.Moonstone;
			return res;
		}
	}
}
