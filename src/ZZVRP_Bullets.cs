/*
 * Spawns and aims the bullets that party characters fire at enemies and that enemies fire back,
 * driven by the messages registered in MessageInformations. ShootCharacter leads to one coroutine
 * per skill entry. Each of those waits its startDelay, then fires perAttack volleys of perShot
 * bullets spaced by delay. Targets fall back from boss to nearest enemy to straight up, and each
 * bullet receives its settings through an InitBullet message carrying the skill's Hashtable.
 * ShootEnemy does the same for each enemy skill, aiming at the guide line. Each spawned bullet
 * stays in one of two dictionaries keyed by hash code until OnNotifyBulletDestroy removes it;
 * these back the field count and the destroy-all methods.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using static ZZGameDefine;

public class ZZVRP_Bullets : ZZViewPanel
{
	/// <summary>
	/// Source of enemy lookups by index and of the EnemyList scanned by the nearest-enemy searches.
	/// </summary>
	public ZZVRP_Enemies vrpEnemies;
	/// <summary>
	/// Its position is the reference point for the guide-line nearest-enemy search and the aim
	/// point for every enemy bullet.
	/// </summary>
	public Transform guideLineObject;
	/// <summary>
	/// Set by ShootCharacter, and stopped by ShootStopCharacter and StopBullets.
	/// </summary>
	public IEnumerator IE_StartShootCharacter = null;

	/// <summary>
	/// Captured once per ShootCharacter call and used as the target position of FIXED_TARGET
	/// skills; it keeps its previous value when no enemy is found.
	/// </summary>
	private Vector3 fixEnemyTargetPosition;

	public Transform bulletRootTrm;
	private IEnumerator ie_StartShootCharacter;
	/// <summary>
	/// Holds every per-skill coroutine started by StartShootCharacter; finished ones stay here
	/// until StopBullets stops them and clears the list.
	/// </summary>
	private List<IEnumerator> ie_StartShootCharacterList = new List<IEnumerator>();

	/// <summary>
	/// Live bullets keyed by GameObject.GetHashCode. Dictionary.Add throws on a repeated key, so an
	/// entry must be removed through OnNotifyBulletDestroy before the same object can be registered
	/// again.
	/// </summary>
	private Dictionary<int, GameObject> currentFieldEnemyBulletList = new Dictionary<int, GameObject>();
	private Dictionary<int, GameObject> currentFieldPlayerBulletList = new Dictionary<int, GameObject>();

	#region override

	/// <summary>
	/// Built on first access and then cached; each entry pairs a message name with a handler on
	/// this GameObject, and ShootCharacterASkill is routed to the same ShootCharacter handler.
	/// </summary>
	public override List<ZZDefinition.ZZMessageInformation> MessageInformations
	{
		get
		{
			if(null == messageInformations)
			{
				messageInformations = new List<ZZDefinition.ZZMessageInformation>();
				messageInformations.Add(new ZZDefinition.ZZMessageInformation("ShootCharacter", "ShootCharacter", this.gameObject));
				messageInformations.Add(new ZZDefinition.ZZMessageInformation("ShootStopCharacter", "ShootStopCharacter", this.gameObject));
				messageInformations.Add(new ZZDefinition.ZZMessageInformation("ShootCharacterASkill", "ShootCharacter", this.gameObject));
				messageInformations.Add(new ZZDefinition.ZZMessageInformation("ShootEnemy", "ShootEnemy", this.gameObject));
				messageInformations.Add(new ZZDefinition.ZZMessageInformation("StopBullets", "StopBullets", this.gameObject));
			}
			return messageInformations;
		}
		set
		{
			base.MessageInformations = value;
		}
	}
	
	#endregion

	#region unitytrigger

	/// <summary>
	/// Polls every frame, so while QuizCategoryEnable stays true, any character skill coroutine is
	/// stopped again by the next frame.
	/// </summary>
	void Update()
	{
        if (ZZViewPanel.QuizCategoryEnable)
        {
            StopBullets(null);
        }

	}

	#endregion

	// 하던 short skill을 멈춤
	public void StopBullets(Hashtable _parameter)
	{
		// Stops every per-skill coroutine started so far, then empties the list so stopped
		// enumerators are not kept.
		foreach (IEnumerator ie in ie_StartShootCharacterList)
		{
			this.StopCoroutine(ie);
		}
		ie_StartShootCharacterList.Clear();

		if (null != ie_StartShootCharacter)
		{
			this.StopCoroutine(ie_StartShootCharacter);
		}

		if (null != IE_StartShootCharacter)
		{
			this.StopCoroutine(IE_StartShootCharacter);
		}
	}


	#region 캐릭터가 적을 공격할 총알

	public void ShootCharacter(Hashtable _parameter)
	{
		IE_StartShootCharacter = StartShootCharacter(_parameter);
		StartCoroutine(StartShootCharacter(_parameter));
	}

	public void ShootStopCharacter()
	{
		if (null != IE_StartShootCharacter)
		{
			StopCoroutine(IE_StartShootCharacter);
			IE_StartShootCharacter = null;
		}
	}
	
	/// <summary>
	/// Expects characterIndex, bossEnemy and skillList in the parameter table; a missing key or a
	/// different boxed type makes the cast throw.
	/// </summary>
	IEnumerator StartShootCharacter(Hashtable _parameter)
	{
		int characterIndex = (int)_parameter["characterIndex"];
		int bossEnemyIndex = (int)_parameter["bossEnemy"];
		List<Hashtable> skillList = (List<Hashtable>)_parameter["skillList"];

		if (skillList.Count <= 0)
		{
			Debug.LogError("skill list is null");
			yield break;
		}

		int targetMode = (int)skillList[0]["targetMode"];

		// Spawn points are named by a one-based, two-digit index: characterIndex 0 looks up "Spawn
		// - Portrait_01".
		Transform spawnTm = bulletRootTrm.FindChild("Spawn - Portrait_" + (characterIndex + 1).ToString("00"));
		GameObject skillBulletPanel = spawnTm.gameObject;


		// 최초 한번만 공격형태가 보장되어 있으면 된다.
		if (null != GetNearestEnemyPositionByGuideLine())
		{
			fixEnemyTargetPosition = GetNearestEnemyPositionByGuideLine().transform.position;
		}

		// 캐릭터의 선택된 스킬을 실행
		for (int i = 0; i < skillList.Count; ++i)
		{
			// Every started skill coroutine is also kept in a list, so StopBullets can stop
			// all of them.
			ie_StartShootCharacter = StartShootCharacter2(_parameter, i, skillBulletPanel);
			ie_StartShootCharacterList.Add(ie_StartShootCharacter);
			StartCoroutine(ie_StartShootCharacter);
		}

		// The skills run on their own coroutines, so this one ends after a frame without waiting
		// for them.
		yield return null;
	}

	/// <summary>
	/// Maps each skill type to a firing sound; types not listed fall back to the default shot
	/// sound.
	/// </summary>
	void PlayShootSound(SkillType type)
	{
		switch(type)
		{
		case SkillType.NORMAL_EXPLOSION:
			SoundManager.Instance.PlayEffect("Ingame/cha_shoot_bomb");			// 폭발탄
			break;
		case SkillType.NORMAL_FOCUS : 
			SoundManager.Instance.PlayEffect("Ingame/cha_shoot_default");		// 일반
			break;
		case SkillType.NORMAL_FOCUS_PENETRATION : 
			SoundManager.Instance.PlayEffect("Ingame/cha_shoot_penetrate");	// 일반 관통
			break;
		case SkillType.NORMAL_HOMMING:
			SoundManager.Instance.PlayEffect("Ingame/cha_shoot_default");		// 일반
			break;
		case SkillType.NORMAL_HOMMING_PENETRATION:
			SoundManager.Instance.PlayEffect("Ingame/cha_shoot_penetrate");	// 일반 관통
			break;
		case SkillType.NORMAL_SPREAD:
			SoundManager.Instance.PlayEffect("Ingame/cha_shoot_shotgun");		// 샷건
			break;
		case SkillType.NORMAL_SPREAD_PENETRATION:
			SoundManager.Instance.PlayEffect("Ingame/cha_shoot_shotgun");		// 샷건
			break;
			
		case SkillType.ACTIVE_BOMB:
			SoundManager.Instance.PlayEffect("Ingame/cha_shoot_bomb");			// 폭발탄
			break;
		case SkillType.ACTIVE_DOUBLE_CONTINUE_SHOT:
			SoundManager.Instance.PlayEffect("Ingame/cha_shoot_bomb");			// 폭발탄
			break;
		case SkillType.ACTIVE_FOCUS_WILD_SHOT:
			SoundManager.Instance.PlayEffect("Ingame/cha_shoot_default");		// 일반
			break;
		case SkillType.ACTIVE_RAZER_VERTICAL:
		case SkillType.ACTIVE_RAZER_HORIZON:
			SoundManager.Instance.PlayEffect("Ingame/cha_shoot_default");		// 일반
			break;
			
		default :
			SoundManager.Instance.PlayEffect("Ingame/cha_shoot_default");		// 일반
			break;
		}
	}

	/// <summary>
	/// Splits the character's attack across every bullet a skill fires: Cha_Attack × 1/(perShot ×
	/// perAttack) × rate × skill DamageRate, truncated to int. Example: attack 1000, perShot 3,
	/// perAttack 2, rate 1.5 and DamageRate 1.2 give 1000/6 × 1.8 = 300.
	/// </summary>
	public int ProcessAttackPowerForPlayer(bool bActiveSkill, int characterIndex, Hashtable _skill)
	{
		float rate = (float)_skill["rate"];

		float allPerShotDamageRate = 1f / ((int)_skill["perShot"] * (int)_skill["perAttack"]);

		float skillDamageRate = 1f;

		// Active and normal skills take their damage rate from different skill slots of the
		// equipped character.
		if(bActiveSkill)
			skillDamageRate = BattleDataController.Instance.EquipCharacters[characterIndex].ActiveSkill.DamageRate;
		else
			skillDamageRate = BattleDataController.Instance.EquipCharacters[characterIndex].NormalSkill.DamageRate;

		int power =  (int)(BattleDataController.Instance.EquipCharacters[characterIndex].Cha_Attack * allPerShotDamageRate * rate * skillDamageRate);

		return power;
	}

	/// <summary>
	/// Fires the one skill entry skillList[index] for one character: it reads timing, spread and
	/// offsets, waits startDelay, then fires perAttack volleys of perShot bullets, waiting delay
	/// after each volley.
	/// </summary>
	IEnumerator StartShootCharacter2(Hashtable _parameter, int index, GameObject skillBulletPanel)
	{
		int characterIndex = (int)_parameter["characterIndex"];
		int bossEnemyIndex = (int)_parameter["bossEnemy"];
		bool bActiveSkill = false;
		// is_active_skill is optional and defaults to false; when true it disables the combo
		// scaling and the aim-point override below.
		if(_parameter.ContainsKey("is_active_skill")){
			bActiveSkill = (bool)_parameter["is_active_skill"];
		}
		List<Hashtable> skillList = (List<Hashtable>)_parameter["skillList"];
		// The target mode always comes from the first skill entry, and any fallback applied below
		// persists for the later bullets of this coroutine.
		BULLET_TARGET_MODE targetMode = (BULLET_TARGET_MODE)(int)skillList[0]["targetMode"];
		Enemy bossEnemyVRP = vrpEnemies.GetEnemyVRP(bossEnemyIndex);

		Vector3 spawnPosition = bulletRootTrm.FindChild("Spawn - Portrait_" + (characterIndex + 1).ToString("00")).transform.position;
		Vector3 bossEnemyPosition = Vector3.zero;
		if (null != bossEnemyVRP)
		{
			bossEnemyPosition = bossEnemyVRP.transform.position;
		}

		Enemy nearEnemyVRP = GetNearestEnemyPositionByGuideLine();
		Vector3 nearestEnemyPosition = Vector3.zero;
		if (null != nearEnemyVRP)
		{
			nearestEnemyPosition = nearEnemyVRP.transform.position;
		}

		Hashtable skillParam = skillList[index];
		float startDelay = (float)skillParam["startDelay"];
		int perAttack = (int)skillParam["perAttack"];
		float delay = (float)skillParam["delay"];
        string bulletPrefabName = (string)skillParam["prefab"];
		float bulletPrefabScale = (float)skillParam["prefabScale"];
		int skillType = (int)skillParam["skillType"];

		int perShot = (int)skillParam["perShot"];
		float tanAngle = (float)skillParam["angle"];

		Vector2 PosBegin = Vector2.zero;
		Vector2 PosEnd = Vector2.zero;
		
		// Begin and end offsets are used only when both keys exist and at least one component is
		// non-zero; otherwise they stay Vector2.zero and are skipped later.
		if (skillParam.ContainsKey("posBeginX") && skillParam.ContainsKey("posBeginY"))
		{
			if((float)skillParam["posBeginX"] != 0 || (float)skillParam["posBeginY"] != 0)
				PosBegin = new Vector2((float)skillParam["posBeginX"], (float)skillParam["posBeginY"]);
		}
		
		if (skillParam.ContainsKey("posEndX") && skillParam.ContainsKey("posEndY"))
		{
			if((float)skillParam["posEndX"] != 0 || (float)skillParam["posEndY"] != 0)
				PosEnd = new Vector2((float)skillParam["posEndX"], (float)skillParam["posEndY"]);
		}
		
		if (0 < startDelay)
		{
			yield return new WaitForSeconds(startDelay);
		}
        
		for(int shotAttack = 0; shotAttack < perAttack; ++shotAttack) // 스킬별 발수( n Attack)
        {
			// Each volley plays the skill's sound and recomputes power into skillParam, where
			// InitBullet reads it.
			PlayShootSound((SkillType)skillType);
			
			// 데미지 처리
			if(skillParam.ContainsKey("power")){
				skillParam["power"] = ProcessAttackPowerForPlayer(bActiveSkill, characterIndex, skillParam);
			}else{
				skillParam.Add("power", ProcessAttackPowerForPlayer(bActiveSkill, characterIndex, skillParam));
			}

			// Spread layout: with angle 30 and perShot 3, eachAngle is 15 and startAngle is 15, so
			// the bullets get offsets of -15, 0 and +15 around targetAngle. With perShot 1 this
			// divides by zero, but both values are used only when perShot > 1.
			float eachAngle = tanAngle / (perShot - 1);
			float startAngle = tanAngle * 0.5f;

			string createEffectPrefabName = (string)skillParam["createEffect"];
			if(false == string.IsNullOrEmpty(createEffectPrefabName))
			{
				// 캐릭터에서 발사되면서 생기는 이펙트
				IngameResourceManager.Instance.Spawn(createEffectPrefabName);
			}

			bool lastbullet = false;
			List<GameObject> bulletList = new List<GameObject>();

            for(int shotIndex = 0; shotIndex < perShot; ++shotIndex) // 스킬별 1차 발사 개수(n Shot)
			{
				// lastbullet is true only for the final bullet of the final volley of the last
				// skill entry in the list.
				if (index == (skillList.Count - 1) &&
				    shotAttack == (perAttack - 1) &&
				    shotIndex == (perShot - 1))
					lastbullet = true;

				GameObject bulletObj = null;

				bulletObj = IngameResourceManager.Instance.Spawn(bulletPrefabName).gameObject;

				bulletObj.transform.parent = skillBulletPanel.transform;
				// Each shot index sits slightly further forward in z (shot 0 at -0.10, shot 2 at
				// -0.12), so the bullets of one volley layer in a fixed order.
				bulletObj.transform.localPosition = new Vector3(0f, 0f, -(0.1f + shotIndex / 100f));

				// 콤보크기 조절
				var comboScale = 1f;
				// Normal-skill bullets grow with the attack bonus stack once the combo exceeds 2:
				// a stack of 40 gives 1.34, and a stack of 60 would give 1.51 but is capped at
				// 1.5.
				if(GameManager.Instance.ZZSceneStage.GetCurrentCombo() > 2)
				{
					comboScale = Mathf.Min(1.5f, 1f + PlayerController.Instance.GetAttackBonusStack() * 0.0085f);
				}
				if(true == bActiveSkill){
					bulletObj.transform.localScale = new Vector3(bulletPrefabScale, bulletPrefabScale, 1 );
				}else{
					bulletObj.transform.localScale = new Vector3(bulletPrefabScale * comboScale, bulletPrefabScale * comboScale, 1 );
				}
				bulletObj.tag = "PlayerBullet";

				currentFieldPlayerBulletList.Add(bulletObj.GetHashCode(), bulletObj);

				// When initPosition is given, it replaces both the bullet's world position and the
				// point used for aiming; PosBegin applies only without it.
				if (_parameter.ContainsKey("initPosition"))
				{
					bulletObj.transform.position = (Vector3)_parameter["initPosition"];
					spawnPosition = (Vector3)_parameter["initPosition"];
				}
				else
				{
					// 캐릭터에서 발사되는 총알에 대한 시작 자리 오프셋
					if(Vector2.zero != PosBegin)
					{
						bulletObj.transform.localPosition += new Vector3(PosBegin.x, PosBegin.y, 0f);
					}

				}

				float targetAngle = 0f;
				Vector3 targetPosition = Vector3.zero;
				Vector3 targetDirection = Vector3.zero;
	
				// Target fallback: BOSS without a boss becomes NEAREST_ENEMY, and NEAREST_ENEMY
				// with no enemy near spawnPosition becomes NONE_TARGETING, which fires straight
				// up.
				if (BULLET_TARGET_MODE.BOSS == targetMode && bossEnemyVRP == null)
				{
					targetMode = BULLET_TARGET_MODE.NEAREST_ENEMY;
				}
	
				if (targetMode == BULLET_TARGET_MODE.NEAREST_ENEMY)
				{
					// This search is measured from the spawn point, unlike the guide-line search
					// that first filled nearEnemyVRP.
					nearEnemyVRP = ProjectCUtil.GetNearestEnemyPosition(spawnPosition, vrpEnemies);
					if(nearEnemyVRP == null)
					{
						targetMode = BULLET_TARGET_MODE.NONE_TARGETING;
					}
				}
	
				switch(targetMode)
				{
				case BULLET_TARGET_MODE.BOSS :
					targetPosition = bossEnemyPosition;
					targetDirection = (targetPosition - spawnPosition).normalized;
					break;
				case BULLET_TARGET_MODE.NEAREST_ENEMY :
					nearestEnemyPosition = nearEnemyVRP.transform.position;
					targetPosition = nearestEnemyPosition;
					targetDirection = (targetPosition - spawnPosition).normalized;
					break;
				case BULLET_TARGET_MODE.NONE_TARGETING :
					targetDirection = Vector3.up;
					break;
				case BULLET_TARGET_MODE.FIXED_TARGET :
					targetPosition = fixEnemyTargetPosition;
					targetDirection = (nearestEnemyPosition - spawnPosition).normalized;
					break;
				default :
					targetDirection = Vector3.up;
					break;
				}
	
				// While the control target point is shown, normal skills aim at it instead, with z
				// flattened to 0 on both ends so the direction stays in the screen plane.
				if(true == GameManager.Instance.controlTargetPoint.IsShow() && !bActiveSkill)
				{
					targetPosition = GameManager.Instance.controlTargetPoint.GetTargetPoint();
					targetPosition.z = 0f;
	
					Vector3 pos = spawnPosition;
					pos.z = 0f;
					targetDirection = (targetPosition - pos).normalized;
				}
	
				if (false == skillList[index].ContainsKey("targetMode"))
				{
					skillList[index].Add("targetMode", targetMode);
				}
				
				// ContAngle yields an unsigned 0–180 angle here (see AngleDir), so targets to the
				// right are mirrored: a target 45° right of up gives 45, then 315, a clockwise
				// turn.
				targetAngle = ContAngle(Vector3.up, targetDirection);
				if (targetPosition.x > spawnPosition.x)
				{
					targetAngle = 360 - targetAngle;
				}
				// With neither a nearest enemy nor a boss, the bullet points straight up.
				if (nearEnemyVRP == null && bossEnemyVRP == null)
				{
					targetAngle = 0;
				}
				if (1 < perShot)
				{
					// Applies this shot's spread offset, computed before the shot loop, around the
					// aimed angle.
					bulletObj.transform.eulerAngles = new Vector3(0, 0, (targetAngle - (startAngle - eachAngle * shotIndex)));
				}
				else
				{
					bulletObj.transform.eulerAngles = new Vector3(0, 0, targetAngle);
				}
				
				// The same skill Hashtable is reused for every bullet of this skill, so per-bullet
				// keys are overwritten before each InitBullet call rather than stored per bullet.
				if (false == skillList[index].ContainsKey("is_active_skill"))
				{
					skillList[index].Add("is_active_skill", bActiveSkill);
				}
				
				if (false == skillList[index].ContainsKey("targetPosition"))
				{
					skillList[index].Add("targetPosition", targetPosition);
				}
				else
				{
					skillList[index]["targetPosition"] = targetPosition;
				}
	
				if (false == skillList[index].ContainsKey("lastbullet"))
				{
					skillList[index].Add("lastbullet", lastbullet);
				}
				else
				{
					skillList[index]["lastbullet"] = lastbullet;
				}
	
				if (false == skillList[index].ContainsKey("lastbullet"))
				{
					if (shotIndex == (perShot - 1))
					{
						skillList[index].Add("lastbullet", true);
					}
					else
					{
						skillList[index].Add("lastbullet", false);
					}
				}
				else
				{
					if (shotIndex == (perShot - 1))
					{
						skillList[index]["lastbullet"] = true;
					}
					else
					{
						skillList[index]["lastbullet"] = false;
					}
				}

				if(false == skillList[index].ContainsKey("characterIndex"))
				{
					skillList[index].Add("characterIndex", characterIndex);
				}
				else
				{
					skillList[index]["characterIndex"] = characterIndex;
				}

				if (skillParam.ContainsKey("destroyEffect"))
				{
					if(false == skillList[index].ContainsKey("destroyEffect"))
					{
						skillList[index].Add("destroyEffect", (string)skillParam["destroyEffect"]);
					}
					else
					{
						skillList[index]["destroyEffect"] = (string)skillParam["destroyEffect"];
					}
				}

				if(Vector2.zero != PosEnd)
				{
					if(false == skillList[index].ContainsKey("posEnd"))
					{
						skillList[index].Add("posEnd", PosEnd);
					}
					else
					{
						skillList[index]["posEnd"] = PosEnd;
					}
				}

				if(_parameter.ContainsKey("tanProperty"))
				{
					if(false == skillList[index].ContainsKey("tanProperty"))
					{
						skillList[index].Add("tanProperty", (int)_parameter["tanProperty"]);
					}
					else
					{
						skillList[index]["tanProperty"] = (int)_parameter["tanProperty"];
					}
				}

				// The critical rate is refreshed from the equipped character for every bullet.
				if(false == skillList[index].ContainsKey("criticalRate")){
					skillList[index].Add("criticalRate", BattleDataController.Instance.EquipCharacters[characterIndex].Cha_Critical);
				}else{
					skillList[index]["criticalRate"] = BattleDataController.Instance.EquipCharacters[characterIndex].Cha_Critical;
				}
				
				bulletList.Add(bulletObj);
				// SendMessage calls InitBullet on the bullet's components with this skill's table
				// as the argument.
				bulletObj.SendMessage("InitBullet", skillList[index]);
			} // for(int shotIndex = 0; shotIndex < perShot; ++shotIndex)

			// Waits delay after every volley, including the last one.
			yield return new WaitForSeconds(delay);

		} // for(int shotAttack = 0; shotAttack < perAttack; ++shotAttack) // 스킬별 발수( n Attack)
	}

	#endregion

	#region 적이 캐릭터를 공격할 총알

	/// <summary>
	/// Returns without firing when no parameter is given or when the stage is already over.
	/// </summary>
	public void ShootEnemy(Hashtable _parameter)
	{
		if (null == _parameter)
		{
			return;
		}

		if (true == GameManager.Instance.ZZSceneStage.IsGameOver())
		{
			return;
		}

		int enemyIndex = (int)_parameter["enemyIndex"];

		Enemy enemyVRP = vrpEnemies.GetEnemyVRP(enemyIndex);

		// Enemy bullets always aim at the guide line's position with a straight-up direction; only
		// z is taken from the shooting enemy.
		Vector3 targetDirection = Vector3.up;
		Vector3 targetPosition = guideLineObject.position;

		int power = 0;

		// Without a live enemy at enemyIndex, power must come from the parameter's power key, or
		// the bullets deal 0.
		if (null == enemyVRP)
		{
			if (true == _parameter.ContainsKey("power"))
			{
				power = (int)_parameter["power"];
			}
			else
			{
				Debug.LogError("enemy is null, second skill power setting require");
				power = 0;
			}
		}
		else
		{
			targetPosition.z = enemyVRP.transform.position.z;

			power = enemyVRP.GetEnemyData().Mon_Attack;
		}

		List<Hashtable> skillList = (List<Hashtable>)_parameter["skillList"];

		// Each skill entry runs in its own coroutine, so all of this enemy's skills start together
		// and are spaced only by their own startDelay.
		foreach (Hashtable skillParameter in skillList)
		{
			StartCoroutine(ShootEnemySkills(enemyVRP, skillParameter, power, targetPosition, targetDirection, bulletRootTrm));
		}
	}
	
	#endregion

	#region 알고리즘

	/// <summary>
	/// Scans EnemyList for the enemy closest to the guide line, matching z to each enemy so only x
	/// and y count. Null entries are skipped, ties keep the first one found, and an empty list
	/// returns null.
	/// </summary>
	Enemy GetNearestEnemyPositionByGuideLine()
	{
		Vector3 targerPosition = guideLineObject.position;

		float minNumber = float.PositiveInfinity;
		Enemy resultEnemy = null;

		foreach (Enemy tmpEnemy in vrpEnemies.EnemyList)
		{
			if (tmpEnemy == null)
			{
				continue;
			}

			Vector3 tmpEnemyPosition = tmpEnemy.transform.position;
			targerPosition.z = tmpEnemyPosition.z;

			float tmpNumber = Vector3.Distance(targerPosition, tmpEnemyPosition);
			if (tmpNumber < minNumber)
			{
				minNumber = tmpNumber;
				resultEnemy = tmpEnemy;
			}
		}

		return resultEnemy;
	}
	#endregion

	#region 관리용 활성화된 총알 컨트롤

	/// <summary>
	/// Removes the bullet from whichever field dictionary holds it; an object in neither is
	/// ignored.
	/// </summary>
	public void OnNotifyBulletDestroy(GameObject ob)
	{
		if (currentFieldEnemyBulletList.ContainsKey(ob.GetHashCode()))
		{
			currentFieldEnemyBulletList.Remove(ob.GetHashCode());
		}
		else if (currentFieldPlayerBulletList.ContainsKey(ob.GetHashCode()))
		{
			currentFieldPlayerBulletList.Remove(ob.GetHashCode());
		}
	}

	public int GetCurrentBulletCountInField()
	{
		return currentFieldPlayerBulletList.Count + currentFieldEnemyBulletList.Count;
	}

	#endregion

	#region 총알 프리 팹을 생성해서 적의 행동에 맞게 동작

	/// <summary>
	/// Fires one enemy skill entry. Per-bullet power is derived once, then perAttack volleys of
	/// perShot bullets are spawned at the enemy plus its shoot bone offset.
	/// </summary>
	IEnumerator ShootEnemySkills(Enemy enemy, Hashtable skillparam, int power,
	                             Vector3 _targetPos, Vector3 _targetDir, Transform _spawnTm)
	{
		GameObject skillBulletPanel = _spawnTm.gameObject;
		Spine.Bone bone = null;
		// When the shoot bone is present, its world x and y are added to the spawn position as a
		// muzzle offset.
		if(enemy != null)
			bone = enemy.GetSkeletionAnimation().skeleton.FindBone("shoot");

		var shootFixPosition = Vector3.zero;
		if (bone != null)
		{
			shootFixPosition.x = bone.WorldX;
			shootFixPosition.y = bone.worldY;
		}

		// Any earlier power is removed first, because Add throws on an existing key. Power is then
		// split across all bullets: attack 200, perShot 4, perAttack 1 and rate 1 give 50 each.
		if(skillparam.ContainsKey("power"))
			skillparam.Remove("power");
		float skillrate = (float)skillparam["rate"];
		float bulletPerRate = 1f / ((int)skillparam["perShot"] * (int)skillparam["perAttack"]);
		skillparam.Add("power", (int)(power * bulletPerRate * skillrate));

		Hashtable skillParam = skillparam;
		float startDelay = (float)skillParam["startDelay"];
		int perAttack = (int)skillParam["perAttack"];
		float delay = (float)skillParam["delay"];
		string bulletPrefabName = (string)skillParam["prefab"];

		// ShootEnemy always passes Vector3.up, so this angle is 0 for those calls.
		float targetAngle = Vector3.Angle(Vector3.up, _targetDir);
		
		Vector3 PosBegin = Vector3.zero;
		Vector3 PosEnd = Vector3.zero;
		
		if (skillParam.ContainsKey("posBeginX") && skillParam.ContainsKey("posBeginY"))
		{
			if((float)skillParam["posBeginX"] != 0 || (float)skillParam["posBeginY"] != 0)
				PosBegin = new Vector3((float)skillParam["posBeginX"], (float)skillParam["posBeginY"], 0f);
		}
		
		if (skillParam.ContainsKey("posEndX") && skillParam.ContainsKey("posEndY"))
		{
			if((float)skillParam["posEndX"] != 0 || (float)skillParam["posEndY"] != 0)
				PosEnd = new Vector3((float)skillParam["posEndX"], (float)skillParam["posEndY"], 0f);
		}
		
		Vector3 spawnPosition = Vector3.zero;
		// Spawning 0.1 closer in z keeps enemy bullets in front of the enemy; without an enemy,
		// the spawn starts at the origin.
		if(enemy != null)
			spawnPosition = new Vector3(enemy.transform.position.x, enemy.transform.position.y, enemy.transform.position.z - 0.1f);
		
		// initPosition replaces the spawn point and drops the bone offset.
		if (skillParam.ContainsKey("initPosition"))
		{
			spawnPosition = (Vector3)skillParam["initPosition"];
			shootFixPosition = Vector3.zero;
		}
		
		if (0 < startDelay)
		{
			yield return new WaitForSeconds(startDelay);
		}
		
		for(int shotAttack = 0; shotAttack < perAttack; ++shotAttack) // 스킬별 발수( n Attack)
		{  
			int perShot = (int)skillParam["perShot"];
			float tanAngle = (float)skillParam["angle"];
			
			float eachAngle = tanAngle / (perShot - 1);
			float startAngle = tanAngle * 0.5f;
			
			for(int shotIndex = 0; shotIndex < perShot; ++shotIndex) // 스킬별 1차 발사 개수(n Shot)
			{
				GameObject bulletObj = null;

				bulletObj = IngameResourceManager.Instance.Spawn(bulletPrefabName).gameObject;

				bulletObj.transform.parent = skillBulletPanel.transform;
				// The world position is set first, then PosBegin is added in the parent's local
				// space.
				bulletObj.transform.position = spawnPosition + shootFixPosition;
				bulletObj.tag = "EnemyBullet";

				if(PosBegin != Vector3.zero)
				{
					bulletObj.transform.localPosition += PosBegin;
				}

				currentFieldEnemyBulletList.Add(bulletObj.GetHashCode(), bulletObj);
				
				if(1 < perShot)
				{
					bulletObj.transform.eulerAngles = new Vector3(0, 0, (targetAngle - (startAngle - eachAngle * shotIndex)));
				}
				else
				{
					bulletObj.transform.eulerAngles = new Vector3(0, 0, -targetAngle);
				}
				
				if (false == skillparam.ContainsKey("targetPosition"))
				{
					skillparam.Add("targetPosition", _targetPos);
				}
				else
				{
					skillparam["targetPosition"] = _targetPos;
				}

				// 잡몹 또는 보스 둘 중에 하나일 것
				if (null != enemy)
				{
					// enemyType and enemyIndex are written only once per table, so the first
					// shooter's values stay; enemyIndex holds the enemy's hash code, or 0 when
					// there is none.
					if (false == skillparam.ContainsKey("enemyType"))
					{
						skillparam.Add("enemyType", enemy.EnemyType);
					}
					if (false == skillparam.ContainsKey("enemyIndex"))
					{
						skillparam.Add("enemyIndex", enemy.GetHashCode());
					} 
				}
				else
				{
					if (false == skillparam.ContainsKey("enemyType"))
					{
						skillparam.Add("enemyType", EnemyType.NORMAL);
					}
					if (false == skillparam.ContainsKey("enemyIndex"))
					{
						skillparam.Add("enemyIndex", (int)0);
					}
				}

				bulletObj.SendMessage("InitBullet", skillparam);
			}
			
			yield return new WaitForSeconds(delay);
			
		} // for(int shotAttack = 0; shotAttack < perAttack; ++shotAttack) // 스킬별 발수( n Attack)
	}
	
	#endregion

	#region 화면에 남은 총알을 모두 지워주는 기능
	public void DestroyEnemyBulletAll()
	{
		// The values are copied first, so that entries removed during the loop, for example
		// through OnNotifyBulletDestroy, do not invalidate the enumeration.
		List<GameObject> tmpCopyPanelList2 = new List<GameObject>(currentFieldEnemyBulletList.Values);
		foreach (GameObject ob in tmpCopyPanelList2)
		{
			ob.GetComponent<Bullet>().DestroyByBullet();
		}
	}
	public void DestroyPlayerBulletAll()
	{
		List<GameObject> tmpCopyPanelList2 = new List<GameObject>(currentFieldPlayerBulletList.Values);
		foreach (GameObject ob in tmpCopyPanelList2)
		{
			ob.GetComponent<Bullet>().DestroyByBullet();
			
		}
	}
	#endregion

	#region angle

	/// <summary>
	/// Returns the unsigned angle from fwd to targetDir, or 360 minus it when AngleDir reports -1;
	/// a result just under 360 is wrapped back to near 0.
	/// </summary>
	public float ContAngle(Vector3 fwd, Vector3 targetDir)
	{
		float angle = Vector3.Angle(fwd, targetDir);

		if (-1 == AngleDir(fwd, targetDir, Vector3.up))
		{
			angle = 360 - angle;
			if (angle > (360 - 0.0001f))
			{
				angle = angle - 360;
			}
			return angle;
		}
		else
		{
			return angle;
		}
	}

	/// <summary>
	/// Returns the sign of fwd × targetDir along up: 1, -1 or 0. With fwd and up both Vector3.up,
	/// the cross product has no y component, so the result is 0.
	/// </summary>
	public int AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
	{
		Vector3 perp = Vector3.Cross(fwd, targetDir);
		float dir = Vector3.Dot(perp, up);

		if (dir > 0.0f) {
			return 1;
		} else if (dir < 0.0f) {
			return -1;
		} else {
			return 0;
		}
	}

	#endregion
}
