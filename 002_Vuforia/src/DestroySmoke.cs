using UnityEngine;

public class DestroySmoke : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Destroys this smoke and its children 3 seconds after it starts.
		Destroy (gameObject, 3f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
