/*
 * Switches five effect objects, tagged "action1" to "action5", and an "AppearScreen" object, so
 * that at most one of them is visible. References are found by tag in Start and again in
 * FindParticalTag, and every other method works on those cached references. Because tag lookups
 * find only active objects, they must run while the tagged objects are active.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlModelParticle : MonoBehaviour
{
   
    string currentState;
    string lastState;
    GameObject action1;
    GameObject action2;
    GameObject action3;
    GameObject action4;
    GameObject action5;
    
    GameObject appearScreen;

    /// <summary>
    /// Start only caches the references and leaves each object's visibility as the scene set it.
    /// Nothing changes until one of the public methods is called.
    /// </summary>
    void Start()
    {
        action1 = GameObject.FindGameObjectWithTag("action1");
        action2 = GameObject.FindGameObjectWithTag("action2");
        action3 = GameObject.FindGameObjectWithTag("action3");
        action4 = GameObject.FindGameObjectWithTag("action4");
        action5 = GameObject.FindGameObjectWithTag("action5");
        
        appearScreen = GameObject.FindGameObjectWithTag("AppearScreen");


    }

  

    /// <summary>
    /// Refreshes the cached references without changing visibility. An object that is inactive at
    /// call time is not found, and its field is set to null.
    /// </summary>
    public void FindParticalTag()
    {
        action1 = GameObject.FindGameObjectWithTag("action1");
        action2 = GameObject.FindGameObjectWithTag("action2");
        action3 = GameObject.FindGameObjectWithTag("action3");
        action4 = GameObject.FindGameObjectWithTag("action4");
        action5 = GameObject.FindGameObjectWithTag("action5");

        appearScreen = GameObject.FindGameObjectWithTag("AppearScreen");

    }


    /// <summary>
    /// 显示特效
    /// </summary>
    public void ShowPartical()
    {
        // Sets the same state as ShowParticalByAction(0): every effect is hidden and the appear
        // screen is shown.
        action1.SetActive(false);
        action2.SetActive(false);
        action3.SetActive(false);
        action4.SetActive(false);
        action5.SetActive(false);

        appearScreen.SetActive(true);
    }


    /// <summary>
    /// 隐藏特效
    /// </summary>
    public void HiddenPartical()
    {

        // These null checks let hiding run even when a lookup found nothing. Afterwards none of
        // the six objects is visible.
        if (action1 != null)
        {
            action1.SetActive(false);
        }
        if (action2 != null)
        {
            action2.SetActive(false);
        }
        if (action3 != null)
        {
            action3.SetActive(false);
        }
        if (action4 != null)
        {
            action4.SetActive(false);
        }
        if (action5 != null)
        {
            action5.SetActive(false);
        }
        if (appearScreen != null)
        {
            appearScreen.SetActive(false);
        }
    
    }


    /// <summary>
    /// 按动作显示特效
    /// </summary>
    public void ShowParticalByAction(int a)
    {
        // A value from 1 to 5 shows only the matching effect and hides the appear screen. For
        // example, a = 5 turns action5 on and the rest off. A value of 0 brings back the appear
        // screen alone. Any other value falls through the switch with no change.
        switch (a)
        {
            case 1:action1.SetActive(true);
                                            action2.SetActive(false);
                                            action3.SetActive(false);
                                          action4.SetActive(false);
                                            action5.SetActive(false);
                                            appearScreen.SetActive(false);
                break;
            case 2:action1.SetActive(false);
                                            action2.SetActive(true);
                                            action3.SetActive(false);
                                          action4.SetActive(false);
                                            action5.SetActive(false);
                                            appearScreen.SetActive(false);
                              break;
            case 3:
                action1.SetActive(false);
                action2.SetActive(false);
                action3.SetActive(true);
                action4.SetActive(false);
                action5.SetActive(false);
                appearScreen.SetActive(false);
                break;
            case 4:
                action1.SetActive(false);
                action2.SetActive(false);
                action3.SetActive(false);
                action4.SetActive(true);
                action5.SetActive(false);
                appearScreen.SetActive(false);
                break;
            case 5:
                action1.SetActive(false);
                action2.SetActive(false);
                action3.SetActive(false);
                action4.SetActive(false);
                action5.SetActive(true);
                appearScreen.SetActive(false);
                break;
            case 0:
                action1.SetActive(false);
                action2.SetActive(false);
                action3.SetActive(false);
                action4.SetActive(false);
                action5.SetActive(false);
                appearScreen.SetActive(true);
                break;




        }
    }



}
