/*
 * Moves an aiming point along the x axis and picks the enemy it targets each frame. While no touch
 * is held or control is off, the point eases toward the nearest enemy's x, or toward the centre if
 * there is none. While a touch is held and control is on, it follows the finger, turns red and
 * enlarged, and shows a pulsing laser sized to reach the enemy. GetTargetPoint and GetTargetEnemey
 * expose the result, and Show and Hide fade the point and frame in and out. Update relies on the
 * sprites cached in Start or Show.
 */
using UnityEngine;
using Holoville.HOTween;

public class ControlTargetPoint : MonoBehaviour {

    /// <summary>
    /// These speeds are Lerp factors per second. At 60 fps, the auto speed closes about 3.3% of the
    /// remaining gap each frame and the user speed about 16.7%.
    /// </summary>
    private const float AUTO_COTNROL_SPEED = 2f;
    private const float USER_COTNROL_SPEED = 10f;

    public Transform pointTrm;

    private tk2dSprite pointSprite;

    Enemy currentTargetEnemy;

    public bool bControl;

    private tk2dSprite cacheFrame;

    private tk2dSlicedSprite targetLazer;

    public void SetControl(bool control)
    {
        bControl = control;
    }

	void Start () {
        pointSprite = pointTrm.GetComponent<tk2dSprite>();
        cacheFrame = GetComponent<tk2dSprite>();

        targetLazer = pointTrm.FindChild("targetLazer").GetComponent<tk2dSlicedSprite>();

        targetLazer.gameObject.SetActive(false);

        // The press collider is enabled only while a tutorial manager exists.
        if(Singleton<TutorialManager>.IsExist())
        {
            collider.enabled = true;
        }
        else
        {
            collider.enabled = false;
        }
	}

    void Update()
    {
        if (Input.touchCount <= 0 || bControl == false )
        {
            // Red marks that the previous frame was in manual mode. Leaving that mode restores
            // white and normal scale, stops the laser pulse and hides the laser.
            if (pointSprite.color == Color.red)
            {
                pointSprite.scale = Vector3.one * 1.0f;
                HOTween.Kill(targetLazer);
                pointSprite.color = Color.white;
                targetLazer.gameObject.SetActive(false);
            }

            currentTargetEnemy = Singleton<GameManager>.Instance.enemiesManager.GetNearestEnemyPosition();

            if (currentTargetEnemy != null)
            {
                // Eases x toward the enemy centre's x and y toward 0.
                pointTrm.localPosition = Vector3.Lerp(pointTrm.localPosition, Vector3.right * currentTargetEnemy.GetCenterPosition().x, Time.deltaTime * AUTO_COTNROL_SPEED) + Vector3.back;
            }
            else
            {
                pointTrm.localPosition = Vector3.Lerp(pointTrm.localPosition, Vector3.zero, Time.deltaTime * AUTO_COTNROL_SPEED) + Vector3.back;
            }
        }
        else
        {
            // Runs once on entering manual mode. It stops any fade on the point, then pulses the
            // laser's alpha between 0.4 and 1 every 0.2 s, in a yoyo loop that repeats until it is
            // killed.
            if (pointSprite.color != Color.red)
            {
                HOTween.Kill(pointSprite);
                pointSprite.color = Color.red;
                pointSprite.scale = Vector3.one * 1.3f;

                HOTween.Kill(targetLazer);
                targetLazer.gameObject.SetActive(true);
                targetLazer.transform.localScale = new Vector3(1, 1, 1);
                Color c = targetLazer.color;
                c.a = 0.4f;
                targetLazer.color = c;
                HOTween.To(targetLazer, 0.2f, new TweenParms().Prop("color", new Color(c.r, c.g, c.b, 1.0f)).Ease(EaseType.Linear).Loops(-1, LoopType.Yoyo));
            }



           Vector3 pos = Vector3.zero;
            pos = Input.GetTouch(0).position;

            // Maps the touch x onto a span widened by how much wider the screen is than 640:1136,
            // then clamps it to ±320. For example, on a 768×1024 screen, ratioindex ≈ 1.33. A
            // touch at 90% of the width gives lerp(−426, 426, 0.9) ≈ 341, which is clamped to 320.
            float widthRatio = pos.x / Screen.width;
            float standardRation = 640f / 1136f;
            float screenRatio = (float)Screen.width / (float)Screen.height;
            float ratioindex = screenRatio / standardRation;

            float center = Screen.width * 0.5f;
            float xPos = Mathf.Lerp(-320f * ratioindex, 320f * ratioindex, widthRatio);
            xPos = Mathf.Clamp(xPos, -320f, 320f);

            currentTargetEnemy = Singleton<GameManager>.Instance.enemiesManager.GetNearestEnemyPositionByHorizon(xPos);

            Vector3 dest = pointTrm.localPosition;
            dest.x = xPos;
            // Keeps z at −1, as in auto mode, while only x is eased toward the finger.
            dest.z = Vector3.back.z;
            pointTrm.localPosition = Vector3.Lerp(pointTrm.localPosition, dest, Time.deltaTime * USER_COTNROL_SPEED);

            if (currentTargetEnemy != null)
            {
                // Casts a ray straight up from the point at the enemy's depth. On a hit, the
                // laser's height reaches the enemy centre and the laser sits 1 unit behind the
                // enemy. On a miss, it spans the full 1136 height at z 1.
                Vector3 start = pointTrm.transform.position;
                start.z = currentTargetEnemy.transform.position.z;
                Ray ray = new Ray(start, Vector3.up);
                if (currentTargetEnemy.collider.bounds.IntersectRay(ray))
                {
                    targetLazer.dimensions = new Vector2(targetLazer.dimensions.x, (currentTargetEnemy.GetCenterPosition().y - transform.position.y));
                    Vector3 tempPosition = targetLazer.transform.position;
                    tempPosition.z = currentTargetEnemy.transform.position.z + 1f;
                    targetLazer.transform.position = tempPosition;
                }
                else
                {
                    targetLazer.dimensions = new Vector2(targetLazer.dimensions.x, 1136f);
                    Vector3 tempPosition = targetLazer.transform.position;
                    tempPosition.z = 1f;
                    targetLazer.transform.position = tempPosition;
                }
            }
            else
            {
                targetLazer.dimensions = new Vector2(targetLazer.dimensions.x, 1136f);
            }
        }
    }

    /// <summary>
    /// With no enemy, aims 320 units above the point. Otherwise it uses the enemy centre's y as the
    /// vertical offset from the point's local position.
    /// </summary>
    public Vector3 GetTargetPoint()
    {
        if (currentTargetEnemy == null)
        {
            return pointTrm.localPosition + Vector3.up * 320f;
        }

        return currentTargetEnemy.GetCenterPosition().y * Vector3.up + pointTrm.localPosition;
    }

    public Enemy GetTargetEnemey()
    {
        return currentTargetEnemy;
    }

    /// <summary>
    /// Caches the sprites here as well, because Show can run before Start. It then recentres the
    /// point and fades the point and frame from transparent to opaque over 0.8 s.
    /// </summary>
    public void Show()
    {
        if (pointSprite == null)
        {
            pointSprite = pointTrm.GetComponent<tk2dSprite>();
        }

        if (cacheFrame == null)
        {
            cacheFrame = GetComponent<tk2dSprite>();
        }

        pointTrm.localPosition = Vector3.zero + Vector3.back;
        gameObject.SetActive(true);

        
		pointSprite.color = new Color(1f,1f,1f,0f);
        cacheFrame.color = new Color(1f, 1f, 1f, 0f);

        HOTween.To(pointSprite, 0.8f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 1f)).Ease(EaseType.EaseInExpo));
       
        HOTween.To(cacheFrame, 0.8f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 1f)).Ease(EaseType.EaseInExpo));
        
    }

    public bool IsShow()
    {
        return gameObject.activeSelf;
    }

    public void OnClickControlTarget()
    {
        if(Singleton<TutorialManager>.IsExist())
        {
            Singleton<TutorialManager>.Instance.OnClickTk2dUIEvent();
        }
    }

    /// <summary>
    /// Fades over 0.5 s, and the 0.6 s delay deactivates the object only after that fade has
    /// finished.
    /// </summary>
    public void Hide()
    {

        HOTween.To(pointSprite, 0.5f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f)).Ease(EaseType.EaseOutExpo));
       
        HOTween.To(cacheFrame, 0.5f, new TweenParms().Prop("color", new Color(1f, 1f, 1f, 0f)).Ease(EaseType.EaseOutExpo));

       Invoke("InvokeDeActive", 0.6f);
    }

    void InvokeDeActive()
    {
        HOTween.Kill(targetLazer.transform);
        targetLazer.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }
}
