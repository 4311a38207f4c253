/*
 * Plays named child effects on request. Awake caches each child and its name. MessageInformations
 * registers EffectRun for the "Effect" message on this object. EffectRun activates the child whose
 * name matches and sends it "Play", then may briefly slow the game.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DRATETEC_EffectController : ZZViewPanel  {
    
    public override List<ZZDefinition.ZZMessageInformation> MessageInformations
	{
		get {
			if(messageInformations==null)
			{
				messageInformations = new List<ZZDefinition.ZZMessageInformation>();
                messageInformations.Add(new ZZDefinition.ZZMessageInformation("Effect", "EffectRun", this.gameObject));
			}
			return messageInformations;
		}
		set{ base.MessageInformations = value; }
	}

    GameObject[] Effect;
    string[] EffectName;

	void Awake()
	{
        Effect = new GameObject[transform.childCount];
        EffectName = new string[transform.childCount];

        for (int i = 0; i < transform.childCount; i++)
        {
            Effect[i] = transform.GetChild(i).gameObject;
            EffectName[i] = transform.GetChild(i).gameObject.name;
        }
	}

    /// <summary>
    /// _parameter must hold a string under "name"; "option" and "answer" are optional strings. Only
    /// the first matching child plays, and if none matches, nothing plays.
    /// </summary>
    public void EffectRun(System.Collections.Hashtable _parameter)
    {
        string _name = (string)_parameter["name"];
        string _option = null;
        string _answer = null;
        if (_parameter.Contains("option"))
        {
            _option = (string)_parameter["option"];
        }
        if (_parameter.Contains("answer"))
        {
            _answer = (string)_parameter["answer"];
        }

        for (int i = 0; i < EffectName.Length; i++)
        {

            if (EffectName[i].Equals(_name))
            {
                Effect[i].SetActive(true);
                if (_answer != null)
                {
                    // When "answer" is given, it is passed as the argument of Play.
                    Effect[i].SendMessage("Play", _answer);
                }
                else
                    Effect[i].SendMessage("Play");
                break;
            }
        }

        // The "slow" option runs even when no child matched the name.
        if (_parameter.Contains("option"))
        {
            if (_option.Equals("slow"))
            {
                StartCoroutine(SlowMotion());
            }
        }              
    }

    /// <summary>
    /// Time.timeScale is global and WaitForSeconds counts scaled time, so at 0.3 the wait lasts
    /// about one real second before the scale returns to 1.
    /// </summary>
    IEnumerator SlowMotion()
    {
        Time.timeScale = 0.3f;
        yield return new WaitForSeconds(0.3f);
        Time.timeScale = 1;
    }
}
