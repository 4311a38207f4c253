/*
 * Exercises the game server's HTTP API end to end. One public method fires a fixed script of
 * requests covering characters, equipment, friends, shop, gifts, missions, gacha, quests and
 * rankings, then the account-code and device calls. Every helper that sends a request follows the
 * same pattern: it sets the session token on the UserinfoManager singleton, fills a request object
 * with hard-coded ids, and hands it with an endpoint path to NetworkProcesser.SendProcess. In the
 * callback it decodes the WWW response with RecvProcess into the matching response type and
 * usually logs a few fields to the Unity console. The helpers keep no fields of their own; the
 * only shared state is the token, which each sender resets before building its request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A MonoBehaviour so it can sit on a scene object; OnClickAPINetworkTest is its only public method
/// and therefore the only way in from outside.
/// </summary>
public class APITest : MonoBehaviour
{
	/// <summary>
	/// Issues the requests one after another without waiting for any callback, so no later request
	/// is built from an earlier response. The order in which replies arrive and callbacks run is
	/// decided inside NetworkProcesser, not here.
	/// </summary>
	public void OnClickAPINetworkTest()
	{
		// character
		OnChaList();
		// The character calls reuse fixed ids, and 7972 is the target for level-up, evolution and
		// the equipment change, so all three act on the same character.
		OnChaPositionChange();
		OnChaLevelup();
		OnChaEvolution();
		OnChaEquipOnOff();
		
		// equipment
		OnEquipList();
		OnEquipLevelup();
		OnEquipSell();
		
		// supporter
		OnSupporterList();
		
		// friend
		OnFriendList(1);
		// Types 1 to 3 select the friend list, request list and approval list endpoints inside
		// OnFriendList.
		OnFriendList(2);
		OnFriendList(3);
		// Types 1 to 5 map to request, cancel, approve, reject and delete; the second argument
		// becomes TargetUid.
		OnFriendUpdate(1, 15);
		OnFriendUpdate(2, 15);
		OnFriendUpdate(3, 22);
		OnFriendUpdate(4, 23);
		OnFriendUpdate(5, 10);
		
		// shop
		OnMoonStoneShopList();
		// The request this call sends carries an empty Receipt.
		OnShopByCash(false);
		// Type 1 posts to BuySunstone and type 2 posts to AddInventory.
		OnShopByMoonStone(1);
		OnShopByMoonStone(2);
		
		// gift
		OnGiftList();
		OnGiftOpen();
		
		// mission
		OnMissionList();
		OnMissionGetReward();
		
		// gacha
		OnGachaList();
		OnGachaExecute();

		// quest
		OnStageStart();
		OnStageContinue();
		OnStageEnd();

		// info
		OnUserInfoNewCount();
		
		// ranking
		OnTopRankingList();
		OnRewardListRanking();
		OnRewardListScore();
		
		OnMultiStageInfo();
		OnStageMultiStart();
		OnStageMultiEnd();
		

		// The account-transfer calls come last: publish a code, look up a uid by code, then change
		// the device.
		OnPublishCode ();
		OnGetUidByCode ();
		OnChangeUserDevice ();
	}


	void OnPublishCode()
	{
		// Every sending helper sets the token to the same value before building its request, so
		// each one can also be called on its own without relying on an earlier call.
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");

		// The same request type serves all three account-code endpoints; here it is sent with no
		// fields set, and the reply's uniqueCode is logged.
		APIPlayerChangeDeviceReq req = new APIPlayerChangeDeviceReq ();
		
		NetworkProcesser.SendProcess("/api/user/PublishUserCode", req, (response) =>
		                             {
			// Every call to RecvProcess in this class passes null as its second argument.
			var data = NetworkProcesser.RecvProcess<APIPlayerChangeDeviceRes>(response, null); 
			
			Debug.Log (string.Format ("%%% published code {0} ", data.uniqueCode));
		});		
	}

	
	void OnGetUidByCode()
	{
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");
		
		APIPlayerChangeDeviceReq req = new APIPlayerChangeDeviceReq ();
		// Looks up the account for a fixed code; the reply's uid, level and nickname are logged.
		req.UniqueCode = "3D9D349A5E02";

		
		NetworkProcesser.SendProcess("/api/user/GetUidByUniqueCode", req, (response) =>
		                             {
			var data = NetworkProcesser.RecvProcess<APIPlayerChangeDeviceRes>(response, null); 
			
			Debug.Log (string.Format ("%%% uid {0} userLevel{1} nickName {2}", data.uid, data.userLevel, data.userNickName));
		});		
	}

	void OnChangeUserDevice()
	{
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");

		APIPlayerChangeDeviceReq req = new APIPlayerChangeDeviceReq ();
		// The device id and platform are sent as literal strings, and only the uid from the reply
		// is logged.
		req.DeviceId = "xxxxxxxx";
		req.Platform = "ios";

		NetworkProcesser.SendProcess("/api/user/ChangeUserDevice", req, (response) =>
		                             {
			var data = NetworkProcesser.RecvProcess<APIPlayerChangeDeviceRes>(response, null); 

			Debug.Log (string.Format ("%%% uid {0} ", data.uid));
		});		
	}

	void OnDailyLogin()
	{
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");

		// Reuses the player-info request and response types for the daily login check; only
		// todayDailyLoginCount is read from the reply.
		APIPlayerInfoGetReq req = new APIPlayerInfoGetReq ();
		
		NetworkProcesser.SendProcess("/api/user/CheckDailyLogin", req, (response) =>
		{
			var data = NetworkProcesser.RecvProcess<APIPlayerInfoGetRes>(response, null); 

			Debug.Log (string.Format ("%%% dailyLogin Count {0} ", data.todayDailyLoginCount));
		});		
	}

	
	void OnUserInfoNewCount()
	{
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");
		
		APIUserNewInfoCountReq req = new APIUserNewInfoCountReq ();
		
		NetworkProcesser.SendProcess("/api/user/GetUserNewInfo", req, (response) =>
		                             {
			var data = NetworkProcesser.RecvProcess<APIUserNewInfoCountRes>(response, null); 
			
			// Logs three counters from one reply: new gifts, new mission rewards and new friend
			// approvals.
			Debug.Log (string.Format ("%%% gift {0}  mission {1} friendAppove {2}",data.newGiftCount, data.newMissionRewardCount, data.newApproveFriendCount));
		});		
	}

	void OnChaList()
	{
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");

		APICharacterListReq req = new APICharacterListReq();
		NetworkProcesser.SendProcess("/api/character/GetCharacterList", req , (response) => 
		{
			var data = NetworkProcesser.RecvProcess<APICharacterListRes>(response , null);
			// ToList copies the sequence into a List because ForEach is a List<T> method, not a
			// LINQ one. If characterList is null, ToList throws an ArgumentNullException inside
			// the callback.
			List<ZZData_UserDeck> list = data.characterList.ToList();
			list.ForEach ((x) => 
			{
				Debug.Log("@@@@@result : "+x.characterId);
			});
		});
	}

	void OnChaPositionChange()
	{
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");

		APICharacterTeamComposeReq req = new APICharacterTeamComposeReq();
		// The four user character ids fill the four team slots in order, so slot 1 gets 24 and
		// slot 4 gets 21.
		req.UserCharacterId1 = 24;
		req.UserCharacterId2 = 23;
		req.UserCharacterId3 = 22;
		req.UserCharacterId4 = 21;
		NetworkProcesser.SendProcess("/api/character/SetPosition", req , (response) => 
		                             {
			var data = NetworkProcesser.RecvProcess<APICharacterTeamComposeRes>(response , null);
			
			Debug.Log("@@@@@result : "+data.result);
		});
	}

	void OnChaLevelup()
	{
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");

		APICharacterLevelUpReq req = new APICharacterLevelUpReq();
		req.TargetCharacterId = 7972;
		// The equipment ids sent with the level-up; here it is a single id, 54.
		List<long> equipIds = new List<long> 
		{
			54
		};
		req.EquipIds = equipIds;
		NetworkProcesser.SendProcess("/api/character/LevelUp", req , (response) => 
		{
			var data = NetworkProcesser.RecvProcess<APICharacterLevelUpRes>(response , null);
			ZZData_UserDeck result = data.levelupResultCharacter;
			
			// The reply can decode with no character object; that case is logged as an error
			// instead of dereferencing null.
			if (result != null) {
				Debug.Log ("@@@@@result : " + result.characterId);
			} else {
				Debug.LogError ("no data");
			}
		});
	}

	void OnChaEvolution()
	{
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");

		APICharacterEvolutionReq req = new APICharacterEvolutionReq();
		req.TargetCharacterId = 7972;
		NetworkProcesser.SendProcess("/api/character/Evolution", req , (response) => 
		{
			var data = NetworkProcesser.RecvProcess<APICharacterEvolutionRes>(response , null);
			ZZData_UserDeck result = data.evolutionResultCharacter;
			
			if (result != null) {
				Debug.Log ("@@@@@result : " + result.characterId);
			} else {
				Debug.LogError ("no data");
			}
		});
	}

	void OnChaEquipOnOff()
	{
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");

		APIEquipmentOnOffReq req = new APIEquipmentOnOffReq();
		req.TargetCharacterId = 7972;
		// Only the cap slot gets a non-zero id here; the weapon, armor and accessory slots are
		// sent as 0.
		req.EquipWeaponUniqueId = 0;
		req.EquipCapUniqueId = 42;
		req.EquipArmorUniqueId = 0;
		req.EquipAccUniqueId = 0;
		NetworkProcesser.SendProcess("/api/character/UpdateEquipments", req , (response) => 
		{
			var data = NetworkProcesser.RecvProcess<APIEquipmentOnOffRes>(response , null);
			ZZData_UserDeck result = data.equipmentOnOffResultCharacter;
			
			if (result != null) {
				Debug.Log ("@@@@@result : " + result.characterId);
			} else {
				Debug.LogError ("no data");
			}
		});
	}


	void OnEquipList()
	{
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");

		APIEquipmentListReq req = new APIEquipmentListReq();
		NetworkProcesser.SendProcess("/api/equipment/GetEquipmentList", req,(response) =>
		{
			var data = NetworkProcesser.RecvProcess<APIEquipmentListRes>(response,null);
			List<ZZData_UserEquip> list =  data.equipmentList.ToList();
			list.ForEach((x)=>{ 
				Debug.Log("@@@@@result : "+x.userEquipIndex);
			});
		});
	}

	void OnEquipLevelup()
	{
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");

		APIEquipmentLevelupReq req = new APIEquipmentLevelupReq();
		req.TargetUniqueId = 41;	// 강화할 것
		NetworkProcesser.SendProcess("/api/equipment/Enhance", req,(response) =>
		                             {
			var data = NetworkProcesser.RecvProcess<APIEquipmentLevelupRes>(response,null);
			ZZData_UserEquip result = data.levelupResultEquipment;
			
			if (result != null) {
				// The regular string literal "\\\\" prints two backslash characters between the
				// index and the level. For example, equipment 41 at level 3 is logged as 41, two
				// backslashes, then 3.
				Debug.Log ("@@@@@result : " + result.userEquipIndex + "\\\\" + result.equipLevel);
			} else {
				Debug.LogError ("no data");
			}
		});
	}

	void OnEquipSell()
	{
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");

		APIEquipmentSellReq req = new APIEquipmentSellReq();
		List<long> idsList = new List<long>
		{
			55,
			56
		}; // 판매할 장비들
		// UniqueId takes the whole list, so both items go in a single Sell request.
		req.UniqueId = idsList;
		NetworkProcesser.SendProcess("/api/equipment/Sell", req,(response) =>
		                             {
			var data = NetworkProcesser.RecvProcess<APIEquipmentSellRes>(response,null);
			
			Debug.Log ("@@@@@result : "+data.result);
		});
	}

	void OnFriendList(int type)
	{
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");

		APIFriendListReq req = new APIFriendListReq();
		string url = string.Empty;
		// Any type other than 1, 2 or 3 leaves url as string.Empty, and that empty path is still
		// passed to SendProcess.
		switch(type)
		{
		case 1:
			url = "/api/friend/GetFriendList";
			break;
		case 2:
			url = "/api/friend/GetRequestList";
			break;
		case 3:
			url = "/api/friend/GetApprovalList";
			break;
		}
		NetworkProcesser.SendProcess(url, req,(response) =>
		                             {
			var data = NetworkProcesser.RecvProcess<APIFriendListRes>(response,null);
			// All three list endpoints decode into the same APIFriendListRes, so one callback
			// serves them all and logs each friend's nickname.
			List<ZZData_Friend> list =  data.friendList.ToList();
			list.ForEach((x)=>{ 
				Debug.Log("@@@@@result : "+x.friendNickName);
			});
		});
	}

	void OnSupporterList()
	{
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");

		APISupporterListReq req = new APISupporterListReq();
		NetworkProcesser.SendProcess("/api/friend/GetSupporterList", req,(response) =>
		                             {
			var data = NetworkProcesser.RecvProcess<APISupporterListRes>(response,null);
			// Uses the same ToList-then-ForEach pattern as the friend list, logging each
			// supporter's nickname.
			List<ZZData_Supporter> list =  data.supporterList.ToList();
			list.ForEach((x)=>{ 
				Debug.Log("@@@@@result : "+x.supporterNickName);
			});
		});
	}

	void OnFriendUpdate(int type, int targetUid)
	{
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");

		APIFriendUpdateReq req = new APIFriendUpdateReq();
		req.TargetUid = targetUid;
		string url = string.Empty;
		// Any type outside 1 to 5 leaves url as string.Empty, and it is sent that way.
		switch(type)
		{
		case 1:
			url = "/api/friend/RequestFriend";
			break;
		case 2:
			url = "/api/friend/CancelRequest";
			break;
		case 3:
			url = "/api/friend/ApproveRequest";
			break;
		case 4:
			url = "/api/friend/RejectRequest";
			break;
		case 5:
			url = "/api/friend/DeleteFriend";
			break;
		}
		// All five actions share APIFriendUpdateReq and APIFriendUpdateRes; only the path differs.
		NetworkProcesser.SendProcess(url, req,(response) =>
		                             {
			var data = NetworkProcesser.RecvProcess<APIFriendUpdateRes>(response,null);
			
			Debug.Log ("@@@@@result : "+data.result);
		});
	}


	void OnMoonStoneShopList()
	{
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");


		APIMoonStoneShopListReq req = new APIMoonStoneShopListReq();
		NetworkProcesser.SendProcess("/api/shop/GetMoonStoneShopList", req,(response) =>
		                             {
			var data = NetworkProcesser.RecvProcess<APIMoonStoneShopListRes>(response,null);
			List<ZZData_ShopMoonStone> list = data.moonStoneShopList;	// not array list
			// Iterates the list directly and logs each entry's name, item count, price and display
			// order.
			foreach(var list1 in list)
			{
				Debug.Log (string.Format ("%%%list :: name {0}  count {1} price {2} order {3} ",list1.name, list1.itemCount, list1.itemPrice,list1.dispOrder));
			}
		});
	}


	void OnShopByCash(bool isAndroid, string receiptForAndroid = null)
	{
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");

		
		APIShopUpdateReq req = new APIShopUpdateReq();
		// Receipt is set to string.Empty explicitly rather than left at its default.
		req.Receipt = string.Empty;
		NetworkProcesser.SendProcess("/api/shop/BuyMoonstone", req,(response) =>
		                             {
			var data = NetworkProcesser.RecvProcess<APIShopUpdateRes>(response,null);
			
			Debug.Log ("@@@@@result : "+data.result);
		});
	}


	void OnShopByMoonStone(int type)
	{
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");
		
		
		APIShopUpdateReq req = new APIShopUpdateReq();
		string url = string.Empty;
		// Types other than 1 and 2 leave url empty. The request body is identical for both paths,
		// with no fields set.
		switch(type)
		{
		case 1:
			url = "/api/shop/BuySunstone";
			break;
		case 2:
			url = "/api/shop/AddInventory";
			break;
		}
		NetworkProcesser.SendProcess(url, req,(response) =>
		{
			var data = NetworkProcesser.RecvProcess<APIShopUpdateRes>(response,null);
			
			Debug.Log ("@@@@@result : "+data.result);
		});
	}
	
	/// <summary>
	/// Decodes a WWW response as APIShopUpdateRes and logs its result. The body is the same as the
	/// shop callbacks, but it takes the response as a parameter instead of being an inline lambda.
	/// </summary>
	void TestShop(WWW response)
	{
		APIShopUpdateRes data = NetworkProcesser.RecvProcess<APIShopUpdateRes>(response,null);
		Debug.Log ("@@@@@result : "+data.result);
	}


	void OnGiftList()
	{
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");


		APIGiftListReq req = new APIGiftListReq();
		NetworkProcesser.SendProcess("/api/gift/GetGiftList", req,(response) =>
		                             {
			var data = NetworkProcesser.RecvProcess<APIGiftListRes>(response,null);
			
			// The Count() check only skips the copy and the loop when the list is empty. If
			// giftList is null, Count() throws before the check.
			int count = data.giftList.Count();
			if(count > 0)
			{
				List<ZZData_Gift> list = data.giftList.ToList();
				list.ForEach((x)=>{ 
					Debug.Log ("@@@@@result : "+x.itemId);
				});
			}
			
		});
	}

	
	void OnGiftOpen()
	{
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");


		APIGiftOpenReq req = new APIGiftOpenReq();
		List<long> idsList = new List<long>
		{
			25
		};
		// Opens gift 25; the reply lists the ids actually opened, and they are logged one per
		// line.
		req.UniqueId = idsList;
		NetworkProcesser.SendProcess("/api/gift/OpenGifts", req,(response) =>
		                             {
			var data = NetworkProcesser.RecvProcess<APIGiftOpenRes>(response,null);
			
			int count = data.openedGiftIdList.Count();
			if(count > 0)
			{
				List<long> list = data.openedGiftIdList.ToList();
				list.ForEach((x)=>{ 
					Debug.Log ("@@@@@result : "+x);
				});
			}
		});
	}


	void OnMissionList()
	{
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");

		APIMissionListReq req = new APIMissionListReq();
		// MissionType 1 is the only mission type requested here; each mission's id and user value
		// are logged.
		req.MissionType = 1;
		NetworkProcesser.SendProcess("/api/mission/GetMissionList", req,(response) =>
		                             {
			var data = NetworkProcesser.RecvProcess<APIMissionListRes>(response,null);
			
			int count = data.userMissionInfoList.Count();
			if(count > 0)
			{
				List<ZZData_UserMissionInfo> list = data.userMissionInfoList.ToList();
				list.ForEach((x)=>{ 
					Debug.Log ("@@@@@result : "+x.missionId + " value : "+ x.userValue);
				});
			}
		});
	}


	void OnMissionGetReward()
	{
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");

		APIMissionGetRewardReq req = new APIMissionGetRewardReq();
		List<int> idList = new List<int>
		{
			1017
		};
		// Claims the reward for mission 1017. Ids missing from rewardSuccessMissionIdList produce
		// no log line.
		req.ClearMissionIdList = idList;
		NetworkProcesser.SendProcess("/api/mission/GetMissionReward", req,(response) =>
		                             {
			var data = NetworkProcesser.RecvProcess<APIMissionGetRewardRes>(response,null);
			
			
			int count = data.rewardSuccessMissionIdList.Count();
			if(count > 0)
			{
				List<int> list = data.rewardSuccessMissionIdList.ToList();
				list.ForEach((x)=>{ 
					Debug.Log ("@@@@@result missionId: "+x);
				});
			}
		});
	}


	void OnGachaList()
	{
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");


		APIGachaListReq req = new APIGachaListReq();
		NetworkProcesser.SendProcess("/api/gacha/GetGachaList", req,(response) =>
		{
			var data = NetworkProcesser.RecvProcess<APIGachaListRes>(response,null);
			// Logs each group's id, start date and two URLs together with the gacha ids of
			// gachaInfo1 and gachaInfo10.
			foreach(var group in data.gachaGroupList)
			{
				Debug.Log (string.Format("%%%gacha :: id {0}  fromDate {1} banner {2} detail {3} gachainfo1 id {4} gachainfo10 {5}", group.gachaGroupId,
				                         group.fromDate,
				                         group.bannerurl,
				                         group.gachaItemListUrl,
				                         group.gachaInfo1.gachaId,
				                         group.gachaInfo10.gachaId));
			}
		});
	}


	void OnGachaExecute()
	{
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");

		APIGachaExecuteReq req = new APIGachaExecuteReq();
		// Requests a draw from gacha id 100.
		req.GachaId = 100;
		NetworkProcesser.SendProcess("/api/gacha/ExecuteGacha", req,(response) =>
		{
			// 뽑기 보상 정보
			var data = NetworkProcesser.RecvProcess<APIGachaExecuteRes>(response,null);
			List<GachaDataForServerProtocol> results = data.gachaResultList;
			
			IDictionary<int, int> resultDiccionary = new Dictionary<int, int>();
		});
	}

	void OnStageStart()
	{
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");
		APIStageStartReq req = new APIStageStartReq();
		// Starts map 1 at level 1 with supporter uid 9, which is the same map and level that
		// OnStageEnd reports on.
		req.MapId = 1;
		req.StageLevel = 1;
		req.SupporterUid = 9;
		NetworkProcesser.SendProcess("/api/quest/startStage", req,(response) =>
		                             {
			var data = NetworkProcesser.RecvProcess<APIStageStartRes>(response,null);
			
		});
	}
	

	void OnStageContinue()
	{
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");
		APIStageContinueReq req = new APIStageContinueReq();
		// Sent with no fields set; the reply's result and remaining moon stones are logged.
		NetworkProcesser.SendProcess("/api/quest/ContinueStage", req,(response) =>
		                             {
			var data = NetworkProcesser.RecvProcess<APIStageContinueRes>(response,null);
			Debug.Log (string.Format("%%%%result :{0} remainMoonStone: {1}",data.result, data.continueRemainMoonStone));
		});
	}

	void OnStageEnd()
	{
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");
		
		APIStageEndReq req = new APIStageEndReq();
		req.MapId = 1;
		req.StageLevel = 1;
		// IsClear is sent as the integer 1.
		req.IsClear = 1;
		req.MonsterKillCount = 15;
		req.QuestResultRank = 4;
		req.RewardGold = 210;
		// Each entry is four numbers joined by '|'. They are sent as plain strings, and this code
		// builds them without parsing.
		List<string> quizResult = new List<string>
		{
			"1|1|5|3",
			"1|2|4|2",
			"2|1|5|5",
			"2|2|4|3",
			"5|1|5|4",
			"5|2|4|1"
		};
		req.QuizResult = quizResult;
		NetworkProcesser.SendProcess("/api/quest/endStage", req,(response) =>
		                             {
			var data = NetworkProcesser.RecvProcess<APIStageEndRes>(response,null);
			// rewardItemList.Count() is evaluated for this log line before the ToList below, so a
			// null list throws here first.
			Debug.Log (string.Format("%%%%result :{0} gold;{1} itemCount: {2} level: {3} exp: {4} lastStage {5}",
			                         data.result, data.currentUserGold,data.rewardItemList.Count(), data.userLevel,data.userExp, data.userLastStageInfo));
			
			List<RewardItem> itemList = data.rewardItemList.ToList();
			itemList.ForEach ((x) => 
			{
				// Items of category 7 get no log line; every other reward is logged with its id,
				// category and count.
				if(x.rewardItemCategory == 7)
				{

				}
				else
				{
					Debug.Log (string.Format("****item || itemid:{0} itemCategory:{1} itemNum:{2}",x.rewardItemId, x.rewardItemCategory, x.rewardItemNum));
				}
			});
		});
	}


	void OnMultiStageInfo()
	{
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");
		
		APIMultiStageInfoReq req = new APIMultiStageInfoReq();
		NetworkProcesser.SendProcess("/api/ranking/GetMultiStageInfo", req,(response) =>
		                             {
			var data = NetworkProcesser.RecvProcess<APIMultiStageInfoRes>(response,null);
			// stageInfo.stageName is read without a null check, so this log line needs stageInfo
			// to be present in the reply.
			Debug.Log (string.Format("@@@@@score: {0} rank: {1} stagemaster : {2}", data.myTotalAccomplishmentPoint, data.myRank, data.stageInfo.stageName));
		});
	}

	void OnTopRankingList()
	{
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");
		
		APIMultiStageRankingListReq req = new APIMultiStageRankingListReq();
		// TopCount asks for the top 50 entries; each entry's nickname is logged.
		req.TopCount = 50;
		NetworkProcesser.SendProcess("/api/ranking/GetMultiStageTopRanking", req,(response) =>
		                             {
			var data = NetworkProcesser.RecvProcess<APIMultiStageRankingListRes>(response,null);
			
			// The as cast yields null unless topRanking really is a List<MultiRanking>, and
			// calling ForEach on null throws a NullReferenceException.
			List<MultiRanking> list = data.topRanking as List<MultiRanking>;
			list.ForEach((x) => 
			{
				Debug.Log ("@@@@@ ranking : "+x.nickName);
			});
		});
	}
	
	void OnRewardListRanking()
	{
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");
		
		APIMultiStageRewardListReq req = new APIMultiStageRewardListReq();
		NetworkProcesser.SendProcess("/api/ranking/GetMultiStageRankingRewardList", req,(response) =>
		                             {
			var data = NetworkProcesser.RecvProcess<APIMultiStageRewardListRes>(response,null);
			
			// Uses the same request and response types as OnRewardListScore; only the path
			// differs, and here each reward's rank range is logged.
			List<MultiReward> list = data.rewardList as List<MultiReward>;
			list.ForEach((x) => 
			{
				Debug.Log ("@@@@@rank from : "+x.rankFrom + "  to : " + x.rankTo);
			});
		});
	}
	
	void OnRewardListScore()
	{
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");
		
		APIMultiStageRewardListReq req = new APIMultiStageRewardListReq();
		NetworkProcesser.SendProcess("/api/ranking/GetMultiStageScoreRewardList", req,(response) =>
		                             {
			var data = NetworkProcesser.RecvProcess<APIMultiStageRewardListRes>(response,null);
			
			// Uses the same as cast as above, so a rewardList that is not a List<MultiReward> ends
			// in a NullReferenceException at ForEach.
			List<MultiReward> list = data.rewardList as List<MultiReward>;
			list.ForEach((x) => 
			{
				Debug.Log ("@@@@@ score : "+x.score);
			});
		});
	}


	void OnStageMultiStart()
	{
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");
		
		// Sent with no fields set.
		APIStageMultiStartReq req = new APIStageMultiStartReq();
		NetworkProcesser.SendProcess("/api/quest/StartMultiStage", req,(response) =>
		                             {
			var data = NetworkProcesser.RecvProcess<APIStageMultiStartRes>(response,null);
			
		});
	}


	void OnStageMultiEnd()
	{
		UserinfoManager userinfoManager =  Singleton<UserinfoManager>.Instance;
		userinfoManager.SetToken("4");
		
		APIStageMultiEndReq req = new APIStageMultiEndReq();
		// Ends multi stage 1 with a score of 7000, 210 gold and wave 5; the reply's result, gold,
		// level and exp are logged.
		req.MultiStageId = 1;
		req.Score = 7000;
		req.RewardGold = 210;
		req.WaveNum = 5;
		NetworkProcesser.SendProcess("/api/quest/EndMultiStage", req,(response) =>
		                             {
			var data = NetworkProcesser.RecvProcess<APIStageMultiEndRes>(response,null);
			Debug.Log (string.Format("%%%%result :{0} gold;{1} level: {2} exp: {3} ",
			                         data.result, data.currentUserGold, data.userLevel,data.userExp));
		});
	}



}
