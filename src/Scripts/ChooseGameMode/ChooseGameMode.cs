/*
 * Drives a match-setup menu where players pick a game mode, a win or kill target and a time limit,
 * then go on to level selection or a team screen, or back to character selection. Once the intro
 * animation has finished, Update polls Rewired input each frame. The vertical axis cycles the
 * option in the focused row, and the horizontal axis moves focus between rows. Confirm and back
 * actions start transitions, most of them delayed by a sound clip length through Invoke. Row
 * choices live in LocalMenuCounters and are shown from the string arrays in LocalArraysArray, and
 * SaveGameState turns them into values on MatchSettingsManager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using SmartLocalization;
using UnityEngine.UI;

public class ChooseGameMode : MonoBehaviour
{
    public Canvas ChooseCharactersCanvas;
    public Canvas ChooseLevelCanvas;
    public Canvas CreateMatchMenuCanvas;
    /// <summary>
    /// Set by Initialize. Update calls it lazily because the Rewired players are only fetched after
    /// ReInput.isReady.
    /// </summary>
    private bool IsInitialized;
    private IList<Player> players;
    /// <summary>
    /// Only players with an entry here respond to menu input. RemapControllers fills it with one
    /// entry per counted controller.
    /// </summary>
    private PlayersData[] playersData;
    public Transform MenuParentTransform;
    public GameObject ItemsBcImageObject;
    /// <summary>
    /// Label arrays for the rows. RefreshLocalizedArrays overwrites fixed indexes with localized
    /// text, so the inspector values at those indexes are replaced.
    /// </summary>
    public string[] GameModeVariants;
    public string[] GameWinVariants;
    public string[] HeadHunterGameWinVariants;
    public string[] TimeVariants;
    public string[] CapturetheFlagGameWinVariants;
    /// <summary>
    /// SaveGameState indexes these with the row 1 or row 2 option counter, so each needs at least
    /// as many entries as that row has options.
    /// </summary>
    public int[] TotalKillsCountArr;
    public int[] TotalWinsCountArr;
    public float[] LevelTimeArr;
    public int[] CaptureTheFlagTimesArr;
    /// <summary>
    /// Maps a row to the labels shown for it: 0 modes, 1 win targets, 2 time limits, 3 head-hunter
    /// kill targets. The RefreshLocalArrayFor methods replace entries 1 and 2 with copies, which no
    /// longer follow later writes to the inspector arrays.
    /// </summary>
    private Dictionary<int, string[]> LocalArraysArray;
    /// <summary>
    /// Menu rows in focus order. The last row is hidden online, and the rows between the first and
    /// the last can be hidden when team deathmatch is not allowed.
    /// </summary>
    public GameObject[] MenuObjects;
    /// <summary>
    /// Index of the focused row in MenuObjects. RefreshGlobalMenu treats index 3 as the begin-game
    /// row.
    /// </summary>
    private int GlobalMenuItemsCounter;
    /// <summary>
    /// Edge latch for row changes. It is cleared when a move is taken and set again once the
    /// horizontal input returns to zero, so holding the stick moves focus only one step.
    /// </summary>
    private bool CanVerticalChoose;
    /// <summary>
    /// An axis value must exceed this magnitude to count as a move. Smaller non-zero values neither
    /// move nor re-arm the latches.
    /// </summary>
    private const float AnalogStickDeadZone = 0.5f;
    /// <summary>
    /// Edge latch for option changes inside a row. Despite its name, it is driven by the vertical
    /// axis and re-armed when that axis returns to zero.
    /// </summary>
    private bool CanHorizontalChoose;
    /// <summary>
    /// Selected option index per row, sized by EachMenuItemsContentCount. RefreshSubMenu also uses
    /// this length as the number of options each row wraps over.
    /// </summary>
    private int[] LocalMenuCounters;
    private int LocalArraysArrayCounter;
    public GameObject TeamDeathMatchCanvas;
    /// <summary>
    /// Input gate. It is set when the intro reports done, and cleared by offline confirm, by back
    /// and by the outro callback, so presses during a transition are ignored.
    /// </summary>
    private bool CanMoveNext;
    /// <summary>
    /// The focused row is scaled to 0.8 and a row losing focus back to 0.7.
    /// </summary>
    private const float ScaleInConst = 0.8f;
    private const float ScaleOutConst = 0.7f;
    private const float StartFightScaleInDelta = 0.1f;
    private const float StartFightScaleoutDelta = 0.2f;
    /// <summary>
    /// True when more than two players are in the game. RefreshView reads this count from
    /// PlayerPrefs, and the rows after the mode row stay visible with team deathmatch chosen only
    /// when it holds.
    /// </summary>
    private bool CanChooseTeamDeathMatch;
    /// <summary>
    /// Tells MenuStartAnimationOutHasDone whether the outro should open the team screen.
    /// </summary>
    private bool ShowTeamDeathMatchCanvas;
    public GameObject TDMWarningObject;
    public GameObject BeginGameButton;
    /// <summary>
    /// Scene load started by LoadLevelThread. It is held back from activating until
    /// LoadLevelAfterCourutine runs.
    /// </summary>
    private AsyncOperation asyncLoadOperation;
    /// <summary>
    /// Index 0 plays the whoosh clips and index 1 plays FightSound. The Invoke delays read the clip
    /// lengths on these sources.
    /// </summary>
    AudioSource[] audioSources;

    public AudioClip MenuEnterSwoosh;
    public AudioClip MenuOutWhoosh;
    public AudioClip MenuChooseClickSound;
    public AudioClip StartGameSound;
    /// <summary>
    /// Local positions for the selection highlight, one per row index.
    /// </summary>
    public Vector2[] BcChooseImageCoords;
    /// <summary>
    /// Length of LocalMenuCounters. RefreshSubMenu treats its last index as a row without options.
    /// </summary>
    public int EachMenuItemsContentCount;
    public AudioClip FightSound;
    /// <summary>
    /// Output range for CorrectSoundVolume: x at volume 0 and y at volume 1.
    /// </summary>
    public Vector2 SoundVolumeLimit;
    /// <summary>
    /// One-shot flags, one per scroll direction for each mode. When capture-the-flag or head-hunter
    /// is entered, the related rows are reset to default options only if that direction's flag is
    /// clear. Only a move in the same direction that leaves the mode clears the flag.
    /// </summary>
    private bool CaptureTheFlagTimeUpperRefresh;
    private bool CaptureTheFlagTimeBottomRefresh;
    private bool HeadHunterTimeUpperRefresh;
    private bool HeadHunterTimeBottomRefresh;

    /// <summary>
    /// Sets up first-row focus, option counters and label arrays. Update's input handling indexes
    /// LocalMenuCounters and LocalArraysArray, so this must have run first.
    /// </summary>
    private void Start()
    {
        GlobalMenuItemsCounter = 0;
        // The first row starts focused at the enlarged scale.
        MenuObjects[GlobalMenuItemsCounter].transform.localScale = new Vector3(ScaleInConst, ScaleInConst, ScaleInConst);

        // Online matches drop the last row. RefreshGlobalMenu also steers focus away from index 3
        // when online.
        if (MatchSettingsManager.OnlinePlaying)
        {
            MenuObjects[MenuObjects.Length - 1].SetActive(false);
        }
        else
        {
            MenuObjects[MenuObjects.Length - 1].SetActive(true);
        }

        LocalMenuCounters = new int[EachMenuItemsContentCount];
        LocalArraysArray = new Dictionary<int, string[]>();
        // Localized strings are written before the arrays are registered. The dictionary holds the
        // same array objects, so later RefreshLocalizedArrays calls change what rows show until
        // RefreshSubMenu swaps copies in.
        RefreshLocalizedArrays();
        LocalArraysArray.Add(0, GameModeVariants);
        LocalArraysArray.Add(1, GameWinVariants);
        LocalArraysArray.Add(2, TimeVariants);
        LocalArraysArray.Add(3, HeadHunterGameWinVariants);

        // Relies on at least two AudioSource components on this object, as described at
        // audioSources.
        audioSources = GetComponents<AudioSource>();

        CorrectSoundVolume(GlobalGameSoundManager.GetSoundVolume());

        CanHorizontalChoose = true;
        CanVerticalChoose = true;
        // The highlight starts on row 0.
        ItemsBcImageObject.transform.localPosition = BcChooseImageCoords[0];
    }
    /// <summary>
    /// Recomputes whether team deathmatch is allowed. If it is already selected on the mode row and
    /// not allowed, hides the other option rows, shows the warning and locks row navigation. Also
    /// toggles child objects that differ between online and offline.
    /// </summary>
    private void RefreshView()
    {
        var playersCount = PlayerPrefs.GetInt(Globals.TotalInGamePlayersCountString);
        // With two players this is false; with three or four it is true.
        CanChooseTeamDeathMatch = playersCount > 2 ? true : false;
        if (MatchSettingsManager.OnlinePlaying)
        {
            if (LocalMenuCounters[GlobalMenuItemsCounter] == 1 && GlobalMenuItemsCounter == 0)
            {
                // Online, the loop stops before the last row, which stays hidden.
                for (int i = 1; i < MenuObjects.Length - 1; i++)
                {
                    MenuObjects[i].SetActive(CanChooseTeamDeathMatch);
                }
                TDMWarningObject.SetActive(!CanChooseTeamDeathMatch);
                // Locking row navigation keeps focus on the mode row while the chosen mode is
                // unavailable.
                CanVerticalChoose = CanChooseTeamDeathMatch;
            }
            // The path is positional: the last child of this object, that child's last child, then
            // its child 1. Reordering the hierarchy changes what gets toggled.
            this.transform.GetChild(this.transform.childCount - 1).GetChild(transform.GetChild(this.transform.childCount - 1).childCount - 1).GetChild(1).gameObject.SetActive(true);
            this.transform.GetChild(this.transform.childCount - 1).GetChild(transform.GetChild(this.transform.childCount - 1).childCount - 4).gameObject.SetActive(false);
        }
        else
        {
            if (LocalMenuCounters[GlobalMenuItemsCounter] == 1 && GlobalMenuItemsCounter == 0)
            {
                TDMWarningObject.SetActive(!CanChooseTeamDeathMatch);
                CanVerticalChoose = CanChooseTeamDeathMatch;
                for (int i = 1; i < MenuObjects.Length -1; i++)
                {
                    MenuObjects[i].SetActive(CanChooseTeamDeathMatch);
                }
            }
            // Offline, the last row is made visible here as well as in Start.
            MenuObjects[MenuObjects.Length - 1].SetActive(true);
            this.transform.GetChild(this.transform.childCount - 1).GetChild(transform.GetChild(this.transform.childCount - 1).childCount - 1).GetChild(1).gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Entry point when this menu is shown. Row visibility is refreshed from the current player
    /// count before the intro trigger fires, so the animation plays with the right rows.
    /// </summary>
    public void AnimationIn()
    {
        RefreshView();
        PlayWhooshInSound();
        this.transform.GetChild(1).gameObject.GetComponent<Animator>().SetTrigger("choosegamemodein");
    }
    /// <summary>
    /// Reloads localized labels and redraws the three option rows from their current counters.
    /// Labels come from whatever arrays LocalArraysArray holds at that moment.
    /// </summary>
    public void RefreshLanguageForMenuView()
    {
        RefreshLocalizedArrays();
        MenuParentTransform.GetChild(0).GetChild(0).GetChild(0).gameObject.GetComponent<Text>().text = LocalArraysArray[0][LocalMenuCounters[0]].ToString();
        MenuParentTransform.GetChild(1).GetChild(0).GetChild(0).gameObject.GetComponent<Text>().text = LocalArraysArray[1][LocalMenuCounters[1]].ToString();
        MenuParentTransform.GetChild(2).GetChild(0).GetChild(0).gameObject.GetComponent<Text>().text = LocalArraysArray[2][LocalMenuCounters[2]].ToString();
    }
    /// <summary>
    /// Writes localized text into fixed indexes, so GameModeVariants, GameWinVariants and
    /// HeadHunterGameWinVariants each need at least four entries and TimeVariants at least three.
    /// Other indexes keep their inspector values.
    /// </summary>
    private void RefreshLocalizedArrays()
    {
        TimeVariants[2] = LanguageManager.Instance.GetTextValue("ChooseGameMode.NoTime");
        GameModeVariants[0] = LanguageManager.Instance.GetTextValue("ChooseGameMode.DeathMatch");
        GameModeVariants[1] = LanguageManager.Instance.GetTextValue("ChooseGameMode.TDM");
        GameModeVariants[2] = LanguageManager.Instance.GetTextValue("ChooseGameMode.CTF");
        GameModeVariants[3] = LanguageManager.Instance.GetTextValue("ChooseGameMode.HeadHunter");
        GameWinVariants[0] = LanguageManager.Instance.GetTextValue("ChooseGameMode.10Wins");
        GameWinVariants[1] = LanguageManager.Instance.GetTextValue("ChooseGameMode.20Wins");
        GameWinVariants[2] = LanguageManager.Instance.GetTextValue("ChooseGameMode.30Wins");
        GameWinVariants[3] = LanguageManager.Instance.GetTextValue("ChooseGameMode.5Wins");
        HeadHunterGameWinVariants[0] = LanguageManager.Instance.GetTextValue("ChooseGameMode.20Kills");
        HeadHunterGameWinVariants[1] = LanguageManager.Instance.GetTextValue("ChooseGameMode.30Kills");
        HeadHunterGameWinVariants[2] = LanguageManager.Instance.GetTextValue("ChooseGameMode.5Kills");
        HeadHunterGameWinVariants[3] = LanguageManager.Instance.GetTextValue("ChooseGameMode.10Kills");
    }
    /// <summary>
    /// Maps a 0 to 1 volume linearly into SoundVolumeLimit for every source in audioSources. For
    /// example, limits (0.2, 0.8) and newVolume 0.5 give 0.2 + 0.6 × 0.5 = 0.5.
    /// </summary>
    public void CorrectSoundVolume(float newVolume)
    {
        foreach (var source in audioSources)
        {
            var volume = SoundVolumeLimit.x + (SoundVolumeLimit.y - SoundVolumeLimit.x) * newVolume;
            source.volume = volume;
        }
    }

    /// <summary>
    /// Builds playersData from the joystick count and leaves keyboard maps enabled only for the
    /// last counted player. Nothing is built when Rewired reports one player or fewer.
    /// </summary>
    private void RemapControllers()
    {
        if (players.Count > 1)
        {
            // Max players =4
            var playerCount = Input.GetJoystickNames().Length + 1;
            playerCount = playerCount > Globals.MaxPlayerCount ? Globals.MaxPlayerCount : playerCount;
            playersData = new PlayersData[playerCount];

            for (int i = 0; i < playerCount; i++)
            {
                players[i].controllers.maps.SetMapsEnabled(false, "Keyboard");
                playersData[i] = new PlayersData(players[i]);
            }

            // In that example only index 2 keeps keyboard maps, while indexes 0 and 1 have theirs
            // disabled.
            players[playerCount - 1].controllers.maps.SetMapsEnabled(true, "Keyboard");
        }
    }
    /// <summary>
    /// Called when the intro finishes. Opens the input gate and starts the highlight animation.
    /// </summary>
    public void MenuStartAnimationHasDone() 
    {
        CanMoveNext = true;
        ItemsBcImageObject.SetActive(true);
        ItemsBcImageObject.GetComponent<Animator>().SetTrigger("anim_selection");
    }
    /// <summary>
    /// Called when the outro finishes. Hides this canvas and, if GoToTeamDeathMatch set
    /// ShowTeamDeathMatchCanvas, shows the team canvas and starts its animation.
    /// </summary>
    public void MenuStartAnimationOutHasDone() 
    {
        this.GetComponent<Canvas>().enabled = false;
        CanMoveNext = false;
        if (ShowTeamDeathMatchCanvas)
        {
            TeamDeathMatchCanvas.GetComponent<Canvas>().enabled = true;
            TeamDeathMatchCanvas.GetComponent<ChooseTeam>().AnimIn();
        }
    }
    private void Initialize()
    {
        players = ReInput.players.GetPlayers();

        IsInitialized = true;
        RemapControllers();
    }
    /// <summary>
    /// Polls input each frame while this canvas is visible and CanMoveNext is set. Back leaves the
    /// screen, online WeaponDrop continues to level selection, the vertical axis changes the
    /// focused row's option and the horizontal axis moves focus. Offline, Jump or Fire confirms.
    /// </summary>
    private void Update()
    {
        if (ReInput.isReady && this.GetComponent<Canvas>().enabled && CanMoveNext)
        {
            if (!IsInitialized)
                Initialize();

            // Only players that have an entry in playersData respond; input from others is
            // ignored.
            foreach (var player in players)
            {
                if (player.GetButtonDown("Back"))
                {
                    foreach (var playerData in playersData)
                    {
                        if (playerData.CurrentPlayer.id == player.id)
                        {
                            PlayStartGameSound();
                        }

                    }
                }
                
            }
            if (this.GetComponent<Canvas>().enabled) 
            {
                foreach (var player in players)
                {
                    if (player.GetButtonDown("Back"))
                    {
                        foreach (var playerData in playersData)
                        {
                            if (playerData.CurrentPlayer.id == player.id)
                            {
                                CanMoveNext = false;
                                PlayStartGameSound();
                                // If the team screen is open, Back closes it and shows this canvas
                                // again instead of leaving the menu.
                                if (TeamDeathMatchCanvas.GetComponent<Canvas>().enabled)
                                {
                                    TeamDeathMatchCanvas.GetComponent<Canvas>().enabled = false;
                                    gameObject.GetComponent<Canvas>().enabled = true;
                                }
                                else
                                {
                                    if (!MatchSettingsManager.OnlinePlaying)
                                    {
                                        GoToChooseCharactersBack();
                                    }
                                    else
                                    {
                                        // Online, leaving is blocked while the team deathmatch
                                        // warning is shown.
                                        if (!TDMWarningObject.activeSelf)
                                        {
                                            GoToChooseCharactersBack();
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Online matches confirm with WeaponDrop and switch to level selection once
                    // the fight clip has played, unless the warning is shown.
                    if (MatchSettingsManager.OnlinePlaying)
                    {
                        if (player.GetButtonDown("WeaponDrop"))
                        {
                            foreach (var playerData in playersData)
                            {
                                if (playerData.CurrentPlayer.id == player.id)
                                {
                                    PlayStartGameSound();
                                    if (!TDMWarningObject.activeSelf)
                                    {
                                        // The delay is the length of the clip on source 1, which
                                        // PlayStartGameSound has just set when FightSound is
                                        // assigned.
                                        Invoke("GoToChoosePlanet", audioSources[1].clip.length);
                                    }
                                }
                            }
                        }
                    }
                }
             }
            if (this.gameObject.GetComponent<Canvas>().enabled) 
            {
                foreach (var player in players)
                {
                    // The vertical axis changes the option within the focused row; the horizontal
                    // axis moves between rows.
                    float v = player.GetAxisRaw("Move Vertical"); // get input by name or action id
                    float h = player.GetAxisRaw("Move Horizontal");
                    if (v != 0)
                    {
                        foreach (var playerData in playersData)
                        {
                            if (playerData.CurrentPlayer.id == player.id)
                            {
                                this.RefreshSubMenu(v);
                                playerData.CurrentVerticalInput = v;
                                break;
                            }
                        }
                    }
                    // When the axis drops to zero after a non-zero reading, the zero is forwarded
                    // once so the called method re-arms its latch. The stored input keeps this
                    // from repeating on idle frames.
                    if (v == 0)
                    {
                        foreach (var playerData in playersData)
                        {
                            if (playerData.CurrentPlayer.id == player.id && playerData.CurrentVerticalInput != 0f)
                            {
                                this.RefreshSubMenu(v);
                                playerData.CurrentVerticalInput = v;
                                break;
                            }
                        }
                    }
                    if (h != 0)
                    {
                        foreach (var playerData in playersData)
                        {
                            if (playerData.CurrentPlayer.id == player.id)
                            {
                                this.RefreshGlobalMenu(h);

                                playerData.CurrentHorizontalInput = h;
                                break;
                            }
                        }
                    }
                    // The same release handling, for row changes.
                    if (h == 0)
                    {
                        foreach (var playerData in playersData)
                        {
                            if (playerData.CurrentPlayer.id == player.id && playerData.CurrentHorizontalInput != 0f)
                            {
                                this.RefreshGlobalMenu(h);

                                playerData.CurrentHorizontalInput = h;
                                break;
                            }
                        }
                    }
                }

                foreach (var player in players)
                {
                    // Players with a joystick confirm with Jump; keyboard-only players confirm
                    // with Fire.
                    string actionName = player.controllers.joystickCount > 0 ? "Jump" : "Fire";
                    if (player.GetButtonDown(actionName))
                    {
                        foreach (var playerData in playersData)
                        {
                            if (playerData.CurrentPlayer.id == player.id)
                            {
                                // Clearing CanMoveNext first means a second confirm from another
                                // player in the same frame does nothing.
                                if (!MatchSettingsManager.OnlinePlaying && CanMoveNext)
                                {
                                    CanMoveNext = false;
                                    SaveGameState();
                                    // Mode index 1 goes to the team screen; all other modes go to
                                    // level selection.
                                    if (LocalMenuCounters[0] == 1)
                                    {
                                        GoToTeamDeathMatch();
                                    }
                                    else
                                    {
                                        StartGame();
                                    }
                                }

                            }
                        }
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Leaves for level selection. Plays the outro sounds, runs the menu's out animation if the
    /// canvas is visible, and schedules GoToChoosePlanet after the fight clip. Nothing happens when
    /// FightSound is unassigned.
    /// </summary>
    public void StartGame()
    {
        if (FightSound)
        {
            // Clearing the flag keeps the outro callback from opening the team screen.
            ShowTeamDeathMatchCanvas = false;
            PlaywhooshOutSound();
            PlayStartGameSound();
            if (this.GetComponent<Canvas>().enabled)
            {
                this.transform.gameObject.GetComponentInChildren<ChooseGameModeMenuAnimCallback>().ChooseMenuAnimationOut();
            }
            Invoke("GoToChoosePlanet", audioSources[1].clip.length);
            ItemsBcImageObject.SetActive(false);
        }
    }
    /// <summary>
    /// Goes to the team screen. Unlike StartGame it schedules nothing; opening the team canvas is
    /// left to MenuStartAnimationOutHasDone, which checks the flag set here.
    /// </summary>
    private void GoToTeamDeathMatch()
    {
        ShowTeamDeathMatchCanvas = true;
        PlaywhooshOutSound();
        PlayStartGameSound();
        this.transform.gameObject.GetComponentInChildren<ChooseGameModeMenuAnimCallback>().ChooseMenuAnimationOut();
        ItemsBcImageObject.SetActive(false);
    }
    private void PlayWhooshInSound()
    {
        if (MenuEnterSwoosh)
        {
            audioSources[0].clip = MenuEnterSwoosh;
            audioSources[0].Play();
        }
    }
    private void PlaywhooshOutSound()
    {
        if (MenuOutWhoosh)
        {
            audioSources[0].clip = MenuOutWhoosh;
            audioSources[0].Play();
        }
    }
    private void PlayStartGameSound()
    {
        if (FightSound)
        {
            audioSources[1].clip = FightSound;
            audioSources[1].Play();
        }
    }
    /// <summary>
    /// Back path. Runs the out animation and switches to character selection after the length of
    /// the clip currently on source 0.
    /// </summary>
    private void GoToChooseCharactersBack()
    {
        ShowTeamDeathMatchCanvas = false;
        ItemsBcImageObject.SetActive(false);
        this.transform.gameObject.GetComponentInChildren<ChooseGameModeMenuAnimCallback>().ChooseMenuAnimationOut();
        Invoke("GoToChooseCharacters", audioSources[0].clip.length);
    }
    /// <summary>
    /// Switches to level selection and tells that screen whether the team canvas was open. The flag
    /// must be read before the team canvas is disabled at the end.
    /// </summary>
    private void GoToChoosePlanet()
    {
        PlaywhooshOutSound();
        if (TeamDeathMatchCanvas.GetComponent<Canvas>().enabled)
        {
            this.ChooseLevelCanvas.gameObject.GetComponent<ChoosePlanetCanvas>().NavigatedFromTdmCanvas = true;
        }
        else
        {
            this.ChooseLevelCanvas.gameObject.GetComponent<ChoosePlanetCanvas>().NavigatedFromTdmCanvas = false;
        }
        this.GetComponent<Canvas>().enabled = false;
        this.ChooseLevelCanvas.enabled = true;
        this.ChooseLevelCanvas.gameObject.GetComponent<ChoosePlanetCanvas>().ZoomInAnim();
        this.TeamDeathMatchCanvas.GetComponent<Canvas>().enabled = false;
    }
    /// <summary>
    /// Offline, returns to character selection and clears its GameIsStarting. Online, saves the
    /// current choices and reopens the match creation menu instead.
    /// </summary>
    private void GoToChooseCharacters()
    {
        if (!MatchSettingsManager.OnlinePlaying)
        {
            this.GetComponent<Canvas>().enabled = false;
            this.ChooseCharactersCanvas.enabled = true;
            this.ChooseCharactersCanvas.GetComponent<ChooseCharactersMenu>().GameIsStarting = false;
        }
        else
        {
            SaveGameState();
            CreateMatchMenuCanvas.GetComponent<Canvas>().enabled = true;
            this.GetComponent<Canvas>().enabled = false;
            CreateMatchMenuCanvas.GetComponent<CreateMatchCanvas>().MenuIn(true);
        }
    }
    /// <summary>
    /// Starts loading the ChooseLevel scene without activating it, then lets RunLevelClose play the
    /// closing animation. Activation waits for LoadLevelAfterCourutine.
    /// </summary>
    IEnumerator LoadLevelThread()
    {
        asyncLoadOperation = Application.LoadLevelAsync("ChooseLevel");
        asyncLoadOperation.allowSceneActivation = false;
        RunLevelClose();
        yield return asyncLoadOperation;
    }
    /// <summary>
    /// Plays the close animation on the last child and schedules scene activation two seconds
    /// later. Also disables this component, so Update stops handling input in the meantime.
    /// </summary>
    void RunLevelClose()
    {
        this.transform.GetChild(this.transform.childCount - 1).gameObject.GetComponent<OpenChooseCharacters>().CloseLevel();
        Invoke("LoadLevelAfterCourutine", 2f);
        GetComponent<ChooseGameMode>().enabled = false;
    }
    /// <summary>
    /// Releases the scene load held back in LoadLevelThread.
    /// </summary>
    void LoadLevelAfterCourutine()
    {
        asyncLoadOperation.allowSceneActivation = true;
    }
    /// <summary>
    /// Writes the chosen rows to MatchSettingsManager: the mode index, then a kill or win target
    /// and a time limit whose source arrays depend on the mode. For example, mode 2 with row 2 at
    /// index 2 stores CaptureTheFlagTimesArr[2], and mode 3 with row 1 at index 0 stores
    /// TotalKillsCountArr[0].
    /// </summary>
    public void SaveGameState()
    {
        //Saving game mode
        MatchSettingsManager.Matchtype = LocalMenuCounters[0];
        //Saving game kills/wins
        MatchSettingsManager.KillsCount = LocalMenuCounters[0] == 3 ? TotalKillsCountArr[LocalMenuCounters[1]] : TotalWinsCountArr[LocalMenuCounters[1]];

        //Saving level time
        MatchSettingsManager.TotalLevelTime = LocalMenuCounters[0] == 2 ? CaptureTheFlagTimesArr[LocalMenuCounters[2]] : LevelTimeArr[LocalMenuCounters[2]];
    }
    /// <summary>
    /// Swaps the time row's labels and redraws its text. True fills the row's current array with
    /// capture-the-flag labels; false installs a fresh copy of TimeVariants. RefreshSubMenu always
    /// calls it with false first, so the true branch writes into that copy rather than into
    /// TimeVariants.
    /// </summary>
    private void RefreshLocalArrayForCaptureTheFlag(bool refreshFlag)
    {
        if (refreshFlag)
        {
            var array = LocalArraysArray[2];
            // Loops over the current array's length, so CapturetheFlagGameWinVariants needs at
            // least that many entries.
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = CapturetheFlagGameWinVariants[i];
            }
            LocalArraysArray[2] = array;
            MenuParentTransform.GetChild(2).GetChild(0).GetChild(0).gameObject.GetComponent<Text>().text = LocalArraysArray[2][LocalMenuCounters[2]].ToString();
        }
        else
        {
            // The copy always has four entries, so TimeVariants needs at least four.
            var array = new string[4];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = TimeVariants[i];
            }
            LocalArraysArray[2] = array;
            MenuParentTransform.GetChild(2).GetChild(0).GetChild(0).gameObject.GetComponent<Text>().text = LocalArraysArray[2][LocalMenuCounters[2]].ToString();
        }
    }
    /// <summary>
    /// Same swap for the win-target row, using HeadHunterGameWinVariants for true and
    /// GameWinVariants for false. The true branch draws its label from entry 3, which holds the
    /// same head-hunter strings.
    /// </summary>
    private void RefreshLocalArrayForHeadHunter(bool refreshFlag)
    {
        if (refreshFlag)
        {
            var array = LocalArraysArray[1];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = HeadHunterGameWinVariants[i];
            }
            LocalArraysArray[1] = array;
            MenuParentTransform.GetChild(1).GetChild(0).GetChild(0).gameObject.GetComponent<Text>().text = LocalArraysArray[3][LocalMenuCounters[1]].ToString();
        }
        else
        {
            var array = new string[4];
            for (int i = 0; i < array.Length; i++)
            {
                array[i] = GameWinVariants[i];
            }
            LocalArraysArray[1] = array;
            MenuParentTransform.GetChild(1).GetChild(0).GetChild(0).gameObject.GetComponent<Text>().text = LocalArraysArray[1][LocalMenuCounters[1]].ToString();
        }
    }
    /// <summary>
    /// Cycles the focused row's option when the vertical input passes the dead zone, once per push
    /// through CanHorizontalChoose. On the mode row it also toggles the per-mode indicator children
    /// and applies the team deathmatch rule. It then swaps the labels and defaults of rows 1 and 2
    /// for capture-the-flag and head-hunter.
    /// </summary>
    private void RefreshSubMenu(float vertical)
    {
        // The last counter index has no options, so nothing changes while it is focused; with four
        // counters that is row 3.
        if (GlobalMenuItemsCounter == LocalMenuCounters.Length - 1) { return; }
        // Pushing the stick down (negative) moves to the next option.
        if (vertical < -AnalogStickDeadZone && CanHorizontalChoose)
        {
            CanHorizontalChoose = false;
            if (GlobalMenuItemsCounter == 0)
            {
                // Indicator children under child 2 of the mode row are indexed by mode. The old
                // one is hidden before the counter changes, and the new one is shown after.
                MenuParentTransform.GetChild(GlobalMenuItemsCounter).GetChild(2).GetChild(LocalMenuCounters[GlobalMenuItemsCounter]).gameObject.SetActive(false);
            }
            LocalMenuCounters[GlobalMenuItemsCounter]++;
            // Checked before wrapping. Value 1 is team deathmatch, whose availability decides
            // whether the other rows stay visible.
            if (LocalMenuCounters[GlobalMenuItemsCounter] == 1 && GlobalMenuItemsCounter == 0)
            {
                for (int i = 1; i < MenuObjects.Length - (MatchSettingsManager.OnlinePlaying ? 1 : 0); i++)
                {
                    MenuObjects[i].SetActive(CanChooseTeamDeathMatch);
                }
                TDMWarningObject.SetActive(!CanChooseTeamDeathMatch);
                CanVerticalChoose = CanChooseTeamDeathMatch;
            }
            else
            {
                for (int i = 1; i < MenuObjects.Length - (MatchSettingsManager.OnlinePlaying ? 1 : 0); i++)
                {
                    MenuObjects[i].SetActive(true);
                }
                TDMWarningObject.SetActive(false);
            }
            // Wraps past the last option; with four counters, 3 becomes 4 and then 0.
            if (LocalMenuCounters[GlobalMenuItemsCounter] > LocalMenuCounters.Length - 1) { LocalMenuCounters[GlobalMenuItemsCounter] = 0; }
            MenuParentTransform.GetChild(GlobalMenuItemsCounter).GetChild(0).GetChild(0).gameObject.GetComponent<Text>().text = LocalArraysArray[GlobalMenuItemsCounter][LocalMenuCounters[GlobalMenuItemsCounter]].ToString();
            if (GlobalMenuItemsCounter == 0)
            {
                MenuParentTransform.GetChild(GlobalMenuItemsCounter).GetChild(2).GetChild(LocalMenuCounters[GlobalMenuItemsCounter]).gameObject.SetActive(true);
            }
            if (MenuChooseClickSound)
            {
                MenuParentTransform.gameObject.GetComponent<AudioSource>().clip = MenuChooseClickSound;
                MenuParentTransform.gameObject.GetComponent<AudioSource>().Play();
            }
            // Rows 1 and 2 go back to the standard label arrays first, then are replaced if the
            // new mode needs its own labels.
            if (GlobalMenuItemsCounter == 0)
            {
                RefreshLocalArrayForCaptureTheFlag(false);
                RefreshLocalArrayForHeadHunter(false);
                // Entering capture-the-flag sets row 1 to option 3 and row 2 to option 2, writing
                // their labels directly, when this direction's flag is clear.
                if (LocalMenuCounters[0] == 2 && GlobalMenuItemsCounter == 0)
                {
                    RefreshLocalArrayForCaptureTheFlag(true);
                    if (!CaptureTheFlagTimeUpperRefresh)
                    {
                        CaptureTheFlagTimeUpperRefresh = true;
                        MenuParentTransform.GetChild(1).GetChild(0).GetChild(0).gameObject.GetComponent<Text>().text = GameWinVariants[3];
                        LocalMenuCounters[1] = 3;
                        MenuParentTransform.GetChild(2).GetChild(0).GetChild(0).gameObject.GetComponent<Text>().text = CapturetheFlagGameWinVariants[2];
                        LocalMenuCounters[2] = 2;
                    }
                }
                else if (LocalMenuCounters[0] != 2)
                {
                    CaptureTheFlagTimeUpperRefresh = false;
                }
                // Entering head-hunter resets only the time row, to option 2, whose label is
                // TimeVariants[2].
                if (LocalMenuCounters[0] == 3)
                {
                    RefreshLocalArrayForHeadHunter(true);
                    if (!HeadHunterTimeUpperRefresh)
                    {
                        HeadHunterTimeUpperRefresh = true;
                        MenuParentTransform.GetChild(2).GetChild(0).GetChild(0).gameObject.GetComponent<Text>().text = TimeVariants[2];
                        LocalMenuCounters[2] = 2;
                    }
                }
                else
                {
                    HeadHunterTimeUpperRefresh = false;
                }
            }
        }
        // Pushing the stick up moves to the previous option. This mirrors the branch above, but
        // also re-arms row navigation when team deathmatch is not the new choice.
        if (vertical > AnalogStickDeadZone && CanHorizontalChoose)
        {
            CanHorizontalChoose = false;
            if (GlobalMenuItemsCounter == 0)
            {
                MenuParentTransform.GetChild(GlobalMenuItemsCounter).GetChild(2).GetChild(LocalMenuCounters[GlobalMenuItemsCounter]).gameObject.SetActive(false);
            }
            LocalMenuCounters[GlobalMenuItemsCounter]--;
            if (LocalMenuCounters[GlobalMenuItemsCounter] == 1 && GlobalMenuItemsCounter == 0)
            {
                for (int i = 1; i < MenuObjects.Length - (MatchSettingsManager.OnlinePlaying ? 1 : 0); i++)
                {
                    MenuObjects[i].SetActive(CanChooseTeamDeathMatch);
                }
                TDMWarningObject.SetActive(!CanChooseTeamDeathMatch);
                CanVerticalChoose = CanChooseTeamDeathMatch;
            }
            else
            {
                for (int i = 1; i < MenuObjects.Length - (MatchSettingsManager.OnlinePlaying ? 1 : 0); i++)
                {
                    MenuObjects[i].SetActive(true);
                }
                TDMWarningObject.SetActive(false);
                CanVerticalChoose = true;
            }
            // Wraps below zero to the last option; with four counters, 0 becomes -1 and then 3.
            if (LocalMenuCounters[GlobalMenuItemsCounter] < 0) { LocalMenuCounters[GlobalMenuItemsCounter] = LocalMenuCounters.Length-1; }
            MenuParentTransform.GetChild(GlobalMenuItemsCounter).GetChild(0).GetChild(0).gameObject.GetComponent<Text>().text = LocalArraysArray[GlobalMenuItemsCounter][LocalMenuCounters[GlobalMenuItemsCounter]].ToString();
            if(GlobalMenuItemsCounter == 0)
            {
                MenuParentTransform.GetChild(GlobalMenuItemsCounter).GetChild(2).GetChild(LocalMenuCounters[GlobalMenuItemsCounter]).gameObject.SetActive(true);
            }
            if (MenuChooseClickSound)
            {
                MenuParentTransform.gameObject.GetComponent<AudioSource>().clip = MenuChooseClickSound;
                MenuParentTransform.gameObject.GetComponent<AudioSource>().Play();
            }
            if(GlobalMenuItemsCounter == 0)
            {
                RefreshLocalArrayForCaptureTheFlag(false);
                RefreshLocalArrayForHeadHunter(false);
                if (LocalMenuCounters[0] == 2 && GlobalMenuItemsCounter == 0)
                {
                    RefreshLocalArrayForCaptureTheFlag(true);
                    if (!CaptureTheFlagTimeBottomRefresh)
                    {
                        CaptureTheFlagTimeBottomRefresh = true;
                        MenuParentTransform.GetChild(1).GetChild(0).GetChild(0).gameObject.GetComponent<Text>().text = GameWinVariants[3];
                        LocalMenuCounters[1] = 3;
                        MenuParentTransform.GetChild(2).GetChild(0).GetChild(0).gameObject.GetComponent<Text>().text = CapturetheFlagGameWinVariants[2];
                        LocalMenuCounters[2] = 2;
                    }
                }
                else if (LocalMenuCounters[0] != 2)
                {
                    CaptureTheFlagTimeBottomRefresh = false;
                }
                if (LocalMenuCounters[0] == 3)
                {
                    RefreshLocalArrayForHeadHunter(true);
                    if (!HeadHunterTimeBottomRefresh)
                    {
                        HeadHunterTimeBottomRefresh = true;
                        MenuParentTransform.GetChild(2).GetChild(0).GetChild(0).gameObject.GetComponent<Text>().text = TimeVariants[2];
                        LocalMenuCounters[2] = 2;
                    }
                }
                else
                {
                    HeadHunterTimeBottomRefresh = false;
                }
            }
        }
        // Only an exact zero re-arms option changes; values inside the dead zone leave the latch
        // as it is.
        if (vertical == 0f)
        {
            CanHorizontalChoose = true;
        }
        // Online, the last child of this object's last child is shown only while the team
        // deathmatch warning is hidden.
        if (MatchSettingsManager.OnlinePlaying)
        {
            GameObject currentMenu = this.transform.GetChild(this.transform.childCount - 1).gameObject;
            currentMenu.transform.GetChild(currentMenu.transform.childCount - 1).gameObject.SetActive(!TDMWarningObject.activeSelf);
        }
    }
    /// <summary>
    /// Moves focus between rows. Update passes it the horizontal axis even though the parameter is
    /// named vertical, and CanVerticalChoose latches it so each push moves one step.
    /// </summary>
    private void RefreshGlobalMenu(float vertical)
    {
        if (GlobalMenuItemsCounter < LocalMenuCounters.Length)
        {
            // While team deathmatch is chosen but not allowed, focus stays on the mode row and the
            // latch stays armed.
            if (LocalMenuCounters[GlobalMenuItemsCounter] == 1 && GlobalMenuItemsCounter == 0 && !CanChooseTeamDeathMatch)
            {
                CanVerticalChoose = true;
                return;
            }
        }
        // Positive input moves focus forward.
        if (vertical > AnalogStickDeadZone && CanVerticalChoose)
        {
            CanVerticalChoose = false;
            MenuObjects[GlobalMenuItemsCounter].transform.localScale = new Vector3(ScaleOutConst, ScaleOutConst, ScaleOutConst);
            if (GlobalMenuItemsCounter == 3)
            {
                BeginGameButton.SetActive(false);
            }
            if (GlobalMenuItemsCounter < MenuObjects.Length)
            {
                MenuObjects[GlobalMenuItemsCounter].transform.gameObject.GetComponent<Animator>().enabled = false;
            }
            GlobalMenuItemsCounter++;
            if (GlobalMenuItemsCounter < MenuObjects.Length)
            {
                // Only one inactive row is skipped per step.
                if (!MenuObjects[GlobalMenuItemsCounter].activeSelf) { GlobalMenuItemsCounter++; }
            }
            // Online example with four rows: from row 2, row 3 is inactive, so the counter becomes
            // 4 and then wraps to 0.
            if (GlobalMenuItemsCounter > MenuObjects.Length - 1) { GlobalMenuItemsCounter = 0; }
            if (MatchSettingsManager.OnlinePlaying)
            {
                if (GlobalMenuItemsCounter == 3)
                {
                    GlobalMenuItemsCounter = 0;
                }
            }

            // The newly focused row is enlarged and its animator enabled; above, the previous row
            // was shrunk to 0.7 and its animator disabled.
            MenuObjects[GlobalMenuItemsCounter].transform.localScale = new Vector3(ScaleInConst, ScaleInConst, ScaleInConst);
            if (GlobalMenuItemsCounter < MenuObjects.Length)
            {
                MenuObjects[GlobalMenuItemsCounter].transform.gameObject.GetComponent<Animator>().enabled = true;
            }
            if (GlobalMenuItemsCounter == 3)
            {
                BeginGameButton.SetActive(true);
            }
            if (MenuChooseClickSound)
            {
                MenuParentTransform.gameObject.GetComponent<AudioSource>().clip = MenuChooseClickSound;
                MenuParentTransform.gameObject.GetComponent<AudioSource>().Play();
            }
            ItemsBcImageObject.SetActive(true);
            // The highlight moves to the position stored for the new row. Row 3 shows the
            // highlight's child image instead of its own image.
            ItemsBcImageObject.transform.localPosition = new Vector2(BcChooseImageCoords[GlobalMenuItemsCounter].x, BcChooseImageCoords[GlobalMenuItemsCounter].y);
            ItemsBcImageObject.GetComponent<Animator>().SetTrigger("anim_selection");
            if(GlobalMenuItemsCounter != 3)
            {
                ItemsBcImageObject.GetComponent<Image>().enabled = true;
                ItemsBcImageObject.transform.GetChild(0).gameObject.GetComponent<Image>().enabled = false;
            } else 
            {
                ItemsBcImageObject.GetComponent<Image>().enabled = false;
                ItemsBcImageObject.transform.GetChild(0).gameObject.GetComponent<Image>().enabled = true;
            }
        }
        else if (vertical < -AnalogStickDeadZone && CanVerticalChoose)
        {
            // Negative input moves focus backward, mirroring the forward branch.
            CanVerticalChoose = false;
            MenuObjects[GlobalMenuItemsCounter].transform.localScale = new Vector3(ScaleOutConst, ScaleOutConst, ScaleOutConst);
            if (GlobalMenuItemsCounter == 3)
            {
                BeginGameButton.SetActive(false);
            }
            if (GlobalMenuItemsCounter < MenuObjects.Length)
            {
                MenuObjects[GlobalMenuItemsCounter].transform.gameObject.GetComponent<Animator>().enabled = false;
            }
            GlobalMenuItemsCounter--;
            if (GlobalMenuItemsCounter >= 0)
            {
                if (!MenuObjects[GlobalMenuItemsCounter].activeSelf) { GlobalMenuItemsCounter--; }
            }
            // Online example with four rows: from row 0, -1 wraps to 3, which is then mapped to 2
            // because the last row is hidden.
            if (GlobalMenuItemsCounter < 0) { GlobalMenuItemsCounter = MenuObjects.Length-1; }
            if (MatchSettingsManager.OnlinePlaying)
            {
                if (GlobalMenuItemsCounter == 3)
                {
                    GlobalMenuItemsCounter = 2;
                }
            }
            MenuObjects[GlobalMenuItemsCounter].transform.localScale = new Vector3(ScaleInConst, ScaleInConst, ScaleInConst);
            if (GlobalMenuItemsCounter < MenuObjects.Length)
            {
                MenuObjects[GlobalMenuItemsCounter].transform.gameObject.GetComponent<Animator>().enabled = true;
            }
            if (GlobalMenuItemsCounter == 3)
            {
                BeginGameButton.SetActive(true);
            }
            if (MenuChooseClickSound)
            {
                MenuParentTransform.gameObject.GetComponent<AudioSource>().clip = MenuChooseClickSound;
                MenuParentTransform.gameObject.GetComponent<AudioSource>().Play();
            }
            ItemsBcImageObject.SetActive(true);
            ItemsBcImageObject.transform.localPosition = new Vector2(BcChooseImageCoords[GlobalMenuItemsCounter].x, BcChooseImageCoords[GlobalMenuItemsCounter].y);
            ItemsBcImageObject.GetComponent<Animator>().SetTrigger("anim_selection");
            if (GlobalMenuItemsCounter != 3)
            {
                ItemsBcImageObject.GetComponent<Image>().enabled = true;
                ItemsBcImageObject.transform.GetChild(0).gameObject.GetComponent<Image>().enabled = false;
            }
            else
            {
                ItemsBcImageObject.GetComponent<Image>().enabled = false;
                ItemsBcImageObject.transform.GetChild(0).gameObject.GetComponent<Image>().enabled = true;
            }
        }
        // Only an exact zero re-arms row changes.
        if (vertical == 0f)
        {
            CanVerticalChoose = true;
        }
    }
}
