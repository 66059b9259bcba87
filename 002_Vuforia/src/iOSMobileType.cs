/*
 * Stores a device type string passed in from outside, which iOSBridge reads in its Awake.
 */
using UnityEngine;

public class iOSMobileType : MonoBehaviour {

	//获取xcode移动设备号
	public void GetMobileFromXcode(string mobileTypeIos){
		ShareObject.mobileType = mobileTypeIos;
		Debug.Log ("iOSBridge-mobileNma=:"+ShareObject.mobileType);
	}
}
