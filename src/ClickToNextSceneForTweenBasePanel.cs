/*
 * Moves to nextScene through the enclosing TweenAnimatorBasePanel when clicked. If a callback was
 * set, it receives OnCallbackComplete and decides when the move happens; otherwise the move is
 * immediate. The parent panel is found lazily from the transform and then cached.
 */
using System;
using UnityEngine;

public class ClickToNextSceneForTweenBasePanel : MonoBehaviour
{
	public Define.SceneIndex nextScene;
	public TweenAnimatorBasePanel parentPanel;

	private System.Action<Action> clickCallback;

	public void SetCallback(Action<Action> callback)
	{
		clickCallback = callback;
	}

	void OnCallbackComplete()
	{
		MoveScene();
	}

	void MoveScene()
	{
		if (parentPanel == null)
		{
			parentPanel = ProjectCUtil.FindTweenAnimatorBasePanel(transform);
		}

		if (parentPanel)
		{
			parentPanel.OnClickForNextScene(nextScene);
		}
		else
		{
			Debug.LogError("parent panel is null");
		}
	}

	public virtual void OnClick()
	{
		Singleton<SoundManager>.Instance.PlayEffect(@"UI/btn_click");
		// The sound still plays while the scene manager is locked.
		if (Singleton<SceneManager>.Instance.IsLock())
		{
			return;
		}

		if (clickCallback != null)
		{
			clickCallback(OnCallbackComplete);
		}
		else
		{
			MoveScene();
		}
	}
}
