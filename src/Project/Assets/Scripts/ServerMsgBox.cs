/*
 * Shows a message with the msg_on trigger, and its self-scheduled second call two seconds later
 * fires msg_off; a call in between fires msg_off early and the pending call then reopens it.
 */
using UnityEngine;

public class ServerMsgBox : MonoBehaviour
{
    private bool msgShow;

	// Use this for initialization
	void Start ()
    {
        msgShow = false;
    }
	
	// Update is called once per frame
	void Update ()
    {
	}

    public void ShowMsg()
    {
        if (msgShow == false)
        {
            GetComponent<Animator>().SetTrigger("msg_on");
            Invoke("ShowMsg", 2.0f);
            msgShow = true;
        }
        else
        {
            msgShow = false;
            GetComponent<Animator>().SetTrigger("msg_off");
        }
    }
}
