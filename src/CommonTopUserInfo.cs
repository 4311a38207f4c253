/*
 * Shows the player's level, experience, gold, moon stones and sun stones in the top bar. OnEnable
 * fills every label from UserinfoManager. Update then polls the same values each frame and
 * rewrites a label only when its value differs from the cached old* copy, while the sun stone
 * countdown is refreshed every frame. ShowWidget and HideWidget slide the bar with its
 * TweenPosition.
 */
using UnityEngine;

public class CommonTopUserInfo : MonoBehaviour
{
    public UILabel lvLabel;
    public UILabel expLabel;
    public UISprite expSprite;

    public UILabel moonStoneLabel;
    public UILabel goldLabel;
    public UILabel sunStoneTimeLabel;
    public UISprite sunStoneSprite;
    public UILabel sunStoneLabel;

    /// <summary>
    /// These are the last values written by Update. They start at 0, so Update never writes a value
    /// of 0, and that case relies on InitWidget.
    /// </summary>
    private int oldGold;
    private int oldMoonStone;
    private int oldSunStone;

    public void ShowWidget()
    {
        TweenPosition tween = GetComponent<TweenPosition>();
        // Rewinding first makes every show start the slide from its begin position.
        tween.ResetToBeginning();
        tween.PlayForward();
    }

    public void HideWidget()
    {
        TweenPosition tween = GetComponent<TweenPosition>();
        // Reverses from wherever the tween currently is, without rewinding.
        tween.PlayReverse();
    }

    void Update()
    {
        UpdateSunstone();

        if (oldGold != Singleton<UserinfoManager>.Instance.Gold)
        {
            oldGold = Singleton<UserinfoManager>.Instance.Gold;
            goldLabel.text = string.Format("{0:N0}", (Singleton<UserinfoManager>.Instance.Gold));
        }

        if (oldMoonStone != Singleton<UserinfoManager>.Instance.MoonStone)
        {
            oldMoonStone = Singleton<UserinfoManager>.Instance.MoonStone;
            moonStoneLabel.text = string.Format("{0:N0}", (Singleton<UserinfoManager>.Instance.MoonStone));
        }

        if (oldSunStone != Singleton<UserinfoManager>.Instance.SunStone)
        {
            oldSunStone = Singleton<UserinfoManager>.Instance.SunStone;

            if (Singleton<UserinfoManager>.Instance.SunStone == 0)
            {
                sunStoneSprite.fillAmount = 0.0f;
            }
            else
            {
                // Fill is the ratio to the cap, e.g. 3 of 5 gives 0.6.
                sunStoneSprite.fillAmount = (float)Singleton<UserinfoManager>.Instance.SunStone / (float)Singleton<UserinfoManager>.Instance.MaxSunStone;
            }

            // Above the cap, the current count is wrapped in NGUI color tags to highlight it; the
            // label set in InitWidget never uses them.
            if (Singleton<UserinfoManager>.Instance.SunStone > Singleton<UserinfoManager>.Instance.MaxSunStone)
            {
                sunStoneLabel.text = string.Format("[fff948]{0}[ffffff]/{1}", Singleton<UserinfoManager>.Instance.SunStone, Singleton<UserinfoManager>.Instance.MaxSunStone);
            }
            else
            {
                sunStoneLabel.text = string.Format("{0}/{1}", Singleton<UserinfoManager>.Instance.SunStone, Singleton<UserinfoManager>.Instance.MaxSunStone);
            }   
        }
    }

    void OnEnable()
    {
        InitWidget();
    }

    void InitWidget()
    {
        // Set Lv&Exp
        lvLabel.text = Singleton<UserinfoManager>.Instance.Level.ToString();

        moonStoneLabel.text = Singleton<UserinfoManager>.Instance.MoonStone.ToString();
        goldLabel.text = string.Format("{0:N0}", Singleton<UserinfoManager>.Instance.Gold);

        int needExpToLevel = 0;

        // At or beyond the last level in the level table, the bar is shown full.
        if (Singleton<UserinfoManager>.Instance.Level >= ZZDataContainer.Instance.userLevelList.Count)
        {
            expLabel.text = "100%";
            expSprite.fillAmount = 1.0f;
        }
        else
        {
            // The percentage is curExp over curExp plus needExpToLevel, floored. For example, 30
            // and 90 give 30/120, which shows "25%" with fill 0.25.
            int curExp = ProjectCUtil.CalculateUserExp(Singleton<UserinfoManager>.Instance.TotalExp, out needExpToLevel);
            
            // This branch also avoids dividing by zero when both values are 0.
            if (curExp <= 0.0f)
            {
                expLabel.text = "0%";
                expSprite.fillAmount = 0.0f;
            }
            else
            {
                expLabel.text = string.Format("{0:N0}%", Mathf.FloorToInt((float)curExp / (float)(curExp + needExpToLevel) * 100.0f));
                expSprite.fillAmount = ((float)curExp / (float)(curExp + needExpToLevel));
            }   
        }

        // Set Sun stone;
        sunStoneLabel.text = string.Format("{0}/{1}", Singleton<UserinfoManager>.Instance.SunStone, Singleton<UserinfoManager>.Instance.MaxSunStone);

        if (Singleton<UserinfoManager>.Instance.SunStone == 0)
        {
            sunStoneSprite.fillAmount = 0.0f;
        }
        else
        {
            sunStoneSprite.fillAmount = (float)Singleton<UserinfoManager>.Instance.SunStone / (float)Singleton<UserinfoManager>.Instance.MaxSunStone;
        }

    }

    void UpdateSunstone()
    {
        if (Singleton<UserinfoManager>.Instance.SunStone >= Singleton<UserinfoManager>.Instance.MaxSunStone)
        {
            // At or above the cap, the label is cleared once instead of being assigned every
            // frame.
            if (sunStoneTimeLabel.text != string.Empty)
            {
                sunStoneTimeLabel.text = string.Empty;
            }
        }
        else
        {
            // Remaining seconds are shown as zero-padded minutes:seconds, e.g. 125 becomes
            // "02:05"; the remaining time is read twice.
            sunStoneTimeLabel.text = string.Format("{0:D2}:{1:D2}", Singleton<UserinfoManager>.Instance.GetSunstoneRemainTimeSec() / 60, Singleton<UserinfoManager>.Instance.GetSunstoneRemainTimeSec() % 60);
        }
    }
}
