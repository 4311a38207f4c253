/*
 * Spawns touchEffect where the first touch begins, skips frames while time scale is below 0.5, and
 * persists across scene loads.
 */
using UnityEngine;

public class ScreenTouchEffect : Singleton<ScreenTouchEffect>
{
    public GameObject touchEffect;
    public Camera myCamera;
    protected override void OnAwake()
    {
        base.OnAwake();
        DontDestroyOnLoad(this);
    }

    void Update()
    {
        if(Time.timeScale < 0.5f)
        {
            return;
        }
        if (Input.touchCount > 0)
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                Vector3 temp = myCamera.ScreenToWorldPoint(new Vector3(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y, 0));
                // Puts the effect on the z=0 plane.
                temp.z = 0;

                Instantiate(touchEffect, temp, Quaternion.identity);
            }
    }
}
