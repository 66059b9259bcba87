/*
 * Drives a hold-to-record button. Pressing it starts a recording on the current Android activity,
 * named after the tracked card, and starts a 60-second on-screen countdown. Releasing the button,
 * or the countdown reaching zero, stops the recording. Every stop goes through StopRecordStation,
 * which zeroes the shared counter and then has the MadeVioceControl and ShowAndHidenVoice
 * components found in Start update the UI.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class BtnLongPress : MonoBehaviour, IPointerDownHandler,IEventSystemHandler, IPointerUpHandler,IPointerExitHandler
{
	/// <summary>
	/// Seconds left in the current recording. It is 60 on press and 0 once stopped, and OnPointerUp
	/// reads it to tell a short tap from a longer hold.
	/// </summary>
	private int numberOfTime;
	public Text numberText;
	public Image imgVoice;
	public Image imgOptions;

	private MadeVioceControl madeVioce;
	private ShowAndHidenVoice showAndHidenVoice;
	AndroidJavaObject jo;

	[SerializeField]
	private UnityEvent m_OnLongpress = new UnityEvent();


	void Start()
	{
		//找物体
		madeVioce=GameObject.FindGameObjectWithTag("BtnScript").GetComponent<MadeVioceControl>(); 	
		// Both components must sit on the object tagged BtnScript, because StopRecordStation calls
		// into them.
		showAndHidenVoice=GameObject.FindGameObjectWithTag("BtnScript").GetComponent<ShowAndHidenVoice>(); 	
	}

	//按下开始录音
	public void OnPointerDown(PointerEventData eventData)
	{
		Debug.Log("Down-开始录音");
		numberOfTime=60;
		if (ShareObject.ccsc != null) ShareObject.ccsc.StopCurrentCardStartMusic();
		imgVoice.gameObject.SetActive(true);
		// The coroutine is started by name so that StopCoroutine("waitForOneSecond") in
		// StopRecordStation can end it.
		StartCoroutine("waitForOneSecond");
		using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using(jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
		{
				// Recording itself is done by a method on the current Android activity, keyed by
				// the tracked card's name.
				jo.Call("BeginRecordWithName",ShareObject.trackingLastName);
		}
	}

	//每经过1秒倒计时，到60秒停止录音
	public IEnumerator waitForOneSecond()
	{
		Debug.Log("watForonsecond"+numberOfTime);
		while(numberOfTime>0)
		{
			// The decrement comes before the wait, so the text shows 59 right after the press. The
			// 60th pass reaches 0 and stops the recording about 59 seconds in.
			numberOfTime--;
			numberText.text=numberOfTime.ToString();
			if(numberOfTime<=0){
				StopRecordStation();
			}
			Debug.Log("num="+numberOfTime);
			yield return new WaitForSeconds(1);
		}
	}
	
	//抬起停止录音
	public void OnPointerUp(PointerEventData eventData)
	{
		// A release within about the first second (counter still 60 or 59) delays the stop by one
		// second, so a very short tap still produces a recording of at least that length. At zero
		// the countdown has already stopped it.
		if(numberOfTime>=59)
		{
			Invoke("StopRecordStation",1);
		}
		else if(numberOfTime>0)
		{
			StopRecordStation();
		}
	}

	private void StopRecordStation(){
		Debug.Log("UP-停止录音");
		imgVoice.gameObject.SetActive(false);
		imgOptions.gameObject.SetActive(true);
		StopCoroutine("waitForOneSecond");
		// Zeroing ends the countdown loop and makes a later OnPointerUp do nothing, since both of
		// its branches need a positive count.
		numberOfTime=0;
		using(AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using(jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
		{
			jo.Call("StopRecord");
		}
		madeVioce.HideVoiceText ();
		showAndHidenVoice.ShowImgTogbar ();
	}

	public void OnPointerExit(PointerEventData eventData){
	}
}
