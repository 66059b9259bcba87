/*
 * Button handler that opens the native share view through InteropCall.Wrap_PresentShareView.
 */
using UnityEngine;

public class SharePlatform : MonoBehaviour
{
	public void ClickShareButton()
	{
		InteropCall.Wrap_PresentShareView ();
	}
}
