/*
 * Shows one gacha group in the gacha list: its prices, a detail button and a rotating banner. Each
 * banner entry is an "itemId_characterId" string parsed into a BannerItemPair. Every three seconds
 * ImageLoad shows the next banner, downloading it the first time and caching the texture by item
 * id, and cross-fades between two UITexture layers. The click handlers pass the single or multi
 * pull data to GachaMainPanel, open the item list web page, or open the rare info dialog for the
 * banner on screen.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZZDefinition;

/// <summary>
/// The ids parsed from one banner entry; a 0 in either one makes OnBannerClick ignore that banner.
/// </summary>
public class BannerItemPair
{
    public int itemId;
    public int characterId;

    public BannerItemPair(int itemid, int characterid)
    {
        itemId = itemid;
        characterId = characterid;
    }
}

public class GachaItem : MonoBehaviour 
{
    public UITexture uiTexture;
    public UITexture uiTexture2;
    private ZZData_GachaGroup data;
    private GachaMainPanel parentPanel;
    /// <summary>
    /// Index of the next banner to show; LoadImg or the cached path in ImageLoad moves it forward.
    /// </summary>
    private int currentLoadImageIndex = 0;

    public UILabel priceLabel1;
    public UILabel priceLabel10;

    public UIButton detailButton;

    /// <summary>
    /// Index of the banner now on screen, read by OnBannerClick.
    /// </summary>
    private int currentBannerIndex;

    private List<BannerItemPair> banneritemList = new List<BannerItemPair>();
    /// <summary>
    /// Textures keyed by itemId, so banners that share an item id also share the first texture
    /// loaded for it.
    /// </summary>
    private Dictionary<int, Texture2D> dicTextureList = new Dictionary<int, Texture2D>();

    /// <summary>
    /// Puts target above current, fades target in from alpha 0 at 2 per second (about half a
    /// second), and then clears current's texture.
    /// </summary>
    IEnumerator SwapAnimation(UITexture current, UITexture target)
    {
        target.depth = 3;
        current.depth = 2;

        float alpha = 0;

        current.color = Color.white;
        target.color = new Color(1, 1, 1, 0);

        while (alpha < 1)
        {
            // Yields before the first alpha step, so target is drawn fully transparent for a frame
            // before it fades in.
            yield return null;
            alpha += Time.deltaTime * 2;
            
            if (alpha >= 1)
            {
                alpha = 1;
            }

            target.color = new Color(1, 1, 1, alpha);
        }

        // Clearing this texture is what makes SwapTextureSetting choose the other layer next time,
        // so the two layers take turns.
        current.mainTexture = null;
    }

    public void InitGachaItem(GachaMainPanel _parentPanel, ZZData_GachaGroup gachaData)
    {
        this.parentPanel = _parentPanel;
        this.data = gachaData;

        this.priceLabel1.text = "x " + this.data.gachaInfo1.price;
        this.priceLabel10.text = "x " + this.data.gachaInfo10.price;

        foreach (string val in gachaData.bannerItemList)
        {
            // "12_34" gives itemId 12 and characterId 34; a part that fails to parse is logged and
            // stays 0.
            string[] info = val.Split('_');

            int itemid = 0;
            int characterid = 0;

            if (int.TryParse(info[0], out itemid) == false)
            {
                UnityEngine.Debug.LogError("ticket id is invalid");
            }

            if (int.TryParse(info[1], out characterid) == false)
            {
                UnityEngine.Debug.LogError("ticket count is invalid");
            }

            banneritemList.Add(new BannerItemPair(itemid, characterid));
        }

        // The detail button is shown only when an item list URL is set.
        if (detailButton != null)
        {
            if (string.IsNullOrEmpty(this.data.gachaItemListUrl) == true)
            {
                detailButton.gameObject.SetActive(false);
            }
            else
            {
                detailButton.gameObject.SetActive(true);
            }
        }

        // Calls ImageLoad by name at once and then every three seconds.
        InvokeRepeating("ImageLoad", 0, 3);

        // Reports to the parent as soon as the rotation is scheduled; it does not wait for any
        // banner download to finish.
        this.parentPanel.OnImageLoadingComplete();
    }

    public void OnClickDetailButton()
    {
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false, 1f);

        if (string.IsNullOrEmpty(data.gachaItemListUrl) == false)
        {
            GameObject go = Instantiate(Resources.Load("Webview/WebviewUI_Notice") as GameObject) as GameObject;            
            go.GetComponent<WebViewUI>().SetUrl(data.gachaItemListUrl);
        }
    }

    /// <summary>
    /// Wraps the index back to 0 past the last entry. A cached texture is shown at once and the
    /// index moves on; otherwise the index stays put until LoadImg finishes.
    /// </summary>
    void ImageLoad()
    {
        if (this.data.bannerItemList.Count <= this.currentLoadImageIndex)
        {
            this.currentLoadImageIndex = 0;
        }

        if (this.data.bannerItemList.Count > this.currentLoadImageIndex)
        {
            if (dicTextureList.ContainsKey(this.banneritemList[this.currentLoadImageIndex].itemId))
            {
                SwapTextureSetting(this.dicTextureList[this.banneritemList[this.currentLoadImageIndex].itemId]);

                currentBannerIndex = currentLoadImageIndex;

                this.currentLoadImageIndex++;
            }
            else
            {
                UnityEngine.Debug.Log(this.data.bannerurl + "/" + this.data.bannerItemList[this.currentLoadImageIndex] + ".png");
                // The URL is bannerurl + "/" + the raw entry + ".png", e.g. ".../12_34.png".
                StartCoroutine(LoadImg(this.data.bannerurl + "/" + this.data.bannerItemList[this.currentLoadImageIndex] + ".png", this.banneritemList[this.currentLoadImageIndex].itemId));
            }
        }

    }

    void SwapTextureSetting(Texture2D texture)
    {
        if (this.uiTexture.mainTexture == null)
        {
            this.uiTexture.mainTexture = texture;
            this.uiTexture.MakePixelPerfect();

            StartCoroutine(SwapAnimation(uiTexture2, uiTexture));
        }
        else
        {
            this.uiTexture2.mainTexture = texture;
            this.uiTexture2.MakePixelPerfect();

            StartCoroutine(SwapAnimation(uiTexture, uiTexture2));
        }
    }

    IEnumerator LoadImg(string url, int itemId)
    {
        // The tick count in the query string makes each request URL different, so a cached
        // response is not reused.
        WWW www = new WWW(url + "?time=" + System.DateTime.Now.Ticks);

        yield return www;

        if (www.error != null)
        {
            UnityEngine.Debug.Log("Error" + www.error);
        }
        else
        {
            SwapTextureSetting(www.texture);

            if (dicTextureList.ContainsKey(itemId) == false)
            {
                dicTextureList.Add(itemId, www.texture);
            }
        }
        // The index moves on even when the download failed, so the next tick tries the next
        // banner.
        currentBannerIndex = currentLoadImageIndex;

        this.currentLoadImageIndex++;

        // Dispose is called after the texture has been read and cached.
        www.Dispose();
    }

    public void OnClickGacha1Item()
    {
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false, 1f);

        UnityEngine.Debug.Log("OnClick Gacha1");

        this.parentPanel.OnClickGachaButton(this.data.gachaInfo1);
    }

    /// <summary>
    /// This button uses gachaInfo10, the multi pull entry.
    /// </summary>
    public void OnClickGacha11Item()
    {
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false, 1f);

        UnityEngine.Debug.Log("OnClick Gacha11");

        this.parentPanel.OnClickGachaButton(this.data.gachaInfo10);
    }

    public void OnBannerClick()
    {
        Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click", false, 1f);

        // Banners without a valid item or character id open no dialog.
        if (this.banneritemList[this.currentBannerIndex].itemId == 0 || this.banneritemList[this.currentBannerIndex].characterId == 0)
            return;

        GameObject go;

        go = Singleton<DialogManager>.Instance.AddDialog("GachaRareInfoDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
        go.GetComponent<GachaRareInfoDlg>().InitGachaRareInfoDlg(this.banneritemList[this.currentBannerIndex].characterId, this.banneritemList[this.currentBannerIndex].itemId);
    }
}
