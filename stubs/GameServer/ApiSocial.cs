// Stand-in for the game's server: the lobby and social endpoints (transfer codes, badges, friends, gifts, missions, event exchange shop, quiz statistics).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace GameServer
{
	public partial class Server
	{
		// ResponseCode values of the friend actions, the transfer code and the exchange shop; GIFT_REASON.FROM_MISSIION.
		const int OVER_MY_FRIEND_MAX = 301, OVER_TARGET_FRIEND_MAX = 302, ALREADY_FRIEND = 303, ALREADY_REQUESTED = 304;
		const int NOT_FOUND_UID = 102, EXCHANGE_COUNT_OVER = 121, NOT_ENOUGH_EXCHANGE_POINT = 122, FROM_MISSION = 11;
		/// <summary>MissionMaster.RecordCategory: what a mission counts.</summary>
		const int MISSION_CLEAR = 1, MISSION_CORRECT = 2, MISSION_KILL = 3, MISSION_GACHA = 4;

		/// <summary>How many friends (with the requests sent) a user may have: 301 / 302 beyond it. A test may lower it.</summary>
		public int MaxFriends = 30;

		void AddSocialRoutes()
		{
			routes["/api/user/PublishUserCode"] = PublishUserCode;
			routes["/api/user/GetUidByUniqueCode"] = GetUidByUniqueCode;
			routes["/api/user/ChangeUserDevice"] = ChangeUserDevice;
			routes["/api/user/GetUserQuizInfo"] = GetUserQuizInfo;
			routes["/api/friend/GetFriendList"] = req => FriendList(FriendSet(req.User));
			routes["/api/friend/GetRequestList"] = req => FriendList(req.User.FriendRequestsSent);
			routes["/api/friend/GetApprovalList"] = req => FriendList(req.User.FriendRequestsReceived);
			routes["/api/friend/RequestFriend"] = RequestFriend;
			routes["/api/friend/CancelRequest"] = CancelRequest;
			routes["/api/friend/ApproveRequest"] = ApproveRequest;
			routes["/api/friend/RejectRequest"] = RejectRequest;
			routes["/api/friend/DeleteFriend"] = DeleteFriend;
			routes["/api/gift/GetGiftList"] = GetGiftList;
			routes["/api/gift/OpenGifts"] = OpenGifts;
			routes["/api/mission/GetMissionList"] = GetMissionList;
			routes["/api/mission/GetMissionReward"] = GetMissionReward;
			routes["/api/event/GetEventExchangeShopInfo"] = GetEventExchangeShopInfo;
			routes["/api/event/ExchangeEventItem"] = ExchangeEventItem;
			// A transfer code is entered on a device that has no account yet (J5b, J5c).
			withoutLogin.Add("/api/user/GetUidByUniqueCode");
			withoutLogin.Add("/api/user/ChangeUserDevice");
		}

		/// <summary>How many other users, newest first, GetSupporterList offers besides the friends.</summary>
		const int OTHER_SUPPORTERS = 5;

		/// <summary>
		/// To the supporters of Supporter.csv (GetSupporterList, Api.cs): marks the user's friends among them and adds
		/// the friends who are users, then the newest other users, whom a battle's friend invite can reach.
		/// </summary>
		void AddUserSupporters(User user, List<Dictionary<string, object>> list)
		{
			HashSet<int> friends = FriendSet(user);
			foreach (Dictionary<string, object> s in list) s["isFriend"] = friends.Contains((int)s["supporterId"]);
			IEnumerable<User> users = AllUsers().Where(u => u != user);
			foreach (User u in users.Where(u => friends.Contains(u.Uid)).Concat(users.Where(u => !friends.Contains(u.Uid)).OrderByDescending(u => u.Uid).Take(OTHER_SUPPORTERS)))
			{
				bool friend = friends.Contains(u.Uid);
				Dictionary<string, object> f = Friend(u.Uid);
				list.Add(new Dictionary<string, object>
				{
					{ "supporterId", u.Uid }, { "supporterNickName", u.NickName }, { "supporterLevel", u.Level }, { "characterId", f["characterId"] },
					{ "chaLevel", f["chaLevel"] }, { "chaEvolutionLevel", f["chaEvolutionLevel"] }, { "isFriend", friend }, { "attachedEquips", f["attachedEquips"] },
				});
			}
		}

		IEnumerable<User> AllUsers() { return byDevice.Values; }

		User FindUserByUid(int uid)
		{
			foreach (User u in byDevice.Values)
				if (u.Uid == uid) return u;
			return null;
		}

		// ---- account transfer ----

		/// <summary>The user's transfer code: 12 hexadecimal characters, made once and kept, so a resent transfer answers the same.</summary>
		Dictionary<string, object> PublishUserCode(Request req)
		{
			User u = req.User;
			while (u.UniqueCode == null)
			{
				string code = RandomNumberGenerator.GetHexString(12);
				if (FindUserByCode(code) == null) u.UniqueCode = code;
			}
			Dictionary<string, object> res = With("uniqueCode", u.UniqueCode);
			res["uid"] = u.Uid;
			return res;
		}

		User FindUserByCode(string code)
		{
			code = (code ?? "").Trim().ToUpperInvariant();
			foreach (User u in byDevice.Values)
				if (code.Length > 0 && u.UniqueCode == code) return u;
			return null;
		}

		Dictionary<string, object> GetUidByUniqueCode(Request req)
		{
			User u = FindUserByCode(req.Str("UniqueCode"));
			if (u == null) return Fail(NOT_FOUND_UID, "unknown code");
			Dictionary<string, object> res = With("uid", u.Uid);
			res["userLevel"] = u.Level;
			res["userNickName"] = u.NickName;
			return res;
		}

		/// <summary>Binds the user of UniqueCode to the sending DeviceId; the old device and its session (and any account the new device had) are let go.</summary>
		Dictionary<string, object> ChangeUserDevice(Request req)
		{
			User u = FindUserByCode(req.Str("UniqueCode"));
			string device = req.Str("DeviceId");
			if (u == null) return Fail(NOT_FOUND_UID, "unknown code");
			if (device.Length == 0) return Fail(WRONG_PARAMETER, "DeviceId is needed");
			User before;
			if (byDevice.TryGetValue(device, out before) && before != u && before.Token != null) byToken.Remove(before.Token);
			if (u.DeviceId != device)
			{
				byDevice.Remove(u.DeviceId);
				if (u.Token != null) byToken.Remove(u.Token);
				u.Token = null;
				u.DeviceId = device;
				byDevice[device] = u;
			}
			return With("uid", u.Uid);
		}

		Dictionary<string, object> GetUserQuizInfo(Request req)
		{
			User u = req.User;
			Refill(u);
			int month = DateTime.Now.Year * 100 + DateTime.Now.Month;
			List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
			List<int> categories = new List<int>(u.Quiz.Keys);
			categories.Sort();
			foreach (int c in categories)
			{
				QuizStat s = u.Quiz[c];
				list.Add(new Dictionary<string, object>
				{
					{ "quizCategory", c }, { "totalCount", s.Total }, { "totalCountCorrect", s.Correct },
					{ "totalCountMonthly", s.Month == month ? s.MonthTotal : 0 }, { "totalCountCorrectMonthly", s.Month == month ? s.MonthCorrect : 0 },
				});
			}
			Dictionary<string, object> res = With("userQuizInfoList", list);
			res["userinfo"] = PlayerInfo(u);
			return res;
		}

		// ---- friends: users of this server and the supporters of Supporter.csv (who never answer a request) ----

		/// <summary>The user's friends, seeded at first with the supporters marked isFriend.</summary>
		HashSet<int> FriendSet(User u)
		{
			if (u.Friends == null)
			{
				u.Friends = new HashSet<int>();
				foreach (Row r in Data.Supporters)
					if (r.Bool("isFriend")) u.Friends.Add(r.Int("supporterId"));
			}
			return u.Friends;
		}

		Dictionary<string, object> SupporterEquip(UserEquip e)
		{
			Row em = Data.Equip(e.equipId);
			double f = Math.Pow(e.equipLevel / 10.0, em == null ? 1 : em.Float("GrowValue"));
			float crt = e.equipCrtBase + (float)(f * (e.equipCrtFull - e.equipCrtBase));
			return new Dictionary<string, object>
			{
				{ "equipId", e.equipId }, { "equipLevel", e.equipLevel },
				{ "equipAp", e.equipAttackBase + (int)(f * (e.equipAttackFull - e.equipAttackBase)) }, { "equipHp", e.equipHpBase + (int)(f * (e.equipHpFull - e.equipHpBase)) },
				{ "equipCrt", (int)crt }, { "equipApBase", e.equipAttackBase }, { "equipHpBase", e.equipHpBase }, { "equipCrtBase", e.equipCrtBase },
				{ "equipApFull", e.equipAttackFull }, { "equipHpFull", e.equipHpFull }, { "equipCrtFull", e.equipCrtFull },
			};
		}

		/// <summary>A ZZData_Friend of a user (with the leader card and its equipment) or of a supporter; null for an unknown uid.</summary>
		Dictionary<string, object> Friend(int uid)
		{
			User f = FindUserByUid(uid);
			if (f != null)
			{
				UserDeck leader = Leader(f);
				List<Dictionary<string, object>> equips = new List<Dictionary<string, object>>();
				foreach (int index in new[] { leader.userEquipIndex1, leader.userEquipIndex2, leader.userEquipIndex3, leader.userEquipIndex4 })
				{
					UserEquip e = index == 0 ? null : f.Equips.Find(x => x.userEquipIndex == index);
					if (e != null) equips.Add(SupporterEquip(e));
				}
				return new Dictionary<string, object>
				{
					{ "friendLevel", f.Level }, { "friendUid", f.Uid }, { "friendNickName", f.NickName }, { "characterId", leader.characterId },
					{ "chaLevel", leader.chaLevel }, { "chaEvolutionLevel", leader.evolutionCnt }, { "attachedEquips", equips },
				};
			}
			Row r = Data.Supporters.Find(x => x.Int("supporterId") == uid);
			return r == null ? null : new Dictionary<string, object>
			{
				{ "friendLevel", r.Int("supporterLevel") }, { "friendUid", uid }, { "friendNickName", r.Str("supporterNickName") }, { "characterId", r.Int("characterId") },
				{ "chaLevel", r.Int("chaLevel") }, { "chaEvolutionLevel", r.Int("chaEvolutionLevel") }, { "attachedEquips", new List<object>() },
			};
		}

		Dictionary<string, object> FriendList(IEnumerable<int> uids)
		{
			List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
			foreach (int uid in uids)
			{
				Dictionary<string, object> f = Friend(uid);
				if (f != null) list.Add(f);
			}
			return With("friendList", list);
		}

		void MakeFriends(User u, int uid, User other)
		{
			FriendSet(u).Add(uid);
			u.FriendRequestsSent.Remove(uid);
			u.FriendRequestsReceived.Remove(uid);
			if (other == null) return;
			FriendSet(other).Add(u.Uid);
			other.FriendRequestsSent.Remove(u.Uid);
			other.FriendRequestsReceived.Remove(u.Uid);
		}

		/// <summary>
		/// 303 when already friends, 304 when already requested, 301 when the user's friends and requests
		/// are at MaxFriends, 302 when the other user's friends are; a request from the other side is
		/// approved instead. A request to a supporter stays pending.
		/// </summary>
		Dictionary<string, object> RequestFriend(Request req)
		{
			User u = req.User;
			int uid = req.Int("TargetUid");
			User other = FindUserByUid(uid);
			if (uid == u.Uid) return Fail(WRONG_PARAMETER, "that is the user");
			if (other == null && Friend(uid) == null) return Fail(NOT_FOUND_TARGET_DATA, "no such user");
			if (FriendSet(u).Contains(uid)) return Fail(ALREADY_FRIEND, "already friends");
			if (u.FriendRequestsSent.Contains(uid)) return Fail(ALREADY_REQUESTED, "already requested");
			if (FriendSet(u).Count + u.FriendRequestsSent.Count >= MaxFriends) return Fail(OVER_MY_FRIEND_MAX, "too many friends");
			if (other != null && FriendSet(other).Count >= MaxFriends) return Fail(OVER_TARGET_FRIEND_MAX, "the other user has too many friends");
			if (u.FriendRequestsReceived.Contains(uid)) MakeFriends(u, uid, other);
			else
			{
				u.FriendRequestsSent.Add(uid);
				if (other != null) other.FriendRequestsReceived.Add(u.Uid);
			}
			return Ok();
		}

		Dictionary<string, object> CancelRequest(Request req)
		{
			User u = req.User;
			int uid = req.Int("TargetUid");
			if (!u.FriendRequestsSent.Remove(uid)) return Fail(NOT_FOUND_TARGET_DATA, "no such request");
			User other = FindUserByUid(uid);
			if (other != null) other.FriendRequestsReceived.Remove(u.Uid);
			return Ok();
		}

		/// <summary>Approves a request received; 301 / 302 when either side is at MaxFriends.</summary>
		Dictionary<string, object> ApproveRequest(Request req)
		{
			User u = req.User;
			int uid = req.Int("TargetUid");
			User other = FindUserByUid(uid);
			if (!u.FriendRequestsReceived.Contains(uid)) return Fail(NOT_FOUND_TARGET_DATA, "no such request");
			if (FriendSet(u).Count >= MaxFriends) return Fail(OVER_MY_FRIEND_MAX, "too many friends");
			if (other != null && FriendSet(other).Count >= MaxFriends) return Fail(OVER_TARGET_FRIEND_MAX, "the other user has too many friends");
			MakeFriends(u, uid, other);
			return Ok();
		}

		Dictionary<string, object> RejectRequest(Request req)
		{
			User u = req.User;
			int uid = req.Int("TargetUid");
			if (!u.FriendRequestsReceived.Remove(uid)) return Fail(NOT_FOUND_TARGET_DATA, "no such request");
			User other = FindUserByUid(uid);
			if (other != null) other.FriendRequestsSent.Remove(u.Uid);
			return Ok();
		}

		Dictionary<string, object> DeleteFriend(Request req)
		{
			User u = req.User;
			int uid = req.Int("TargetUid");
			if (!FriendSet(u).Remove(uid)) return Fail(NOT_FOUND_TARGET_DATA, "not a friend");
			User other = FindUserByUid(uid);
			if (other != null) FriendSet(other).Remove(u.Uid);
			return Ok();
		}

		// ---- gifts ----

		/// <summary>Puts the Gift.csv gifts open now that the user has not had yet into the gift box.</summary>
		void DeliverServiceGifts(User u)
		{
			foreach (Row r in Data.Gifts)
				if (GameData.InPeriod(r.Str("fromDate"), r.Str("toDate"), DateTime.Now) && u.ServiceGifts.Add(r.Int("giftId")))
					AddGift(u, r.Int("reason"), r.Str("giftMsg"), r.Int("itemCategory"), r.Int("itemId"), r.Int("itemCnt"));
		}

		/// <summary>The gift box as it is; the gifts listed count as seen from then on (no longer new in GetUserNewInfo).</summary>
		Dictionary<string, object> GetGiftList(Request req)
		{
			User u = req.User;
			DeliverServiceGifts(u);
			SettleMultiRanks(u);
			List<Gift> list = new List<Gift>();
			foreach (Gift g in u.Gifts)
			{
				list.Add(new Gift { giftIndex = g.giftIndex, reason = g.reason, giftMsg = g.giftMsg, itemCategory = g.itemCategory, itemId = g.itemId, itemCnt = g.itemCnt, remainHour = g.remainHour, isConfirmed = g.isConfirmed });
				g.isConfirmed = 1;
			}
			return With("giftList", list);
		}

		/// <summary>Credits and removes the listed gifts of the user (at most 20); ids not in the box are left out of openedGiftIdList.</summary>
		Dictionary<string, object> OpenGifts(Request req)
		{
			User u = req.User;
			List<long> opened = new List<long>();
			List<RewardItem> items = new List<RewardItem>();
			foreach (string s in req.All("UniqueId"))
			{
				long id;
				long.TryParse(s, out id);
				Gift g = u.Gifts.Find(x => x.giftIndex == id);
				if (g == null || opened.Count >= 20) continue;
				u.Gifts.Remove(g);
				items.AddRange(Grant(u, g.itemCategory, g.itemId, g.itemCnt));
				opened.Add(id);
			}
			Dictionary<string, object> res = With("openedGiftIdList", opened);
			res["openedItemList"] = items;
			return res;
		}

		// ---- missions: MissionMaster rows count their RecordCategory within the day, week (from Monday) or month ----

		static string Period(int missionType)
		{
			DateTime now = DateTime.Now;
			if (missionType == 1) return now.ToString("'d'yyyyMMdd");
			if (missionType == 2) return now.Date.AddDays(-(((int)now.DayOfWeek + 6) % 7)).ToString("'w'yyyyMMdd");
			return now.ToString("'m'yyyyMM");
		}

		/// <summary>Counts n of a record category for the missions of this day, week and month.</summary>
		static void RecordMission(User u, int category, int n)
		{
			if (n <= 0) return;
			for (int type = 1; type <= 3; type++)
			{
				string key = category + "|" + Period(type);
				int have;
				u.MissionCounts.TryGetValue(key, out have);
				u.MissionCounts[key] = have + n;
			}
		}

		List<Row> OpenMissions(int missionType)
		{
			List<Row> list = Data.Missions.FindAll(x => x.Int("MissionType") == missionType && GameData.InPeriod(x.Str("FromDate"), "", DateTime.Now));
			list.Sort((a, b) => a.Int("DispOrder").CompareTo(b.Int("DispOrder")));
			return list;
		}

		/// <summary>MissionStatus: 1 in progress, 2 complete, 3 rewarded (in the mission's current period).</summary>
		static int MissionStatus(User u, Row m, out int value)
		{
			string period = Period(m.Int("MissionType"));
			u.MissionCounts.TryGetValue(m.Int("RecordCategory") + "|" + period, out value);
			if (u.MissionsRewarded.Contains(m.Int("MissionId") + "|" + period)) return 3;
			return value >= m.Int("ConditionNumber") ? 2 : 1;
		}

		int MissionsToClaim(User u, int missionType)
		{
			int value;
			return OpenMissions(missionType).FindAll(m => MissionStatus(u, m, out value) == 2).Count;
		}

		Dictionary<string, object> GetMissionList(Request req)
		{
			List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
			foreach (Row m in OpenMissions(req.Int("MissionType")))
			{
				int value, status = MissionStatus(req.User, m, out value);
				list.Add(new Dictionary<string, object> { { "missionId", m.Int("MissionId") }, { "userValue", value }, { "userStatus", status } });
			}
			return With("userMissionInfoList", list);
		}

		/// <summary>Marks the complete missions of the list rewarded and sends their MissionRewardMaster rows to the gift box (the client changes no balance).</summary>
		Dictionary<string, object> GetMissionReward(Request req)
		{
			User u = req.User;
			List<int> done = new List<int>();
			foreach (string s in req.All("ClearMissionIdList"))
			{
				int id, value;
				int.TryParse(s, out id);
				Row m = Data.Missions.Find(x => x.Int("MissionId") == id);
				if (m == null || done.Contains(id) || !OpenMissions(m.Int("MissionType")).Contains(m) || MissionStatus(u, m, out value) != 2) continue;
				u.MissionsRewarded.Add(id + "|" + Period(m.Int("MissionType")));
				foreach (Row r in Data.MissionRewards)
					if (r.Int("RewardId") == m.Int("RewardId")) AddGift(u, FROM_MISSION, m.Str("Name"), r.Int("ItemCategory"), r.Int("RewardItemId"), r.Int("RewardNum"));
				done.Add(id);
			}
			return With("rewardSuccessMissionIdList", done);
		}

		// ---- event exchange shop: EventShop.csv rows; the event's period is that of the map with the event's id ----

		/// <summary>120 when the event's map is out of its period; null when open.</summary>
		Dictionary<string, object> EventClosed(int eventId)
		{
			Row map = Data.Map(eventId);
			return map != null && !GameData.InPeriod(map, DateTime.Now) ? Fail(EVENT_EXPIRED, "the event is over") : null;
		}

		static string ExchangeKey(Row r) { return r.Int("eventId") + "|" + r.Int("itemCategory") + "|" + r.Int("itemId"); }

		int RemainStock(User u, Row r)
		{
			int used;
			u.Exchanged.TryGetValue(ExchangeKey(r), out used);
			return r.Int("stock") - used;
		}

		/// <summary>The event's currency (the payItemId of its rows: an item, e.g. dropped in the event's stages), the user's count of it and the stock left to the user.</summary>
		Dictionary<string, object> GetEventExchangeShopInfo(Request req)
		{
			User u = req.User;
			int eventId = req.Int("EventId");
			List<Row> rows = Data.EventShop.FindAll(x => x.Int("eventId") == eventId);
			if (rows.Count == 0) return Fail(NOT_FOUND_TARGET_DATA, "no such event");
			Dictionary<string, object> res = EventClosed(eventId);
			if (res != null) return res;
			List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
			foreach (Row r in rows)
				list.Add(new Dictionary<string, object>
				{
					{ "eventId", eventId }, { "itemCategory", r.Int("itemCategory") }, { "itemId", r.Int("itemId") }, { "saleNum", r.Int("saleNum") },
					{ "remainStock", RemainStock(u, r) }, { "payItemId", r.Int("payItemId") }, { "price", r.Int("price") },
				});
			Row banner = Data.Banners.Find(x => x.Int("eventId") == eventId);
			res = With("exchangeShopList", list);
			res["moneyId"] = rows[0].Int("payItemId");
			res["userMoney"] = ItemCount(u, rows[0].Int("payItemId"));
			res["shopBannerUrl"] = banner == null ? "" : banner.Str("bannerUrl").Replace("{base}", BaseUrl);
			return res;
		}

		/// <summary>Spends price of payItemId for saleNum of the item, which the stock loses: 120 after the event, 121 when the stock is short, 122 when the currency is.</summary>
		Dictionary<string, object> ExchangeEventItem(Request req)
		{
			User u = req.User;
			int eventId = req.Int("EventId");
			Row r = Data.EventShop.Find(x => x.Int("eventId") == eventId && x.Int("itemCategory") == req.Int("TargetItemCategory") && x.Int("itemId") == req.Int("TargetItemId"));
			if (r == null) return Fail(NOT_FOUND_TARGET_DATA, "no such exchange");
			Dictionary<string, object> res = EventClosed(eventId);
			if (res != null) return res;
			if (RemainStock(u, r) < r.Int("saleNum")) return Fail(EXCHANGE_COUNT_OVER, "out of stock");
			if (ItemCount(u, r.Int("payItemId")) < r.Int("price")) return Fail(NOT_ENOUGH_EXCHANGE_POINT, "not enough event points");

			AddItem(u, r.Int("payItemId"), -r.Int("price"));
			int used;
			u.Exchanged.TryGetValue(ExchangeKey(r), out used);
			u.Exchanged[ExchangeKey(r)] = used + r.Int("saleNum");
			res = With("exchangeItem", Grant(u, r.Int("itemCategory"), r.Int("itemId"), r.Int("saleNum"))[0]);
			res["moneyId"] = r.Int("payItemId");
			res["userMoney"] = ItemCount(u, r.Int("payItemId"));
			return res;
		}
	}
}
