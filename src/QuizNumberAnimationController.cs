/*
 * Plays the two-digit quiz number animation. 47 gives num1Int 7 and num0Int 40, which shows
 * quizNumber_4 then quizNumber_7. IsPlaying reports true until OnCompleteAnimation is called.
 */
using UnityEngine;

public class QuizNumberAnimationController : MonoBehaviour {
    public tk2dSprite num0;
    public tk2dSprite num1;
    public Animation numberAnimation;

    bool bPlaying = false;

    public void ShowQuizNumber(int number)
    {
        gameObject.SetActive(true);

        int num1Int = number % 10;
        int num0Int = number - (number % 10);

        num0.SetSprite("quizNumber_" + num0Int / 10);
        num1.SetSprite("quizNumber_" + num1Int);

        numberAnimation.Play("quizNumberAni");
        bPlaying = true;
    }

    public void OnCompleteAnimation()
    {
        bPlaying = false;
    }

    public bool IsPlaying()
    {
        return bPlaying;
    }
}
