/*
 * Holds one entry player's profile and per-wave results parsed from a wave score string. The
 * constructor splits the string on '/' into waves, and each wave on '|' into a score and the
 * remaining HP. It stores these in two parallel lists of obscured ints, and the getters read them
 * with one-based wave numbers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class MULTI_QUEST_ENTRY_PLAYER_DATA
{
    private List<ObscuredInt> waveClearScoreList = new List<ObscuredInt>();
    private List<ObscuredInt> waveClearRemainHpList = new List<ObscuredInt>();

    // wave_score = "3759|100/6781|98/9559|94"; wave/remainHp
    public MULTI_QUEST_ENTRY_PLAYER_DATA(long uid, string nick, int chIndex, int chEvolution, int chlevel, int userlevel, string wavescore)
    {
        Uid = uid;
        ChaLevel = chlevel;
        ChaIndex = chIndex;
        Nickname = nick;
        UserLevel = userlevel;
        ChaEvolution = chEvolution;

        waveClearScoreList.Clear();
        waveClearRemainHpList.Clear();
        // For example, "3759|100/6781|98" gives scores [3759, 6781] and HP [100, 98]. A wave
        // without '|' gets HP 0, and unparsable numbers become 0 because a failed TryParse outputs
        // 0. An empty string still splits into one part, so it yields one wave with score 0.
        string[] splitstr = wavescore.Split('/');

        foreach (string sc in splitstr)
        {
            string[] sp = sc.Split('|');
            int score = 0;
            int remainHp = 0;
            if (sp.Length > 1)
            {
                int.TryParse(sp[0], out score);
                int.TryParse(sp[1], out remainHp);
            }
            else if (sp.Length > 0)
            {
                int.TryParse(sp[0], out score);
            }

            waveClearScoreList.Add(score);
            waveClearRemainHpList.Add(remainHp);
        }
    }

    public ObscuredInt ChaIndex
    {
        get;
        private set;
    }
    public ObscuredInt ChaEvolution
    {
        get;
        private set;
    }
    public ObscuredInt ChaLevel
    {
        get;
        private set;
    }
    public ObscuredInt UserLevel
    {
        get;
        private set;
    }
    public long Uid
    {
        get ;
        private set;
    }
    public string Nickname
    {
        get;
        private set;
    }

    /// <summary>
    /// Returns the last wave's score, or 0 if the list is empty.
    /// </summary>
    public int GetResultScore()
    {
        if (waveClearScoreList.Count == 0)
        {
            return 0;
        }

        return waveClearScoreList[waveClearScoreList.Count - 1];
    }
    public int GetWaveScore(int wave)
    {
        // Wave 0 or below returns 0. A wave past the recorded count returns the last score; for
        // example, with two waves, wave 5 returns the second score.
        if (wave - 1 < 0 || waveClearScoreList.Count == 0)
        {
            return 0;
        }
        if (waveClearScoreList.Count <= wave - 1)
        {
            return waveClearScoreList[waveClearScoreList.Count - 1];
        }

        return waveClearScoreList[wave - 1];
    }

    public int GetWaveRemainHp(int wave)
    {
        // Wave 0 or below counts as full HP (100), while a wave past the recorded count returns 0.
        if(wave - 1 < 0)
        {
            return 100;
        }
        if (waveClearRemainHpList.Count == 0)
        { 
            return 0;
        }
        if (waveClearRemainHpList.Count <= wave - 1)
        {
            return 0;
        }

        return waveClearRemainHpList[wave - 1];
    }

    public bool IsWaveClear(int wave)
    {
        // Wave 0 or below counts as cleared. Otherwise a wave counts as cleared only if it has a
        // recorded entry, whatever its score.
        if(wave - 1 < 0 || waveClearScoreList.Count == 0)
        {
            return true;
        }
        if (waveClearScoreList.Count <= wave - 1)
        {
            return false;
        }
        return true;
    }
}
