/*
 * Switches five effect objects, tagged "DeskPartical1" to "DeskPartical5", and a
 * "DeskAppearScreen" object, so that at most one of them is visible. The objects are found by tag
 * in Start and again in FindParticalTag. The other methods work only on those cached references.
 * GameObject.FindGameObjectWithTag finds only active objects, so lookups must happen while the
 * tagged objects are active.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlDeskMonkeyParticle : MonoBehaviour
{
   
    string currentState;
    string lastState;
    GameObject action1;
    GameObject action2;
    GameObject action3;
    GameObject action4;
    GameObject action5;
    
    GameObject appearScreen;

    void Start()
    {
        // These lookups run before anything is deactivated below, because a hidden object could no
        // longer be found by its tag.
        action1 = GameObject.FindGameObjectWithTag("DeskPartical1");
        action2 = GameObject.FindGameObjectWithTag("DeskPartical2");
        action3 = GameObject.FindGameObjectWithTag("DeskPartical3");
        action4 = GameObject.FindGameObjectWithTag("DeskPartical4");
        action5 = GameObject.FindGameObjectWithTag("DeskPartical5");
        
        appearScreen = GameObject.FindGameObjectWithTag("DeskAppearScreen");

    

        // The starting state has every effect hidden and the appear screen shown, the same state
        // that ShowParticalByAction(0) sets.
        action1.SetActive(false);
        action2.SetActive(false);
        action3.SetActive(false);
        action4.SetActive(false);
        action5.SetActive(false);

        appearScreen.SetActive(true);
    }

    void Update()
    {

    }



    /// <summary>
    /// Refreshes the cached references and resets the objects to the starting state. It needs every
    /// tagged object to be active at call time, since SetActive is called on each result without a
    /// null check.
    /// </summary>
    public void FindParticalTag()
    {
        action1 = GameObject.FindGameObjectWithTag("DeskPartical1");
        action2 = GameObject.FindGameObjectWithTag("DeskPartical2");
        action3 = GameObject.FindGameObjectWithTag("DeskPartical3");
        action4 = GameObject.FindGameObjectWithTag("DeskPartical4");
        action5 = GameObject.FindGameObjectWithTag("DeskPartical5");

        appearScreen = GameObject.FindGameObjectWithTag("DeskAppearScreen");

        action1.SetActive(false);
        action2.SetActive(false);
        action3.SetActive(false);
        action4.SetActive(false);
        action5.SetActive(false);

        appearScreen.SetActive(true);
    }


    /// <summary>
    /// 显示特效
    /// </summary>
    public void ShowPartical()
    {
        // Sets the same state as ShowParticalByAction(0): no effect is shown and the appear screen
        // is on.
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

        // This is the only method that checks for null, so it can run even if a lookup found
        // nothing. It hides the appear screen as well, which leaves none of the six objects
        // visible.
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
        // For a value from 1 to 5, only the matching effect is shown and the appear screen is
        // hidden. For example, a = 3 turns action3 on and turns action1, action2, action4, action5
        // and appearScreen off. A value of 0 restores the appear screen. Any other value matches
        // no case and changes nothing.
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
