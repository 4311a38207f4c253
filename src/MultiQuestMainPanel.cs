/*
 * Builds the multi-quest main screen. On Start it adds one scroll item for the current multi-stage
 * info, using the limited prefab when that info is flagged as limited. It then clears the selected
 * stage and earlier battle data, and shows itself after a 0.1 s delay.
 */
using UnityEngine;

public class MultiQuestMainPanel : TweenAnimatorBasePanel
{
    public UIGrid grid;
    public GameObject itemPrefab;
    public GameObject itemPrefabLimited;

	// Use this for initialization
	void Start ()
    {
        InitMultiQuestMainPanel();

        Singleton<GlobalDataManager>.Instance.CurrentSelectStage = null;
        Singleton<BattleDataController>.Instance.ClearBattleData();

        Invoke("InvokeStart", 0.1f);
    }

    void InitMultiQuestMainPanel() {
        GameObject obPrefab = itemPrefab;

        if(Singleton<GlobalDataManager>.Instance.multiStageInfo.isLimitedMulti) {
            obPrefab = itemPrefabLimited;
        }

        GameObject ob = NGUITools.AddChild(grid.gameObject, obPrefab);
        ob.GetComponent<MultiQuestScrollItem>().InitMultiQuestScrollItem(this, Singleton<GlobalDataManager>.Instance.multiStageInfo);

        grid.repositionNow = true;
    }

	void InvokeStart()
	{
		ShowPanel(null);
	}
}
