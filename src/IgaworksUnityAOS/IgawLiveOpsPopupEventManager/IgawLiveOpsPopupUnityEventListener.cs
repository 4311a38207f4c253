/*
 * Internal callback interface for a popup's click and cancel-button events.
 */
namespace IgaworksUnityAOS.IgawLiveOpsPopupEventManager {
	internal interface IgawLiveOpsPopupUnityEventListener {
		void onPopupClick();
		void onCancelPopupBtnClick();
	}
}
