/*
 * Declares plain serializable records whose public fields are the program's data: table rows for
 * equipment, monsters, quests, quizzes, skills and missions, plus player, friend and gift state.
 * Nearly every type is a flat field bag with no logic. A few nest others by holding lists: the
 * player holds deck, equipment, supporter and item lists, friends and supporters hold
 * supporter-equip lists, a quiz category holds quizzes, and a gacha result holds gacha equips. Two
 * types extend others, a boss quiz and a bullet skill. Only the deck constructors and the boss
 * quiz word list run any code.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Holds five numbered requirement slots, each an item id and a count. The suffix is the only link
/// between an id and its count, and nothing here checks that unused slots are zero.
/// </summary>
[Serializable]
public class ZZData_EquipBuildUp {
	public int Grade;
	public int EquipmentLevel;
	public bool IsAccessory;
	public int ConditionItemId1;
	public int ConditionItemId2;
	public int ConditionItemId3;
	public int ConditionItemId4;
	public int ConditionItemId5;
	public int ConditionItemCount1;
	public int ConditionItemCount2;
	public int ConditionItemCount3;
	public int ConditionItemCount4;
	public int ConditionItemCount5;
}

/// <summary>
/// Nothing here enforces SkillValueMin being at most SkillValueMax; both are stored as given.
/// </summary>
[Serializable]
public class ZZData_EquipSkill {
	public int SkillId;
	public string SkillType;
	public float SkillValueMin;
	public float SkillValueMax;
	public string SkillName;
	public string Description;
}

[Serializable]
public class ZZData_Gold {
	public int Key;
	public int Grade;
	public int Gold;
}

/// <summary>
/// An unset DateTime field holds DateTime.MinValue, and no check keeps FromDate at or before
/// ToDate.
/// </summary>
[Serializable]
public class ZZData_Maintenance {
	public DateTime FromDate;
	public DateTime ToDate;
	public string Description;

}

/// <summary>
/// SkillSummon and SkillSummonDelay are strings while SkillAttackDelay is a float, so any structure
/// inside the strings is not checked by this type.
/// </summary>
[Serializable]
public class ZZData_Monster {
	public int		MonsterId;
	public string	Name;
	public int		ArmorType;
	public int		ElementType;
	public int		AttackMin;
	public int		AttackMax;
	public int		HpMin;
	public int		HpMax;
	public int 		SkillReq1;
	public int 		SkillReq2;
	public int		SkillIndex1;
	public int		SkillIndex2;
	public string	SkillSummon;
	public string	SkillSummonDelay;
	public float	SkillAttackDelay;
	public string	DestroyEffect;
	public int		Barrier;
	public int		LeaveType;
}

/// <summary>
/// Only the start position is numeric; the movement fields are kept as raw strings and carry no
/// validation here.
/// </summary>
[Serializable]
public class ZZData_MonsterFormation {
	public int FormationId;
	public int Position;
	public float StartPosX;
	public float StartPosY;
	public string MovePosX;
	public string MovePosY;
	public string Velocity;
	public string Accel;
	public string Limit;
	public string Rest;
}

[Serializable]
public class ZZData_MonsterSummon {
	public int summonId;
	public int formationId;
	public string monsterIdList;
	public int deathAnimation;
	public string enemyType;
}

/// <summary>
/// Six numbered slots each hold three strings: a summon id, a level and a leave turn. The layout
/// matches ZZData_StageEvent except for the first two key fields.
/// </summary>
[Serializable]
public class ZZData_MultiStageEvent {
	public int StageEventId;
	public int GroupId;
	public int CommonLevel;
	public int CommonLeaveTurn;
	public string SummonId1;
	public string SummonLevel1;
	public string LeaveTurn1;
	public string SummonId2;
	public string SummonLevel2;
	public string LeaveTurn2;
	public string SummonId3;
	public string SummonLevel3;
	public string LeaveTurn3;
	public string SummonId4;
	public string SummonLevel4;
	public string LeaveTurn4;
	public string SummonId5;
	public string SummonLevel5;
	public string LeaveTurn5;
	public string SummonId6;
	public string SummonLevel6;
	public string LeaveTurn6;
}

/// <summary>
/// There is no constructor, so the list fields and the strings stay null until something assigns
/// them.
/// </summary>
[Serializable]
public class ZZData_Player {

	public string					nickName;
	public int						userKey;
	public int						sunstone;
	public int						maxSunstone;
	public int						moonstone;
	public int						cashMoonstone;
	public int						gold;
	public int						inventory;
	public int						userLevel;
	public int						userExp;
	public int						uid;
	public DateTime					sunstoneHealTime;
	public double					remainTimeRecoverySunstone;
	public List<ZZData_UserDeck>	characters;
	public List<ZZData_UserEquip>	equipments;
	public List<ZZData_Supporter>	supporters;
	public List<ZZData_UserItem>	itemList;
	public string					stageInfo;
	public LastStageInfo			userLastStageInfo;

}

[Serializable]
public class ZZData_UserDeck {

	/// <summary>
	/// Left at 0 by the parameterless constructor and set only by the long overload.
	/// </summary>
	public long userDeckIndex;
	public int characterId;
	public int position;
	public bool isEquiped;
	public int chaLevel;
	public int userEquipIndex1;
	public int userEquipIndex2;
	public int userEquipIndex3;
	public int userEquipIndex4;
	public int exp;
	public int evolutionCnt;

	/// <summary>
	/// Both constructors set the same starting state: level 1, zero exp, zero evolution count, not
	/// equipped. characterId, position and the four equip index fields keep their default 0.
	/// </summary>
	public ZZData_UserDeck() : base() {
		chaLevel = 1;
		evolutionCnt = 0;
		exp = 0;
		isEquiped = false;
	}

	/// <summary>
	/// Same defaults as the parameterless constructor, plus the deck index taken from uid.
	/// </summary>
	public ZZData_UserDeck(long uid) : base() {
		userDeckIndex = uid;
		chaLevel = 1;
		evolutionCnt = 0;
		exp = 0;
		isEquiped = false;
	}

}

/// <summary>
/// Each stat comes as a Base and a Full value for attack, hp and crt; this type does not derive one
/// from the other.
/// </summary>
[Serializable]
public class ZZData_UserEquip {

	public long	userEquipIndex;
	public int	equipId;
	public int	equipAttackBase;
	public int	equipAttackFull;
	public int	equipHpBase;
	public int	equipHpFull;
	public float	equipCrtBase;
	public float	equipCrtFull;
	public int	equipLevel;
	public bool	isEquiped;

}

[Serializable]
public class ZZData_UserItem {

	public int itemId;
	public int itemCategory;
	public int itemCnt;

}

/// <summary>
/// Has the same shape as ZZData_Supporter except for the id and name field names and the extra
/// isFriend flag there.
/// </summary>
[Serializable]
public class ZZData_Friend {

	public int friendLevel;
	public int friendUid;
	public string friendNickName;
	public int characterId;
	public int chaLevel;
	public int chaEvolutionLevel;
	public List<ZZData_SupporterEquip> attachedEquips;

}

[Serializable]
public class ZZData_Supporter {

	public int supporterLevel;
	public int supporterId;
	public string supporterNickName;
	public int characterId;
	public int chaLevel;
	public int chaEvolutionLevel;
	public List<ZZData_SupporterEquip> attachedEquips;
	
	/// <summary>
	/// The only field ZZData_Supporter adds beyond the shape it shares with ZZData_Friend.
	/// </summary>
	public bool isFriend;
}

/// <summary>
/// Holds a current ap, hp and crt plus a Base and a Full variant of each. The current crt is an int
/// and the Base and Full crt values are floats.
/// </summary>
[Serializable]
public class ZZData_SupporterEquip {

	public int equipId;
	public int equipLevel;
	public int equipAp;
	public int equipHp;
	public int equipCrt;
	public int equipApBase;
	public int equipHpBase;
	public float equipCrtBase;
	public int equipApFull;
	public int equipHpFull;
	public float equipCrtFull;

}

[Serializable]
public class ZZData_Gift {
	public long giftIndex;
	public int reason;
	public string giftMsg;
	public int itemCategory;
	public int itemId;
	public int itemCnt;
	public int remainHour;
	/// <summary>
	/// Stored as an int rather than a bool, so any nonzero value is a distinct state to code that
	/// reads it.
	/// </summary>
	public int isConfirmed;
}

[Serializable]
public class ZZData_UserMissionInfo {

	public int missionId;
	public int userValue;
	public int userStatus;
}

/// <summary>
/// Nothing ties CardIdCount to the number of entries in Result; both are set independently.
/// </summary>
[Serializable]
public class ZZData_GachaResult {
	public List<ZZData_GachaEquip> Result;
	public int CardIdCount;
}

[Serializable]
public class ZZData_GachaEquip {
	public int EquipId;
	public int EquipAp;
	public int EquipHp;
	public int EquipCrt;
	public int CardId;
}

/// <summary>
/// FromDate and ToDate are strings here, unlike the DateTime fields in ZZData_Maintenance, so no
/// date format is enforced.
/// </summary>
[Serializable]
public class ZZData_QuestMap {

	public int		MapId;
	public int		QuestType;
	public string	Name;
	public string	Name2;
	public string	ImageName;
	public string 	FromDate;
	public string 	ToDate;
	public int 		RewardItemCategory;
	public int		RewardItemId;
	public int		RewardItemNum;
	public string 	BannerUrl;

}

/// <summary>
/// GoldFrom and GoldTo are stored as given; no check keeps GoldFrom at or below GoldTo.
/// </summary>
[Serializable]
public class ZZData_QuestStage {

	public int		MapId;
	public int		StageLevel;
	public int		QuestType;
	public string	StageName;
	public int		NeedSunstone;
	public int		NeedUserLevel;
	public int		GetUserExp;
	public int		GoldFrom;
	public int		GoldTo;
	public string	ImageName;
	public bool		IsLastStage;
	public bool		IsFirstStage;
	public int		RewardId;
	public int 		UserElementType;
	public int		StageTypeParam;
	public int 		StageType;
}

[Serializable]
public class ZZData_Item {

	public int		ItemId;
	public int		Grade;
	public int		EffectType;
	public string	Name;
	public string	Description;
}

[Serializable]
public class ZZData_Mission {

	public int		MissionId;
	public int		MissionType;
	public int		MissionTypePattern;
	public int		RecordCategory;
	public string	Name;
	public string	Description;
	public string 	Description2;
	public int		ConditionNumber;
	public int		RewardId;
	public int		DispOrder;
	public string	FromDate;
}

[Serializable]
public class ZZData_MissionReward {

	public int		RewardId;
	public int		ItemCategory;
	public int		RewardItemId;
	public int		RewardNum;
}

[Serializable]
public class ZZData_Quiz {

	public int		QuizId;
	public string	Quiz;
	public int		Answer;
	public int		QuizLevel;
	public int		CategoryId;
	public int		OnVisible;
	public int		convertAnswerFor4in1;
}

[Serializable]
public class ZZData_QuizCategory {

	public int		CategoryId;
	public string	CategoryName;
	public string	QuizTableName;
	public List<ZZData_Quiz> quizList;

}

/// <summary>
/// Inherits every quiz field and adds a pattern, five words and IncorrectWardNum.
/// </summary>
[Serializable]
public class ZZData_QuizBoss : ZZData_Quiz {

	public int		Pattern;
	public string	Word1;
	public string	Word2;
	public string	Word3;
	public string	Word4;
	public string	Word5;
	public int		IncorrectWardNum;

	/// <summary>
	/// Builds a fresh list on every call with exactly five entries in Word1 to Word5 order, keeping
	/// null or empty words in place. For example, if only Word3 is null, the result still has Count
	/// 5 and index 2 is null. Changing the returned list does not touch the fields.
	/// </summary>
	public List<string> GetWordList() {
		List<string> trueList = new List<string>();
		trueList.Add(Word1);
		trueList.Add(Word2);
		trueList.Add(Word3);
		trueList.Add(Word4);
		trueList.Add(Word5);

		return trueList;
	}
}

[Serializable]
public class ZZData_Skill {
	
	public int		SkillId;
	public int		Condition;
	public float 	SkillRate;
	public string	Prefab;
	public float	PrefabScale;
	public int 		SkillOwner;
}

/// <summary>
/// Inherits the six ZZData_Skill fields and adds motion, timing, targeting, effect and position
/// settings. MoveSkillId and DestroySkillId are plain ints with no reference to other skill
/// objects.
/// </summary>
[Serializable]
public class ZZData_BulletSkill : ZZData_Skill {

	public int 		BulletType;
	public float	CollisionDelay;
	public float	Velocity;
	public float 	Accel;
	public float 	LimitVelocity;
	public float 	Life;
	public float 	Angle;
	public int		Penetration;
	public float	PenetrationTime;
	public int 		BulletPerShot;
	public float	RotationAngle;
	public float	RotationSpeed;
	public int		ShotPerAttack;
	public float	ShotDelay;
	public float	StartDelay;
	public int 		TargetMode;
	public float	EffectScale;
	public string	DestroyEffect;
	public string	CreateEffect;
	public int 		MoveSkillId;
	public float	MoveSkillRepeatTime;
	public int 		DestroySkillId;
	public float 	PosBeginX;
	public float 	PosBeginY;
	public float 	PosEndX;
	public float 	PosEndY;
	public int		DestroyByBullet;
}

[Serializable]
public class ZZData_CharacterSkillType {

	public int		SkillTypeId;
	public int 		SkillId;
	public int		SkillCategory;
	public float 	DamageRate;
	public int 		SkillType;
	public string	SkillName;
	public string	Description;
}

/// <summary>
/// Same six-slot summon layout as ZZData_MultiStageEvent, keyed by MapId and StageId instead.
/// </summary>
[Serializable]
public class ZZData_StageEvent {

	public int 		MapId;
	public int 		StageId;
	public int 		CommonLevel;
	public int		CommonLeaveTurn;
	public string	SummonId1;
	public string	SummonLevel1;
	public string	LeaveTurn1;
	public string	SummonId2;
	public string	SummonLevel2;
	public string	LeaveTurn2;
	public string	SummonId3;
	public string	SummonLevel3;
	public string	LeaveTurn3;
	public string	SummonId4;
	public string	SummonLevel4;
	public string	LeaveTurn4;
	public string	SummonId5;
	public string	SummonLevel5;
	public string	LeaveTurn5;
	public string	SummonId6;
	public string	SummonLevel6;
	public string	LeaveTurn6;
}

/// <summary>
/// Carries both Msg and msg_kr, and this type does not choose between them.
/// </summary>
[Serializable]
public class ZZData_StoryTalk {

	public int 		MapId;
	public int 		StageId;
	public string	TalkType;
	public string	Prefab;
	public string	NickName;
	public string	Emotion;
	public string	Msg;
	public string	msg_kr;
}

/// <summary>
/// Only param1 has a _kr counterpart; param2 has a single field.
/// </summary>
[Serializable]
public class ZZData_Tutorial {

	public int		id;
	public string	type;
	public string	param1;
	public string	param2;
	public string	param1_kr;	
}

/// <summary>
/// A flat per-level row; this type does not check that NeedExp or MaxSunstone rise from one level
/// to the next.
/// </summary>
[Serializable]
public class ZZData_UserLevel {

	public int 	UserLevel;
	public int 	NeedExp;
	public int	MaxSunstone;
	public bool IsView;
}

/// <summary>
/// A flat row of four ints keyed by nothing beyond its fields; combining rows is left to the code
/// that reads them.
/// </summary>
[Serializable]
public class ZZData_BattleCombo {

	public int	BattleType;
	public int	ComboCount;
	public int EffectRate;
	public int	EffectType;
}
