using UnityEngine;

/// <summary>
/// this script rotates the tree to always look at the camera
/// </summary>
[ExecuteInEditMode]
public class TreeLookAt : MonoBehaviour 
{
	void Update () 
	{
		// ExecuteInEditMode makes it face the camera in the editor too; Camera.main must exist.
		transform.LookAt(Camera.main.transform, Vector3.up);
	}
}
