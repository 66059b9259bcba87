using UnityEngine;
using Vuforia;
/// <summary>
/// Focus is set from the Vuforia started callback, not in Start, and set again on every resume.
/// </summary>
public class AndroidAutoFocus : MonoBehaviour {

	// Use this for initialization
	void Start () {

		VuforiaBehaviour.Instance.RegisterVuforiaStartedCallback(OnVuforiaStarted);

		
		VuforiaBehaviour.Instance.RegisterOnPauseCallback(OnPaused);

	}
	
	/// <summary>

	/// Called when Vuforia is started

	/// </summary>

	private void OnVuforiaStarted()

	{

		// Try enabling continuous autofocus

        CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);

	}
	
	/// <summary>

	/// Called when app is paused / resumed

	/// </summary>

	private void OnPaused(bool paused)

	{

		// Only resuming reapplies continuous autofocus; pausing does nothing.
		if (!paused) // resumed

		{

			// Set again autofocus mode when app is resumed

            CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);

		}

	}
}
