using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;

// What the in-game menus (Pause, GameWin) share, in MenuManager's style: the players who may choose, Move Vertical
// moving the coloured item (wrapping), Jump on a joystick or Fire on the keyboard choosing it.
public class InGameMenu : MenuManager
{
    protected GameManager gameManager;
    private List<PlayersData> playersData = new List<PlayersData>();
    private bool skipInput;

    void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        audioSource = GetComponent<AudioSource>();
        SelectColor = new Color(205f / 255, 101f / 255, 1);
        NonSelectColor = new Color(1, 1, 1);
    }

    // Opens the menu on its first item for these players; the frame it opens belongs to the game
    // (the press that opened it does not choose in it)
    protected void OpenMenu(IEnumerable<Player> choosingPlayers)
    {
        playersData.Clear();
        foreach (Player player in choosingPlayers)
        {
            playersData.Add(new PlayersData(player));
        }
        MenuInAction = false;
        CanChoose = true;
        SelectMenuItem(0);
        skipInput = true;
    }

    // Start or Back in the menu: true when the menu took it
    protected virtual bool StartOrBack()
    {
        return false;
    }

    void Update()
    {
        if (!GetComponent<Canvas>().enabled || MenuInAction || !ReInput.isReady)
            return;

        if (skipInput)
        {
            skipInput = false;
            return;
        }

        NavigateInMenu();

        foreach (PlayersData playerData in playersData)
        {
            Player player = playerData.CurrentPlayer;
            if ((player.GetButtonDown("Start") || player.GetButtonDown("Back")) && StartOrBack())
                return;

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

    protected void PlaySound(AudioClip clip)
    {
        if (clip)
        {
            audioSource.clip = clip;
            audioSource.Play();
        }
    }
}
