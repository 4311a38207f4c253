/*
 * Shows one owned character in the deck-edit inventory grid. It creates a card icon child from a
 * prefab the first time it is needed, and marks whether this character is in the team deck
 * currently centered on the main panel. Taps go to the scene manager and long touches open a
 * character info dialog. A null data entry turns the slot into an empty placeholder that ignores
 * both kinds of input.
 */
using UnityEngine;

public class DeckEditInventoryCardItem : MonoBehaviour
{
	public enum CARD_STATE
	{
		NORMAL		= 0,
		BLACK_MASK	= 1,
	}

	private CardIcon			cardIcon;
	public GameObject			equipMark;

	ZZDP_UserDeck				userDeck;

	public void InitInventoryCardItem( int index, ZZDP_UserDeck data )
	{
		gameObject.name = "CardInventoryScrollItem" + index;

		if ( data == null )
		{
			SetEmptyItem();
			return;
		}

		userDeck = data;

		// The icon is created once per item and reused on later initialisation, so reusing an item
		// does not stack icon children.
		if ( cardIcon == null )
		{
			GameObject prefab			= Resources.Load("UI/characterIcon") as GameObject;
			cardIcon = NGUITools.AddChild( this.gameObject, prefab ).GetComponent<CardIcon>();
		}

		cardIcon.SetCardIcon( data.Card );

		equipMark.SetActive( false );
	}

	public void SetEmptyItem()
	{
		userDeck = null;
		equipMark.SetActive( false );

		if ( cardIcon == null )
		{
			GameObject prefab			= Resources.Load("UI/characterIcon") as GameObject;
			cardIcon = NGUITools.AddChild( this.gameObject, prefab ).GetComponent<CardIcon>();
		}

		cardIcon.SetEmpty();
	}

	public void UpdateItem()
	{
		DeckEditTeamDeckItem item = Singleton< DeckEditMainSceneManager >.Instance.mainPanel.GetCurrentTeamDeckItem();
		if ( item != null )
		{
			// The mark follows whether the centered deck's list of slot data contains this item's
			// user deck, checked with List.Contains.
			if ( item.GetDeckList().Contains( userDeck ) == false )
				equipMark.SetActive( false );
			else
				equipMark.SetActive( true );
		}
		else
		{
			Debug.Log( "teamDeckItem null" );
			equipMark.SetActive( false );
		}
	}

	//	Warning!! - Create State Flag.
	public void SetState( CARD_STATE state )
	{
		switch( state )
		{
		case CARD_STATE.NORMAL :
			cardIcon.SetCharacterIconColor( Color.white );
			break;
		case CARD_STATE.BLACK_MASK :
			cardIcon.SetCharacterIconColor( Color.gray );
			break;
		}
	}

	public ZZDP_UserDeck GetData()
	{
		return userDeck;
	}

	void OnClick()
	{
		Singleton<SoundManager>.Instance.PlayEffect ("UI/btn_click", false, 1);

		if ( userDeck == null )
			return;

		Singleton< DeckEditMainSceneManager >.Instance.SelectInventoryCardItem( this );
	}

	void OnLongTouch()
	{
		if ( userDeck == null )
			return;

		var personalInfo = Singleton<DialogManager>.Instance.AddDialog("CharacterInfoDlg", string.Empty, null, Dialog.Option.BLACK_MASK );
		var personalInfoscript = personalInfo.GetComponent<CharacterInfoDlg>();
		personalInfoscript.InitCharacterInfoDlg( userDeck, null );
	}
}
