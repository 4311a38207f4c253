/*
 * Pooled projectile that reads its settings from a Hashtable, then moves either along a curved
 * HOTween path (homing) or in a straight line stepped each frame, and resolves what it hits.
 * Player bullets damage enemies and shields, or shoot down enemy bullets flagged as destroyable,
 * and can pass through a limited number of targets. Enemy bullets hurt the player when they reach
 * the guide line. The spawn and despawn callbacks reset per-use state and notify the bullet
 * manager, and destruction runs through DestroySelf, which stops tweens and coroutines before
 * returning the object to IngameResourceManager. A bullet can also fire secondary skill bullets at
 * intervals while it moves, and once more when it is destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class Bullet : MonoBehaviour
{
	protected int power = 1;
	
	/// <summary>
	/// Count of remaining pass-through hits rather than a flag; CollisionProcess decrements it per
	/// hit and destroys the bullet when a hit arrives while it is zero or less.
	/// </summary>
	protected int isPenetration = 0;
	protected int moveSkillIndex = 0;
	
	/// <summary>
	/// Seconds between secondary shots in MoveSkillCorountine; the coroutine is only started when
	/// this is above zero.
	/// </summary>
	protected float moveSkillRepeatTime = 0;
	
	/// <summary>
	/// Any nonzero value makes DestroyBullet (not DestroySelf) fire this skill at the bullet's
	/// position before despawning.
	/// </summary>
	protected int destroySkillIndex = 0;
	
	/// <summary>
	/// Decides which tags count as hits, the sign of straight-line movement, and which skill table
	/// and shoot method are used.
	/// </summary>
	protected bool isPlayerBullet = true;
	protected string destroyEffect = string.Empty;
	
	/// <summary>
	/// Index into BattleDataController.Instance.EquipCharacters, used for damage bonuses and
	/// secondary skill data.
	/// </summary>
	protected int characterIndex = 0;
	
	protected ZZGameDefine.BulletType bulletType;
	protected ZZGameDefine.ElementType elementType;
	
	public ZZGameDefine.ElementType ElementType
	{
		get
		{
			return elementType;
		}
	}
	
	/// <summary>
	/// Percentage compared with Random.Range(0f, 100); a rate of 30 crits when the roll is at most
	/// 30. Clear resets it to 0 on each spawn, so it stays 0 unless the parameters carry
	/// "criticalRate".
	/// </summary>
	protected float criticalRate;
	
	protected int tanProperty;
	
	protected ZZGameDefine.BULLET_TARGET_MODE targetMode;
	
	protected float velocity;
	
	/// <summary>
	/// Delay in seconds after a pass-through hit before EnableCollider toggles the collider.
	/// </summary>
	protected float isPenetrationTime;
	
	/// <summary>
	/// Speed clamp for TanStraightLineMove: a ceiling when accel is positive and a floor when accel
	/// is negative.
	/// </summary>
	protected float accelValueMax;
	
	/// <summary>
	/// Start gate for bullets whose parameters contain "lastbullet": they wait in MoveBullet until
	/// a sibling sets this flag on the whole group.
	/// </summary>
	protected bool lastBullet;
	protected bool secondSkillEnable;
	
	/// <summary>
	/// When true, a player bullet ignores enemies, shields and bullets, and is only destroyed by a
	/// "GuideLine" collider.
	/// </summary>
	protected bool guideLineCollision = false;
	
	/// <summary>
	/// On an enemy bullet, marks it as one that player bullets can shoot down; set from the
	/// "destroyByBullet" parameter equal to 1.
	/// </summary>
	protected bool destroyByBullet = false;
	
	/// <summary>
	/// Goes to ProjectCUtil.IsNormalSkillType to pick a damage bonus, and is forwarded to the enemy
	/// and to child skill bullets.
	/// </summary>
	protected int skillType = 0;
	
	public AudioSource customSound;
	
	/// <summary>
	/// Pool spawn callback. It resets per-use fields and restarts the trail. DestroySelf sets the
	/// trail time to 0, so the prefab's real trail time is captured once, on the first spawn, and
	/// written back one frame later by StartTrail.
	/// </summary>
	private void OnSpawned()
	{
		Clear();
		if (transform.FindChild("GameObject")) 
		{
			// Without this guard a recycled bullet would read the 0 that DestroySelf wrote and
			// store it as its trail time.
			if(!bTrailInit)
			{
				TrailRenderer trailRenderer = transform.FindChild("GameObject").GetComponent<TrailRenderer>();
				trailTime = trailRenderer.time;
				bTrailInit = true;	
			}
			StartCoroutine(StartTrail(trailTime));
		}
		
		// The attached sound plays only while sound effects are not muted; otherwise it is stopped
		// and disabled so a recycled bullet stays silent.
		if(customSound != null)
		{
			if(SoundManager.Instance.IsSeMute)
			{
				customSound.Stop();
				customSound.enabled = false;
			}
			else
			{
				customSound.enabled = true;
				customSound.Play();
			}
		}
	}
	
	private float trailTime = 0f;
	private bool bTrailInit = false;
	
	private IEnumerator StartTrail(float trailTime)
	{
		yield return new WaitForEndOfFrame();
		TrailRenderer trailRenderer = transform.FindChild("GameObject").GetComponent<TrailRenderer>();		
		trailRenderer.time = trailTime;
		
	}
	
	/// <summary>
	/// Pool despawn callback: tells the bullet manager this bullet is gone and kills any tween
	/// still running on its transform.
	/// </summary>
	protected virtual void OnDespawned()
	{
		GameManager.Instance.bulletManager.OnNotifyBulletDestroy(gameObject);
		HOTween.Kill(this.transform);
	}
	
	/// <summary>
	/// Only these fields are reset here; the rest are overwritten when MoveBullet reads the next
	/// parameter table.
	/// </summary>
	private void Clear()
	{
		destroyByBullet = false;
		criticalRate = 0;
		lastBullet = false;
	}
	
	/// <summary>
	/// While the quiz category flag is set, each live bullet stops its tweens and movement
	/// coroutine and despawns itself on its next frame.
	/// </summary>
	private void Update()
	{
		if (GameManager.Instance.bQuizCategoryEnable)
		{
			if (gameObject)
			{
				if (HOTween.IsTweening(this.transform))
					HOTween.Kill(this.transform);
				if (ie_MoveBullet != null)
					StopCoroutine(ie_MoveBullet);
				DestroySelf();
			}
		}
	}
	
	public void OnCollisionByChildCollider(Collider _coll)
	{
		CollisionProcess(_coll);
	}
	
	public bool IsDestoryByBullet()
	{
		return destroyByBullet;
	}
	
	public bool IsActiveSkill()
	{
		return bActiveSkill;
	}
	
	
	/// <summary>
	/// Damage is power plus power times a summed fractional bonus, truncated to int. Example: power
	/// 100, boss bonus 0.1, normal skill bonus 0.2, element bonus 0.05 and 5 attack stacks (0.05)
	/// sum to 0.40, giving 140. A crit adds 0.5 plus the character's crit bonus, so with no crit
	/// bonus the sum is 0.9 and the damage is 190.
	/// </summary>
	protected void AttackEnemy(Collider coll, bool bHitEffectPositionCenter = false)
	{
		Enemy enemy = coll.GetComponent<Enemy>();
		
		Hashtable colParams = new Hashtable();
		
		ZZDP_Character equipCharacter = BattleDataController.Instance.EquipCharacters[characterIndex];
		
		float resultDamage = 0;
		
		if (enemy.EnemyType == ZZGameDefine.EnemyType.BOSS)
		{
			resultDamage += equipCharacter.GetBossDamageUpByEquipSkill();
		}
		else
		{
			resultDamage += equipCharacter.GetNormalMonsterDamageUpByEquipSkill();
		}
			
		
		if (ProjectCUtil.IsNormalSkillType(skillType))
		{
			resultDamage += equipCharacter.GetNormalSkillAttackPowerUpByEquipSkill();
		}
		else
		{
			resultDamage += equipCharacter.GetActiveSkillPowerUpByEquipSkill();
		}
		
		resultDamage += equipCharacter.GetElementAttackDamageUpByEquipSkill();
		
		// Each stack adds one percent to the bonus sum.
		int attackBonusStack = PlayerController.Instance.GetAttackBonusStack();
		resultDamage += attackBonusStack * 0.01f;
		
		float criticalResult = Random.Range(0f, 100);
		
		bool criticalSuccess = false;
		
		if (criticalResult <= criticalRate)
		{
			criticalSuccess = true;
			resultDamage += 0.5f + equipCharacter.GetCriticalDamageUp();
		}
		
		// The cast truncates, so small powers lose fractions: power 3 with bonus 0.4 gives 3 +
		// (int)1.2 = 4.
		int resultIntDamage = power + (int) (power * resultDamage);
		
		if (criticalSuccess)
		{
			// Critical and normal hits use different element effects; either one is shifted 100
			// units along negative z and despawned after one second.
			Transform effectObject = Singleton<IngameResourceManager>.Instance.Spawn(ProjectCUtil.GetMonsterCriticalHitElementEffectName(elementType));
			
			// Chooses between the enemy's centre and the point on the hit collider's bounds
			// closest to the bullet.
			if (bHitEffectPositionCenter)
			{
				effectObject.transform.position = enemy.GetCenterPosition() + Vector3.back * 100f;
			}
			else
			{
				effectObject.transform.position = coll.ClosestPointOnBounds(transform.position) + Vector3.back * 100f;
			}
			
			Singleton<IngameResourceManager>.Instance.DespawnByTime(effectObject, 1.0f);
		}
		else
		{
			Transform effectObject = Singleton<IngameResourceManager>.Instance.Spawn(ProjectCUtil.GetMonsterHitElementEffectName(elementType));
			
			if (bHitEffectPositionCenter)
			{
				effectObject.transform.position = enemy.GetCenterPosition() + Vector3.back * 100f;
			}
			else
			{
				effectObject.transform.position = coll.ClosestPointOnBounds(transform.position) + Vector3.back * 100f;
			}
			
			Singleton<IngameResourceManager>.Instance.DespawnByTime(effectObject, 1.0f);
		}
		
		
		// These keys are what Enemy.OnContactByBullet receives; damage, crit and element are all
		// decided here, before the call.
		colParams.Add("enemyIndex", enemy.EnemyIndex);
		colParams.Add("bulletDmg", resultIntDamage);
		colParams.Add("critical", criticalSuccess);
		colParams.Add("elementType", elementType);
		colParams.Add("skillType", skillType);
		
		enemy.OnContactByBullet(colParams);
		
	}
	
	/// <summary>
	/// Uses raw power with no equipment bonuses, places a ground explosion at the contact point,
	/// and despawns the enemy bullet.
	/// </summary>
	private void AttackPlayer(Collider col)
	{
		Hashtable colParams = new Hashtable();
		colParams.Add("bulletDmg", power);
		colParams.Add("position", col.ClosestPointOnBounds(transform.position));
		
		colParams.Add("enemyType", enemyType);
		
		PlayerController.Instance.OnContactByBullet(colParams);
		
		Transform effectObject = Singleton<IngameResourceManager>.Instance.Spawn("M_2D_GroundExplode_01");
		effectObject.transform.position = col.ClosestPointOnBounds(transform.position);
		Singleton<IngameResourceManager>.Instance.DespawnByTime(effectObject, 1.0f);
		
		DestroySelf();
	}
	
	/// <summary>
	/// Shared hit handler for the bullet's own trigger and for child colliders that forward through
	/// OnCollisionByChildCollider.
	/// </summary>
	protected virtual void CollisionProcess(Collider _coll)
	{
		if (isPlayerBullet) 
		{
			
			
			if (guideLineCollision)
			{
				//플레이어가 쏜 총알
				if (_coll.gameObject.tag.Equals("GuideLine"))
				{
					Debug.Log("guideline col.. ");
					DestroyBullet();
				}
			}
			else
			{
				bool bHit = false;
				
				bool bHitOtherBullet = false; 
				
				if (_coll.gameObject.tag == "Enemy")
				{
					AttackEnemy(_coll);
					bHit = true;
				}else if(_coll.gameObject.tag == "Shield")
				{
					Transform effectObject = Singleton<IngameResourceManager>.Instance.Spawn(ProjectCUtil.GetMonsterHitElementEffectName(elementType));
					
					effectObject.transform.position = transform.position + Vector3.back * 100f;
					
					Singleton<IngameResourceManager>.Instance.DespawnByTime(effectObject, 1.0f);
					
					_coll.GetComponent<ShieldObject>().Damage();
					bHit = true;
				}
				else if(_coll.gameObject.tag == "EnemyBullet")
				{
					Bullet enemyBullet = _coll.gameObject.GetComponent<Bullet>();
					
					// Enemy bullets without the destroy-by-bullet flag are passed through without
					// counting as a hit, so no penetration is used up.
					if (enemyBullet.IsDestoryByBullet())
					{
						enemyBullet.DestroyByBullet();
						
						Transform effectObject = Singleton<IngameResourceManager>.Instance.Spawn(ProjectCUtil.GetBulletHitElementEffectName(enemyBullet.ElementType));
						
						effectObject.transform.position = transform.position + Vector3.back * 100f;
						
						Singleton<IngameResourceManager>.Instance.DespawnByTime(effectObject, 1.0f);
						
						bHit = true;
						bHitOtherBullet = true;
					}
					
				}
				
				
				
				// Penetration trace: starting at 2, the first hit leaves 1, the second leaves 0,
				// and the third destroys the bullet. Shooting down a bullet that brings the count
				// to 0 raises it back to 1, so a bullet that starts with penetration keeps passing
				// through enemy bullets.
				if (bHit)
				{	
					if (isPenetration <= 0)
					{
						DestroyBullet();
					}else
					{
						--isPenetration;
						if (bHitOtherBullet)
						{
							if (isPenetration == 0)
							{
								isPenetration = 1;
							}
						}
						
						// The flag stops a second Invoke from being queued while one is pending;
						// ColliderOnOffByFrame clears it. Turning the collider off and on again
						// lets a target that still overlaps raise a new trigger enter.
						if(bReservedColliderEnable == false)
						{
							bReservedColliderEnable = true;
							Invoke("EnableCollider", isPenetrationTime);
						}
					}
					
					BulletParicle();
				}
			}
		} 
		else 
		{
			// Enemy bullets react only to the guide line, which counts as reaching the player.
			if(_coll.gameObject.tag == "GuideLine")
			{
				AttackPlayer(_coll);
			}
		}
		
		// The window edge despawns any bullet directly, skipping the destroy skill.
		if (_coll.gameObject.tag == "WindowLine")
		{
			DestroySelf();
		}
		
		
	}
	
	public void OnTriggerEnter(Collider _coll)
	{
		CollisionProcess(_coll);
	}
	
	/// <summary>
	/// Stored target, read by ie_BulletType3.
	/// </summary>
	public void TargetObject(GameObject go)
	{
		targetEnemy = go;
	}
	
	/// <summary>
	/// Runs through Invoke by name; skipped if the bullet has already been despawned by the time
	/// the delay ends.
	/// </summary>
	private void EnableCollider()
	{
		if (gameObject.activeSelf)
		{
			StartCoroutine(ColliderOnOffByFrame());	
		}
	}
	
	/// <summary>
	/// The collider stays off across two end-of-frame waits before it is turned back on.
	/// </summary>
	private IEnumerator ColliderOnOffByFrame()
	{
		collider.enabled = false;
		
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		collider.enabled = true;
		bReservedColliderEnable = false;
	}
	
	/// <summary>
	/// Used as the HOTween OnComplete target by name and at the end of each MoveBullet path; it
	/// fires the destroy skill first, while the bullet's position is still valid.
	/// </summary>
	protected void DestroyBullet()
	{
		if (destroySkillIndex != 0)
		{
			InitDestroySkillBullet();
		}
		
		DestroySelf();
	}
	
	/// <summary>
	/// Zeroes the trail so it does not streak on reuse, then kills tweens keyed by both the object
	/// and the transform, and stops every coroutine, including the one that may have called this.
	/// The activeSelf check keeps several hit paths in one frame from despawning the bullet twice.
	/// </summary>
	protected void DestroySelf()
	{
		if (transform.FindChild("GameObject"))
		{
			TrailRenderer trailRenderer = transform.FindChild("GameObject").GetComponent<TrailRenderer>();
			if (trailRenderer != null)
				trailRenderer.time = 0;
		}
		HOTween.Kill(gameObject);
		HOTween.Kill(transform);
		StopAllCoroutines();
		
		if (gameObject.activeSelf)
		{
			Singleton<IngameResourceManager>.Instance.Despawn(transform);
		}
	}

	/// <summary>
	/// Entry point for player bullets that shoot this bullet down; it skips the destroy skill.
	/// </summary>
	public void DestroyByBullet()
	{
		DestroySelf();
	}
	
	private void BulletParicle()
	{
	}
	
	
	/// <summary>
	/// Builds the destroy skill from destroySkillIndex and fires it from the current position. For
	/// player bullets the position, character and boss go in the outer table. For enemy bullets,
	/// isPlayerBullet, enemyIndex and initPosition are added to each skill entry that lacks them.
	/// </summary>
	private void InitDestroySkillBullet()
	{
		if (isPlayerBullet)
		{
			ZZDP_Character equipCharacter = BattleDataController.Instance.EquipCharacters[characterIndex];
			
			ZZDP_Skill skill = new ZZDP_Skill();
			List<ZZData_BulletSkill> skillDataList = ProjectCUtil.GetCharacterSkillDataList(destroySkillIndex);
			skill.CreateSkill((int)elementType, skillDataList);
			
			List<Hashtable> skillViewParam = skill.GetSkillViewParameter();
			
			// An empty or missing skill definition logs an error and fires nothing; the caller
			// still despawns the bullet.
			if (skillViewParam == null || skillViewParam.Count == 0)
			{
				Debug.LogError("skill not found : " + destroySkillIndex);
				return;
			}
			
			Hashtable bulletParam = new Hashtable();
			bulletParam.Add("characterIndex", characterIndex);
			bulletParam.Add("skillList", skillViewParam);
			bulletParam.Add("initPosition", gameObject.transform.position);
			bulletParam.Add("is_active_skill", bActiveSkill);

			
			Enemy curBoss = GameManager.Instance.enemiesManager.GetCurrentBoss();
			
			if (curBoss == null)				
			{
				bulletParam.Add("bossEnemy", -1);
			}
			else
			{
				// Identifies the current boss by the hash code of its data object, with -1 meaning
				// no boss.
				bulletParam.Add("bossEnemy", curBoss.GetEnemyData().GetHashCode());		
			}
			
			float damageRate = 1;
			
			if (ProjectCUtil.IsNormalSkillType(skillType))
			{
				damageRate = equipCharacter.NormalSkill.DamageRate;
			}else
			{
				damageRate = equipCharacter.ActiveSkill.DamageRate;
			}
			
			// Keys are added only when absent, so values that come from the skill data take
			// precedence; skillType alone is overwritten.
			skillViewParam.ForEach(item => {
				if (item.ContainsKey("isPlayerBullet")== false)
				{
					item.Add("isPlayerBullet", true);
				}
				
				item["skillType"] = skillType;
				// 원래 총알에서 이어진 보조탄은 스킬이 무조건 1이여서 스킬타입을 가져오게 한다.
			});	
			
			GameManager.Instance.bulletManager.ShootCharacter(bulletParam);
		}
		else 
		{
			Hashtable bulletParam = new Hashtable();
			
			bulletParam.Add("enemyIndex", enemyIndex);
			bulletParam.Add("power", power);
			
			ZZDP_Skill skill = new ZZDP_Skill();
							
			skill.CreateSkill((int)ElementType, ProjectCUtil.GetSkillDataList(ZZGameDefine.SkillOwner.MONSTER, destroySkillIndex));
			
			List<Hashtable> skillViewParam = skill.GetSkillViewParameter();
			
			if (skillViewParam == null || skillViewParam.Count == 0)
			{
				Debug.LogError("skill not found : " + destroySkillIndex);
				return;
			}
			
			skillViewParam.ForEach(item => {
				if (item.ContainsKey("isPlayerBullet")== false)
				{
					item.Add("isPlayerBullet", false);
				}
				if (item.ContainsKey("enemyIndex")== false)
				{
					item.Add("enemyIndex", enemyIndex);
				}
				if (item.ContainsKey("initPosition")== false)
				{
					item.Add("initPosition", gameObject.transform.position);
				}
				
			});	
			bulletParam.Add("skillList", skillViewParam);
			
			GameManager.Instance.bulletManager.ShootEnemy(bulletParam);
		}
	}
	
	/// <summary>
	/// Waits one interval before the first shot, then fires every moveSkillRepeatTime seconds until
	/// the coroutines are stopped, as DestroySelf does. The player branch builds the skill list
	/// once and reuses it for each shot, so the position-dependent values are set on the outer
	/// table on every loop.
	/// </summary>
	private IEnumerator MoveSkillCorountine()
	{
		yield return new WaitForSeconds(moveSkillRepeatTime);
		if (isPlayerBullet)
		{
			ZZDP_Character dpCharacter = BattleDataController.Instance.EquipCharacters[characterIndex];
			
			ZZDP_Skill secondSkill = new ZZDP_Skill();
			List<ZZData_BulletSkill> skillDataList = ProjectCUtil.GetCharacterSkillDataList(moveSkillIndex);
			secondSkill.CreateSkill((int)elementType, skillDataList);
			
			List<Hashtable> skillViewParam = secondSkill.GetSkillViewParameter();
			
			float damageRate = 1;
			
			if (ProjectCUtil.IsNormalSkillType(skillType))
			{
				damageRate = dpCharacter.NormalSkill.DamageRate;
			}else
			{
				damageRate = dpCharacter.ActiveSkill.DamageRate;
			}
			
			// This loop never exits on its own; it ends only when the coroutine is stopped.
			while (true)
			{
				Hashtable parameter = new Hashtable();
				parameter.Add("characterIndex", characterIndex);
				parameter.Add("skillList", skillViewParam);
				parameter.Add("initPosition", gameObject.transform.position);
				parameter.Add("is_active_skill", bActiveSkill);
				
				
				Enemy curBoss = GameManager.Instance.enemiesManager.GetCurrentBoss();
				
				if (curBoss == null)				
				{
					parameter.Add("bossEnemy", -1);
				}
				else
				{
					parameter.Add("bossEnemy", curBoss.GetEnemyData().GetHashCode());		
				}
				
				
				skillViewParam.ForEach(item => {
					if (item.ContainsKey("isPlayerBullet")== false)
					{
						item.Add("isPlayerBullet", true);
					}
					
					item["skillType"] = skillType;
					// 원래 총알에서 이어진 보조탄은 스킬이 무조건 1이여서 스킬타입을 가져오게 한다.
				});	
				
				GameManager.Instance.bulletManager.ShootCharacter(parameter);
				yield return new WaitForSeconds(moveSkillRepeatTime);				
			}
		}
		else 
		{
			// The enemy branch rebuilds the skill on every loop, so each shot gets fresh entries
			// holding the current position.
			while (true)
			{
				Hashtable skillParameter = new Hashtable();
				skillParameter.Add("enemyIndex", enemyIndex);
				skillParameter.Add("power", power);
				
				ZZDP_Skill skill = new ZZDP_Skill();
				skill.CreateSkill((int)ElementType, ProjectCUtil.GetSkillDataList(ZZGameDefine.SkillOwner.MONSTER, moveSkillIndex));
				
				List<Hashtable> skillViewParam = skill.GetSkillViewParameter();
				
				skillViewParam.ForEach(item => {
					if (item.ContainsKey("isPlayerBullet")== false)
					{
						item.Add("isPlayerBullet", false);
					}
					if (item.ContainsKey("enemyIndex")== false)
					{
						item.Add("enemyIndex", enemyIndex);
					}
					if (item.ContainsKey("initPosition")== false)
					{
						item.Add("initPosition", gameObject.transform.position);
					}
				});	
				
				skillParameter.Add("skillList", skillViewParam);
				GameManager.Instance.bulletManager.ShootEnemy(skillParameter);
				yield return new WaitForSeconds(moveSkillRepeatTime);	
			}
		}
	}
	
	/// <summary>
	/// Stays -1 for player bullets; enemy bullets take it from "enemyIndex" and pass it to their
	/// skill bullets.
	/// </summary>
	protected int enemyIndex = -1;
	protected ZZGameDefine.EnemyType enemyType;
	
	protected bool bActiveSkill = false;

	/// <summary>
	/// Tween parameters for the current homing leg; MoveBulletAssist replaces them for each
	/// retarget.
	/// </summary>
	protected TweenParms param;

	private GameObject targetEnemy;
	/// <summary>
	/// Kept so Update can stop the movement coroutine when the quiz category starts.
	/// </summary>
	private IEnumerator ie_MoveBullet;
	
	/// <summary>
	/// Called by the spawner after the pool spawn; all per-shot configuration arrives through this
	/// table.
	/// </summary>
	public virtual void InitBullet(Hashtable _parameter)
	{
		ie_MoveBullet = MoveBullet(_parameter);
		StartCoroutine(ie_MoveBullet);
	}
	
	protected bool bReservedColliderEnable = false;
	
	//해밍 체크
	protected int hommingCount = 0;

	/// <summary>
	/// Reads a fixed set of required keys with unboxing casts, so each value must be boxed as
	/// exactly the cast type; an int stored under a float key, for example, throws. Optional keys
	/// are checked with ContainsKey first. After setup it either runs a homing tween or a straight,
	/// timed move, then destroys the bullet.
	/// </summary>
	protected virtual IEnumerator MoveBullet(Hashtable _parameter)
	{
		hommingCount = 0;	
		float life = (float)_parameter["life"];
		float accel = (float)_parameter["accel"];
		velocity = (float)_parameter["velocity"];
		accelValueMax = (float)_parameter["limitVel"];
		
		isPenetrationTime = (float)_parameter["penetrationTime"];
		targetMode = (ZZGameDefine.BULLET_TARGET_MODE)((int)_parameter["targetMode"]);	
		isPlayerBullet = (bool)_parameter["isPlayerBullet"];		
		
		isPenetration = (int)_parameter["penetration"];
		power = (int)_parameter["power"];
		bulletType = (ZZGameDefine.BulletType)((int)_parameter["bulletType"]);
		elementType = (ZZGameDefine.ElementType)((int)_parameter["elementType"]);
		
		destroyEffect = (string)_parameter["destroyEffect"];

		destroySkillIndex = (int)_parameter["destroySkillIndex"];
		
		float collisionDelay = (float)_parameter["collisionDelay"];
		
		// A positive collisionDelay spawns the bullet without a collider for that many seconds; it
		// also makes a homing bullet end at its first target instead of retargeting.
		if (collisionDelay > 0)
		{
			collider.enabled = false;
			Invoke("InvokeColliderEnable", collisionDelay);
		}
		destroyByBullet = _parameter.ContainsKey("destroyByBullet") ? ((int)_parameter["destroyByBullet"] == 1 ? true : false) : false ;
		
		if (isPlayerBullet == true)
		{			
			skillType = (int)_parameter["skillType"];
		}
		else
		{
			enemyIndex = (int)_parameter["enemyIndex"];
			enemyType = (ZZGameDefine.EnemyType)(int)_parameter["enemyType"];
			// Enemy bullets take their scale from the table, then pulse endlessly between that
			// scale and 1.25 times it, with each half-cycle lasting 0.2 s; DestroySelf and
			// OnDespawned kill the pulse.
			float bulletPrefabScale = (float)_parameter["prefabScale"];
			transform.localScale = new Vector3(bulletPrefabScale, bulletPrefabScale, 1);
			HOTween.To(transform, 0.2f, new TweenParms().Prop("localScale", transform.localScale * 1.25f)
			           .Ease(EaseType.Linear).Loops(-1, LoopType.Yoyo));
		}
		
		if(_parameter.ContainsKey("is_active_skill"))
		{
			bActiveSkill = (bool)_parameter["is_active_skill"];
		}
		
		if (_parameter.ContainsKey("characterIndex"))
		{			
			characterIndex = (int)_parameter["characterIndex"];
		}
		
		if (_parameter.ContainsKey("criticalRate"))
		{			
			criticalRate = (float)_parameter["criticalRate"];
		}
		
		if (_parameter.ContainsKey("tanProperty"))
		{
			tanProperty = (int)_parameter["tanProperty"];
		}
				
		Vector2 posEnd = Vector2.zero;
		
		if (isPlayerBullet) 
		{
			StartCoroutine(RotationBullet((float)_parameter["rotationAngle"], (float)_parameter["rotationSpeed"]));
		}
		
		if (_parameter.ContainsKey("posEnd"))
		{
			posEnd = (Vector2)_parameter["posEnd"];
		}
		
		// The repeating secondary skill needs both a positive index and a positive repeat time;
		// with an index but a zero time, only the flag is set.
		if((int)_parameter["moveSkillIndex"] > 0)
		{
			secondSkillEnable = true;
			moveSkillIndex = (int)_parameter["moveSkillIndex"];
			
			moveSkillRepeatTime = (float)_parameter["moveSkillRepeatTime"];
			
			if (moveSkillRepeatTime > 0)
			{
				StartCoroutine(MoveSkillCorountine());
			}
			
		}else
		{	
			secondSkillEnable = false;
		}
		
		if (_parameter.ContainsKey("lastbullet"))
		{
			if ((bool)_parameter["lastbullet"])
			{
				// Every child of the parent must carry a Bullet, because each one is flagged to
				// release the whole group at once.
				for (int i = 0; i < transform.parent.childCount; ++i)
				{
					transform.parent.GetChild(i).GetComponent<Bullet>().lastBullet = true;
				}
			}
			// Bullets wait here until flagged, yielding one frame at a time; the quiz flag ends
			// the wait and the coroutine without moving the bullet.
			while (!lastBullet)
			{
				yield return null;
				if (GameManager.Instance.bQuizCategoryEnable == true)
				{					
					yield break;
				}
			}
		}
		
		// Homing path: start, a midpoint halfway along the line shifted sideways by up to
		// HomingBulletCurveRange, then the end. Duration is distance divided by velocity, so a
		// 400-unit leg at velocity 800 takes 0.5 s.
		if (bulletType == ZZGameDefine.BulletType.HOMMING)
		{
			Vector3 startPosition = transform.position;			
			Vector3 endPosition = (Vector3)_parameter["targetPosition"];
			
			
			
			// A nonzero posEnd overrides targetPosition; a posEnd of exactly (0,0) is treated as
			// absent.
			if (posEnd != Vector2.zero)
			{
				endPosition = new Vector3(posEnd.x, posEnd.y, transform.position.z);
			}
			
			float distance = Vector3.Distance(endPosition, startPosition);
			Vector3 midPosition = (endPosition - startPosition).normalized * distance * 0.5f + startPosition;
			midPosition += Vector3.right * Random.Range(-ZZGameDefine.HomingBulletCurveRange, ZZGameDefine.HomingBulletCurveRange);
			Vector3[] positions = new Vector3[]{startPosition, midPosition, endPosition};
			float duration = distance / velocity;									

			List<float> valueList = new List<float>();
			valueList.Add(velocity);
			
			
				Transform bulletSprite = transform.FindChild("Sprite - Bullet");
				if (bulletSprite != null)
				{
					bulletSprite.localEulerAngles = new Vector3(0, 0, -90);					
				}
			
			valueList.Add(life);
			// The sign of accel only chooses the easing curve. With the collider still disabled
			// the bullet is destroyed at the end of the path; otherwise MoveBulletAssist picks a
			// new target.
			if (!gameObject.collider.enabled)
			{
				if (accel > 0)
				{
					param = new TweenParms().Prop("position", new PlugVector3Path(positions, false, PathType.Curved).OrientToPath().Is2D(true))
					.Ease(EaseType.EaseInCubic).OnComplete(gameObject, "DestroyBullet");
					
				}
				else if (accel < 0)
				{
					param = new TweenParms().Prop("position", new PlugVector3Path(positions, false, PathType.Curved).OrientToPath().Is2D(true))
					.Ease(EaseType.EaseOutCubic).OnComplete(gameObject, "DestroyBullet");
				}
				else
				{
					param = new TweenParms().Prop("position", new PlugVector3Path(positions, false, PathType.Curved).OrientToPath().Is2D(true))
					.Ease(EaseType.Linear).OnComplete(gameObject, "DestroyBullet");
				}
			}
			else
			{
				if (accel > 0)
				{
					param = new TweenParms().Prop("position", new PlugVector3Path(positions, false, PathType.Curved).OrientToPath().Is2D(true))
					.Ease(EaseType.EaseInCubic).OnComplete(gameObject, "MoveBulletAssist", EaseType.EaseInCubic);
					
				}
				else if (accel < 0)
				{
					param = new TweenParms().Prop("position", new PlugVector3Path(positions, false, PathType.Curved).OrientToPath().Is2D(true))
					.Ease(EaseType.EaseOutCubic).OnComplete(gameObject, "MoveBulletAssist", EaseType.EaseInCubic);
				}
				else
				{
					param = new TweenParms().Prop("position", new PlugVector3Path(positions, false, PathType.Curved).OrientToPath().Is2D(true))
					.Ease(EaseType.Linear).OnComplete(gameObject, "MoveBulletAssist", EaseType.Linear);
				}
			}
			
			
			
			HOTween.To(transform, duration, param);
		}else
		{
			float distance = 0;
			float duration = 0;
			Vector3 targetPos = Vector3.zero;
			
			//angle 각도로 발사 속도는 원래속도로
			float angle = (float)_parameter["angle"];
			
			if (posEnd != Vector2.zero)
			{
				targetPos = new Vector3(posEnd.x, posEnd.y, transform.position.z);
				distance = Vector3.Distance(targetPos, transform.position);
				duration = distance / velocity;
				
				// A nonzero angle only switches modes. The bullet faces the target plus a spread
				// of 5 times an int from -6 to 5, that is -30 to +25 degrees, then flies straight
				// for its lifetime.
				if (angle != 0)	//앵글이 셋팅 
				{
					float angleIndex = ContAngle(transform.position, targetPos);
					
					transform.eulerAngles = new Vector3(0, 0, angleIndex + 5 * Random.Range(-6,6)); 
					
					yield return StartCoroutine(TanStraightLineMove(life, accel, velocity));
					
					DestroyBullet();
				}
				else
				{
					// The tween only moves the bullet toward posEnd; the bullet is destroyed after
					// life seconds, whether or not the tween has finished.
					HOTween.To(transform, duration, new TweenParms().Prop("position", targetPos));
					yield return StartCoroutine(LifeCalcurator(life));
					
					DestroyBullet();
				}
				yield break;
			}
			
			// With no posEnd, the bullet flies straight along its current facing until its life
			// runs out.
			yield return StartCoroutine(TanStraightLineMove(life, accel, velocity));
			
			DestroyBullet();
		}
	}
	
	private void InvokeColliderEnable()
	{
		collider.enabled = true;
	}
	
	private IEnumerator ie_BulletType3()
	{
		while (true)
		{
			Vector3 bulletF = (targetEnemy.transform.position - transform.position).normalized;
			transform.Translate(bulletF * 10f);
			yield return null;
		}
	}
	
	/// <summary>
	/// Counts scaled frame time, so the lifetime does not advance while Time.timeScale is 0.
	/// </summary>
	private IEnumerator LifeCalcurator(float life)
	{
		float time = 0;
		
		while (time < life)
		{
			time += Time.deltaTime;
			
			yield return null;
		}
	}
	
	/// <summary>
	/// Uses local copies of life and velocity. Example: velocity 500, accel 200, limit 800 gives
	/// 700 after 1 s and reaches the cap at 1.5 s. With accel -200 and limit 300, the limit works
	/// as a minimum speed. Player bullets move along their up axis and enemy bullets against it.
	/// </summary>
	private IEnumerator TanStraightLineMove(float life, float accel, float velocity)
	{
		while (life > 0)
		{
			life -= Time.deltaTime;
			
			if (accel > 0) 
			{
				velocity += accel * Time.deltaTime;
				if (velocity > accelValueMax) 
				{
					velocity = accelValueMax;
				}
			}
			else if (accel < 0)
			{
				velocity += accel * Time.deltaTime;
				if (velocity < accelValueMax) 
				{
					velocity = accelValueMax;
				}
			}
			if (isPlayerBullet) {
				if (Time.timeScale > 0f)
				transform.localPosition += transform.up * (Time.deltaTime * velocity);
			} else {
				if (Time.timeScale > 0f)
				transform.localPosition -= transform.up * (Time.deltaTime * velocity);
			}
				
			
			yield return null;
		}
		
		yield return null;
	}
	
	/// <summary>
	/// Swings the first child back and forth, with a per-frame step fixed from the frame time when
	/// the coroutine starts; a zero angle or speed disables it.
	/// </summary>
	private IEnumerator RotationBullet(float angle, float speed)
	{
		//회전 없음
		if (angle == 0 || speed == 0)
		{
			yield break;
		}

		Transform target = transform.GetChild(0);
		var rotateVec = new Vector3(0f, 0f, -(angle * Time.deltaTime) / speed);
		
		while (gameObject != null)
		{	
			while(target.rotation.z > angle)
			{
				target.eulerAngles -= rotateVec;
				yield return null;
			}
			
			while(target.rotation.z < angle)
			{
				target.eulerAngles += rotateVec;
				yield return null;
			}

			yield return null;
		}
	}
	
	/// <summary>
	/// HOTween calls this by name when a homing leg completes. The first three calls retarget to
	/// the nearest enemy on a curve with 0.3 times the usual sideways offset, each leg lasting at
	/// least 0.1 s. After that, or when no enemy exists, the bullet flies for 3 s to a random point
	/// high on screen and is destroyed.
	/// </summary>
	public void MoveBulletAssist(EaseType type)
	{
		if (bulletType == ZZGameDefine.BulletType.HOMMING)
		{	
			hommingCount++;
			Debug.Log("homming count" + hommingCount);
			Vector3 startPosition = transform.position;
			
			// hommingCount is incremented before this check, so the calls counted 1 to 3 retarget
			// and the fourth goes to the exit branch.
			if (ProjectCUtil.GetNearestEnemyPosition(transform.position, GameManager.Instance.enemiesManager) != null
			    &&
				hommingCount <= 3)
			{
				Vector3 endPosition = ProjectCUtil.GetNearestEnemyPosition(transform.position, GameManager.Instance.enemiesManager).GetCenterPosition();
				
				float distance = Vector3.Distance(endPosition, startPosition);
				Vector3 midPosition = (endPosition - startPosition).normalized * distance * 0.5f + startPosition;
				midPosition += Vector3.right * Random.Range(-ZZGameDefine.HomingBulletCurveRange * 0.3f, ZZGameDefine.HomingBulletCurveRange * 0.3f );
				Vector3[] positions = new Vector3[]{startPosition, midPosition, endPosition};
				float duration = distance / velocity;
				duration = Mathf.Max(duration, 0.1f);
				
				param = new TweenParms().Prop("position", new PlugVector3Path(positions, false, PathType.Curved).OrientToPath().Is2D(true))
					.Ease(EaseType.EaseInCubic).OnComplete(gameObject, "MoveBulletAssist", EaseType.EaseOutExpo);
				
				HOTween.To(transform, duration, param);
				
			}else
			{
				// The int Random.Range excludes its upper bound, so x falls in -600..599, narrowed
				// to -100..99 once retargeting is used up.
				Vector3 closerdDestPosition = new Vector3(Random.Range(-600, 600), Random.Range(700, 900), transform.position.z);
				if (hommingCount > 3)
				{
					closerdDestPosition = new Vector3(Random.Range(-100, 100), Random.Range(700, 900), transform.position.z);
				}
				Vector3[] positions = new Vector3[]{transform.position, closerdDestPosition, closerdDestPosition};
				
				HOTween.To(transform, 3f, new TweenParms().Prop("position", new PlugVector3Path(positions, false, PathType.Curved).OrientToPath().Is2D(true))
				           .Ease(EaseType.Linear).OnComplete(gameObject, "DestroyBullet"));
				
			}
		}else
		{
			// Non-homing bullets that reach this point take the same 3-second exit path.
			Vector3 closerdDestPosition = new Vector3(Random.Range(-600, 600), Random.Range(700, 900), transform.position.z);
			Vector3[] positions = new Vector3[]{transform.position, closerdDestPosition, closerdDestPosition};
			
			HOTween.To(transform, 3f, new TweenParms().Prop("position", new PlugVector3Path(positions, false, PathType.Curved).OrientToPath().Is2D(true))
			           .Ease(EaseType.Linear).OnComplete(gameObject, "DestroyBullet"));
		}
	}
	
	private IEnumerator ChangeColliderEnable(float colliderTime)
	{
		yield return new WaitForSeconds(colliderTime);
		
		gameObject.collider.enabled = true;
	}
	
	/// <summary>
	/// Unity calls this when no camera renders the bullet; non-homing bullets despawn there, while
	/// homing bullets may curve off screen and come back.
	/// </summary>
	public void OnBecameInvisible()
	{
		if (bulletType != ZZGameDefine.BulletType.HOMMING)
		{
			DestroySelf();
		}
		
	}
	
	/// <summary>
	/// This is angle right
	/// </summary>
	/// <returns>The angle.</returns>
	/// <param name="fwd">Fwd.</param>
	/// <param name="targetDir">Target dir.</param>
	public float ContAngle(Vector3 fwd, Vector3 targetDir)
	{
		// Vector3.Angle gives an unsigned 0..180 value; when AngleDir reports -1 it becomes 360
		// minus that value, so 90 turns into 270.
		float angle = Vector3.Angle(fwd, targetDir);  
		
		if (AngleDir(fwd, targetDir, Vector3.up) == -1)
		{
			angle = 360.0f - angle; 
			// Only an angle near zero exceeds this threshold after subtraction, and it wraps back
			// to near 0.
			if (angle > 359.9999f) 
			{
				angle -= 360.0f;
			}
			return angle;
		}
		else
		{
			return angle;
		}
	}
	
	public int AngleDir(Vector3 fwd, Vector3 targetDir, Vector3 up)
	{
		// The sign of (fwd × targetDir) · up gives 1 or -1 for each side, and 0 when the cross
		// product is zero or perpendicular to up.
		Vector3 perp = Vector3.Cross(fwd, targetDir);
		float dir = Vector3.Dot(perp, up);
		
		if(dir > 0.0)
		{
			return 1;
		} else if (dir < 0.0) 
		{
			return -1;
		} else 
		{
			return 0;
		}
	}
}
