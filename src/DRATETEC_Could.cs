/*
 * Animates this object's children as a scrolling cloud layer. Awake caches the children, and Start
 * sets the shared ZZViewPanel.IngameInit flag and starts two coroutines. One grows and then
 * shrinks every cloud by random amounts over a random 6 to 10 second span, repeating while that
 * flag stays true. The other scrolls every cloud down, fades it in, and moves any cloud that falls
 * below -810 back above the others, so the layer repeats without end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DRATETEC_Could : ZZViewPanel {

    GameObject[] cloud;
    Transform MoreUpVector;
    float scaleTime = 1F; 

    /// <summary>
    /// Creates an empty list on first read; this panel registers no messages.
    /// </summary>
    public override List<ZZDefinition.ZZMessageInformation> MessageInformations
	{
		get {
			if(messageInformations==null)
			{
				messageInformations = new List<ZZDefinition.ZZMessageInformation>();
			}
			return messageInformations;
		}
		set{ base.MessageInformations = value; }
	}

	void Awake()
	{
        // Children are cached once, while both coroutines loop to transform.childCount, so the
        // child count is assumed not to change after Awake.
        cloud = new GameObject[transform.childCount];
        for (int i = 0; i < transform.childCount; i++)
        {          
            cloud[i] = transform.GetChild(i).gameObject;            
        }
	}

	void Start()
	{
        ZZViewPanel.IngameInit = true;
        StartCoroutine(cloudAction());
        StartCoroutine(cloudMoving());
	}

     IEnumerator cloudAction()
    {
        while (ZZViewPanel.IngameInit)
        {
            float _time=0.0F;
            scaleTime = Random.Range(6F, 10F);
            while (_time < scaleTime)
            {
                _time += (Time.deltaTime * Time.timeScale);

                for (int i = 0; i < transform.childCount; i++)
                {                    
                        // Each frame adds a fresh random 0 to 0.3 share per axis, scaled by
                        // deltaTime over scaleTime, so a phase grows each axis by about 0.15 on
                        // average; the shrink phase draws new random values, so a cycle does not
                        // restore the exact scale.
                        cloud[i].transform.localScale += new Vector3(Random.Range(0F,0.3F) * Time.deltaTime / scaleTime,Random.Range(0F,0.3F) * Time.deltaTime / scaleTime, 0);
                }
                yield return null;
            }

            _time = 0.0F;
            while (_time < scaleTime)
            {
                _time += (Time.deltaTime * Time.timeScale);

                for (int i = 0; i < transform.childCount; i++)
                {
                    cloud[i].transform.localScale -= new Vector3(Random.Range(0F, 0.3F) * Time.deltaTime / scaleTime, Random.Range(0F, 0.3F) * Time.deltaTime / scaleTime, 0);
                }
                yield return null;
            }
            yield return null;
        }
    }


    IEnumerator cloudMoving()
    {
        // MoreUpVector holds the most recently recycled cloud, starting with the first child; each
        // recycled cloud is placed 300 units above it.
        MoreUpVector = cloud[0].transform;
        while (true)
        {
            for (int i = 0; i < transform.childCount; i++)
            {                                        
                    // Moves 400 units per second down and 1 per second along z, both scaled by
                    // timeScale.
                    cloud[i].transform.localPosition -= new Vector3(0, 400 * Time.deltaTime * Time.timeScale, 1 * Time.deltaTime * Time.timeScale);
                    if (cloud[i].GetComponent<tk2dSprite>().color.a < 0.7f)
                    {
                        // Alpha rises by 12.5 per second (1 / 0.08) and stops once it reaches 0.7,
                        // so a recycled cloud fades in within a few frames.
                        cloud[i].GetComponent<tk2dSprite>().color += new Color (0, 0, 0, 1 * Time.deltaTime * Time.timeScale/0.08F);
                    }
            }
            yield return null;
                
                //자신의 차례가 오면 친구로잡고 위치 바꿔주기. (-810보다 낮으면 MoreUpVector의 y+300에 위치하고 MoreUpvector를 여기서 처리한 cloud로 바꿔줌)
            for (int i = 0; i < transform.childCount; i++)
            {
                // Example: a cloud at y -815, while the last recycled cloud is at y 100, moves to
                // y 400 with z 0 and alpha 0, and becomes the new reference.
                if (cloud[i].transform.localPosition.y < -810)
                {
                    tk2dSprite sprite = cloud[i].GetComponent<tk2dSprite>();
                    sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0);
                    cloud[i].transform.localPosition = new Vector3(cloud[i].transform.localPosition.x,MoreUpVector.localPosition.y+300,0);
                    MoreUpVector = cloud[i].transform;                    
                }                    
            }

            yield return null;
        }
    }
}
