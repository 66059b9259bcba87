/*
 * Waits five seconds and then asynchronously loads the scene named in ShareObject.b_name.
 * Meanwhile, Update raises the slider by 0.5 every frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;


public class Loading : MonoBehaviour {

	public Slider mainSlider;
	AsyncOperation async;
	int process;

	void Awake () {


	}
	// Use this for initialization
	void Start () {
		StartCoroutine(loading());
	}

	void Update()
	{
		mainSlider.value+=0.5f;
		print ("Loading"+mainSlider.value);
		// Starting from 0, the value reaches exactly 97 after 194 frames, if the slider's maximum
		// allows it; the value then jumps to 100.
		if(mainSlider.value==97)
		{
			process=100;
			mainSlider.value=process;
		}
		
	}

	IEnumerator loading()
	{
		yield return new WaitForSeconds(5);

		async=Application.LoadLevelAsync(ShareObject.b_name);

		yield return async;
	
	}
}
