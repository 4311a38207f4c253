/*
 * Drives one HTTP request per component with Unity's WWW, polling it in a coroutine and passing
 * the finished or timed-out WWW to OnResponse_ and an optional SendMessage target. Static state
 * lists every in-flight connection and reference-counts one shared loading view. When the last
 * connection ends, the host object is destroyed via AKRequest.Delete; otherwise only this
 * component is removed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AKConnection : MonoBehaviour
{
	public event System.Action<float> OnProgress_;
	public event System.Action<WWW>  OnResponse_;
	[SerializeField]
	private string					url_			= null;
	/// <summary>
	/// The PostForm and PostBytes setters clear each other, so at most one body is sent; with
	/// neither set, the request is a GET.
	/// </summary>
	private	WWWForm					postForm_		= null;
	private	byte[]					postBytes_		= null;
	private	Hashtable				header_			= null;
	/// <summary>
	/// Records whether this connection added to viewCount_, so only those connections decrement it.
	/// </summary>
	private	bool					viewVisible_	= false;
	private	GameObject				responseObject_	= null;
	private string					responseFunction_	= null;

	private static	List<AKConnection>	allConnection_ = new List<AKConnection>();
	private	static	GameObject		viewObject_		= null;
	private	static	int				viewCount_		= 0;

	// ここからpublic

	void Awake()
	{
		hideFlags = HideFlags.DontSave;
	}

	public static bool IsConnecting
	{
		get{ return allConnection_.Count == 0 ? false : true; }
	}

	public static bool IsViewVisible
	{
		get{ return viewObject_ != null; }
	}

	public string Url
	{
		get{ return url_; }
		set{ url_ = value; }
	}
	public WWWForm PostForm
	{
		get{ return postForm_; }
		set{
			postForm_ = value;
			postBytes_ = null;
		}
	}

	public byte[] PostBytes
	{
		get{ return postBytes_; }
		set{
			postBytes_ = value;
			postForm_ = null;
		}
	}

	public void AddHeader(string name, string value)
	{
		if (header_ == null) {
			header_ = new Hashtable();
		}
		// Hashtable.Add throws on a duplicate name, whereas the dictionary overload below
		// overwrites the existing value.
		header_.Add(name, value);
	}

	public void AddHeader(Dictionary<string, string> fields) {
		if (header_ == null) {
			header_ = new Hashtable();
		}
		foreach (var key in fields.Keys) {
			if (!header_.ContainsKey(key)) {
				header_.Add(key, fields[key]);
			} else {
				header_[key] = fields[key];
			}
		}
	}

	public void SetHeader(Hashtable header)
	{
		header_ = header;
	}

	public void SetResponse(GameObject target, string functionName)
	{
		responseObject_ = target;
		responseFunction_ = functionName;
	}

	public void Send(bool show = false)
	{
		allConnection_.Add(this);
		viewVisible_ = show;
		if (viewVisible_) {
			++viewCount_;

			// The view is built only for the first visible connection and is parented under this
			// component's host object.
			if (viewObject_ == null && NetworkSetting.Instance.connectionView_ != null) {
				viewObject_ = (GameObject)Instantiate(NetworkSetting.Instance.connectionView_);
				viewObject_.transform.parent = this.transform;
				viewObject_.transform.position = new Vector3(0, 0, -100);
				viewObject_.name = "NetworkLoading";
			}
		}
		// Started by name so that Cancel can stop it with StopCoroutine(string).
		StartCoroutine("Connecting");
	}

	public void Cancel()
	{
		StopCoroutine("Connecting");
		allConnection_.Remove(this);
		if (viewVisible_) {
			--viewCount_;
			if(viewCount_ == 0 && viewObject_ != null) {
				Destroy(viewObject_);
				viewObject_ = null;
			}
		}
		if(allConnection_.Count == 0) {
			AKRequest.Delete();
		} else {
			DestroyImmediate(this);
		}
	}

	public static void CancelAll()
	{
		// Copied first because each Cancel removes itself from allConnection_ while the loop runs.
		AKConnection[] cancelList = allConnection_.ToArray();
		foreach(AKConnection cancel in cancelList) {
			cancel.Cancel();
		}
	}

	// ここからprivate

	private IEnumerator Connecting()
	{
		// Waits one frame, so body and header changes made right after Send still apply.
		yield return 0;

		WWW www = null;

		if(postForm_ != null) {
			www = new WWW(url_, postForm_.data, header_);
		} else if (postBytes_ != null) {
			if(header_ == null) {
				www = new WWW(url_, postBytes_);
			} else {
				www = new WWW(url_, postBytes_, header_);
			}
		} else {
			www = new WWW(url_);
		}

		var timeout = Time.realtimeSinceStartup;
		while(!www.isDone && www.error == null) {
			if(OnProgress_ != null) {
				OnProgress_(www.progress);
			}
			// Real time ignores timeScale, and a timeout_ of 0 or less disables the limit. On
			// timeout the unfinished WWW is still delivered, which AKResponse.GetResponse turns
			// into result 12.
			if(Time.realtimeSinceStartup - timeout >= NetworkSetting.Instance.timeout_
				&& NetworkSetting.Instance.timeout_ > 0.0f) {

				break;
			}
			yield return 0;
		}

		allConnection_.Remove(this);

		if(OnResponse_ != null) {
			OnResponse_(www);
		}

		if(responseObject_ != null && !string.IsNullOrEmpty(responseFunction_)) {
			responseObject_.SendMessage(responseFunction_, www, SendMessageOptions.DontRequireReceiver);
		}

		if (viewVisible_) {
			--viewCount_;
			if(viewCount_ == 0 && viewObject_ != null) {
				Destroy(viewObject_);
				viewObject_ = null;
			}
		}

		if (allConnection_.Count == 0) {
			AKRequest.Delete();
		} else {
			DestroyImmediate(this);
		}
	}
}
