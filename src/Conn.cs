using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using JsonFx.Json;

/// <summary>
/// Holds the server URLs and sends GET and POST requests that block the caller until the response
/// arrives or timeout runs out. Instance finds or creates the object that does this.
/// </summary>
public class Conn : MonoBehaviour
{
    //===============if Production Server
    private const string domain = "203.0.113.10";
    private const string testDomain = domain + "/Whisper.api";


    private Dictionary< string, string > header;
    private WWW www;

    [SerializeField]
    private GameObject loadingPrefeb;
    private GameObject loadObj;
    /// <summary>
    /// The timeout is in seconds. SendGet and SendPost measure it in real time, but
    /// CheckResponseForTimeOut measures it in scaled frame time.
    /// </summary>
    private float timeout = 5f;
    private static Conn instance;
    
    public readonly string playerInfoUrl = string.Format("http://{0}/Whisper/playerInfo.txt", domain);                  //pm1, player 정보 요청
    public readonly string hasGoldUrl = string.Format("http://{0}/Whisper/hasGold.txt", domain);                        //pm1, 골드 요청
    public readonly string hasMoonStone = string.Format("http://{0}/Whisper/hasMoon.txt", domain);                        //pm1, 명석 요청
    public readonly string itemsUrl = string.Format("http://{0}/Whisper/Items.txt", domain);                         //pm1, 아이템 요청
    public readonly string missionInfoUrl1 = string.Format("http://{0}/Whisper/mission1.txt", domain);               //pm1, 미션 요청
    public readonly string missionInfoUrl2 = string.Format("http://{0}/Whisper/mission2.txt", domain);               //pm1, 미션 요청 1번 첫 페이지
    public readonly string missionInfoUrl3 = string.Format("http://{0}/Whisper/mission3.txt", domain);               //pm1, 미션 요청 1번 두번째 페이지
    public readonly string giftUrl = string.Format("http://{0}/Whisper/gift.txt", domain);                           //pm1, 선물함 요청
    public readonly string friendListUrl1 = string.Format("http://{0}/Whisper/friend1.txt", domain);                 //file, 친구 요청 1번 첫 페이지
    public readonly string friendListUrl2 = string.Format("http://{0}/Whisper/friend2.txt", domain);                 //file, 친구 요청 1번 두번째 페이지
    public readonly string friendListUrl3 = string.Format("http://{0}/Whisper/friend3.txt", domain);                 //file, 친구 요청 1번 세번째 페이지
    public readonly string supporterListUrl = string.Format("http://{0}/Whisper/supporter.txt", domain);             //file, 서포터 요청
    public readonly string gachaUrl = string.Format("http://{0}/Whisper/gacha1.txt", domain);                        //file, 1회 가챠 요청
    public readonly string gacha10Url = string.Format("http://{0}/Whisper/gacha.txt", domain);                      //file, 10회 가챠 요청

    //실제 서버 접속 주소ㅣ
    public readonly string UserCheckUrl = string.Format("http://{0}/api/user/CheckRegistedDevice", testDomain);									//post, pm1, User 정보 요청
    public readonly string UserAddUrl = string.Format("http://{0}/api/user/AddNewUser", testDomain);                                                                                                 //post, pm1, User 추가
    public readonly string UserLoadDataUrl = string.Format("http://{0}/api/user/GetInfos", testDomain);                                                                                              //post, pm1, User 및 기타 정보 리스트 요청
    public readonly string GiftListUrl = string.Format("http://{0}/api/gift/GetGifts", testDomain);                                                                                                  //post, pm2, Gift 리스트 요청
    public readonly string GiftOpenUrl = string.Format("http://{0}/api/gift/OpenGifts", testDomain);                                                                                                 //post, pm2, Gift 미수령 항목 수령 요청

    public readonly string FriendListUrl = string.Format("http://{0}/api/friend/GetFriends", testDomain);                                                                                            //post, pm2, 친구 목록 요청
    public readonly string FriendSendRequestUrl = string.Format("http://{0}/api/friend/GetRequests", testDomain);                                                                                   //post, pm2, 친구 신청 리스트 요청
    public readonly string FriendGetRequestUrl = string.Format("http://{0}/api/friend/GetApprovals", testDomain);                                                                                   //post, pm2, 친구 승인 리스트 요청
    public readonly string FriendApproveRequestUrl = string.Format("http://{0}/api/friend/ApproveRequest", testDomain);                                                                             //post, pm2, 친구 신청 승인 요청
    public readonly string FriendRejectRequestUrl = string.Format("http://{0}/api/friend/RejectRequest", testDomain);                                                                               //post, pm2, 친구 신청 거절 요청
    public readonly string FriendDeleteFriendUrl = string.Format("http://{0}/api/friend/DeleteFriend", testDomain);                                                                                 //post, pm2, 친구 삭제 요청
    public readonly string FriendRequestFriendUrl = string.Format("http://{0}/api/friend/RequestFriend", testDomain);                                                                               //post, pm2, 친구 신청 요청
    public readonly string FriendCancelRequestUrl = string.Format("http://{0}/api/friend/CancelRequest", testDomain);                                                                               //post, pm2, 친구 신청 취소 요청 

    public readonly string CardListUrl = string.Format("http://{0}/api/character/GetCharacters", testDomain);                                                                                       //post, pm1, 카드 리스트 요청
    public readonly string CardLevelupUrl = string.Format("http://{0}/api/character/LevelUp", testDomain);                                                                                          //post, pm2, 레벨업 요청
    public readonly string CardEvolutionUrl = string.Format("http://{0}/api/character/Evolution", testDomain);                                                                                      //post, pm2, 진화 요청
    public readonly string CardOrganizationUrl = string.Format("http://{0}/api/character/SetPosition", testDomain);                                                                                //post, pm2, 진열 요청

    public readonly string EquipListUrl = string.Format("http://{0}/api/equipment/GetEquipments", testDomain);                                                                                  //post, pm1, 장비 리스트 요청
    public readonly string EquipBuildupUrl = string.Format("http://{0}/api/equipment/Enhance", testDomain);                                                                                 //post, pm2, 빌드업 요청
    public readonly string EquipSellUrl = string.Format("http://{0}/api/equipment/Sell", testDomain);                                                                                       //post, pm2, 장비 삭제 요청
    public readonly string EquipOnOffUrl = string.Format("http://{0}/api/character/UpdateEquipments", testDomain);                                                                           //post, pm2, 장⌐춴롞埼갢궈⊥롞
    public readonly string EquipCombineUrl = string.Format("http://{0}/api/equipment/Combine", testDomain);                                                                                         //post, pm2, 장비 조합 요청

    /// <summary>
    /// Ends in "missionType=", so callers must append the mission type value to this URL.
    /// </summary>
    public readonly string MissionListUrl = string.Format("http://{0}/api/mission/GetMissions?missionType=", testDomain);                                                                           //post, pm1, 미션 조회 요청

    public readonly string SupporterListUrl = string.Format("http://{0}/api/friend/GetSupporters",testDomain);                                                                                      //post, pm1, 서포터 리스트 조회

    public readonly string ItemListUrl = string.Format("http://{0}/api/Item/GetItems", testDomain);                                                                                                        //post, pm2, 아이템 조회

    public readonly string ShopAddMoonUrl = string.Format("http://{0}/api/shop/BuyMoonstone", testDomain);                                                                                          //post, pm2, 상점 멍석 구매 요청
    public readonly string ShopAddSunUrl = string.Format("http://{0}/api/shop/BuySunstone", testDomain);                                                                                           //post, pm2, 상점 골드 추가 요청
    public readonly string ShopAddInvenUrl = string.Format("http://{0}/api/shop/AddInventory", testDomain);                                                                                        //post, pm2, 상점 인벤토리 추가 요청

    /// <summary>
    /// Ends in "?", so any query parameters are appended by the caller.
    /// </summary>
    public readonly string GachaUrl = string.Format("http://{0}/api/gacha/Excute?", testDomain);                                                                                                   //post, pm2, 가챠 요청  

    /// <summary>
    /// Sent as the "uid" header on every request. It stays "1" until Uid is set.
    /// </summary>
    private string uid = "1";
	
    public static Conn Instance
    {
        get
        {
            // FindObjectOfType runs on every access, and the field is overwritten each time. The
            // field does not act as a cache here.
            instance = FindObjectOfType(typeof(Conn)) as Conn;
            if (instance != null)
                return instance;

            // When the scene has no Conn, one is made from the "Conn" prefab under Resources. It
            // is kept across scene loads.
            GameObject gameObj = Instantiate(Resources.Load<GameObject>("Conn")) as GameObject;
            instance = gameObj.GetComponent< Conn >();
            DontDestroyOnLoad(gameObj);
            return instance;
        }
    }

    public string Uid
    {
        get
        {
            return uid;
        }
        set
        {
            uid = value;
        }
    }

	
    //Get문. url은 gameServer 주소의 query문. 결과값은 query의 result.
    public string SendGet(string url)
    {
        // The headers are rebuilt on each call so that the current uid is sent.
        header = new Dictionary< string, string >()
        {
            {"Accept-Language", "ja"},
            {"uid", uid}
        };

        www = new WWW(url, null, header);

        // The coroutine only logs errors. The result comes from the busy-wait below, which holds
        // the main thread for up to timeout seconds.
        StartCoroutine(WaitForRequest(www));
        float startTime = Time.realtimeSinceStartup;
        while (!www.isDone && Time.realtimeSinceStartup - startTime < timeout) ;
        if (!www.isDone)
            return string.Empty;
        return www.text;
    }
	
    //Post문. url은 서버 주소, Form에는 해당 Post문서. key는 unity의 Post문 특성 상 무시되은 value로 먹히므로 의미 없음.
    public string SendPost(string url, WWWForm form)
    {
        // Starts from the form's own headers, which carry its content type. uid and
        // Accept-Language are added to them.
        Hashtable headers = form.headers;
        byte[] rawData = form.data;

        headers["uid"] = uid;
        headers["Accept-Language"] = "ja";

        www = new WWW(url, rawData, headers);

        StartCoroutine(WaitForRequest(www));

        float startTime = Time.realtimeSinceStartup;
        while (!www.isDone && Time.realtimeSinceStartup - startTime < timeout) ;
        // As in SendGet, a timeout gives string.Empty and errors are not checked.
        if (!www.isDone)
            return string.Empty;
        return www.text;
    }

    //response가 오길 기다림.
    IEnumerator WaitForRequest(WWW www)
    {
        // Waits until the request is done or timeout has passed, then logs any error. This never
        // changes what SendGet or SendPost return.
        yield return StartCoroutine(CheckResponseForTimeOut(www, timeout));

        if (www.error == null)
        {
        }
        else
        {
            Debug.Log("WWW Error :" + www.error);
        }
    }

    //timeout 지났나 체크
    IEnumerator CheckResponseForTimeOut(WWW www, float timeout)
    {
        float requestTime = 0;
        while (!www.isDone)
        {
            // Time.deltaTime is scaled, so with Time.timeScale at 0 this loop runs until the
            // request finishes.
            requestTime += Time.deltaTime;
            if (requestTime < timeout)
            {
                yield return null;
            }
            else
                break;
        }
        // Adds one more frame of waiting after completion or timeout.
        yield return null;
    }

    /// <summary>
    /// count is static and shared by every Conn, while loadObj belongs to each instance. Every
    /// MakeLoadPopup needs exactly one CloseLoadPopup. An extra close leaves count below 0, and
    /// then no later popup is made.
    /// </summary>
    private static int count = 0;
	
    //load팝업 만들기
    private void MakeLoadPopup()
    {

        // Only the first of nested opens creates the popup. count is raised even when
        // loadingPrefeb is null.
        if (loadingPrefeb != null && count == 0)
        {
            loadObj = Instantiate(loadingPrefeb) as GameObject;
        }
        count++;
    }

    //load팝업 닫기
    private void CloseLoadPopup()
    {
        count--;
        if (loadObj != null && count == 0)
        {
            // The popup is destroyed after 0.5 s, but loadObj is cleared at once. A new open
            // within that time creates a second popup while the old one is still shown.
            Destroy(loadObj, 0.5f);
            loadObj = null;
        }
    }
}
