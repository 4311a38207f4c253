// Stand-in for PoolManager (PathologicalGames: PoolManager, SpawnPoolsDict, SpawnPool, PrefabPool): pools that instantiate, reuse, activate and deactivate instances of prefabs.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	/// <summary>The live pools by name.</summary>
	public class SpawnPoolsDict
	{
		readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

		/// <summary>A new pool on a new GameObject of that name; a live pool of that name is returned as it is.</summary>
		public SpawnPool Create(string poolName)
		{
			SpawnPool pool;
			if (pools.TryGetValue(poolName, out pool) && pool != null)
				return pool;
			GameObject go = new GameObject(poolName + "Pool");
			pool = go.AddComponent<SpawnPool>();
			pool.poolName = poolName;
			pools[poolName] = pool;
			return pool;
		}

		/// <summary>Destroys every pool with its instances.</summary>
		public void DestroyAll()
		{
			foreach (SpawnPool pool in new List<SpawnPool>(pools.Values))
				if (pool != null)
					Object.Destroy(pool.gameObject);
			pools.Clear();
		}

		internal void Remove(SpawnPool pool)
		{
			SpawnPool known;
			if (pool.poolName != null && pools.TryGetValue(pool.poolName, out known) && ReferenceEquals(known, pool))
				pools.Remove(pool.poolName);
		}
	}

	/// <summary>The instances of one prefab: those in use and those despawned, ready for reuse.</summary>
	public class PrefabPool
	{
		public Transform prefab;
		/// <summary>When true, the preloaded instances are made over preloadFrames frames instead of at once.</summary>
		public bool preloadTime;
		public int preloadAmount = 1;
		public int preloadFrames = 2;

		internal readonly List<Transform> spawned = new List<Transform>();
		internal readonly List<Transform> despawned = new List<Transform>();

		public PrefabPool(Transform prefab)
		{
			this.prefab = prefab;
		}

		internal int Count
		{
			get { return spawned.Count + despawned.Count; }
		}

		internal void Forget()
		{
			spawned.RemoveAll(t => t == null);
			despawned.RemoveAll(t => t == null);
		}
	}

	public class SpawnPool : MonoBehaviour
	{
		[SerializeField]
		internal string poolName = "";

		bool keepOnLoad;
		readonly List<PrefabPool> prefabPools = new List<PrefabPool>();

		public bool dontDestroyOnLoad
		{
			get { return keepOnLoad; }
			set
			{
				keepOnLoad = value;
				if (value)
					DontDestroyOnLoad(gameObject);
			}
		}

		/// <summary>Adds the prefab's pool and preloads its instances, deactivated, now or over frames.</summary>
		public void CreatePrefabPool(PrefabPool prefabPool)
		{
			if (prefabPool == null || prefabPool.prefab == null)
				return;
			if (FindPool(prefabPool.prefab.gameObject) != null)
				return;
			prefabPools.Add(prefabPool);
			if (prefabPool.preloadTime && prefabPool.preloadFrames > 1)
				StartCoroutine(PreloadOverFrames(prefabPool));
			else
				while (prefabPool.Count < prefabPool.preloadAmount)
					prefabPool.despawned.Add(NewInstance(prefabPool, false));
		}

		IEnumerator PreloadOverFrames(PrefabPool prefabPool)
		{
			int perFrame = (prefabPool.preloadAmount + prefabPool.preloadFrames - 1) / prefabPool.preloadFrames;
			while (prefabPool.Count < prefabPool.preloadAmount && prefabPool.prefab != null)
			{
				for (int i = 0; i < perFrame && prefabPool.Count < prefabPool.preloadAmount; i++)
					prefabPool.despawned.Add(NewInstance(prefabPool, false));
				yield return null;
			}
		}

		/// <summary>An instance of the pooled prefab with that name, or null (and an error) if no pool holds it.</summary>
		public Transform Spawn(string prefabName)
		{
			foreach (PrefabPool prefabPool in prefabPools)
				if (prefabPool.prefab != null && prefabPool.prefab.name == prefabName)
					return Spawn(prefabPool);
			Debug.LogError("SpawnPool " + poolName + ": no prefab named " + prefabName);
			return null;
		}

		/// <summary>An instance of the prefab; a prefab not pooled yet gets a pool of its own.</summary>
		public Transform Spawn(GameObject prefab)
		{
			if (prefab == null)
				return null;
			PrefabPool prefabPool = FindPool(prefab);
			if (prefabPool == null)
			{
				prefabPool = new PrefabPool(prefab.transform);
				prefabPool.preloadAmount = 0;
				prefabPools.Add(prefabPool);
			}
			return Spawn(prefabPool);
		}

		/// <summary>Sends "OnDespawned", deactivates the instance and keeps it under the pool for reuse.</summary>
		public void Despawn(Transform instance)
		{
			if (instance == null)
				return;
			foreach (PrefabPool prefabPool in prefabPools)
			{
				if (!prefabPool.spawned.Contains(instance))
					continue;
				prefabPool.spawned.Remove(instance);
				instance.gameObject.SendMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
				instance.parent = transform;
				instance.gameObject.SetActive(false);
				prefabPool.despawned.Add(instance);
				return;
			}
			Debug.LogError("SpawnPool " + poolName + ": " + instance.name + " was not spawned by this pool");
		}

		Transform Spawn(PrefabPool prefabPool)
		{
			prefabPool.Forget();
			Transform instance;
			if (prefabPool.despawned.Count > 0)
			{
				instance = prefabPool.despawned[0];
				prefabPool.despawned.RemoveAt(0);
			}
			else
				instance = NewInstance(prefabPool, true);
			instance.parent = transform;
			instance.position = prefabPool.prefab.position;
			instance.rotation = prefabPool.prefab.rotation;
			instance.localScale = prefabPool.prefab.localScale;
			prefabPool.spawned.Add(instance);
			instance.gameObject.SetActive(true);
			instance.gameObject.SendMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
			return instance;
		}

		Transform NewInstance(PrefabPool prefabPool, bool active)
		{
			GameObject go = (GameObject)Instantiate(prefabPool.prefab.gameObject);
			go.name = prefabPool.prefab.name;
			go.transform.parent = transform;
			if (!active)
				go.SetActive(false);
			return go.transform;
		}

		PrefabPool FindPool(GameObject prefab)
		{
			foreach (PrefabPool prefabPool in prefabPools)
				if (prefabPool.prefab != null && prefabPool.prefab.gameObject == prefab)
					return prefabPool;
			return null;
		}

		void OnDestroy()
		{
			PoolManager.Pools.Remove(this);
		}
	}
}
