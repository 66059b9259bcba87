/*
 * Scales the first child uniformly by adding an offset to its x scale and clamping the result.
 * FingerScale uses fixed bounds of 25–100. FingerScaleStayModel bounds the scale to half and one
 * and a half times ShareObject.initModelScale, which must be set before use.
 */
using UnityEngine;
using Vuforia;

public class MyFingerControl : MonoBehaviour 
{
	private float newScale;
	private float minScale;
	private float maxScale;

	Animation animation
	{
		get{
			return GetComponentInChildren<Animation> () ;
		}
	}

	public void FingerScale(float scaleOffset)
	{
		newScale = transform.GetChild(0).transform.localScale.x;
		minScale = 25;
		maxScale = 100;

		newScale += scaleOffset;

		if (newScale <= minScale)
			newScale = minScale;
		
		if (newScale >= maxScale)
			newScale = maxScale;

		transform.GetChild(0).localScale = new Vector3 (newScale, newScale, newScale);
	}

	public void FingerScaleStayModel(float scaleOffset)
	{
		if (transform.childCount != 0) {
			Transform childModel = transform.GetChild (0);  
			float size = childModel.transform.localScale.x;
			// With an initModelScale of 200 the range is 100–300, so a child at 290 pinched by +20
			// stops at 300.
			minScale = ShareObject.initModelScale * 0.5f;
			maxScale = ShareObject.initModelScale * 1.5f;

			size += scaleOffset;

			if (size <= minScale)
				size = minScale;

			if (size >= maxScale)
				size = maxScale;

			childModel.transform.localScale = new Vector3 (size, size, size);
		}
	}
}
