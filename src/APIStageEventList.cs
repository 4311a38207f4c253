/*
 * Request and response for the event stage list. The request carries a MasterVer string, and the
 * response returns last-stage info and map entries for events.
 */
using System.Collections.Generic;

public class APIStageEventListReq : APIRequest
{
    public string MasterVer = "";
}

public class APIStageEventListRes : APIResponse
{
	public List<LastStageInfo> lastLimitedEventStageUserInfo = null;
    public List<APIStageEventListResMap> eventMapList = null;

	public APIStageEventListRes()
	{}
}


[System.Serializable]
public class APIStageEventListResMap
{
    public int mapId = 0;
    public int questType = 0;
    public string name = "";
    public string name2 = "";
    public string imageName = "";
    public string fromDate = "";
    public string toDate = "";
    /// <summary>
    /// Defaults to the Gold item category, so an entry that omits the category reads as a gold
    /// reward.
    /// </summary>
    public int rewardItemCategory = (int)ZZGameDefine.ItemCategory.Gold;
    public int rewardItemId = 0;     // 初回クリア報酬アイテムのid。
    public int rewardItemNum = 0;     // 初回クリア報酬アイテムの個数。
    public string bannerUrl = null; //バナーURL
}
