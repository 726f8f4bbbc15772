using UnityEngine;
using UnityEngine.UI;
using Rewired;

// The pause menu (its Canvas is turned on and off by GameManager.PauseGame). The viking who paused the game
// has its controller script disabled, so this menu reads that player's controller.
// MenuItems: 0 = resume, 1 = restart, 2 = main menu (each with a Text).
public class Pause : MenuManager
{
    private GameManager gameManager;
    private float lastVerticalInput;
    private bool skipInput;

    void Awake()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        audioSource = GetComponent<AudioSource>();
        SelectColor = new Color(205f / 255, 101f / 255, 1);
        NonSelectColor = new Color(1, 1, 1);
    }

    public void ResetPauseMenu()
    {
        MenuInAction = false;
        CanChoose = true;
        lastVerticalInput = 0;
        SelectMenuItem(0);
        skipInput = true;
    }

    void Update()
    {
        if (!GetComponent<Canvas>().enabled || MenuInAction || !ReInput.isReady)
            return;

        // the Start press that paused the game is not the one that resumes it
        if (skipInput)
        {
            skipInput = false;
            return;
        }

        Player player = ReInput.players.GetPlayer(MatchSettingsManager.OnlinePlaying ? 0 : gameManager.CurrentPausePlayerIndex);

        if (player.GetButtonDown("Start") || player.GetButtonDown("Back"))
        {
            PlaySound(MenuClickPlaySound);
            gameManager.PauseGame(-1);
            return;
        }

        float moveVertical = player.GetAxisRaw("Move Vertical");
        if (moveVertical != 0 || lastVerticalInput != 0)
        {
            MenuItemNextSelection(-moveVertical);
            lastVerticalInput = moveVertical;
        }

        string chooseButton = (player.controllers.joystickCount > 0) ? "Jump" : "Fire";
        if (player.GetButtonDown(chooseButton))
        {
            MenuAction();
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
