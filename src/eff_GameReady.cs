/*
 * Slides the stage name from x = 750 to centre at y = 550 (0.5 s delay, 0.5 s move), holds it,
 * then slides it to -750.
 */
using UnityEngine;
using System.Collections;

public class eff_GameReady : MonoBehaviour, eff_Interface {

	public GameObject Obj_StageName;

	public void Play(){
		StartCoroutine (ie_Play ());
	}


	IEnumerator ie_Play(){

		TweenPosition tweenPos = Obj_StageName.GetComponent<TweenPosition>();
		tweenPos.from = new Vector3(750f,550f,0);
		tweenPos.to = new Vector3(0f,550f,0);
		
		tweenPos.duration = 0.5f;
		tweenPos.delay = 0.5f;
		
		
		tweenPos.ResetToBeginning();
		tweenPos.PlayForward();


		// 0.5 + 0.5 + 1.0 gives a 2 s wait; delay stays 0.5 for the exit.
		yield return new WaitForSeconds(tweenPos.duration + tweenPos.delay + 1.0f);


		tweenPos.from = new Vector3(0f,550f,0);
		tweenPos.to = new Vector3(-750f,550f,0);
		
		tweenPos.duration = 0.5f;
		
		
		tweenPos.ResetToBeginning();
		tweenPos.PlayForward();
		
	}
}
