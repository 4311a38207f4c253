/*
 * Relays animation events: one asks the result panel to swap the card, the other plays the
 * evolution sound.
 */
using UnityEngine;

public class CardEvolutionResultCardAnimation : MonoBehaviour
{
	public CardEvolutionResultMainPanel	parentPanel;
	
	public void OnCharacterCardChange()
	{
		parentPanel.OnResultCardSwap();
	}

	public void OnCharacterEvolutionEatSound()
	{
		Singleton<SoundManager>.Instance.PlayEffect("UI/cha_evolution_process", false, 1.0f);
	}
}
