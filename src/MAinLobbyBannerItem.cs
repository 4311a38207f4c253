/*
 * Shows one lobby banner. Initialisation stores its LobbyBanner data and starts a coroutine that
 * downloads the banner image; on success it assigns the texture and enables a TweenScale. A click
 * acts on the banner type: it opens a web view, requests event exchange shop info (showing the
 * shop or an expired notice), or forwards to the multi quest button held by MainLobbySceneManager.
 */
using UnityEngine;
using System.Collections;

public class MainLobbyBannerItem : MonoBehaviour {

    public UITexture bannerTexture;
    /// <summary>
    /// Set only by InitMainLobbyBannerItem, which must run before any click or shop response reads
    /// it.
    /// </summary>
    private LobbyBanner bannerData;

    public void InitMainLobbyBannerItem(LobbyBanner data)
    {
        bannerData = data;

        StartCoroutine(ImageDownload(data.bannerUrl));
    }

    IEnumerator ImageDownload(string url)
    {
        WWW www = new WWW(url);
        // Yielding the WWW suspends the coroutine until the download finishes.
        yield return www;

        // A failed download is only logged, so the texture stays unset and the scale tween stays
        // disabled.
        if (www.error != null)
        {
            Debug.Log("Error" + www.error);
        }
        else
        {
            bannerTexture.mainTexture = www.texture;
            GetComponent<TweenScale>().enabled = true;
        }
    }

    void OnClick()
    {
        // Banner types other than the three listed do nothing on click.
        switch ((ZZGameDefine.LOBBY_BANNER_TYPE)bannerData.bannerType)
        {
            case ZZGameDefine.LOBBY_BANNER_TYPE.WEB_VIEW:
                Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false);
                GameObject obj = Instantiate(Resources.Load("Webview/WebviewUI_Notice") as GameObject) as GameObject;
                obj.GetComponent<WebViewUI>().InitWebview(bannerData.detailUrl, OnCloseNoticeWebView, "イベント");
                break;

            case ZZGameDefine.LOBBY_BANNER_TYPE.EXCHANGE_EVENT:
                Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false);
                APIEventExchangeShopInfoReq req = new APIEventExchangeShopInfoReq();
                req.EventId = bannerData.eventId;
                NetworkProcesser.SendProcess("/api/event/GetEventExchangeShopInfo", req, OnResponsEventExchageShopInfo, true);

				break;

			case ZZGameDefine.LOBBY_BANNER_TYPE.MULTI_QUEST_EVENT:
                // No click sound is played here; the multi quest button's OnClick does its own
                // checks.
                Singleton<MainLobbySceneManager>.Instance.multiQuestButton.OnClick();
                break;
        }
    }

    private void OnResponsEventExchageShopInfo(WWW respons)
    {
        // EVENT_EXPIRED is passed as an extra code to RecvProcess, and the branch below answers it
        // with a notice dialog.
        APIEventExchangeShopInfoRes res = NetworkProcesser.RecvProcess<APIEventExchangeShopInfoRes>(respons, new ResponseCode[]{ ResponseCode.EVENT_EXPIRED } );

        if(res.result == (int)ResponseCode.SUCCESS)
        {
            GameObject obj = Singleton<DialogManager>.Instance.AddDialog("EventExchangeShopDlg", string.Empty);
            obj.GetComponent<EventExchangeShopDlg>().InitEventExchangeShopDlg(bannerData.eventId, res, bannerData.fromDate, bannerData.toDate);
        }
        else if(res.result == (int)ResponseCode.EVENT_EXPIRED)
        {
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "イベントの期間ではありません");
        }
    }

    private void OnCloseNoticeWebView()
    {

    }
	
}
