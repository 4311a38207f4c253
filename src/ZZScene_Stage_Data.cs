using UnityEngine;

/// <summary>
/// Per-scene tuning values set on the stage scene; delays are in seconds.
/// </summary>
public class ZZScene_Stage_Data
{
	public bool IsDebugModeActive;

	public int CurrentMapId;
	public int CurrentStageId;

	/// <summary>
	/// Wait in seconds after a correct-answer shot before the enemy turn.
	/// </summary>
	public float QuizCorrectDelay;		// 문제 정답을 맞았을때 발사되어서 데미지 주기 전까지의 텀 시간 
	/// <summary>
	/// Wait in seconds after a wrong answer or timeout before the next quiz.
	/// </summary>
	public float QuizIncorrectDelay;	// 문제 오답을 맞거나 타이머 종료

	// 배경 이동 속도 설정
	public float BgMovingStartSpeed;		// 게임이 배치될 때 
	public float BgMovingCategorySpeed;		// 카테고리 선택할 때
	public float BgMovingActionSpeed;		// 카테고리 선택 후 공격해서 데미지 주기까지
	public float BgMovingBossSpeed;			// 보스 등장할 때

}
