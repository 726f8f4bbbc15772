/*
 * Runs one match scene for both local play and online play over Unity's legacy RPC networking.
 * Start reads the match flags and finds the scene managers, then loads the level. InitGame sets
 * the mode and spawns characters. GameReady steps through the tutorial screens, and GameStart
 * leads to InGameProcess, which enables the characters and the timer. Each frame Update calls
 * UpdateCharacters, which checks the end-of-round and end-of-match rules for the current mode. A
 * finished round goes through LoadNextLevelAfterFightEnds to OpenLevelLoad and back into
 * LoadLevelAfterLevelCloses. The public flags GameIsStarted, LevelIsStarted, LevelIsEnded,
 * GameHasWon, GameOver and MatchHasEnded are shared state that stop the end handling from running
 * twice, and online only the server counts deaths and wins, then broadcasts the results as RPCs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Rewired;
using SmartLocalization;
using UnityEngine.SceneManagement;
using DigitalRuby.RainMaker;

public class GameManager : MonoBehaviour {

    /// <summary>
    /// When set, the tutorial flow is skipped and the game mode comes from CampaignMode (campaign
    /// or CaptureTheFlag). Difficulty comes from gameDifficultyToTest, time and kill target are
    /// fixed at 5 and 2, and one or two characters spawn without needing PlayerPrefs entries.
    /// </summary>
    public bool DevMode;
    /// <summary>
    /// Read only in DevMode, where InitGameState copies it into MatchSettingsManager.IsCampaign.
    /// </summary>
    public bool CampaignMode;
    /// <summary>
    /// Set once a player or team reaches the match target, or a campaign level is cleared. Locally
    /// it stops UpdateCharacters, and it blocks PauseGame.
    /// </summary>
    [HideInInspector]
    public bool GameHasWon = false;
    /// <summary>
    /// Set by ShowGameOver when every campaign character is dead and also by RestartGame. It stays
    /// true until InitGame clears it.
    /// </summary>
    [HideInInspector]
    public bool GameOver = false;
    public GameObject FlagPrefab;

    /// <summary>
    /// Rewired player list, filled lazily by Initialize on the first Update rather than in Awake or
    /// Start.
    /// </summary>
    private IList<Player> players;
    private Player OnlinePlayerInput;
    /// <summary>
    /// One entry per player that RemapControllers marked as playing. Update accepts the
    /// tutorial-dismiss press only from players listed here, so the list stays empty if there are
    /// fewer than two Rewired players.
    /// </summary>
    private List<PlayersData> playersData = new List<PlayersData>();
    /// <summary>
    /// Guards Initialize so the player list and controller remap happen once per GameManager
    /// instance.
    /// </summary>
    private bool IsInitialized = false;
    /// <summary>
    /// First stage of GameReady's tutorial sequence; set by RunFirstTutorial.
    /// </summary>
    private bool FirstTutorialHasShown;
    /// <summary>
    /// Second stage; set by RunGameModeImage, or directly in campaign where no mode image is shown.
    /// </summary>
    private bool GameModeImageHasShown;
    /// <summary>
    /// Last stage; once true, GameReady takes its final branch that hides the tutorial screens and
    /// starts fight counting.
    /// </summary>
    private bool AllTutorialsHasDone;

    [HideInInspector]
    public GameModeType CurrentGameModeType;
    
    private SpawnManager spawnManager;
    private LevelManager levelManager;
    private EnemyManager enemyManager;

    public enum GameModeType
    {
        DeathMatch,
        TeamDeathMatch,
        CaptureTheFlag,
        HeadHunter,
        Compaign
    }

    public enum GameDifficulty
    {
        Easy,
        Medium,
        Hard,
        Insanity
    }

    /// <summary>
    /// Holds the local match-type number as a compile-time constant taken from Globals.
    /// </summary>
    public static class MatchType
    {
        public const int Local = Globals.CampaignMatchTypeNumber;
    }

    public float MinZoomRange;
    public float MaxZoomRange;
    public float CameraFollowSpeed;
    public GameObject[] CharacterPrefabs;
    /// <summary>
    /// Characters still alive in the current round. UpdateCharacters removes dead ones, the camera
    /// follows these, and round-end checks count them.
    /// </summary>
    public List<GameObject> ActiveCharacters;
    /// <summary>
    /// Every character spawned for the current level, dead or alive. Its order matches the spawn
    /// order in InitCharacters and is used as the index space for winner lookups.
    /// </summary>
    public List<GameObject> AllCharactersInGame;

    [HideInInspector]
    public bool GameIsStarted = false;
    [HideInInspector]
    public bool GameIsPaused = false;
    [HideInInspector]
    public int CurrentPausePlayerIndex = 0;
    /// <summary>
    /// Ratio of the camera's orthographic size to the margin-reduced frustum height; set by
    /// CalcCameraFrustum.
    /// </summary>
    float ZoomRatio = 0;
    InGameHud inGameHud;
    [HideInInspector]
    public bool LevelIsEnded = false;
    [HideInInspector]
    public bool LevelIsStarted = false;

    [HideInInspector]
    public bool MatchHasEnded = false;
    [HideInInspector]
    public bool BigBangIsHappened = false;

    public float ZoomCameraLerpSpeed;
    public float OnePlayerMaximumZoomRange;
    [HideInInspector]
    public bool FirstInit = false;

    public GameObject PauseMenuObject;
    public GameObject GameWinObject;

    private float TotalGameTime;

    /// <summary>
    /// Last camera position reached while following characters. The camera eases back to it when no
    /// active characters remain.
    /// </summary>
    private Vector2 CameraLastPosition;
    /// <summary>
    /// Turned on in InitGameState and off once ActiveCharacters becomes empty, after which
    /// MoveCameraPerspective does nothing.
    /// </summary>
    private bool CameraMoveAvailable = false;

    private OpenLevelLoad openLevelLoad;
    
    /// <summary>
    /// Index in AllCharactersInGame of the character flagged LastWinner, or -1 if none. It is reset
    /// in OnEnable and InGameProcess and used to keep the crown on a previous winner who is tied.
    /// </summary>
    private int LastWinnerVikingIndex;

    /// <summary>
    /// Set by the first accepted button press in Update, so only that press can start GameReady
    /// from input; later stages are driven by Invoke calls.
    /// </summary>
    bool FirstTutorialDismissed;

    MusicManager musicManager;

    public float _wantedAspectRatio = 1.777f; // 16x9
    public bool landscapeModeOnly = true;
    public static bool _landscapeModeOnly = true;

    private static float wantedAspectRatio;

    private static Camera cam;
    private static Camera backgroundCam;

    [HideInInspector]
    public bool SceneIsUnloading;
    
    GameObject OnLinecharacterObject;
    int OnlineCharactersCount;
    /// <summary>
    /// Server-side record of network view IDs already asked to be destroyed, so a repeated request
    /// for the same ID does nothing.
    /// </summary>
    Dictionary<NetworkViewID, bool> NetworkObjectDestroyPool;

    /// <summary>
    /// Server-side map from each online character's view ID to whether it is still alive. Flipping
    /// an entry to false makes a repeated death report for the same character return early.
    /// </summary>
    Dictionary<NetworkViewID, bool> PlayersLiveMarks;

    /// <summary>
    /// Number of characters spawned by the last InitCharacters call.
    /// </summary>
    int JoinedCharacterCounter;
    
    /// <summary>
    /// Four slots in the fixed order Gunar, Einar, Alessa, Olaf. PlayerAssignValue marks a
    /// character key that already has a spawned character or a joined player, and
    /// NewPlayerJoinInput hands out the first unmarked slot.
    /// </summary>
    GlobalPlayer[] globalVikingNameMapper;

    [Header("Game Difficulty")]

    [HideInInspector]
    public GameDifficulty gameDifficulty;
    /// <summary>
    /// Difficulty used instead of the stored match setting when DevMode is on.
    /// </summary>
    public GameDifficulty gameDifficultyToTest;

    [Header("Game Difficulty Variables")]
    public int EasyModeLaunchCountPercentage;
    public int EasyModeEnemyLifePercentage;
    public int EasyModeEnemySpeedPercentage;
    public int[] EasyModeMultiplayerEnemyLifePercentage;
    public int[] EasyModeMultiplayerEnemyLaunchCountPercentage;

    [Header("")]
    public int MediumModeLaunchCountPercentage;
    public int MediumModeEnemyLifePercentage;
    public int MediumModeEnemySpeedPercentage;
    public int[] MediumModeMultiplayerEnemyLifePercentage;
    public int[] MediumMultiplayerEnemyLaunchCountPercentage;

    [Header("")]
    public int HardModeLaunchCountPercentage;
    public int HardModeEnemyLifePercentage;
    public int HardModeEnemySpeedPercentage;
    public int[] HardModeMultiplayerEnemyLifePercentage;
    public int[] HardMultiplayerEnemyLaunchCountPercentage;

    [Header("")]
    public int ExtremeModeLaunchCountPercentage;
    public int ExtremeModeEnemyLifePercentage;
    public int ExtremeModeEnemySpeedPercentage;
    public int[] ExtremeModeMultiplayerEnemyLifePercentage;
    public int[] ExtremeMultiplayerEnemyLaunchCountPercentage;

    /// <summary>
    /// Unpauses the audio listener, which ResetGame pauses before loading the main menu. It then
    /// builds the two network bookkeeping dictionaries and the character-key slots.
    /// </summary>
    private void Awake()
    {
        AudioListener.pause = false;

        
        NetworkObjectDestroyPool = new Dictionary<NetworkViewID, bool>();
        PlayersLiveMarks = new Dictionary<NetworkViewID, bool>();

        globalVikingNameMapper = new GlobalPlayer[4];
        string[] VikingKeys = { Globals.GunarKey, Globals.EinarKey, Globals.AlessaKey, Globals.OlafKey };
        
        // Every slot starts unassigned; InitCharacters and NewPlayerJoinInput mark them as
        // characters spawn or players join.
        for (int i = 0; i < VikingKeys.Length; i++)
        {
            var globalPlayer = new GlobalPlayer();
            globalPlayer.PlayerKey = VikingKeys[i];
            globalPlayer.PlayerAssignValue = false;
            globalVikingNameMapper[i] = globalPlayer;
        }
    }

    /// <summary>
    /// Only the server acts. The first request for a view ID records it before looking the object
    /// up, so even a request for an object that is already gone blocks later ones. Buffered RPCs
    /// for the view are removed before the object is destroyed across the network, so they are not
    /// replayed for it.
    /// </summary>
    [RPC]
    void DestroyNetworkObjectInPool(NetworkViewID viewId)
    {
        if (!Network.isServer)
            return;

        if(!NetworkObjectDestroyPool.ContainsKey(viewId))
        {
            NetworkObjectDestroyPool[viewId] = true;
            NetworkView objView = NetworkView.Find(viewId);
            GameObject obj = objView ? objView.gameObject : null;
            
            if (obj)
            {
                Network.RemoveRPCs(viewId);
                Network.Destroy(obj);
            }
        }
    }

    /// <summary>
    /// InitGameState must run first because it assigns levelManager, which both InitWorld and
    /// InitMusic dereference.
    /// </summary>
    private void Start()
    {
        InitGameState();

        InitWorld();
        
        InitMusic();

        // Applies the battle-options game speed; PauseGame and InGameProcess set the same value
        // again when play resumes.
        Time.timeScale = BattleOptionsManager.instance.GameSpeed;
    }

    /// <summary>
    /// The scene must contain an object named LevelOpenning with an OpenLevelLoad component, since
    /// the lookup result is used without a check.
    /// </summary>
    private void OnEnable()
    {
        
        Application.targetFrameRate = 60;
        LastWinnerVikingIndex = -1;
        openLevelLoad = GameObject.Find("LevelOpenning").GetComponent<OpenLevelLoad>();

    }

    /// <summary>
    /// Called from every Update and runs its body only once. The Rewired player list must exist
    /// before RemapControllers indexes it.
    /// </summary>
    private void Initialize()
    {
        if (IsInitialized)
            return;

        // Get the IList of Players
        players = ReInput.players.GetPlayers();

        IsInitialized = true;
        RemapControllers();
    }

    /// <summary>
    /// Online, only Rewired player 0 is used, with its keyboard maps on. Locally, with more than
    /// one Rewired player, every player is first marked not playing. Then joystick count plus one
    /// (for the keyboard), capped at MaxPlayerCount, players are enabled with keyboard maps off,
    /// and the last of them gets the keyboard. For example, 2 joysticks give 3 players: players 0
    /// and 1 on joysticks and player 2 on the keyboard.
    /// </summary>
    private void RemapControllers()
    {
        if (MatchSettingsManager.OnlinePlaying)
        {
            //Retrieve our player reference to player zero!
            OnlinePlayerInput = ReInput.players.GetPlayer(0);
            OnlinePlayerInput.controllers.maps.SetMapsEnabled(true, "Keyboard");
            return;
        }

        if (players.Count > 1)
        {
            foreach (Player p in players)
            {
                p.isPlaying = false;
            }

            int joystickCount = Input.GetJoystickNames().Length + 1;
            joystickCount = (joystickCount > Globals.MaxPlayerCount) ? Globals.MaxPlayerCount : joystickCount;
            
            // Rebuilt from scratch so only the players enabled here can dismiss the first
            // tutorial.
            playersData = new List<PlayersData>() { };
            for (int i = 0; i < joystickCount; i++)
            {
                players[i].controllers.maps.SetMapsEnabled(false, "Keyboard");
                players[i].isPlaying = true;
                PlayersData p = new PlayersData(players[i]);
                playersData.Add(p);
            }
            // After the loop turned keyboard maps off for everyone, only the highest enabled
            // player index gets them back.
            players[joystickCount - 1].controllers.maps.SetMapsEnabled(true, "Keyboard");
        }
    }

    /// <summary>
    /// Match settings must come first because InitCharacters reads CurrentGameModeType and
    /// gameDifficulty. The won and over flags are cleared for the new level, and on a boss level
    /// the music is restarted with the boss track if it is not already playing.
    /// </summary>
    public void InitGame()
    {
        InitMatchSettings();
        InitCharacters();

        GameHasWon = false;
        GameOver = false;

        if (levelManager.IsBossLevel && !musicManager.bossMusicIsPlaying)
        {
            RefreshMusicAfterBossShowsUp();

        }
    }

    private void InitWorld()
    {
        levelManager.LoadNextLevel();
    }

    /// <summary>
    /// The MusicManager object must exist in the scene. World number and boss flag choose the
    /// track.
    /// </summary>
    private void InitMusic()
    {
        musicManager = GameObject.Find("MusicManager").GetComponent<MusicManager>();
        musicManager.PlayInGameMusic(true, levelManager.WorldNumber, levelManager.IsBossLevel);
    }

    private void RefreshMusicAfterBossShowsUp()
    {
        musicManager.PlayInGameMusic(true, levelManager.WorldNumber, levelManager.IsBossLevel);
    }

    /// <summary>
    /// In DevMode the campaign flag is forced from CampaignMode; outside the campaign, player stats
    /// are reset each time the scene starts. The HUD and managers are found by object name and
    /// given a back-reference to this manager, and the four character flag timers stored in
    /// PlayerPrefs are zeroed for Capture the Flag.
    /// </summary>
    private void InitGameState()
    {
        if (DevMode)
        {

            if (CampaignMode)
            {
                MatchSettingsManager.IsCampaign = true;
            }
            else
            {
                MatchSettingsManager.IsCampaign = false;
            }
        }

        if (!MatchSettingsManager.IsCampaign)
        {
            MatchSettingsManager.ResetPlayerStats();
        }

        CameraMoveAvailable = true;
        inGameHud = GameObject.Find("HudCanvas").GetComponent<InGameHud>();
        spawnManager = GameObject.Find("SpawnManager").GetComponent<SpawnManager>();
        enemyManager = GameObject.Find("EnemyManager").GetComponent<EnemyManager>();
        enemyManager.gameManagerInstance = this;

        levelManager = GameObject.Find("LevelManager").GetComponent<LevelManager>();
        levelManager.gameManager = this;
        CalcCameraFrustum();

        PlayerPrefs.SetFloat("Alessa" + Globals.FLAG_TIMER_KEY, 0);
        PlayerPrefs.SetFloat("Einar" + Globals.FLAG_TIMER_KEY, 0);
        PlayerPrefs.SetFloat("Gunar" + Globals.FLAG_TIMER_KEY, 0);
        PlayerPrefs.SetFloat("Olaf" + Globals.FLAG_TIMER_KEY, 0);
    }

    /// <summary>
    /// Outside DevMode, the stored match type is cast straight to GameModeType, so its numbering
    /// must follow the enum order: DeathMatch 0, TeamDeathMatch 1, CaptureTheFlag 2, HeadHunter 3,
    /// Compaign 4.
    /// </summary>
    private void InitMatchSettings()
    {
        // Init Game Mode
        
        if (DevMode)
        {
            CurrentGameModeType = MatchSettingsManager.IsCampaign ? GameModeType.Compaign : GameModeType.CaptureTheFlag;
        }
        else
            CurrentGameModeType = (GameModeType)MatchSettingsManager.Matchtype;
        
        // Game difficulty
        gameDifficulty = DevMode ? gameDifficultyToTest : MatchSettingsManager.GameDifficulty;

        // DevMode uses fixed values of 5 for level time and 2 for the kill target. Otherwise the
        // stored values are read and written back unchanged.
        float time = 5;

        if (!DevMode)
            time = MatchSettingsManager.TotalLevelTime;

        MatchSettingsManager.TotalLevelTime = time;
        
        int killscount = 2;

        if (!DevMode)
            killscount = MatchSettingsManager.KillsCount;

        MatchSettingsManager.KillsCount = killscount;

        // GameObject.Find returns only active objects, so the scene's Flag must be active here;
        // otherwise GetComponent is called on null.
        GameObject flagObject = GameObject.Find("Flag");
        Flag flag = flagObject.GetComponent<Flag>();


        // In modes other than Capture the Flag the flag is hidden. In online Capture the Flag the
        // server spawns a networked flag at the placeholder's position and every peer destroys its
        // local placeholder. In local Capture the Flag the scene flag is kept as is.
        if (CurrentGameModeType != GameModeType.CaptureTheFlag)
        {
            flagObject.SetActive(false);
        }
        else if(MatchSettingsManager.OnlinePlaying)
        {
            if (Network.isServer)
            {
                Network.Instantiate(FlagPrefab, flagObject.transform.position, flagObject.transform.localRotation, 0);
            }

            Destroy(flagObject);
        }


        // Applies the stored language code, falling back to English when none is saved.
        string currentCultureCode = PlayerPrefs.GetString(Globals.CURRENT_LANGUAGE_CODE, "en");
        SmartCultureInfo systemLanguage = LanguageManager.Instance.GetCultureInfo(currentCultureCode);

        LanguageManager.Instance.ChangeLanguage(systemLanguage.languageCode);
    }

    /// <summary>
    /// A staged sequence that moves forward one step per call; calls come from Update's first
    /// button press, from Invoke and from the RPC wrapper. In local non-campaign play, call 1 shows
    /// the black screen and first tutorial, call 2 idles the panel and schedules RunGameModeImage,
    /// which schedules call 3 three seconds later to play the tutorial-out animation, and call 4
    /// hides the screens and starts fight counting. In campaign, call 2 schedules the final call
    /// after 0.1 s and skips the mode image.
    /// </summary>
    public void GameReady()
    {
        // DevMode and online play skip every tutorial stage. Only local DevMode starts fight
        // counting here; online, EnableFightCountingRPC does it once all players have joined.
        if (DevMode || (MatchSettingsManager.OnlinePlaying))
        {
            inGameHud.UpdateGameStartText(string.Empty);
            GameIsStarted = false;

            if (!MatchSettingsManager.OnlinePlaying)
                GameObject.Find("Fight_Crown").GetComponent<FightCrown>().EnableFightCounting();
            AllTutorialsHasDone = true;

            Image firstBlackScreen = GameObject.Find("FirstBlackScreen").GetComponent<Image>();
            firstBlackScreen.enabled = false;
            return;
        }

        if (!FirstTutorialHasShown)
        {
            Image firstBlackScreen = GameObject.Find("FirstBlackScreen").GetComponent<Image>();
            firstBlackScreen.enabled = true;
            RunFirstTutorial();
        }
        else if (!GameModeImageHasShown)
        {
            if (CurrentGameModeType == GameModeType.Compaign)
            {
                var tutorialPanel = GameObject.Find("TutorialPanel").GetComponent<Animator>();
                tutorialPanel.SetTrigger("idle");
                Invoke("GameReady", 0.1f);
                GameModeImageHasShown = true;
                AllTutorialsHasDone = true;
            }
            else
            {
                var tutorialPanel = GameObject.Find("TutorialPanel").GetComponent<Animator>();
                tutorialPanel.SetTrigger("idle");
                Invoke("RunGameModeImage", 0.2f);
            }


        }
        else if (!AllTutorialsHasDone)
        {
            var gameModes = GameObject.Find("GameModes").GetComponent<Animator>();
            gameModes.SetTrigger("tutorialout");
            AllTutorialsHasDone = true;
            return;

        }
        else
        {
            // Final stage: if the black screen is still up, it and every game-mode image are
            // hidden before the level is marked as started.
            var firstBlackScreen = GameObject.Find("FirstBlackScreen").GetComponent<Image>();

            if (firstBlackScreen.enabled == true)
            {
                firstBlackScreen.enabled = false;
                GameObject gameModes = GameObject.Find("GameModes");
                foreach (Transform child in gameModes.transform)
                {
                    child.gameObject.SetActive(false);
                }
            }

            inGameHud.UpdateGameStartText(string.Empty);
            // GameIsStarted stays false until InGameProcess runs, so Update keeps skipping
            // UpdateCharacters during the countdown.
            GameIsStarted = false;
            GameObject.Find("Fight_Crown").GetComponent<FightCrown>().EnableFightCounting();
            AllTutorialsHasDone = true;

            LevelIsEnded = false;
            LevelIsStarted = true;



        }


    }

    /// <summary>
    /// The index argument is ignored; each receiving peer runs its own GameReady.
    /// </summary>
    [RPC]
    private void GameReadyRPC(int index)
    {
        GameReady();
    }

    /// <summary>
    /// Selects the GameModes child by the enum's ordinal, so the children must be ordered like
    /// GameModeType. For example, HeadHunter (3) shows child 3. The next GameReady call is
    /// scheduled 3 s later.
    /// </summary>
    void RunGameModeImage()
    {
        GameModeImageHasShown = true;
        int activeIndex = (int)CurrentGameModeType;
        GameObject gameModes = GameObject.Find("GameModes");
        gameModes.transform.GetChild(activeIndex).gameObject.SetActive(true);
        gameModes.GetComponent<Animator>().SetTrigger("showtutorial");
        Invoke("GameReady", 3);
    }

    void RunFirstTutorial()
    {
        FirstTutorialHasShown = true;
        var tutorialPanel = GameObject.Find("TutorialPanel").GetComponent<Animator>();
        tutorialPanel.SetTrigger("showtutorial");
    }

    /// <summary>
    /// Starts the round after a 0.1 s delay; the RPC version below lets the caller choose the
    /// delay.
    /// </summary>
    public void GameStart()
    {
        Invoke("InGameProcess", 0.1f);
    }

    [RPC]
    private void GameStartRPCCall(float time) 
    {
        Invoke("InGameProcess", time);
    }

    /// <summary>
    /// The player who pauses owns the pause. While paused, only that same index or -1 can resume.
    /// For example, if player 2 pauses, a press from player 0 is ignored, while player 2 or a call
    /// with -1 resumes the game. Pausing is refused once the match is won or lost.
    /// </summary>
    public void PauseGame(int CurrentPausePlayerIndex)
    {
        if (GameHasWon || GameOver)
            return;

        if (!GameIsPaused)
            this.CurrentPausePlayerIndex = CurrentPausePlayerIndex;
        else
        {
            if (CurrentPausePlayerIndex != this.CurrentPausePlayerIndex && CurrentPausePlayerIndex != -1)
                return;
        }


        GameIsPaused = !GameIsPaused;

        // Online, time scale is left unchanged, so pausing only shows the menu and notifies
        // characters, enemies, music and rain; locally time stops at 0.
        if (!MatchSettingsManager.OnlinePlaying)
            Time.timeScale = GameIsPaused ? 0f : BattleOptionsManager.instance.GameSpeed;    
        

        PauseMenuObject.GetComponent<Canvas>().enabled = GameIsPaused ? true : false;
        PauseMenuObject.GetComponent<Pause>().ResetPauseMenu();

        foreach (GameObject obj in AllCharactersInGame)
        {
            obj.GetComponent<VikingsController>().PauseGameForPlayer(GameIsPaused);
        }

        enemyManager.PauseEnemySounds(GameIsPaused);
        musicManager.GamePauseProcessing(GameIsPaused);

        RainScript2D rainScript = FindObjectOfType<RainScript2D>();
        if (rainScript)
            rainScript.PauseRainSound(GameIsPaused);
    }

    /// <summary>
    /// Any peer receiving this returns to the main menu; the view ID argument is ignored.
    /// </summary>
    [RPC]
    void GlobalServerDisconnectToClient(NetworkViewID viewId)
    {
        LoadMainMenu();
    }



    

    /// <summary>
    /// Tears down the match before returning to the menu. It removes the menus, freezes characters,
    /// stops campaign enemies and music, and silences rain. It then closes the level and sets
    /// SceneIsUnloading, which makes Update return at once from then on.
    /// </summary>
    public void LoadMainMenu()
    {
        Destroy(GameWinObject);
        Destroy(PauseMenuObject);

        foreach (GameObject obj in AllCharactersInGame)
        {
            obj.GetComponent<VikingsController>().PauseGameForPlayer(true);
        }
        
        if (MatchSettingsManager.IsCampaign)
        {
            enemyManager.PauseEnemySounds(true);
            enemyManager.DestroyEnemyManager();
            
            musicManager.PlayInGameMusic(false, 0, false);
        }

        RainScript2D rainScript = FindObjectOfType<RainScript2D>();
        if (rainScript)
            rainScript.PauseRainSound(true);


        openLevelLoad.CloseLevelManually();
        SceneIsUnloading = true;

        // Unless the player is heading to level select, the four character keys are deleted from
        // PlayerPrefs. These keys hold each character's Rewired player ID and decide which
        // characters InitCharacters spawns, and the team wins, battle options and player stats are
        // reset with them.
        if (!SharedMenuManager.Instance.LoadLevelSelect)
        {
            MatchSettingsManager.ResetTeamWinCounes();

            PlayerPrefs.DeleteKey(Globals.GunarKey);
            PlayerPrefs.DeleteKey(Globals.EinarKey);
            PlayerPrefs.DeleteKey(Globals.AlessaKey);
            PlayerPrefs.DeleteKey(Globals.OlafKey);

            BattleOptionsManager.instance.ResetBattleOptionsManager();
            MatchSettingsManager.ResetPlayerStats();
        }

        GlobalPlayersManager.Instance.Reset();

        GameObject InputController = GameObject.Find("RewiredInputManager");
        Destroy(InputController);

        MatchSettingsManager.TotalGameLooseCounter = 0;
        // Invoke runs on scaled time, so time scale is restored to 1 here; if the game was paused
        // at 0, the delayed ResetGame would otherwise never fire.
        Time.timeScale = 1;

        Invoke("ResetGame", 1f);
    }
        
    /// <summary>
    /// Builds a count per character: KillCount in HeadHunter, WinCount in DeathMatch, and 0 in
    /// every other mode. Locally it returns the index of the first character holding the highest
    /// count, or -1 when the highest is 0. Online it returns the highest count itself, not an
    /// index. For example, counts [1, 3, 3] give 1 locally and 3 online.
    /// </summary>
    int GetMaxKillCountVikingIndex()
    {
        int MaxKillerIndex = -1;
        int MaxValue = 0;

        int[] killCounts;

        // Collected for both paths but read only by the online branch, where the array order is
        // whatever FindObjectsOfType returns.
        VikingsController[] onlineVikings = (FindObjectsOfType(typeof(VikingsController)) as VikingsController[]);

        if (!MatchSettingsManager.OnlinePlaying)
        {
            killCounts = new int[AllCharactersInGame.Count];

            for (int i = 0; i < killCounts.Length; i++)
            {
                VikingsController viking = AllCharactersInGame[i].GetComponent<VikingsController>();
                if (CurrentGameModeType == GameModeType.HeadHunter)
                {
                    killCounts[i] = viking.KillCount;
                }
                else if (CurrentGameModeType == GameModeType.DeathMatch)
                {
                    killCounts[i] = viking.WinCount;
                }
            }
        }
        else
        {
            killCounts = new int[onlineVikings.Length];

            for (int i = 0; i < killCounts.Length; i++)
            {
                VikingsController viking = onlineVikings[i];
                if (CurrentGameModeType == GameModeType.HeadHunter)
                {
                    killCounts[i] = viking.KillCount;
                }
                else if (CurrentGameModeType == GameModeType.DeathMatch)
                {
                    killCounts[i] = viking.WinCount;
                }
            }
        }
        
        MaxValue = Mathf.Max(killCounts);

        if (MaxValue != 0)
        {
            for (int i = 0; i < killCounts.Length; i++)
            {
                if (MaxValue == killCounts[i])
                {
                    MaxKillerIndex = i;
                    break;
                }
            }
        }
        else
        {
            MaxKillerIndex = -1;
        }

        if (MatchSettingsManager.OnlinePlaying)
            return MaxValue;
        return MaxKillerIndex;
    }

    /// <summary>
    /// Only active Player-tagged objects are passed in, and the spawn manager picks a point from
    /// the level's spawn points with their positions in mind.
    /// </summary>
    public Vector2 GetValidSpawnPoints()
    {
        GameObject[] currentPlayers = GameObject.FindGameObjectsWithTag("Player");
        List<GameObject> currentPlayersList = new List<GameObject>();
        foreach (GameObject player in currentPlayers)
        {
            currentPlayersList.Add(player);
        }

        return spawnManager.GetOptimalSpawnPoint(levelManager.CharacterSpawnPointsObject, currentPlayersList);
    }

    /// <summary>
    /// The online helper returns the top count rather than an index, so the value is compared with
    /// each viking's own count, and the first match gets the crown. Nothing is shown when the top
    /// count is 0 or in modes other than HeadHunter and DeathMatch.
    /// </summary>
    [RPC]
    private void ShowCrownAtLeaderVikingRPC(int index)
    {
        int MaxKillerIndex = GetMaxKillCountVikingIndex();
        if (MaxKillerIndex > 0)
        {
            VikingsController[] onlineVikings = (FindObjectsOfType(typeof(VikingsController)) as VikingsController[]);
            foreach (VikingsController viking in onlineVikings)
            {
                if (CurrentGameModeType == GameModeType.HeadHunter)
                {
                    if (viking.KillCount == MaxKillerIndex)
                    {
                        viking.ShowCharacterWonCrown(true);
                        return;
                    }
                }
                else if (CurrentGameModeType == GameModeType.DeathMatch)
                {
                    if (viking.WinCount == MaxKillerIndex)
                    {
                        viking.ShowCharacterWonCrown(true);
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Local crown placement. If the previous round's winner has the same count as the first
    /// character holding the maximum, the crown stays with the previous winner. For example, if the
    /// last winner is at index 2 with 3 wins and index 0 also has 3, the helper returns 0 but index
    /// 2 gets the crown.
    /// </summary>
    void ShowCrownAtLeaderViking()
    {
        int MaxKillerIndex = GetMaxKillCountVikingIndex();
        
        if (MaxKillerIndex != -1)
        {
            VikingsController viking = AllCharactersInGame[MaxKillerIndex].GetComponent<VikingsController>();
            
            int KillCount = -1;
            int LastKillCount = -1;
            
            if(LastWinnerVikingIndex != -1)
            {
                VikingsController lastWinCountViking = AllCharactersInGame[LastWinnerVikingIndex].GetComponent<VikingsController>();
                // DeathMatch compares WinCount; every other mode compares KillCount.
                KillCount = CurrentGameModeType == GameModeType.DeathMatch ? viking.WinCount : CurrentGameModeType == GameModeType.HeadHunter ? viking.KillCount : viking.KillCount;
                LastKillCount = CurrentGameModeType == GameModeType.DeathMatch ? lastWinCountViking.WinCount : CurrentGameModeType == GameModeType.HeadHunter ? lastWinCountViking.KillCount : lastWinCountViking.KillCount;
                 
                if(KillCount == LastKillCount)
                {
                    lastWinCountViking.ShowCharacterWonCrown(true);
                }
                else
                {
                    viking.ShowCharacterWonCrown(true);
                }
            }
            else
            {
                viking.ShowCharacterWonCrown(true);
            }
        }
    }

    /// <summary>
    /// Server-only bookkeeping for online rounds. updateFlag 1 marks a character as joined, -1
    /// reports a death and 2 reports a player leaving; viewID is the character passed by the
    /// caller, and deadVikingId is the one reported dead.
    /// </summary>
    [RPC]
    void UpdateOnlineCharactersCount(int updateFlag,NetworkViewID viewID,NetworkViewID deadVikingId)
    {
        if (!Network.isServer)
            return;

        if (updateFlag == 1)        //GeneralInit
        {
            // Once the number of joined characters equals the master server's player count, every
            // peer starts fight counting, and ActiveCharacters is rebuilt from all Player-tagged
            // objects. For example, with 3 players the third join triggers this.
            OnlineCharactersCount++;

            PlayersLiveMarks[viewID] = true;

            if (OnlineCharactersCount == NetworkManager.instance.GetMasterServerPlayerCount())
            {
                GetComponent<NetworkView>().RPC("EnableFightCountingRPC", RPCMode.All, 1);

                ActiveCharacters = new List<GameObject>();
                GameObject[] onlineCharacters = GameObject.FindGameObjectsWithTag("Player");
                foreach (GameObject go in onlineCharacters)
                {
                    ActiveCharacters.Add(go);
                }
            }
        }

        else if (updateFlag == -1)  //Death Update
        {
            // A death reported after the count has reached zero, such as after a round end, is
            // ignored.
            if (OnlineCharactersCount <= 0)
                return;

            if (CurrentGameModeType == GameModeType.DeathMatch || CurrentGameModeType == GameModeType.HeadHunter)
            {
                // A second death report for the same character returns here, so each death lowers
                // the count only once.
                if(PlayersLiveMarks[deadVikingId] == false)
                    return;

                // If the viking was died
                OnlineCharactersCount--;
                PlayersLiveMarks[deadVikingId] = false;
                
                // When one or fewer characters are left, the count is zeroed, and the character
                // passed as viewID is credited with the round on every peer, followed by the
                // level-end shake.
                if (OnlineCharactersCount <= 1 && !LevelIsEnded)
                {
                    OnlineCharactersCount = 0;
                    LevelIsEnded = true;
                    LevelIsStarted = false;

                    GameObject character = NetworkView.Find(viewID).gameObject;
                    VikingsController winnerViking = character.GetComponent<VikingsController>();

                    GetComponent<NetworkView>().RPC("UpdateVikingWinCountRPC", RPCMode.All, winnerViking.GetComponent<NetworkView>().viewID);
                    GetComponent<NetworkView>().RPC("LevelEndProcessStartedRPC", RPCMode.All, GetComponent<NetworkView>().viewID, false);
                }
            }

            if (CurrentGameModeType == GameModeType.TeamDeathMatch)
            {

                if (PlayersLiveMarks[deadVikingId] == false)
                    return;

                
                OnlineCharactersCount--;
                PlayersLiveMarks[deadVikingId] = false;

                if (LevelIsEnded)
                    return;

                // Counts the characters still marked alive on each team. For example, if red has 1
                // and blue has 0, the round goes to the Alpha team.
                int redTeamCount = 0, blueTeamCount = 0;
                foreach (KeyValuePair<NetworkViewID, bool> liveMark in PlayersLiveMarks)
                {
                    if (!liveMark.Value)
                        continue;

                    VikingsController viking = NetworkView.Find(liveMark.Key).GetComponent<VikingsController>();

                    if (viking.TeamIndex == Globals.AlphaTeamIndex)
                        ++redTeamCount;
                    if (viking.TeamIndex == Globals.BravoTeamIndex)
                        ++blueTeamCount;
                }

                if(redTeamCount == 0 || blueTeamCount == 0)
                {
                    if (!LevelIsEnded)
                    {
                        LevelIsEnded = true;
                        LevelIsStarted = false;

                        string winnerTeam = string.Empty;
                        int teamIndex = (redTeamCount == 0) ? Globals.BravoTeamIndex : Globals.AlphaTeamIndex;

                        ScreenShake shake = Camera.main.GetComponent<ScreenShake>();
                        shake.StartLevelEndShake(false);

                        inGameHud.GetComponent<NetworkView>().RPC("UpdateTeamWinCountRPC", RPCMode.All, teamIndex);
                        GetComponent<NetworkView>().RPC("LevelEndProcessStartedRPC", RPCMode.All, GetComponent<NetworkView>().viewID, false);
                    }
                }
            }
        }

        else if (updateFlag == 2)   //Left Update
        {
            if (CurrentGameModeType == GameModeType.DeathMatch || CurrentGameModeType == GameModeType.HeadHunter)
            {
                if (OnlineCharactersCount > 1)
                {
                    OnlineCharactersCount--;

                    GameObject[] onlineVikings = GameObject.FindGameObjectsWithTag("Player");
                    GameObject winnerVikingObject = null;
                    int aliveVikingCount = 0;
                    foreach (GameObject viking in onlineVikings)
                    {
                        if (!viking.GetComponent<VikingsController>().IsDead)
                        {
                            ++aliveVikingCount;
                            winnerVikingObject = viking;
                        }
                    }

                    if (aliveVikingCount == 1)
                    {
                        LevelIsEnded = true;
                        LevelIsStarted = false;

                        VikingsController winnerViking = winnerVikingObject.GetComponent<VikingsController>();

                        GetComponent<NetworkView>().RPC("UpdateVikingWinCountRPC", RPCMode.All, winnerViking.GetComponent<NetworkView>().viewID);
                        GetComponent<NetworkView>().RPC("LevelEndProcessStartedRPC", RPCMode.All, GetComponent<NetworkView>().viewID, false);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Runs on every peer: it credits the winner, ends the level and closes the pause menu. Only
    /// the server then compares the winner's WinCount with the kill target; it either ends the
    /// match through CheckOnlineCharacterWonRPC or loads the next level 2 s later.
    /// </summary>
    [RPC]
    void UpdateVikingWinCountRPC(NetworkViewID winnerVikingNetworkID)
    {
        GameObject character = NetworkView.Find(winnerVikingNetworkID).gameObject;
        VikingsController winnerViking = character.GetComponent<VikingsController>();
        winnerViking.CharacterWon();
        
        LevelIsEnded = true;
        GameIsPaused = false;
        PauseMenuObject.GetComponent<Canvas>().enabled = GameIsPaused ? true : false;

        if (!Network.isServer)
            return;

        if (winnerViking.WinCount >= MatchSettingsManager.KillsCount)
        {
            GameHasWon = true;
            winnerViking.CharacterWonTheGame = true;
            GetComponent<NetworkView>().RPC("CheckOnlineCharacterWonRPC", RPCMode.All, GetComponent<NetworkView>().viewID);
        }
        else
        {
            Invoke("LoadNextLevelAfterFightEnds",2f);
        }
    }

    /// <summary>
    /// Only the server acts here; ShowGameWin later broadcasts the win screen to all peers.
    /// </summary>
    [RPC]
    void CheckOnlineCharacterWonRPC(NetworkViewID viewID)
    {
        if (!Network.isServer)
            return;

        ShowGameWin();
    }
    
    [RPC]
    void LoadLevelIfTDMIsNotWonRPC(NetworkViewID viewID)
    {
        if (!Network.isServer)
            return;

        Invoke("LoadNextLevelAfterFightEnds", 2f);
    }
    
    /// <summary>
    /// Every peer starts its own fight countdown; the index argument is ignored.
    /// </summary>
    [RPC]
    void EnableFightCountingRPC(int index)
    {
        GameObject.Find("Fight_Crown").GetComponent<FightCrown>().EnableFightCounting();
    }

    /// <summary>
    /// Starts the round. Locally it records the last winner (the last one flagged if several),
    /// enables every character, hides their first three player-mark children and places the crown.
    /// Online the same setup is broadcast so each peer enables only the characters it owns.
    /// </summary>
    void InGameProcess()
    {
        GameIsStarted = true;
        inGameHud.UpdateGameStartText(string.Empty);
        LastWinnerVikingIndex = -1;

        if (!MatchSettingsManager.OnlinePlaying)
        {
            for (int i = 0; i < AllCharactersInGame.Count; i++)
            {
                VikingsController viking = AllCharactersInGame[i].GetComponent<VikingsController>();
                if (viking.LastWinner)
                {
                    LastWinnerVikingIndex = i;
                }
                viking.enabled = true;
                viking.PlayerReady = true;

                viking.PlayerMarkObject.transform.GetChild(0).gameObject.SetActive(false);
                viking.PlayerMarkObject.transform.GetChild(1).gameObject.SetActive(false);
                viking.PlayerMarkObject.transform.GetChild(2).gameObject.SetActive(false);
            }

            ShowCrownAtLeaderViking();
        }
        else
        {
            GetComponent<NetworkView>().RPC("EnableCharactersInGameProcessRPC",RPCMode.All, 0);
        }

        // A round timer runs only outside Capture the Flag and campaign, and only when the level
        // time is not -1, which means no timer.
        if (CurrentGameModeType != GameModeType.CaptureTheFlag)
        {
            if (MatchSettingsManager.TotalLevelTime != -1 && CurrentGameModeType != GameModeType.Compaign)
            {
                inGameHud.NoTimerInLevel = false;
                inGameHud.StartTimerWithTime(MatchSettingsManager.TotalLevelTime);
            }
            else
            {
                inGameHud.NoTimerInLevel = true;
            }
        }
        else
        {
            inGameHud.NoTimerInLevel = true;
        }

        
        
        LevelIsStarted = true;
        LevelIsEnded = false;

        if(!MatchSettingsManager.IsCampaign)
            Time.timeScale = BattleOptionsManager.instance.GameSpeed;

        // Campaign enemies start only here, after the characters are enabled.
        if (CurrentGameModeType == GameModeType.Compaign)
        {
            enemyManager.Run(true);
            GameOver = false;
        }

    }

    /// <summary>
    /// Each peer enables input only for the characters whose network view it owns, while every
    /// character is marked in game. Each receiving peer then asks all peers to place the crown.
    /// </summary>
    [RPC]
    void EnableCharactersInGameProcessRPC(int index)
    {
        VikingsController[] vikings = FindObjectsOfType<VikingsController>();

        foreach (VikingsController v in vikings)
        {
            v.PlayerMarkObject.transform.GetChild(0).gameObject.SetActive(false);
            v.PlayerMarkObject.transform.GetChild(1).gameObject.SetActive(false);
            v.PlayerMarkObject.transform.GetChild(2).gameObject.SetActive(false);

            v.PlayerReady = v.GetComponent<NetworkView>().isMine ? true : false;
            v.enabled = v.GetComponent<NetworkView>().isMine ? true : false;
            v.IsInGame = true;
        }

        GetComponent<NetworkView>().RPC("ShowCrownAtLeaderVikingRPC", RPCMode.All, 0);
    }

    /// <summary>
    /// Online, only the server sends the shake to everyone, and clients calling this do nothing.
    /// Locally the shake runs directly. Both paths pass true, while round-end code elsewhere passes
    /// false.
    /// </summary>
    public void LevelEndProcessStarted()
    {
        if (MatchSettingsManager.OnlinePlaying)
        {
            if (Network.isServer)
            {
                GetComponent<NetworkView>().RPC("LevelEndProcessStartedRPC", RPCMode.All, GetComponent<NetworkView>().viewID, true);
            }
        }
        else
        {
            ScreenShake shake = Camera.main.GetComponent<ScreenShake>();
            shake.StartLevelEndShake(true);
        }
    }

    [RPC]
    void LevelEndProcessStartedRPC(NetworkViewID viewID,bool flag)
    {
        ScreenShake shake = Camera.main.GetComponent<ScreenShake>();
        shake.StartLevelEndShake(flag);
    }

    void CheckGameProcess()
    {
        CheckGameWinPerPlayer();
    }

    /// <summary>
    /// Decides the round and match result for the current mode and starts either the win screen or
    /// the next level. Locally it is called every frame in HeadHunter, Team Deathmatch and Capture
    /// the Flag, but in DeathMatch only after the round has ended.
    /// </summary>
    void CheckGameWinPerPlayer()
    {
        switch (CurrentGameModeType)
        {
            case GameModeType.DeathMatch:

                // DeathMatch: any character whose WinCount has reached the kill target wins the
                // match. Otherwise the next level loads in 2 s.
                for (int i = 0; i < AllCharactersInGame.Count; i++)
                {
                    VikingsController viking = AllCharactersInGame[i].GetComponent<VikingsController>();

                    if (CurrentGameModeType == GameModeType.DeathMatch)
                    {
                        if (viking.WinCount >= MatchSettingsManager.KillsCount)
                        {
                            GameHasWon = true;
                            viking.CharacterWonTheGame = true;
                            Camera.main.GetComponent<ScreenShake>().StartLevelEndShake(false);
                            Camera.main.GetComponent<ScreenShake>().ZoomToPlayer = true;
                        }
                    }
                }

                if (GameHasWon)
                {
                    ShowGameWin();
                }
                else
                {
                    Invoke("LoadNextLevelAfterFightEnds", 2f);
                }
                break;

            case GameModeType.HeadHunter:
                // HeadHunter: the first character reaching the kill target in KillCount wins the
                // match, and the LevelIsEnded check stops a second winner in the same pass.
                for (int i = 0; i < AllCharactersInGame.Count; i++)
                {
                    VikingsController viking = AllCharactersInGame[i].GetComponent<VikingsController>();

                    if (CurrentGameModeType == GameModeType.HeadHunter)
                    {
                        if (viking.KillCount >= MatchSettingsManager.KillsCount && !LevelIsEnded)
                        {
                            GameHasWon = true;
                            viking.CharacterWonTheGame = true;
                            viking.CharacterWon();
                            Camera.main.GetComponent<ScreenShake>().StartLevelEndShake(false);
                            Camera.main.GetComponent<ScreenShake>().ZoomToPlayer = true;
                            LevelIsEnded = true;
                            LevelIsStarted = false;
                        }
                    }
                }

                if (GameHasWon)
                {
                    ShowGameWin();

                }
                else if (ActiveCharacters.Count <= 1 && !LevelIsEnded)
                {
                    LevelIsEnded = true;
                    LevelIsStarted = false;
                    GameObject viking = ActiveCharacters[0];
                    VikingsController VC = viking.GetComponent<VikingsController>();

                    if(VC.LastKillViking)
                    {
                        VC = VC.LastKillViking.GetComponent<VikingsController>();
                    }

                    VC.CharacterWon();
                    Camera.main.GetComponent<ScreenShake>().StartLevelEndShake(false);

                    Invoke("LoadNextLevelAfterFightEnds", 1f);
                }
                break;

            case GameModeType.CaptureTheFlag:
                // Capture the Flag: a FlagTimer of 1 or more wins the round, and the timer is
                // clamped to 1. aliveCheck records that a round was won. A character at the kill
                // target in WinCount wins the whole match and stops the loop.
                bool aliveCheck = false;
                for (int i = 0; i < AllCharactersInGame.Count; i++)
                {
                    VikingsController viking = AllCharactersInGame[i].GetComponent<VikingsController>();

                    if (viking.FlagTimer >= 1f && !LevelIsEnded)
                    {
                        viking.FlagTimer = 1;
                        viking.CharacterWon();
                        aliveCheck = true;
                        Camera.main.GetComponent<ScreenShake>().StartLevelEndShake(false);
                    }

                    if(viking.WinCount >= MatchSettingsManager.KillsCount && !LevelIsEnded)
                    {
                        GameHasWon = true;
                        viking.CharacterWonTheGame = true;
                        LevelIsEnded = true;
                        LevelIsStarted = false;

                        break;
                    }
                    
                }

                if ( GameHasWon)
                {
                    LevelIsEnded = true;
                    LevelIsStarted = false;
                    ShowGameWin();
                }
                else if(aliveCheck)
                {
                    LevelIsEnded = true;
                    LevelIsStarted = false;
                    Invoke("LoadNextLevelAfterFightEnds", 2f);
                }
                
                break;

            // Team Deathmatch: the team with members still active wins the round when the other
            // team has none left, and the winner's kill count in MatchSettingsManager is raised.
            case GameModeType.TeamDeathMatch:
                if (ActiveCharacters.Count == 0)
                    return;

                int redTeamCount = 0, blueTeamCount = 0;
                for (int i = 0; i < ActiveCharacters.Count; i++)
                {
                    GameObject character = ActiveCharacters[i];
                    if (character.GetComponent<VikingsController>().TeamIndex == Globals.AlphaTeamIndex)
                        ++redTeamCount;
                    if (character.GetComponent<VikingsController>().TeamIndex == Globals.BravoTeamIndex)
                        ++blueTeamCount;
                }

                if (redTeamCount == 0 || blueTeamCount == 0)
                {
                    if (!LevelIsEnded)
                    {
                        LevelIsEnded = true;
                        LevelIsStarted = false;

                        string winnerTeam = string.Empty;
                        int teamIndex = 0;

                        if (redTeamCount == 0)
                        {
                            winnerTeam = "Bravo ";
                            teamIndex = Globals.BravoTeamIndex;
                            MatchSettingsManager.TeamBravoKillsCount++;
                        }

                        if(blueTeamCount == 0)
                        {
                            winnerTeam = "Alpha ";
                            teamIndex = Globals.AlphaTeamIndex;
                            MatchSettingsManager.TeamAlphaKillsCount++;
                        }

                        Camera.main.GetComponent<ScreenShake>().StartLevelEndShake(false);
                        inGameHud.LevelWon(string.Empty);

                        // The HUD records the team win and returns true once that team has won the
                        // match, which brings up the win screen instead of the next level.
                        if (inGameHud.UpdateTeamWinCount(teamIndex))
                        {
                            ShowGameWin();
                                
                        }
                        else
                        {
                            inGameHud.LevelWon(string.Empty);
                            Invoke("LoadNextLevelAfterFightEnds", 1f);
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Capture the Flag shows the win screen after 0.5 s and every other mode after 2 s.
    /// MatchHasEnded stops GameEndWithBigBang from also scheduling a next level.
    /// </summary>
    void ShowGameWin()
    {
        float delay = (CurrentGameModeType == GameModeType.CaptureTheFlag) ? 0.5f : 2f;

        MatchHasEnded = true;
        Invoke("ShowGameWinAfterSomeTime", delay);
    }
    
    /// <summary>
    /// Campaign loss path; the game-over screen follows 2 s later.
    /// </summary>
    void ShowGameOver()
    {
        GameOver = true;
        MatchHasEnded = true;
        Invoke("ShowGameOverAfterSomeTime", 2f);
    }

    void ShowGameOverAfterSomeTime()
    {
        GameWinObject.GetComponent<Canvas>().enabled = true;
        Image firstBlackScreen = GameObject.Find("FirstBlackScreen").GetComponent<Image>();
        firstBlackScreen.enabled = true;
        GameWinObject.GetComponent<GameWin>().ShowCampaignGameOver();
    }

    /// <summary>
    /// Online, the peer running this broadcasts the win screen to all peers, itself included.
    /// Locally it shows the screen directly over the black overlay.
    /// </summary>
    void ShowGameWinAfterSomeTime()
    {
        if (MatchSettingsManager.OnlinePlaying)
        {
            GetComponent<NetworkView>().RPC("ShowGameWinAfterSomeTimeRPC", RPCMode.All, GetComponent<NetworkView>().viewID);
        }
        else
        {
            GameWinObject.GetComponent<Canvas>().enabled = true;
            Image firstBlackScreen = GameObject.Find("FirstBlackScreen").GetComponent<Image>();
            firstBlackScreen.enabled = true;
            GameWinObject.GetComponent<GameWin>().ShowGameOver();
        }
    }

    /// <summary>
    /// Shows the win screen on each peer and forces the pause menu closed, since a paused player
    /// would otherwise keep the menu over it.
    /// </summary>
    [RPC]
    void ShowGameWinAfterSomeTimeRPC(NetworkViewID viewID)
    {
        GameWinObject.GetComponent<Canvas>().enabled = true;
        Image firstBlackScreen = GameObject.Find("FirstBlackScreen").GetComponent<Image>();
        firstBlackScreen.enabled = true;
        GameWinObject.GetComponent<GameWin>().ShowGameOver();

        GameIsPaused = false;
        PauseMenuObject.GetComponent<Canvas>().enabled = GameIsPaused ? true : false;
    }

    /// <summary>
    /// Ends the round for everyone at once. Online, clients only set the local flags and return,
    /// while the server resets the timer, kills every character on all peers, zeroes the count and
    /// awards the round by remaining health. Locally the health check runs before every active
    /// character is killed and ActiveCharacters is cleared.
    /// </summary>
    public void GameEndWithBigBang()
    {
        BigBangIsHappened = true;
        Camera.main.GetComponent<ScreenShake>().BigBangIn = true;

        LevelIsEnded = true;

        if (MatchSettingsManager.OnlinePlaying)
        {
            if(!Network.isServer)
            return;

            inGameHud.GetComponent<NetworkView>().RPC("ResetTimerRPC",RPCMode.All, GetComponent<NetworkView>().viewID);
            GetComponent<NetworkView>().RPC("LevelEndProcessStartedRPC", RPCMode.All, GetComponent<NetworkView>().viewID, false);

            VikingsController[] vikings = (FindObjectsOfType(typeof(VikingsController)) as VikingsController[]);
            foreach (VikingsController vc in vikings)
            {
                // The argument is passed as is to each character's GlobalDeathRPC on every peer.
                vc.GetComponent<NetworkView>().RPC("GlobalDeathRPC", RPCMode.All, 300f);//Kills the player for all
            }

            OnlineCharactersCount = 0;

            CheckCharacterLivesAfterBigBang();

        }
        else
        {
            inGameHud.ResetTimer();
            CheckCharacterLivesAfterBigBang();
            Camera.main.GetComponent<ScreenShake>().StartLevelEndShake(false);

            for (int i = 0; i < ActiveCharacters.Count; i++)
            {
                VikingsController viking = ActiveCharacters[i].GetComponent<VikingsController>();
                viking.Death();
            }

            ActiveCharacters.Clear();
        }

        if (MatchSettingsManager.OnlinePlaying)
            return;

        // Outside Capture the Flag the usual per-mode check runs after the health award, which in
        // DeathMatch can end the match.
        if(CurrentGameModeType != GameModeType.CaptureTheFlag)
                CheckGameWinPerPlayer();

        // If the match has not ended and no load is already pending from the health check, the
        // next level is scheduled; the IsInvoking check stops a second load from being queued.
        if (!MatchHasEnded && !IsInvoking("LoadNextLevelAfterFightEnds"))
        {
            Invoke("LoadNextLevelAfterFightEnds", 1f);
        }


        LevelIsStarted = false;
    }

    /// <summary>
    /// Awards a big-bang round by health. Each character's health is life plus armor, cut to one
    /// decimal by scaling by 10 and truncating. For example, 3.47 + 1.2 = 4.67 becomes 46 and then
    /// 4.6. Online the values saved before the big bang are used, because the characters have just
    /// been killed by RPC.
    /// </summary>
    void CheckCharacterLivesAfterBigBang()
    {
        if (CurrentGameModeType != GameModeType.TeamDeathMatch)
        {
            float MaxHealth = 0;
            VikingsController chr = null;

            GameObject[] characters = GameObject.FindGameObjectsWithTag("Player");

            // Online the array follows the Player-tagged objects; locally it follows
            // AllCharactersInGame, and the second loop must use the same source so indices line
            // up.
            float[] playerHps = MatchSettingsManager.OnlinePlaying ? new float[characters.Length] : new float[AllCharactersInGame.Count];


            for (int i = 0; i < playerHps.Length; i++)
            {
                var vc = (MatchSettingsManager.OnlinePlaying) ? characters[i].GetComponent<VikingsController>() : AllCharactersInGame[i].GetComponent<VikingsController>();

                int health = (int)((((MatchSettingsManager.OnlinePlaying) ? vc.LifeBeforeBigBang : vc.Life) + ((MatchSettingsManager.OnlinePlaying) ? vc.ArmorBeforeBigBang : vc.FlackJacket)) * 10);
                float realHealth = (float)health / 10.0f;
                playerHps[i] = realHealth;
            }

            MaxHealth = Mathf.Max(playerHps);
            int sameCynt = 0;


            for (int i = 0; i < playerHps.Length; i++)
            {
                var viking = (MatchSettingsManager.OnlinePlaying) ? characters[i].GetComponent<VikingsController>() : AllCharactersInGame[i].GetComponent<VikingsController>();
                // Counts how many characters share the top health; a top of 0 counts nobody. For
                // example, [4.6, 4.6, 2.0] gives 2, so nobody wins the round.
                if (playerHps[i] == MaxHealth && MaxHealth != 0)
                {
                    sameCynt++;
                    chr = viking;
                }
            }



            // A single leader gets a round win in DeathMatch, or a kill in HeadHunter. Online both
            // go through the win-count RPC on all peers.
            if (sameCynt == 1) // if a SINGLE player is the one with the highest health.
            {
                if (CurrentGameModeType == GameModeType.DeathMatch)
                {
                    if (MatchSettingsManager.OnlinePlaying)
                    {
                        GetComponent<NetworkView>().RPC("UpdateVikingWinCountRPC", RPCMode.All, chr.GetComponent<NetworkView>().viewID);
                    }
                    else
                    {
                        chr.CharacterWon();
                    }
                }
                else if (CurrentGameModeType == GameModeType.HeadHunter)
                {
                    chr.UpdateKillCount();

                    if (MatchSettingsManager.OnlinePlaying)
                    {
                        GetComponent<NetworkView>().RPC("UpdateVikingWinCountRPC", RPCMode.All, chr.GetComponent<NetworkView>().viewID);
                    }
                }
            }
            else
            {
                Invoke("LoadNextLevelAfterFightEnds", 2f);
            }
        }
        else
        {
            // Team Deathmatch sums each team's truncated health over the Player-tagged objects.
            float realHealthTeam1 = 0, realHealthTeam2 = 0;

            GameObject[] characters = GameObject.FindGameObjectsWithTag("Player");

            for (int i = 0; i < characters.Length; i++)
            {
                var viking = (MatchSettingsManager.OnlinePlaying) ? characters[i].GetComponent<VikingsController>() : AllCharactersInGame[i].GetComponent<VikingsController>();

                int health = (int)((((MatchSettingsManager.OnlinePlaying) ? viking.LifeBeforeBigBang : viking.Life) + ((MatchSettingsManager.OnlinePlaying) ? viking.ArmorBeforeBigBang : viking.FlackJacket)) * 10);
                float realHealth = (float)health / 10.0f;

                if (viking.TeamIndex == Globals.AlphaTeamIndex)
                {
                    realHealthTeam1 += realHealth;
                }

                if (viking.TeamIndex == Globals.BravoTeamIndex)
                {
                    realHealthTeam2 += realHealth;
                }
            }

            // Equal team totals are a draw. Online the next level is scheduled here; locally this
            // returns, and GameEndWithBigBang's fallback schedules it.
            if (realHealthTeam1 == realHealthTeam2)
            {
                if (MatchSettingsManager.OnlinePlaying)
                {
                    Invoke("LoadNextLevelAfterFightEnds", 2f);
                }

                return;
            }

            LevelIsEnded = true;
            LevelIsStarted = false;


            string winnerTeam = string.Empty;
            int teamIndex = 0;

            if (realHealthTeam2 > realHealthTeam1)
            {
                winnerTeam = "Bravo ";
                teamIndex = Globals.BravoTeamIndex;
                if (!MatchSettingsManager.OnlinePlaying)
                    MatchSettingsManager.TeamBravoKillsCount++;
            }
            else if (realHealthTeam1 > realHealthTeam2)
            {
                winnerTeam = "Alpha ";
                teamIndex = Globals.AlphaTeamIndex;
                if (!MatchSettingsManager.OnlinePlaying)
                    MatchSettingsManager.TeamAlphaKillsCount++;
            }

            // Online, the team win goes to every peer's HUD through an RPC, and team kill counts
            // are not raised here.
            if (MatchSettingsManager.OnlinePlaying)
            {
                inGameHud.GetComponent<NetworkView>().RPC("UpdateTeamWinCountRPC", RPCMode.All, teamIndex);
                return;
            }

            Camera.main.GetComponent<ScreenShake>().StartLevelEndShake(false);
            inGameHud.LevelWon(string.Empty);

            if (inGameHud.UpdateTeamWinCount(teamIndex))
            {
                ShowGameWin();
            }
            else
            {
                inGameHud.LevelWon(string.Empty);
                Invoke("LoadNextLevelAfterFightEnds", 1f);
            }

        }
    }

    /// <summary>
    /// Returns the largest value, never below 0, so an empty list or a list of only negative values
    /// gives 0.
    /// </summary>
    public float FindMaxHealth(List<float> list)
    {
        float maxHealth = 0;

        foreach (float health in list)
        {
            if (health > maxHealth)
            {
                maxHealth = health;
            }
        }

        return maxHealth;
    }

    /// <summary>
    /// Checks whether any non-null campaign character is still alive. If none is, or the list is
    /// empty, the level counts as lost: ghosts are stopped, the game-over screen is shown, enemies
    /// pause and the loss counter rises except on Insanity. Otherwise the level is won, the next
    /// level is unlocked, the end animation plays after 1 s and the loss counter resets. That
    /// counter drives the armor assistance in InitCharacters.
    /// </summary>
    public void CampaignLevelWon()
    {

        bool EveryoneIsDead = true;

        foreach (GameObject vk in AllCharactersInGame)
        {

            if (vk != null)
            {
                VikingsController vkc = vk.GetComponent<VikingsController>();

                if (!vkc.IsDead)
                {
                    EveryoneIsDead = false;
                    break;
                }
            }
        }

        if (EveryoneIsDead)
        {
            
            GhostController[] ghosts = FindObjectsOfType<GhostController>();
            foreach (GhostController ghost in ghosts)
            {
                ghost.Dead = true;
            }
           
            LevelIsEnded = true;
            LevelIsStarted = false;
            ShowGameOver();
            enemyManager.PauseEnemyManager(true);
            
            if(gameDifficulty != GameDifficulty.Insanity)
                MatchSettingsManager.TotalGameLooseCounter++;
        }
        else
        {
            // Starts lowering the boss music when this level's win follows a boss death.
            if (MatchSettingsManager.BossIsJustDead)
            {
                musicManager.musicLerpDown = true;

                
            }

            GameHasWon = true;
            Invoke("RunCampaignEndLEvelAnimation", 1f);
            levelManager.UnlockNextLevel();
            MatchSettingsManager.TotalGameLooseCounter = 0;
        }
    }
    
    void RunCampaignEndLEvelAnimation()
    {
        inGameHud.RunCampaignEndLEvelAnimation();
    }

    /// <summary>
    /// Locally the level closes directly. Online, the server clears its join and death bookkeeping
    /// so the next round's joins rebuild it, then tells every peer to close the level.
    /// </summary>
    public void LoadNextLevelAfterFightEnds()
    {
        
        if (!MatchSettingsManager.OnlinePlaying)
        {
            openLevelLoad.CloseLevel();

        }
        else
        {
            OnlineCharactersCount = 0;
            MatchSettingsManager.TotalGameLooseCounter = 0;
            PlayersLiveMarks.Clear();
            openLevelLoad.GetComponent<NetworkView>().RPC("CloseLevelRPC", RPCMode.All, 0);
        }
    }

    /// <summary>
    /// Peer-side variant: zeroes the count, closes the level and resets the timer.
    /// </summary>
    [RPC]
    void LoadNextLevelAfterFightEndsRPC(NetworkViewID viewId)
    {
        OnlineCharactersCount = 0;
        openLevelLoad.CloseLevel();
        inGameHud.ResetTimer();
    }

    /// <summary>
    /// Called after the level-close transition. In campaign, a boss death only counts when the
    /// level was also won, and the flag is cleared either way. A won boss level leaves this scene
    /// for GapScene; any other case resets the timer, loads the next level in this scene and resets
    /// the enemies.
    /// </summary>
    public void LoadLevelAfterLevelCloses()
    {
        bool BossIsJustDead = false;
        if (MatchSettingsManager.IsCampaign)
        {
            if (MatchSettingsManager.BossIsJustDead)
            {
                BossIsJustDead = GameHasWon;
            }

            MatchSettingsManager.BossIsJustDead = false;
        }

        if (BossIsJustDead)
        {
            Destroy(GameWinObject);
            Destroy(PauseMenuObject);
            SceneIsUnloading = true;
            GameObject InputController = GameObject.Find("RewiredInputManager");
            Destroy(InputController);

            // Restores normal speed before leaving the scene, since a pause or a battle-option
            // speed may still be in effect.
            Time.timeScale = 1;

            StartCoroutine(LoadNextCampaignGameSceneThread());
            MatchSettingsManager.BossIsJustDead = false;
        }
        else
        {
            
            inGameHud.ResetTimer();
            levelManager.LoadNextLevel();
            enemyManager.ResetEnemyManager();
        }
    }

    /// <summary>
    /// Once GapScene has finished loading, destroys the level manager, HUD, main camera and this
    /// object's parent, which takes this component with it, along with the ScreenAspectRatio
    /// object.
    /// </summary>
    IEnumerator LoadNextCampaignGameSceneThread()
    {
        AsyncOperation async = SceneManager.LoadSceneAsync("GapScene");
        yield return async;
        Destroy(levelManager.gameObject);
        Destroy(inGameHud.gameObject);
        Destroy(Camera.main.gameObject);
        Destroy(transform.parent.gameObject);

        var screenAspectRatioObject = GameObject.Find("ScreenAspectRatio");
        Destroy(screenAspectRatioObject);
    }

    /// <summary>
    /// Takes Unity's frustum planes in their fixed order (left, right, bottom, top, near, far) and
    /// pulls each side plane in by a 2-unit margin. For a camera at the origin with orthographic
    /// size 5, the top and bottom distances become 3 each, the height sum is 6 and ZoomRatio is
    /// 5/6, about 0.83.
    /// </summary>
    void CalcCameraFrustum()
    {
        Camera cam = Camera.main;
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(cam);

        float camMargine = 2f;
        float leftPlaneDist = planes[0].distance - camMargine, rightPlaneDist = planes[1].distance - camMargine;
        float topPlaneDist = planes[3].distance - camMargine, bottomPlaneDist = planes[2].distance - camMargine;

        float fHalfWidth = Mathf.Abs(leftPlaneDist) + Mathf.Abs(rightPlaneDist);
        float fHalfHeight = Mathf.Abs(topPlaneDist) + Mathf.Abs(bottomPlaneDist);

        ZoomRatio = cam.orthographicSize / fHalfHeight;
    }

    public void RemoveInactiveCharacter(string characterName, int characterInputId, int playerHudIndex)
    {
        foreach (GameObject obj in AllCharactersInGame)
        {
            VikingsController viking = obj.GetComponent<VikingsController>();
            if (viking.PlayerIndex == characterInputId)
            {
                continue;
            }
        }
    }

    /// <summary>
    /// Spawns the level's characters and rebuilds both character lists. Slot i selects the
    /// character key, CharacterPrefabs[i] and HUD panel i, so the prefabs must follow the Gunar,
    /// Einar, Alessa, Olaf order. Outside DevMode a slot spawns only if its key is in PlayerPrefs,
    /// and the stored value is the Rewired player ID that controls it.
    /// </summary>
    public void InitCharacters()
    {
        GlobalPlayersManager.Instance.InGamePlayersCount = 0;

        ActiveCharacters = new List<GameObject>();
        AllCharactersInGame = new List<GameObject>();
        Dictionary<int, string> joinableController = new Dictionary<int, string>();
        joinableController.Add(0, Globals.GunarKey);
        joinableController.Add(1, Globals.EinarKey);
        joinableController.Add(2, Globals.AlessaKey);
        joinableController.Add(3, Globals.OlafKey);
        // DevMode spawns 1 character in campaign and 2 otherwise, without checking PlayerPrefs;
        // normal play checks all four slots.
        int joinableCount = DevMode ? (MatchSettingsManager.IsCampaign ? 1 : 2) : joinableController.Count;


        // Advances with every slot, so it equals i. DevMode campaign instead always uses player
        // index 1.
        int devModePlayerIndex = 0;

        for (int i = 0; i < joinableCount; i++)
        {
            var controllerExists = !DevMode ? PlayerPrefs.HasKey(joinableController[i]) : true;


            if (controllerExists)
            {                
                Vector2 vikingPosition = spawnManager.GetCharacterSpawnPoint(levelManager.CharacterSpawnPointsObject);
                GameObject viking = Instantiate(CharacterPrefabs[i], vikingPosition, Quaternion.identity) as GameObject;
                viking.GetComponent<VikingsController>().PlayerIndex = DevMode ? (MatchSettingsManager.IsCampaign ? 1 : devModePlayerIndex) : PlayerPrefs.GetInt(joinableController[i]);
                // Spawned characters stay disabled until InGameProcess enables them when the round
                // starts.
                viking.GetComponent<VikingsController>().enabled = false;
                viking.GetComponent<VikingsController>().IsInGame = true;

                //Campaign Player Init Extension
                if (MatchSettingsManager.IsCampaign)
                {
                    // Campaign armor assistance applies on every difficulty except Insanity,
                    // unless the level has special settings. Easy and Medium use the Easy loss
                    // thresholds, while Hard and Insanity use the Hard ones.
                    if (levelManager.LevelHasSpecialSettings || gameDifficulty != GameDifficulty.Insanity)
                    {
                        float initialArmorPercentage = 100f;
                        int loosedMatchCount = (gameDifficulty == GameDifficulty.Easy || gameDifficulty == GameDifficulty.Medium) ? Globals.TotalGameLooseCount_Easy[0] : Globals.TotalGameLooseCount_Hard[0];

                        // On ordinary levels, armor is granted only once the loss counter reaches
                        // the first threshold, at the first "without armor" percentage. Reaching
                        // the second threshold switches to the second percentage.
                        if (!levelManager.LevelHasSpecialSettings)
                        {
                            if (MatchSettingsManager.TotalGameLooseCounter >= loosedMatchCount)
                            {
                                initialArmorPercentage = Globals.GameLooseWithotArmorPercentage[0];

                                loosedMatchCount = (gameDifficulty == GameDifficulty.Easy || gameDifficulty == GameDifficulty.Medium) ? Globals.TotalGameLooseCount_Easy[1] : Globals.TotalGameLooseCount_Hard[1];

                                if (MatchSettingsManager.TotalGameLooseCounter >= loosedMatchCount)
                                {
                                    initialArmorPercentage = Globals.GameLooseWithotArmorPercentage[1];
                                }

                                levelManager.PlayersStartWithArmor = true;
                                viking.GetComponent<VikingsController>().CampaignCharacterSpecialInit(levelManager.PlayersStartWithArmor, levelManager.PlayersGotJetpackAtStart, initialArmorPercentage);
                            }
                        }
                        else
                        {
                            if (MatchSettingsManager.TotalGameLooseCounter >= loosedMatchCount)
                            {
                                initialArmorPercentage = Globals.GameLooseWithArmorPercentage[0];

                                loosedMatchCount = (gameDifficulty == GameDifficulty.Easy || gameDifficulty == GameDifficulty.Medium) ? Globals.TotalGameLooseCount_Easy[1] : Globals.TotalGameLooseCount_Hard[1];

                                if (MatchSettingsManager.TotalGameLooseCounter >= loosedMatchCount)
                                {
                                    initialArmorPercentage = Globals.GameLooseWithArmorPercentage[1];
                                }

                            }

                            levelManager.PlayersStartWithArmor = true;
                            viking.GetComponent<VikingsController>().CampaignCharacterSpecialInit(levelManager.PlayersStartWithArmor, levelManager.PlayersGotJetpackAtStart, initialArmorPercentage);
                        }

                        

                    }
                }

                ActiveCharacters.Add(viking);
                AllCharactersInGame.Add(viking);

                // Marks this character's key as taken, so NewPlayerJoinInput will not offer the
                // same character to a joining player.
                for (int gnm = 0; gnm < globalVikingNameMapper.Length; gnm++)
                {
                    var voName = viking.GetComponent<VikingsController>().VikingName;
                    if (globalVikingNameMapper[gnm].PlayerKey == voName)
                    {
                        globalVikingNameMapper[gnm].PlayerAssignValue = true;
                    }
                }

                // Team choice per Rewired player ID: a team kept in LastTeamIds from an earlier
                // level (anything but -1) wins over the team picked on joining, and the result is
                // stored back so it carries into later levels.
                for (int x = 0; x < GlobalPlayersManager.Instance.PlayerIds.Count; x++)
                {
                    if (viking.GetComponent<VikingsController>().PlayerIndex == GlobalPlayersManager.Instance.PlayerIds[x].player.id)
                    {
                        viking.GetComponent<VikingsController>().TeamIndex = GlobalPlayersManager.Instance.LastTeamIds[viking.GetComponent<VikingsController>().PlayerIndex] == -1 ? GlobalPlayersManager.Instance.PlayerIds[x].TeamIndex : GlobalPlayersManager.Instance.LastTeamIds[viking.GetComponent<VikingsController>().PlayerIndex];
                        GlobalPlayersManager.Instance.LastTeamIds[viking.GetComponent<VikingsController>().PlayerIndex] = viking.GetComponent<VikingsController>().TeamIndex;
                    }
                }


                // Outside Team Deathmatch, each player is its own team, using PlayerIndex + 1 (all
                // campaign characters use 2). Each gets a HUD panel, and its first mark shows
                // PlayerIndex + 1; for example, player index 0 is labelled "1". In Team Deathmatch
                // the mark child is chosen by team index instead.
                if (CurrentGameModeType != GameModeType.TeamDeathMatch)
                {
                    viking.GetComponent<VikingsController>().TeamIndex = MatchSettingsManager.IsCampaign ? 2 : viking.GetComponent<VikingsController>().PlayerIndex + 1;
                    viking.GetComponent<VikingsController>().KillCountTextObject = inGameHud.InstantiateCharacterPanel(i);
                    viking.GetComponent<VikingsController>().EnablePlayerMarkWithIndex(0);
                    viking.GetComponent<VikingsController>().PlayerMarkObject.transform.GetChild(0).GetChild(0).GetChild(0).gameObject.GetComponent<TextMesh>().text = (viking.GetComponent<VikingsController>().PlayerIndex + 1).ToString();
                }
                else
                {
                    viking.GetComponent<VikingsController>().EnablePlayerMarkWithIndex(viking.GetComponent<VikingsController>().TeamIndex);
                    viking.GetComponent<VikingsController>().PlayerMarkObject.transform.GetChild(viking.GetComponent<VikingsController>().TeamIndex).GetChild(0).GetChild(0).gameObject.GetComponent<TextMesh>().text = (viking.GetComponent<VikingsController>().PlayerIndex + 1).ToString();
                }

                if (MatchSettingsManager.IsCampaign)
                {
                    viking.GetComponent<VikingsController>().KillCountTextObject.GetComponent<Text>().text = viking.GetComponent<VikingsController>().KillCount.ToString();
                }

                GlobalPlayersManager.Instance.InGamePlayersCount++;
            }

            devModePlayerIndex++;
        }

        inGameHud.ArrangeHudPanels();

        // Team boxes are built only on the first InitCharacters of the scene. FirstInit is set at
        // the end, so later levels skip this.
        if (!FirstInit)
        {
            if (CurrentGameModeType == GameModeType.TeamDeathMatch)
            {
                inGameHud.InitTeamBoxes();
            }
        }

        if (CurrentGameModeType == GameModeType.TeamDeathMatch)
        {
            inGameHud.HideCharacterHudPanels();
        }

        // Starts the level-open transition once all characters are placed.
        openLevelLoad.OpenLevel();
        FirstInit = true;

        JoinedCharacterCounter = ActiveCharacters.Count;

    }

    /// <summary>
    /// Removes the HUD black screen, then moves GameReady one stage forward after 1 s.
    /// </summary>
    void RemoveFirstBlackScreen()
    {
        inGameHud.RemoveBlackScreen();
        Invoke("GameReady", 1f);
    }

    /// <summary>
    /// Outside campaign, the camera eases toward the midpoint of the active characters at a rate of
    /// deltaTime × CameraFollowSpeed. With none active, it eases back to the last followed
    /// position. In campaign, once started, it follows only the first active character's x
    /// position, at the slower rate of deltaTime, and only when Utils allows it.
    /// </summary>
    void MoveCameraPerspective()
    {
        if (!CameraMoveAvailable)
            return;

        if (CurrentGameModeType != GameModeType.Compaign)
        {
            if (ActiveCharacters.Count > 0)
            {
                Vector2 middlePos = (ActiveCharacters.Count > 0) ? Utils.Instance.CalculateMidDistanceXYInList(ActiveCharacters) : new Vector2(ActiveCharacters[0].transform.position.x, ActiveCharacters[0].transform.position.y);
                Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, new Vector3(middlePos.x, middlePos.y, Camera.main.transform.position.z), Time.deltaTime * CameraFollowSpeed);

                CameraLastPosition = Camera.main.transform.position;
            }
            else
            {
                Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, new Vector3(CameraLastPosition.x, CameraLastPosition.y, Camera.main.transform.position.z), Time.deltaTime * CameraFollowSpeed);
            }
        }
        else
        {
            if (GameIsStarted)
            {
                GameObject VikingA = ActiveCharacters[0];

                if (Utils.Instance.CanCameraLerp(VikingA))
                {
                    Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, new Vector3(VikingA.transform.position.x, Camera.main.transform.position.y, Camera.main.transform.position.z), Time.deltaTime);
                }
            }

        }
    }

    /// <summary>
    /// Per-frame round logic, run only after GameIsStarted. Online, only the server does anything
    /// here, and no camera movement runs. Locally it stops once the level has ended or the match is
    /// won or lost.
    /// </summary>
    void UpdateCharacters()
    {
        if (MatchSettingsManager.OnlinePlaying)
        {
            if (Network.isServer)
            {
                if (LevelIsEnded || GameHasWon || !GameIsStarted)
                    return;


                // If only one player remains on the master server, that player wins the match by
                // default. Every disabled character, meaning one not owned by the server, is
                // removed across the network.
                if (NetworkManager.instance.GetMasterServerPlayerCount() == 1)
                {
                    GameHasWon = true;
                    ActiveCharacters[0].GetComponent<VikingsController>().CharacterWonTheGame = true;
                    GetComponent<NetworkView>().RPC("CheckOnlineCharacterWonRPC", RPCMode.All, GetComponent<NetworkView>().viewID);
                    
                    LevelIsEnded = true;
                    GameIsStarted = false;

                    GameObject[] onlineChars = GameObject.FindGameObjectsWithTag("Player");

                    foreach (GameObject go in onlineChars)
                    {
                        if (go.GetComponent<VikingsController>().enabled == false)
                        {
                            Network.RemoveRPCs(go.GetComponent<NetworkView>().viewID);
                            Network.Destroy(go.GetComponent<NetworkView>().viewID);
                        }
                    }

                    return;
                }

                // Online Team Deathmatch: if every Player-tagged character is on one team, that
                // team wins the match outright.
                if (NetworkManager.instance.GetMasterServerPlayerCount() > 1 && CurrentGameModeType == GameModeType.TeamDeathMatch)
                {
                    int redTeamCount = 0, blueTeamCount = 0;
                    bool levelIsEnded = false;
                    GameObject[] chars = GameObject.FindGameObjectsWithTag("Player");
                    foreach (GameObject character in chars)
                    {
                        if (character.GetComponent<VikingsController>().TeamIndex == Globals.AlphaTeamIndex)
                            ++redTeamCount;
                        if (character.GetComponent<VikingsController>().TeamIndex == Globals.BravoTeamIndex)
                            ++blueTeamCount;
                    }


                    if (redTeamCount == NetworkManager.instance.GetMasterServerPlayerCount())
                    {
                        GetComponent<NetworkView>().RPC("CheckOnlineCharacterWonRPC", RPCMode.All, GetComponent<NetworkView>().viewID);
                        levelIsEnded = GameHasWon = true;
                    }
                    else if (blueTeamCount == NetworkManager.instance.GetMasterServerPlayerCount())
                    {
                        GetComponent<NetworkView>().RPC("CheckOnlineCharacterWonRPC", RPCMode.All, GetComponent<NetworkView>().viewID);
                        levelIsEnded = GameHasWon = true;
                    }

                    if (levelIsEnded)
                        return;
                }


                if (CurrentGameModeType != GameModeType.CaptureTheFlag)
                {
                    if (CurrentGameModeType == GameModeType.DeathMatch || CurrentGameModeType == GameModeType.HeadHunter)
                    {
                        // Online DeathMatch and HeadHunter: a single remaining active character is
                        // credited with the round on all peers.
                        if (ActiveCharacters.Count == 1 && !LevelIsEnded)
                        {
                            OnlineCharactersCount = 0;
                            LevelIsEnded = true;
                            LevelIsStarted = false;

                            GameObject character = ActiveCharacters[0];
                            VikingsController winnerViking = character.GetComponent<VikingsController>();

                            GetComponent<NetworkView>().RPC("UpdateVikingWinCountRPC", RPCMode.All, winnerViking.GetComponent<NetworkView>().viewID);
                            GetComponent<NetworkView>().RPC("LevelEndProcessStartedRPC", RPCMode.All, GetComponent<NetworkView>().viewID, false);
                        }

                        // Removes at most one dead character per frame and returns, so a removal
                        // never shifts the list under a running loop.
                        for (int i = 0; i < ActiveCharacters.Count; i++)
                        {
                            GameObject viking = ActiveCharacters[i];

                            if (viking.GetComponent<VikingsController>().IsDead)
                            {
                                ActiveCharacters.Remove(viking);

                                if (ActiveCharacters.Count == 0)
                                    CameraMoveAvailable = false;

                                return;
                            }
                        }
                    }
                    else if (CurrentGameModeType == GameModeType.TeamDeathMatch)
                    {
                        if (LevelIsEnded)
                            return;

                        int redTeamCount = 0, blueTeamCount = 0;
                        for (int i = 0; i < ActiveCharacters.Count; i++)
                        {
                            GameObject viking = ActiveCharacters[i];

                            // Removes dead characters while looping forward; an element that
                            // shifts into a removed slot is checked again on a later frame.
                            if (viking.GetComponent<VikingsController>().IsDead)
                            {
                                ActiveCharacters.Remove(viking);

                                if (ActiveCharacters.Count == 0)
                                    CameraMoveAvailable = false;
                            }
                        }


                        for (int i = 0; i < ActiveCharacters.Count; i++)
                        {
                            GameObject character = ActiveCharacters[i];
                            if (character.GetComponent<VikingsController>().TeamIndex == Globals.AlphaTeamIndex)
                                ++redTeamCount;
                            if (character.GetComponent<VikingsController>().TeamIndex == Globals.BravoTeamIndex)
                                ++blueTeamCount;
                        }

                        // If one team has no active members, the server broadcasts the other
                        // team's round win to every HUD, followed by the level-end shake.
                        if (redTeamCount == 0 || blueTeamCount == 0)
                        {
                            if (!LevelIsEnded)
                            {
                                LevelIsEnded = true;
                                LevelIsStarted = false;

                                string winnerTeam = string.Empty;
                                int teamIndex = 0;

                                if (redTeamCount == 0)
                                {
                                    teamIndex = Globals.BravoTeamIndex;
                                }
                                else if (blueTeamCount == 0)
                                {
                                    teamIndex = Globals.AlphaTeamIndex;
                                }

                                ScreenShake shake = Camera.main.GetComponent<ScreenShake>();
                                shake.StartLevelEndShake(false);

                                inGameHud.GetComponent<NetworkView>().RPC("UpdateTeamWinCountRPC", RPCMode.All, teamIndex);

                                GetComponent<NetworkView>().RPC("LevelEndProcessStartedRPC", RPCMode.All, GetComponent<NetworkView>().viewID, false);
                            }
                        }
                    }

                }


                return;

            }
        }
        else
        {
            if (LevelIsEnded || GameHasWon || GameOver)
                return;

            // After a big bang the camera also drifts toward the origin at half of deltaTime, on
            // top of the normal follow below.
            if (BigBangIsHappened)
            {
                Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, new Vector3(0, 0, Camera.main.transform.position.z), Time.deltaTime / 2f);
            }
            MoveCameraPerspective();


            if (CurrentGameModeType != GameModeType.CaptureTheFlag)
            {
                if (CurrentGameModeType == GameModeType.DeathMatch || CurrentGameModeType == GameModeType.HeadHunter)
                {
                    if (CurrentGameModeType == GameModeType.DeathMatch)
                    {
                        // Local DeathMatch: once one or fewer characters are active, the round
                        // goes to the survivor, or to its last killer if there is one, and
                        // CheckGameProcess then decides between match win and next level.
                        if (ActiveCharacters.Count <= 1 && !LevelIsEnded)
                        {
                            // The guard also covers a survivor object that has already been
                            // destroyed.
                            if (ActiveCharacters[0] == null)
                                return;

                            LevelIsEnded = true;
                            LevelIsStarted = false;
                            GameObject viking = ActiveCharacters[0];

                            VikingsController VC = viking.GetComponent<VikingsController>();
                            if(VC.LastKillViking)
                            {
                                VC = VC.LastKillViking.GetComponent<VikingsController>();
                            }
                            VC.CharacterWon();

                            CheckGameProcess();

                            Camera.main.GetComponent<ScreenShake>().StartLevelEndShake(false);
                        }
                    }
                    else if (CurrentGameModeType == GameModeType.HeadHunter)
                    {
                        CheckGameProcess();
                    }

                    // Removes one dead character per frame and returns; ActiveCharacters reaching
                    // empty stops the camera.
                    for (int i = 0; i < ActiveCharacters.Count; i++)
                    {
                        GameObject viking = ActiveCharacters[i];

                        if (viking.GetComponent<VikingsController>().IsDead)
                        {
                            ActiveCharacters.Remove(viking);

                            if (ActiveCharacters.Count == 0)
                            {
                                CameraMoveAvailable = false;
                            }

                            return;
                        }
                    }

                }
                else if (CurrentGameModeType == GameModeType.TeamDeathMatch)
                {
                    // Team Deathmatch clears the dead first, so the team check in CheckGameProcess
                    // sees only the living.
                    for (int i = 0; i < ActiveCharacters.Count; i++)
                    {
                        GameObject viking = ActiveCharacters[i];

                        if (viking.GetComponent<VikingsController>().IsDead)
                        {
                            ActiveCharacters.Remove(viking);

                            if (ActiveCharacters.Count == 0)
                            {
                                CameraMoveAvailable = false;
                            }
                        }
                    }

                    CheckGameProcess();
                }

                else if (CurrentGameModeType == GameModeType.Compaign)
                {
                    if (GameOver)
                        return;

                    // Same all-dead check as in CampaignLevelWon. It runs only while the round is
                    // live and only once, because LevelIsEnded is set when it fires.
                    if (!LevelIsEnded && GameIsStarted && LevelIsStarted)
                    {
                        bool EveryoneIsDead = true;

                        foreach (GameObject vk in AllCharactersInGame)
                        {

                            if (vk != null)
                            {
                                VikingsController vkc = vk.GetComponent<VikingsController>();

                                if (!vkc.IsDead)
                                {
                                    EveryoneIsDead = false;
                                    break;
                                }
                            }
                        }

                        if (EveryoneIsDead)
                        {
                            GhostController[] ghosts = FindObjectsOfType<GhostController>();

                            foreach(GhostController ghost in ghosts)
                            {
                                ghost.Dead = true;
                            }

                            LevelIsEnded = true;
                            LevelIsStarted = false;
                            ShowGameOver();
                            enemyManager.PauseEnemyManager(true);
                            
                            if(gameDifficulty != GameDifficulty.Insanity)
                                MatchSettingsManager.TotalGameLooseCounter++;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < AllCharactersInGame.Count; i++)
                {

                    GameObject viking = AllCharactersInGame[i];
                    VikingsController vikingController = viking.GetComponent<VikingsController>();
                    VikingRespawn vikingRespawn = viking.GetComponent<VikingRespawn>();

                    if (vikingController.IsDead && !LevelIsEnded)
                    {

                        if (vikingController.Respawn)
                        {
                            vikingRespawn.OptimalRespawnPos = vikingController.ghostControllerObj.transform.position;
                            vikingRespawn.respawning = true;
                        }

                    }
                }

                CheckGameProcess();
            }
        }
    }
    
    /// <summary>
    /// Does nothing once the scene starts unloading. Before the round starts, outside DevMode, the
    /// first tutorial is dismissed by Jump on a joystick player or Fire on a keyboard-only player.
    /// Only players enabled by RemapControllers count, and it happens just once.
    /// </summary>
    private void Update()
    {
        if (SceneIsUnloading)
            return;

        Initialize();

        if (!GameIsStarted && !DevMode)
        {
            if (!FirstTutorialDismissed)
            {
                foreach (Player player in players)
                {
                    string ButtonName = (player.controllers.joystickCount > 0) ? "Jump" : "Fire";

                    if (player.GetButtonDown(ButtonName))
                    {
                        foreach (PlayersData plData in playersData)
                        {
                            if (plData.CurrentPlayer.id == player.id)
                            {
                                FirstTutorialDismissed = true;
                                GameReady();
                                break;
                            }
                        }
                    }
                }
            }
        }
        else if (GameIsStarted)
        {
            UpdateCharacters();
        }
    }

    /// <summary>
    /// On a Start press from a Rewired player not yet registered, gives that player the first free
    /// character slot, stores its ID under that character's key for the next InitCharacters, shows
    /// its HUD panel at half opacity and registers it. A Start press from a player already
    /// registered returns at once, and only one player can join per call.
    /// </summary>
    private void NewPlayerJoinInput()
    {
        foreach (Player player in players)
        { // Iterate all the standard input sources
            if (player.GetButtonDown("Start"))
            { // Any of the standard input controls have been pressed

                int joinCount = GlobalPlayersManager.Instance.PlayerIds.Where(a => a.player.id == player.id).Count();
                if (joinCount == 0)
                {
                    for (int i = 0; i < globalVikingNameMapper.Length; i++)
                    {
                        if (!globalVikingNameMapper[i].PlayerAssignValue)
                        {
                            float TransX = 20f;
                            float TeamTransX = -857;
                            float TeamTransY = 170;

                            string playerKey = globalVikingNameMapper[i].PlayerKey;

                            PlayerPrefs.SetInt(playerKey, player.id);

                            Transform HudPanelTransform = inGameHud.InstantiateCharacterPanel(i).transform.parent;
                            HudPanelTransform.gameObject.GetComponentInParent<Animator>().SetTrigger("joinready");
                            HudPanelTransform.transform.GetChild(0).gameObject.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.5f);
                            HudPanelTransform.transform.GetChild(1).gameObject.GetComponent<Text>().color = new Color(1f, 1f, 1f, 0.5f);


                            globalVikingNameMapper[i].PlayerAssignValue = true;
                            GlobalPlayersManager.Instance.UpdatePlayersActivity(playerKey, true);
                            inGameHud.ArrangeHudPanels();

                            GlobalPlayer gPlayer = new GlobalPlayer();

                            player.isPlaying = true;
                            gPlayer.player = player;
                            gPlayer.playerId = player.id;

                            // Team Deathmatch puts a joining player on Bravo when Alpha has more
                            // spawned characters, and on Alpha otherwise, so a tie goes to Alpha.
                            // The Bravo panel moves 200 units down.
                            if (CurrentGameModeType == GameModeType.TeamDeathMatch)
                            {
                                int redTeamCount = 0, BlueTeamCount = 0;
                                foreach (GameObject go in AllCharactersInGame)
                                {
                                    if (go.GetComponent<VikingsController>().TeamIndex == Globals.AlphaTeamIndex)
                                        ++redTeamCount;
                                    else if (go.GetComponent<VikingsController>().TeamIndex == Globals.BravoTeamIndex)
                                        ++BlueTeamCount;
                                }

                                if (redTeamCount > BlueTeamCount)
                                {
                                    gPlayer.TeamIndex = Globals.BravoTeamIndex;

                                    HudPanelTransform.localPosition = new Vector2(HudPanelTransform.localPosition.x, HudPanelTransform.localPosition.y - (10 * TransX));
                                }
                                else
                                {
                                    gPlayer.TeamIndex = Globals.AlphaTeamIndex;
                                    HudPanelTransform.parent.parent.localPosition = new Vector2(TeamTransX, TeamTransY);
                                    HudPanelTransform.GetComponentInChildren<Text>().text = "";
                                    
                                }
                            }

                            GlobalPlayersManager.Instance.PlayerIds.Add(gPlayer);

                            // A joining player that has a connected keyboard gets its keyboard
                            // maps turned on.
                            if (player.controllers.Keyboard.isConnected)
                            {
                                player.controllers.maps.SetMapsEnabled(true, "Keyboard");
                            }
                            
                            return;
                        }
                    }
                }
                else
                {
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Pauses all audio, which Awake undoes in the next scene's GameManager, then loads the main
    /// menu.
    /// </summary>
    void ResetGame()
    {
        AudioListener.pause = true;

        StartCoroutine(LoadMainMnuInThread());
    }
        
    /// <summary>
    /// Saves achievement state before loading. After the main menu has finished loading, it
    /// destroys the HUD, main camera, this object's parent (and with it this component) and the
    /// ScreenAspectRatio object.
    /// </summary>
    IEnumerator LoadMainMnuInThread()
    {
        MySteamManager.SaveAchievementsState();
       
        AsyncOperation async = SceneManager.LoadSceneAsync("MainMenu");
        yield return async;
        Destroy(inGameHud.gameObject);
        Destroy(Camera.main.gameObject);
        Destroy(transform.parent.gameObject);
        

        var screenAspectRatioObject = GameObject.Find("ScreenAspectRatio");
        Destroy(screenAspectRatioObject);
    }

    /// <summary>
    /// Setting BigBangIsHappened and GameOver to true first makes local UpdateCharacters return
    /// while the restart runs; GameOver stays true until InitGame clears it. Online, every peer is
    /// told to dismiss the game-over screen, and nothing else runs here.
    /// </summary>
    public void RestartGame()
    {
        MatchSettingsManager.BossIsJustDead = false;

        Camera.main.GetComponent<ScreenShake>().StartLevelEndShake(false);
        Camera.main.GetComponent<ScreenShake>().BigBangIn = false;
        BigBangIsHappened = true;
        GameOver = true;

        if (MatchSettingsManager.OnlinePlaying)
        {
            GameWinObject.GetComponent<NetworkView>().RPC("DismissGameOverRPC", RPCMode.All, GetComponent<NetworkView>().viewID);
            return;
        }
        else
        {
            // Outside campaign, the HUD panels and player stats start over; in campaign they are
            // kept across the restart.
            if (!MatchSettingsManager.IsCampaign)
            {
                inGameHud.ResetHudPanel();
                MatchSettingsManager.ResetPlayerStats();
            }

            if (ActiveCharacters.Count > 0) // temp fix for null error clicking quit in main menu cutscene and restart
            {
                ActiveCharacters.Clear();
            }
        }

        MatchSettingsManager.ResetTeamWinCounes();

        if (GameWinObject.GetComponent<Canvas>().enabled)
        {
            GameWinObject.GetComponent<GameWin>().DismissGameOver();
        }

        MySteamManager.SaveAchievementsState();

        // Round flags are cleared before the level closes and the level manager restarts. In
        // campaign, enemies are also reset and restarted.
        LevelIsEnded = false;
        LevelIsStarted = false;
        BigBangIsHappened = false;
        openLevelLoad.CloseLevel();
        levelManager.RestartLevelManager();

        if (MatchSettingsManager.IsCampaign)
        {
            enemyManager.ResetEnemyManager();
            enemyManager.RestartEnemyManager();
        }
    }

    /// <summary>
    /// Every peer resets its stats, HUD and team wins; only the server then zeroes the count and
    /// starts the next level for everyone.
    /// </summary>
    public void RestartOnlineMatchAfterGameWinCloses()
    {
        MatchSettingsManager.ResetPlayerStats();
        LevelIsEnded = false;
        LevelIsStarted = false;
        BigBangIsHappened = false;
        inGameHud.ResetHudPanel();
        MatchSettingsManager.ResetTeamWinCounes();

        if (Network.isServer)
        {
            OnlineCharactersCount = 0;
            LoadNextLevelAfterFightEnds();
        }

        Time.timeScale = BattleOptionsManager.instance.GameSpeed;
    }

    private void ResetCharacterData()
    {
        ResetCharacters();
    }

    /// <summary>
    /// Moves every character to a new spawn point, keeping its z depth, then adds it to
    /// ActiveCharacters, enables its controller and turns its physics back on.
    /// </summary>
    private void ResetCharacters()
    {
        for (int i = 0; i < AllCharactersInGame.Count; i++)
        {
            Vector2 vikingPosition = spawnManager.GetCharacterSpawnPoint(levelManager.CharacterSpawnPointsObject);
            GameObject viking = AllCharactersInGame[i];
            viking.transform.position = new Vector3(vikingPosition.x, vikingPosition.y, viking.transform.position.z);
            VikingsController VC = viking.GetComponent<VikingsController>();
            ActiveCharacters.Add(viking);
            VC.enabled = true;
            viking.GetComponent<Rigidbody2D>().isKinematic = false;
        }
    }
}
