/*
 * Drives the legacy Animation on this object or a child: stops it, plays appear once and then
 * loops idle, or loops idle when appear is not playing.
 */
using UnityEngine;
using System.Collections;

public class PlayAnimation : MonoBehaviour 
{
	Animation animation;

	void Start () {
	}
	
	public void PauseAnimation()
	{
		animation = GetComponentInChildren<Animation> ();
		animation.Stop ();
	}

	public void PlayAnimationOnce()
	{
		animation = GetComponentInChildren<Animation> ();
		Animator animator = GetComponentInChildren<Animator> ();
		if (animation != null) {
			StartCoroutine("StartCoutine");
		}
	}

	IEnumerator StartCoutine()
	{
		animation.wrapMode = WrapMode.Once;
		animation.Play ("appear");

		yield return new WaitForSeconds(animation ["appear"].clip.length);
			
		animation.wrapMode = WrapMode.Loop;
		animation.Play ("idle");  
	}

	/// <summary>
	/// Uses the animation cached by an earlier PauseAnimation or PlayAnimationOnce; before either
	/// has run, the field is null.
	/// </summary>
	public void PlayIdleAnimation()
	{
		if (!animation.IsPlaying ("appear")) {
			animation.wrapMode = WrapMode.Loop;
			animation.Play ("idle");

		}
	}
}
