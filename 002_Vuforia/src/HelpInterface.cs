/*
 * Shows a tagged help panel while the shared showHelp flag is set. Closing the panel clears the
 * flag, and the help button reopens the panel only after that.
 */
using UnityEngine;

public class HelpInterface : MonoBehaviour {
	private GameObject helpInterface;







	// Use this for initialization

	void Awake()
	{
		// The panel is looked up in Awake, before Start can hide it, because tag lookups skip
		// inactive objects.
		helpInterface = GameObject.FindGameObjectWithTag ("HelpInterface");
	}
	void Start () {
		helpInterface.SetActive(ShareObject.showHelp);
	}
	
	public void ClickHelpButton () {
		if (ShareObject.showHelp==false) {
			helpInterface.SetActive(true);
		}
	
	}
	public void  CloseHelpInterface(){
		ShareObject.showHelp=false;
		helpInterface.SetActive(ShareObject.showHelp);
	}
}
