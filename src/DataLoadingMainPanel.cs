using UnityEngine;
using System.Collections;
using System;
using System.IO;
using Holoville.HOTween;
using TapjoyUnity;
using System.Collections.Generic;

public class DataLoadingMainPanel : MonoBehaviour
{
    private const bool ENCODE_MASTER_FILE = true;
    private const float DOWNLOAD_QUIZ_COUNT = 9.0f;
    /// <summary>
    /// Name of the CDS save file that holds the checksums, the cached character and monster tables,
    /// the quiz category CSV, master_data_ver and loading_tip_count.
    /// </summary>
    private const string MASTER_INFO_FILE_VER = "MASTER_INFO_0.6.5";
    /// <summary>
    /// Name of the ES2 file that DownloadMasterSubProcess writes and LoadMasterSubByCDS reads back;
    /// both use the CSV file names as keys.
    /// </summary>
    private const string MASTER_SUB_FILE_VER = "MASTER_SUB";
    /// <summary>
    /// Seconds a quiz CSV request may run before it counts as failed, measured with
    /// Time.realtimeSinceStartup so the time scale doesn't stretch it.
    /// </summary>
    private const float QUIZ_DOWNLOAD_TIME_OUT = 45.0f;

    /// <summary>
    /// Its 2D collider is switched on in NextScene right before the lobby scene loads.
    /// </summary>
    public GameObject NextSceneButton;

    /// <summary>
    /// Parsed bundle list from LoadAssetBundleInfo; the order of bundleInfoList_ is the order in
    /// which bundles are checked and downloaded.
    /// </summary>
    private AssetBundleInfoSet assetbundleInfoSet;
    /// <summary>
    /// Index into bundleInfoList_ where LoadAssetBundle resumes scanning; moved by the scan over
    /// cached bundles and raised by one for each finished download, then compared with
    /// abTotalCount_ to end the step.
    /// </summary>
    private int abCompleteLoadCount_;
    /// <summary>
    /// Number of entries in the bundle list, set once the list is parsed.
    /// </summary>
    private int abTotalCount_;

    private delegate void StepProcFunc();
    /// <summary>
    /// Handler for each STEP, indexed by its integer value and filled in Start.
    /// </summary>
    private StepProcFunc[] stepProcFunc_;
    /// <summary>
    /// Label text for each STEP, shown by NowStepProc and, with suffixes added, by the quiz and
    /// asset bundle code.
    /// </summary>
    private string[] stepText_;
    /// <summary>
    /// Progress weight for each STEP from REQUEST_USET_INFO through UIATLAS_LOADING; COMPLETE has
    /// no entry.
    /// </summary>
    List<float> stepProgressMaster = new List<float>();
    /// <summary>
    /// Sum of stepProgressMaster, recomputed in Start; the slider target is progressStep divided by
    /// this.
    /// </summary>
    float progressMaxStep = 100;

    public UILabel talkLabel;
    /// <summary>
    /// Accumulated progress in weight units. AddProgressStep raises it with a cap,
    /// AddStepWithProgressAdd raises it without one, and LoadingComplete sets it to
    /// progressMaxStep.
    /// </summary>
    private float progressStep;
    /// <summary>
    /// Save file opened in Start and shared by the master, quiz and tip count code; changes reach
    /// the disk only when Save is called.
    /// </summary>
    private CDS masterCds;
    public UISlider progressSlider;
    /// <summary>
    /// Base URL from the player info response; file names are appended to it directly, so it is
    /// used as a prefix.
    /// </summary>
    private string masterUrl;
    private string quizUrl;
    private string assetbundleUrl;
    /// <summary>
    /// Displayed download fraction from 0 to 1, set by the cached scan in LoadAssetBundle and
    /// tweened toward TargetDownloadRate after each finished bundle. HOTween finds it by the name
    /// string in OnDownloadAssetBundleProcess, so renaming it means changing that string too.
    /// </summary>
    public float CurrentDownloadRate;
    /// <summary>
    /// Fraction of bundles finished, used as the end value of the tween.
    /// </summary>
    public float TargetDownloadRate;
    public GameObject tip;
    public GameObject miniGame;
    /// <summary>
    /// Count of bundles whose path contains loading_tip_, taken during LoadAssetBundle scans;
    /// LoadingComplete stores it when it is larger than the saved count.
    /// </summary>
    private int downloadTipCount;

    /// <summary>
    /// The member order is the execution order. Each value indexes stepProcFunc_ and stepText_, and
    /// every value below COMPLETE also indexes stepProgressMaster.
    /// </summary>
    private enum STEP
    {
        REQUEST_USET_INFO = 0,      //ユーザー情報取得
        REQUEST_ASSETBUNDLE,        //アセットバンドル取得

        DOWNLOAD_MASTER_MAIN,        //マスターデータ取得
        DOWNLOAD_MASTER_SUB,        //マスターデータ取得
        DOWNLOAD_QUIZ,              //クイズデータ取得
        PLAYER_DATA_SETTING,        //プレイヤー情報取得
        PURCHASE_CHECK,             //購入情報チェック

        REQUEST_SUPPORTERLIST,      //フレンド情報取得
        DOWNLOAD_ASSETBUNDE,        //アセットバンドルダウンロード
        UIATLAS_LOADING,            //UIAtlasロード

        COMPLETE,                   //終了
        MAX_COUNT,
    }
    
    /// <summary>
    /// Current step. Handlers index stepProgressMaster and stepText_ with it, so any partial
    /// progress they add goes to whichever step is current when they run.
    /// </summary>
    private STEP step_;

    ///////////////////////////////////////////////////////
    // Main Function
    /////////////////////////////////////////////////////
    void Start()
    {
        stepProgressMaster.Clear();
        // Weights in STEP order are 5, 5, 20, 5, 10, 5, 1, 5, 40, 10, which sum to 106; the asset
        // bundle step at 40 is about 38% of the bar.
        stepProgressMaster.AddRange(new float[] {5,5,20,5,10,5,1,5,40,10 });
        // The weights are summed again instead of keeping the field's initial 100, so the bar
        // reaches exactly 1 when progressStep equals the total.
        progressMaxStep = 0;
        foreach (var parsent in stepProgressMaster)
        {
            progressMaxStep += parsent;
        }
        step_ = STEP.REQUEST_USET_INFO;
        progressSlider.value = 0.0f;

        
        // Eleven entries cover REQUEST_USET_INFO (0) through COMPLETE (10); MAX_COUNT has none
        // because NowStepProc returns before indexing it.
        stepProcFunc_ = new StepProcFunc[11];
        stepProcFunc_[(int)STEP.REQUEST_USET_INFO] = RequestPlayerInfo;
        stepProcFunc_[(int)STEP.REQUEST_ASSETBUNDLE] = RequestAssetbundleList;
        stepProcFunc_[(int)STEP.DOWNLOAD_MASTER_MAIN] = DownloadMasterMain;
        stepProcFunc_[(int)STEP.DOWNLOAD_MASTER_SUB] = DownloadMasterSub;
        stepProcFunc_[(int)STEP.DOWNLOAD_QUIZ] = DownloadQuiz;
        stepProcFunc_[(int)STEP.PLAYER_DATA_SETTING] = InitPlayerDataSetting;
        stepProcFunc_[(int)STEP.PURCHASE_CHECK] = PurchaseCheck;
        stepProcFunc_[(int)STEP.REQUEST_SUPPORTERLIST] = RequestSupporterList;
        stepProcFunc_[(int)STEP.DOWNLOAD_ASSETBUNDE] = DownLoadAssetbundle;
        stepProcFunc_[(int)STEP.UIATLAS_LOADING] = UIAtlasLoading;
        stepProcFunc_[(int)STEP.COMPLETE] = LoadingComplete;


        // Same indexing as stepProcFunc_.
        stepText_ = new string[11];
        stepText_[(int)STEP.REQUEST_USET_INFO] = "ユーザー情報取得中";
        stepText_[(int)STEP.REQUEST_ASSETBUNDLE] = "ゲームデータ構成確認中";
        stepText_[(int)STEP.DOWNLOAD_MASTER_MAIN] = "設定ファイル確認中";
        stepText_[(int)STEP.DOWNLOAD_MASTER_SUB] = "設定ファイル確認中。。";
        stepText_[(int)STEP.DOWNLOAD_QUIZ] = "クイズデータ更新中";
        stepText_[(int)STEP.PLAYER_DATA_SETTING] = "ユーザーデータ設定中";
        stepText_[(int)STEP.PURCHASE_CHECK] = "ストア情報取得中";
        stepText_[(int)STEP.REQUEST_SUPPORTERLIST] = "サポーター情報取得中";
        stepText_[(int)STEP.DOWNLOAD_ASSETBUNDE] = "データダウンロード中";
        stepText_[(int)STEP.UIATLAS_LOADING] = "イメージロード中";
        stepText_[(int)STEP.COMPLETE] = "ロード完了";

        // Reset before the save file is read, so it stays 0 when no saved count exists.
        Singleton<GlobalDataManager>.Instance.loadingTipCount = 0;

        masterCds = new CDS(MASTER_INFO_FILE_VER);
        // An existing save supplies the loading tip count. A new save is created with
        // master_data_ver set to "0", so on the first run DownloadMasterSub compares masterUrl
        // against that value and downloads the sub tables.
        if (masterCds.Load())
        {
            if (masterCds.ExistData("loading_tip_count"))
            {
                Singleton<GlobalDataManager>.Instance.loadingTipCount = masterCds.GetData<int>("loading_tip_count");
            }
        }
        else
        {
            Debug.Log("master file create");

            masterCds.AddData<string>("master_data_ver", "0");
            masterCds.Save();
        }
        // Starts the chain with REQUEST_USET_INFO; everything after this runs through the step
        // callbacks.
        NowStepProc();
    }

    private void PurchaseCheck()
    {
        // Settles pending store purchases one at a time: the first pending entry is consumed, then
        // OnResponsPurchaseCallback and OnResponsMoonStoneBuyConfirm carry on until the list is
        // empty or a call fails. A null or empty list, or disabled purchasing, advances to the
        // next step at once.
        if (Singleton<PurchaseManager>.Instance.IsEnablePurchase() &&  Singleton<PurchaseManager>.Instance.GetNotCompetedPurchaseInfo() != null && Singleton<PurchaseManager>.Instance.GetNotCompetedPurchaseInfo().Count > 0)
        {
            var purchaseInfo = Singleton<PurchaseManager>.Instance.GetNotCompetedPurchaseInfo()[0];
            Singleton<PurchaseManager>.Instance.ConsumePurchase(purchaseInfo.id_, OnResponsPurchaseCallback);
        }
        else
        {
            Singleton<PurchaseManager>.Instance.ClearPurchaseCallback();
            AddStepWithProgressAdd();
        }
    }


    /// <summary>
    /// Called when consuming a pending purchase completes. With no error, the receipt and order id
    /// are sent to the server; with an error, it is logged and loading continues without that
    /// purchase.
    /// </summary>
    private void OnResponsPurchaseCallback(string id, string orderidForAndroid, string receipt, string error)
    {
        if (string.IsNullOrEmpty(error))
        {
            APIShopUpdateReq purchase = new APIShopUpdateReq();
            purchase.Receipt = receipt;
            purchase.OrderInfo = orderidForAndroid;
            NetworkProcesser.SendProcess("/api/shop/BuyMoonstone", purchase, this.OnResponsMoonStoneBuyConfirm);
        }
        else
        {
            Debug.LogError(id + " purchase backup fail.  pass next process : " + error);
            Singleton<PurchaseManager>.Instance.ClearPurchaseCallback();
            AddStepWithProgressAdd();
        }
    }

    /// <summary>
    /// Handles the server's answer to a sent receipt. On result 0 the moonstone balance is updated,
    /// the first pending entry is removed and PurchaseCheck runs again, so three pending purchases
    /// loop three times before the step advances. Any other result logs, tracks an error event and
    /// advances.
    /// </summary>
    private void OnResponsMoonStoneBuyConfirm(WWW response)
    {
        var res = NetworkProcesser.RecvProcess<APIShopUpdateRes>(response);
        if (res.result == 0)
        {
            Singleton<UserinfoManager>.Instance.UpdateMoonStone(res.remainMoonStone);

            // Index 0 is the entry PurchaseCheck consumed; it is read before removal so its id can
            // be tracked.
            var info = Singleton<PurchaseManager>.Instance.GetNotCompetedPurchaseInfo()[0];
            Tapjoy.TrackEvent("BackupPurchase", info.id_, 1);
            Singleton<PurchaseManager>.Instance.GetNotCompetedPurchaseInfo().RemoveAt(0);
            if (Singleton<PurchaseManager>.Instance.GetNotCompetedPurchaseInfo().Count > 0)
            {
                PurchaseCheck();
            }
            else
            {
                AddStepWithProgressAdd();
            }
        }
        else
        {
            Tapjoy.TrackEvent("Error", "/api/shop/BuyMoonstone", "result " + res.result, null, 0);
            Singleton<PurchaseManager>.Instance.ClearPurchaseCallback();
            Debug.LogError("purchase backup fail.  pass next process");
            AddStepWithProgressAdd();
        }
    }

    /// <summary>
    /// Shows the mini game in place of the tip panel; DownLoadAssetbundle chooses this when at
    /// least 10 bundles still need downloading.
    /// </summary>
    void SettingMiniGame()
    {
        miniGame.SetActive(true);
        tip.SetActive(false);
    }

    /// <summary>
    /// Shows the tip panel. The TipManager is set up and made to show a tip only when a saved tip
    /// count above zero exists.
    /// </summary>
    void SettingLoadingTip()
    {
        miniGame.SetActive(false);
        tip.SetActive(true);
        if (Singleton<GlobalDataManager>.Instance.loadingTipCount > 0)
        {
            TipManager tipManager = tip.GetComponent<TipManager>();
            if (tipManager != null)
            {
                tipManager.Setting();
                tipManager.OnClickTip();
            }
        }
    }

    /// <summary>
    /// 次のステップへ進むためのメソッド
    /// </summary>
    private void AddStepWithProgressAdd()
    {
        // Adds the full weight of the step being left, then moves step_ on and runs the next
        // handler. For index 10 and above there is no weight, so the call only logs and still
        // advances. Unlike AddProgressStep, no cap is applied here.
        if(stepProgressMaster.Count <= (int)step_ )
        {
            Debug.LogError("step index invalid");
        }
        else
        {
            progressStep += stepProgressMaster[(int)step_];
        }
        // Advances before calling the next handler, because that handler reads step_ for its
        // label, weight and function.
        step_++;
        NowStepProc();
    }

    private IEnumerator DownloadQuizTable( List<ZZData_QuizCategory> _quizCategoryList )
    {
        // Downloads each category's table in list order, one at a time. After each table, the
        // label names the category and another 1/9 of the quiz weight is added, on top of the 1/9
        // the per-table coroutine adds. Example: 10/9 ≈ 1.11 units twice per category, with
        // AddProgressStep capping the total at 45.
        foreach( ZZData_QuizCategory category in _quizCategoryList)
        {
            yield return StartCoroutine(DownloadQuizTable(category));
            talkLabel.text = stepText_[(int)step_] + " : " + category.CategoryName;
            AddProgressStep(stepProgressMaster[(int)step_]/9.0f);
        }
    }

    private void OnErrorMoveEntranceScene()
    {
        // Failure exit for the network error dialogs: it closes every dialog, restores the normal
        // time scale and loads the entrance scene, abandoning this loading run.
        Singleton < DialogManager >.Instance.CloseAll( false );
        TimeScaleController.ForceSetTimeScale( 1.0f );
        Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.ENTRANCE_SCENE, false, 0.15f);
    }

    private void QuizDownLoadError()
    {
        // The dialog's retry goes to OnErrorMoveEntranceScene, so quiz and master download
        // failures start over from the entrance scene instead of retrying the failed file.
        var dlg = Singleton<DialogManager>.Instance.AddDialog<NetworkErrorDlg>("NetworkErrorDlg", "ネットワークの状態が不安定です。");
        dlg.SetRetryInfo(OnErrorMoveEntranceScene, "QuizDownloadError");
        dlg.SetButtonLabel("確認");
    }

    /// <summary>
    /// クイズテーブル読み込み
    /// </summary>
    private IEnumerator DownloadQuizTable(ZZData_QuizCategory category)
    {
        // The Ticks value in the query makes each request URL differ from earlier ones.
        WWW wwwTableData = new WWW(quizUrl + category.QuizTableName + ".csv?time=" + DateTime.Now.Ticks);

        // Start time for the 45-second limit; realtimeSinceStartup keeps counting when the time
        // scale is 0.
        float timeout = Time.realtimeSinceStartup;

        // Polls once per frame until the request is done, has failed or times out; a timeout
        // leaves isDone false, which the check below treats as a failure.
        while (!wwwTableData.isDone && wwwTableData.error == null)
        {
            if( Time.realtimeSinceStartup - timeout >= QUIZ_DOWNLOAD_TIME_OUT )
            {
                break;
            }

            yield return null;
        }

        if( wwwTableData.isDone == false || !string.IsNullOrEmpty( wwwTableData.error ) )
        {
            // On failure the dialog sends the player back to the entrance scene, and the caller's
            // coroutines are stopped so the quiz install is not marked complete.
            QuizDownLoadError();
            StopAllCoroutines();
            yield break;
        }
        else
        {
            // Installs the table text through QuizDataManager and waits for the install to finish
            // before adding progress.
            yield return StartCoroutine(Singleton<QuizDataManager>.Instance.InstallCsvQuizCategory(category, wwwTableData.text));
            AddProgressStep(stepProgressMaster[(int)step_] / 9.0f);
        }
    }

    private void DownloadMasterMain()
    {
        // Runs the character and monster master download as a coroutine, which advances the step
        // itself.
        StartCoroutine(DownloadMasterMainProcess(masterUrl));
    }
    private void DownloadMasterSub()
    {
        // master_data_ver holds the masterUrl the sub tables were last downloaded from. A
        // different URL, including the "0" written on the first run, means a fresh download;
        // otherwise the tables are read from the local ES2 file.
        if( !masterCds.GetData<string>("master_data_ver").Equals(masterUrl))
        {
            StartCoroutine(DownloadMasterSubProcess(masterUrl)); 
        }
        else
        {
            StartCoroutine(LoadMasterSubByCDS());
        }
    }

    private void InitPlayerDataSetting()
    {
        // Synchronous step that runs after the master and quiz steps have filled the container. It
        // calls DataSetting, applies the userinfo kept from the player info response, and then
        // advances at once.
        ZZDataContainer.Instance.DataSetting();
        Singleton<UserinfoManager>.Instance.SetUserInfoByServerData(Singleton<GlobalDataManager>.Instance.playerInfoGetResForLogin.userinfo);
        AddStepWithProgressAdd();
    }

    private void DownloadQuiz()
    {
        // Downloads unless QuizDataManager reports a complete install for this exact quizUrl, so a
        // different URL from the server forces a new download.
        if (!Singleton<QuizDataManager>.Instance.IsInstallCompelte(quizUrl))
        {
            StartCoroutine(DownloadQuizData( quizUrl ));
        }
        else
        {
            LoadQuizDataByCDS();
        }
    }

  

    /// <summary>
    /// クイズデータ(csv)読み込み
    /// </summary>
    private IEnumerator DownloadQuizData( string url )
    {
        // Downloads the quiz category list, each category table and the two special quiz files in
        // that order, installing each one and adding 1/9 of the quiz weight per part. Only after
        // all of them succeed is the install marked complete for quizUrl and masterCds saved, so a
        // run that fails partway downloads everything again next time. It advances with step_++
        // directly because its progress has already been added in parts.
        ZZDataContainer dc = ZZDataContainer.Instance;


        // クイズカテゴリマスター
        WWW www = new WWW(url + "QuizCategory.csv?time=" + DateTime.Now.Ticks);
        // Unlike the later files, the category list has no timeout and waits until the request
        // finishes.
        yield return www;
        if (!string.IsNullOrEmpty(www.error)) { QuizDownLoadError(); yield break; }
        // The raw category CSV is kept in the save file and reaches the disk only through the Save
        // near the end of this method.
        masterCds.AddData<string>("QuizCategory.csv", www.text);
        // The parsed categories drive the per-table downloads below.
        dc.quizCategory = ProjectCUtil.GetCSVToData<ZZData_QuizCategory>(www.text, false);

        // 各クイズカテゴリテーブル
        yield return StartCoroutine(DownloadQuizTable(dc.quizCategory));

        // With a quiz weight of 10, each part is about 1.11 units; the running total stays capped
        // at 45, the sum of the weights up to this step.
        AddProgressStep(stepProgressMaster[(int)step_] / 9.0f);
        talkLabel.text = stepText_[(int)step_] + " : 特別クイズ1";
        // クイズ(Boss)
        www = new WWW(url + "QuizBoss.csv?time=" + DateTime.Now.Ticks);

        // Same 45-second timeout pattern as DownloadQuizTable. Here a failure only shows the
        // dialog and ends this coroutine.
        float timeout = Time.realtimeSinceStartup;

        while (!www.isDone && www.error == null)
        {
            if (Time.realtimeSinceStartup - timeout >= QUIZ_DOWNLOAD_TIME_OUT)
            {
                break;
            }

            yield return null;
        }

        if (www.isDone == false || !string.IsNullOrEmpty(www.error))
        {
            QuizDownLoadError();
            yield break;
        }

        yield return StartCoroutine(Singleton<QuizDataManager>.Instance.InstallBossOXquizByCsv(www.text) );

        AddProgressStep(stepProgressMaster[(int)step_] / 9.0f);
        talkLabel.text = stepText_[(int)step_] + " : 特別クイズ2";
        // クイズ(BossNormal[4選択])
        www = new WWW(url + "QuizBossNormal.csv?time=" + DateTime.Now.Ticks);

        timeout = Time.realtimeSinceStartup;

        while (!www.isDone && www.error == null)
        {
            if (Time.realtimeSinceStartup - timeout >= QUIZ_DOWNLOAD_TIME_OUT)
            {
                break;
            }

            yield return null;
        }

        if (www.isDone == false || !string.IsNullOrEmpty(www.error))
        {
            QuizDownLoadError();
            yield break;
        }
        yield return StartCoroutine(Singleton<QuizDataManager>.Instance.InstallBoss4in1QuizByCsv(www.text));

        AddProgressStep(stepProgressMaster[(int)step_] / 9.0f);

        // Marks the install complete for this URL, so the next launch with the same quizUrl loads
        // locally through LoadQuizDataByCDS.
        Singleton<QuizDataManager>.Instance.InstallComplete(quizUrl);
        masterCds.Save();

        step_++;
        NowStepProc();
    }

    private void LoadQuizDataByCDS()
    {
        // Uses the locally installed quiz data when LoadQuizCategory succeeds; otherwise it falls
        // back to a full download, as if no install existed.
        if (Singleton<QuizDataManager>.Instance.LoadQuizCategory())
        {
            AddStepWithProgressAdd();
        }
        else
        {
            StartCoroutine(DownloadQuizData(quizUrl));
        }
    }

    private void AddProgressStep(float plus)
    {
        // Adds partial progress, but caps progressStep at the sum of the weights up to and
        // including the current step, so one handler can't push the bar into later steps. Example:
        // at DOWNLOAD_MASTER_SUB (index 3) the cap is 5+5+20+5 = 35, so adding 5/23 when
        // progressStep is 34.9 leaves it at 35.
        progressStep += plus;
        float progresLimit = 0;
        for (int i = 0; i <= (int)step_; i++)
        {
            // This bounds check stops COMPLETE, which has no weight, from indexing past the list.
            if (stepProgressMaster.Count > i)
            {
                progresLimit += stepProgressMaster[i];
            }
        }
        if (progressStep >= progresLimit )
        {
            progressStep = progresLimit;
        }
    }
    
    /// <summary>
    /// マスターデータ ロード1
    /// </summary>
    private IEnumerator DownloadMasterMainProcess(string url)
    {
        // Loads the character and monster master tables, each worth half of this step's weight of
        // 20. Each CSV is always downloaded, but when its checksum matches the one saved in
        // masterCds the cached JSON copy is deserialized instead of parsing the CSV again.
        // masterCds is saved once at the end, so if the monster download fails, the character
        // changes are not written to disk here.
        ZZDataContainer dc = ZZDataContainer.Instance;

        WWW wwwCharID = new WWW(url + "CharacterMaster.csv?time=" + DateTime.Now.Ticks);
        yield return wwwCharID;
        if (!string.IsNullOrEmpty(wwwCharID.error)) { QuizDownLoadError(); yield break; }

        // There are three cases: the saved checksum matches (use the cached copy), differs (parse
        // again and replace the checksum and copy), or is missing (first run: parse and store
        // both).
        if (masterCds.ExistData("Character_Checksum"))
        {
            string checksum = masterCds.GetData<string>("Character_Checksum");
            if ( checksum == ProjectCUtil.GetStringCheckSum( wwwCharID.text ) )
            {
                dc.characterList = new List<ZZData_Character>(JsonFx.Json.JsonReader.Deserialize<ZZData_Character[]>(masterCds.GetData<string>("CharacterMaster.csv")));
            }
            else
            {
                dc.characterList = ProjectCUtil.GetCSVToData<ZZData_Character>(wwwCharID.text, true);
                masterCds.AddData<string>("Character_Checksum", ProjectCUtil.GetStringCheckSum(wwwCharID.text));
                masterCds.AddData<string>("CharacterMaster.csv", JsonFx.Json.JsonWriter.Serialize(dc.characterList));
                Debug.Log("master data update");
            }
        }
        else
        {
            masterCds.AddData<string>("Character_Checksum", ProjectCUtil.GetStringCheckSum(wwwCharID.text));
            dc.characterList = ProjectCUtil.GetCSVToData<ZZData_Character>(wwwCharID.text, true);
            masterCds.AddData<string>("CharacterMaster.csv", JsonFx.Json.JsonWriter.Serialize(dc.characterList));
        }

        // Half of 20, so 10 units after the character table.
        AddProgressStep(stepProgressMaster[(int)step_] / 2.0f);

        //----------------------------------------------------------------------------

        WWW wwwMonsterID = new WWW(url + "MonsterMaster.csv?time=" + DateTime.Now.Ticks);
        yield return wwwMonsterID;
        if (!string.IsNullOrEmpty(wwwMonsterID.error)) { QuizDownLoadError(); yield break; }

        // Same three-way checksum handling as the character table.
        if (masterCds.ExistData("MonsterMaster_Checksum"))
        {
            string checksum = masterCds.GetData<string>("MonsterMaster_Checksum");
            if (checksum == ProjectCUtil.GetStringCheckSum(wwwMonsterID.text))
            {
                dc.monsterList = new List<ZZData_Monster>(JsonFx.Json.JsonReader.Deserialize<ZZData_Monster[]>(masterCds.GetData<string>("MonsterMaster.csv")));
            }
            else
            {
                dc.monsterList = ProjectCUtil.GetCSVToData<ZZData_Monster>(wwwMonsterID.text, true);
                masterCds.AddData<string>("MonsterMaster_Checksum", ProjectCUtil.GetStringCheckSum(wwwMonsterID.text));
                Debug.Log("master data update");
                masterCds.AddData<string>("MonsterMaster.csv", JsonFx.Json.JsonWriter.Serialize(dc.monsterList));
            }
        }
        else
        {
            masterCds.AddData<string>("MonsterMaster_Checksum", ProjectCUtil.GetStringCheckSum(wwwMonsterID.text));
            dc.monsterList = ProjectCUtil.GetCSVToData<ZZData_Monster>(wwwMonsterID.text, true);
            masterCds.AddData<string>("MonsterMaster.csv", JsonFx.Json.JsonWriter.Serialize(dc.monsterList));
        }

        AddProgressStep(stepProgressMaster[(int)step_] / 2.0f);
        // Both tables' checksums and copies are written together here, and only after both
        // downloads succeed.
        masterCds.Save();
        step_++;
        NowStepProc();
    }

    private IEnumerator DownloadMasterSubProcess(string url)
    {
        // Downloads 23 sub master tables one after another. Each CSV is parsed into the data
        // container, its JSON form is written to the ES2 file under the CSV file name, and 1/23 of
        // this step's weight is added (5/23 ≈ 0.22 units). If any request fails, the coroutine
        // exits with the error dialog before the writer's Save and before master_data_ver is
        // updated, so the next run downloads again.
        ZZDataContainer dc = ZZDataContainer.Instance;

        // The using block disposes of the writer on every exit, including a yield break after an
        // error.
        using (ES2Writer writer = ES2Writer.Create(MASTER_SUB_FILE_VER))
        {
            WWW wwwCharSkill = new WWW(url + "CharacterSkillMaster.csv?time=" + DateTime.Now.Ticks);
            yield return wwwCharSkill;
            if (!string.IsNullOrEmpty(wwwCharSkill.error)) { QuizDownLoadError(); yield break; }
            // Each table goes through the same pattern: download, stop with the error dialog on
            // failure, parse the CSV, write the JSON under the key LoadMasterSubByCDS reads, and
            // add 1/23 of the weight.
            dc.CharacterSkillList = ProjectCUtil.GetCSVToData<ZZData_CharacterSkill>(wwwCharSkill.text, true);
            writer.Write(JsonFx.Json.JsonWriter.Serialize(dc.CharacterSkillList), "CharacterSkillMaster.csv");
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);


            //----------------------------------------------------------------------------

            WWW wwwCommonvalue = new WWW(url + "CommonValueMaster.csv?time=" + DateTime.Now.Ticks);
            yield return wwwCommonvalue;
            if (!string.IsNullOrEmpty(wwwCommonvalue.error)) { QuizDownLoadError(); yield break; }

            dc.commonValueList = ProjectCUtil.GetCSVToData<ZZData_CommonValue>(wwwCommonvalue.text, true);
            writer.Write(JsonFx.Json.JsonWriter.Serialize(dc.commonValueList), "CommonValueMaster.csv");
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);

            //----------------------------------------------------------------------------

            WWW wwwCharLvUp = new WWW(url + "CharacterLevelMaster.csv?time=" + DateTime.Now.Ticks);
            yield return wwwCharLvUp;
            if (!string.IsNullOrEmpty(wwwCharLvUp.error)) { QuizDownLoadError(); yield break; }

            dc.CharacterBuildUpList = ProjectCUtil.GetCSVToData<ZZData_CharacterBuildUp>(wwwCharLvUp.text, true);
            writer.Write(JsonFx.Json.JsonWriter.Serialize(dc.CharacterBuildUpList), "CharacterLevelMaster.csv");
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);


            //----------------------------------------------------------------------------

            WWW wwwCharEv = new WWW(url + "CharacterEvolutionMaster.csv?time=" + DateTime.Now.Ticks);
            yield return wwwCharEv;
            if (!string.IsNullOrEmpty(wwwCharEv.error)) { QuizDownLoadError(); yield break; }

            dc.CharacterEvolutionList = ProjectCUtil.GetCSVToData<ZZData_CharacterEvolution>(wwwCharEv.text, true);
            writer.Write(JsonFx.Json.JsonWriter.Serialize(dc.CharacterEvolutionList), "CharacterEvolutionMaster.csv");
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);

            //----------------------------------------------------------------------------

            WWW CharacterSkillTypeMaster = new WWW(url + "CharacterSkillTypeMaster.csv?time=" + DateTime.Now.Ticks);
            yield return CharacterSkillTypeMaster;
            if (!string.IsNullOrEmpty(CharacterSkillTypeMaster.error)) { QuizDownLoadError(); yield break; }

            dc.characterSkillTypeMaster = ProjectCUtil.GetCSVToData<ZZData_CharacterSkillType>(CharacterSkillTypeMaster.text, true);
            writer.Write(JsonFx.Json.JsonWriter.Serialize(dc.characterSkillTypeMaster), "CharacterSkillTypeMaster.csv");
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);

            //----------------------------------------------------------------------------

            WWW wwwMonFormation = new WWW(url + "MonsterFormationMaster.csv?time=" + DateTime.Now.Ticks);
            yield return wwwMonFormation;
            if (!string.IsNullOrEmpty(wwwMonFormation.error)) { QuizDownLoadError(); yield break; }

            dc.monsterFormationList = ProjectCUtil.GetCSVToData<ZZData_MonsterFormation>(wwwMonFormation.text, true);
            writer.Write(JsonFx.Json.JsonWriter.Serialize(dc.monsterFormationList), "MonsterFormationMaster.csv");
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);

            //----------------------------------------------------------------------------

            WWW wwwMonSummon = new WWW(url + "MonsterSummonMaster.csv?time=" + DateTime.Now.Ticks);
            yield return wwwMonSummon;
            if (!string.IsNullOrEmpty(wwwMonSummon.error)) { QuizDownLoadError(); yield break; }

            dc.monsterSummonList = ProjectCUtil.GetCSVToData<ZZData_MonsterSummon>(wwwMonSummon.text, true);
            writer.Write(JsonFx.Json.JsonWriter.Serialize(dc.monsterSummonList), "MonsterSummonMaster.csv");
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);

            //----------------------------------------------------------------------------

            WWW wwwMapStage = new WWW(url + "MapMaster.csv?time=" + DateTime.Now.Ticks);
            yield return wwwMapStage;
            if (!string.IsNullOrEmpty(wwwMapStage.error)) { QuizDownLoadError(); yield break; }

            dc.questMapList = ProjectCUtil.GetCSVToData<ZZData_QuestMap>(wwwMapStage.text, true);
            writer.Write(JsonFx.Json.JsonWriter.Serialize(dc.questMapList), "MapMaster.csv");
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);

            //----------------------------------------------------------------------------

            WWW wwwStage = new WWW(url + "StageMaster.csv?time=" + DateTime.Now.Ticks);
            yield return wwwStage;
            if (!string.IsNullOrEmpty(wwwStage.error)) { QuizDownLoadError(); yield break; }

            dc.questStageList = ProjectCUtil.GetCSVToData<ZZData_QuestStage>(wwwStage.text, true);
            writer.Write(JsonFx.Json.JsonWriter.Serialize(dc.questStageList), "StageMaster.csv");
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);
            //----------------------------------------------------------------------------

            WWW wwwStageEvent = new WWW(url + "StageMonsterMaster.csv?time=" + DateTime.Now.Ticks);
            yield return wwwStageEvent;
            if (!string.IsNullOrEmpty(wwwStageEvent.error)) { QuizDownLoadError(); yield break; }
            dc.stageEvent = ProjectCUtil.GetCSVToData<ZZData_StageEvent>(wwwStageEvent.text, true);
            writer.Write(JsonFx.Json.JsonWriter.Serialize(dc.stageEvent), "StageMonsterMaster.csv");
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);
            //----------------------------------------------------------------------------
            WWW wwwMultiStageEvent = new WWW(url + "MultiStageMonsterMaster.csv?time=" + DateTime.Now.Ticks);
            yield return wwwMultiStageEvent;
            if (!string.IsNullOrEmpty(wwwMultiStageEvent.error)) { QuizDownLoadError(); yield break; }
            dc.multiStageEvent = ProjectCUtil.GetCSVToData<ZZData_MultiStageEvent>(wwwMultiStageEvent.text, true);
            writer.Write(JsonFx.Json.JsonWriter.Serialize(dc.multiStageEvent), "MultiStageMonsterMaster.csv");
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);

            //----------------------------------------------------------------------------
            WWW wwwItemMaster = new WWW(url + "ItemMaster.csv?time=" + DateTime.Now.Ticks);
            yield return wwwItemMaster;
            if (!string.IsNullOrEmpty(wwwItemMaster.error)) { QuizDownLoadError(); yield break; }
            dc.itemList = ProjectCUtil.GetCSVToData<ZZData_Item>(wwwItemMaster.text, true);
            writer.Write(JsonFx.Json.JsonWriter.Serialize(dc.itemList), "ItemMaster.csv");
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);

            //----------------------------------------------------------------------------
            WWW wwwMissionMaster = new WWW(url + "MissionMaster.csv?time=" + DateTime.Now.Ticks);
            yield return wwwMissionMaster;
            if (!string.IsNullOrEmpty(wwwMissionMaster.error)) { QuizDownLoadError(); yield break; }
            dc.missionList = ProjectCUtil.GetCSVToData<ZZData_Mission>(wwwMissionMaster.text, true);
            writer.Write(JsonFx.Json.JsonWriter.Serialize(dc.missionList), "MissionMaster.csv");
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);

            //----------------------------------------------------------------------------
            WWW wwwMissionRewardMaster = new WWW(url + "MissionRewardMaster.csv?time=" + DateTime.Now.Ticks);
            yield return wwwMissionRewardMaster;
            if (!string.IsNullOrEmpty(wwwMissionRewardMaster.error)) { QuizDownLoadError(); yield break; }
            dc.missionRewardList = ProjectCUtil.GetCSVToData<ZZData_MissionReward>(wwwMissionRewardMaster.text, true);
            writer.Write(JsonFx.Json.JsonWriter.Serialize(dc.missionRewardList), "MissionRewardMaster.csv");
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);

            //----------------------------------------------------------------------------
            WWW wwwEquipMaster = new WWW(url + "EquipmentMaster.csv?time=" + DateTime.Now.Ticks);
            yield return wwwEquipMaster;
            if (!string.IsNullOrEmpty(wwwEquipMaster.error)) { QuizDownLoadError(); yield break; }
            dc.equipList = ProjectCUtil.GetCSVToData<ZZData_Equip>(wwwEquipMaster.text, true);
            writer.Write(JsonFx.Json.JsonWriter.Serialize(dc.equipList), "EquipmentMaster.csv");
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);

            //----------------------------------------------------------------------------
            WWW wwwEquipBuildUpMaster = new WWW(url + "EquipmentEnhanceMaster.csv?time=" + DateTime.Now.Ticks);
            yield return wwwEquipBuildUpMaster;
            if (!string.IsNullOrEmpty(wwwEquipBuildUpMaster.error)) { QuizDownLoadError(); yield break; }
            dc.equipBuildUpList = ProjectCUtil.GetCSVToData<ZZData_EquipBuildUp>(wwwEquipBuildUpMaster.text, true);
            writer.Write(JsonFx.Json.JsonWriter.Serialize(dc.equipBuildUpList), "EquipmentEnhanceMaster.csv");
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);

            //----------------------------------------------------------------------------
            WWW wwwEquipSkillMaster = new WWW(url + "EquipPassiveSkillMaster.csv?time=" + DateTime.Now.Ticks);
            yield return wwwEquipSkillMaster;
            if (!string.IsNullOrEmpty(wwwEquipSkillMaster.error)) { QuizDownLoadError(); yield break; }
            dc.equipSkillList = ProjectCUtil.GetCSVToData<ZZData_EquipSkill>(wwwEquipSkillMaster.text, true);
            writer.Write(JsonFx.Json.JsonWriter.Serialize(dc.equipSkillList), "EquipPassiveSkillMaster.csv");
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);

            //----------------------------------------------------------------------------
            WWW wwwNeedGold = new WWW(url + "NeedGoldMaster.csv?time=" + DateTime.Now.Ticks);
            yield return wwwNeedGold;
            if (!string.IsNullOrEmpty(wwwNeedGold.error)) { QuizDownLoadError(); yield break; }
            dc.GoldList = ProjectCUtil.GetCSVToData<ZZData_Gold>(wwwNeedGold.text, true);
            writer.Write(JsonFx.Json.JsonWriter.Serialize(dc.GoldList), "NeedGoldMaster.csv");
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);

            //----------------------------------------------------------------------------
            WWW wwwUserLevelMaster = new WWW(url + "UserLevelMaster.csv?time=" + DateTime.Now.Ticks);
            yield return wwwUserLevelMaster;
            if (!string.IsNullOrEmpty(wwwUserLevelMaster.error)) { QuizDownLoadError(); yield break; }
            dc.userLevelList = ProjectCUtil.GetCSVToData<ZZData_UserLevel>(wwwUserLevelMaster.text, true);
            writer.Write(JsonFx.Json.JsonWriter.Serialize(dc.userLevelList), "UserLevelMaster.csv");
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);

            //----------------------------------------------------------------------------
            WWW wwwStoryTalkMaster = new WWW(url + "StoryTalkMaster.csv?time=" + DateTime.Now.Ticks);
            yield return wwwStoryTalkMaster;
            if (!string.IsNullOrEmpty(wwwStoryTalkMaster.error)) { QuizDownLoadError(); yield break; }
            dc.storyTalkList = ProjectCUtil.GetCSVToData<ZZData_StoryTalk>(wwwStoryTalkMaster.text, true);
            writer.Write(JsonFx.Json.JsonWriter.Serialize(dc.storyTalkList), "StoryTalkMaster.csv");
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);

            //----------------------------------------------------------------------------
            WWW wwwCharacterEventMaster = new WWW(url + "CharacterEventMaster.csv?time=" + DateTime.Now.Ticks);
            yield return wwwCharacterEventMaster;
            if (!string.IsNullOrEmpty(wwwCharacterEventMaster.error)) { QuizDownLoadError(); yield break; }
            dc.characterEventList = ProjectCUtil.GetCSVToData<ZZData_CharacterEvent>(wwwCharacterEventMaster.text, true);
            writer.Write(JsonFx.Json.JsonWriter.Serialize(dc.characterEventList), "CharacterEventMaster.csv");
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);

            //----------------------------------------------------------------------------
            WWW wwwBulletSkillMaster = new WWW(url + "BulletSkillMaster.csv?time=" + DateTime.Now.Ticks);
            yield return wwwBulletSkillMaster;
            if (!string.IsNullOrEmpty(wwwBulletSkillMaster.error)) { QuizDownLoadError(); yield break; }
            dc.bulletSkillList = ProjectCUtil.GetCSVToData<ZZData_BulletSkill>(wwwBulletSkillMaster.text, true);
            writer.Write(JsonFx.Json.JsonWriter.Serialize(dc.bulletSkillList), "BulletSkillMaster.csv");
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);

            //----------------------------------------------------------------------------
            WWW wwwBuffSkillMaster = new WWW(url + "CharacterActiveBuffSkillMaster.csv?time=" + DateTime.Now.Ticks);
            yield return wwwBuffSkillMaster;
            if (!string.IsNullOrEmpty(wwwBuffSkillMaster.error)) { QuizDownLoadError(); yield break; }
            dc.buffSkillList = ProjectCUtil.GetCSVToData<ZZData_BuffSkill>(wwwBuffSkillMaster.text, true);
            writer.Write(JsonFx.Json.JsonWriter.Serialize(dc.buffSkillList), "CharacterActiveBuffSkillMaster.csv");
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);

            // Commits all 23 tables to the file at once.
            writer.Save();
        }


        // The URL is recorded only after the file is saved, so DownloadMasterSub chooses the local
        // file only after a complete write for this URL.
        masterCds.AddData<string>("master_data_ver", masterUrl);
        masterCds.Save();

        //----------------------------------------------------------------------------

        step_++;
        NowStepProc();
    }

    private IEnumerator LoadMasterSubByCDS()
    {
        // Reads the 23 sub tables back from the ES2 file using the keys DownloadMasterSubProcess
        // wrote. It yields one frame after each table so the slider keeps moving, and adds 1/23 of
        // the weight per table. It ends with AddStepWithProgressAdd, which adds the step's full
        // weight again without a cap.
        var container = ZZDataContainer.Instance;
        using (ES2Reader reader = ES2Reader.Create(MASTER_SUB_FILE_VER))
        {
            container.CharacterSkillList = new List<ZZData_CharacterSkill>(JsonFx.Json.JsonReader.Deserialize<ZZData_CharacterSkill[]>(reader.Read<string>("CharacterSkillMaster.csv")));
            yield return null;
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);
            // The CommonValueMaster table is read back from the local copy.
            container.commonValueList = new List<ZZData_CommonValue>(JsonFx.Json.JsonReader.Deserialize<ZZData_CommonValue[]>(reader.Read<string>("CommonValueMaster.csv")));
            yield return null;
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);
            container.CharacterBuildUpList = new List<ZZData_CharacterBuildUp>(JsonFx.Json.JsonReader.Deserialize<ZZData_CharacterBuildUp[]>(reader.Read<string>("CharacterLevelMaster.csv")));
            yield return null;
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);
            container.CharacterEvolutionList = new List<ZZData_CharacterEvolution>(JsonFx.Json.JsonReader.Deserialize<ZZData_CharacterEvolution[]>(reader.Read<string>("CharacterEvolutionMaster.csv")));
            yield return null;
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);
            container.characterSkillTypeMaster = new List<ZZData_CharacterSkillType>(JsonFx.Json.JsonReader.Deserialize<ZZData_CharacterSkillType[]>(reader.Read<string>("CharacterSkillTypeMaster.csv")));
            yield return null;
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);
            container.monsterFormationList = new List<ZZData_MonsterFormation>(JsonFx.Json.JsonReader.Deserialize<ZZData_MonsterFormation[]>(reader.Read<string>("MonsterFormationMaster.csv")));
            yield return null;
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);
            container.monsterSummonList = new List<ZZData_MonsterSummon>(JsonFx.Json.JsonReader.Deserialize<ZZData_MonsterSummon[]>(reader.Read<string>("MonsterSummonMaster.csv")));
            yield return null;
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);
            container.questMapList = new List<ZZData_QuestMap>(JsonFx.Json.JsonReader.Deserialize<ZZData_QuestMap[]>(reader.Read<string>("MapMaster.csv")));
            yield return null;
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);
            container.questStageList = new List<ZZData_QuestStage>(JsonFx.Json.JsonReader.Deserialize<ZZData_QuestStage[]>(reader.Read<string>("StageMaster.csv")));
            yield return null;
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);
            container.stageEvent = new List<ZZData_StageEvent>(JsonFx.Json.JsonReader.Deserialize<ZZData_StageEvent[]>(reader.Read<string>("StageMonsterMaster.csv")));
            yield return null;
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);
            container.multiStageEvent = new List<ZZData_MultiStageEvent>(JsonFx.Json.JsonReader.Deserialize<ZZData_MultiStageEvent[]>(reader.Read<string>("MultiStageMonsterMaster.csv")));
            yield return null;
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);
            container.itemList = new List<ZZData_Item>(JsonFx.Json.JsonReader.Deserialize<ZZData_Item[]>(reader.Read<string>("ItemMaster.csv")));
            yield return null;
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);
            container.missionList = new List<ZZData_Mission>(JsonFx.Json.JsonReader.Deserialize<ZZData_Mission[]>(reader.Read<string>("MissionMaster.csv")));
            yield return null;
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);
            container.missionRewardList = new List<ZZData_MissionReward>(JsonFx.Json.JsonReader.Deserialize<ZZData_MissionReward[]>(reader.Read<string>("MissionRewardMaster.csv")));
            yield return null;
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);
            container.equipList = new List<ZZData_Equip>(JsonFx.Json.JsonReader.Deserialize<ZZData_Equip[]>(reader.Read<string>("EquipmentMaster.csv")));
            yield return null;
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);
            container.equipBuildUpList = new List<ZZData_EquipBuildUp>(JsonFx.Json.JsonReader.Deserialize<ZZData_EquipBuildUp[]>(reader.Read<string>("EquipmentEnhanceMaster.csv")));
            yield return null;
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);
            container.equipSkillList = new List<ZZData_EquipSkill>(JsonFx.Json.JsonReader.Deserialize<ZZData_EquipSkill[]>(reader.Read<string>("EquipPassiveSkillMaster.csv")));
            yield return null;
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);
            container.GoldList = new List<ZZData_Gold>(JsonFx.Json.JsonReader.Deserialize<ZZData_Gold[]>(reader.Read<string>("NeedGoldMaster.csv")));
            yield return null;
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);
            container.userLevelList = new List<ZZData_UserLevel>(JsonFx.Json.JsonReader.Deserialize<ZZData_UserLevel[]>(reader.Read<string>("UserLevelMaster.csv")));
            yield return null;
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);
            container.storyTalkList =  new List<ZZData_StoryTalk>(JsonFx.Json.JsonReader.Deserialize<ZZData_StoryTalk[]>(reader.Read<string>("StoryTalkMaster.csv")));
            yield return null;
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);
            container.characterEventList = new List<ZZData_CharacterEvent>(JsonFx.Json.JsonReader.Deserialize<ZZData_CharacterEvent[]>(reader.Read<string>("CharacterEventMaster.csv")));
            yield return null;
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);
            container.buffSkillList = new List<ZZData_BuffSkill>(JsonFx.Json.JsonReader.Deserialize<ZZData_BuffSkill[]>(reader.Read<string>("CharacterActiveBuffSkillMaster.csv")));
            yield return null;
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);
            container.bulletSkillList = new List<ZZData_BulletSkill>(JsonFx.Json.JsonReader.Deserialize<ZZData_BulletSkill[]>(reader.Read<string>("BulletSkillMaster.csv")));
            yield return null;
            AddProgressStep(stepProgressMaster[(int)step_] / 23.0f);
        }
        AddStepWithProgressAdd();
    }

    private void LoadingComplete()
    {
        // Stores the tip count taken during the bundle scans when it is larger than the saved one,
        // so the saved count only grows.
        if( downloadTipCount > Singleton<GlobalDataManager>.Instance.loadingTipCount )
        {
            Singleton<GlobalDataManager>.Instance.loadingTipCount = downloadTipCount;
            masterCds.AddData<int>("loading_tip_count",Singleton<GlobalDataManager>.Instance.loadingTipCount);
            masterCds.Save();
        }

        // Sets the slider target to 1 regardless of the partial progress added so far; NextScene
        // waits for the slider to get there.
        progressStep = progressMaxStep;
        StartCoroutine( NextScene(0f) );
    }

    private IEnumerator NextScene( float delaytime )
    {
        // With a delay of 0, this still yields once before the loop.
        yield return new WaitForSeconds( delaytime );
        // Update raises the value by at most 0.8 per second, so starting from 0.6 this loop lasts
        // at least 0.5 seconds.
        while (progressSlider.value < 1)
        {
            yield return null;
        }

        NextSceneButton.collider2D.enabled = true;
        Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.MAIN_LOBBY_SCENE, false, 0.15f);

    }

    private void UIAtlasLoading()
    {
        // LoadAtlasAll calls back when it is done, and the lambda advances to COMPLETE.
        Singleton<AtlasManagerForNGUI>.Instance.LoadAtlasAll(() => AddStepWithProgressAdd() );
    }

    void Update()
    {
        // Eases the slider toward progressStep / progressMaxStep at up to 0.8 per second; if the
        // target is below the current value, the slider drops straight to it. Example: value 0.2,
        // deltaTime 0.05 and target 0.5 give 0.24.
        float progressQuick = progressSlider.value + Time.deltaTime *0.8f;
        progressQuick = Mathf.Min(progressStep / progressMaxStep, progressQuick);
        progressSlider.value = Mathf.Min(progressStep / progressMaxStep, progressQuick);

        // During the bundle step, the label shows the tweened download rate as a percentage, so
        // 0.4567 is shown as 45.67%.
        if( step_ == STEP.DOWNLOAD_ASSETBUNDE )
        {
            talkLabel.text = string.Format(stepText_[(int)step_] + " {0:N2}%", CurrentDownloadRate * 100);
        }
    }

    private void NowStepProc()
    {
        // Shows the label for step_ and runs its handler, and does nothing once step_ reaches
        // MAX_COUNT. Handlers can call back into this synchronously, so a run of synchronous steps
        // nests calls instead of returning in between.
        if ((int)step_ >= (int)STEP.MAX_COUNT)
        {
            return;
        }
        talkLabel.text = stepText_[(int)step_];
        stepProcFunc_[(int)step_]();
    }

    ///////////////////////////////////////////////////////
    // NetWorks
    /////////////////////////////////////////////////////


    /// <summary>
    ///  PlayerInfo取得MethodCall
    /// </summary>
    private void RequestPlayerInfo()
    {
        // プレイヤー情報取得
        APIPlayerInfoGetReq info = new APIPlayerInfoGetReq();

        // The response arrives in OnResponsPlayerInfo.
        NetworkProcesser.SendProcess( "/api/user/GetInfos", info,OnResponsPlayerInfo );
    }

    // プレイヤー情報取得RecvCallback
    private void OnResponsPlayerInfo(WWW respons)
    {
        // プレイヤー情報を受け取る
        var resInfo = NetworkProcesser.RecvProcess<APIPlayerInfoGetRes>(respons);

        // On a nonzero result nothing further happens here, so the chain stops at this step.
        if (resInfo.result == 0)
        {
            // Kept for InitPlayerDataSetting, which applies its userinfo several steps later.
            Singleton<GlobalDataManager>.Instance.playerInfoGetResForLogin = resInfo;

            masterUrl = resInfo.s3CsvMasterUrl;
            quizUrl = resInfo.s3CsvQuizUrl;
            assetbundleUrl = resInfo.s3AssetBundleUrl;
            // Drops the last character of the bundle URL; LoadAssetBundleInfo appends a path
            // beginning with '/' to this value.
            NetworkSetting.Data.resUrl_ = assetbundleUrl.Substring(0, assetbundleUrl.Length - 1);

            //取得したマスターデータのバージョンをユーザー情報に記録
            Singleton<UserinfoManager>.Instance.SetMasterVersion(resInfo.s3MasterCurrentVer);

            AddStepWithProgressAdd();
        }
    }

    /// <summary>
    /// サポーター情報取得
    /// </summary>
    private void RequestSupporterList()
    {
        APISupporterListReq req = new APISupporterListReq();

        // The response is handled in OnResponsSupporterList.
        NetworkProcesser.SendProcess("/api/friend/GetSupporterList", req, OnResponsSupporterList);
    }

    /// <summary>
    /// サポーター情報取得 RecvCallback
    /// </summary>
    private void OnResponsSupporterList(WWW response)
    {
        var res = NetworkProcesser.RecvProcess<APISupporterListRes>(response);

        // As with player info, a nonzero result leaves this step unfinished.
        if (res.result == 0)
        {
            Singleton<UserinfoManager>.Instance.SetSupporterList(res.supporterList);
            AddStepWithProgressAdd();
        }
    }


    /// <summary>
    /// アセットバンドルダウンロード
    /// </summary>
    private void DownLoadAssetbundle()
    {
        ///一定数以下のアセットバンドルがない場合ミニゲーム開始
        int loadLeft = 0;
        // Counts uncached bundles, stopping at 10. Reaching 10 swaps the tip panel for the mini
        // game; fewer keeps the tips that LoadAssetBundleInfo showed. Example: 3 uncached bundles
        // out of 200 scans all 200 and keeps the tips.
        for (int i = 0; i < abTotalCount_; ++i)
        {
            if (!AssetBundleManager.IsLoadedCacahe(assetbundleInfoSet.bundleInfoList_[i].path_ + ".unity3d", assetbundleInfoSet.bundleInfoList_[i].version_))
            {
                ++loadLeft;
            }
            if (loadLeft >= 10)
            {
                break;
            }
        }
        if (loadLeft >= 10)
        {
            SettingMiniGame();
        }

        // アセットバンドルロード
        LoadAssetBundle();
    }
    
    private void RequestAssetbundleList()
    {
        // Clears the bundle info held so far before the new list is fetched.
        AssetBundleManager.ClearBundleInfo();
        StartCoroutine(LoadAssetBundleInfo());
    }
    private IEnumerator LoadAssetBundleInfo()
    {
        string url = string.Empty;
        // The list file name is fixed to the Android one; resUrl_ was set from the player info
        // response.
        url = NetworkSetting.Data.resUrl_ + "/_AssetBundleInfo_android";

        // アセットバンドルリスト取得
        float timeout = Time.realtimeSinceStartup;
        WWW bundleList = new WWW(url + "?time=" + DateTime.Now.Ticks);
        // Uses a 30-second limit here rather than the quiz timeout constant.
        while (!bundleList.isDone && bundleList.error == null)
        {
            if( Time.realtimeSinceStartup - timeout >= 30 )
            {
                break;
            }
            yield return null;
        }

        // アセットバンドルリスト読み込み
        if (bundleList.isDone && bundleList.error == null)
        {
            // The parsed set is handed to AssetBundleManager and sets abTotalCount_, and the
            // download counter restarts at 0.
            assetbundleInfoSet = JsonFx.Json.JsonReader.Deserialize<AssetBundleInfoSet>(bundleList.text);

            AssetBundleManager.SetAssetbundleInfoSet(assetbundleInfoSet);
            abCompleteLoadCount_ = 0;
            abTotalCount_ = assetbundleInfoSet.bundleInfoList_.Count;

            // The tip panel is shown from here on; DownLoadAssetbundle may swap it for the mini
            // game.
            SettingLoadingTip();
            AddStepWithProgressAdd();
        }
        else
        {
            // The retry leads back to the entrance scene, and the step does not advance.
            var netErrDlg = Singleton<DialogManager>.Instance.AddDialog<NetworkErrorDlg>("NetworkErrorDlg", "ネットワークの状態が不安定です。");
            netErrDlg.SetRetryInfo(OnErrorMoveEntranceScene, "assetbundlelistError");
            CLog.Log("Load AssetBundle List Fail", CLog.LEVEL.ERROR);
        }
    }

    private void LoadAssetBundle()
    {
        // Scans from abCompleteLoadCount_ for the first bundle missing from the cache, starts its
        // download and returns; the download callback then calls back here to continue. Cached
        // bundles are skipped, moving abCompleteLoadCount_ to their index. When the scan reaches
        // the end without starting a download, the step advances.
        CLog.Log("Count : " + abCompleteLoadCount_ + ", AssetBundle Load : " + assetbundleInfoSet.bundleInfoList_[abCompleteLoadCount_].path_ + ".unity3d", CLog.LEVEL.NORMAL);
        bool isNeedLoad = false;
        int successCount = 0;
        for (int i = abCompleteLoadCount_; i < abTotalCount_; ++i)
        {
            // Tip bundles are counted whether or not they are already cached.
            if (assetbundleInfoSet.bundleInfoList_[i].path_.Contains("loading_tip_"))
            {
                downloadTipCount++;
            }
            if( !AssetBundleManager.IsLoadedCacahe( assetbundleInfoSet.bundleInfoList_[i].path_ + ".unity3d", assetbundleInfoSet.bundleInfoList_[i].version_ ) )
            {
                AssetBundleManager.Download(assetbundleInfoSet.bundleInfoList_[i].path_ + ".unity3d", assetbundleInfoSet.bundleInfoList_[i].version_, OnDownloadAssetBundleProcess);
                isNeedLoad = true;
                break;
            }
            abCompleteLoadCount_ = i;
            successCount++;

            // successCount above 10 means every 11th cached bundle; for example, index 110 of 200
            // sets the rate to 0.55.
            if(successCount>10)
            {
                CurrentDownloadRate = (float)abCompleteLoadCount_ / (float)abTotalCount_;
                successCount = 0;
            }
        }

        if( !isNeedLoad )
        {
            Debug.Log("all asset cached Compelte");
            AddStepWithProgressAdd();
        }
    }

    private void OnRetryAssetbundleDownload()
    {
        // Retry target of the bundle error dialog. It restarts the scan at abCompleteLoadCount_,
        // so bundles already cached are skipped.
        LoadAssetBundle();
    }

    private void OnDownloadAssetBundleProcess(string url, bool finished, float progress, string error)
    {
        // An error opens a retry dialog and stops here. Reports that are neither errors nor
        // finished are ignored.
        if (!string.IsNullOrEmpty( error ))
        {
            CLog.Log("Load AssetBundle Error - url : " + url +" , error : " + error, CLog.LEVEL.ERROR);
            var dlg = Singleton<DialogManager>.Instance.AddDialog<NetworkErrorDlg>("NetworkErrorDlg", "ネットワークの状態が不安定です。");
            dlg.SetRetryInfo(OnRetryAssetbundleDownload,"AssetbundleDownload");
            return;
        }

        if (finished)
        {
            CLog.Log("AssetBundle Load Complete : " + url, CLog.LEVEL.NORMAL);
            // A finished bundle is counted; the step advances when every bundle is counted, and
            // otherwise the scan looks for the next one.
            abCompleteLoadCount_++;
            if (abCompleteLoadCount_ >= abTotalCount_)
            {
                Debug.Log("all AssetDownLoad Compelte");
                step_++;
                NowStepProc();
            }
            else
            {
                LoadAssetBundle();
            }
            
            // Adds 1/abTotalCount_ of the current step's weight; for example, 40/200 = 0.2 units
            // per bundle.
            AddProgressStep(stepProgressMaster[(int)step_] / (float)abTotalCount_);
            TargetDownloadRate = (float)abCompleteLoadCount_ / (float)abTotalCount_;
            // Kills any running tween on this object so only the newest rate is animated; the new
            // tween moves CurrentDownloadRate over 0.5 seconds.
            HOTween.Kill(this);
            HOTween.To(this, 0.5f, new TweenParms().Prop("CurrentDownloadRate", TargetDownloadRate));
        }
    }

    void OnMultiTest(Dictionary<string, List<UnityEngine.Object>> output, string error)
    {
        // Logs every key and object name in a multi-load result, then forces a garbage collection
        // and unloads assets that are no longer referenced.
        Debug.Log("OnMultiTest");
        foreach ( string key in output.Keys )
        {
            Debug.Log( key );
            foreach (UnityEngine.Object obj in output[key])
            {
                Debug.Log(obj.name);
            }
        }

        System.GC.Collect();
        Resources.UnloadUnusedAssets();
    }
}
