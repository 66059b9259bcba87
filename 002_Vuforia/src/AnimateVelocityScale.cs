using UnityEngine;

/// <summary>
/// This script simply animates the velocity scale in order to show different behaviours.
/// </summary>
public class AnimateVelocityScale : MonoBehaviour 
{
	public VelocityField2D field;

	private float counter = 0;
	
	void Update () 
	{
		counter += Time.deltaTime;
		// Swings between -10 and 10, reversing the field direction every π seconds.
		field.velocityScale = Mathf.Sin(counter)*10f;
	}
}
