/*
 * Runs the player side of a quiz battle: it reads party and HP state from the BattleDataController
 * singleton, applies damage and healing to that shared HP, and shows the result on the HP bar,
 * label and character portraits through short HOTween tweens. InitController must run first,
 * because it caches max HP, finds the HP label, sums the equip-skill modifiers and starts the
 * HP-bar shake loop. A quiz answer starts one shooting coroutine per slot, staggered by slot, and
 * an active skill runs as a coroutine that shows a cut-in and then either fires a bullet pattern
 * or applies a timed buff that it removes later. Enemy body and bullet damage is scaled by the
 * stage rage value and reduced by equip-skill and buff rates capped at 100%, then passed to
 * Damaged, which handles the half-HP heal trigger, the tutorial HP floor and game over.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Holoville.HOTween;

/// <summary>
/// A singleton component; other scripts reach it as Singleton&lt;PlayerController&gt;.Instance, and
/// MonsterKill uses the same path to reach itself.
/// </summary>
public class PlayerController : Singleton<PlayerController>
{
    /// <summary>
    /// Portrait widgets indexed by equipped-character slot. Several loops address slots 0 to 2
    /// directly and others go up to EquipCharacters.Count, so the array needs at least three
    /// entries and at least as many as there are equipped characters.
    /// </summary>
    public ZZVRP_CharacterPortrait[] uiCharacterList;
    /// <summary>
    /// Its Value is tweened to CurrentHPRatio in UpdatePlayerHealth.
    /// </summary>
    public tk2dUIProgressBar playerHpBar;
    /// <summary>
    /// Its Value is tweened to attackBonusStack / 100, so a full stack of 100 fills the bar.
    /// </summary>
    public tk2dUIProgressBar attackBonusStackBar;



    tk2dTextMesh hpLabel;
    public CutinController cutinController;

    /// <summary>
    /// Tweened toward CurrentHP. UpdatePlayerHealthAnimation reads it on each tween update, so the
    /// HP label rolls toward the new value over 0.2 s instead of jumping.
    /// </summary>
    public float animationHP = 0f;

	/// <summary>
	/// Copy of MaxHP, refreshed in InitController and UpdatePlayerHealth. It is the divisor for the
	/// shake strength in Damaged and for the gauge tint.
	/// </summary>
	int maxHpForCache;

    /// <summary>
    /// Each entry is a turn-limited attack bonus that lasts for two calls of
    /// AttackBonusUsedByTurnBase.
    /// </summary>
    List<TURNBASE_ITEM> attackBonusItem = new List<TURNBASE_ITEM>();

    //장착 스킬 기능 적용.
    private float monsterBodyAttackDamageReduceRate;
    /// <summary>
    /// Equip-skill fractions set once in InitController. The bullet rate applies only to bullets
    /// from NORMAL enemies, while the body-contact rate above it applies to every body contact.
    /// </summary>
    private float monsterBulletAttackDamageReduceRate;
    private float supportItemDropUpRate;
    private int monsterKillHpHeal;
    /// <summary>
    /// Counts how many times HP has dropped below half. Damaged schedules the half-HP heal only
    /// while this is still zero.
    /// </summary>
    private float halfHpHealActiveCount; 
    /// <summary>
    /// Charges that UseIncorrectComboContinue spends; IsIncorrectComboContinue reports true while
    /// any remain.
    /// </summary>
    private int incorrectComboContinueCount;

    //버프 계산
    private ObscuredFloat buffDamageReduceByNormal = 0f;
    /// <summary>
    /// Damage reduction from active buffs, held as fractions (percent * 0.01). BuffActivate adds to
    /// these and BuffDeActivate subtracts the same amount, so overlapping buffs stack.
    /// </summary>
    private ObscuredFloat buffDamageReduceByBoss = 0f;

    //무적모드
    private ObscuredBool bInvencibleMode = false; 
    

    /// <summary>
    /// Tinted from white toward red by UpdatePlayerHealthAnimation as HP falls.
    /// </summary>
    public tk2dSlicedSprite hpGaugeBarSprite;

    /// <summary>
    /// Adds nothing beyond the base singleton setup.
    /// </summary>
    protected override void OnAwake()
    {
        base.OnAwake();
    }


    /// <summary>
    /// Attack bonus gauge, clamped to at most 100 by AddAttackBonusStack.
    /// </summary>
    private int attackBonusStack = 0;


    /// <summary>
    /// Reset when ShootCharacterBullet starts a volley and incremented by AddBulletHit, so it
    /// counts hits for the current turn only.
    /// </summary>
    private int currentTurnBulletHitCount = 0;
    public int GetAttackBonusStack()
    {
        return attackBonusStack;
    }

    /// <summary>
    /// Adds to the stack and clamps it at 100. For example, 90 + 25 gives 115, which becomes 100,
    /// and the bar tweens to 1.0.
    /// </summary>
    public void AddAttackBonusStack(int bonus)
    {
        attackBonusStack += bonus;

        if ( attackBonusStack > 100 )
        {
            attackBonusStack = 100;
        }

        UpdateAttackBonusGuageBar();
    }

    /// <summary>
    /// Tweens the bonus bar to stack / 100 over 0.2 s. It also tweens animationHP to the current
    /// HP, with no update callback attached here.
    /// </summary>
    public void UpdateAttackBonusGuageBar()
    {
		float _endValue = (float)attackBonusStack / 100f;
        HOTween.To(attackBonusStackBar, 0.2f, new TweenParms().Prop("Value", _endValue).Ease(EaseType.EaseOutCirc));
        HOTween.To(this, 0.2f, new TweenParms().Prop("animationHP", (float)Singleton<BattleDataController>.Instance.CurrentHP).Ease(EaseType.Linear));
    }

    public void ClearAttackBonusStack()
    {
        attackBonusStack = 0;
        UpdateAttackBonusGuageBar();
    }


    /// <summary>
    /// Sums the values of all active turn-based bonuses. An empty list gives 0.
    /// </summary>
    public float GetAttackBonusByTurnBase()
    {
        float bonus = 0f;

        attackBonusItem.ForEach((TURNBASE_ITEM x) =>
        {
            bonus += x.value;
        }
        );

        Debug.Log("attackbonus : " + bonus);

        return bonus;
    }

    /// <summary>
    /// Each call adds a separate entry with two turns left, so adding the same value twice doubles
    /// the bonus for those turns.
    /// </summary>
    public void AddAttackBonusByTurnBase(float bonus)
    {
        TURNBASE_ITEM item = new TURNBASE_ITEM();
        item.remainTurn = 2;
        item.value = bonus;
        attackBonusItem.Add(item);
    }

    /// <summary>
    /// Counts down every entry by one turn. An entry added just before the first call goes from 2
    /// to 1 and survives, then is removed on the second call. Expired entries are collected first
    /// because removing from a List inside its own foreach throws InvalidOperationException.
    /// </summary>
    public void AttackBonusUsedByTurnBase()
    {
        List<TURNBASE_ITEM> removeItems = new List<TURNBASE_ITEM>();

        foreach (TURNBASE_ITEM item in attackBonusItem)
        {
            item.remainTurn -= 1;

            if (item.remainTurn == 0)
            {
                removeItems.Add(item);
            }
        }

        foreach (TURNBASE_ITEM item in removeItems)
        {
            attackBonusItem.Remove(item);
        }
    }

    /// <summary>
    /// Endless loop. While the HP ratio is at or below half, time accumulates, and every 2 s the
    /// bar shakes for 1 s. Above half the timer pauses rather than resets. The loop ends only when
    /// coroutines are stopped, as in AllCoroutineStop.
    /// </summary>
    IEnumerator ShakeHpBar()
    {
        float curTime = 0f;

        while (true)
        {
            if (Singleton<BattleDataController>.Instance.CurrentHPRatio <= 0.5f)
            {
                curTime += Time.deltaTime;
                if (curTime > 2f)
                {
                    HOTween.Shake(playerHpBar.transform, 1f, new TweenParms().Prop("localPosition", playerHpBar.transform.localPosition + Vector3.up * 10f), 0.01f, 0.01f);
                    curTime = 0f;
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Sets up each portrait with a 1-based slot number and applies that character's equip skills.
    /// It then caches max HP, shows the label as max/max, starts animationHP at max, and sums the
    /// party's equip-skill rates into the modifier fields.
    /// </summary>
    public void InitController()
    {
        for (int i = 0; i < Singleton<BattleDataController>.Instance.EquipCharacters.Count; i++)
        {
            uiCharacterList[i].InitCharacterPortrait(i + 1, Singleton<BattleDataController>.Instance.EquipCharacters[i]);
            Singleton<BattleDataController>.Instance.EquipCharacters[i].EquipSkillApply();
        }

        // The HP bar must have a child with this exact name; otherwise the lookup yields null and
        // the label access fails.
        hpLabel = playerHpBar.transform.FindChild("Label - HP").GetComponent<tk2dTextMesh> ();

		maxHpForCache = Singleton<BattleDataController>.Instance.MaxHP;
        hpLabel.text = maxHpForCache.ToString() + "/" + maxHpForCache.ToString();
        animationHP = (float)maxHpForCache;

        monsterBodyAttackDamageReduceRate = EquipSkillHelper.GetReduceDamageRateByMonsterBody(Singleton<BattleDataController>.Instance.EquipCharacters);
        monsterBulletAttackDamageReduceRate = EquipSkillHelper.GetReduceDamageRateByMonsterBullet(Singleton<BattleDataController>.Instance.EquipCharacters);
        supportItemDropUpRate = EquipSkillHelper.GetDropItemRateUpItem(Singleton<BattleDataController>.Instance.EquipCharacters);
        monsterKillHpHeal = EquipSkillHelper.GetMonsterKillHeal(Singleton<BattleDataController>.Instance.EquipCharacters);
        incorrectComboContinueCount = EquipSkillHelper.GetIncorrectComboContinue(Singleton<BattleDataController>.Instance.EquipCharacters);

        // Brings the portraits' skill-turn display in line with each character's current cooldown.
        UpdateActiveSkillTurn();

        StartCoroutine(ShakeHpBar());
    }

    /// <summary>
    /// Heals a fixed amount per kill when equip skills grant one; Heal itself does nothing once the
    /// game is over.
    /// </summary>
    public void MonsterKill()
    {
        if (monsterKillHpHeal > 0)
        {
            Singleton<PlayerController>.Instance.Heal(monsterKillHpHeal);
        }
    }

    public float GetItemDropUp()
    {
        return supportItemDropUpRate;
    }

    /// <summary>
    /// Spends one charge. Nothing here stops the count from going below zero, but
    /// IsIncorrectComboContinue treats any value of zero or less as no charge.
    /// </summary>
    public void UseIncorrectComboContinue()
    {
        incorrectComboContinueCount--;
    }
    public bool IsIncorrectComboContinue()
    {
        if (incorrectComboContinueCount > 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// chaIndex is 1-based. Setting the current requirement equal to the full requirement leaves
    /// zero turns remaining, so UpdateActiveSkillTurn enables that portrait's skill.
    /// </summary>
    public void ForceActiveSkillOn(int chaIndex)
    {
        Debug.Log("ForceActiveSkillOn");

        Singleton<BattleDataController>.Instance.EquipCharacters[chaIndex - 1].Cha_CurrentActSkillReq = Singleton<BattleDataController>.Instance.EquipCharacters[chaIndex - 1].Cha_ActSkillReq;

        UpdateActiveSkillTurn();
    }

    /// <summary>
    /// Remaining turns are requirement minus progress. For example, requirement 5 and progress 3
    /// leave 2 turns and disable the skill; progress 5 leaves 0 and enables it. Portraits are
    /// matched to characters by list order.
    /// </summary>
    public void UpdateActiveSkillTurn()
    {
        int listIndex = 0;

        foreach (ZZDP_Character character in Singleton<BattleDataController>.Instance.EquipCharacters)
        {
            ZZVRP_CharacterPortrait portrait = uiCharacterList[listIndex];
            listIndex++;

            int remainTurn = character.Cha_ActSkillReq - character.Cha_CurrentActSkillReq;
            int maxTurn = character.Cha_ActSkillReq;

            if (remainTurn == 0)
            {
                portrait.EnableActiveSkill(true);
            }
            else
            {
                portrait.EnableActiveSkill(false);
            }

            portrait.UpdateSkillTurn(remainTurn, maxTurn);
        }
    }

    /// <summary>
    /// Stops every coroutine on this component, including the shake loop, pending shots and running
    /// buff timers. A buff coroutine stopped here does not reach BuffDeActivate. The shoot
    /// animation is then turned off on three slots.
    /// </summary>
    public void AllCoroutineStop()
    {
        StopAllCoroutines();

        for (int i = 0; i < 3; i++)
        {
            uiCharacterList[i].PlayShootAnimation(i, false);
        }

    }

    public void AddBulletHit()
    {
        currentTurnBulletHitCount++;
    }

    public int GetCurrentTurnBulletHitCount()
    {
        return currentTurnBulletHitCount;
    }

    /// <summary>
    /// An answer of 1 maps to "o" and 0 maps to "x"; any other value leaves an empty string, which
    /// ShootCharacterDelay treats like "o". The shot count is reset, then each of the first three
    /// slots that is not null gets its own parameter table and a delayed shot coroutine. The list
    /// must have at least three entries.
    /// </summary>
    public void ShootCharacterBullet(int isSelectAnswer)
    {
        BattleDataController instance = Singleton<BattleDataController>.Instance;
        Hashtable parameter = new Hashtable();

        string ox = string.Empty;

        if (isSelectAnswer == 1)
        {
            ox = "o";

        }
        else if (isSelectAnswer == 0)
        {
            ox =  "x";
        }

        currentTurnBulletHitCount = 0;

        List<ZZDP_Character> ownChracterList = Singleton<BattleDataController>.Instance.EquipCharacters;

        for (int index = 0; index < 3; index++)
        {
            if (ownChracterList[index] == null)
            {
                continue;
            }

            ZZDP_Character dpCharacter = ownChracterList[index];

            // Each slot needs a new table because the coroutine started for it keeps this
            // reference until it fires.
            parameter = new Hashtable();
            parameter.Add("characterIndex", index);
            List<Hashtable> _skillList = dpCharacter.GetNormalSkillHashTable();
            parameter.Add("skillList", _skillList);
            parameter.Add("tanProperty", instance.EquipCharacters[index].Cha_ElementType);

            Enemy boss = Singleton<GameManager>.Instance.enemiesManager.GetCurrentBoss();
            if (boss != null)
            {
                // Identifies the boss by the hash code of its enemy data; -1 means no boss.
                parameter.Add("bossEnemy", (int)boss.GetEnemyData().GetHashCode());
            }
            else
            {
                parameter.Add("bossEnemy", (int)-1);
            }

            StartCoroutine(ShootCharacterDelay(ox, parameter, index));
        }


    }

    /// <summary>
    /// Staggers the party's shots. After a correct answer, slots fire in the order 0, 1, 2; after a
    /// wrong one, delayIndex = 2 - index reverses the order. For example, with PlayerAttackDelay
    /// 0.2 and a wrong answer, slot 0 waits 0.4 s. The trail appears at the combo point at once,
    /// flies to the portrait over 0.6 s and despawns when it arrives.
    /// </summary>
    IEnumerator ShootCharacterDelay(string selectAnswer, Hashtable parameter, int index)
    {
        var stageData = Singleton<GameManager>.Instance.ZZSceneStage.ZZSceneStageData;
        var delayIndex = index;

        if (selectAnswer.Equals("x"))
        {
            delayIndex = 2 - index;
        }
        else
        {
            delayIndex = index;
        }

        var effectPoint = Singleton<GameManager>.Instance.SystemPointTransform.FindChild("QuizComboWorldPoint");

        Transform ob = Singleton<IngameResourceManager>.Instance.SpawnDirectFromResource("Effect/trail_21");
        ob.position = effectPoint.position;
        // Slot 0 with a correct answer waits zero seconds, so the first shot is not delayed.
        yield return new WaitForSeconds(stageData.PlayerAttackDelay * (delayIndex));

        HOTween.To(ob, 0.6f, new TweenParms().Prop("position", uiCharacterList[index].transform.position + new Vector3(0, 0, -10)).Ease(EaseType.EaseInBack).OnComplete(
            () =>
            {
                Singleton<IngameResourceManager>.Instance.Despawn(ob);
            }));

        Singleton<GameManager>.Instance.quizComboPanel.ShootCorrectEffect();

        yield return new WaitForSeconds(0.3f);

        // Checked after the 0.3 s wait, so a game over during the stagger cancels the shot.
        if (Singleton<GameManager>.Instance.ZZSceneStage.IsGameOver())
        {
            yield break;
        }

        // Animation ids 1 to 3 follow firing order rather than slot number.
        uiCharacterList[index].PlayShootAnimation(delayIndex + 1, true);

        Singleton<SoundManager>.Instance.PlayEffect("Ingame/cha_turn");

        Singleton<GameManager>.Instance.bulletManager.ShootCharacter(parameter);

        // Keeps the shoot animation running for as long as the skill list takes to play.
        float time = ProjectCUtil.GetShootSkillTime((List<Hashtable>)parameter["skillList"]);

        yield return new WaitForSeconds(time);

        uiCharacterList[index].PlayShootAnimation(delayIndex + 1, false);
    }

    /// <summary>
    /// Scales the portrait up by 0.15 over 0.1 s and back down, then snaps it to exactly one to
    /// remove rounding drift. Dividing by timeScale makes the timing follow real time, not game
    /// time. The portrait is found by the object name plus the index.
    /// </summary>
    IEnumerator ShootCharacterScaleUp(int index)
    {
        float animationTime = 0.1f;
        float scaleValue = 0.15f;

        GameObject go = GameObject.Find("Button - PortraitBG_0" + index);

        float _time = 0f;

        while (_time < animationTime)
        {
            _time += Time.deltaTime / Time.timeScale;
            go.transform.localScale += new Vector3((scaleValue * Time.deltaTime / Time.timeScale) / animationTime, (scaleValue * Time.deltaTime / Time.timeScale) / animationTime, 0f);
            yield return null;
        }

        _time = 0f;

        while (_time < animationTime)
        {
            _time += Time.deltaTime / Time.timeScale;
            go.transform.localScale += new Vector3(-(scaleValue * Time.deltaTime / Time.timeScale) / animationTime, -(scaleValue * Time.deltaTime / Time.timeScale) / animationTime, 0f);
            yield return null;
        }

        go.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Returns false without doing anything when the cut-in controller is not ready, no enemy
    /// exists, or a boss quiz is running. True means only that a coroutine started; that coroutine
    /// still exits if the character cannot use its skill.
    /// </summary>
    public bool OnClickCharacterActiveSkill(ZZDP_Character character)
    {
        if (!cutinController.IsActiveSkillEnable() || !Singleton<GameManager>.Instance.enemiesManager.IsExistEnemy() || Singleton<GameManager>.Instance.bossQuizController.IsBossQuizING())
        {
            return false;
        }

        if (character.ActiveSkill.Category == ZZGameDefine.SkillCategory.Active_Buff)
        {
            StartCoroutine(CoroutineActiveBuffSkillProcess(character));
        }
        else
        {
            StartCoroutine(CoroutineActiveSkillProcess(character));
        }

        return true;

    }

    /// <summary>
    /// The character must be in EquipCharacters, because its index selects the portrait. The
    /// cooldown is reset and the portraits refreshed before the one-second wait, so the skill
    /// button is already disabled during the cut-in. RealTime keeps that wait independent of
    /// timeScale. Animation id 5 marks active-skill shooting and is held for the skill's shoot
    /// time.
    /// </summary>
    IEnumerator CoroutineActiveSkillProcess(ZZDP_Character character)
    {
        var dpCharacter = character;

        int _chrIndex = Singleton<BattleDataController>.Instance.EquipCharacters.FindIndex(x => x == character);

        if (!dpCharacter.IsUseActiveSkill())
        {
            yield break;
        }

        Hashtable parameter = new Hashtable();
        parameter.Add("characterIndex", _chrIndex);

        List<Hashtable> skillList = dpCharacter.GetActiveSkillHashTable();

        parameter.Add("skillList", skillList);
        parameter.Add("is_active_skill", true);

        Enemy boss = Singleton<GameManager>.Instance.enemiesManager.GetCurrentBoss();

        if (boss == null)
        {
            parameter.Add("bossEnemy", (int)-1);
        }
        else
        {
            parameter.Add("bossEnemy", (int)boss.GetEnemyData().GetHashCode());
        }

        float shootTime = ProjectCUtil.GetShootSkillTime(skillList);

        cutinController.ShowCutin(character);

        dpCharacter.ResetActiveSkillCoolTime();

        UpdateActiveSkillTurn();

        float time = 0f;

        while (time < 1f)
        {
            time += RealTime.deltaTime;
            yield return null;
        }

        //여기에 이펙트를 따로 추가해서 붙인다.
        Transform effect = Singleton<IngameResourceManager>.Instance.SpawnDirectFromResource("Effect/activeSkillAura");

        // The aura is parented under the portrait's "Group - Item" child and despawned after 3 s.
        effect.parent = uiCharacterList[_chrIndex].transform.FindChild("Group - Item");
        effect.localPosition = Vector3.zero;

        Singleton<IngameResourceManager>.Instance.DespawnByTime(effect, 3f);

        uiCharacterList[_chrIndex].PlayShootAnimation(5, true);
        Singleton<GameManager>.Instance.bulletManager.ShootCharacter(parameter);


        yield return new WaitForSeconds(shootTime);

        uiCharacterList[_chrIndex].PlayShootAnimation(5, false);
    }

    /// <summary>
    /// Uses the same opening as the attack skill: a guard, the cut-in, the cooldown reset and a
    /// one-second wait. It then plays the aura for one second, reads the buff type, target scope,
    /// active time in seconds, effect prefab and rate from the skill's parameter table, shows
    /// effects and an icon, applies the buff, waits, and finally removes the buff.
    /// </summary>
    IEnumerator CoroutineActiveBuffSkillProcess(ZZDP_Character character)
    {
        var dpCharacter = character;

        int _chrIndex = Singleton<BattleDataController>.Instance.EquipCharacters.FindIndex(x => x == character);

        if (!dpCharacter.IsUseActiveSkill())
        {
            yield break;
        }

        cutinController.ShowCutin(character);

        dpCharacter.ResetActiveSkillCoolTime();

        UpdateActiveSkillTurn();

        float playTime = 1f;

        float time = 0f;

        while (time < 1f)
        {
            time += RealTime.deltaTime;
            yield return null;
        }

        //여기에 이펙트를 따로 추가해서 붙인다.
        Transform effect = Singleton<IngameResourceManager>.Instance.SpawnDirectFromResource("Effect/activeSkillAura");

        effect.parent = uiCharacterList[_chrIndex].transform.FindChild("Group - Item");
        effect.localPosition = Vector3.zero;

        Singleton<IngameResourceManager>.Instance.DespawnByTime(effect, 3f);

        uiCharacterList[_chrIndex].PlayShootAnimation(5, true);

        yield return new WaitForSeconds(playTime);

        //이펙트 생성.
        Hashtable skillparam = character.ActiveSkill.GetBuffSkillViewParameter();

        ZZGameDefine.ActiveBuffSkillType buffType = (ZZGameDefine.ActiveBuffSkillType)((int)skillparam["buffType"]);
        ZZGameDefine.ActiveBuffSkillApplyType applyType = (ZZGameDefine.ActiveBuffSkillApplyType)((int)skillparam["applyType"]);

        int activeTime = (int)skillparam["activeTime"];

        string effectPrefabName = (string)skillparam["prefab"];


        // ME places the effect on the caster, MAIN on slots 0 to 2, and ALL on every equipped
        // slot. Each effect despawns after 5 s.
        switch (applyType)
        {
            case ZZGameDefine.ActiveBuffSkillApplyType.ME:
                {
                    Transform buffEffect = Singleton<IngameResourceManager>.Instance.Spawn(effectPrefabName);
                    buffEffect.gameObject.layer = LayerMask.NameToLayer("Effect");
                    buffEffect.transform.position = uiCharacterList[_chrIndex].transform.position;
                    Singleton<IngameResourceManager>.Instance.DespawnByTime(buffEffect, 5f);
                }
                break;

            case ZZGameDefine.ActiveBuffSkillApplyType.MAIN:
                {
                    for (int i=0; i<3; i++)
                    {
                        Transform buffEffect = Singleton<IngameResourceManager>.Instance.Spawn(effectPrefabName);
                        buffEffect.transform.position = uiCharacterList[i].transform.position;
                        buffEffect.gameObject.layer = LayerMask.NameToLayer("Effect");
                        Singleton<IngameResourceManager>.Instance.DespawnByTime(buffEffect, 5f);
                    }
                }
                break;

            case ZZGameDefine.ActiveBuffSkillApplyType.ALL:
                {
                    for (int i = 0; i < Singleton<BattleDataController>.Instance.EquipCharacters.Count; i++)
                    {
                        Transform buffEffect = Singleton<IngameResourceManager>.Instance.Spawn(effectPrefabName);
                        buffEffect.transform.position = uiCharacterList[i].transform.position;
                        buffEffect.gameObject.layer = LayerMask.NameToLayer("Effect");
                        Singleton<IngameResourceManager>.Instance.DespawnByTime(buffEffect, 5f);
                    }
                }
                break;
        }

        if ( skillparam == null )
        {
            Debug.LogError("skill param is null");
        }

        uiCharacterList[_chrIndex].PlayShootAnimation(5, false);

        string bufficonPrefabName = string.Empty;

        // Picks the countdown icon prefab. All damage-reduction buffs share one icon, HP_HEAL gets
        // none, and any other type falls back to the attack icon.
        switch (buffType)
        {
            case ZZGameDefine.ActiveBuffSkillType.ATTACK_UP:
                bufficonPrefabName = "UI/BuffAttackUI";
                break;

            case ZZGameDefine.ActiveBuffSkillType.CRITICAL_UP:
                bufficonPrefabName = "UI/BuffCriticalUI";
                break;

            case ZZGameDefine.ActiveBuffSkillType.DAMAGE_REDUCE_BY_NORMAL_ENEMY:
            case ZZGameDefine.ActiveBuffSkillType.DAMAGE_REDUCE_BY_BOSS:
            case ZZGameDefine.ActiveBuffSkillType.DAMAGE_REDUCE_BY_ALL_ENEMY:
                bufficonPrefabName = "UI/BuffDefenceUI";
                break;

            case ZZGameDefine.ActiveBuffSkillType.HP_HEAL:
                bufficonPrefabName = string.Empty;
                break;
            default:
                bufficonPrefabName = "UI/BuffAttackUI";
                break;
        }

        ActiveBuffIcon bufficon = null;

        // Without an icon, bufficon stays null and the timer loop below skips updating its fill.
        if (!string.IsNullOrEmpty(bufficonPrefabName))
        {
            GameObject bufficonObject = Singleton<IngameResourceManager>.Instance.SpawnDirectFromResource(bufficonPrefabName).GetComponent<ActiveBuffIcon>().gameObject;
            bufficon = bufficonObject.GetComponent<ActiveBuffIcon>();
            bufficon.InitActiveBuffIcon(activeTime, uiCharacterList[_chrIndex].gameObject);
        }

        //버프 적용 시작
        float skillRateByPercent = (float)skillparam["rate"];
        // Boosts the percent by the equip power-up fraction; for example, rate 20 with a power-up
        // of 0.5 becomes 30. This same value is passed to BuffDeActivate later, so the removal
        // cancels exactly what was added.
        skillRateByPercent += skillRateByPercent * character.GetActiveSkillPowerUpByEquipSkill();
        BuffActivate(_chrIndex, buffType, skillRateByPercent, applyType);

        float skillTime = 0f;
        // The timer advances only while a quiz is shown or during shoot time, so other phases do
        // not count against the buff. For example, with activeTime 10, after 4 counted seconds the
        // icon fill is 0.6.
        while (skillTime < activeTime)
        {
            yield return null;
            if (Singleton<GameManager>.Instance.ZZSceneStage.IsShowQuizING() || Singleton<GameManager>.Instance.ZZSceneStage.IsShootTime())
            {
                skillTime += Time.deltaTime;
                if (bufficon != null)
                {
                    bufficon.Value = (1f - skillTime / (float)activeTime);
                }
            }
        }

        if (bufficon != null)
        {
            Singleton<IngameResourceManager>.Instance.Despawn(bufficon.transform);
        }

        // Receives the same arguments as the activation, which reverses the earlier additions.
        BuffDeActivate(_chrIndex, buffType, skillRateByPercent, applyType);
    }

    /// <summary>
    /// Attack and critical buffs pass the percent to each targeted character's AddBuff, with ME,
    /// MAIN or ALL choosing the targets. Damage-reduction buffs add percent * 0.01 to the shared
    /// fractions; for example, 30 becomes 0.3. HP_HEAL heals once by the caster's Cha_Hp times
    /// percent / 100, so 800 HP at 30 heals 240. Every type except HP_HEAL also lights the buff
    /// label on the targeted portraits.
    /// </summary>
    void BuffActivate(int chrIndex, ZZGameDefine.ActiveBuffSkillType type, float skillRateByPercent, ZZGameDefine.ActiveBuffSkillApplyType applyType)
    {
        switch (type)
        {
            case ZZGameDefine.ActiveBuffSkillType.ATTACK_UP:
            case ZZGameDefine.ActiveBuffSkillType.CRITICAL_UP:
                {
                    if (applyType == ZZGameDefine.ActiveBuffSkillApplyType.ME)
                    {
                        Singleton<BattleDataController>.Instance.EquipCharacters[chrIndex].AddBuff(type, skillRateByPercent);
                    }
                    else if (applyType == ZZGameDefine.ActiveBuffSkillApplyType.MAIN)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            Singleton<BattleDataController>.Instance.EquipCharacters[i].AddBuff(type, skillRateByPercent);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < Singleton<BattleDataController>.Instance.EquipCharacters.Count; i++)
                        {
                            Singleton<BattleDataController>.Instance.EquipCharacters[i].AddBuff(type, skillRateByPercent);
                        }
                    }
                }
                break;


            case ZZGameDefine.ActiveBuffSkillType.DAMAGE_REDUCE_BY_ALL_ENEMY:
                {
                    buffDamageReduceByBoss += (skillRateByPercent * 0.01f);
                    buffDamageReduceByNormal += (skillRateByPercent * 0.01f);
                }
                break;

            case ZZGameDefine.ActiveBuffSkillType.DAMAGE_REDUCE_BY_NORMAL_ENEMY:
                {
                    buffDamageReduceByNormal += (skillRateByPercent * 0.01f);
                }
                break;

            case ZZGameDefine.ActiveBuffSkillType.DAMAGE_REDUCE_BY_BOSS:
                {
                    buffDamageReduceByBoss += (skillRateByPercent * 0.01f);
                }
                break;

            case ZZGameDefine.ActiveBuffSkillType.HP_HEAL:
                {
                    Heal((int)(Singleton<BattleDataController>.Instance.EquipCharacters[chrIndex].Cha_Hp * skillRateByPercent * 0.01f));
                }
                break;

        }

        if (type != ZZGameDefine.ActiveBuffSkillType.HP_HEAL)
        {
            if (applyType == ZZGameDefine.ActiveBuffSkillApplyType.ME)
            {
                uiCharacterList[chrIndex].ActiveBuffLabel(type);
            }
            else if (applyType == ZZGameDefine.ActiveBuffSkillApplyType.MAIN)
            {
                for (int i = 0; i < 3; i++)
                {
                    uiCharacterList[i].ActiveBuffLabel(type);
                }
            }
            else
            {
                for (int i = 0; i < Singleton<BattleDataController>.Instance.EquipCharacters.Count; i++)
                {
                    uiCharacterList[i].ActiveBuffLabel(type);
                }
            }
        }
    }

    /// <summary>
    /// Mirrors BuffActivate. HP_HEAL has nothing to undo, so only the label branch is skipped for
    /// it.
    /// </summary>
    void BuffDeActivate(int chrIndex, ZZGameDefine.ActiveBuffSkillType type, float skillRateByPercent, ZZGameDefine.ActiveBuffSkillApplyType applyType)
    {
        switch (type)
        {
            case ZZGameDefine.ActiveBuffSkillType.ATTACK_UP:
            case ZZGameDefine.ActiveBuffSkillType.CRITICAL_UP:
                {
                    if (applyType == ZZGameDefine.ActiveBuffSkillApplyType.ME)
                    {
                        Singleton<BattleDataController>.Instance.EquipCharacters[chrIndex].RestoreBuff(type, skillRateByPercent);
                    }
                    else if (applyType == ZZGameDefine.ActiveBuffSkillApplyType.MAIN)
                    {
                        for (int i = 0; i < 3; i++)
                        {
                            Singleton<BattleDataController>.Instance.EquipCharacters[i].RestoreBuff(type, skillRateByPercent);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < Singleton<BattleDataController>.Instance.EquipCharacters.Count; i++)
                        {
                            Singleton<BattleDataController>.Instance.EquipCharacters[i].RestoreBuff(type, skillRateByPercent);
                        }
                    }
                }
                break;

            case ZZGameDefine.ActiveBuffSkillType.DAMAGE_REDUCE_BY_ALL_ENEMY:
                {
                    buffDamageReduceByBoss -= (skillRateByPercent *0.01f);
                    buffDamageReduceByNormal -= (skillRateByPercent * 0.01f);
                }
                break;

            case ZZGameDefine.ActiveBuffSkillType.DAMAGE_REDUCE_BY_NORMAL_ENEMY:
                {
                    buffDamageReduceByNormal -= (skillRateByPercent * 0.01f);
                }
                break;

            case ZZGameDefine.ActiveBuffSkillType.DAMAGE_REDUCE_BY_BOSS:
                {
                    buffDamageReduceByBoss -= (skillRateByPercent * 0.01f);
                }
                break;
        }

        if (type != ZZGameDefine.ActiveBuffSkillType.HP_HEAL)
        {
            if (applyType == ZZGameDefine.ActiveBuffSkillApplyType.ME)
            {
                uiCharacterList[chrIndex].DeActiveBuffLabel(type);
            }
            else if (applyType == ZZGameDefine.ActiveBuffSkillApplyType.MAIN)
            {
                for (int i = 0; i < 3; i++)
                {
                    uiCharacterList[i].DeActiveBuffLabel(type);
                }
            }
            else
            {
                for (int i = 0; i < Singleton<BattleDataController>.Instance.EquipCharacters.Count; i++)
                {
                    uiCharacterList[i].DeActiveBuffLabel(type);
                }
            }
        }
    }

    /// <summary>
    /// Poison never kills. If the damage would bring HP to zero or below, it deals HP - 1 instead;
    /// for example, HP 10 and damage 15 deal 9. At 1 HP it deals 0.
    /// </summary>
    public void PoisonDamage(int damage)
    {
        if (0 >= Singleton<BattleDataController>.Instance.CurrentHP - damage)
        {
            int _damage = Singleton<BattleDataController>.Instance.CurrentHP - 1;
            Damaged(_damage);
        }
        else
        {
            Damaged(damage);
        }
    }

    /// <summary>
    /// Each character with a positive half-HP rate adds Cha_Hp * rate directly to CurrentHP. This
    /// bypasses Heal, so no sound, floating label or game-over check runs.
    /// </summary>
    void InvokeActiveHalfHpHealSkill()
    {
        Debug.Log("InvokeActiveHalfHpHealSkill");

        foreach (ZZDP_Character chr in Singleton<BattleDataController>.Instance.EquipCharacters)
        {
            float rate = EquipSkillHelper.GetHalfHpHeal(chr);

            if ( rate > 0 )
            {
                Singleton<BattleDataController>.Instance.CurrentHP += (int)(chr.Cha_Hp * rate);
            }

        }

        UpdatePlayerHealth();
    }

    public void SetInvencibleMode(bool bMode)
    {
        bInvencibleMode = bMode;
    }
    
    /// <summary>
    /// Does nothing in invincible mode. The shake strength is damage / maxHP * 5; for example, 200
    /// out of 1000 gives 1.0, applied to the first three portraits.
    /// </summary>
    void Damaged(int damage)
    {
        if (bInvencibleMode)
            return;
        
        float magnitude = ((float)damage / (float)maxHpForCache) * 5f;

        int index = 0;


        foreach (ZZVRP_CharacterPortrait item in uiCharacterList)
        {
            item.Shake(magnitude);
            index++;

            if (index >= 3)
            {
                break;
            }
        }

        Singleton<GameManager>.Instance.root.ShakeRootByPower(0.6f, 0.5f);

        int prevHp = Singleton<BattleDataController>.Instance.CurrentHP;

        // The half-HP heal is triggered only on the hit that crosses the line. With MaxHP 1000 the
        // line is 500; a hit from 600 to 450 triggers it, but a later hit from 450 to 300 does
        // not.
        int halfHp = (int)(Singleton<BattleDataController>.Instance.MaxHP * 0.5f);

        Singleton<BattleDataController>.Instance.CurrentHP -= damage;

        if ( halfHp <= prevHp && Singleton<BattleDataController>.Instance.CurrentHP < halfHp ){
            if ( halfHpHealActiveCount == 0f )
            {
                // Invoked by name after 0.5 s, so renaming the method breaks this call without a
                // compile error.
                Invoke("InvokeActiveHalfHpHealSkill", 0.5f);
            }

            halfHpHealActiveCount++;
        }

        // Applied before the game-over check, so a tutorial stage keeps the player at 1 HP instead
        // of ending the game.
        if (Singleton<TutorialManager>.IsExist() && Singleton<GameManager>.Instance.ZZSceneStage.IsTutorialStage() && Singleton<BattleDataController>.Instance.CurrentHP <= 0)
        {   //튜토리얼 맵, 체력이 0이하로 떨어지지 않도록 막음.
            Singleton<BattleDataController>.Instance.CurrentHP = 1;
        }
        
        if (Singleton<BattleDataController>.Instance.CurrentHP <= 0)
        {
            Singleton<GameManager>.Instance.ZZSceneStage.GameOver();
        }

        UpdatePlayerHealth();
    }

    /// <summary>
    /// Skipped after game over. The floating label's scale is Lerp(0.8, 1.8, heal / MaxHP * 3),
    /// with the t value clamped to 0..1. For example, healing 100 out of 1000 gives t = 0.3 and a
    /// scale of 1.1; any heal of a third of max HP or more shows at 1.8. The label sits at the
    /// bar's height with x set to 0.
    /// </summary>
    public void Heal(int heal)
    {
        if (Singleton<GameManager>.Instance.ZZSceneStage.IsGameOver())
        {
            return;
        }

        Singleton<BattleDataController>.Instance.CurrentHP = Singleton<BattleDataController>.Instance.CurrentHP + heal;
        Singleton<SoundManager>.Instance.PlayEffect("Ingame/cha_heal");

        float s = Mathf.Lerp(0.8f, 1.8f, (float)heal / (float)Singleton<BattleDataController>.Instance.MaxHP * 3f);

        Vector3 v = playerHpBar.transform.position;
        v.x = 0f;

        Singleton<UISpawnManager>.Instance.CustomLabel(v, "+" + heal.ToString(), Color.green, s);

        UpdatePlayerHealth();
    }

    /// <summary>
    /// Returns silently if the enemy has no data. Damage is Mon_DmgCrash * rage / 100, then reduced
    /// by the body rate plus the boss or normal buff, capped at 1. For example, a crash value of
    /// 100 at rage 150 gives 150, and a reduction of 0.2 brings it to 120. The label shows the
    /// reduced figure even in invincible mode.
    /// </summary>
    public void OnContactByEnemy(Enemy enemy)
    {
        ZZDP_Enemy enemyData = enemy.GetEnemyData();

        if (enemyData == null)
        {
            return;
        }

        int dmg = (int)(enemyData.Mon_DmgCrash * ( Singleton<GameManager>.Instance.ZZSceneStage.GetMonsterRageValue() / 100f));

        float reduceRate = monsterBodyAttackDamageReduceRate;

        if ( enemy.EnemyType == ZZGameDefine.EnemyType.BOSS )
        {
            reduceRate += buffDamageReduceByBoss;    
        }
        
        if ( enemy.EnemyType == ZZGameDefine.EnemyType.NORMAL )
        {
            reduceRate += buffDamageReduceByNormal;
        }


        Singleton<SoundManager>.Instance.PlayEffect("Ingame/cha_dmg_body");
        if( reduceRate > 1.0f ){
            reduceRate = 1.0f;
        }

        dmg -= (int)(dmg * reduceRate);

        Damaged(dmg);

        Singleton<UISpawnManager>.Instance.DamageLabel(enemy.transform.position, dmg, 1, false, ZZGameDefine.ElementType.Fire);
    }

    /// <summary>
    /// The table must hold "bulletDmg" and "enemyType" as boxed ints and "position" as a Vector3,
    /// or the unboxing casts throw. Boss bullets are reduced only by the boss buff, normal bullets
    /// by the equip bullet rate plus the normal buff, and other enemy types are not reduced at all.
    /// </summary>
    public void OnContactByBullet(Hashtable _parameter)
    {
        int dmg = (int)_parameter["bulletDmg"];
        dmg = (int)(dmg * ( Singleton<GameManager>.Instance.ZZSceneStage.GetMonsterRageValue() / 100f));

        float reduceRate = 0f;

        ZZGameDefine.EnemyType enemyType = (ZZGameDefine.EnemyType)((int)_parameter["enemyType"]);

        if( enemyType == ZZGameDefine.EnemyType.BOSS){
            reduceRate += buffDamageReduceByBoss;
        }
        
        if ( enemyType == ZZGameDefine.EnemyType.NORMAL )
        {
            reduceRate += monsterBulletAttackDamageReduceRate;
            reduceRate += buffDamageReduceByNormal;
        }

        Singleton<SoundManager>.Instance.PlayEffect("Ingame/cha_dmg_skill");

        if (reduceRate > 1.0f)
        {
            reduceRate = 1.0f;
        }

        dmg -= (int)(dmg * reduceRate);

        Damaged(dmg);
        Singleton<UISpawnManager>.Instance.DamageLabel((Vector3)_parameter["position"], dmg, 0
            , false, ZZGameDefine.ElementType.Fire);
    }

    /// <summary>
    /// Refreshes the max-HP cache before tweening, so the label's denominator follows any change to
    /// MaxHP.
    /// </summary>
    public void UpdatePlayerHealth()
    {
		maxHpForCache = Singleton<BattleDataController>.Instance.MaxHP;
        HOTween.To(playerHpBar, 0.2f, new TweenParms().Prop("Value", Singleton<BattleDataController>.Instance.CurrentHPRatio).Ease(EaseType.EaseOutCirc));
        HOTween.To(this, 0.2f, new TweenParms().Prop("animationHP", (float)Singleton<BattleDataController>.Instance.CurrentHP).Ease(EaseType.Linear).OnUpdate(UpdatePlayerHealthAnimation));
    }

    /// <summary>
    /// The tint keeps red at 1 and sets green and blue to HP / max. Full HP is white, half HP is
    /// (1, 0.5, 0.5), and zero HP is pure red.
    /// </summary>
    public void UpdatePlayerHealthAnimation()
    {
        hpLabel.text = ((int)animationHP).ToString() + "/" + maxHpForCache.ToString();

        float c = animationHP / maxHpForCache;

        hpGaugeBarSprite.color = new Color(1f, c, c);
    }

    /// <summary>
    /// Simulates a correct or incorrect answer button press on the stage.
    /// </summary>
    public void ForceClickOX(bool o)
    {
        if (o)
        {
            Singleton<GameManager>.Instance.ZZSceneStage.OnVirtualClickCorrect();
        }
        else
        {
            Singleton<GameManager>.Instance.ZZSceneStage.OnVirtualClickIncorrect();
        }
    }

    /// <summary>
    /// Simulates choosing a quiz category by index.
    /// </summary>
    public void ForceClickQuizCategory(int index)
    {
        Singleton<GameManager>.Instance.ZZSceneStage.OnVirtualClickQuizSelect(index);
    }

    public void ClearRealTimeQuizResult()
    {
        foreach (ZZVRP_CharacterPortrait character in uiCharacterList)
        {
            character.ClearRealTimeQuizResult();
        }
    }

    /// <summary>
    /// characterindex is a 0-based index into uiCharacterList.
    /// </summary>
    public void OnRealTimeQuizResult(int characterindex, bool bCorrect)
    {
        uiCharacterList[characterindex].SetRealTimeQuizResult(bCorrect);
    }
}
