/*
 * Opens the dialogs for generating a data-continue code or entering one; the input dialog is
 * initialized with false.
 */
using UnityEngine;

public class EtcDataContinuePanel : TweenAnimatorBasePanel {

	public void OnClickContinueCodeGenerate() {
		Singleton<DialogManager>.Instance.AddDialog( "UserDataContinueCodeGenerateDlg", string.Empty, null, Dialog.Option.BLACK_MASK );
	}

	public void OnClickContinueInput() {
		Singleton<DialogManager>.Instance.AddDialog( "UserDataContinueInputDlg", string.Empty, null, Dialog.Option.BLACK_MASK ).GetComponent<UserDataContinueInputDlg>().InitUserDataContinueInputDlg( false );
	}
}
