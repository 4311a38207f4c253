/*
 * Starting a multiplayer stage sends only the party's average level. The response adds the entry
 * players to the single-stage start response.
 */
using System.Collections.Generic;

public class APIStageMultiStartReq : APIRequest
{
    public int AvgLevel = 0;         // パーティの平均レベル

	public APIStageMultiStartReq()
	{}
}

/// <summary>
/// Inherits sunstone, drop gold, monster drop and token fields from APIStageStartRes.
/// </summary>
public class APIStageMultiStartRes : APIStageStartRes
{
    public List<MultiEntryPlayer> entryPlayerList = null;

    public APIStageMultiStartRes()
    {}
}


[System.Serializable]
public class MultiEntryPlayer
{
    public int playerUid = 0;       // サポーターのuid
    public int playerLevel = 0;     // サポーターのレベル
    public string playerNickName = "";  // サポートカードのニックネーム。
    public int cardId = 0;               // サポートカードのカードid。
    public int cardEvolutionCount = 0;  // サポートカードの進化回数
	public int cardLevel = 0;           // サポートカードのレベル。
    public string scorePerWave = null;
}
