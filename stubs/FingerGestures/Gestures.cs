// Stand-in for the FingerGestures plug-in's gesture events, which its recognizers send to
// scripts as OnPinch, OnDrag and OnTap messages. Written from this project's scripts.
using UnityEngine;

public class PinchGesture
{
	public float Delta { get; set; }
}

public class DragGesture
{
	public Vector2 DeltaMove { get; set; }
}

public class TapGesture
{
}
