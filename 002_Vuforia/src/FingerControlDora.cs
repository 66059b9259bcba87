/*
 * Turns a pinch gesture into a scale change. When the object tagged Container has children, its
 * first child is scaled through MyFingerControl.FingerScaleStayModel using pinchFactorStayModel.
 * Otherwise each Target-tagged object whose ImageTargetBehaviour reports TRACKED is scaled through
 * FingerScale using pinchFactor. Where no MyFingerControl is attached, one is added just for the
 * call and then destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

public class FingerControlDora : MonoBehaviour
{
	public float pinchFactor = 10;
	public float pinchFactorStayModel = 0.1f;
	public float dragFactor = 10;

	void OnPinch(PinchGesture gesture)
	{
		GameObject container = GameObject.FindGameObjectWithTag ("Container");

		// An object tagged Container must exist, since its transform is read without a null check.
		if (container.transform.childCount != 0) {
			if (container.GetComponent<MyFingerControl> () != null) {
				MyFingerControl fingerScript = container.GetComponent<MyFingerControl> ();
				fingerScript.FingerScaleStayModel (gesture.Delta * pinchFactorStayModel);

			} else {
				// Destroy takes effect at the end of the frame, so the temporary component can
				// still run the scale call first.
				MyFingerControl fingerScript = container.AddComponent<MyFingerControl> ();
				fingerScript.FingerScaleStayModel (gesture.Delta * pinchFactorStayModel);
				Destroy (fingerScript);
			}
				
		} else {
			
			GameObject[] targetList = GameObject.FindGameObjectsWithTag ("Target");
			foreach (var target in targetList) {

				Vuforia.ImageTargetBehaviour tb = target.GetComponent<Vuforia.ImageTargetBehaviour> ();
				if (tb != null) {
					if (tb.CurrentStatus == Vuforia.TrackableBehaviour.Status.TRACKED) {

						if (target.GetComponent<MyFingerControl> () != null) {
							target.GetComponent<MyFingerControl> ().FingerScale (gesture.Delta * pinchFactor);
						} else {
							MyFingerControl fingerScript = target.AddComponent<MyFingerControl> ();
							fingerScript.FingerScale (gesture.Delta * pinchFactor);
							Destroy (fingerScript);

						}
					}
				} else {
					Debug.Log ("can't found ImageTargetBehaviour in this target");
				}
			}
		}
	}
}
