// Stand-in for 2D Toolkit's sprites and text mesh (tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite, tk2dClippedSprite, tk2dTiledSprite, tk2dTextMesh): they hold sprite names, colours, sizes and text.
using UnityEngine;

public abstract class tk2dBaseSprite : MonoBehaviour
{
	public enum Anchor
	{
		MiddleCenter
	}

	[SerializeField] string spriteName = "";
	[SerializeField] int spriteId;
	[SerializeField] Color spriteColor = Color.white;
	[SerializeField] Vector3 spriteScale = Vector3.one;
	// The collection is a component on another object; it is kept out of serialization so that a
	// placeholder does not grow a child for it.
	tk2dSpriteCollectionData collection;

	public Color color
	{
		get { return spriteColor; }
		set { spriteColor = value; }
	}

	public Vector3 scale
	{
		get { return spriteScale; }
		set { spriteScale = value; }
	}

	/// <summary>Shows the sprite of that name from the current collection (the name is kept even if no collection knows it).</summary>
	public void SetSprite(string newSpriteName)
	{
		spriteName = newSpriteName ?? "";
		if (collection != null)
		{
			int id = collection.IndexOf(spriteName);
			if (id >= 0) spriteId = id;
		}
	}

	/// <summary>Shows sprite number spriteId of the given collection.</summary>
	public void SetSprite(tk2dSpriteCollectionData newCollection, int newSpriteId)
	{
		collection = newCollection;
		spriteId = newSpriteId;
		spriteName = newCollection != null ? newCollection.NameAt(newSpriteId) : "";
	}

	/// <summary>The sprite's box in local space, centred on the sprite: its size in world units times the scale.</summary>
	public Bounds GetBounds()
	{
		Vector2 size = SizeInUnits();
		return new Bounds(Vector3.zero, new Vector3(size.x * spriteScale.x, size.y * spriteScale.y, 0f));
	}

	/// <summary>World units per pixel come from the collection; without one a pixel is a unit.</summary>
	internal float PixelsPerMeter
	{
		get { return collection != null && collection.PixelsPerMeter > 0f ? collection.PixelsPerMeter : 1f; }
	}

	/// <summary>The region's size from the collection, or one unit square when the sprite has no known region.</summary>
	internal virtual Vector2 SizeInUnits()
	{
		if (collection != null && collection.Has(spriteId))
		{
			Rect r = collection.RegionAt(spriteId);
			return new Vector2(r.width / PixelsPerMeter, r.height / PixelsPerMeter);
		}
		return Vector2.one;
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dTiledSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	[SerializeField] Vector2 spriteDimensions = new Vector2(50f, 50f);

	/// <summary>The sliced sprite's size in pixels.</summary>
	public Vector2 dimensions
	{
		get { return spriteDimensions; }
		set { spriteDimensions = value; }
	}

	internal override Vector2 SizeInUnits()
	{
		return new Vector2(spriteDimensions.x / PixelsPerMeter, spriteDimensions.y / PixelsPerMeter);
	}
}

public class tk2dClippedSprite : tk2dBaseSprite
{
	[SerializeField] Rect clipRect = new Rect(0f, 0f, 1f, 1f);

	/// <summary>The visible part of the sprite, in fractions of its size.</summary>
	public Rect ClipRect
	{
		get { return clipRect; }
		set { clipRect = value; }
	}
}

public class tk2dTextMesh : MonoBehaviour
{
	[SerializeField] string meshText = "";
	[SerializeField] Color meshColor = Color.white;
	[SerializeField] Color meshColor2 = Color.white;

	public string text
	{
		get { return meshText; }
		set { meshText = value ?? ""; }
	}

	/// <summary>The top colour of the text's gradient.</summary>
	public Color color
	{
		get { return meshColor; }
		set { meshColor = value; }
	}

	/// <summary>The bottom colour of the text's gradient.</summary>
	public Color color2
	{
		get { return meshColor2; }
		set { meshColor2 = value; }
	}
}
