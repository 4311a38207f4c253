/*
 * Keeps game-wide data in a global singleton: the current player, a menu item list, and managers
 * for gifts, cash, cards, equipment and gacha, each built on first read of its property.
 * StartSunStoneTimer compares the player's sun stones with their cap and, when below it,
 * broadcasts a StartTimer view message with an AddSunStone event.
 */
using UnityEngine;
using System.Collections;
using ZZDefinition;
using System.Collections.Generic;


public class ZZDP_Game : ZZGlobalSingletonData<ZZDP_Game>
{
	// Unit: second
	public static float MaxTime = 180.0f;
	public static float StartTime = 180.0f;

	/// <summary>
	/// Must be set through DpPlayer before StartSunStoneTimer runs, since that method reads it
	/// directly.
	/// </summary>
	private ZZDP_Player dpPlayer;
	
	private List<MenuObj> menuItemList;

	private GiftManager giftmanager; //to Manage Gift
	private CashManager cmanager; //to Manage Cash income
	private CardManager cdmanager; //To Manage Card items
	private EquipManager emanager; //To Manage Equipment items
	private GachaManager gmanager; //To Manage Gacha data



	public ZZDP_Player DpPlayer
	{
		get
		{
			return dpPlayer;
		}
		set
		{
			dpPlayer = value;
		}
	}

	public List<MenuObj> MenuItemList
	{
		get
		{
			return menuItemList;
		}
	}

	//Gift Manager
	public GiftManager GiftManager
	{
		get
		{
			// Built lazily on first read; later reads return the same instance.
			if( giftmanager == null)
			{
				giftmanager = new GiftManager();
			}
			
			return giftmanager;
		}
	}
	public CashManager CManager
	{
		get
		{
			if(cmanager == null)
			{
				cmanager = new CashManager();
			}
			return cmanager;
		}
	}
	public CardManager CdManager
	{
		get
		{
			if(cdmanager == null)
			{
				cdmanager = new CardManager();	
			}
			
			return cdmanager;
		}
	}
	public EquipManager EManager
	{
		get
		{
			if(emanager == null)
			{
				emanager = new EquipManager();
			}
			
			return emanager;
		}
	}
	public GachaManager GManager
	{
		get
		{
			if(gmanager == null)
			{
				gmanager = new GachaManager();
			}
			
			return gmanager;
		}
	}
		
	public void StartSunStoneTimer() 
	{
		// At or above the cap no timer starts: 5 of 5 returns here, while 4 of 5 goes on.
		if(dpPlayer.CurrentSunStone >= dpPlayer.MaxSunStone)
			return;
		
		Hashtable sendValue = new Hashtable();
		// The event name travels under the EVENT key with the StartTimer message.
		sendValue.Add("EVENT", "AddSunStone");
		ZZScene.Instance.BroadCastViewMessage("StartTimer", sendValue);   
	}
	
}
