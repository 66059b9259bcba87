/*
 * Menu button handlers. GotoLoadingScene stores the target scene name and opens the Loading scene,
 * which loads that scene.
 */
using UnityEngine;

public class MainMenuScript : MonoBehaviour {

	public void GotoLoadingScene(string i)
	{
		ShareObject.b_name=i;
		Application.LoadLevel ("Loading");

	}

	public void GotoOption () {
		Application.LoadLevel("About");
	}

	public void GotoStart()
	{
		Application.LoadLevel ("Start");
	}
}
