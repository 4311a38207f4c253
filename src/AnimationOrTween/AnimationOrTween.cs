/*
 * Signed direction and disable values: Reverse and Forward are negatives of each other, with zero
 * between.
 */
namespace AnimationOrTween {
	public enum Direction {
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	public enum DisableCondition {
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	public enum EnableCondition {
		DoNothing = 0,
		EnableThenPlay = 1,
		IgnoreDisabledState = 2,
	}
}
