/*
 * Drives one character's portrait in battle: the cooldown label, the skill-ready ring, buff
 * labels, quiz o/x marks and the tweens that run when the character shoots or is hit.
 * InitCharacterPortrait supplies the character data and deck slot, which Update, the shoot
 * animation and the skill button all read. Start caches the item group and ring transforms that
 * Update and PlayShootAnimation use. Update keeps the ring on only while the skill is charged and
 * no blocking game state applies. EnableActiveSkill switches the whole ready/cooldown look.
 * PlayShootAnimation is called once forward and once back to move the portrait out and home again.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;
using System.Collections.Generic;

public class ZZVRP_CharacterPortrait : MonoBehaviour
{

    ZZDP_Character character;
    tk2dTextMesh cacheTk2dTextMesh;

    /// <summary>
    /// Rest position for Shake, taken from the TweenPosition's target so a shake always settles
    /// where the entry tween ends.
    /// </summary>
    Vector3 originalPos;

    Transform cacheGroupItemTrm;
    Transform cacheEffectRingTrm;
    int deckIndex;
    ActiveBuffLabel buffLabel;

    void Start()
    {
        // Requires a TweenPosition on this object; its end point, not the current position, is
        // treated as home.
        originalPos = GetComponent<TweenPosition>().to;

        cacheGroupItemTrm = transform.FindChild("Group - Item");
        cacheEffectRingTrm = cacheGroupItemTrm.FindChild("Effect - Ring");
    }

    void Update()
    {
        // After game over the ring is forced off and the readiness checks below are skipped.
        if (Singleton<GameManager>.Instance.ZZSceneStage.IsGameOver())
        {
            if (cacheEffectRingTrm.gameObject.activeSelf)
            {
                cacheEffectRingTrm.gameObject.SetActive(false);
            }
            return;
        }

        // Zero means the required skill count has been reached. When it is not zero this method
        // leaves the ring alone, and EnableActiveSkill(false) hides it instead.
        if (character.Cha_ActSkillReq - character.Cha_CurrentActSkillReq == 0)
        {
            // Same guards as OnActiveSkillButtonClick plus open dialogs, so the ring only glows
            // when a tap could actually fire the skill.
            if (Singleton<PlayerController>.Instance.cutinController.IsActiveSkillEnable() == false ||
                Singleton<GameManager>.Instance.enemiesManager.IsExistEnemy() == false ||
                Singleton<GameManager>.Instance.bossQuizController.IsBossQuizING() ||
                Singleton<GameManager>.Instance.numberAnimationController.IsPlaying() ||
                Singleton<DialogManager>.Instance.GetDialogCount() > 0)
            {
                if (cacheEffectRingTrm.gameObject.activeSelf)
                {
                    cacheEffectRingTrm.gameObject.SetActive(false);
                }
            }
            else
            {
                if (cacheEffectRingTrm.gameObject.activeSelf == false)
                {
                    cacheEffectRingTrm.gameObject.SetActive(true);
                }
            }
        }
    }

    public void ActiveBuffLabel(ZZGameDefine.ActiveBuffSkillType bufftype)
    {
        // The label is spawned once and reused; later calls only add another buff type to it.
        if (buffLabel == null)
        {
            buffLabel = Singleton<IngameResourceManager>.Instance.SpawnDirectFromResource("UI/BuffLabel").GetComponent<ActiveBuffLabel>() as ActiveBuffLabel;
            // Anchored to the "buffLabelPos" child but parented under the NGUI in-game panel.
            buffLabel.SpawnAt(transform.FindChild("Group - Item").FindChild("buffLabelPos").gameObject, Singleton<GameManager>.Instance.nguiIngamePanel.transform, true);
        }
        buffLabel.AddBuff(bufftype);
    }

    public void DeActiveBuffLabel(ZZGameDefine.ActiveBuffSkillType bufftype)
    {
        // Removing a buff before any was added does nothing.
        if (buffLabel != null)
        {
            buffLabel.RemoveBuff(bufftype);
        }
    }


    public void EnableActiveSkill(bool bEnable)
    {
        Transform cacheGroupItemTrm = transform.FindChild("Group - Item");

        if (bEnable == true)
        {
            // 발동 준비 완료에 대한 사운드
            if (cacheGroupItemTrm.FindChild("Sprite - Go").gameObject.activeSelf == false)
            {
                Singleton<SoundManager>.Instance.PlayEffect("Ingame/active_ready");
            }
            cacheGroupItemTrm.FindChild("Effect - Ring").gameObject.SetActive(true);
            cacheGroupItemTrm.FindChild("Sprite - Go").gameObject.SetActive(true);
            cacheGroupItemTrm.FindChild("Label - Turn").gameObject.SetActive(false);
            cacheGroupItemTrm.FindChild("Sprite - TurnBG").GetComponent<tk2dSprite>().SetSprite("cooltime_ready_bg");

            // Support slots show or hide a mask instead of using the frame set up in
            // InitCharacterPortrait.
            if (IsSupportCharacter() == true)
            {
                cacheGroupItemTrm.FindChild("Sprite - ActiveMask").gameObject.SetActive(false);
            }
        }
        else
        {
            cacheGroupItemTrm.FindChild("Effect - Ring").gameObject.SetActive(false);
            cacheGroupItemTrm.FindChild("Sprite - Go").gameObject.SetActive(false);
            cacheGroupItemTrm.FindChild("Label - Turn").gameObject.SetActive(true);
            cacheGroupItemTrm.FindChild("Sprite - TurnBG").GetComponent<tk2dSprite>().SetSprite("cooltime_default_bg");

            if (IsSupportCharacter() == true)
            {
                cacheGroupItemTrm.FindChild("Sprite - ActiveMask").gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Must run before Update or the skill button are used, since both read character, and
    /// deckIndex decides support handling everywhere.
    /// </summary>
    public void InitCharacterPortrait(int index, ZZDP_Character data)
    {
        this.deckIndex = index;
        this.character = data;
        cacheTk2dTextMesh = transform.FindChild("Group - Item").FindChild("Label - Turn").GetComponent<tk2dTextMesh>();

        Texture tx = Singleton<IngameResourceManager>.Instance.GetCharacterBattleIconTexture(character.Cha_Img);
        transform.FindChild("Group - Item").FindChild("Sprite - Portrait").GetComponent<tk2dSpriteFromTexture>().Create(
            new tk2dSpriteCollectionSize(),
            tx,
            tk2dBaseSprite.Anchor.MiddleCenter);

        string sn = ProjectCUtil.GetElementSpriteName(character.Cha_ElementType);
        Transform tr = transform.FindChild("Group - Item");
        tr.FindChild("Sprite - Elemental").GetComponent<tk2dSprite>().SetSprite(sn);

        tr.FindChild("Sprite - FrameBack").GetComponent<tk2dSprite>().SetSprite(ProjectCUtil.GetElementBgLargeSpriteName(data.Cha_ElementType));

        // Support characters keep the prefab's portrait background instead of the element frame.
        if (IsSupportCharacter() == false)
        {
            tr.FindChild("Sprite - PortraitBG").GetComponent<tk2dSlicedSprite>().SetSprite(ProjectCUtil.GetCharacterFrameNameByElement(character.Cha_ElementType));
        }
    }

    bool IsSupportCharacter()
    {
        // Slots 0 to 3 are main characters; 4 and above count as support (index 5 gives true).
        if (this.deckIndex >= 4)
        {
            return true;
        }
        return false;
    }

	public void PlayShootAnimation (int shotOrderIndex, bool bFoward) 
	{
		Transform item = transform.FindChild("Group - Item");

		// Forward kills any running tweens and resets the scale so repeated shots start from a
		// clean state.
		if (bFoward == true) {
            cacheEffectRingTrm.gameObject.SetActive (false);
			item.localScale = Vector3.one;
			HOTween.Kill (item);

		// 서포터 캐릭터는 플래시 제거
		if( IsSupportCharacter() == false )
		{
			tk2dSlicedSprite flashSprite = item.FindChild("Sprite - Flash").GetComponent<tk2dSlicedSprite> ();
			flashSprite.transform.localScale = Vector3.one;

			// Flash fades to opaque in 0.15 s, then from 0.17 s fades back out over 0.3 s while
			// scaling to 1.1 from 0.1 s.
			HOTween.To (flashSprite, 0.15f, new TweenParms ().Prop ("color", new Color(1f,1f,1f,1f)).Ease (EaseType.EaseOutExpo));
			HOTween.To (flashSprite, 0.3f, new TweenParms ().Prop ("color", new Color(1f,1f,1f,0f)).Ease (EaseType.EaseOutExpo).Delay(0.17f));
			HOTween.To(flashSprite.transform, 0.2f, new TweenParms().Prop("localScale", Vector3.one*1.1f).Ease(EaseType.Linear).Delay(0.1f));
		}

			// Vertical target is the guideline's world height minus the item's world height, less
			// 50. z is -5 per shot order, so order 2 sits at z -10 and later shooters layer apart.
			HOTween.To (item, 0.3f, new TweenParms ().Prop ("localPosition", Vector3.up*(Singleton<GameManager>.Instance.playerGuidlineTrasform.position.y - item.position.y-50f) + Vector3.back*5f*shotOrderIndex).Ease (EaseType.EaseOutBack));

			Color guideColor = Color.white;
			switch ((ZZGameDefine.ElementType)character.Cha_ElementType) 
			{
			case ZZGameDefine.ElementType.Fire:
				guideColor = Color.red;
				break;
			case ZZGameDefine.ElementType.Water:
				guideColor = Color.blue;
				break;
			case ZZGameDefine.ElementType.Wind:
				guideColor = Color.green;
				break;
			}
		} else {
			HOTween.Kill (item);
			// Return tween restores scale and position in 0.1 s, then re-shows the ring only if
			// the skill is still charged.
			HOTween.To (item, 0.1f, new TweenParms ().Prop ("localScale", Vector3.one).Prop ("localPosition", Vector3.zero).Ease (EaseType.Linear).OnComplete (() => {
				if (character.Cha_ActSkillReq - character.Cha_CurrentActSkillReq == 0) {
					cacheEffectRingTrm.gameObject.SetActive (true);
				}
			}));
		}
	}

    public void UpdatePortrait(Hashtable _parameter)
    {
        UpdateSkillTurn(_parameter);
    }

    public void UpdateSkillTurn(Hashtable _parameter)
    {
        // The key must be present and hold a boxed int, or the cast throws.
        int currentSkillTurn = (int)_parameter["currentSkillTurn"];


        cacheTk2dTextMesh.text = (currentSkillTurn).ToString();
    }

    public void UpdateSkillTurn(int _currentASTurn, int _maxASTurn)
    {
        cacheTk2dTextMesh.text = (_currentASTurn).ToString();
        // Each turn update also runs the label pop animation.
        StartCoroutine(UpdateSkillScale(cacheTk2dTextMesh.transform));
    }

    public void Shake(float power)
    {
        HOTween.Kill(transform);
        transform.localPosition = originalPos;
        Vector3 dir = new Vector3(UnityEngine.Random.Range(-1, 1), UnityEngine.Random.Range(-1, 1), 0).normalized;
        // Duration grows with power (power 0.5 gives 1 s) and the offset is power × 100 units
        // along the random direction.
        HOTween.Shake(transform, 0.5f + (1.0f * power), "localPosition", originalPos + dir * power * 100f, 0.3f, 0.12f);
    }

    IEnumerator UpdateSkillScale(Transform ts)
    {
        float time = 0;

        while (time < 0.25f)
        {
            // Dividing by timeScale advances time at roughly real-time speed, so the pop lasts
            // about 0.5 s whatever the game speed.
            time += Time.deltaTime / Time.timeScale;
            if (Time.timeScale > 0)
            {
                // At timeScale 1, 0.25 s of growth adds about 1.0 to x and 0.75 to y. The second
                // loop removes the same amounts.
                ts.localScale += new Vector3((4 / Time.timeScale) * Time.deltaTime
                                                    , (3 / Time.timeScale) * Time.deltaTime
                                                    , 0.0f);
            }
            
            yield return null;
        }
        while (time < 0.5f)
        {
            time += Time.deltaTime / Time.timeScale;
            if (Time.timeScale > 0)
            {
                ts.localScale -= new Vector3((4 / Time.timeScale) * Time.deltaTime
                                                    , (3 / Time.timeScale) * Time.deltaTime
                                                    , 0.0f);
            }


            yield return null;
        }

        // Snapping to one clears any drift left by uneven frame times.
        ts.localScale = Vector3.one;    
    }

    public void OnActiveSkillButtonClick()
    {
        if (Singleton<PlayerController>.Instance.cutinController.IsActiveSkillEnable() == false ||
            Singleton<GameManager>.Instance.enemiesManager.IsExistEnemy() == false ||
            Singleton<GameManager>.Instance.bossQuizController.IsBossQuizING() ||
            Singleton<GameManager>.Instance.numberAnimationController.IsPlaying())
        {
            return;
        }

        // Only a successful activation during tutorial mode advances the tutorial.
        if (Singleton<PlayerController>.Instance.OnClickCharacterActiveSkill(character) == true &&
            Singleton<TutorialManager>.IsExist() &&
            Singleton<TutorialManager>.Instance.IsTutorialMode())
        {
            Singleton<TutorialManager>.Instance.OnClickTk2dUIEvent();
        }
    }

    public void ClearRealTimeQuizResult()
    {
        transform.FindChild("x").gameObject.SetActive(false);
        transform.FindChild("o").gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows one mark without hiding the other, so ClearRealTimeQuizResult should run between quiz
    /// rounds.
    /// </summary>
    public void SetRealTimeQuizResult(bool bCorrect)
    {
        if (bCorrect)
        {
            transform.FindChild("o").gameObject.SetActive(true);
        }
        else
        {
            transform.FindChild("x").gameObject.SetActive(true);
        }
    }
}
