// Stand-in for 2D Toolkit's sprite collections (tk2dSpriteCollectionData, tk2dSpriteCollectionSize, tk2dSpriteGeomGen, tk2dRuntime.SpriteCollectionGenerator, tk2dSpriteFromTexture): collections built at run time from a texture hold its sprite names and regions.
using System;
using UnityEngine;

/// <summary>How big a collection's sprites are in the world.</summary>
[Serializable]
public class tk2dSpriteCollectionSize
{
	public enum Type
	{
		PixelsPerMeter
	}

	public Type type = Type.PixelsPerMeter;
	public float pixelsPerMeter = 100f;
}

/// <summary>A set of sprites cut from one texture: names, pixel regions and anchors.</summary>
public class tk2dSpriteCollectionData : MonoBehaviour
{
	[SerializeField] string[] spriteNames = new string[0];
	[SerializeField] Rect[] regions = new Rect[0];
	[SerializeField] Vector2[] anchors = new Vector2[0];
	[SerializeField] float unitsPixelsPerMeter = 100f;
	Texture texture;

	internal void Fill(Texture source, float pixelsPerMeter, string[] names, Rect[] spriteRegions, Vector2[] spriteAnchors)
	{
		texture = source;
		unitsPixelsPerMeter = pixelsPerMeter;
		spriteNames = names != null ? (string[])names.Clone() : new string[0];
		regions = new Rect[spriteNames.Length];
		anchors = new Vector2[spriteNames.Length];
		for (int i = 0; i < spriteNames.Length; i++)
		{
			regions[i] = spriteRegions != null && i < spriteRegions.Length ? spriteRegions[i] : new Rect(0f, 0f, 0f, 0f);
			anchors[i] = spriteAnchors != null && i < spriteAnchors.Length ? spriteAnchors[i] : Vector2.zero;
		}
	}

	internal float PixelsPerMeter { get { return unitsPixelsPerMeter; } }
	internal bool Has(int id) { return id >= 0 && id < spriteNames.Length; }
	internal string NameAt(int id) { return Has(id) ? spriteNames[id] : ""; }
	internal Rect RegionAt(int id) { return Has(id) ? regions[id] : new Rect(0f, 0f, 0f, 0f); }
	internal int IndexOf(string name) { return Array.IndexOf(spriteNames, name); }
}

public static class tk2dSpriteGeomGen
{
	/// <summary>The anchor point of a width x height sprite, in pixels from its lower left corner.</summary>
	public static Vector2 GetAnchorOffset(tk2dBaseSprite.Anchor anchor, float width, float height)
	{
		switch (anchor)
		{
			case tk2dBaseSprite.Anchor.MiddleCenter:
			default:
				return new Vector2(width / 2f, height / 2f);
		}
	}
}

namespace tk2dRuntime
{
	public static class SpriteCollectionGenerator
	{
		/// <summary>Adds to parentObject a collection whose sprites are the given regions of the texture.</summary>
		public static tk2dSpriteCollectionData CreateFromTexture(GameObject parentObject, Texture texture, tk2dSpriteCollectionSize size,
			Vector2 textureDimensions, string[] names, Rect[] regions, Rect[] trimRects, Vector2[] anchors, bool[] rotated)
		{
			tk2dSpriteCollectionData data = parentObject.AddComponent<tk2dSpriteCollectionData>();
			float pixelsPerMeter = size != null && size.pixelsPerMeter > 0f ? size.pixelsPerMeter : 100f;
			data.Fill(texture, pixelsPerMeter, names, regions, anchors);
			return data;
		}
	}
}

/// <summary>Makes the sprite on this object show a whole texture, through a one-sprite collection of its own.</summary>
public class tk2dSpriteFromTexture : MonoBehaviour
{
	GameObject collectionObject;

	public void Create(tk2dSpriteCollectionSize spriteCollectionSize, Texture tex, tk2dBaseSprite.Anchor anchor)
	{
		if (collectionObject != null) Destroy(collectionObject);
		int width = tex != null ? tex.width : 0, height = tex != null ? tex.height : 0;
		collectionObject = new GameObject("tk2dSpriteFromTexture - " + (tex != null ? tex.name : ""));
		tk2dSpriteCollectionData data = tk2dRuntime.SpriteCollectionGenerator.CreateFromTexture(
			collectionObject, tex, spriteCollectionSize, new Vector2(width, height),
			new string[] { "unnamed" },
			new Rect[] { new Rect(0f, 0f, width, height) },
			null,
			new Vector2[] { tk2dSpriteGeomGen.GetAnchorOffset(anchor, width, height) },
			new bool[] { false });

		tk2dBaseSprite sprite = GetComponent<tk2dBaseSprite>();
		if (sprite == null) sprite = gameObject.AddComponent<tk2dSprite>();
		sprite.SetSprite(data, 0);
	}

	void OnDestroy()
	{
		if (collectionObject != null) Destroy(collectionObject);
	}
}
