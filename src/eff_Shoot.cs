/*
 * Plays a shot effect in which one circle sprite grows from scale 0.5 at the left or right side
 * while a second coroutine fades it out. Run shows the object, starts both coroutines on the same
 * sprite, and hides it again once the fade coroutine, the only one that bumps ie_Count, finishes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class eff_Shoot : MonoBehaviour
{
	public GameObject Circle;
	
	private int ie_Count = 0;
	private float animationTime = 1.3f;
	
	private string eff_option = string.Empty;
	
	void Start()
	{
		
	}
	
	/// <summary>
	/// option must not be null, because ie_Circle calls Equals on it; "x" puts the circle on the
	/// right at x 260, anything else on the left.
	/// </summary>
	public void Play(string option)
	{
		eff_option = option;
		StartCoroutine(Run());
	}
	
	IEnumerator Run()
	{
		transform.localPosition = eff_Position("Out");		
		ie_Count = 0;

		StartCoroutine(ie_Circle());
		StartCoroutine(ie_Circle2());

		transform.localPosition = eff_Position("In");
		while(ie_Count < 1) yield return null;

		transform.localPosition = eff_Position("Out");
	}
	
	IEnumerator ie_Circle()
	{
		tk2dSprite sprite = Circle.GetComponent<tk2dSprite>();

		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 1);
		if(eff_option.Equals("x"))	sprite.transform.localPosition = new Vector3(260, 132, -190);
		else						sprite.transform.localPosition = new Vector3(-260, 132, -190);
		sprite.transform.localScale = new Vector3(0.5f, 0.5f, 1);

		yield return null;

		float _time = 0;
		while(_time < animationTime)
		{
			_time += Time.deltaTime /Time.timeScale;
			// Adds 4 to the scale over 1.3 real seconds, ending near 4.5; this loop outlives the
			// fade, so it keeps running after Run has moved the object off-screen.
			ScaleAnimation(sprite, new Vector3(4, 4, 0), animationTime);
			yield return null;
		}
	}

	IEnumerator ie_Circle2()
	{
		tk2dSprite sprite = Circle.GetComponent<tk2dSprite>();

		yield return new WaitForSeconds(0.5f * Time.timeScale);

		float _time = 0;
		while(_time < animationTime/2)
		{
			_time += Time.deltaTime /Time.timeScale;
			// The fade runs for 0.65 s while dividing by 1.3, so alpha drops by about 0.75; the
			// assignment after the loop forces it to 0.
			AlphaAnimation(sprite, -1.5f, animationTime);
			yield return null;
		}

		sprite.color = new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0);
		
		ie_Count++;
	}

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
	
	Vector3 eff_Position(string str)
	{
		if(str.Equals("In")) 		return new Vector3(0, 0, 0);
		else						return new Vector3(0, -1000.0f, 0);
	}
}
