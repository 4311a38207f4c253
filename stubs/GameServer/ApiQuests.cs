// Stand-in for the game's server: the event and multi quest endpoints (event maps, the multi stage, its rivals, ranking and rewards).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public partial class Server
	{
		// ResponseCode and GIFT_REASON values.
		const int MASTER_DATA_VERSION_ERROR = 110, INVALID_STAGE_INDEX = 111, NOT_ENOUGH_USER_LEVEL = 112, EVENT_EXPIRED = 120, STAGE_TOKEN_EXPIRED = 701;
		const int FROM_MULTI_SCORE_REWARD = 21, FROM_MULTI_RANK_REWARD = 22, FROM_MULTI_TOP_3 = 23, FROM_EVENT_CLEAR_REWARD = 25;
		/// <summary>How many rivals StartMultiStage hands out (they race as recorded runs).</summary>
		const int MULTI_RIVALS = 3;

		void AddQuestRoutes()
		{
			routes["/api/quest/GetEventMapList"] = GetEventMapList;
			routes["/api/quest/StartMultiStage"] = StartMultiStage;
			routes["/api/quest/EndMultiStage"] = EndMultiStage;
			routes["/api/ranking/GetMultiStageInfo"] = GetMultiStageInfo;
			routes["/api/ranking/GetMultiStageTopRanking"] = GetMultiStageTopRanking;
			routes["/api/ranking/GetMultiStageRankingRewardList"] = req => With("rewardList", MultiRewards(OpenMultiStage(), "rank"));
			routes["/api/ranking/GetMultiStageScoreRewardList"] = req => With("rewardList", MultiRewards(OpenMultiStage(), "score"));
		}

		/// <summary>After a successful endStage: the mission progress and, for event maps, the event progress and the first clear reward of the map.</summary>
		void AfterEndStage(Request req, Dictionary<string, object> res)
		{
			User u = req.User;
			int correct = 0;
			foreach (string s in req.All("QuizResult"))
			{
				string[] p = s.Split('|');
				int n;
				if (p.Length >= 4 && int.TryParse(p[3], out n)) correct += n;
			}
			RecordMission(u, MISSION_CORRECT, correct);
			if (req.Int("IsClear") != 1) return;
			RecordMission(u, MISSION_CLEAR, 1);
			RecordMission(u, MISSION_KILL, req.Int("MonsterKillCount"));

			Row map = Data.Map(req.Int("MapId"));
			if (map == null || (map.Int("QuestType") != EVENT && map.Int("QuestType") != EVENT_LIMITED)) return;
			int mapId = map.Int("MapId"), cleared, last = LastStageLevel(map);
			u.EventProgress.TryGetValue(mapId, out cleared);
			u.EventProgress[mapId] = Math.Max(cleared, req.Int("StageLevel"));
			if (cleared < last && req.Int("StageLevel") >= last && map.Int("RewardItemNum") > 0)
			{
				RewardItem reward = new RewardItem { rewardItemCategory = map.Int("RewardItemCategory"), rewardItemId = map.Int("RewardItemId"), rewardItemNum = map.Int("RewardItemNum") };
				AddGift(u, FROM_EVENT_CLEAR_REWARD, map.Str("Name") + " clear", reward.rewardItemCategory, reward.rewardItemId, reward.rewardItemNum);
				res["isClearMap"] = true;
				res["rewardForClearMap"] = reward;
			}
			// For an event stage the client files userLastStageInfo under the event's map (ZZScene_Stage.cs).
			res["userLastStageInfo"] = EventStageInfo(u, map);
		}

		int LastStageLevel(Row map)
		{
			int last = 0;
			foreach (Row s in Data.Stages)
				if (s.Int("MapId") == map.Int("MapId") && s.Int("QuestType") == map.Int("QuestType")) last = Math.Max(last, s.Int("StageLevel"));
			return last;
		}

		/// <summary>The user's place on an event map: the next stage to clear, or the last one with isEndOfMap once all are cleared.</summary>
		LastStageInfo EventStageInfo(User u, Row map)
		{
			int cleared, last = LastStageLevel(map);
			u.EventProgress.TryGetValue(map.Int("MapId"), out cleared);
			return new LastStageInfo { mapId = map.Int("MapId"), stageId = Math.Max(1, Math.Min(cleared + 1, last)), isEndOfMap = cleared >= last };
		}

		/// <summary>The event maps (QuestType 3 and 4) open now and the user's place on each; 110 when MasterVer is not the current master version.</summary>
		Dictionary<string, object> GetEventMapList(Request req)
		{
			if (req.Str("MasterVer") != Data.MasterVersion) return Fail(MASTER_DATA_VERSION_ERROR, "master data version " + Data.MasterVersion + " is current");
			List<Dictionary<string, object>> maps = new List<Dictionary<string, object>>();
			List<LastStageInfo> places = new List<LastStageInfo>();
			foreach (Row m in Data.Maps)
			{
				if ((m.Int("QuestType") != EVENT && m.Int("QuestType") != EVENT_LIMITED) || !GameData.InPeriod(m, DateTime.Now)) continue;
				maps.Add(new Dictionary<string, object>
				{
					{ "mapId", m.Int("MapId") }, { "questType", m.Int("QuestType") }, { "name", m.Str("Name") }, { "name2", m.Str("Name2") },
					{ "imageName", m.Str("ImageName") }, { "fromDate", m.Str("FromDate") }, { "toDate", m.Str("ToDate") },
					{ "rewardItemCategory", m.Int("RewardItemCategory") }, { "rewardItemId", m.Int("RewardItemId") }, { "rewardItemNum", m.Int("RewardItemNum") },
					{ "bannerUrl", m.Str("BannerUrl").Replace("{base}", BaseUrl) },
				});
				places.Add(EventStageInfo(req.User, m));
			}
			Dictionary<string, object> res = With("eventMapList", maps);
			res["lastLimitedEventStageUserInfo"] = places;
			return res;
		}

		// ---- the multi stage (data/server/MultiStage.csv) ----

		/// <summary>The first multi stage whose period holds now, or null.</summary>
		Row OpenMultiStage()
		{
			return Data.MultiStages.Find(x => GameData.InPeriod(x.Str("fromDate"), x.Str("toDate"), DateTime.Now));
		}

		Dictionary<string, object> StageInfo(Row r)
		{
			Dictionary<string, object> info = new Dictionary<string, object>();
			foreach (string f in new[] { "stageId", "stageType", "needSunstone", "needUserLevel", "stageTypeParam", "stageEventId", "groupId" }) info[f] = r.Int(f);
			foreach (string f in new[] { "stageName", "description", "mainImage", "battleImage", "bannerUrl", "bannerDetailUrl" }) info[f] = r.Str(f).Replace("{base}", BaseUrl);
			info["fromDate"] = Date(r.Str("fromDate"));
			info["toDate"] = Date(r.Str("toDate"));
			return info;
		}

		static UserDeck Leader(User u)
		{
			return u.Cards.Find(x => x.position == 1) ?? (u.Cards.Count > 0 ? u.Cards[0] : new UserDeck());
		}

		/// <summary>The score of the last wave of a "score|remainHp/..." text.</summary>
		static int FinalScore(string scorePerWave)
		{
			string[] waves = (scorePerWave ?? "").Split('/');
			int score;
			int.TryParse(waves[waves.Length - 1].Split('|')[0], out score);
			return score;
		}

		/// <summary>What the ranking of a stage counts: the total (accomplishment points) of a limited multi, else the best score.</summary>
		static int RankScore(Row stage, MultiRecord rec)
		{
			return stage.Bool("isLimitedMulti") ? rec.Total : rec.BestScore;
		}

		/// <summary>
		/// The ranking of a stage (MultiRanking entries, best first): the users with a record there and
		/// the rivals of MultiRival.csv with the final score of their run. Equal scores share a rank.
		/// </summary>
		List<Dictionary<string, object>> Ranking(Row stage)
		{
			List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
			MultiRecord rec;
			foreach (User u in AllUsers())
				if (u.Multi.TryGetValue(stage.Int("stageId"), out rec) && rec.Plays > 0)
					list.Add(new Dictionary<string, object> { { "uid", u.Uid }, { "nickName", u.NickName }, { "score", RankScore(stage, rec) }, { "characterId", Leader(u).characterId }, { "evolutionCnt", Leader(u).evolutionCnt } });
			foreach (Row r in Data.MultiRivals)
				list.Add(new Dictionary<string, object> { { "uid", r.Int("playerUid") }, { "nickName", r.Str("playerNickName") }, { "score", FinalScore(r.Str("scorePerWave")) }, { "characterId", r.Int("cardId") }, { "evolutionCnt", r.Int("cardEvolutionCount") } });
			list = list.OrderByDescending(x => (int)x["score"]).ToList();
			foreach (Dictionary<string, object> e in list) e["ranking"] = 1 + list.Count(x => (int)x["score"] > (int)e["score"]);
			return list;
		}

		int MyRank(Row stage, User u)
		{
			MultiRecord rec;
			if (stage == null || !u.Multi.TryGetValue(stage.Int("stageId"), out rec) || rec.Plays == 0) return 0;
			Dictionary<string, object> mine = Ranking(stage).Find(x => (int)x["uid"] == u.Uid);
			return mine == null ? 0 : (int)mine["ranking"];
		}

		/// <summary>The open multi stage (stageInfo null when none) and the user's points, best run and rank there.</summary>
		Dictionary<string, object> GetMultiStageInfo(Request req)
		{
			User u = req.User;
			SettleMultiRanks(u);
			Row stage = OpenMultiStage();
			MultiRecord rec = null;
			if (stage != null) u.Multi.TryGetValue(stage.Int("stageId"), out rec);
			rec = rec ?? new MultiRecord();
			Dictionary<string, object> res = With("stageInfo", stage == null ? null : StageInfo(stage));
			res["myTotalAccomplishmentPoint"] = rec.Total;
			res["myBestScore"] = rec.BestScore;
			res["myBestWaveNum"] = rec.BestWave;
			res["myRank"] = MyRank(stage, u);
			res["isLimitedMulti"] = stage != null && stage.Bool("isLimitedMulti");
			return res;
		}

		Dictionary<string, object> GetMultiStageTopRanking(Request req)
		{
			Row stage = OpenMultiStage();
			int top = req.Int("TopCount") > 0 ? req.Int("TopCount") : 50;
			return With("topRanking", stage == null ? new List<Dictionary<string, object>>() : Ranking(stage).Take(top).ToList());
		}

		/// <summary>
		/// The MultiReward.csv rows of a stage and kind ("rank": ranks rankFrom-rankTo, rankTo 0 = and
		/// below; "score": accomplishment points reached; "top3": place in a race against the rivals),
		/// as MultiReward entries, one per range or score with its items.
		/// </summary>
		List<Dictionary<string, object>> MultiRewards(Row stage, string kind)
		{
			List<Dictionary<string, object>> list = new List<Dictionary<string, object>>();
			if (stage == null) return list;
			foreach (Row r in Data.MultiRewards)
			{
				if (r.Int("stageId") != stage.Int("stageId") || r.Str("kind") != kind) continue;
				Dictionary<string, object> tier = list.Find(x => (int)x["rankFrom"] == r.Int("rankFrom") && (int)x["rankTo"] == r.Int("rankTo") && (int)x["score"] == r.Int("score"));
				if (tier == null)
				{
					tier = new Dictionary<string, object> { { "rewardList", new List<Dictionary<string, object>>() }, { "rankFrom", r.Int("rankFrom") }, { "rankTo", r.Int("rankTo") }, { "score", r.Int("score") } };
					list.Add(tier);
				}
				((List<Dictionary<string, object>>)tier["rewardList"]).Add(new Dictionary<string, object>
				{
					{ "rewardGroupId", list.Count }, { "itemCategory", r.Int("itemCategory") }, { "itemId", r.Int("itemId") }, { "num", r.Int("num") },
				});
			}
			return list;
		}

		/// <summary>The tier of rank tiers that holds a rank (rankTo 0 = and below), or null.</summary>
		static Dictionary<string, object> TierFor(List<Dictionary<string, object>> tiers, int rank)
		{
			return tiers.Find(x => rank >= (int)x["rankFrom"] && ((int)x["rankTo"] == 0 || rank <= (int)x["rankTo"]));
		}

		/// <summary>Sends a tier's items to the gift box; the first as a RewardItem.</summary>
		RewardItem GiftTier(User u, Dictionary<string, object> tier, int reason, string message)
		{
			RewardItem first = null;
			foreach (Dictionary<string, object> item in (List<Dictionary<string, object>>)tier["rewardList"])
			{
				AddGift(u, reason, message, (int)item["itemCategory"], (int)item["itemId"], (int)item["num"]);
				first = first ?? new RewardItem { rewardItemCategory = (int)item["itemCategory"], rewardItemId = (int)item["itemId"], rewardItemNum = (int)item["num"] };
			}
			return first;
		}

		/// <summary>Once a multi stage's period is over, sends the user's ranking reward of it to the gift box (once).</summary>
		void SettleMultiRanks(User u)
		{
			DateTime to;
			foreach (Row stage in Data.MultiStages)
			{
				MultiRecord rec;
				if (!GameData.ParseDate(stage.Str("toDate"), out to) || DateTime.Now < to || !u.Multi.TryGetValue(stage.Int("stageId"), out rec) || rec.RankRewarded || rec.Plays == 0) continue;
				rec.RankRewarded = true;
				Dictionary<string, object> tier = TierFor(MultiRewards(stage, "rank"), MyRank(stage, u));
				if (tier != null) GiftTier(u, tier, FROM_MULTI_RANK_REWARD, stage.Str("stageName") + " ranking reward");
			}
		}

		/// <summary>
		/// Starts the open multi stage (111 when none, 112 below needUserLevel): spends its needSunstone,
		/// halved (rounded down) up to USER_LEVEL_MULTI_HALF_SUNSTONE (96 when short), sets the gold of the
		/// run (GoldFrom-GoldTo) and a token, and hands out up to 3 rivals: recorded best runs of other
		/// users and the MultiRival.csv runs, those with a card level nearest AvgLevel first.
		/// </summary>
		Dictionary<string, object> StartMultiStage(Request req)
		{
			User u = req.User;
			Row stage = OpenMultiStage();
			if (stage == null) return Fail(INVALID_STAGE_INDEX, "no multi stage is open");
			if (stage.Int("needUserLevel") > u.Level) return Fail(NOT_ENOUGH_USER_LEVEL, "user level too low");
			Refill(u);
			int need = stage.Int("needSunstone");
			if (u.Level <= Data.CommonInt(GameData.USER_LEVEL_MULTI_HALF_SUNSTONE)) need /= 2;
			if (u.Sunstone < need) return Fail(96, "not enough sunstone");
			u.Sunstone -= need;

			List<Dictionary<string, object>> rivals = new List<Dictionary<string, object>>();
			MultiRecord rec;
			foreach (User other in AllUsers())
				if (other != u && other.Multi.TryGetValue(stage.Int("stageId"), out rec) && rec.ScorePerWave.Length > 0)
					rivals.Add(Rival(other.Uid, other.Level, other.NickName, Leader(other).characterId, Leader(other).evolutionCnt, Leader(other).chaLevel, rec.ScorePerWave));
			foreach (Row r in Data.MultiRivals)
				rivals.Add(Rival(r.Int("playerUid"), r.Int("playerLevel"), r.Str("playerNickName"), r.Int("cardId"), r.Int("cardEvolutionCount"), r.Int("cardLevel"), r.Str("scorePerWave")));
			int avg = req.Int("AvgLevel");
			rivals = rivals.OrderBy(x => Math.Abs((int)x["cardLevel"] - avg)).Take(MULTI_RIVALS).ToList();

			int from = stage.Int("GoldFrom"), to = Math.Max(from, stage.Int("GoldTo"));
			u.MultiRun = new MultiRun { Token = NewToken(), StageId = stage.Int("stageId"), Gold = Random.Next(from, to + 1) };
			foreach (Dictionary<string, object> r in rivals) u.MultiRun.RivalScores.Add(FinalScore((string)r["scorePerWave"]));

			Dictionary<string, object> res = With("entryPlayerList", rivals);
			res["stageStartRemainSunstone"] = u.Sunstone;
			res["stageDropGold"] = u.MultiRun.Gold;
			res["remainTimeRecoverySunstone"] = SunstoneRemainSec(u);
			res["monsterDropItems"] = new List<RewardItem>();
			res["token"] = u.MultiRun.Token;
			return res;
		}

		static Dictionary<string, object> Rival(int uid, int level, string nick, int cardId, int evolution, int cardLevel, string scorePerWave)
		{
			return new Dictionary<string, object>
			{
				{ "playerUid", uid }, { "playerLevel", level }, { "playerNickName", nick }, { "cardId", cardId },
				{ "cardEvolutionCount", evolution }, { "cardLevel", cardLevel }, { "scorePerWave", scorePerWave },
			};
		}

		/// <summary>
		/// Ends the running multi stage of the token (701 when it is not the running one or already
		/// ended): records Score, WaveNum and the ScorePerWave of a best run, adds the score to the
		/// accomplishment points, credits the gold issued at the start (not RewardGold) and the stage's
		/// GetUserExp with level-ups, sends the score rewards newly reached to the gift box, and ranks the
		/// score among the rivals handed out (ties go to the player, as the client ranks); a place with a
		/// "top3" reward sends that to the gift box too.
		/// </summary>
		Dictionary<string, object> EndMultiStage(Request req)
		{
			User u = req.User;
			MultiRun run = u.MultiRun;
			if (run == null || run.Used || run.Token != req.Str("Token")) return Fail(STAGE_TOKEN_EXPIRED, "stage token expired");
			if (run.StageId != req.Int("MultiStageId")) return Fail(WRONG_PARAMETER, "MultiStageId is not the stage of the token");
			run.Used = true;
			Row stage = Data.MultiStages.Find(x => x.Int("stageId") == run.StageId);
			Refill(u);
			int score = Math.Max(0, req.Int("Score"));
			MultiRecord rec;
			if (!u.Multi.TryGetValue(run.StageId, out rec)) u.Multi[run.StageId] = rec = new MultiRecord();
			int oldTotal = rec.Total;
			rec.Plays++;
			rec.Total += score;
			rec.BestWave = Math.Max(rec.BestWave, req.Int("WaveNum"));
			if (score >= rec.BestScore)
			{
				rec.BestScore = score;
				rec.ScorePerWave = req.Str("ScorePerWave");
			}
			u.Gold += run.Gold;
			List<RewardItem> levelRewards = AddUserExp(u, stage.Int("GetUserExp"));

			bool scoreReward = false;
			foreach (Dictionary<string, object> tier in MultiRewards(stage, "score"))
				if (oldTotal < (int)tier["score"] && (int)tier["score"] <= rec.Total)
				{
					GiftTier(u, tier, FROM_MULTI_SCORE_REWARD, stage.Str("stageName") + " score reward");
					scoreReward = true;
				}
			int place = 1 + run.RivalScores.Count(x => x > score);
			Dictionary<string, object> top = place <= 3 ? TierFor(MultiRewards(stage, "top3"), place) : null;
			RewardItem topReward = top == null ? null : GiftTier(u, top, FROM_MULTI_TOP_3, stage.Str("stageName") + " top 3 reward");

			Dictionary<string, object> res = Ok();
			res["userLevel"] = u.Level;
			res["userExp"] = u.Exp;
			res["currentUserSunstone"] = u.Sunstone;
			res["maxSunstone"] = Data.MaxSunstone(u.Level);
			res["currentUserGold"] = u.Gold;
			res["getScoreReward"] = scoreReward;
			res["rewardItemsForUserLevelup"] = levelRewards;
			res["isRankTop3"] = topReward != null;
			res["rewardItemForRankTop3"] = topReward;
			res["isLimitedMulti"] = stage.Bool("isLimitedMulti");
			return res;
		}

		/// <summary>Adds user exp; each level reached credits its LevelReward.csv rows and refills the sunstone to the new maximum.</summary>
		List<RewardItem> AddUserExp(User u, int exp)
		{
			List<RewardItem> rewards = new List<RewardItem>();
			int oldLevel = u.Level;
			u.Exp += exp;
			int level = Data.LevelForExp(u.Exp);
			for (int l = oldLevel + 1; l <= level; l++)
				foreach (Row r in Data.LevelRewards)
					if (r.Int("UserLevel") == l) rewards.AddRange(Grant(u, r.Int("ItemCategory"), r.Int("ItemId"), r.Int("Num")));
			if (level > oldLevel)
			{
				u.Level = level;
				u.Sunstone = Math.Max(u.Sunstone, Data.MaxSunstone(level));
				u.SunstoneTime = DateTime.Now;
			}
			return rewards;
		}
	}
}
