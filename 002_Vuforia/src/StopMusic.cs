/*
 * Stops whichever of SoundManager's four channels are playing; the IsPlayingOnChannel checks only
 * skip Stop calls on idle channels.
 */
using UnityEngine;

public class StopMusic : MonoBehaviour
{
	public void StopAllSound()
	{
		if (SoundManager.instance.IsPlayingOnChannel (0)) 
		{
			SoundManager.instance.StopMusicByChannel (0);
		}
		if (SoundManager.instance.IsPlayingOnChannel (1)) 
		{
			SoundManager.instance.StopMusicByChannel (1);
		}
		if (SoundManager.instance.IsPlayingOnChannel (2)) 
		{
			SoundManager.instance.StopMusicByChannel (2);
		}
		if (SoundManager.instance.IsPlayingOnChannel (3)) 
		{
			SoundManager.instance.StopMusicByChannel (3);
		}
	}
}
