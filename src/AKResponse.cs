/*
 * Base type for server replies: GetResponse parses a completed WWW's JSON into a subclass with
 * JsonFx, stores the raw text and URL, and logs any non-zero result.
 */
using System;
using UnityEngine;
using JsonFx.Json;

public class AKResponse
{
	public int			request				= 0;
	/// <summary>
	/// Starts at -1, so a reply without a result field counts as an error. A value of 11 marks a
	/// parse failure, and 12 marks a transport error or unfinished request, which leaves
	/// json_string and req_url null.
	/// </summary>
	public int			result				= -1;
	public string		result_message		= null;

	public string		json_string			= null;
	public string		req_url				= null;

	public bool IsError
	{
		get{ return 0 != result; }
	}

	public void WriteError()
	{
		if(IsError) {
			CLog.Log("Response Error: " + result + " (" + result_message + ")" + "\n " + req_url + "\n " + json_string, CLog.LEVEL.WARNING);
		}
	}

	public static T GetResponse<T>(WWW response) where T : AKResponse, new()
	{
		if (response.isDone && response.error == null) {
			CLog.Log("受信：" + response.url + "\n " + response.text, CLog.LEVEL.NORMAL);
			try{
				var t = JsonFx.Json.JsonReader.Deserialize<T>(response.text);
				t.json_string = response.text;
				t.req_url = response.url;
				t.WriteError();
				return t;
			}
			catch(Exception) {
				var t = new T();
				t.result = 11;
				t.result_message = "Exception JsonMapper";
				t.json_string = response.text;
				t.req_url = response.url;
				t.WriteError();
				return t;
			}
		}
		CLog.Log("受信：" + response.url + "\n " + response.error, CLog.LEVEL.NORMAL);
		var result = new T();
		result.result = 12;
		result.result_message = "Not Connection";
		result.WriteError();
		return result;
	}
}
