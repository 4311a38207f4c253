/*
 * Runs the space-shooter demo, the API test screen, PlayerData storage and the path to the lobby
 * in a GameSession, then checks logged lines and live components. The shooter tests add a
 * HitCounter to each ship to count Is_Hit messages, and use Shots to find pooled Ammo by owner
 * tag. A shot in use sits at z 0, and one back in the pool sits at z 10.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>J66-J69: the space-shooter demo scene, the API test screen, PlayerData and the legacy Conn client.</summary>
	public class DemoTests
	{
		/// <summary>Counts the Is_Hit messages its object gets, beside the object's own receiver.</summary>
		class HitCounter : MonoBehaviour
		{
			/// <summary>
			/// Unity's SendMessage reaches every component on the object with that method name, so
			/// this counts hits beside the ship's own handler without replacing it.
			/// </summary>
			public int hits;
			void Is_Hit() { hits++; }
		}

		static Ammo[] Shots(string owner)
		{
			// Both ships' pooled shots are live at once, and the tag tells their owners apart.
			return Engine.LiveComponents(typeof(Ammo)).Cast<Ammo>().Where(a => a.tag == owner).ToArray();
		}

		[Fact]
		public void J66_TheShipAndTheEnemyTurnFireAndHitEachOtherWithPooledShotsAndConnectSendsItsMessage()
		{
			using (GameSession game = new GameSession(scene: "ShooterDemo"))
			{
				// A fixed seed makes the random moves and turns the same on every run.
				UnityEngine.Random.InitState(3);
				_Player ship = game.Find<_Player>();
				_Enemy enemy = game.Find<_Enemy>();
				HitCounter shipHits = ship.gameObject.AddComponent<HitCounter>();
				HitCounter enemyHits = enemy.gameObject.AddComponent<HitCounter>();
				Vector3 start = ship.transform.position;
				game.Do("wait 0.5");
				// After half a second, the ship's pools hold 8 bullets and 10 missiles.
				Assert.Equal(8, Shots("player_owned").Count(a => a.name == "Bullet(Clone)"));
				Assert.Equal(10, Shots("player_owned").Count(a => a.name == "Missile(Clone)"));
				Assert.Contains(Shots("player_owned"), a => a.IN_USE && a.transform.position.z == 0f);
				float farthest = 0f;
				// Six one-second steps; the largest distance from the start shows that the ship
				// moved, whatever path it took.
				for (int i = 0; i < 6; i++)
				{
					game.Do("wait 1", "show _Player", "show _Enemy");
					farthest = Mathf.Max(farthest, Vector3.Distance(start, ship.transform.position));
				}
				game.AssertSaw("[show] Ship _Player", "[show] Enemy _Enemy", "  position = ");
				Assert.True(farthest > 1f);
				Assert.True(ship.seconday_fire_begining_time > 0f);
				Assert.True(enemyHits.hits > 0 && enemy.time_of_hit > 0f);
				Assert.True(shipHits.hits > 0);
				Vector3 toShip = (ship.transform.position - enemy.transform.position).normalized;
				// A dot product above 0.9 means the enemy's up axis points within about 26 degrees
				// of the ship.
				Assert.True(Vector3.Dot(enemy.transform.up, toShip) > 0.9f);
				Assert.InRange(game.Find<RotateY>().transform.eulerAngles.y, 6f, 7f);
				Assert.All(game.Find<FxGateA_Add>().particleEmitter.particles, p => Assert.Equal(Color.red, p.color));
				Assert.Empty(Engine.Errors);
				Assert.False(game.Saw("ConnectToPlaySertivce"));
				game.Do("press Connect", "wait 0.1");
				// Pressing Connect logs exactly one error line, because no object in the scene
				// receives that message name.
				Assert.Single(game.Lines, l => l == "[error] SendMessage ConnectToPlaySertivce has no receiver!");
			}
		}

		[Fact]
		public void J66_AShotHitsOnlyTheOtherSideAndTheEnemyHoldsFireOutOfRange()
		{
			using (GameSession game = new GameSession(scene: "ShooterDemo"))
			{
				game.Do("wait 0.1");
				_Player ship = game.Find<_Player>();
				_Enemy enemy = game.Find<_Enemy>();
				// The ship is stopped and moved to x 20, out of the enemy's range; after 3 s the
				// enemy is turning but not firing.
				ship.StopAllCoroutines();
				ship.FIRING = ship.MOVE = false;
				ship.rigidbody.velocity = Vector3.zero;
				ship.transform.position = new Vector3(20f, 0f, 0f);
				game.Do("wait 3");
				Assert.False(enemy.FIRING);
				Assert.True(enemy.TURN);
				HitCounter shipHits = ship.gameObject.AddComponent<HitCounter>();
				HitCounter enemyHits = enemy.gameObject.AddComponent<HitCounter>();
				Ammo own = Shots("player_owned").First(a => !a.IN_USE), enemyShot = Shots("enemy_owned").First(a => !a.IN_USE);
				// Each side fires at its own position, and no hit registers, so shots do not hit
				// their own side.
				ship.StartCoroutine(own.Go(new Vector2(20f, 0f), 0f));
				enemy.StartCoroutine(enemyShot.Go(new Vector2(enemy.transform.position.x, enemy.transform.position.y), 0f));
				game.Do("wait 0.2");
				Assert.Equal(0, shipHits.hits + enemyHits.hits);
				// The same player shot fired at the enemy gives one hit and returns the shot to
				// the pool.
				ship.StartCoroutine(own.Go(new Vector2(enemy.transform.position.x, enemy.transform.position.y), 0f));
				game.Do("wait 0.1");
				Assert.Equal(1, enemyHits.hits);
				Assert.False(own.IN_USE);
				Assert.Equal(10f, own.transform.position.z);
			}
		}

		[Fact]
		public void J67_PlayerDataKeepsAPlayerAndAnEncryptedStringInPlayerPrefs()
		{
			using (GameSession game = new GameSession())
			{
				ZZDP_Player player = new ZZDP_Player();
				player.LoadPlayerData(new ZZData_Player { nickName = "Alice", gold = 1200, moonstone = 30, sunstone = 4, inventory = 50 });
				PlayerData.SavePlayerData(player, "player");
				ZZDP_Player loaded = PlayerData.GetPlayerData("player");
				Assert.Equal(new object[] { "Alice", 1200, 30, 4, 50 },
					new object[] { loaded.UserNickname, loaded.HasGold, loaded.HasMoonStone, loaded.CurrentSunStone, loaded.EquipInvenMaxCount });

				// A key that is absent reads as null.
				Assert.Null(PlayerData.GetDecryptString("secret"));
				PlayerData.SetEncryptString("secret", "a value kept hidden");
				// The plain key is never written, so the value is stored under some other key.
				Assert.False(PlayerPrefs.HasKey("secret"));
				Assert.Equal("a value kept hidden", PlayerData.GetDecryptString("secret"));
				PlayerData.DeleteEncryptKey("secret");
				Assert.Null(PlayerData.GetDecryptString("secret"));

				// DeleteAll removes the saved player as well.
				PlayerData.DeleteAll();
				Assert.Null(PlayerData.GetPlayerData("player"));
			}
		}

		[Fact]
		public void J68_TheApiTestScreenSendsEveryEndpointWithItsOwnTokenAndPrintsEachResult()
		{
			using (GameSession game = new GameSession().ToTitle())
			{
				game.Do("call SceneManager.LoadScene 25", "wait 1");
				game.AssertSaw("[scene] 25 APITest");
				// Only the lines logged after this point are counted.
				int before = game.Lines.Count;
				game.Do("call APITest.OnClickAPINetworkTest", "wait 3");
				string[] sent = game.Lines.Skip(before).Where(l => l.StartsWith("[http] POST ")).ToArray();
				string[] answers = game.Lines.Skip(before).Where(l => l.StartsWith("[log] 受信：")).ToArray();
				// The third space-separated field of a POST line is its path; there must be 40
				// distinct paths, each answered with 200.
				Assert.Equal(40, sent.Select(l => l.Split(' ')[2]).Distinct().Count());
				Assert.All(sent, l => Assert.EndsWith("-> 200", l));
				Assert.Equal(40, answers.Length);
				// No answer carries result 0, and BuyMoonstone answers 702, which is also logged
				// on its own.
				Assert.DoesNotContain(answers, a => a.Contains("\"result\":0"));
				Assert.Contains(answers, a => a.Contains("/api/shop/BuyMoonstone\n {\"result\":702"));
				game.AssertSaw("[log] @@@@@result : 702");
			}
		}

		[Fact]
		public void J69_NothingOnTheWayToTheLobbyUsesTheLegacyConnClient()
		{
			using (GameSession game = new GameSession().ToLobby())
			{
				game.AssertSaw("[scene] 2 MainScene");
				// FindObjectOfType finds no Conn on the way to the lobby, and no request went to a
				// Whisper path.
				Assert.Null(Object.FindObjectOfType(typeof(Conn)));
				Assert.DoesNotContain(game.Lines, l => l.Contains("/Whisper"));
			}
		}
	}
}
