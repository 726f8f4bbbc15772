/*
 * Blinks a Text, alternating it between StringTohighlghit and empty once per second while enabled,
 * starting a second after enabling and stopping on disable.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerSetItem : MonoBehaviour
{
    public string StringTohighlghit;

	// Use this for initialization
	void Start ()
    {
        string txt = this.GetComponent<Text>().text;
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    void OnEnable()
    {
        InvokeRepeating("HighLightText", 1.0f, 1.0f);
    }

    void HighLightText()
    {
        string txt = this.GetComponent<Text>().text;
        // Any other text is cleared on the first tick.
        txt = txt == string.Empty ? StringTohighlghit : string.Empty;

        this.GetComponent<Text>().text = txt;
    }

    void OnDisable()
    {
        if (IsInvoking("HighLightText"))
        {
            CancelInvoke("HighLightText");
        }
    }
}
