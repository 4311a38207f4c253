/*
 * Manages a stack of NGUI dialogs created as children of a "DialogCamera" transform under a
 * persistent singleton. The child count there is the number of dialogs still present, closing ones
 * included. AddDialog loads the prefab from Resources, applies the option flags, raises the panel
 * depth by ten per dialog opened, and hides the scene's tk2dUIManager. Lookups and closes scan the
 * camera's children and compare DialogBase names and depths. OnNotifyCloseDialog turns
 * tk2dUIManager back on when nothing stays open.
 */
using UnityEngine;
using System.Collections.Generic;

public class DialogManager : Singleton<DialogManager>
{
	/// <summary>
	/// Static and shared by all dialogs. It is reset to zero only when AddDialog finds no children,
	/// so depths keep climbing while any dialog stays open.
	/// </summary>
	private static int increaseDepth_ = 0;
	private Transform cameraTransform_;
	/// <summary>
	/// Found by name in the current scene, so it is searched again after each level load. It may be
	/// null when the scene has no such object.
	/// </summary>
	private GameObject tk2dUimanager_;
	/// <summary>
	/// Dialogs already reported as closing but possibly still children. It lets OnNotifyCloseDialog
	/// ignore them when counting open ones.
	/// </summary>
	private readonly List<GameObject> closingDialogs_ = new List<GameObject>();

	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		// Every dialog is later parented under the DialogCamera child of this instantiated UI, and
		// the layer is copied so this object matches it.
		GameObject ob = Instantiate(DialogSetting.Instance.DialogMainUI) as GameObject;
		gameObject.layer = ob.layer;
		ob.transform.parent = transform;
		cameraTransform_ = ob.transform.FindChild("DialogCamera").transform;
		
		tk2dUimanager_ = GameObject.Find("tk2dUIManager");

	}

	void OnLevelWasLoaded(int level)
	{
		tk2dUimanager_ = GameObject.Find("tk2dUIManager");
	}
	
	public int GetDialogCount()
	{
		return cameraTransform_.childCount;
	}

	/// <summary>
	/// Same as the untyped AddDialog, then returns the requested component from the new dialog.
	/// </summary>
	public T AddDialog<T>(string dialogName, string comment = "", DialogBase.DialogCallback callback = null, Dialog.Option option = Dialog.Option.NONE) where T : Component
	{
		GameObject obj = AddDialog(dialogName, comment, callback, option);
		T component = obj.GetComponent<T>();
		return component;
	}

	public GameObject AddDialog(string dialogName, string comment = "", DialogBase.DialogCallback callback = null, Dialog.Option option = Dialog.Option.NONE)
	{
		if (cameraTransform_.childCount == 0)
		{
			increaseDepth_ = 0;
		}
		
		List<GameObject> prev_DialogList = new List<GameObject>();
		for (int i = 0; i < cameraTransform_.childCount; i++)
		{
			prev_DialogList.Add(cameraTransform_.GetChild(i).gameObject);
		}

		// Options are bit flags and may be combined. Closing all or the previous dialog happens
		// before the new one is created.
		if ((option & Dialog.Option.CLOSE_ALL_DLG) == Dialog.Option.CLOSE_ALL_DLG)
		{
			CloseAll();
		}

		if ((option & Dialog.Option.CLOSE_PREV_DLG) == Dialog.Option.CLOSE_PREV_DLG)
		{
			CloseTopDialog(false);
		}

		if ((option & Dialog.Option.STOP_TIME_SCAIL) == Dialog.Option.STOP_TIME_SCAIL)
		{
			TimeScaleController.AddTimeScale("dialog", 0.0f);
		}

		GameObject prefab = Resources.Load("Dialog/" + dialogName) as GameObject;
		if (prefab != null)
		{
			GameObject ob = NGUITools.AddChild(cameraTransform_.gameObject, prefab);
			DialogBase dialogBase = ob.GetComponent<DialogBase>();

			// Example: with two dialogs already opened since the last reset, depth is 20, or 1020
			// with TOPMOST. This value is added to the prefab panel's own depth.
			int depth = increaseDepth_ * 10;
			if ((option & Dialog.Option.TOPMOST) == Dialog.Option.TOPMOST)
			{
				depth += 1000;
			}
			UIPanel up = ob.GetComponent<UIPanel>();
			up.depth = up.depth + depth;

			// Any of these four flags turns off closing by a touch outside the dialog.
			if ((option & (Dialog.Option.OUT_SIDE_TOUCH_NOT_CLOSE | Dialog.Option.NECESSARY | Dialog.Option.NOT_AUTO_CLOSE | Dialog.Option.SYSTEM)) != 0)
			{
				ob.GetComponent<DialogBase>().SetOutSideClose(false);
			}
			if ((option & Dialog.Option.NO_MASK) == Dialog.Option.NO_MASK)
			{
			}
			else
			{
				// The mask is a child of the dialog and forwards its events to the dialog's
				// DialogBase. Depth -10 puts it behind the dialog's widgets that have higher
				// depth.
				GameObject maskOb = NGUITools.AddChild(ob.gameObject, DialogSetting.Instance.DialogMask) as GameObject;
				maskOb.GetComponent<DialogMask>().SetEventTarget(dialogBase);
				
				if ((option & Dialog.Option.BLACK_MASK) == Dialog.Option.BLACK_MASK)
				{
					maskOb.GetComponent<UITexture>().color = new Color(0f, 0f, 0f, 0.6f);
					maskOb.GetComponent<UITexture>().depth = -10;
				}
				else
				{
					// Almost fully transparent but still present, unlike with NO_MASK.
					maskOb.GetComponent<UITexture>().color = new Color(0f, 0f, 0f, 0.01f);
					maskOb.GetComponent<UITexture>().depth = -10;
				}

			}

			dialogBase.SetDialog(depth, dialogName, comment, callback, option);
			increaseDepth_++;

			if(tk2dUimanager_ !=null)
			{
				tk2dUimanager_.SetActive(false);
			}
			return ob;
		}
		else
		{
			CLog.Log("Not Found Dialog : " + dialogName, CLog.LEVEL.WARNING);
		}

		// Reached only when the prefab is missing. A warning is logged and no dialog is added.
		return null;
	}

	/// <summary>
	/// Returns null when no dialog exists, otherwise an array that may be empty if no name matches.
	/// </summary>
	public GameObject[] GetDialogs(string dialogName)
	{
		if(cameraTransform_.childCount == 0)
		{
			return null;
		}

		List<GameObject> prev_DialogList = new List<GameObject>();
		for(int i = 0; i< cameraTransform_.childCount; i++)
		{
			prev_DialogList.Add(cameraTransform_.GetChild(i).gameObject);
		}

		List<GameObject> rtn = new List<GameObject>();
		for(int i= 0; i<prev_DialogList.Count; i++)
		{
			if(dialogName == prev_DialogList[i].GetComponent<DialogBase>().DlgName)
			{
				rtn.Add(prev_DialogList[i]);
			}
		}

		return rtn.ToArray();
	}

	/// <summary>
	/// Called for a closing dialog. It re-enables the tk2d UI when no child is left, or when every
	/// child left is already closing.
	/// </summary>
	public void OnNotifyCloseDialog(GameObject ob)
	{
		// Destroyed entries compare equal to null in Unity and are pruned, and the Contains check
		// keeps each dialog listed once.
		closingDialogs_.RemoveAll(g => g == null);
		if (!closingDialogs_.Contains(ob))
		{
			closingDialogs_.Add(ob);
		}
		int openCount = 0;
		for (int i = 0; i < cameraTransform_.childCount; i++)
		{
			if (!closingDialogs_.Contains(cameraTransform_.GetChild(i).gameObject))
			{
				openCount++;
			}
		}

		if (cameraTransform_.childCount == 0)
		{
			if (tk2dUimanager_ != null)
			{
				tk2dUimanager_.SetActive(true);
			}
		}else if (openCount == 0)
		{
			{
				if (tk2dUimanager_ != null)
				{
					tk2dUimanager_.SetActive(true);
				}
			}
		}
	}

	

	/// <summary>
	/// Returns default(T), which is null for components, when no dialog of that name is found.
	/// </summary>
	public T GetDialog<T>(string dialogName) where T : Component
	{
		GameObject retObj = GetDialog(dialogName);
		if (retObj == null)
		{
			return default(T);
		}

		T component = retObj.GetComponent<T>();
		return component;
	}

	public GameObject GetDialog(string dialogName)
	{
		// 인자로 받은 dlg중 가장 탑 dlg return
		if (cameraTransform_.childCount == 0)
		{
			return null;
		}
		List<GameObject> prev_DialogList = new List<GameObject>();
		for (int i = 0; i < cameraTransform_.childCount; i++)
		{
			prev_DialogList.Add(cameraTransform_.GetChild(i).gameObject);
		}

		// Keeps the index of the matching child with the largest DlgDepth seen, starting from
		// depth 0 and index 0.
		int rtn_index = 0;
		int min_depth = 0;
		bool bFind = false;

		for (int i = 0; i < prev_DialogList.Count; i++)
		{
			if (dialogName == prev_DialogList[i].GetComponent<DialogBase>().DlgName)
			{
				if (min_depth < prev_DialogList[i].GetComponent<DialogBase>().DlgDepth)
				{
					min_depth = prev_DialogList[i].GetComponent<DialogBase>().DlgDepth;
					rtn_index = i;
				}
				bFind = true;
			}
		}

		if (!bFind)
		{
			return null;
		}

		return prev_DialogList[rtn_index];
	}

	/// <summary>
	/// Closes every child with that name, not only the topmost.
	/// </summary>
	public void CloseDialog(string dialogName, bool bAnimation = true)
	{
		if (cameraTransform_.childCount == 0)
		{
			return;
		}
		List<GameObject> prev_DialogList = new List<GameObject>();
		for (int i = 0; i < cameraTransform_.childCount; i++)
		{
			prev_DialogList.Add(cameraTransform_.GetChild(i).gameObject);
		}

		for (int i = 0; i < prev_DialogList.Count; i++)
		{
			if (dialogName == prev_DialogList[i].GetComponent<DialogBase>().DlgName)
			{
				prev_DialogList[i].GetComponent<DialogBase>().Close(bAnimation);
			}
		}
	}

	/// <summary>
	/// Closes the child with the largest DlgDepth. The comparison starts from depth 0 and index 0.
	/// </summary>
	public void CloseTopDialog(bool bAnimation = true)
	{
		if (cameraTransform_.childCount == 0)
		{
			return;
		}

		List<GameObject> prev_DialogList = new List<GameObject>();
		for (int i = 0; i < cameraTransform_.childCount; i++)
		{
			prev_DialogList.Add(cameraTransform_.GetChild(i).gameObject);
		}

		int rtn_index = 0;
		int min_depth = 0;

		for (int i = 0; i < prev_DialogList.Count; i++)
		{
			if (min_depth < prev_DialogList[i].GetComponent<DialogBase>().DlgDepth)
			{
				min_depth = prev_DialogList[i].GetComponent<DialogBase>().DlgDepth;
				rtn_index = i;
			}
		}

		prev_DialogList[rtn_index].GetComponent<DialogBase>().Close(bAnimation);
	}

	/// <summary>
	/// True unless some other child has a strictly greater DlgDepth, so a tie still counts as top.
	/// Children without DialogBase are skipped.
	/// </summary>
	public bool IsTopDialog(DialogBase mydlg)
	{
		if (cameraTransform_.childCount == 0)
		{
			return false;
		}

		List<GameObject> prev_DialogList = new List<GameObject>();
		for (int i = 0; i < cameraTransform_.childCount; i++)
		{
			prev_DialogList.Add(cameraTransform_.GetChild(i).gameObject);
		}

		for (int i = 0; i < prev_DialogList.Count; i++)
		{
			DialogBase dlg = prev_DialogList[i].GetComponent<DialogBase>();
			if (dlg == null)
			{
				continue;
			}

			if (mydlg == dlg)
			{
				continue;
			}
			else
			{
				if (dlg.DlgDepth > mydlg.DlgDepth)
				{
					return false;
				}
			}

		}

		return true;
	}

	/// <summary>
	/// Closes without animation by default. It works on a copied list, so dialogs that leave the
	/// camera during Close do not disturb the loop.
	/// </summary>
	public void CloseAll(bool bAnimation = false)
	{
		if (cameraTransform_.childCount == 0)
		{
			return;
		}

		List<GameObject> prev_DialogList = new List<GameObject>();
		for (int i = 0; i < cameraTransform_.childCount; i++)
		{
			prev_DialogList.Add(cameraTransform_.GetChild(i).gameObject);
		}

		for (int i = 0; i < prev_DialogList.Count; i++)
		{
			prev_DialogList[i].GetComponent<DialogBase>().Close(bAnimation);
		}
	}
}
