/*
 * Makes the first child's sprite blink forever: it hides after a random 5 to 6 seconds, reappears
 * after 0.5 to 1 second, and each step schedules the next with Invoke.
 */
using UnityEngine;

public class DarkBat : MonoBehaviour
{
    Vector2 ShutEyesTimerRange = new Vector2(5, 6);
    Vector2 OpenEyesTimerRange = new Vector2(0.5f, 1);

    void Start()
    {
        Invoke("ShutEyes", Random.Range(ShutEyesTimerRange.x, ShutEyesTimerRange.y));
    }

    void Update()
    {

    }
    void ShutEyes()
    {
        Invoke("OpenEyes", Random.Range(OpenEyesTimerRange.x, OpenEyesTimerRange.y));
        transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().enabled = false;
    }
    void OpenEyes()
    {
        Invoke("ShutEyes", Random.Range(ShutEyesTimerRange.x, ShutEyesTimerRange.y));
        transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().enabled = true;
    }
}
