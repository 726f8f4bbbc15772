/*
 * Runs the main menu. Start resets match and player state, restarts music when needed, and either
 * plays the crown and menu intro animations or goes straight to level select. Initialize runs 0.1
 * s later to read the Rewired players and build playersData. Until then, and until the menu is
 * shown, Update ignores input. Update steps the highlighted item with the vertical axis and fires
 * MenuAction on Start. MenuAction plays the outro animations and sets MenuInAction.
 * CrownOutCallback then reads the same CurrentMenuItemSelectionIndex, hides this canvas and opens
 * the matching sub-canvas.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using Rewired;
using UnityEngine.UI;
using SmartLocalization;

public class MainMenuManager : MenuManager
{
    /// <summary>
    /// Enabled by CrownOutCallback for local multiplayer (item 0). The other two canvases serve
    /// single player (item 1) and level select.
    /// </summary>
    public Canvas ChooseCharacterCanvas;
    public Canvas ChooseDifficultyCanvas;
    public Canvas ChoosePlanetCanvasObj;

    /// <summary>
    /// Set by Initialize. Update handles no input while it is false, which guards the reads of
    /// players and playersData.
    /// </summary>
    bool IsInitialized;
    IList<Player> players;
    Player player;

    /// <summary>
    /// Divides an item's preferredHeight to give the selection marker's y offset. It is set to 1.7
    /// in Start before the first use.
    /// </summary>
    private float CrownDeltaYScaleConst;

    public GameObject CrownObject;

    public GameObject SettingsMenuCanvas;
    public GameObject AboutMenuCanvas;

    //used for wheel movement
    PlayersData[] playersData;
    /// <summary>
    /// Number of players allowed to drive the menu: the joystick count plus one, capped at
    /// Globals.MaxPlayerCount.
    /// </summary>
    int playerCount;
    //end of wheel movement

    public Vector2 SoundVolumeLimit;

    [SerializeField]
    private Canvas OnlineGameModeMenuCanvas;

    /// <summary>
    /// Cached in Awake and used for wrap-around in MenuItemNextSelection.
    /// </summary>
    private int menuItemsCount;

    /// <summary>
    /// Index 0 plays select and click sounds, and index 1 plays the whoosh clips, so the object
    /// needs at least two AudioSource components.
    /// </summary>
    private AudioSource[] audioSources;
    public AudioClip WhooshInAudioClip;
    public AudioClip WhooshOutAudioClip;

    // Use this for initialization
    void Start ()
    {
        AudioListener.pause = false;
        Cursor.visible = false;

        //Если текущий игрок диссоннортил с сервера
        if(OnlineGlobalPlayersManager.instance.DisconnectedFromServerFlag)
        {
            OnlineGlobalPlayersManager.instance.DisconnectedFromServerFlag = false;
            GameObject.Find("WarningsCanvas").transform.GetChild(0).
            gameObject.GetComponent<ServerMsgBox>().ShowMsg();
        }
        // Cleared so Update can accept input again after returning to the menu.
        MenuInAction = false;

        // Coming back from a match: restart the menu music and clear the flag so this runs only
        // once.
        if (SharedMenuManager.Instance.IsInGame)
        {
            GameObject.Find("MusicManager").GetComponent<MusicManager>().PlayMenuMusic(true);
            SharedMenuManager.Instance.IsInGame = false;
        }

        audioSources = GetComponents<AudioSource>();

        //select first menu item
        CurrentMenuItemSelectionIndex = 0;
        // The highlight colour is about (0.80, 0.40, 1.0) in Unity's 0–1 colour range.
        SelectColor = new Color(205f / 255, 101f / 255, 1);
        MenuItems[CurrentMenuItemSelectionIndex].GetComponent<Text>().color = SelectColor;

        MenuItemSelectObject.transform.SetParent(MenuItems[CurrentMenuItemSelectionIndex].transform);
        
        CrownDeltaYScaleConst = 1.7f;
        // Puts the marker at the item's left edge and raises it by a fraction of the text height.
        // For example, an item at x = 0 with preferredWidth 200 and preferredHeight 34 gives
        // (-100, 20).
        MenuItemSelectObject.transform.localPosition = new Vector2(MenuItems[CurrentMenuItemSelectionIndex].transform.localPosition.x - MenuItems[CurrentMenuItemSelectionIndex].GetComponent<Text>().preferredWidth/2, MenuItems[CurrentMenuItemSelectionIndex].GetComponent<Text>().preferredHeight / CrownDeltaYScaleConst);

        // Armed so the first axis push moves the selection.
        CanChoose = true;
        GlobalPlayersManager.Instance.Reset(); //Сбрасывает все установки по выбору игроками экшн мана, стороны и контроллера

        CorrectSoundVolume(GlobalGameSoundManager.GetSoundVolume());

        NetworkManager.instance.DisconnectPlayer();
        // Player lookup is delayed by 0.1 s through Invoke. Input stays ignored until Initialize
        // sets IsInitialized.
        Invoke("Initialize", 0.1f);

        MatchSettingsManager.ResetPlayerStats();
        MatchSettingsManager.ResetTeamWinCounes();

        // If the menu was loaded before, the intro uses crown_in and menu_in and marks MenuIsShown
        // directly. Otherwise it plays crown_start and does not set MenuIsShown here, so Update
        // waits until it becomes true.
        if (SharedMenuManager.Instance.MainMenuIsLoaded)
        {

            if (SharedMenuManager.Instance.LoadLevelSelect)
            {
                ShowLevelSelect();
            }
            else
            {
                // -1 clears the remembered planet and level, so level select starts fresh.
                MatchSettingsManager.lastOpenedPlanet = -1;
                MatchSettingsManager.lastPlayedLevel = -1;

                CrownObject.SetActive(true);
                CrownObject.GetComponent<Animator>().SetTrigger("crown_in");
                gameObject.transform.GetChild(0).gameObject.GetComponent<Animator>().SetTrigger("menu_in");

                CrownObject.GetComponent<ShowMenu>().MenuIsShown = true;
            }
        }
        else
        {
            GameObject.Find("MusicManager").GetComponent<MusicManager>().PlayMenuMusic(true);
            if (SharedMenuManager.Instance.LoadLevelSelect)
            {
                ShowLevelSelect();
            }
            else
            {
                MatchSettingsManager.lastOpenedPlanet = -1;
                MatchSettingsManager.lastPlayedLevel = -1;

                CrownObject.SetActive(true);
                CrownObject.GetComponent<Animator>().SetTrigger("crown_start");
            }
        }
    }

    /// <summary>
    /// Uses the second AudioSource so whooshes do not cut off menu click sounds. It does nothing
    /// when no clip is assigned.
    /// </summary>
    public void PlayWhooshInAudio()
    {
        if (WhooshInAudioClip)
        {
            audioSources[1].clip = WhooshInAudioClip;
            audioSources[1].Play();
        }
    }

    public void PlayWhooshOutAudio()
    {
        if (WhooshOutAudioClip)
        {
            audioSources[1].clip = WhooshOutAudioClip;
            audioSources[1].Play();
        }
    }

    /// <summary>
    /// Disabling this canvas makes Update return early, so the main menu takes no input while the
    /// planet canvas is open.
    /// </summary>
    private void ShowLevelSelect()
    {
        GetComponent<Canvas>().enabled = false;
        gameObject.transform.GetChild(0).gameObject.GetComponent<Animator>().SetTrigger("menu_out");
        ChoosePlanetCanvasObj.enabled = true;
        ChoosePlanetCanvasObj.GetComponent<ChoosePlanetCanvas>().ZoomInAnim();
    }

    /// <summary>
    /// Runs before Start, so menuItemsCount is ready before any navigation.
    /// </summary>
    void Awake()
    {
        menuItemsCount = MenuItems.Length;
        RefreshLocalization();
    }

    void InitializePs4BootLanguage()
    {

    }

    /// <summary>
    /// The fixed indices must match the case order in MenuAction and CrownOutCallback, and
    /// MenuItems needs at least five entries. Update calls this every frame, so a language change
    /// shows at once.
    /// </summary>
    public void UpdateLocalizedTextes()
    {
        MenuItems[0].GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("MainMenu.Local");
        MenuItems[1].GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("MainMenu.Single");
        MenuItems[2].GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("MainMenu.Settings");
        MenuItems[3].GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("MainMenu.About");
        MenuItems[4].GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("MainMenu.Quit");
    }

    /// <summary>
    /// Every source gets the same mapped value. For example, with limits (0.2, 0.8) and newVolume
    /// 0.5, each source gets 0.2 + 0.6 × 0.5 = 0.5.
    /// </summary>
    public void CorrectSoundVolume(float newVolume)
    {
        foreach (AudioSource item in audioSources)
        {
            float tempVolume = SoundVolumeLimit.x + (SoundVolumeLimit.y - SoundVolumeLimit.x) * newVolume;
            item.volume = tempVolume;
        }
    }

    /// <summary>
    /// Invoked from Start after a delay. Sets up the player lists, then builds playersData through
    /// RemapControllers.
    /// </summary>
    void Initialize()
    {
        player = ReInput.players.GetPlayer(0);
        players = ReInput.players.GetPlayers();
        IsInitialized = true;

        RemapControllers();
    }

    //used for wheel movement
    public void RemapControllers()
    {
        // playersData is only built when Rewired reports more than one player.
        if(players.Count > 1)
        {
            // With two joysticks connected, playerCount is 3, unless Globals.MaxPlayerCount is
            // smaller.
            playerCount = ReInput.controllers.GetControllerCount(ControllerType.Joystick) + 1;
            playerCount = playerCount > Globals.MaxPlayerCount ? Globals.MaxPlayerCount : playerCount;
            playersData = new PlayersData[playerCount];
            for (int i = 0; i < playerCount; i++)
            {
                // Keyboard maps are turned off for every tracked player, then turned back on only
                // for players with no joystick. This gives the keyboard to the pad-less slots.
                players[i].controllers.maps.SetMapsEnabled(false, "Keyboard");
                playersData[i] = new PlayersData(players[i]);

                if (players[i].controllers.joystickCount == 0)
                {
                    players[i].controllers.maps.SetMapsEnabled(true, "Keyboard");
                }
            }
        }
    }



    // Update is called once per frame
    void Update ()
    {
        // Text is refreshed before the early returns, so labels stay current even while the menu
        // is hidden or busy.
        UpdateLocalizedTextes();

        // Both checks must pass: Rewired ready, no action in progress, canvas visible, intro
        // finished (MenuIsShown) and Initialize done.
        if (!ReInput.isReady || MenuInAction || !GetComponent<Canvas>().enabled)
        {
            return;
        }
        //анимация входа закончена
        if (!gameObject.GetComponent<Canvas>().enabled || !CrownObject.GetComponent<ShowMenu>().MenuIsShown || !IsInitialized)
            return;

        MatchSettingsManager.OnlinePlaying = false;

        NavigateInMenu();

        // Start only counts from a player listed in playersData. The first match runs MenuAction
        // and ends this frame's handling.
        foreach (Player currentPlayer in players)
        {
            if (currentPlayer.GetButtonDown("Start"))
            {
                foreach (PlayersData playerData in playersData)
                {
                    if (playerData.CurrentPlayer.id == currentPlayer.id)
                    {
                        MenuAction();
                        return;
                    }
                }
            }

        }
    }

    /// <summary>
    /// The first tracked player with a non-zero axis moves the selection and stops the loop. The
    /// axis is negated, so pushing up (positive) moves to the previous item.
    /// </summary>
    protected override void NavigateInMenu()
    {
        foreach (Player currentPlayer in players)
        {
            float moveVertical = currentPlayer.GetAxisRaw("Move Vertical");
            if (moveVertical != 0)
            {
                foreach (PlayersData playerData in playersData)
                {
                    if (playerData.CurrentPlayer.id == currentPlayer.id)
                    {
                        MenuItemNextSelection(-moveVertical);
                        playerData.CurrentVerticalInput = moveVertical;
                        return;
                    }
                }
            }
            else
            {
                // When a tracked player's stored input is non-zero but the axis is now 0, this
                // passes 0 so MenuItemNextSelection re-arms CanChoose. Without this, the selection
                // would lock after one move.
                foreach (PlayersData playerData in playersData)
                {
                    if(playerData.CurrentPlayer.id == currentPlayer.id && playerData.CurrentVerticalInput != 0)
                    {
                        MenuItemNextSelection(-moveVertical);
                        playerData.CurrentVerticalInput = moveVertical;
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves one step per push. CanChoose is cleared after a move and restored only when direction
    /// is exactly 0, so holding the stick does not repeat. Values inside ±DeadZone but not 0
    /// neither move nor re-arm.
    /// </summary>
    protected override void MenuItemNextSelection(float direction)
    {
        //нажатия
        if (direction > DeadZone && CanChoose)
        {
            CanChoose = false;
            MenuItems[CurrentMenuItemSelectionIndex].GetComponent<Text>().color =
                new Color(1, 1, 1);

            CurrentMenuItemSelectionIndex += 1;
            // Wraps past the end. With five items, index 4 + 1 becomes 0.
            if (CurrentMenuItemSelectionIndex > menuItemsCount - 1)
            {
                CurrentMenuItemSelectionIndex = 0;
            }

            // The marker is reparented and placed with the same formula as in Start.
            MenuItemSelectObject.transform.SetParent(MenuItems[CurrentMenuItemSelectionIndex].transform);
            MenuItems[CurrentMenuItemSelectionIndex].GetComponent<Text>().color = SelectColor;
            MenuItemSelectObject.transform.localPosition = new Vector2(MenuItems[CurrentMenuItemSelectionIndex].transform.localPosition.x - MenuItems[CurrentMenuItemSelectionIndex].GetComponent<Text>().preferredWidth / 2, MenuItems[CurrentMenuItemSelectionIndex].GetComponent<Text>().preferredHeight / CrownDeltaYScaleConst);
            if (MenuStandartChooseSound)
            {
                audioSources[0].clip = MenuStandartChooseSound;
                audioSources[0].Play();
            }
        }
        else
            if (direction < -DeadZone && CanChoose)
        {
            CanChoose = false;
            MenuItems[CurrentMenuItemSelectionIndex].GetComponent<Text>().color =
                new Color(1, 1, 1);

            CurrentMenuItemSelectionIndex -= 1;
            if (CurrentMenuItemSelectionIndex < 0)
            {
                // Wraps before the start. With five items, index 0 − 1 becomes 4.
                CurrentMenuItemSelectionIndex = menuItemsCount - 1;
            }
            MenuItemSelectObject.transform.SetParent(MenuItems[CurrentMenuItemSelectionIndex].transform);
            MenuItems[CurrentMenuItemSelectionIndex].GetComponent<Text>().color = SelectColor;
            MenuItemSelectObject.transform.localPosition = new Vector2(MenuItems[CurrentMenuItemSelectionIndex].transform.localPosition.x - MenuItems[CurrentMenuItemSelectionIndex].GetComponent<Text>().preferredWidth / 2, MenuItems[CurrentMenuItemSelectionIndex].GetComponent<Text>().preferredHeight / CrownDeltaYScaleConst);
            if (MenuStandartChooseSound)
            {
                audioSources[0].clip = MenuStandartChooseSound;
                audioSources[0].Play();
            }
        }
        if (direction == 0)
        {
            CanChoose = true;
        }
    }

    /// <summary>
    /// Items 0–3 only start the outro animations and the click sound. MenuInAction blocks further
    /// input until CrownOutCallback opens the matching screen using the same index.
    /// </summary>
    public override void MenuAction()
    {
        switch (CurrentMenuItemSelectionIndex)
        {
            case 0://local multiplayer
                CrownObject.GetComponent<Animator>().SetTrigger("crown_out");
                gameObject.transform.GetChild(0).gameObject.GetComponent<Animator>().SetTrigger("menu_out");
                if (MenuClickPlaySound)
                {
                    audioSources[0].clip = MenuClickPlaySound;
                    audioSources[0].Play();
                }

                MenuInAction = true;
                break;

            case 1://single player
                CrownObject.GetComponent<Animator>().SetTrigger("crown_out");
                gameObject.transform.GetChild(0).gameObject.GetComponent<Animator>().SetTrigger("menu_out");
                if (MenuClickPlaySound)
                {
                    audioSources[0].clip = MenuClickPlaySound;
                    audioSources[0].Play();
                }

                MenuInAction = true;
                break;

            case 2://settings menu
                CrownObject.GetComponent<Animator>().SetTrigger("crown_out");
                gameObject.transform.GetChild(0).gameObject.GetComponent<Animator>().SetTrigger("menu_out");
                if (MenuClickPlaySound)
                {
                    audioSources[0].clip = MenuClickPlaySound;
                    audioSources[0].Play();
                }
                MenuInAction = true;
                break;

            case 3://about menu
                CrownObject.GetComponent<Animator>().SetTrigger("crown_out");
                gameObject.transform.GetChild(0).gameObject.GetComponent<Animator>().SetTrigger("menu_out");
                if (MenuClickPlaySound)
                {
                    audioSources[0].clip = MenuClickPlaySound;
                    audioSources[0].Play();
                }
                MenuInAction = true;
                break;

            case 4:
                //сохранем достижения
                MySteamManager.SaveAchievementsState();
                Application.Quit();
                MenuInAction = true;
                break;
        }
    }

    public void CrownInCallback()
    {
        
    }

    /// <summary>
    /// Reads the index left by MenuAction. Each case hides this canvas, which keeps Update
    /// inactive, and clears MenuInAction so input resumes once the canvas is enabled again.
    /// </summary>
    public void CrownOutCallback()
    {
        switch (CurrentMenuItemSelectionIndex)
        {
            case 0://local multiplayer
                   //скрыть основное меню
                GetComponent<Canvas>().enabled = false;
                MenuInAction = false;                
                //показать доп меню
                MatchSettingsManager.IsCampaign = false;
                ChooseCharacterCanvas.enabled = true;
                ChooseCharacterCanvas.gameObject.GetComponent<ChooseCharactersMenu>().ZoomInAnim();
                break;

            case 1://single player
                   //скрыть основное меню
                GetComponent<Canvas>().enabled = false;
                MenuInAction = false;
                //показать доп меню
                //Set single player match type
                MatchSettingsManager.Matchtype = Globals.CampaignMatchTypeNumber;
                MatchSettingsManager.IsCampaign = true;
                ChooseDifficultyCanvas.enabled = true;
                ChooseDifficultyCanvas.GetComponent<ChooseDifficultyCanvas>().MenuAction(true);
                break;

            case 2://settings menu
                SettingsMenuCanvas.GetComponent<Canvas>().enabled = true;
                SettingsMenuCanvas.GetComponent<SettingsMenu>().SettingsMenuInAnim();

                //скрыть основное меню
                gameObject.GetComponent<Canvas>().enabled = false;
                MenuInAction = false;
                break;

            case 3://about menu
                AboutMenuCanvas.transform.GetChild(0).gameObject.GetComponent<Animator>().SetTrigger("about_menu_in");
                AboutMenuCanvas.GetComponent<Canvas>().enabled = true;

                //скрыть основное меню
                gameObject.GetComponent<Canvas>().enabled = false;
                MenuInAction = false;
                break;
        }
    }
}
