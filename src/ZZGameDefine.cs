/*
 * Holds game-wide settings as members of one class: balance numbers, item and ticket ids, Unity
 * tag names, and the enums shared by battle, equipment, gacha, quest, mission and tutorial code.
 * Const members are compiled into every caller that reads them, so changing one needs those
 * callers rebuilt. Static fields can be reassigned while the game runs, and every later reader
 * sees the new value. Many enum values are cast to or from plain ints, so their numbers matter as
 * much as their names, and some enums reuse the numbers of others.
 */
using UnityEngine;

public class ZZGameDefine {

	#region デフォルトLvなど
	/// <summary>
	/// Enemies and characters share the same level cap of 100.
	/// </summary>
	public const int UNIT_MAX_LEVEL_FOR_ENEMY = 100;
	public const int UNIT_MAX_LEVEL_FOR_CHARACTER = 100;
	public const int EQUIP_MAX_LEVEL = 10;
	public const int INGAME_ITEM_DROP_RANDOM = 10;
	
	public const int MAX_MONSTER_RAGE = 150;
	/// <summary>
	/// These are static, not const, so they can be changed at runtime.
	/// </summary>
	public static int SearchSkillCount = 10;
    public static float HomingBulletCurveRange = 200f;
	/// <summary>
	/// If each addition adds ADD_ATTACK_BONUS_STACK (10), the stack reaches this cap of 100 after
	/// ten additions.
	/// </summary>
	public const int MAX_ATTACK_BONUS_STACK = 100;
	public const float ATTACK_ITEM_BONUS_BY_TURNBASE = 0.1f;
	public const int ADD_ATTACK_BONUS_STACK = 10;
	/// <summary>
	/// Used as a multiplier, 0.5 halves a value, so 200 becomes 100.
	/// </summary>
	public const float SUPPOTER_PENALTY = 0.5f;
	
	/// <summary>
	/// Unity tag comparisons match the exact string, so these must equal tags defined in the
	/// project's tag settings.
	/// </summary>
	public const string ENEMY_BULLET_TAG = "EnemyBullet";
	public const string PLAYER_BULLET_TAG = "PlayerBullet";
	
    	
	//Quiz
	public static float IncorrectQuizPenaltyTime = 2f;
	/// <summary>
	/// Static like the fields above, so quiz timing can be changed while the game runs.
	/// </summary>
	public static float CorrectQuizDealyTime = 2f;
	
	//test
	public static int TestStartMapIndex = 1;
	/// <summary>
	/// Both start indexes are static, so they can be set before a test run starts.
	/// </summary>
	public static int TestStartStageIndex  = 1;
	
	//持続時間
	public const int SUNSTONE_RECOVERY_DELAYTIME = 2;
	#endregion
	
	#region バトルアイテムID
	/// <summary>
	/// Ids are not in name order: attack is 8001, cooltime 8002, heal 8003. Their thousands digit
	/// equals ItemCategory.BattleItem (8).
	/// </summary>
	public const int BATTLE_ITEM_ID_ATTACK = 8001;
	public const int BATTLE_ITEM_ID_HEAL = 8003;
	public const int BATTLE_ITEM_ID_COOLTIME = 8002;
	#endregion

	#region ElementType
	/// <summary>
	/// Damage multipliers for element advantage; e.g. 100 attack becomes 150 with a normal skill,
	/// 120 with an active skill, and 70 on a disadvantaged element.
	/// </summary>
	public const float WIN_ELEMENT_DAMAGE_RATE_NORMAL		= 1.5f;
	public const float WIN_ELEMENT_DAMAGE_RATE_ACTIVE		= 1.2f;
	public const float LOSE_ELEMENT_DAMAGE_RATE				= 0.7f;
	#endregion

	#region CriticalPersent
	/// <summary>
	/// Applied to 100 damage this gives 150. Multiplied together with
	/// WIN_ELEMENT_DAMAGE_RATE_NORMAL it would give 225.
	/// </summary>
	public const float CRITICAL_DAMAGE_RATE = 1.5f;
	#endregion
	
	#region BossHpPerDamageRate
	/// <summary>
	/// 0.05 means 5 percent of the boss's HP.
	/// </summary>
	public const float BOSS_HP_PER_DAMAGE_RATE = 0.05f;
	#endregion
	
	#region ガチャチケット
	/// <summary>
	/// The thousands digit 9 equals ItemCategory.GachaTicket, as 7001 below shares 7 with
	/// ItemCategory.Equip.
	/// </summary>
	public const int DEFAULT_GACHA_TICKET_ID = 9001;
	public const int CARD_GACHA_TICKET_ID = 9002;
	#endregion

	#region レア度変更チケット
	public const int RARE_EQUIP_ITEM_CHANGE_TICKET_ID = 7001;
	#endregion

	/// <summary>
	/// Maximum star count shown for characters and equipment.
	/// </summary>
	public const int ChaStarMaxCnt = 6;
	/// <summary>
	/// Five stars matches the five EquipGrade values.
	/// </summary>
	public const int EquipStarMaxCnt = 5;

	#region Enum
	
	/// <summary>
	/// Values are grouped by hundreds: 1xx normal shots, 2xx active attacks and 5xx buffs. 203 is
	/// skipped, so casting 203 gives a value that Enum.IsDefined rejects.
	/// </summary>
	public enum SkillType
	{
		NONE					= 0,
		NORMAL_FOCUS			= 101,
		NORMAL_SPREAD			= 102,
		NORMAL_HOMMING			= 103,
		NORMAL_EXPLOSION		= 104,
		NORMAL_FOCUS_PENETRATION 	= 105,
		NORMAL_SPREAD_PENETRATION = 106,
		NORMAL_HOMMING_PENETRATION = 107,

				
		ACTIVE_RAZER_VERTICAL	= 201,
		ACTIVE_RAZER_HORIZON	= 202,
		ACTIVE_BOMB				= 204,
		ACTIVE_FOCUS_WILD_SHOT  = 205,
        ACTIVE_DOUBLE_CONTINUE_SHOT = 206,
		
		ACTIVE_ATTACK_UP		= 501,
		ACTIVE_HEAL				= 502,
		ACTIVE_DAMAGE_DOWN		= 503,
		ACTIVE_CRITICAL_UP		= 504,
	} 
	
	/// <summary>
	/// Shares 1 and 2 with GACHA_CURRENCY_TYPE, so an int cast between the two keeps the meaning.
	/// That enum also has a ticket value, 3.
	/// </summary>
	public enum GachaCurrencyType
	{
		MoonStone 	= 1,
		Gold 		= 2,
		
	}

	public enum GachaType
	{
		Gold1 		= 1,
		Gold10 		= 2,
		Moon1 		= 3,
		Moon10 		= 4,
	}
	
	public enum ENEMY_LEAVE_TYPE{
		NONE 					= 0,
		RUN_TO_PLAYER 			= 1,
		SHOOT_AND_RUNAWAY 		= 2,
		RUNAWAY 				= 3,
		
	}
	
	/// <summary>
	/// Starts at 1, so default(BULLET_TARGET_MODE) is 0 and matches no member; the same holds for
	/// every enum here whose lowest value is 1.
	/// </summary>
	public enum BULLET_TARGET_MODE{
		BOSS 					= 1,
		NEAREST_ENEMY 			= 2,
		NONE_TARGETING 			= 3,
		FIXED_TARGET 			= 4,
	}
	
	public enum EnemyDeathAnimation{
		DEFAULT 				= 0,
		RUN_AWAY 				= 1,
		
	}
	
	public enum EnemyType{
		NORMAL					= 0,
		BOSS					= 1,
	}
	
	public enum BossPattern {
		Vertical = 1,
		Horizontal = 2, 
		LeftZigZag = 3,
		RightZigZag = 4,
	}
	
	public enum EnemyArmorType{
		NORMAL					= 0, 
		SUPER_ARMOR 			= 1, 
	}
	
	public enum BulletType {
		NORMAL = 0,
		HOMMING = 1,
		PENETRATION = 2,
	} 
	
	public enum SkillCategory {
		Normal = 1,
		Active = 2,
		Active_Buff = 3,
	}
	
	public enum SkillOwner { 					  
		CHARACTER_NORMAL		= 1,					  
		CHARACTER_ACTIVE		= 2,					  
		MONSTER					= 3,      			
	} 		
	
	public enum ItemType {
		All 			= 0,
		EquipBuildUp	= 1,
		ChaEvolution	= 2,
		Common			= 3,
		Others			= 99,
	} 
	
	public enum EquipListViewType {
		ListView 		= 1,
		EquipOnOff 		= 2,
		EquipCheck		= 3,
		
	} 
	
	/// <summary>
	/// Higher value means a better grade, so sorting by value orders grades.
	/// </summary>
	public enum CharacterGrade {
		S 		= 3,
		A 		= 2,
		B 		= 1,
	} 
	
	/// <summary>
	/// All (0) and NoneAccessory (99) are not slots; only 1 to 4 are mirrored by EquipItemType.
	/// </summary>
	public enum EquipCategory {
		All				= 0,
		Weapon 			= 1,
		Hat 			= 2,
		Shield 			= 3,
		Accessory 		= 4,
		NoneAccessory 	= 99,
		
		
	} 
	
	/// <summary>The equipment slots of EquipCategory, plus the materials.</summary>
	public enum EquipItemType {
		none			= 0,
		/// <summary>
		/// Bound to EquipCategory, so renumbering a slot there renumbers it here too. Material (5)
		/// must stay clear of those values.
		/// </summary>
		Weapon 			= EquipCategory.Weapon,
		Hat 			= EquipCategory.Hat,
		Shield 			= EquipCategory.Shield,
		Accessory 		= EquipCategory.Accessory,
		Material		= 5,
	}

	/// <summary>
	/// Same ordering rule as CharacterGrade, from C = 1 up to SS = 5.
	/// </summary>
	public enum EquipGrade {
		SS 		= 5,
		S 		= 4,
		A 		= 3,
		B 		= 2,
		C 		= 1,
	} 
	 
	public enum CHARACTER_EVOLUTION_FROM_TO {					 
		LEFT_ROGUE 	= 1,							 
		RIGHT_PRIEST 	= 2 						 
	} 	
	 
	public enum CHARACTER_EVOLUTION {					 
		ATTACKER 	= 1,							 
		DEFENDER 	= 2,							 
		HEALER	 	= 3 						 
	} 
	
	
	/// <summary>
	/// EquipSkillType 9, 10 and 11 follow the same Fire, Water, Wind order.
	/// </summary>
	public enum ElementType {
		Fire 	= 1,
		Water 	= 2,
		Wind 	= 3,
	} 
	
	/// <summary>
	/// These are not bit flags. ApHp is 4, not Ap|Hp, and Ap|Hp gives 3, which is Crt, so combined
	/// targets must use their own members.
	/// </summary>
	public enum EquipBuildUpTarget {
		Ap 			= 1,
		Hp 			= 2,
		Crt 		= 3,
		ApHp 		= 4,
		ApCrt 		= 5,
		HpCrt 		= 6,
		ApHpCrt 	= 7,
	} 
	
	/// <summary>
	/// Starts at 0, so an unset EquipSkillType reads as ENEMY_BODY_DAMAGE_REDUCE.
	/// </summary>
	public enum EquipSkillType {
		ENEMY_BODY_DAMAGE_REDUCE			= 0,
		ENEMY_BULLET_DAMAGE_REDUCE			= 1,
		ACTIVE_SKILL_COOLTIME_REDUCE		= 2,
		BOSS_ENEMY_ATTACK_DAMAGE_UP			= 3,
		NORMAL_ENEMY_ATTACK_DAMAGE_UP		= 4,
		NORMAL_SKILL_ATTACK_POWER_UP		= 5,
		ACTIVE_SKILL_ATTACK_POWER_UP		= 6,
		QUIZ_CORRECT_HEAL					= 7,
		STAGE_CLEAR_GOLD_UP					= 8,
		MATCH_FIRE_ELEMENT_ATTACK_POWER_UP	= 9,
		MATCH_WATER_ELEMENT_ATTACK_POWER_UP	= 10,
		MATCH_WIND_ELEMENT_ATTACK_POWER_UP	= 11,		
		DROP_RATE_UP_ITEM					= 12,
		HALF_HP_HEAL						= 13,
		INCORRECT_COMBO_CONTINUE			= 14,
		COMBO_COOLTIME_1_REDUCE				= 15,
		COMBO_COOLTIME_2_REDUCE				= 16,
		GAME_START_COOLTIME_REDUCE			= 17,
		MONSTER_KILL_HP_UP					= 18,
		WAVE_CLEAR_COOLTIME_REDUCE_BY_PROB_ALL		= 19,
		WAVE_CLEAR_COOLTIME_REDUCE_BY_PROB			= 20,
		CRITICAL_RATE_UP					= 21,
		CRITICAL_DAMAGE_UP					= 22
	} 
	
	public enum ActiveBuffSkillApplyType		{							 
		ME 		= 1, 							 
		MAIN 	= 2, 							 
		ALL 	= 3							 
	} 
	
	public enum ActiveBuffSkillType				{							 
		ATTACK_UP	 						= 1, 							 
		DAMAGE_REDUCE_BY_NORMAL_ENEMY 		= 2,							 
		DAMAGE_REDUCE_BY_BOSS 				= 3,							 
		DAMAGE_REDUCE_BY_ALL_ENEMY 			= 4,							 
		CRITICAL_UP 						= 5,							 
		HP_HEAL 							= 6						 
	} 
	
	/// <summary>
	/// Ascending and descending sorts come in odd and even pairs. ATTRIBUTION (11) has no pair, and
	/// the UID sorts continue from 12.
	/// </summary>
	public enum ViewOrderBy {
		GRADE_UP 		= 1,
		GRADE_DOWN 		= 2,
		LV_UP 			= 3,
		LV_DOWN 		= 4,
		AP_UP 			= 5,
		AP_DOWN 		= 6,
		HP_UP 			= 7,
		HP_DOWN			= 8,
		CRT_UP 			= 9,
		CRT_DOWN 		= 10,
		ATTRIBUTION		= 11,
		UID_UP						= 12,
		UID_DOWN					= 13,
	}
	
	public enum ProgressType {
		TYPE_1 		= 1,
		TYPE_2 		= 2,
		TYPE_3	 	= 3,
		TYPE_4 		= 4,
	} 
	                                             
	public enum CharacterBalanceType {           
		ATTACK 		= 1,                         
		HP 			= 2,                         
		CRITICAL	= 3,                         
		BALANCE 	= 4,                         
	} 
	
	/// <summary>
	/// Values count up from 1 with no explicit numbers, so inserting a key shifts every later
	/// value; add new keys only at the end.
	/// </summary>
	public enum ZZDATA_COMMON_VALUE_KEY 
	{
		MAX_INVENTORY_NUM = 1,
		INVENTORY_INCREASE_NUM,
		RECOVERY_SUNSTONE_SEC,
		PRICE_INVENTORY_INCREASE,
		PRICE_RECORVERY_SUNSTONE,
		SELL_EQUIPITEM_MAX_NUM,
		CARD_BUILDUP_MATERIAL_MAX_NUM,
		NPC_1_SUPPORT_CHARACTER_ID,
		NPC_2_SUPPORT_CHARACTER_ID,
		MULTI_QUEST_WAVE_SCORE,
		MULTI_QUEST_SPEED_SCORE,
		PRICE_CONTINUE_STAGE,
		UNLOCK_MENU_CARD_BUILD_UP,
		UNLOCK_MENU_CARD_EQUIP,
		UNLOCK_MENU_CARD_EVOLUTION,
		UNLOCK_MENU_EQUIP_COMBINE,
		UNLOCK_MENU_EQUIP_BUILD_UP,
		TUTORIAL_GACHA_ID,
		USER_LEVEL_MULTI_HALF_SUNSTONE,
		UNLOCK_MENU_MULTI_QUEST,
		HP_RECOVERY_ITEM_RATE,
		CARD_EVOLUTION_BONUS,
		/// <summary>
		/// Counting from MAX_INVENTORY_NUM = 1, this last key resolves to 23.
		/// </summary>
		UNLOCK_MENU_EVENT_QUEST,
		
	}
	
	public enum MissionType 
	{
		Daily = 1,
		Weekly = 2,
		Monthly = 3,
	}
	 
	public enum MissionStatus
	{
		/// <summary>
		/// The numbers rise in step order: in progress 1, complete 2, rewarded 3.
		/// </summary>
		MISSION_ING = 1,
		MISSION_COMPLETE = 2,
		MISSION_REWARDED = 3,
	}
	                                             
	/// <summary>
	/// Values have gaps (11, 20 to 23, 25, 31, 99), so stored reasons cannot be treated as a
	/// contiguous range.
	/// </summary>
	public enum GIFT_REASON {					 
		FROM_SERVICE 					= 0, 		                           
		FROM_LOGIN_BONUS 				= 1, 		                           
		FROM_MISSIION 					= 11,
		FROM_WORLD_CLEAR_REWARD 		= 20,                             
		FROM_MULTI_SCORE_REWARD 		= 21,                             
		FROM_MULTI_RANK_REWARD 			= 22,		                           
		FROM_MULTI_TOP_3				= 23,		                           
		FROM_EVEMT_CLEAR_REWARD			= 25,
		FROM_GACHA_GIFT					= 31,
		GIFT_MSG						= 99,
	} 
	
	/// <summary>
	/// Story and Skill are aliases of Single and Multi with the same numbers. A switch cannot list
	/// both Story and Single as cases, and ToString on 1 may print either name.
	/// </summary>
	public enum QuestMode {
		Void = 0,
		Single = 1, 		  
		Multi = 2,		  
		Event = 3,		  
		EventLimited = 4, 
		Story = Single,
		Skill = Multi,
	} 
	
	public enum QUIZ_CATEGORY					{							 
		NATURE 			= 1,						 
		SPORTS 			= 2,						 
		COMMONSENSE 	= 3,						 
		GAMEANIME 		= 4,						 
		HUMANITIES 		= 5,						 
		ENTERTAINMENT 	= 6,						 
		TOPIC 			= 7,						 
		EVENT 			= 8,		
		/// <summary>
		/// One past EVENT. A loop from NATURE while below MAX_CATEGORY_NUM covers the eight
		/// categories 1 to 8.
		/// </summary>
		MAX_CATEGORY_NUM = 9,
	} 
	
	/// <summary>
	/// Quiz categories that single quests leave out; their ids lie above the regular categories.
	/// </summary>
	public enum QUIZ_CATEGORY_TYPE {
		/// <summary>
		/// 101 and up stay clear of QUIZ_CATEGORY, whose highest value is 9.
		/// </summary>
		ITEM_QUIZ_01 = 101,
		COOKING_QUIZ_01 = 102,
	}

	/// <summary>
	/// There is no value 5, so an int cast of 5 matches no category.
	/// </summary>
	public enum ItemCategory 					{							 
		Gold					= 1, 						 
		MoonStone				= 2, 						 
		SunStone				= 3, 						 
		Item					= 4, 						 
		Character				= 6, 						 
		Equip					= 7,
		BattleItem				= 8, 						 
		GachaTicket				= 9,						 						 
	} 		
	
	public enum GACHA_CURRENCY_TYPE 			{							 
		MOONSTONE 	= 1, 							 
		GOLD 		= 2, 							 
		GACHA_TICKET	= 3						 
	} 
	
	/// <summary>
	/// TICKET_GACHA is 0, so an unset GACHA_GROUP_ID reads as the ticket group.
	/// </summary>
	public enum GACHA_GROUP_ID 					{							 
		TICKET_GACHA 		= 0, 							 
		MOON_STONE_GACHA 	= 1, 							 
		GOLD_GACHA 			= 2, 							 
		EVENT 				= 3						 
	} 		
	
	public enum STAGE_OPTION_TYPE				{							 
		NONE = 0, 							 
		POISON = 1						 
	} 
	
	public enum STAGE_DATA_TYPE					{							 
		BASE_QUEST = 0, 							 
		MULTI_QUEST = 1						 
	} 
	
	public enum ApplyGoldType 					{							 
		CharacterLvUp 		= 1, 							 
		CharacterEvolution 	= 2, 							 
		EquipBuildUp 		= 3, 							 
		EquipCombine 		= 4, 
		EquipOff 			= 5, 
		EquipSale 			= 6, 

	} 

	public enum LOBBY_BANNER_TYPE {
		WEB_VIEW 			= 1,
		EXCHANGE_EVENT 		= 2,
		MULTI_QUEST_EVENT 	= 3,
	}

	/// <summary>
	/// No explicit values, so these start at 0 and depend on declaration order.
	/// </summary>
	public enum QUIZ_TYPE 
	{							 
		/// <summary>
		/// As the first member, NORMAL is 0 and is what an unset QUIZ_TYPE holds.
		/// </summary>
		NORMAL,							 
		BOSS_SKILL_QUIZ,						 
		BOSS_NORMALQUIZ,
	}

	public enum QuestEventType
	{
		/// <summary>
		/// Does not line up with System.DayOfWeek, where Sunday is 0 and Monday is 1. Monday here
		/// is 501 = 500 + 1, but Sunday is 507, not 500 + 0.
		/// </summary>
		Monday = 501,
		Tuesday = 502,
		Wednesday = 503,
		Thursday = 504,
		Friday = 505,
		Saturday = 506,
		Sunday = 507,
	}
	
	/// <summary>
	/// Counts up from 1 in declaration order; inserting a step renumbers every later step.
	/// </summary>
	public enum TUTORIAL_STEP				{							 
		TUTORIAL_START = 1,							 
		INGAME_TUTORIAL_1,							 
		TUTORIAL_DECK_EDIT,							 
		TUTORIAL_WAIT_FOR_USER_LEVEL, 				 
		TUTORIAL_CARD_BUILDUP, 						 
		TUTORIAL_CARD_EQUIP,						 
		TUTORIAL_EQUIP_BUILDUP, 					 
		TUTORIAL_GACHA, 							 
		TUTORIAL_CARD_EVOLUTION, 					 
		TUTORIAL_MULTI_QUESET, 						 
		/// <summary>
		/// Counting from TUTORIAL_START = 1, this last step resolves to 11.
		/// </summary>
		TUTORIAL_COMPLETE							 
	} 		
	 
	#endregion 	

	#region ロード用関数
	/// <summary>
	/// Currently does nothing.
	/// </summary>
	public static void LoadGameDefineData()
	{
	}
	#endregion
}
