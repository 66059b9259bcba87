/*
 * Moves an image vertically to follow a slider, placing it at the height recorded in Start plus
 * 850 units per slider unit.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActiveSlider : MonoBehaviour {
		public Slider mainSlider;
		public Image  mainImage;
		private float currentPosY;
		private float originalPosY;
		private float imageOffSet;
		private float slideOffset;
		
	// Use this for initialization
	void Start () {

		originalPosY=mainImage.transform.localPosition.y;

	}
	public  void OnSlideEvent()
		{
			// For example, a value of 0.5 puts the image 425 units above its start.
			currentPosY=originalPosY+mainSlider.value*850f;

			// Replacing the whole position also resets local x and z to zero.
			mainImage.transform.localPosition=new Vector3(0f,currentPosY,0f);
		}
}
