/*
 * Builds the scrolling list of quest maps for the current quest category and stacks the items by
 * hand once they report that their images are ready. Start runs the Loading coroutine, which picks
 * the maps through GetMapList and spawns one QuestMainWorldItem per frame. Each item calls
 * OnItemLoadComplete when its sprite or banner is in place. The running count in
 * itemCompleteCount, compared with targetCount, decides when to lay out the grid, show the panel
 * and possibly jump straight into the sub-stage panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class QuestMainPanel : TweenAnimatorBasePanel
{
	/// <summary>
	/// Vertical pixels added between consecutive items when RepositionGrid stacks them.
	/// </summary>
	private const int ITEM_GAP = 15;

	public GameObject prefab;
	public UIGrid grid;

	/// <summary>
	/// Raised once per item callback and never reset in this class; compared against targetCount,
	/// or against the last reached map id for category 1.
	/// </summary>
	private int itemCompleteCount = 0;
	/// <summary>
	/// Set from the map array length before any item exists, so callbacks compare against the full
	/// count.
	/// </summary>
	private int targetCount;

	public string[] singleLevelRequireMsg;
	public GameObject networkLoading;

	/// <summary>
	/// Categories 1, 2 and 3 select the Story, Skill and Event lists; items are created one per
	/// frame by the yield inside the loop.
	/// </summary>
	IEnumerator Loading()
	{
		ZZData_QuestMap[] maps = null;

		switch (Singleton<GlobalDataManager>.Instance.CurrentQuestCategory)
		{
			case 1:
				maps = GetMapList(ZZGameDefine.QuestMode.Story);
				break;
			case 2:
				maps = GetMapList(ZZGameDefine.QuestMode.Skill);
				break;
			case 3:
				maps = GetMapList(ZZGameDefine.QuestMode.Event);
				break;
		}

		targetCount = maps.Length;

		yield return null;

		for (int i = 0; i < maps.Length; ++i)
		{
			GameObject questMainItemObj = (GameObject)GameObject.Instantiate(prefab);
			questMainItemObj.transform.parent = grid.transform;
			questMainItemObj.transform.localScale = Vector3.one;
			QuestMainWorldItem questMainItem = questMainItemObj.GetComponent<QuestMainWorldItem>();

			ZZData_QuestMap data_QuestStage = maps[i];
			// Lock state comes from the map's first stage (StageLevel 1): a user at level 9
			// against a NeedUserLevel of 10 gets a locked item.
			ZZData_QuestStage stageData = ZZDataContainer.Instance.questStageList.Find(x => x.MapId == data_QuestStage.MapId && x.StageLevel == 1);

			questMainItem.InitQuestMapItem(this, maps[i], Singleton<UserinfoManager>.Instance.Level < stageData.NeedUserLevel);
		
			yield return null;
		}
	}

	/// <summary>
	/// Called by each item once its sprite is assigned or its banner download has finished.
	/// </summary>
	public void OnItemLoadComplete()
	{
		++itemCompleteCount;

		if (Singleton<GlobalDataManager>.Instance.CurrentQuestCategory == 1)
		{	
			// For Story the threshold is the last reached map id, not the item count: with mapId 4
			// the grid is laid out once four items have reported, and again on every later report
			// because the check is >=. The Story panel itself is shown by Start, not here.
			if (itemCompleteCount >= Singleton<UserinfoManager>.Instance.LastStageInfo.mapId)
			{
				RepositionGrid();

				// When a next stage is flagged and the last stage is not the first of its map,
				// that map's sub-stage panel opens directly; clearing the flag keeps this from
				// happening again.
				if (Singleton<GlobalDataManager>.Instance.bNextQuestStage && Singleton<UserinfoManager>.Instance.LastStageInfo.stageId != 1)
				{
					ZZData_QuestMap map = ZZDataContainer.Instance.questMapList.Find(x => x.MapId == Singleton<UserinfoManager>.Instance.LastStageInfo.mapId);
					
					if (map != null)
					{
						Singleton<QuestMainSceneManager>.Instance.questSubStagePanel.InitSubStagePanel(map);
						HidePanel(Singleton<QuestMainSceneManager>.Instance.questSubStagePanel);

						Singleton<GlobalDataManager>.Instance.bNextQuestStage = false;
					}
				}
			}
		}
		else
		{
			// Other categories wait for every spawned item, then show the panel 0.1 s later.
			if (itemCompleteCount >= targetCount)
			{
				RepositionGrid();
				
				Invoke("InvokeStart", .1f);


				// A nextEventMapId of 0 means no pending event map; both it and the flag are reset
				// after the sub-stage panel opens.
				if (Singleton<GlobalDataManager>.Instance.bNextQuestStage && Singleton<GlobalDataManager>.Instance.nextEventMapId != 0)
				{
					ZZData_QuestMap map = ZZDataContainer.Instance.questMapList.Find(x => x.MapId == Singleton<GlobalDataManager>.Instance.nextEventMapId);
					
					if (map != null)
					{
						Singleton<QuestMainSceneManager>.Instance.questSubStagePanel.InitSubStagePanel(map);
						HidePanel(Singleton<QuestMainSceneManager>.Instance.questSubStagePanel);

						Singleton<GlobalDataManager>.Instance.bNextQuestStage = false;
						Singleton<GlobalDataManager>.Instance.nextEventMapId = 0;
					}
				}
			}
		}
	}

	void RepositionGrid()
	{
		if (networkLoading != null)
			networkLoading.SetActive(false);

		// 여기서 바로 UIGrid를 써서 정렬하면 UIScrollBar가 이상하게 잡힌다.
		// 그래서 수동으로 정렬시킴
		if (grid.transform.childCount > 1)
		{
			// Child 0 keeps its position and each later child sits below the previous one by that
			// item's height plus ITEM_GAP; heights 100 and 120 put child 1 at y = -115 and child 2
			// at y = -250.
			float curPosY = 0;

			for (int i = 1; i < grid.transform.childCount; i++)
			{
				curPosY += grid.GetChild(i - 1).GetComponent<QuestMainWorldItem>().GetItemHeight() + ITEM_GAP;

				grid.GetChild(i).transform.localPosition = Vector3.down * curPosY;
			}
		}

		if (Singleton<TutorialManager>.IsExist() && Singleton<TutorialManager>.Instance.IsTutorialMode())
		{		
			return;
		}
	}

	void Start()
	{		
		// Enables the touch effect and clears battle data before loading; the Story panel is shown
		// after 0.1 s whatever the item progress, while other categories wait for
		// OnItemLoadComplete.
		Singleton<ScreenTouchEffect>.Instance.gameObject.SetActive(true);
		Singleton<BattleDataController>.Instance.ClearBattleData();

		StartCoroutine(Loading());

		if (Singleton<GlobalDataManager>.Instance.CurrentQuestCategory == 1)
		{
			Invoke("InvokeStart", .1f);
		}

		// 메인 -> 퀘스트 화면에 진입하면 리퀘스트
		if (UserinfoManager.Instance.SupporterList.Count <= 7)
		{
			// Supporters are fetched only when the cached list holds seven or fewer.
			RequestSupporterList();
		}
	}

	void RequestSupporterList()
	{
		 if (networkLoading != null)
		{
			// The indicator is destroyed and nulled before sending, so RepositionGrid's null check
			// skips it afterwards.
			Destroy(networkLoading);
			networkLoading = null;
		}

		APISupporterListReq request = new APISupporterListReq();
		NetworkProcesser.SendProcess("/api/friend/GetSupporterList", request, OnResponsSupporterList, false);
	}

	void OnResponsSupporterList(WWW response)
	{
		APISupporterListRes respons = NetworkProcesser.RecvProcess<APISupporterListRes>(response);

		// Only a SUCCESS result replaces the cached supporter list; any other result leaves it as
		// it was.
		if (respons.result == (int)ResponseCode.SUCCESS)
		{
			UserinfoManager.Instance.SetSupporterList(respons.supporterList);
		}
	}

	void InvokeStart()
	{
		ShowPanel();
	}

	public void OnSelectQuestMap(ZZData_QuestMap map)
	{
		// Entered from an item click; the sub-stage panel is filled with the map before HidePanel
		// hands over to it.
		Singleton<QuestMainSceneManager>.Instance.questSubStagePanel.InitSubStagePanel(map);
		HidePanel(Singleton<QuestMainSceneManager>.Instance.questSubStagePanel);
	}

	protected override void OnBackComplete()
	{
		// Back navigation returns to the main lobby scene.
		Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.MAIN_LOBBY_SCENE, false);	
	}

	private ZZData_QuestMap[] GetMapList(ZZGameDefine.QuestMode questMode)
	{
		// Story and Skill return every map of that type sorted by MapId descending, so ids 1, 3, 2
		// come back as 3, 2, 1. Event returns today's weekday map first, then every event map
		// outside the daily id set.
		if (questMode != ZZGameDefine.QuestMode.Event)
		{
			List<ZZData_QuestMap> result = new List<ZZData_QuestMap>(ZZDataContainer.Instance.questMapList.Where(x => x.QuestType == (int)questMode).ToArray());
			result.Sort((x, y) => y.MapId - x.MapId);

			return result.ToArray();	
		}
		else
		{
			// DayOfWeek numbers Sunday as 0 and Monday to Saturday as 1 to 6, so 0 falls through
			// to the Sunday branch.
			int dayOfweek = (int)System.DateTime.Now.DayOfWeek;

			// 요일에 대한 지역
			ZZGameDefine.QuestEventType todayEventType;
			if (dayOfweek == 1) todayEventType = ZZGameDefine.QuestEventType.Monday;
			else if (dayOfweek == 2) todayEventType = ZZGameDefine.QuestEventType.Tuesday;
			else if (dayOfweek == 3) todayEventType = ZZGameDefine.QuestEventType.Wednesday;
			else if (dayOfweek == 4) todayEventType = ZZGameDefine.QuestEventType.Thursday;
			else if (dayOfweek == 5) todayEventType = ZZGameDefine.QuestEventType.Friday;
			else if (dayOfweek == 6) todayEventType = ZZGameDefine.QuestEventType.Saturday;
			else todayEventType = ZZGameDefine.QuestEventType.Sunday;

			// Matches the event map whose MapId equals the numeric value of today's
			// QuestEventType, which ties the daily map ids to that enum.
			List<ZZData_QuestMap> result = new List<ZZData_QuestMap>(ZZDataContainer.Instance.questMapList.Where
				(x => x.QuestType == (int)questMode && x.MapId == (int)todayEventType));	// 요일 퀘스트

			// Appends the remaining event maps; a weekday map is not listed twice as long as its
			// id is one of the daily ids.
			result.AddRange(ZZDataContainer.Instance.questMapList.FindAll(x => x.QuestType == (int)questMode && !this.IsDailyQuest(x.MapId)));	// 모든 퀘스트

			return result.ToArray();			
		}
	}

	//데일리이벤트는 경기장, 격노의요새, 절대명감, 지옥의스카우트, 파괴된신단, 초월의사원, 승리의신출발지점 맵 형태에 포함되지 않아야 한다.
	private bool IsDailyQuest(int mapid)
	{
		// Ids 501 through 507, seven in all, count as daily; any other id does not.
		switch (mapid)
		{
			case 501 :
			case 502 :
			case 503 :
			case 504 :
			case 505 :
			case 506 :
			case 507 :
				return true;
		}

		return false;

	}
}
