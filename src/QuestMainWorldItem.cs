/*
 * One entry in the quest map list. InitQuestMapItem fills the labels, lock state, clear mark,
 * reward icon and remaining-time text from a map record, then either assigns an atlas sprite or
 * downloads a banner. Either way it reports back through the parent's OnItemLoadComplete: at once
 * for sprites, after LoadImg for banners. GetItemHeight feeds the parent's manual layout, and
 * OnClick passes the map to the parent when the item is neither level-gated nor locked.
 */
using UnityEngine;
using System.Collections;

public class QuestMainWorldItem : MonoBehaviour
{
	public UILabel worldNumberLabel;
	public UILabel remainPeriod;
	public UISprite bgSprite;
	public GameObject lockObject;
	public GameObject clearMark;

	ZZData_QuestMap questMap;
	QuestMainPanel parentPanel;

	public UITexture bannerTexture;

	public GameObject worldClearRewardRoot;
	public UISprite worldClearRewardIcon;
	public UILabel worldClearRewardCountLabel;

	public UILabel titleLabel;

	/// <summary>
	/// Taken from the map's first stage so OnClick can check the level without another lookup.
	/// </summary>
	int needUserLevel;

	void Start()
	{

	}

	public void InitQuestMapItem(QuestMainPanel _parentPanel, ZZData_QuestMap _map, bool bLock)
	{
		gameObject.name = "world_map_" + _map.MapId;
		parentPanel = _parentPanel;
		questMap = _map;
		
		string imageName = questMap.ImageName;

		ZZData_QuestStage stageData = ZZDataContainer.Instance.questStageList.Find(x => x.MapId == _map.MapId && x.StageLevel == 1);
		needUserLevel = stageData.NeedUserLevel;

		titleLabel.text = string.Empty;

		// 스토리형
		if (_map.QuestType == (int)ZZGameDefine.QuestMode.Story)
		{
			if (bLock)
			{
				// Locked story maps use the image name with "_off" appended; the label shows the
				// required level when the user's level is below it.
				imageName += "_off";
				if (Singleton<UserinfoManager>.Instance.Level < stageData.NeedUserLevel)
				{
					worldNumberLabel.text = "入場レベル." + stageData.NeedUserLevel;
				}
				else worldNumberLabel.text = questMap.Name2;
				lockObject.SetActive(true);
			}
			else
			{
				titleLabel.text = _map.Name;
				worldNumberLabel.text = questMap.Name2;
				lockObject.SetActive(false);
			}

			// Maps with an id below the last reached map id show as cleared with no reward; the
			// current and later maps show the reward unless the last stage info marks end of map.
			if (Singleton<UserinfoManager>.Instance.LastStageInfo.mapId > _map.MapId)
			{
				clearMark.SetActive(true);
				worldClearRewardRoot.SetActive(false);
			}
			else
			{
				clearMark.SetActive(false);
				// 내가도착한 최종맵일때 no reward
				if (!Singleton<UserinfoManager>.Instance.LastStageInfo.isEndOfMap)
				{
					worldClearRewardRoot.SetActive(true);

					ProjectCUtil.SetItemCategoryInfo(_map.RewardItemCategory, _map.RewardItemId, _map.RewardItemNum, worldClearRewardIcon, null, null, worldClearRewardCountLabel);
					worldClearRewardIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
					worldClearRewardIcon.width = 60;
				}


				if (bLock)
				{
					// The reward's child "lock" object follows bLock.
					worldClearRewardRoot.transform.FindChild("lock").gameObject.SetActive(true);
				}
				else
				{
					worldClearRewardRoot.transform.FindChild("lock").gameObject.SetActive(false);
				}
			}
		}
		else if (_map.QuestType == (int)ZZGameDefine.QuestMode.Skill || _map.QuestType == (int)ZZGameDefine.QuestMode.Event)
		{
			// 수련의 신전 & 이벤트 퀘스트
			worldNumberLabel.gameObject.SetActive(false);
			lockObject.SetActive(false);
			clearMark.SetActive(false);
		}

		// 기간한정 던전일때
		if (_map.QuestType == (int)ZZGameDefine.QuestMode.Event)
		{
			// An event reward appears only when the map has a reward id, the user has progress
			// info for that map, and that progress is not marked as end of map.
			LastStageInfo stageInfo = null;
			if (Singleton<GlobalDataManager>.Instance.eventStageList.lastLimitedEventStageUserInfo != null)
			{
				stageInfo = Singleton<GlobalDataManager>.Instance.eventStageList.lastLimitedEventStageUserInfo.Find(x => x.mapId == _map.MapId);
			}

			// 보상이없을 경우 no reward
			if (_map.RewardItemId != 0 && stageInfo != null && !stageInfo.isEndOfMap)
			{
				worldClearRewardRoot.SetActive(true);
				
				ProjectCUtil.SetItemCategoryInfo(_map.RewardItemCategory, _map.RewardItemId, _map.RewardItemNum, worldClearRewardIcon, null, null, worldClearRewardCountLabel);
				worldClearRewardIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
				worldClearRewardIcon.width = 60;
			}
		}

		// 배너가 있을때
		if (!string.IsNullOrEmpty(_map.BannerUrl))
		{
			bannerTexture.gameObject.SetActive(true);
			bgSprite.atlas = null;
			worldNumberLabel.gameObject.SetActive(false);

			// The current tick count is appended as a query parameter, so each banner request uses
			// a different URL.
			WWW www = new WWW(_map.BannerUrl + "?time=" + System.DateTime.Now.Ticks);
			StartCoroutine(LoadImg(www));
		}
		else
		{
			bannerTexture.gameObject.SetActive(false);
			bgSprite.atlas = AtlasManagerForNGUI.Instance.GetWorldStageIcon(imageName);
			bgSprite.spriteName = imageName;

			// The sprite path has nothing to wait for, so completion is reported immediately.
			parentPanel.OnItemLoadComplete();
		}

		// 기간 마감이 있을 경우 : 라벨을 보여준다.
		if (!string.IsNullOrEmpty(questMap.ToDate))
		{
			remainPeriod.gameObject.SetActive(true);

			// Three or more days shows whole days plus one (3.5 shows 4); one hour up to three
			// days shows truncated hours (26.7 shows 26); under an hour shows the within-one-hour
			// text; zero or past shows the out-of-period text.
			System.DateTime toDate = System.Convert.ToDateTime(questMap.ToDate);
			System.TimeSpan timeSpan = toDate - System.DateTime.UtcNow.ToLocalTime();

			if (timeSpan.TotalDays >= 3)
			{
				remainPeriod.text = "あと" + string.Format("{0}日", Mathf.FloorToInt((float)timeSpan.TotalDays) + 1);
			}
			else if (timeSpan.TotalHours >= 1)
			{
				remainPeriod.text = "あと" + string.Format("{0}時間", (int)timeSpan.TotalHours);
			}
			else if (timeSpan.TotalHours > 0)
			{
				remainPeriod.text = "あと" + string.Format("{0}時間", 1) + "以内";
			}
			else
			{
				remainPeriod.text = "期間中ではありません";
			}

		}
		else
		{
			remainPeriod.gameObject.SetActive(false);
		}

	}

	/// <summary>
	/// Waits for the download; on error it logs and leaves the texture unset, and in both cases it
	/// waits a frame and then reports completion, so the parent's count still advances after a
	/// failure.
	/// </summary>
	IEnumerator LoadImg(WWW www)
	{
		yield return www;

		if (www.error != null)
		{
			Debug.Log("Error" + www.error);
		}
		else
		{
			bannerTexture.mainTexture = www.texture;
			bannerTexture.MakePixelPerfect();
			bannerTexture.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
			// Width is fixed at 438 and height follows the aspect ratio, and GetItemHeight reads
			// that height.
			bannerTexture.width = 438;

			GetComponent<UIButton>().tweenTarget = bannerTexture.gameObject;
		}

		yield return null;

		parentPanel.OnItemLoadComplete();
	}


	/// <summary>
	/// Banner items add 5 to the banner height; others use the background sprite height.
	/// </summary>
	public int GetItemHeight()
	{
		if (!string.IsNullOrEmpty(questMap.BannerUrl))
		{
			return bannerTexture.height + 5; // 마진값
		}
		else
		{
			return bgSprite.height;
		}
	}

	public void OnClick()
	{
		// Story maps below the required level show the required-level dialog; every other item
		// passes its map on only while the lock object is inactive.
		if (questMap.QuestType == (int)ZZGameDefine.QuestMode.Story && Singleton<UserinfoManager>.Instance.Level < needUserLevel)
		{
			Singleton<DialogManager>.Instance.AddDialog("DefaultOk", string.Format("レベルが足りません\n\n必要レベル：{0}", needUserLevel), null, Dialog.Option.NONE);
			return;
		}

		if (!lockObject.activeSelf)
			parentPanel.OnSelectQuestMap(questMap);
	}
}
