using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

// The screen at the end of a match (a viking or a team won it) or of a campaign level lost (every viking died).
// MenuItems: 0 = restart, 1 = main menu (each with a Text); the players of the vikings in play choose.
public class GameWin : MenuManager
{
    // Shown when a match is won, with the winner's name in WinnerNameText
    public GameObject MatchWonObject;
    public Text WinnerNameText;
    // Shown when the campaign level is lost
    public GameObject CampaignGameOverObject;

    private GameManager gameManager;
    private List<PlayersData> playersData = new List<PlayersData>();
    private bool skipInput;

    void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        audioSource = GetComponent<AudioSource>();
        SelectColor = new Color(205f / 255, 101f / 255, 1);
        NonSelectColor = new Color(1, 1, 1);
    }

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
        playersData.Clear();

        if (MatchSettingsManager.OnlinePlaying)
        {
            playersData.Add(new PlayersData(ReInput.players.GetPlayer(0)));
        }
        else
        {
            foreach (GameObject viking in gameManager.AllCharactersInGame)
            {
                playersData.Add(new PlayersData(ReInput.players.GetPlayer(viking.GetComponent<VikingsController>().PlayerIndex)));
            }
        }

        MenuInAction = false;
        CanChoose = true;
        SelectMenuItem(0);
        skipInput = true;
    }

    void Update()
    {
        if (!GetComponent<Canvas>().enabled || MenuInAction || !ReInput.isReady)
            return;

        // the frame the screen opens belongs to the game
        if (skipInput)
        {
            skipInput = false;
            return;
        }

        NavigateInMenu();

        foreach (PlayersData playerData in playersData)
        {
            Player player = playerData.CurrentPlayer;
            string chooseButton = (player.controllers.joystickCount > 0) ? "Jump" : "Fire";

            if (player.GetButtonDown(chooseButton))
            {
                MenuAction();
                return;
            }
        }
    }

    protected override void NavigateInMenu()
    {
        foreach (PlayersData playerData in playersData)
        {
            float moveVertical = playerData.CurrentPlayer.GetAxisRaw("Move Vertical");

            if (moveVertical != 0 || playerData.CurrentVerticalInput != 0)
            {
                MenuItemNextSelection(-moveVertical);
                playerData.CurrentVerticalInput = moveVertical;
                return;
            }
        }
    }

    protected override void MenuItemNextSelection(float direction)
    {
        if (direction > DeadZone && CanChoose)
        {
            CanChoose = false;
            SelectMenuItem((CurrentMenuItemSelectionIndex + 1) % MenuItems.Length);
            PlaySound(MenuStandartChooseSound);
        }
        else if (direction < -DeadZone && CanChoose)
        {
            CanChoose = false;
            SelectMenuItem((CurrentMenuItemSelectionIndex + MenuItems.Length - 1) % MenuItems.Length);
            PlaySound(MenuStandartChooseSound);
        }

        if (direction == 0)
        {
            CanChoose = true;
        }
    }

    void SelectMenuItem(int index)
    {
        MenuItems[CurrentMenuItemSelectionIndex].GetComponent<Text>().color = NonSelectColor;
        CurrentMenuItemSelectionIndex = index;
        MenuItems[CurrentMenuItemSelectionIndex].GetComponent<Text>().color = SelectColor;
        MenuItemSelectObject.rectTransform.position = MenuItems[CurrentMenuItemSelectionIndex].transform.position;
    }

    void PlaySound(AudioClip clip)
    {
        if (clip)
        {
            audioSource.clip = clip;
            audioSource.Play();
        }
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
