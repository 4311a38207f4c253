/*
 * Loads and pools everything a battle stage needs, through one chain of coroutines and
 * asset-bundle callbacks on a singleton that survives scene loads. StartLoadIngameResourceAll
 * clears the previous stage and builds name lists of enemy, bullet and effect prefabs from the
 * equipped characters' skills and the current stage's summon data. Those prefabs are loaded from
 * single and multi asset bundles into dicPrefab, and each then gets a SpawnPool prefab pool with
 * preloaded instances. UI prefabs from Resources and the character icon, cut-in and background
 * textures follow. Two current counters measured against their totals drive progressValue, and the
 * stored callback runs when the last texture request returns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PathologicalGames;


public class IngameResourceManager : Singleton<IngameResourceManager> {
	
	/// <summary>
	/// Number of instances preloaded per prefab of each kind. The same constants weight
	/// maxObjectPoolCount, so each preloaded instance adds one to currentObjectPoolCount.
	/// </summary>
	private const int NORMAL_ENEMY_POOL_COUNT			= 3;
	private const int BOSS_ENEMY_POOL_COUNT  			= 1;
	private const int BULLET_POOL_COUNT					= 6;
	private const int EFFECT_POOL_COUNT					= 5;
	private const int EFFECT_SMALL_POOL_COUNT			= 1;
	/// <summary>
	/// Number of frames yielded per preloaded instance in the progress loops. It is also passed to
	/// each PrefabPool as preloadFrames.
	/// </summary>
	private const int PRELOAD_WAIT_FRAME				= 1;

	/// <summary>
	/// Created by InitManager and set back to null by DestroySpawnPoolAll. Spawn, Despawn and
	/// InitSpawnPool dereference it, so they need a load to have started first.
	/// </summary>
	SpawnPool spawnPool = null;
	
	Texture ingameBackgroundTexture;


	/// <summary>
	/// Prefab names collected by CheckLoadPrefabList, with one list per pool size. Contains checks
	/// keep most additions unique, but the common effects are appended without a check.
	/// </summary>
	List<string> bulletPrefabNameList = new List<string>();
	List<string> normalEnemyPrefabNameList = new List<string>();
	List<string> bossEnemyPrefabNameList = new List<string>();
	List<string> effectSmallPrefabNameList = new List<string>();
	List<string> effectPrefabNameList = new List<string>();
	/// <summary>
	/// Loaded prefabs keyed by object name, which are the same names held in the lists above.
	/// SpawnDirectFromResource also caches entries here, keyed by Resources path.
	/// </summary>
	Dictionary<string, GameObject> dicPrefab = new Dictionary<string, GameObject>();
	/// <summary>
	/// Keys are the names the bundle loader returns. The getters add the cutin_ or battle_ prefix
	/// that the requested file names carry.
	/// </summary>
	Dictionary<string, Texture> dicCutinTexture = new Dictionary<string, Texture>();
	Dictionary<string, Texture> dicCharacterBattleIconTexture = new Dictionary<string, Texture>();	
	GameObject fontPrefabForQuiz;
	

	/// <summary>
	/// Totals set once by CheckLoadPrefabList. The current counters rise toward them as prefabs
	/// load and pool instances are preloaded.
	/// </summary>
	int maxObjectPoolCount = 0;
	int maxLoadPrefabCount = 0;

	int currentObjectPoolCount = 0;
	int currentLoadPrefabCount = 0;

	/// <summary>
	/// Filtered multi bundles still waiting to load. LoadMultiAsset sends one request at a time,
	/// taken from the front.
	/// </summary>
	List<MultiBundleInfo> loadMultiAssetList = new List<MultiBundleInfo>();
	System.Action completeCallback;
	private bool bLoadComplete = false;


	/// <summary>
	/// Combined fraction of loads and preloads. For example, with 14 of 28 loads and 60 of 129
	/// instances done, the value is 74 / 157 ≈ 0.47.
	/// </summary>
	public float progressValue {
		get{
			// Zero totals mean CheckLoadPrefabList has not run yet, and this early return avoids
			// dividing by zero.
			if( maxLoadPrefabCount == 0 )return 0f;
			return (float)(currentLoadPrefabCount+currentObjectPoolCount) / (float)(maxLoadPrefabCount+maxObjectPoolCount);
		}
	}
	protected override void OnAwake() {

		base.OnAwake();
		// Keeps the manager, and with it the pool parented under it, alive across scene changes.
		DontDestroyOnLoad(this);
	}

	//각 씬에서 게임 종료시에 call.
	public void Clear() {
		
		// Resetting the totals makes progressValue report 0 until the next CheckLoadPrefabList
		// sets them again.
		currentObjectPoolCount = 0;
		currentLoadPrefabCount = 0;
		
		maxLoadPrefabCount = 0;
		maxObjectPoolCount = 0;

		fontPrefabForQuiz = null;

		//spawnPool Clear
		if( spawnPool != null ) {
			// DestroyAll removes every pool registered with PoolManager, not only this manager's
			// pool.
			DestroySpawnPoolAll();
		}

		bossEnemyPrefabNameList.Clear();
		normalEnemyPrefabNameList.Clear();
		effectPrefabNameList.Clear();
		effectSmallPrefabNameList.Clear();
		bulletPrefabNameList.Clear();
		dicPrefab.Clear();
		dicCutinTexture.Clear();
		dicCharacterBattleIconTexture.Clear();
		 
		//child 모두 destroy
		for( int i = 0 ; i < this.transform.childCount; i++ ){
			Destroy( this.transform.GetChild(i).gameObject );
		}

		// Asset release runs a frame later so the objects destroyed above are really gone first.
		StartCoroutine( Unload() );
	}

	IEnumerator Unload() {

		// By the end of the frame the deferred Destroy calls have completed. Only then can
		// GC.Collect and UnloadUnusedAssets free the assets those objects referenced.
		yield return new WaitForEndOfFrame();
		System.GC.Collect();
		Resources.UnloadUnusedAssets();

	}

	/// <summary>
	/// Used before adding to either effect list, so a name already queued as a regular or small
	/// effect is not queued again by those callers.
	/// </summary>
	public bool IsContainsEffectPrefabName(string name) {
		if( effectPrefabNameList.Contains( name ))return true;
		if( effectSmallPrefabNameList.Contains( name ))return true;
		return false;
	}
	
	void InitManager() {
		
		//spawnpool
		spawnPool = PoolManager.Pools.Create("IngameResourceManager");
		spawnPool.transform.parent = transform;
		spawnPool.dontDestroyOnLoad = true;
	}
	
	public GameObject GetQuizFont() {		
		return fontPrefabForQuiz;
	}

	public void LoadFont(System.Action onComplete) {
		
		string assetUrl = "Assets/ABResource/_Resources/AB/Font/NotoSansCjKjp-Medium.prefab";

		// The result is looked up by the prefab's file name, without folder or extension.
		AssetBundleManager.LoadSingleAssetbundle(assetUrl, delegate(Dictionary<string, Object> dicObj, string error) {
						
						// An empty result leaves the font null and skips onComplete entirely.
						if( dicObj.Count > 0 ) {					
							fontPrefabForQuiz = dicObj[ "NotoSansCjKjp-Medium" ] as GameObject;
							if( onComplete != null ) onComplete();
						}
					}
		);
	}



	//스테이지 리소스(몬스터, 몬스터 총알)들을 로딩합니다.
	public void StartLoadIngameResourceAll( System.Action onCompleteCallback = null ) {

		// The callback is stored before Clear, and Clear does not reset it, so it survives into
		// this load. bLoadComplete is reset here, so IsComplete reports false until this load
		// finishes.
		completeCallback = onCompleteCallback;
		bLoadComplete = false;
		Clear();

		InitManager();
		// Clear has just set the font to null, so this check always passes and the font is
		// requested again on every load.
		if( fontPrefabForQuiz == null ) {
			LoadFont(null);
		}

		// Start of the loading chain. Each later stage starts the next one from its end or its
		// callback.
		StartCoroutine( CheckLoadPrefabList() );
	}

	public Texture GetCharacterBattleIconTexture( string imgName ) {
		// The prefix matches the file names requested in LoadCharacterIconCircleTexture. Names
		// that were not loaded return null.
		imgName = "battle_" + imgName;
		if( dicCharacterBattleIconTexture.ContainsKey(imgName) ) {
			return dicCharacterBattleIconTexture[ imgName ];
		}
		return null;
	}

	public Texture GetCutinTexture( string imgName ) {
		imgName = "cutin_" + imgName;
		if( dicCutinTexture.ContainsKey(imgName) ) {
			return dicCutinTexture[ imgName ];
		}
		return null;
	}

	public float CurrentProgressValue() {
		return progressValue;
	}


	/// <summary>
	/// Collects bullet and effect prefab names from skill view parameters. It recurses into the
	/// skills referenced by moveSkillIndex and destroySkillIndex, so chained skills add their
	/// prefabs as well.
	/// </summary>
	void AddBulletPrefabNameList( List<Hashtable> skillList ) {
		if( skillList != null ) {
			foreach( Hashtable ht in skillList ) {
				if( ht == null )continue;
				// Each table must hold prefab, destroyEffect, createEffect, moveSkillIndex and
				// destroySkillIndex. The int casts throw if an index entry is missing or not boxed
				// as an int.
				string prefabName = (string)ht["prefab"];
				if( !bulletPrefabNameList.Contains( prefabName ))
					bulletPrefabNameList.Add( prefabName );
				// Destroy effects go to the regular effect list and create effects to the small
				// list. An empty name adds nothing.
				prefabName = (string)ht["destroyEffect"];
				if( !string.IsNullOrEmpty( prefabName ) && !IsContainsEffectPrefabName(prefabName) )
					effectPrefabNameList.Add( prefabName );

				prefabName = (string)ht["createEffect"]; 
				if( !string.IsNullOrEmpty( prefabName ) && !IsContainsEffectPrefabName(prefabName) )
					effectSmallPrefabNameList.Add( prefabName );

				// An index of 0 means no linked skill. Any other index builds that skill and walks
				// its parameters recursively.
				if( (int)ht["moveSkillIndex"] != 0 ) {
					ZZDP_Skill newSkill = new ZZDP_Skill();
					newSkill.CreateSkill( 0, ProjectCUtil.GetCharacterSkillDataList( (int)ht["moveSkillIndex"] ) );
					AddBulletPrefabNameList( newSkill.GetSkillViewParameter() );
				}
				if( (int)ht["destroySkillIndex"] != 0 ) {
					ZZDP_Skill newSkill = new ZZDP_Skill();
					newSkill.CreateSkill( 0, ProjectCUtil.GetCharacterSkillDataList( (int)ht["destroySkillIndex"] ) );
					AddBulletPrefabNameList( newSkill.GetSkillViewParameter() );
				}
			}
		}
	}

	/// <summary>
	/// Builds every prefab name list, then fixes the totals that progressValue divides by. It must
	/// finish before LoadStageAssetbundle, which reads the lists.
	/// </summary>
	IEnumerator CheckLoadPrefabList() {

		//캐릭터 스킬 목록 가져오기.
		foreach( ZZDP_Character charData in Singleton<BattleDataController>.Instance.EquipCharacters ) {
			//일반공.
			List<Hashtable> skillList = charData.GetNormalSkillHashTable();
			AddBulletPrefabNameList( skillList );
			
			//궁극기.
			if( charData.ActiveSkill.Category == ZZGameDefine.SkillCategory.Active_Buff ) {
				// A buff ultimate adds only its effect prefab. Every other ultimate is walked like
				// a normal attack.
				Hashtable buff = charData.ActiveSkill.GetBuffSkillViewParameter();
				string prefabname = (string)buff["prefab"];
				if( !IsContainsEffectPrefabName(prefabname) )
					effectPrefabNameList.Add( prefabname );
				
			} else {						
				skillList = charData.GetActiveSkillHashTable();
				AddBulletPrefabNameList( skillList );				
			}			
		}

		//몬스터 스킬 목록 가져오기.
		List<int> monsterSkillList = new List<int>();
		// Walks every summon in every wave of every stage event. Unknown summon or monster ids are
		// logged and skipped, not treated as fatal.
		foreach( ZZDP_StageEvent stageEvent in Singleton<BattleDataController>.Instance.CurrentDpStage.StageEvents ) {

			foreach( List<StageEventSummonData> waveDataList in stageEvent.SummonDataListByWave ) {
				foreach( StageEventSummonData stageSummonData in waveDataList ) {
					
					if( !ZZDataContainer.Instance.dicMonsterSummonList.ContainsKey( stageSummonData.SummonId) ) {
						Debug.LogError("StageEvent.SummonId not found. SummonId id:" + stageSummonData.SummonId);
						continue;
					}
					// An unknown SummonId is skipped once it has been logged, so this lookup only
					// runs for known ids.
					ZZDP_MonsterSummon summonData = ZZDataContainer.Instance.dicMonsterSummonList[ stageSummonData.SummonId  ];
			
					foreach( int monIndex in summonData.MonsterIdList ) {
						// A monster id of 0 marks an empty slot in the summon's list.
						if( monIndex == 0 )continue;
						if( !ZZDataContainer.Instance.dicMonsterList.ContainsKey( monIndex ) ) {
							Debug.LogError("summondata invalid. not found monsterId : " + monIndex);
							continue;
						}
						
						ZZData_Monster monster = ZZDataContainer.Instance.dicMonsterList[ monIndex ];
						// This destroy effect is checked only against the small list, so the name
						// can also sit in the regular effect list.
						if( !string.IsNullOrEmpty( monster.DestroyEffect ) && !effectSmallPrefabNameList.Contains(monster.DestroyEffect) )
							effectSmallPrefabNameList.Add( monster.DestroyEffect );

						// A boss's skills are collected only the first time its name is seen. Its
						// summon skills are walked each time it appears.
						if( summonData.EnemyType == ZZGameDefine.EnemyType.BOSS ) {
							if( !bossEnemyPrefabNameList.Contains(monster.Name) ) {
								bossEnemyPrefabNameList.Add( monster.Name );

								if( !monsterSkillList.Contains( monster.SkillIndex1 ) ) monsterSkillList.Add( monster.SkillIndex1 );
								if( !monsterSkillList.Contains( monster.SkillIndex2 ) ) monsterSkillList.Add( monster.SkillIndex2 );

							}

							//소환 몬스터...
							ZZDP_Enemy ZzdpEnemy = new ZZDP_Enemy( monster.MonsterId, 1 );
							// Monsters a boss summons are pooled as normal enemies. Their skills
							// and destroy effects are collected the same way.
							foreach( int summonSkillIndex in ZzdpEnemy.summonSkillList ) {
								if( !ZZDataContainer.Instance.dicMonsterSummonList.ContainsKey( summonSkillIndex) ) {
									Debug.LogError("summonSkill not found. summonSkill id:" + summonSkillIndex);
									continue;
								}
								ZZDP_MonsterSummon summonSkillData = ZZDataContainer.Instance.dicMonsterSummonList[ summonSkillIndex  ];
								foreach( int summonMonIndex in summonSkillData.MonsterIdList ) {
									if( summonMonIndex == 0 )continue;
									if( !ZZDataContainer.Instance.dicMonsterList.ContainsKey( summonMonIndex ) ) {
										Debug.LogError("summondata invalid. not found monsterId : " + summonMonIndex);
										continue;
									}								
									ZZData_Monster summonMonster =  ZZDataContainer.Instance.dicMonsterList[ summonMonIndex ];
									if( !normalEnemyPrefabNameList.Contains( summonMonster.Name ) ) {
										normalEnemyPrefabNameList.Add( summonMonster.Name );
										if( !monsterSkillList.Contains( summonMonster.SkillIndex1 ) ) monsterSkillList.Add( summonMonster.SkillIndex1 );
										if( !monsterSkillList.Contains( summonMonster.SkillIndex2 ) ) monsterSkillList.Add( summonMonster.SkillIndex2 );
										if( !string.IsNullOrEmpty( summonMonster.DestroyEffect ) && !effectSmallPrefabNameList.Contains( summonMonster.DestroyEffect ) )
											effectSmallPrefabNameList.Add( summonMonster.DestroyEffect );
									}
								}
							}

						} else {
							// Normal monsters add their name and both skill indexes once. Later
							// sightings of the same name add nothing.
							if( !normalEnemyPrefabNameList.Contains(monster.Name) ) {
								normalEnemyPrefabNameList.Add( monster.Name );
								if( !monsterSkillList.Contains( monster.SkillIndex1 ) ) monsterSkillList.Add( monster.SkillIndex1 );
								if( !monsterSkillList.Contains( monster.SkillIndex2 ) ) monsterSkillList.Add( monster.SkillIndex2 );
							}
						}					
					}				
				}
			}
		}

		//몬스터 스킬 추가.
		foreach( int skillid in monsterSkillList ) {
			// Each collected monster skill id can yield several bullet skills. Each one
			// contributes its bullet prefab and optional destroy and create effects.
			List<ZZData_BulletSkill> skilllist = ProjectCUtil.GetSkillDataList( ZZGameDefine.SkillOwner.MONSTER, skillid );
			foreach( ZZData_BulletSkill skill in skilllist ) {

				if( !bulletPrefabNameList.Contains( skill.Prefab ))
					bulletPrefabNameList.Add( skill.Prefab );
				if( !string.IsNullOrEmpty(skill.DestroyEffect) && !IsContainsEffectPrefabName(skill.DestroyEffect))
					effectPrefabNameList.Add( skill.DestroyEffect );

				if( !string.IsNullOrEmpty(skill.CreateEffect) && !IsContainsEffectPrefabName(skill.CreateEffect))
					effectSmallPrefabNameList.Add( skill.CreateEffect );
			}
		} 

		//COMMON INGAME PREFAB 목록 추가
		effectPrefabNameList.Add("Effect - DeadEnemy");
		effectPrefabNameList.Add("Effect - DeadEnemy2");
		effectPrefabNameList.Add("M_2D_FireHit_01");		
		effectPrefabNameList.Add("M_2D_GroundExplode_01");	
		// Element hit effects are always queued, whatever elements the stage actually uses.
		effectPrefabNameList.Add( ProjectCUtil.GetMonsterHitElementEffectName( ZZGameDefine.ElementType.Fire ) );
		effectPrefabNameList.Add( ProjectCUtil.GetMonsterHitElementEffectName( ZZGameDefine.ElementType.Water ) );
		effectPrefabNameList.Add( ProjectCUtil.GetMonsterHitElementEffectName( ZZGameDefine.ElementType.Wind ) );
		effectPrefabNameList.Add( ProjectCUtil.GetBulletHitElementEffectName( ZZGameDefine.ElementType.Fire ) );
		effectPrefabNameList.Add( ProjectCUtil.GetBulletHitElementEffectName( ZZGameDefine.ElementType.Water ) );
		effectPrefabNameList.Add( ProjectCUtil.GetBulletHitElementEffectName( ZZGameDefine.ElementType.Wind ) );
		effectPrefabNameList.Add( ProjectCUtil.GetMonsterCriticalHitElementEffectName( ZZGameDefine.ElementType.Fire ) );

		//로딩 개수
		maxLoadPrefabCount = bossEnemyPrefabNameList.Count;
		// The extra 5 matches the five Resources.Load calls in PreloadUI, each of which increments
		// currentLoadPrefabCount.
		maxLoadPrefabCount += normalEnemyPrefabNameList.Count;
		maxLoadPrefabCount += bulletPrefabNameList.Count;
		maxLoadPrefabCount += effectPrefabNameList.Count;
		maxLoadPrefabCount += effectSmallPrefabNameList.Count;
		maxLoadPrefabCount += 5;
		
		//스폰 개수
		maxObjectPoolCount = bossEnemyPrefabNameList.Count * BOSS_ENEMY_POOL_COUNT;
		// Example: 1 boss, 3 normal, 6 bullets, 11 effects and 2 small effects give 1 + 9 + 36 +
		// 55 + 2 = 103, then 129 with the constant added below.
		maxObjectPoolCount += normalEnemyPrefabNameList.Count * NORMAL_ENEMY_POOL_COUNT;
		maxObjectPoolCount += bulletPrefabNameList.Count * BULLET_POOL_COUNT;
		maxObjectPoolCount += effectPrefabNameList.Count * EFFECT_POOL_COUNT;
		maxObjectPoolCount += effectSmallPrefabNameList.Count * EFFECT_SMALL_POOL_COUNT;
		maxObjectPoolCount += 26;

		// Waiting one frame lets the progress totals be seen before any loading starts.
		yield return null;
		StartCoroutine( LoadStageAssetbundle() );
	}

	IEnumerator LoadStageAssetbundle() {

		List<string> reqList = new List<string>();
		// Boss and normal enemy prefabs go into one single-bundle request. Its callback continues
		// the chain.
		foreach( string enemyName in bossEnemyPrefabNameList ) {
			reqList.Add( "Assets/ABResource/_Resources/AB/EnemyPrefab/" + enemyName + ".prefab" );
		}
		foreach( string enemyName in normalEnemyPrefabNameList ) {
			reqList.Add( "Assets/ABResource/_Resources/AB/EnemyPrefab/" + enemyName + ".prefab" );
		}
		AssetBundleManager.LoadSingleAssetbundle(reqList, OnSingleAssetbundleLoadComplete);

		//임시 몬스터 로딩 카운트
		int count = bossEnemyPrefabNameList.Count + normalEnemyPrefabNameList.Count;
		// Enemy load progress advances by one every 0.05 s regardless of the real load. For
		// example, 4 enemies add 4 over about 0.2 s, whether the callback fires earlier or later.
		for( int i = 0  ; i < count ; i++ ) {
			yield return new WaitForSeconds(0.05f);
			currentLoadPrefabCount ++;
		}

		yield return null;
	}

	void OnSingleAssetbundleLoadComplete(Dictionary<string,Object> output, string error ) {

		// On an error the prefabs that did load are kept and the multi asset stage still starts,
		// so the chain goes on.
		if( !string.IsNullOrEmpty(error) ) {
			Debug.Log(  error );
		}

		Debug.Log("ingame ResourceManager single LoadAssetbundle compelte");
		Debug.Log( output.Count );
		// Keys already present are kept, so a prefab loaded earlier is not replaced.
		foreach( string key in output.Keys ) {
			GameObject obj = output[ key ] as GameObject;
			if( !dicPrefab.ContainsKey( key ) )
				dicPrefab.Add( key, obj );
		}

		StartCoroutine( StartLoadMultiAsset() );
	}

	IEnumerator StartLoadMultiAsset() {

		// A copy, so found names can be removed. A prefab listed in several bullet bundles is
		// taken only from the first bundle that has it.
		List<string> tempBullestPrefabList = new List<string>( bulletPrefabNameList );

		loadMultiAssetList.Clear();
		foreach( MultiBundleInfo bundleInfo in AssetBundleManager.GetAssetbundleInfoSet().multiAssetInfoList_ ) {
			// Only bundles whose name contains bullets_ are searched. Each one is queued even if
			// none of its paths match.
			if( bundleInfo.assetName_.Contains("bullets_") ) {
				MultiBundleInfo multi = new MultiBundleInfo();
				multi.assetName_ = bundleInfo.assetName_;
				Debug.Log( multi.assetName_ );
				
				foreach( string path in bundleInfo.objectPathList_ ) {
					if( tempBullestPrefabList.Contains( ProjectCUtil.GetNameByUrl( path ) ) ) {
						multi.objectPathList_.Add( path );
						tempBullestPrefabList.Remove( ProjectCUtil.GetNameByUrl( path ) );
					}
				}
				loadMultiAssetList.Add( multi );
			}
		}
		// Any names left over were in no bullets_ bundle. They are logged, and they also fail the
		// dicPrefab lookup in PreloadStageObjects later.
		if( tempBullestPrefabList.Count > 0 ) {
			foreach( string name in tempBullestPrefabList ) {
				Debug.LogError("not found Bullet multi asset : " + name);
			}
		}


		List<string> tempEffectPrefabList = new List<string>( effectPrefabNameList );

		foreach( MultiBundleInfo bundleInfo in AssetBundleManager.GetAssetbundleInfoSet().multiAssetInfoList_ ) {
			if( bundleInfo.assetName_.Contains("effect_") ) {
				MultiBundleInfo multi = new MultiBundleInfo();
				multi.assetName_ = bundleInfo.assetName_;
				
				foreach( string path in bundleInfo.objectPathList_ ) {
					Debug.Log( path );
					if( tempEffectPrefabList.Contains( ProjectCUtil.GetNameByUrl( path ) ) ) {
						multi.objectPathList_.Add( path );
						tempEffectPrefabList.Remove( ProjectCUtil.GetNameByUrl( path ) );
					}
				}
				loadMultiAssetList.Add( multi );
			}
		}

		if( tempEffectPrefabList.Count > 0 ) {
			foreach( string name in tempEffectPrefabList ) {
				Debug.LogError("not found Effect multi asset : " + name);
			}
		}
		

		//smalleffect
		tempEffectPrefabList = new List<string>( effectSmallPrefabNameList );
		
		// Small effects scan the same effect_ bundles again. A bundle can therefore be queued
		// twice, each time with a different subset of objects.
		foreach( MultiBundleInfo bundleInfo in AssetBundleManager.GetAssetbundleInfoSet().multiAssetInfoList_ ) {
			if( bundleInfo.assetName_.Contains("effect_") ) {
				MultiBundleInfo multi = new MultiBundleInfo();
				multi.assetName_ = bundleInfo.assetName_;
				
				foreach( string path in bundleInfo.objectPathList_ ) {
					Debug.Log( path );
					if( tempEffectPrefabList.Contains( ProjectCUtil.GetNameByUrl( path ) ) ) {
						multi.objectPathList_.Add( path );
						tempEffectPrefabList.Remove( ProjectCUtil.GetNameByUrl( path ) );
					}
				}
				loadMultiAssetList.Add( multi );
			}
		}


		// Sends the first queued request. OnMultiAssetbundleLoadComplete sends the rest one by
		// one.
		LoadMultiAsset();

		yield return null;
	}

	void LoadMultiAsset() {
		// With an empty queue, no request is sent and no callback fires, so the chain does not
		// reach PreloadStageObjects.
		if( loadMultiAssetList.Count <= 0 )return;
		
		List<string> objectnames = new List<string>();
		foreach( string objPath in loadMultiAssetList[0].objectPathList_ ) {
			objectnames.Add( ProjectCUtil.GetNameByUrl( objPath ));
		} 
		AssetBundleManager.LoadMultiAssetbundle( loadMultiAssetList[0].assetName_, OnMultiAssetbundleLoadComplete, objectnames );
		// The head is removed right after its request goes out. The callback's count check
		// therefore sees only the bundles still waiting.
		loadMultiAssetList.RemoveAt( 0 );
	}

	/// <summary>
	/// When the queue is empty this callback starts the pool preload. On an error it keeps the
	/// objects that did load and goes on with the remaining bundles or the pool preload.
	/// </summary>
	void OnMultiAssetbundleLoadComplete( Dictionary<string,List<Object>> output, string error ) {

		if( !string.IsNullOrEmpty(error) ) {
			Debug.Log(  error );
		}

		
		foreach( List<Object> list in output.Values ) {			
			foreach( Object ob in list ) {
				
				// Every returned object counts toward progress, including one whose name is
				// already in dicPrefab.
				currentLoadPrefabCount ++;
				if( !dicPrefab.ContainsKey( ob.name ) )
					dicPrefab.Add( ob.name, ob as GameObject );
			}
		}
		
		if( loadMultiAssetList.Count > 0 ) {
			LoadMultiAsset();
		} else {
			StartCoroutine( PreloadStageObjects() );
		}
	}

	/// <summary>
	/// Creates one prefab pool per loaded name, in the same order and with the same counts used for
	/// maxObjectPoolCount.
	/// </summary>
	IEnumerator PreloadStageObjects() {

		//보스 몬스터들.
		foreach( string enemyName in bossEnemyPrefabNameList) {

			// A missing prefab is logged and skipped. Its share of maxObjectPoolCount is never
			// added, so progress stays below 1 for this load.
			if( !dicPrefab.ContainsKey( enemyName ) ) {
				Debug.LogError("prefab not found " + enemyName );
				continue;
			}
			InitSpawnPool( dicPrefab[enemyName].transform, BOSS_ENEMY_POOL_COUNT );
			for( int i = 0 ; i < BOSS_ENEMY_POOL_COUNT ; ++i ) {
				currentObjectPoolCount ++;
				// The bar advances one instance per frame, matching the preloadFrames given to the
				// pool.
				for( int j = 0 ; j < PRELOAD_WAIT_FRAME ; ++j ) yield return null;
			}
		}

		//일반 몬스터들.
		foreach( string enemyName in normalEnemyPrefabNameList) {
			
			if( !dicPrefab.ContainsKey( enemyName ) ) {
				Debug.LogError("prefab not found " + enemyName );
				continue;
			}
			InitSpawnPool( dicPrefab[enemyName].transform, NORMAL_ENEMY_POOL_COUNT );
			for( int i = 0 ; i < NORMAL_ENEMY_POOL_COUNT ; ++i ) {
				currentObjectPoolCount ++;
				for( int j = 0 ; j < PRELOAD_WAIT_FRAME ; ++j ) yield return null;
			}
		}

		//총알들.
		foreach( string bulletName in bulletPrefabNameList ) {
			
			if( !dicPrefab.ContainsKey( bulletName ) ) {
				Debug.LogError("prefab not found " + bulletName );
				continue;
			}
			InitSpawnPool( dicPrefab[bulletName].transform, BULLET_POOL_COUNT );
			for( int i = 0 ; i < BULLET_POOL_COUNT ; ++i ) {
				currentObjectPoolCount ++;
				for( int j = 0 ; j < PRELOAD_WAIT_FRAME ; ++j ) yield return null;
			}
		}

		//effect
		foreach( string effectName in effectPrefabNameList ) {
			
			if( !dicPrefab.ContainsKey( effectName ) ) {
				Debug.LogError("prefab not found " + effectName );
				continue;
			}

			InitSpawnPool( dicPrefab[effectName].transform, EFFECT_POOL_COUNT );
			for( int i = 0 ; i < EFFECT_POOL_COUNT ; ++i ) {
				currentObjectPoolCount ++;
				for( int j = 0 ; j < PRELOAD_WAIT_FRAME ; ++j ) yield return null;
			}
		}
		//smalleffect
		foreach( string effectName in effectSmallPrefabNameList ) {
			
			if( !dicPrefab.ContainsKey( effectName ) ) {
				Debug.LogError("prefab not found " + effectName );
				continue;
			}
			
			InitSpawnPool( dicPrefab[effectName].transform, EFFECT_SMALL_POOL_COUNT );
			for( int i = 0 ; i < EFFECT_SMALL_POOL_COUNT ; ++i ) {
				currentObjectPoolCount ++;
				for( int j = 0 ; j < PRELOAD_WAIT_FRAME ; ++j ) yield return null;
			}
		}


		// The pool stage ends here, and the UI prefabs are pooled next.
		StartCoroutine( PreloadUI() );

		yield return null;
	}

	IEnumerator PreloadUI() {
		//enemy small guage bar
		int smallGuageBarPoolCount = 5;
		// UI prefabs come from Resources, not bundles. Each Resources.Load adds one to the load
		// count, then waits a frame before its pool is created.
		GameObject prefab = Resources.Load<GameObject>("UI/EnemyGaugeBarSmall");
		currentLoadPrefabCount ++;
		yield return null;
		InitSpawnPool( prefab.transform, smallGuageBarPoolCount );
		for( int i = 0 ; i < smallGuageBarPoolCount ; ++i ) {
			currentObjectPoolCount ++;
			for( int j = 0 ; j < PRELOAD_WAIT_FRAME ; ++j ) yield return null;
		}

		//boss guage bar
		int bossGuageBarPoolCount = 1;
		prefab = Resources.Load<GameObject>("UI/BossGaugeBar");
		currentLoadPrefabCount ++;
		yield return null;
		InitSpawnPool( prefab.transform, bossGuageBarPoolCount );
		for( int i = 0 ; i < bossGuageBarPoolCount ; ++i ) {
			currentObjectPoolCount ++;
			for( int j = 0 ; j < PRELOAD_WAIT_FRAME ; ++j ) yield return null;
		}

		//label damage
		int damagelabelPoolCount = 10;
		prefab = Resources.Load<GameObject>("UI/Label - Damage");
		currentLoadPrefabCount ++;
		yield return null;
		InitSpawnPool( prefab.transform, damagelabelPoolCount );
		for( int i = 0 ; i < damagelabelPoolCount ; ++i ) {
			currentObjectPoolCount ++;
			for( int j = 0 ; j < PRELOAD_WAIT_FRAME ; ++j ) yield return null;
		}

		//label critical damage
		int criticalLabelPoolCount = 5;
		prefab = Resources.Load<GameObject>("UI/Label - CriticalDamage");
		currentLoadPrefabCount ++;
		yield return null;
		InitSpawnPool( prefab.transform, criticalLabelPoolCount );
		for( int i = 0 ; i < criticalLabelPoolCount ; ++i ) {
			currentObjectPoolCount ++;
			for( int j = 0 ; j < PRELOAD_WAIT_FRAME ; ++j ) yield return null;
		}

		//coin
		int coinPoolCount = 10;
		prefab = Resources.Load<GameObject>("Ingame/GameItem - Coin");
		currentLoadPrefabCount ++;
		yield return null;
		InitSpawnPool( prefab.transform, coinPoolCount );
		for( int i = 0 ; i < coinPoolCount ; ++i ) {
			currentObjectPoolCount ++;
			for( int j = 0 ; j < PRELOAD_WAIT_FRAME ; ++j ) yield return null;
		}

		StartCoroutine( PreloadCustomObject() );
	}

	IEnumerator PreloadCustomObject() {
		yield return null;
		// From here on, progress no longer moves. The texture requests chain through callbacks
		// until completion.
		LoadCharacterIconCircleTexture();
	}

	void LoadCharacterIconCircleTexture() {

		List<string> reqList = new List<string>();
		// Requests one battle icon per equipped character, using the character's image name.
		foreach( ZZDP_Character charData in Singleton<BattleDataController>.Instance.EquipCharacters ) {
			reqList.Add( "Assets/ABResource/_Resources/AB/Texture/CharacterBattleIcon/battle_" + charData.Cha_Img + ".png");
		}

		AssetBundleManager.LoadSingleAssetbundle( reqList, delegate( Dictionary<string, Object> dicObj, string error ){			
			foreach( string key in dicObj.Keys ) {			
				// Add relies on Clear having emptied the dictionary, because Add throws on a
				// repeated key.
				dicCharacterBattleIconTexture.Add( key, dicObj[key] as Texture );
			}
			
			LoadCutinTexture();
		});
	}

	void LoadCutinTexture() {
		
		List<string> reqList = new List<string>();
		foreach( ZZDP_Character charData in Singleton<BattleDataController>.Instance.EquipCharacters ) {
			reqList.Add( "Assets/ABResource/_Resources/AB/Texture/CharacterCutin/cutin_" + charData.Cha_Img + ".png");
		}
		
		AssetBundleManager.LoadSingleAssetbundle( reqList, delegate( Dictionary<string, Object> dicObj, string error ){			
													foreach( string key in dicObj.Keys ) {			
														// When the cut-ins are stored, the background
														// texture, the last stage of the chain, is loaded.
														dicCutinTexture.Add( key, dicObj[key] as Texture );
													}
													
													LoadIngameBackGroundTexture();
												});
	}

	void LoadIngameBackGroundTexture() {
		
		// The stage's background name is used both in the path and as the result key.
		string assetUrl = "Assets/ABResource/_Resources/AB/Texture/IngameBackground/" + Singleton<BattleDataController>.Instance.CurrentDpStage.DpBattleBg + ".png"; 

		AssetBundleManager.LoadSingleAssetbundle(assetUrl, 
		                                         delegate(Dictionary<string, Object> dicObj, string error) {
													if( dicObj.Count > 0 ) {					
														// Clear does not reset ingameBackgroundTexture, so
														// when nothing is returned the previous load's
														// texture stays.
														ingameBackgroundTexture = dicObj[Singleton<BattleDataController>.Instance.CurrentDpStage.DpBattleBg] as Texture;					
													}
													
													// The callback runs before bLoadComplete is set, so
													// IsComplete still returns false inside it.
													if( completeCallback != null ) completeCallback();
												    bLoadComplete = true;

													}
		);
	}

	public bool IsComplete() {
		return bLoadComplete;
	}

	public Texture GetIngameBackgroundTexture() {	
		return ingameBackgroundTexture;
	}

	/// <summary>
	/// Adds a pool for the given prefab with instances preloaded over PRELOAD_WAIT_FRAME frames.
	/// The pool must already exist from InitManager.
	/// </summary>
	public void InitSpawnPool( Transform prefab, int preLoadingCount = 5 ) {

		PrefabPool newPrefabPool = new PrefabPool( prefab );
		newPrefabPool.preloadTime = true;
		newPrefabPool.preloadAmount = preLoadingCount;
		newPrefabPool.preloadFrames = PRELOAD_WAIT_FRAME;
		
		spawnPool.CreatePrefabPool(newPrefabPool);
	}

	public Transform Spawn( string name ) {
		// The name must match a prefab pooled during the load.
		return spawnPool.Spawn( name );
	}
	 
	public Transform SpawnDirectFromResource( string resourcePath ) {
		// Resources paths are cached in dicPrefab alongside the bundle names. A repeat call does
		// not load again.
		if( !dicPrefab.ContainsKey( resourcePath ) ){
			GameObject obj = Resources.Load( resourcePath ) as GameObject;
			if( obj != null ) {
				dicPrefab.Add( resourcePath, obj );
			}
		}
		// If Resources.Load returned null, nothing was cached, and this lookup throws
		// KeyNotFoundException.
		return spawnPool.Spawn( dicPrefab[resourcePath] );
	}

	public void DestroySpawnPoolAll(){
		// Every PoolManager pool is destroyed, so anything still spawned goes with them.
		PoolManager.Pools.DestroyAll();
		spawnPool = null;
	}
	public void Despawn( Transform ob ) {
		spawnPool.Despawn( ob );
	}

	public void DespawnByTime( Transform ob, float time) {
		StartCoroutine(CoroutineDeSpawnObject( ob, time));
	}
	public void DespawnByRealTime( Transform ob, float time) {
		StartCoroutine(CoroutineDeSpawnObjectByRealTime( ob, time));
	}
	/// <summary>
	/// Despawns after the given time, counted with Time.deltaTime. A time of 0 or less despawns at
	/// once, within the StartCoroutine call.
	/// </summary>
	IEnumerator CoroutineDeSpawnObject( Transform ob, float time) {
		float curTime = 0.0f;
		// Example: 0.5 s at 60 frames per second takes about 30 frames.
		while( time  > curTime ) {
			curTime += Time.deltaTime;
			yield return null;
		}
		// Unity's null check catches an object destroyed while waiting. That case ends without
		// despawning.
		if( ob == null ) yield break;
		// The object is moved back under the manager before being returned to the pool.
		ob.transform.parent = this.transform;
		IngameResourceManager.Instance.Despawn(ob);
	}
	IEnumerator CoroutineDeSpawnObjectByRealTime( Transform ob, float time) {
		float curTime = 0.0f;
		while( time  > curTime ) {
			// Same as CoroutineDeSpawnObject, but the wait accumulates RealTime.deltaTime instead
			// of Time.deltaTime.
			curTime += RealTime.deltaTime;
			yield return null;
		}
		if( ob == null ) yield break;
		ob.transform.parent = this.transform;
		IngameResourceManager.Instance.Despawn(ob);
	}

}
