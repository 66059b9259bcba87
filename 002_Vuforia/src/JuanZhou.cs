using UnityEngine;

public class JuanZhou : MonoBehaviour {
	Animator ani;

	public void FoundJuan()
	{
		// Plays the found animation. Taps fire Tap instead.
		ani.SetTrigger ("Start");
	}

	void OnMouseDown()
	{
		ani.SetTrigger ("Tap");
	}

	void Awake()
	{
		ani=gameObject.GetComponent<Animator>();

	}

	// Update is called once per frame
	void Update () {
	
	}
}
