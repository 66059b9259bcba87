/*
 * Static fields shared across scripts. MoveObject clears isRotateObject during drags and
 * RotateObject reads it, while initModelScale sets the stay-model pinch bounds in MyFingerControl.
 */
using UnityEngine;

public class ShareObject : MonoBehaviour
{
    public static string trackingName;
    public static float initModelScale;

    public static string b_name = "Start";
   
    public static string trackingLastName;
    public static ColoringCardSoundControl ccsc;

    public static bool showHelp = true; 

    public static bool isTracking;

    public static string mobileType;

    public static bool isRotateObject = true;
    public static bool isOutOfBounts;
}
