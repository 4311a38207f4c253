/*
 * Request and response shapes for a new-information count call. The request carries only the base
 * device fields, and the response returns counts plus lobby banners that have date ranges and
 * links.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class APIUserNewInfoCountReq : APIRequest
{
	public APIUserNewInfoCountReq()
    {
    }	
}

public class APIUserNewInfoCountRes : APIResponse
{
	public int newGiftCount;
	public int newApproveFriendCount;
	public string newMissionRewardCount;
    public List<LobbyBanner> lobbyBannerList;
}
    
[System.Serializable]
public class LobbyBanner
{
    public int bannerId;
    public int bannerType;
    public DateTime fromDate;
    public DateTime toDate;
    public string bannerUrl;
    public string detailUrl;
    public int eventId;
}
