/*
 * Runs an event's exchange shop screen. InitEventExchangeShopDlg sets the currency icon and
 * balance, adds one EventExchangeShopItem row per shop entry to the grid, and fills the
 * remaining-time label from the matching quest map's end date. It then starts the banner download.
 * A row calls OnRequestExchangeItem after the player confirms; that method remembers the row and
 * sends the exchange request. OnResponsExchangeItem then applies the reward, stores the server's
 * new balance, refreshes every row and lowers the chosen row's stock. Rows read the shared balance
 * through GetMyMoneyCount, which is why myMoneyCount is set before any row is created.
 */
using System;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class EventExchangeShopDlg : DialogBase
{
    public UITexture bannerTexture;

    public UILabel periodLabel;

    public UILabel exchangeMoneyLabel;

    public UISprite exchangeMoneySprite;

    public GameObject itemPrefab;

    public UIGrid grid;

    public UIButton entryButton;

    private APIEventExchangeShopInfoRes shopData;

    /// <summary>
    /// Current event-currency balance: taken from the shop info, replaced by the server value after
    /// each successful exchange, and read by every row to decide whether its exchange button is
    /// enabled.
    /// </summary>
    private ObscuredInt myMoneyCount;

    private ObscuredInt eventId;

    /// <summary>
    /// Row whose exchange request was last sent; the response handler uses it to know which row's
    /// stock to lower.
    /// </summary>
    private EventExchangeShopItem currentSelectExchageItem;

    /// <summary>
    /// Coroutine that waits for the download to finish; on error it only logs, so the banner keeps
    /// its existing texture.
    /// </summary>
    private IEnumerator ImageDownload(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null)
        {
            Debug.Log("Error" + www.error);
        }
        else
        {
            bannerTexture.mainTexture = www.texture;
        }
    }

    public void InitEventExchangeShopDlg(int _eventId, APIEventExchangeShopInfoRes data, DateTime start, DateTime end)
    {
        eventId = _eventId;
        shopData = data;
        // With null data only eventId is stored; no rows, balance, period text or banner are set
        // up.
        if (shopData == null)
        {
            return;
        }
        myMoneyCount = shopData.userMoney;
        exchangeMoneySprite.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetItemIcon(data.moneyId.ToString());
        exchangeMoneySprite.spriteName = data.moneyId.ToString();
        ProjectCUtil.SetSpriteSizeByMakePixelPerfact(exchangeMoneySprite, 65);
        foreach (EventExchangeShop shopEntry in shopData.exchangeShopList)
        {
            GameObject itemObject = NGUITools.AddChild(grid.gameObject, itemPrefab);
            EventExchangeShopItem shopItem = itemObject.GetComponent<EventExchangeShopItem>();
            shopItem.InitEventExchangeShopItem(this, shopEntry);
        }
        exchangeMoneyLabel.text = myMoneyCount + "個";
        // The quest map whose MapId equals eventId supplies the event end date; if none exists, an
        // error dialog appears and entry is disabled.
        ZZData_QuestMap questMap = ZZDataContainer.Instance.questMapList.Find((ZZData_QuestMap x) => x.MapId == eventId);
        if (questMap == null)
        {
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "System Error. Event Stage Not Found", null);
            if (entryButton != null)
            {
                entryButton.isEnabled = false;
            }
        }
        else
        {
            // Remaining time is the end date minus the local current time. Example: 4.5 days gives
            // floor(4.5)+1 = 5 days; 2 days fails the first test and shows 48 hours; 30 minutes
            // shows the within-1-hour text; a past date shows the not-in-period text and disables
            // entry.
            TimeSpan timeSpan = Convert.ToDateTime(questMap.ToDate) - DateTime.UtcNow.ToLocalTime();
            if (timeSpan.TotalDays > 3.0)
            {
                periodLabel.text = $"{Mathf.FloorToInt((float)timeSpan.TotalDays) + 1}日" + "残り";
            }
            else if (timeSpan.TotalHours > 1.0)
            {
                periodLabel.text = $"{(int)timeSpan.TotalHours}時間" + "残り";
            }
            else if (timeSpan.TotalSeconds > 0.0)
            {
                periodLabel.text = $"{1}時間" + "以内";
            }
            else
            {
                periodLabel.text = "期間中ではありません";
                if (entryButton != null)
                {
                    entryButton.isEnabled = false;
                }
            }
        }
        // Entry also needs the lobby scene manager, because OnClickEntryButton works by clicking
        // that manager's event quest button.
        if (!Singleton<MainLobbySceneManager>.IsExist())
        {
            entryButton.isEnabled = false;
        }
        // Rows were just added, so the grid is asked to lay them out again.
        grid.repositionNow = true;
        if (!string.IsNullOrEmpty(data.shopBannerUrl))
        {
            StartCoroutine(ImageDownload(data.shopBannerUrl));
        }
    }

    public int GetMyMoneyCount()
    {
        return myMoneyCount;
    }

    /// <summary>
    /// The request is built entirely from the row's shop entry: its event id, item category and
    /// item id.
    /// </summary>
    public void OnRequestExchangeItem(EventExchangeShopItem shopitem)
    {
        APIEventExchangeItemReq request = new APIEventExchangeItemReq();
        request.EventId = shopitem.GetData().eventId;
        request.TargetItemCategory = shopitem.GetData().itemCategory;
        request.TargetItemId = shopitem.GetData().itemId;
        currentSelectExchageItem = shopitem;
        NetworkProcesser.SendProcess("/api/event/ExchangeEventItem", request, OnResponsExchangeItem);
    }

    private void OnResponsExchangeItem(WWW respons)
    {
        // These two codes are passed to RecvProcess with the response; the branches below show
        // their own dialogs for the not-enough-points result and for result 120.
        ResponseCode[] exceptional_result = new ResponseCode[2]
        {
            ResponseCode.EVENT_EXPIRED,
            ResponseCode.NOT_ENOUGH_EXCHANGE_POINT
        };
        APIEventExchangeItemRes res = NetworkProcesser.RecvProcess<APIEventExchangeItemRes>(respons, exceptional_result);
        // On success, UpdateItems re-checks every row against the new balance before the chosen
        // row's stock is lowered by its saleNum (for example, stock 5 with saleNum 1 becomes 4).
        if (res.result == 0)
        {
            ProjectCUtil.RewardItemApply(res.exchangeItem, false);
            myMoneyCount = res.userMoney;
            exchangeMoneyLabel.text = myMoneyCount + "個";
            UpdateItems();
            // If the selected row has been destroyed, its stock is left alone and no success
            // dialog is shown.
            if (!(currentSelectExchageItem == null))
            {
                currentSelectExchageItem.DecreaseRemainStok(currentSelectExchageItem.GetData().saleNum);
                Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "交換に成功しました", null, Dialog.Option.BLACK_MASK);
            }
        }
        else if (res.result == 120)
        {
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "イベントの期間ではありません", null, Dialog.Option.BLACK_MASK);
        }
        else if (res.result == (int)ResponseCode.NOT_ENOUGH_EXCHANGE_POINT)
        {
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "必要なアイテム数が足りません", null, Dialog.Option.BLACK_MASK);
        }
    }

    /// <summary>
    /// Each grid child is expected to carry an EventExchangeShopItem; each one recomputes its
    /// button state from its own stock and the current balance.
    /// </summary>
    private void UpdateItems()
    {
        for (int i = 0; i < grid.transform.childCount; i++)
        {
            EventExchangeShopItem shopItem = grid.transform.GetChild(i).GetComponent<EventExchangeShopItem>();
            shopItem.UpdateItem();
        }
    }

    /// <summary>
    /// Opens the detail page of the lobby banner whose eventId matches this event in a webview
    /// prefab loaded from Resources. Nothing happens if no banner matches.
    /// </summary>
    public void OnClickBanner()
    {
        LobbyBanner lobbyBanner = Singleton<GlobalDataManager>.Instance.GetLobbyBannerList().Find((LobbyBanner x) => x.eventId == eventId);
        if (lobbyBanner != null)
        {
            GameObject webviewObject = UnityEngine.Object.Instantiate(Resources.Load("Webview/WebviewUI_Notice")) as GameObject;
            WebViewUI webView = webviewObject.GetComponent<WebViewUI>();
            webView.InitWebview(lobbyBanner.detailUrl, OnCloseNoticeWebView, "Event");
        }
    }

    /// <summary>
    /// Close callback handed to the webview; it does nothing.
    /// </summary>
    private void OnCloseNoticeWebView()
    {
    }

    /// <summary>
    /// The end date is checked again when the button is tapped, not taken from the state set at
    /// init. While time remains, the lobby is routed to this event's map and the dialog closes;
    /// otherwise entry is disabled and a not-in-period dialog appears.
    /// </summary>
    public void OnClickEntryButton()
    {
        ZZData_QuestMap questMap = ZZDataContainer.Instance.questMapList.Find((ZZData_QuestMap x) => x.MapId == eventId);
        if (questMap == null)
        {
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "System Error. Event Stage Not Found", null);
            return;
        }
        TimeSpan timeSpan = Convert.ToDateTime(questMap.ToDate) - DateTime.UtcNow.ToLocalTime();
        if (timeSpan.TotalSeconds > 0.0)
        {
            // These two GlobalDataManager values point the next quest at this event's map; they
            // are set before the lobby's event quest button is clicked from code.
            Singleton<GlobalDataManager>.Instance.bNextQuestStage = true;
            Singleton<GlobalDataManager>.Instance.nextEventMapId = eventId;
            Singleton<MainLobbySceneManager>.Instance.eventQuestButton.OnClick();
            Close(true);
        }
        else
        {
            if (entryButton != null)
            {
                entryButton.isEnabled = false;
            }
            periodLabel.text = "期間中ではありません";
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "イベントの期間ではありません", null, Dialog.Option.BLACK_MASK);
        }
    }
}
