/*
 * Plays a boss-intro overlay. Play starts a sound coroutine and Run. Run parks the root offscreen,
 * starts five sprite coroutines, moves the root into view, and waits until all five have bumped
 * the shared ie_Count before parking it again. Timers add Time.deltaTime/Time.timeScale and waits
 * use seconds times timeScale, so phase lengths follow real time at any game speed. Each sprite
 * coroutine increments ie_Count once, so Run depends on all five reaching that point.
 */
using UnityEngine;
using System.Collections;

public class eff_Boss : MonoBehaviour, eff_Interface {

	public GameObject Bg;
	public GameObject Line1;
	public GameObject Line2;
	public GameObject Final;
	public GameObject Battle;

	private float animationTime = 0.8f;
	/// <summary>
	/// Shared by the five sprite coroutines; while it is below 5, the Line, Final and Battle
	/// coroutines keep animating their exits.
	/// </summary>
	private int ie_Count;

	public void Play ()
	{
		StartCoroutine (Run());
		StartCoroutine (bossSound());
	}

	IEnumerator bossSound() {
		Singleton<SoundManager>.Instance.PlayEffect("Ingame/cau_boss",false,1f);
		// WaitForSeconds counts scaled time, so multiplying by timeScale makes each wait about
		// half a real second.
		yield return new WaitForSeconds(0.5f*Time.timeScale);
		yield return new WaitForSeconds(0.5f*Time.timeScale);
		yield return new WaitForSeconds(0.5f*Time.timeScale);
		yield return new WaitForSeconds(0.5f*Time.timeScale);

	}
		
	IEnumerator Run(){
		// StartCoroutine runs each sprite coroutine up to its first yield at once, so their start
		// poses are applied while the root is still offscreen.
		transform.localPosition = eff_Position("Out");
		ie_Count = 0;
		StartCoroutine(ie_Bg());
		StartCoroutine(ie_Line1());
		StartCoroutine(ie_Line2());
		StartCoroutine(ie_Final());
		StartCoroutine(ie_Battle());

		transform.localPosition = eff_Position("In");

		while(ie_Count<5){
			yield return null;
		}
		transform.localPosition = eff_Position("Out");
	}

	IEnumerator ie_Bg(){
		tk2dSprite sprite = Bg.GetComponent<tk2dSprite>();
		// Three 0.4 s alpha swings of 0.8 (up, down, up), a 0.8 s hold, then a 0.8 s fade: about
		// 2.8 s in all, so the background is the last of the five to bump ie_Count.
		sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b,0);
		sprite.transform.localPosition = new Vector3(0f,640,-190);
		sprite.transform.localScale = new Vector3(1f,1f,1f);
		yield return null;

		float _time = 0;
		while(_time<animationTime/2f){
			_time += Time.deltaTime/Time.timeScale;
			AlphaAnimation(sprite,80f/100,animationTime/2);
			yield return null;
		}
		_time = 0;
		while(_time<animationTime/2f){
			_time += Time.deltaTime/Time.timeScale;
			AlphaAnimation(sprite,-80f/100,animationTime/2);
			yield return null;
		}
		_time = 0;
		while(_time<animationTime/2f){
			_time += Time.deltaTime/Time.timeScale;
			AlphaAnimation(sprite,80f/100,animationTime/2);
			yield return null;
		}
		yield return new WaitForSeconds(80f/100*Time.timeScale);
		_time = 0;
		while(_time<animationTime){
			_time += Time.deltaTime/Time.timeScale;
			AlphaAnimation(sprite,-80f/100,animationTime);
			yield return null;
		}
		ie_Count ++;
	}

	IEnumerator ie_Line1(){
		
		tk2dTiledSprite sprite = Line1.GetComponent<tk2dTiledSprite>();
		sprite.transform.localPosition = new Vector3(0f,757,-212);
		// Flashes over three 0.27 s phases (alpha to 1, to 0, to 1) while sliding 50 units left
		// per phase.
		sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b,0);
		float _time = 0;
		while(_time<animationTime/3f){
			_time += Time.deltaTime/Time.timeScale;
			// PosAnimation steps by scaled Time.deltaTime while _time counts real time, so the
			// distance moved scales with timeScale.
			PosAnimation(sprite,new Vector3(-50f,0f,0f),animationTime/3f);
			AlphaAnimation(sprite,100f/100,animationTime/3);
			yield return null;
		}		
		_time = 0;
		while(_time<animationTime/3f){
			_time += Time.deltaTime/Time.timeScale;
			PosAnimation(sprite,new Vector3(-50f,0f,0f),animationTime/3f);
			AlphaAnimation(sprite,-100f/100,animationTime/3);
			yield return null;
		}
		_time = 0;
		while(_time<animationTime/3f){
			_time += Time.deltaTime/Time.timeScale;
			PosAnimation(sprite,new Vector3(-50f,0f,0f),animationTime/3f);
			AlphaAnimation(sprite,100f/100,animationTime/3);
			yield return null;
		}
		ie_Count ++;
		_time = 0;
		// Drifts left 50 units per 0.8 scaled seconds until the background finishes; the fade
		// starts 0.5 s after this point (about 1.3 s in) and reaches zero near 2.1 s.
		while(ie_Count<5){
			
			_time += Time.deltaTime/Time.timeScale;
			sprite.transform.localPosition += new Vector3(-50f*Time.deltaTime/animationTime,0f,0f);
			if(_time>0.5f){
				AlphaAnimation(sprite,-100f/100,animationTime);
			}
			yield return null;
		}
	}

	IEnumerator ie_Line2(){
		
		tk2dTiledSprite sprite = Line2.GetComponent<tk2dTiledSprite>();
		// Mirror of ie_Line1 on the lower line, moving right.
		sprite.transform.localPosition = new Vector3(0f,525f,-212);
		sprite.color = new Color(sprite.color.r,sprite.color.g,sprite.color.b,0);
		float _time = 0;
		while(_time<animationTime/3f){
			_time += Time.deltaTime/Time.timeScale;
			PosAnimation(sprite,new Vector3(50f,0f,0f),animationTime/3f);
			AlphaAnimation(sprite,100f/100,animationTime/3);
			yield return null;
		}		
		_time = 0;
		while(_time<animationTime/3f){
			_time += Time.deltaTime/Time.timeScale;
			PosAnimation(sprite,new Vector3(50f,0f,0f),animationTime/3f);
			AlphaAnimation(sprite,-100f/100,animationTime/3);
			yield return null;
		}
		_time = 0;
		while(_time<animationTime/3f){
			_time += Time.deltaTime/Time.timeScale;
			PosAnimation(sprite,new Vector3(50f,0f,0f),animationTime/3f);
			AlphaAnimation(sprite,100f/100,animationTime/3);
			yield return null;
		}
		ie_Count ++;
		_time = 0;
		while(ie_Count<5){
			
			_time += Time.deltaTime/Time.timeScale;
			sprite.transform.localPosition += new Vector3(50f*Time.deltaTime/animationTime,0f,0f);
			if(_time>0.5f){
				AlphaAnimation(sprite,-100f/100,animationTime);
			}
			yield return null;
		}
	}
		
	IEnumerator ie_Final(){
		
		tk2dSprite sprite = Final.GetComponent<tk2dSprite>();
		// At timeScale 1: x goes from -500 to about -100 over 0.8 s, then to about 275 over 1.2 s,
		// then moves right 800 per 0.8 s until all five coroutines are done.
		sprite.transform.localPosition = new Vector3(-500,689,-212);
		float _time = 0;
		while(_time<animationTime){
			_time += Time.deltaTime/Time.timeScale;
			PosAnimation(sprite,new Vector3(400f,0f,0f),animationTime);
			yield return null;
		}	
		_time = 0;
		while(_time<animationTime*1.5){
			_time += Time.deltaTime/Time.timeScale;
			sprite.transform.localPosition += new Vector3(250f*Time.deltaTime/animationTime,0f,0f);
			yield return null;
		}
		ie_Count ++;
		_time = 0;
		while(ie_Count<5){
			_time += Time.deltaTime/Time.timeScale;
			PosAnimation(sprite,new Vector3(800f,0f,0f),animationTime);
			yield return null;
		}
	}
	
	IEnumerator ie_Battle(){
		tk2dSprite sprite = Battle.GetComponent<tk2dSprite>();
		// Mirrors ie_Final from the right, going from 580 to about 100, then to about -275, so the
		// two sprites cross.
		sprite.transform.localPosition = new Vector3(580,592,-212);
		float _time = 0;
		while(_time<animationTime){
			_time += Time.deltaTime/Time.timeScale;
			PosAnimation(sprite,new Vector3(-480f,0f,0f),animationTime);
			yield return null;
		}	
		_time = 0;
		while(_time<animationTime*1.5){
			_time += Time.deltaTime/Time.timeScale;
			sprite.transform.localPosition += new Vector3(-250f*Time.deltaTime/animationTime,0f,0f);
			yield return null;
		}
		ie_Count ++;
		_time = 0;
		while(ie_Count<5){
			_time += Time.deltaTime/Time.timeScale;
			PosAnimation(sprite,new Vector3(-800f,0f,0f),animationTime);
			yield return null;
		}
	}


	void ScaleAnimation(tk2dSprite targetSprite,Vector3 targetScale,float time){
		targetSprite.transform.localScale += new Vector3(targetScale.x*Time.deltaTime/Time.timeScale/time,
			targetScale.y*Time.deltaTime/Time.timeScale/time,
			targetScale.z*Time.deltaTime/Time.timeScale/time);
	}

	void RotateAnimation(tk2dSprite targetSprite,Vector3 targetRotate,float time){
		targetSprite.transform.eulerAngles += new Vector3(0f,0f,targetRotate.z * Time.deltaTime / Time.timeScale / time);
	}
	
	/// <summary>
	/// Calling this every frame for `time` real seconds shifts alpha by about targetAlpha;
	/// ScaleAnimation and RotateAnimation step the same way.
	/// </summary>
	void AlphaAnimation(tk2dBaseSprite targetSprite,float targetAlpha,float time){
		targetSprite.color += new Color(0,0,0,targetAlpha*Time.deltaTime/Time.timeScale/time);
	}
	
	
	void PosAnimation(tk2dBaseSprite targetSprite,Vector3 targetPos,float time){
		targetSprite.transform.localPosition += new Vector3(targetPos.x*Time.deltaTime/time,targetPos.y*Time.deltaTime/time,targetPos.z*Time.deltaTime/time);
	}
	
	/// <summary>
	/// Any string other than "In" gives the offscreen position.
	/// </summary>
	private Vector3 eff_Position(string str){
		if(str.Equals("In")){
			return new Vector3(0,-190,0);
		}else{
			return new Vector3(0,-1000,0);
		}
	}

}
