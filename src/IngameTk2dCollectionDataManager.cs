/*
 * Builds a single-sprite tk2d collection that covers a whole texture and caches it by a
 * caller-chosen key. Later requests with the same key get the cached collection back.
 * GetCollectionData only reads that cache and never builds anything.
 */
using System.Collections.Generic;
using UnityEngine;

public class IngameTk2dCollectionDataManager : Singleton<IngameTk2dCollectionDataManager>
{
	private Dictionary<string, tk2dSpriteCollectionData> dicCollectionDataList = new Dictionary<string, tk2dSpriteCollectionData>();

	/// <summary>
	/// These size settings are shared by every collection that AddTexture builds. They are filled
	/// in by OnAwake.
	/// </summary>
	public tk2dSpriteCollectionSize spriteCollectionSize = new tk2dSpriteCollectionSize();
	

	protected override void OnAwake()
	{
		base.OnAwake();
		
		// 텍스처 크기와 1:1 매칭
		spriteCollectionSize.type = tk2dSpriteCollectionSize.Type.PixelsPerMeter;
		spriteCollectionSize.pixelsPerMeter = 1;
	}

	// 텍스처로 CollectionData 생성
	public tk2dSpriteCollectionData AddTexture(string key, Texture tex)
	{
		// 이미 있는 경우
		if (dicCollectionDataList.ContainsKey(key) )
		{
			// If a different texture is passed with a key that is already cached, it is ignored
			// and no new GameObject is created.
			return dicCollectionDataList[key];
		}
		
		// CollectionData Target Game Object 생성
		GameObject goTarget = new GameObject("IngameTk2dCollectionDataManager Tex - " + tex.name);
		goTarget.transform.localPosition = Vector3.zero;
		goTarget.transform.localRotation = Quaternion.identity;
		goTarget.transform.localScale = Vector3.one;
		
		// 텍스처의 anchorOffset 구함
		Vector2 anchorOffset = tk2dSpriteGeomGen.GetAnchorOffset(tk2dBaseSprite.Anchor.MiddleCenter, tex.width, tex.height);
		
		// 텍스처로 컬렉션 데이터 구성
		tk2dSpriteCollectionData spriteCollectionData 
			= tk2dRuntime.SpriteCollectionGenerator.CreateFromTexture
			(
				goTarget,
				tex,
				spriteCollectionSize,
				new Vector2(tex.width, tex.height),
				new string[] { "unnamed" }, 
				new Rect[]
				{
					new Rect(0, 0, tex.width, tex.height)
				}, 
				null, 
				new Vector2[]
				{
					anchorOffset
				},
				new bool[] { false }
			);
		
		// The key is known to be absent here because of the check above, so Add cannot throw on a
		// duplicate.
		dicCollectionDataList.Add(key, spriteCollectionData);
		
		return spriteCollectionData;
	}

	public tk2dSpriteCollectionData GetCollectionData(string key)
	{
		if (dicCollectionDataList.ContainsKey(key))
		{
			return dicCollectionDataList[key];
		}
		else
		{
			// Unknown keys give null, so callers must check the result.
			return null;
		}
	}
}
