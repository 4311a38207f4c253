/*
 * Request and response for ending a multiplayer stage. The request reports score, waves, gold,
 * average level, per-wave scores, ranking and a token. The response returns updated user totals,
 * level-up rewards and a top-three rank reward.
 */
using System.Collections.Generic;

public class APIStageMultiEndReq : APIRequest
{
    public int MultiStageId = 0;			//マルチステージID
    public int Score = 0;					//Waveのスコア
    public int WaveNum = 0;					//Waveの数：単純に何waveまでいったか
    public int RewardGold = 0;				//報酬ゴールド
    public int AvgLevel = 0;				//平均レベル
    /// <summary>
    /// Per-wave scores travel as one string, not a list.
    /// </summary>
    public string ScorePerWave = null;		//Waveごとのスコア
    public int ResultRanking = 0;			//ランキング
    public string Token = null;

	public APIStageMultiEndReq()
	{}
}


public class APIStageMultiEndRes : APIResponse
{
	public int userLevel = 0;
	public int userExp = 0;
	public int currentUserSunstone = 0;
	public int maxSunstone = 0;
    public int currentUserGold = 0;
    public bool getScoreReward = false;
    public List<RewardItem> rewardItemsForUserLevelup = null;
    public bool isRankTop3 = false;
    public RewardItem rewardItemForRankTop3 = null;
    public bool isLimitedMulti = false;

	public APIStageMultiEndRes()
	{}
}
