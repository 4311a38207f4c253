/*
 * Builds AKConnection components for server requests from key/value pairs, a JSON string, a
 * reflected object or raw bytes. All of them are hosted on one shared GameObject that survives
 * scene loads. The pair and dictionary overloads serialize to JSON and funnel into the string
 * overload, which UTF-8 encodes the text into the byte overload; the object overload builds a
 * WWWForm for the form overload. Returned connections are not started, so callers still call Send.
 * Delete tears the host down, and the next Create makes a new one.
 */
using UnityEngine;
using System.Text;
using System.Collections;
using System;
using System.Reflection;

public class AKRequest
{
	private static GameObject connection_ = null;

	public static AKConnection Create(string command, params object[] param)
	{
		var d = new System.Collections.Generic.Dictionary<string, object>();
		// Arguments alternate key and value, so Create("x", "id", 5, "name", "a") yields the
		// dictionary {id:5, name:"a"}; a repeated key makes Dictionary.Add throw.
		for (int i = 0, l = param.Length; i < l; i += 2) {
			d.Add(param[i].ToString(), param[i + 1]);
		}
		return Create(command, d);
	}

	/// <summary>
	/// The JSON is built by hand: strings are quoted and escaped, and other values use
	/// ToString().
	/// </summary>
	public static AKConnection Create(string command, System.Collections.Generic.Dictionary<string, object> param)
	{
		var first = true;
		var json = new StringBuilder();
		// For {id:5, name:"a"} this produces {"id":5,"name":"a"}, and an empty dictionary gives
		// {}.
		json.Append("{");
		foreach(var key in param.Keys) {
			if(!first) {
				json.Append(",");
			} else {
				first = false;
			}
			json.Append("\"").Append(EscapeJson(key)).Append("\"").Append(":");
			if(param[key] is string) {
				json.Append("\"").Append(EscapeJson((string)param[key])).Append("\"");
			} else {
				json.Append(param[key]);
			}
		}
		json.Append("}");

		// This resolves to the (url, command, string) overload, with the command string as the url
		// and an empty command.
		return Create(command, "", json.ToString());
	}

	private static string EscapeJson(string s)
	{
		var sb = new StringBuilder();
		foreach (var c in s) {
			switch (c) {
			case '"': sb.Append("\\\""); break;
			case '\\': sb.Append("\\\\"); break;
			case '\n': sb.Append("\\n"); break;
			case '\r': sb.Append("\\r"); break;
			case '\t': sb.Append("\\t"); break;
			default:
				if (c < ' ') {
					sb.Append("\\u").Append(((int)c).ToString("x4"));
				} else {
					sb.Append(c);
				}
				break;
			}
		}
		return sb.ToString();
	}
	
	public static AKConnection Create(string url, string command, object obj)
	{
		var from = new WWWForm();
		var fields = obj.GetType().GetFields();
		for (int i = 0; i < fields.Length; ++i) {
			string p = fields [i].Name;
			// Only public fields of these scalar types are sent, as ToString text; a null string
			// field is skipped.
			if (fields[i].FieldType == typeof(int)
			    || fields[i].FieldType == typeof(long)
			    || fields[i].FieldType == typeof(string)
			    || fields[i].FieldType == typeof(float)
			    || fields[i].FieldType == typeof(double)) {
				var v = fields[i].GetValue(obj);
				if(v != null) {
					from.AddField(p, v.ToString());
				}
			} else if (fields[i].FieldType == typeof(System.Collections.Generic.List<int>)) {
				var v = fields[i].GetValue(obj) as System.Collections.Generic.List<int>;
				if (v == null) {
					CLog.Log("AKConnection Create Failed - List<int> null : " + fields[i].Name, CLog.LEVEL.ERROR);
				} else {
					// Each list element is added under the same field name, so a list of 3 ints
					// sends that name 3 times; a null list is logged and skipped.
					for(int j = 0; j < v.Count; ++j) {
						from.AddField(p, v[j].ToString());
					}
				}
			} else if (fields[i].FieldType == typeof(System.Collections.Generic.List<long>)) {
				var v = fields[i].GetValue(obj) as System.Collections.Generic.List<long>;
				if (v == null) {
					CLog.Log("AKConnection Create Failed - List<long> null : " + fields[i].Name, CLog.LEVEL.ERROR);
				} else {
					for(int j = 0; j < v.Count; ++j) {
						from.AddField(p, v[j].ToString());
					}
				}
			} else if (fields[i].FieldType == typeof(System.Collections.Generic.List<string>)) {
				var v = fields[i].GetValue(obj) as System.Collections.Generic.List<string>;
				if (v == null) {
					CLog.Log("AKConnection Create Failed - List<string> null : " + fields[i].Name, CLog.LEVEL.ERROR);
				} else {
					for(int j = 0; j < v.Count; ++j) {
						from.AddField(p, v[j].ToString());
					}
				}
			} else {
				CLog.Log("AKConnection Create Failed - Unknown type", CLog.LEVEL.ERROR);
			}
		}

		return Create(url, command, from);
	}

	public static AKConnection Create(string url, string command, string json)
	{
		byte[] postBytes = System.Text.Encoding.UTF8.GetBytes(json);
		return Create(url, command, postBytes, null, json);
	}

	public static AKConnection Create(string url, string command, WWWForm from)
	{
		if (connection_ == null) {
			connection_ = new GameObject("Connection");
			UnityEngine.Object.DontDestroyOnLoad(connection_);
		}

		var connection = connection_.AddComponent<AKConnection>();
		// This is plain concatenation with no time query, unlike the byte overload.
		connection.Url = url + command;
		connection.PostForm = from;
		return connection;
	}

	public static AKConnection Create(string url, string command, byte[] data, Hashtable header, string message = "")
	{
		if (connection_ == null) {
			connection_ = new GameObject("Connection");
			UnityEngine.Object.DontDestroyOnLoad(connection_);
		}
		
		var connection = connection_.AddComponent<AKConnection>();
		// The tick count makes each request URL distinct.
		connection.Url = url + command + "?time=" + DateTime.Now.Ticks;
		connection.PostBytes = data;
		if (header != null) {
			connection.SetHeader(header);
		}
		return connection;
	}

	public static void Delete()
	{
		if (connection_ != null) {
			// Destroying the host also destroys every AKConnection component on it; AKConnection
			// calls this when its last connection ends.
			GameObject.Destroy(connection_);
			connection_ = null;
		}
	}

	public static string Base64Encode(string str)
	{
		// UTF-8 bytes are then Base64-encoded, so "A" becomes "QQ==".
		byte[] encbuff = System.Text.Encoding.UTF8.GetBytes(str);
		string strChangeResult = System.Convert.ToBase64String(encbuff);
		
		return strChangeResult;
	}
}
