/*
 * Plain data holders: AssetBundleInfoSet lists BundleInfo entries, each a version and a path, and
 * MultiBundleInfo entries that map one asset name to several object paths.
 */
using UnityEngine;
using System.Collections.Generic;

public class BundleInfo
{
	public int version_;
	public string path_;
}

/// <summary>
/// 一つのアセットバンドルに対して
/// 複数ロードして、そのアセットの情報のみを格納するクラス
/// </summary>
public class MultiBundleInfo
{
	public string				assetName_;
	/// <summary>
	/// Starts as an empty list, so paths can be added without creating it first.
	/// </summary>
	public List<string>			objectPathList_ = new List<string>();
}

/// <summary>
/// アセットバンドル情報のリスト
/// </summary>
public class AssetBundleInfoSet {

	public List<BundleInfo>				bundleInfoList_ = new List<BundleInfo>();
	public List<MultiBundleInfo>		multiAssetInfoList_ = new List<MultiBundleInfo>();
}
