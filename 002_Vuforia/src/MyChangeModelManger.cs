/*
 * Rotates the first child about its own y axis and scales it uniformly within fixed bounds.
 */
using UnityEngine;

public class MyChangeModelManger : MonoBehaviour 
{
	void Start () {
		
	}
	
	void Update () {
		
	}

	public void FingerRotate(float angleDelta)
	{	 
		transform.GetChild(0).Rotate(new Vector3(0, angleDelta, 0));
	}

	public void FingerScale(float scaleDalta)
	{
		float size = transform.GetChild (0).localScale.x;
		size += scaleDalta;
		// Clamps to 0.5–1.5, so a size of 1.4 with a delta of 0.3 becomes 1.5.
		if (size <= 0.5f)
			size = 0.5f;
		
		if (size >= 1.5f)
			size = 1.5f;
		transform.GetChild(0).localScale = new Vector3 (size, size, size);
	}
}
