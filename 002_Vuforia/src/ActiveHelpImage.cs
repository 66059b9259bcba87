/*
 * Keeps a slider in step with an image that moves vertically: each slide event sets the slider to
 * the image's offset from the height recorded in Start, divided by 850.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActiveHelpImage : MonoBehaviour {
	public Slider mainSlider;
	public Image mainImage;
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
		currentPosY=mainImage.transform.localPosition.y;

		imageOffSet=currentPosY-originalPosY;

		// For example, an image raised 425 units above its start gives a slider value of 0.5.
		mainSlider.value=(imageOffSet)/850f;
	}
}
