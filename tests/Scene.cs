// Test helpers: a fresh engine per test, and the placeholder objects the scripts look up.
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class EngineTest : IDisposable
{
	protected EngineTest()
	{
		Host.Reset();
		ShareObject.trackingName = null;
		ShareObject.trackingLastName = null;
		ShareObject.initModelScale = 0f;
		ShareObject.b_name = "Start";
		ShareObject.ccsc = null;
		ShareObject.showHelp = true;
		ShareObject.isTracking = false;
		ShareObject.mobileType = null;
		ShareObject.isRotateObject = true;
	}

	public void Dispose()
	{
		Host.Reset();
	}

	// A placeholder sound of the given length, registered under sounds/<name>.
	protected static AudioClip Sound(string name, float seconds = 1f)
	{
		AudioClip clip = AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
		Host.Register("sounds/" + name, clip);
		return clip;
	}

	protected static GameObject Child(GameObject parent, string name, string tag = "Untagged")
	{
		GameObject go = new GameObject(name);
		go.tag = tag;
		go.transform.parent = parent == null ? null : parent.transform;
		return go;
	}
}
