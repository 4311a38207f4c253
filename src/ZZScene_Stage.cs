/*
 * Runs one battle stage as a chain of Unity coroutines and Invoke calls. Start sets up the
 * managers, music and an optional story talk or tutorial, then reaches IngameReady; IngameStart
 * opens the first category choice and starts the clear timer and an enemy watchdog. Choosing a
 * category runs ShowQuiz, which draws a question with PickQuizData and shows the O/X or
 * four-choice panel. An answer or time-out runs the correct or incorrect coroutine, which advances
 * the turn and starts ShowQuiz again only while ie_ShowQuiz is null; bShowQuizING decides whether
 * answer buttons are accepted. A boss kill, game over or give-up ends in a server request whose
 * response handler applies the result and loads the next scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// Scene - Stage
/// 
/// 주요기능 스테이지 씬
/// 
/// 작업내용
/// - Start() : 씬이 로드되고 실행되는 코구루틴 콜백 함수 
/// - ShowQuiz() : 퀴즈 애니메이션 재생후 퀴즈 내용,카테고리,레벨 설정
/// - CheckCorrectIncorect() : 퀴즈 정답체크
/// 
/// </summary>
public class ZZScene_Stage : ZZScene 
{
	/// <summary>
	/// Stage tuning values. Start copies the two quiz delays into ZZGameDefine statics that the
	/// answer coroutines wait on, and the background speed fields are broadcast as "BG_Speed" at
	/// each phase.
	/// </summary>
	public ZZScene_Stage_Data   ZZSceneStageData;
	public Test_Character_Setting Test_Character;

	/// <summary>
	/// The four category ids drawn by ShowQuizCategory, in slot order 0 to 3. Slots 0 and 2 form
	/// the left pair and slots 1 and 3 the right pair, which is how ie_OnClickQuizCategorySelect
	/// reads them back.
	/// </summary>
	List<int>					selectedQuizCategory = new List<int>();
	/// <summary>
	/// Bonus value per slot, parallel to selectedQuizCategory. The two slots whose index parity
	/// matches the random side share one value from 0–5, and the other two share one from 25–30.
	/// </summary>
	List<int>					selectedQuizCategoryBonus = new List<int>();
	/// <summary>
	/// The chosen pair of categories. PickQuizData draws from Key or Value at random and falls back
	/// to the other one when the first draw returns null.
	/// </summary>
	KeyValuePair<int, int>					currentSelectQuizCategory = new KeyValuePair<int, int>();

	// 스테이지 타이머 이벤트 값 정의
	private IEnumerator					ie_ShowQuiz = null;

	/// <summary>
	/// True while the category choice is on screen. ShowQuiz exits at once while it is set, and the
	/// enemy watchdog does not schedule a new quiz during it.
	/// </summary>
	private bool 						isSelectedQuizCategory = false;

	/// <summary>
	/// Set on game over and when the boss clear check starts. It ends the ClearTimer loop, turns
	/// ShowQuiz and the time-over coroutine into no-ops, and makes a second GameOver call return
	/// early. ContinueGame resets it.
	/// </summary>
	private bool						b_GameOver = false;
	/// <summary>
	/// Consecutive correct answers. GetQuizLevelByAttackBonusStack turns it into the level of the
	/// next quiz. A wrong answer resets it unless the player's incorrect-combo-continue can be
	/// used.
	/// </summary>
	int									Combo = 0;
	int									coin = 0;
	/// <summary>
	/// Starts at 100, rises by 5 on each wrong answer and is capped at 150 by AddMonsterRageValue;
	/// ContinueGame puts it back to 100.
	/// </summary>
	int									monsterRageValue = 100;
	float								clearTime = 0;
	/// <summary>
	/// Kept so that GameClear can stop the running ClearTimer coroutine.
	/// </summary>
	IEnumerator							ie_ClearTimer = null;
	int 								isSelectAnswer = -1;

	/// <summary>
	/// True from the moment the quiz text is broadcast until the quiz is answered, times out or is
	/// withdrawn by the watchdog. The answer click handlers ignore input while it is false, so a
	/// quiz takes only one answer.
	/// </summary>
	bool								bShowQuizING = false;
	/// <summary>
	/// Exposed through IsShootTime. It is true from the start of answer handling until the penalty
	/// or enemy-turn wait that follows has finished.
	/// </summary>
	bool								bShootTime = false;

	/// <summary>
	/// Set by BossQuizTurn. While it is set, PickQuizData draws a boss word quiz and the category
	/// name is sent as "?". CheckStageTurn and OnNotifyBossDestory clear it.
	/// </summary>
	bool								bBossQuiz = false;

	/// <summary>
	/// Set when the player confirms giving up. OnResponsGameResult then skips applying gold and
	/// rewards and goes to the battle-end loading scene.
	/// </summary>
	bool								bGiveUp = false;

	// 퀴즈화면 애니메이션 상태체크하기위해
	private Animator					currentQuizPanelAnimator;

	/// <summary>
	/// The quiz on screen. The answer checks compare the player's choice with its Answer, or with
	/// convertAnswerFor4in1 on the four-choice panel.
	/// </summary>
	ZZData_Quiz							currentQuiz;
	//////////////////////////////////////////////////////////////////////////
	CodeStage.AntiCheat.ObscuredTypes.ObscuredBool bTutorialStage = false;
	//////////////////////////////////////////////////////////////////////////

	public int Coin
	{
		get
		{
			return coin;
		}
		set
		{
			coin = value;
		}
	}

	/// <summary>
	/// Seconds counted by ClearTimer since the first category choice. Results truncate it to whole
	/// seconds.
	/// </summary>
	public float ClearTime
	{
		get
		{
			return clearTime;
		}
		set
		{
			clearTime = value;
		}
	}


	// 스테이지 시작하면서 클리어 타임 초기화 및 갱신
	IEnumerator ClearTimer()
	{
		// Reset on each start. Time.deltaTime is scaled time, so while the continue dialog holds
		// the time scale at 0 no time is added.
		ClearTime = 0;
		// The loop ends on the frame after b_GameOver becomes true.
		while (b_GameOver == false)
		{
			ClearTime += Time.deltaTime;
			yield return null;
		}
	}



	public bool IsGameOver()
	{
		return b_GameOver;
	}

	// 퀴즈 카테고리를 선택하는 상태인지 체크
	public bool IsSelectQuizCategoryMode()
	{
		return isSelectedQuizCategory;
	}

	public int GetMonsterRageValue()
	{
		return monsterRageValue;
	}

	public int GetCurrentCombo()
	{
		return Combo;
	}

	/// <summary>
	/// Returns null before Start has assigned the default quiz panel.
	/// </summary>
	public Transform GetCurrentQuizPanelTransform()
	{
		if (currentQuizPanelAnimator == null)
		{
			return null;
		}
		return currentQuizPanelAnimator.transform;
	}

	/// <summary>
	/// Each label here gets the quiz font in Start.
	/// </summary>
	public UILabel[] labelListForFontSetting;
	/// <summary>
	/// Unity runs Start as a coroutine. All set-up before the yield happens in the first frame, and
	/// the choice between story, tutorial and direct start is made one frame later.
	/// </summary>
	IEnumerator Start()
	{
		// The background is initialised before anything else in the scene runs.
		Singleton<GameManager>.Instance.backgroundController.InitBg();

		UIFont quizFont = Singleton<IngameResourceManager>.Instance.GetQuizFont().GetComponent<UIFont>();
		foreach (UILabel label in labelListForFontSetting)
		{
			label.bitmapFont = quizFont;
		}

		
		// In a multi quest the ranking panel is filled with the entry players before battle data
		// is set up.
		if (Singleton<BattleDataController>.Instance.CurrentDpStage.DataType == ZZGameDefine.STAGE_DATA_TYPE.MULTI_QUEST)
		{
			Singleton<GameManager>.Instance.InitMultiRankingPanel(Singleton<BattleDataController>.Instance.GetMultiQuestEntryPlayerData());
		}

		// MaxHP is read for the "InitStage" broadcast only after BattleStartSetting has run.
		Singleton<BattleDataController>.Instance.BattleStartSetting();

		System.Collections.Hashtable parameter = new System.Collections.Hashtable();
		parameter.Add("maxHP", Singleton<BattleDataController>.Instance.MaxHP);
		BroadCastViewMessage("InitStage", parameter);
		
		// These statics are the waits used by CoroutineCorrectActionProcess and
		// CoroutineInCorrectActionProcess.
		ZZGameDefine.IncorrectQuizPenaltyTime = ZZSceneStageData.QuizIncorrectDelay;
		ZZGameDefine.CorrectQuizDealyTime = ZZSceneStageData.QuizCorrectDelay;

		Singleton<StageEventManager>.Instance.InitManager();
		Singleton<PlayerController>.Instance.InitController();


		// Default panel until ShowQuiz picks one. From here on GetCurrentQuizPanelTransform
		// returns a transform.
		currentQuizPanelAnimator = Singleton<GameManager>.Instance.quizPanel;


		Singleton<GameManager>.Instance.UpdateCoin();
		Singleton<GameManager>.Instance.UpdateTreasure();
		Singleton<GameManager>.Instance.UpdateWave();

		////////////////////////////////////////////////////////////////////////////////////////
		// 배경음악세팅
		switch ((ZZGameDefine.QuestMode)Singleton<GlobalDataManager>.Instance.CurrentQuestCategory)
		{
		// A quest mode not listed in this switch leaves the music as it is.
		case ZZGameDefine.QuestMode.Single:
			Singleton<SoundManager>.Instance.PlayAssetbundleBGM(SoundManager.BGM_INDEX.DEFAULT_BATTLE);
			break;

		case ZZGameDefine.QuestMode.Multi:
			Singleton<SoundManager>.Instance.PlayAssetbundleBGM(SoundManager.BGM_INDEX.MULTI_BATTLE);
			break;

		case ZZGameDefine.QuestMode.Event:
			Singleton<SoundManager>.Instance.PlayAssetbundleBGM(SoundManager.BGM_INDEX.EVENT_BATTLE);
			break;
		}
		////////////////////////////////////////////////////////////////////////////////////////

		yield return null;

		// A multi quest skips both the story talk and the tutorial and goes straight to
		// IngameReady.
		if (Singleton<GlobalDataManager>.Instance.CurrentQuestCategory != (int)ZZGameDefine.QuestMode.Multi)
		{
			// With a story to show, IngameReady is deferred. InvokeWaitForStoryTalk starts the
			// talk one second later, and OnCompleteStoryTalk calls IngameReady when it ends.
			if (IsStoryPlay(Singleton<GlobalDataManager>.Instance.CurrentSelectStage.MapId, Singleton<GlobalDataManager>.Instance.CurrentSelectStage.StageLevel))
			{
				Invoke("InvokeWaitForStoryTalk", 1.0f);
				
			}
			else if (Singleton<UserinfoManager>.Instance.GetTutorialStep() == (int)ZZGameDefine.TUTORIAL_STEP.INGAME_TUTORIAL_1)
			{
				// The tutorial is started and the stage is flagged as a tutorial stage before
				// IngameReady, so PickQuizData can use the tutorial quiz override from the first
				// quiz on.
				Singleton<TutorialManager>.Instance.TutorialStart((int)ZZGameDefine.TUTORIAL_STEP.INGAME_TUTORIAL_1);
				bTutorialStage = true;
				IngameReady();
			}
			else
			{
				IngameReady();
			}
		}
		else
		{
			IngameReady();
		}

		///////////////////////////////////////////////////////////////////////////////////////
		if (Singleton<UserinfoManager>.Instance.GetTutorialStep() == (int)ZZGameDefine.TUTORIAL_STEP.INGAME_TUTORIAL_1)
		{
			// During the in-game tutorial step the option button is greyed out and its collider
			// switched off. Escape still calls OnOptionButtonClick, which returns early while the
			// tutorial manager reports tutorial mode.
			Singleton<GameManager>.Instance.optionButton.color = Color.gray;
			Singleton<GameManager>.Instance.optionButton.collider.enabled = false;
		}
	}

	/// <summary>
	/// Returns true only when the stage has no stamp yet and a story exists for it. IngameReady
	/// calls StampStageProgress for single quests.
	/// </summary>
	private bool IsStoryPlay(int currentmap, int currentstage)
	{

		if (Singleton<UserinfoManager>.Instance.IsContainStageStamp(currentmap, currentstage) == false)
		{
			if (Singleton<StoryTalkManager>.Instance.IsStoryExist(currentmap, currentstage) == true)
			{
				return true;
			}
		}
		
		return false;
	}

	public bool IsTutorialStage()
	{
		return bTutorialStage;
	}
	
	/// <summary>
	/// Called by name through Invoke in Start, so renaming it breaks that string.
	/// </summary>
	void InvokeWaitForStoryTalk()
	{
		
		Singleton<StoryTalkManager>.Instance.StoryTalkStart(Singleton<GlobalDataManager>.Instance.CurrentSelectStage.MapId, Singleton<GlobalDataManager>.Instance.CurrentSelectStage.StageLevel, OnCompleteStoryTalk);
	}
	/// <summary>
	/// Escape is handled on key release and goes through the same guards as the option button.
	/// </summary>
	void Update()
	{
		if (Input.GetKeyUp(KeyCode.Escape))
		{
			OnOptionButtonClick();
		}
	}
	
	/// <summary>
	/// Callback passed to StoryTalkStart. It repeats Start's tutorial check so that a tutorial
	/// begins only after the story talk has finished.
	/// </summary>
	void OnCompleteStoryTalk()
	{
		if (Singleton<UserinfoManager>.Instance.GetTutorialStep() == (int)ZZGameDefine.TUTORIAL_STEP.INGAME_TUTORIAL_1)
		{
			Singleton<TutorialManager>.Instance.TutorialStart((int)ZZGameDefine.TUTORIAL_STEP.INGAME_TUTORIAL_1);
			bTutorialStage = true;
		}
		IngameReady();
	}


	/// <summary>
	/// No option dialog opens while a tutorial runs or while any dialog is open, which also keeps
	/// repeated Escape presses from stacking dialogs.
	/// </summary>
	public void OnOptionButtonClick()
	{
		if (Singleton<TutorialManager>.IsExist() && Singleton<TutorialManager>.Instance.IsTutorialMode() == true)
		{
			return;
		}

		if (Singleton<DialogManager>.Instance.GetDialogCount() > 0)
		{
			return;
		}
		Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click");
		Singleton<DialogManager>.Instance.AddDialog("IngameOptionDlg");
	}

	/// <summary>
	/// Asks for confirmation first. OnCallbackExit acts only on the "yes" button.
	/// </summary>
	public void OnRetireClick()
	{
		Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click");
		Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "本当に撤退しますか？\n\nクエストで獲得した[da5100]アイテム[431b00]は\n無くなります", OnCallbackExit);
	}

	/// <summary>
	/// Any button name other than "yes" does nothing here.
	/// </summary>
	void OnCallbackExit(string name)
	{
		if(name == "yes")
		{
			// Open dialogs are closed before buff and sound data are cleared and the battle-end
			// loading scene is requested.
			Singleton<DialogManager>.Instance.CloseAll(false);

			//퀴즈진행때문에 넘어간거라 데이터 정리
			DataClearForSceneOut();
			
			Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.BATTLE_END_LOADING_SCENE);
			// Time scale overrides, such as the one the continue dialog adds, are removed after
			// the scene load is requested.
			TimeScaleController.RestoreAll();
		}

	}


	/// <summary>
	/// Reached once per stage start, from Start or from OnCompleteStoryTalk.
	/// </summary>
	void IngameReady()
	{
		System.Collections.Hashtable parameter = new System.Collections.Hashtable();
		parameter.Add("name", "Effect - GameReady");
		BroadCastViewMessage("Effect", parameter);

		// IngameStart runs on its own timeline, so the background speed and stage stamp below are
		// set in the same frame as the ready effect.
		StartCoroutine(IngameStart());

		System.Collections.Hashtable _parameter = new System.Collections.Hashtable();
		_parameter.Add("speed", ZZSceneStageData.BgMovingStartSpeed);
		BroadCastViewMessage("BG_Speed", _parameter);

		// Only single quests with a selected stage record a progress stamp.
		if (Singleton<GlobalDataManager>.Instance.CurrentQuestCategory == (int)ZZGameDefine.QuestMode.Single
			&& Singleton<GlobalDataManager>.Instance.CurrentSelectStage != null)
		{
			Singleton<UserinfoManager>.Instance.StampStageProgress(Singleton<GlobalDataManager>.Instance.CurrentSelectStage.MapId,
				Singleton<GlobalDataManager>.Instance.CurrentSelectStage.StageLevel);
		}
	}

	/// <summary>
	/// Timeline: 0.5 seconds after the ready effect the bottom UI animates in, and 2.5 seconds
	/// later the category choice appears. The clear timer and the watchdog start only then, so the
	/// intro is not counted in ClearTime.
	/// </summary>
	IEnumerator IngameStart()
	{
		yield return new WaitForSeconds(0.5f);

		Singleton<GameManager>.Instance.bottomUIManager.ShowAnimation();

		yield return new WaitForSeconds(2.5f);

		ShowQuizCategory(true);

		ie_ClearTimer = ClearTimer();
		StartCoroutine(ie_ClearTimer);
		// The watchdog loops with while(true) and stops only with this component's coroutines.
		StartCoroutine(CheckEnemyExistForQuizMode());
	}

	/// <summary>
	/// Reached from CoroutineCheckGameClear once the battle coin total has reached the reward.
	/// </summary>
	public void GameClear()
	{
		if (Singleton<GameManager>.Instance.controlTargetPoint.IsShow())
		{
			Singleton<GameManager>.Instance.controlTargetPoint.Hide();
		}

		Singleton<GameManager>.Instance.bottomUIManager.ClearQuizText();
		
		if(ie_ClearTimer != null) StopCoroutine(ie_ClearTimer);
		Singleton<PlayerController>.Instance.AllCoroutineStop();

		// A base quest builds its client result here and runs the clear sequence. A multi quest
		// sends its result three seconds later through InvokeMultiQuestResult. Other data types
		// get neither.
		if(Singleton<BattleDataController>.Instance.CurrentDpStage.DataType == ZZGameDefine.STAGE_DATA_TYPE.BASE_QUEST)
		{
			BATTLE_RESULT_FOR_CLIENT result = new BATTLE_RESULT_FOR_CLIENT();
			// The int cast truncates. Example: CurrentHP 450 of MaxHP 600 gives 75, and 449 of 600
			// gives 0.748…, which becomes 74.
			result.remainHpPercent = (int)(100* ((float)Singleton<BattleDataController>.Instance.CurrentHP
			/ (float)Singleton<BattleDataController>.Instance.MaxHP));
			// GetQuizCorrectPercent is scaled by 100 here, so 0.8 becomes 80.
			result.correctPercent = (int)(100* Singleton<BattleDataController>.Instance.GetQuizCorrectPercent());
			// Example: 83.9 seconds gives a clear time of 83.
			result.clearTime = (int)ClearTime;
			result.rank = ProjectCUtil.GetStageRank(result.remainHpPercent, (int)result.clearTime, result.correctPercent, Singleton<BattleDataController>.Instance.IsContinuePlay());
			result.stageType = ZZGameDefine.STAGE_DATA_TYPE.BASE_QUEST;
			Singleton<BattleDataController>.Instance.SetBattleResultForClient(result);
			StartCoroutine(CoroutineGameClear());
		}
		else if(Singleton<BattleDataController>.Instance.CurrentDpStage.DataType == ZZGameDefine.STAGE_DATA_TYPE.MULTI_QUEST)
		{
			Invoke("InvokeMultiQuestResult", 3.0f);			
		}
		
	}
	
	/// <summary>
	/// Stops bullet coroutines, hides the quiz number and boss quiz UI, stops the music, and plays
	/// the clear sound and effect. The result request is sent after three seconds.
	/// </summary>
	IEnumerator CoroutineGameClear()
	{
		Singleton<GameManager>.Instance.bulletManager.StopAllCoroutines();
		
		b_GameOver = true;
		
		Singleton<GameManager>.Instance.numberAnimationController.gameObject.SetActive(false);
		Singleton<GameManager>.Instance.bossQuizController.gameObject.SetActive(false);
		
		Singleton<SoundManager>.Instance.StopBGM();


		Singleton<SoundManager>.Instance.PlayEffect("Ingame/stage_clear", true);
		
		System.Collections.Hashtable _parameter = new System.Collections.Hashtable();
		_parameter.Add("name", "Effect - GameClear");
		BroadCastViewMessage("Effect", _parameter);

		Singleton<GameManager>.Instance.bottomUIManager.HideAnimation();

		yield return new WaitForSeconds(3.0f);

		RequestGameResult(true);
	}

	// 퀴즈통계 정답율/총수 를 문자열로 구해오는 함수 (int type, int level)
	private void GetQuizStatisticWordForServer(List<System.Collections.Hashtable> list, ref List<string> result)
	{
		// Builds one "category|level|total|correct" entry. Category and level are taken from the
		// first element, so every element passed in must share both; an empty list adds nothing.
		// Example: three entries of category 2 at level 1, two of them correct, give "2|1|3|2".
		if(list.Count == 0) return;
		int totalQuiz = list.Count;
		int correct = 0;
		foreach(System.Collections.Hashtable st in list)
		{
			// Each statistic Hashtable must hold "correct" as a bool and "category" and "level" as
			// ints. The unboxing casts throw on any other type.
			correct += (((bool)st["correct"]) ? 1 : 0);
		}
		int type = (int)list[0]["category"];
		int level = (int)list[0]["level"];
		string word = type + "|" + level + "|" + totalQuiz + "|" + correct;
		result.Add(word);
	}

	//////////////////////////////////////////////////////////////////////////
	// 보스 퀴즈터 호출
	public void BossQuizTurn()
	{
		// Only sets the flag. The next ShowQuiz picks a boss word quiz and uses quizPanel.
		bBossQuiz = true;
	}
	//////////////////////////////////////////////////////////////////////////

	// 스테이지 결과를 게임서버로 보내서 리턴받기
	private void RequestGameResult(bool bClear)
	{
		// Groups the quiz statistics by category 1 to 6 and level 1 to 3, with categories in
		// ascending order and levels in ascending order inside each. Entries whose category or
		// level falls outside those ranges are not sent. The statistics list is scanned once for
		// each category.
		List<string> statistic = new List<string>();
		for(int i = 1 , count = 6 ; i <= count ; i++ )
		{
			List<System.Collections.Hashtable> statisticOnlyOne = new List<System.Collections.Hashtable>();
			List<System.Collections.Hashtable> statisticTwoOnlyOne = new List<System.Collections.Hashtable>();
			List<System.Collections.Hashtable> statisticThreeOnlyOne = new List<System.Collections.Hashtable>(); 

			foreach(System.Collections.Hashtable st in Singleton<BattleDataController>.Instance.GetQuizStatistic())
			{
				int key = (int)st["category"];
				if(key == i)
				{
					if((int)st["level"] == 1)
						statisticOnlyOne.Add(st);
					else if((int)st["level"] == 2)
						statisticTwoOnlyOne.Add(st);
					else if((int)st["level"] == 3)
						statisticThreeOnlyOne.Add(st);
				}
			}
			
			if(statisticOnlyOne.Count > 0)
			{
				GetQuizStatisticWordForServer(statisticOnlyOne, ref statistic);
			}
			
			if(statisticTwoOnlyOne.Count > 0)
			{
				GetQuizStatisticWordForServer(statisticTwoOnlyOne, ref statistic);
			}
			
			if(statisticThreeOnlyOne.Count > 0)
			{
				GetQuizStatisticWordForServer(statisticThreeOnlyOne, ref statistic);
			}
		}
		
		//테스트용 드롭 아이템 리스트 
		foreach(string str in Singleton<BattleDataController>.Instance.GetBattleReward().monsterDropItemInfo)
		{
			Debug.Log(str);
		}
		
		// CurrentDpStage is cast to ZZDP_Stage for the map and stage ids. QuestResultRank comes
		// from the client result that GameClear or OnGiveUp stored beforehand.
		APIStageEndReq request = new APIStageEndReq()
		{
			MapId = ((ZZDP_Stage)Singleton<BattleDataController>.Instance.CurrentDpStage).DpMapId,
			StageLevel = ((ZZDP_Stage)Singleton<BattleDataController>.Instance.CurrentDpStage).DpStageLevel,
			IsClear = (bClear) ? 1 : 0,
			MonsterKillCount = Singleton<BattleDataController>.Instance.CurrentMonsterKillCount,
			QuestResultRank = Singleton<BattleDataController>.Instance.GetBattleResultForClient().rank,
			RewardGold = Singleton<BattleDataController>.Instance.GetBattleReward().rewardCoin,
			QuizResult = statistic,
			Token = Singleton<BattleDataController>.Instance.GetBattleToken(),
			MonsterDropItemInfo = Singleton<BattleDataController>.Instance.GetBattleReward().monsterDropItemInfo
		};
		
		Debug.Log("map id" + request.MapId);
		Debug.Log("stage level" + request.StageLevel);
		Debug.Log("clear" + request.IsClear);
		Debug.Log("monster kill count" + request.MonsterKillCount);
		Debug.Log("rank " + request.QuestResultRank);
		Debug.Log("reward gold" + request.RewardGold);
		Debug.Log("score" + request.RewardGold);
		Debug.Log("quizresult");
		foreach(string str in request.QuizResult)
		{
			Debug.Log(str);
		}
		Debug.Log("monster dropitem info");
		foreach(string str in request.MonsterDropItemInfo)
		{
			Debug.Log(str);
		}
		
		// The analytics win or lose event is sent before the server request, whatever the response
		// turns out to be.
		if(bClear)
		{
			TapjoyGameResultSend("win");
		}
		else
		{
			TapjoyGameResultSend("lose");
		}
		
		
		// OnResponsGameResult handles the reply, including the give-up and expired-token cases.
		NetworkProcesser.SendProcess("/api/quest/endStage", request, OnResponsGameResult, true);
	}

	//////////////////////////////////////////////////////////////////////////
	// 멀티스테이지 결과를 게임서버로 보내서 리턴받기
	private void RequestMultiQuestResult()
	{
		// The score is copied into GlobalDataManager before the request reads it back from there.
		Singleton<GlobalDataManager>.Instance.multiScore = Singleton<BattleDataController>.Instance.MultiScore;

		// Joins "score|remainHp" per wave with "/". Example: scores 120 and 80 with remaining HP
		// 500 and 320 give "120|500/80|320". The HP list is read with the same index, so it must
		// be at least as long as the score list.
		string scorePerWave = string.Empty;
		int count = 0;
		foreach(int score in Singleton<BattleDataController>.Instance.GetMultiWaveClearScoreList())
		{
			if(string.IsNullOrEmpty(scorePerWave) == false)
			{
				scorePerWave += "/";
			}
			scorePerWave += score + "|" + Singleton<BattleDataController>.Instance.GetMultiWaveClearRemainHpList()[count];
			count++;
		}
		Debug.Log(scorePerWave);

		// Integer mean of the first three equipped characters' levels. Example: 10, 11 and 13 give
		// 34 / 3 = 11. At least three characters must be equipped.
		int avgLevel = 0;
		for(int i=0; i<3; i++)
		{
			avgLevel += Singleton<BattleDataController>.Instance.EquipCharacters[i].Cha_Level;
		}

		avgLevel = avgLevel/3;
		
		// Rank is one plus the number of entry players with a strictly higher score, so ties share
		// the better rank. Example: others at 900, 700 and 700 against an own 700 give rank 2.
		int nowRanker = 1;
		foreach(MULTI_QUEST_ENTRY_PLAYER_DATA data in Singleton<BattleDataController>.Instance.GetMultiQuestEntryPlayerData())
		{
			if(data.GetResultScore() > Singleton<BattleDataController>.Instance.MultiScore)
			{
				nowRanker++;
			}
		}
		
		APIStageMultiEndReq request = new APIStageMultiEndReq()
		{
			MultiStageId = Singleton<GlobalDataManager>.Instance.multiStageInfo.stageInfo.stageId,
			Score = Singleton<GlobalDataManager>.Instance.multiScore,
			WaveNum = Singleton<StageEventManager>.Instance.GetCurrentWave(),
			RewardGold = Singleton<BattleDataController>.Instance.GetBattleReward().rewardCoin,
			ScorePerWave = scorePerWave,
			AvgLevel = avgLevel,
			ResultRanking = nowRanker,
			Token = Singleton<BattleDataController>.Instance.GetBattleToken()
		};

		// Tapjoy analytics event for the last wave reached and the in-game rank.
		TapjoyUnity.Tapjoy.TrackEvent("MultiQuest", "Multi", "Last Wave" + Singleton<StageEventManager>.Instance.GetCurrentWave(), "IngameRank " + nowRanker, 0);

		Debug.Log(Singleton<GlobalDataManager>.Instance.multiScore);
		

		NetworkProcesser.SendProcess("/api/quest/EndMultiStage", request, OnResponsMultiQuestResult, true);
	}
	
	/// <summary>
	/// Only a SUCCESS result is handled here; any other result opens no dialog.
	/// </summary>
	private void OnResponsMultiQuestResult(WWW response)
	{
		APIStageMultiEndRes res = NetworkProcesser.RecvProcess<APIStageMultiEndRes>(response);
		if(res.result == (int)ResponseCode.SUCCESS)
		{
			Singleton<BattleDataController>.Instance.SetMultiBattleResultByServerData(res);
			// The server result is stored before the ranking dialog opens, because
			// OnIngameMultiResultDlg reads it when the dialog closes.
			GameObject go = Singleton<DialogManager>.Instance.AddDialog("IngameMultiResultRankingPanel", string.Empty, OnIngameMultiResultDlg);
			go.GetComponent<IngameMultiResultRankingPanel>().InitIngameMultiResult(Singleton<BattleDataController>.Instance.GetMultiQuestEntryPlayerData(),
			                                                                       Singleton<BattleDataController>.Instance.MultiScore);
		}
		
	}
	
	/// <summary>
	/// A top-3 ranking first shows the reward dialog, and OnRankRewardDlg then leaves for the
	/// result scene. Otherwise the scene changes at once. Both paths clear battle data first.
	/// </summary>
	void OnIngameMultiResultDlg(string name)
	{
		if(Singleton<BattleDataController>.Instance.GetMultiBattleResultByServerData().isRankTop3)
		{
			GameObject go = Singleton<DialogManager>.Instance.AddDialog("CommonRewardDlg", string.Empty, OnRankRewardDlg);
			go.GetComponent<CommonRewardDlg>().InitCommonRewardDlg(Singleton<BattleDataController>.Instance.GetMultiBattleResultByServerData().rewardItemForRankTop3, "ランキング報酬", "おめでとうございます!\nランキングに入りました\n\n報酬で{0}を手に入れました。\n（ギフトボックスで確認できます）");
		}
		else
		{
			DataClearForSceneOut();
			Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.BATTLE_RESULT_SCENE);
		}
	}
	//////////////////////////////////////////////////////////////////////////
	void OnRankRewardDlg(string name)
	{
		// Reached when the rank reward dialog closes.
		DataClearForSceneOut();
		Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.BATTLE_RESULT_SCENE);
	}
	//////////////////////////////////////////////////////////////////////////

	//스테이지가 바뀌거나 결과창으로 넘어갈때 정리할 씬데이터 정리
	void DataClearForSceneOut()
	{
		// Clears the buffs of each equipped character and the in-game sound cache. Called on every
		// path in this class that leaves the stage through SceneManager.
		foreach(ZZDP_Character card in Singleton<BattleDataController>.Instance.EquipCharacters)
		{
			card.ClearBuff();
		}
		
		Singleton<SoundManager>.Instance.CommonInGameSoundCacheClear();
	}
	
	
	/// <summary>
	/// Rounds the average deck level to the nearest ten for the event label. Example: levels
	/// summing to 87 over three cards give 29, which scaled by 0.1 becomes 2.9, rounds to 3 and
	/// gives 30. Mathf.RoundToInt sends halves to the even integer, so an average of 25 gives 20
	/// and 35 gives 40.
	/// </summary>
	private void TapjoyGameResultSend(string result)
	{
		int avgLevel = 0;
		foreach(ZZDP_UserDeck userDeck in Singleton<BattleDataController>.Instance.GetBattleTeamDeck())
		{
			avgLevel += userDeck.Card.Cha_Level;
		}
		float avgFloat = (float)avgLevel / (float)Singleton<BattleDataController>.Instance.GetBattleTeamDeck().Count;
		
		int resultAvg = Mathf.RoundToInt(avgFloat * 0.1f) * 10;
		
		Debug.Log(avgLevel);
		Debug.Log(resultAvg);
		
		// "win", "lose" and "continue" each set one of the three counters to 1. Any other string
		// sends no event.
		switch(result)
		{
		case "win":
			
			TapjoyUnity.Tapjoy.TrackEvent("Stage", "World " + Singleton<GlobalDataManager>.Instance.CurrentSelectStage.MapId.ToString(), 
				"stage" + Singleton<GlobalDataManager>.Instance.CurrentSelectStage.StageLevel.ToString(), "card_avg_Lv_" + resultAvg.ToString(),
			                              "win", 1, "lose" ,0, "continue", 0);
			
			break;
			
		case "lose":
			
			TapjoyUnity.Tapjoy.TrackEvent("Stage", "World " + Singleton<GlobalDataManager>.Instance.CurrentSelectStage.MapId.ToString(), 
				"stage" + Singleton<GlobalDataManager>.Instance.CurrentSelectStage.StageLevel.ToString(), "card_avg_Lv_" + resultAvg.ToString(),
			                              "win", 0, "lose" ,1, "continue", 0);
			
			break;
			
		case "continue":
			
			TapjoyUnity.Tapjoy.TrackEvent("Stage", "World " + Singleton<GlobalDataManager>.Instance.CurrentSelectStage.MapId.ToString(), 
				"stage" + Singleton<GlobalDataManager>.Instance.CurrentSelectStage.StageLevel.ToString(), "card_avg_Lv_" + resultAvg.ToString(),
			                              "win", 0, "lose" ,0, "continue", 1);
			
			break;
		}
	}
	
	/// <summary>
	/// STAGE_TOKEN_EXPIRED is passed as a code this handler deals with itself. On SUCCESS the
	/// normal path applies gold, rewards and stage progress and goes to the result scene, while the
	/// give-up path goes to the battle-end loading scene. An expired token shows a system dialog.
	/// </summary>
	void OnResponsGameResult(WWW response)
	{
		APIStageEndRes res = NetworkProcesser.RecvProcess<APIStageEndRes>(response, new ResponseCode[] { ResponseCode.STAGE_TOKEN_EXPIRED }, true);
		if(res.result == (int)ResponseCode.SUCCESS)
		{
			//임시 디버그 미리보기
			Debug.Log(string.Format("%%%%result :{0} gold;{1} ",res.result, res.currentUserGold));
			
			if(bGiveUp == false)
			{
			// The gold gain is computed before UpdateGold overwrites the local value. Example: a
			// server value of 1500 against a local 1200 reports 300.
			TapjoyUnity.Tapjoy.TrackEvent("Economy", "EarnGold",  "StageClear", null, "getGold", res.currentUserGold - Singleton<UserinfoManager>.Instance.Gold);
			////////////////////////////////////////////////////////////////////////////////////////////////////
			Singleton<UserinfoManager>.Instance.UpdateGold(res.currentUserGold);

			Singleton<BattleDataController>.Instance.SetBattleResultByServerData(res);

			// Null reward lists are replaced with empty ones, so the loops below and later readers
			// of res get no null.
			if(res.rewardItemList == null)
			{
				res.rewardItemList = new List<RewardItem>();
			}
			if(res.rewardItemsForUserLevelup == null)
			{
				res.rewardItemsForUserLevelup = new List<RewardItem>();
			}

			foreach(RewardItem item in res.rewardItemList)
			{
				ProjectCUtil.RewardItemApply(item);
			}
			foreach (RewardItem item in res.rewardItemsForUserLevelup)
			{
				ProjectCUtil.RewardItemApply(item);
			}

			// Single quests update the last cleared stage directly. Event quests update only the
			// matching map entry of the limited-event list.
			if (Singleton<GlobalDataManager>.Instance.CurrentQuestCategory == (int)ZZGameDefine.QuestMode.Single)
			{
				Singleton<UserinfoManager>.Instance.UpdateStageInfo(res.userLastStageInfo);
			}
			else if (Singleton<GlobalDataManager>.Instance.CurrentQuestCategory == (int)ZZGameDefine.QuestMode.Event)
			{
				if (res.userLastStageInfo != null && Singleton<GlobalDataManager>.Instance.eventStageList.lastLimitedEventStageUserInfo != null)
				{
					// Nothing is updated when either side is null or no entry has the same map id.
					LastStageInfo slb = Singleton<GlobalDataManager>.Instance.eventStageList.lastLimitedEventStageUserInfo.Find(x => x.mapId == res.userLastStageInfo.mapId);
					if(slb != null)
					{
						slb.stageId = res.userLastStageInfo.stageId;

						Singleton<GlobalDataManager>.Instance.nextEventMapId = slb.mapId;
						Debug.Log("limit event last stage update");
					}
				}
			}
			

			//퀴즈진행때문에 넘어간거라 데이터 정리
			DataClearForSceneOut();
			
			Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.BATTLE_RESULT_SCENE);
			}
			else
			{
				// 포기를 했다면 캔슬 모드
				DataClearForSceneOut();

				Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.BATTLE_END_LOADING_SCENE);
				TimeScaleController.RestoreAll();
			}
		}
		else if(res.result == (int)ResponseCode.STAGE_TOKEN_EXPIRED)
		{
			// The scene changes only after the player closes this dialog, through
			// OnStageTokenExpired.
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "時間切です\nホームに戻ります", OnStageTokenExpired, Dialog.Option.SYSTEM);
		}
	}

	/// <summary>
	/// Goes straight to the battle-end loading scene.
	/// </summary>
	void OnStageTokenExpired(string name)
	{
		Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.BATTLE_END_LOADING_SCENE);
	}

	/// <summary>
	/// Sets 20 seconds for the four-choice panel and 12 for any other panel, and hands the
	/// countdown to the view through "TimeCountDown". Time-out handling comes back in through the
	/// public QuizTimeOver.
	/// </summary>
	public IEnumerator QuizTimeStart()
	{
		float timer = 12.0f;
		if(currentQuizPanelAnimator.gameObject.name == "Panel - Quiz_4of1")
		{
			timer = 20.0f;
		}
		
		System.Collections.Hashtable parameter = new System.Collections.Hashtable();
		parameter.Add("time", timer);
		BroadCastViewMessage("TimeCountDown", parameter);
		yield return null;
	}

	IEnumerator CoroutineQuizTimeOver()
	{
		// Skipped entirely after game over, so a countdown that ends during the game-over sequence
		// changes nothing.
		if (b_GameOver == false)
		{
			// 타임오버는 무조건 오답 처리
			Combo = 0;
			
			// A boss quiz first plays the answer animation and waits 1.5 seconds.
			if (bBossQuiz)
			{
				Singleton<GameManager>.Instance.bossQuizController.AnswerAnimation();
				yield return new WaitForSeconds(1.5f);
			}
			
			
			// QuizTimeOver clears bShowQuizING and hides the panel before starting this coroutine.
			if (bShowQuizING) 
			{
				HideQuizPanel(true);
			}
			
			System.Collections.Hashtable parameter = new System.Collections.Hashtable();
			parameter.Add("name", "Effect - Incorrect");
			BroadCastViewMessage("Effect", parameter);
			Singleton<SoundManager>.Instance.PlayEffect("Ingame/quiz_incorrect");
			// The incorrect view is shown with selectAnswer fixed at 1.
			StartCoroutine(ShowIncorrectQuiz(1));
			
			bool bAllInCorrect = true;
			
			if (bAllInCorrect)
			{
				// Because Combo was zeroed above, the Combo != 0 check in InCorrectPenalySetting
				// fails, so a time-out always loses the combo, even with incorrect-combo-continue
				// available.
				yield return StartCoroutine(CoroutineInCorrectActionProcess());
			}
		}

		yield return null;
	}


	// 타임 오버됐을때
	public void QuizTimeOver()
	{
		// Hides the panel and the combo display first. The penalty itself runs in
		// CoroutineQuizTimeOver.
		HideQuizPanelByInCorrect();

		bShowQuizING = false;
		StartCoroutine(CoroutineQuizTimeOver());
	}

	/// <summary>
	/// Returns quiz level 1, 2 or 3. The chance of a harder level rises with Combo between 1 and
	/// 10.
	/// </summary>
	public int GetQuizLevelByAttackBonusStack()
	{
		// InverseLerp clamps the result, so Combo 0 and 1 both give t = 0, and 10 or more gives t
		// = 1.
		float t = Mathf.InverseLerp(1, 10, Combo);

		// Example for Combo 4: t = 3/9, giving rates (int)60 = 60, (int)18.33 = 18 and (int)21.67
		// = 21.
		int _0lotteryRate = (int)Mathf.Lerp(90, 0, t);
		int _1lotteryRate = (int)Mathf.Lerp(10, 35, t);
		int _2lotteryRate = (int)Mathf.Lerp(0, 65, t);

		// The integer Range excludes its upper bound, so rndNum is 0 to 100 inclusive, 101 values
		// in all.
		int rndNum = UnityEngine.Random.Range(0, 101);
		int hit = 1;

		// With Combo 4, rndNum 0–60 gives level 1, 61–78 level 2 and 79–100 level 3. With Combo 0
		// or 1, level 3 cannot come up: 0–90 gives 1 and 91–100 gives 2. At Combo 10 only 0 gives
		// 1, 1–35 gives 2 and 36–100 gives 3.
		if (rndNum <= _0lotteryRate)
		{
			hit = 1;
		}
		else if (rndNum <= _0lotteryRate + _1lotteryRate)
		{
			hit = 2;
		}
		else
		{
			hit = 3;
		}

		return hit;
	}

	/// <summary>
	/// The combo panel is hidden only on request. Boss death, the watchdog and the category choice
	/// all pass true.
	/// </summary>
	void HideQuizPanel(bool bHideComboPanel)
	{
		currentQuizPanelAnimator.SetTrigger("hide");
		Singleton<GameManager>.Instance.bottomUIManager.ClearQuizText();

		if (bHideComboPanel)
		{
			Singleton<GameManager>.Instance.quizComboPanel.Hide();
		}
	}

	/// <summary>
	/// The four-choice panel gets a trigger named after the correct position after shuffling, for
	/// example "incorrect3" when the right word sits in slot 3. Other panels just hide.
	/// </summary>
	void HideQuizPanelByInCorrect()
	{
		if (currentQuizPanelAnimator.gameObject.name == "Panel - Quiz_4of1")
		{
			currentQuizPanelAnimator.SetTrigger("incorrect" + currentQuiz.convertAnswerFor4in1);
		}
		else 
		{
			currentQuizPanelAnimator.SetTrigger("hide");
		}
		
		
		Singleton<GameManager>.Instance.bottomUIManager.ClearQuizText();
		Singleton<GameManager>.Instance.quizComboPanel.Hide();
	}

	/// <summary>
	/// A correct answer uses the "correct" trigger and leaves the combo panel visible until
	/// CoroutineCorrectActionProcess hides it.
	/// </summary>
	void HideQuizPanelByCorrect()
	{
		currentQuizPanelAnimator.SetTrigger("correct");

		Singleton<GameManager>.Instance.bottomUIManager.ClearQuizText();
	}

	/// <summary>
	/// Destroys the object after the delay, in its own coroutine so the caller does not wait.
	/// </summary>
	IEnumerator AutoDestroy(GameObject ob, float time)
	{
		yield return new WaitForSeconds(time);
		Destroy(ob);
	}

	// 보스 체크
	// 보스대기 타임 추가 대기
	IEnumerator ShowQuiz(bool bDeterminQuizLevel = false, bool bAttackBonusUP = false)
	{
		// Clearing ie_ShowQuiz on this early exit lets a later caller start a new ShowQuiz.
		if (isSelectedQuizCategory == true || b_GameOver == true)
		{
			ie_ShowQuiz = null;
			yield break;
		}

		// 다음으로 넘어갈지.. 안넘어가고 끝낼지 설정
		if (Singleton<StageEventManager>.Instance.IsCurrentWaveComplete() && 
		    Singleton<StageEventManager>.Instance.IsCompleteStageEvent() == false &&
		    Singleton<GameManager>.Instance.enemiesManager.IsExistEnemy() == false)
		{
			// When the wave is finished, the stage is not and no enemy is left, the next wave
			// starts with a category choice instead of a quiz.
			Singleton<StageEventManager>.Instance.NextWave();
			ShowQuizCategory(true);
			ie_ShowQuiz = null;
			bShowQuizING = false;

			yield break;
		}

		// Polls every 0.1 seconds until the cut-in has ended.
		if (Singleton<PlayerController>.Instance.cutinController.IsCutinPlay())
		{
			while (Singleton<PlayerController>.Instance.cutinController.IsCutinPlay())
			{
				yield return new WaitForSeconds(0.1f);
			}
		}

		bool bBossSpawnTurn = false;

		// 보스 소환 조건을 체크함
		if (Singleton<StageEventManager>.Instance.IsNextEventBossSpawn())
		{
			// A boss spawn processes its stage event now and waits three seconds. The
			// StageEventProcess call further down is skipped for this turn, so the event is not
			// processed twice.
			bBossSpawnTurn = true;
			Singleton<StageEventManager>.Instance.StageEventProcess();
			yield return new WaitForSeconds(3.0f);
		}
		
		// Shows the number of the quiz about to be asked: quiz count plus one.
		Singleton<GameManager>.Instance.numberAnimationController.ShowQuizNumber(Singleton<BattleDataController>.Instance.GetCurrentQuizCount() + 1);

		// Boss spawn turns and turns with a boss present use quizPanelForBossNormal; boss quizzes
		// and boss-free turns use quizPanel. The panel object's name then picks the four-choice or
		// O/X behaviour in QuizTimeStart, PickQuizData and the hide methods.
		if (bBossSpawnTurn)
		{
			currentQuizPanelAnimator = Singleton<GameManager>.Instance.quizPanelForBossNormal;
		}
		else if (bBossQuiz)
		{
			currentQuizPanelAnimator = Singleton<GameManager>.Instance.quizPanel;
			Singleton<SoundManager>.Instance.PlayEffect("Ingame/quiz_start_2");
		}
		else if (Singleton<GameManager>.Instance.enemiesManager.GetCurrentBoss() == null)
		{
			currentQuizPanelAnimator = Singleton<GameManager>.Instance.quizPanel;
			Singleton<SoundManager>.Instance.PlayEffect("Ingame/quiz_start");
		}
		else
		{
			currentQuizPanelAnimator = Singleton<GameManager>.Instance.quizPanelForBossNormal;
			Singleton<SoundManager>.Instance.PlayEffect("Ingame/quiz_start");
		}

		// Position is reset before the intro animation plays.
		currentQuizPanelAnimator.gameObject.SetActive(true);
		currentQuizPanelAnimator.transform.localPosition = Vector3.zero;
		currentQuizPanelAnimator.Play("quizIn");
		Singleton<GameManager>.Instance.quizComboPanel.Show();

		yield return new WaitForSeconds(1.0f);
		
		// From the second quiz on, a poison stage deals StageTypeParam plus 3% of MaxHP,
		// truncated. Example: a parameter of 20 with MaxHP 850 gives 20 + (int)25.5 = 45.
		if(Singleton<BattleDataController>.Instance.CurrentDpStage.StageType == ZZGameDefine.STAGE_OPTION_TYPE.POISON)
		{
			if(Singleton<BattleDataController>.Instance.GetCurrentQuizCount() > 0)
			{
				GameObject go = Instantiate(Resources.Load("Effect/dungeon_poison")) as GameObject;
				go.transform.position = Vector3.zero;
				yield return new WaitForSeconds(1.0f);
				int resultPoisonDamage = Singleton<BattleDataController>.Instance.CurrentDpStage.StageTypeParam
				+ (int)(Singleton<BattleDataController>.Instance.MaxHP * 0.03f);
				Singleton<PlayerController>.Instance.PoisonDamage(resultPoisonDamage);
				
				BroadCastViewMessage("ShowScreenEffect", new Hashtable());
				BroadCastViewMessage("ShakeRoot", new Hashtable());
				
				yield return new WaitForSeconds(0.25f);
				// The effect is removed three seconds later in a separate coroutine, so ShowQuiz
				// does not wait for it.
				StartCoroutine(AutoDestroy(go, 3.0f));
			}
		}
	
		currentQuizPanelAnimator.SetTrigger("quiz_start");


		// The quiz timer is reset before the stage event and the quiz data are processed.
		Singleton<GameManager>.Instance.bottomUIManager.QuizTimerReset();
		
		if (bBossSpawnTurn == false) 
		{
			Singleton<StageEventManager>.Instance.StageEventProcess();
		}



		// Chosen only now, after the panel has been picked, because PickQuizData decides by the
		// panel's name whether to build four shuffled choices.
		currentQuiz = PickQuizData();

		// ie_ShowQuiz is cleared here, before the quiz is answered, so the answer coroutines can
		// start the next ShowQuiz.
		ie_ShowQuiz = null;

		System.Collections.Hashtable _parameter = new System.Collections.Hashtable();
		// 배경이동속도
		if (bBossSpawnTurn ||
		    Singleton<GameManager>.Instance.enemiesManager.GetCurrentBoss() != null)
		{
			// Boss speed is used on a spawn turn or whenever a boss is present.
			_parameter.Add("speed", ZZSceneStageData.BgMovingBossSpeed);
		}
		else
		{
			_parameter.Add("speed", ZZSceneStageData.BgMovingActionSpeed);
		}
		BroadCastViewMessage("BG_Speed", _parameter);

		// Answers are accepted only from here on, and the click handlers also wait for the quiz
		// text animation to finish.
		bShowQuizING = true;

		System.Collections.Hashtable parameter = new System.Collections.Hashtable();
		

		// Only the panel named "Panel - Quiz_OX" is sent as "ox". Any other panel is sent as
		// "4in1".
		if (currentQuizPanelAnimator.gameObject.name == "Panel - Quiz_OX")
		{
			parameter.Add("panel_type", "ox");
		}
		else
		{
			parameter.Add("panel_type", "4in1");
		}
		parameter.Add("quizText", currentQuiz.Quiz);
		parameter.Add("quizLevel", currentQuiz.QuizLevel);
		
		// Boss quizzes hide their category as "?".
		if (bBossQuiz == false)
		{
			parameter.Add("quizCategoryName", Singleton<QuizDataManager>.Instance.GetQuizCategory(currentQuiz.CategoryId).DqQuizCategoryName);
		}
		else
		{
			parameter.Add("quizCategoryName", "?");
		}
		
		

		BroadCastViewMessage("UpdateQuiz", parameter);
		// The countdown starts 0.25 seconds after the quiz text is sent.
		yield return new WaitForSeconds(0.25f);

		StartCoroutine(QuizTimeStart());
	}

	/// <summary>
	/// Draws a quiz for the current category pair at a level set by Combo. Boss quizzes use
	/// GetQuizBoss, the four-choice panel uses GetQuizBossNormal with shuffled choices, and O/X
	/// quizzes use GetQuiz with a tutorial override. Each branch picks Key or Value at random and
	/// tries the other when the first draw is null.
	/// </summary>
	ZZData_Quiz PickQuizData()
	{

		// 공격 보너스 스텍에 따라 퀴즈 레벨 결정
		int questLevel = GetQuizLevelByAttackBonusStack();

		// 문제 추출 단계 카테고리에 카테고리 아이템이
		// 있는지 없는지 체크하면서 가져와야함
		if (bBossQuiz)
		{
			// Coin flip between the two categories of the chosen pair.
			int rndValue = UnityEngine.Random.Range(0, 2);

			if (rndValue == 0)
			{
				currentQuiz = Singleton<QuizDataManager>.Instance.GetQuizBoss(currentSelectQuizCategory.Key, questLevel);
			}
			else
			{
				currentQuiz = Singleton<QuizDataManager>.Instance.GetQuizBoss(currentSelectQuizCategory.Value, questLevel);
			}

			if (currentQuiz == null)
			{
				if (rndValue == 0)
				{
					currentQuiz = Singleton<QuizDataManager>.Instance.GetQuizBoss(currentSelectQuizCategory.Value, questLevel);
				}
				else
				{
					currentQuiz = Singleton<QuizDataManager>.Instance.GetQuizBoss(currentSelectQuizCategory.Key, questLevel);
				}

			}

			// GetQuizBoss results are treated as ZZData_QuizBoss, and its word list and
			// incorrect-word number go to the boss quiz UI.
			Singleton<GameManager>.Instance.bossQuizController.ShowBossQuiz(((ZZData_QuizBoss)currentQuiz).GetWordList(), ((ZZData_QuizBoss)currentQuiz).IncorrectWardNum);
		}
		else
		{
			// The panel name decides the branch here, not a field of the quiz data.
			if (currentQuizPanelAnimator.gameObject.name.Equals("Panel - Quiz_4of1"))
			{
				int rndValue = UnityEngine.Random.Range(0, 2);

				if (rndValue == 0)
				{
					currentQuiz = Singleton<QuizDataManager>.Instance.GetQuizBossNormal(currentSelectQuizCategory.Key, questLevel);
				}
				else
				{
					currentQuiz = Singleton<QuizDataManager>.Instance.GetQuizBossNormal(currentSelectQuizCategory.Value, questLevel);
				}

				if (currentQuiz == null)
				{
					if (rndValue == 0)
					{
						currentQuiz = Singleton<QuizDataManager>.Instance.GetQuizBossNormal(currentSelectQuizCategory.Value, questLevel);
					}
					else
					{
						currentQuiz = Singleton<QuizDataManager>.Instance.GetQuizBossNormal(currentSelectQuizCategory.Key, questLevel);
					}

				}

				// Keeps the first four words. The correct word is read with Answer as a 1-based
				// index, so Answer must be 1 to 4 after truncation.
				List<string> listAnswer = ((ZZData_QuizBoss)currentQuiz).GetWordList();
				if(listAnswer.Count > 4)
				{
					listAnswer.RemoveRange(4, listAnswer.Count - 4);
				}

				// Example: words [A, B, C, D] with Answer 2 give "B"; shuffled to [D, A, C, B],
				// the search below sets convertAnswerFor4in1 to 4.
				string originalAnswer = listAnswer[currentQuiz.Answer - 1];
				// Shuffles by sorting on a fresh Guid for each word.
				listAnswer = new List<string>(listAnswer.OrderBy(i => System.Guid.NewGuid()));
				
				for(int j=0; j<listAnswer.Count; j++)
				{
					// Matching is by string equality, so if a word appears twice the first copy is
					// treated as the answer.
					if(listAnswer[j] == originalAnswer)
					{
						currentQuiz.convertAnswerFor4in1 = j+1;
						break;
					}
				}


				// Writes the shuffled words into children quiz_1 to quiz_4. The list needs four
				// words, or listAnswer[i] throws.
				for (int i = 0; i < 4; i++)
				{
					CustomFloatingNguiLabel tempLabel = currentQuizPanelAnimator.transform.FindChild("quiz_" + (i + 1)).FindChild("Text").
						GetComponent<CustomFloatingNguiLabel>();
					tempLabel.SetText(listAnswer[i]);
				}
			}
			else
			{
				int rndValue = UnityEngine.Random.Range(0, 2);

				if (rndValue == 0)
				{
					currentQuiz = Singleton<QuizDataManager>.Instance.GetQuiz(currentSelectQuizCategory.Key, questLevel);
				}
				else
				{
					currentQuiz = Singleton<QuizDataManager>.Instance.GetQuiz(currentSelectQuizCategory.Value, questLevel);
				}


				if (currentQuiz == null)
				{
					if (rndValue == 0)
					{
						currentQuiz = Singleton<QuizDataManager>.Instance.GetQuiz(currentSelectQuizCategory.Value, questLevel);
					}
					else
					{
						currentQuiz = Singleton<QuizDataManager>.Instance.GetQuiz(currentSelectQuizCategory.Key, questLevel);
					}

				}
				
				//////////////////////////////////////////////////////////////////////////
				//튜토리얼용 답이O인 문제 보장
				if (Singleton<TutorialManager>.IsExist() && Singleton<TutorialManager>.Instance.IsTutorialMode())
				{
					// In tutorial mode a quiz whose answer is O is taken from Key first, then from
					// Value.
					ZZData_Quiz tutorialQuiz = Singleton<QuizDataManager>.Instance.GetQuizAnswer_O_ForTutorial(currentSelectQuizCategory.Key);
					
					if (tutorialQuiz == null)
					{
						tutorialQuiz = Singleton<QuizDataManager>.Instance.GetQuizAnswer_O_ForTutorial(currentSelectQuizCategory.Value);
					}
					// With no such quiz left in either category, the quiz drawn above stays.
					if (tutorialQuiz != null)
					{
						currentQuiz = tutorialQuiz;
					}
				}
				//////////////////////////////////////////////////////////////////////////

			}
		}

		// 퀴즈 내용이 비어있으면 다시 뽑음
		if (currentQuiz != null && string.IsNullOrEmpty(currentQuiz.Quiz) == true)
		{
			// A quiz with empty text is drawn again, which also draws a new level. A null quiz
			// skips this check and is returned as it is.
			return PickQuizData();
		}

		return currentQuiz;
	}

	void ShowQuizCategory(bool bDirect = false)
	{
		// Stops a pending ShowQuiz so that it cannot put a quiz over the category choice.
		if (ie_ShowQuiz != null)
		{
			StopCoroutine(ie_ShowQuiz);
			ie_ShowQuiz = null;
		}
		if (bShowQuizING)
		{
			HideQuizPanel(true);
		}
		
		Singleton<GameManager>.Instance.quizComboPanel.Show();

		if (Singleton<BattleDataController>.Instance.CurrentDpStage.DataType == ZZGameDefine.STAGE_DATA_TYPE.MULTI_QUEST)
		{
			// Shows the ranking for the wave just finished (current wave minus one) with the
			// current multi score.
			Singleton<GameManager>.Instance.ShowMultiRankingPanel(Singleton<StageEventManager>.Instance.GetCurrentWave() - 1, Singleton<BattleDataController>.Instance.MultiScore);
		}

		// Answers are blocked and the stage is held in category-choice mode until
		// ie_OnClickQuizCategorySelect clears the flag.
		bShowQuizING = false;
		//포즈
		isSelectedQuizCategory = true;

		selectedQuizCategory.Clear();
		selectedQuizCategoryBonus.Clear();

		List<int> list = new List<int>();
		// Candidates are categories with at least one quiz. Single quests also drop the item and
		// cooking quiz categories.
		foreach (var item in Singleton<QuizDataManager>.Instance.GetQuizCategory().Values)
		{
			// 카테고리에 문제가 없으면 후보에서 필터링차단.
			if (item.DpQuizList.Count == 0)
			{
				continue;
			}
			
			if(Singleton<GlobalDataManager>.Instance.CurrentQuestCategory == (int)ZZGameDefine.QuestMode.Single)
			{
				if(item.DqQuizCategoryId == (int)ZZGameDefine.QUIZ_CATEGORY_TYPE.ITEM_QUIZ_01)
				{
					continue;
				}
				else if(item.DqQuizCategoryId == (int)ZZGameDefine.QUIZ_CATEGORY_TYPE.COOKING_QUIZ_01)
				{
					continue;
				}
			}

			list.Add(item.DqQuizCategoryId);
		}

		int rndCategoryBonusUP = UnityEngine.Random.Range(0, 6); // 0 ~ 5 으로 보너스 카테고리 값 지정
		int commonBonus = UnityEngine.Random.Range(25, 31); // 25 ~ 30 으로 보너스 카테고리 값 지정
		// 0 gives the low bonus to slots 0 and 2, and 1 gives it to slots 1 and 3.
		int rndLeftRightBonus = UnityEngine.Random.Range(0, 2); // 0 ~ 1 0:좌 > 우 보너스, 1:좌 < 우 보너스
		List<System.Collections.Hashtable> listRnd = new List<System.Collections.Hashtable>();

		// 레벨 랜덤 타입으로 카테고리 랜덤 설정
		for (int i = 0; i < 4; ++i)
		{
			// Four distinct categories are drawn without replacement, so at least four candidates
			// are needed; with fewer, list[rndIdx] throws once the list is empty.
			int rndIdx = UnityEngine.Random.Range(0, list.Count);
			System.Collections.Hashtable parameter = new System.Collections.Hashtable();
			parameter.Add("categoryId", Singleton<QuizDataManager>.Instance.GetQuizCategory(list[rndIdx]).DqQuizCategoryId);

			// Example with rndLeftRightBonus 1: slots 1 and 3 get the 0–5 value and slots 0 and 2
			// the 25–30 value. Because 25–30 is always higher, ie_OnClickQuizCategorySelect flags
			// the side holding the common value as the bonus choice.
			if (i % 2 == rndLeftRightBonus)
			{
				parameter.Add("bonus", rndCategoryBonusUP);
				selectedQuizCategoryBonus.Add(rndCategoryBonusUP);
			}
			else
			{
				parameter.Add("bonus", commonBonus);
				selectedQuizCategoryBonus.Add(commonBonus);
			}
			listRnd.Add(parameter);

			selectedQuizCategory.Add(list[rndIdx]);
			list.RemoveAt(rndIdx);
		}

		System.Collections.Hashtable _parameter = new System.Collections.Hashtable();
		_parameter.Add("quizCategory", listRnd);
		_parameter.Add("showDirect", bDirect);

		// bDirect is passed on as "showDirect". IngameStart, ShowQuiz and the watchdog pass true;
		// OnNotifyBossDestory uses the default false.
		Singleton<GameManager>.Instance.bottomUIManager.UpdateQuizCategory(_parameter);
		

		System.Collections.Hashtable __parameter = new System.Collections.Hashtable();
		__parameter.Add("speed", ZZSceneStageData.BgMovingCategorySpeed);
		// Background speed switches to the category speed while the choice is on screen.
		BroadCastViewMessage("BG_Speed", __parameter);
	}

	/// <summary>
	/// O/X check: O is right when Answer is 1 and X when Answer is 0. Any other Answer value makes
	/// both buttons wrong.
	/// </summary>
	bool QuizAnswerResult(bool playerAnswer)
	{
		bool correctAnswer = false;

		if (playerAnswer)
		{
			if (currentQuiz.Answer == 1)	// 정답은 O
			{
				correctAnswer = true;
			}
		}
		else
		{
			if (currentQuiz.Answer == 0)	// 정답은 X
			{
				correctAnswer = true;
			}
		}

		return correctAnswer;
	}

	/// <summary>
	/// Compares the choice with the raw Answer value, with no O/X mapping and no shuffle.
	/// </summary>
	bool QuizAnswerResult(int playerAnswer)
	{
		bool correctAnswer = false;

		if (playerAnswer == currentQuiz.Answer)
		{
				correctAnswer = true;
		}

		return correctAnswer;
	}
	
	/// <summary>
	/// Compares the pressed slot (1–4) with the answer's position after PickQuizData's shuffle, not
	/// with Answer.
	/// </summary>
	bool QuizAnswerResultFor4in1(int playerAnswer)
	{
		bool correctAnswer = false;
		
		if (playerAnswer == currentQuiz.convertAnswerFor4in1)
		{
			correctAnswer = true;
		}
		
		return correctAnswer;
	}

	// O를 누르면 O쏘고 X를 누르면 X쏨
	IEnumerator CorrectProcess(bool bSelect_O)
	{
		// 정답 처리
		HideQuizPanelByCorrect();

		// Boss quizzes play the answer animation and wait 1.5 seconds before the correct effect.
		if (bBossQuiz)
		{
			Singleton<GameManager>.Instance.bossQuizController.AnswerAnimation();
			yield return new WaitForSeconds(1.5f);
		}

		// 정/오답 처리 연출
		System.Collections.Hashtable parameter = new System.Collections.Hashtable();
		parameter.Add("name", "Effect - Correct");
		BroadCastViewMessage("Effect", parameter);

		// ShowCorrectQuiz only broadcasts and ends, so it is not waited on.
		StartCoroutine(ShowCorrectQuiz());

		Singleton<SoundManager>.Instance.PlayEffect("Ingame/quiz_correct");
		// Waits for the whole correct sequence, which ends by starting the next ShowQuiz.
		yield return StartCoroutine(CoroutineCorrectActionProcess(bSelect_O));
	}



	// 정답 로직
	IEnumerator CoroutineCorrectActionProcess(bool bClickO)
	{
		
		// 처음에는 무조건 발사
		// 발사된 탄은 일단 Hold
		bool bComboUp = true;
		// Stays true until after the enemy turn below.
		bShootTime = true;

		if (bComboUp)
		{
			// Combo rises before the combo animation and the multi combo record, so the first
			// correct answer shows 1. CheckStageTurn(true) advances the stage turn and clears
			// bBossQuiz.
			Combo++;
			Singleton<GameManager>.Instance.quizComboPanel.PlayComboAnimation(Combo);
			Singleton<BattleDataController>.Instance.AddQuizComboForMulti(Singleton<StageEventManager>.Instance.GetCurrentWave(), Combo);
			CheckStageTurn(true);
		}
		else
		{
			InCorrectPenalySetting();
			CheckStageTurn(false);
		}
		QuizCombo(Combo);

		// 정/오답 처리 Effect 가져오는 처리
		Transform effect = Singleton<IngameResourceManager>.Instance.SpawnDirectFromResource("Effect/quiz_correct_light");

		// The light effect appears over the O or the X button, depending on which was pressed.
		if (bClickO)
		{
			effect.position = Singleton<GameManager>.Instance.bottomUIManager.GetGuiObjects()["Button - Correct"].transform.position;
		}
		else
		{
			effect.position = Singleton<GameManager>.Instance.bottomUIManager.GetGuiObjects()["Button - Incorrect"].transform.position;
		}

		// Despawned after one second.
		Singleton<IngameResourceManager>.Instance.DespawnByTime(effect, 1.0f);

		// 퀴즈맞추면 회복효과
		int heal = EquipSkillHelper.GetQuizCorrectHeal(Singleton<BattleDataController>.Instance.EquipCharacters);
		// Heal is applied only when the equipped skills give a positive amount.
		if (heal > 0)
		{
			Singleton<PlayerController>.Instance.Heal(heal);
		}
		
		// Counted before the one-second wait, so the correct rate is already updated when the
		// bullets fly.
		Singleton<BattleDataController>.Instance.AddQuizCorrect();
		
		yield return new WaitForSeconds(1.0f);

		if (bClickO)
		{
			// O fires bullet type 1 and X type 0. On the four-choice panel, slots 1 and 3 count as
			// O.
			Singleton<PlayerController>.Instance.ShootCharacterBullet(1);
		}
		else
		{
			Singleton<PlayerController>.Instance.ShootCharacterBullet(0);
		}
		
		Singleton<GameManager>.Instance.controlTargetPoint.Show();

		// The delay copied from ZZSceneStageData.QuizCorrectDelay in Start.
		yield return new WaitForSeconds(ZZGameDefine.CorrectQuizDealyTime);

		Singleton<GameManager>.Instance.quizComboPanel.Hide();
		
		// Taken before the bullets land, so enemies get their turn whenever any were present
		// before the shot.
		bool bRemainMonsterPenaltyAttack = false;
		if(Singleton<GameManager>.Instance.enemiesManager.EnemyList.Count > 0)
		{
			bRemainMonsterPenaltyAttack = true;
		}
		
		// 발사를 하고 몬스터가 탄에 맞는다

		while (Singleton<GameManager>.Instance.bulletManager.GetCurrentBulletCountInField() > 0)
		{
			// Polls every 0.2 seconds until no bullet is left in the field.
			yield return new WaitForSeconds(0.2f);
		}
		
		
		Singleton<GameManager>.Instance.controlTargetPoint.Hide();
		
		if(bRemainMonsterPenaltyAttack)
		{
			// The enemies act and get two seconds before the shoot phase ends.
			Singleton<GameManager>.Instance.enemiesManager.EnemyTurnByPlayerTurnComplete();
			
			yield return new WaitForSeconds(2.0f);
		}
		
		
		
		bShootTime = false;

		// A second wait for bullets fired during the enemy turn.
		while (Singleton<GameManager>.Instance.bulletManager.GetCurrentBulletCountInField() > 0)
		{
			yield return new WaitForSeconds(0.2f);
		}
		
		// The next quiz starts only if no other ShowQuiz is pending.
		if (ie_ShowQuiz == null)
		{
			ie_ShowQuiz = ShowQuiz();
			StartCoroutine(ie_ShowQuiz);
		}
	}


	// 오답 로직
	IEnumerator CoroutineInCorrectActionProcess()
	{
		// Unlike the correct path, the penalty and the enemy turn follow at once, with no player
		// shot.
		bShootTime = true;

		InCorrectPenalySetting();
		
		// CheckStageTurn(false) still advances the stage turn and clears bBossQuiz, but it does
		// not raise the skill turn.
		CheckStageTurn(false);

		

		Singleton<GameManager>.Instance.enemiesManager.EnemyTurnByPlayerTurnComplete();

		Singleton<BattleDataController>.Instance.AddQuizInCorrect();
		
		// The delay copied from ZZSceneStageData.QuizIncorrectDelay in Start.
		yield return new WaitForSeconds(ZZGameDefine.IncorrectQuizPenaltyTime);
		
		bShootTime = false;

		// Polls every 0.1 seconds for any bullet still in the field before the next quiz.
		while(Singleton<GameManager>.Instance.bulletManager.GetCurrentBulletCountInField() >0)
		{
			yield return new WaitForSeconds(0.1f);
		}
		
		
		
		// 다시 퀴즈 셋
		if (ie_ShowQuiz == null)
		{
			
			
			ie_ShowQuiz = ShowQuiz();
			StartCoroutine(ie_ShowQuiz);
		}
	}

	/// <summary>
	/// When the player can use incorrect-combo-continue and holds a combo, one use is consumed and
	/// the combo is kept. Otherwise the combo and the attack bonus stack are reset. The combo panel
	/// is cleared and the rage value raised in either case.
	/// </summary>
	void InCorrectPenalySetting()
	{
		if (Singleton<PlayerController>.Instance.IsIncorrectComboContinue() && Combo != 0)
		{
			Singleton<PlayerController>.Instance.UseIncorrectComboContinue();
			Debug.Log("incorrect combo continue active");
		}
		else
		{
			Combo = 0;
			Singleton<PlayerController>.Instance.ClearAttackBonusStack();
		}

		Singleton<GameManager>.Instance.quizComboPanel.ClearCombo();
		QuizCombo(Combo);
		AddMonsterRageValue();
	}

	void AddMonsterRageValue()
	{
		// Example: 145 becomes 150, and 150 would become 155 and is capped back to 150.
		monsterRageValue += 5;
		if (monsterRageValue >= 150)
		{
			monsterRageValue = 150;
		}
	}
	
	//멀티 리더 변경시
	public void OnMasterClientSwitched()
	{
		// A change of multi host leaves the stage through the battle-end loading scene.
		DataClearForSceneOut();
		Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.BATTLE_END_LOADING_SCENE);
		TimeScaleController.RestoreAll();
	}

	/// <summary>
	/// Shared wrong-answer path for O/X and four-choice answers. A boss quiz plays the answer
	/// animation for 1.5 seconds first.
	/// </summary>
	IEnumerator InCorrectProcess()
	{
		HideQuizPanelByInCorrect();

		if (bBossQuiz)
		{
			Singleton<GameManager>.Instance.bossQuizController.AnswerAnimation();
			yield return new WaitForSeconds(1.5f);
		}

		System.Collections.Hashtable parameter = new System.Collections.Hashtable();
		parameter.Add("name", "Effect - Incorrect");
		BroadCastViewMessage("Effect", parameter);

		StartCoroutine(ShowIncorrectQuiz(1));

		Singleton<SoundManager>.Instance.PlayEffect("Ingame/quiz_incorrect");
		// Waits for the penalty sequence, which ends by starting the next ShowQuiz.
		yield return StartCoroutine(CoroutineInCorrectActionProcess());
	}

	/// <summary>
	/// Ignored until a quiz is showing and its text animation has finished. The flag is cleared
	/// after the answer coroutine starts, which runs at once up to its first wait.
	/// </summary>
	public void OnClickCorrect()
	{
		if (bShowQuizING == false ||
		    Singleton<GameManager>.Instance.bottomUIManager.IsQuizTextAnimationComplete() == false)
		{
			return;
		}
		// The tutorial is told about the tap before the answer is checked.
		if (Singleton<TutorialManager>.IsExist())
		{
			Singleton<TutorialManager>.Instance.OnClickTk2dUIEvent();
		}
		
		CheckCorrectIncorect(true);

		bShowQuizING = false;
	}

	public void OnClickIncorrect()
	{
		if (bShowQuizING == false ||
			Singleton<GameManager>.Instance.bottomUIManager.IsQuizTextAnimationComplete() == false)
		{
			return;
		}

		if (Singleton<TutorialManager>.IsExist())
		{
			Singleton<TutorialManager>.Instance.OnClickTk2dUIEvent();
		}
		
		CheckCorrectIncorect(false);

		bShowQuizING = false;
	}
	
	/// <summary>
	/// Four-choice buttons pass their slot number 1–4 and do not notify the tutorial manager.
	/// </summary>
	public void OnClickAnswer1()
	{
		if (bShowQuizING == false ||
			Singleton<GameManager>.Instance.bottomUIManager.IsQuizTextAnimationComplete() == false)
		{
			return;
		}
		
		CheckCorrectIncorrectBy4of1(1);

		bShowQuizING = false;
	}
	
	public void OnClickAnswer2()
	{
		if (bShowQuizING == false ||
			Singleton<GameManager>.Instance.bottomUIManager.IsQuizTextAnimationComplete() == false)
		{
			return;
		}
		
		CheckCorrectIncorrectBy4of1(2);

		bShowQuizING = false;
	}
	public void OnClickAnswer3()
	{
		if (bShowQuizING == false ||
			Singleton<GameManager>.Instance.bottomUIManager.IsQuizTextAnimationComplete() == false)
		{
			return;
		}
		
		CheckCorrectIncorrectBy4of1(3);

		bShowQuizING = false;
	}
	public void OnClickAnswer4()
	{
		if (bShowQuizING == false ||
			Singleton<GameManager>.Instance.bottomUIManager.IsQuizTextAnimationComplete() == false)
		{
			return;
		}
		
		CheckCorrectIncorrectBy4of1(4);

		bShowQuizING = false;
	}
	
	/// <summary>
	/// Slots 1 and 3 count as O and 2 and 4 as X, which decides the effect position and bullet type
	/// on a correct answer.
	/// </summary>
	void CheckCorrectIncorrectBy4of1(int answer)
	{	
		bool bCorrect = QuizAnswerResultFor4in1(answer);

		bool bO = false;
		if (answer == 1 || answer == 3)
		{
			bO = true;
		}
		
		if (bCorrect)
		{
			StartCoroutine(CorrectProcess(bO));
			// The statistic records the quiz's category and level, which RequestGameResult groups
			// later.
			Singleton<BattleDataController>.Instance.AddQuizStatistic(currentQuiz.CategoryId, currentQuiz.QuizLevel, true);
		}
		else
		{
			StartCoroutine(InCorrectProcess());
			Singleton<BattleDataController>.Instance.AddQuizStatistic(currentQuiz.CategoryId, currentQuiz.QuizLevel, false);
		} 
	}
	
	
	/// <summary>
	/// O/X answer path. bSelectCorrect is true for O, and it picks both the check and the bullet
	/// type.
	/// </summary>
	void CheckCorrectIncorect(bool bSelectCorrect)
	{
		bool bCorrect = QuizAnswerResult(bSelectCorrect);

		if (bCorrect)
		{
			StartCoroutine(CorrectProcess(bSelectCorrect));
			Singleton<BattleDataController>.Instance.AddQuizStatistic(currentQuiz.CategoryId, currentQuiz.QuizLevel, true);
		}
		else
		{
			StartCoroutine(InCorrectProcess());
			Singleton<BattleDataController>.Instance.AddQuizStatistic(currentQuiz.CategoryId, currentQuiz.QuizLevel, false);
		}

	}

	/// <summary>
	/// Has none of the bShowQuizING or text-animation guards of OnClickCorrect, so the caller must
	/// make sure a quiz is showing.
	/// </summary>
	public void OnVirtualClickCorrect()
	{
		CheckCorrectIncorect(true);

		bShowQuizING = false;
	}

	public void OnVirtualClickIncorrect()
	{
		CheckCorrectIncorect(false);

		bShowQuizING = false;
	}

	/// <summary>
	/// Stops bullets, hides the quiz and any boss quiz, then either starts the next wave's category
	/// choice or, once the stage events are complete, makes the player invincible and waits for the
	/// clear. While a boss is still present, neither branch runs.
	/// </summary>
	public void OnNotifyBossDestory()
	{
		System.Collections.Hashtable parameter = new System.Collections.Hashtable();
		BroadCastViewMessage("StopBullets", parameter);
		
		HideQuizPanel(true);

		if (bBossQuiz)
		{
			Singleton<GameManager>.Instance.bossQuizController.HideBossQuiz();
			bBossQuiz = false;
		}
		
		if(Singleton<GameManager>.Instance.enemiesManager.GetCurrentBoss() == null && Singleton<StageEventManager>.Instance.IsCurrentWaveComplete() &&
		   Singleton<StageEventManager>.Instance.IsCompleteStageEvent() == false)
		{
			Singleton<StageEventManager>.Instance.NextWave();
			// Uses the animated category display, since bDirect defaults to false here.
			ShowQuizCategory();
		}
		else if(Singleton<GameManager>.Instance.enemiesManager.GetCurrentBoss() == null && Singleton<StageEventManager>.Instance.IsCompleteStageEvent())
		{
			Singleton<PlayerController>.Instance.SetInvencibleMode(true);
			StartCoroutine(CoroutineCheckGameClear());
			Singleton<GameManager>.Instance.bulletManager.DestroyEnemyBulletAll();
		}
		
		Singleton<GameManager>.Instance.bottomUIManager.ClearQuizText();
	}

	/// <summary>
	/// 보스를 잡았을때 해야할것 :
	/// 재화가 보상만큼 쌓이면 개임 클리어
	/// </summary>
	IEnumerator CoroutineCheckGameClear()
	{
		// Set first, so the clear timer stops and no further quiz can start while the coin count
		// runs up.
		b_GameOver = true;
		
		// Polls every frame, with no time limit, until the battle coin total reaches the reward
		// coin.
		while(Singleton<BattleDataController>.Instance.Coin < Singleton<BattleDataController>.Instance.GetBattleReward().rewardCoin)
		{
			yield return null;
		}

		GameClear();

		yield return new WaitForSeconds(1.0f);
		System.Collections.Hashtable _parameter = new System.Collections.Hashtable();
		_parameter.Add("speed", ZZSceneStageData.BgMovingStartSpeed);
		BroadCastViewMessage("BG_Speed", _parameter);
	}

	/// <summary>
	/// The parameter shadows the Combo field; the value passed in is the one broadcast.
	/// </summary>
	public void QuizCombo(int Combo)
	{
		System.Collections.Hashtable _parameter = new System.Collections.Hashtable();
		_parameter.Add("combo", Combo);
		BroadCastViewMessage("UpdateCombo", _parameter);
	}


	// 클릭시 O 버튼의 콜라이더를 활성화하기위해 코루틴을 사용
	IEnumerator OnClickButtonColliderEnable(GameObject go)
	{
		// Re-enables the object's BoxCollider after two seconds; the object must carry one.
		yield return new WaitForSeconds(2.0f);
		go.GetComponent<BoxCollider>().enabled = true;
	}

	/// <summary>
	/// The background runs at three times the action speed during the selection animation.
	/// OnVirtualClickQuizSelect skips these UI steps and only plays the sound.
	/// </summary>
	public void OnClickQuizSelect(int _index)
	{
		Singleton<GameManager>.Instance.quizComboPanel.Hide();

		if (Singleton<TutorialManager>.IsExist())
		{
			Singleton<TutorialManager>.Instance.OnClickTk2dUIEvent();
		}
		
		System.Collections.Hashtable _parameter = new System.Collections.Hashtable();
		_parameter.Add("speed", ZZSceneStageData.BgMovingActionSpeed * 3.0f);
		BroadCastViewMessage("BG_Speed", _parameter);

		if (Singleton<BattleDataController>.Instance.CurrentDpStage.DataType == ZZGameDefine.STAGE_DATA_TYPE.MULTI_QUEST)
		{
			Singleton<GameManager>.Instance.HideMultiRankingPanel();
		}
		Singleton<SoundManager>.Instance.PlayEffect("Ingame/genre_select");
		StartCoroutine(ie_OnClickQuizCategorySelect(_index));
	}

	public void OnVirtualClickQuizSelect(int _index)
	{
		Singleton<SoundManager>.Instance.PlayEffect("Ingame/genre_select");
		StartCoroutine(ie_OnClickQuizCategorySelect(_index));
	}

	/// <summary>
	/// An even index selects the left pair, slots 0 and 2, and an odd index the right pair, slots 1
	/// and 3. Example: index 2 gives the pair (selectedQuizCategory[0], selectedQuizCategory[2]).
	/// </summary>
	IEnumerator ie_OnClickQuizCategorySelect(int _index)
	{
		bool isLeftSelect = (_index % 2 == 0);
		
		bool bSelectBonusCategory = false;
		
		if (isLeftSelect)
		{
			currentSelectQuizCategory = new KeyValuePair<int, int>(selectedQuizCategory[0], selectedQuizCategory[2]);
			
			// The selected side is the bonus side when its bonus beats the other side's, meaning
			// it holds the 25–30 value.
			if(selectedQuizCategoryBonus[0] > selectedQuizCategoryBonus[1])
			{
				bSelectBonusCategory = true;
			}
			
		}
		else
		{
			currentSelectQuizCategory = new KeyValuePair<int, int>(selectedQuizCategory[1], selectedQuizCategory[3]);
			
			if(selectedQuizCategoryBonus[1] > selectedQuizCategoryBonus[0])
			{
				bSelectBonusCategory = true;
			}
		}

		System.Collections.Hashtable parameter = new System.Collections.Hashtable();
		parameter.Add("index", _index);
		BroadCastViewMessage("HideQuizCategory", parameter);

		yield return new WaitForSeconds(1.5f * Time.timeScale);   


		// Choice mode ends only after the hide animation delay, then the first quiz of the choice
		// is started if none is pending.
		isSelectedQuizCategory = false;

		if (ie_ShowQuiz == null)
		{
			ie_ShowQuiz = ShowQuiz(true, bSelectBonusCategory);
			StartCoroutine(ie_ShowQuiz);
		}
	}

	/// <summary>
	/// Reloads the active level directly through Application.LoadLevel.
	/// </summary>
	public void OnClickGameRetry()
	{
		Application.LoadLevel(Application.loadedLevel);
	}

	/// <summary>
	/// Loads the scene named "MainScene" through Application.LoadLevel.
	/// </summary>
	public void OnClickGameExit()
	{
		// 시작 신으로 이동
		Application.LoadLevel("MainScene");
	}

	public bool IsShowQuizING()
	{
		return bShowQuizING;
	}

	public bool IsShootTime()
	{
		return bShootTime;
	}

	// 비상시 보스 생존체크
	IEnumerator CheckEnemyExistForQuizMode()
	{
		// Checked every frame: while a quiz is showing but no enemy is left and the stage events
		// are not complete, the quiz is withdrawn. A finished wave moves on to the next wave's
		// category choice; otherwise a new quiz is scheduled 2.5 seconds later. Clearing
		// bShowQuizING keeps the same case from firing again on the next frame.
		while (true)
		{
			if(bShowQuizING && 
			   Singleton<StageEventManager>.Instance.IsCompleteStageEvent() == false &&
			   Singleton<GameManager>.Instance.enemiesManager.IsExistEnemy() == false)
			{

				if(Singleton<StageEventManager>.Instance.IsCurrentWaveComplete())
				{
					Singleton<GameManager>.Instance.bottomUIManager.ClearQuizText();
					Singleton<StageEventManager>.Instance.NextWave();
					ShowQuizCategory(true);
					bShowQuizING = false;
				}
				else if(isSelectedQuizCategory == false)
				{

					HideQuizPanel(true);
					bShowQuizING = false;
					Singleton<GameManager>.Instance.bottomUIManager.TimeCountClear();

					Invoke("InvokeShowQuizForCheckEnemyExist", 2.5f);
				}
			}

			yield return null;
		}
	}

	/// <summary>
	/// Called by name through Invoke from the watchdog; it starts a quiz only if none is pending.
	/// </summary>
	void InvokeShowQuizForCheckEnemyExist()
	{
		if (ie_ShowQuiz == null)
		{
			ie_ShowQuiz = ShowQuiz();
			StartCoroutine(ie_ShowQuiz);
		}
	}


	public IEnumerator ShowCorrectQuiz()
	{
		System.Collections.Hashtable parameter = new System.Collections.Hashtable();
		BroadCastViewMessage("ShowQuizCorrect", parameter);

		yield return null;
	}

	/// <summary>
	/// The selected answer goes to the view as "selectAnswer".
	/// </summary>
	public IEnumerator ShowIncorrectQuiz(int _selectAnswer)
	{
		System.Collections.Hashtable parameter = new System.Collections.Hashtable();
		parameter.Add("selectAnswer", _selectAnswer);
		BroadCastViewMessage("ShowQuizIncorrect", parameter);


		yield return null;
	}

	void QuizIncorrentMonsterRageAction(int enemyIndex)
	{
	}


	/// <summary>
	/// Each answered quiz, right or wrong, clears the boss quiz flag, advances the stage turn, and
	/// runs the enemy and character turns. Only a correct answer raises the skill turn.
	/// </summary>
	void CheckStageTurn(bool _isCorrectQuiz)
	{
		bBossQuiz = false;
		Singleton<BattleDataController>.Instance.CurrentStageTurn++;
		Singleton<GameManager>.Instance.enemiesManager.EnemyTurnByQuizSelect();
		Singleton<BattleDataController>.Instance.CharacterTurnProcess(_isCorrectQuiz);

		if (_isCorrectQuiz)
		{
			Singleton<BattleDataController>.Instance.IncreaseSkillTurn();
		}
	}

	// 게임 오버 처리
	public void GameOver()
	{
		// Makes the method run at most once until ContinueGame clears the flag.
		if (b_GameOver)
		{
			return;
		}

		b_GameOver = true;

		System.Collections.Hashtable parameter = new System.Collections.Hashtable();
		parameter.Add("currentHPRatio", Singleton<BattleDataController>.Instance.CurrentHPRatio);
		parameter.Add("currentHP", Singleton<BattleDataController>.Instance.CurrentHP);
		parameter.Add("duration", 0.1f);
		parameter.Add("color", new Color(1.0f, 0.0f, 0.0f, 0.5f));

		// 게임오버시 카운트 다운 3초뒤에 연출
		switch(Singleton<BattleDataController>.Instance.CurrentDpStage.DataType)
		{
		// Base quests and any unlisted data type open the continue dialog after three seconds. A
		// multi quest records its wave game over and sends its result after the same delay.
		case ZZGameDefine.STAGE_DATA_TYPE.BASE_QUEST:
			Invoke("InvokeContinueDlg", 3.0f);
			break;
		case ZZGameDefine.STAGE_DATA_TYPE.MULTI_QUEST:
			Singleton<BattleDataController>.Instance.MultiWaveGameOverSetting();
			Invoke("InvokeMultiQuestResult", 3.0f);
			break;
		default:
			Invoke("InvokeContinueDlg", 3.0f);
			break;
		}
		
		
		Singleton<SoundManager>.Instance.PlayEffect("Ingame/gameover");

		System.Collections.Hashtable _parameter = new System.Collections.Hashtable();
		_parameter.Add("name", "Effect - GameOver");
		BroadCastViewMessage("Effect", _parameter);
	}
	/// <summary>
	/// Reached three seconds after a multi quest's game over or clear. The last wave and the client
	/// result are stored before the server request is built.
	/// </summary>
	private void InvokeMultiQuestResult()
	{
		BATTLE_RESULT_FOR_CLIENT result = new BATTLE_RESULT_FOR_CLIENT();
		result.remainHpPercent = (int)(100* ((float)Singleton<BattleDataController>.Instance.CurrentHP
		                                     / (float)Singleton<BattleDataController>.Instance.MaxHP));
		result.correctPercent = (int)(100* Singleton<BattleDataController>.Instance.GetQuizCorrectPercent());
		result.clearTime = (int)ClearTime;
		result.rank = ProjectCUtil.GetStageRank(result.remainHpPercent, (int)result.clearTime, result.correctPercent, Singleton<BattleDataController>.Instance.IsContinuePlay());
		result.stageType = ZZGameDefine.STAGE_DATA_TYPE.MULTI_QUEST;
		Singleton<BattleDataController>.Instance.SetMultiLastWave(Singleton<StageEventManager>.Instance.GetCurrentWave());
		Singleton<BattleDataController>.Instance.SetBattleResultForClient(result);
		RequestMultiQuestResult();
	}

	/// <summary>
	/// The time scale is held at 0 under the key "continue_stop" until a continue or give-up
	/// restores it. Remaining player and enemy bullets are destroyed.
	/// </summary>
	void InvokeContinueDlg()
	{
		TimeScaleController.AddTimeScale("continue_stop", 0.0f);

		Singleton<DialogManager>.Instance.CloseAll(false);

		// 컨티뉴 분기
		Singleton<DialogManager>.Instance.AddDialog("ContinueYesNoDlg", "ムーンストーン１個を使って\nコンティニューしますか？", OnContinueYesNo, Dialog.Option.NONE);

		Singleton<GameManager>.Instance.bulletManager.DestroyPlayerBulletAll();
		Singleton<GameManager>.Instance.bulletManager.DestroyEnemyBulletAll();
	}

	//컨티뉴 다이얼로그
	void OnContinueYesNo(string name)
	{
		// The button name is compared in lower case. "yes" with at least one moon stone asks the
		// server to continue; any other button leads to the give-up confirmation.
		if (name.ToLower() == "yes")
		{
			if (Singleton<UserinfoManager>.Instance.MoonStone > 0)
			{			
				RequestContinue();
			}
			else
			{
				Singleton<DialogManager>.Instance.AddDialog("DefaultOk", "ムーンストーンが足りません\nホームに戻ります", OnGotoLobby);
			}

		}
		else
		{
			// 포기하기 플로우
			Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "[431b00]クエストで獲得した\n[da5100]アイテム[431b00]と[da5100]ゴールド[431b00]は無くなります。\n\nよろしいですか？", OnGiveUp, Dialog.Option.NONE);
		}
	}

	void RequestContinue()
	{
		APIStageContinueReq request = new APIStageContinueReq();
		
		// The continue request carries no fields set here. OnResponsContine handles the reply.
		NetworkProcesser.SendProcess("/api/quest/ContinueStage", request, OnResponsContine, true);
	}

	/// <summary>
	/// NOT_ENOUGH_SUNSTONE is handled here with a dialog that leads back to the lobby.
	/// </summary>
	void OnResponsContine(WWW response)
	{
		APIStageContinueRes res = NetworkProcesser.RecvProcess<APIStageContinueRes>(response, new ResponseCode[] { ResponseCode.NOT_ENOUGH_SUNSTONE });
		if(res.result == (int)ResponseCode.SUCCESS)
		{
			if(Singleton<UserinfoManager>.Instance.MoonStone != res.continueRemainMoonStone)
			{
				// Spent stones are computed before UpdateMoonStone overwrites the local count.
				// Example: 5 held and 4 remaining logs 1.
				int mCount = Singleton<UserinfoManager>.Instance.MoonStone - res.continueRemainMoonStone;
				TapjoyUnity.Tapjoy.TrackEvent("Economy", "UseMoonstone",  "ContinueGame", null, "continue", mCount);
			}
			
			// The time scale is restored before ContinueGame restarts the quiz loop.
			TimeScaleController.RestoreTimeScale("continue_stop");
			ContinueGame();
			
			Singleton<UserinfoManager>.Instance.UpdateMoonStone(res.continueRemainMoonStone);
		}
		// 유저 ムーンストーン이 부족하면 홈으로 돌아가라
		else if (res.result == (int)ResponseCode.NOT_ENOUGH_SUNSTONE)
		{
			Singleton<DialogManager>.Instance.AddDialog("DefaultYesNo", "ムーンストーンが足りません\nホームに戻ります", OnGotoLobby);
		}
	}

	/// <summary>
	/// Multi quests log a retire event; other quests log a loss. The stage is then left through the
	/// battle-end loading scene.
	/// </summary>
	void OnGotoLobby(string name)
	{
		//포기하고 로비돌아가기 데이터값들 정리
		if(Singleton<BattleDataController>.Instance.CurrentDpStage.DataType == ZZGameDefine.STAGE_DATA_TYPE.MULTI_QUEST)
		{
			TapjoyUnity.Tapjoy.TrackEvent("MultiQuest", "Multi", "Retire",  null, 0);
		}
		else
		{
			TapjoyGameResultSend("lose");
		}

		DataClearForSceneOut();
		Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.BATTLE_END_LOADING_SCENE);
		TimeScaleController.RestoreAll();
	}
	
	// 포기
	void OnGiveUp(string name)
	{
		// Giving up restores the time scale and sends the stage result with IsClear 0. HP percent
		// and rank are fixed at 0. bGiveUp makes OnResponsGameResult skip rewards.
		if(name == "yes")
		{
			TimeScaleController.RestoreTimeScale("continue_stop");

			//바로 씬 포기하고 전환하지말고 서버로 결과 보내기
			bGiveUp = true;
			BATTLE_RESULT_FOR_CLIENT result = new BATTLE_RESULT_FOR_CLIENT();
			result.remainHpPercent = 0;
			result.correctPercent = (int)(100* Singleton<BattleDataController>.Instance.GetQuizCorrectPercent());
			result.clearTime = (int)ClearTime;
			result.rank = 0;
			result.stageType = Singleton<BattleDataController>.Instance.CurrentDpStage.DataType;
			Singleton<BattleDataController>.Instance.SetBattleResultForClient(result);
			// IsClear 0 상태로 서버에게 게임결과 전송
			RequestGameResult(false);
		}
		else
		{
			// Declining the give-up reopens the continue question, so the player moves between the
			// two dialogs until one path is confirmed.
			Singleton<DialogManager>.Instance.AddDialog("MoonstoneYesNoDlg", "ムーンストーン１個を使って\nコンティニューしますか？", OnContinueYesNo, Dialog.Option.NONE);
			
		}
	}

	/// <summary>
	/// Clears the game-over state, restores player data and health, resets rage, combo and attack
	/// bonus stack, and resumes with a new ShowQuiz if none is pending. The boss theme plays only
	/// while a boss is present.
	/// </summary>
	public void ContinueGame()
	{
		b_GameOver = false;

		Singleton<BattleDataController>.Instance.ContinuePlayerData();

		if (Singleton<GameManager>.Instance.enemiesManager.GetCurrentBoss() == null)
		{
			Singleton<SoundManager>.Instance.PlayAssetbundleBGM(SoundManager.BGM_INDEX.DEFAULT_BATTLE);
		}
		else
		{
			Singleton<SoundManager>.Instance.PlayAssetbundleBGM(SoundManager.BGM_INDEX.BOSS_BATTLE);
		}
		// 컨티뉴시 플레이어 체력 다시 갱신
		Singleton<PlayerController>.Instance.UpdatePlayerHealth();

		Singleton<GameManager>.Instance.gameoverAnimationPanel.SetActive(false);
		monsterRageValue = 100;
		Combo = 0;
		Singleton<PlayerController>.Instance.ClearAttackBonusStack();
		
		Singleton<GameManager>.Instance.quizComboPanel.ClearCombo();

		// ShowQuiz returns early while isSelectedQuizCategory is true, so a continue during
		// category choice leaves the choice open.
		if (ie_ShowQuiz == null)
		{
			ie_ShowQuiz = ShowQuiz();
			StartCoroutine(ie_ShowQuiz);
		}
	}
}
