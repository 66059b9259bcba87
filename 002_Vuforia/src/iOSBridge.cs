/*
 * Once Vuforia has initialised, restarts the camera in a video mode chosen from
 * ShareObject.mobileType. For the "6sp" type no callback is registered, so the camera keeps its
 * existing mode.
 */
using UnityEngine;
using Vuforia;
using UnityEngine.SceneManagement;


public class iOSBridge : MonoBehaviour {

	void Awake () {
		if (ShareObject.mobileType != "6sp") {
			VuforiaBehaviour vuforia = FindObjectOfType<VuforiaBehaviour>();
			vuforia.RegisterVuforiaInitializedCallback( SetCameraDeviceMode);
			Debug.Log("iOSBridge-Awake");
		}
	}

	void SetCameraDeviceMode(){
		Debug.Log ("iOSBridge-SetCameDeviceMode");
		// The camera is stopped and deinitialised before Init and SelectVideoMode, and started
		// again only after the mode is set.
		CameraDevice.Instance.Stop ();
		CameraDevice.Instance.Deinit ();
		CameraDevice.Instance.Init (CameraDevice.CameraDirection.CAMERA_DEFAULT);
		if (ShareObject.mobileType == "6s") {
			Debug.Log("iOSBridge-default");
			CameraDevice.Instance.SelectVideoMode(CameraDevice.CameraDeviceMode.MODE_DEFAULT);
		}
		else if(ShareObject.mobileType == "ceshi"){
			Debug.Log ("iOSBridge-quality");
			CameraDevice.Instance.SelectVideoMode (CameraDevice.CameraDeviceMode.MODE_OPTIMIZE_QUALITY);
		}
		else{
			Debug.Log("iOSBridge-speed");
			CameraDevice.Instance.SelectVideoMode (CameraDevice.CameraDeviceMode.MODE_OPTIMIZE_SPEED);
		}
		CameraDevice.Instance.Start ();
		Debug.Log ("iOSBridge-mode:"+VuforiaBehaviour.Instance.CameraDeviceMode);
	}

}
