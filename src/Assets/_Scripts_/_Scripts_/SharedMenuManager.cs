// State carried between the menu and the game scenes.
public class SharedMenuManager
{
    private static SharedMenuManager instance;

    public static SharedMenuManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SharedMenuManager();
            }
            return instance;
        }
    }

    //A game scene was loaded from the menu (the menu music must start again on return)
    public bool IsInGame;
    //The main menu scene opens straight on the level select
    public bool LoadLevelSelect;
    //The main menu was already shown once (its crown intro is not played again)
    public bool MainMenuIsLoaded;
}
