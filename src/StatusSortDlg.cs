/*
 * Sort choice dialog: the chosen sort goes to the callback when one is set, and the dialog closes
 * either way.
 */
using UnityEngine;
using System;

public class StatusSortDlg : DialogBase 
{
	private Action<ZZGameDefine.ViewOrderBy> callbackFunc;
	
	public void SetCallbackFunc( Action<ZZGameDefine.ViewOrderBy> func )
	{
		callbackFunc = func;
	}
	
	public void OnClickSortButton( ZZGameDefine.ViewOrderBy sort )
	{
		if( callbackFunc != null )
		{
			callbackFunc(sort);
		}
		Close();
	}
}
