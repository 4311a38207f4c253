/*
 * Sends API requests and interprets their responses, keeping each pending request so it can be
 * resent. SendExecute records the request under a key taken from its type name, adds token and
 * language headers and sends it. RecvProcess derives the same key from the response type, retries
 * connection failures automatically up to a limit, and clears the record on success or on error
 * codes the caller allows; otherwise it offers a retry dialog. RetryFunction resends the record
 * that retryKey_ points to, using its stored URL, command, parameters and callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// 通信資料を扱う人
public class NetworkProcesser
{
	/// <summary>
	/// Number of automatic resends after a connection failure before RecvProcess falls through to
	/// the retry dialog path.
	/// </summary>
	const int RETRY_COUNT_FOR_CONNECTION_ERROR = 2;

	private class SendInfo
	{
		public string url_;
		public string apiCommand_;
		public object param_;
		public Action<WWW> responsCallback_;
		public bool bShowLoading_;
	}

	/// <summary>
	/// Keyed by the request type name minus its last three characters, so only one pending send per
	/// request type is kept; a later send of the same type replaces the earlier entry.
	/// </summary>
	private static Dictionary< string , SendInfo > sendInfoList_ = new Dictionary< string , SendInfo >();
	/// <summary>
	/// Key of the request RetryFunction will resend; RecvProcess sets it before an automatic retry
	/// or a retry dialog.
	/// </summary>
	private static string retryKey_ = string.Empty;
	/// <summary>
	/// Shared across all requests and reset to 0 on any result other than a connection failure.
	/// </summary>
	private static int retryCountForConnectionError_ = 0;
	
	private static bool bMaintenace_ = false;

    /// <summary>
    /// Time of the latest send; RecvProcess measures elapsed time from it, so with overlapping
    /// requests the figure belongs to the last send.
    /// </summary>
    private static float networkTime_ = 0;
    private static float totalNetworkTime_ = 0;

    public static int GetSendInfoCount()
    {
        return sendInfoList_.Count;
    }

	public static void SendProcessCustomUrl( string url , string apiCommand, object param , Action<WWW> ResponsCallback , bool bShowLoading = true ) 
	{
		SendExecute(url, apiCommand, param, ResponsCallback, bShowLoading);
	}

	private static void SendExecute( string url , string apiCommand, object param , Action<WWW> ResponsCallback , bool bShowLoading = true ) 
	{
		// With no network at all, a dialog is shown and neither the send record nor the callback
		// is set up.
		if( Application.internetReachability == NetworkReachability.NotReachable )
		{
			Singleton<DialogManager>.Instance.AddDialog( "DefaultOk" , "ネットワークの状態が不安定です" );
			return;
		}

		if( bMaintenace_ )
		{
		}
		
		//----------------送信情報保持	 // エラーによる再送信に使います
        string tName = param.GetType().ToString();
        tName = tName.Substring(0, tName.Length - 3);
        SendInfo tSendInfo = new SendInfo();
        tSendInfo.url_ = url;
        tSendInfo.apiCommand_ = apiCommand;
        tSendInfo.param_ = param;
        tSendInfo.responsCallback_ = ResponsCallback;
        tSendInfo.bShowLoading_ = bShowLoading;
        sendInfoList_[tName] = tSendInfo;
        //----------------送信情報保持ー

		AKConnection connection = AKRequest.Create( url , apiCommand , param );
		// Without a token the header is sent as 0 rather than left out.
		if( Singleton<UserinfoManager>.Instance.Token != null )
		{
			connection.AddHeader( "token" , Singleton<UserinfoManager>.Instance.Token );
		}
		else
		{
			connection.AddHeader( "token" , "0" );
		}
        connection.AddHeader("Accept-Language", "ja");
        connection.OnResponse_ += ResponsCallback;
		connection.Send( bShowLoading );

        networkTime_ = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Uses the app URL from NetworkSetting; SendProcessCustomUrl is the variant that takes another
	/// base URL.
	/// </summary>
	public static void SendProcess( string apiCommand, object param , Action<WWW> ResponsCallback , bool bShowLoading = true ) 
	{
		SendExecute( NetworkSetting.Data.appUrl_ , apiCommand , param , ResponsCallback , bShowLoading );
	}

	/// <summary>
	/// exceptionCode lists results the caller handles itself; bRetry allows the retry dialog, and
	/// bRetryFailGoTop is passed to that dialog.
	/// </summary>
	public static T RecvProcess<T>( WWW respons , ResponseCode[] exceptionCode = null , bool bRetry = true , bool bRetryFailGoTop = true ) where T : APIResponse, new()
	{
		T res = AKResponse.GetResponse<T>(respons);
        string tName = res.GetType().ToString();
        tName = tName.Substring(0, tName.Length - 3);

        float tTime = Time.realtimeSinceStartup - networkTime_;
        totalNetworkTime_ += tTime;
        CLog.Log("Network Time : " + tTime + " , Total : " + totalNetworkTime_);

		Singleton<UserinfoManager>.Instance.SessionTimeStamp();
        //----------------結果ごと処理
		if( res.result == (int)ResponseCode.NOT_CONNECTION )
		{
            if (retryCountForConnectionError_ < RETRY_COUNT_FOR_CONNECTION_ERROR)
            {
                CLog.Log("RecvProcess :  Retry For Connection Error - Count : " + retryCountForConnectionError_, CLog.LEVEL.WARNING);
                retryKey_ = tName;
                RetryFunction();
                retryCountForConnectionError_++;
                return res;    
            }
		}
		else if( res.result == (int)ResponseCode.SUCCESS )
		{
            // Success clears the connection retry counter and the stored send, so it can no longer
            // be resent.
            retryCountForConnectionError_ = 0;

			if( sendInfoList_.ContainsKey( tName ) )
			{
				sendInfoList_.Remove( tName );
			}
			else
			{
				CLog.Log( "RecvProcess :  tParamType Not Found" , CLog.LEVEL.WARNING );
			}
            return res;
		}
        //----------------結果ごと処理ー
        retryCountForConnectionError_ = 0;
        //----------------エラーを除外するリクエスト
		if( exceptionCode != null )
		{
			for( int i = 0; i < exceptionCode.Length; i++ )
			{
				if( res.result == (int)exceptionCode[i] )
				{
					if( sendInfoList_.ContainsKey( tName ) )
					{
						sendInfoList_.Remove( tName );
					}
					else
					{
						CLog.Log( "RecvProcess :  tParamType Not Found" , CLog.LEVEL.WARNING );
					}
					return res;
				}
			}
		}
        //----------------エラーを除外するリクエストー
        //--------------共通ハンドリング
        //-------- リトライダイアログ出す
        if (!ProjectCUtil.CheckCommonServerResponseCode(res) && sendInfoList_.ContainsKey(tName) && bRetry )
        {
            NetworkErrorDlg dlg = Singleton<DialogManager>.Instance.AddDialog<NetworkErrorDlg>("NetworkErrorDlg", "ネットワークの状態が不安定です。", null, Dialog.Option.BLACK_MASK);
            dlg.SetRetryInfo(RetryFunction, tName, bRetryFailGoTop);
            retryKey_ = tName;
        }

        if( res != null )
        {
            return res;
        }

        res = (T)Activator.CreateInstance(typeof(T));
        res.result = (int)ResponseCode.NOT_CONNECTION;
        return res;
	}

    private static void MoveTopMsgboxCallback(string buttonId)
    {
        Singleton<DialogManager>.Instance.CloseAll(false);

        TimeScaleController.ForceSetTimeScale(1.0f);
    }

    private static void MaintenaceMsgboxCallback(string buttonId)
    {
        Application.Quit();    
    }

    /// <summary>
    /// Resends without removing the record and attaches the stored callback again, so the retry
    /// result comes back through the same handler.
    /// </summary>
    private static void RetryFunction()
    {
        
        if (retryKey_ == string.Empty)
        {
            return;
        }

        if( !sendInfoList_.ContainsKey( retryKey_ ) )
        {
            return;
        }

        AKConnection connection = AKRequest.Create(sendInfoList_[retryKey_ ].url_, sendInfoList_[retryKey_ ].apiCommand_, sendInfoList_[ retryKey_ ].param_ );
        if (Singleton<UserinfoManager>.Instance.Token != null)
        {
            connection.AddHeader("token", Singleton<UserinfoManager>.Instance.Token);
        }
        else
        {
            connection.AddHeader("token", "0");
        }
        connection.AddHeader("Accept-Language", "ja");
        connection.OnResponse_ += sendInfoList_[retryKey_].responsCallback_;
        connection.Send( sendInfoList_[retryKey_].bShowLoading_);
    }

}
