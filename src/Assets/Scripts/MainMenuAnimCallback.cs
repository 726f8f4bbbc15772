/*
 * Routes menu sound requests to the MainMenuManager found on this object or an ancestor.
 */
using UnityEngine;

public class MainMenuAnimCallback : MonoBehaviour
{
    void Start()
    {
        
    }
    void Update()
    {
        
    }
    void PlayMenuSound(int type)
    {
        // Only 0 plays whoosh-in; any other value, such as 1 or -1, plays whoosh-out.
        if (type == 0)// open
        {
            GetComponentInParent<MainMenuManager>().PlayWhooshInAudio();
        }
        else//close
        {
            GetComponentInParent<MainMenuManager>().PlayWhooshOutAudio();
        }
    }
}
