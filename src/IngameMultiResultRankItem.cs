/*
 * One row of the multiplayer result ranking, showing a character icon, rank, nickname and score.
 * Opponents' rows are filled from entry data. The local player's row comes from the equipped
 * character and user info, with yellow labels. UpdateResultScore later renames the row to its rank
 * so the grid can sort it, and tweens the score so the label counts up.
 */
using UnityEngine;

public class IngameMultiResultRankItem : MonoBehaviour
{
	/// <summary>
	/// Ranks 1 to 3 append the rank number to this prefix to pick the medal sprite; higher ranks
	/// hide the sprite.
	/// </summary>
	private const string RANK_SPRITE_NAME = "ui_ingame_multi_rank_";

	public UISprite iconSprite;

	public UILabel rankLabel;

	public UILabel nickLabel;

	public UILabel scoreLabel;

	public UISprite rankSprite;

	/// <summary>
	/// Public so HOTween can tween it by name in UpdateScore; UpdateScoreAnimation writes it to the
	/// label as a whole number.
	/// </summary>
	public float animationScore;

	private MULTI_QUEST_ENTRY_PLAYER_DATA data;

	private int targetScore;

	public void InitIngameMultiResultRankItem(int index, MULTI_QUEST_ENTRY_PLAYER_DATA _data)
	{
		data = _data;
		if (index <= 3)
		{
			rankSprite.gameObject.SetActive(true);
			rankSprite.spriteName = RANK_SPRITE_NAME + index;
			rankSprite.MakePixelPerfect();
		}
		else
		{
			rankSprite.gameObject.SetActive(false);
		}
		// The lookup matches both character id and evolution count, so the icon follows the
		// character's evolved form.
		ZZData_CharacterSkill skillData = ZZDataContainer.Instance.CharacterSkillList.Find((ZZData_CharacterSkill x) => x.CharacterId == data.ChaIndex && x.EvolutionCount == data.ChaEvolution);
		iconSprite.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetCharacterIcon(skillData.CharacterImg.ToString());
		iconSprite.spriteName = skillData.CharacterImg.ToString();
		iconSprite.MakePixelPerfect();
		iconSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
		iconSprite.width = 50;
		rankLabel.text = $"{index:N0}位";
		nickLabel.text = data.Nickname;
		scoreLabel.text = $"{0:N0}点";
		// The object name carries the rank; the panel's grid orders its children by parsing this
		// name.
		base.gameObject.name = index.ToString();
	}

	public void InitMyIngameMultiResultRankItem(int index)
	{
		// Slot 2 of the equipped characters is taken as the local player's character.
		int myChaIndex = Singleton<BattleDataController>.Instance.EquipCharacters[2].Cha_Index;
		ZZData_CharacterSkill skillData = ZZDataContainer.Instance.CharacterSkillList.Find((ZZData_CharacterSkill x) => x.CharacterId == myChaIndex && x.EvolutionCount == Singleton<BattleDataController>.Instance.EquipCharacters[2].CurrentEvolutionCnt);
		iconSprite.atlas = Singleton<AtlasManagerForNGUI>.Instance.GetCharacterIcon(skillData.CharacterImg.ToString());
		iconSprite.spriteName = skillData.CharacterImg.ToString();
		iconSprite.MakePixelPerfect();
		iconSprite.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
		iconSprite.width = 50;
		rankLabel.text = $"{index:N0}位";
		rankLabel.color = Color.yellow;
		nickLabel.text = Singleton<UserinfoManager>.Instance.NickName;
		nickLabel.color = Color.yellow;
		scoreLabel.text = $"{0:N0}点";
		scoreLabel.color = Color.yellow;
		base.gameObject.name = index.ToString();
		if (index <= 3)
		{
			rankSprite.gameObject.SetActive(true);
			rankSprite.spriteName = RANK_SPRITE_NAME + index;
			rankSprite.MakePixelPerfect();
		}
		else
		{
			rankSprite.gameObject.SetActive(false);
		}
	}

	public void UpdateResultScore(int rank, int score)
	{
		base.gameObject.name = rank.ToString();
		rankLabel.text = $"{rank:N0}位";
		targetScore = score;
		Debug.Log(targetScore);
		UpdateScore();
		if (rank <= 3)
		{
			rankSprite.gameObject.SetActive(true);
			rankSprite.spriteName = RANK_SPRITE_NAME + rank;
			rankSprite.MakePixelPerfect();
		}
		else
		{
			rankSprite.gameObject.SetActive(false);
		}
	}

	public MULTI_QUEST_ENTRY_PLAYER_DATA GetData()
	{
		return data;
	}

	private void UpdateScore()
	{
		// Running tweens on this item are killed first so repeated updates don't stack. The new
		// tween waits 0.5 s, then runs 0.5 s from the current animationScore to the target.
		Holoville.HOTween.HOTween.Kill(this);
		Holoville.HOTween.HOTween.To(this, 0.5f, new Holoville.HOTween.TweenParms().Delay(0.5f).Prop("animationScore", (float)targetScore).Ease(Holoville.HOTween.EaseType.Linear)
			.OnUpdate(UpdateScoreAnimation));
	}

	public void UpdateScoreAnimation()
	{
		scoreLabel.text = $"{(int)animationScore:N0}点";
	}
}
