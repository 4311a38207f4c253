// Stand-in for NGUI (UIRect, UIWidget, UIBasicSprite, UISprite, UILabel, UITexture, UIPanel, UIAtlas, UIFont, UIRoot, BetterList): widgets that hold their values.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>Base of widgets and panels: cached transform and object, the four anchors and an alpha.</summary>
public abstract class UIRect : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		/// <summary>Offset in pixels from the anchor's target.</summary>
		public int absolute;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint();

	public Transform cachedTransform { get { return transform; } }
	public GameObject cachedGameObject { get { return gameObject; } }

	public abstract float alpha { get; set; }
}

/// <summary>A rectangle of the UI with a colour, a size in pixels and a depth.</summary>
public class UIWidget : UIRect
{
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	[SerializeField] Color mColor = Color.white;
	[SerializeField] int mWidth = 100;
	[SerializeField] int mHeight = 100;
	[SerializeField] int mDepth;
	[SerializeField] AspectRatioSource mKeepAspectRatio = AspectRatioSource.Free;
	[SerializeField] float mAspectRatio = 1f;

	public Color color { get { return mColor; } set { mColor = value; } }

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int depth { get { return mDepth; } set { mDepth = value; } }

	/// <summary>When not Free, the other side follows the width or height by the kept aspect ratio.</summary>
	public AspectRatioSource keepAspectRatio
	{
		get { return mKeepAspectRatio; }
		set
		{
			mKeepAspectRatio = value;
			if (mHeight > 0) mAspectRatio = (float)mWidth / mHeight;
		}
	}

	public int width
	{
		get { return mWidth; }
		set
		{
			mWidth = Mathf.Max(0, value);
			if (mKeepAspectRatio == AspectRatioSource.BasedOnWidth && mAspectRatio > 0f) mHeight = Mathf.RoundToInt(mWidth / mAspectRatio);
			else if (mKeepAspectRatio == AspectRatioSource.Free && mHeight > 0) mAspectRatio = (float)mWidth / mHeight;
		}
	}

	public int height
	{
		get { return mHeight; }
		set
		{
			mHeight = Mathf.Max(0, value);
			if (mKeepAspectRatio == AspectRatioSource.BasedOnHeight) mWidth = Mathf.RoundToInt(mHeight * mAspectRatio);
			else if (mKeepAspectRatio == AspectRatioSource.Free && mHeight > 0) mAspectRatio = (float)mWidth / mHeight;
		}
	}

	/// <summary>Sets the size directly, keeping the aspect ratio in step.</summary>
	protected void SetSize(int w, int h)
	{
		mWidth = Mathf.Max(0, w);
		mHeight = Mathf.Max(0, h);
		if (mHeight > 0) mAspectRatio = (float)mWidth / mHeight;
	}

	/// <summary>Puts the widget on whole pixels.</summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.RoundToInt(p.x), Mathf.RoundToInt(p.y), Mathf.RoundToInt(p.z));
	}
}

/// <summary>Base of sprites and textures: how much of the image is filled.</summary>
public class UIBasicSprite : UIWidget
{
	[SerializeField] float mFillAmount = 1f;

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }
}

/// <summary>A sprite from an atlas, by name.</summary>
public class UISprite : UIBasicSprite
{
	[SerializeField] string mSpriteName = "";
	UIAtlas mAtlas;

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? ""; } }
	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
}

/// <summary>A text label.</summary>
public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] Color mEffectColor = Color.black;
	UIFont mFont;

	public string text { get { return mText; } set { mText = value ?? ""; } }
	public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }
	public UIFont bitmapFont { get { return mFont; } set { mFont = value; } }
}

/// <summary>A widget showing a whole texture.</summary>
public class UITexture : UIBasicSprite
{
	[SerializeField] Texture mTexture;

	public Texture mainTexture { get { return mTexture; } set { mTexture = value; } }

	/// <summary>Takes the texture's own size in pixels.</summary>
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		if (mTexture != null) SetSize(mTexture.width, mTexture.height);
	}
}

/// <summary>A panel: a depth and an alpha for the widgets under it, and a clip region that stays put while the panel scrolls.</summary>
public class UIPanel : UIRect
{
	[SerializeField] int mDepth;
	[SerializeField] float mAlpha = 1f;
	[SerializeField] Vector2 mClipOffset = Vector2.zero;
	[SerializeField] Vector2 mClipSize = new Vector2(640f, 1136f);

	public int depth { get { return mDepth; } set { mDepth = value; } }
	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	/// <summary>Centre of the visible region in the panel's own space; moved against the transform when scrolling.</summary>
	internal Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }

	/// <summary>The visible region's corners in world space: bottom-left, top-left, top-right, bottom-right.</summary>
	public Vector3[] worldCorners
	{
		get
		{
			float x0 = mClipOffset.x - mClipSize.x * 0.5f, x1 = mClipOffset.x + mClipSize.x * 0.5f;
			float y0 = mClipOffset.y - mClipSize.y * 0.5f, y1 = mClipOffset.y + mClipSize.y * 0.5f;
			return new Vector3[]
			{
				ToWorld(new Vector3(x0, y0, 0f)), ToWorld(new Vector3(x0, y1, 0f)),
				ToWorld(new Vector3(x1, y1, 0f)), ToWorld(new Vector3(x1, y0, 0f)),
			};
		}
	}

	Vector3 ToWorld(Vector3 p)
	{
		for (Transform t = transform; t != null; t = t.parent)
			p = t.localPosition + t.localRotation * Vector3.Scale(t.localScale, p);
		return p;
	}
}

/// <summary>An atlas: a material and the names of the sprites it holds.</summary>
public class UIAtlas : MonoBehaviour
{
	[SerializeField] Material mMaterial;
	[SerializeField] List<string> mSpriteNames = new List<string>();

	public Material spriteMaterial
	{
		get { return mMaterial ?? (mMaterial = new Material { name = name }); }
	}

	public BetterList<string> GetListOfSprites()
	{
		BetterList<string> list = new BetterList<string>();
		foreach (string s in mSpriteNames) list.Add(s);
		return list;
	}
}

/// <summary>A bitmap font; nothing is drawn, so it holds nothing.</summary>
public class UIFont : MonoBehaviour
{
}

/// <summary>The root of a UI hierarchy.</summary>
public class UIRoot : MonoBehaviour
{
	public int manualWidth = 1280;
}

/// <summary>NGUI's list type.</summary>
public class BetterList<T>
{
	readonly List<T> items = new List<T>();

	public void Add(T item) { items.Add(item); }
	public bool Contains(T item) { return items.Contains(item); }
}
