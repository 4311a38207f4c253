/*
 * Plays a short correct-answer burst. Run moves the root into view, starts a circle coroutine and
 * two name coroutines, and moves the root offscreen once all three have bumped ie_Count. The
 * circle shrinks onto the centre while the names fade in, spin once and shrink to normal size;
 * after a hold, all three grow and fade. Every helper here, PosAnimation included, steps by real
 * frame time, so the effect lasts about 0.95 real seconds at any game speed.
 */
using UnityEngine;
using System.Collections;

public class eff_Correct : MonoBehaviour, eff_Interface {
	
	public GameObject Circle;
	public GameObject LeftName;
	public GameObject RightName;
	
	private float animationTime = 0.3f;
	private int ie_Count;
	
	/// <summary>
	/// Read in Start; the name coroutines reset to these on each play, so Play must come after
	/// Start or the names reset to the zero vector.
	/// </summary>
	private Vector3 LeftNameDefaultPos;
	private Vector3 RightNameDefaultPos;

	void Start () {
		LeftNameDefaultPos = LeftName.transform.localPosition;
		RightNameDefaultPos = RightName.transform.localPosition;
	}

	public void Play ()
	{
		StartCoroutine (Run());
	}

	
	IEnumerator Run(){
		transform.localPosition = eff_Position("Out");
		ie_Count = 0;
		StartCoroutine(ie_Circle());
		StartCoroutine(ie_LeftName());
		StartCoroutine(ie_RightName());

		transform.localPosition = eff_Position("In");

		while(ie_Count<3){
			yield return null;
		}
		transform.localPosition = eff_Position("Out");
	}
	
	IEnumerator ie_Circle(){
		tk2dSprite sprite = Circle.GetComponent<tk2dSprite>();
		// Scale 3 shrinks by 2.1 over 0.3 s to about 0.9 and is then snapped to exactly 0.9. After
		// a 0.4 s hold, over 0.15 s the scale grows to about 1.2 and alpha falls to about 0.5.
		sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b,1);
		sprite.transform.localPosition = new Vector3(0f,640,-190);
		sprite.transform.localScale = new Vector3(3f,3f,1f);
		yield return null;
		
		float _time = 0;
		while(_time<animationTime){
			_time += Time.deltaTime/Time.timeScale;
			ScaleAnimation(sprite,new Vector3(-2.1f,-2.1f,0f),animationTime);
			yield return null;
		}
		sprite.transform.localScale = new Vector3(0.9f,0.9f,1f);
		yield return new WaitForSeconds(0.4f*Time.timeScale);
		_time = 0;
		while(_time<animationTime/2f){
			_time += Time.deltaTime/Time.timeScale;
			ScaleAnimation(sprite,new Vector3(0.6f,0.6f,0f),animationTime);
			AlphaAnimation(sprite,-100f/100,animationTime);
			yield return null;
		}
		
		ie_Count ++;
	}
	
	IEnumerator ie_LeftName(){
		tk2dSprite sprite = LeftName.GetComponent<tk2dSprite>();
		sprite.transform.localPosition = LeftNameDefaultPos;
		sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b,0);
		sprite.transform.localScale = new Vector3(3f,3f,1f);
		yield return null;
		
		float _time = 0;
		// This 0.1 s lag makes the names, not the circle, finish last, so they decide when Run
		// ends.
		yield return new WaitForSeconds(0.1f*Time.timeScale);
		while(_time<animationTime){
			_time += Time.deltaTime/Time.timeScale;
			AlphaAnimation(sprite,100f/100,animationTime);
			ScaleAnimation(sprite,new Vector3(-2f,-2f,0f),animationTime);
			// 360 degrees over 0.3 s makes one full turn; this writes world eulerAngles.
			RotateAnimation(sprite,new Vector3(0,0,360f),animationTime);
			yield return null;
		}
		// Snapping the angle, scale and alpha to exact values removes the overshoot left by
		// per-frame stepping.
		sprite.transform.eulerAngles = Vector3.zero;
		sprite.transform.localScale = Vector3.one;
		sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b,1);
		yield return new WaitForSeconds(0.4f*Time.timeScale);
		_time = 0;
		// Over 0.15 s the scale reaches about 1.5, alpha about 0.5, and the name moves about 50
		// units left; ie_RightName mirrors this to the right.
		while(_time<animationTime/2f){
			_time += Time.deltaTime/Time.timeScale;
			ScaleAnimation(sprite,new Vector3(100f/100,100f/100,0f),animationTime);
			AlphaAnimation(sprite,-100f/100,animationTime);
			PosAnimation(sprite,new Vector3(-100f,0,0),animationTime);
			yield return null;
		}
		
		ie_Count ++;
		
	}
	
	IEnumerator ie_RightName(){
		
		tk2dSprite sprite = RightName.GetComponent<tk2dSprite>();
		sprite.transform.localPosition = RightNameDefaultPos;
		sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b,0);
		sprite.transform.localScale = new Vector3(3f,3f,1f);
		yield return null;
		
		float _time = 0;
		yield return new WaitForSeconds(0.1f*Time.timeScale);
		while(_time<animationTime){
			_time += Time.deltaTime/Time.timeScale;
			AlphaAnimation(sprite,100f/100,animationTime);
			ScaleAnimation(sprite,new Vector3(-2f,-2f,0f),animationTime);
			RotateAnimation(sprite,new Vector3(0,0,360f),animationTime);
			yield return null;
		}
		sprite.transform.eulerAngles = Vector3.zero;
		sprite.transform.localScale = Vector3.one;
		sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b,1);
		yield return new WaitForSeconds(0.4f*Time.timeScale);
		_time = 0;
		while(_time<animationTime/2f){
			_time += Time.deltaTime/Time.timeScale;
			ScaleAnimation(sprite,new Vector3(100f/100,100f/100,0f),animationTime);
			AlphaAnimation(sprite,-100f/100,animationTime);
			PosAnimation(sprite,new Vector3(100f,0,0),animationTime);
			yield return null;
		}
		
		ie_Count ++;
	}

	
	void ScaleAnimation(tk2dSprite targetSprite,Vector3 targetScale,float time){
		targetSprite.transform.localScale += new Vector3(targetScale.x*Time.deltaTime/Time.timeScale/time,
		                                                 targetScale.y*Time.deltaTime/Time.timeScale/time,
		                                                 targetScale.z*Time.deltaTime/Time.timeScale/time);
	}
	
	void RotateAnimation(tk2dSprite targetSprite,Vector3 targetRotate,float time){
		targetSprite.transform.eulerAngles += new Vector3(0f,0f,targetRotate.z * Time.deltaTime / Time.timeScale / time);
	}
	
	void AlphaAnimation(tk2dSprite targetSprite,float targetAlpha,float time){
		targetSprite.color += new Color(0,0,0,targetAlpha*Time.deltaTime/Time.timeScale/time);
	}
	
	
	void PosAnimation(tk2dSprite targetSprite,Vector3 targetPos,float time){
		targetSprite.transform.localPosition += new Vector3(targetPos.x*Time.deltaTime/Time.timeScale/time,
		                                                    targetPos.y*Time.deltaTime/Time.timeScale/time,
		                                                    targetPos.z*Time.deltaTime/Time.timeScale/time);
	}
	
	/// <summary>
	/// "In" puts the root at its parent's origin; any other string sends it 2000 units down.
	/// </summary>
	private Vector3 eff_Position(string str){
		if(str.Equals("In")){
			return new Vector3(0,0,0);
		}else{
			return new Vector3(0,-2000,0);
		}
	}
}
