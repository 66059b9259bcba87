/*
 * BianPaoEffect finds the object tagged BianPao and spawns the Explosion prefab at its position,
 * with unit scale and parented under it. It then restarts sound channel 2 with the BianPao clip.
 */
using UnityEngine;

public class PaoEffect : MonoBehaviour {

	private GameObject pao;
	private GameObject effect;


	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void BianPaoEffect()
	{
		pao=GameObject.FindGameObjectWithTag("BianPao");
		// ShowEffectWithName parents the effect under pao, so pao must be set before this call.
		ShowEffectWithName("Effects/Explosion",1f,1f,1f,pao.transform.position);
		if(SoundManager.instance.IsPlayingOnChannel(2))
		{
			SoundManager.instance.StopMusicByChannel(2);
		}
		SoundManager.instance.PlayMusic("BianPao",2,false,1f);
	}

	private void ShowEffectWithName(string name,float x,float y,float z,Vector3 position)
	{
		effect=Instantiate(Resources.Load (name,typeof(GameObject)))as GameObject;
		effect.transform.position=position;
		effect.transform.localScale=new Vector3(x,y,z);
		// Setting the parent after the scale keeps the effect's world scale at 1 rather than
		// inheriting pao's scale.
		effect.transform.parent=pao.transform;
	}

}
