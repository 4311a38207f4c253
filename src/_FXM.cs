/*
 * Plays one-shot particle effects by name at a 2D point for callers such as Ammo and _Enemy, which
 * reach it through the static Instance set in Awake. Play_Effect_Where compares the name against a
 * fixed set of strings, each tied to one ParticleSystem field. On a match it moves that system's
 * transform to the given x and y, keeps its z, and emits a single particle. A name that matches
 * none of the strings, such as an empty one, emits nothing and raises no error. Because each
 * effect reuses one system, calls in quick succession move it between points.
 */
using UnityEngine;

[System.Serializable]
public class _FXM : MonoBehaviour{

	[System.NonSerialized]
	public static _FXM Instance;

	public ParticleSystem explosion;
	public ParticleSystem bullet_hit;
	public ParticleSystem firing;
	public ParticleSystem firing_laser_blue;
	public ParticleSystem firing_laser_red;
	public ParticleSystem firing_laser_green;
	public ParticleSystem laser_hit_blue;
	public ParticleSystem laser_hit_red;
	public ParticleSystem laser_hit_green;
	public ParticleSystem item_picked;

	public void Awake() {
		Instance = this;
	}

	public void Play_Effect_Where(string name , Vector2 where) {
		Vector3 position;

		// Plain string equality, so names are case-sensitive and must match exactly.
		if (name == "explosion"){
			// Only x and y are replaced, so the system keeps its own depth.
			position = explosion.transform.position;
			position.x = where.x;
			explosion.transform.position = position;
			position = explosion.transform.position;
			position.y = where.y;
			explosion.transform.position = position;
			// Emits one particle per call, whatever the system's own emission settings.
			explosion.Emit (1);
		}
		else if (name == "bullet_hit"){
			position = bullet_hit.transform.position;
			position.x = where.x;
			bullet_hit.transform.position = position;
			position = bullet_hit.transform.position;
			position.y = where.y;
			bullet_hit.transform.position = position;
			bullet_hit.Emit (1);
		}
		else if (name == "firing_bullet"){
			position = firing.transform.position;
			position.x = where.x;
			firing.transform.position = position;
			position = firing.transform.position;
			position.y = where.y;
			firing.transform.position = position;
			firing.Emit(1);
		}
		else if (name == "firing_laser_blue"){
			position = firing_laser_blue.transform.position;
			position.x = where.x;
			firing_laser_blue.transform.position = position;
			position = firing_laser_blue.transform.position;
			position.y = where.y;
			firing_laser_blue.transform.position = position;
			firing_laser_blue.Emit (1);
		}
		else if (name == "firing_laser_red"){
			position = firing_laser_red.transform.position;
			position.x = where.x;
			firing_laser_red.transform.position = position;
			position = firing_laser_red.transform.position;
			position.y = where.y;
			firing_laser_red.transform.position = position;
			firing_laser_red.Emit (1);
		}
		else if (name == "firing_laser_green"){
			position = firing_laser_green.transform.position;
			position.x = where.x;
			firing_laser_green.transform.position = position;
			position = firing_laser_green.transform.position;
			position.y = where.y;
			firing_laser_green.transform.position = position;
			firing_laser_green.Emit (1);
		}
		else if (name == "laser_hit_blue"){
			position = laser_hit_blue.transform.position;
			position.x = where.x;
			laser_hit_blue.transform.position = position;
			position = laser_hit_blue.transform.position;
			position.y = where.y;
			laser_hit_blue.transform.position = position;
			laser_hit_blue.Emit (1);
		}
		else if (name == "laser_hit_red"){
			position = laser_hit_red.transform.position;
			position.x = where.x;
			laser_hit_red.transform.position = position;
			position = laser_hit_red.transform.position;
			position.y = where.y;
			laser_hit_red.transform.position = position;
			laser_hit_red.Emit (1);
		}
		else if (name == "laser_hit_green"){
			position = laser_hit_green.transform.position;
			position.x = where.x;
			laser_hit_green.transform.position = position;
			position = laser_hit_green.transform.position;
			position.y = where.y;
			laser_hit_green.transform.position = position;
			laser_hit_green.Emit (1);
		}
		else if (name == "item_picked"){
			position = item_picked.transform.position;
			position.x = where.x;
			item_picked.transform.position = position;
			position = item_picked.transform.position;
			position.y = where.y;
			item_picked.transform.position = position;
			item_picked.Emit (1);
		}
	}
}
