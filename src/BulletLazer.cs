/*
 * A laser bullet that reads its settings from a Hashtable and then runs one of three beam routines
 * chosen by lazerType: one that swings toward a target, one that moves along world y, and one that
 * tracks a target's x. Each routine widens the beam's x scale from 0 over FADE_TIME, runs for
 * lifeTime, narrows the beam back and removes the bullet while a looping laser sound plays. Hits
 * arrive through CollisionProcess, which acts by tag and then briefly cycles the beam's collider
 * so targets still in the beam are hit again every isPenetrationTime.
 */
using System.Collections;
using static ZZGameDefine;
using UnityEngine;

public class BulletLazer : Bullet
{
	public enum LazerType 
	{
		ROTATE,
		HORIZON,
		VERTICAL
	}
	public LazerType lazerType = LazerType.ROTATE;
	public Transform lazerTransform;
	/// <summary>
	/// Length of the grow, swing-back and shrink phases; the lerps use time * 2, so t runs from 0
	/// to 1 over these 0.5 seconds.
	/// </summary>
	const float FADE_TIME = 0.5f;
	float lifeTime;
	float accel;

	public override void InitBullet( Hashtable _parameter )
	{
		base.InitBullet( _parameter );
	}

	protected override IEnumerator MoveBullet(Hashtable _parameter)
	{
		transform.localEulerAngles = Vector3.zero;

		// Required keys are unboxed directly, so a missing key or a value boxed as another type
		// throws; enum keys must hold boxed ints.
		lifeTime = (float)_parameter["life"];
		accel = (float)_parameter["accel"];
		velocity = (float)_parameter["velocity"];
		accelValueMax = (float)_parameter["limitVel"];
		isPenetrationTime = (float)_parameter["penetrationTime"];
		isPlayerBullet = (bool)_parameter["isPlayerBullet"];
		isPenetration = (int)_parameter["penetration"];
		power = (int)_parameter["power"];
		bulletType = (BulletType)(int)_parameter["bulletType"];
		elementType = (ElementType)(int)_parameter["elementType"];
		targetMode = (BULLET_TARGET_MODE)(int)_parameter["targetMode"];
		destroyEffect = (string)_parameter["destroyEffect"];
		float collisionDelay = (float)_parameter["collisionDelay"];
		if(collisionDelay > 0.0f)
		{
			// The collider stays off until InvokeColliderEnable runs by name after collisionDelay
			// seconds.
			collider.enabled = false;
			Invoke("InvokeColliderEnable", collisionDelay);
		}
		
		if( _parameter.ContainsKey("destroyByBullet") )
		{
			// Only the value 1 counts as true; an absent key also resets the flag to false, so a
			// pooled bullet does not keep an older value.
			destroyByBullet = (int)_parameter["destroyByBullet"] == 1 ? true : false;
		}
		else 
		{
			destroyByBullet = false;
		}
		
		if( isPlayerBullet )
			skillType = (int)_parameter["skillType"];

		// Optional keys left out keep whatever value the field already held.
		if( _parameter.ContainsKey("characterIndex") )
		{
			characterIndex = (int)_parameter["characterIndex"];
		}
		
		if( _parameter.ContainsKey("criticalRate") )
		{
			criticalRate = (float)_parameter["criticalRate"];
		}
		
		if( _parameter.ContainsKey("tanProperty") )
		{
			tanProperty = (int)_parameter["tanProperty"];
		}

		// The beam routine runs as its own coroutine, so this move coroutine finishes after one
		// frame while the beam keeps going.
		switch(lazerType)
		{
		case LazerType.ROTATE:
			StartCoroutine(RotateLazer());
			break;
		case LazerType.HORIZON:
			StartCoroutine(HorizonLazer());
			break;
		case LazerType.VERTICAL:
			StartCoroutine(VerticalLazer());
			break;
		}
		yield return null;
	}

	IEnumerator RotateLazer()
	{
		Vector3 scale = lazerTransform.transform.localScale;
		scale.x = 0;
		lazerTransform.localScale = scale;
		lazerTransform.transform.localEulerAngles = Vector3.zero;

		float time = 0;
		Singleton<SoundManager>.Instance.PlayEffectLoop("Ingame/laser");
		float targetXScale = 2;

		while(time < FADE_TIME)
		{
			// At time 0.25, Lerp(0, 2, 0.5) gives 1. The scale is set before time advances, so the
			// final width can be slightly under 2; the shrink phase starts from whatever width was
			// reached.
			scale.x = Mathf.Lerp(0, targetXScale, time * 2);
			lazerTransform.transform.localScale = scale;
			time += Time.deltaTime;
			yield return null;
		}
		time = 0;

		while(time < lifeTime)
		{
			time += Time.deltaTime;

			Enemy target = GetEnemyByTargetMode();

			VelocityCalcuratePerFrame();
			if(target != null)
			{
                Vector3 direction = (target.GetCenterPosition() - transform.position).normalized;
				float angle = ContAngle(Vector3.up, direction);

				// Flips the measured angle when the target lies to the right, giving a rotation
				// for that side.
				if(target.GetCenterPosition().x > transform.position.x)
				{
					angle = 360f - angle;
				}

				float currentLzaerEulerAngleZ = lazerTransform.transform.eulerAngles.z;
				//ogrinal eulerAngleZ is minus value
				if(currentLzaerEulerAngleZ > 180f)
				{
					currentLzaerEulerAngleZ = currentLzaerEulerAngleZ - 360f;
				}
				// Both angles are mapped into the -180 to 180 range so the lerp takes the short
				// way: a current 350 becomes -10, and lerping toward 10 passes through 0 instead
				// of sweeping back through 340 degrees.
				if(angle > 180f)
				{
					angle = angle - 360f;
				}

				// Closes a fixed fraction of the gap each frame; at 60 fps that is about 3
				// percent, giving an eased swing rather than a snap.
				angle = Mathf.Lerp(currentLzaerEulerAngleZ, angle, Time.deltaTime * 2);
				lazerTransform.transform.eulerAngles = new Vector3(0, 0, angle);
			}
			else
			{
				float currentLzaerEulerAngleZ = lazerTransform.transform.eulerAngles.z;
				//ogrinal eulerAngleZ is minus value
				if(currentLzaerEulerAngleZ > 180f)
				{
					currentLzaerEulerAngleZ = currentLzaerEulerAngleZ - 360f;
				}
				// With no target the beam drifts back toward 0 degrees; with velocity 200 and a
				// 0.016 second frame the factor is 0.016.
				lazerTransform.transform.eulerAngles = new Vector3(0, 0, Mathf.Lerp(currentLzaerEulerAngleZ, 0, Time.deltaTime * velocity * 0.005f));
			}
			yield return null;
		}

		time = 0;
		while(time < FADE_TIME)
		{
			time += Time.deltaTime;
			float currentLzaerEulerAngleZ = lazerTransform.transform.eulerAngles.z;
			//ogrinal eulerAngleZ is minus value
			if(currentLzaerEulerAngleZ > 180f)
			{
				currentLzaerEulerAngleZ = currentLzaerEulerAngleZ - 360f;
			}
			// After lifeTime the beam swings back toward 0 degrees at a faster factor before it
			// shrinks.
			lazerTransform.transform.eulerAngles = new Vector3(0, 0, Mathf.Lerp(currentLzaerEulerAngleZ, 0, Time.deltaTime * 5));
			yield return null;
		}

		time = 0;
		float currentXScale = scale.x;
		while(time < FADE_TIME)
		{
			time += Time.deltaTime;
			scale.x = Mathf.Lerp(currentXScale, 0, time * 2);
			lazerTransform.transform.localScale = scale;
			yield return null;
		}
		Singleton<SoundManager>.Instance.StopEffectLoop("Ingame/laser");
		DestroySelf();
	}

	IEnumerator HorizonLazer()
	{
		lazerTransform.localPosition = new Vector3(lazerTransform.localPosition.x, 0, 0);
		Vector3 scale = lazerTransform.localScale;
		scale.x = 0;
		lazerTransform.localScale = scale;
		
		float time = 0;
		Singleton<SoundManager>.Instance.PlayEffectLoop("Ingame/laser");
		float targetXScale = 2;
		
		while(time < FADE_TIME)
		{
			scale.x = Mathf.Lerp(0, targetXScale, time * 2);
			lazerTransform.transform.localScale = scale;
			time += Time.deltaTime;
			yield return null;
		}
		time = 0;
		
		// The beam stops early once its world y leaves the range -680 to 680, even if lifeTime has
		// not run out.
		while(time < lifeTime && lazerTransform.position.y < 680f && lazerTransform.position.y > -680f)
		{
			time += Time.deltaTime;
			VelocityCalcuratePerFrame();
			lazerTransform.position += Vector3.up * (Time.deltaTime * velocity);
			yield return null;
		}
		
		time = 0;
		float currentXScale = scale.x;
		while(time < FADE_TIME)
		{
			time += Time.deltaTime;
			scale.x = Mathf.Lerp(currentXScale, 0, time * 2);
			lazerTransform.transform.localScale = scale;
			yield return null;
		}	
		Singleton<SoundManager>.Instance.StopEffectLoop("Ingame/laser");
		DestroyBullet();
	}

	void VelocityCalcuratePerFrame()
	{
		// Positive accel raises velocity up to accelValueMax as a ceiling, negative accel lowers
		// it down to accelValueMax as a floor, and zero leaves it unchanged. Example: velocity
		// 100, accel 50, limit 120, a 0.5 second frame gives 125, which is clamped to 120.
		if(accel > 0)
		{
			velocity = velocity + accel * Time.deltaTime;
			if(velocity > accelValueMax)
				velocity = accelValueMax;
		}
		else if(accel < 0)
		{
			velocity = velocity + accel * Time.deltaTime;
			if(velocity < accelValueMax)
				velocity = accelValueMax;
		}
	}
	
	IEnumerator VerticalLazer()
	{
		lazerTransform.localPosition = new Vector3(0, lazerTransform.localPosition.y, 0);
		Vector3 scale = lazerTransform.localScale;
		scale.x = 0;
		lazerTransform.localScale = scale;
		
		float time = 0;
		// Overrides the passed velocity, so the tracking factor below is Time.deltaTime * 2.5.
		velocity = 500.0f;
		Singleton<SoundManager>.Instance.PlayEffectLoop("Ingame/laser");
		float targetXScale = 2;
		
		while(time < FADE_TIME)
		{
			scale.x = Mathf.Lerp(0, targetXScale, time * 2);
			lazerTransform.transform.localScale = scale;
			time += Time.deltaTime;
			yield return null;
		}
		time = 0;
		
		while(time < lifeTime)
		{
			time += Time.deltaTime;
			Enemy target = GetEnemyByTargetMode();
			
			if(target != null)
			{
				// Only x follows the target; y and z keep the beam's own position.
				float posx = Mathf.Lerp(lazerTransform.position.x, target.GetCenterPosition().x, Time.deltaTime * velocity * 0.005f);
				lazerTransform.position = new Vector3(posx, lazerTransform.position.y, lazerTransform.position.z);
			}
			yield return null;
		}
		
		time = 0;
		float currentXScale = scale.x;
		while(time < FADE_TIME)
		{
			time += Time.deltaTime;
			scale.x = Mathf.Lerp(currentXScale, 0, time * 2);
			lazerTransform.transform.localScale = scale;
			yield return null;
		}	
		DestroySelf();
	}
	
	#region replaced And functions with code
	protected override void OnDespawned()
	{
		// Stops the loop even when the bullet is despawned before a beam routine reaches its own
		// stop call.
		Singleton<SoundManager>.Instance.StopEffectLoop("Ingame/laser");
		base.OnDespawned ();
	}

	Enemy GetEnemyByTargetMode()
	{
		Enemy result = null;
		switch(targetMode)
		{
		// Boss targeting falls back to the nearest enemy when no boss is present; any mode not
		// matched here returns null.
		case ZZGameDefine.BULLET_TARGET_MODE.BOSS:
			result = Singleton<GameManager>.Instance.enemiesManager.GetCurrentBoss();
			if(result == null)
			{
				result = Singleton<GameManager>.Instance.enemiesManager.GetNearestEnemyPosition();
			}
            break;
		case ZZGameDefine.BULLET_TARGET_MODE.NEAREST_ENEMY:
			result = Singleton<GameManager>.Instance.enemiesManager.GetNearestEnemyPosition();
			break;
		case ZZGameDefine.BULLET_TARGET_MODE.NONE_TARGETING:
			result = null;
			break;
		}

		return result;
	}

	protected override void CollisionProcess(Collider _coll)
	{
		if(_coll.gameObject.tag == "Enemy")
		{
			AttackEnemy(_coll, true);
		}
		else if(_coll.gameObject.tag == "Shield")
		{
			// Hit effects are placed 100 units along negative z from the hit object and are
			// returned to the pool after one second.
			Transform effect = Singleton<IngameResourceManager>.Instance.Spawn(ProjectCUtil.GetMonsterHitElementEffectName(elementType));
			effect.transform.position = _coll.transform.position + (Vector3.back * 100);
			Singleton<IngameResourceManager>.Instance.DespawnByTime(effect, 1.0f);
			_coll.GetComponent<ShieldObject>().Damage();
		}
		else if(_coll.gameObject.tag == "EnemyBullet")
		{
			Bullet enemyBullet = _coll.gameObject.GetComponent<Bullet>();
			if(enemyBullet.IsDestoryByBullet())
			{
				enemyBullet.DestroyByBullet();
				Transform effect = Singleton<IngameResourceManager>.Instance.Spawn(ProjectCUtil.GetBulletHitElementEffectName(enemyBullet.ElementType));
				effect.transform.position = _coll.transform.position + (Vector3.back * 100);
				Singleton<IngameResourceManager>.Instance.DespawnByTime(effect, 1.0f);
			}
		}

		// The flag keeps repeated hits during the wait from stacking more Invoke calls; it is
		// cleared only once the collider is back on.
		if(!bReservedColliderEnable)
		{
			bReservedColliderEnable = true;
			Invoke("EnableCollider", isPenetrationTime);	
		}
	}

	void EnableCollider()
	{
		// StartCoroutine cannot start on an inactive object, so a bullet despawned during the wait
		// skips the cycle.
		if(gameObject.activeSelf)
			StartCoroutine(ColliderOnOffByFrame());
	}

	IEnumerator ColliderOnOffByFrame()
	{
		// Turning the beam's collider off for two end-of-frame waits and back on lets targets
		// still inside the beam register a fresh trigger entry, so penetration hits repeat every
		// isPenetrationTime.
		lazerTransform.gameObject.collider.enabled = false;
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		lazerTransform.gameObject.collider.enabled = true;
		bReservedColliderEnable = false;
	}

	#endregion
}
