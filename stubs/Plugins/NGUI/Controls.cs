// Stand-in for NGUI (EventDelegate, UIButtonColor, UIButton, UIToggle, UIInput, UIProgressBar, UISlider, UICamera, UIScrollView, UICenterOnChild, UIGrid, NGUITools): controls that hold their values and call back.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>A callback kept in a list, such as a button's onClick or a tween's onFinished.</summary>
public class EventDelegate
{
	public delegate void Callback();

	readonly Callback callback;

	public EventDelegate(Callback call) { callback = call; }

	public bool Execute()
	{
		if (callback == null) return false;
		callback();
		return true;
	}

	/// <summary>Runs every delegate of the list; the list may change while it runs.</summary>
	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate del in list.ToArray())
			if (del != null) del.Execute();
	}

	/// <summary>Adds the callback unless the list already holds it.</summary>
	public static EventDelegate Add(List<EventDelegate> list, Callback callback)
	{
		if (list == null) return null;
		foreach (EventDelegate del in list)
			if (del != null && del.callback == callback) return del;
		EventDelegate added = new EventDelegate(callback);
		list.Add(added);
		return added;
	}
}

/// <summary>A button's state (its colour is not drawn here).</summary>
public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	GameObject mTweenTarget;
	protected State mState = State.Normal;

	/// <summary>The object whose widget shows the state; the button's own object unless set.</summary>
	public GameObject tweenTarget
	{
		get { return mTweenTarget != null ? mTweenTarget : gameObject; }
		set { mTweenTarget = value; }
	}

	public virtual void SetState(State state, bool instant) { mState = state; }
}

/// <summary>A button: when clicked, and enabled, it runs onClick with UIButton.current set to itself.</summary>
public class UIButton : UIButtonColor
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	[SerializeField] string mNormalSprite = "";
	[SerializeField] bool mIsEnabled = true;

	public bool isEnabled
	{
		get { return enabled && mIsEnabled; }
		set
		{
			mIsEnabled = value;
			SetState(value ? State.Normal : State.Disabled, false);
		}
	}

	/// <summary>The sprite shown in the normal state.</summary>
	public string normalSprite
	{
		get { return mNormalSprite; }
		set
		{
			mNormalSprite = value ?? "";
			if (mState == State.Normal) ShowSprite(mNormalSprite);
		}
	}

	public override void SetState(State state, bool instant)
	{
		base.SetState(state, instant);
		if (state == State.Normal) ShowSprite(mNormalSprite);
	}

	void ShowSprite(string spriteName)
	{
		if (string.IsNullOrEmpty(spriteName)) return;
		UISprite sprite = tweenTarget.GetComponent<UISprite>();
		if (sprite != null) sprite.spriteName = spriteName;
	}

	/// <summary>Sent by the UI when the button is tapped.</summary>
	public void OnClick()
	{
		if (!isEnabled) return;
		UIButton previous = current;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = previous; }
	}
}

/// <summary>A check box: holds whether it is on.</summary>
public class UIToggle : MonoBehaviour
{
	[SerializeField] bool mValue;

	public bool value { get { return mValue; } set { mValue = value; } }
}

/// <summary>A text field: holds its text.</summary>
public class UIInput : MonoBehaviour
{
	[SerializeField] string mValue = "";

	public string value { get { return mValue; } set { mValue = value ?? ""; } }
}

/// <summary>A bar filled from 0 to 1.</summary>
public class UIProgressBar : MonoBehaviour
{
	[SerializeField] float mValue = 1f;

	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar
{
}

/// <summary>The UI's event camera: the object under the touch and the selected object.</summary>
public class UICamera : MonoBehaviour
{
	public static GameObject hoveredObject;
	public static GameObject selectedObject;

	internal static readonly List<UICamera> list = new List<UICamera>();

	void OnEnable() { if (!list.Contains(this)) list.Add(this); }
	void OnDisable() { list.Remove(this); }
}

/// <summary>A scrolled panel: moving it moves its transform, and its clip region the other way.</summary>
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted }

	public Movement movement = Movement.Horizontal;

	bool hasStart;
	Vector3 startPosition;

	public UIPanel panel { get { return GetComponent<UIPanel>(); } }
	public bool canMoveHorizontally { get { return movement != Movement.Vertical; } }
	public bool canMoveVertically { get { return movement != Movement.Horizontal; } }

	void Awake() { RecordStart(); }

	void RecordStart()
	{
		if (hasStart) return;
		hasStart = true;
		startPosition = transform.localPosition;
	}

	public void MoveRelative(Vector3 relative)
	{
		RecordStart();
		transform.localPosition += relative;
		UIPanel p = panel;
		if (p != null) p.clipOffset -= (Vector2)relative;
	}

	/// <summary>Back to where the scroll view started.</summary>
	public void ResetPosition()
	{
		RecordStart();
		MoveRelative(startPosition - transform.localPosition);
	}
}

/// <summary>Centres on one child of its object and remembers which (the view itself is not moved here).</summary>
public class UICenterOnChild : MonoBehaviour
{
	GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	public void CenterOn(Transform target)
	{
		if (target != null) mCenteredObject = target.gameObject;
	}
}

/// <summary>Lays its active children out in cells, in order (or by onCustomSort).</summary>
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	/// <summary>Cells on a line before the next line starts; 0 for one line.</summary>
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow;
	public Comparison<Transform> onCustomSort;

	void Start() { Reposition(); }

	void Update()
	{
		if (!repositionNow) return;
		repositionNow = false;
		Reposition();
	}

	/// <summary>The live children, sorted by onCustomSort when it is set.</summary>
	public List<Transform> GetChildList()
	{
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			if (child != null) children.Add(child);
		}
		if (onCustomSort != null) children.Sort(onCustomSort);
		return children;
	}

	public Transform GetChild(int index)
	{
		List<Transform> children = GetChildList();
		return index >= 0 && index < children.Count ? children[index] : null;
	}

	public void Reposition()
	{
		int i = 0;
		foreach (Transform child in GetChildList())
		{
			if (!child.gameObject.activeSelf) continue;
			int along = maxPerLine > 0 ? i % maxPerLine : i;
			int across = maxPerLine > 0 ? i / maxPerLine : 0;
			float z = child.localPosition.z;
			child.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * along, -cellHeight * across, z)
				: new Vector3(cellWidth * across, -cellHeight * along, z);
			i++;
		}
	}
}

public static class NGUITools
{
	public static float soundVolume = 1f;

	/// <summary>A copy of the prefab under the parent, at its origin, unscaled, on the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = prefab != null ? (GameObject)UnityEngine.Object.Instantiate(prefab) : new GameObject();
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>The camera of a UICamera on that layer, else any camera.</summary>
	public static Camera FindCameraForLayer(int layer)
	{
		foreach (UICamera uc in UICamera.list)
			if (uc != null && uc.gameObject.layer == layer)
			{
				Camera cam = uc.GetComponent<Camera>();
				if (cam != null) return cam;
			}
		return UnityEngine.Object.FindObjectOfType<Camera>();
	}

	/// <summary>The topmost object above this one.</summary>
	public static GameObject GetRoot(GameObject go)
	{
		return go == null ? null : go.transform.root.gameObject;
	}
}
