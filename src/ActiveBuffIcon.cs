/*
 * Floating icon that shows a buff's remaining time as a fill sprite and a number.
 * InitActiveBuffIcon fills it completely, shows the full count and attaches it to followOb under
 * the in-game panel.
 */
using UnityEngine;

public class ActiveBuffIcon : FloatingElement
{
    public UILabel countLabel;
    public UISprite fillSprite;

    private int targetTime;

    private int currentRemainTime;

    public void InitActiveBuffIcon(int remainTime, GameObject followOb)
    {
        targetTime = remainTime;
        currentRemainTime = targetTime;
        countLabel.text = currentRemainTime.ToString();
        fillSprite.fillAmount = 1f;

        SpawnAt(followOb, Singleton<GameManager>.Instance.nguiIngamePanel.transform, true);
    }

    public float Value
    {
        get
        {
            return fillSprite.fillAmount;
        }

        set
        {
            fillSprite.fillAmount = value;
            // The count is targetTime scaled by the fill and truncated: with 10 and 0.55 it shows
            // 5. The label is rewritten only when that whole number changes.
            int time = (int)(targetTime * value);
            if (time != currentRemainTime)
            {
                currentRemainTime = time;
                countLabel.text = currentRemainTime.ToString();
            }
        }
    }

}
