using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

// The screen at the end of a match (a viking or a team won it) or of a campaign level lost (every viking died).
// MenuItems: 0 = restart, 1 = main menu (each with a Text); the players of the vikings in play choose.
public class GameWin : InGameMenu
{
    // Shown when a match is won, with the winner's name in WinnerNameText
    public GameObject MatchWonObject;
    public Text WinnerNameText;
    // Shown when the campaign level is lost
    public GameObject CampaignGameOverObject;

    public void ShowGameOver()
    {
        MatchWonObject.SetActive(true);
        CampaignGameOverObject.SetActive(false);
        WinnerNameText.text = GetWinnerName();
        OpenMenu();
    }

    public void ShowCampaignGameOver()
    {
        MatchWonObject.SetActive(false);
        CampaignGameOverObject.SetActive(true);
        OpenMenu();
    }

    public void DismissGameOver()
    {
        GetComponent<Canvas>().enabled = false;
        MatchWonObject.SetActive(false);
        CampaignGameOverObject.SetActive(false);
        MenuInAction = false;
    }

    // Online restart: every peer closes the screen and starts the match again
    [RPC]
    void DismissGameOverRPC(NetworkViewID viewId)
    {
        DismissGameOver();
        gameManager.RestartOnlineMatchAfterGameWinCloses();
    }

    string GetWinnerName()
    {
        if (gameManager.CurrentGameModeType == GameManager.GameModeType.TeamDeathMatch)
        {
            return (MatchSettingsManager.TeamAlphaKillsCount >= MatchSettingsManager.KillsCount) ? "Alpha" : "Bravo";
        }

        foreach (VikingsController viking in FindObjectsOfType<VikingsController>())
        {
            if (viking.CharacterWonTheGame)
                return viking.VikingName;
        }

        return string.Empty;
    }

    void OpenMenu()
    {
        List<Player> choosingPlayers = new List<Player>();

        if (MatchSettingsManager.OnlinePlaying)
        {
            choosingPlayers.Add(ReInput.players.GetPlayer(0));
        }
        else
        {
            foreach (GameObject viking in gameManager.AllCharactersInGame)
            {
                choosingPlayers.Add(ReInput.players.GetPlayer(viking.GetComponent<VikingsController>().PlayerIndex));
            }
        }

        OpenMenu(choosingPlayers);
    }

    public override void MenuAction()
    {
        MenuInAction = true;
        PlaySound(MenuClickPlaySound);

        switch (CurrentMenuItemSelectionIndex)
        {
            case 0:
                gameManager.RestartGame();
                break;
            case 1:
                gameManager.LoadMainMenu();
                break;
        }
    }
}
