/*
 * Plays the clear banner. Start collects the children of "Group - GameClear". Run then plays the
 * background scale tween and restarts each child's TweenScale in order, one every delayTime real
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class eff_GameClear : MonoBehaviour ,eff_Interface{
	
	private GameObject[] go;
	private GameObject background;
	public float actionTime = 1;
	public float delayTime = 0.15f;
	
	// Use this for initialization
	void Start () {	
		go = new GameObject[transform.FindChild("Group - GameClear").childCount];
		for(int a=0;a<go.Length;++a){
			go[a] = transform.FindChild("Group - GameClear").GetChild(a).gameObject;
		}
		background = transform.FindChild("Sprite - Background").gameObject;
	}
	
	public void Play(){
		StartCoroutine(Run());
	}
	
	IEnumerator Run(){
		transform.localPosition = Vector3.zero;		
		background.GetComponent<TweenScale>().PlayForward();
		for(int i=0;i<go.Length;++i){			
			TweenScale tweenPos = go[i].GetComponent<TweenScale>();			
			tweenPos.duration = actionTime;		
			tweenPos.ResetToBeginning();
			tweenPos.PlayForward();
			yield return new WaitForSeconds(delayTime*Time.timeScale);
		}		
		// Every child except the last two is hidden; with fewer than two children, none are
		// hidden.
		for(int i=0;i<go.Length-2;++i){
			go[i].SetActive(false);
		}
		yield return new WaitForSeconds(2f);
		
		yield return null;
	}

}
