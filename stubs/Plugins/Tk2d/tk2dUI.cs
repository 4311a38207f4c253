// Stand-in for 2D Toolkit's UI (tk2dUIManager, tk2dUIItem, tk2dUIProgressBar): one input manager with its press events, clickable items, progress bars that hold their value.
using System;
using UnityEngine;

/// <summary>The one UI input manager. Each frame it raises OnInputUpdate, and OnAnyPress for every touch that begins.</summary>
public class tk2dUIManager : MonoBehaviour
{
	static tk2dUIManager instance;

	public event Action OnAnyPress;
	public event Action OnInputUpdate;

	/// <summary>The item being pressed, while a press is handled.</summary>
	public tk2dUIItem PressedUIItem { get; private set; }

	/// <summary>The manager, created on an object of its own if there is none.</summary>
	public static tk2dUIManager Instance
	{
		get
		{
			tk2dUIManager found = Instance__NoCreate;
			if (found == null)
			{
				found = new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>();
				instance = found;
			}
			return found;
		}
	}

	/// <summary>The manager if one exists, else null.</summary>
	public static tk2dUIManager Instance__NoCreate
	{
		get
		{
			if (instance == null) instance = FindObjectOfType<tk2dUIManager>();
			return instance;
		}
	}

	void Awake()
	{
		if (instance == null) instance = this;
	}

	void OnDestroy()
	{
		if (instance == this) instance = null;
	}

	void Update()
	{
		for (int i = 0; i < Input.touchCount; i++)
			if (Input.GetTouch(i).phase == TouchPhase.Began) Press(null);
		if (OnInputUpdate != null) OnInputUpdate();
	}

	internal void Press(tk2dUIItem item)
	{
		PressedUIItem = item;
		if (OnAnyPress != null) OnAnyPress();
		if (item != null) item.RaiseClick();
		PressedUIItem = null;
	}
}

/// <summary>A pressable UI item.</summary>
public class tk2dUIItem : MonoBehaviour
{
	public event Action OnClick;

	/// <summary>Stand-in hook (there is no hit test here): a press and release on this item, as a touch would make.
	/// A manager that is switched off takes no input, so the item is not clicked then.</summary>
	public void SimulateClick()
	{
		tk2dUIManager manager = tk2dUIManager.Instance__NoCreate;
		if (manager == null) RaiseClick();
		else if (manager.isActiveAndEnabled) manager.Press(this);
	}

	internal void RaiseClick()
	{
		if (OnClick != null) OnClick();
	}
}

/// <summary>A bar that shows a value from 0 to 1.</summary>
public class tk2dUIProgressBar : MonoBehaviour
{
	[SerializeField] float percent;

	public float Value
	{
		get { return percent; }
		set { percent = Mathf.Clamp01(value); }
	}
}
