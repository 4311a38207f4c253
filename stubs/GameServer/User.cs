// Stand-in for the game's server: a user's state in memory, and the shapes it is sent in (field names as the client's classes).
using System;
using System.Collections.Generic;

namespace GameServer
{
	public class User
	{
		public int Uid;
		public string DeviceId, Token, NickName;
		public int Level = 1, Exp, Gold, Moonstone, CashMoonstone, Sunstone, Inventory;
		/// <summary>When the sunstone now being refilled started counting (now, while full).</summary>
		public DateTime SunstoneTime;
		public List<UserDeck> Cards = new List<UserDeck>();
		public List<UserEquip> Equips = new List<UserEquip>();
		public List<UserItem> Items = new List<UserItem>();
		public Dictionary<int, int> Tickets = new Dictionary<int, int>();
		public List<Gift> Gifts = new List<Gift>();
		public LastStageInfo LastStage = new LastStageInfo();
		/// <summary>The stage started last; a new start replaces it, its end uses it up.</summary>
		public StageRun Run;
		public Dictionary<int, QuizStat> Quiz = new Dictionary<int, QuizStat>();
		public Dictionary<string, int> BestRank = new Dictionary<string, int>();
		public int MonsterKills, LoginCount;
		public DateTime LastLoginDay;
		// State of the later endpoints (ApiCards, ApiShop, ApiQuests, ApiSocial).
		/// <summary>The 12-character transfer code of PublishUserCode, or null.</summary>
		public string UniqueCode;
		/// <summary>Friend uids (null until first read, then seeded with the supporters marked isFriend); requests sent and received.</summary>
		public HashSet<int> Friends;
		public List<int> FriendRequestsSent = new List<int>(), FriendRequestsReceived = new List<int>();
		/// <summary>Mission progress by "recordCategory|period" and the missions rewarded by "missionId|period".</summary>
		public Dictionary<string, int> MissionCounts = new Dictionary<string, int>();
		public HashSet<string> MissionsRewarded = new HashSet<string>();
		/// <summary>Highest cleared stage per event map; exchanged counts by "eventId|category|itemId"; service gifts delivered.</summary>
		public Dictionary<int, int> EventProgress = new Dictionary<int, int>();
		public Dictionary<string, int> Exchanged = new Dictionary<string, int>();
		public HashSet<int> ServiceGifts = new HashSet<int>();
		/// <summary>The multi stage started last, and the records per multi stage id.</summary>
		public MultiRun MultiRun;
		public Dictionary<int, MultiRecord> Multi = new Dictionary<int, MultiRecord>();
		long nextId = 1;

		/// <summary>A new id for a card, a piece of equipment or a gift (unique within the user, within int range).</summary>
		public long NewId() { return nextId++; }
	}

	public class StageRun
	{
		public string Token;
		public int MapId, StageLevel, Gold, SupporterUid, Continues;
		public List<RewardItem> Drops = new List<RewardItem>();
		public bool Used;
	}

	public class MultiRun
	{
		public string Token;
		public int StageId, Gold;
		/// <summary>The final scores of the rivals handed out at the start.</summary>
		public List<int> RivalScores = new List<int>();
		public bool Used;
	}

	public class MultiRecord
	{
		public int BestScore, BestWave, Total, Plays;
		/// <summary>The "score|remainHp/..." of the best run, handed to later players as a rival.</summary>
		public string ScorePerWave = "";
		public bool RankRewarded;
	}

	public class QuizStat
	{
		public int Total, Correct, MonthTotal, MonthCorrect, Month;
	}

	// The shapes below are sent as JSON; their field names are the client's (DType.cs, APIStageEnd.cs).

	public class UserDeck
	{
		public long userDeckIndex;
		public int characterId, position;
		public bool isEquiped;
		public int chaLevel = 1, userEquipIndex1, userEquipIndex2, userEquipIndex3, userEquipIndex4, exp, evolutionCnt;
	}

	public class UserEquip
	{
		public long userEquipIndex;
		public int equipId, equipAttackBase, equipAttackFull, equipHpBase, equipHpFull;
		public float equipCrtBase, equipCrtFull;
		public int equipLevel;
		public bool isEquiped;
	}

	public class UserItem
	{
		public int itemId, itemCategory, itemCnt;
	}

	public class LastStageInfo
	{
		public int mapId = 1, stageId = 1;
		public bool isEndOfMap;
	}

	public class RewardItem
	{
		public int rewardItemId, rewardItemCategory, rewardItemNum;
		public long userInvenUniqueId;
		public int evolutionRank, equipLevel, equipAttackBase, equipHpBase;
		public float equipCrtBase;
		public int equipAttackFull, equipHpFull;
		public float equipCrtFull;
	}

	public class Gift
	{
		public long giftIndex;
		public int reason;
		public string giftMsg;
		public int itemCategory, itemId, itemCnt, remainHour, isConfirmed;
	}
}
