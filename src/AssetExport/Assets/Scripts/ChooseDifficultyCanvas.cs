/*
 * Runs the difficulty-selection menu. On start it highlights the saved difficulty. Each frame,
 * once Rewired is ready, the canvas is enabled and no animation is running, vertical input moves
 * the highlight, and the Back and Start buttons trigger actions. Start saves the index to
 * PlayerPrefs and MatchSettingsManager. Both Back and Start play the "menuOut" animation and block
 * input through MenuInAction until the animation calls chooseDifficultyMenuAnimationDone. That
 * callback then opens the character menu or returns to the main menu, depending on goToNextView.
 * Click sounds use the first AudioSource and whoosh sounds the second.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class ChooseDifficultyCanvas : MenuManager {

    float ScaleOutConst = 0.7f;
    float ScaleInConst = 0.8f;
    /// <summary>
    /// Set once Initialize has fetched the players; Update defers that until Rewired reports it is
    /// ready.
    /// </summary>
    private bool IsInitialized;
    private System.Collections.Generic.IList<Rewired.Player> players;

    public Canvas MainMenuCanvas;
    public Canvas ChooseCharacterMenuCanvas;
    public GameObject CrownObject;

    /// <summary>
    /// Filled by RemapControllers with one entry per mapped player; input from Rewired players
    /// without an entry is ignored by Update and NavigateInMenu.
    /// </summary>
    PlayersData[] playersData;
    int playerCount;
    public Vector2 SoundVolumeLimit;
    public AudioClip WhooshInSound;
    public AudioClip WhooshOutSound;

    /// <summary>
    /// True when Start began the out-animation and false when Back did; read only when the
    /// animation reports it has finished.
    /// </summary>
    bool goToNextView;

    AudioSource[] audioSources;

	// Use this for initialization
	void Start () {
        // Defaults to index 1 when nothing is saved; MenuAction stores the same index, so it
        // serves both as a MenuItems position and as a GameDifficulty value.
        int tPrefs = PlayerPrefs.GetInt(Globals.GameDifficultyString, 1);
        
        audioSources = GetComponents<AudioSource>();

        CurrentMenuItemSelectionIndex = tPrefs;
        SelectColor = new Color(205.0f / 255.0f, 101.0f / 255.0f, 255.0f / 255.0f);
        // Only the saved item is recolored here; the other items keep the color set in the scene.
        MenuItems[CurrentMenuItemSelectionIndex].GetComponent<Text>().color = SelectColor;

        CorrectSoundVolume(GlobalGameSoundManager.GetSoundVolume());
        CanChoose = true;
	}

    public void CorrectSoundVolume(float newVolume)
    {
        foreach (AudioSource audioSource in audioSources)
        {
            // Maps the global volume linearly onto the limit range, e.g. limits (0.2, 0.8) with
            // volume 0.5 give 0.2 + 0.6 * 0.5 = 0.5.
            float tVolume = SoundVolumeLimit.x + (SoundVolumeLimit.y - SoundVolumeLimit.x) * (newVolume);
            audioSource.volume = tVolume;
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        UpdateLocalizedTextes();
		
        // MenuInAction is cleared only by the animation callback, so all input is dropped while a
        // menu animation plays.
        if(!Rewired.ReInput.isReady || !GetComponent<Canvas>().enabled || MenuInAction)
        { return; }

        if(!IsInitialized)
        {
            Initialize();
        }

        NavigateInMenu();

        foreach (Rewired.Player player in players)
        {
            if (player.GetButtonDown("Back") && GetComponent<Canvas>().enabled)
            {
                foreach (PlayersData pData in playersData)
                {
                    if (pData.CurrentPlayer.id == player.id)
                    {
                        // Back plays the click and starts the out-animation without saving the
                        // selection.
                        if (MenuClickPlaySound)
                        {
                            CorrectSoundVolume(GlobalGameSoundManager.GetSoundVolume());
                            audioSources[0].clip = MenuClickPlaySound;
                            audioSources[0].Play();
                        }
                        MenuAction(false);
                        goToNextView = false;
                    }
                }
            }
            if (player.GetButtonDown("Start") && GetComponent<Canvas>().enabled)
            {
                foreach (PlayersData pData in playersData)
                {
                    if (pData.CurrentPlayer.id == player.id)
                    {
                        // Saves the selected difficulty and starts the out-animation; goToNextView
                        // is only read when that animation finishes.
                        MenuAction();
                        goToNextView = true;
                        if (MenuClickPlaySound)
                        {
                            CorrectSoundVolume(GlobalGameSoundManager.GetSoundVolume());
                            audioSources[0].clip = MenuClickPlaySound;
                            audioSources[0].Play();
                        }
                    }
                }
            }
        }
   }

    public void UpdateLocalizedTextes()
    {
    }

    void Initialize()
    {
        players = Rewired.ReInput.players.GetPlayers(false);
        IsInitialized = true;

        RemapControllers();
    }

    void RemapControllers()
    {
        if (players.Count > 1)
        {
            // Counts joysticks plus one for the keyboard, capped at Globals.MaxPlayerCount; e.g.
            // two joysticks give three players, and only the last, players[2], keeps keyboard maps
            // enabled.
            playerCount = Input.GetJoystickNames().Length + 1;
            playerCount = playerCount > Globals.MaxPlayerCount ? Globals.MaxPlayerCount : playerCount;

            playersData = new PlayersData[playerCount];

            for (int i = 0; i < playerCount; i++)
            {
                players[i].controllers.maps.SetMapsEnabled(false, "Keyboard");
                playersData[i] = new PlayersData(players[i]);
            }

            players[playerCount - 1].controllers.maps.SetMapsEnabled(true, "Keyboard");
        }
    }

    public void PlayWhooshOutSound()
    {
        if(WhooshOutSound)
        {
            CorrectSoundVolume(GlobalGameSoundManager.GetSoundVolume());
            audioSources[1].clip = WhooshOutSound;
            audioSources[1].Play();
        }
    }

    public void PlayWhooshInSound()
    {
        if (WhooshInSound)
        {
            CorrectSoundVolume(GlobalGameSoundManager.GetSoundVolume());
            audioSources[1].clip = WhooshInSound;
            audioSources[1].Play();
        }
    }

    protected override void NavigateInMenu()
    {
        foreach (Rewired.Player player in players)
        {
            float tVerticalInput = player.GetAxisRaw("Move Vertical");

            // The axis is negated, so a positive vertical value lowers the selection index and a
            // negative one raises it.
            if (tVerticalInput != 0)
            {
                foreach (PlayersData pData in playersData)
                {
                    if (pData.CurrentPlayer.id == player.id)
                    {
                        MenuItemNextSelection(-tVerticalInput);
                        pData.CurrentVerticalInput = tVerticalInput;
                        // The first mapped player with movement handles this frame; players later
                        // in the list are not checked.
                        return;
                    }
                }
            }
            else
            {
                // When a player's axis returns to zero after being nonzero, passing 0 re-arms
                // CanChoose, so each push moves exactly one item.
                foreach (PlayersData pData in playersData)
                {
                    if (pData.CurrentPlayer.id == player.id)
                    {
                        if (pData.CurrentVerticalInput != 0)
                        {
                            MenuItemNextSelection(-tVerticalInput);
                            pData.CurrentVerticalInput = tVerticalInput;
                            return;
                        }
                    }
                }
            }
        }
    }

    protected override void MenuItemNextSelection(float direction)
    {
        // CanChoose stays false after a step until a direction of exactly zero arrives, so holding
        // the stick moves only one item; values inside the dead zone do not re-arm it.
        if (direction > DeadZone && CanChoose)
        {
            CanChoose = false;
            MenuItems[CurrentMenuItemSelectionIndex].GetComponent<Text>().color = new Color(1, 1, 1);
            CurrentMenuItemSelectionIndex++;
            // Wraps past the end, e.g. with three items index 2 goes to 0.
            if (CurrentMenuItemSelectionIndex > MenuItems.Length - 1)
            {
                CurrentMenuItemSelectionIndex = 0;
            }
            MenuItems[CurrentMenuItemSelectionIndex].GetComponent<Text>().color = SelectColor;

            if (MenuStandartChooseSound)
            {
                CorrectSoundVolume(GlobalGameSoundManager.GetSoundVolume());
                audioSources[0].clip = MenuStandartChooseSound;
                audioSources[0].Play();
            }
        }
        else if (direction < -DeadZone && CanChoose)
        {
            CanChoose = false;
            MenuItems[CurrentMenuItemSelectionIndex].GetComponent<Text>().color = new Color(1, 1, 1);
            CurrentMenuItemSelectionIndex--;
            // Wraps below zero to the last item, e.g. with three items index 0 goes to 2.
            if (CurrentMenuItemSelectionIndex < 0)
            {
                CurrentMenuItemSelectionIndex = MenuItems.Length - 1;
            }
            MenuItems[CurrentMenuItemSelectionIndex].GetComponent<Text>().color = SelectColor;

            if (MenuStandartChooseSound)
            {
                CorrectSoundVolume(GlobalGameSoundManager.GetSoundVolume());
                audioSources[0].clip = MenuStandartChooseSound;
                audioSources[0].Play();
            }
        }
        if (direction == 0)
        {
            CanChoose = true;
        }
    }

    public override void MenuAction()
    {
        PlayerPrefs.SetInt(Globals.GameDifficultyString, CurrentMenuItemSelectionIndex);
        // The index is cast directly to GameManager.GameDifficulty, so the order of MenuItems must
        // match that enum's values.
        MatchSettingsManager.GameDifficulty = (GameManager.GameDifficulty)CurrentMenuItemSelectionIndex;
        MenuAction(false);
    }

    /// <summary>
    /// True plays "menuIn" with the whoosh-in sound and false plays "menuOut" with the whoosh-out;
    /// both block input until chooseDifficultyMenuAnimationDone clears MenuInAction.
    /// </summary>
    public void MenuAction(bool animInFlag)
    {
        if (animInFlag)
        {
            GetComponentInChildren<Animator>().SetTrigger("menuIn");
            MenuInAction = true;
            PlayWhooshInSound();
        }
        else
        {
            GetComponentInChildren<Animator>().SetTrigger("menuOut");
            MenuInAction = true;
            PlayWhooshOutSound();
        }
    }

    /// <summary>
    /// An actionId of 1 hands off to another canvas, 0 only unblocks input, and any other value
    /// leaves MenuInAction set.
    /// </summary>
    public void chooseDifficultyMenuAnimationDone(int actionId)
    {
        if (actionId == 1)
        {
            if (goToNextView)
            {
                GetComponent<Canvas>().enabled = false;
                ChooseCharacterMenuCanvas.enabled = true;
                // Starts the character menu's zoom-in after this canvas is hidden.
                ChooseCharacterMenuCanvas.gameObject.GetComponent<ChooseCharactersMenu>().ZoomInAnim();
                MenuInAction = false;
            }
            else
            {
                GetComponent<Canvas>().enabled = false;
                MainMenuCanvas.enabled = true;
                CrownObject.GetComponent<Animator>().SetTrigger("crown_in");
                MainMenuCanvas.transform.GetChild(0).gameObject.GetComponent<Animator>().SetTrigger("menu_in");
                MenuInAction = false;
                // Returning to the main menu re-runs its controller mapping and leaves campaign
                // mode off.
                MainMenuCanvas.GetComponent<MainMenuManager>().RemapControllers();
                MatchSettingsManager.IsCampaign = false;
            }
        }
        else if (actionId == 0)
        {
            MenuInAction = false;
        }
    }
}
