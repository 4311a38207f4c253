/*
 * Drives an NGUI UISlider on the same object from an experience table of running totals, where
 * index level - 1 holds the experience at which that level starts. SetTable or
 * SetTableByNeedExpTable must be called first, and GetLevel always recomputes the level from
 * nowExp_. SetExp jumps straight to a value, while AddExpWithAnimation works out the new
 * experience and the total bar travel at once, then ProgressAnimation plays it out frame by frame,
 * wrapping the bar and firing the level-up callback at each full bar. SkipAddExpAnimation stops
 * that coroutine and jumps to the stored result.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ExperienceProgressBar : MonoBehaviour
{
    #region Delegate, Callback

    /// <summary>
    /// Both callbacks receive a level number.
    /// </summary>
    public delegate void callbackFunc( int level );
    callbackFunc levelupCallback_ = null;
    callbackFunc addExpCompleteCallback_ = null;    //경험치 다 들어갔으면 불러줌

    #endregion

    #region variables

    UISlider uiProgressBar_ = null;

    List<int> expTable_ = null;
    int nowExp_ = 0;
    
    /// <summary>
    /// 0 means no cap other than the table's last entry.
    /// </summary>
    int maxLevel_ = 0;  //마지막 레벨
    /// <summary>
    /// Level when the running animation started; callbacks add the number of wraps to it.
    /// </summary>
    int levelAniBefore_ = 0;
    bool bPlayingAnimation_ = false;

    #endregion

    #region Base

    void Start()
    {
        FindSlider();
    }

    #endregion

    #region Implement

    public void SetTable( List<int> table ) // 누적 경험치 테이블
    {
        expTable_ = table;
    }

    public void SetTableByNeedExpTable( List<int> table ) // 레벨 별 경험치 테이블
    {
        // Turns per-level amounts into running totals, e.g. [0, 100, 150] becomes [0, 100, 250].
        expTable_ = new List<int>();

        int accExp = 0;
        foreach(int value in table)
        {
            accExp += value;
            expTable_.Add(accExp);
        }
    }

    public void SetMaxLevel( int level )
    {
        maxLevel_ = level;
    }

    public void SetExp( int exp )
    {
        if(expTable_ == null)
        {
            CLog.Log("ExperienceProgressBar - SetExp : Table Not Set", CLog.LEVEL.WARNING);
            return;
        }
        
        if(uiProgressBar_ == null && FindSlider() == false)
        {
			CLog.Log("ExperienceProgressBar - SetExp : Not found Slider", CLog.LEVEL.WARNING);
            return;
        }
		
        nowExp_ = exp;

        // Experience is clamped to the start of maxLevel_ and to the last table entry.
        if(maxLevel_ != 0 && nowExp_ > expTable_[maxLevel_ - 1])
        {
            nowExp_ = expTable_[maxLevel_ - 1];
        }

        if(nowExp_ > expTable_[expTable_.Count - 1])
        {
            nowExp_ = expTable_[expTable_.Count - 1];
        }

        int level = GetLevel();
        // Level 0 means nowExp_ is below the first entry, so the table has no row for it.
        if(level == 0)
        {
            CLog.Log("ExperienceProgressBar - SetExp : Level Error", CLog.LEVEL.WARNING);
            return;
        }

        if(IsMaxLevel())
        {
            uiProgressBar_.value = 1;
            return;
        }

        int needExp = expTable_[level - 1];
        int nextExp = expTable_[level];

        // Fraction of the way from this level's start to the next; with table [0, 100, 250] and
        // 175 experience, the level is 2 and the bar is (175 - 100) / (250 - 100) = 0.5.
        uiProgressBar_.value = (float)(nowExp_ - needExp) / (float)(nextExp - needExp);
    }

    public void AddExpWithAnimation( int addExp, callbackFunc levelupCallback = null, callbackFunc completeCallback = null ) //레벨 업 시점이면 callback 호출, level을 인자로 줌
    {
        // The callbacks are kept for the animation and for SkipAddExpAnimation; at the level cap
        // only the complete callback runs, with the current level.
        levelupCallback_ = levelupCallback;
        addExpCompleteCallback_ = completeCallback;

        int level = GetLevel();

        int tempNowExp = nowExp_;

        if(level == 0)
        {
            CLog.Log("ExperienceProgressBar - SetExp : Level Error", CLog.LEVEL.WARNING);
            return;
        }

        if((maxLevel_ != 0 && level >= maxLevel_) || level >= expTable_.Count)
        {
			CLog.Log("ExperienceProgressBar - Max Level", CLog.LEVEL.NORMAL);

            if(addExpCompleteCallback_ != null)
            {
                addExpCompleteCallback_.Invoke(level);
            }

            return;
        }

        levelAniBefore_ = level;

        float progressValue = 0;

        // Walks level by level, adding each level's share to progressValue, so the result can pass
        // 1. From 50 experience adding 120 on [0, 100, 250], level 1 takes 50 (0.5), then 70 of
        // 150 in level 2 adds about 0.47 for 0.97 in total, and nowExp_ becomes 170 at once.
        while(true)
        {
            int needExp = expTable_[level - 1];
            int nextExp = expTable_[level];

            if(tempNowExp + addExp >= nextExp)
            {
                level++;
                int temp = nextExp - tempNowExp;
                tempNowExp += temp;

                addExp -= temp;
                progressValue += (float)temp/(nextExp - needExp);
            }
            else
            {
                progressValue += (float)addExp/(nextExp - needExp);
                nowExp_ = tempNowExp + addExp;
                break;
            }

            // The walk stops at the cap, clamping nowExp_ to its start and dropping any experience
            // beyond it.
            if(maxLevel_ != 0 && level >= maxLevel_)
            {
                nowExp_ = expTable_[maxLevel_ - 1];
                break;
            }

            if(tempNowExp >= expTable_[expTable_.Count - 1])
            {
                nowExp_ = expTable_[expTable_.Count - 1];
                break;
            }
        }

        // Started by name so SkipAddExpAnimation can stop it with StopCoroutine by the same name.
        StartCoroutine("ProgressAnimation", progressValue);
    }
    /// <summary>
    /// 애니메이션 스킵
    /// </summary>
    public void SkipAddExpAnimation()
    {
        if(bPlayingAnimation_ == false)
        {
            return;
        }

        Singleton<SoundManager>.Instance.StopEffectLoopAll();
        
        StopCoroutine("ProgressAnimation");
        bPlayingAnimation_ = false;
        // Jumps to the result AddExpWithAnimation already stored in nowExp_; the level-up callback
        // then runs once with the final level, however many levels were crossed and even if the
        // animation already reported some.
        SetExp(nowExp_);

        if(GetLevel() - levelAniBefore_ > 0 && levelupCallback_ != null)
        {
            levelupCallback_.Invoke(GetLevel());
        }

        if(addExpCompleteCallback_ != null)
        {
            addExpCompleteCallback_.Invoke(GetLevel());
        }
    }

    public void AddExp( int addExp )
    {
        SetExp(nowExp_ + addExp);
    }

    public int GetLevel()
    {
        if(expTable_ == null)
        {
            CLog.Log("ExperienceProgressBar - GetLevel : Table Not Set", CLog.LEVEL.WARNING);
            return 0;
        }

        int level = 0;

        for(int i = 0; i < expTable_.Count; ++i)
        {
            // The level is the first index whose threshold exceeds the experience; with [0, 100,
            // 250], 50 gives level 1, 120 gives level 2, and 250 or more gives level 3 through the
            // check below.
            if(expTable_[i] > nowExp_)
            {
                level = i;  //expTable_의 index값이 level - 1의 필요 경험치
                break;
            }
        }

        if(nowExp_ >= expTable_[expTable_.Count - 1])
        {
            level = expTable_.Count;   //expTable_의 index값이 level - 1의 필요 경험치
        }

        return level;
    }

    public bool IsMaxLevel()
    {
        int level = GetLevel();

        // With a cap the level must equal it exactly; otherwise the table length is the top level.
        if(maxLevel_ != 0)
        {
            if(level == maxLevel_)
            {
                return true;
            }
        }
        else
        {
            if(level == expTable_.Count)
            {
                return true;
            }
        }

        return false;
    }

    public bool IsPlayingAnimation()
    {
        return bPlayingAnimation_;
    }

    bool FindSlider()
    {
        uiProgressBar_ = GetComponent<UISlider>();
        if(uiProgressBar_ == null)
        {
            return false;
        }

        return true;
    }

    public float GetProgressBarValue()
    {
        if(uiProgressBar_ == null)
        {
            return 0;
        }

        return uiProgressBar_.value;
    }

    IEnumerator ProgressAnimation( float plusValue )
    {
        Singleton<SoundManager>.Instance.PlayEffectLoop("UI/ui_gauge_ing");
        bPlayingAnimation_ = true;
        int levelupCount = 0;

        Debug.Log(plusValue);
        float speed = Mathf.Max(0.2f, plusValue);

        while(plusValue > 0)    //레벨업 하면 progress value가 1보다 커지므로 체크
        {
            float progressVal = uiProgressBar_.value;

            // Speed is bar units per second, recomputed each frame from what remains: above 3 it
            // is the remaining amount plus one, otherwise at least 2, so one full bar takes about
            // half a second.
            if(plusValue > 3.0f)
            {
                speed = plusValue + 1;
            }
            else
            {
                speed = Mathf.Max(2.0f, plusValue);
            }

            float tVal = Time.deltaTime * speed;
            // Each step is clamped to the remaining amount and to the bar end, so a wrap lands
            // exactly on 1, then drops to 0 and counts one level.
            if(plusValue - tVal < 0)
            {
                tVal = plusValue;
            }

            if(progressVal + tVal >= 1.0f)
            {
                tVal = 1.0f - progressVal;
            }

            progressVal += tVal;
            plusValue -= tVal;

            if(progressVal >= 1)
            {
                progressVal--;
                levelupCount++;

                //levelup callback
                if(levelupCallback_ != null)
                {
                    levelupCallback_(levelAniBefore_ + levelupCount);
                }
            }

            uiProgressBar_.value = progressVal;
            yield return null;
        }

        if(addExpCompleteCallback_ != null)
        {
            addExpCompleteCallback_(levelAniBefore_ + levelupCount);
        }
        bPlayingAnimation_ = false;
        Singleton<SoundManager>.Instance.PlayEffect("UI/ui_gauge_end", false, 1.0f);
        Singleton<SoundManager>.Instance.StopEffectLoopAll();
    }

    #endregion
}
