/*
 * Holds the scene's shared references and drives the in-game HUD labels for coins, treasure and
 * wave count, replaying a scale tween after each label update. Start derives the horizontal
 * world-space bounds for play from the camera and the screen aspect ratio, and sets the quiz time
 * speed to 1. That speed is kept in an obscured float and changed only through SetQuizTimeSpeed.
 * The multiplayer wave ranking panel is built once, on the first InitMultiRankingPanel call; the
 * show and hide calls do nothing until it exists.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using Holoville.HOTween.Plugins;
using UnityEngine.UI;


public class GameManager : Singleton<GameManager>
{
    public bool bQuizCategoryEnable;

    public ZZScene_Stage ZZSceneStage;
    public ZZVRP_Bullets bulletManager;
    public ZZVRP_Enemies enemiesManager;
    public ZZVRP_BottomUI bottomUIManager;
    public DRATETEC_EffectController ZZEffectController;
    public Transform enemyEffectRootTransform;
    public Transform bulletEffectRootTransform;
    public Transform dropItemRootTransform;
    public Transform playerGuidlineTrasform;
    public GameObject gameoverAnimationPanel;

	public Camera mainCamera;
    public float maxScreenX;
    public float minScreenX;

    public BossQuizController bossQuizController;
    public QuizNumberAnimationController numberAnimationController;

    public ZZVRP_BG backgroundController;

    public UILabel goldLabel;
    public UILabel treasureLabel;
    public UILabel waveLabel;
    
    public Animator quizCategoryPanel;
    public Animator quizPanel;
    public Animator quizPanelForBossNormal;

    public ControlTargetPoint controlTargetPoint;
    public ZZVRP_Root root;

    public QuizComboPanel quizComboPanel;
    public Transform SystemPointTransform;

    /// <summary>
    /// Defaults to 1 in Start and is read through QuizTimeSpeed.
    /// </summary>
    private ObscuredFloat quizTimeSpeed;
    public float QuizTimeSpeed
    {
        get{ return quizTimeSpeed; }
    }

    public tk2dSprite optionButton;
    public TraceGaugeBar bossTraceHpBar;

    //multi
    public UIPanel nguiIngamePanel;
    private IngameMultiWaveRankingPanel ingameMultiRankingPanel;

    /// <summary>
    /// Narrows the X range on screens wider than the 640x1136 portrait layout. At 768x1024 the
    /// current ratio is 0.75 and the adjuster about 0.751, so the bounds fall at viewport X 0.269
    /// and 0.731. A 0.02 viewport margin is kept on each side.
    /// </summary>
    void Start()
    {
        float idealAspectRatio = 640.0f/1136.0f;
        float currentAspectRatio = (float)Screen.width / (float)Screen.height;
        float viewportAdjuster = idealAspectRatio/currentAspectRatio;
        minScreenX = mainCamera.ViewportToWorldPoint(new Vector3(1 - viewportAdjuster + 0.02f, 0, 0)).x;
        maxScreenX = mainCamera.ViewportToWorldPoint(new Vector3(viewportAdjuster - 0.02f, 0, 0)).x;

        quizTimeSpeed = 1.0f;
    }

    public void SetQuizTimeSpeed(float speed)
    {
        quizTimeSpeed = speed;        
    }

    public void UpdateCoin()
    {
        goldLabel.text = Singleton<BattleDataController>.Instance.Coin.ToString();

        TweenScale tweenScale = goldLabel.GetComponent<TweenScale>();
        tweenScale.ResetToBeginning();
        tweenScale.PlayForward();
    }

    public void UpdateTreasure()
    {
        treasureLabel.text = Singleton<BattleDataController>.Instance.Treasure.ToString();

        TweenScale tweenScale = goldLabel.GetComponent<TweenScale>();
        tweenScale.ResetToBeginning();
        tweenScale.PlayForward();
    }

    /// <summary>
    /// Quest category 2 shows only the current wave, as in "WAVE 3". Every other category adds the
    /// stage's maximum, as in "WAVE 3/10".
    /// </summary>
    public void UpdateWave()
    {
        if(Singleton<GlobalDataManager>.Instance.CurrentQuestCategory == 2)
            waveLabel.text = string.Format("WAVE {0}", Singleton<StageEventManager>.Instance.GetCurrentWave());
        else
            waveLabel.text = string.Format("WAVE {0}/{1}", Singleton<StageEventManager>.Instance.GetCurrentWave(), Singleton<BattleDataController>.Instance.CurrentDpStage.MaxStageValue.ToString());        

        TweenScale tweenScale = goldLabel.GetComponent<TweenScale>();
        tweenScale.ResetToBeginning();
        tweenScale.PlayForward();
    }


    /// <summary>
    /// Only the first call builds the panel and passes it the entry list. Later calls, and their
    /// lists, are ignored while the panel exists.
    /// </summary>
    public void InitMultiRankingPanel(List<MULTI_QUEST_ENTRY_PLAYER_DATA> entryPlayerList)
    {
        if (ingameMultiRankingPanel == null)
        {
            // The panel is loaded from Resources and parented to the NGUI panel's parent, so it
            // sits beside the in-game panel rather than inside it.
            GameObject go = NGUITools.AddChild(nguiIngamePanel.transform.parent.gameObject, Resources.Load("UI/IngameMultiWaveRankingPanel") as GameObject);

            ingameMultiRankingPanel = go.GetComponent<IngameMultiWaveRankingPanel>();
            ingameMultiRankingPanel.InitWaveRanking(entryPlayerList);
        }

    }

    public void ShowMultiRankingPanel(int wave, int myScore)
    {
        if (ingameMultiRankingPanel == null)
            return;

        ingameMultiRankingPanel.ShowWaveRanking(wave, myScore);
    }

    public void HideMultiRankingPanel()
    {
        if (ingameMultiRankingPanel == null)
            return;

        ingameMultiRankingPanel.HidePanel();
    }

    
    /// <summary>
    /// Must be run through StartCoroutine; it waits the given seconds and then destroys the object.
    /// </summary>
    public IEnumerator AutoDestroy(GameObject ob, float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(ob);
    }
}
