using UnityEngine;
using Rewired;

// The pause menu (its Canvas is turned on and off by GameManager.PauseGame). The viking who paused the game
// has its controller script disabled, so this menu reads that player's controller.
// MenuItems: 0 = resume, 1 = restart, 2 = main menu (each with a Text).
public class Pause : InGameMenu
{
    public void ResetPauseMenu()
    {
        OpenMenu(new[] { ReInput.players.GetPlayer(MatchSettingsManager.OnlinePlaying ? 0 : gameManager.CurrentPausePlayerIndex) });
    }

    // Start or Back resumes the game
    protected override bool StartOrBack()
    {
        PlaySound(MenuClickPlaySound);
        gameManager.PauseGame(-1);
        return true;
    }

    public override void MenuAction()
    {
        PlaySound(MenuClickPlaySound);

        switch (CurrentMenuItemSelectionIndex)
        {
            case 0:
                gameManager.PauseGame(-1);
                break;
            case 1:
                gameManager.PauseGame(-1);
                gameManager.RestartGame();
                break;
            case 2:
                MenuInAction = true;
                gameManager.LoadMainMenu();
                break;
        }
    }
}
