/*
 * Turns touch gestures into model changes and tap sounds. A pinch scales the Container's model if
 * it holds one; otherwise it scales every tracked image target. A drag rotates tracked targets. A
 * tap that lands on no UI element plays the tracked animal's sound. When the helper component
 * needed for a change is missing, it is added, used once, and then destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

using UnityEngine.EventSystems;
using Vuforia;
public class FingerBridge : MonoBehaviour {
	
	public float pinchFactor = 10f;
	public float pinchFactorStayModel = 0.1f;
	public float dragFactor = 10f;
	/// <summary>
	/// Pinch multiplier for tracked targets: a pinch delta of 2 gives a scale step of 0.012, while
	/// the container path with pinchFactorStayModel gives 0.2.
	/// </summary>
	private float myPinchNum = 0.006f;
	
	/// <summary>
	/// Shared buffer for UI raycast hits, cleared before each query.
	/// </summary>
	static private List<RaycastResult> tempRaycastResults = new List<RaycastResult>();
	void OnPinch(PinchGesture gesture)
	{
		GameObject container = GameObject.FindGameObjectWithTag ("Container");
		// A model in the container takes priority; image targets are scaled only when the
		// container is empty.
		if(container.transform.childCount!=0){
			if(container.GetComponent<MyFingerControl>()!=null){
				MyFingerControl matchController = container.GetComponent<MyFingerControl>();
				matchController.FingerScaleStayModel(gesture.Delta * pinchFactorStayModel);
			}else{
				MyFingerControl matchController = container.AddComponent<MyFingerControl>();
				matchController.FingerScaleStayModel(gesture.Delta * pinchFactorStayModel);
				Destroy(matchController);
			}
		}else{
			GameObject[] g =GameObject.FindGameObjectsWithTag ("Target");
			
			foreach (GameObject mg in g){
				ImageTargetBehaviour c2 = mg.GetComponent<ImageTargetBehaviour>();
				if (c2!= null){
					// Only targets that are currently tracked are scaled.
					if(c2.CurrentStatus == ImageTargetBehaviour.Status.TRACKED){
						//父类实例冗余，要释放内存;
						if(mg.GetComponent<MyChangeModelManger>()!=null){
							MyChangeModelManger matchController = mg.GetComponent<MyChangeModelManger>();
							matchController.FingerScale(gesture.Delta * myPinchNum);
						}else{
							MyChangeModelManger matchController = mg.AddComponent<MyChangeModelManger>();
							matchController.FingerScale(gesture.Delta * myPinchNum);
							Destroy(matchController);
						}
						
					}
				}else{
					Debug.Log("can't found ImageTargetBehaviour in this target");
				}
			}
		}
	}
	
	void OnDrag(DragGesture dg){
		Debug.Log ("OnDrag");
		GameObject[] g =GameObject.FindGameObjectsWithTag ("Target");
		foreach (GameObject mg in g){
			// Every Target-tagged object must have an ImageTargetBehaviour here, because this line
			// checks for no null.
			if(mg.GetComponent<ImageTargetBehaviour>().CurrentStatus== TrackableBehaviour.Status.TRACKED){
				//父类实例冗余，要释放内存;
				if(mg.GetComponent<MyChangeModelManger>()!=null){
					MyChangeModelManger matchController = mg.GetComponent<MyChangeModelManger>();
					// Horizontal drag maps to rotation with its sign flipped: a drag of 3 pixels
					// to the right gives -30 at the default factor.
					matchController.FingerRotate(-dg.DeltaMove.x * dragFactor);
				}else{
					//生成这个gameObject的实例
					MyChangeModelManger matchController = mg.AddComponent<MyChangeModelManger>();
					matchController.FingerRotate(-dg.DeltaMove.x * dragFactor);
					Destroy(matchController);
				}
			}
		}
	}
	
	void OnTap(TapGesture tap)
	{
		// Taps that land on UI are ignored, so buttons do not also trigger the animal sound.
		if(!PointIsOverUI(Input.mousePosition.x,Input.mousePosition.y)){
			Debug.Log ("没有点击UI");
			// The sound plays only while a target is tracked and channel 1 is idle, so repeated
			// taps do not restart it.
			if(ShareObject.isTracking&&!SoundManager.instance.IsPlayingOnChannel(1)){
				SoundManager.instance.PlayMusic("Animals/"+ShareObject.trackingName,1,false);
			}
		}else{
			Debug.Log ("点击UI");
		}
	}
	
	public bool PointIsOverUI(float x, float y)
	{
		print ("touchOver");
		PointerEventData a = new PointerEventData (EventSystem.current);
		
		a.position = new Vector2 (x, y);
		// RaycastAll fills the shared list; any hit counts as being over the UI.
		tempRaycastResults.Clear();
		EventSystem.current.RaycastAll(a, tempRaycastResults);
		return tempRaycastResults.Count > 0;
	}
}
