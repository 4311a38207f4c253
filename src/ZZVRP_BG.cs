/*
 * Drives a scrolling background panel: InitBg loads the background texture into three sprites,
 * ShowBG starts the Move_BG animation, BG_MovingSpeed eases its playback speed, and FadeOut and
 * FadeIn dim and restore the sprites. Fades and speed easing each keep one coroutine slot, so a
 * new request replaces only the running one of its kind. Brightness is an equal red, green and
 * blue tint, and the fades read the first cached sprite's red channel as the current value.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ZZVRP_BG : ZZViewPanel 
{
	public override List<ZZDefinition.ZZMessageInformation> MessageInformations
	{
		get
		{
			// The list is built once on first read and the same list is returned afterwards.
			if(null == messageInformations)
			{
				messageInformations = new List<ZZDefinition.ZZMessageInformation>();
				
				// sendmessage litsener
				messageInformations.Add(new ZZDefinition.ZZMessageInformation("InitStage", "ShowBG", gameObject));
				
				messageInformations.Add(new ZZDefinition.ZZMessageInformation("ShowBG", "ShowBG", gameObject));
				messageInformations.Add(new ZZDefinition.ZZMessageInformation("BG_Speed", "BG_MovingSpeed", gameObject));
			}
			
			return messageInformations;
		}
		
		set
		{
			base.MessageInformations = value;
		}
	}

	private float currentTargetSpeed = 0.0f;
	private IEnumerator MovingSpeed;
	private IEnumerator fadeProcess;
	
	private List<tk2dSprite> cacheTextureList = new List<tk2dSprite>();
	private float targetFadeOut = 0.5f;
	
	private List<string> fadeRequestList = new List<string>();

	void Start () 
	{
	}
	
	
	/// <summary>
	/// Must run before any fade, since both fade coroutines index cacheTextureList[0]; each call
	/// appends the three sprites again.
	/// </summary>
	public void InitBg()
	{
		Singleton<IngameTk2dCollectionDataManager>.Instance.AddTexture("BG", Singleton<IngameResourceManager>.Instance.GetIngameBackgroundTexture());
		
		cacheTextureList.Add(guiObjects["Sprite - BG-0"].GetComponent<tk2dSprite>());
		cacheTextureList.Add(guiObjects["Sprite - BG-1"].GetComponent<tk2dSprite>());
		cacheTextureList.Add(guiObjects["Sprite - BG-2"].GetComponent<tk2dSprite>());
		
		foreach(tk2dSprite sprite in cacheTextureList)
		{
			sprite.SetSprite(Singleton<IngameTk2dCollectionDataManager>.Instance.GetCollectionData("BG"), 0);
		}
	}

	public void FadeOut(string key, float time, float targetAlpha)
	{
		// Keys act as holds: after FadeOut("a") and FadeOut("b"), FadeIn("a") leaves the
		// background dim and only FadeIn("b") starts the fade back in. Each FadeOut restarts the
		// dimming even if its key is already held.
		if (!fadeRequestList.Contains(key))
		{
			fadeRequestList.Add(key);
		}
		
		StartFade(FadeOutProcess(time, targetAlpha));
	}
	
	public void FadeIn(string key, float time)
	{
		if (fadeRequestList.Contains(key))
		{
			fadeRequestList.Remove(key);
		}
		
		if (fadeRequestList.Count == 0)
		{
			StartFade(FadeInProcess(time));
		}
	}

	/// <summary>
	/// Stops only the running fade, leaving the speed easing started by BG_MovingSpeed running,
	/// and starts the given one.
	/// </summary>
	private void StartFade(IEnumerator process)
	{
		if (fadeProcess != null)
		{
			StopCoroutine(fadeProcess);
		}
		fadeProcess = process;
		StartCoroutine(fadeProcess);
	}

	private IEnumerator FadeInProcess(float targetTime)
	{
		float currentAlpha = cacheTextureList[0].color.r;
		float alphaGap = 1.0f - currentAlpha;
		
		if (alphaGap < 0.0f)
		{
			yield break;
		}
		
		// Rate per second that closes the gap in targetTime; starting from 0.5 over 1 second,
		// speed is 0.5 and full brightness comes after about 1 second. The clamp at 1.0 lets the
		// loop end.
		float speed = alphaGap / targetTime;
		
		while (cacheTextureList[0].color.r < 1.0f)
		{
			currentAlpha = cacheTextureList[0].color.r;
			
			currentAlpha += Time.deltaTime * speed;
			
			if (currentAlpha > 1.0f)
			{
				currentAlpha = 1.0f;
			}
			
			foreach(tk2dSprite sprite in cacheTextureList)
			{
				sprite.color = new Color(currentAlpha, currentAlpha, currentAlpha);
			}
			
			yield return null;
		}
		
		yield return null;
	}
	
	private IEnumerator FadeOutProcess(float targetTime, float targetAlpha)
	{
		float currentAlpha = cacheTextureList[0].color.r;
		float alphaGap = currentAlpha - targetAlpha;
		
		if (alphaGap < 0.0f)
		{
			yield break;
		}

		float speed = alphaGap / targetTime;
		
		while (cacheTextureList[0].color.r > targetAlpha)
		{
			currentAlpha = cacheTextureList[0].color.r;
			
			currentAlpha -= Time.deltaTime * speed;
			
			// On overshoot the loop exits without writing, so the sprites keep the last value
			// above targetAlpha.
			if (currentAlpha < targetAlpha)
			{
				currentAlpha = targetAlpha;
				break;
			}
			
			foreach(tk2dSprite sprite in cacheTextureList)
			{
				sprite.color = new Color(currentAlpha, currentAlpha, currentAlpha);
			}
			
			yield return null;
		}
		
		yield return null;
	}
	
	public void ShowBG(Hashtable _parameter)
	{
		animation.Play("Move_BG");
	}
	
	public void BG_MovingSpeed(Hashtable _parameter)
	{
		if (MovingSpeed != null)
		{
			StopCoroutine(MovingSpeed);
		}
		
		float getSpeed = 1.0f;
		if (_parameter.ContainsKey("speed") == true)
		{
			// The value must be a boxed float; a boxed double or int would throw
			// InvalidCastException on this unboxing cast.
			getSpeed = (float)_parameter["speed"];
		}
		
		MovingSpeed = ie_BgMovingSpeed(getSpeed);
		
		StartCoroutine(MovingSpeed);
	}
	
	private IEnumerator ie_BgMovingSpeed(float targetSpeed)
	{
		while(Mathf.Abs(animation["Move_BG"].speed - targetSpeed) > 0.01f)
		{
			// Moves deltaTime*2 of the remaining distance, rounded to 3 decimals; from 1.0 toward
			// 0 at a deltaTime of 0.016, the next speed is 0.968. If rounding stalls the value, it
			// jumps to targetSpeed so the loop ends.
			float nextSpeed = (float)System.Math.Round(Mathf.Lerp(animation["Move_BG"].speed, targetSpeed, Time.deltaTime * 2.0f), 3);
			if (nextSpeed == animation["Move_BG"].speed && Time.deltaTime > 0f)
			{
				nextSpeed = targetSpeed;
			}
			animation["Move_BG"].speed = nextSpeed;
			yield return null;
		}
	}
}
