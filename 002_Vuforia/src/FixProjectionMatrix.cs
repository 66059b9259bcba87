using UnityEngine;
using Vuforia;

/// <summary>
/// Fixes the projection matrix rounding errors that sometimes occur in Vuforia caused by precision
/// inaccuracies when converting from float to double values.
/// </summary>
public class FixProjectionMatrix : MonoBehaviour, IVideoBackgroundEventHandler
{
	private Camera[] mCameras = null;

	void Start()
	{
		// The camera list is taken once at Start, so cameras added later are not corrected.
		mCameras = VuforiaBehaviour.Instance.GetComponentsInChildren<Camera>() as Camera[];
		VuforiaBehaviour.Instance.RegisterVideoBgEventHandler(this);
	}

	void Update () 
	{
	}

	// @see IVideoBackgroundEventHandler
	public void OnVideoBackgroundConfigChanged()
	{
		foreach (Camera cam in mCameras)
		{
			Matrix4x4 m = cam.projectionMatrix;
			for (int i = 0; i < 16; ++i)
			{
				// Entries below 1e-6 in magnitude are treated as rounding noise and set to exactly
				// zero; the negative ones are cleared too, because the absolute value is tested.
				if (System.Math.Abs(m[i]) < 1e-6f)
				{
					m[i] = 0;
				}
			}
			cam.projectionMatrix = m;
		}
	}
}
