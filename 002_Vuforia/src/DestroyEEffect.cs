using UnityEngine;

public class DestroyEEffect : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Destroys this object and its children 10 seconds after it starts.
		Destroy (gameObject, 10f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
