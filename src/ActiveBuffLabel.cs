/*
 * Keeps the set of active buffs and cycles one text label through them. Each buff's name fades in
 * over about a second, fades out over another, and then the next buff is shown. AddBuff and
 * RemoveBuff edit dicBuff and rebuild currentbuffList, which the running coroutine reads on every
 * frame. The coroutine stops by itself and clears the text once the list is empty. The next
 * AddBuff starts it again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ActiveBuffLabel : FloatingElement
{
    public UILabel label;

    /// <summary>
    /// True while CoroutineBuff is running. AddBuff reads it so that only one cycling coroutine
    /// runs at a time.
    /// </summary>
    bool bBuffShow = false;

    public string stringAttack;
    public string stringCritical;
    public string stringDmgReduceAll;
    public string stringDmgReduceNormal;
    public string stringDmgReduceBoss;

    /// <summary>
    /// Buffs in the order they were added. A duplicate add is rejected, so each type appears at
    /// most once.
    /// </summary>
    List<ZZGameDefine.ActiveBuffSkillType> dicBuff = new List<ZZGameDefine.ActiveBuffSkillType>();
    /// <summary>
    /// The display order: dicBuff reversed, so the most recently added buff is shown first.
    /// </summary>
    List<ZZGameDefine.ActiveBuffSkillType> currentbuffList = new List<ZZGameDefine.ActiveBuffSkillType>();

    public void AddBuff(ZZGameDefine.ActiveBuffSkillType bufftype)
    {
        if (dicBuff.Contains(bufftype))
        {
            Debug.LogError("duplicate buff label key");
            return;
        }

        dicBuff.Add(bufftype);
        Debug.Log("Add  " + bufftype);
        // The list is rebuilt before the coroutine starts, so the coroutine's first check sees the
        // new buff and does not stop straight away.
        UpdateBuffList();

        if (!bBuffShow)
        {
            StartCoroutine(CoroutineBuff());
        }
    }

    void UpdateBuffList()
    {
        // Keeps only the first occurrence of each type, then copies the result in reverse. From
        // ATTACK_UP, CRITICAL_UP it yields CRITICAL_UP, ATTACK_UP.
        List<ZZGameDefine.ActiveBuffSkillType> tmpList = new List<ZZGameDefine.ActiveBuffSkillType>();
        foreach (ZZGameDefine.ActiveBuffSkillType key in dicBuff)
        {
            if (!tmpList.Contains(key))
            {
                tmpList.Add(key);
            }
        }

        currentbuffList.Clear();
        for (int i = tmpList.Count - 1; i >= 0; i--)
        {
            currentbuffList.Add(tmpList[i]);
        }
    }

    /// <summary>
    /// Unknown types are logged and ignored. A running coroutine notices an emptied list on its
    /// next frame and clears the label.
    /// </summary>
    public void RemoveBuff(ZZGameDefine.ActiveBuffSkillType bufftype)
    {
        if (!dicBuff.Contains(bufftype))
        {
            Debug.LogError("buff invalid");
            return;
        }

        dicBuff.Remove(bufftype);
        UpdateBuffList();
    }

    /// <summary>
    /// Sets the text from the matching inspector string and the outline color for that buff. Types
    /// with no case show "invalid" and keep the previous color.
    /// </summary>
    void SetLabel(ZZGameDefine.ActiveBuffSkillType buffType)
    {
        switch (buffType)
        {
            case ZZGameDefine.ActiveBuffSkillType.ATTACK_UP:
                label.text = stringAttack;
                label.effectColor = Color.red;
                break;
            case ZZGameDefine.ActiveBuffSkillType.CRITICAL_UP:
                label.text = stringCritical;
                label.effectColor = new Color(115f / 255f, 0, 193f / 255f);
                break;
            case ZZGameDefine.ActiveBuffSkillType.DAMAGE_REDUCE_BY_ALL_ENEMY:
                label.text = stringDmgReduceAll;
                label.effectColor = Color.blue;
                break;
            case ZZGameDefine.ActiveBuffSkillType.DAMAGE_REDUCE_BY_BOSS:
                label.text = stringDmgReduceBoss;
                label.effectColor = Color.blue;
                break;
            case ZZGameDefine.ActiveBuffSkillType.DAMAGE_REDUCE_BY_NORMAL_ENEMY:
                label.text = stringDmgReduceNormal;
                label.effectColor = Color.blue;
                break;
            default:
                label.text = "invalid";
                break;
        }
    }

    /// <summary>
    /// currentTime runs from 0 up to 1 and back down to 0, and it is used directly as the label
    /// alpha. The label is switched only when the alpha has dropped to 0, so the change is never
    /// seen. A full cycle for one buff is about two seconds of frame time.
    /// </summary>
    IEnumerator CoroutineBuff()
    {
        if (currentbuffList.Count == 0)
        {
            bBuffShow = false;
            label.text = string.Empty;
            yield break;
        }

        bBuffShow = true;

        int currentIndex = 0;
        float currentTime = 0f;
        bool bFadeIn = false;

        SetLabel(currentbuffList[currentIndex]);

        while (true)
        {
            // The list is checked on every frame because RemoveBuff can empty it while the label
            // is fading.
            if (currentbuffList.Count == 0)
            {
                bBuffShow = false;
                label.text = string.Empty;
                yield break;
            }

            if (bFadeIn)
            {
                currentTime -= Time.deltaTime;
                if (currentTime <= 0)
                {
                    currentTime = 0;
                    bFadeIn = false;
                    currentIndex++;
                    // The index wraps to 0, so a single buff repeats its own fade, and a shortened
                    // list never gets read past its end.
                    if (currentIndex >= currentbuffList.Count)
                        currentIndex = 0;
                    SetLabel(currentbuffList[currentIndex]);
                }
            }
            else
            {
                currentTime += Time.deltaTime;
                if (currentTime > 1)
                {
                    currentTime = 1;
                    bFadeIn = true;
                }
            }

            label.alpha = currentTime / 1.0f;

            yield return null;
        }
    }

}
