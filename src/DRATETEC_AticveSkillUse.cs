/*
 * Plays a timed reveal on a clipped sprite. It starts clipped to a zero-width strip at the
 * horizontal centre and waits three seconds. It then widens the clip outward while drifting
 * upward, keeps drifting for three more seconds, and squeezes the clip vertically. Finally it
 * resets to the starting strip.
 */
using UnityEngine;
using System.Collections;

public class DRATETEC_AticveSkillUse : MonoBehaviour
{
    float animationTime = 0.5F;
    void Start()
    {
        tk2dClippedSprite sprite = gameObject.GetComponent<tk2dClippedSprite>();
        // With x at 0.5 and width 0, nothing is visible until the coroutine widens the rect.
        sprite.ClipRect = new Rect(0.5F, 0F, 0F, 1);

        StartCoroutine(ie_Test());
    }

    IEnumerator ie_Test()
    {
        yield return new WaitForSeconds(3);
        tk2dClippedSprite sprite = gameObject.GetComponent<tk2dClippedSprite>();

        float _time = 0.0f;
        float value = 0.04F;
        while (_time < animationTime)
        {
            _time += (Time.deltaTime * Time.timeScale);
            // x moves left by half of what width gains, so the visible band stays centred;
            // dividing by _time makes each step smaller as time passes.
            sprite.ClipRect = new Rect(sprite.ClipRect.x - (value / 2 * Time.deltaTime / _time), sprite.ClipRect.y,
                sprite.ClipRect.width + (value * Time.deltaTime / _time), sprite.ClipRect.height);
            sprite.transform.localPosition += new Vector3(0, 10 * Time.deltaTime, 0);
            yield return null;
        }

        _time = 0;
        //바꿔주기
        while (_time < animationTime * 6)
        {
            _time += Time.deltaTime * Time.timeScale;
            sprite.transform.localPosition += new Vector3(0, 10 * Time.deltaTime, 0);
            yield return null;
        }

        _time = 0;
        while (_time < animationTime/2)
        {
            _time += (Time.deltaTime * Time.timeScale);
            // y rises by half of what height loses, so the band closes toward its vertical middle.
            sprite.ClipRect = new Rect(sprite.ClipRect.x, sprite.ClipRect.y + 0.25F * Time.deltaTime / _time * animationTime/2,
                sprite.ClipRect.width, sprite.ClipRect.height - 0.5F * Time.deltaTime / _time * animationTime/2);
            yield return null;
        }

        sprite.ClipRect = new Rect(0.5F, 0F, 0F, 1);
    }
}
