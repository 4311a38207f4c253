using UnityEngine;

/// <summary>
/// Settings asset loaded lazily from Resources at "Setting/Dialog": the dialog root and mask prefabs
/// and the curves of the dialogs' open and close animations.
/// </summary>
public class DialogSetting : ScriptableObject
{
	private static DialogSetting inst_;

	public GameObject DialogMainUI;
	public GameObject DialogMask;
	public AnimationCurve startAniCurve_;
	public AnimationCurve endAniCurve_;
	public AnimationCurve startAniCurveForTweenPos_;
	public AnimationCurve endAniCurveForTweenPos_;

	public static DialogSetting Instance
	{
		get
		{
			if (inst_ == null)
			{
				inst_ = Resources.Load("Setting/Dialog") as DialogSetting;
			}
			return inst_;
		}
	}
}
