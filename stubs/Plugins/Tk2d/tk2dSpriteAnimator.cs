// Stand-in for 2D Toolkit's tk2dSpriteAnimator: plays and remembers clips by name; with no clip data here, every clip lasts one second of game time.
using UnityEngine;

public class tk2dSpriteAnimator : MonoBehaviour
{
	const float ClipLength = 1f;

	[SerializeField] string clipName = "";
	float clipTime;
	int frame;
	bool playing;

	public void Play(string name)
	{
		PlayFrom(name, 0f);
	}

	/// <summary>Plays the clip from clipStartTime seconds into it.</summary>
	public void PlayFrom(string name, float clipStartTime)
	{
		clipName = name ?? "";
		clipTime = Mathf.Max(0f, clipStartTime);
		frame = 0;
		playing = clipTime < ClipLength;
	}

	public bool IsPlaying(string name)
	{
		return playing && clipName == name;
	}

	/// <summary>Shows that frame of the current clip.</summary>
	public void SetFrame(int currentFrame)
	{
		frame = currentFrame;
	}

	void Update()
	{
		if (!playing) return;
		clipTime += Time.deltaTime;
		if (clipTime >= ClipLength) playing = false;
	}
}
