// Stand-in for the game's server: the master tables it computes with (data/master) and its own tables (data/server).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace GameServer
{
	/// <summary>
	/// The tables of a data folder, read once. data/master holds the CSVs the client downloads too;
	/// data/server holds the server's own: NewUser (starting set), StageDrop (drops by
	/// StageMaster.RewardId), LevelReward (level-up rewards), LoginBonus (the login calendar),
	/// Supporter and Banner, and those of the later endpoints (see README.md).
	/// </summary>
	public class GameData
	{
		// Keys of ZZGameDefine.ZZDATA_COMMON_VALUE_KEY (numbered from 1 in declaration order).
		public const int MAX_INVENTORY_NUM = 1, RECOVERY_SUNSTONE_SEC = 3, PRICE_RECORVERY_SUNSTONE = 5, PRICE_CONTINUE_STAGE = 12;
		public const int INVENTORY_INCREASE_NUM = 2, PRICE_INVENTORY_INCREASE = 4, SELL_EQUIPITEM_MAX_NUM = 6, USER_LEVEL_MULTI_HALF_SUNSTONE = 19;
		// Keys of NeedGoldMaster (ZZGameDefine.ApplyGoldType).
		public const int GOLD_CHARACTER_LVUP = 1, GOLD_CHARACTER_EVOLUTION = 2, GOLD_EQUIP_BUILDUP = 3, GOLD_EQUIP_COMBINE = 4;

		public readonly List<Row> Levels, Maps, Stages, Items, Equips, Common;
		public readonly List<Row> NewUser, StageDrops, LevelRewards, LoginBonus, Supporters, Banners;
		// Tables of the later endpoints (ApiCards, ApiShop, ApiQuests, ApiSocial).
		public readonly List<Row> Characters, CharacterLevels, Evolutions, EquipEnhance, NeedGolds, Missions, MissionRewards;
		public readonly List<Row> MultiStages, MultiRivals, MultiRewards, GachaGroups, Gachas, GachaItems, MoonStoneShop, EventShop, Gifts;
		/// <summary>Short hashes of the master and quiz files: part of their URLs, so a change of data makes the client download again.</summary>
		public readonly string MasterVersion, QuizVersion;

		public GameData(string dir)
		{
			string master = Path.Combine(dir, "master"), own = Path.Combine(dir, "server");
			Levels = Csv.Load(Path.Combine(master, "UserLevelMaster.csv"));
			Maps = Csv.Load(Path.Combine(master, "MapMaster.csv"));
			Stages = Csv.Load(Path.Combine(master, "StageMaster.csv"));
			Items = Csv.Load(Path.Combine(master, "ItemMaster.csv"));
			Equips = Csv.Load(Path.Combine(master, "EquipmentMaster.csv"));
			Common = Csv.Load(Path.Combine(master, "CommonValueMaster.csv"));
			NewUser = Csv.Load(Path.Combine(own, "NewUser.csv"));
			StageDrops = Csv.Load(Path.Combine(own, "StageDrop.csv"));
			LevelRewards = Csv.Load(Path.Combine(own, "LevelReward.csv"));
			LoginBonus = Csv.Load(Path.Combine(own, "LoginBonus.csv"));
			Supporters = Csv.Load(Path.Combine(own, "Supporter.csv"));
			Banners = Csv.Load(Path.Combine(own, "Banner.csv"));
			Characters = Csv.Load(Path.Combine(master, "CharacterMaster.csv"));
			CharacterLevels = Csv.Load(Path.Combine(master, "CharacterLevelMaster.csv"));
			Evolutions = Csv.Load(Path.Combine(master, "CharacterEvolutionMaster.csv"));
			EquipEnhance = Csv.Load(Path.Combine(master, "EquipmentEnhanceMaster.csv"));
			NeedGolds = Csv.Load(Path.Combine(master, "NeedGoldMaster.csv"));
			Missions = Csv.Load(Path.Combine(master, "MissionMaster.csv"));
			MissionRewards = Csv.Load(Path.Combine(master, "MissionRewardMaster.csv"));
			MultiStages = Csv.Load(Path.Combine(own, "MultiStage.csv"));
			MultiRivals = Csv.Load(Path.Combine(own, "MultiRival.csv"));
			MultiRewards = Csv.Load(Path.Combine(own, "MultiReward.csv"));
			GachaGroups = Csv.Load(Path.Combine(own, "GachaGroup.csv"));
			Gachas = Csv.Load(Path.Combine(own, "Gacha.csv"));
			GachaItems = Csv.Load(Path.Combine(own, "GachaItem.csv"));
			MoonStoneShop = Csv.Load(Path.Combine(own, "MoonStoneShop.csv"));
			EventShop = Csv.Load(Path.Combine(own, "EventShop.csv"));
			Gifts = Csv.Load(Path.Combine(own, "Gift.csv"));
			MasterVersion = Hash(master);
			QuizVersion = Hash(Path.Combine(dir, "quiz"));
		}

		static string Hash(string folder)
		{
			StringBuilder all = new StringBuilder();
			if (Directory.Exists(folder))
			{
				List<string> files = new List<string>(Directory.GetFiles(folder));
				files.Sort(StringComparer.Ordinal);
				foreach (string f in files) all.Append(Path.GetFileName(f)).Append('\n').Append(File.ReadAllText(f));
			}
			byte[] h = SHA1.HashData(Encoding.UTF8.GetBytes(all.ToString()));
			return Convert.ToHexString(h, 0, 4).ToLowerInvariant();
		}

		public string CommonValue(int key)
		{
			Row r = Common.Find(x => x.Int("CommonId") == key);
			return r == null ? "" : r.Str("CommonValue");
		}

		public int CommonInt(int key)
		{
			int v;
			int.TryParse(CommonValue(key), out v);
			return v;
		}

		public Row Map(int mapId) { return Maps.Find(x => x.Int("MapId") == mapId); }

		public Row Stage(int mapId, int stageLevel, int questType)
		{
			return Stages.Find(x => x.Int("MapId") == mapId && x.Int("StageLevel") == stageLevel && x.Int("QuestType") == questType);
		}

		public Row Item(int itemId) { return Items.Find(x => x.Int("ItemId") == itemId); }

		public Row Equip(int equipId) { return Equips.Find(x => x.Int("EquipmentId") == equipId); }

		/// <summary>
		/// The level of a total exp: the user level table's NeedExp summed up to a level's row is where
		/// that level starts (the first row's NeedExp is 0), as the client's exp bar reads it.
		/// </summary>
		public int LevelForExp(int exp)
		{
			int level = 1, total = 0;
			foreach (Row r in Levels)
			{
				total += r.Int("NeedExp");
				if (total > exp) break;
				level = r.Int("UserLevel");
			}
			return level;
		}

		public int MaxSunstone(int level)
		{
			Row r = Levels.Find(x => x.Int("UserLevel") == level);
			return r == null ? 0 : r.Int("MaxSunstone");
		}

		/// <summary>Whether an event map's period (FromDate, ToDate of MapMaster) holds now; a map without dates always does.</summary>
		public static bool InPeriod(Row map, DateTime now)
		{
			return InPeriod(map.Str("FromDate"), map.Str("ToDate"), now);
		}

		/// <summary>
		/// Whether now lies in [from, to); a bound that is empty or does not read as a date
		/// ("yyyyMMddHHmm" or "yyyy-MM-dd HH:mm:ss", as the client's Convert.ToDateTime reads it) is open.
		/// </summary>
		public static bool InPeriod(string from, string to, DateTime now)
		{
			DateTime f, t;
			return (!ParseDate(from, out f) || now >= f) && (!ParseDate(to, out t) || now < t);
		}

		public static bool ParseDate(string s, out DateTime date)
		{
			s = (s ?? "").Trim();
			return DateTime.TryParseExact(s, "yyyyMMddHHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out date)
				|| (s.Length > 0 && DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out date));
		}

		public Row Character(int characterId) { return Characters.Find(x => x.Int("CharacterId") == characterId); }

		/// <summary>NeedGoldMaster's gold for the key and grade; -1 without a row (the client then charges nothing).</summary>
		public int NeedGold(int key, int grade)
		{
			Row r = NeedGolds.Find(x => x.Int("Key") == key && x.Int("Grade") == grade);
			return r == null ? -1 : r.Int("Gold");
		}

		/// <summary>A card's total exp where a level starts: CharacterLevelMaster's NeedExp summed over the levels up to it.</summary>
		public int CardExpAt(int level)
		{
			int total = 0;
			foreach (Row r in CharacterLevels)
				if (r.Int("Level") <= level) total += r.Int("NeedExp");
			return total;
		}
	}
}
