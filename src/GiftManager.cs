/*
 * Downloads the user's gift list and builds a form of gift indices. Conn's SendGet returns JSON,
 * which LitJson maps to a ZZData_Gift array, and each element is wrapped in a ZZDP_Gift.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LitJson;

public class GiftManager
{
    public GiftManager()
	{
	}

    /// <summary>
    /// There is no caching here, so every read makes a new server request.
    /// </summary>
    public List<ZZDP_Gift> GiftList
    {
        get
        {
            return GetUserGiftListFromServer();
        }
    }

    List<ZZDP_Gift> GetUserGiftListFromServer()
    {
        List<ZZDP_Gift> downloadGiftList = new List<ZZDP_Gift>();

        Conn conn = Conn.Instance;
        string download = conn.SendGet(conn.GiftListUrl);
        List<ZZData_Gift> data = JsonMapper.ToObject<ZZData_Gift[]>(download).ToList<ZZData_Gift>();
        data.ForEach(x => downloadGiftList.Add(new ZZDP_Gift(x)));
        return downloadGiftList;
    }

    public bool OpenGift(List<long> giftIndexArray)
    {
        Conn conn = Conn.Instance;
        const string PostGiftIndex = "UniqueId";
        WWWForm form = new WWWForm();
        // Adds the same field name once for each index, so two indices produce two UniqueId
        // entries.
        giftIndexArray.ForEach(x => form.AddField(PostGiftIndex, x.ToString()));
        return true;
    }
}
