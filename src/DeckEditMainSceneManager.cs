/*
 * Holds the player's current pick on the deck-edit screen, either one team deck card or one
 * inventory card, and turns a second tap into a change to the centered deck. A deck card tapped
 * after another deck card swaps their positions. Pairing a deck card with an inventory card swaps
 * positions if that character is already in the centered deck; otherwise the inventory character
 * goes into that slot. After a completed pair both picks are cleared and the panel returns to
 * normal mode.
 */
using UnityEngine;

public class DeckEditMainSceneManager : Singleton< DeckEditMainSceneManager > 
{
	public DeckEditMainPanel			mainPanel;

	DeckEditTeamDeckItemCard			currentSelectTeamDeckCardItem;
	DeckEditInventoryCardItem			currentSelectInventoryItem;

	//	warning!!- 사용자 선택에 의한 인벤/팀덱 2가지 모든 경우 의 수 검사.
	public void SelectTeamDeckCardItem( DeckEditTeamDeckItemCard item )
	{
		if ( currentSelectInventoryItem == null )
		{
			if ( currentSelectTeamDeckCardItem != null )
			{
				currentSelectTeamDeckCardItem.SwapDeckPosition( item );

				//	Warning!! - Change State to NormalMode.
				mainPanel.NormalMode();
				currentSelectTeamDeckCardItem = null;
			}
			else
			{
				currentSelectTeamDeckCardItem = item;
				currentSelectTeamDeckCardItem.EditMode();
			}
		}
		else
		{
			// Checking the centered deck first means a character already in it is moved within the
			// deck instead of being placed a second time.
			if ( mainPanel.GetCurrentTeamDeckItem().GetDeckList().Contains( currentSelectInventoryItem.GetData() ) )
			{
				foreach( DeckEditTeamDeckItemCard card in mainPanel.GetCurrentTeamDeckItem().cardList )
				{
					if ( card.GetData() == currentSelectInventoryItem.GetData() )
					{
						item.SwapDeckPosition( card );
						break;
					}
				}
			}
			else
			{
				item.SwapUserDeck( currentSelectInventoryItem );
			}

			//	Warning!! - Change State to NormalMode.
			mainPanel.NormalMode();

			//	Warning!! - Only Inventory Mode.
			currentSelectInventoryItem = null;
			currentSelectTeamDeckCardItem = null;
		}

		Singleton<DeckEditMainSceneManager>.Instance.mainPanel.UpdateInventoryItem();
	}

	public void SelectInventoryCardItem( DeckEditInventoryCardItem item )
	{
		if ( currentSelectTeamDeckCardItem == null )
		{
			// Tapping the same inventory card again cancels the pick.
			if ( currentSelectInventoryItem == item )
			{
				//	Warning!! - Change Deck Background.
				mainPanel.NormalMode();
				currentSelectInventoryItem = null;
				return ;
			}
			
			currentSelectInventoryItem = item;
			currentSelectInventoryItem.SetState( DeckEditInventoryCardItem.CARD_STATE.NORMAL );

			mainPanel.TeamDeckEditModeByInventoryItem( item );
		}
		else
		{
			if ( mainPanel.GetCurrentTeamDeckItem().GetDeckList().Contains( item.GetData() ) )
			{
				foreach( DeckEditTeamDeckItemCard card in mainPanel.GetCurrentTeamDeckItem().cardList )
				{
					if ( card.GetData() == item.GetData() )
					{
						currentSelectTeamDeckCardItem.SwapDeckPosition( card );
						break;
					}
				}
			}
			else
			{
				currentSelectTeamDeckCardItem.SwapUserDeck( item );
			}
			
			//	Warning!! - Change State to NormalMode.
			mainPanel.NormalMode();
			
			//	Warning!! - Only Inventory Mode.
			currentSelectTeamDeckCardItem = null;
			currentSelectInventoryItem = null;
		}
	}
}
