using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Persists across scene loads and carries selections and server results from one screen to the
/// next.
/// </summary>
public class GlobalDataManager : Singleton<GlobalDataManager> 
{
	public ZZData_QuestStage CurrentSelectStage;

	public int CurrentQuestCategory = 1;

	// 전투 지원 카드 설정. dialogmanager에서 인자 넘기지 못해서 우선 global로 잡음
	public ZZDP_Supporter SupporterForBattle;

	// 캐릭터 레벨업/초진화 대상 카드
	public ZZDP_UserDeck BuildUpTargetDeck;

	public ZZDP_UserDeck EvolutionTargetDeck;
	public ZZDP_UserDeck CardEquipTargetDeck;

	public bool bEquipSellModeReserved = false;
	// 초진화 결과
	public APICharacterEvolutionRes EvolutionResult;

	// 멀티 플레이를 위한 정보
	public APIMultiStageInfoRes multiStageInfo;
	/// <summary>
	/// ObscuredInt keeps the score obscured in memory rather than as a plain int.
	/// </summary>
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt multiScore;

	// login initialize 를 위한 정보
	public APIPlayerInfoGetRes playerInfoGetResForLogin;

	// 홈 배너 정보
	private List<LobbyBanner> lobbyBannerList = new List<LobbyBanner>();

	// 배틀 종료에서 다음 stage 도전을 위한 flag
	public bool bNextQuestStage = false;

	// 다음 이벤트를 위한 이벤트스테이지 ID
	public int nextEventMapId = 0;

	// 이벤트 진행을 위한 이벤트 스테이지 리스트 
	public APIStageEventListRes eventStageList;

	// gacha 진행을 위한 playData
	public APIGachaExecuteRes gachaResult;

	// --- 로딩화면 관련 ---
	public int loadingTipCount = 0;
	// --- 로딩화면 관련 ---

	public bool bForceOpening;

	public string noticeUrl = string.Empty;

	/// <summary>
	/// Returns the stored list itself, not a copy.
	/// </summary>
	public List<LobbyBanner> GetLobbyBannerList()
	{
		return lobbyBannerList;
	}

	/// <summary>
	/// Stores a copy, so later changes to the caller's list do not reach it. A null list leaves the
	/// previous banners in place.
	/// </summary>
	public void SetLobbyBannerList(List<LobbyBanner> list)
	{
		if (list != null)
		{
			lobbyBannerList = new List<LobbyBanner>(list);
		}
	}

	protected override void OnAwake()
	{
		base.OnAwake();
		// destroy to dont delete
		DontDestroyOnLoad(this);
	}

	// QuestBattleScene 종료 이후 Title로 이동을 위해서 넣어둠. UIButton에서 인자 없는 것만 callback 받을 수 있어서
	public void OnTitleMoveForDialogCallback(string name)
	{
		Singleton<DialogManager>.Instance.CloseAll(false);
		Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.ENTRANCE_SCENE, true, 0.15f, 0f);
	}
}
