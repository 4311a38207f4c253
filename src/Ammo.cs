/*
 * A launched projectile that flies along its local up axis each frame while IN_USE, speeding up
 * toward a cap, and is parked at z 10 when stopped. Go places it at a 2D point with a z rotation
 * and marks it in use. If a trail is set, Go turns it on after a short delay, then stops the round
 * after time_to_live unless a newer launch has replaced it. Stop plays a named effect through
 * _FXM.Instance. Trigger contacts use tag pairs to decide whether the other collider gets an
 * Is_Hit message.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ammo : MonoBehaviour{

	public ParticleSystem trail;

	public float speed = 10;
	public float max_speed = 15;
	public float initial_speed;
	public float speed_gain = 2.5f;
	public float time_to_live = 0.35f;

	public string on_hit_fx_name = "";

	public bool IN_USE = false;

	private int launch_id = 0;

	//component initialization
	public void Start() {
		// Detached so that later moves of the spawning object do not drag the projectile along.
		this.transform.parent = null;
		// Go restores this value on each launch, so every flight starts at the same speed however
		// much the last one sped up.
		initial_speed = speed;
	}

	//continued functionality
	public void Update() {
		if (IN_USE) {
			// The cap is checked before adding, so speed can end slightly above max_speed; at 60
			// fps with gain 2.5 each frame adds about 0.042.
			if (speed < max_speed)
				speed = speed + speed_gain*Time.deltaTime;
			
			// Translate works in local space, so y here follows the z rotation set in Go.
			this.transform.Translate(new Vector3(0 , speed*Time.deltaTime , 0));
		}
	}
	
	//event handling 
	public IEnumerator Go(Vector2 where , float rotation) {
		
		// Each call takes a new id; the timed stop below acts only if no later Go has run, so a
		// reused round is not cut short by an older coroutine.
		int my_launch = ++launch_id;
		speed = initial_speed;
		
		Vector3 position = this.transform.position;
		position.x = where.x;
		this.transform.position = position;
		position = this.transform.position;
		position.y = where.y;
		this.transform.position = position;
		position = this.transform.position;
		// Brings the round back to the play plane after Stop moved it to z 10.
		position.z = 0;
		this.transform.position = position;
		Quaternion current_rotation = this.transform.rotation;
		Vector3 euler_angles = current_rotation.eulerAngles;
		euler_angles.z = rotation;
		current_rotation.eulerAngles = euler_angles;
		this.transform.rotation = current_rotation;
		IN_USE = true;

		if (this.trail != null){
			yield return new WaitForSeconds(0.215f);
			trail.enableEmission = true;
		}

		yield return new WaitForSeconds(time_to_live);
		// Skipped if a hit already stopped the round or if it was launched again.
		if (IN_USE == true && my_launch == launch_id) {
			Stop ();
		}
		
	}
	
	public void Stop() {

		if (this.trail != null)
			trail.enableEmission = false;

		_FXM.Instance.Play_Effect_Where (on_hit_fx_name , new Vector2 (this.transform.position.x, this.transform.position.y));
		
		IN_USE = false;
		Vector3 position = this.transform.position;
		position.z = 10;
		this.transform.position = position;
	}
	
	public void OnTriggerEnter(Collider other) {

		// Only player_owned rounds affect enemies, and only enemy_owned rounds affect the player.
		if (other.tag == "enemy" && this.tag == "player_owned") {
			other.SendMessage("Is_Hit");
			Stop ();
		}

		if (other.tag == "Player" && this.tag == "enemy_owned") {
			other.SendMessage("Is_Hit");
			Stop ();
		}

	}
}
