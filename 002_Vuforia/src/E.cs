/*
 * Handles taps on the model: it fires the animator's O trigger and restarts sound channel 2 with
 * the E clip. EPaticalEffect spawns a Tutu4_E prefab at an anchor that it chooses from this
 * object's tag.
 */
using UnityEngine;

public class E : MonoBehaviour {
	Animator ani;
	
	private GameObject ePatical1;
	private GameObject ePatical2;
	private GameObject eEffect1;
	private GameObject eEffect2;



	void OnMouseDown () {
		ani.SetTrigger("O");
		// Channel 2 is stopped first, so the new clip always starts on a cleared channel.
		if(SoundManager.instance.IsPlayingOnChannel(2))
		{
			SoundManager.instance.StopMusicByChannel(2);
		}
		SoundManager.instance.PlayMusic("E",2,false,1f);
	}
	
	void Awake()
	{
		ani=gameObject.GetComponent<Animator>();
		
	}

	public void EPaticalEffect()
	{
		// An object tagged E2 uses the EPartical2 anchor, and one tagged E1 uses the EPartical1
		// anchor. Any other tag spawns nothing.
		if(gameObject.tag=="E2")
		{
			ePatical2=GameObject.FindGameObjectWithTag("EPartical2");
			eEffect2=Instantiate(Resources.Load ("Effects/Tutu4_E",typeof(GameObject)))as GameObject;
			eEffect2.transform.position=ePatical2.transform.position;
			// The effect has no parent yet, so these local values are also world values. Parenting
			// afterwards keeps the world transform, which leaves the effect with identity rotation
			// and unit scale.
			eEffect2.transform.localEulerAngles=new Vector3(0f,0f,0f);
			eEffect2.transform.localScale=new Vector3(1f,1f,1f);
			eEffect2.transform.parent=ePatical2.transform;
		}else if(gameObject.tag=="E1")
		{
			ePatical1=GameObject.FindGameObjectWithTag("EPartical1");
			eEffect1=Instantiate(Resources.Load ("Effects/Tutu4_E",typeof(GameObject)))as GameObject;
			eEffect1.transform.position=ePatical1.transform.position;
			eEffect1.transform.localEulerAngles=new Vector3(0f,0f,0f);
			eEffect1.transform.localScale=new Vector3(1f,1f,1f);
			eEffect1.transform.parent=ePatical1.transform;
		}
	}

	// Update is called once per frame
	void Update () {
		
	}
}
