/*
 * Resizes a tk2d sliced sprite along one axis so its width or height shows a fraction between 0
 * and 1 of the size it had at setup. Awake records that full size from the sprite's dimensions,
 * and each assignment to Value clamps the fraction and resizes the sprite at once. The flash
 * effect swaps the sprite material's shader for a given number of seconds and then sets the tk2d
 * blend shader.
 */
using UnityEngine;
using System.Collections;

public class CustomGaugeBarByTk2d : MonoBehaviour
{
    bool bSettingComplete;

    public enum DIRECTION
    {
        HORIZON,
        VERTICAL
    }

    public tk2dSlicedSprite foreGaugeSprite;
    /// <summary>
    /// Full length along the chosen axis, read once in Setting; resizes multiply it by Value, e.g.
    /// 200 wide with Value 0.25 gives 50.
    /// </summary>
    float maxDimension;
    public DIRECTION dir;

    private float value_;
    public float Value
    {
        get { return value_; }
        // Clamping keeps the bar between empty and full, e.g. 1.4 becomes 1; assigning before
        // Awake multiplies by a maxDimension still at 0, collapsing the bar.
        set { value_ = Mathf.Clamp(value, 0, 1); UpdateGaugeBar (); }
    }

    void Setting()
    {
         // Falls back to a sliced sprite on this same GameObject when none is assigned in the
         // inspector.
         if (foreGaugeSprite == null)
         {
             foreGaugeSprite = this.GetComponent<tk2dSlicedSprite>();
         }

        switch (dir)
        {
            case DIRECTION.HORIZON:
                maxDimension = foreGaugeSprite.dimensions.x;
                break;
            case DIRECTION.VERTICAL:
                maxDimension = foreGaugeSprite.dimensions.y;
                break;
            default:
                break;
        }
    }

    void UpdateGaugeBar()
    {
        switch (dir)
        {
            case DIRECTION.HORIZON:
                // Only the gauge axis changes; the other dimension is carried over from the
                // sprite's current size.
                foreGaugeSprite.dimensions = new Vector2(maxDimension * Value, foreGaugeSprite.dimensions.y);
                break;
            case DIRECTION.VERTICAL:
                foreGaugeSprite.dimensions = new Vector2(foreGaugeSprite.dimensions.x, maxDimension * Value);
                break;
            default:
                break;
        }
    }

    void Awake()
    {
        if( !bSettingComplete )
        {
            Setting();
        }
    }

    public void SimpleFlashEffect( float time )
    {
        StartCoroutine (CoroutineFlashEffect (time));
    }

    IEnumerator CoroutineFlashEffect( float time )
    {
        float _time = 0;

        // The swap stays for the given seconds, counted per frame with deltaTime; afterwards the
        // blend shader is set whatever shader was there before.
        foreGaugeSprite.renderer.material.shader = Shader.Find("tk2d/BuiltIn Text Shader");

        while( _time < time )
        {
            _time += Time.deltaTime; 
            yield return null;
        }

        foreGaugeSprite.renderer.material.shader = Shader.Find("tk2d/BlendVertexColor");

    }
}
