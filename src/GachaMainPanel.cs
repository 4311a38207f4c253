/*
 * Runs the gacha screen. Start requests the gacha list; the response updates the ticket button and
 * starts Loading, which spawns one GachaItem per group under the grid while the loading panel is
 * shown. Each GachaItem calls OnImageLoadingComplete once, and when the count reaches the number
 * of groups the loading panel is hidden; 0.1 s later the panel is shown and the tutorial is
 * checked. A pull goes through a confirmation dialog and a local balance check before ExecuteGacha
 * is sent. bGachaConnecting blocks further pulls and the Android back button while that request is
 * pending. A successful pull merges new cards and equipment into UserinfoManager, stores the
 * response in GlobalDataManager and loads the result scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZZDefinition;

public class GachaMainPanel: TweenAnimatorBasePanel 
{
	public GameObject goldGachaPrefab;
	public GameObject moonGachaPrefab;
    public GameObject eventGachaPrefab;

    public UIButton gachaTicketButton;

	public UIGrid grid;

    private List<Hashtable> gachaList;

    private ZZData_Gacha currentSelectGachaData;

    public GameObject imageLoadingPanel;

    /// <summary>
    /// Number of OnImageLoadingComplete calls since the last list response; it is compared with
    /// targetImageloadCount.
    /// </summary>
    private int imageloadCount;

    /// <summary>
    /// Number of gacha groups in the last list response, set by Loading before any item is spawned.
    /// </summary>
    private int targetImageloadCount = 0;

    public UILabel gachaTicketCountLabel;

    /// <summary>
    /// The ticket used by OnGachaTicketUseConfirm; it is set either by the tutorial shortcut or by
    /// OnGachaTicketClick.
    /// </summary>
    private GachaTicketPair currentGachaTicket;

    /// <summary>
    /// Set just before an ExecuteGacha request is sent; while it is set, OnClickGachaButton and the
    /// Android back button do nothing.
    /// </summary>
    private bool bGachaConnecting;

    private List<GachaTicketPair> myGachaTicketList = new List<GachaTicketPair>();

    private void Start()
    {
        Singleton<SoundManager>.Instance.PlayBgmFromResource("bgm_home");

        // The ticket button starts disabled and red; CheckGachaTicket enables it once the list
        // response arrives.
        gachaTicketCountLabel.text = "0";
        gachaTicketCountLabel.color = Color.red;
        gachaTicketButton.isEnabled = false;


        RequestGachaList();
    }

    private void RequestGachaList()
    {
        APIGachaListReq req = new APIGachaListReq
        {
        };

        NetworkProcesser.SendProcess("/api/gacha/GetGachaList", req, this.OnResponsGachaList);
    }

    /// <summary>
    /// If a tutorial gacha ticket with a positive count exists, it is used at once with no
    /// confirmation dialog; otherwise the ticket selection dialog opens with this panel and the
    /// current ticket list.
    /// </summary>
    public void OnDefaultGachaTicketClick()
    {
        bool bfound = false;
        foreach (GachaTicketPair val in this.myGachaTicketList)
        {
            if (val.gachaId == ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.TUTORIAL_GACHA_ID) && val.ticketCount > 0)
            {
                currentGachaTicket = val;
                bfound = true;
                break;
            }
        }

        if (bfound == true)
        {
            if (currentGachaTicket.gachaId == ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.TUTORIAL_GACHA_ID))
            {
                OnGachaTicketUseConfirm("yes");
            }
        }
        else
        {
            GameObject go = Singleton<DialogManager>.Instance.AddDialog("GachaTicketUseDlg", string.Empty, null, Dialog.Option.BLACK_MASK);
            go.GetComponent<GachaTicketUseDlg>().InitGachaTicketUseDlg(this, this.myGachaTicketList);
        }
    }

    /// <summary>
    /// Stores the chosen ticket and asks for confirmation; OnGachaTicketUseConfirm sends the
    /// request on "yes".
    /// </summary>
    public void OnGachaTicketClick(GachaTicketPair item)
    {
        this.currentGachaTicket = item;
        Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "ガチャチケットを使って引きますか？",
                                                    OnGachaTicketUseConfirm,
                                                    Dialog.Option.NONE);
    }

    /// <summary>
    /// Only the "yes" button sends; the request uses the ticket's gachaId and not
    /// currentSelectGachaData.
    /// </summary>
    private void OnGachaTicketUseConfirm(string name)
    {
        if (name == "yes")
        {

            bGachaConnecting = true;

            APIGachaExecuteReq req = new APIGachaExecuteReq
            {
                GachaId = this.currentGachaTicket.gachaId
            };

            NetworkProcesser.SendProcess("/api/gacha/ExecuteGacha", req, this.OnResponsGachaExecute);
        }
    }

    /// <summary>
    /// Adopts the server's ticket list and updates the button. A tutorial ticket with a positive
    /// count shows "Free" and is left out of the total; all other counts are summed. For example, a
    /// tutorial ticket plus tickets of 2 and 3 shows "Free", and without the tutorial ticket it
    /// shows "5". With no tickets the button is disabled and the label is a red "0".
    /// </summary>
    private void CheckGachaTicket(List<GachaTicketPair> ticketinfo)
    {
        myGachaTicketList.Clear();

        bool tutorialgacha = false;
        int totalTicket = 0;

        if (ticketinfo != null && ticketinfo.Count > 0)
        {
            // From here the panel keeps a reference to the response's list, not a copy.
            myGachaTicketList = ticketinfo;
            foreach (GachaTicketPair val in ticketinfo)
            {
                if(val.gachaId == ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.TUTORIAL_GACHA_ID) && val.ticketCount > 0 )
                {
                    tutorialgacha = true;
                }
                else
                {
                    totalTicket += val.ticketCount;
                }
            }
        }

        if (tutorialgacha)
        {
            gachaTicketCountLabel.color = Color.white;
            gachaTicketButton.isEnabled = true;
            gachaTicketCountLabel.text = "Free";
        }
        else if (totalTicket > 0)
        {
            gachaTicketCountLabel.text = string.Empty + totalTicket;
            gachaTicketCountLabel.color = Color.white;
            gachaTicketButton.isEnabled = true;
        }
        else
        {
            gachaTicketCountLabel.text = "0";
            gachaTicketCountLabel.color = Color.red;
            gachaTicketButton.isEnabled = false;
        }
    }

    /// <summary>
    /// Resets the load counter and ticket state for the new list; a non-zero result leaves the
    /// screen as it is.
    /// </summary>
    private void OnResponsGachaList(WWW response)
    {
        APIGachaListRes res = NetworkProcesser.RecvProcess<APIGachaListRes>(response);

        if (res.result == 0)
        {
            ZZData_GachaGroup[] gachaGroupList = res.gachaGroupList;

            this.imageloadCount = 0;
            this.myGachaTicketList.Clear();

            CheckGachaTicket(res.generalGachaTicketCount);

            StartCoroutine(Loading(res));
            this.imageLoadingPanel.SetActive(true);
        }
    }

    /// <summary>
    /// Does nothing while the tutorial is already running. At tutorial step 8 that step is
    /// restarted; otherwise step 8 starts only when a tutorial gacha ticket with a positive count
    /// is still held.
    /// </summary>
    void CheckTutorial()
    {
        if (Singleton<TutorialManager>.Instance.IsTutorialMode() != false)
        {
            return;
        }

        if (Singleton<UserinfoManager>.Instance.GetTutorialStep() == 8)
        {
            Singleton<TutorialManager>.Instance.TutorialStart(Singleton<UserinfoManager>.Instance.GetTutorialStep());
        }
        else
        {
            if (this.myGachaTicketList.Count > 0)
            {
                foreach (GachaTicketPair val in this.myGachaTicketList)
                {
                    if (val.gachaId == ZZDataContainer.Instance.GetCommonValueInt(ZZGameDefine.ZZDATA_COMMON_VALUE_KEY.TUTORIAL_GACHA_ID) && val.ticketCount > 0)
                    {
                        UnityEngine.Debug.Log("found tutorial gacha ticket");
                        Singleton<TutorialManager>.Instance.TutorialStart(8);
                        break;
                    }
                }
            }
        }
    }

	/// <summary>
	/// Spawns one item per frame and asks the grid to reposition after each one. A null group list
	/// is logged and nothing is spawned, so the loading panel stays up.
	/// </summary>
	private IEnumerator Loading(APIGachaListRes data)
	{
        if (data.gachaGroupList == null)
        {
            UnityEngine.Debug.LogError("gacha grouplist is null");
            yield break;
        }

        targetImageloadCount = data.gachaGroupList.Length;

		GameObject preObj = null;
		GameObject curObj = null;

        foreach( ZZData_GachaGroup group in data.gachaGroupList as ZZData_GachaGroup[])
		{
            preObj = curObj;

            GameObject targetObj;

            // Moonstone and unknown group ids use the moonstone prefab, and gold groups use the
            // gold prefab; a currency that does not fit is only logged.
            switch ((ZZGameDefine.GACHA_GROUP_ID)group.gachaGroupId)
            {
                case ZZGameDefine.GACHA_GROUP_ID.MOON_STONE_GACHA:
                    targetObj = moonGachaPrefab;

                    if (group.currencyType != (int)ZZGameDefine.GACHA_CURRENCY_TYPE.MOONSTONE)
                    {
                        UnityEngine.Debug.LogError("moonstone gacha currency is invalid");
                    }

                    break;
                case ZZGameDefine.GACHA_GROUP_ID.GOLD_GACHA: ///< 골드 가챠
                    targetObj = goldGachaPrefab;

					if(group.currencyType == (int)ZZGameDefine.GACHA_CURRENCY_TYPE.MOONSTONE)
					{
						UnityEngine.Debug.LogError("gold gacha currency is invalid");
					}

                    break;
                default:
                    targetObj = moonGachaPrefab;

                    if (group.currencyType != (int)ZZGameDefine.GACHA_CURRENCY_TYPE.MOONSTONE)
                    {
                        UnityEngine.Debug.LogError("gold gacha currency is invalid");
                    }
                    break;
               
            }

            curObj = NGUITools.AddChild(grid.gameObject, targetObj);

            // Both pull entries get the group's currency type, because OnClickGachaButton and
            // OnGachaConfirm branch on the entry's currencyType.
            group.gachaInfo1.currencyType = (ZZGameDefine.GACHA_CURRENCY_TYPE)group.currencyType;
            group.gachaInfo10.currencyType = (ZZGameDefine.GACHA_CURRENCY_TYPE)group.currencyType;

            curObj.GetComponent<GachaItem>().InitGachaItem(this, group);
            yield return null;

    		grid.repositionNow = true;
		}
	}

    /// <summary>
    /// Counts completed items; the loading panel is hidden only once every spawned group has
    /// reported.
    /// </summary>
    public void OnImageLoadingComplete()
    {
        this.imageloadCount++;

        if (this.imageloadCount >= targetImageloadCount)
        {
            this.imageLoadingPanel.SetActive(false);
            // InvokeStart is called by name after 0.1 s.
            Invoke("InvokeStart", 0.1f);
        }


    }

    void InvokeStart()
    {
        ShowPanel(null);
        CheckTutorial();
    }

    /// <summary>
    /// Ignored while a request is pending. Moonstone pulls use the moonstone dialog and every other
    /// currency uses the default yes/no dialog, both with price and name filled in.
    /// </summary>
    public void OnClickGachaButton(ZZData_Gacha gachaInfo)
    {
        if (this.bGachaConnecting == true)
        {
            return;
        }

        this.currentSelectGachaData = gachaInfo;

        if (this.currentSelectGachaData.currencyType == ZZGameDefine.GACHA_CURRENCY_TYPE.MOONSTONE)
        {
            Singleton<DialogManager>.Instance.AddDialog("MoonstoneYesNoDlg",
                                                        string.Format("ムーンストーン{0}個を使って\n{1}を\n引きますか？", this.currentSelectGachaData.price, this.currentSelectGachaData.name),
                                                        OnGachaConfirm,
                                                        Dialog.Option.NONE);
        }
        else
        {
            Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo",
                                                        string.Format("ゴールド{0}個を使って\n{1}を\n引きますか？", this.currentSelectGachaData.price, this.currentSelectGachaData.name),
                                                        OnGachaConfirm,
                                                        Dialog.Option.NONE);
        }
    }

    /// <summary>
    /// On "yes", checks the local balance first. A moonstone shortfall offers the shop, while a
    /// gold shortfall shows only a notice; any other currency type is sent with no check. Any other
    /// answer clears the selection.
    /// </summary>
    void OnGachaConfirm(string name)
    {
        if (name == "yes")
        {
            bool bSendGachaExecute = true;
            if (this.currentSelectGachaData.currencyType == ZZGameDefine.GACHA_CURRENCY_TYPE.MOONSTONE)
            {

                if (Singleton<UserinfoManager>.Instance.MoonStone < this.currentSelectGachaData.price)
                {
                    bSendGachaExecute = false;

                    Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "ムーンストーンが足りません\nムーントーンを購入しますか？",
                                                                OnDlgMoonstoneShop,
                                                                Dialog.Option.NONE);
                }
            }
            else if (this.currentSelectGachaData.currencyType == ZZGameDefine.GACHA_CURRENCY_TYPE.GOLD)
            {
                if (Singleton<UserinfoManager>.Instance.Gold < this.currentSelectGachaData.price)
                {
                    bSendGachaExecute = false;
                    Singleton<DialogManager>.Instance.AddDialog("DefaultOk",
                                                             "ゴールドが足りません",
                                                             null,
                                                             Dialog.Option.NONE);
                }

            }

            if (bSendGachaExecute == true)
            {
                RequestGachaExecute();
            }
        }
        else
        {
            this.currentSelectGachaData = null;
        }

    }

    void OnDlgMoonstoneShop(string name)
    {
        if (name == "yes")
        {
            // Opens the shop scene.
            Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.SHOP_SCENE, true, 0.15f, 0f);
        }
    }

    private void RequestGachaExecute()
    {
        UnityEngine.Debug.Log("gacha id : " + this.currentSelectGachaData.gachaId);

        APIGachaExecuteReq req = new APIGachaExecuteReq
        {
            GachaId = this.currentSelectGachaData.gachaId
        };
        // The flag is set before sending, so a second tap during the request is ignored.
        this.bGachaConnecting = true;
        NetworkProcesser.SendProcess("/api/gacha/ExecuteGacha", req, this.OnResponsGachaExecute);
    }

    private void OnResponsGachaExecute(WWW response)
    {
        // NOT_ENOGHT_PRICE_GACHA is passed to RecvProcess along with the response; the shortage
        // case is handled below under result 601.
        APIGachaExecuteRes res = NetworkProcesser.RecvProcess<APIGachaExecuteRes>(response, new ResponseCode[] { ResponseCode.NOT_ENOGHT_PRICE_GACHA });

        if (res.result == 0)
        {
            // The amounts spent are taken from the local balances before UpdateGold and
            // UpdateMoonStone overwrite them, e.g. local gold 1000 and remainGold 700 give 300.
            int spendGold = Singleton<UserinfoManager>.Instance.Gold - res.remainGold;
            int spenduserMoonStone = Singleton<UserinfoManager>.Instance.MoonStone - res.remainMoonStone;

            // An analytics event is sent only for a currency whose balance changed.
            if (Singleton<UserinfoManager>.Instance.Gold != res.remainGold)
            {
                TapjoyUnity.Tapjoy.TrackEvent("Economy", "UseGold", "GoldGacha", null, "goldGachaBuy", spendGold, null, 0, null, 0); 
            }
            
            if (Singleton<UserinfoManager>.Instance.MoonStone != res.remainMoonStone)
            {
                TapjoyUnity.Tapjoy.TrackEvent("Economy", "UseMoonstone", "MoonstoneGacha", null, "moonstoneGachaBuy", spenduserMoonStone, null, 0, null, 0); 
            }
          
            Singleton<UserinfoManager>.Instance.UpdateMoonStone(res.remainMoonStone);
            Singleton<UserinfoManager>.Instance.UpdateGold(res.remainGold);

            if (res.gachaResultList != null)
            {
                foreach (GachaDataForServerProtocol val in res.gachaResultList)
                {
                    GachaDataForServerProtocol data = val;
                    if (data.character != null)
                    {
                        // A character is added only if no owned card has the same Cha_Index; every
                        // equipment entry is added.
                        if (Singleton<UserinfoManager>.Instance.HasCards.Find(x => x.Card.Cha_Index == data.character.characterId) == null)
                        {
                            Singleton<UserinfoManager>.Instance.Characters.Add(data.character);
                            Singleton<UserinfoManager>.Instance.HasCards.Add(new ZZDP_UserDeck(data.character));
                        }
                    }

                    if (data.equipment != null)
                    {
                        Singleton<UserinfoManager>.Instance.Equipments.Add(data.equipment);
                        Singleton<UserinfoManager>.Instance.HasEquips.Add(new ZZDP_UserEquip(data.equipment));
                    }
                }
            }

            // update gacha ticket
            CheckGachaTicket(res.generalGachaTicketCount);

            // The result scene reads the pull result from this stored response.
            Singleton<GlobalDataManager>.Instance.gachaResult = res;

            Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.GACHA_RESULT, true, 0.15f, 0f);
        }
        else if(res.result == 601) ///< 돈이 부족해! 
        {
            // The dialog depends on the selected entry's currency; a ticket pull has no selected
            // entry, so no dialog is shown for it.
            if (this.currentSelectGachaData != null && this.currentSelectGachaData.currencyType == ZZGameDefine.GACHA_CURRENCY_TYPE.GOLD)
            {
                Singleton<DialogManager>.Instance.AddDialog("DefaultOk",
                                                            "ゴールドが足りません",
                                                            null,
                                                            Dialog.Option.NONE);
            }
            else if (this.currentSelectGachaData != null && this.currentSelectGachaData.currencyType == ZZGameDefine.GACHA_CURRENCY_TYPE.MOONSTONE)
            {
                Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "ムーンストーンが足りません\nムーントーンを購入しますか？",
                                                            OnDlgMoonstoneShop,
                                                    Dialog.Option.NONE);
            }

            // Clearing the flag here lets the player try another pull after the shortage.
            this.bGachaConnecting = false;
        }

        // The selection is cleared after every response, whatever the result.
        this.currentSelectGachaData = null;
    }
    
    /// <summary>
    /// The back button is ignored while a gacha request is pending.
    /// </summary>
    public override void OnBackButtonClickForAndroid()
    {
        if (bGachaConnecting == true)
        {
            return;
        }

        base.OnBackButtonClickForAndroid();
    }
}
