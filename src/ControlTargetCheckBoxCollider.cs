/*
 * Forwards each press and release to the shared target point's control flag.
 */
using UnityEngine;
using Holoville.HOTween;
public class ControlTargetCheckBoxCollider : MonoBehaviour {
    public void OnPress(bool bPress)
    {
        Singleton<GameManager>.Instance.controlTargetPoint.SetControl(bPress);
    }
}
