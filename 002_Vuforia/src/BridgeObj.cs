/*
 * Appends each received string, plus a newline, to the logText UI text.
 */
using UnityEngine;
using UnityEngine.UI;

public class BridgeObj : MonoBehaviour {

    public Text logText;

    public void GetVoiceStr(string strResults)
    {
        logText.text += strResults + "\n";
    }

}
