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
