/*
 * Holds audio clip lists in an asset loaded lazily from Resources at "Setting/Sound" and cached in
 * inst_.
 */
using UnityEngine;

public class SoundSetting : ScriptableObject
{
    private static SoundSetting inst_;
    [SerializeField]
    private AudioClip[] bgmList_;

    [SerializeField]
    private AudioClip[] effectList_;

    public static SoundSetting Instance
    {
        get 
        {
            if(inst_ == null)
            {
                inst_ = Resources.Load("Setting/Sound") as SoundSetting;
            }
            return inst_;
        }
    }

    public AudioClip GetBgm(int index)
    {
        // An index at or past the list length logs an error and returns null; e.g. with 3 clips,
        // index 3 returns null.
        if(bgmList_.Length <= index)
        {
            CLog.Log("GetBgm index Error", CLog.LEVEL.ERROR);
            return null;
        }

        return bgmList_[index];
    }
}
