using UnityEngine;

//The crown of the main menu: its animation events show the menu and pass the crown in/out ends to the main menu
public class ShowMenu : MonoBehaviour
{
    public GameObject MainMenuCanvas;

    //The crown is in place and the menu shown: the main menu takes input
    [HideInInspector]
    public bool MenuIsShown;

    //End of "crown_start", the crown's first entrance in the main menu scene
    public void CrownStartCallback()
    {
        MainMenuCanvas.transform.GetChild(0).gameObject.GetComponent<Animator>().SetTrigger("menu_in");
        MenuIsShown = true;
        SharedMenuManager.Instance.MainMenuIsLoaded = true;
    }

    //End of "crown_in"
    public void CrownInCallback()
    {
        MainMenuCanvas.GetComponent<MainMenuManager>().CrownInCallback();
    }

    //End of "crown_out": the main menu opens the chosen item's menu
    public void CrownOutCallback()
    {
        MainMenuCanvas.GetComponent<MainMenuManager>().CrownOutCallback();
    }
}
