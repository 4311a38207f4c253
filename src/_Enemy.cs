/*
 * Enemy gun that checks its distance to _Player.player once a second; within firing_range it
 * starts aiming, turning and firing, and outside it only stops firing. Update turns toward the
 * target and starts a volley whenever the cooldown has passed. It also clears the hit tint after
 * 0.15 s. A volley launches each Ammo in order, 0.1 s apart, from fire_point at the enemy's
 * current z rotation. Is_Hit, sent by Ammo, tints the material and starts that timer.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class _Enemy : MonoBehaviour{

	public Transform 	fire_point;
	public Ammo[] 	ammo;

	public float 	firing_cooldown = 0.2f;
	public float 	firing_begining_time;
	public float 	firing_range = 7.5f;
	public float 	turn_to_x;
	public float 	turn_to_y;
	public float 	time_of_hit;

	public int		AmmoIndex;

	public bool		TURN;
	public bool 	FIRING;
	public bool 	AIMING = true;
	public bool 	isHIT;

	public string firing_fx_name = "";

	//basic initialization functions
	public void 	Start () {

		// Varies the cooldown once per enemy, e.g. 0.2 becomes between 0.18 and 0.22.
		firing_cooldown = firing_cooldown * Random.Range (0.9f, 1.1f);
		InvokeRepeating ("Search", 0.0f, 1);

	}

	//framewise functionality
	public void 	Update () {

		if (TURN == true){
			Turn();
		}
		
		// FiringBasic moves firing_begining_time ahead before its first yield, so this test fails
		// on the next frames and only one volley starts per cooldown.
		if (FIRING == true && Time.time >= firing_begining_time + firing_cooldown)	{
			StartCoroutine (FiringBasic());
		}

		// Puts green and blue back to 1; red is left as it is.
		if (isHIT == true && Time.time >= time_of_hit + 0.15f) {
			isHIT = false;
			Color color = this.renderer.material.color;
			color.g = 1;
			this.renderer.material.color = color;
			color = this.renderer.material.color;
			color.b = 1;
			this.renderer.material.color = color;
		}

	}

	//event handling
	public IEnumerator FiringBasic() {
		// Next volley earliest at now plus 0 to 0.5 s plus cooldown, e.g. random 0.3 and cooldown
		// 0.2 gives 0.5 s.
		firing_begining_time = Time.time + Random.Range (0.0f, 0.5f);
		yield return new WaitForSeconds (0.15f);

		for (int i = 0; i < ammo.Length; i++)
		{
			AmmoIndex = i;
			StartCoroutine (ammo[i].Go (new Vector2 (fire_point.position.x , fire_point.position.y) , this.transform.rotation.eulerAngles.z));
			_FXM.Instance.Play_Effect_Where(firing_fx_name, new Vector2 (fire_point.position.x , fire_point.position.y));
			yield return new WaitForSeconds (0.1f);
		}

	}

	public void 	Turn() {

		if (AIMING == true){
			turn_to_x = _Player.player.transform.position.x;
			turn_to_y = _Player.player.transform.position.y;
		}

		float up = turn_to_x - this.transform.position.x;
		float down = turn_to_y - this.transform.position.y;

		// Atan gives -90 to 90; adding 180 when dx is negative and then 360 when below zero maps
		// to 0 to 360, e.g. dx -1, dy 1: -45 becomes 135.
		float angle = Mathf.Atan(down/up)*Mathf.Rad2Deg;
		if (up < 0) 
			angle = angle + 180;
		if (angle < 0)
			angle = angle + 360;
		
		// Subtracts 90 because Ammo travels along local up; the Slerp step of 12.5 times
		// deltaTime, about 0.21 at 60 fps, eases the turn.
		this.transform.rotation = Quaternion.Slerp (this.transform.rotation , Quaternion.Euler (0 , 0 , angle-90) , 12.5f*Time.deltaTime);

	}

	public void 	Search() {		
		
		float var_distance = Vector2.Distance (
			new Vector2 (this.transform.position.x , this.transform.position.y),
			new Vector2 (_Player.player.transform.position.x , _Player.player.transform.position.y));
		
		// TURN and AIMING are set here but never cleared, so turning continues out of range.
		if (var_distance < this.firing_range) {
			FIRING = true;
			AIMING = true;
			TURN = true;
		}
		else {
			FIRING = false;
		}

	}

	public void 	Is_Hit() {
		// Lowering green and blue leaves the material tinted red.
		Color color = this.renderer.material.color;
		color.g = 0.1f;
		this.renderer.material.color = color;
		color = this.renderer.material.color;
		color.b = 0.1f;
		this.renderer.material.color = color;
		time_of_hit = Time.time;
		isHIT = true;
	}
}
