/*
 * Drives the settings screen, where players change music and sound volume with Move Horizontal and
 * choose a line with Move Vertical. SettingsMenuInAnim loads the stored volumes, highlights the
 * first line and starts the "settings_menu_in" animation. Until that animation's event fires,
 * MenuInAction blocks input. Update then takes the Rewired players once and routes their axes into
 * the selection and volume steps, which take effect at once through MusicManager. Back runs
 * MenuAction, which saves and plays "settings_menu_out"; that animation's event hands control to
 * the main menu canvas and the crown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Rewired;
using SmartLocalization;

//Settings of the main menu: music and sound volume, changed with Move Horizontal, saved on Back
public class SettingsMenu : MenuManager
{
    //MenuItems[0] music volume, MenuItems[1] sound volume: child 0 the title text, child 1 the value text

    public GameObject MainMenuCanvas, CrownObject;

    public Vector2 SoundVolumeLimit;
    public AudioClip WhooshInSound, WhooshOutSound;

    //Volume change for one move
    public float VolumeStep = 0.1f;

    private const int MusicItemIndex = 0;
    private const int SoundItemIndex = 1;

    private bool IsInitialized;
    private IList<Player> players;
    private PlayersData[] playersData;
    private int playerCount;

    /// <summary>
    /// Two sources are needed: index 0 plays the click and choose sounds, index 1 the whooshes.
    /// </summary>
    private AudioSource[] audioSources;

    private float musicVolume, soundVolume;

    /// <summary>
    /// The colours set here replace whatever the inspector holds for SelectColor and
    /// NonSelectColor.
    /// </summary>
    void Start()
    {
        audioSources = GetComponents<AudioSource>();
        SelectColor = new Color(205f / 255, 101f / 255, 1);
        NonSelectColor = new Color(1, 1, 1);
        CorrectSoundVolume(GlobalGameSoundManager.GetSoundVolume());
    }

    public void CorrectSoundVolume(float newVolume)
    {
        // Maps the 0..1 setting into SoundVolumeLimit; for example, limits (0.2, 0.8) and a
        // setting of 0.5 give 0.2 + 0.6 * 0.5 = 0.5.
        foreach (AudioSource source in audioSources)
        {
            source.volume = SoundVolumeLimit.x + (SoundVolumeLimit.y - SoundVolumeLimit.x) * newVolume;
        }
    }

    /// <summary>
    /// Called every frame from Update, so the two titles follow a language change even while this
    /// menu is hidden.
    /// </summary>
    public void UpdateLocalizedTextes()
    {
        MenuItems[MusicItemIndex].transform.GetChild(0).GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("Settings.Music");
        MenuItems[SoundItemIndex].transform.GetChild(0).GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("Settings.Sound");
    }

    public void SettingsMenuInAnim()
    {
        musicVolume = GlobalGameSoundManager.GetMusicVolume();
        soundVolume = GlobalGameSoundManager.GetSoundVolume();
        ShowVolume(MusicItemIndex, musicVolume);
        ShowVolume(SoundItemIndex, soundVolume);

        // Each opening clears all highlights and starts again on the music line.
        for (int i = 0; i < MenuItems.Length; i++)
        {
            MenuItems[i].transform.GetChild(0).GetComponent<Text>().color = NonSelectColor;
        }
        CurrentMenuItemSelectionIndex = 0;
        MenuItems[CurrentMenuItemSelectionIndex].transform.GetChild(0).GetComponent<Text>().color = SelectColor;

        // Cleared by SettingsMenuInAnimDone; until then Update ignores input.
        MenuInAction = true;
        GetComponent<Animator>().SetTrigger("settings_menu_in");
        PlaySound(1, WhooshInSound);
    }

    //Animation event of "settings_menu_in"
    public void SettingsMenuInAnimDone()
    {
        MenuInAction = false;
    }

    //Animation event of "settings_menu_out": back to the main menu
    public void SettingsMenuOutAnimDone()
    {
        // The main menu's own "menu_in" animation and the crown's "crown_in" animation play once
        // this canvas is hidden.
        MenuInAction = false;
        MainMenuCanvas.GetComponent<Canvas>().enabled = true;
        gameObject.GetComponent<Canvas>().enabled = false;
        CrownObject.GetComponent<Animator>().SetTrigger("crown_in");
        MainMenuCanvas.transform.GetChild(0).gameObject.GetComponent<Animator>().SetTrigger("menu_in");
    }

    void Update()
    {
        UpdateLocalizedTextes();

        // The settings screen takes no input while Rewired is not ready, an animation is running,
        // or its canvas is hidden.
        if (!ReInput.isReady || MenuInAction || !GetComponent<Canvas>().enabled)
        {
            return;
        }

        // The player list and controller maps are set up only once, on the first frame the menu
        // can take input.
        if (!IsInitialized)
        {
            Initialize();
        }

        NavigateInMenu();

        // Back counts only for players that RemapControllers put into playersData; the return
        // stops the loop after one MenuAction.
        foreach (Player player in players)
        {
            if (player.GetButtonDown("Back"))
            {
                foreach (PlayersData data in playersData)
                {
                    if (data.CurrentPlayer.id == player.id)
                    {
                        MenuAction();
                        return;
                    }
                }
            }
        }
    }

    //Saves the volumes and leaves for the main menu
    public override void MenuAction()
    {
        // The values saved are the ones stepped on this screen; the main menu's sources are then
        // rescaled to the new sound volume.
        MusicManager.instance.SaveSoundAndMusicVolumes(soundVolume, musicVolume);
        GlobalGameSoundManager.SaveData();
        MainMenuCanvas.GetComponent<MainMenuManager>().CorrectSoundVolume(soundVolume);

        PlaySound(0, MenuClickPlaySound);
        PlaySound(1, WhooshOutSound);

        MenuInAction = true;
        GetComponent<Animator>().SetTrigger("settings_menu_out");
    }

    private void Initialize()
    {
        players = ReInput.players.GetPlayers(false);
        IsInitialized = true;

        RemapControllers();
    }

    private void RemapControllers()
    {
        if (players.Count > 1)
        {
            // One player per joystick plus one for the keyboard, capped at Globals.MaxPlayerCount;
            // with two joysticks that gives three players, and only the last of them keeps the
            // keyboard maps.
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

    protected override void NavigateInMenu()
    {
        foreach (Player player in players)
        {
            float verticalInput = player.GetAxisRaw("Move Vertical");
            float horizontalInput = player.GetAxisRaw("Move Horizontal");

            foreach (PlayersData data in playersData)
            {
                if (data.CurrentPlayer.id != player.id)
                {
                    continue;
                }
                //a release is passed on too, so that the next move counts again
                if (verticalInput != 0 || data.CurrentVerticalInput != 0)
                {
                    // The axis is negated, so a positive vertical input moves to the previous
                    // line.
                    MenuItemNextSelection(-verticalInput);
                    data.CurrentVerticalInput = verticalInput;
                }
                if (horizontalInput != 0 || data.CurrentHorizontalInput != 0)
                {
                    MenuItemHorizontalSelection(horizontalInput);
                    data.CurrentHorizontalInput = horizontalInput;
                }
            }
        }
    }

    protected override void MenuItemNextSelection(float direction)
    {
        // CanChoose lets one push move just one line; it is set again only when a zero input
        // arrives.
        if ((direction > DeadZone || direction < -DeadZone) && CanChoose)
        {
            CanChoose = false;
            MenuItems[CurrentMenuItemSelectionIndex].transform.GetChild(0).GetComponent<Text>().color = NonSelectColor;

            CurrentMenuItemSelectionIndex += direction > 0 ? 1 : -1;
            // The selection wraps: past the last line it goes back to 0, and below 0 it goes to
            // the last line.
            if (CurrentMenuItemSelectionIndex > MenuItems.Length - 1)
            {
                CurrentMenuItemSelectionIndex = 0;
            }
            if (CurrentMenuItemSelectionIndex < 0)
            {
                CurrentMenuItemSelectionIndex = MenuItems.Length - 1;
            }

            MenuItems[CurrentMenuItemSelectionIndex].transform.GetChild(0).GetComponent<Text>().color = SelectColor;
            PlaySound(0, MenuStandartChooseSound);
        }
        if (direction == 0)
        {
            CanChoose = true;
        }
    }

    protected override void MenuItemHorizontalSelection(float direction)
    {
        if ((direction > DeadZone || direction < -DeadZone) && CanHorizontalChoose)
        {
            CanHorizontalChoose = false;
            // Right moves the volume towards 1, left towards 0.
            float target = direction > 0 ? 1f : 0f;

            // Any line other than the music line changes the sound volume.
            if (CurrentMenuItemSelectionIndex == MusicItemIndex)
            {
                musicVolume = StepVolume(musicVolume, target);
                MusicManager.instance.SetMusicVolume(musicVolume);
                ShowVolume(MusicItemIndex, musicVolume);
            }
            else
            {
                soundVolume = StepVolume(soundVolume, target);
                MusicManager.instance.SetSoundsVolume(soundVolume);
                CorrectSoundVolume(soundVolume);
                ShowVolume(SoundItemIndex, soundVolume);
            }
            PlaySound(0, MenuStandartChooseSound);
        }
        if (direction == 0)
        {
            CanHorizontalChoose = true;
        }
    }

    //One step towards 0 or 1, kept to hundredths
    private float StepVolume(float volume, float target)
    {
        // For example, 0.7 with a step of 0.1 gives 0.8; at 1 the value stays 1, and rounding
        // keeps float drift out of the saved value.
        return Mathf.Round(Mathf.MoveTowards(volume, target, VolumeStep) * 100) / 100;
    }

    private void ShowVolume(int itemIndex, float volume)
    {
        // For example, 0.8 shows as "80%".
        MenuItems[itemIndex].transform.GetChild(1).GetComponent<Text>().text = Mathf.Round(volume * 100) + "%";
    }

    private void PlaySound(int sourceIndex, AudioClip clip)
    {
        // A clip left unset in the inspector is skipped, so nothing plays.
        if (clip)
        {
            audioSources[sourceIndex].clip = clip;
            audioSources[sourceIndex].Play();
        }
    }
}
