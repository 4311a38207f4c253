using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Downloads and opens the asset bundles of the bundle list (AssetBundleInfoSet).
/// Each bundle holds one asset, or several for a multi bundle, and is named after it: a bundle
/// path_ is the asset path (e.g. "Assets/ABResource/_Resources/AB/Font/NotoSansCjKjp-Medium.prefab"),
/// its file is path_ + ".unity3d" under NetworkSetting.Data.resUrl_, and it is cached with its
/// version_. Loaded assets are handed back keyed by their bare name (no folder, no extension).
/// The downloads run as coroutines on a hidden object kept across scene loads. Callbacks get
/// string.Empty as the error on success.
/// </summary>
public static class AssetBundleManager
{
	private const string BUNDLE_EXT = ".unity3d";

	private static AssetBundleInfoSet infoSet_ = new AssetBundleInfoSet();
	private static Runner runner_;

	/// <summary>Hosts the coroutines.</summary>
	private class Runner : MonoBehaviour
	{
	}

	private static Runner GetRunner()
	{
		if (runner_ == null)
		{
			GameObject go = new GameObject("AssetBundleManager");
			UnityEngine.Object.DontDestroyOnLoad(go);
			runner_ = go.AddComponent<Runner>();
		}
		return runner_;
	}

	public static void ClearBundleInfo()
	{
		infoSet_ = new AssetBundleInfoSet();
	}

	public static void SetAssetbundleInfoSet(AssetBundleInfoSet infoSet)
	{
		infoSet_ = infoSet != null ? infoSet : new AssetBundleInfoSet();
	}

	/// <summary>The current bundle list; empty (never null) before one is set.</summary>
	public static AssetBundleInfoSet GetAssetbundleInfoSet()
	{
		return infoSet_;
	}

	/// <summary>Whether the bundle of this path is cached at the version the bundle list gives it.</summary>
	public static bool IsLoadedCacahe(string path)
	{
		BundleInfo info = FindBundleInfo(path);
		if (info == null)
		{
			return false;
		}
		return Caching.IsVersionCached(GetBundleUrl(path), info.version_);
	}

	/// <summary>Whether the bundle of this path is cached at this version.</summary>
	public static bool IsLoadedCacahe(string path, int version)
	{
		return Caching.IsVersionCached(GetBundleUrl(path), version);
	}

	/// <summary>
	/// Downloads one bundle into the cache. The callback gets (url, finished, progress, error):
	/// (url, false, progress, "") while it is in flight, then once either (url, true, 1, "") or
	/// (url, false, progress, error).
	/// </summary>
	public static void Download(string path, int version, Action<string, bool, float, string> callback)
	{
		GetRunner().StartCoroutine(DownloadProcess(GetBundleUrl(path), version, callback));
	}

	/// <summary>Loads the asset of one bundle; see the list form.</summary>
	public static void LoadSingleAssetbundle(string name, Action<Dictionary<string, UnityEngine.Object>, string> callback)
	{
		List<string> names = new List<string>();
		names.Add(name);
		LoadSingleAssetbundle(names, callback);
	}

	/// <summary>
	/// Loads the asset of each named bundle (an asset path with its extension; ".unity3d" may be
	/// given or not), from the cache or else by downloading it. The callback runs once, on a later
	/// frame, even for an empty list: the assets that loaded keyed by bare name (a .png as a
	/// Texture, a .wav/.mp3/.ogg as an AudioClip, a .prefab as a GameObject), and string.Empty, or
	/// the errors of the bundles that failed (their assets are left out).
	/// </summary>
	public static void LoadSingleAssetbundle(List<string> names, Action<Dictionary<string, UnityEngine.Object>, string> callback)
	{
		List<string> copy = names != null ? new List<string>(names) : new List<string>();
		GetRunner().StartCoroutine(LoadSingleProcess(copy, callback));
	}

	/// <summary>
	/// Opens the multi bundle assetName (an assetName_ of the list's multiAssetInfoList_, itself a
	/// bundle path of bundleInfoList_) and loads each named object from it. The callback gets, for
	/// each name found, the name -> the list of its objects, and string.Empty or the error.
	/// </summary>
	public static void LoadMultiAssetbundle(string assetName, Action<Dictionary<string, List<UnityEngine.Object>>, string> callback, List<string> objectNames)
	{
		List<string> copy = objectNames != null ? new List<string>(objectNames) : new List<string>();
		GetRunner().StartCoroutine(LoadMultiProcess(assetName, copy, callback));
	}

	private static string GetBundleFile(string path)
	{
		if (path.EndsWith(BUNDLE_EXT, StringComparison.OrdinalIgnoreCase))
		{
			return path;
		}
		return path + BUNDLE_EXT;
	}

	/// <summary>resUrl_ has no trailing '/', as with the bundle list "/_AssetBundleInfo_android".</summary>
	private static string GetBundleUrl(string path)
	{
		return NetworkSetting.Data.resUrl_ + "/" + GetBundleFile(path);
	}

	private static BundleInfo FindBundleInfo(string path)
	{
		if (string.IsNullOrEmpty(path) || infoSet_.bundleInfoList_ == null)
		{
			return null;
		}
		string file = GetBundleFile(path);
		foreach (BundleInfo info in infoSet_.bundleInfoList_)
		{
			if (info != null && info.path_ != null && GetBundleFile(info.path_) == file)
			{
				return info;
			}
		}
		return null;
	}

	/// <summary>The listed version; a bundle missing from the list is asked for at version 0.</summary>
	private static int GetVersion(string path)
	{
		BundleInfo info = FindBundleInfo(path);
		return info != null ? info.version_ : 0;
	}

	private static string StripBundleExt(string path)
	{
		if (path.EndsWith(BUNDLE_EXT, StringComparison.OrdinalIgnoreCase))
		{
			return path.Substring(0, path.Length - BUNDLE_EXT.Length);
		}
		return path;
	}

	/// <summary>The asset name inside a bundle: the path's last part without its extension.</summary>
	private static string GetAssetName(string path)
	{
		string file = StripBundleExt(path).Replace('\\', '/');
		return Path.GetFileNameWithoutExtension(file.Substring(file.LastIndexOf('/') + 1));
	}

	/// <summary>The type to load an asset as, from its extension.</summary>
	private static Type GetAssetType(string path)
	{
		switch (Path.GetExtension(StripBundleExt(path)).ToLowerInvariant())
		{
		case ".png":
		case ".jpg":
		case ".jpeg":
		case ".tga":
		case ".psd":
			return typeof(Texture2D);
		case ".wav":
		case ".mp3":
		case ".ogg":
			return typeof(AudioClip);
		case ".txt":
		case ".bytes":
		case ".csv":
		case ".json":
			return typeof(TextAsset);
		default:
			return typeof(GameObject);
		}
	}

	private static IEnumerator DownloadProcess(string url, int version, Action<string, bool, float, string> callback)
	{
		WWW www = WWW.LoadFromCacheOrDownload(url, version);
		while (!www.isDone)
		{
			if (callback != null)
			{
				callback(url, false, www.progress, string.Empty);
			}
			yield return null;
		}

		if (!string.IsNullOrEmpty(www.error))
		{
			if (callback != null)
			{
				callback(url, false, www.progress, www.error);
			}
			yield break;
		}

		// Opening the arrived bundle stores it in the cache at its version.
		AssetBundle bundle = www.assetBundle;
		if (bundle == null)
		{
			if (callback != null)
			{
				callback(url, false, www.progress, "not an asset bundle : " + url);
			}
			yield break;
		}
		bundle.Unload(false);

		if (callback != null)
		{
			callback(url, true, 1f, string.Empty);
		}
	}

	/// <summary>Fetches one bundle from the cache or the server; hands it (or null) and the error on.</summary>
	private static IEnumerator OpenBundle(string path, Action<AssetBundle, string> onOpen)
	{
		string url = GetBundleUrl(path);
		WWW www = WWW.LoadFromCacheOrDownload(url, GetVersion(path));
		yield return www;

		if (!string.IsNullOrEmpty(www.error))
		{
			onOpen(null, "asset bundle load error - url : " + url + " , error : " + www.error);
			yield break;
		}
		AssetBundle bundle = www.assetBundle;
		if (bundle == null)
		{
			onOpen(null, "not an asset bundle : " + url);
			yield break;
		}
		onOpen(bundle, string.Empty);
	}

	private static IEnumerator LoadSingleProcess(List<string> names, Action<Dictionary<string, UnityEngine.Object>, string> callback)
	{
		yield return null;

		Dictionary<string, UnityEngine.Object> output = new Dictionary<string, UnityEngine.Object>();
		List<string> errors = new List<string>();
		List<string> done = new List<string>();

		foreach (string name in names)
		{
			if (string.IsNullOrEmpty(name) || done.Contains(name))
			{
				continue;
			}
			done.Add(name);

			AssetBundle bundle = null;
			string error = string.Empty;
			yield return OpenBundle(name, (b, e) => { bundle = b; error = e; });
			if (bundle == null)
			{
				errors.Add(error);
				continue;
			}

			string assetName = GetAssetName(name);
			UnityEngine.Object asset = bundle.Load(assetName, GetAssetType(name));
			bundle.Unload(false);
			if (asset == null)
			{
				errors.Add("asset not found : " + assetName + " in " + name);
				continue;
			}
			output[assetName] = asset;
		}

		if (errors.Count > 0)
		{
			CLog.Log("LoadSingleAssetbundle : " + string.Join(" / ", errors.ToArray()), CLog.LEVEL.WARNING);
		}
		if (callback != null)
		{
			callback(output, errors.Count > 0 ? string.Join("\n", errors.ToArray()) : string.Empty);
		}
	}

	private static IEnumerator LoadMultiProcess(string assetName, List<string> objectNames, Action<Dictionary<string, List<UnityEngine.Object>>, string> callback)
	{
		yield return null;

		Dictionary<string, List<UnityEngine.Object>> output = new Dictionary<string, List<UnityEngine.Object>>();
		if (string.IsNullOrEmpty(assetName))
		{
			if (callback != null)
			{
				callback(output, "asset bundle name is empty");
			}
			yield break;
		}

		AssetBundle bundle = null;
		string error = string.Empty;
		yield return OpenBundle(assetName, (b, e) => { bundle = b; error = e; });
		if (bundle == null)
		{
			CLog.Log("LoadMultiAssetbundle : " + error, CLog.LEVEL.WARNING);
			if (callback != null)
			{
				callback(output, error);
			}
			yield break;
		}

		List<string> missing = new List<string>();
		foreach (string objectName in objectNames)
		{
			if (string.IsNullOrEmpty(objectName) || output.ContainsKey(objectName))
			{
				continue;
			}
			string name = GetAssetName(objectName);
			UnityEngine.Object asset = bundle.Load(name, GetAssetType(objectName));
			if (asset == null)
			{
				missing.Add(objectName);
				continue;
			}
			List<UnityEngine.Object> list = new List<UnityEngine.Object>();
			list.Add(asset);
			output[objectName] = list;
		}
		bundle.Unload(false);

		string result = string.Empty;
		if (missing.Count > 0)
		{
			result = "asset not found in " + assetName + " : " + string.Join(", ", missing.ToArray());
			CLog.Log("LoadMultiAssetbundle : " + result, CLog.LEVEL.WARNING);
		}
		if (callback != null)
		{
			callback(output, result);
		}
	}
}
