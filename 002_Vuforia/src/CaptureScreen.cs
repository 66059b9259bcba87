using UnityEngine;
using System.Collections;

public class CaptureScreen : MonoBehaviour {
	//时间设置
	public float timeWait = 2f;
	private float time = 0f;
	//截图
	public GameObject hideUI;
	public GameObject markUI;
	//面板
	private bool panelShowed = false;

	private string _cptrAddr;
	bool captured = false;
	bool saving = false;

	void Awake(){
		time = 0;

		markUI.SetActive (false);
	}

	public void CaptureAndroid(){
		hideUI.SetActive (false);
		markUI.SetActive (true);

		// Update counts this down. At zero Save runs once, because captured is then cleared; the UI
		// is restored once the picture is saved.
		time = timeWait;
		panelShowed = false;

		captured = true;
	}

	void Update(){
		if (time <= 0) {
			if (!captured && !saving) {
				hideUI.SetActive (true);
				markUI.SetActive (false);
			}

			if (!panelShowed){
				panelShowed = true;
			}

			if (captured) {
				StartCoroutine (SaveScreen ());
				captured = false;
			}
		} else {
			time -= Time.deltaTime;
		}
	}

	IEnumerator SaveScreen(){
		saving = true;
		yield return StartCoroutine (ScreenshotManager.Save ("EvtaTo", "EvtaTo", true));
		saving = false;
	}
}
