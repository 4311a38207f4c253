/*
 * Confirms an equipment change paid either with item 7001 or with moonstones. Each choice opens a
 * confirmation dialog, and only a yes answer passes "ticket" or "moonstone" to OnButtonClick and
 * closes. Mask taps and the Android back button are ignored, so one of the buttons must be used.
 */
using UnityEngine;

public class RareEquipItemChangeDlg : DialogBase
{
	public UISprite ticketIcon;
	private int requireMoonstoneCount;
	public UIButton ticketButton;
	
	/// <summary>
	/// Stores the moonstone cost shown in the confirmation message; if this is not called before
	/// the moonstone button is used, the message shows 0.
	/// </summary>
	public void InitRareEquipItemChangeDlg(int requireMoonstone)
	{
		requireMoonstoneCount = requireMoonstone;
	}
	
	
	public override void Start()
	{
		base.Start();
		// The ticket button is enabled only when the user holds at least one of item 7001.
		ZZDP_UserItem paymentItem = Singleton<UserinfoManager>.Instance.HasItems.Find(x=>x.ItemId == 7001 );
		if (paymentItem != null && paymentItem.ItemCnt > 0)
		{
			ticketButton.isEnabled = true;
		}
		else
		{
			ticketButton.isEnabled = false;
		}
	}
	
	public void OnClickRareEquipChangeTicket()
	{
		GameObject dlg = Singleton<DialogManager>.Instance.AddDialog("CommonUseItemDlg",string.Empty, OnTicketDlg , Dialog.Option.BLACK_MASK);
		
		ZZDP_UserItem paymentItem = Singleton<UserinfoManager>.Instance.HasItems.Find(x=>x.ItemId == 7001 );
		if ( paymentItem != null && paymentItem.ItemCnt > 0)
		{
			dlg.GetComponent<CommonUseItemDlg>().InitCommonUseItemDlg(
				7001 ,
				paymentItem.ItemCnt ,
				"レア装備解除メダル" + 1 + "個を使って\n装着の変更を確定しますか？");
		}
		else
		{
			Debug.LogError("pay item is invalid");
		}
	}
	
	public void OnClickMoonstoneChange()
	{
		Singleton<DialogManager>.Instance.AddDialog("MoonstoneYesNoDlg","ムーンストーン" + requireMoonstoneCount+ "個を使って\n装着の変更を確定しますか？" , OnMoonstoneDlg , Dialog.Option.BLACK_MASK);
	}
	
	void OnTicketDlg( string name )
	{
		if( name == "yes" )
		{
			OnButtonClick("ticket");
			Close();
		}
	}
	
	void OnMoonstoneDlg( string name )
	{
		if( name == "yes" )
		{
		  	OnButtonClick("moonstone");
			Close();
		}
	}
	
	public override void OnBackButtonClickForAndroid()
	{
		//NOTHING
	}
	public override void OnMaskClicked()
	{
		//NOTHING
	}
}
