// Stand-in for Stan's Assets Android Native (AndroidRateUsPopUp, AndroidDialogResult): the rate-us dialog prints itself and waits for an answer.
using System;
using UnityEngine;

/// <summary>The buttons of a native dialog, as the plug-in family's IOSDialogResult (src/IOSEnums.cs) names them.</summary>
public enum AndroidDialogResult
{
	YES = 0,
	NO = 1,
	RATED = 2,
	REMIND = 3,
	DECLINED = 4
}

/// <summary>
/// A "rate us" dialog with three buttons (rate, later, no). There is no screen: Create prints it, and a tap is
/// a call of Answer with the result's name (RATED, REMIND or DECLINED), which raises ActionComplete and closes it.
/// </summary>
public class AndroidRateUsPopUp : MonoBehaviour
{
	public event Action<AndroidDialogResult> ActionComplete;

	string title;
	string message;
	string url;
	string yes;
	string later;
	string no;

	public static AndroidRateUsPopUp Create(string title, string message, string url, string yes, string later, string no)
	{
		AndroidRateUsPopUp popUp = new GameObject("AndroidRateUsPopUp").AddComponent<AndroidRateUsPopUp>();
		popUp.title = title;
		popUp.message = message;
		popUp.url = url;
		popUp.yes = yes;
		popUp.later = later;
		popUp.no = no;
		Engine.Output("[dialog] AndroidRateUsPopUp: " + title + " / " + message + " [" + yes + " | " + later + " | " + no + "]");
		return popUp;
	}

	/// <summary>The player's tap: RATED opens the store page. The dialog then closes.</summary>
	public void Answer(string result)
	{
		AndroidDialogResult answer = (AndroidDialogResult)Enum.Parse(typeof(AndroidDialogResult), result, true);
		Engine.Output("[dialog] AndroidRateUsPopUp answered " + answer);
		if (answer == AndroidDialogResult.RATED)
			Application.OpenURL(url);
		if (ActionComplete != null)
			ActionComplete(answer);
		Destroy(gameObject);
	}
}
