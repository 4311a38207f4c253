/*
 * Shuffles a list of quiz words into the word item slots, flags at most one slot for the opposite
 * marker, and drives the quiz and cloud animators together with a background fade. ShowBossQuiz
 * fills the slots, starts the animations and sets the showing flag. Either AnswerAnimation, which
 * reveals each slot's marker in turn, or HideBossQuiz then fires the "end" triggers, fades the
 * background back in and clears that flag. IsBossQuizING reports the flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class BossQuizController : MonoBehaviour {

    public BossQuizWordItem[] itemList;

    private int answerWordIndex = 0;

    public Animator quizController;
    public Animator cloudController;

    private bool bShow;

    /// <summary>
    /// answerWordIndex is one-based, so 0 means no word is singled out and every slot gets true.
    /// The shuffle empties the caller's wordList.
    /// </summary>
    public void ShowBossQuiz(List<string> wordList , int answerWordIndex)
    {

        List<string> randomList = new List<string>();

        string answerWord = string.Empty;
        // The answer is read before the shuffle, because the shuffle removes every entry from
        // wordList. For example, words [a, b, c] with index 2 give "b".
        if(answerWordIndex != 0)
        {
            answerWord = wordList[answerWordIndex - 1];
        }

        // Each pass moves one random remaining word into randomList, so every word is drawn
        // exactly once. itemList needs at least as many slots as there are words.
        while(wordList.Count > 0)
        {
            int index = Random.Range(0, wordList.Count);

            randomList.Add(wordList[index]);
            wordList.RemoveAt(index);
        }

        if (answerWordIndex == 0)
        {

            for (int i = 0; i < randomList.Count; i++)
            {
                itemList[i].InitBossQuizWordItem(randomList[i] , true);
            }
        }
        else
        {

            // The match is by string equality, so with duplicate words only the first shuffled
            // copy gets false.
            int correctIndex = randomList.FindIndex(x => x == answerWord );

            for (int i = 0; i < randomList.Count; i++)
            {
                if (correctIndex == i)
                {
                    itemList[i].InitBossQuizWordItem(randomList[i], false);
                }
                else
                {
                    itemList[i].InitBossQuizWordItem(randomList[i], true);
                }
            }
        }

        quizController.gameObject.SetActive(true);
        cloudController.gameObject.SetActive(true);
        cloudController.enabled = true;
        quizController.enabled = true;
        // Clears any "end" triggers left pending from an earlier hide, so they cannot end the new
        // run as soon as it starts.
        cloudController.ResetTrigger("end");
        quizController.ResetTrigger("end");
        cloudController.Play("bossCloudStart");

        bShow = true;

        // The quiz items' "start" animation begins 0.3 s after the cloud animation starts.
        Invoke("InvokeQuizItemAnimationStart", 0.3f);

        Singleton<GameManager>.Instance.backgroundController.FadeOut("bossQuiz", 0.3f, 0.5f);
    }

    private void InvokeQuizItemAnimationStart()
    {
        quizController.Play("start");
    }

    public bool IsBossQuizING()
    {
        return bShow;
    }

    public void AnswerAnimation()
    {
        StartCoroutine(CoroutineAnimation());
    }

    public void HideBossQuiz()
    {
        Debug.Log("HideBossQuiz");
        quizController.SetTrigger("end");
        cloudController.SetTrigger("end");
        bShow = false;
        Singleton<GameManager>.Instance.backgroundController.FadeIn("bossQuiz", 0.2f);
    }

    //보스 퀴즈 정답 보여주기
    IEnumerator CoroutineAnimation()
    {
        // Reveals the slots 0.15 s apart across the whole itemList, including slots this run did
        // not fill. With four slots, about 0.6 s pass before the end triggers fire.
        int index = 0;

        while (index < itemList.Length)
        {
            itemList[index].ShowAnswer();
            yield return new WaitForSeconds(0.15f);
            ++index;
        }
        Debug.Log("CoroutineAnimation");
        quizController.SetTrigger("end");
        cloudController.SetTrigger("end");
        Singleton<GameManager>.Instance.backgroundController.FadeIn("bossQuiz", 0.2f);

        bShow = false;

        yield return null;
    }
}
