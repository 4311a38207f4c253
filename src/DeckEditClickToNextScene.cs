using UnityEngine;

public class DeckEditClickToNextScene : MonoBehaviour
{
	public Define.SceneIndex	Sceneindex;
	public bool					bFaidAnimation;

	bool						bClicked = false;

	//	Touch
	void OnClick()
	{
		if ( bClicked )
			return;

		// Leaves the scene only after the team save finishes; bClicked blocks repeated saves from
		// repeated taps until a save fails.
		bClicked = true;
		Singleton< DeckEditMainSceneManager >.Instance.mainPanel.TeamSave( OnCallback, OnFail );
	}

	void OnFail()
	{
		bClicked = false;
	}

	void OnCallback()
	{
		//	Scene Move!!
		Singleton<SceneManager>.Instance.LoadScene( Sceneindex, bFaidAnimation );
	}
}
