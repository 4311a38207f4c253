/*
 * Shows one multi-quest stage card: banner, player rank and scores, sunstone cost, time left, and
 * entry into the stage. InitMultiQuestScrollItem fills every label from the stage info response
 * and starts the banner download, and later clicks read the stored response. Entering checks the
 * period end and the sunstone cost, halved for users at or below a level threshold from common
 * values. It then either calls the parent panel's HidePanel with the supporter panel or starts the
 * same refill dialog chain as MultiQuestSceneManager. Other buttons open the banner detail web
 * view and the ranking and reward dialogs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MultiQuestScrollItem : MonoBehaviour
{
    public UITexture bannerTexture;
    public UILabel nickLabel;
    public UILabel rankLabel;
    public UILabel bestScoreLabel;
    public UILabel waveLabel;
    public UILabel totalScoreLabel;
    public UILabel needSunstoneLabel;
    public UILabel titleLabel;
    public UILabel periodLabel;

    private MultiQuestMainPanel parentPanel;
    /// <summary>
    /// Stage info saved by Init; the click handlers read it, so they depend on Init having run.
    /// </summary>
    private APIMultiStageInfoRes data;

    public GameObject halfSunstoneTip;

    /// <summary>
    /// 스테이지 데이터를 보여준다.
    /// </summary>
    public void InitMultiQuestScrollItem(MultiQuestMainPanel parent, APIMultiStageInfoRes res)
    {
        data = res;
        parentPanel = parent;

        StartCoroutine(ImageDownload(res.stageInfo.bannerUrl));

        nickLabel.text = Singleton<UserinfoManager>.Instance.NickName;
        // A user with zero accomplishment points has no rank and sees a dash.
        if (res.myTotalAccomplishmentPoint == 0)
        {
            rankLabel.text = " - ";
        }
        else
        {
            rankLabel.text = res.myRank.ToString();
        }
        bestScoreLabel.text = string.Format("{0:N0}点", res.myBestScore);

        // The total score label may be unassigned on the prefab and is skipped when null.
        if (totalScoreLabel != null)
        {
            totalScoreLabel.text = string.Format("{0:N0}点", res.myTotalAccomplishmentPoint);
        }

        titleLabel.text = res.stageInfo.stageName;
        waveLabel.text = res.myBestWaveNum.ToString() + " WAVE";

        // While the user's level is at or below the common threshold, the shown cost is half
        // rounded to the nearest integer, so a cost of 10 shows x5, and the tip names the
        // threshold level.
        if (ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.USER_LEVEL_MULTI_HALF_SUNSTONE) >= Singleton<UserinfoManager>.Instance.Level)
        {
            needSunstoneLabel.text = "x" + Mathf.RoundToInt(res.stageInfo.needSunstone * 0.5f).ToString();
            halfSunstoneTip.SetActive(true);
            halfSunstoneTip.transform.FindChild("tip").GetComponent<UILabel>().text = string.Format("レベル{0}まで！\nサンストーン1/2消費", ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.USER_LEVEL_MULTI_HALF_SUNSTONE));
        }
        else
        {
            needSunstoneLabel.text = "x" + res.stageInfo.needSunstone.ToString();
            halfSunstoneTip.SetActive(false);
        }


        // Time left until toDate, measured from the current local time.
        System.TimeSpan t =  (res.stageInfo.toDate - System.DateTime.UtcNow.ToLocalTime());
        Debug.Log(t);
        // More than 3 days shows whole days plus one, so 3.5 days shows 4 days. From 1 hour up to
        // 3 days shows truncated hours, so 50.7 hours shows 50. Under an hour but still positive
        // shows the within-1-hour text; anything else shows the out-of-period text.
        if (t.TotalDays > 3)
        {
            periodLabel.text = "あと" + string.Format("{0}日", Mathf.FloorToInt((float)t.TotalDays) + 1);
        }
        else if (t.TotalHours >= 1)
        {
            periodLabel.text = "あと" + string.Format("{0}時間", (int)t.TotalHours);
        }
        else if (t.TotalHours > 0)
        {
            periodLabel.text = "あと" + string.Format("{0}時間", 1) + "以内";
        }
        else
        {
            periodLabel.text = "期間中ではありません";
        }
    }

    IEnumerator ImageDownload(string url)
    {
        // The tick count appended as a query parameter makes each request URL different.
        WWW www = new WWW(url + "?time=" + System.DateTime.Now.Ticks);

        yield return www;

        // On error the failure is only logged and the banner texture is left as it was.
        if (www.error != null)
            Debug.Log("Error" + www.error);
        else
        {
            bannerTexture.mainTexture = www.texture;
            bannerTexture.MakePixelPerfect();
        }
    }

    public void OnClickMultiEntryButton()
    {
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click");

        // Entry is refused once the end date has passed, using an OK dialog without a mask.
        if (data.stageInfo.toDate < System.DateTime.UtcNow.ToLocalTime())
        {
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk",
                "期間中ではありません", null, Dialog.Option.NONE);
            return;
        }

        int need = data.stageInfo.needSunstone;

        // Below the level threshold the cost is half rounded down, so a needSunstone of 5 needs 2.
        if (ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.USER_LEVEL_MULTI_HALF_SUNSTONE) >= Singleton<UserinfoManager>.Instance.Level)
        {
            need = Mathf.FloorToInt(data.stageInfo.needSunstone * 0.5f);
        }


        if (need > Singleton<UserinfoManager>.Instance.SunStone)
        {
            Singleton<DialogManager>.Instance.AddDialog(
                "DefaultYesNo", "サンストーンが足りません\nサンストーンを全回復しますか？", OnSunstoneBuy, Dialog.Option.NONE);
        }
        else
        {
            // With enough sunstones, this panel is hidden and the scene manager's supporter panel
            // is passed to HidePanel.
            parentPanel.HidePanel(Singleton<MultiQuestSceneManager>.Instance.supporterPanel);
        }
    }

    public void OnClickBannerButton()
    {
        if (data == null || data.stageInfo == null)
            return;

        // Nothing happens without a detail URL; otherwise a web view prefab is loaded from
        // Resources and opened on it, with a close callback that does nothing.
        if (!string.IsNullOrEmpty(data.stageInfo.bannerDetailUrl))
        {
            GameObject ob = GameObject.Instantiate(Resources.Load("Webview/WebviewUI_Notice")) as GameObject;
            ob.GetComponent<WebViewUI>().InitWebview(data.stageInfo.bannerDetailUrl, new System.Action(OnCloseNoticeWebView), "詳細");
        }
    }

    void OnCloseNoticeWebView()
    {

    }

    /// <summary>
    /// A yes here opens the moonstone confirmation, which shows the refill price from common
    /// values.
    /// </summary>
    private void OnSunstoneBuy(string name)
    {
        if (name == "yes")
        {
            Singleton<DialogManager>.Instance.AddDialog("MoonstoneYesNoDlg",
                string.Format("ムーンストーン{0}個を使って\nサンストーンを全回復しますか？", ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.PRICE_RECORVERY_SUNSTONE)), OnSunstoneDlg, Dialog.Option.BLACK_MASK);
            
        }
    }

    private void OnSunstoneDlg(string name)
    {
        if (name == "yes")
        {
            // Same checks as in the scene manager: a full sunstone count refuses, enough
            // moonstones request the refill, and too few offer the shop.
            if (Singleton<UserinfoManager>.Instance.SunStone >= Singleton<UserinfoManager>.Instance.MaxSunStone)
            {
                Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "Max Sunstone", null, Dialog.Option.BLACK_MASK);
                return;
            }

            if (Singleton<UserinfoManager>.Instance.MoonStone >= ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.PRICE_RECORVERY_SUNSTONE))
            {
                RequestSunstoneFull();
            }
            else
            {
                Singleton<DialogManager>.Instance.AddDialog(
                    "DefaultYesNo", "ムーンストーンが足りません\nムーントーンを購入しますか？", OnMoonStoneBuy, Dialog.Option.BLACK_MASK);
            }
        }
    }

    private void OnMoonStoneBuy(string name)
    {
        if (name == "yes")
        {
            Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.SHOP_SCENE, true, 0.15f, 0f);
        }
    }

    private void RequestSunstoneFull()
    {
        APIShopUpdateReq req = new APIShopUpdateReq();
        NetworkProcesser.SendProcess("/api/shop/BuySunstone", req, OnResponsShopUpdateForSunstone, true);
    }

    private void OnResponsShopUpdateForSunstone(WWW respons)
    {
        APIShopUpdateRes res = NetworkProcesser.RecvProcess<APIShopUpdateRes>(respons);

        if (res.result == (int)ResponseCode.SUCCESS)
        {
            //現在のムーンストーン数カウント
            if (Singleton<UserinfoManager>.Instance.MoonStone != res.remainMoonStone)
            {
                //購入後のムーンストーンから使ったムーンストーン数を取得
                int moonstone = Singleton<UserinfoManager>.Instance.MoonStone - res.remainMoonStone;
                //使用したムーンストーン数分トラッキリング
                // Tapjoyのトラッキングにてサンストーン回復なら"sunstoneBuy"このようにトラッキング
                TapjoyUnity.Tapjoy.TrackEvent("Economy", "UseMoonstone", "Sunstone Refill", null, "sunstoneBuy", moonstone, null, 0, null, 0);

            }
            // Balances are updated only after the spent moonstones were worked out from the old
            // value.
            Singleton<UserinfoManager>.Instance.UpdateSunStoneFromBuy(res.currentSunStone);
            Singleton<UserinfoManager>.Instance.UpdateMoonStone(res.remainMoonStone);
            Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "サンストーンを全回復しました", null, Dialog.Option.BLACK_MASK);
        }
    }

    /// <summary>
    /// Both info buttons open their dialog by name through DialogManager with a black mask.
    /// </summary>
    public void OnClickRankInfo()
    {
        Singleton<DialogManager>.Instance.AddDialog("MultiQuestRankingDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
    }

    public void OnClickRewardInfo()
    {
        Singleton<DialogManager>.Instance.AddDialog("MultiQuestRewardDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
    }

}
