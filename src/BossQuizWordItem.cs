/*
 * One quiz answer slot. It shows a word in its "Text" child label and stores a flag that
 * ShowAnswer uses to pick which child marker, "correct" or "incorrect", to turn on and scale in.
 */
using UnityEngine;

public class BossQuizWordItem : MonoBehaviour
{
    CustomFloatingNguiLabel textLabel;

    private bool bCorrect = true;

    public void InitBossQuizWordItem(string word , bool _bCorrect )
    {
        // Hides both markers first, so a slot reused for a new quiz never still shows the last
        // answer. The label is looked up once by child name and then cached.
        Clear();

        if(textLabel == null)
        {
            textLabel = transform.FindChild("Text").GetComponent<CustomFloatingNguiLabel>();
        }

        textLabel.SetText(word);

        bCorrect = _bCorrect;
    }

    public void ShowAnswer()
    {
        if(bCorrect)
        {
            // ResetToBeginning before Play makes the scale tween restart from its first frame
            // every time an answer is shown.
            transform.FindChild("correct").gameObject.SetActive(true);

            transform.FindChild("correct").GetComponent<TweenScale>().ResetToBeginning();

            transform.FindChild("correct").GetComponent<TweenScale>().Play();
        }
        else
        {
            transform.FindChild("incorrect").gameObject.SetActive(true);

            transform.FindChild("incorrect").GetComponent<TweenScale>().ResetToBeginning();

            transform.FindChild("incorrect").GetComponent<TweenScale>().Play();
        }
    }

    public void Clear()
    {
        transform.FindChild("correct").gameObject.SetActive(false);
        transform.FindChild("incorrect").gameObject.SetActive(false);
    }
}
