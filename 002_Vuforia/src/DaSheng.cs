/*
 * Fires the animator's Start trigger on request. SmokeEffect spawns the SmokeEffect prefab from
 * Resources at the effect anchor's position and parents it under that anchor.
 */
using UnityEngine;

public class DaSheng : MonoBehaviour {

	private GameObject smoke;
	public GameObject effect;
	Animator ani;

	void Awake()
	{
		ani=gameObject.GetComponent<Animator>();
	}

	public void DaShengApear () {
		ani.SetTrigger ("Start");
	}

	public void SmokeEffect()
	{
		smoke=Instantiate(Resources.Load ("Effects/SmokeEffect",typeof(GameObject)))as GameObject;
		smoke.transform.position=effect.transform.position;
		smoke.transform.parent=effect.transform;
	} 

	// Update is called once per frame
	void Update () {

	
	}

}
