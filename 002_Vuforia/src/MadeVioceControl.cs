/*
 * Shows the voice prompt for the tracked card, with its Chinese name looked up in RecordWithName,
 * and enables the voice button. The prompt hides itself after two seconds. Saving or discarding
 * stores a 1 or 0 flag in PlayerPrefs under the card's name.
 */
using UnityEngine;
using UnityEngine.UI;

public class MadeVioceControl : MonoBehaviour {
	public Image VoiceText;
	public Button btnVoice;
	public Image imgOptions;
	public Text ScanLastNameText;
	/// <summary>
	/// True while no delayed hide is pending, so repeated ShowVoiceText calls schedule only one
	/// hideText.
	/// </summary>
	bool isHiden=true;

	public void ShowVoiceText(){
		VoiceText.gameObject.SetActive(true);
		btnVoice.interactable=true;
		ScanLastNameText.text = RecordWithName._instance.GetChineseNameWithEnglishName (ShareObject.trackingLastName);

		if (isHiden == true) {
			Invoke ("hideText",2);
			isHiden=false;
		}
	}

	//延时隐藏语音生成温馨提示框
	private void hideText(){
		VoiceText.gameObject.SetActive (false);
		isHiden=true;
	}

	//扫描不同名片时隐藏
	public void HideVoiceText(){
		// Cancels any pending delayed hide so it cannot fire later against a prompt shown again.
		CancelInvoke ("hideText");
		VoiceText.gameObject.SetActive(false);
		btnVoice.interactable =false;
		isHiden=true;
	}

	//标记保存当前名片的录音
	public void TransformCafToMp3NoticeToiPhone(){
		Debug.Log("TransformCafToMp3NoticeToiPhone-lastName="+ShareObject.trackingLastName);
		PlayerPrefs.SetInt(ShareObject.trackingLastName,1);
		imgOptions.gameObject.SetActive(false);
	}

	//取消保存录音
	public void NotSaveVoice(){
		PlayerPrefs.SetInt(ShareObject.trackingLastName,0);
		imgOptions.gameObject.SetActive(false);
	}
}
