/*
 * Keeps one persistent set of AudioSources on its own GameObject: a looping BGM source, a
 * 16-source effect pool, a 16-source overlap pool and two looping effect sources. BGM comes either
 * from Resources by name or from asset bundles by numeric id, with bundle clips cached once their
 * asynchronous load callback returns. Effect clips loaded from Resources are cached by name in
 * dicAudioClip and played on the first idle source of a pool. StopBGM fades out in a coroutine,
 * and bgmFadeVolume_ lets any new track cancel that fade and get its volume back. OnAwake must run
 * before any other call, since it creates every source.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class SoundManager : Singleton<SoundManager> {

	#region Constant Variables

	public enum BGM_INDEX : int
	{
		TITLE = 0,
		DEFAULT_BATTLE = 1,
		BOSS_BATTLE,
		GAME_CLEAR,
		GAME_OVER,
		MULTI_BATTLE,
		DEFAULT_BATTLE_2,
		EVENT_BATTLE,
		OPENING,
	}

	private const int EFFECT_POOL_SIZE = 16;
	private const int EFFECT_LOOP_POOL_SIZE = 2;
	private const int OVERLAP_POOL_SIZE = 16;

	#endregion


	#region Member Variables

	private AudioSource bgmAudioSource_;
	private AudioSource[] effectAudioSourcePool_;
	private AudioSource[] overlapAudioSourcePool_;

	/// <summary>
	/// Two looping sources; when both are playing, further loop requests are dropped.
	/// </summary>
	private AudioSource[] effectAudioLoop_;

	public Dictionary<string, AudioClip>	dicAudioClip = new Dictionary<string, AudioClip>();

	/// <summary>
	/// A key appears here only after its bundle load has succeeded.
	/// </summary>
	private Dictionary<int,AudioClip> assetbundleBgmList_; //In Game Player BGM
    /// <summary>
    /// Id of the playing bundle track, or -1 after a Resources track or StopBGM; a repeat request
    /// for the same id is ignored.
    /// </summary>
    private int playBgmId_ = -1;
	/// <summary>
	/// Holds only the latest requested id; the load callback files whatever clip it receives under
	/// this id.
	/// </summary>
	private int requestLoadAbBgmId_;

	private bool bBgmMute_;
	private bool bEffectMute_;

	// Volume to restore after a BGM fade; negative when no fade is running.
	private float bgmFadeVolume_ = -1f;

	#endregion

	
	#region Public Method

	public bool IsBgmMute { get { return this.bBgmMute_; } }
	public bool IsSeMute { get { return this.bEffectMute_; } }

	protected override void OnAwake()
	{
		base.OnAwake();
		
		DontDestroyOnLoad(this);

		assetbundleBgmList_ = new Dictionary<int, AudioClip>();

		// The BGM source loops at 0.75 volume; pooled effect sources keep AudioSource defaults.
		bgmAudioSource_ = gameObject.AddComponent("AudioSource") as AudioSource;
		bgmAudioSource_.loop = true;
		bgmAudioSource_.volume = 0.75f;
		
		effectAudioSourcePool_ = new AudioSource[EFFECT_POOL_SIZE];
		for(int i = 0; i < EFFECT_POOL_SIZE; i++)
		{
			effectAudioSourcePool_[i] = gameObject.AddComponent("AudioSource") as AudioSource;
		}
		
		overlapAudioSourcePool_ = new AudioSource[OVERLAP_POOL_SIZE];
		for(int i = 0; i < OVERLAP_POOL_SIZE; i++)
		{
			overlapAudioSourcePool_[i] = gameObject.AddComponent("AudioSource") as AudioSource;
		}

		effectAudioLoop_ = new AudioSource[EFFECT_LOOP_POOL_SIZE];
		for(int i = 0;i < effectAudioLoop_.Length;i++)
		{
			effectAudioLoop_[i] = gameObject.AddComponent("AudioSource") as AudioSource;
			effectAudioLoop_[i].loop = true;
		}
	}

	#endregion


	#region BGM

	void PlayBGM(string bgmId)
	{
		// Cancelling first means a track started during a fade plays at the restored volume
		// instead of being faded out and stopped.
		CancelBgmFade();

		// Same-named track already playing is left running rather than restarted.
		if ( bgmAudioSource_.isPlaying && bgmAudioSource_.clip != null && bgmAudioSource_.clip.name == bgmId )
			return;

		AudioClip audioClip = Resources.Load ("Sounds/" + bgmId) as AudioClip;

		if (audioClip != null) 
		{
			bgmAudioSource_.clip = audioClip;
			bgmAudioSource_.Play();
		}
		else
		{
			CLog.Log ("PlayBGM BGM NULL", CLog.LEVEL.WARNING );
		}
	}

    public void PlayBgmFromResource(string bgmName)
    {
        playBgmId_ = -1;
        PlayBGM(bgmName);
    }

	/// <summary>
	/// On a cache miss this starts a load and returns; the load callback stores the clip and calls
	/// this method again, which then takes the cached branch.
	/// </summary>
	public void PlayAssetbundleBGM( int bgmId )
	{
		if( !assetbundleBgmList_.ContainsKey( bgmId ) )
		{
			//Not Found
			requestLoadAbBgmId_ = bgmId;
			// E.g. id 3 gives ".../Sound/Bgm/bgm3.wav".
			string bgmPath = "Assets/ABResource/_Resources/AB/Sound/Bgm/" + "bgm" + bgmId + ".wav";
			AssetBundleManager.LoadSingleAssetbundle(bgmPath, LoadBgmResourceComplete);
		}
		else
		{
			if( playBgmId_ != bgmId  && assetbundleBgmList_.ContainsKey( bgmId ) )
			{
                AudioClip audioClip = assetbundleBgmList_[bgmId];
				
				if (audioClip != null) 
				{
					CancelBgmFade();
					bgmAudioSource_.clip = audioClip;
					bgmAudioSource_.Play();
                    playBgmId_ = bgmId;
				}
				else
				{
					CLog.Log ("PlayAssetbundleBGM BGM NULL", CLog.LEVEL.WARNING );
				}
			}
		}
	}

	public void PlayAssetbundleBGM( BGM_INDEX bgmId )
	{
		PlayAssetbundleBGM((int)bgmId);
	}
	
	private void LoadBgmResourceComplete(Dictionary<string, UnityEngine.Object> output, string error)
	{
		// Any error other than string.Empty, null included, ends the load here.
		if (error != string.Empty)
		{			
			CLog.Log ("LoadBgmResourceComplete Fail - Error : " + error, CLog.LEVEL.ERROR );
			return;
		}
		
		if (output.Count == 0)
		{
			CLog.Log ("LoadBgmResourceComplete Fail not found bgm " , CLog.LEVEL.ERROR );
			return;
		}
		
		List<string> outputKeys = new List<string>(output.Keys);

		// Takes the object under the first key; the cast throws if it is not an AudioClip.
		AudioClip audioClip = (AudioClip)output[outputKeys[0]];

		// Stored before the replay call so that call finds the clip in the cache.
		assetbundleBgmList_[requestLoadAbBgmId_] = audioClip;

		PlayAssetbundleBGM(requestLoadAbBgmId_);
	}

	public void StopBGM()
	{
		// Also ends an earlier fade, whose saved volume stays in bgmFadeVolume_ and is reused by
		// the new fade.
		StopAllCoroutines();
		StartCoroutine(FadeOutBGM());
		playBgmId_ = -1;
	}

	/// <summary>
	/// Volume falls by deltaTime each frame, so fading from 0.75 takes about 0.75 seconds.
	/// </summary>
	IEnumerator FadeOutBGM()
	{
		// Remembers the volume from before any interrupted fade so the source is restored for the next track after fading.
		if (bgmFadeVolume_ < 0f)
			bgmFadeVolume_ = bgmAudioSource_.volume;
		// E.g. a fade interrupted at 0.4 and restarted still restores 0.75 when it ends.
		float volume = bgmFadeVolume_;

		while(bgmAudioSource_.volume > 0)
		{
			bgmAudioSource_.volume -= Time.deltaTime;
			yield return null;
		}
		
		bgmAudioSource_.Stop();
		bgmAudioSource_.volume = volume;
		bgmFadeVolume_ = -1f;

		yield break;
	}

	private void CancelBgmFade()
	{
		// Nothing to undo unless a fade is running.
		if (bgmFadeVolume_ < 0f)
			return;

		StopAllCoroutines();
		bgmAudioSource_.volume = bgmFadeVolume_;
		bgmFadeVolume_ = -1f;
	}

	public void PauseBGM()
	{
		// Stop rather than Pause, so a later Play starts from the beginning; playBgmId_ is kept,
		// so a bundle request for the same id does not restart it.
		bgmAudioSource_.Stop();
	}
	
	public void PlayEffectLoop( string effectname )
	{
		if( bEffectMute_ )
			return;

		// Loaded once into the shared cache; a name with no clip under Sounds is silently ignored.
		if (!dicAudioClip.ContainsKey (effectname)) 
		{
			AudioClip audioClip = Resources.Load ("Sounds/" + effectname, typeof(AudioClip)) as AudioClip;
			
			if( audioClip == null)
			   return;
			
			dicAudioClip.Add(effectname,audioClip);
		}
		
		PlayEffectLoop ( dicAudioClip[effectname] );
	}
	
	public void PlayEffectLoop( AudioClip audioClip )
	{
		// Seek audio source pool to find playable audio source
		if( bEffectMute_ )
			return;

		int index = -1;
		for (int i = 0; i < EFFECT_LOOP_POOL_SIZE; i++)
		{
			if( !effectAudioLoop_[i].isPlaying )
			{
				index = i;
				break;
			}
		}
		
		if(index != -1)
		{
			effectAudioLoop_[index].clip = audioClip;
			effectAudioLoop_[index].Play();
		}
	}

	public void StopEffectLoop(AudioClip audioClip)
	{
		for (int i = 0; i < EFFECT_LOOP_POOL_SIZE; i++) 
		{
			if(effectAudioLoop_[i].isPlaying && effectAudioLoop_[i].clip==audioClip )
			{
				effectAudioLoop_[i].Stop();
				break;
			}		
		}
	}

	public void StopEffectLoop( string effectname )
	{
		// Strips everything up to the last '/', so "Ingame/engine" matches a clip named "engine";
		// only the first match is stopped.
		string name = effectname.Remove(0, effectname.LastIndexOf("/") + 1);
		Debug.Log(name);
		
		for (int i = 0; i < EFFECT_LOOP_POOL_SIZE; i++) 
		{
			if(effectAudioLoop_[i].isPlaying && effectAudioLoop_[i].clip.name==name )
			{
				effectAudioLoop_[i].Stop();
				break;
			}		
		}
	}

	public void StopEffectLoopAll()
	{
		for (int i = 0; i < EFFECT_LOOP_POOL_SIZE; i++) 
		{
			// Runs even when effects are muted.
			effectAudioLoop_[i].Stop();
		}
	}

	public void PlayEffect( string effectName, bool bOverlap = false,float volume =1f )
	{
		// The clip is cached even while effects are muted, since the mute check happens in the
		// overload.
		if (!dicAudioClip.ContainsKey (effectName)) 
		{
			AudioClip audioClip = Resources.Load ("Sounds/" + effectName, typeof(AudioClip)) as AudioClip;

			if( audioClip == null)
				return;
			
			dicAudioClip.Add(effectName,audioClip);
		}
		
		PlayEffect ( dicAudioClip[effectName] ,bOverlap, volume);

	}
	
	/// <param name="audioClip"></param>
	/// <param name="bOverlap">중첩 재생을 허가하지 않는 경우 기본 효과음 풀에서 사운드를 추출한다.</param>
	/// <param name="volume">0~1</param>
	public void PlayEffect( AudioClip audioClip, bool bOverlap = false,float volume = 1f )
	{
		if( bEffectMute_ )
			return;

		if(audioClip == null)
		{	
			CLog.Log("PlayEffect Effect NULL", CLog.LEVEL.WARNING );		
			return;
		}
		
		// In the regular pool, when all 16 sources are busy the sound is dropped.
		if( !bOverlap )
		{
			// Seek audio source pool to find playable audio source
			int index = -1;
			for (int i = 0; i < EFFECT_POOL_SIZE; i++)
			{
				if( !effectAudioSourcePool_[i].isPlaying )
				{
					index = i;
					break;
				}
			}
			
			if(index != -1)
			{
				effectAudioSourcePool_[index].clip = audioClip;
				effectAudioSourcePool_[index].volume = volume;
				effectAudioSourcePool_[index].Play();
			}
		}
		else
		{
			// Seek audio source overlaped pool to find playable audio source
			int index = -1;
			for (int i = 0; i < OVERLAP_POOL_SIZE; i++)
			{
				if( !overlapAudioSourcePool_[i].isPlaying )
				{
					index = i;
					break;
				}
			}
			
			// When not found, just use oldest one
			if (index == -1)
			{
				// Reuses the source furthest into its clip; if every time is 0 the index stays -1
				// and nothing plays, which the range check below allows for.
				float maxTime = 0f;
				for (int i = 0; i < OVERLAP_POOL_SIZE; i++)
				{
					if( overlapAudioSourcePool_[i].time > maxTime )
					{
						index = i;
						maxTime = overlapAudioSourcePool_[i].time;
					}						
				}
			}		   
			
			if (index >= 0 && index < OVERLAP_POOL_SIZE)
			{
				overlapAudioSourcePool_[index].clip = audioClip;
				overlapAudioSourcePool_[index].volume = volume;
				overlapAudioSourcePool_[index].Play();
			}
		}
	}

	public void StopEffect(string name)
	{
		if( bEffectMute_ )
			return;

		// Only names already cached can be stopped; matching is by clip name, and the regular pool
		// is searched before the overlap pool, stopping one source at most.
		if( !dicAudioClip.ContainsKey(name ) )
			return;

		bool bFind = false;
		for (int i = 0; i < EFFECT_POOL_SIZE; i++)
		{
			if(effectAudioSourcePool_[i].isPlaying && effectAudioSourcePool_[i].clip != null && effectAudioSourcePool_[i].clip.name == dicAudioClip[name].name)
			{
				effectAudioSourcePool_[i].Stop();
				bFind = true;
				break;
			}
		}
		
		if(!bFind)
		{
			for (int i = 0; i < OVERLAP_POOL_SIZE; i++)
			{
				if(overlapAudioSourcePool_[i].isPlaying && overlapAudioSourcePool_[i].clip != null && overlapAudioSourcePool_[i].clip.name == dicAudioClip[name].name)
				{
					overlapAudioSourcePool_[i].Stop();
					break;
				}
			}
		}
	}
	
	public void SetBGMVolume( float vol )
	{
		// Does not touch bgmFadeVolume_, so a fade in progress still restores the earlier volume
		// when it ends.
		bgmAudioSource_.volume = vol;
	}

	public void CommonInGameSoundCacheSetting()
	{
		List<string> loadSoundList = GetCommonIngameSoundNameList();

		foreach(string name in loadSoundList)
		{
			if (!dicAudioClip.ContainsKey (name)) 
			{
				AudioClip audioClip = Resources.Load ("Sounds/" + name, typeof(AudioClip)) as AudioClip;
				
				// A missing clip ends the whole method, so later names in the list stay unloaded.
				if( audioClip == null)
					return;
				
				dicAudioClip.Add(name,audioClip);
			}
		}
	}

	private List<string> GetCommonIngameSoundNameList()
	{
		List<string> loadSoundList = new List<string>();

		loadSoundList.Add("Ingame/quiz_correct");
		loadSoundList.Add("Ingame/quiz_incorrect");
		loadSoundList.Add("Ingame/cha_shoot_default");
		loadSoundList.Add("Ingame/mon_dmg_normal");

		return loadSoundList;
	}

	public void CommonInGameSoundCacheClear()
	{
		List<string> loadSoundList = GetCommonIngameSoundNameList();

		foreach(string name in loadSoundList)
		{
			// Assigning null adds the key if absent, so the removal pass below clears all four
			// names either way.
			dicAudioClip[name] = null;
		}

		foreach(string name in loadSoundList)
		{
			if( dicAudioClip.ContainsKey(name) )
			{
				dicAudioClip.Remove(name);
			}
		}
	}

	public void SetEffectVolume( float vol )
	{
		for (int i = 0; i < EFFECT_POOL_SIZE; i++)
		{
			// Touches only the regular pool, and each PlayEffect sets its own volume on the source
			// it uses.
			effectAudioSourcePool_[i].volume = vol;
		}
	}

	public void BgmMute( bool bMute )
	{
		bBgmMute_ = bMute;
		// Muting leaves the BGM playing silently, unlike effect mute which skips new effects.
		bgmAudioSource_.mute = bBgmMute_;  
	}

	public void EffectMute( bool bMute )
	{
		bEffectMute_ = bMute;
	
		if (bEffectMute_) 
		{
			// Also drives NGUI's sound volume so UI sounds follow the effect mute; effects already
			// playing are not stopped.
			NGUITools.soundVolume = 0;
		} 
		else 
		{
			NGUITools.soundVolume = 1;
		}
	}
	#endregion
}
