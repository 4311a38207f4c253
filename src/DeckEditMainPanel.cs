/*
 * Builds and drives the deck-edit screen. Two coroutines fill an inventory grid with pages of up
 * to 24 owned characters and a team grid with three deck items. The team deck item centered by the
 * scroll view is cached whenever it changes and becomes the helper's current deck, and the
 * inventory's equip marks and edit or normal modes follow it. Saving writes every deck item into
 * the team deck helper and compares the current deck with a snapshot taken after loading. The
 * server is called only when the deck differs, with the result reported through the stored success
 * or fail callback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class DeckEditMainPanel : TweenAnimatorBasePanel
{
	public UIGrid									inventoryGrid;
	public UIGrid									teamDeckGrid;
	private	UICenterOnChild							inventoryCenter;

	public GameObject 								inventoryPackagePrefab;
	public GameObject								deckGroupItemPrefab;

	public UILabel									currentPageLabel;

	private GameObject								inventoryCenterOb;

	public ScrollviewPageGrid						pageGrid;

	private List< DeckEditinventroyPackageItem >	inventoryPackageList;
	private List< DeckEditTeamDeckItem >			teamDeckItemList;
	private UICenterOnChild							teamDeckCenter;

	private GameObject								currentCenterTeamDeckitem;
	private DeckEditTeamDeckItem					currentCenterTeamDeckItemCache;

	private System.Action							saveTeamCallback;
	private System.Action							saveTeamFailCallback;

	public UILabel									deckCount;
	public UILabel									sortLabel;

	/// <summary>
	/// User deck indexes of the current deck, recorded once the team grid is set up; TeamSave
	/// compares against them to skip sending an unchanged deck.
	/// </summary>
	List< long>										beforeTeamDeck = new List< long >();
	List< Texture >									cacheBattleIconList = new List< Texture >();

	private void Start()
	{
		// At tutorial step 3 the helper's tutorial setting is applied before InitPanel reads any
		// decks.
		if( Singleton< UserinfoManager >.Instance.GetTutorialStep() == 3 )
			Singleton< UserinfoManager >.Instance.TeamDeckHelper.TutorialSetting();

		// The common top/bottom widget is given TeamSave as its scene-move item callback.
		Singleton< CommonTopBottomWidgetController >.Instance.SetSceneMoveItemCallback( TeamSave );

		// Invoke calls by method name, so InvokeStart must keep that name; ShowPanel runs 0.1
		// seconds later.
		Invoke( "InvokeStart", 0.1f );

		InitPanel();

		deckCount.text = string.Format("{0}",ZZDP_Game.Instance.CdManager.GetUserCardListCount());
		inventoryCenter = inventoryGrid.GetComponent<UICenterOnChild>();
	}

	void InvokeStart()
	{
		ShowPanel( null );
	}

	IEnumerator LoadInventoryScrollView( ZZGameDefine.ViewOrderBy sort = ZZGameDefine.ViewOrderBy.GRADE_UP  )
	{
		List< ZZDP_UserDeck > sortDataList = new List< ZZDP_UserDeck >();

		foreach( ZZDP_UserDeck val in ZZDP_Game.Instance.CdManager.GetUserCardList( (int)sort ).ToArray() )
			sortDataList.Add( val );

		inventoryPackageList = new List< DeckEditinventroyPackageItem >();

		//		Raise by Sort.
		var array = ZZDP_Game.Instance.CdManager.GetUserCardList( (int)sort ).ToArray();
		if ( array != null )
		{
			var getarray = array;
			List< ZZDP_UserDeck > chklist = new List< ZZDP_UserDeck >();
			// Only cards of the sorted list whose UserDeckIndex is also found in HasCards are
			// kept, and the HasCards entry is used, in the sort's order.
			List< ZZDP_UserDeck > getacclist = Singleton<UserinfoManager>.Instance.HasCards;

			for ( int ii = 0 ; ii < getarray.Length ; ++ ii )
			{
				var objp = getarray[ ii ];
				var chkob = objp;
				var res = getacclist.FirstOrDefault( x => x.UserDeckIndex == chkob.UserDeckIndex );

				if ( res != null )
					chklist.Add( res );
			}

			// Each yield spreads the filtering and each page's creation over separate frames.
			yield return null;

			// recdata is the offset into the filtered list and cnt the start index given to each
			// page. Both grow by 24. With 50 cards the pages get 0-23, 24-47 and 48-49. The next
			// pass finds 72 past the end and hands over an empty list, which
			// AddInventoryPackageItem ignores, and the loop stops.
			int recdata = 0;
			int cnt = 0;
			while ( true )
			{
				if ( recdata < chklist.Count )
				{
					AddInventoryPackageItem ( cnt, chklist.GetRange ( recdata, (chklist.Count - recdata >= 24) ? 24 : (chklist.Count - recdata) ) );
				}
				else
				{
					AddInventoryPackageItem ( cnt, new List< ZZDP_UserDeck >() );
					break;
				}

				yield return null;

				recdata += 24;
				cnt += 24;
			}
		}

		yield return null;

		inventoryGrid.repositionNow = true;
	}

	void OnCompleteTeamDeckSetting()
	{
		// CurrentDeckIndex is 1-based like the i + 1 indexes of the team deck items, which are
		// added to the grid in order, hence the - 1.
		teamDeckCenter.CenterOn( teamDeckGrid.transform.GetChild( Singleton< UserinfoManager >.Instance.TeamDeckHelper.CurrentDeckIndex - 1 ) );

		beforeTeamDeck.Clear();
		foreach( var val in Singleton<UserinfoManager>.Instance.TeamDeckHelper.GetCurrentTeamDeck() )
			beforeTeamDeck.Add( val.UserDeckIndex );

		UpdateInventoryItem();

		pageGrid.InitScrollviewPageGrid();
	}

	protected override void OnBackComplete()
	{
		Debug.Log( "OnBackComplete team save" );
		TeamSave();
	}

	public void TeamSave( System.Action callback = null )
	{
		TeamSave( callback, null );
	}

	/// <summary>
	/// failCallback runs instead of callback when the team is not saved, so the caller can let the
	/// player try again.
	/// </summary>
	public void TeamSave( System.Action callback, System.Action failCallback )
	{
		// Both callbacks are kept in fields because the server reply arrives later in
		// ResponsUpdateTeam; a new TeamSave replaces any pending pair.
		saveTeamCallback = callback;
		saveTeamFailCallback = failCallback;

		// Each deck item writes its cards to the helper, and SaveTeamDeck skips any deck without
		// four cards.
		foreach( var val in teamDeckItemList )
			val.SaveTeamDeck();

		// If the current deck still lacks four members, the helper is switched to deck 1.
		if ( Singleton< UserinfoManager >.Instance.TeamDeckHelper.GetCurrentTeamDeck().Count != 4 )
			Singleton< UserinfoManager >.Instance.TeamDeckHelper.ChangeDeckIndex( 1 );
		
		bool bSave = false;
		int cntidx = 0;
		List< ZZDP_UserDeck > aftersave = Singleton<UserinfoManager>.Instance.TeamDeckHelper.GetCurrentTeamDeck();
		// Sending is needed when a position differs from the snapshot or the deck is longer than
		// it. A shorter or identical deck goes straight to the success callback. For example,
		// snapshot 11,12,13,14 against 11,13,12,14 differs at position 1 and is sent.
		for( int ii= 0 ; ii < aftersave.Count ; ii++ )
		{
			if ( beforeTeamDeck.Count <= ii )
			{
				bSave = true;
				break;
			}
			if ( aftersave[ ii ].UserDeckIndex != beforeTeamDeck[ ii ] )
			{
				bSave = true;
				break;
			}
		}

		//	Warning!! - 똑같을 경우 API 콜 할 필요가 없다 해당 부분 체크
		if ( bSave )
			SendUpdateTeam();
		else
			if ( saveTeamCallback != null )
				saveTeamCallback();
	}

	void SendUpdateTeam()
	{
		// The server request needs exactly four characters; otherwise nothing is sent and the
		// fail callback runs.
		if ( Singleton< UserinfoManager >.Instance.TeamDeckHelper.GetCurrentTeamDeck().Count != 4 )
		{
			Debug.LogError( "teamdeck is invalid" );
			if ( saveTeamFailCallback != null )
				saveTeamFailCallback();
			return ;
		}

		List< ZZDP_UserDeck > userdecklist = Singleton< UserinfoManager >.Instance.TeamDeckHelper.GetCurrentTeamDeck();

		APICharacterTeamComposeReq apiObj = new APICharacterTeamComposeReq();
		apiObj.UserCharacterId1 = userdecklist[ 0 ].UserDeckIndex;
		apiObj.UserCharacterId2 = userdecklist[ 1 ].UserDeckIndex;
		apiObj.UserCharacterId3 = userdecklist[ 2 ].UserDeckIndex;
		apiObj.UserCharacterId4 = userdecklist[ 3 ].UserDeckIndex;

		NetworkProcesser.SendProcess("/api/character/SetPosition", apiObj, ResponsUpdateTeam );
	}

	void ResponsUpdateTeam( WWW response )
	{
		APICharacterTeamComposeRes apiRes = NetworkProcesser.RecvProcess< APICharacterTeamComposeRes >( response );
		Debug.Log( "@@@@@result : " + apiRes.result );

		// The callback, such as the scene move, only runs on result 0; any other result keeps the
		// player here and runs the fail callback.
		if ( apiRes.result == 0 )
		{
			if ( saveTeamCallback != null )
				saveTeamCallback();
		}
		else if ( saveTeamFailCallback != null )
			saveTeamFailCallback();
	}

	IEnumerator LoadTeamDeckScrollView( )
	{
		// Three team deck items are created, one for each deck index 1 to 3, and a missing deck
		// becomes an empty item.
		teamDeckItemList = new List< DeckEditTeamDeckItem >();
		List< string > characterImgList = new List< string >();

		for ( int i = 0 ; i < 3 ; ++i )
		{
			List< ZZDP_UserDeck > deckList = Singleton< UserinfoManager >.Instance.TeamDeckHelper.GetTeamDeck( i + 1 );

			if ( deckList == null )
			{
				GameObject ob = NGUITools.AddChild( teamDeckGrid.gameObject, deckGroupItemPrefab );
				DeckEditTeamDeckItem teamDeckItem = ob.GetComponent<DeckEditTeamDeckItem>();
				teamDeckItem.SetEmptyItem( i + 1 );
				teamDeckItemList.Add( teamDeckItem );
			}
			else
			{
				GameObject ob = NGUITools.AddChild( teamDeckGrid.gameObject, deckGroupItemPrefab );
				DeckEditTeamDeckItem teamDeckItem = ob.GetComponent<DeckEditTeamDeckItem>();
				teamDeckItem.InitTeamDeckItem( i + 1, deckList );

				foreach( ZZDP_UserDeck deck in deckList )
				{
					// Each character image name is collected once, so each battle icon is
					// requested once.
					if ( characterImgList.Contains( deck.Card.Cha_Img ) == false )
						characterImgList.Add( deck.Card.Cha_Img );
				}

				teamDeckItemList.Add( teamDeckItem );
			}

			teamDeckGrid.repositionNow = true;
			yield return null;
		}

		List< string > reqList = new List< string >();
		foreach( string img in characterImgList )
			reqList.Add( "Assets/ABResource/_Resources/AB/Texture/CharacterBattleIcon/"+"battle_"+img + ".png" );

		AssetBundleManager.LoadSingleAssetbundle( reqList, OnCompleteBattleIconLoading );
		
		// Runs by name 0.1 seconds after the last item is added, to center the current deck and
		// take the snapshot; it does not wait for the battle icons.
		Invoke( "OnCompleteTeamDeckSetting", 0.1f );
	}

	void OnCompleteBattleIconLoading( Dictionary< string, Object > output, string error )
	{
		if ( string.IsNullOrEmpty( error ) == false )
		{
			Debug.LogError( error );
			return ;
		}

		foreach( DeckEditTeamDeckItem item in teamDeckItemList )
			item.UpdateDeckBattleIcon( output );
	}

	void InitPanel()
	{
		teamDeckCenter = teamDeckGrid.GetComponent<UICenterOnChild>();

		StartCoroutine( LoadInventoryScrollView(  ) );
		StartCoroutine( LoadTeamDeckScrollView(  ) );
	}
	
	void AddInventoryPackageItem( int startIndex, List< ZZDP_UserDeck > datalist )
	{
		if ( datalist.Count == 0 )
			return ;

		GameObject ob = NGUITools.AddChild( inventoryGrid.gameObject, inventoryPackagePrefab );
		DeckEditinventroyPackageItem item = ob.GetComponent<DeckEditinventroyPackageItem>();
		item.InitInventoryPackageItem( startIndex, datalist );

		inventoryPackageList.Add( item );
	}

	//	Warning!!- 현재 리스트 Index를 이용해서 사라질 데이터 True/False
	public void  TeamDeckEditModeByInventoryItem( DeckEditInventoryCardItem targetCard )
	{
		// currentCenterTeamDeckItemCache is set only once Update sees a centered team deck, so
		// these calls rely on that having happened.
		foreach( DeckEditinventroyPackageItem item in inventoryPackageList )
			item.TeamDeckEditMode( targetCard.gameObject );

		//	Warning!! - Change State to EditMode.
		foreach( DeckEditTeamDeckItemCard item in currentCenterTeamDeckItemCache.cardList )
			item.EditMode();
	}

	//	Warning!! - 보여지고 있는 List에서 Normal Flag를 대상으로 전부 NormalMode
	public void NormalMode()
	{
		//	Init inventory Item
		foreach( DeckEditinventroyPackageItem item in inventoryPackageList )
			item.NormalMode();

		//	Warning!! - Change State to NormalMode.
		foreach( DeckEditTeamDeckItemCard item in currentCenterTeamDeckItemCache.cardList )
			item.NormalMode();
	}

	protected override void Update()
	{
		base.Update();

		//	Deck Item into Center.
		if ( teamDeckCenter == null )
			return ;

		// On a change of centered deck, the first centering only caches the item and leaves the
		// helper's current deck unchanged. Later ones also switch the helper to the newly centered
		// deck.
		if ( teamDeckCenter.centeredObject != currentCenterTeamDeckitem )
		{ 
			bool NotFristCenter = true;
			if ( currentCenterTeamDeckitem == null )
				NotFristCenter = false;

			currentCenterTeamDeckitem = teamDeckCenter.centeredObject;
			currentCenterTeamDeckItemCache = currentCenterTeamDeckitem.GetComponent< DeckEditTeamDeckItem >();

			if ( NotFristCenter == true )
				Singleton< UserinfoManager >.Instance.TeamDeckHelper.ChangeDeckIndex( currentCenterTeamDeckItemCache.GetTeamDeckIndex() );

			// Equip marks refresh 0.1 seconds later through a named Invoke, and any selection
			// highlight is cleared.
			Invoke( "UpdateInventoryItem", 0.1f );
			//	Warning!! - Change background
			NormalMode();
		}

		if ( currentPageLabel == null )
			return ;

		// The label shows the centered page's 1-based position among the grid's children, for
		// example 2/3 for the second of three pages. It is rewritten only when the centered page
		// changes.
		if ( inventoryCenter.centeredObject != inventoryCenterOb )
		{
			inventoryCenterOb = inventoryCenter.centeredObject;

			for (int jj = 0 ; jj < inventoryGrid.transform.childCount ; ++jj)
			{
				if (inventoryCenterOb == inventoryGrid.transform.GetChild(jj).gameObject)
				{	
				currentPageLabel.text = string.Format("{0}/{1}", jj+1, inventoryGrid.transform.childCount );
				}
			}
		}
	}

	public void UpdateInventoryItem()
	{
		foreach( DeckEditinventroyPackageItem packageItem in inventoryPackageList )
			packageItem.UpdateItem();
	}

	public DeckEditTeamDeckItem GetCurrentTeamDeckItem()
	{
		return currentCenterTeamDeckItemCache;
	}

	#region Click Event

	//		Warning!! - 캐릭터 소트시스템
	public void OnClickCharacterInventorySort()
	{
		Singleton< SoundManager >.Instance.PlayEffect ("UI/btn_click", false, 1);

		var personalInfo = Singleton<DialogManager>.Instance.AddDialog("StatusSortDlg", string.Empty, null, Dialog.Option.BLACK_MASK );
		var personalInfoscript = personalInfo.GetComponent<StatusSortDlg>();
		personalInfoscript.SetCallbackFunc( OnCallbackSort );

	}

	void OnCallbackSort( ZZGameDefine.ViewOrderBy sort )
	{
		// The current pages are destroyed and rebuilt in the new order; the coroutine starts a
		// fresh inventoryPackageList.
		foreach( DeckEditinventroyPackageItem item in inventoryPackageList )
			Destroy( item.gameObject );

		StartCoroutine( LoadInventoryScrollView( sort ) );
	}

	#endregion
}
