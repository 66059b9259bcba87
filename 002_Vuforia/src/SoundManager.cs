using UnityEngine;

/// <summary>
/// Singleton holding four AudioSources, one per channel 0–3, kept across scene loads.
/// </summary>
public class SoundManager : MonoBehaviour
{
	const int TotalChannel = 4; 
	AudioSource[] sources; 
	private static SoundManager _instance; 
	private SoundManager(){}
	void Awake()
	{
		if(_instance == null || _instance == this)
		{   
			_instance = this;
			DontDestroyOnLoad(this);
		}
		else
		{
			// A second SoundManager, such as one in a newly loaded scene, removes its own object.
			if(this != _instance)
				Destroy(this.gameObject);
		}
		if (sources == null)
		{
			sources = new AudioSource[4];
			for (int i = 0; i < sources.Length; i++) 
			{
				sources [i] = (AudioSource)gameObject.AddComponent(typeof(AudioSource));  
			}
		}
	}

	public static SoundManager instance
	{     
		get
		{
			// Falls back to an instance in the scene, then creates one; the created one's Awake
			// builds the sources. A scene instance whose Awake has not run yet builds them here.
			if(_instance == null)
			{   
				_instance = GameObject.FindObjectOfType<SoundManager>();
				if (_instance != null && _instance.sources == null)
					_instance.Awake();
			}
			if (_instance == null)
			{    
				GameObject go = new GameObject();
				_instance = go.AddComponent(typeof(SoundManager)) as SoundManager;
			}
			return _instance;
		}
	}

	//Playing audio clip
	public void PlayMusic(AudioClip ac,int channel, bool loop)
	{	
		// A busy channel is never interrupted and the call is ignored; stop the channel first to
		// replace its clip.
		if (!sources [channel].isPlaying) 
		{   
			sources[channel].clip=ac;
			sources[channel].loop=loop;
			sources[channel].Play();
		}
	}
	public void PlayMusic(string songName,int channel, bool loop)
	{   
		// Clips load from Resources/sounds; channel must be 0–3 or the array index throws.
		AudioClip ac=(AudioClip)Resources.Load("sounds/" + songName);   
		if (!sources [channel].isPlaying) 
		{   
			sources[channel].clip=ac;  
			sources[channel].loop=loop;
			sources[channel].Play();
			Debug.Log ("NoChangeVolume");
		}
	}
	public void PlayMusic(string songName,int channel, bool loop,float volume)
	{
		AudioClip ac=(AudioClip)Resources.Load("sounds/" + songName);
		if (!sources [channel].isPlaying) 
		{
			sources[channel].clip=ac;  
			// This volume stays on the channel for later calls that do not set one.
			sources[channel].volume = volume; 
			sources[channel].loop=loop;  
			sources[channel].Play();

		}
	}

	//Stopping music by audio clip
	public void StopMusicByAudioClip(AudioClip c)
	{
		foreach(AudioSource source in sources)
		{
			// Only channels currently playing clip c are stopped.
			if (source.clip == c && source.isPlaying)
			{
				source.Stop();
			}
		}
	}
	//Stopping music by channel
	public void StopMusicByChannel(int i)
	{
		if (sources != null) 
		{
			sources[i].Stop();
		}
	}
	//Determine if the channel is playing music
	public bool IsPlayingOnChannel(int i)
	{ 
		if (sources[i].isPlaying) 
		{ 
			return true;  
		}    
		return false;
	} 
	//Pausing music by channel
	public void PauseMusicByChannel(int i)
	{
		if (sources != null)
		{
			sources[i].Pause();
		}
	}
	//Replaying music by channel
	public void ReplayMusicByChannel(int i)
	{ 
		if (sources!= null)
		{
			sources[i].Play();   
		}
	}
}
