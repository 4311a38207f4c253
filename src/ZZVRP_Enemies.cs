/*
 * Owns every enemy on the battle panel. It spawns them from summon tables, advances their turns
 * and reacts when they are destroyed. Summon data becomes one Hashtable per occupied formation
 * slot. Normal enemies are then spawned 0.1 s apart by a coroutine, and bosses through a reserved
 * spawn sequence. enemyList holds every live enemy, bosses included, while currentBossList holds
 * only the bosses. Turn methods therefore skip bosses in enemyList and handle them through
 * currentBossList, so each enemy moves once per turn. bReservedBossSpawn marks a pending boss
 * between SpawnBoss and the boss's creation. It keeps IsExistEnemy true and stops an empty
 * enemyList from being read as the end of the wave.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ZZVRP_Enemies : ZZViewPanel
{

	private Enemy currentVRPBoss;

	/// <summary>
	/// Set in SpawnBoss and cleared only when CoroutineSpawnBoss reaches its end.
	/// </summary>
	bool bReservedBossSpawn;

	List<Enemy> enemyList = new List<Enemy> ();
	public List<Enemy> EnemyList {
		get { return enemyList; }
		set { enemyList = value; }
	}

	/// <summary>
	/// Bosses are also added to enemyList by CreateEnemyObj, so they appear in both lists.
	/// </summary>
	List<Enemy> currentBossList = new List<Enemy> ();

	#region -- Init --

	/// <summary>
	/// Built lazily on first access. Each entry pairs a message name with the handler invoked on
	/// this gameObject; "UpdateStageTurn" is routed to UpdateEnemyTurn.
	/// </summary>
	public override List<ZZDefinition.ZZMessageInformation> MessageInformations {
		get {
			if (messageInformations == null) {
				messageInformations = new List<ZZDefinition.ZZMessageInformation> ();

				messageInformations.Add (new ZZDefinition.ZZMessageInformation ("SpawnBoss", "SpawnBoss", gameObject));
				messageInformations.Add (new ZZDefinition.ZZMessageInformation ("SummonEnemies", "SummonEnemies", gameObject));
				messageInformations.Add (new ZZDefinition.ZZMessageInformation ("DestroyEnemy", "DestroyEnemy", gameObject));
				messageInformations.Add (new ZZDefinition.ZZMessageInformation ("StopSpawnEnemies", "StopSpawnEnemies", gameObject));
				messageInformations.Add (new ZZDefinition.ZZMessageInformation ("DamageEnemy", "DamageEnemy", gameObject));

				messageInformations.Add (new ZZDefinition.ZZMessageInformation ("UpdateStageTurn", "UpdateEnemyTurn", gameObject));
			}
			return messageInformations;
		}
		set
		{
			base.MessageInformations = value;
		}
	}
	#endregion

	public bool IsCurrentBoss(Enemy enemy)
	{
		return currentBossList.Contains(enemy);
	}

	// Summon 된 몬스터 턴 진행
	public void EnemyTurnByQuizSelect()
	{
		// Bosses advance first. The boss skip below stops them advancing twice, since they are
		// also in enemyList.
		foreach (Enemy item in currentBossList) 
		{
			item.NextTurn ();
		}

		foreach (Enemy item in enemyList) {
			if (item.EnemyType == ZZGameDefine.EnemyType.BOSS) {
				continue;
			}
			item.NextTurn ();
		}
	}

	// 일반적인 플레이어 가장 가까운 위치 기준
	public Enemy GetNearestEnemyPosition()
	{
		Vector3 playerPos = Singleton<GameManager>.Instance.playerGuidlineTrasform.position;
        float minDist = float.PositiveInfinity;
		Enemy nearestEnemy = null;

		// Null entries are skipped. With no usable enemy the result is null, and on equal
		// distances the earlier entry wins because the test is strict.
		foreach (Enemy item in enemyList) {
            if (item == null)
            {
                continue;
            }
			Vector3 itemPos = item.transform.position;
			// Flattening z makes the distance purely in the screen plane.
			playerPos.z = itemPos.z;
			float dist = Vector3.Distance (playerPos, itemPos);
			if (dist < minDist) 
			{
				minDist = dist;
				nearestEnemy = item;
			}
		}
		return nearestEnemy;
	}

	// 주어진 x좌표 기준으로 가장 가까운 적
	public Enemy GetNearestEnemyPositionByHorizon(float posX)
	{
		float minDist = float.PositiveInfinity;
		Enemy nearestEnemy = null;
		
		foreach (Enemy item in enemyList) {
            if (item == null)
            {
                continue;
            }
			Vector3 itemPos = item.transform.position;
			// y and z are copied from the enemy, so the distance is just |x − posX|. With posX 0,
			// enemies at x -30 and 50 give 30 and 50, and the first is chosen.
			Vector3 hPlayerPos = new Vector3 (posX, itemPos.y, itemPos.z);
			float dist = Vector3.Distance (hPlayerPos, itemPos);
			if (dist < minDist) 
			{
				minDist = dist;
				nearestEnemy = item;
			}
		}
		return nearestEnemy;
	}
	
	public void EnemyTurnByPlayerTurnComplete()
	{
		// 도망자 대비
		if (GetCurrentBoss () == null && enemyList.Count <= 2 && Singleton<PlayerController>.Instance.GetCurrentTurnBulletHitCount () <= 2 && Singleton<GameManager>.Instance.ZZSceneStage.GetCurrentCombo() > 0) {
			Debug.Log ("hit invalid");
			foreach (Enemy item in enemyList) {
				item.EnemyRageByCheat ();
			}
		}

		// When a boss comes next, normal enemies leave instead of attacking.
		if (Singleton<StageEventManager>.Instance.IsNextEventBossSpawn ())
		{
			LeaveNormalEnemyAll();
		}
		else
		{
			foreach (Enemy item in enemyList) {
				if (item.EnemyType == ZZGameDefine.EnemyType.BOSS) {
					continue;
				}
				item.CheckEnemyTurnByPlayerTurnEnd ();
			}
			
			float addDelay = 0.0f;
			foreach (Enemy item in enemyList) {
				if (item.EnemyType == ZZGameDefine.EnemyType.BOSS) {
					continue;
				}
				
				if (item.IsLeaveING ()) {
					continue;
				}
				// Delays stagger the penalty attacks: the first at 0.1 s, the second at 0.2 s, and
				// so on. Leaving enemies take no slot.
				addDelay += 0.1f;
				item.PenaltyAttack (addDelay);
			}
		}

		
		// Bosses check their turn end in every case, after the normal enemies.
		foreach (Enemy item in currentBossList) {
			item.CheckEnemyTurnByPlayerTurnEnd ();
		}
	}
	
	#region - summon Monster
	
	public List<System.Collections.Hashtable> CreateHashtableSummonEnemies(ZZDP_MonsterSummon _dataSummon, int level, int leaveTurn)
	{
		List<System.Collections.Hashtable> parameterList = new List<System.Collections.Hashtable>();
		
		if (ZZDataContainer.Instance.dicMonsterFormationList.ContainsKey (_dataSummon.FormationIndex) == false) {
			// Null here means the formation index is unknown; no tables are built.
			return null;
		}
		// 소환 할 몬스터 아이디
		List<ZZData_MonsterFormation> formationList = ZZDataContainer.Instance.dicMonsterFormationList [_dataSummon.FormationIndex];
		// Slots are numbered from 1 to match the formation's Position. A zero id leaves its slot
		// empty but still advances the count: ids {5, 0, 7} fill positions 1 and 3.
		int index = 1;
		foreach (int summonIndex in _dataSummon.MonsterIdList) {
			if (summonIndex == 0) {
				index++;
				continue;
			}
			
			System.Collections.Hashtable parameter = new System.Collections.Hashtable ();
			
			ZZData_MonsterFormation dataFormation = formationList.Find (x => x.Position == index);
			
			ZZDP_Enemy dataEnemy = GetSummonMonsterData (summonIndex, level, leaveTurn);
			parameter.Add ("data", dataEnemy);
			parameter.Add ("StartPos_X", dataFormation.StartPosX);
			parameter.Add ("StartPos_Y", dataFormation.StartPosY);
			parameter.Add ("MovePos_X", dataFormation.MovePosX);
			parameter.Add ("MovePos_Y", dataFormation.MovePosY);
			
			parameter.Add ("Velocity", dataFormation.Velocity);
			parameter.Add ("Accel", dataFormation.Accel);
			parameter.Add ("Limit", dataFormation.Limit);
			parameter.Add ("Rest", dataFormation.Rest);
			
			// The data object's hash code becomes the key that DamageEnemy and GetEnemyVRP later
			// match against EnemyIndex.
			parameter.Add ("enemyIndex", dataEnemy.GetHashCode());
			parameter.Add ("enemyName", dataEnemy.Name);
			parameter.Add("deathAnimation", _dataSummon.DeathType);
			parameter.Add("leaveTurn", leaveTurn);
			
			parameterList.Add(parameter);
			
			index++;
		}
		
		return parameterList;
	}
	
	private ZZDP_Enemy GetSummonMonsterData(int _summonIndex, int level, int leaveTurn)
	{
		// 적 정보 가져오기
		ZZData_Monster dataEnemy = null;
		
		// Returns null when the monster id is not in the table.
		if (ZZDataContainer.Instance.dicMonsterList.ContainsKey (_summonIndex)) 
		{
			dataEnemy = ZZDataContainer.Instance.dicMonsterList [_summonIndex];
		}
		
		ZZDP_Enemy enemyData = null;
		
		if (dataEnemy != null) {
			enemyData = new ZZDP_Enemy (dataEnemy.MonsterId, level);
		}
		
		return enemyData;
	}
	
	#endregion

	// 적이 존재하는지
	public bool IsExistEnemy()
	{
		// A reserved boss counts as an existing enemy even while enemyList is empty.
		if (bReservedBossSpawn == true)
		{
			return true;
		}
		
		if (enemyList.Count == 0)
		{
			return false;
		}
		
		return true;
	}

	public void StopSpawnEnemies(Hashtable _parameter)
	{
		// Stops every coroutine on this component, including staggered summons and the boss spawn
		// sequence.
		StopAllCoroutines();
	}
	
	private void SpawnEnemies(Hashtable _parameter)
	{
		float[] velArr = new float[]{-120f, 0f, 120f};
		int idx = UnityEngine.Random.Range(0, velArr.Length);
		
		Enemy item = CreateEnemyObj (_parameter);

		item.MoveTo (_parameter);
	}

	#region Spawn Boss(방문해제가 아니라 다른 종류의 보스가 온다)
	public void SpawnBoss(ZZDP_MonsterSummon summonData, int level)
    {
        // The flag is set before the coroutine starts, so checks made during the boss intro
        // already see a pending boss.
        bReservedBossSpawn = true;
		StartCoroutine(CoroutineSpawnBoss(summonData, level));
    }

    IEnumerator BossSiren()
    {
        Singleton<SoundManager>.Instance.PlayEffect("Ingame/cau_boss");
        yield return new WaitForSeconds(1.0f);
        Singleton<SoundManager>.Instance.PlayEffect("Ingame/cau_boss");
    }

	#region -- 방문해제 보스 출현 어뎁터 --

	IEnumerator CoroutineSpawnBoss(ZZDP_MonsterSummon summonData, int level)
	{
		ZZDP_StageBase dpStage = Singleton<BattleDataController>.Instance.CurrentDpStage;
		
		// Only on the stage's last wave does the boss intro play: effect, two sirens 1 s apart, a
		// 2 s wait, then the boss BGM. Otherwise no yield occurs and the boss spawns within the
		// SpawnBoss call.
		if (Singleton<StageEventManager>.Instance.GetCurrentWave () >= dpStage.MaxStageValue) 
		{
			Hashtable _parameter = new Hashtable ();
			
			_parameter.Add ("option", "slow");
			
			_parameter.Add ("name", "Effect - Boss");
			Singleton<GameManager>.Instance.ZZEffectController.EffectRun (_parameter);		
			
			StartCoroutine(BossSiren());
			
			yield return new WaitForSeconds(2f);
			
			// BGM
			Singleton<SoundManager>.Instance.PlayAssetbundleBGM (SoundManager.BGM_INDEX.BOSS_BATTLE);
		}
		
		// Normal enemies are sent away before the boss is summoned.
		LeaveNormalEnemyAll ();

		SummonBossByMonsterSummon (summonData, level);
		
		bReservedBossSpawn = false;
	}

	public void LeaveNormalEnemyAll()
	{
		foreach (Enemy item in enemyList) {
			if (item.EnemyType == ZZGameDefine.EnemyType.BOSS) {
				continue;
			}
			
			item.ForceLeaveEnemy ();
		}
	}

	#endregion


	/// <summary>
	/// Bosses are registered in currentBossList right after creation. Their summon skill is checked
	/// at once instead of waiting for a turn.
	/// </summary>
	IEnumerator SpawnBoss(Hashtable _parameter)
	{
		Enemy boss = CreateEnemyObj (_parameter);
		currentBossList.Add (boss);
		boss.MoveTo (_parameter);

		boss.ForceCheckSummonSkill();

		yield return null;
	}
	
	// 현재 적중 진행중인 보스
	public Enemy GetCurrentBoss()
	{
		if (currentBossList.Count == 0) 
		{
			return null;
		}
		// The first boss in the list counts as the current one.
		return currentBossList[0];
	}
	#endregion

	// 적 파괴
	public void NotifyDestroyEnemy(Enemy enemy, bool bRunaway = false)
	{
		if (enemy == null)
		{
			return;
		}
		
        // Bosses leave both lists and are destroyed without wave-end checks.
        if (enemy.EnemyType == ZZGameDefine.EnemyType.BOSS)
        {
			currentBossList.Remove(enemy);
			enemyList.Remove(enemy);
			enemy.DestroyEnemy (true);
        }
        else
        {
        	enemyList.Remove(enemy);
        	
			// Wave and stage completion are only evaluated when the last normal enemy goes and no
			// boss is pending.
			if (enemyList.Count == 0 && bReservedBossSpawn == false)
			{
				if (Singleton<StageEventManager>.Instance.IsCurrentWaveComplete())
				{
					// 이게 제일 먼저 도는 이유는 체스나 부적이 스킬 소환이나 조건 턴 소모에 의망 소환이 되면
					// 실제 리스트에서 삭제되지 않고 아이템 드랍이 되어서 때문에. 예) 플레이어 공격에 의한 부적 소환 -> 스킬턴 감소로 인한 보스 소환
					enemy.ForceItemDropForNextWave();
				}

				if (Singleton<StageEventManager>.Instance.IsCompleteStageEvent()) 
				{
					Singleton<GameManager>.Instance.ZZSceneStage.OnNotifyBossDestory();
				}
			}
			
			// A runaway enemy is destroyed with false, a killed one with true.
			enemy.DestroyEnemy (!bRunaway);
        }
	}
	
	public void DestoryAllEnemyExcludeBoss()
	{
		foreach (Enemy item in enemyList) {
			if (item.EnemyType == ZZGameDefine.EnemyType.BOSS) {
				continue;
			}
			item.DestroyEnemy(true);
		}
		// Removal happens after the loop, since changing the list inside the foreach would throw.
		enemyList.RemoveAll (item => item.EnemyType != ZZGameDefine.EnemyType.BOSS);
	}

	public void DamageEnemy(Hashtable _parameter)
	{
		int enemyIndex = (int)_parameter ["enemyIndex"];

		// An index with no matching enemy is ignored.
		Enemy data = enemyList.Find(item => item.EnemyIndex == enemyIndex);
		if (data == null)
		{
			return;
		}

		data.DamageEnemy ();
	}

	#region - summon MyEnemy -
	public void SummonEnemiesByMonsterSummon(
		ZZDP_MonsterSummon summonData, int level, int leaveTurn)
	{
		List<Hashtable> listTable = CreateHashtableSummonEnemies (
			summonData, level, leaveTurn);

		// stage - call by SendEnemyTurn
		StartCoroutine (SummonNormalMonsterByTimeSequence (listTable, "stage"));
	}
	IEnumerator SummonNormalMonsterByTimeSequence (List<Hashtable> parameter, string summonType)
	{
		foreach(Hashtable table in parameter)
		{
			// Hashtable.Add throws on an existing key, so each table can only pass through here
			// once; CreateHashtableSummonEnemies builds fresh ones per call.
			table.Add("enemyType", ZZGameDefine.EnemyType.NORMAL);
			table.Add ("summonType", summonType);
			// coroutine을 처리하고 있는 Enemy가 삭제되었을 수 있으니 this로 
			SpawnEnemies (table);
			
			// Enemies appear 0.1 s apart, in formation slot order.
			yield return new WaitForSeconds(0.1f);
		}
	}

    // 실시간으로 스킬에 의한 적이 소환
	public void SummonEnemiesByParentEnemy(
		ZZDP_MonsterSummon summonData, int level, int leaveTurn)
	{
		List<Hashtable> listTable = CreateHashtableSummonEnemies (
			summonData, level, leaveTurn);

		// stage - call by update
		// monster 일 때는 그냥 소환하도록 수정.
		StartCoroutine (SummonNormalMonsterByTimeSequence (listTable, "monster"));

	}

    private void SummonBossByMonsterSummon(ZZDP_MonsterSummon summonData, int level)
    {
        // Bosses get a leave turn of 0.
        List<Hashtable> listTable = CreateHashtableSummonEnemies(
            summonData, level, 0);
        
        foreach (Hashtable table in listTable)
        {
            table.Add("enemyType", ZZGameDefine.EnemyType.BOSS);
			StartCoroutine (SpawnBoss(table));
        }

    }
	#endregion
	
	private Enemy CreateEnemyObj(Hashtable _parameter)
	{
		// 스레드 문제로 몹 파일명은 파라메터로 넘겨서 prefab 참조한다.
		string prefabName = (string)_parameter["enemyName"];
			
        GameObject go = Singleton<IngameResourceManager>.Instance.Spawn(prefabName).gameObject as GameObject;
		Enemy enemy = go.GetComponent("Enemy") as Enemy;

		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;

		// A boss, which this test takes to be enemyType 1, is offset by -50 on local z from the
		// panel origin.
		if( _parameter.ContainsKey("enemyType") && ((int)_parameter["enemyType"]) == 1 ) //BOSS 타입
		{
			go.transform.localPosition += new Vector3 (0, 0, -50);
		}
		
		ZZDP_Enemy data = (ZZDP_Enemy)_parameter["data"];
		if (data == null) 
		{
            Debug.LogError("enemy data is null");
            return null;
		}
		
		enemy.InitEnemy (this, data, _parameter);
		enemyList.Add (enemy);

		return enemy;
	}

	public Enemy GetEnemyVRP( int _index )
	{
		foreach( Enemy item in EnemyList )
		{
            if (item == null)
            {
                continue;
            }
			if( item.EnemyIndex == _index )
			{
				return item;
			}
		}
		return null;
	}

	public void UpdateEnemyTurn(Hashtable _parameter)
	{
		// Every key read below must be present and hold an int, or the cast throws.
		int enemyIndex = (int)_parameter ["enemyIndex"];		
		Enemy targetEnemyVRP =  GetEnemyVRP(enemyIndex);

		int currentASTurnEnemy = (int)_parameter ["currentASTurnEnemy"];
		int reqASTurnEnemy = (int)_parameter ["reqASTurnEnemy"];
		int currentSMNTurnEnemy = (int)_parameter ["currentSMNTurnEnemy"];
		int reqSMNTurnEnemy = (int)_parameter ["reqSMNTurnEnemy"];
		
		// An index with no matching enemy leaves both turn displays untouched.
		if (targetEnemyVRP != null) {
			targetEnemyVRP.UpdateSkillTurn (currentASTurnEnemy, reqASTurnEnemy);
		}
		if (targetEnemyVRP != null) {
			targetEnemyVRP.UpdateSummonTurn (currentSMNTurnEnemy, reqSMNTurnEnemy);
		}
	}

	public void UpdateMirrorBossAttack(Hashtable _parameter)
	{
		int enemyIndex = (int)_parameter ["enemyIndex"];
		Enemy targetEnemyVRP = GetEnemyVRP(enemyIndex);
		
		int currentASTurnEnemy = (int)_parameter ["currentASTurnEnemy"];
		int reqASTurnEnemy = (int)_parameter ["reqASTurnEnemy"];

		// Only the skill turn is updated here, not the summon turn.
		targetEnemyVRP.UpdateSkillTurn (currentASTurnEnemy, reqASTurnEnemy);
	}
}
