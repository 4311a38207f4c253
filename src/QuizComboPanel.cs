/*
 * Drives the quiz combo display. It shows the combo count as digit sprites, fills a gauge and
 * lights one pip for each hit up to nine. At exactly 3, 6 and 9 hits it applies the effects from
 * combo master rows that match the current quest category. Those effects either add to the
 * player's attack bonus stack or drop cooltime and life items into the world at the icon's screen
 * position. Start must run first, because it loads the rows that ComboApply iterates. Delayed
 * steps run through a real-time coroutine that calls methods by name with SendMessage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class QuizComboPanel : MonoBehaviour
{
    /// <summary>
    /// These values match the integer EffectType stored in ZZData_BattleCombo rows, and the switch
    /// statements compare against them by cast.
    /// </summary>
    public enum COMBO_EFFECT_TYPE
    {
        ATTACK = 1,
        COOLTIME = 2,
        HEAL = 3,
    }

    /// <summary>
    /// Digit sprite names are this prefix plus a single digit from 0 to 9.
    /// </summary>
    private const string NUMBER_PREFIX = "quiz_rush_";
    /// <summary>
    /// Both the number of gauge pip children read under gaugeRoot and the combo count at which the
    /// gauge is full.
    /// </summary>
    private const int MAX_COMBO = 9;
    private const string COMBO_ATTACK_ICON = "ui_icon_attack";
    private const string COMBO_HEAL_ICON = "ui_icon_heal";
    private const string COMBO_COOLTIME_ICON = "ui_icon_cooltime";

    public UISprite guageFront;

    private int oldComboCount;
    private TweenPosition twPos;

    public GameObject shootEffectSpritePrefab;
    public TweenAlpha comboGaugePanel;
    public Transform gaugeRoot;

    // 3, 6, 9 콤보 효과 아이콘
    public UISprite combo3;
    public UISprite combo6;
    public UISprite combo9;

    // 3히트 콤보 이후 연계 골드 획득보너스 오브젝트
    public GameObject attackBonusIcon;
    public UILabel attackBonusLabel;

    public GameObject chainIcon;

    /// <summary>
    /// Rows for each tier, filtered in Start by the current quest category. A list can be empty,
    /// and then that tier changes no icon and applies nothing.
    /// </summary>
    private List<ZZData_BattleCombo> combo3Master;
    private List<ZZData_BattleCombo> combo6Master;
    private List<ZZData_BattleCombo> combo9Master;

    void Start()
    {
        // 초기화
        combo6.alpha = 1.0f;
        // The 6 and 9 tiers fire only while their alpha rounds above 0, and their animations fade
        // it to 0. Within this class, only Start sets it back to 1.
        combo9.alpha = 1.0f;

        twPos = GetComponent<TweenPosition>();
        // Digits are located by child name: "number", then "number_1" or "number_10", then "1" or
        // "10". Renaming those objects breaks every lookup here and in SetComboText.
        Transform numberAttachPivot = transform.FindChild("number");
        Transform singleNumber = numberAttachPivot.FindChild("number_1");
        Transform doubleNumber = numberAttachPivot.FindChild("number_10");

        // 1자리 숫자가 기본
        singleNumber.gameObject.SetActive(true);
        doubleNumber.gameObject.SetActive(false);
        
        singleNumber.FindChild("1").GetComponent<UISprite>().spriteName = NUMBER_PREFIX + "0";

        guageFront.fillAmount = 0;

        combo3Master = ZZDataContainer.Instance.battleComboList.FindAll(
            delegate(ZZData_BattleCombo x)
            {
                return x.BattleType == Singleton<GlobalDataManager>.Instance.CurrentQuestCategory
                    && x.ComboCount == 3;
            });

        combo6Master = ZZDataContainer.Instance.battleComboList.FindAll(
            delegate(ZZData_BattleCombo x)
            {
                return x.BattleType == Singleton<GlobalDataManager>.Instance.CurrentQuestCategory
                    && x.ComboCount == 6;
            });

        combo9Master = ZZDataContainer.Instance.battleComboList.FindAll(
            delegate(ZZData_BattleCombo x)
            {
                return x.BattleType == Singleton<GlobalDataManager>.Instance.CurrentQuestCategory
                    && x.ComboCount == 9;
            });
    }

    /// <summary>
    /// Restarts the slide-in tween from its first frame, then fades the gauge in after 0.5 seconds
    /// of real time.
    /// </summary>
    public void Show()
    {
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);

        twPos.ResetToBeginningCustom();
        twPos.PlayForward();

        StartCoroutine(RealTimeDelaySendMessage(0.5f, "InvokeShowComboGaugeBar"));
    }

    public void InvokeShowComboGaugeBar()
    {
        comboGaugePanel.PlayForward();
    }

    public void Hide()
    {
        // Returns early when inactive, because Unity cannot start a coroutine on an inactive
        // GameObject.
        if (!gameObject.activeSelf)
            return;

        // The gauge fades out first, and the slide-out waits 0.5 seconds so that the fade can be
        // seen.
        comboGaugePanel.PlayReverse();

        // 지연되는 이유는 COMBO 게이지가 줄어드는 것을 모션을 보여주기 위해서
        StartCoroutine(RealTimeDelaySendMessage(0.5f, "InvokeHide"));
    }

    void InvokeHide()
    {
        // Before sliding out, the number is refreshed from the stage's current combo. The gauge is
        // emptied only when that combo is 0.
        SetComboText(Singleton<GameManager>.Instance.ZZSceneStage.GetCurrentCombo());

        if (Singleton<GameManager>.Instance.ZZSceneStage.GetCurrentCombo() == 0)
            guageFront.fillAmount = 0;
        twPos.PlayReverse();
    }

    /// <summary>
    /// Values above 9 use the two-digit layout, and anything above 99 is clamped to 99. For 27: 27
    /// % 10 gives 7, and (27 - 7) / 10 gives 2, so the sprites are quiz_rush_7 and quiz_rush_2.
    /// </summary>
    private void SetComboText(int combo)
    {
        Transform numberAttachPivot = transform.FindChild("number");
        Transform singleNumber = numberAttachPivot.FindChild("number_1");
        Transform doubleNumber = numberAttachPivot.FindChild("number_10");

        if (combo > 9)
        {
            singleNumber.gameObject.SetActive(false);
            doubleNumber.gameObject.SetActive(true);

            if (combo > 99)
                combo = 99;

            int singleResult = combo % 10;
            int doubleResult = (combo - singleResult) / 10;

            UISprite singleSprite = doubleNumber.FindChild("1").GetComponent<UISprite>();
            singleSprite.spriteName = NUMBER_PREFIX + singleResult;
            // Switching to Free and calling MakePixelPerfect sets the sprite to its native size.
            // Switching back to BasedOnHeight and setting the height then scales the width to keep
            // that digit's own proportions.
            singleSprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
            singleSprite.MakePixelPerfect();
            singleSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
            singleSprite.height = 32;

            UISprite doubleSprite = doubleNumber.FindChild("10").GetComponent<UISprite>();
            doubleSprite.spriteName = NUMBER_PREFIX + doubleResult;
            doubleSprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
            doubleSprite.MakePixelPerfect();
            doubleSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
            doubleSprite.height = 32;
        }
        else
        {
            singleNumber.gameObject.SetActive(true);
            doubleNumber.gameObject.SetActive(false);

            UISprite singleSprite = singleNumber.FindChild("1").GetComponent<UISprite>();
            singleSprite.spriteName = NUMBER_PREFIX + combo;
            singleSprite.keepAspectRatio = UIWidget.AspectRatioSource.Free;
            singleSprite.MakePixelPerfect();
            singleSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
            singleSprite.height = 35;
        }
    }

    /// <summary>
    /// Resets the display after a combo break: it shows 0, pulses the number, hides the pips and
    /// the chain icon, turns the three tier icons to "_off", and puts their transforms back in
    /// place. The combo6 and combo9 alpha is left as it is.
    /// </summary>
    public void ClearCombo()
    {
        SetComboText(0);

        Transform numberAttachPivot = transform.FindChild("number");
        Transform singleNumber = numberAttachPivot.FindChild("number_1");
        Transform doubleNumber = numberAttachPivot.FindChild("number_10");

        HOTween.To(numberAttachPivot, 0.2f, new TweenParms()
                   .Prop("localScale", Vector3.one * 1.5f)
                   .Ease(EaseType.EaseOutExpo));
        HOTween.To(numberAttachPivot, 0.2f, new TweenParms()
                   .Prop("localScale", Vector3.one)
                   .Ease(EaseType.EaseInExpo)
                   .Delay(0.2f));

        // The gauge now shows the attack bonus stack as a fraction. A stack of 30 gives a fill of
        // 0.3.
        float value = Singleton<PlayerController>.Instance.GetAttackBonusStack() * 0.01f;
        HOTween.To(guageFront, 0.2f, new TweenParms()
                   .Prop("fillAmount", value)
                   .Ease(EaseType.EaseOutQuad));

        // gaugeRoot must have at least MAX_COMBO children, or GetChild throws.
        for (int i = 0; i < MAX_COMBO; i++)
        {
            if (gaugeRoot.GetChild(i).gameObject.activeSelf)
                gaugeRoot.GetChild(i).gameObject.SetActive(false);
        }

        chainIcon.SetActive(false);

        // combo icon clear
        IconSetting(combo3, combo3Master, false);
        IconSetting(combo6, combo6Master, false);
        IconSetting(combo9, combo9Master, false);

        combo3.transform.localScale = Vector3.one;
        combo3.transform.localPosition = Vector3.zero;
        combo6.transform.localScale = Vector3.one;
        combo6.transform.localPosition = Vector3.zero;
        combo9.transform.localScale = Vector3.one;
        combo9.transform.localPosition = Vector3.zero;

        attackBonusIcon.SetActive(false);
    }

    /// <summary>
    /// Chooses the icon by scanning every row. Any row that is not ATTACK sets the type, so the
    /// last such row wins. With rows ATTACK and HEAL the result is ui_icon_heal plus "_on" or
    /// "_off". With all ATTACK rows it is the attack icon. A null or empty list leaves the sprite
    /// unchanged.
    /// </summary>
    private void IconSetting(UISprite sprite, List<ZZData_BattleCombo> masterlist, bool bEnable)
    {
        if ((masterlist != null) && (masterlist.Count > 0))
        {
            COMBO_EFFECT_TYPE effectType = COMBO_EFFECT_TYPE.ATTACK;
            foreach (ZZData_BattleCombo comboData in masterlist)
            {
                if (comboData.EffectType != (int)COMBO_EFFECT_TYPE.ATTACK)
                    effectType = (COMBO_EFFECT_TYPE)comboData.EffectType;
            }

            string strPostFix = string.Empty;

            if (bEnable)
                strPostFix = "_on";
            else
                strPostFix = "_off";

            switch (effectType)
            {
                case COMBO_EFFECT_TYPE.ATTACK:
                    sprite.spriteName = COMBO_ATTACK_ICON + strPostFix;
                    break;
                case COMBO_EFFECT_TYPE.COOLTIME:
                    sprite.spriteName = COMBO_COOLTIME_ICON + strPostFix;
                    break;
                case COMBO_EFFECT_TYPE.HEAL:
                    sprite.spriteName = COMBO_HEAL_ICON + strPostFix;
                    break;
            }
        }
    }

    /// <summary>
    /// Called with each new combo count. It updates the number and the chain icon, animates the
    /// gauge and pips, fires a tier effect when the count is exactly 3, 6 or 9, and schedules the
    /// gauge fade-out.
    /// </summary>
    public void PlayComboAnimation(int combo)
    {
        SetComboText(combo);

        // The chain icon appears from the second hit.
        if (combo > 1)
        {
            if (!chainIcon.activeSelf)
                chainIcon.SetActive(true);
        }

        #region 콤보 숫자 애니메이션

        Transform numberAttachPivot = transform.FindChild("number");
        Transform singleNumber = numberAttachPivot.FindChild("number_1");
        Transform doubleNumber = numberAttachPivot.FindChild("number_10");

        HOTween.To(numberAttachPivot, 0.2f, new TweenParms()
                   .Prop("localScale", Vector3.one * 1.5f)
                   .Ease(EaseType.EaseOutExpo));
        // The 0.2-second delay starts the shrink when the grow ends, so the number pulses to 1.5x
        // and back over 0.4 seconds.
        HOTween.To(numberAttachPivot, 0.2f, new TweenParms()
                   .Prop("localScale", Vector3.one)
                   .Ease(EaseType.EaseInExpo)
                   .Delay(0.2f));

        #endregion

        #region 콤보 게이지 채우기

        // A fill of combo / 9 makes 9 hits fill the gauge. For example, 4 hits gives about 0.444.
        float value = combo / 9f;
        HOTween.To(guageFront, 0.2f, new TweenParms()
                   .Prop("fillAmount", value)
                   .Ease(EaseType.EaseOutQuad));

        int effectMax = Mathf.Min(combo, MAX_COMBO);

        for (int i = 0; i < effectMax; i++)
        {
            // Only pips that are not yet active get their scale-in tween, so earlier pips do not
            // replay it on later hits.
            if (!gaugeRoot.GetChild(i).gameObject.activeSelf)
            {
                gaugeRoot.GetChild(i).gameObject.SetActive(true);

                TweenScale tw = gaugeRoot.GetChild(i).GetComponent<TweenScale>();
                tw.ResetToBeginningCustom();
                tw.PlayForward();
            }
        }

        #endregion

        #region 콤보 효과
        // Tiers match exact counts only, so 12 or 18 trigger nothing. Tier 3 has no alpha gate, so
        // it fires each time the combo passes through 3.
        switch (combo)
        {
            case 3: //콤보 3
                IconSetting(combo3, combo3Master, true);

                HOTween.To(combo3.transform, 0.2f, new TweenParms()
                           .Prop("localScale", Vector3.one * 3)
                           .Ease(EaseType.Linear));
                HOTween.To(combo3.transform, 0.2f, new TweenParms()
                           .Prop("localScale", Vector3.one)
                           .Ease(EaseType.Linear)
                           .Delay(0.2f));
                ComboApply(combo3Master, combo3.transform);
                break;
            case 6: //콤보 6
                if (Mathf.RoundToInt(combo6.alpha) > 0)
                {
                    IconSetting(combo6, combo6Master, true);

                    // Both properties in one TweenParms animate together. The icon grows to 3x and
                    // rises 50 units while a separate 0.5-second tween fades it out.
                    HOTween.To(combo6.transform, 0.2f, new TweenParms()
                               .Prop("localScale", Vector3.one * 3)
                               .Ease(EaseType.Linear)
                               .Prop("localPosition", Vector3.up * 50)
                               .Ease(EaseType.Linear));
                    HOTween.To(combo6, 0.5f, new TweenParms()
                               .Prop("alpha", 0f)
                               .Ease(EaseType.EaseInCubic));
                    ComboApply(combo6Master, combo6.transform);
                }
                break;
            case 9: //콤보 9
                if (Mathf.RoundToInt(combo9.alpha) > 0)
                {
                    IconSetting(combo9, combo9Master, true);
                    ComboApply(combo9Master, combo9.transform);
                    HOTween.To(combo9.transform, 0.2f, new TweenParms()
                               .Prop("localScale", Vector3.one * 3)
                               .Ease(EaseType.Linear)
                               .Prop("localPosition", Vector3.up * 50)
                               .Ease(EaseType.Linear));
                    HOTween.To(combo9, 0.5f, new TweenParms()
                               .Prop("alpha", 0f)
                               .Ease(EaseType.EaseInCubic));
                }
                break;
        }
        #endregion

        // HIDE
        if (gameObject.activeSelf)
            StartCoroutine(RealTimeDelaySendMessage(1.2f, "InvokeComboGaugebarHide"));
    }

    /// <summary>
    /// Plays the clap sound once, then applies every row. ATTACK rows add EffectRate to the
    /// player's attack bonus stack. COOLTIME and HEAL rows each drop an item worth EffectRate at
    /// target. If any attack row applied, the bonus icon shows the new total, for example "20%UP".
    /// </summary>
    private void ComboApply(List<ZZData_BattleCombo> master, Transform target)
    {
        Singleton<SoundManager>.Instance.PlayEffect("Ingame/quiz_clap", true, 1f);

        bool bSet = false;
        foreach (ZZData_BattleCombo data in master)
        {
            switch (data.EffectType)
            {
                case (int)COMBO_EFFECT_TYPE.ATTACK:
                    Singleton<PlayerController>.Instance.AddAttackBonusStack(data.EffectRate);
                    bSet = true;
                    break;
                case (int)COMBO_EFFECT_TYPE.COOLTIME:
                    DropItem(COMBO_EFFECT_TYPE.COOLTIME, target, data.EffectRate);
                    break;
                case (int)COMBO_EFFECT_TYPE.HEAL:
                    DropItem(COMBO_EFFECT_TYPE.HEAL, target, data.EffectRate);
                    break;
            }
        }

        if (bSet)
        {
            if (!attackBonusIcon.activeSelf)
                attackBonusIcon.SetActive(true);

            attackBonusLabel.text = Singleton<PlayerController>.Instance.GetAttackBonusStack() + "%UP";
            HOTween.To(attackBonusIcon.transform, 0.2f, new TweenParms()
               .Prop("localScale", Vector3.one * 3)
               .Ease(EaseType.Linear));

            HOTween.To(attackBonusIcon.transform, 0.2f, new TweenParms()
               .Prop("localScale", Vector3.one)
               .Ease(EaseType.Linear));
        }
    }

    /// <summary>
    /// Maps the effect to a resource under "Ingame/". The UI position of target becomes a viewport
    /// point through the NGUI camera, and then a world point through the 3D camera. Depth is fixed
    /// at z -500. The spawned item is parented to the drop-item root and given value as its
    /// itemValue.
    /// </summary>
    private void DropItem(COMBO_EFFECT_TYPE effecttype, Transform target, int value)
    {
        string itemName = string.Empty;

        switch (effecttype)
        {
            case COMBO_EFFECT_TYPE.ATTACK:				
                break;
            case COMBO_EFFECT_TYPE.COOLTIME:
                itemName = "GameItem - CoolTime";
                break;
            case COMBO_EFFECT_TYPE.HEAL:
                itemName = "GameItem - Life";
                break;
        }

        Camera target3dCamera = NGUITools.FindCameraForLayer((1 << LayerMask.NameToLayer("Default")));

        Camera nguiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
        Vector3 point = target3dCamera.ViewportToWorldPoint(nguiCamera.WorldToViewportPoint(target.position));
        point.z = -500;

        Transform pointTransform = Singleton<GameManager>.Instance.SystemPointTransform.FindChild("QuizComboWorldPoint");

        GameObject droItem = Singleton<IngameResourceManager>.Instance.SpawnDirectFromResource("Ingame/" + itemName).gameObject;
        droItem.transform.parent = Singleton<GameManager>.Instance.dropItemRootTransform;
        droItem.name = itemName;
        droItem.transform.position = point;
        droItem.GetComponent<DRATETEC_GameItem>().itemValue = value;
    }

    /// <summary>
    /// Counts NGUI RealTime.deltaTime, so delays still elapse when the game's time scale is 0.
    /// SendMessage looks the method up by name on this GameObject, which lets it call private
    /// methods such as InvokeHide. Renaming one breaks the call without a compile error.
    /// </summary>
    IEnumerator RealTimeDelaySendMessage(float targetTime, string func)
    {
        float curTime = 0f;
        while (curTime < targetTime)
        {
            curTime += RealTime.deltaTime;
            yield return null;
        }
        SendMessage(func);
    }

    void InvokeComboGaugebarHide()
    {
        comboGaugePanel.PlayReverse();
    }

    #region ANIMATION

    /// <summary>
    /// Does nothing while the panel is inactive. Otherwise it adds a prefab child under the number,
    /// which is destroyed after 0.5 seconds, and spawns a spark effect at the quiz combo world
    /// point, which is despawned after 0.5 seconds.
    /// </summary>
    public void ShootCorrectEffect()
    {
        if (gameObject.activeSelf)
        {
            Transform numberAttachPivot = transform.FindChild("number");
            GameObject go = NGUITools.AddChild(numberAttachPivot.gameObject, shootEffectSpritePrefab);

            Transform shootEffect = Singleton<IngameResourceManager>.Instance.SpawnDirectFromResource("Effect/quiz_sparks");
            shootEffect.transform.position = Singleton<GameManager>.Instance.SystemPointTransform.FindChild("QuizComboWorldPoint").position;
            Singleton<IngameResourceManager>.Instance.DespawnByTime(shootEffect, 0.5f);

            StartCoroutine(Singleton<GameManager>.Instance.AutoDestroy(go, 0.5f));
        }
    }
    #endregion
}
