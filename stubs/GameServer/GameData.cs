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
	/// Supporter and Banner.
	/// </summary>
	public class GameData
	{
		// Keys of ZZGameDefine.ZZDATA_COMMON_VALUE_KEY (numbered from 1 in declaration order).
		public const int MAX_INVENTORY_NUM = 1, RECOVERY_SUNSTONE_SEC = 3, PRICE_RECORVERY_SUNSTONE = 5, PRICE_CONTINUE_STAGE = 12;

		public readonly List<Row> Levels, Maps, Stages, Items, Equips, Common;
		public readonly List<Row> NewUser, StageDrops, LevelRewards, LoginBonus, Supporters, Banners;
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

		/// <summary>Whether an event map's period ("yyyyMMddHHmm" in MapMaster) holds now; a map without dates always does.</summary>
		public static bool InPeriod(Row map, DateTime now)
		{
			DateTime from, to;
			string f = map.Str("FromDate").Trim(), t = map.Str("ToDate").Trim();
			if (f.Length == 0 || t.Length == 0) return true;
			if (!DateTime.TryParseExact(f, "yyyyMMddHHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out from)
				|| !DateTime.TryParseExact(t, "yyyyMMddHHmm", CultureInfo.InvariantCulture, DateTimeStyles.None, out to)) return true;
			return now >= from && now < to;
		}
	}
}
