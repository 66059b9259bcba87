/*
 * Switches five tagged action effects and an appear-screen object so that only one of them is
 * visible at a time. Start looks up all six by tag, hides the five actions and shows the appear
 * screen. FindParticalTag repeats that lookup and reset, and ShowPartical repeats the reset alone.
 * ShowParticalByAction picks which single object is active, and HiddenPartical hides all six.
 * Every method except HiddenPartical needs all six fields set, or its SetActive calls throw.
 */
using UnityEngine;

public class ControlStayModelParticle : MonoBehaviour {

	private string currentState;
	private string lastState;
	private GameObject action1;
	private GameObject action2;
	private GameObject action3;
	private GameObject action4;
	private GameObject action5;
	private GameObject appearScreen;

	// Use this for initialization
	void Start () {
		// Tag lookups only find active objects, so all six tagged objects must be active when
		// Start runs; a missing one leaves its field null, and the SetActive calls below throw.
		action1 = GameObject.FindGameObjectWithTag ("partical1");
		action2 = GameObject.FindGameObjectWithTag ("partical2");
		action3 = GameObject.FindGameObjectWithTag ("partical3");
		action4 = GameObject.FindGameObjectWithTag ("partical4");
		action5 = GameObject.FindGameObjectWithTag ("partical5");
		appearScreen = GameObject.FindGameObjectWithTag ("particalAppearScreen");
		
		// Start state: every action effect is hidden and only the appear screen is shown.
		action1.SetActive (false);
		action2.SetActive (false);
		action3.SetActive (false);
		action4.SetActive (false);
		action5.SetActive (false);
		appearScreen.SetActive (true);
	}
	
	// Update is called once per frame
	void Update () {
	}
	/// <summary>
	/// Repeats Start's lookup and reset. Because the lookup skips inactive objects, actions this
	/// script has already hidden are not found again.
	/// </summary>
	public void FindParticalTag()
	{
		action1 = GameObject.FindGameObjectWithTag ("partical1");
		action2 = GameObject.FindGameObjectWithTag ("partical2");
		action3 = GameObject.FindGameObjectWithTag ("partical3");
		action4 = GameObject.FindGameObjectWithTag ("partical4");
		action5 = GameObject.FindGameObjectWithTag ("partical5");
		appearScreen = GameObject.FindGameObjectWithTag ("particalAppearScreen");
		
		action1.SetActive (false);
		action2.SetActive (false);
		action3.SetActive (false);
		action4.SetActive (false);
		action5.SetActive (false);
		appearScreen.SetActive (true);
	}
	/// <summary>
	/// Same reset as the end of Start, but without a lookup, so it relies on fields set earlier.
	/// </summary>
	public void ShowPartical()
	{
		action1.SetActive (false);
		action2.SetActive (false);
		action3.SetActive (false);
		action4.SetActive (false);
		action5.SetActive (false);
		appearScreen.SetActive (true);
	}
	/// <summary>
	/// Hides all six objects, including the appear screen. Unlike the other methods, it skips
	/// fields that were never found.
	/// </summary>
	public void HiddenPartical()
	{
		if(action1!=null)
		{
			action1.SetActive (false);
		}
		if(action2!=null)
		{
			action2.SetActive (false);
		}
		if(action3!=null)
		{
			action3.SetActive (false);
		}
		if(action4!=null)
		{
			action4.SetActive (false);
		}
		if(action5!=null)
		{
			action5.SetActive (false);
		}
		if(appearScreen!=null)
		{
			appearScreen.SetActive (false);
		}
	}
	/// <summary>
	/// Values 1 to 5 show only that action and hide the appear screen; for example, 3 leaves only
	/// action3 active. A value of 0 restores the start state, and any other value changes nothing.
	/// </summary>
	public void ShowParticalByAction(int a)
	{
		switch (a) {
		case 1:
			action1.SetActive (true);
			action2.SetActive (false);
			action3.SetActive (false);
			action4.SetActive (false);
			action5.SetActive (false);
			appearScreen.SetActive (false);
			break;
		case 2:
			action1.SetActive (false);
			action2.SetActive (true);
			action3.SetActive (false);
			action4.SetActive (false);
			action5.SetActive (false);
			appearScreen.SetActive (false);
			break;
		case 3:
			action1.SetActive (false);
			action2.SetActive (false);
			action3.SetActive (true);
			action4.SetActive (false);
			action5.SetActive (false);
			appearScreen.SetActive (false);
			break;
		case 4:
			action1.SetActive (false);
			action2.SetActive (false);
			action3.SetActive (false);
			action4.SetActive (true);
			action5.SetActive (false);
			appearScreen.SetActive (false);
			break;
		case 5:
			action1.SetActive (false);
			action2.SetActive (false);
			action3.SetActive (false);
			action4.SetActive (false);
			action5.SetActive (true);
			appearScreen.SetActive (false);
			break;
		case 0:
			action1.SetActive (false);
			action2.SetActive (false);
			action3.SetActive (false);
			action4.SetActive (false);
			action5.SetActive (false);
			appearScreen.SetActive (true);
			break;
		}
	}
}
