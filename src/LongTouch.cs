/*
 * Fires a delayed message: StartLongTouch counts frame time until it exceeds touchTime, then sends
 * message to target; StopLongTouch cancels the named coroutine if called before then.
 */
using UnityEngine;
using System.Collections;

public class LongTouch : MonoBehaviour
{
	public GameObject	target;
	public string		message = string.Empty;

	[SerializeField] float touchTime = 1.0f;
	
	public void StartLongTouch()
	{
		StartCoroutine("LongTouchProcess");
	}
	
	public void StopLongTouch()
	{
		StopCoroutine("LongTouchProcess");
	}
	
	IEnumerator LongTouchProcess()
	{
		float time = 0.0f;
		
		while (time <= touchTime)
		{
			time += Time.deltaTime;
			
			yield return new WaitForEndOfFrame();
		}
		
		target.SendMessage(message, SendMessageOptions.DontRequireReceiver);
	}
}
