/*
 * Keeps NGUI atlases loaded from asset bundles, one list per ATLAS_ENUM category, in a singleton
 * that survives scene loads. A load first empties the cache. It then collects the numbered prefab
 * paths (prefix plus 1, 2, …) that AssetBundleManager reports as cached and asks for them in one
 * batch. The UIAtlas of each returned object is stored under its category. LoadAtlasAll chains the
 * categories in enum order through currentLoadAtlasIndex, while LoadAtlas loads one category. The
 * Get*Icon lookups then scan a category for the atlas that holds a sprite name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AtlasManagerForNGUI : Singleton<AtlasManagerForNGUI>
{
	public UIAtlas defaultUiAtlas;

	/// <summary>
	/// Filled in OnAwake and ClearCache with one list per enum name, so it also holds an unused
	/// MAX_COUNT key (five names give keys 0 to 4).
	/// </summary>
	Dictionary<ATLAS_ENUM, List<UIAtlas>> dicAtlas = new Dictionary<ATLAS_ENUM, List<UIAtlas>>();

	private int currentLoadAtlasIndex = 0;

	/// <summary>
	/// Set only after the last requested batch arrives, and after callBack has run, so
	/// IsLoadComplete still returns false inside the callback.
	/// </summary>
	private bool bComplete = false;
	private Action callBack = null;

	public bool IsLoadComplete()
	{
		return bComplete;
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		DontDestroyOnLoad(this);

		Resources.UnloadUnusedAssets();
		GC.Collect();

		// GetNames counts every enum member, MAX_COUNT included, which is why the casts from 0 up
		// to count stay valid keys.
		int count = (int)System.Enum.GetNames(typeof(ATLAS_ENUM)).Length;
		for (int i = 0; i < count; i++)
		{
			dicAtlas.Add((ATLAS_ENUM)i, new List<UIAtlas>());
		}
	}

	/// <summary>
	/// Unloads every cached atlas texture, then rebuilds the empty per-category lists so later
	/// lookups still find their key, and marks loading as incomplete.
	/// </summary>
	public void ClearCache()
	{
		foreach (var list in dicAtlas.Values)
		{
			for(int i=0;i<list.Count;i++)
			{
				Resources.UnloadAsset(list[i].spriteMaterial.mainTexture);
				list[i] = null;
			}
			list.Clear();
		}
		dicAtlas.Clear();

		// The deferred Unload runs at the end of the frame, after the lists above no longer hold
		// the atlases.
		StartCoroutine(Unload());

		int count = (int)System.Enum.GetNames(typeof(ATLAS_ENUM)).Length;
		for (int i = 0; i < count; i++)
		{
			dicAtlas.Add((ATLAS_ENUM)i, new List<UIAtlas>());
		}

		bComplete = false;
	}

	IEnumerator Unload()
	{
		yield return new WaitForEndOfFrame();
		GC.Collect();
		Resources.UnloadUnusedAssets();
	}


	public UIAtlas GetDefaultUIAtlas()
	{
		return defaultUiAtlas;
	}

	public void LoadAtlasAll(Action onComplete= null)
	{
		ClearCache();

		callBack = onComplete;
		currentLoadAtlasIndex = 0;
		// The post-increment leaves the index at 1, so the callback of this first batch starts
		// category 1 next.
		StartCoroutine(LoadAssetAtlas((ATLAS_ENUM)currentLoadAtlasIndex++));
	}

	public void LoadAtlas(ATLAS_ENUM type, Action onComplete= null)
	{
		ClearCache();

		Debug.Log("load atlas");
		callBack = onComplete;
		StartCoroutine(LoadAssetAtlas(type, false));
	}

	/// <summary>
	/// Waits one frame, then builds the URL list. With bAutoLoad set it keeps starting the next
	/// category until all four are loaded.
	/// </summary>
	IEnumerator LoadAssetAtlas(ATLAS_ENUM type, bool bAutoLoad = true)
	{
		List<string> reqUrlList = new List<string>();

		string prefix = string.Empty;

		switch (type)
		{
			case ATLAS_ENUM.WORLD_LIST_ICON:
				prefix = "atlas_world_list_icon_";
				break;
			case ATLAS_ENUM.CHARACTER_ICON:
				prefix = "atlas_character_icon_";
				break;
			case ATLAS_ENUM.EQUIP_ITEM_ICON:
				prefix = "atlas_equip_icon_";
				break;
			case ATLAS_ENUM.COMMON_ITEM_ICON:
				prefix = "atlas_item_icon_";
				break;
		}

		yield return null;

		int index = 1;
		// Stops at the first number not in the cache, so a gap ends the list. Example: if _1 and
		// _2 are cached but _3 is not, two URLs are requested, and if _1 is missing, none are.
		while(true)
		{
			string filename = "Assets/ABResource/_Resources/AB/AtlasPrefab/" + prefix + index;
			string url = filename +".prefab";
			if (AssetBundleManager.IsLoadedCacahe(url))
			{
				reqUrlList.Add(url);
				index++;
			}
			else
			{
				break;
			}
		}

		AssetBundleManager.LoadSingleAssetbundle(reqUrlList, (dic, errorstring) => {
			foreach (var key in dic.Keys)
			{
				dicAtlas[type].Add((dic[key] as GameObject).GetComponent<UIAtlas>());
			}

			if (bAutoLoad)
			{
				// After COMMON_ITEM_ICON (3) the index has been bumped to 4, which equals
				// MAX_COUNT, so the chain ends here.
				if (currentLoadAtlasIndex >= (int)ATLAS_ENUM.MAX_COUNT)
				{

					if (callBack != null)
					{
						callBack();
					}
					bComplete = true;
				}
				else
				{
					StartCoroutine(LoadAssetAtlas((ATLAS_ENUM)currentLoadAtlasIndex++));
				}
			}
			else
			{
				if (callBack != null)
				{
					callBack();
				}
				bComplete = true;
			}
		 });
	}

	/// <summary>
	/// Returns the first atlas in load order whose sprite list contains the name, or null with an
	/// error log when none does. Empty or null names return null at once.
	/// </summary>
	public UIAtlas GetWorldStageIcon(string spritename)
	{
		if (string.IsNullOrEmpty(spritename))
			return null;

		foreach(var atlas in dicAtlas[ATLAS_ENUM.WORLD_LIST_ICON])
		{
			if (atlas.GetListOfSprites().Contains(spritename))
			{
				return atlas;
			}
		}

		Debug.LogError("atlas sprite icon not found : " + spritename);
		return null;
	}

	public UIAtlas GetCharacterIcon(string spritename)
	{
		foreach (var atlas in dicAtlas[ATLAS_ENUM.CHARACTER_ICON])
		{
			if (atlas.GetListOfSprites().Contains(spritename))
			{
				return atlas;
			}
		}

		Debug.LogError("atlas sprite icon not found : " + spritename);
		return null;
	}

	public UIAtlas GetEquipItemIcon(string spritename)
	{
		foreach (var atlas in dicAtlas[ATLAS_ENUM.EQUIP_ITEM_ICON])
		{
			if (atlas.GetListOfSprites().Contains(spritename))
			{
				return atlas;
			}
		}

		Debug.LogError("atlas sprite icon not found : " + spritename);
		return null;
	}

	public UIAtlas GetItemIcon(string spritename)
	{
		foreach (var atlas in dicAtlas[ATLAS_ENUM.COMMON_ITEM_ICON])
		{
			if (atlas.GetListOfSprites().Contains(spritename))
			{
				return atlas;
			}
		}

		Debug.Log("atlas sprite icon not found : " + spritename);
		return null;
	}

	void OnLevelWasLoaded(int level)
	{

	}

	public enum ATLAS_ENUM
	{
		WORLD_LIST_ICON = 0,		// 스테이지 ICON
		CHARACTER_ICON = 1,			// 캐릭터 ICon
		EQUIP_ITEM_ICON = 2,		// 장비 장착 slot icon
		COMMON_ITEM_ICON = 3,		// 아이템 icon
		
		/// <summary>
		/// End marker used as the stop value for the chained load, not a real category.
		/// </summary>
		MAX_COUNT,
	}
}
