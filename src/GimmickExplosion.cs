/*
 * A pooled explosion hazard that waits DelayColliderTime, shakes the root, and then keeps its
 * trigger active for one second to damage enemies. It is despawned AutoDestroyTime after that
 * delay, which is 5.5 s after spawning with the defaults. Child audio sources are muted when sound
 * effects are muted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;

public class GimmickExplosion : MonoBehaviour {

	public float DamageRate = 1.0f;
	public float DelayColliderTime = 0.5f;
	public float AutoDestroyTime = 5.0f;

	public float shakePower = 0.1f;

	void OnSpawned()
	{
		// Keeps the explosion harmless until the delay has passed.
		collider.enabled = false;
		
		if( Singleton<UserinfoManager>.Instance.SE_MUTE == true )
		{
			for( int i = 0; i < transform.childCount; i++ )
			{
				AudioSource audioSource = transform.GetChild(i).GetComponent<AudioSource>();
				if( audioSource != null )
				{
					audioSource.mute = true;
				}
			}
		}
		
		Invoke ("InvokeDelay", DelayColliderTime);
	}
	
	void InvokeDelay()
	{			
		Singleton<GameManager>.Instance.root.ShakeRootByPower (shakePower, 1.0f);

		
		StartCoroutine (EnableCollider ());
		StartCoroutine (AutoDestoy ());
	}
	
	IEnumerator EnableCollider()
	{
		HOTween.Shake (transform, 0.1f, "localPosition", new Vector3 (1, 0, 0), 0.1f, 0.01f);
		
		collider.enabled = true;
		
		yield return new WaitForSeconds (1.0f);
		
		collider.enabled = false;
	}
	
	IEnumerator AutoDestoy()
	{
		yield return new WaitForSeconds (AutoDestroyTime);
		
		HOTween.Kill (transform);
		
		Singleton<IngameResourceManager>.Instance.Despawn (this.transform);
	}
	
	public void OnTriggerEnter(Collider _coll)
	{
		// Only objects tagged "Enemy" take damage, scaled by DamageRate.
		if( _coll.collider.gameObject.tag == "Enemy" ) 
		{
			_coll.collider.GetComponent<Enemy>().OnDamageByGimmick( DamageRate );
		}
	}
	
}
