using UnityEngine;

public class Dragonfly : MonoBehaviour {

	Animator ani;
	
	void Awake()
	{
		ani=gameObject.GetComponent<Animator>();
		
	}

	/// <summary>
	/// Needs a Collider on this object. Every tap fires the Play trigger.
	/// </summary>
	void OnMouseDown () {
		ani.SetTrigger("Play");
	}

	// Update is called once per frame
	void Update () {
	
	}
}
