/*
 * Drags the object with the mouse in a plane at its own screen depth. While dragging it clears
 * ShareObject.isRotateObject, which RotateObject checks each Update, and sets it back on release.
 */
using UnityEngine;

/// <summary>
/// Move object.
/// </summary>
[RequireComponent(typeof(MeshCollider))]
public class MoveObject : MonoBehaviour 
{
	private Vector3 screenPoint; 
	private Vector3 screenPointMouse3D;
	private Vector3 pointMouse3D;
	private Vector3 dragePointMouse3D;
	private Vector3 offset;    //鼠标到物体中心点的距离

	void OnMouseDown() 
	{
		//screenPoint把物体从世界坐标转换为屏幕坐标
		screenPoint = Camera.main.WorldToScreenPoint(gameObject.transform.position);    
		//构造一个用于转换的v3
		screenPointMouse3D = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);  
		//转换v3
		pointMouse3D = Camera.main.ScreenToWorldPoint(screenPointMouse3D); 
		//把转换的V3变量传给offset
		offset = pointMouse3D - transform.position;
	} 

	void OnMouseDrag() 
	{  
		ShareObject.isRotateObject = false;
		//构造一个用于转换的v3
		Vector3 drageScreen = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
		//把转换的V3变量传给dragePointMouse3D
		dragePointMouse3D = Camera.main.ScreenToWorldPoint(drageScreen);
		// Subtracting the offset saved in OnMouseDown keeps the grabbed point under the cursor
		// instead of snapping the object's center to it.
		transform.position = dragePointMouse3D - offset;
	} 

	void OnMouseUp () {
		ShareObject.isRotateObject = true;
	}
}
