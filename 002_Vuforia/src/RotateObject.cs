/*
 * While ShareObject.isRotateObject is true and the left button is held with the cursor ray hitting
 * any collider, turns cube and the container's first child about their own up axis. Each turns by
 * ten degrees per unit of horizontal mouse movement, with the sign reversed.
 */
using UnityEngine;

public class RotateObject : MonoBehaviour {
	public Transform cube;
	private RaycastHit hit;

	private GameObject container;
	bool isRotateObject;
    
	void Start () {
		container = GameObject.FindGameObjectWithTag ("Container");
	}
	
	void Update () {
		
		if (ShareObject.isRotateObject) {
			PlayRotateObject ();
		}
	}

	void PlayRotateObject(){
		if (Input.GetMouseButton (0)) {
			if (Physics.Raycast (Camera.main.ScreenPointToRay (Input.mousePosition), out hit)) {
				float val = -Input.GetAxis ("Mouse X");
				float value = 10;
				cube.transform.rotation *= Quaternion.AngleAxis (val * value, Vector3.up);

				if(container.transform.childCount !=0)
					container.transform.GetChild(0).transform.rotation *= Quaternion.AngleAxis (val * value, Vector3.up);
			}	
		} 	
	}
}
