/*
 * Network error dialog with retry and cancel. Failures of the same API are counted in static
 * fields shared by every instance, so the count survives closing and reopening the dialog. OnRetry
 * runs the stored callback, and OnCancel resets the count.
 */
using UnityEngine;

public class NetworkErrorDlg : DialogBase {

	[SerializeField]
	private GameObject	basePanel_;
	[SerializeField]
	private GameObject	countoverPanel_;
	
	
	public delegate void RetryCallback();
	private RetryCallback retryCallback_;
	
	private static string	networkApi_;
	private static int		retryCount_;
	
	private	bool			bMoveTop_;
	
	public UILabel buttonLabel;
	
	public override void Start()
	{
		base.Start();
		commentLabel_.text = "ネットワークの状態が不安定です。";
	}
	
	public override void Close(bool bAnimation=true)
	{

		if( (option_ & Dialog.Option.STOP_TIME_SCAIL ) == Dialog.Option.STOP_TIME_SCAIL )
		{
			TimeScaleController.RestoreTimeScale("dialog");
		}
		DestroyObject(gameObject);
	}
	
	public void SetRetryInfo(RetryCallback callback,string networkApi, bool bMoveTop=false)
	{
		retryCallback_ = callback;
		bMoveTop_ = bMoveTop;
		basePanel_.SetActive(true);
		countoverPanel_.SetActive(false);
		// For one API, calls one to four set the count to 0, 1, 2 and then 3, and the fourth call
		// shows the count-over panel; a different API resets it to 0.
		if( networkApi_ == networkApi )
		{
			retryCount_++;
			if( retryCount_ >= 3 )
			{
				basePanel_.SetActive(false);
				countoverPanel_.SetActive(true);
			}
		}
		else
		{
			networkApi_ = networkApi;
			// Forced off on an API's first failure, so cancelling returns to the entrance scene
			// only after repeated failures.
			bMoveTop_ = false;
			retryCount_ = 0;
		}
		
	}
	
	public void SetButtonLabel(string name)
	{
		if( buttonLabel != null)
		{
			buttonLabel.text = name;
		}
	}
	
	public void OnRetry()
	{
		// The dialog closes first, so the retry callback is free to open a new error dialog.
		Close(false);
		if( retryCallback_ != null)
		{
			retryCallback_();
		}
	}
	
	public void OnCancel()
	{
		networkApi_ = string.Empty;
		retryCount_ = 0;
		if( bMoveTop_ )
		{
			Singleton<DialogManager>.Instance.CloseAll(false);
			TimeScaleController.ForceSetTimeScale(1.0f);
			Singleton<SceneManager>.Instance.LoadScene(Define.SceneIndex.ENTRANCE_SCENE, false, 0.15f, 0.0f );
		}
		Close(false);
	}
	
	public override void OnBackButtonClickForAndroid()
	{
		// NOTHING
	}
}
