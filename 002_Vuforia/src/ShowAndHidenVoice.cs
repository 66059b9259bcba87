/*
 * Shows or hides the long-voice image by moving it between the origin and 500 units below it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowAndHidenVoice : MonoBehaviour {

	public Image imgLongVoice;
	public void ShowImgLongVoice(){
		imgLongVoice.rectTransform.position=new Vector3(0,0,0);
	}
	public void ShowImgTogbar(){
		imgLongVoice.rectTransform.position=new Vector3(0,-500,0);

	}
}
