/*
 * Displays one team deck as four card slots with a deck number label, a sprite and an HP total,
 * and passes data between those slots and the team deck helper. The HP total sums only the first
 * three slots, both on first display and when UpdateTeamStatus recomputes it. GetDeckList reports
 * each slot's data in slot order without skipping nulls. SaveTeamDeck writes the deck back only
 * when all four slots hold a card.
 */
using UnityEngine;
using System.Collections.Generic;

public class DeckEditTeamDeckItem : MonoBehaviour
{
	public DeckEditTeamDeckItemCard[]	cardList;
	public UILabel						maxHpLabel;
	public UILabel						deckIndexLabel;
	public UISprite						deckIndexSprite;

	private int							teamDeckIndex = 0;

	public void InitTeamDeckItem( int deckIndex, List<ZZDP_UserDeck> deckList )
	{
		teamDeckIndex = deckIndex;

		int hpsum = 0;

		// Slots past the list's end or holding null are shown empty; a three-card list fills slots
		// 1-3 and empties slot 4.
		for ( int i = 0 ; i < 4 ; ++i )
		{
			cardList[ i ].name = "TeamDeckItem" + teamDeckIndex + "_" + (i + 1);

			if ( deckList.Count > i && deckList[ i ] != null )
			{
				cardList[ i ].InitTeamDeckItemCard( this, deckList[ i ], false );
				if ( i < 3 )
					hpsum += deckList[ i ].Card.Cha_Hp;
			}
			else
				cardList[ i ].SetEmptyItem();
		}

		maxHpLabel.text = string.Format( "{0:N0}", hpsum );
		// The label counts three decks, so deck 2 shows 2/3.
		deckIndexLabel.text = string.Format( "{0}/{1}", deckIndex, 3 );

		deckIndexSprite.spriteName = "ui_deck_font_deck_" + deckIndex;
		deckIndexSprite.MakePixelPerfect();
	}

	public void UpdateDeckBattleIcon( Dictionary< string, Object > output )
	{
		for ( int i = 0 ; i < 4 ; ++i )
			cardList[ i ].UpdateBattleIcon( output );
	}

	public void UpdateTeamStatus()
	{
		int i = 0;
		int j = 0;
		foreach ( DeckEditTeamDeckItemCard deckCardItem in cardList )
		{
			if ( deckCardItem.GetData() == null )
			{
				i++;
			}
			else
			{
				if ( i < 3 )
					j += deckCardItem.GetData().Card.Cha_Hp;
				i++;
			}
		}
		maxHpLabel.text = string.Format( "{0:N0}", j );
	}

	public int GetTeamDeckIndex()
	{
		return teamDeckIndex;
	}

	public void SetEmptyItem( int deckIndex )
	{
		teamDeckIndex = deckIndex;
		foreach ( DeckEditTeamDeckItemCard deckCardItem in cardList )
			deckCardItem.SetEmptyItem();
	}

	//	Warning!! - EditMode(RateUp MyDeck)
	public void SelectMode()
	{
		foreach ( DeckEditTeamDeckItemCard deckCardItem in cardList )
			deckCardItem.EditMode();
	}

	//	Warning!! - NormalMode( )
	public void NormalMode()
	{
		foreach ( DeckEditTeamDeckItemCard deckCardItem in cardList )
			deckCardItem.NormalMode();
	}

	public List< ZZDP_UserDeck > GetDeckList()
	{
		List< ZZDP_UserDeck > recdata = new List< ZZDP_UserDeck >();

		foreach( DeckEditTeamDeckItemCard deckCardItem in cardList )
			recdata.Add( deckCardItem.GetData() );

		return recdata;
	}

	public void SaveTeamDeck()
	{
		List< long > userdecklist = new List< long >();

		foreach( DeckEditTeamDeckItemCard deckCardItem in cardList )
		{
			if ( deckCardItem.GetData() != null )
				userdecklist.Add( deckCardItem.GetData().UserDeckIndex );
		}

		if ( userdecklist.Count == 4 )
			Singleton< UserinfoManager >.Instance.TeamDeckHelper.SaveDeck( teamDeckIndex, userdecklist );
	}
}
