/*
 * Plays one-shot sounds: Play spawns a child GameObject, waits a frame, attaches an AudioSource
 * with the clip loaded from Resources under Ingame/name, and destroys the object once playback
 * stops. Instance holds whichever component ran Awake last.
 */
using UnityEngine;
using System.Collections;

public class ZZS_Sound : MonoBehaviour 
{
	private static ZZS_Sound instance;
	public static ZZS_Sound Instance
	{
		get
		{
			return instance;
		}
		set
		{
			instance = value;
		}
	}
	
	void Awake()
	{
		instance = this;
	}
	
	public void Play(string name)
	{
		StartCoroutine(ie_Play(name));
	}
	
	IEnumerator ie_Play(string name)
	{
		GameObject go = new GameObject();
		go.transform.parent = transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		go.name = "Sound - " + name;

		yield return null;
		
		go.AddComponent<AudioSource>();
		AudioSource audio = go.GetComponent<AudioSource>();
		audio.clip = Resources.Load("Ingame/" + name, typeof (AudioClip)) as AudioClip;
		audio.loop = false;
		audio.Play();
		
		while (audio.isPlaying)
		{
			yield return null;
		}
		
		Destroy(go);
	}
}
