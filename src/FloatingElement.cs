using UnityEngine;

/// <summary>
/// A UI element that lives under an NGUI panel but sits over another object (a character
/// portrait, for instance), which may be drawn by a different camera. SpawnAt moves it under the
/// panel and onto the object's place on screen; with keepFollowing it stays there every frame.
/// </summary>
public class FloatingElement : MonoBehaviour
{
	/// <summary>Added to the followed place, in the panel's pixels.</summary>
	public Vector3 offset = Vector3.zero;

	private GameObject followTarget;
	private bool bKeepFollowing;

	/// <summary>Puts this element under parent (an NGUI panel), over follow; keepFollowing keeps it there every frame.</summary>
	public void SpawnAt(GameObject follow, Transform parent, bool keepFollowing)
	{
		followTarget = follow;
		bKeepFollowing = keepFollowing;

		Transform trm = transform;
		trm.parent = parent;
		trm.localRotation = Quaternion.identity;
		trm.localScale = Vector3.one;
		if (parent != null)
		{
			gameObject.layer = parent.gameObject.layer;
		}

		UpdatePosition();
	}

	protected virtual void LateUpdate()
	{
		if (bKeepFollowing)
		{
			UpdatePosition();
		}
	}

	private void UpdatePosition()
	{
		if (followTarget == null)
		{
			return;
		}

		Transform trm = transform;
		Vector3 worldPos = followTarget.transform.position;

		// From the followed object's camera to the panel's camera through the screen.
		Camera followCamera = NGUITools.FindCameraForLayer(followTarget.layer);
		Camera uiCamera = trm.parent != null ? NGUITools.FindCameraForLayer(trm.parent.gameObject.layer) : null;
		if (followCamera != null && uiCamera != null && followCamera != uiCamera)
		{
			Vector3 viewport = followCamera.WorldToViewportPoint(worldPos);
			worldPos = uiCamera.ViewportToWorldPoint(new Vector3(viewport.x, viewport.y, 0f));
		}

		trm.position = worldPos;
		Vector3 local = trm.localPosition;
		trm.localPosition = new Vector3(local.x, local.y, 0f) + offset;
	}
}
