/*
 * Runs a true/false quiz mini-game. Quizzes are shuffled into a queue and each is typed into a
 * label one character at a time. The O or X button can answer only after the full text is shown.
 * An answer is checked against the head quiz's Answer (1 for O, 0 for X), plays a correct or
 * incorrect animation and sound, counts correct answers and drops the head of the queue.
 * OnQuizStart begins the next question and reshuffles when the queue is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;

public class MiniGameQuiz : MonoBehaviour
{
	public UILabel			quizLabel;
	public UILabel			correctLabel;
	public Animator			quizAnimator;

	private int				currentQuizCount = 0;
	private int				correctQuizCount = 0;

	private bool			bQuizSelect = false;

	List< ZZData_Quiz >		quizList = new List< ZZData_Quiz >();
	List< ZZData_Quiz >		remainQuizList = new List< ZZData_Quiz >();

	void Start()
	{
		quizList = ZZDataContainer.Instance.quizListForMiniGame;

		quizAnimator.SetTrigger( "start" );
	}

	void QuizSetting()
	{
		// Ordering by a fresh Guid per element shuffles the list; remainQuizList is a copy
		// consumed from the front.
		quizList = quizList.OrderBy( x => System.Guid.NewGuid() ).ToList<ZZData_Quiz>();
		remainQuizList = new List< ZZData_Quiz >( quizList );
	}

	public bool IsQuizSelect()
	{
		return bQuizSelect;
	}

	public void OnClickO()
	{
		if ( bQuizSelect == false )
			return;

		bQuizSelect = false;

		if ( IsCurrentQuizCorrect( true ) )
			CorrectProcess();
		else
			InCorrectProcess();	

		CommonProcess();
	}

	public void OnClickX()
	{
		if ( bQuizSelect == false )
			return;

		bQuizSelect = false;

		if ( IsCurrentQuizCorrect( false ) )
			CorrectProcess();
		else
			InCorrectProcess();	

		CommonProcess();
	}

	void CommonProcess()
	{
		currentQuizCount++;
		if ( remainQuizList.Count > 0 )
			remainQuizList.RemoveAt( 0 );

		correctLabel.text = string.Format( "{0}", correctQuizCount );
		quizLabel.text = string.Empty;
	}

	void CorrectProcess()
	{
		quizAnimator.SetTrigger( "o" );
		correctQuizCount++;

		Singleton< SoundManager >.Instance.PlayEffect( "Ingame/quiz_correct", false, 1f );
	}

	void InCorrectProcess()
	{
		quizAnimator.SetTrigger( "x" );

		Singleton< SoundManager >.Instance.PlayEffect( "Ingame/quiz_incorrect", false, 1f );
	}

	bool IsCurrentQuizCorrect( bool bAnswerO )
	{
		if ( bAnswerO )
		{
			if ( remainQuizList[ 0 ].Answer == 1 )
				return true;

			return false;
		}

		if ( remainQuizList[ 0 ].Answer == 0 )
			return true;

		return false;
	}

	public void OnQuizStart()
	{
		bQuizSelect = false;

		Singleton< SoundManager >.Instance.PlayEffect( "Ingame/quiz_start", false, 1f );

		if ( remainQuizList.Count == 0 )
			QuizSetting();

		// Stopping earlier coroutines keeps a previous question's typing from writing over the new
		// one.
		StopAllCoroutines();
		StartCoroutine( UpdateQuizAnimation( remainQuizList[ 0 ].Quiz ) );
	}

	IEnumerator UpdateQuizAnimation( string _quizText )
	{
		yield return new WaitForSeconds( 0.5f );

		// The full text takes about half a second whatever its length; for example, 20 characters
		// wait 0.025 s each.
		float delayTime = 0.5f / _quizText.Length;
		StringBuilder rebuildTxt = new StringBuilder();

		for ( int i = 0 ; i < _quizText.Length ; ++i )
		{
			char chr = _quizText[ i ];

			rebuildTxt.Append( chr );
			quizLabel.text = rebuildTxt.ToString();

			yield return new WaitForSeconds( delayTime );
		}

		bQuizSelect = true;

		yield return new WaitForSeconds( 0.5f );
	}
}
