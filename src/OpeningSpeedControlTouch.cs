/*
 * Speeds up the opening while the screen is held, raising the animator speed fivefold and
 * shortening every listed tween, then restores both on release.
 */
using UnityEngine;

public class OpeningSpeedControlTouch : MonoBehaviour
{
    private const float BOOST_SPEED = 5.0f;

    public Animator ani;
    public UITweener[] tweener;

    private void OnPress(bool bPress)
    {
        if (bPress)
        {
            ani.speed = BOOST_SPEED;

            foreach (UITweener tTweener in tweener)
            {
                // Dividing and later multiplying by 5 returns the original value; for example, 2
                // seconds becomes 0.4 while pressed and 2 again on release.
                tTweener.duration = tTweener.duration * (1 / BOOST_SPEED);
            }
        }
        else
        {
            ani.speed = 1.0f;

            foreach (UITweener tTweener in tweener)
            {
                tTweener.duration = tTweener.duration * BOOST_SPEED;
            }
        }
    }
}
