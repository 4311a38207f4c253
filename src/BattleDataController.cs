/*
 * Keeps one battle's state in a singleton that survives scene loads, and splits its rewards and
 * scores across waves. Callers first set the team through SetBattleTeamDeck, the stage through
 * SetBattleStageSetting and the server reward through SetBattleReward. BattleStartSetting then
 * reads all three to set HP, reset counters, split the coin reward per wave and load the
 * multi-quest base score for each wave. During play, the quiz, kill, combo and wave-clear calls
 * update the counters and the cumulative multi score, and the end-of-battle results are stored for
 * later reads. ClearBattleData resets most of this state for the next battle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using static ZZGameDefine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;


/// <summary>
/// One shared instance is reached through Singleton&lt;BattleDataController&gt;.Instance; OnAwake
/// marks it DontDestroyOnLoad so battle state outlives scene changes.
/// </summary>
public class BattleDataController : Singleton<BattleDataController>
{

    /// <summary>
    /// Private copy of the caller's deck list, so later edits to the caller's list do not change
    /// it; GetCharacterList reads it together with supporter.
    /// </summary>
    private List<ZZDP_UserDeck> teamDeck = null;
    private ZZDP_Supporter supporter = null;



    public ObscuredInt Coin
    {
        get; private set;
    }
	public ObscuredInt Treasure
	{
		get; private set;
	}
	/// <summary>
	/// The setter clamps to 0..MaxHP, e.g. with MaxHP 300, setting 350 stores 300 and setting -20
	/// stores 0; while MaxHP is still 0, any value clamps to 0.
	/// </summary>
	public int CurrentHP
	{
		get { return currentHP; }
		set { 
            currentHP = value; 
            currentHP = Mathf.Clamp(currentHP, 0, MaxHP); 
        }
	}
	ObscuredInt currentHP = 0;
	public int MaxHP{ get; private set; }
    /// <summary>
    /// Integer HP turned into a fraction, e.g. 150 of 300 gives 0.5; WaveClear uses it for the HP
    /// score term and the stored HP percent.
    /// </summary>
    public float CurrentHPRatio
    {
        get { return (float)CurrentHP / (float)MaxHP; }
    }
	public ObscuredInt CorrectCount{ get; private set; }
	public ObscuredInt InCorrectCount{ get; private set; }
    public int MultiScore
    {
        get { return multiScore; }
    }
    /// <summary>
    /// Cumulative multi-quest score across waves; ClearBattleData resets it, BattleStartSetting
    /// does not.
    /// </summary>
    ObscuredInt multiScore = 0;
	public int CurrentStageTurn{ get { return currentStageTurn; } set{ currentStageTurn = value; } }
	public int CurrentMonsterKillCount{ get; private set; }
	public ZZDP_StageBase CurrentDpStage{ get; private set; }
	private int currentStageTurn = 0;
    /// <summary>
    /// Per-wave answer counts, zeroed at the end of every WaveClear so each wave's accuracy covers
    /// only that wave's answers.
    /// </summary>
    private ObscuredInt currentWaveCorrectCount;
    private ObscuredInt currentWaveInCorrectCount;
    /// <summary>
    /// ZZSceneStage.ClearTime as it was at the last wave clear; subtracting it from the current
    /// ClearTime gives the time spent in the current wave.
    /// </summary>
    private ObscuredFloat currentWaveClearTime;
	private List<ZZDP_Character> equipCharacters = null;
    private APIStageEndRes stageBattleResultByServer = null;
    private APIStageMultiEndRes multiStageBattleResultByServer = null;

    private BATTLE_REWARD battleReward = null;

    private BATTLE_RESULT_FOR_CLIENT battleResultData = null;

    /// <summary>
    /// Built on first read from teamDeck plus the supporter card, so both must be set before the
    /// first access.
    /// </summary>
    public List<ZZDP_Character> EquipCharacters
    {
		get { 
			if (equipCharacters == null) {
				equipCharacters = GetCharacterList();
			}
			return equipCharacters;
		}
		set { equipCharacters = value; }
    }

    List<System.Collections.Hashtable> currentQuizStatistic = new List<System.Collections.Hashtable>();

    bool bContinueLog = false;

    public void AddCoin( int count )
    {
		Coin += count;
    }

	public void AddTreasure( int count )
	{
		Treasure += count;
	}

    public void AddMonsterKill( int count )
    {
        CurrentMonsterKillCount += count;
    }

    /// <summary>
    /// One coin budget per wave, indexed by wave - 1, filled by BattleStartSetting; the second list
    /// holds the per-normal-enemy share for each wave.
    /// </summary>
    List<int> randomDropCoinListByWave = new List<int>();
    List<int> normalEnemyDropCoinAverageByWave = new List<int>();

    /// <summary>
    /// The first list is the base score per wave, parsed from common data; the other two get one
    /// entry per finished wave: cumulative score and remaining HP percent.
    /// </summary>
    List<ObscuredInt> multiWaveMasterScoreList = new List<ObscuredInt>();
    List<ObscuredInt> myMultiWaveScoreList = new List<ObscuredInt>();
    List<ObscuredInt> myMultiWaveRemainHpList = new List<ObscuredInt>();
    public int MultiQuizSpeedScore
    {
        get { return multiQuizSpeedScore; }
    }
    public int MultiWaveClearScore
    {
        get { return multiWaveClearScore; }
    }
    public int MultiMonsterKillScore
    {
        get { return multiMonsterKillScore; }
    }
    public int MultiQuizComboScore
    {
        get { return multiQuizComboScore; }
    }
    public int MultiLastWave
    {
        get { return multiLastWave; }
    }
    public void SetMultiLastWave( int wave)
    {
        multiLastWave = wave; 
    }
    
    ObscuredInt multiQuizSpeedScore = 0;
    ObscuredInt multiWaveClearScore = 0;
    ObscuredInt multiMonsterKillScore = 0;
    ObscuredInt multiQuizComboScore = 0;
    
    ObscuredInt multiLastWave = 0;

    ObscuredString battleToken = string.Empty;
    


    /* --- Real Time Battle --- */
    RealTimePlayers realTimePlayers = null;
    int realTimeMyIndex = 0;

    public RealTimePlayers GetRealTimePlayers()
    {
        return realTimePlayers;
    }

    public int GetRealTimeMyIndex()
    {
        return realTimeMyIndex;
    }

    public void SetRealTimePlayers( int myIndex, RealTimePlayers players )
    {
        realTimeMyIndex = myIndex;
        realTimePlayers = players;
    }
    /* --- Real Time Battle --- */



	private List<MULTI_QUEST_ENTRY_PLAYER_DATA> multiQuestEntryPlayerList = new List<MULTI_QUEST_ENTRY_PLAYER_DATA>();



    /// <summary>
    /// Raises the battle total and the current-wave count together, so WaveClear sees the same
    /// answers that GetQuizCorrectPercent counts.
    /// </summary>
    public void AddQuizCorrect()
	{
		CorrectCount++;
        currentWaveCorrectCount++;
	}


	public void AddQuizInCorrect()
	{
		InCorrectCount++;
        currentWaveInCorrectCount++;
	}


	public int GetCurrentQuizCount()
	{
		return CorrectCount + InCorrectCount;
	}

	/// <summary>
	/// Returns a 0..1 fraction, e.g. 3 correct and 1 incorrect gives 0.75; the early return also
	/// covers the case with no answers, where the division would be by zero.
	/// </summary>
	public float GetQuizCorrectPercent()
	{
		if(CorrectCount == 0)
		{
			return 0.0f;
		}

		return (float)CorrectCount / (float)(CorrectCount + InCorrectCount);
	}

	//--------------------------------------------------------------------------------------------------

	public List<ObscuredInt> GetMultiWaveClearScoreList()
	{
		return myMultiWaveScoreList;
	}

	public List<ObscuredInt> GetMultiWaveClearRemainHpList()
	{
		return myMultiWaveRemainHpList;
	}

    /// <summary>
    /// Adds a final entry with the cumulative score and 0 HP, so the two per-wave lists stay the
    /// same length as on a normal WaveClear.
    /// </summary>
    public void MultiWaveGameOverSetting()
    {
        myMultiWaveScoreList.Add( multiScore );
        myMultiWaveRemainHpList.Add( 0 );
    }

	/// <summary>
	/// wave is 1-based and must be 1 or more. An empty list gives 0, and waves past the list reuse
	/// the last entry, e.g. with [100, 200, 300], wave 2 gives 200 and wave 5 gives 300.
	/// </summary>
	public int GetMultiWaveScore( int wave )
	{
		if (multiWaveMasterScoreList.Count == 0) {
			return 0;
		}

		if ( multiWaveMasterScoreList.Count <= ( wave - 1) )
		{
			return multiWaveMasterScoreList[multiWaveMasterScoreList.Count - 1];
		}
		
		return multiWaveMasterScoreList[wave - 1];
	}

	/// <summary>
	/// In a multi quest, adds five terms built from the wave's base score. Example: base 1000, HP
	/// ratio 0.5 gives 500; 4 of 5 correct gives 800; 90 elapsed gives 1000 × (1 - 90/180) = 500; 5
	/// answers gives 1000 × (1 - 5/10) = 500; total 3300. Every stage type then rolls the equipment
	/// cooldown effects.
	/// </summary>
	public void WaveClear( int wave )
	{
		if ( CurrentDpStage.DataType == STAGE_DATA_TYPE.MULTI_QUEST )
		{
			int baseScore = GetMultiWaveScore( wave );
			int remainHpScore = (int)( baseScore * Singleton<BattleDataController>.Instance.CurrentHPRatio );
			// If no quiz was answered this wave, the answer share is 0.
			float correctPer = (currentWaveCorrectCount + currentWaveInCorrectCount) > 0 ? (float)currentWaveCorrectCount / (float)(currentWaveCorrectCount + currentWaveInCorrectCount) : 0.0f;
			int answerScore = (int)(baseScore * correctPer);
			// This is elapsed time since the last snapshot; at 180 or more the clamp makes the
			// time term 0.
			float remainClearTime = Singleton<GameManager>.Instance.ZZSceneStage.ClearTime - (float)currentWaveClearTime;
			float clearTimePer = Mathf.Max( 0.0f, 1.0f - ( remainClearTime / 180.0f));
			int clearTimeScore = (int)(baseScore * clearTimePer);
			// The term shrinks as more quizzes are answered in the wave and is 0 from 10 answers
			// on.
			int quizCountPenalty = (int)( baseScore * ( Mathf.Max( 0.0f, 1.0f - ( ( (float)currentWaveCorrectCount + (float)currentWaveInCorrectCount ) / 10.0f) ) ) );
			multiScore += baseScore + remainHpScore + answerScore + clearTimeScore + quizCountPenalty;
            multiWaveClearScore += baseScore + remainHpScore + answerScore + clearTimeScore + quizCountPenalty;

			// The list stores the running total after this wave, not this wave's share alone.
			myMultiWaveScoreList.Add( multiScore );
			myMultiWaveRemainHpList.Add( (int)( Singleton<BattleDataController>.Instance.CurrentHPRatio * 100.0f) );
		}

		float equipSkillValue = 0.0f;
		// Each character with a nonzero chance rolls separately: a roll in 0..100 at or below the
		// chance adds 1 to Cha_CurrentActSkillReq and refreshes the skill display.
		foreach ( ZZDP_Character character in EquipCharacters) {
			equipSkillValue = EquipSkillHelper.GetWaveClearCoolTimeReduceProbabillity( character );
			if( equipSkillValue != 0.0f)
			{
				float rand = UnityEngine.Random.Range( 0, 100.0f );
				if( rand <= equipSkillValue)
				{
					character.Cha_CurrentActSkillReq++;
                    Singleton<PlayerController>.Instance.UpdateActiveSkillTurn();
				}
			}
		}

		// A single roll for the whole team; on success every equipped character gains 1.
		equipSkillValue = EquipSkillHelper.GetWaveClearCoolTimeReduceAllProbabillity( EquipCharacters );
		if( equipSkillValue != 0.0f)
		{
			float rand = UnityEngine.Random.Range( 0, 100.0f );
			if( rand <= equipSkillValue)
			{
				EquipCharacters.ForEach( x => x.Cha_CurrentActSkillReq++ );
			}
		}

		// Snapshot and counter reset come after scoring, because the score above reads the values
		// from the wave that just ended.
		currentWaveClearTime = Singleton<GameManager>.Instance.ZZSceneStage.ClearTime;
		currentWaveCorrectCount = 0;
		currentWaveInCorrectCount = 0;
	}

	/// <summary>
	/// The base is 1% of the wave score, truncated, e.g. 1000 gives 10 and remainTime 3.5 gives 35;
	/// a wave score below 100 gives 0.
	/// </summary>
	public void AddQuizSpeedScoreForMulti( int wave, float remainTime )
	{
		int baseScore = (int)( GetMultiWaveScore( wave ) * 0.01f);
		int speedScore = (int)( remainTime * baseScore );
		multiQuizSpeedScore += speedScore;
		multiScore += (int)( speedScore );
	}

	public void AddKillMonsterForMulti( int wave )
	{
		int baseScore = (int)( GetMultiWaveScore( wave ) * 0.01f );
        multiMonsterKillScore += baseScore;
        multiScore += (int)( baseScore );
	}

	/// <summary>
	/// Combos below 2 score nothing; otherwise combo × 5% of the wave score, e.g. 3 × 50 = 150 at
	/// wave score 1000.
	/// </summary>
	public void AddQuizComboForMulti( int wave, int combocount )
	{
		if( combocount < 2 )
			return;

		int baseScore = (int)( GetMultiWaveScore( wave ) * 0.05f );
		int comboScore = combocount * baseScore;
        multiQuizComboScore += comboScore;
        multiScore += comboScore;
	}

	#region 2015 - 09 - 07 Added.
	/// <summary>
	/// wave is 1-based and has no bounds check, so it needs a wave within the list
	/// BattleStartSetting built.
	/// </summary>
	public int GetRemainCoinRandomDropByWave( int currentWave )
	{
		return randomDropCoinListByWave[currentWave - 1];
	}

	/// <summary>
	/// Waves past the list return 0 instead of reading out of range.
	/// </summary>
	public int GetAverageEnemyCoinDropCount( int currentWave )
	{
		if( normalEnemyDropCoinAverageByWave.Count <= (currentWave - 1) )
			return 0;

		return normalEnemyDropCoinAverageByWave[currentWave - 1];
	}

	/// <summary>
	/// Subtracts only while the budget is positive, so one large count can push it below zero, e.g.
	/// 5 - 8 = -3, and after that it no longer decreases.
	/// </summary>
	public void DecreaseWaveCoinForRandomDrop( int currentWave, int count )
	{
		if( randomDropCoinListByWave[currentWave - 1] > 0 )
			randomDropCoinListByWave[currentWave - 1] = randomDropCoinListByWave[currentWave - 1] - count;
	}

	#endregion

	protected override void OnAwake ()
	{
		base.OnAwake ();

		DontDestroyOnLoad(this);
	}

	/// <summary>
	/// Sums Cha_Hp of at most the first three entries; it reads the field directly, not the lazy
	/// EquipCharacters property, so the list must already exist.
	/// </summary>
	public int GetMaxHpByTeamDeck()
	{
		int result = 0;
		int count = 0;

		foreach( ZZDP_Character equip in equipCharacters  )
		{
			result += equip.Cha_Hp;
            count++;
            if ( count >= 3 )
                break;
		}

		return result;
	}

	/// <summary>
	/// True only once characters, supporter and stage are all set.
	/// </summary>
	public bool IsBattleSettingComplete()
	{
		if (equipCharacters == null || supporter == null) {
			return false;
        }

        if ( CurrentDpStage == null ) {
            return false;
        }

		return true;
	}

    public bool IsContinuePlay()
    {
        return bContinueLog;
    }

	/// <summary>
	/// Needs equipCharacters, a stage from SetBattleStageSetting, a reward from SetBattleReward and
	/// at least five EquipCharacters; MaxHP is set before CurrentHP so the clamp uses the new
	/// maximum.
	/// </summary>
	public void BattleStartSetting()
	{
		MaxHP = Singleton<BattleDataController>.Instance.GetMaxHpByTeamDeck();
		CurrentHP = MaxHP;
		CurrentStageTurn = 0;
		Coin = 0;
		CurrentMonsterKillCount = 0;
		CorrectCount = 0;
		InCorrectCount = 0;
        currentWaveCorrectCount = 0;
        currentWaveInCorrectCount = 0;
        currentWaveClearTime = 0.0f;
		bContinueLog = false;

		multiQuizSpeedScore = 0;
		multiQuizComboScore = 0;
		multiLastWave = 0;

        multiMonsterKillScore = 0;
        multiWaveClearScore = 0;

        battleReward.RandomDropSetting( CurrentDpStage.MaxStageValue );

		

		#region 2015 - 09 - 07  Added.
		randomDropCoinListByWave.Clear();
		int totalCoin = 0;
		// Every wave but the last gets the integer average minus up to 20%, and the last wave gets
		// the remainder so the sum equals rewardCoin. Example: 1000 coins over 5 waves gives an
		// average of 200; if each of the first four draws -15, they get 185 each (740 total) and
		// the last gets 260.
		for( int waveCount = 0; waveCount < CurrentDpStage.MaxStageValue - 1; waveCount++ )
		{
			int averageCoin = battleReward.rewardCoin / CurrentDpStage.MaxStageValue;
			int randomValue = (int)UnityEngine.Random.Range( averageCoin * -0.2f, 0 );
			int coinValue = (int)( averageCoin + randomValue );
			totalCoin += coinValue;
			randomDropCoinListByWave.Add( coinValue );
		}
		
		randomDropCoinListByWave.Add( battleReward.rewardCoin - totalCoin );

		// 자코 몬스터들 각 웨이브별로 리스트 작성.
		normalEnemyDropCoinAverageByWave.Clear();
		// Walks StageEvents by the same index as the coin list, so StageEvents needs an entry for
		// each wave.
		int waveCountIndex = 0;
		foreach( int coin in randomDropCoinListByWave )
		{
			bool isBossWave = false;
			int normalEnemyCount = 0;
			
			foreach (List<StageEventSummonData> eventList in CurrentDpStage.StageEvents[waveCountIndex].SummonDataListByWave) {
				foreach (StageEventSummonData summonData in eventList ) {
					// An unknown SummonId is skipped, as the resource load skips it.
					if( !ZZDataContainer.Instance.dicMonsterSummonList.ContainsKey( summonData.SummonId ) )
						continue;
					ZZDP_MonsterSummon summon = ZZDataContainer.Instance.dicMonsterSummonList[ summonData.SummonId ];
					if( summon.EnemyType == EnemyType.BOSS )
						isBossWave = true;

					// Counts every monster in each known summon group, bosses included.
					normalEnemyCount += summon.MonsterIdList.Count;
				}
			}

			int averageCoin = 0;

			// A boss wave holding more than 20 coins sets 20 aside before dividing, e.g. 260 coins
			// over 12 monsters gives 240 / 12 = 20; other waves divide everything, e.g. 185 / 10
			// gives 18.
			if( isBossWave && coin > 20 )
			{
				averageCoin = (int)( ( coin - 20 ) / (float)normalEnemyCount );
			}
			else
			{
				averageCoin = (int)( coin / (float)normalEnemyCount );
			}
			
			normalEnemyDropCoinAverageByWave.Add( averageCoin );
			
			waveCountIndex++;
		}
		#endregion


        // 멀티퀘스트의 경우 Wave 별 기준 점수가 있어서 처리해준다.
		#region Wave별 점수 계산.
        string[] waves = ZZDataContainer.Instance.dicCommonValue[ZZDATA_COMMON_VALUE_KEY.MULTI_QUEST_WAVE_SCORE].CommonValue.Split('/');
		// Values are '/'-separated; an entry TryParse cannot read adds 0. Scores are appended, and
		// only ClearBattleData empties this list.
		foreach( string s in waves )
		{
			int score = 0;
            int.TryParse(s, out score);
			multiWaveMasterScoreList.Add( score );
		}
        #endregion


		// The first three start with a counter of 0, while entries 3 and 4 start at their full
		// requirement value.
		for( int i = 0; i < 3; i++ )
			EquipCharacters[i].Cha_CurrentActSkillReq = 0;

        EquipCharacters[3].Cha_CurrentActSkillReq = EquipCharacters[3].Cha_ActSkillReq;
        EquipCharacters[4].Cha_CurrentActSkillReq = EquipCharacters[4].Cha_ActSkillReq;
    }

    /// <summary>
    /// Writes the backing field, restoring full HP; the quiz and score counters carry over.
    /// </summary>
    public void ContinuePlayerData()
    {
        bContinueLog = true;
        currentHP = MaxHP;
    }

    /// <summary>
    /// Each stat is the midpoint of its min..max range. For int stats the added half is truncated,
    /// e.g. 100..151 gives 100 + 25 = 125; crit stays a float. Returns null when no equipment
    /// matches the id.
    /// </summary>
    ZZDP_UserEquip CreateDummyUserEquip( int id, int level )
    {
        ZZData_UserEquip data = new ZZData_UserEquip();

        ZZData_Equip equipData = ZZDataContainer.Instance.equipList.Find( x => x.EquipmentId == id );
        if (equipData == null) {
            return null;
        }

        int equipAttack = equipData.BaseAttackMin + (int)((equipData.BaseAttackMax - equipData.BaseAttackMin) * 0.5f);
        int equipHp = equipData.BaseHpMin + (int)((equipData.BaseHpMax - equipData.BaseHpMin) * 0.5f);
        float equipCrt = equipData.BaseCriticalMin + (equipData.BaseCriticalMax - equipData.BaseCriticalMin) * 0.5f;

        int attackFull = equipData.FullAttackMin + (int)((equipData.FullAttackMax - equipData.FullAttackMin) * 0.5f);
        int hpFull = equipData.FullHpMin + (int)((equipData.FullHpMax - equipData.FullHpMin) * 0.5f);
        float critFull = equipData.FullCriticalMin + (equipData.FullCriticalMax - equipData.FullCriticalMin) * 0.5f;

        data.equipAttackBase = equipAttack;
        data.equipHpBase = equipHp;
        data.equipCrtBase = equipCrt;
        data.equipAttackFull = attackFull;
        data.equipHpFull = hpFull;
        data.equipCrtFull = critFull;
        data.equipId = id;
        data.equipLevel = level;

        return new ZZDP_UserEquip( data );
    }

	#region MultiQuestEntry
	public int GetMultiEntryPlayerCount()
	{
		return multiQuestEntryPlayerList.Count;
	}
	#endregion

	/// <summary>
	/// Deck cards come first in deck order and the supporter card goes last; teamDeck and supporter
	/// must both be set.
	/// </summary>
	List<ZZDP_Character> GetCharacterList()
	{
		List<ZZDP_Character> result = new List<ZZDP_Character>();
		
		foreach( ZZDP_UserDeck deckSlot in teamDeck )
		{
			result.Add( deckSlot.Card );
		}
		
		result.Add( supporter.Card );

		return result;
	}

	public void IncreaseSkillTurn ()
	{
		foreach (ZZDP_Character current in EquipCharacters) {
			current.Cha_CurrentActSkillReq += 1;
		}

		PlayerController.Instance.UpdateActiveSkillTurn();
	}

	/// <summary>
	/// A correct answer raises each character's combo. When the first threshold is reached, the
	/// combo resets to 0 and the counter gains 1, so the second check sees 0 on that answer; when
	/// only the second is reached, the counter gains 2. A wrong answer resets the combo, and the
	/// display refreshes only if some threshold fired.
	/// </summary>
	public void CharacterTurnProcess( bool bCorrect )
	{
		bool bEquipFullSkillSkillReady = false;

		foreach( ZZDP_Character character in EquipCharacters)
		{
			if (bCorrect) {
				character.Cha_CurrentComboForEquipSkill++;
				int comboCoolTimeReduce = EquipSkillHelper.GetComboCoolTimeReduce1( character );
				if( comboCoolTimeReduce != 0)
				{
					if( character.Cha_CurrentComboForEquipSkill >= comboCoolTimeReduce)
					{
                        Debug.Log("combo cool reduce 1");
						character.Cha_CurrentComboForEquipSkill = 0;
						character.Cha_CurrentActSkillReq += 1;
						bEquipFullSkillSkillReady = true;
					}
				}

				comboCoolTimeReduce = EquipSkillHelper.GetComboCoolTimeReduce2( character );
				if( comboCoolTimeReduce != 0)
				{
					if( character.Cha_CurrentComboForEquipSkill >= comboCoolTimeReduce)
					{
                        Debug.Log("combo cool reduce 2");
						character.Cha_CurrentComboForEquipSkill = 0;
						character.Cha_CurrentActSkillReq += 2;
						bEquipFullSkillSkillReady = true;
					}
				}
			} else {
				character.Cha_CurrentComboForEquipSkill = 0;
			}
		}

		if( bEquipFullSkillSkillReady)
			PlayerController.Instance.UpdateActiveSkillTurn();
	}

    private void SetBattleTeamDeck(List<ZZDP_UserDeck> deckList)
    {
        teamDeck = new List<ZZDP_UserDeck>(deckList);
    }

    private void SetSupporter(ZZDP_Supporter support)
    {
        supporter = support;
    }

    /// <summary>
    /// Adds one entry with three keys per answered quiz; entries build up until ClearBattleData.
    /// </summary>
    public void AddQuizStatistic( int category, int level, bool bCorrect )
    {
        Hashtable data = new Hashtable();
        
		data.Add("category", category );
		data.Add("level", level );
		data.Add("correct", bCorrect );

		currentQuizStatistic.Add( data );
    }

	public List<System.Collections.Hashtable> GetQuizStatistic()
	{
		return currentQuizStatistic;
	}

	/// <summary>
	/// Rebuilds equipCharacters right away, so the lazy property does not keep returning the
	/// previous team.
	/// </summary>
	public void SetBattleTeamDeck( List<ZZDP_UserDeck> List, ZZDP_Supporter sp )
	{
        teamDeck = new List<ZZDP_UserDeck>( List );
        supporter = sp;

		equipCharacters = GetCharacterList();
	}

    /*
     * 멀티 퀘스트에 입장하면서 장착한 카드 정보로부터 guest 의 전투 상황을 재현하기 위해
     * 사용한다. 기존의 처리 구조상 필요한 데이터를 덮어씌워주는 처리 방식을 사용하는 구조인
     * 터라, 멤버 변수들의 값을 초기화해주지 않으면 장착한 카드 리스트가 누적됨으로 인해 
     * 오류가 일어난다.
     */
    public void SetBattleTeamDeck( List<ZZDP_Character> List, ZZDP_Supporter sp )
    {
        // teamDeck is left untouched here; the list is a fresh copy with the supporter card
        // appended last.
        equipCharacters = new List<ZZDP_Character>(List);
        equipCharacters.Add( sp.Card );
        supporter = sp;
    }


    /// <summary>
    /// List.Find gives null when no stage has that level, and IsBattleSettingComplete then stays
    /// false.
    /// </summary>
    public void SetBattleStageSetting( int mapIndex, int subIndex )
	{
		var map = new ZZDP_Map( mapIndex );

		CurrentDpStage = map.StageList.Find( item => item.DpStageLevel == subIndex );
	}

	public void SetBattleStageSetting( ZZData_QuestStage data )
	{
		var map = new ZZDP_Map( data.MapId );
		
		CurrentDpStage = map.StageList.Find( item => item.DpStageLevel == data.StageLevel );
	}

    public void SetBattleStageSetting(ZZData_MultiStageInfo data)
    {
        this.CurrentDpStage = new ZZDP_MultiStage(data);
    }

	public void SetBattleResultForClient(BATTLE_RESULT_FOR_CLIENT battleResult)
	{
		battleResultData = battleResult;
	}

	public void SetBattleResultByServerData( APIStageEndRes resultPacket)
	{
		stageBattleResultByServer = resultPacket;
	}

    public void SetMultiBattleResultByServerData(APIStageMultiEndRes resultPacket)
    {
        this.multiStageBattleResultByServer = resultPacket;
    }

	public BATTLE_RESULT_FOR_CLIENT GetBattleResultForClient()
	{
		return battleResultData;
	}

	public APIStageEndRes GetBattleResultByServerData()
	{
		return stageBattleResultByServer;
	}

    public APIStageMultiEndRes GetMultiBattleResultByServerData()
    {
        return this.multiStageBattleResultByServer;
    }

    public void SetBattleToken( string token )
    {
        battleToken = token;
    }

    public string GetBattleToken()
    {
        return battleToken;
    }

	/// <summary>
	/// Each call replaces the reward. The coin is set before the null check, so a start response
	/// without items still carries its coin. Each item is stored both as data and as a
	/// "category|id|count" string.
	/// </summary>
	public void SetBattleReward(APIStageStartRes reward)
	{
		battleReward = new BATTLE_REWARD();

        battleReward.rewardCoin = reward.stageDropGold;
        if (reward.monsterDropItems == null) {
            return;
        }

        foreach ( RewardItem temp in reward.monsterDropItems )
        {
            BATTLE_DROP_ITEM_DATA data = new BATTLE_DROP_ITEM_DATA();
            data.itemCategory = temp.rewardItemCategory;
            data.itemId = temp.rewardItemId;
            data.itemCount = temp.rewardItemNum;
            battleReward.dropItems.Add(data);

            battleReward.monsterDropItemInfo.Add( temp.rewardItemCategory + "|" + temp.rewardItemId + "|" + temp.rewardItemNum );
        }
    }

	public BATTLE_REWARD GetBattleReward()
	{
		return battleReward;
	}

    public ZZDP_Supporter GetSupporter()
    {
        return supporter;
    }

    public List<ZZDP_UserDeck> GetBattleTeamDeck()
    {
        return teamDeck;
    }

    
    /// <summary>
    /// The real-time players, entry player list, multi end result and per-wave coin lists are not
    /// touched here.
    /// </summary>
    public void ClearBattleData()
    {
        teamDeck = null;
        supporter = null;
        CurrentDpStage = null;

		currentQuizStatistic.Clear();

        battleResultData = null;
		stageBattleResultByServer = null;
		battleReward = null;
		Coin = 0;
		currentStageTurn = 0;
		multiScore = 0;
		
        equipCharacters = null;
		Treasure = 0;

        CurrentStageTurn = 0;
        CorrectCount = 0;
        InCorrectCount = 0;
        currentWaveCorrectCount = 0;
        currentWaveInCorrectCount = 0;
        currentWaveClearTime = 0.0f;
        bContinueLog = false;

        multiQuizSpeedScore = 0;
        multiQuizComboScore = 0;

        multiMonsterKillScore = 0;
        multiWaveClearScore = 0;

        multiLastWave = 0;

        battleToken = string.Empty;
        myMultiWaveScoreList.Clear();
        myMultiWaveRemainHpList.Clear();
        multiWaveMasterScoreList.Clear();
    }

	/// <summary>
	/// A null list is ignored; any other list is kept by reference, not copied.
	/// </summary>
	public void SetMultiQuestEntryPlayerData( List<MULTI_QUEST_ENTRY_PLAYER_DATA> list )
	{
		if(list == null)
			return;
		
		multiQuestEntryPlayerList = list;
	}

	public List<MULTI_QUEST_ENTRY_PLAYER_DATA> GetMultiQuestEntryPlayerData()
	{
		return multiQuestEntryPlayerList;
	}

} // class : BattleDataController

/*
 * 전투의 보상 관련된 데이터를 관리하는 Class.
 */
public class BATTLE_REWARD
{
    /// 전투 보상으로 제공될 코인 수.
    public ObscuredInt rewardCoin;
    /// 몬스터가 사망했을 시 아이템이 드롭되는 보상 시스템의 ID.
    public ObscuredInt monsterDropRewardGroupId;

    public List<string> monsterDropItemInfo = new List<string>(); //전투 종료 시 client stat 처리용
    public List<BATTLE_DROP_ITEM_DATA> dropItems = new List<BATTLE_DROP_ITEM_DATA>();

    /// <summary>
    /// One list per wave, indexed by wave - 1, filled by RandomDropSetting.
    /// </summary>
    private List<List<BATTLE_DROP_ITEM_DATA>> waveDropList = new List<List<BATTLE_DROP_ITEM_DATA>>();


    /// <summary>
    /// Deals items from the last wave backward, drawing a random remaining item for each wave.
    /// Example: 7 items over 3 waves go to waves 3, 2, 1, 3, 2, 1, 3, so wave 3 gets 3 and the
    /// others 2. The pass counter ends the loop after 22 passes even if items remain.
    /// </summary>
    public void RandomDropSetting( int waveCount )
    {
        waveDropList.Clear();

        for(int i = 0; i < waveCount; i++)
        {
            waveDropList.Add( new List<BATTLE_DROP_ITEM_DATA>() );
        }

        if( dropItems.Count <= 0 )
            return;

        List<BATTLE_DROP_ITEM_DATA> remainItems = new List<BATTLE_DROP_ITEM_DATA>( dropItems );
        int loopCount = 0;
        while( remainItems.Count > 0 )
        {
            for( int wave = waveCount - 1; wave >= 0; wave-- )
            {
                if( remainItems.Count == 0 )
                    break;

                int index = UnityEngine.Random.Range( 0, remainItems.Count );
                waveDropList[wave].Add( remainItems[index] );
                remainItems.RemoveAt( index );
            }

            if( loopCount++ > 20 )
                break;
        }
    }

    /// <summary>
    /// wave is 1-based and must be within the count passed to RandomDropSetting.
    /// </summary>
    public List<BATTLE_DROP_ITEM_DATA> GetWaveDropItemByRandom( int wave )
    {
        return waveDropList[wave-1];      
    }

    
} // class : BATTLE_REWARD

/*
 * 몬스터가 사망했을 시 드롭되는 아이템의 데이터를 관리하는 Class.
 */
public class BATTLE_DROP_ITEM_DATA
{
    /// 드롭 대상 아이템의 Category.
    public ObscuredInt itemCategory;
    /// 드롭 대상 아이템의 ID.
    public ObscuredInt itemId;
    /// 드롭 대상 아이템의 수량.
    public ObscuredInt itemCount;
} // class : BATTLE_DROP_ITEM_DATA

/// <summary>
/// Plain holder stored by SetBattleResultForClient and read back by GetBattleResultForClient.
/// </summary>
public class BATTLE_RESULT_FOR_CLIENT
{
	public ObscuredInt rank;			//전투 결과에 대한 등급

	public ObscuredInt clearTime;		
	public ObscuredInt remainHpPercent;

	public ObscuredInt correctPercent;

	public STAGE_DATA_TYPE stageType;
}
