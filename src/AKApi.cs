/*
 * Defines the request and response records exchanged with the game server, along with the nested
 * data records that the responses carry. A request object is passed to AKRequest.Create(url,
 * command, obj), which reads its public fields by reflection and posts each one as a form field.
 * Only int, long, string, float and double fields, plus List<int>, List<long> and List<string>,
 * are posted. Any other field type is logged as an error and skipped. These type limits bind only
 * the request classes, so response and data records also use bool, DateTime, enum and array
 * fields.
 */
using System;
using JsonFx.Json;
using UnityEngine;

/// <summary>
/// Request and response records. Request field names become form field names and must match what
/// the server expects.
/// </summary>
public class APICharacterEvolutionReq : APIRequest
{
	/// <summary>
	/// Value fields like this long are always posted through ToString, so an unset id goes out as
	/// "0". Only null strings and null lists are dropped from the form.
	/// </summary>
	public long TargetCharacterId;
}

public class APICharacterEvolutionRes : APIResponse
{
	public ZZData_UserDeck evolutionResultCharacter;
	public int remainGold;
	public ZZData_UserItem[] usedRemainItemList;
}
public class APICharacterLevelUpReq : APIRequest
{
	public long TargetCharacterId;
	/// <summary>
	/// A list field posts one EquipIds entry for each id. A null list is logged and the field is
	/// left out.
	/// </summary>
	public System.Collections.Generic.List<long> EquipIds;
}

public class APICharacterLevelUpRes : APIResponse
{
	public ZZData_UserDeck levelupResultCharacter;
	public int remainGold;
}
/// <summary>
/// Declares no fields, so the form built from it holds only public fields inherited from
/// APIRequest, if there are any.
/// </summary>
public class APICharacterListReq : APIRequest
{
}

public class APICharacterListRes : APIResponse
{
	public ZZData_UserDeck[] characterList;
}
/// <summary>
/// Four team slots are sent as four separate fields.
/// </summary>
public class APICharacterTeamComposeReq : APIRequest
{
	/// <summary>
	/// Each slot is a long and is posted even when unset, so an empty slot sends "0" rather than
	/// being left out.
	/// </summary>
	public long UserCharacterId1;
	public long UserCharacterId2;
	public long UserCharacterId3;
	public long UserCharacterId4;
}

public class APICharacterTeamComposeRes : APIResponse
{
}
public class APIEquipmentCombineReq : APIRequest
{
	/// <summary>
	/// Each id becomes its own UniqueId entry in list order; for example, [5, 9] posts UniqueId=5
	/// and then UniqueId=9. An empty list posts no UniqueId field, and a null list also posts none
	/// but is logged as an error.
	/// </summary>
	public System.Collections.Generic.List<long> UniqueId;
}

public class APIEquipmentCombineRes : APIResponse
{
	public int remainGold;
	public ZZData_UserEquip combineResultEquipment;
}
public class APIEquipmentLevelupReq : APIRequest
{
	public long TargetUniqueId;
}

public class APIEquipmentLevelupRes : APIResponse
{
	public int remainGold;
	public ZZData_UserEquip levelupResultEquipment;
	public ZZData_UserItem[] usedRemainItemList;
}
public class APIEquipmentListReq : APIRequest
{
}

public class APIEquipmentListRes : APIResponse
{
	public ZZData_UserEquip[] equipmentList;
}
public class APIEquipmentOnOffReq : APIRequest
{
	/// <summary>
	/// TargetCharacterId and the four slot ids are all posted as decimal text, including zeros for
	/// slots left at the default.
	/// </summary>
	public long TargetCharacterId;
	public long EquipWeaponUniqueId;
	public long EquipArmorUniqueId;
	public long EquipCapUniqueId;
	public long EquipAccUniqueId;
	/// <summary>
	/// Posted as an int, since the form builder does not handle bool fields.
	/// </summary>
	public int IsPayItem;
}

public class APIEquipmentOnOffRes : APIResponse
{
	public ZZData_UserDeck equipmentOnOffResultCharacter;
	public int remainGold;
	public int remainMoonstone;
	public int remainPayItemCount;
	/// <summary>
	/// A bool is acceptable here only because this is a reply record. The form builder accepts no
	/// bool, which is why the request side uses int IsPayItem.
	/// </summary>
	public bool isUsingPayItem;
}
public class APIEquipmentSellReq : APIRequest
{
	/// <summary>
	/// Posted like the combine request: one UniqueId entry for each id, and nothing for an empty or
	/// null list.
	/// </summary>
	public System.Collections.Generic.List<long> UniqueId;
}

public class APIEquipmentSellRes : APIResponse
{
	public int remainGold;
}
public class APIEtcUserInfoReq : APIRequest
{
}

public class APIEtcUserInfoRes : APIResponse
{
	public System.Collections.Generic.List<UserQuizInfo> userQuizInfoList;
	public ZZData_Player userinfo;
}

/// <summary>
/// UserQuizInfo holds all-time and monthly totals for each quiz category, with correct answers
/// counted separately.
/// </summary>
[Serializable]
public class UserQuizInfo
{
	public int quizCategory;
	public int totalCount;
	public int totalCountCorrect;
	public int totalCountMonthly;
	public int totalCountCorrectMonthly;
}
public class APIEventExchangeItemReq : APIRequest
{
	/// <summary>
	/// All three are ints, so they are always posted, with a zero sent as "0".
	/// </summary>
	public int EventId;
	public int TargetItemCategory;
	public int TargetItemId;
}

public class APIEventExchangeItemRes : APIResponse
{
	public int moneyId;
	public int userMoney;
	public RewardItem exchangeItem;
}
public class APIEventExchangeShopInfoReq : APIRequest
{
	public int EventId;
}

public class APIEventExchangeShopInfoRes : APIResponse
{
	public int moneyId;
	public int userMoney;
	public string shopBannerUrl;
	public System.Collections.Generic.List<EventExchangeShop> exchangeShopList;
}

/// <summary>
/// [Serializable] marks only some records in this file. The form builder ignores it, because it
/// reads public fields whether the attribute is present or not.
/// </summary>
[Serializable]
public class EventExchangeShop
{
	public int eventId;
	public int itemCategory;
	public int itemId;
	public int saleNum;
	public int remainStock;
	public int payItemId;
	public int price;
}
public class APIFriendListReq : APIRequest
{
}

public class APIFriendListRes : APIResponse
{
	public ZZData_Friend[] friendList;
}
public class APIFriendUpdateReq : APIRequest
{
	/// <summary>
	/// TargetUid is an int, while character and equipment ids elsewhere are long; both are posted
	/// as decimal text.
	/// </summary>
	public int TargetUid;
}

public class APIFriendUpdateRes : APIResponse
{
}


public class APIGachaExecuteReq : APIRequest
{
	public int GachaId;
}

public class APIGachaExecuteRes : APIResponse
{
	public int remainMoonStone;
	public int remainGold;
	/// <summary>
	/// A list of ticket counts for each gacha, the same shape as generalGachaTicketCount in
	/// APIGachaListRes.
	/// </summary>
	public System.Collections.Generic.List<GachaTicketPair> generalGachaTicketCount;
	public System.Collections.Generic.List<GachaDataForServerProtocol> gachaResultList;
}

/// <summary>
/// One gacha draw result.
/// </summary>
public class GachaDataForServerProtocol
{
	public ZZData_UserEquip equipment;
	public ZZData_UserDeck character;
	public RewardItem bonusItem;
}
public class APIGachaListReq : APIRequest
{
}

public class APIGachaListRes : APIResponse
{
	public System.Collections.Generic.List<GachaTicketPair> generalGachaTicketCount;
	public ZZData_GachaGroup[] gachaGroupList;
}

[Serializable]
public class ZZData_Gacha
{
	public int gachaId;
	public string name;
	public int price;
	public int lotsCount;
	/// <summary>
	/// Here currencyType is the ZZGameDefine.GACHA_CURRENCY_TYPE enum, whereas
	/// ZZData_GachaGroup.currencyType is a plain int.
	/// </summary>
	public ZZGameDefine.GACHA_CURRENCY_TYPE currencyType;
}

public class ZZData_GachaGroup
{
	public int gachaGroupId;
	public int currencyType;
	/// <summary>
	/// fromDate and toDate are DateTime values, a type the form builder would log and skip, so they
	/// belong only in reply data.
	/// </summary>
	public DateTime fromDate;
	public DateTime toDate;
	public string bannerurl;
	public System.Collections.Generic.List<string> bannerItemList;
	public string gachaItemListUrl;
	public int displayOrder;
	/// <summary>
	/// gachaInfo1 and gachaInfo10 hold the single-draw and ten-draw options of one group.
	/// </summary>
	public ZZData_Gacha gachaInfo1;
	public ZZData_Gacha gachaInfo10;
}

public class GachaTicketPair
{
	public int gachaId;
	public int ticketCount;
	public string gachaName;
}
public class APIGiftListReq : APIRequest
{
}

public class APIGiftListRes : APIResponse
{
	public ZZData_Gift[] giftList;
}
public class APIGiftOpenReq : APIRequest
{
	/// <summary>
	/// One UniqueId entry is posted for each gift id. A null list is logged as an error and sends
	/// none.
	/// </summary>
	public System.Collections.Generic.List<long> UniqueId;
}

public class APIGiftOpenRes : APIResponse
{
	public System.Collections.Generic.List<long> openedGiftIdList;
	public System.Collections.Generic.List<RewardItem> openedItemList;
}
public class APIItemListReq : APIRequest
{
}

public class APIItemListRes : APIResponse
{
	public ZZData_UserItem[] itemList;
}
public class APIMissionGetRewardReq : APIRequest
{
	/// <summary>
	/// A List&lt;int&gt; is posted as repeated ClearMissionIdList fields; for example, [3, 7] gives
	/// two entries in that order.
	/// </summary>
	public System.Collections.Generic.List<int> ClearMissionIdList;
}

public class APIMissionGetRewardRes : APIResponse
{
	public System.Collections.Generic.List<int> rewardSuccessMissionIdList;
}
public class APIMissionListReq : APIRequest
{
	public int MissionType;
}

public class APIMissionListRes : APIResponse
{
	public ZZData_UserMissionInfo[] userMissionInfoList;
}
public class APIMoonStoneShopListReq : APIRequest
{
}

public class APIMoonStoneShopListRes : APIResponse
{
	public System.Collections.Generic.List<ZZData_ShopMoonStone> moonStoneShopList;
}

public class ZZData_ShopMoonStone
{
	public string name;
	public int itemId;
	public int itemCount;
	public int itemPrice;
	public int dispOrder;
	public string storeKey;
}
public class APIMultiStageInfoReq : APIRequest
{
}

public class APIMultiStageInfoRes : APIResponse
{
	public int myTotalAccomplishmentPoint;
	public int myBestScore;
	public int myBestWaveNum;
	public int myRank;
	public bool isLimitedMulti;
	public ZZData_MultiStageInfo stageInfo;
}

[Serializable]
public class ZZData_MultiStageInfo
{
	public int stageId;
	public int stageType;
	public string stageName;
	public string description;
	public DateTime fromDate;
	public DateTime toDate;
	public int needSunstone;
	public int needUserLevel;
	public string mainImage;
	public string battleImage;
	public int stageTypeParam;
	public string bannerUrl;
	public string bannerDetailUrl;
	public int stageEventId;
	public int groupId;
}
public class APIMultiStageRankingListReq : APIRequest
{
	/// <summary>
	/// Posted as an int, so an unset TopCount sends "0".
	/// </summary>
	public int TopCount;
}

public class APIMultiStageRankingListRes : APIResponse
{
	public System.Collections.Generic.List<MultiRanking> topRanking;
}

[Serializable]
public class MultiRanking
{
	public int uid;
	public string nickName;
	public int ranking;
	public int score;
	public int characterId;
	public int evolutionCnt;
}
public class APIMultiStageRewardListReq : APIRequest
{
}

public class APIMultiStageRewardListRes : APIResponse
{
	public System.Collections.Generic.List<MultiReward> rewardList;
}

/// <summary>
/// One reward tier covers ranks rankFrom to rankTo.
/// </summary>
[Serializable]
public class MultiReward
{
	public System.Collections.Generic.List<ZZData_RewardItem> rewardList;
	public int rankFrom;
	public int rankTo;
	public int score;
}

[Serializable]
public class ZZData_RewardItem
{
	public int rewardGroupId;
	/// <summary>
	/// itemCategory is an int here; RankRewardItem takes the ZZGameDefine.ItemCategory enum
	/// instead.
	/// </summary>
	public int itemCategory;
	public int itemId;
	public int num;
}
public class APIPlayerChangeDeviceReq : APIRequest
{
	/// <summary>
	/// A null UniqueCode is dropped from the form, while an empty string is still posted as an
	/// empty value.
	/// </summary>
	public string UniqueCode;
}

public class APIPlayerChangeDeviceRes : APIResponse
{
	public int uid;
	public string uniqueCode;
	public int userLevel;
	public string userNickName;
}
public class APIPlayerInfoGetReq : APIRequest
{
}

public class APIPlayerInfoGetRes : APIResponse
{
	public ZZData_Player userinfo;
	public int todayDailyLoginCount;
	public System.Collections.Generic.List<DailyLoginRewardItem> dailyLoginRewardItemList;
	public string s3CsvMasterUrl;
	public string s3CsvQuizUrl;
	public string s3MasterCurrentVer;
	public string s3AssetBundleUrl;
}
public class APIPlayerLoginReq : APIRequest
{
}
public class APIPlayerLoginRes : APIResponse
{
	public string token;
}
public class APIRegistUserReq : APIRequest
{
	/// <summary>
	/// Same rule as UniqueCode: a null NickName leaves the field out of the form.
	/// </summary>
	public string NickName;
}

public class APIRegistUserRes : APIResponse
{
	public int uid;
}
public class APIShopUpdateReq : APIRequest
{
	/// <summary>
	/// Receipt and OrderInfo are posted as raw strings. WWWForm handles the form encoding, so no
	/// escaping happens at this level.
	/// </summary>
	public string Receipt;
	public string OrderInfo;
}

public class APIShopUpdateRes : APIResponse
{
	public int remainMoonStone;
	public int remainGold;
	public int currentSunStone;
	public int currentEquipMaxInventory;
}
public class APIStageContinueReq : APIRequest
{
}
public class APIStageContinueRes : APIResponse
{
	public int continueRemainMoonStone;
}
/// <summary>
/// List&lt;string&gt; fields are sent as repeated form fields, one for each entry.
/// </summary>
public class APIStageEndReq : APIRequest
{
	public int MapId;
	public int StageLevel;
	/// <summary>
	/// IsClear is an int for the same reason as IsPayItem: a bool field would be logged as an
	/// unknown type and left out.
	/// </summary>
	public int IsClear;
	public int MonsterKillCount;
	public int QuestResultRank;
	/// <summary>
	/// A null QuizResult or MonsterDropItemInfo posts nothing, the same as an empty list, but is
	/// also logged as an error.
	/// </summary>
	public System.Collections.Generic.List<string> QuizResult;
	public System.Collections.Generic.List<string> MonsterDropItemInfo;
	public int RewardGold;
	/// <summary>
	/// Token is a plain string field and is posted only when it is not null.
	/// </summary>
	public string Token;
}
