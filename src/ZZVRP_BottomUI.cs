/*
 * Runs the bottom quiz HUD during a stage. It registers message names that route to its handler
 * methods, drains a quiz timer gauge, types quiz text one character at a time, flashes the chosen
 * answer button, and shows category choice and the wave banner. The countdown coroutine is kept in
 * timer so a new countdown stops the old one, and either answer handler ends it by setting
 * quizSelect. The static ZZViewPanel.QuizCategoryEnable flag is raised by UpdateQuizCategory and
 * cleared by HideQuizCategory; while it is up, the countdown and the typing both abort. eff_Count,
 * raised by TweenComplete, holds the effect coroutines until two tweens have finished.
 */
using Holoville.HOTween;
using System;
using System.Collections;
using System.Text;
using static ZZGameDefine;

public class ZZVRP_BottomUI : ZZViewPanel
{
	#region variable define
	/// <summary>
	/// Last combo count taken from a message parameter. Only ie_UpdateCombo writes it.
	/// </summary>
	private int combo;

	/// <summary>
	/// Set true by ShowQuizCorrect and ShowQuizIncorrect. The countdown loop stops when it sees the
	/// flag and takes the flash branch instead of reporting time over.
	/// </summary>
	private bool quizSelect;

	public float quizWidth = 200f;

	public float quizShowTime = 1f;

	public tk2dSlicedSprite timeGuageBar;

	public tk2dSlicedSprite timeGuageBar_4of1;

	public UILabel quizText;

	public UILabel quizLevelText;

	public UILabel quizCategoryText;

	/// <summary>
	/// The running countdown coroutine, or null. ie_TimeCountDown nulls it on its early exits, so
	/// TimeCountClear only stops a live one.
	/// </summary>
	private IEnumerator timer;

	public UnityEngine.Transform quizPanelTrm;

	public UnityEngine.Transform quizBossPanelTrm;

	/// <summary>
	/// Seconds left, rewritten each countdown frame and read through GetRemainQuizTime. It keeps
	/// its last value after the countdown ends.
	/// </summary>
	private float remainTimeForTimeCountdown;

	/// <summary>
	/// Taken when the app pauses while a countdown runs. On resume it is subtracted from the
	/// current time to get appOutTotalSec.
	/// </summary>
	private DateTime stampTimeForAppOut;

	/// <summary>
	/// Whole seconds the app was paused. The countdown adds it to elapsed time, so the quiz clock
	/// keeps running while the app is away.
	/// </summary>
	private float appOutTotalSec;

	// quiz애니메이션용
	private bool bQuizTextAnimationComplete = false;

	/// <summary>
	/// Optional coroutine that PosEffect runs to the end before switching the category buttons.
	/// ie_QuizSelectAnimation sets it back to null when done.
	/// </summary>
	private IEnumerator QuizEffectAniamtion;

	/// <summary>
	/// Next wave number to display. WaveShowEffect shows it and then adds one.
	/// </summary>
	private int waveValue = 1;
	#endregion

	/// <summary>
	/// Built on first read. Each entry maps a message name to the public method of the same name on
	/// this object, so renaming a handler means changing its string here as well.
	/// </summary>
	public override System.Collections.Generic.List<ZZDefinition.ZZMessageInformation> MessageInformations
	{
		get 
		{
			if (this.messageInformations == null)
			{
				this.messageInformations = new System.Collections.Generic.List<ZZDefinition.ZZMessageInformation>();
				this.messageInformations.Add(new ZZDefinition.ZZMessageInformation("UpdateQuiz", "UpdateQuiz", base.gameObject));
				this.messageInformations.Add(new ZZDefinition.ZZMessageInformation("ShowQuizCorrect", "ShowQuizCorrect", base.gameObject));
				this.messageInformations.Add(new ZZDefinition.ZZMessageInformation("ShowQuizIncorrect", "ShowQuizIncorrect", base.gameObject));
				this.messageInformations.Add(new ZZDefinition.ZZMessageInformation("UpdateCombo", "UpdateCombo", base.gameObject));
				this.messageInformations.Add(new ZZDefinition.ZZMessageInformation("UpdateQuizCategory", "UpdateQuizCategory", base.gameObject));
				this.messageInformations.Add(new ZZDefinition.ZZMessageInformation("HideQuizCategory", "HideQuizCategory", base.gameObject));
				this.messageInformations.Add(new ZZDefinition.ZZMessageInformation("TimeCountDown", "TimeCountDown", base.gameObject));
				this.messageInformations.Add(new ZZDefinition.ZZMessageInformation("QuizSelectAnimation", "QuizSelectAnimation", base.gameObject));
			}
			return this.messageInformations;
		}
		set{base.MessageInformations = value;}
	}

	private void Start()
	{
		waveValue = 1;
	}

	/// <summary>
	/// Does nothing unless a countdown is running. Example: resuming 7.8 s after a pause stores 7,
	/// because the cast truncates. Each resume overwrites the value rather than adding to it.
	/// </summary>
	private void OnApplicationPause(bool pause)
	{
		if (timer == null)
		{
			return;
		}
		
		if (pause == true)
		{
			stampTimeForAppOut = DateTime.UtcNow;
		}
		else
		{
			appOutTotalSec = (int)(DateTime.UtcNow - stampTimeForAppOut).TotalSeconds;
			UnityEngine.Debug.Log("app out total time : " + appOutTotalSec);
		}
	}
	
	public void HideAnimation()
	{
		this.GetComponent<UnityEngine.Animator>().SetTrigger("hide");
	}

	public void ShowAnimation()
	{
		this.GetComponent<UnityEngine.Animator>().SetTrigger("show");
	}

	/// <summary>
	/// Hides every child except the effect panel and moves the quiz time panel 1000 units down;
	/// each call moves it again. It then destroys the children of the object found by the name
	/// "Item - DropTable". The parameter is not read.
	/// </summary>
	public void UI_Enable(Hashtable _parameter)
	{
		for (int i = 0; i < transform.childCount; ++i)
		{
			if (!transform.GetChild(i).gameObject.name.Equals("Panel - Effect"))
			{
				transform.GetChild(i).gameObject.SetActive(false);
			}

			if (transform.GetChild(i).gameObject.name.Equals("Panel - QuizTime"))
			{
				transform.GetChild(i).localPosition += new UnityEngine.Vector3(0.0f, -1000.0f, 0.0f);
			}

		}
		for (int i = 0; i < UnityEngine.GameObject.Find("Item - DropTable").transform.childCount; ++i)
		{
			UnityEngine.GameObject.Destroy(UnityEngine.GameObject.Find("Item - DropTable").transform.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// Clears any running countdown first, so only one coroutine drives the gauges.
	/// </summary>
	public void TimeCountDown(Hashtable _parameter)
	{
		this.TimeCountClear();
		this.timer = this.ie_TimeCountDown(_parameter);
		this.StartCoroutine(this.timer);
	}

	public void TimeCountClear()
	{
		if (this.timer != null)
		{
			this.StopCoroutine(this.timer);
			this.timer = null;
		}
	}

	/// <summary>
	/// Puts both gauges back to full size, 296 by 10, without touching the coroutine.
	/// </summary>
	public void QuizTimerReset()
	{
		tk2dSlicedSprite sprite = this.timeGuageBar;
		tk2dSlicedSprite sprite2 = this.timeGuageBar_4of1;
		sprite.dimensions = new UnityEngine.Vector2(296f, 10f);
		sprite2.dimensions = new UnityEngine.Vector2(296f, 10f);
	}

	/// <summary>
	/// Expects _parameter["time"] to hold a boxed float. If category choice is showing, the
	/// coroutine ends at once without a time-over.
	/// </summary>
	private IEnumerator ie_TimeCountDown(Hashtable _parameter)
	{
		if (ZZViewPanel.QuizCategoryEnable) {
			timer = null;
			yield break;
		}

		this.quizSelect = false;
		tk2dSlicedSprite sprite = this.timeGuageBar;
		tk2dSlicedSprite sprite_4of1 = this.timeGuageBar_4of1;
		// Clearing this here drops any pause time left over from an earlier quiz.
		appOutTotalSec = 0;

		sprite.dimensions = new UnityEngine.Vector2(296f, 10f);
		float _time = 0f;
		float _count = (float)_parameter["time"];
	
		// Runs until elapsed time plus paused time reaches the limit, or an answer is given.
		// Example: a limit of 10 with 4 s elapsed gives a width of 296 - 296 * 0.4 = 177.6.
		while (_time + appOutTotalSec < _count && !this.quizSelect)
		{
			// QuizTimeSpeed scales the clock: a value of 2 drains the gauge twice as fast.
			_time += UnityEngine.Time.deltaTime * Singleton<GameManager>.Instance.QuizTimeSpeed;
			float resultElapsedTime = _time + appOutTotalSec;
			remainTimeForTimeCountdown = _count - resultElapsedTime;

			// The bar shrinks linearly. Once its width from the last frame is 4 or less, it is
			// pinned at 4.
			if (sprite.dimensions.x > 4f)
			{
				sprite.dimensions = new UnityEngine.Vector2(296f - 296f * (resultElapsedTime / _count), 10f);
			}
			else
			{
				sprite.dimensions = new UnityEngine.Vector2(4f, 10f);
			}
			// The 4-in-1 gauge copies the main gauge's size.
			sprite_4of1.dimensions = sprite.dimensions;
			// Leaves without calling QuizTimeOver if category choice appeared or no quiz is
			// showing.
			if (ZZViewPanel.QuizCategoryEnable || !Singleton<GameManager>.Instance.ZZSceneStage.IsShowQuizING())
			{
				timer = null;
				yield break;
			}

			// While the game is over, the clock restarts from zero on every frame, so the gauge
			// stays full.
			if (Singleton<GameManager>.Instance.ZZSceneStage.IsGameOver())
			{
				_time = 0.0f;
				appOutTotalSec = 0;
			}
			yield return null;
		}

		// Time ran out: the stage is told first, then there is a short wait before the coroutine
		// ends.
		if (this.quizSelect == false)
		{
			Singleton<GameManager>.Instance.ZZSceneStage.QuizTimeOver();
			yield return new UnityEngine.WaitForSeconds(0.25f);
		}
		else
		{
			// An answer was given: both gauges switch shader for 0.15 s and then switch back, as a
			// flash.
			sprite.renderer.material.shader = UnityEngine.Shader.Find("tk2d/BuiltIn Text Shader");
			sprite_4of1.renderer.material.shader = UnityEngine.Shader.Find("tk2d/BuiltIn Text Shader");
			yield return new UnityEngine.WaitForSeconds(0.15f);
			sprite.renderer.material.shader = UnityEngine.Shader.Find("tk2d/BlendVertexColor");
			sprite_4of1.renderer.material.shader = UnityEngine.Shader.Find("tk2d/BlendVertexColor");
			yield return new UnityEngine.WaitForSeconds(1f);
		}
		yield break;
	}
	public float GetRemainQuizTime()
	{
		return remainTimeForTimeCountdown;
	}

	public void UpdateCombo(Hashtable _parameter)
	{
	}

	/// <summary>
	/// Builds up to three digit sprites. Example: a combo of 123 shows 3, then 12 % 10 = 2, then
	/// 123 / 100 = 1. The panel is shown only for combos above 1. In every case the sprites then
	/// fade over 0.3 s and the panel is hidden.
	/// </summary>
	private IEnumerator ie_UpdateCombo(Hashtable _parameter)
	{
		this.combo = (int)_parameter["combo"];
		tk2dSprite number1 = this.guiObjects["Panel - Combo"].transform.FindChild("Sprite - Number").GetComponent<tk2dSprite>();
		tk2dSprite number2 = this.guiObjects["Panel - Combo"].transform.FindChild("Sprite - Number2").GetComponent<tk2dSprite>();
		tk2dSprite number3 = this.guiObjects["Panel - Combo"].transform.FindChild("Sprite - Number3").GetComponent<tk2dSprite>();
		tk2dSprite rush = this.guiObjects["Panel - Combo"].transform.FindChild("Sprite - Rush").GetComponent<tk2dSprite>();
		
		number1.color = UnityEngine.Color.white;
		number2.color = UnityEngine.Color.white;
		number3.color = UnityEngine.Color.white;
		rush.color = UnityEngine.Color.white;
		
		yield return new UnityEngine.WaitForSeconds(0.2f * UnityEngine.Time.timeScale);
		
		if (this.combo > 1)
		{
			this.guiObjects["Panel - Combo"].SetActive(true);
			number1.SetSprite("quiz_rush_" + combo % 10);
			TweenScale twScale = number1.gameObject.GetComponent<TweenScale>();
			twScale.ResetToBeginning();
			twScale.PlayForward();
			if (this.combo / 10 > 0)
			{
				int combo2 = this.combo / 10;
				this.guiObjects["Panel - Combo"].transform.FindChild("Sprite - Number2").gameObject.SetActive(true);
				number2.SetSprite("quiz_rush_" + combo2 % 10);
				twScale = number2.gameObject.GetComponent<TweenScale>();
				twScale.ResetToBeginning();
				twScale.PlayForward();
			}
			else
			{
				this.guiObjects["Panel - Combo"].transform.FindChild("Sprite - Number2").gameObject.SetActive(false);
			}
			if (this.combo / 100 > 0)
			{
				this.guiObjects["Panel - Combo"].transform.FindChild("Sprite - Number3").gameObject.SetActive(true);
				number3.SetSprite("quiz_rush_" + combo / 100);
				twScale = number3.gameObject.GetComponent<TweenScale>();
				twScale.ResetToBeginning();
				twScale.PlayForward();
			}
			else
			{
				this.guiObjects["Panel - Combo"].transform.FindChild("Sprite - Number3").gameObject.SetActive(false);
			}
			TweenScale twrush = rush.gameObject.GetComponent<TweenScale>();
			twrush.ResetToBeginning();
			twrush.PlayForward();			
		}
		
		yield return new UnityEngine.WaitForSeconds(0.5f * UnityEngine.Time.timeScale);
		float _time = 0f;
		
		while (_time < 0.3f)
		{
			_time += UnityEngine.Time.deltaTime * UnityEngine.Time.timeScale;
			number1.color += new UnityEngine.Color(0f, 0f, 0f, -1f * UnityEngine.Time.deltaTime * UnityEngine.Time.timeScale / 0.3f);
			number2.color += new UnityEngine.Color(0f, 0f, 0f, -1f * UnityEngine.Time.deltaTime * UnityEngine.Time.timeScale / 0.3f);
			number3.color += new UnityEngine.Color(0f, 0f, 0f, -1f * UnityEngine.Time.deltaTime * UnityEngine.Time.timeScale / 0.3f);
			rush.color += new UnityEngine.Color(0f, 0f, 0f, -1f * UnityEngine.Time.deltaTime * UnityEngine.Time.timeScale / 0.3f);
			yield return null;
		}
		this.guiObjects["Panel - Combo"].SetActive(false);
		yield break;
	}
	/// <summary>
	/// Expects the keys quizText, panel_type, quizLevel (int) and quizCategoryName. A panel_type
	/// other than "ox" or "4in1" leaves the "bottom" child where it is.
	/// </summary>
	public void UpdateQuiz(Hashtable _parameter)
	{
		string _quizText = (string)_parameter["quizText"];

		UILabel _quizLevelText = this.quizLevelText;
		string panel_type = (string)_parameter["panel_type"];
		
		if(panel_type == "ox")
		{
			quizText.transform.FindChild("bottom").transform.localPosition = UnityEngine.Vector3.up * 2.64f;
		}
		else if(panel_type == "4in1")
		{
			quizText.transform.FindChild("bottom").transform.localPosition = UnityEngine.Vector3.up * 17.64f;
		}
		
		// Levels 1 to 3 get green, yellow and red labels. Any other value shows a cyan fallback.
		switch((int)_parameter["quizLevel"])
		{
			case 1:
				_quizLevelText.text = "難易度　下";
				_quizLevelText.color = UnityEngine.Color.green;
				break;
			case 2:
				_quizLevelText.text = "難易度　中";
				_quizLevelText.color = UnityEngine.Color.yellow;
				break;
			case 3:
				_quizLevelText.text = "難易度　上";
				_quizLevelText.color = UnityEngine.Color.red;
				break;
			default:
				_quizLevelText.text = "Unknown Level";
				_quizLevelText.color = UnityEngine.Color.cyan;
				break;
		}
		
		this.quizCategoryText.text = (string)_parameter["quizCategoryName"];

		// The typing runs as a separate coroutine, so this method returns before the text is fully
		// shown.
		this.StartCoroutine(UpdateQuizAnimation(_quizText));
	}

    private IEnumerator UpdateQuizAnimation(string _quizText)
    {
        bQuizTextAnimationComplete = false;

        // Spreads quizShowTime over the characters: 20 characters with 1 s gives 0.05 s each. An
        // empty string divides by zero to Infinity, skips the loop and completes after 0.5 s.
        float delayTime = quizShowTime / _quizText.Length;

        StringBuilder rebuildTxt = new StringBuilder();
        for (int i = 0; i < _quizText.Length; )
        {
			char chr = _quizText[i];
            rebuildTxt.Append(chr);
            quizText.text = rebuildTxt.ToString();
			
            // Checked after every character. On category choice, game over or a hidden quiz, it
            // clears all three labels and leaves the complete flag false.
            if (ZZViewPanel.QuizCategoryEnable || Singleton<GameManager>.Instance.ZZSceneStage.IsGameOver() || !Singleton<GameManager>.Instance.ZZSceneStage.IsShowQuizING())
            {
                ClearQuizText();
                yield break;
            }
            yield return new UnityEngine.WaitForSeconds(delayTime);
            ++i;
        }

		// An extra half second before the text reports itself complete.
		yield return new UnityEngine.WaitForSeconds(0.5f);
        bQuizTextAnimationComplete = true;
    }

    public bool IsQuizTextAnimationComplete()
    {
        return bQuizTextAnimationComplete;
    }

	/// <summary>
	/// Stops the countdown through quizSelect, which sends it to the flash branch.
	/// </summary>
	public void ShowQuizCorrect(Hashtable _parameter)
	{
		this.quizSelect = true;
		ClearQuizText();
	}

	public void ClearQuizText()
	{
		this.quizText.text = string.Empty;
		this.quizLevelText.text = string.Empty;
		this.quizCategoryText.text = string.Empty;
	}

	// ox이벤트 나올때는 퀴즈패널 숨기는 용도.
	public void SetVisibleQuizPanel(bool bVisible)
	{
		// Showing resets the panels' local positions to zero. Hiding sets their world position to
		// x 2000 instead of deactivating them.
		if (bVisible) {
			quizText.gameObject.SetActive(true);
			UnityEngine.Transform tr = Singleton<GameManager>.Instance.quizPanel.transform;
			tr.localPosition = new UnityEngine.Vector3(0f, 0f, 0f);
			UnityEngine.Transform tr_boss = Singleton<GameManager>.Instance.quizPanelForBossNormal.transform;
			tr_boss.localPosition = new UnityEngine.Vector3(0f, 0f, 0f);
			Singleton<GameManager>.Instance.quizComboPanel.gameObject.SetActive(true);
		} else {
			UnityEngine.Transform tr = Singleton<GameManager>.Instance.quizPanel.transform;
			tr.position = new UnityEngine.Vector3(2000f, 0f, 0f);
			UnityEngine.Transform tr_boss = Singleton<GameManager>.Instance.quizPanelForBossNormal.transform;
			tr_boss.position = new UnityEngine.Vector3(2000f, 0f, 0f);
			quizText.gameObject.SetActive(false);
			Singleton<GameManager>.Instance.quizComboPanel.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// A selectAnswer of 1 flashes the first child of "Button - Correct"; any other value flashes
	/// "Button - Incorrect". The sprite tints reddish over 0.15 s and returns to white, 0.3 s in
	/// all. The text is then cleared through GameManager's bottomUIManager.
	/// </summary>
	public void ShowQuizIncorrect(Hashtable _parameter)
	{
		this.quizSelect = true;
		
		int selectAnswer = (int)_parameter["selectAnswer"];

		if(selectAnswer == 1) {
			tk2dSprite sprite = guiObjects["Button - Correct"].transform.GetChild(0).GetComponent<tk2dSprite>();
			
		    float animDur = 0.15f;
		    Sequence seq = new Sequence();
			
		    Tweener tw1 = HOTween.To(
					  sprite,
					  animDur,
					  new TweenParms().Prop(
							    "color",
							    new UnityEngine.Color(1.0f, 0.5f, 0.5f, 1.0f)
							    )
					  );
			
		    Tweener tw2 = HOTween.To(
					  sprite,
					  animDur,
					  new TweenParms().Prop(
							    "color",
							    new UnityEngine.Color(1.0f, 1.0f, 1.0f, 1.0f)
							    )
					  );
		    
		    seq.Append(tw1);
		    seq.Append(tw2);
		    seq.Play();
		}
		else {
			tk2dSprite sprite = guiObjects["Button - Incorrect"].transform.GetChild(0).GetComponent<tk2dSprite>();
			
		    float animDur = 0.15f;
		    Sequence seq = new Sequence();
			
		    Tweener tw1 = HOTween.To(
					  sprite,
					  animDur,
					  new TweenParms().Prop(
							    "color",
							    new UnityEngine.Color(1.0f, 0.5f, 0.5f, 1.0f)
							    )
					  );
			
		    Tweener tw2 = HOTween.To(
					  sprite,
					  animDur,
					  new TweenParms().Prop(
							    "color",
							    new UnityEngine.Color(1.0f, 1.0f, 1.0f, 1.0f)
							    )
					  );
		    
		    seq.Append(tw1);
		    seq.Append(tw2);
		    seq.Play();
		}

		Singleton<GameManager>.Instance.bottomUIManager.ClearQuizText();
	}

	/// <summary>
	/// Both flags are set before the coroutine starts, so the countdown and the typing abort on
	/// their next frame.
	/// </summary>
	public void UpdateQuizCategory(Hashtable _parameter)
	{
		Singleton<GameManager>.Instance.bQuizCategoryEnable = true;
		ZZViewPanel.QuizCategoryEnable = true;
		this.StartCoroutine(this.ie_UpdateQuizCategory(_parameter));
	}

	/// <summary>
	/// Starts false, so the first category screen appears at once. Once one has shown, later calls
	/// wait 3 s unless showDirect is true.
	/// </summary>
	private bool delayCategory;
	private IEnumerator ie_UpdateQuizCategory(Hashtable _parameter)
	{
		if ((bool)_parameter["showDirect"])
		{
			delayCategory = false;
		}

		if (delayCategory) {
			yield return new UnityEngine.WaitForSeconds(3.0f);
		}

		guiObjects["Panel - QuizSelect"].SetActive(true);
		ClearQuizText();
		eff_Count = 0;
		Singleton<GameManager>.Instance.quizCategoryPanel.Play("quizCategoryIn");
		ActiveEnabledF ();
		
		// The list needs at least four entries. Index 2 feeds label 2 and index 1 feeds label 3,
		// so the middle two are swapped on screen.
		System.Collections.Generic.List<Hashtable> quizCategory = (System.Collections.Generic.List<Hashtable>)_parameter["quizCategory"];

		int categoryId = (int)quizCategory[0]["categoryId"];
		guiObjects["Label - Category1"].GetComponent<tk2dSprite>().SetSprite(ProjectCUtil.GetQuizCategoryTk2dSpriteName((QUIZ_CATEGORY)categoryId));

		categoryId = (int)quizCategory[2]["categoryId"];
		guiObjects["Label - Category2"].GetComponent<tk2dSprite>().SetSprite(ProjectCUtil.GetQuizCategoryTk2dSpriteName((QUIZ_CATEGORY)categoryId));

		categoryId = (int)quizCategory[1]["categoryId"];
		guiObjects["Label - Category3"].GetComponent<tk2dSprite>().SetSprite(ProjectCUtil.GetQuizCategoryTk2dSpriteName((QUIZ_CATEGORY)categoryId));

		categoryId = (int)quizCategory[3]["categoryId"];
		guiObjects["Label - Category4"].GetComponent<tk2dSprite>().SetSprite(ProjectCUtil.GetQuizCategoryTk2dSpriteName((QUIZ_CATEGORY)categoryId));
		
		yield return new UnityEngine.WaitForSeconds(0.15f*UnityEngine.Time.timeScale);
		delayCategory = true;
		yield break;
	}

	/// <summary>
	/// Locks the two category buttons and hides the category panel. It starts the wave banner and
	/// lowers both flags, so the next countdown can run.
	/// </summary>
	public void HideQuizCategory(Hashtable _parameter)
	{	
		IngameInit = false;

		guiObjects["Button - Category01"].GetComponent<UnityEngine.BoxCollider>().enabled = false;
		guiObjects["Button - Category02"].GetComponent<UnityEngine.BoxCollider>().enabled = false;
		
		eff_Count = 0;
		ActiveEnabledT();
		Singleton<GameManager>.Instance.quizCategoryPanel.SetTrigger("hide");

		StartCoroutine(WaveShowEffect());
		
		ZZViewPanel.QuizCategoryEnable = false;
		Singleton<GameManager>.Instance.bQuizCategoryEnable = false;
	}

	/// <summary>
	/// On each frame, once the current quiz panel's "quizContents" child is scaled to half height
	/// or less, the labels are cleared. The empty check avoids clearing again on every frame.
	/// </summary>
	void Update()
	{
		if (Singleton<GameManager>.Instance.ZZSceneStage.GetCurrentQuizPanelTransform() != null) {
			if (Singleton<GameManager>.Instance.ZZSceneStage.GetCurrentQuizPanelTransform().FindChild("quizContents").localScale.y <= 0.5f )
			{
				if (!string.IsNullOrEmpty(quizText.text))
				{
					ClearQuizText();
				}
			}	
		}
	}
	/// <summary>
	/// 효과 관련 코루틴 함수들
	/// </summary>
	private IEnumerator AlphaEffect(UnityEngine.GameObject go, float alpha, float time)
	{
		// Adds alpha to the "Sprite - BG" child in per-frame steps until time has passed.
		tk2dSprite sprite = go.transform.FindChild("Sprite - BG").GetComponent<tk2dSprite>();
		float _time = 0f;
		while (_time <= time)
		{
			_time += UnityEngine.Time.deltaTime * UnityEngine.Time.timeScale;
			sprite.color += new UnityEngine.Color(0f, 0f, 0f, alpha * UnityEngine.Time.deltaTime / UnityEngine.Time.timeScale / time);
			yield return null;
		}
		yield break;
	}
	
	
	/// <summary>
	/// Tweens the object from its local position to vec, adding 2 s of delay while IngameInit is
	/// set. It waits until eff_Count reaches 2, a counter shared with every tween and reset by the
	/// category handlers. It then runs QuizEffectAniamtion if one is set. Finally window true locks
	/// the category buttons and false unlocks them.
	/// </summary>
	private IEnumerator PosEffect(UnityEngine.GameObject go, UnityEngine.Vector3 vec, float time, float delay, bool window)
	{
		TweenPosition tween = go.GetComponent<TweenPosition>();
		tween.from = go.transform.localPosition;
		tween.to = vec;
		tween.duration = time;
		tween.delay = delay;

		if(IngameInit)
			tween.delay += 2.0f;

		tween.ResetToBeginning();
		tween.PlayForward();
		tween.SetOnFinished(new EventDelegate.Callback(TweenComplete));

		yield return null;
		if (window)
		{
			while (eff_Count < 2)
			{
				yield return null;
			}
			if (QuizEffectAniamtion != null)
				yield return StartCoroutine(QuizEffectAniamtion);

			ActiveEnabledT();
		}
		else
		{
			while (eff_Count < 2)
			{
				yield return null;
			}
			if (QuizEffectAniamtion != null)
				yield return StartCoroutine(QuizEffectAniamtion);

			ActiveEnabledF();
		}

		yield return null;
	}

	/// <summary>
	/// Counts finished tweens since the last reset. The effect coroutines wait until it reaches 2.
	/// </summary>
	int eff_Count = 0;
	public void TweenComplete()
	{
		eff_Count++;
	}
	
	/// <summary>
	/// Turns off both category button colliders and clears the labels. ActiveEnabledF turns them
	/// back on, clears IngameInit and shows the select panel.
	/// </summary>
	public void ActiveEnabledT()
	{
		guiObjects["Button - Category01"].GetComponent<UnityEngine.BoxCollider>().enabled = false;
		guiObjects["Button - Category02"].GetComponent<UnityEngine.BoxCollider>().enabled = false;
		ClearQuizText ();
	}

	public void ActiveEnabledF ()
	{
		IngameInit = false;
		guiObjects["Button - Category01"].GetComponent<UnityEngine.BoxCollider>().enabled = true;
		guiObjects["Button - Category02"].GetComponent<UnityEngine.BoxCollider>().enabled = true;
		guiObjects["Panel - QuizSelect"].SetActive(true);
		ClearQuizText ();
	}

	/// <summary>
	/// After two tweens finish, sets the background alpha of Category01 and Category02 back to 1
	/// and their x positions to -210 and 210.
	/// </summary>
	private IEnumerator ResetButtonEffect()
	{
		while (eff_Count < 2)
		{
			yield return null;
		}
		
		// 위치 리셋
		float[] resetX = new float[2] {-210f, 210f};
		
		for(int i=1; i<=2; i++) {
			tk2dSprite sprite = guiObjects["Button - Category0"+i].transform.FindChild("Sprite - BG").GetComponent<tk2dSprite>();
			sprite.color = new UnityEngine.Color(sprite.color.r, sprite.color.g, sprite.color.b, 1.0f);
			
			UnityEngine.Transform ts = guiObjects["Button - Category0"+i].transform;
			ts.localPosition = new UnityEngine.Vector3(resetX[i-1], ts.localPosition.y, ts.localPosition.z);
		}
	}
	
	/// <summary>
	/// Waits for two tweens, logging each frame. It then plays "Action" from the start on the named
	/// object and waits for it to end. It rewinds to frame 0 and clears QuizEffectAniamtion so
	/// PosEffect does not run it again.
	/// </summary>
	private IEnumerator ie_QuizSelectAnimation(string name)
	{
		while (eff_Count < 2)
		{
			UnityEngine.Debug.Log(" eff_Count :: " + eff_Count);
			yield return null;
		}

		// 효과스파인
		tk2dSpriteAnimator ani = guiObjects[name].GetComponent<tk2dSpriteAnimator>();
 		ani.PlayFrom("Action", 0f);

		while(ani.IsPlaying("Action"))
		{
			yield return null;
		}

		ani.SetFrame(0);
		QuizEffectAniamtion = null;
	}

	/// <summary>
	/// 웨이브
	/// </summary> 
	private IEnumerator WaveShowEffect()
	{
		// Values 1 to 9 use one digit. Example: 23 shows "wave_2" and "wave_3". The banner stays
		// up for 1.5 s, then GameManager.UpdateWave is called.
		Singleton<SoundManager>.Instance.PlayEffect("Ingame/stage_wave_start", false, 1f);
		guiObjects["Panel - Wave"].SetActive(true);
		
		if(waveValue >= 10) {
			guiObjects["Panel - Wave"].transform.FindChild("Sprite - Number2").gameObject.SetActive(true);
			int ten = waveValue / 10;
			int one = waveValue % 10;
			guiObjects["Panel - Wave"].transform.FindChild("Sprite - Number1").GetComponent<tk2dSprite>().SetSprite("wave_"+ten);
			guiObjects["Panel - Wave"].transform.FindChild("Sprite - Number2").GetComponent<tk2dSprite>().SetSprite("wave_"+one);
		}
		else {
			guiObjects["Panel - Wave"].transform.FindChild("Sprite - Number1").GetComponent<tk2dSprite>().SetSprite("wave_"+waveValue);
			guiObjects["Panel - Wave"].transform.FindChild("Sprite - Number2").gameObject.SetActive(false);
		}
		
		waveValue++;
		yield return new UnityEngine.WaitForSeconds(1.5f);
		guiObjects["Panel - Wave"].SetActive(false);
		Singleton<GameManager>.Instance.UpdateWave();
		yield break;
	}
}
