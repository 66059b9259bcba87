/*
 * A tap fires the animator's Play trigger. For an object tagged Niu or Yang, it also restarts
 * sound channel 2 with the matching clip; other tags only animate. OnMouseDown needs a collider on
 * this object.
 */
using UnityEngine;

public class XiaoHai : MonoBehaviour {
	Animator ani;
	
	void Awake()
	{
		ani=gameObject.GetComponent<Animator>();
		
	}
	void OnMouseDown () {
		ani.SetTrigger("Play");
		if(gameObject.tag=="Niu")
		{
			if(SoundManager.instance.IsPlayingOnChannel(2))
			{
				SoundManager.instance.StopMusicByChannel(2);
			}
			SoundManager.instance.PlayMusic("Niu",2,false,1f);
		}else if(gameObject.tag=="Yang")
		{
			if(SoundManager.instance.IsPlayingOnChannel(2))
			{
				SoundManager.instance.StopMusicByChannel(2);
			}
			SoundManager.instance.PlayMusic("Yang",2,false,1f);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
