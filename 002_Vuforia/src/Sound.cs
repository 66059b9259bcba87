/*
 * Components that route sounds through SoundManager's channels. Background and loading music loop
 * on channel 1, and button and scroll sounds use channel 0. Dub tracks play on channel 2, with
 * looping effects on channel 3.
 */
using UnityEngine;

public class BackgroundSound : MonoBehaviour 
{
	void Awake () 
	{
		SoundManager.instance.PlayMusic ("BackgroundMusic", 1, true);
	}
}

public class ButtonSoundController : MonoBehaviour
{
	public void PlayButtonMusic()
	{
		// PlayMusic does nothing while a channel is busy, so stopping first lets each click
		// restart its sound.
		SoundManager.instance.StopMusicByChannel (0);
		SoundManager.instance.PlayMusic ("button1", 0, false);  
	}
	public void PlayScrollMusic()
	{
		if (!SoundManager.instance.IsPlayingOnChannel (0)) 
		{
			SoundManager.instance.PlayMusic ("scroll",0,false);
		}
	}
}

public class LoadingSound : MonoBehaviour 
{
	void Start()
	{
		SoundManager.instance.PlayMusic ("LoadingMusic",1, true);
	}
}

public class MySoundController : MonoBehaviour
{
	public void PlayEffectMusic(int i)
	{
		StopMusic ();
		SoundManager.instance.PlayMusic ("Dub/track" + i, 2, false);  
		SoundManager.instance.PlayMusic ("Effect/E" + i, 3, true);  
	}

	public void PlayMonkeyComeSound()
	{
		StopMusic ();
		SoundManager.instance.PlayMusic ("Dub/Dub0", 2, false);
	}

	public void StopMusic()
	{
		SoundManager.instance.StopMusicByChannel (0);
		SoundManager.instance.StopMusicByChannel (1);
		SoundManager.instance.StopMusicByChannel (2);
		SoundManager.instance.StopMusicByChannel (3);
	}
}
