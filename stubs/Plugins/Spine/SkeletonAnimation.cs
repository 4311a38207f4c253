// Stand-in for spine-unity's SkeletonAnimation: a component holding a skeleton and its animation state, stepped each frame in game time.
using UnityEngine;

public class SkeletonAnimation : MonoBehaviour
{
	public Spine.AnimationState state = new Spine.AnimationState();
	public Spine.Skeleton skeleton = new Spine.Skeleton();

	void Update()
	{
		state.Update(Time.deltaTime);
	}
}
