/*
 * Mission dialog with daily, weekly and monthly tabs. Opening a tab clears that tab's new mark and
 * pending count and requests its mission list. The response is turned into ZZDP_Mission objects,
 * and the grid is rebuilt with one MissionDlgItem per mission. A row's reward button comes back
 * through OnRewardClick, which requests that mission's reward and marks each row the server
 * reports as rewarded.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionDlg : DialogBase
{
	public UIGrid grid;
	public UIScrollView scrollView;
	public GameObject itemPrefab;
	public UILabel missionDescLabel;
	
	private List<ZZDP_Mission> userMissionInfoList;
	/// <summary>
	/// Starts as Daily, which is also the tab Start requests, so tapping the daily tab right after
	/// opening returns early.
	/// </summary>
	private ZZGameDefine.MissionType currentType = ZZGameDefine.MissionType.Daily;

	public GameObject dailyNewMark;
	public GameObject weeklyNewMark;
	public GameObject monthlyNewMark;
	
	/// <summary>
	/// Set just before each request and cleared in its response handler, whether or not the result
	/// was a success.
	/// </summary>
	private bool bServerConnect;
	
	public override void Start()
	{

		base.Start();
		RequestMissionInfo( ZZGameDefine.MissionType.Daily );

	}
	
	/// <summary>
	/// All three marks are hidden first, so a tab's mark shows only when its pending count in
	/// UserinfoManager is above zero.
	/// </summary>
	public void InitMissionDlg()
	{
		dailyNewMark.SetActive(false);
		weeklyNewMark.SetActive(false);
		monthlyNewMark.SetActive(false);

		if( Singleton<UserinfoManager>.Instance.NewMissionDailyRewardCount > 0 )
		{
			dailyNewMark.SetActive(true);
		}
		if( Singleton<UserinfoManager>.Instance.NewMissionWeekRewardCount > 0 )
		{
			weeklyNewMark.SetActive(true);
		}
		if( Singleton<UserinfoManager>.Instance.NewMissionMonthRewardCount > 0 )
		{
			monthlyNewMark.SetActive(true);
		}
	}
	
	void RequestMissionInfo( ZZGameDefine.MissionType missiontype )
	{
		// Set before sending because OnResponsMissionInfo receives only the response and reads
		// currentType to know which tab to build.
		currentType = missiontype;
		APIMissionListReq req = new APIMissionListReq();
		req.MissionType = (int)missiontype;
		
		switch( missiontype )
		{
		case ZZGameDefine.MissionType.Daily:
			{
				missionDescLabel.text = "ミッションは毎日０時に更新します。";
				dailyNewMark.SetActive(false);
				Singleton<UserinfoManager>.Instance.ClearNewMissionDailyReward();
			}
			break;
		case ZZGameDefine.MissionType.Monthly:
			{
				missionDescLabel.text = "ミッションは毎月１日に更新します。";
				monthlyNewMark.SetActive(false);
				Singleton<UserinfoManager>.Instance.ClearNewMissionMonthReward();

			}
			break;
		case ZZGameDefine.MissionType.Weekly:
			{
				missionDescLabel.text = "ミッションは毎週月曜日に更新します。";
				weeklyNewMark.SetActive(false);
				Singleton<UserinfoManager>.Instance.ClearNewMissionWeekReward();
			}
			break;
		}

		bServerConnect = true;
		NetworkProcesser.SendProcess("/api/mission/GetMissionList", req , OnResponsMissionInfo , true );
	}
	
	void OnResponsMissionInfo(WWW response)
	{
		APIMissionListRes res = NetworkProcesser.RecvProcess<APIMissionListRes>( response, null, true , true );
		
		if( res.result == (int)ResponseCode.SUCCESS )
		{
			// An empty result still rebuilds, so the previous tab's rows are cleared.
			userMissionInfoList = new List<ZZDP_Mission>();
			foreach( ZZData_UserMissionInfo cont in res.userMissionInfoList )
			{
				userMissionInfoList.Add( new ZZDP_Mission(cont.missionId,cont.userValue,cont.userStatus));
			}
			InitScrollView(currentType);
		}
		bServerConnect = false;
	}
	
	public void OnRewardClick( MissionDlgItem item )
	{
		RequestMissionReward(item.GetData());
	}
	
	void RequestMissionReward( ZZDP_Mission mission )
	{
		APIMissionGetRewardReq req = new APIMissionGetRewardReq();
		req.ClearMissionIdList = new List<int>() { mission.DpMissionId };
		bServerConnect = true;
		NetworkProcesser.SendProcess("/api/mission/GetMissionReward", req ,OnResponsMissionReward, true );
	}
	
	void OnResponsMissionReward(WWW response)
	{
		APIMissionGetRewardRes res = NetworkProcesser.RecvProcess<APIMissionGetRewardRes>( response, null, true, true );
		
		if( res.result == (int)ResponseCode.SUCCESS )
		{
			// Rows are matched by mission id, and only rows whose id is in the server's success
			// list switch to rewarded; the others keep their state.
			for( int loop = 0; loop < grid.transform.childCount; ++loop )
			{
				MissionDlgItem target = grid.transform.GetChild(loop).GetComponent<MissionDlgItem>();
				if( res.rewardSuccessMissionIdList.Contains(target.GetData().DpMissionId) )
				{
					target.SetMissionState(ZZGameDefine.MissionStatus.MISSION_REWARDED);
				}
			}
			OnButtonClick( "new" );
		}
		bServerConnect = false;
	}
	
	public void OnDailyTapClick()
	{
		Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click");
		if( currentType == ZZGameDefine.MissionType.Daily )
		{
			return;
		}
		
		RequestMissionInfo(ZZGameDefine.MissionType.Daily);
	}
	
	public void OnWeeklyTapClick()
	{
		Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click");
		if( currentType == ZZGameDefine.MissionType.Weekly )
		{
			return;
		}
		
		RequestMissionInfo(ZZGameDefine.MissionType.Weekly);
	}
	
	public void OnMonthlyTapClick()
	{
		Singleton<SoundManager>.Instance.PlayEffect("UI/btn_click");
		if( currentType == ZZGameDefine.MissionType.Monthly )
		{
			return;
		}
		
		RequestMissionInfo(ZZGameDefine.MissionType.Monthly);
	}
	
	void ClearItem()
	{
		for( int loop = 0; loop < grid.transform.childCount; ++loop )
		{
			// Destroy takes effect at the end of the frame, so childCount does not shrink during
			// this loop and every old row is reached.
			Destroy(grid.transform.GetChild(loop).gameObject);
		}
	}
	
	void InitScrollView( ZZGameDefine.MissionType missionType )
	{
		scrollView.ResetPosition();
		ClearItem();
		foreach( ZZDP_Mission userMission in userMissionInfoList )
		{
			// Only missions of the requested type get a row, even if the list holds other types.
			if( userMission.DpMissionType == missionType )
			{
				GameObject item = NGUITools.AddChild( grid.gameObject , itemPrefab);
				item.GetComponent<MissionDlgItem>().InitMissionDlgItem(this,userMission);
			}
		}

		grid.repositionNow = true;
	}
	
	public override void OnBackButtonClickForAndroid()
	{
		// While a request is pending, the back button is ignored, so the dialog cannot close
		// before the response handler runs.
		if( bServerConnect )
		{
			return;
		}
		base.OnBackButtonClickForAndroid();
	}
}
