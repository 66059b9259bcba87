/*
 * Exposes public static wrappers for eight native functions that are linked into the player binary
 * through the "__Internal" import. Each wrapper forwards its argument unchanged.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class InteropCall : MonoBehaviour {

	/// <summary>
	/// Each entry point name must match a native symbol exactly, including the spelling StopRecore.
	/// </summary>
	[DllImport("__Internal")]
	private static extern void _SavePhoto(string readAddr);
	
	[DllImport("__Internal")]
	private static extern void PresentShareView();
	
	[DllImport("__Internal")]
	private static extern void PlayPicSoundWithName(string picName);

	[DllImport("__Internal")]
	private static extern void StopPicSoundWithName(string picNameStop);

	[DllImport("__Internal")]
	private static extern void BeginRecord();

	[DllImport("__Internal")]
	private static extern void StopRecore();

	[DllImport("__Internal")]
	private static extern void TransformCafToMp3WithName(string picName);

	[DllImport("__Internal")]
	private static extern void CallMe();


	/// <summary>
	/// String arguments are marshalled to native strings by P/Invoke. Any wrapper fails at call
	/// time when the player has no native symbol of that name.
	/// </summary>
	public static void Wrap_SavePhoto(string readAddr)
	{
		_SavePhoto (readAddr);
	}

	public static void Wrap_PresentShareView()
	{
		PresentShareView ();
	}

	public static void Wrap_PlayPicSoundWithName(string picname)
	{
		PlayPicSoundWithName (picname);
	}

	public static void Wrap_StopPicSoundWithName(string picNameStop)
	{
		StopPicSoundWithName (picNameStop);
	}

	public static void Wrap_BeginRecord()
	{
		BeginRecord ();
	}

	public static void Wrap_StopRecore()
	{
		StopRecore ();
	}

	public static void Wrap_TransformCafToMp3WithName(string picname)
	{
		TransformCafToMp3WithName (picname);
	}

	public static void Wrap_CallMe()
	{
		CallMe ();
	}
}
