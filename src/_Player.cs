/*
 * Drives a ship that wanders and shoots on its own. Awake stores the instance in the static player
 * field and fills the primary ammo pool. Start fills the secondary pool and launches coroutines
 * that pick random move targets and toggle FIRING. Update reads the MOVE, TURN and FIRING flags
 * those coroutines set, then steers the rigidbody, rotates toward a target and fires pooled Ammo
 * in round-robin order under two cooldowns.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class _Player : MonoBehaviour {
	
	[System.NonSerialized]
	public static _Player player;
	public ParticleSystem my_shield;
	
	// AMMOS
	public GameObject[] ammo_prefabs;
	/// <summary>
	/// FiringBasic cycles FirePointIndex through 0 and 1, so at least two points are expected.
	/// </summary>
	public Transform[] ship_points;
		// BASIC
	public Ammo[] firing_ammo;
	public Ammo[] firing_ammo_secondary;
	public int PrimaryAmmoIndex = 0;
	public int SecondaryAmmoIndex = 0;
	public int FirePointIndex = 0;
	
	// MOVE VARIABLES
	public float speed = 5.5f;
	public float max_speed = 10.5f;
	public float fire_cooldown = 0.2f;
	public float fire_begining_time;	// Time the last basic shot was fired
	public float seconday_fire_cooldown = 1.25f;
	public float seconday_fire_begining_time;	// Time the last secondary salvo began
	public string firing_type = "bullet";
	public string secondary_firing_type = "missile";
	
	public float move_to_x;
	public float move_to_y;
	
	public float turn_to_x;
	public float turn_to_y;
	
	// BOOLS
	public bool MOVE;
	public bool TURN;
	public bool FIRING;
	
	public void Awake () {
	
		player = this;
		
		// The array length comes from the Inspector, and each slot gets a new instance of
		// ammo_prefabs[0], parked at z = 10.
		for(int i = 0; i < firing_ammo.Length; i++) {
			GameObject tmp = (GameObject)Instantiate(ammo_prefabs[0], new Vector3(0, 0, 10), Quaternion.identity);
			firing_ammo[i] = tmp.GetComponent<Ammo>();
		}
	}
	
	public void Start () {
		for(int i = 0; i < firing_ammo_secondary.Length; i++) {
			GameObject tmp = (GameObject)Instantiate(ammo_prefabs[1], new Vector3(0, 0, 10), Quaternion.identity);
			firing_ammo_secondary[i] = tmp.GetComponent<Ammo>();
		}
		
		// Starting the target at the current position keeps Move from pulling the ship anywhere
		// before RandomMove picks a target.
		move_to_x = transform.position.x; move_to_y = transform.position.y;
		StartCoroutine(RandomMove());
		StartCoroutine(RandomFire());
	}
	
	public void Update () {
		if(MOVE) Move();
		if(TURN) Turn();
		if(FIRING) {
			// While firing, the aim is re-rolled every frame at a fixed point with ±0.75 jitter on
			// each axis.
			turn_to_x = -4.666619f + Random.Range(-0.75f, 0.75f);
			turn_to_y = 1.199543f + Random.Range(-0.75f, 0.75f);
			TURN = true;
			if(Time.time >= fire_begining_time + fire_cooldown) FiringBasic ();
			// SecondaryFire stamps its start time before its first yield, so later frames fail
			// this check and don't launch duplicate salvos.
			if(Time.time >= seconday_fire_begining_time + seconday_fire_cooldown) StartCoroutine(SecondaryFire());
		}
	}
	
	public void OnTriggerEnter (Collider other) {
		if(other.tag == "item") {
			_FXM.Instance.Play_Effect_Where("item_picked", new Vector2(other.transform.position.x, other.transform.position.y));
			Destroy(other.gameObject);
		}
	}
	
	public void FiringBasic () {
		FIRING = true;
		fire_begining_time = Time.time;
		
		StartCoroutine(firing_ammo[PrimaryAmmoIndex].Go(new Vector2(ship_points[FirePointIndex].position.x, ship_points[FirePointIndex].position.y), transform.rotation.eulerAngles.z));
		_FXM.Instance.Play_Effect_Where("firing_bullet", new Vector2(ship_points[FirePointIndex].position.x, ship_points[FirePointIndex].position.y));
		
		// Round-robin through the pool, e.g. with 3 rounds: 0, 1, 2, 0.
		PrimaryAmmoIndex++;
		if(PrimaryAmmoIndex >= firing_ammo.Length) PrimaryAmmoIndex = 0;
		FirePointIndex++;
		if(FirePointIndex >= 2) FirePointIndex = 0;
	}
	
	public IEnumerator SecondaryFire () {
		seconday_fire_begining_time = Time.time;
		
		yield return new WaitForSeconds(0.15f);
		
		// A salvo is 10 rounds 0.1 s apart, each with ±0.1 position jitter and an integer angle
		// spread of -10 to 9 degrees, since the int Range excludes its max.
		for(int i = 0; i < 10; i++) {
			StartCoroutine(firing_ammo_secondary[SecondaryAmmoIndex].Go(new Vector2(transform.position.x + Random.Range(-0.1f, 0.1f), transform.position.y + Random.Range(-0.1f, 0.1f)), transform.rotation.eulerAngles.z + Random.Range(-10, 10)));	
			SecondaryAmmoIndex++;
			
			if(SecondaryAmmoIndex >= firing_ammo_secondary.Length) SecondaryAmmoIndex = 0;
			
			yield return new WaitForSeconds(0.1f);
		}
	}
	
	public void Turn () {
		float sub_1 = turn_to_x - transform.position.x;
		float sub_2 = turn_to_y - transform.position.y;
		
		// Atan only spans -90 to 90, so 180 is added when the target lies left, then negatives
		// wrap into 0–360; e.g. sub_1 = -1, sub_2 = 1 gives -45 + 180 = 135.
		float tg_z = Mathf.Atan(sub_2/sub_1)*(180f/Mathf.PI);
		if(!(sub_1 >= 0)) tg_z += 180;
		if(!(tg_z >= 0)) tg_z += 360;
		
		// The 90 offset points the local up axis at the target, and the slerp factor works out to
		// 12.5 × deltaTime.
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(0, 0, tg_z - 90), 25f * (16f/16f) * Time.deltaTime * 0.5f);
	}
	
	public void Move () {
		float sub_1 = move_to_x - transform.position.x;
		float sub_2 = move_to_y - transform.position.y;
		Vector3 normal;
		
		float distance = Vector3.Distance(new Vector3(move_to_x, move_to_y, 0), new Vector3(transform.position.x, transform.position.y, 0));
		
		Vector3 velocity = rigidbody.velocity;
		// Velocity is proportional to the remaining offset, so the ship slows as it closes in;
		// e.g. an offset of 1 at speed 5.5 gives 5.5, capped below at max_speed.
		velocity.x = sub_1 * speed;
		rigidbody.velocity = velocity;
		velocity = rigidbody.velocity;
		velocity.y = sub_2 * speed;
		rigidbody.velocity = velocity;
	
		if(rigidbody.velocity.magnitude >= max_speed) {
			normal = rigidbody.velocity.normalized;
			rigidbody.velocity = normal * max_speed;
		}
		
		// Within 0.2 units it stops, but TURN stays on while firing so aiming continues.
		if(distance <= 0.2f) {
			rigidbody.velocity = Vector3.zero;
			MOVE = false;
			if(!FIRING) TURN = false;
		}
		
	}
	
	public void Is_Hit () {
		// A hit is shown by emitting one shield particle.
		my_shield.Emit(1);
	}
	
	public IEnumerator RandomMove() {
		while(true) {
			yield return new WaitForSeconds(Random.Range(0.75f, 1.25f));
			
			// The int overload returns 0, 1 or 2, so it picks one of three areas.
			int r = Random.Range(0, 3);
			switch(r) {
				case 0:
					move_to_x = 3.968732f + Random.Range(-1.75f, 1.75f);
					move_to_y = -1.747578f + Random.Range(-1.75f, 1.75f);
					break;
				
				case 1:
					move_to_x = 1.282666f + Random.Range(-1.75f, 1.75f);
					move_to_y = 2.476311f + Random.Range(-1.75f, 1.75f);
					break;
				
				case 2:
					move_to_x = -1.874998f + Random.Range(-1.75f, 1.75f);
					move_to_y = 3.829596f + Random.Range(-1.75f, 1.75f);
					break;
			}
			
			turn_to_x = move_to_x;
			turn_to_y = move_to_y;
			TURN = true;
			MOVE = true;
		}
	}
	
	public IEnumerator RandomFire () {
		while(true) {
			// Flipping every 1.5–2 s alternates firing and idle phases.
			FIRING = !FIRING;
			yield return new WaitForSeconds(Random.Range(1.5f, 2f));
		}
	}
	
	public IEnumerator RandomAttackingPoint () {
		while(true) {
			// Re-aims with a tighter ±0.25 jitter every 0.25–0.5 s while FIRING.
			yield return new WaitForSeconds(Random.Range(0.25f, 0.5f));
			if(FIRING) {
				turn_to_x = -4.666619f + Random.Range(-0.25f, 0.25f);
				turn_to_y = 1.199543f + Random.Range(-0.25f, 0.25f);
				TURN = true;
			}
		}
	}
}
