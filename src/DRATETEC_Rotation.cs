/*
 * Builds each tween frame's rotation from Euler angles slerped between from and to at the tween
 * factor.
 */
using UnityEngine;

/// <summary>
/// Tween the object's rotation.
/// </summary>

[AddComponentMenu("NGUI/Tween/360Rotation")]
public class DRATETEC_Rotation : TweenRotation
{
	protected override void OnUpdate (float factor, bool isFinished)
	{
		cachedTransform.localRotation = Quaternion.Euler( Vector3.Slerp (from, to, factor) ); 
	}
}
