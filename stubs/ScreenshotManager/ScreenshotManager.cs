// Stand-in for the ScreenshotManager plug-in that saves the screen to the phone's photo gallery:
// there is no screen or gallery here, so each save is recorded by name and album.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenshotManager : MonoBehaviour
{
	public static readonly List<string> saved = new List<string>();

	public static IEnumerator Save(string fileName, string albumName, bool callback)
	{
		// The real plug-in waits for the frame to be drawn before it reads the screen.
		yield return null;
		saved.Add(albumName + "/" + fileName);
		Debug.Log("Screenshot saved: " + albumName + "/" + fileName);
	}
}
