/*
 * Plays an active skill cut-in for a character: its image, element background, skill name and
 * description, and two sounds. It then runs two coroutines keyed by "cutin_" plus the character
 * index. One sets a 0.1 time scale for one real second. The other fades the background, stops quiz
 * time and hides the quiz panel, then re-allows skill control after 1.5 s. It waits until no
 * bullets remain before restoring all of these and clearing bPlaying. IsCutinPlay and
 * IsActiveSkillEnable expose the two flags.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;




public class CutinController : MonoBehaviour {

    public RawImage rawImage;
    public Image elementBg;

    public CustomFloatingNguiLabel nameText;
    public CustomFloatingNguiLabel descText;

    public Animator animator;

    public bool bPlaying = false;

    public Sprite fireBg;
    public Sprite waterBg;
    public Sprite windBg;

    public bool bSkillControlable = true;

    public void ShowCutin(ZZDP_Character character )
    {
        gameObject.SetActive(true);
        animator.SetTrigger("Cutin1");
        bPlaying = true;

        // Skill control stays blocked until FadeOutCutin has waited 1.5 s.
        bSkillControlable = false;

        Texture tex = Singleton<IngameResourceManager>.Instance.GetCutinTexture(character.Cha_Img);

        rawImage.texture = tex;

        Sprite sprite = null;
        // Element values other than Fire, Water and Wind leave sprite null, so the previous
        // background is kept.
        switch((ZZGameDefine .ElementType)character.Cha_ElementType)
        {
            case ZZGameDefine.ElementType.Fire:
                sprite = fireBg;
                break;
            case ZZGameDefine.ElementType.Water:
                sprite = waterBg;
                break;
            case ZZGameDefine.ElementType.Wind:
                sprite = windBg;
                break;
        }

        nameText.SetText(character.ActiveSkill.SkillName);

        descText.SetText(character.ActiveSkill.SkillDesc);
        
        if(sprite != null)
        {
            elementBg.sprite = sprite;
        }

        Singleton<SoundManager>.Instance.PlayEffect("Ingame/active", false, 1.0f);
        Invoke("InvokeSoundPlay", 0.6f);

        // The per-character key lets the later FadeIn and RestoreTimeScale undo only this cut-in's
        // own entries.
        StartCoroutine(FadeOutCutin(character.Cha_Index));
        StartCoroutine(TimeScaleCutin(character.Cha_Index));

        
    }

    void InvokeSoundPlay()
    {
        Singleton<SoundManager>.Instance.PlayEffect("Ingame/ShortSwoosh13", false, 1.0f);
    }

    IEnumerator FadeOutCutin(int index)
    {
        Singleton<GameManager>.Instance.backgroundController.FadeOut("cutin_" + index, 0.2f, 0.3f);

        Singleton<GameManager>.Instance.SetQuizTimeSpeed(0f);

        Singleton<GameManager>.Instance.bottomUIManager.SetVisibleQuizPanel(false);
        yield return new WaitForSeconds(1.5f);
        bSkillControlable = true;

        // Polls every 0.2 s, so the quiz panel and quiz time come back only once the bullet count
        // in the field reaches zero.
        while(Singleton<GameManager>.Instance.bulletManager.GetCurrentBulletCountInField() > 0)
        {
            yield return new WaitForSeconds(0.2f);
        }

        Singleton<GameManager>.Instance.bottomUIManager.SetVisibleQuizPanel(true);

        Singleton<GameManager>.Instance.SetQuizTimeSpeed(1f);
        Singleton<GameManager>.Instance.backgroundController.FadeIn("cutin_" + index, 0.2f);    
        // Drops the texture reference once the cut-in ends.
        rawImage.texture = null;
        bPlaying = false;
    }

    public bool IsCutinPlay()
    {
        return bPlaying;
    }

    public bool IsActiveSkillEnable()
    {
        return bSkillControlable;
    }

    IEnumerator TimeScaleCutin(int index)
    {
        TimeScaleController.AddTimeScale("cutin_" + index, 0.1f);
      
        float curTime = 0f;

        while (curTime < 1f)
        {
            // Counts unscaled time, so the 0.1 time scale set above does not stretch this
            // one-second wait.
            curTime += RealTime.deltaTime;
            yield return null;
        }

        TimeScaleController.RestoreTimeScale("cutin_" + index);
    }
}
