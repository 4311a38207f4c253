/*
 * Drives one pooled enemy in a wave: it resets on spawn, follows a scripted path, attacks and
 * summons on turn counters or timers, leaves the field, takes bullet or gimmick damage, and on
 * death drops coins and treasure boxes. InitEnemy supplies the data and the owning ZZVRP_Enemies
 * manager. NextTurn advances the turn counters, and CheckEnemyTurnByPlayerTurnEnd acts on them. An
 * attack starts by playing the Spine "attack" animation, and the shot itself comes from that
 * animation's "shoot" or "attack" event, which reads currentAttackSkillId to pick the skill list.
 * Damage runs from OnContactByBullet through EnemyDamage into enemyData.CurrentMonHp, and reaching
 * zero calls Die, which hands the enemy back to the manager.
 */
using Spine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;
using UnityEngine;
using AnimationState = Spine.AnimationState;

public class Enemy : MonoBehaviour {

    /// <summary>
    /// Set from InitEnemy's "enemyIndex" entry or by SetEnemyIndex, and -1 until one of them runs.
    /// Die passes it to StopSpawnEnemies in the parameter table.
    /// </summary>
    private int    enemyIndex = -1;
    /// <summary>
    /// Taken from the "summonType" entry given to MoveTo. Die counts a monster kill only when it
    /// equals "stage".
    /// </summary>
    private string summonType = string.Empty;

    public int EnemyIndex {
        get{ return enemyIndex; }
        set{ enemyIndex = value; }
    }

    /// <summary>
    /// NORMAL enemies get a small pooled gauge and despawn at once on death. Every other type uses
    /// the shared trace gauge, and BOSS also gets turn-based skills and the staged death in
    /// DestroyEnemy.
    /// </summary>
    private ZZGameDefine.EnemyType enemyType = ZZGameDefine.EnemyType.NORMAL;

    public ZZGameDefine.EnemyType EnemyType {
        set { this.enemyType = value; }
        get { return this.enemyType;  }
    }

    /// <summary>
    /// Holds the return tween started in OnTriggerEnter, so DestroyEnemy can kill it and the dead
    /// enemy stops moving.
    /// </summary>
    private Tweener moveTweener;
    
    // Data
    private ZZDP_Enemy enemyData;
    /// <summary>
    /// Owner that is told when this enemy dies or leaves; Die also asks it whether a boss remains.
    /// </summary>
    ZZVRP_Enemies manager;
    
    /// <summary>
    /// Turns the enemy stays before leaving. 0 means it never leaves by turn count (see
    /// CheckLeaveTurn).
    /// </summary>
    int leaveTurn = 0;
    /// <summary>
    /// Position in enemyData.summonSkillDelayList. It advances once per summon or per skipped
    /// summon id.
    /// </summary>
    int currentSummonIndex = 0;
    /// <summary>
    /// Turns since boss skill 1, compared with Mon_SkillReq in CheckBossEnemyTurn.
    /// </summary>
    int currentSkillTurn = 0;
    /// <summary>
    /// Turns since boss skill 2, compared with Mon_SkillReq2.
    /// </summary>
    int currentSkillTurn2 = 0;
    /// <summary>
    /// Turns since spawn or since the last return from a charge, compared with leaveTurn.
    /// </summary>
    int currentLeaveTurn = 0;

    /// <summary>
    /// Per-enemy gauge for NORMAL enemies, parented to this transform. DestroySelf despawns it and
    /// nulls it.
    /// </summary>
    CustomGaugeBarByTk2d hpGaugeBar;
    BossGaugeBarByTk2d bossGaugeBar;
    /// <summary>
    /// Shared bar taken from GameManager for non-normal enemies. On death it is only hidden, never
    /// despawned here.
    /// </summary>
    TraceGaugeBar  traceGaugeBar;

    ShieldObject    shieldObject;
    SkeletonAnimation  spineBody;

    /// <summary>
    /// True while a leave routine runs. It blocks a second LeaveProcess and most penalty attacks,
    /// and OnCompleteReturnToBase or Clear sets it back to false.
    /// </summary>
    bool bLeaveProcess = false;
    /// <summary>
    /// Chosen by InitEnemy's optional "deathAnimation" entry. RUN_AWAY makes a boss play the
    /// runaway clip instead of fading out.
    /// </summary>
    ZZGameDefine.EnemyDeathAnimation deathAnimation = ZZGameDefine.EnemyDeathAnimation.DEFAULT;
    /// <summary>
    /// Created on the first super-armor hit and kept as a child for every later hit.
    /// </summary>
    tk2dSprite superArmorSprite;
    /// <summary>
    /// Read by the Spine animation event: 1 fires UseActiveSkill, 2 fires UseActiveSkill2, and any
    /// other value fires nothing.
    /// </summary>
    int currentAttackSkillId = 1;

    /// <summary>
    /// Position saved just before charging at the player, so OnTriggerEnter can tween back to it.
    /// </summary>
    Vector3 returnMyPosition;

    /// <summary>
    /// Seconds counted by AttackSkillProcessForNormalEnemy. It goes back to 0 after each attack and
    /// in DestroyEnemy.
    /// </summary>
    float curSkillTime = 0;
    float curSummonTime = 0;
    /// <summary>
    /// Turns since the last summon, compared with the current entry of the summon delay list.
    /// </summary>
    int curSummonTurn = 0;
    /// <summary>
    /// The running barrier routine. Non-null means a barrier has already started, so it starts at
    /// most once until Clear sets this back to null.
    /// </summary>
    IEnumerator ie_barrier;
    
    #region Public Get/Set Methods

    /// <summary>
    /// 데이터 정보를 반환함.
    /// </summary>
    /// <returns>The enemy data.</returns>
    public ZZDP_Enemy GetEnemyData() {
        return enemyData;
    }

    public SkeletonAnimation GetSkeletionAnimation() {
        return spineBody;
    }

    /// <summary>
    /// Without a Spine body the pivot is returned. Otherwise the point half the collider's height
    /// above the pivot: a 200-unit-tall collider gives position + (0, 100, 0).
    /// </summary>
    public Vector3 GetCenterPosition(){
        if (spineBody == null) {
            return transform.position;
        }
        return this.transform.position + Vector3.up * (collider.bounds.size.y * 0.5f);
    }

    /// <summary>
    /// Moves a child named "cube" to the Spine body's position offset by the "cube" bone's WorldX
    /// and WorldY, at z -1, then plays an effect clip for the enemy's element. Elements other than
    /// Fire, Water and Wind play nothing. spineBody and enemyData must already be set.
    /// </summary>
    private void CheckSpecialObject() {
        Transform cubeObj = spineBody.transform.FindChild("cube");
        if (cubeObj != null) {

            Bone bone = spineBody.skeleton.FindBone("cube");
            if (bone != null) {
                cubeObj.position  = spineBody.transform.position + new Vector3(bone.WorldX, bone.WorldY, -1);
                Debug.Log("find cube");

                switch (enemyData.ElementType) {
                    case ZZGameDefine.ElementType.Fire:
                        cubeObj.FindChild("effect").GetComponent<tk2dSpriteAnimator>().Play("egypt_red");
                        break;
                    case ZZGameDefine.ElementType.Water:
                        cubeObj.FindChild("effect").GetComponent<tk2dSpriteAnimator>().Play("egypt_blue");
                        break;
                    case ZZGameDefine.ElementType.Wind:
                        cubeObj.FindChild("effect").GetComponent<tk2dSpriteAnimator>().Play("egypt_green");
                        break;
                }
            }
        }
    }
    #endregion

    #region Private Pool Methods
    /// <summary>
    /// Pool callback that readies a reused instance. It turns the collider back on, clears turn
    /// state and coroutines, and restarts the looping move animation at normal speed.
    /// </summary>
    private void OnSpawned()
    {
        collider.enabled = true;
        this.Clear();

        // The Spine lookup and the event subscriptions happen only the first time. Later spawns
        // keep the same handlers; subscribing again on each spawn would fire every shot more than
        // once.
        if (spineBody == null) {
            spineBody = transform.FindChild("Panel - Animation").GetComponent<SkeletonAnimation>();

            // Animation events named "shoot" or "attack" fire the shot. The skill list comes from
            // skill 1 or skill 2 according to currentAttackSkillId at the moment the event plays,
            // and enemyData's hash code is sent as "enemyIndex".
            spineBody.state.Event    += (AnimationState state, int trackIndex, Spine.Event e) => {
                if (e.Data.Name == "shoot" || e.Data.Name == "attack") {
                    if (currentAttackSkillId == 1) {
                        var parameter = new Hashtable();
                        List<Hashtable> skillList = enemyData.UseActiveSkill();
                        parameter.Add("skillList" , skillList);
                        parameter.Add("enemyIndex", enemyData.GetHashCode());
                        Singleton<GameManager>.Instance.bulletManager.ShootEnemy(parameter);
                    } else if (currentAttackSkillId == 2) {
                        var parameter = new Hashtable();
                        List<Hashtable> skillList = enemyData.UseActiveSkill2();
                        parameter.Add("skillList" , skillList);
                        parameter.Add("enemyIndex", enemyData.GetHashCode());
                        Singleton<GameManager>.Instance.bulletManager.ShootEnemy(parameter);
                    }
                }
            };
            spineBody.state.Complete += (AnimationState state, int trackIndex, int loopCount) => {
                if (state.ToString() == "attack") {
                    state.AddAnimation(0, "default_move", true, 0);
                }
            };
        }

        spineBody.state.SetAnimation(0, "default_move", true);
        // Leave routines set TimeScale to 2, so this reset keeps a reused instance from animating
        // at double speed.
        spineBody.state.TimeScale = 1;

        transform.localScale = Vector3.one;

        // A boss gauge sits below the body and a normal gauge at the collider's top edge. Both use
        // a negative z so they draw in front of the body.
        if (bossGaugeBar != null) {
            bossGaugeBar.transform.localPosition = new Vector3(0f, -20f, -20);     
        } else if (hpGaugeBar != null) {
            hpGaugeBar.transform.localPosition = new Vector3(0f, collider.bounds.size.y, -10);
        }
    }

    /// <summary>
    /// Pool callback on return. A shield left by the barrier routine is moved under the resource
    /// manager and destroyed, and the reference is dropped.
    /// </summary>
    private void OnDespawned()
    {
        if (shieldObject != null) {
            shieldObject.transform.parent = Singleton<IngameResourceManager>.Instance.transform;
            shieldObject.DestroyShield();
        }
        shieldObject = null;
    }

    /// <summary>
    /// Puts the counters, type, death animation and leave flag back to spawn values.
    /// StopAllCoroutines ends any movement, barrier or death coroutine left from the previous life.
    /// </summary>
    private void Clear()
    {
        curSummonTurn       = 0;
        currentSkillTurn    = 0;
        currentSkillTurn2   = 0;
        currentSummonIndex  = 0;
        currentLeaveTurn    = 0;

        this.EnemyType      = ZZGameDefine.EnemyType.NORMAL;
        deathAnimation      = ZZGameDefine.EnemyDeathAnimation.DEFAULT;
        ie_barrier          = null;

        bLeaveProcess       = false;

        StopAllCoroutines();
    }
    #endregion

    #region PenaltyAttackSkill
    /// <summary>
    /// Schedules a skill 2 attack after delayTime seconds. While the enemy is leaving the call is
    /// ignored, unless the data's leave type is SHOOT_AND_RUNAWAY. When ShootAndRunaway calls this
    /// through LeaveProcess, the flag is still false, because StartCoroutine runs that routine up
    /// to its first yield before LeaveProcess sets the flag.
    /// </summary>
    public void PenaltyAttack(float delayTime) {
        if (bLeaveProcess && enemyData.LeaveType != ZZGameDefine.ENEMY_LEAVE_TYPE.SHOOT_AND_RUNAWAY) {
            return;
        }
        StartCoroutine(WarringAndAttack(delayTime));
    }

    /// <summary>
    /// A skeleton without an "attack" animation skips the attack entirely, since only the animation
    /// event fires the shot.
    /// </summary>
    private IEnumerator WarringAndAttack(float delayTime) {
        yield return new WaitForSeconds(delayTime);
        if (ProjectCUtil.IsContainAnimation(spineBody, "attack")) {
            currentAttackSkillId = 2;
            spineBody.state.SetAnimation(0, "attack", false);
        }
    }
    #endregion

    #region Collider


    /// <summary>
    /// OnTriggerEnter uses this to turn the collider back on 2 seconds after the charge hit turned
    /// it off.
    /// </summary>
    private IEnumerator SetColliderByTime(float time, bool enable) {
        yield return new WaitForSeconds(time);
        collider.enabled = enable;
    }

    // effect_dash 콜라이더 체크부분 참고. 
    public void OnTriggerEnter(Collider _coll) {

        // Touching the guide line damages the player in both branches. A RUN_TO_PLAYER enemy
        // bounces back to returnMyPosition and stays in play, with its leave counter reset; any
        // other enemy is removed through the manager.
        if (_coll.gameObject.tag == "GuideLine") {
            if (enemyData.LeaveType == ZZGameDefine.ENEMY_LEAVE_TYPE.RUN_TO_PLAYER) {
                currentLeaveTurn = 0;
                spineBody.state.TimeScale = 1;

                float distance = Vector3.Distance(this.transform.position, returnMyPosition);

                // Return time is 3 seconds per 800 units of distance: 400 units gives 1.5 s, after
                // a 0.35 s delay. OnCompleteReturnToBase clears bLeaveProcess when the enemy
                // arrives.
                moveTweener = HOTween.To(this.transform,
                                              3 * (distance / 800),
                                              new TweenParms().Prop("position", returnMyPosition)
                                              .Ease(EaseType.Linear).Delay(0.35f)
                                              .OnComplete(OnCompleteReturnToBase));
                // The collider stays off for 2 seconds (see SetColliderByTime below), so the
                // trigger cannot fire again during that time.
                this.collider.enabled = false;

                // Charge effect at the contact point, despawned after 2 s.
                var effetObj = Singleton<IngameResourceManager>.Instance.SpawnDirectFromResource("Effect/monster_charge");
                effetObj.position = _coll.ClosestPointOnBounds(transform.position);
                Singleton<IngameResourceManager>.Instance.DespawnByTime(effetObj, 2.0f);
                StartCoroutine(SetColliderByTime(2.0f, true));
            }
            else {
                // Enemies that do not bounce back leave play the moment they reach the guide line.
                manager.NotifyDestroyEnemy(this);
            }

            // 플레이어가 데미지 입는 부분. 
            Singleton<PlayerController>.Instance.OnContactByEnemy(this);

            // Ground explosion at the contact point, despawned after 1 s.
            Transform effet2 = Singleton<IngameResourceManager>.Instance.Spawn("M_2D_GroundExplode_01");
            effet2.transform.position = _coll.ClosestPointOnBounds(transform.position);

            Singleton<IngameResourceManager>.Instance.DespawnByTime(effet2, 1.0f);
        }
    }

    /// <summary>
    /// Clearing the flag lets a later CheckLeaveTurn start another leave routine.
    /// </summary>
    private void OnCompleteReturnToBase() {
        bLeaveProcess     = false;
    }

    #endregion
    
    #region Enemy Init & Base Method
    
    /// <summary>
    /// _parameter must hold int entries "enemyIndex" and "leaveTurn": a missing key gives null, and
    /// the cast throws. "enemyType" and "deathAnimation" are optional; when absent, the current
    /// values stay.
    /// </summary>
    public void InitEnemy(ZZVRP_Enemies mgr, ZZDP_Enemy enemy, Hashtable _parameter) {
        enemyIndex  = (int)_parameter["enemyIndex"];
        enemyData   = enemy;


		manager      = mgr;
        leaveTurn    = (int)_parameter["leaveTurn"];

        transform.localScale = Vector3.one;

        if (_parameter.ContainsKey("enemyType")) {
            enemyType = (ZZGameDefine.EnemyType)(int)_parameter["enemyType"];
        }

        if (_parameter.ContainsKey("deathAnimation")) {
            deathAnimation = (ZZGameDefine.EnemyDeathAnimation)(int)_parameter["deathAnimation"];
        }

        // Sprite name for the element icon, used by both kinds of gauge below.
        var elementSpriteName = ProjectCUtil.GetElementSpriteName((int)enemyData.ElementType);


        CheckSpecialObject();

        // A normal enemy takes a fresh small gauge from the pool, parented at the collider's top
        // edge. Other types reuse the shared trace bar, keyed by this GameObject's hash and shown
        // full.
        if (enemyType == ZZGameDefine.EnemyType.NORMAL) {
            traceGaugeBar = null;
            hpGaugeBar = Singleton<IngameResourceManager>.Instance.Spawn("EnemyGaugeBarSmall").GetComponent<CustomGaugeBarByTk2d>();
            hpGaugeBar.transform.parent = transform;
            hpGaugeBar.transform.localPosition = new Vector3(0f, this.collider.bounds.size.y, -10);

            hpGaugeBar.transform.FindChild("element").GetComponent<tk2dSprite>().SetSprite(elementSpriteName);
        }
        else {
            traceGaugeBar = Singleton<GameManager>.Instance.bossTraceHpBar;
            traceGaugeBar.InitTraceGaugeBar(gameObject.GetHashCode(), enemyData.Name, 1.0f);
            traceGaugeBar.transform.FindChild("element").GetComponent<UISprite>().spriteName = elementSpriteName;
            
            traceGaugeBar.ShowBar();
            // Skeleton alpha goes back to 1 because a boss death fades it out, and the object may
            // come back from the pool.
            Skeleton skeleton = this.transform.FindChild("Panel - Animation").GetComponent<SkeletonAnimation>().skeleton;
            skeleton.a = 1.0f;
        }
    }

    public void SetEnemyIndex(int _index) {   
        enemyIndex = _index;
    }

    /// <summary>
    /// Drops 1 or 2 coins, and only while the wave's random-drop pool holds more than 5; the
    /// integer Random.Range(1, 3) never returns 3. Each coin is worth avg / itemCount, at least 1,
    /// and that amount is taken from the pool. Example: avg 7 with two coins gives 3 each and
    /// removes 6.
    /// </summary>
    private void NormalEnemyItemDrop() {
        int currentWaveLevel = Singleton<StageEventManager>.Instance.GetCurrentWave();
        
        int remainCoin = Singleton<BattleDataController>.Instance.GetRemainCoinRandomDropByWave(currentWaveLevel);

        if (remainCoin > 5) {
            int avg = Singleton<BattleDataController>.Instance.GetAverageEnemyCoinDropCount(currentWaveLevel);

            if (avg > 0) {

                int itemCount = Random.Range(1, 3);

                int coinByItem = avg / itemCount;
                if (0 == coinByItem) {
                    coinByItem = 1;
                }


                for (int i = 0; i < itemCount; ++i) {
                    var go = Singleton<IngameResourceManager>.Instance.Spawn("GameItem - Coin").gameObject;
                    go.transform.parent = Singleton<GameManager>.Instance.dropItemRootTransform;
                    go.transform.position = new Vector3(this.transform.position.x + Random.Range(-0.1f, 0.1f), this.transform.position.y + Random.Range(-0.1f, 0.1f), this.transform.position.z);
                    go.GetComponent<DRATETEC_GameItem>().itemValue = coinByItem;

                    Singleton<BattleDataController>.Instance.DecreaseWaveCoinForRandomDrop(currentWaveLevel, coinByItem);
                }
            }
        }
    }


    /// <summary>
    /// Runs the boss drop without a boss death.
    /// </summary>
    public void ForceItemDropForNextWave() {
        BossItemDrop();
    }

    /// <summary>
    /// Spreads the wave's whole remaining coin pool over 10 to 14 coins, then drops one treasure
    /// box for each random wave drop item.
    /// </summary>
    private void BossItemDrop() {
        // bossitem drop
        
        int remainCoin = 0;
        int iLoopCount = 0;


        int currentWaveLevel = Singleton<StageEventManager>.Instance.GetCurrentWave();
        
        remainCoin = Singleton<BattleDataController>.Instance.GetRemainCoinRandomDropByWave(currentWaveLevel);
        int tempRemainCoin = remainCoin;


        if (0 < remainCoin) {
            iLoopCount = UnityEngine.Random.Range(10, 15);
            // Example: 25 coins over 12 items gives 2 each for the first 11 (22 in all), and the
            // last coin takes the remaining 3. With 5 coins over 10 items the share rounds to 0
            // and becomes 1, so five coins drop and the loop stops once the pool is empty.
            int coinByItem = remainCoin / iLoopCount;
            if (0 >= coinByItem)
                coinByItem = (tempRemainCoin == 0) ? 0 : 1;

            for (int i = 0; i < iLoopCount; ++i) {
                if (tempRemainCoin <= 0)
                    break;

                var go = Singleton<IngameResourceManager>.Instance.Spawn("GameItem - Coin").gameObject;
                go.transform.parent = Singleton<GameManager>.Instance.dropItemRootTransform;
                go.transform.position = new Vector3(transform.position.x + UnityEngine.Random.Range(-0.1f, 0.1f), transform.position.y + UnityEngine.Random.Range(-0.1f, 0.1f), transform.position.z);

                // The last coin takes whatever is left, so the pool ends at exactly zero.
                if (i == iLoopCount - 1) {
                    go.GetComponent<DRATETEC_GameItem>().itemValue = tempRemainCoin;
                    Singleton<BattleDataController>.Instance.DecreaseWaveCoinForRandomDrop(currentWaveLevel, tempRemainCoin);

                    tempRemainCoin = tempRemainCoin - tempRemainCoin;
                }
                else {
                    // Keeps a coin from being worth more than what is left.
                    if (tempRemainCoin < coinByItem)
                        coinByItem = tempRemainCoin;
                    
                    go.GetComponent<DRATETEC_GameItem>().itemValue = coinByItem;
                    tempRemainCoin = tempRemainCoin - coinByItem;

                    Singleton<BattleDataController>.Instance.DecreaseWaveCoinForRandomDrop(currentWaveLevel, coinByItem);
                }
            }
        }

        // The box grade comes from the equipment or item table, by category. An id missing from
        // its table logs an error and returns, so no box drops for that entry or for any entry
        // after it. A category that is neither Equip nor Item drops a grade 0 box.
        var dropInfo = Singleton<BattleDataController>.Instance.GetBattleReward().GetWaveDropItemByRandom(currentWaveLevel);
        if (dropInfo != null) {
            foreach (var itemInfo in dropInfo) {
                
                Debug.Log(itemInfo.itemId.ToString());

                int grade = 0;

                if ((int)ZZGameDefine.ItemCategory.Equip == itemInfo.itemCategory) {
                    var dpEquip = ZZDataContainer.Instance.equipList.Find(x => x.EquipmentId == (int)itemInfo.itemId);

                    if (dpEquip == null) {
                        Debug.LogError("equip item id notfound :" + itemInfo.itemId);
                        return;
                    }
                    grade = dpEquip.Grade;
                }
                else if ((int)ZZGameDefine.ItemCategory.Item == itemInfo.itemCategory) {
                    var dpItem = ZZDataContainer.Instance.itemList.Find(x => x.ItemId == (int)itemInfo.itemId);
                    if (dpItem == null) {
                        Debug.LogError("item id notfound :" + itemInfo.itemId);
                        return;
                    }
                    grade = dpItem.Grade;
                }
                DropTreasureBox(grade);
            }
        }
    }

    /// <summary>
    /// Grades below 3 get the normal box and grades 3 and above the rare one. The box spawns
    /// slightly in front (z -0.4) with a small random scatter.
    /// </summary>
    private void DropTreasureBox(int grade) {
        if (grade < 3) {
            Transform go = Singleton<IngameResourceManager>.Instance.SpawnDirectFromResource("Ingame/GameItem - TreasureNormal").gameObject.transform;
            go.position = new Vector3(transform.position.x + UnityEngine.Random.Range(-0.1f, 0.1f), transform.position.y + UnityEngine.Random.Range(-0.1f, 0.1f), transform.position.z - 0.4f);
        }
        else {
            Transform go = Singleton<IngameResourceManager>.Instance.SpawnDirectFromResource("Ingame/GameItem - TreasureRare").gameObject.transform;
            go.position = new Vector3(transform.position.x + UnityEngine.Random.Range(-0.1f, 0.1f), transform.position.y + UnityEngine.Random.Range(-0.1f, 0.1f), transform.position.z - 0.4f);
        }
    }

    /// <summary>
    /// Same box choice as DropTreasureBox, but the grade comes from the item table by id. An
    /// unknown id only logs an error.
    /// </summary>
    private void DropItem(int itemId) {
        var dpItem = ZZDataContainer.Instance.itemList.Find(x => x.ItemId == itemId);

        if (dpItem != null) {
            if (dpItem.Grade < 3) {
                Transform trans = Singleton<IngameResourceManager>.Instance.SpawnDirectFromResource("Ingame/GameItem - TreasureNormal").gameObject.transform;
                trans.position = new Vector3(transform.position.x + UnityEngine.Random.Range(-0.1f, 0.1f), transform.position.y + UnityEngine.Random.Range(-0.1f, 0.1f), transform.position.z - 0.4f);
            }
            else {
                Transform trans = Singleton<IngameResourceManager>.Instance.SpawnDirectFromResource("Ingame/GameItem - TreasureRare").gameObject.transform;
                trans.position = new Vector3(transform.position.x + UnityEngine.Random.Range(-0.1f, 0.1f), transform.position.y + UnityEngine.Random.Range(-0.1f, 0.1f), transform.position.z - 0.4f);
            }
        }
        else {
            Debug.LogError("item id notfound :" + itemId);
        }
    }

    #endregion
    
    #region EnemyLeave
    
    /// <summary>
    /// A non-boss enemy shows a death effect and despawns at once. A boss drops its loot and runs
    /// the shake, shrink and effect coroutines, which despawn it later. Passing false for bSound
    /// silences the death sound.
    /// </summary>
    public void DestroyEnemy(bool bSound = true) {

        if (moveTweener != null) {
            moveTweener.Kill();
        }
        
        if (enemyType != ZZGameDefine.EnemyType.BOSS) {
            Transform effect = Singleton<IngameResourceManager>.Instance.Spawn("Effect - DeadEnemy");
            effect.position = new Vector3(transform.position.x, GetCenterPosition().y, -10f);
            effect.localScale = new Vector3(50, 50, 50);
            effect.parent = Singleton<GameManager>.Instance.enemyEffectRootTransform;

            Singleton<IngameResourceManager>.Instance.DespawnByTime(effect, 1f);

            if (bSound) {
                Singleton<SoundManager>.Instance.PlayEffect("Ingame/mon_die");
            }

            DestroySelf();
        }
        else {
            BossItemDrop();

            if (bSound) {
                Singleton<SoundManager>.Instance.PlayEffect("Ingame/boss_die");
            }

            StartCoroutine(ie_BossDestroy());
            StartCoroutine(ie_BossDestoryEffect());
        }

        currentSkillTurn = 0;
        curSkillTime = 0;
    }

    /// <summary>
    /// Adds one to every turn counter. CheckEnemyTurnByPlayerTurnEnd later compares them with their
    /// limits.
    /// </summary>
    public void NextTurn() {
                
        currentSkillTurn++;
        currentSkillTurn2++;
        curSummonTurn++;
        currentLeaveTurn++;

        if (enemyType != ZZGameDefine.EnemyType.BOSS) {
            NormalEnemyTurn();
        }
    }

    private void NormalEnemyTurn() {
        
    }

    /// <summary>
    /// Example: leaveTurn 3 starts the data's leave type on the third turn end after spawn, or
    /// after returning from a charge.
    /// </summary>
    private void CheckLeaveTurn(){
        if (leaveTurn == 0 || enemyData.LeaveType == ZZGameDefine.ENEMY_LEAVE_TYPE.NONE) {
            return;
        }
        if (currentLeaveTurn >= leaveTurn) {
            LeaveProcess(enemyData.LeaveType);
        }
    }

    /// <summary>
    /// Ignores the data's leave type and always uses SHOOT_AND_RUNAWAY.
    /// </summary>
    public void ForceLeaveEnemy() {
        var type = enemyData.LeaveType;
        type = ZZGameDefine.ENEMY_LEAVE_TYPE.SHOOT_AND_RUNAWAY;
        LeaveProcess(type);
    }

    /// <summary>
    /// Runs in this order: boss skills, then leaving, then summons.
    /// </summary>
    public void CheckEnemyTurnByPlayerTurnEnd() {
        if (enemyType == ZZGameDefine.EnemyType.BOSS) {
            CheckBossEnemyTurn();            
        }
        CheckLeaveTurn();
        SummonSkillProcessByTurn();
    }

    public void ForceCheckSummonSkill() {
        Debug.Log("ForceCheckSummonSkill");
        SummonSkillProcessByTurn();
    }

    public bool IsLeaveING() {
        return bLeaveProcess;
    }

    /// <summary>
    /// Returns at once when already leaving or when the type is NONE. Otherwise it kills this
    /// transform's tweens and stops every coroutine, including pending attacks and the path
    /// movement, so nothing else moves the enemy during the leave. Unknown types fall back to
    /// running at the player.
    /// </summary>
    private void LeaveProcess(ZZGameDefine.ENEMY_LEAVE_TYPE leaveType) {
        if (bLeaveProcess) {
            return;
        }
        if (leaveType == ZZGameDefine.ENEMY_LEAVE_TYPE.NONE) {
            return;
        }

        HOTween.Kill(this.transform);
        StopAllCoroutines();

        switch (leaveType) {
            case ZZGameDefine.ENEMY_LEAVE_TYPE.RUNAWAY       : 
                StartCoroutine(LeaveCoroutineRunaway()  );
                break;
            case ZZGameDefine.ENEMY_LEAVE_TYPE.RUN_TO_PLAYER : 
                StartCoroutine(LeaveCoroutineRuntoPlayer());
                break;
            case ZZGameDefine.ENEMY_LEAVE_TYPE.SHOOT_AND_RUNAWAY: 
                StartCoroutine(ShootAndRunaway());
                break;
            default:
                StartCoroutine(LeaveCoroutineRuntoPlayer());
                break;
        }

        bLeaveProcess = true;
    }

    /// <summary>
    /// Fires skill 2 after 0.5 s, then waits 1.5 s before fleeing off screen.
    /// </summary>
    private IEnumerator ShootAndRunaway() {
        PenaltyAttack(0.5f);
        yield return new WaitForSeconds(1.5f);
        yield return StartCoroutine(LeaveCoroutineRunaway());
    }

    /// <summary>
    /// Flees to the nearer screen edge at x = ±360 along a curved path that dips below the current
    /// height, with the animation at double speed. Travel takes 2 s per 300 units of horizontal
    /// distance.
    /// </summary>
    private IEnumerator LeaveCoroutineRunaway()
    {
        Vector3 target = Singleton<GameManager>.Instance.playerGuidlineTrasform.position;
        target.x       = this.transform.position.x;

        spineBody.state.TimeScale = 2;

        float moveTime        = 2;
        float defaultDistance = 300f;

        Vector3 targetPositon = this.transform.position;
        if (this.transform.position.x > 0) {// 화면 오른쪽에 있음
            targetPositon.x = 360;
            // Example: from x = 120 the target is 360 and the gap 240, so time is 2 × 240/300 =
            // 1.6 s. The middle point sits at x = 240, 96 units lower (120 × 240/300).
            moveTime *= (targetPositon.x - this.transform.position.x) / defaultDistance;
        } else {// 화면 왼쪽에 있음
            targetPositon.x = -360;
            moveTime *= Mathf.Abs(targetPositon.x - this.transform.position.x) / defaultDistance;
        }

        float distanceGap = Mathf.Abs(targetPositon.x - this.transform.position.x);

        Vector3 centerPosition = targetPositon;
        centerPosition.x = centerPosition.x - (targetPositon.x - this.transform.position.x)  * 0.5f;
        centerPosition.y = targetPositon.y - 120f * (distanceGap / defaultDistance);
        
        Vector3[] positions = { transform.position, centerPosition, targetPositon };

        // When the path ends, OnRunawayComplete is called by name on this GameObject and removes
        // the enemy through the manager.
        HOTween.To(this.transform,
                        moveTime,
                        new TweenParms().Prop("position", new PlugVector3Path(positions, false, PathType.Curved))
                        .Ease(EaseType.Linear)
                        .OnComplete(this.gameObject, "OnRunawayComplete"));

        yield return new WaitForSeconds(1f);
    }
    
    public void OnRunawayComplete() {
        manager.NotifyDestroyEnemy(this, true);
    }
    
    /// <summary>
    /// Shows a warning mark for 1 s, then charges to the guide line's height at its own x. Reaching
    /// the line is handled in OnTriggerEnter.
    /// </summary>
    private IEnumerator LeaveCoroutineRuntoPlayer()
    {
        
        Singleton<SoundManager>.Instance.PlayEffect("Ingame/mon_warning");
        Singleton<UISpawnManager>.Instance.WarringMark(this.transform, 1.0f);


        yield return new WaitForSeconds(1.0f);

        Vector3 target = Singleton<GameManager>.Instance.playerGuidlineTrasform.position;
        target.x = this.transform.position.x;

        float distance = Vector3.Distance(this.transform.position, target);
        
        returnMyPosition = this.transform.position;
        spineBody.state.TimeScale = 2;

        Singleton<SoundManager>.Instance.PlayEffect("Ingame/mon_charge");
        // Duration is 2.5 s per 800 units, so 400 units takes 1.25 s. EaseInBack first pulls
        // slightly back, then speeds toward the target.
        HOTween.To(this.transform,
                        2.5f * (distance / 800),
                        new TweenParms().Prop("position", target)
                        .Ease(EaseType.EaseInBack));

        yield return new WaitForSeconds(0.2f);

        // The dash effect stays attached in front of the body (local z -30) for the rest of the
        // charge.
        GameObject effect_dash = Singleton<IngameResourceManager>.Instance.SpawnDirectFromResource("Ingame/effect_dash").gameObject;
        effect_dash.transform.parent = this.transform;
        effect_dash.transform.localScale    = Vector3.one;
        effect_dash.transform.localPosition = new Vector3(0f, 0f, -30f);
    }

    private IEnumerator DelayAttack(float time) {
        yield return new WaitForSeconds(time);
        if (ProjectCUtil.IsContainAnimation(spineBody, "attack")) {
            spineBody.state.SetAnimation(0, "attack", false);                
        }
    }
    
    /// <summary>
    /// Boss skill check at each turn end. DelayAttack plays the animation only after its first
    /// yield, by which time currentAttackSkillId below is already set. If both skills come due in
    /// the same turn, both attacks start and the id ends as 2, so each animation event fires skill
    /// 2.
    /// </summary>
    void CheckBossEnemyTurn() {
        Debug.Log("CheckBossEnemyTurn");
        if(currentSkillTurn >= enemyData.Mon_SkillReq){

            StartCoroutine(DelayAttack(0f));
            currentAttackSkillId = 1;
            currentSkillTurn = 0;
            Debug.Log("bossturn attack 1");
        }
        
        if(currentSkillTurn2 >= enemyData.Mon_SkillReq2) {
            
            StartCoroutine(DelayAttack(0));
            currentAttackSkillId = 2;
            currentSkillTurn2 = 0;
            Debug.Log("bossturn attack 2");
        }

        // Starts the boss quiz one turn before skill 2 is due: with Mon_SkillReq2 = 4, the quiz
        // runs when the counter reads 3.
        if (currentSkillTurn2 == enemyData.Mon_SkillReq2 - 1) {
            Singleton<GameManager>.Instance.ZZSceneStage.BossQuizTurn();
        }
    }

    /// <summary>
    /// Sends a live enemy back to the pool; on an inactive object a second call does nothing.
    /// Gauges are reset to full before despawn because they are reused.
    /// </summary>
    private void DestroySelf() {
        if (!gameObject.activeSelf) {
            return;
        }

        StopAllCoroutines();
        HOTween.Kill(this.transform);

        if (enemyType == ZZGameDefine.EnemyType.NORMAL) {
            if(hpGaugeBar != null){				
				hpGaugeBar.Value = 1.0f;
				// The small gauge is moved under the resource manager's first child before
				// despawning, which detaches it from this enemy.
				hpGaugeBar.transform.parent = Singleton<IngameResourceManager>.Instance.transform.GetChild(0);
				Singleton<IngameResourceManager>.Instance.Despawn(hpGaugeBar.transform);
			}
		}
		else{			
			if(bossGaugeBar != null){				
				bossGaugeBar.hpGaugebar.Value = 1.0f;
				Singleton<IngameResourceManager>.Instance.Despawn(bossGaugeBar.transform);
			}
		}
		bossGaugeBar = null;
        hpGaugeBar   = null;

        // The trace bar is shared with other enemies, so it is only hidden.
        if (traceGaugeBar != null) {
            traceGaugeBar.HideBar();
        }

		Singleton<IngameResourceManager>.Instance.Despawn(transform);
    }

    /// <summary>
    /// Boss death. For 2 s the body jitters within -10..9 units of where it started while
    /// ie_BossDestroy2 shrinks it. Then it either plays the runaway animation or fades the skeleton
    /// out over 0.25 s and despawns.
    /// </summary>
    private IEnumerator ie_BossDestroy() {
        float _time = 0;
        Vector3 bossVec = this.transform.localPosition;

        if(bossGaugeBar != null){
            bossGaugeBar.hpGaugebar.Value = 1.0f;
            Singleton<IngameResourceManager>.Instance.Despawn(bossGaugeBar.transform);
            bossGaugeBar = null;
        }

        StartCoroutine(ie_BossDestroy2());

        _time = 0;
        while (_time < 2f)
        {
            _time += Time.deltaTime * Time.timeScale;
            transform.localPosition = new Vector3(bossVec.x + UnityEngine.Random.Range(-10, 10), bossVec.y + UnityEngine.Random.Range(-10, 10), bossVec.z);
            yield return null;
        }

        _time = 0;


        if (deathAnimation == ZZGameDefine.EnemyDeathAnimation.RUN_AWAY) {
            StartCoroutine(RunAway());
        } else {
            while (_time < 0.25f) {
                _time += Time.deltaTime * Time.timeScale;

                Skeleton skeleton = this.transform.FindChild("Panel - Animation").GetComponent<SkeletonAnimation>().skeleton;
                // Alpha drops by 4 per second (1 / 0.25), so it reaches about 0 at the end of the
                // loop.
                skeleton.a -= Time.deltaTime * 1.0f / 0.25f;
                yield return null;
            }
            DestroySelf();
        }
    }

    /// <summary>
    /// Takes 0.15 × the starting x and y scale off over 2 seconds of deltaTime, leaving the boss
    /// about 15% smaller.
    /// </summary>
    private IEnumerator ie_BossDestroy2() {
        float _time = 0;

        Vector3 scale = transform.localScale;
        while (_time < 2f) {
            _time += Time.deltaTime * Time.timeScale;
            transform.localScale -= new Vector3(scale.x * 0.15f * Time.deltaTime / 2f, scale.y * 0.15f * Time.deltaTime / 2f, 0);
            
            yield return null;
        }
    }

    /// <summary>
    /// Six death bursts, 0.3 s apart (scaled by timeScale), scattered ±1 unit in x around the body
    /// centre.
    /// </summary>
    private IEnumerator ie_BossDestoryEffect() {
        int index = 0;
        while (index < 6) {
            GameObject effectObj = Singleton<IngameResourceManager>.Instance.Spawn("Effect - DeadEnemy2").gameObject;
            effectObj.transform.position = new Vector3(this.transform.position.x + Random.Range(-1.0f, 1.0f), GetCenterPosition().y, this.transform.position.z - 15f);
            effectObj.transform.localScale = new Vector3(100, 100, 100);
            effectObj.transform.parent = Singleton<GameManager>.Instance.enemyEffectRootTransform;

            Singleton<IngameResourceManager>.Instance.DespawnByTime(effectObj.transform, 1f);

            yield return new WaitForSeconds(0.3f * Time.timeScale);
            index++;
        }
    }

	/// <summary>
	/// Parents the boss to the "moveObject" child of a newly instantiated UnitAnimationParent and
	/// plays its "runaway" clip. After the clip's length it restores the parent and scale, destroys
	/// the helper and despawns.
	/// </summary>
	private IEnumerator RunAway()
	{
		GameObject ob = GameObject.Instantiate(Resources.Load("Ingame/UnitAnimationParent") as GameObject) as GameObject;
		ob.transform.position = this.transform.position;
		Vector3 originalScale = this.transform.localScale;

		this.transform.parent = ob.transform.FindChild("moveObject");

		UnityEngine.Animation ani = ob.GetComponent<UnityEngine.Animation>();
		ani.Play("runaway");
		
		float curTime = 0;
		while (ani.clip.length > curTime)
		{
			curTime += Time.deltaTime;
			
			yield return null;
		}

        this.transform.parent = Singleton<IngameResourceManager>.Instance.transform;
		this.transform.localScale = originalScale;
		Destroy(ob);
        DestroySelf();
	}

    #endregion
    
    #region DamageEnemy
    /// <summary>
    /// Shows the HP ratio on whichever gauge the enemy has (250 of 1000 HP shows 0.25), then starts
    /// the red flash and the shake. An inactive enemy is ignored.
    /// </summary>
    public void DamageEnemy() {
        if (!gameObject.activeSelf) {
            return;
        }

        if (traceGaugeBar != null) {
            traceGaugeBar.SetValue(this.gameObject.GetHashCode(), enemyData.Name, (float)enemyData.CurrentMonHp / (float)enemyData.Mon_Hp);
        }
        else if (hpGaugeBar != null) {
            hpGaugeBar.Value = (float)enemyData.CurrentMonHp / (float)enemyData.Mon_Hp;
        }

        StartCoroutine(DamageShaderEffect());
        StartCoroutine(DamageEnemyShake());
    }

    /// <summary>
    /// Red flash for 0.07 s, bosses only. Color.red has a green of 0, so a first slot with green at
    /// or below 0.1 means a flash is already showing, and a new one is skipped.
    /// </summary>
    private IEnumerator DamageShaderEffect() {
        if (enemyType != ZZGameDefine.EnemyType.BOSS) {
            yield break;
        }

        if (spineBody.skeleton != null && spineBody.skeleton.Slots.Count > 0 && spineBody.skeleton.Slots[0].G <= 0.1f) {
            yield break;
        }


        
        foreach (var slot in spineBody.skeleton.Slots) {
            slot.SetColor(Color.red);
        }

        yield return new WaitForSeconds(0.07f);
        
        foreach (var slot in spineBody.skeleton.Slots) {
            slot.SetColor(Color.white);
        }
    }

    /// <summary>
    /// Shakes the "Panel - Animation" child rather than the root, so tweens on the root keep their
    /// positions. The child's local position is zeroed before and after.
    /// </summary>
    private IEnumerator DamageEnemyShake() {

        GameObject body = this.transform.FindChild("Panel - Animation").gameObject;

        body.transform.localPosition = Vector3.zero;


        Vector3 position = Vector3.zero;
        position.x += 3f;
        position.y += 3f;


        Tweener twn = HOTween.Shake(body.transform, 0.5f, "localPosition", position, 0.1f, 0.12f);

        while (!twn.isComplete) {
            yield return new WaitForEndOfFrame();
        }
        body.transform.localPosition = Vector3.zero;
    }
    #endregion


    #region Enemy Moving
    
    /// <summary>
    /// _parameter must hold "StartPos_X" and "StartPos_Y" floats plus "MovePos_X", "MovePos_Y",
    /// "Velocity", "Accel", "Limit", "Rest" and "summonType" strings.
    /// </summary>
    public void MoveTo(Hashtable _parameter) {
        StartCoroutine(ie_MoveTo(_parameter));
    }

    /// <summary>
    /// Each string is a '/'-separated list with one entry per segment, and every list needs at
    /// least as many entries as MovePos_X. Path points are lowered by half the collider height and
    /// offset by the enemies manager's local position.
    /// </summary>
    private IEnumerator ie_MoveTo(Hashtable _parameter)
    {
        float  StartPos_X  = (float )_parameter["StartPos_X"];
        float  StartPos_Y  = (float )_parameter["StartPos_Y"];
        string MovePos_X   = (string)_parameter["MovePos_X"];
        string MovePos_Y   = (string)_parameter["MovePos_Y"];
        string Velocity    = (string)_parameter["Velocity"];
        string Accel       = (string)_parameter["Accel"];
        string Limit       = (string)_parameter["Limit"];
        string Rest        = (string)_parameter["Rest"];
        
        string[] movePos_X = MovePos_X.Split('/');
        string[] movePos_Y = MovePos_Y.Split('/');
        string[] velocity = Velocity.Split('/');
        string[] accel = Accel.Split('/');
        string[] limit = Limit.Split('/');
        string[] rest = Rest.Split('/');
        
        float _time = 0.0f;
        summonType = (string)_parameter["summonType"];

        List<Vector3> path = new List<Vector3>();
        path.Add(new Vector3(StartPos_X, StartPos_Y - collider.bounds.size.y * 0.5f, 0) + Singleton<GameManager>.Instance.enemiesManager.transform.localPosition);
        float oldPercent = 0;

        for (int i = 0; i < movePos_X.Length; i++) {
            Vector3 pos = new Vector3(float.Parse(movePos_X[i]), float.Parse(movePos_Y[i]) - collider.bounds.size.y * 0.5f, 0) + Singleton<GameManager>.Instance.enemiesManager.transform.localPosition;
            path.Add(pos);
        }

        // Each segment runs for exactly its Rest seconds, whether or not the enemy reaches the
        // segment's end.
        for (int i = 0; i < movePos_X.Length; i++) {
            Vector3 moveVec = new Vector3(float.Parse(movePos_X[i]), float.Parse(movePos_Y[i]) - collider.bounds.size.y * 0.5f, 0);

            Vector3 direction = moveVec - transform.localPosition;
            float distance = Vector3.Distance(moveVec, transform.localPosition);
            direction = direction.normalized;

            float accelerando = float.Parse(accel[i]);
            float restTime = float.Parse(rest[i]);
            float limitAccelerando = float.Parse(limit[i]);
            float currentAccel = float.Parse(velocity[i]);
            float currentDistance = 0f;

            _time = 0.0f;
            while (_time < restTime) {
                
                _time += Time.deltaTime;
                // Speed changes by Accel per second and is clamped to Limit: a floor when slowing
                // down, a ceiling otherwise. Distance covered never passes the segment length.
                currentAccel += accelerando * Time.deltaTime;
                
                if (accelerando < 0) {//감속
                    if (currentAccel < limitAccelerando) {
                        currentAccel = limitAccelerando; 
                    }
                } else {
                    if (currentAccel > limitAccelerando) {
                        currentAccel = limitAccelerando;
                    }
                }
                
                currentDistance += currentAccel * Time.deltaTime;
                if (currentDistance > distance) {
                    currentDistance = distance;
                }
                // Fraction of the whole path: with 3 segments, halfway through the second gives
                // 0.5/3 + 1/3 = 0.5. oldPercent eases toward it by 2 × deltaTime each frame, so
                // the body trails the computed point.
                float percent = currentDistance / distance * (1f / (float)movePos_Y.Length) + (float)i / (float)movePos_Y.Length;
                oldPercent = Mathf.Lerp(oldPercent, percent, Time.deltaTime * 2f);
                iTween.PutOnPath(this.transform, path.ToArray(), oldPercent);
                
                yield return null;
            }
        }
    }
    #endregion

    #region  UpdateSkillTurnInfo
    public void UpdateSkillTurn(int _currentASTurn, int _maxASTurn) {
    }
    
    /// <summary>
    /// For non-normal enemies it waits 0.15 s when the turn count is 0 or at its maximum; in every
    /// other case it ends at once.
    /// </summary>
    public IEnumerator ie_UpdateSkillTurn(int _currentASTurn, int _maxASTurn) {
        if (enemyType != ZZGameDefine.EnemyType.NORMAL) {
            if (_currentASTurn == 0 || _currentASTurn == _maxASTurn) {
                float _time = 0.0f;
                while (_time < 0.15f) {
                    _time += Time.deltaTime;
                    yield return null;
                }
            }
        }
    }

    public void UpdateSummonTurn(int _currentASTurn, int _maxASTurn) {
    }
    
    public void ShowEnemySpawnAnimation() {
    
    }
    #endregion
    
    
    #region CheatDebug
    public void EnemyRageByCheat() {
        Debug.Log("add cheat rage");

        enemyData.AddRageByCheat();
    }
    #endregion
    
    #region Normal Attack Skill
    /// <summary>
    /// Time-based attack. The timer pauses while the quiz category is being chosen, and
    /// Mon_SkillReq is read as seconds. When UseActiveSkill returns a list, the attack animation
    /// starts with id 2, so the animation event fires UseActiveSkill2.
    /// </summary>
    private void AttackSkillProcessForNormalEnemy() {
        if (!Singleton<GameManager>.Instance.ZZSceneStage.IsSelectQuizCategoryMode()) {
            curSkillTime += Time.deltaTime;
        }

        if (curSkillTime > enemyData.Mon_SkillReq) {
            curSkillTime = 0;
            List<Hashtable> skillList = enemyData.UseActiveSkill();
            if (skillList != null) {
                currentAttackSkillId = 2;
                if (ProjectCUtil.IsContainAnimation(spineBody, "attack")) {
                    spineBody.state.SetAnimation(0, "attack", false);
                }
            }
        }
    }
    #endregion

    #region Summon Skill
    /// <summary>
    /// Summons on turn delays. Delays [2, 3] summon after 2 turns, again 3 turns later, then stop
    /// because the index has passed the list's end. A dead enemy does not summon, and summoned
    /// enemies use the current wave's common level and leave turn.
    /// </summary>
    private void SummonSkillProcessByTurn() {
        if (enemyData.summonSkillDelayList.Count == 0 || enemyData.summonSkillDelayList.Count <= currentSummonIndex) {
            return;
        }

        if (enemyData.CurrentMonHp <= 0) {
            return;
        }

        if (curSummonTurn >= enemyData.summonSkillDelayList[currentSummonIndex]) {
            curSummonTurn = 0;

            // summonSkillList may be shorter than the delay list, so the lookup index wraps before
            // lookup to stay in range.
            int summonListIndex = currentSummonIndex % enemyData.summonSkillList.Count;
            // An unknown summon skill id is passed over, as the resource load skips it.
            if (!ZZDataContainer.Instance.dicMonsterSummonList.ContainsKey(enemyData.summonSkillList[summonListIndex])) {
                currentSummonIndex++;
                return;
            }
            var sommonType = ZZDataContainer.Instance.dicMonsterSummonList[enemyData.summonSkillList[summonListIndex]];
            ZZDP_StageEvent stageData = Singleton<StageEventManager>.Instance.GetCurrentWaveStageEvent();
            
            Singleton<GameManager>.Instance.enemiesManager.SummonEnemiesByParentEnemy(sommonType, stageData.CommonLevel, stageData.CommonLeaveTurn);
            currentSummonIndex++;
        }
    }
    #endregion

    #region Gimmick Attack
    /// <summary>
    /// Removes a fraction of max HP, truncated: 1000 HP at rate 0.15 loses 150. The damage label
    /// always uses the Fire element. An enemy already at 0 HP is ignored.
    /// </summary>
    public void OnDamageByGimmick(float damageRate) {
        if (enemyData.CurrentMonHp <= 0) {
            return;
        }

        ZZDP_Enemy enemy = this.enemyData;
        int value = (int)(enemy.Mon_Hp * damageRate);
        enemy.CurrentMonHp -= (int)(enemy.Mon_Hp * damageRate);
        Singleton<UISpawnManager>.Instance.DamageLabel(transform.position, value, 1, false, ZZGameDefine.ElementType.Fire);

        if (enemy.CurrentMonHp <= 0) {
            Die();
        }
    }
    #endregion

    #region Bullet Hit -> Damage
    
    /// <summary>
    /// _parameter must hold int entries "bulletDmg", "elementType" and "skillType" and a bool
    /// "critical". Hits are ignored once the enemy is dead or the game is over.
    /// </summary>
    public void OnContactByBullet(Hashtable _parameter) {
        if (enemyData.CurrentMonHp <= 0 || Singleton<GameManager>.Instance.ZZSceneStage.IsGameOver()) {
            return;
        }

        int bulletDamage = (int)_parameter["bulletDmg"];
        bool bCritical = (bool)_parameter["critical"];
        
        var elementType = (ZZGameDefine.ElementType)(int)_parameter["elementType"];
        
        ZZDP_Enemy enemy = this.enemyData;
        int skillType = (int)_parameter["skillType"];
        if (enemy == null) {
            return;
        }

        Singleton<PlayerController>.Instance.AddBulletHit();
        
        int value = EnemyDamage(enemy.ArmorType, skillType, (ZZGameDefine.ElementType)elementType, bulletDamage, bCritical);
        enemy.CurrentMonHp -= value;
        
        // The barrier starts once HP falls to the threshold percent: with 1000 max HP and Barrier
        // 30, it starts at 300 HP or below.
        if (enemy.Barrier > 0 && 100f * ((float)enemy.CurrentMonHp / (float)enemy.Mon_Hp) <= enemy.Barrier && ie_barrier == null) {
            ie_barrier = ie_Barrier();
            StartCoroutine(ie_barrier);
        }

        Singleton<UISpawnManager>.Instance.DamageLabel(transform.position, value, ProjectCUtil.IsDefeatElement(enemyData.ElementType, elementType), bCritical, elementType);
        
        // Hit sound priority: critical first, then super armor, then normal skill, then any other
        // skill.
        if (bCritical) {
            Singleton<SoundManager>.Instance.PlayEffect("Ingame/mon_dmg_critical", false, 1f);
        } else if (enemyData.ArmorType == ZZGameDefine.EnemyArmorType.SUPER_ARMOR) {
            Singleton<SoundManager>.Instance.PlayEffect("Ingame/mon_dmg_shield");
        } else if (ProjectCUtil.IsNormalSkillType((int)_parameter["skillType"])) {
            Singleton<SoundManager>.Instance.PlayEffect("Ingame/mon_dmg_normal");
        } else {
            Singleton<SoundManager>.Instance.PlayEffect("Ingame/mon_dmg_skill");
        }
        
        DamageEnemy();


        if (enemy.CurrentMonHp <= 0) {
            Die();
        }
    }

    /// <summary>
    /// Does the kill bookkeeping, spawns the optional destroy effect at the body centre, then
    /// removes the enemy. A non-normal enemy is removed first. Only when the manager then reports
    /// no boss left does the stage stop spawning, stop the player's shots, clear the other enemies
    /// and end the barrier. A normal enemy drops coins before removal.
    /// </summary>
    private void Die() {
        if (summonType == "stage") {
            Singleton<BattleDataController>.Instance.AddMonsterKill(1);
        }

        Singleton<BattleDataController>.Instance.AddKillMonsterForMulti(Singleton<StageEventManager>.Instance.GetCurrentWave());

        Singleton<PlayerController>.Instance.MonsterKill();

        Hashtable parameter = new Hashtable();
        parameter.Add("enemyIndex", enemyIndex);

        if (!string.IsNullOrEmpty(enemyData.DestroyEffect)) {
            var effect = Singleton<IngameResourceManager>.Instance.Spawn(enemyData.DestroyEffect);
            if(effect != null) {
                effect.position = this.transform.position + collider.bounds.size.y * 0.5f * Vector3.up;
            }
        }

        if (enemyType != ZZGameDefine.EnemyType.NORMAL) {
            manager.NotifyDestroyEnemy(this);
            collider.enabled = false;
            if (manager.GetCurrentBoss() == null) {
                Debug.Log("boss die");
                manager.StopSpawnEnemies(parameter);
                Singleton<GameManager>.Instance.bulletManager.ShootStopCharacter();


                manager.DestoryAllEnemyExcludeBoss();

                Singleton<GameManager>.Instance.ZZSceneStage.OnNotifyBossDestory();

                if (ie_barrier != null) {
                    StopCoroutine(ie_barrier);
                }
            }
        }
        else {
            NormalEnemyItemDrop();

            manager.NotifyDestroyEnemy(this);                        
        }
    }


    /// <summary>
    /// Super armor limits a hit to 1 to 4 damage: 2 with an element advantage (result 1) and 1
    /// otherwise, doubled on a critical. Normal armor multiplies by 1.5 for normal skills or 1.2
    /// for other skills on an advantage, by 1 on a neutral match and by 0.7 otherwise, then adds a
    /// random -5% to 5% of the raw damage. Any other armor type takes the raw damage.
    /// </summary>
    private int EnemyDamage(ZZGameDefine.EnemyArmorType type, int skillType,  ZZGameDefine.ElementType elementType, int bulletDmg, bool bCritical) {
        int value = bulletDmg;

        switch (type) {        
            case ZZGameDefine.EnemyArmorType.SUPER_ARMOR: 
                value = 1;

                if (superArmorSprite == null) {
                    GameObject f = Instantiate(Resources.Load("Ingame/super_armor") as GameObject) as GameObject;
                    superArmorSprite = f.GetComponent<tk2dSprite>();
                    f.transform.parent = transform;
                    f.transform.localScale = Vector3.one * (this.collider.bounds.size.x / superArmorSprite.GetBounds().size.x) * 1.5f;
                    f.transform.localPosition = new Vector3(0, 0, -20);
                }
                HOTween.Kill(superArmorSprite.transform);
                HOTween.Kill(superArmorSprite);
                superArmorSprite.transform.localPosition = new Vector3(0, 0, -20);

                float _duration = 0.4f;
                float _distance = 0.4f;
                // The integer Random.Range(-1, 1) returns -1 or 0, so the shake offset points
                // left, down or diagonally down-left, or is zero.
                Vector3 dirVec = new Vector3(UnityEngine.Random.Range(-1, 1), UnityEngine.Random.Range(-1, 1), 0).normalized;
                HOTween.Shake(superArmorSprite.transform, _duration * 0.4f, "localPosition", superArmorSprite.transform.localPosition + dirVec * _distance * 100f, 0.3f, 0.12f);
                superArmorSprite.color = Color.white;
                HOTween.To(superArmorSprite, _duration,
                                       new TweenParms().Prop("color", new Color(1, 1, 1, 0.2f))
                                          .Ease(EaseType.Linear));

                
                if (ProjectCUtil.IsDefeatElement(enemyData.ElementType, elementType) == 1) {
                    if (bCritical) {
                        value = 4;
                    } else {
                        value = 2;
                    }
                } else {
                    if (bCritical) {
                        value = 2;
                    } else {
                        value = 1; 
                    }
                }



                break;
            case ZZGameDefine.EnemyArmorType.NORMAL:
                float result = 1;

                int elementResult = ProjectCUtil.IsDefeatElement(enemyData.ElementType, elementType);
                if (elementResult == 1) {//상극속성
                    if (ProjectCUtil.IsNormalSkillType(skillType)) {//일반스킬
                        result = 1.5f;
                    } else {
                        result = 1.2f;
                    }
                } else if (elementResult == 0) {//일반속성
                    result = 1;
                } else {//상성속성
                    result = 0.7f;
                }
                // Example: 100 raw damage at 1.5 gives 150 plus Random.Range(-5, 5), an int from
                // -5 to 4, so the hit is 145 to 154.
                value = ((int)(value * result)) + UnityEngine.Random.Range((int)(-value * 0.05f), (int)(value * 0.05f));
                break;
        }

        return value;
    }
    #endregion

    #region Barrier
    /// <summary>
    /// Shows a shield on a random side, mirrored when on the right. Every 10 s the shield is
    /// removed, and after a 1.5 s gap a new one appears on the opposite side, mirrored. The routine
    /// ends, destroying the shield, once HP reaches 0.
    /// </summary>
    public IEnumerator ie_Barrier() {
        shieldObject = Singleton<IngameResourceManager>.Instance.SpawnDirectFromResource("Ingame/ShieldObject").GetComponent<ShieldObject>();
        
        shieldObject.transform.parent = transform;

        int rand = Random.Range(0, 2);
        if (rand == 0) {
            shieldObject.transform.localPosition = new Vector3(-80, -50, -34);
            shieldObject.transform.localScale = Vector3.one;
        }
        else {
            shieldObject.transform.localPosition = new Vector3(80, -50, -34);
            shieldObject.transform.localScale = new Vector3(-1, 1, 1);
        }
        
        float _time = 0f;
        float _delayTime = 0f;
        float posx = 0f;
        float scalex = 0f;
        while (true) {
            if (enemyData.CurrentMonHp <= 0) {
                shieldObject.transform.parent = Singleton<IngameResourceManager>.Instance.transform;
                shieldObject.DestroyShield();
                yield break;
            }
            _time += Time.deltaTime;
            if (_time > 10f)
            {
                if (shieldObject != null) {
                    posx = shieldObject.transform.transform.localPosition.x;
                    scalex = shieldObject.transform.transform.localScale.x;
                    shieldObject.DestroyShield();
                    shieldObject = null;
                }

                if (_delayTime < 1.5f)
                {
                    _delayTime += Time.deltaTime;
                }

                else
                {
                    _delayTime = 0f;
                    _time = 0f;
                    shieldObject = Singleton<IngameResourceManager>.Instance.SpawnDirectFromResource("Ingame/ShieldObject").GetComponent<ShieldObject>();

                    shieldObject.transform.parent = transform;
                    // Negating the saved x position and x scale swaps the shield to the other
                    // side.
                    shieldObject.transform.localScale = new Vector3(-scalex, 1, 1);
                    shieldObject.transform.localPosition = new Vector3(-posx, -50, -34);
                }
            }
            yield return null;
        }
    }
    #endregion
}
