using UnityEngine;

public class AutoConvertUIRootSizeForIPAD : MonoBehaviour {


	// Use this for initialization
	void Awake () {

        // Aspect ratio height over width; 4:3 tablets give about 1.33 while 16:9 phones give about
        // 1.78.
        float ratio = (float)Screen.height / (float)Screen.width;

        // Below 1.4, a 720 manual width makes the UI scale to fit the wider screen.
        if (ratio < 1.4f)
        {
            GetComponent<UIRoot>().manualWidth = 720;
        }		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
