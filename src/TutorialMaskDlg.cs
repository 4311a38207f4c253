using UnityEngine;

/// <summary>
/// Has no behaviour of its own; the component only marks the object it is attached to.
/// </summary>
public class TutorialMaskDlg : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
