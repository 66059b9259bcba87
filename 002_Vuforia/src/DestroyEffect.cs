using UnityEngine;

public class DestroyEffect : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Destroys this effect and its children 2 seconds after it starts.
		Destroy (gameObject, 2f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
