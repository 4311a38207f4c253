using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of the in-game view panels. Each panel lists the view messages it answers; ZZScene hands a
/// broadcast message to every live panel's matching entries.
/// </summary>
public class ZZViewPanel : MonoBehaviour
{
	/// <summary>Set while the stage is still initialising.</summary>
	public static bool IngameInit = false;
	/// <summary>Set while the quiz-category picker is up.</summary>
	public static bool QuizCategoryEnable = false;

	/// <summary>Panels that have been enabled and not destroyed, in the order they came up.</summary>
	public static readonly List<ZZViewPanel> LivePanels = new List<ZZViewPanel>();

	protected List<ZZDefinition.ZZMessageInformation> messageInformations;
	private Dictionary<string, GameObject> guiObjectTable_;

	public virtual List<ZZDefinition.ZZMessageInformation> MessageInformations
	{
		get { return messageInformations; }
		set { messageInformations = value; }
	}

	/// <summary>The panel's descendants by object name (the first one of a name wins), gathered on first use.</summary>
	protected Dictionary<string, GameObject> guiObjects
	{
		get
		{
			if (guiObjectTable_ == null)
			{
				guiObjectTable_ = new Dictionary<string, GameObject>();
				CollectGuiObjects(transform);
			}
			return guiObjectTable_;
		}
	}

	public Dictionary<string, GameObject> GetGuiObjects()
	{
		return guiObjects;
	}

	private void CollectGuiObjects(Transform parent)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (!guiObjectTable_.ContainsKey(child.name))
			{
				guiObjectTable_.Add(child.name, child.gameObject);
			}
			CollectGuiObjects(child);
		}
	}

	void OnEnable()
	{
		if (!LivePanels.Contains(this))
		{
			LivePanels.Add(this);
		}
	}

	void OnDestroy()
	{
		LivePanels.Remove(this);
	}
}
