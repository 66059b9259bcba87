/*
 * Button handlers that open fixed web addresses through Application.OpenURL, plus one that calls
 * InteropCall.Wrap_CallMe.
 */
using UnityEngine;

public class OpenAndroidWeb : MonoBehaviour 
{
	public void OpenWebGuangwang()
	{
		Application.OpenURL ("http://www.brand-home.example/");
	}

	public void OpenWebTaobao()
	{
		Application.OpenURL ("https://shop.example/shop/view_shop.htm");
	}

	public void OpenWebFmi()
	{
		Application.OpenURL ("http://www.partner-cloud.example/dream");
	}

	public void CallMe()
	{
		InteropCall.Wrap_CallMe ();
	}
}
