/*
 * Keeps four sound and alert settings in Unity PlayerPrefs, so they last between runs. Each
 * property reads or writes its own key directly, with no cached copy.
 */
using UnityEngine;

public class ZZDP_Option
{
    public ZZDP_Option()
    {
        // Defaults are written only when a key is absent, so earlier choices survive: 3 for both
        // volume levels, 1 for Vibration and Alram.
        if (!PlayerPrefs.HasKey("BGMLevel"))
            SetDataToInt("BGMLevel", 3);
        if (!PlayerPrefs.HasKey("SELevel"))
            SetDataToInt("SELevel", 3);
        if (!PlayerPrefs.HasKey("Vibration"))
            SetDataToInt("Vibration", 1);
        if (!PlayerPrefs.HasKey("Alram"))
            SetDataToInt("Alram", 1);
    }
	public int BGMLevel
    {
        get { return GetDataToInt("BGMLevel"); }
        set { SetDataToInt("BGMLevel", value); }
    }

    public int SELevel
    {
        get { return GetDataToInt("SELevel"); }
        set { SetDataToInt("SELevel", value); }
    }

    public int Vibration
    {
        get { return GetDataToInt("Vibration"); }
        set { SetDataToInt("Vibration", value); }
    }

    public int Alram
    {
        get { return GetDataToInt("Alram"); }
        set { SetDataToInt("Alram", value); }
    }

    private int GetDataToInt(string key)
    {
        // A missing key reads as 1; after the constructor has run, all four keys exist unless they
        // are removed elsewhere.
        if (!PlayerPrefs.HasKey(key))
        {
            return 1;
        }
        else
        {
            return PlayerPrefs.GetInt(key);
        }
    }

    private void SetDataToInt(string key , int value)
    {
        PlayerPrefs.SetInt(key, value);
    }
}
