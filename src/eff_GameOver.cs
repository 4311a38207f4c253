/*
 * Plays the game-over drop. Start records each child's TweenPosition endpoints, clears the alpha
 * of the child named blackMask, and deactivates the root, which triggers OnDisable. OnDisable
 * returns the moving children to their start points. Play reactivates the root, fades the mask in,
 * and replays the tweens in turn.
 */
using UnityEngine;
using System.Collections;

public class eff_GameOver : MonoBehaviour ,eff_Interface{

	private GameObject[] go;
	private Vector3[] movingStartVec;
	private Vector3[] movingCenterVec;
	private Vector3[] movingEndVec;
	public float actionTime = 1;

	// Use this for initialization
	void Start () {		
		go = new GameObject[transform.childCount];
		movingStartVec = new Vector3[transform.childCount];
		movingCenterVec = new Vector3[transform.childCount];
		movingEndVec = new Vector3[transform.childCount];
		for(int a=0;a<go.Length;++a){
			go[a] = transform.GetChild(a).gameObject;
			// The mask keeps zero slots in the vector arrays, and each later loop skips it by
			// name.
			if(go[a].name == "blackMask"){
				go[a].SetActive(true);
				tk2dSprite tmpSprite = go[a].GetComponent<tk2dSprite>();
				tmpSprite.color=new Color(tmpSprite.color.r,tmpSprite.color.g,tmpSprite.color.b,0);
				continue;
			}
			movingStartVec[a] = go[a].GetComponent<TweenPosition>().from;
			movingCenterVec[a] = go[a].GetComponent<TweenPosition>().to;
			movingEndVec[a] = new Vector3(go[a].GetComponent<TweenPosition>().to.x,go[a].GetComponent<TweenPosition>().to.y-1000,go[a].GetComponent<TweenPosition>().to.z);
		}
		gameObject.SetActive(false);
	}

	void OnDisable(){		
		for(int a=0;a<go.Length;++a){
			if(go[a].name == "blackMask")
				continue;
			go[a].transform.localPosition = movingStartVec[a];
		}

	}
	
	public void Play(){
		gameObject.SetActive(true);
		StartCoroutine(Run());
		StartCoroutine(BlackMask());
	}

	IEnumerator BlackMask(){
		tk2dSprite tmpSprite = transform.FindChild("blackMask").GetComponent<tk2dSprite>();
		while(tmpSprite.color.a < 0.7f){
			// Alpha rises by scaled frame time, so from 0 it reaches 0.7 in about 0.7 scaled
			// seconds.
			tmpSprite.color=new Color(tmpSprite.color.r,tmpSprite.color.g,tmpSprite.color.b,tmpSprite.color.a+Time.deltaTime);
			yield return null;
		}
	}
	
	IEnumerator Run(){
		
		for(int i=0;i<go.Length;++i){
			if(go[i].name != "blackMask"){
				TweenPosition tweenPos = go[i].GetComponent<TweenPosition>();
				// Restoring the recorded endpoints makes each play use the same path.
				tweenPos.from = movingStartVec[i];
				tweenPos.to = movingCenterVec[i];
				
				tweenPos.duration = actionTime;
				
				tweenPos.ResetToBeginning();
				tweenPos.PlayForward();
				
				go[i].GetComponent<DRATETEC_Rotation>().duration = actionTime;
				go[i].GetComponent<DRATETEC_Rotation>().ResetToBeginning();
				go[i].GetComponent<DRATETEC_Rotation>().PlayForward();
			}
			// The mask still takes one 0.15 s slot in the stagger.
			yield return new WaitForSeconds(0.15f*Time.timeScale);
		}
		
		yield return new WaitForSeconds(2f);
		
		yield return null;
	}
}
