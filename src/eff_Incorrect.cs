/*
 * Plays a one-shot effect in which a circle shrinks in and fades while three name sprites spin in,
 * hold, then spin away and drift down. Play starts Run, which parks the object off-screen,
 * launches four coroutines that share the ie_Count counter, moves the object on-screen, and moves
 * it back once each coroutine has counted itself done. Start must run before Play, because the
 * name coroutines reset each sprite to the positions Start cached.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class eff_Incorrect : MonoBehaviour, eff_Interface
{
	public GameObject Circle;
	public GameObject LeftName;
	public GameObject CenterName;
	public GameObject RightName;
	
	/// <summary>
	/// Finished-coroutine counter; Run waits until it reaches 4, one increment per animation
	/// coroutine.
	/// </summary>
	private int ie_Count = 0;
	private float animationTime = 0.3f;
	
	private Vector3 LeftNameDefaultPos;
	private Vector3 CenterNameDefaultPos;
	private Vector3 RightNameDefaultPos;
	
	void Start()
	{
		LeftNameDefaultPos = LeftName.transform.localPosition;
		CenterNameDefaultPos = CenterName.transform.localPosition;
		RightNameDefaultPos = RightName.transform.localPosition;
	}
	
	public void Play()
	{
		StartCoroutine(Run());
	}
	
	IEnumerator Run()
	{
		// StartCoroutine runs each coroutine up to its first yield at once, so every sprite is
		// reset while the object is still off-screen and only then is it moved in.
		transform.localPosition = eff_Position("Out");
		ie_Count = 0;
		
		StartCoroutine(ie_Circle());
		StartCoroutine(ie_LeftName());
		StartCoroutine(ie_CenterName());
		StartCoroutine(ie_RightName());
		
		transform.localPosition = eff_Position("In");
		while(ie_Count < 4) yield return null;
		
		transform.localPosition = eff_Position("Out");
	}
	
	IEnumerator ie_Circle()
	{
		tk2dSprite sprite = Circle.GetComponent<tk2dSprite>();
		
		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1);
		sprite.transform.localPosition = new Vector3(0, 640, -190);
		sprite.transform.localScale = new Vector3(3.0f, 3.0f, 1);
		
		yield return null;
		
		float _time = 0;
		while(_time < animationTime)
		{
			// deltaTime is scaled by timeScale, so dividing undoes the scaling and the loop counts
			// real seconds.
			_time += Time.deltaTime /Time.timeScale;
			// Over 0.3 s the per-frame steps add up to -2.1, taking the scale from 3 to about 0.9;
			// the line after the loop sets exactly 0.9 to drop frame overshoot.
			ScaleAnimation(sprite, new Vector3(-2.1f, -2.1f, 0), animationTime);
			yield return null;
		}
		sprite.transform.localScale = new Vector3(0.9f, 0.9f, 1);
		
		// WaitForSeconds counts scaled time, so multiplying by timeScale keeps the hold at 0.4
		// real seconds: at timeScale 0.5 a wait of 0.2 scaled seconds lasts 0.4 real ones.
		yield return new WaitForSeconds(0.4f * Time.timeScale);

		_time = 0;
		// This loop lasts half of animationTime while the helpers divide by the full
		// animationTime, so half of each change lands: scale grows by about 0.3 and alpha drops
		// from 1 to about 0.5.
		while(_time < animationTime/2)
		{
			_time += Time.deltaTime /Time.timeScale;
			ScaleAnimation(sprite, new Vector3(0.6f, 0.6f, 0), animationTime);
			AlphaAnimation(sprite, -1, animationTime);
			yield return null;
		}
				
		ie_Count++;
	}
	
	/// <summary>
	/// Animates the CenterName sprite: it appears from alpha 0 at scale 3, spins a full turn while
	/// shrinking to 1, holds, then turns back half a turn and drifts down-left.
	/// </summary>
	IEnumerator ie_LeftName()
	{
		tk2dSprite sprite = CenterName.GetComponent<tk2dSprite>();

		sprite.transform.localPosition = CenterNameDefaultPos;		
		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0);
		sprite.transform.localScale = new Vector3(3.0f, 3.0f, 1);

		yield return null;

		float _time = 0;
		yield return new WaitForSeconds(0.1f * Time.timeScale);
		
		while(_time < animationTime)
		{
			_time += Time.deltaTime /Time.timeScale;
			AlphaAnimation(sprite, 1.0f, animationTime);
			ScaleAnimation(sprite, new Vector3(-2, -2, 0), animationTime);
			RotateAnimation(sprite, new Vector3(0.0f, 0.0f, 360.0f), animationTime);
			yield return null;
		}
		
		sprite.transform.eulerAngles = Vector3.zero;
		sprite.transform.localScale = Vector3.one;
		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1);
		
		yield return new WaitForSeconds(0.4f * Time.timeScale);
		
		_time = 0;
		while(_time < animationTime/2)
		{
			_time += Time.deltaTime /Time.timeScale;
			AlphaAnimation(sprite, -1, animationTime);
			RotateAnimation(sprite, new Vector3(0.0f, 0.0f, -360.0f), animationTime);
			// Range with int bounds excludes the maximum and is drawn again every frame, so the
			// drift direction jitters from frame to frame.
			PosAnimation(sprite, new Vector3(-UnityEngine.Random.Range(30, 100), -UnityEngine.Random.Range(200, 400), 0), animationTime);
			yield return null;
		}
		
		ie_Count++;
	}
	
	/// <summary>
	/// Same sequence as the method above, applied to the LeftName sprite from its cached position.
	/// </summary>
	IEnumerator ie_CenterName()
	{
		tk2dSprite sprite = LeftName.GetComponent<tk2dSprite>();
		
		sprite.transform.localPosition = LeftNameDefaultPos;		
		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0);
		sprite.transform.localScale = new Vector3(3.0f, 3.0f, 1);
		
		yield return null;

		float _time = 0;
		yield return new WaitForSeconds(0.1f * Time.timeScale);
		
		while(_time < animationTime)
		{
			_time += Time.deltaTime /Time.timeScale;
			AlphaAnimation(sprite, 1.0f, animationTime);
			ScaleAnimation(sprite, new Vector3(-2, -2, 0), animationTime);
			RotateAnimation(sprite, new Vector3(0.0f, 0.0f, 360.0f), animationTime);
			yield return null;
		}
		
		sprite.transform.eulerAngles = Vector3.zero;
		sprite.transform.localScale = Vector3.one;
		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1);
		
		yield return new WaitForSeconds(0.4f * Time.timeScale);
		
		_time = 0;
		while(_time < animationTime/2)
		{
			_time += Time.deltaTime /Time.timeScale;
			AlphaAnimation(sprite, -1, animationTime);
			RotateAnimation(sprite, new Vector3(0.0f, 0.0f, -360.0f), animationTime);
			PosAnimation(sprite, new Vector3(-UnityEngine.Random.Range(30, 100), -UnityEngine.Random.Range(200, 400), 0), animationTime);
			yield return null;
		}
		
		ie_Count++;
	}

	/// <summary>
	/// Like the other name coroutines, but the exit turns the same way as the entry and the drift
	/// goes down-right, with a positive x offset.
	/// </summary>
	IEnumerator ie_RightName()
	{
		tk2dSprite sprite = RightName.GetComponent<tk2dSprite>();
		
		sprite.transform.localPosition = RightNameDefaultPos;		
		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0);
		sprite.transform.localScale = new Vector3(3.0f, 3.0f, 1);
		
		yield return null;

		float _time = 0;
		yield return new WaitForSeconds(0.1f * Time.timeScale);
		
		while(_time < animationTime)
		{
			_time += Time.deltaTime /Time.timeScale;
			AlphaAnimation(sprite, 1.0f, animationTime);
			ScaleAnimation(sprite, new Vector3(-2, -2, 0), animationTime);
			RotateAnimation(sprite, new Vector3(0.0f, 0.0f, 360.0f), animationTime);
			yield return null;
		}
		
		sprite.transform.eulerAngles = Vector3.zero;
		sprite.transform.localScale = Vector3.one;
		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1);
		
		yield return new WaitForSeconds(0.4f * Time.timeScale);
		
		_time = 0;
		while(_time < animationTime/2)
		{
			_time += Time.deltaTime /Time.timeScale;
			AlphaAnimation(sprite, -1, animationTime);
			RotateAnimation(sprite, new Vector3(0.0f, 0.0f, 360.0f), animationTime);
			PosAnimation(sprite, new Vector3(UnityEngine.Random.Range(30, 100), -UnityEngine.Random.Range(200, 400), 0), animationTime);
			yield return null;
		}
		
		ie_Count++;
	}
	
	/// <summary>
	/// Each helper adds a per-frame share of the given change; summed over time real seconds, the
	/// total added equals the change.
	/// </summary>
	void ScaleAnimation(tk2dSprite targetSprite, Vector3 targetScale, float time)
	{
		targetSprite.transform.localScale += new Vector3(targetScale.x * Time.deltaTime /Time.timeScale/ time, targetScale.y * Time.deltaTime /Time.timeScale/ time, targetScale.z * Time.deltaTime /Time.timeScale/ time);
	}
	
	void RotateAnimation(tk2dSprite targetSprite, Vector3 targetRotate, float time)
	{
		targetSprite.transform.eulerAngles += new Vector3(0, 0, targetRotate.z * Time.deltaTime /Time.timeScale/ time);
	}
	
	void AlphaAnimation(tk2dSprite targetSprite, float targetAlpha, float time)
	{
		targetSprite.color += new Color(0, 0, 0, targetAlpha * Time.deltaTime / Time.timeScale / time);
	}
	
	void PosAnimation(tk2dSprite targetSprite, Vector3 targetPos, float time)
	{
		targetSprite.transform.localPosition += new Vector3(targetPos.x * Time.deltaTime /Time.timeScale / time, targetPos.y * Time.deltaTime /Time.timeScale/ time, targetPos.z * Time.deltaTime /Time.timeScale/ time);
	}
	
	/// <summary>
	/// Any string other than "In" gives the off-screen position at y -2000.
	/// </summary>
	Vector3 eff_Position(string str)
	{
		if(str.Equals("In")) 		return new Vector3(0, 0, 0);
		else						return new Vector3(0, -2000.0f, 0);
	}
}
