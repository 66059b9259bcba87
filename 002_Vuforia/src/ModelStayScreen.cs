/*
 * Plays the dub sound, then loads a prefab from Resources at Model/ plus trackingName and
 * instantiates it under the object named container. The model gets a fixed scale, rotation and
 * position. If it has an Animation, its idle clip loops. When no MySoundController is attached, a
 * temporary one is added for the sound and then destroyed.
 */
using UnityEngine;
using Vuforia;

public class ModelStayScreen : MonoBehaviour 
{
	GameObject currentModel;
	private float newScale;
	private float newRotateX;
	private float newRotateY;
	private float newRotateZ;
	private float newPositionX;
	private float newPositionY;
	private float newPositionZ;

	public void StayModel(string trackingName,GameObject container)
	{
		
		if (gameObject.GetComponent<MySoundController> () != null) {
			MySoundController my = gameObject.GetComponent<MySoundController> ();
			my.PlayMonkeyComeSound ();
		} else {
			MySoundController my = gameObject.AddComponent<MySoundController> ();
			my.PlayMonkeyComeSound ();
			Destroy (my);
		}

		currentModel = Instantiate (Resources.Load ("Model/" + trackingName))as GameObject ;
		container = GameObject.Find ("container");
		currentModel.transform.parent = container.transform;
		currentModel.transform.localScale = new Vector3 (200, 200, 200);
		currentModel.transform.Rotate (new Vector3 (-90, 180, 0));
        
		currentModel.transform.position = new Vector3 (200, -100, 0);

		Animation animation = currentModel.GetComponent<Animation> ();
		if (animation != null) {
			animation.wrapMode = WrapMode.Loop;
			animation.Play ("idle");
		}
	}
}
