// Stand-in for the scene files of the space-shooter demo and of the API test screen, which no scene of the game loads.
using UnityEngine;

namespace Player
{
	public static partial class SceneTable
	{
		/// <summary>The demo and the API test screen, after the game's own scenes (Define.SceneIndex 0-23).</summary>
		static partial void AddDemoScenes()
		{
			Names[24] = "ShooterDemo";
			Names[25] = "APITest";
			builders[24] = BuildShooterDemo;
			builders[25] = () => Root("APITest", typeof(APITest));
		}

		/// <summary>
		/// The ship with its fire points and its pooled shots, the enemy it aims at with its own shots, the effects
		/// manager, the rotating gate with its particles and the "Connect" button. The demo is in world units: a
		/// placeholder's box (Collider.PlaceholderSize) is scaled down to the size of a ship or a shot.
		/// </summary>
		static void BuildShooterDemo()
		{
			Root("_FXM", typeof(_FXM));

			// The shot prefabs, kept under an inactive object as assets are kept out of the scene.
			GameObject prefabs = Root("Prefabs");
			prefabs.SetActive(false);
			GameObject bullet = Shot(Child(prefabs, "Bullet", typeof(Ammo)), "player_owned", "bullet_hit", 10f, 1f);
			GameObject missile = Shot(Child(prefabs, "Missile", typeof(Ammo)), "player_owned", "explosion", 5f, 1.2f);
			missile.GetComponent<Ammo>().speed_gain = 10f;

			GameObject ship = Root("Ship", typeof(_Player), typeof(Rigidbody), typeof(BoxCollider));
			ship.tag = "Player";
			ship.transform.position = new Vector3(2f, 0f, 0f);
			ship.transform.localScale = Vector3.one * 0.004f;
			Child(ship, "FirePoint1").transform.position = new Vector3(1.75f, 0.4f, 0f);
			Child(ship, "FirePoint2").transform.position = new Vector3(2.25f, 0.4f, 0f);
			_Player player = ship.GetComponent<_Player>();
			player.ammo_prefabs = new[] { bullet, missile };
			player.ship_points = new[] { ship.transform.FindChild("FirePoint1"), ship.transform.FindChild("FirePoint2") };
			player.firing_ammo = new Ammo[8];
			player.firing_ammo_secondary = new Ammo[10];

			// The enemy stands at the point the ship aims at while firing (_Player.Update).
			GameObject enemyObject = Root("Enemy", typeof(_Enemy), typeof(BoxCollider));
			enemyObject.tag = "enemy";
			enemyObject.transform.position = new Vector3(-4.666619f, 1.199543f, 0f);
			enemyObject.transform.localScale = Vector3.one * 0.004f;
			_Enemy enemy = enemyObject.GetComponent<_Enemy>();
			enemy.fire_point = Child(enemyObject, "FirePoint").transform;
			enemy.fire_point.position = enemyObject.transform.position + new Vector3(0f, 0.4f, 0f);
			enemy.firing_fx_name = "firing_laser_red";
			enemy.ammo = new Ammo[3];
			for (int i = 0; i < enemy.ammo.Length; i++)
				enemy.ammo[i] = Shot(Root("EnemyShot" + (i + 1), typeof(Ammo)), "enemy_owned", "laser_hit_red", 14f, 1f).GetComponent<Ammo>();

			GameObject gate = Root("GateA", typeof(RotateY));
			gate.transform.position = new Vector3(0f, -3f, 5f);
			GameObject fx = Child(gate, "FxGateA", typeof(FxGateA_Add), typeof(ParticleEmitter));
			Particle[] particles = new Particle[8];
			for (int i = 0; i < particles.Length; i++)
				particles[i].position = gate.transform.position + new Vector3(Mathf.Cos(i * 0.785f), Mathf.Sin(i * 0.785f), 0f);
			fx.GetComponent<ParticleEmitter>().particles = particles;

			Root("JSUseExample", typeof(JSUseExample));
		}

		/// <summary>A shot as its prefab sets it: owner tag, hit effect, start speed and life, parked at z = 10.</summary>
		static GameObject Shot(GameObject shot, string owner, string hitEffect, float speed, float timeToLive)
		{
			shot.tag = owner;
			shot.transform.position = new Vector3(0f, 0f, 10f);
			shot.transform.localScale = Vector3.one * 0.002f;
			Ammo ammo = shot.GetComponent<Ammo>();
			ammo.on_hit_fx_name = hitEffect;
			ammo.speed = speed;
			ammo.time_to_live = timeToLive;
			return shot;
		}
	}
}
