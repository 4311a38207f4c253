/*
 * One row of the between-waves multiplayer ranking, showing a player's icon, rank, nickname, score
 * and remaining HP. Rows are filled from entry data, or, for the local player, from the equipped
 * character and user info. After each wave the panel calls UpdateWaveScore or UpdateMyWaveScore.
 * These rename the row to its rank for grid sorting and tween the score and HP bar together.
 */
using Holoville.HOTween;
using UnityEngine;

public class IngameMultiWaveRankItem : MonoBehaviour
{
	public UISprite iconSprite;

	public UILabel rankLabel;

	public UILabel nickLabel;

	public UILabel scoreLabel;

	public UILabel remainHpLabel;

	/// <summary>
	/// Tween target read by UpdateScoreAnimation; HOTween finds it by the name given in the Prop
	/// call, so the field name must match that string.
	/// </summary>
	public float animationScore;

	public GameObject gameover;

	public UISlider hpSlider;

	private MULTI_QUEST_ENTRY_PLAYER_DATA data;

	private int targetScore;

	public void InitIngameMultiWaveRankItem(int index, MULTI_QUEST_ENTRY_PLAYER_DATA _data)
	{
		data = _data;
		ZZData_CharacterSkill skillData = ZZDataContainer.Instance.CharacterSkillList.Find((ZZData_CharacterSkill x) => x.CharacterId == data.ChaIndex && x.EvolutionCount == data.ChaEvolution);
		iconSprite.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetCharacterIcon(skillData.CharacterImg.ToString());
		iconSprite.spriteName = skillData.CharacterImg.ToString();
		Debug.Log(skillData.CharacterImg);
		iconSprite.MakePixelPerfect();
		iconSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
		iconSprite.width = 50;
		rankLabel.text = $"{index:N0}位";
		nickLabel.text = data.Nickname;
		scoreLabel.text = $"{0:N0}点";
		base.gameObject.name = index.ToString();
		hpSlider.value = 1f;
	}

	public void InitMyIngameMultiWaveRankItem(int index)
	{
		int myChaIndex = Singleton<BattleDataController>.Instance.EquipCharacters[2].Cha_Index;
		ZZData_CharacterSkill skillData = ZZDataContainer.Instance.CharacterSkillList.Find((ZZData_CharacterSkill x) => x.CharacterId == myChaIndex && x.EvolutionCount == Singleton<BattleDataController>.Instance.EquipCharacters[2].CurrentEvolutionCnt);
		iconSprite.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetCharacterIcon(skillData.CharacterImg.ToString());
		iconSprite.spriteName = skillData.CharacterImg.ToString();
		iconSprite.MakePixelPerfect();
		iconSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
		iconSprite.width = 50;
		rankLabel.text = $"{index:N0}位";
		nickLabel.text = Singleton<UserinfoManager>.Instance.NickName;
		scoreLabel.text = $"{0:N0}点";
		base.gameObject.name = index.ToString();
		hpSlider.value = 1f;
	}

	public void UpdateMyWaveScore(int rank, int score)
	{
		base.gameObject.name = rank.ToString();
		rankLabel.text = $"{rank:N0}位";
		targetScore = score;
		Debug.Log(targetScore);
		// The local player's HP bar uses the current HP ratio from battle data rather than
		// per-wave entry data.
		UpdateScore(targetScore, Singleton<BattleDataController>.Instance.CurrentHPRatio);
	}

	public void UpdateWaveScore(int rank, int wave)
	{
		base.gameObject.name = rank.ToString();
		rankLabel.text = $"{rank:N0}位";
		// A player who did not clear this wave gets the game-over marker and keeps the score and
		// HP shown before.
		if (!data.IsWaveClear(wave))
		{
			gameover.SetActive(true);
			return;
		}
		targetScore = data.GetWaveScore(wave);
		// Remaining HP is scaled by 0.01 for the slider, so 75 becomes 0.75.
		UpdateScore(targetScore, (float)data.GetWaveRemainHp(wave) * 0.01f);
	}

	public MULTI_QUEST_ENTRY_PLAYER_DATA GetData()
	{
		return data;
	}

	public void UpdateScore(int targetScore, float targetRemainHp)
	{
		// Both tweens wait 0.5 s, then run 0.5 s, so score and bar move together. The score
		// tween's update callback refreshes both labels.
		HOTween.Kill(this);
		HOTween.To(this, 0.5f, new TweenParms().Delay(0.5f).Prop("animationScore", (float)targetScore).Ease(EaseType.Linear)
			.OnUpdate(UpdateScoreAnimation));
		HOTween.To(hpSlider, 0.5f, new TweenParms().Delay(0.5f).Prop("value", targetRemainHp).Ease(EaseType.Linear));
	}

	public void UpdateScoreAnimation()
	{
		scoreLabel.text = $"{(int)animationScore:N0}点";
		// Example: a slider value of 0.754 shows as 75.4%.
		remainHpLabel.text = $"{hpSlider.value * 100f:N1}%";
	}
}
