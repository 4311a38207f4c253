/*
 * Starts a stage by map, stage number and supporter. The response carries remaining sunstone, drop
 * gold, sunstone recovery time, monster drops and a token.
 */
using System.Collections.Generic;

public class APIStageStartReq : APIRequest
{
	public int MapId = 0;				//マップID
	public int StageLevel = 0;			//ステージ番号
	public int SupporterUid = 0;		//サポーターID

	public APIStageStartReq()
	{}
}

public class APIStageStartRes : APIResponse
{
	public int stageStartRemainSunstone = 0;
	public int stageDropGold = 0;
    public double remainTimeRecoverySunstone = 0;
    public List<RewardItem> monsterDropItems = null;
    public string token = null;

	public APIStageStartRes()
	{}
}
