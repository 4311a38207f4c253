/*
 * Shows one deck on the battle-ready screen. InitBattleReadyTeamItem stores the deck and starts a
 * coroutine that fills the character icons, deck label and summed HP, and UpdateBattleIcon later
 * passes loaded battle icons to every character icon.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BattleReadyTeamItem : MonoBehaviour
{
    public CardIconDetail[] characters;
    private List<ZZDP_UserDeck> myTeam;
    public UILabel maxHpLabel;
    public UILabel deckLabel;

    private IEnumerator Loading(int index , List<ZZDP_UserDeck> teamDeck, ZZDP_Supporter suppoter)
    {
        int i = 0;
        // Non-null members fill icon slots in order, so a gap in the deck does not leave an empty
        // icon.
        foreach (ZZDP_UserDeck deck in teamDeck)
        {
            if (deck == null)
            {
                continue;
            }

            characters[i].SetCardIcon(deck,false);
            i++;
        }

        yield return null;        

        // index is 0-based, so the first deck shows as デッキ1.
        deckLabel.text = "デッキ" + (index+1);
        maxHpLabel.text = string.Format("{0:N0}" , GetMaxHp() );
        yield return null;
    }

    public void UpdateBattleIcon(Dictionary<string, UnityEngine.Object> output)
    {
        foreach (CardIconDetail card in characters)
        {
            card.UpdateBattleIcon(output);
        }
    }
    
    public void InitBattleReadyTeamItem (int index , List<ZZDP_UserDeck> teamDeck, ZZDP_Supporter suppoter)
    {
        myTeam = teamDeck;        
        StartCoroutine( Loading(index , teamDeck, suppoter));
    }

    /// <summary>
    /// Sums HP of the first three non-null members only; for example, members with 100, 200, 300
    /// and 400 HP give 600, which {0:N0} shows with a group separator.
    /// </summary>
    public int GetMaxHp()
    {
        int sum = 0;
        int count = 0;
        foreach (ZZDP_UserDeck deck in myTeam)
        {
            if (deck == null)
            {
                continue;
            }

            sum += deck.Card.Cha_Hp;
            count++;
            if (count >= 3)
            {
                break;
            }            
        }
        return sum;
    }
}
