/*
 * A Unity menu where each local controller, or each online peer, presses Start to claim a free
 * character box, steers its head left and right to pick a character, presses Start again to lock
 * it in and Back to unlock it or to leave the menu. Update drives everything each frame: it
 * initializes lazily, CharacterSelect reads horizontal input, GetPressStartButton handles Start
 * and Back along with remote choices and cancels queued from RPCs, and GameIsReady shows or hides
 * the StartWhenReady object. Online, the RPCs carry choices and cancels to the other peers, and
 * the server counts ready players against the master server's player count. When the game starts
 * locally, the chosen characters go into PlayerPrefs and FinalPlayersAndIds and the next canvas
 * opens. Online, the server broadcasts its match settings through ReadyForGameRPC and loads the
 * level two seconds later.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;
using SmartLocalization;
using UnityEngine.UI;
using Steamworks;

public class ChooseCharactersMenu : MonoBehaviour 
{
    #region Variables
    /// <summary>
    /// Set true when leaving for the main menu or difficulty canvas; while true, Update and
    /// CharacterChooseCancell do nothing, and ZoomInAnim clears it.
    /// </summary>
    private bool MenuInAction = false;
    public Canvas ChooseGameModeCanvas,
        MainMenuCanvas,
        TdmCanvas,
        ChoosePlanetMenuCanvas,
        ChooseDifficultyCanvas;
    public GameObject CrownObject;
    /// <summary>
    /// Update calls Initialize while this is false; DismissChooseCharacterSettingsAfterGoBack
    /// clears it, so the next visit to the menu initializes again.
    /// </summary>
    private bool IsInitialized;

    // ReWired
    private IList<Player> players;
    /// <summary>
    /// Joystick count plus one keyboard slot, capped at Globals.MaxPlayerCount; for example two
    /// joysticks give 3. A keyboard-only player is given the id playerCount - 1.
    /// </summary>
    private int playerCount;
    /// <summary>
    /// Rebuilt on every remap, with one entry per counted Rewired player.
    /// </summary>
    private PlayersData[] playersData;
    /// <summary>
    /// Head objects spawned into boxes by CharacterChoose; CharacterSelect iterates them, and
    /// leaving the menu clears the list.
    /// </summary>
    private List<GameObject> activePlayerHeads;

    // Player Boxes
    private int PlayersReadyCount,
                JoinedPlayersCount;
    /// <summary>
    /// An empty slot is matched to a character by the digit at the start of the slot's name and the
    /// digit at the end of the head's name.
    /// </summary>
    public GameObject[] ChoosePlayerBoxes,
                        EmptySlotImages;
    public GameObject VikingsHeadPrefab;
    /// <summary>
    /// Handed to each new head as its box number and increased by one per spawned head.
    /// </summary>
    private int CurrentBoxCounter;

    // PlayerID asigning
    public Dictionary<string, bool> ActivePlayers;
    /// <summary>
    /// Maps a character tag to the Rewired player id; filled only when a local game starts.
    /// </summary>
    public Dictionary<string, int> FinalPlayersAndIds;
    public Dictionary<string, bool> JoinedPlayerIdMapper;

    //Sound
    public GameObject StartWhenReady;
    /// <summary>
    /// Filled from the AudioSource components on this object in their component order; index 0 and
    /// index 1 are both used, so at least two sources must exist.
    /// </summary>
    AudioSource[] audioSources;

    public AudioClip CharactersFirstShowInSound;
    public AudioClip WhooshOutSound;
    public AudioClip StartGameSound;
    /// <summary>
    /// x is the volume at setting 0 and y the volume at setting 1; CorrectSoundVolume interpolates
    /// linearly between them.
    /// </summary>
    public Vector2 SoundVolumeLimit;

    /// <summary>
    /// SomeoneChoosedCharacter and SomeOneCancelledCharacter mark a remote choice or cancel waiting
    /// to be applied; GetPressStartButton treats them as a pressed button.
    /// ReadyToStartGameFromServer is set on the server when every joined player is ready.
    /// </summary>
    private bool SomeoneChoosedCharacter,
                SomeOneCancelledCharacter,
                ReadyToStartGameFromServer;
    /// <summary>
    /// The Recived fields hold the ids and the Steam name of the pending remote action and are read
    /// only while the matching flag is set.
    /// </summary>
    private int RecivedOnlineCharacterIdToChoose;
    private string RecivedSteamUserId;
    private int RecivedOnlineCharacterIdToCancel;
    // Choices and cancels that arrive while one is still being taken (several in a frame), taken in the next frames
    private Queue<KeyValuePair<int, string>> RecivedOnlineCharactersToChoose = new Queue<KeyValuePair<int, string>>();
    private Queue<int> RecivedOnlineCharacterIdsToCancel = new Queue<int>();
   
    /// <summary>
    /// Once true, Update returns at once, so no further input reaches this menu.
    /// </summary>
    [HideInInspector]
    public bool GameIsStarting;
    /// <summary>
    /// Locally, only one keyboard-only player may claim a box; a second keyboard claim is refused
    /// in CharacterChoose until the menu is left.
    /// </summary>
    bool KeyboardControllIsConnected = false;

    //Online
    public bool ConnectedFromJoin = false;
    /// <summary>
    /// ConnectedFromJoin decides which of these two canvases Back returns to in online play.
    /// </summary>
    [SerializeField]
    private Canvas JoinMatchCanvas,
                   CreateMatchCanvas;

    #endregion Variables

    // Use this for initialization
    void Start() 
    {
        ActivePlayers = new Dictionary<string, bool>();
        FinalPlayersAndIds = new Dictionary<string, int>();
        
        activePlayerHeads = new List<GameObject>();

        // The index of each source follows the order of the components on the object.
        audioSources = GetComponents<AudioSource>();
        CorrectSoundVolume(GlobalGameSoundManager.GetSoundVolume());

        // Every slot image starts unmarked; ChooseInactiveHead marks a slot image when its
        // character is locked in.
        for (int i = 0; i < EmptySlotImages.Length; i++)
        {
            EmptySlotImages[i].GetComponent<EmptyImgChoose>().ImgChoosed = false;
        }

    }

    void Awake()
    {
    }

    /// <summary>
    /// A connect or disconnect remaps, so playerCount and the keyboard maps follow the current
    /// joystick count.
    /// </summary>
    private void OnControllerConnected(ControllerStatusChangedEventArgs args)
    {
        RemapControllers();
    }

    private void OnControllerDisconnected(ControllerStatusChangedEventArgs args)
    {
        RemapControllers();
    }

    private void OnControllerPreDisconnect(ControllerStatusChangedEventArgs args)
    {
    }

    /// <summary>
    /// Replays the entry animation: only boxes in their Idle state zoom in and get CharacterZoomIn
    /// set, which makes GetPressStartButton ignore Start while any box still has it.
    /// </summary>
    public void ZoomInAnim()
    {
        if (CharactersFirstShowInSound)
        {
            audioSources[1].clip = CharactersFirstShowInSound;
            audioSources[1].Play();
        }

        foreach (GameObject box in ChoosePlayerBoxes)
        {
            if (box.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Idle"))
            {
                box.GetComponent<PlayerBoxSet>().CharacterZoomIn = true;
                box.GetComponent<Animator>().SetTrigger("zoom_in");
            }
        }

        // The old dictionary is cleared first, so any other holder of that instance also sees it
        // empty before it is replaced.
        if(FinalPlayersAndIds.Count != 0)
        {
            FinalPlayersAndIds.Clear();
        }

        FinalPlayersAndIds = new Dictionary<string, int>();

        // Re-enables Update after a return from another canvas and remaps in case controllers
        // changed meanwhile.
        MenuInAction = false;
        RemapControllers();
    }

    public void CorrectSoundVolume(float newVolume)
    {
        foreach (AudioSource audioSource in audioSources)
        {
            // For example, limits (0.2, 0.8) and a setting of 0.5 give 0.2 + 0.6 × 0.5 = 0.5; a
            // setting of 0 gives x and a setting of 1 gives y.
            float currentSoundLevel = SoundVolumeLimit.x + (SoundVolumeLimit.y - SoundVolumeLimit.x) * newVolume;
            audioSource.volume = currentSoundLevel;
        }
    }

    /// <summary>
    /// Runs on the first Update in which the menu is visible; it registers one key per box and
    /// plays each box's zoom-in.
    /// </summary>
    private void Initialize()
    {
        players = ReInput.players.GetPlayers();

        IsInitialized = true;

        for (int i = 0; i < ChoosePlayerBoxes.Length; i++)
        {
            // Keys head_1 to head_N must match the names of the chosen head objects, because
            // CharacterChoose and CharacterChooseCancell index this dictionary by those names. For
            // example, four boxes give head_1 through head_4, all free.
            ActivePlayers["head_"+(i+1)] = false;
            ChoosePlayerBoxes[i].GetComponent<Animator>().SetTrigger("zoom_in");
        }

        RemapControllers();
    }

    /// <summary>
    /// Works only when Rewired reports more than one player, and it touches only the first
    /// playerCount players, so the players list must hold at least that many entries.
    /// </summary>
    private void RemapControllers() 
    {
        players = ReInput.players.GetPlayers();

        if (players.Count > 1)
        {
            playerCount = ReInput.controllers.GetControllerCount(ControllerType.Joystick) + 1;

            playerCount = playerCount > Globals.MaxPlayerCount ? Globals.MaxPlayerCount : playerCount;
            playersData = new PlayersData[playerCount];

            for (int i = 0; i < playerCount; ++i)
            {
                // Keyboard maps are switched off first, and then switched back on only for online
                // play or for players with no joystick. With two joysticks, players 0 and 1 would
                // keep only their pads, and a player without a pad would get the keyboard.
                players[i].controllers.maps.SetMapsEnabled(false, "Keyboard");

                playersData[i] = new PlayersData(players[i]);
                
                if(MatchSettingsManager.OnlinePlaying)
                {
                    players[i].controllers.maps.SetMapsEnabled(true, "Keyboard");
                }

                if(players[i].controllers.joystickCount == 0)
                {
                    players[i].controllers.maps.SetMapsEnabled(true, "Keyboard");
                }
            }
        }
    }

    // Update is called once per frame
    void Update() 
    {
        // Nothing runs while Rewired isn't ready, the canvas is hidden, the game is starting or a
        // menu transition is in progress.
        if (!ReInput.isReady || !GetComponent<Canvas>().enabled || GameIsStarting || MenuInAction)
        {
            return;
        }

        if(!IsInitialized)
        {
            Initialize();
        }

        // Order matters: navigation first, then Start and Back, then the readiness check, so a
        // lock-in made this frame is counted at once.
        CharacterSelect();
        // Press Start with any device

        GetPressStartButton();

        // Lock menu if minimum 2 players are in the menu
        GameIsReady();
    }

    /// <summary>
    /// Shows StartWhenReady when every joined player is ready and at least two are. For example, 3
    /// joined and 3 ready shows it, and 3 joined and 2 ready hides it. In campaign one ready player
    /// is enough.
    /// </summary>
    private void GameIsReady()
    {
        if(JoinedPlayersCount == PlayersReadyCount && PlayersReadyCount > 1)
        {
            // Online, only the server shows the indicator, and only once the RPC counts have set
            // ReadyToStartGameFromServer; other peers leave it as it is in this branch.
            if(MatchSettingsManager.OnlinePlaying)
            {
                if(Network.isServer && ReadyToStartGameFromServer)
                {
                    StartWhenReady.SetActive(true);
               }
            }
            else
            {
                  StartWhenReady.SetActive(true);
            }
        }
        else
        {
            // This branch also covers all players being ready with fewer than two of them, which
            // is the case campaign accepts.
            bool campaign = MatchSettingsManager.IsCampaign;
            // If in Campaign only one player is needed
            if (campaign)
            {
                if(PlayersReadyCount >= 1 && JoinedPlayersCount == PlayersReadyCount)
                {
                    StartWhenReady.SetActive(true);
                }
                else
                {
                    StartWhenReady.SetActive(false);
                }
            }
            else
            {
                StartWhenReady.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Each head that isn't locked in gets a horizontal axis value every frame for
    /// MenuItemNextSelection.
    /// </summary>
    private void CharacterSelect()
    {
        if(activePlayerHeads.Count == 0)
        {
            return;
        }

        for (int i = 0; i < activePlayerHeads.Count; i++)
        {
            GameObject activeHead = activePlayerHeads[i];

            HeadChoose headChoose = activeHead.GetComponent<HeadChoose>();

            if (!headChoose.PlayerIsReady)
            {
                float controlAxis = 0;

                // Locally, each head reads the axis of its own Rewired player.
                if (!MatchSettingsManager.OnlinePlaying)
                {
                    controlAxis = headChoose.CurrentPlayer.GetAxisRaw("Move Horizontal");
                    headChoose.MenuItemNextSelection(headChoose.OnlinePlayerId, controlAxis);
                }
                else
                {
                    // Online, only the head flagged as this peer's own reads input, from Rewired
                    // player 0. The inner loop repeats that call once per Rewired player until the
                    // axis is non-zero, and then stops scanning the remaining heads for this
                    // frame.
                    bool isOnlineActivePlayer = false;
                    foreach (Player player in players)
                    {
                        // Once the server considers everyone ready, navigation stops for the whole
                        // method.
                        if (ReadyToStartGameFromServer)
                        {
                            return;
                        }

                        if (headChoose.IsItCurrentPlayerHead)
                        {
                            controlAxis = players[0].GetAxisRaw("Move Horizontal");
                            headChoose.MenuItemNextSelection(headChoose.OnlinePlayerId, controlAxis);
                            if (controlAxis != 0)
                            {
                                isOnlineActivePlayer = true;
                                break;
                            }
                        }
                    }

                    if (isOnlineActivePlayer)
                    {
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Finds the first empty slot image whose name starts with the digit that ends the character
    /// name. For example, "head_3" matches a slot named "3…". Only single digits are compared,
    /// int.Parse throws on a non-digit, and when nothing matches the results stay null and -1.
    /// </summary>
    private void GetValidInactiveImage(out GameObject validInactiveGameObjhect, out int index, string currentChooseCharacterName)
    {
        index = -1;

        validInactiveGameObjhect = null;
        bool isFound = false;

        int currentTeamNumber = -1;
        string fromatedString = currentChooseCharacterName[currentChooseCharacterName.Length - 1].ToString();
        currentTeamNumber = int.Parse(fromatedString);

        for (int i = 0; i < EmptySlotImages.Length; i++)
        {
            string imgName = EmptySlotImages[i].name;
            string fromatedImgName = imgName[0].ToString();
            int currentImgName = int.Parse(fromatedImgName);
            if (currentImgName == currentTeamNumber)
            {
                validInactiveGameObjhect = EmptySlotImages[i];
                isFound = true;
                index = i;
                break;
            }
        }
    }

    /// <summary>
    /// Uses the same digit matching as GetValidInactiveImage and sets the ImgChoosed flag only on
    /// the first matching slot.
    /// </summary>
    private void ChooseInactiveHead(string currentCharacterName, bool imgChoosed)
    {
        for (int i = 0; i < EmptySlotImages.Length; i++)
        {
            string imgName = EmptySlotImages[i].name;
            string fromatedImgName = imgName[0].ToString();
            int currentImgName = int.Parse(fromatedImgName);

            string fromatedString = currentCharacterName[currentCharacterName.Length - 1].ToString();
            int characterTeamNumber = int.Parse(fromatedString);
            if (currentImgName == characterTeamNumber)
            {
                EmptySlotImages[i].GetComponent<EmptyImgChoose>().ImgChoosed = imgChoosed;
                break;
            }
        }
    }
    #region Character Ready Networking

    /// <summary>
    /// Arrives on the other peers (it is sent with OthersBuffered, so late joiners replay it). If a
    /// remote choice is already pending, this one is queued for GetPressStartButton to take in a
    /// later frame.
    /// </summary>
    [RPC]
    void CharacterChooseRPC(int playerCounter, int playerId, string steamNameId, NetworkViewID viewID)
    {
        if (SomeoneChoosedCharacter)
        {
            RecivedOnlineCharactersToChoose.Enqueue(new KeyValuePair<int, string>(playerId, steamNameId));
            return;
        }
        RecivedOnlineCharacterIdToChoose = playerId;
        SomeoneChoosedCharacter = true;
        RecivedSteamUserId = steamNameId;
    }

    /// <summary>
    /// Sent to all peers, the sender included. The server refreshes the joined count from the
    /// master server, lowers the ready count and drops the ready-to-start flag once the counts
    /// differ.
    /// </summary>
    [RPC]
    void CharacterCancelRPC(int playerCounter, int playerId, NetworkViewID viewID)
    {
        if (Network.isServer)
        {
            JoinedPlayersCount = NetworkManager.instance.GetMasterServerPlayerCount();
            PlayersReadyCount--;
            if (JoinedPlayersCount != PlayersReadyCount)
            {
                ReadyToStartGameFromServer = false;
            }
        }

        // As with choices, only one cancel is pending at a time, and the rest wait in the queue.
        if (SomeOneCancelledCharacter)
        {
            RecivedOnlineCharacterIdsToCancel.Enqueue(playerId);
            return;
        }

        RecivedOnlineCharacterIdToCancel = playerId;
        SomeOneCancelledCharacter = true;
    }

    /// <summary>
    /// Sent to all peers, buffered. The server raises the ready count and sets the start flag when
    /// it reaches the joined count; only the peer named in player stores the zero-based character
    /// and team index. For example, headId 2 gives index 1.
    /// </summary>
    [RPC]
    void AssignPlayerIdsRPC(int headId, NetworkPlayer player)
    {
        if (Network.isServer)
        {
            JoinedPlayersCount = NetworkManager.instance.GetMasterServerPlayerCount();
            PlayersReadyCount++;

            if(JoinedPlayersCount == PlayersReadyCount)
            {
                ReadyToStartGameFromServer = true;
            }
        }

        if (player != Network.player)
        {
            return;
        }

        OnlineGlobalPlayersManager.instance.CurrentCharacterPlayerId = headId - 1;
        OnlineGlobalPlayersManager.instance.CurrentTeamIndex = headId - 1;
    }

    #endregion Character Ready Networking

    /// <summary>
    /// Has two phases: a player who already owns a box locks in its character, and otherwise the
    /// player claims the first free box and a head is spawned in it. characterChosed is false when
    /// the box is already locked, when no free box exists or when a second keyboard claim is
    /// refused.
    /// </summary>
    void CharacterChoose(int playerCounter, int playerId, string steamId, out bool characterChosed)
    {
        characterChosed = false;
        bool validBoxFoundedForCharacter = false;
        GameObject validBox = null;
        foreach (GameObject box in ChoosePlayerBoxes)
        {
            PlayerBoxSet boxSet = box.GetComponent<PlayerBoxSet>();

            // A player pressing Start on a box that is already locked leaves here with false, so
            // GetPressStartButton goes on to test the start-game condition.
            if (boxSet.PlayerId == playerId && boxSet.Choosed)
            {
                return;
            }

            if (boxSet.PlayerId == playerId && !boxSet.Choosed)
            {
                boxSet.Choosed = true;

                // The head sits at child index 1 of the box, below the slot visuals at child 0.
                HeadChoose headChoose = box.transform.GetChild(1).gameObject.GetComponent<HeadChoose>();
                string playerStr = LanguageManager.Instance.GetTextValue("LocalGame.Player") + " ";
                string ready = " " + LanguageManager.Instance.GetTextValue("LocalGame.Ready") + "!";

                GameObject chosenHeadObj = headChoose.ChoosePlayer(true);
                // For example, playerId 1 gives the label "Player 2 Ready!" in the current
                // language.
                chosenHeadObj.transform.GetChild(1).gameObject.GetComponent<Text>().text = playerStr + (playerId + 1) + ready;

                // The dictionary is shared with every head, so the refresh below can let the other
                // heads react to this character being taken.
                ActivePlayers[chosenHeadObj.name] = true;
                ChooseInactiveHead(chosenHeadObj.name, true);
                chosenHeadObj.transform.GetChild(1).gameObject.SetActive(true);

                // A choice made on this peer tells all peers which head it took, with the number
                // parsed from a name such as "head_2" giving 2, and shows its own Steam persona
                // name; a replayed remote choice shows the received name instead.
                if (MatchSettingsManager.OnlinePlaying)
                {
                    if (!SomeoneChoosedCharacter)
                    {
                        // The head name must have the form prefix_number, or the index or the
                        // parse throws.
                        string[] splitedCharName = chosenHeadObj.name.Split('_');
                        int playersId = int.Parse(splitedCharName[1]);

                        GetComponent<NetworkView>().RPC("AssignPlayerIdsRPC", RPCMode.AllBuffered, playersId, Network.player);

                        chosenHeadObj.transform.GetChild(1).gameObject.GetComponent<Text>().text = SteamFriends.GetPersonaName();
                    }
                    else
                    {
                        chosenHeadObj.transform.GetChild(1).gameObject.GetComponent<Text>().text = steamId;
                    }
                }

                // Online, readiness is counted on the server through AssignPlayerIdsRPC instead of
                // here.
                if (!MatchSettingsManager.OnlinePlaying)
                {
                    PlayersReadyCount++;
                }

                // Update Characters Selection when some player is ready
                for (int i = 0; i < ChoosePlayerBoxes.Length; i++)
                {
                    GameObject childBox = ChoosePlayerBoxes[i];
                    if (childBox.transform.childCount > 1)
                    {
                        HeadChoose heads = childBox.transform.GetChild(1).gameObject.GetComponent<HeadChoose>();
                        if (!heads.PlayerIsReady)
                        {
                            heads.RefreshHeads();
                        }
                    }
                }

                // A keyboard-only player is registered as playerCount - 1; with two pads that is
                // id 2. If no Rewired player has this id, nothing is added.
                GlobalPlayer playerInfo = new GlobalPlayer();
                foreach (Player player in players)
                {
                    if (player.id == playerId)
                    {
                        playerInfo.player = player;
                        playerInfo.playerId = player.controllers.joystickCount == 0 ? playerCount - 1 : playerId;
                        
                        GlobalPlayersManager.Instance.PlayerIds.Add(playerInfo);
                        break;
                    }
                }

                characterChosed = true;
                return;
            }
        }

        // Second phase: the first box with no owner (PlayerId -1) that isn't locked is claimed.
        foreach (GameObject box in ChoosePlayerBoxes)
        {
            PlayerBoxSet boxSet = box.GetComponent<PlayerBoxSet>();

            if (boxSet.PlayerId == -1 && !boxSet.Choosed)
            {
                Player currentPlayer = null;

                boxSet.Activated = true;

                foreach (Player player in players)
                {
                    if (player.id == playerId)
                    {
                        currentPlayer = player;
                        break;
                    }
                }

                // Locally, KeyboardControllIsConnected lets only the first keyboard-only player
                // through.
                if (!MatchSettingsManager.OnlinePlaying)
                {
                    if (currentPlayer.controllers.joystickCount == 0)
                    {
                        if (KeyboardControllIsConnected)
                        {
                            return;
                        }

                        KeyboardControllIsConnected = true;
                    }
                }

                box.GetComponent<Animator>().SetTrigger("first_choose");
                validBox = box;
                validBoxFoundedForCharacter = true;

                boxSet = validBox.GetComponent<PlayerBoxSet>();
                boxSet.PlayerId = playerId;

                // The empty slot image is hidden while a head occupies the box.
                validBox.transform.GetChild(0).GetComponentInChildren<EmptyImgChoose>().EnableImg(false);

                // The head is spawned at the menu's position, then parented to the box at local
                // zero so that it is the box's second child.
                GameObject go = (GameObject)Instantiate(VikingsHeadPrefab, transform.position, Quaternion.identity);
                HeadChoose currentHead = go.GetComponent<HeadChoose>();

                if (MatchSettingsManager.OnlinePlaying)
                {
                    currentHead.OnlinePlayerId = playerId;
                }

                // Assigns the same dictionary instance rather than a copy, so every head sees the
                // current set of taken characters.
                currentHead.ActivePlayers = ActivePlayers;
                currentHead.CurrentPlayer = currentPlayer;
                currentHead.CurrentBoxNumber = CurrentBoxCounter;

                go.transform.parent = validBox.transform;
                go.transform.localPosition = Vector3.zero;
                activePlayerHeads.Add(go);

                CurrentBoxCounter++;

                // Online, the joined count comes from the master server in the RPCs instead.
                if (!MatchSettingsManager.OnlinePlaying)
                {
                    JoinedPlayersCount++;
                }

                // Swaps which of the two icon images under child 2 is shown: online whenever Unity
                // reports any joystick name, and locally when this player has no joystick.
                if (MatchSettingsManager.OnlinePlaying)
                {
                    if (Input.GetJoystickNames().Length > 0)
                    {
                        go.transform.GetChild(2).GetChild(0).GetComponent<Image>().enabled = false;
                        go.transform.GetChild(2).GetChild(1).GetComponent<Image>().enabled = true;
                    }
                }
                else if (currentPlayer.controllers.joystickCount == 0)
                {
                    go.transform.GetChild(2).GetChild(0).GetComponent<Image>().enabled = false;
                    go.transform.GetChild(2).GetChild(1).GetComponent<Image>().enabled = true;
                }

                // For example, local player id 0 is labelled "Player - 1"; the number is used only
                // by the local label below.
                int pressStartPlayerNumber = MatchSettingsManager.OnlinePlaying ? playerId : playerId + 1;
                if (MatchSettingsManager.OnlinePlaying)
                {
                    // Only the head created by this peer's own press is flagged as its own, which
                    // is the one CharacterSelect steers online.
                    if (SomeoneChoosedCharacter)
                    {
                        go.transform.GetChild(2).GetChild(2).GetComponent<Text>().text = steamId;
                    }
                    else
                    {
                        go.transform.GetChild(2).GetChild(2).GetComponent<Text>().text = SteamFriends.GetPersonaName();
                        currentHead.IsItCurrentPlayerHead = true;
                    }
                }
                else
                {
                    go.transform.GetChild(2).GetChild(2).GetComponent<Text>().text = LanguageManager.Instance.GetTextValue("LocalGame.Player") + " - " + pressStartPlayerNumber;
                }
                        boxSet.PlayCharacterFirstAppearSound();
            
                characterChosed = true;

                return;
            }
        }
    }

    /// <summary>
    /// Has three outcomes. A locked box is unlocked and reported as cancelled. A box that is only
    /// claimed makes the whole menu close back to the previous canvas. A player with no box also
    /// closes the menu. Only the first outcome sets characterCancelled.
    /// </summary>
    private void CharacterChooseCancell(int playerId, out bool characterCancelled)
    {
        characterCancelled = false;
        if (MenuInAction)
        {
            return;
        }

        foreach (GameObject box in ChoosePlayerBoxes)
        {
            PlayerBoxSet boxSet = box.GetComponent<PlayerBoxSet>();

            if (boxSet.PlayerId == playerId)
            {
                if (boxSet.Choosed)
                {
                    // Any cancel blocks an online start until the server's counts match again.
                    ReadyToStartGameFromServer = false;

                    boxSet.Choosed = false;

                    box.transform.GetChild(0).gameObject.GetComponentInChildren<EmptyImgChoose>().ImgChoosed = false;

                    HeadChoose headChoose = box.transform.GetChild(1).gameObject.GetComponent<HeadChoose>();

                    if (MatchSettingsManager.OnlinePlaying)
                    {
                        // Online heads need the player id before ChoosePlayer is called.
                        headChoose.OnlinePlayerId = playerId;
                    }

                    GameObject chosenHeadObj = headChoose.ChoosePlayer(false);
                    // Frees the character in the shared dictionary so other heads can pick it
                    // again.
                    ActivePlayers[chosenHeadObj.name] = false;

                    if (!MatchSettingsManager.OnlinePlaying)
                    {
                        PlayersReadyCount--;
                    }

                    // Update Characters Selection when some player is ready
                    foreach (GameObject childBox in ChoosePlayerBoxes)
                    {
                        if (childBox.transform.childCount > 1)
                        {
                            HeadChoose heads = childBox.transform.GetChild(1).gameObject.GetComponent<HeadChoose>();

                            if (!heads.PlayerIsReady)
                            {
                                heads.RefreshHeads();
                            }
                        }
                    }

                    // Removes this player's entries from the global player list built by
                    // CharacterChoose.
                    for (int i = 0; i < GlobalPlayersManager.Instance.PlayerIds.Count; i++)
                    {
                        GlobalPlayer playerInfo = GlobalPlayersManager.Instance.PlayerIds[i];
                        if (playerInfo.player.id == playerId)
                        {
                            GlobalPlayersManager.Instance.PlayerIds.Remove(playerInfo);
                        }
                    }

                    characterCancelled = true;
                    return;
                }
                else if(boxSet.Activated)
                {
                    // Back on a box that is claimed but not locked leaves the menu. Locally,
                    // MenuInAction is set so that nothing here runs until ZoomInAnim is called
                    // again.
                    GetComponent<Canvas>().enabled = false;

                    if(MatchSettingsManager.OnlinePlaying)
                    {
                       if(ConnectedFromJoin)
                       {
                           JoinMatchCanvas.enabled = true;
                            JoinMatchCanvas.GetComponent<JoinMatchCanvas>().MenuIn(true);
                        }
                        else
                        {
                            CreateMatchCanvas.enabled = true;
                            CreateMatchCanvas.GetComponent<CreateMatchCanvas>().MenuIn(true);
                        }
                    }
                    else
                    {
                        if(!MatchSettingsManager.IsCampaign)
                        {
                            MainMenuCanvas.enabled = true;
                            CrownObject.GetComponent<Animator>().SetTrigger("crown_in");
                            MainMenuCanvas.transform.GetChild(0).gameObject.GetComponent<Animator>().SetTrigger("menu_in");
                            MenuInAction = true;
                        }
                        else
                        {
                            ChooseDifficultyCanvas.enabled = true;
                            ChooseDifficultyCanvas.GetComponent<ChooseDifficultyCanvas>().MenuAction(true);
                            MenuInAction = true;
                        }
                    }

                    //If Characters Moved Out Sound isSet
                    if (WhooshOutSound)
                    {
                        audioSources[1].clip = WhooshOutSound;
                        audioSources[1].Play();
                    }

                    if (StartGameSound)
                    {
                        audioSources[0].clip = StartGameSound;
                        audioSources[0].Play();
                    }

                    // Each box holding a head has its last child, the head, destroyed and its slot
                    // visuals restored. It shows the pad or the keyboard image by ControllerCount
                    // and loses its owner. Every box then animates out and is scaled to zero.
                    foreach (GameObject childBox in ChoosePlayerBoxes)
                    {
                        if (childBox.transform.childCount > 1)
                        {
                            Destroy(childBox.transform.GetChild(childBox.transform.childCount - 1).gameObject);
                            childBox.transform.GetChild(0).GetChild(0).GetChild(0).gameObject.GetComponent<Image>().enabled = true;
                            int controllerCount = childBox.transform.GetChild(0).GetChild(0).GetChild(1).gameObject.GetComponent<KeyboardLayoutTrigger>().ControllerCount;

                            Text[] texts = childBox.transform.GetChild(0).GetChild(0).GetChild(2).GetComponentsInChildren<Text>();
                            foreach (Text text in texts)
                            {
                                text.enabled = true;
                            }
                            childBox.transform.GetChild(0).GetChild(0).GetChild(1).gameObject.GetComponent<Image>().enabled = controllerCount > 0 ? true : false;
                            childBox.transform.GetChild(0).GetChild(0).GetChild(1).GetChild(0).gameObject.GetComponent<Image>().enabled = controllerCount > 0 ? false : true;

                            childBox.GetComponent<PlayerBoxSet>().Choosed = false;
                            childBox.GetComponent<PlayerBoxSet>().PlayerId = -1;
                        }

                        childBox.GetComponent<Animator>().SetTrigger("trigger");
                        childBox.transform.localScale = new Vector3(0, 0, 0);
                    }

                    // Counters and player lists are reset only after the boxes are cleared.
                    DismissChooseCharacterSettingsAfterGoBack();

                    return;
                }
            }
        }

        // Reached when the player owns no box; the menu is left in the same way as for a claimed
        // but unlocked box.
        if (!characterCancelled)
        {
            GetComponent<Canvas>().enabled = false;

            if(MatchSettingsManager.OnlinePlaying)
            {
                if(ConnectedFromJoin)
                {
                    JoinMatchCanvas.enabled = true;
                    JoinMatchCanvas.GetComponent<JoinMatchCanvas>().MenuIn(true);
                }
                else
                {
                   CreateMatchCanvas.enabled = true;
                    CreateMatchCanvas.GetComponent<CreateMatchCanvas>().MenuIn(true);
                }
            }
            else
            {
                if (!MatchSettingsManager.IsCampaign)
                {
                    MainMenuCanvas.enabled = true;
                    CrownObject.GetComponent<Animator>().SetTrigger("crown_in");
                    MainMenuCanvas.transform.GetChild(0).gameObject.GetComponent<Animator>().SetTrigger("menu_in");
                    MenuInAction = true;
                }
                else
                {
                    ChooseDifficultyCanvas.enabled = true;
                    ChooseDifficultyCanvas.GetComponent<ChooseDifficultyCanvas>().MenuAction(true);
                    MenuInAction = true;
                }
            }

            //If Characters Moved Out Sound isSet
            if (WhooshOutSound)
            {
                audioSources[1].clip = WhooshOutSound;
                audioSources[1].Play();
            }

            if (StartGameSound)
            {
                audioSources[0].clip = StartGameSound;
                audioSources[0].Play();
            }

            foreach (GameObject childBox in ChoosePlayerBoxes)
            {
                if (childBox.transform.childCount > 1)
                {
                    Destroy(childBox.transform.GetChild(childBox.transform.childCount - 1).gameObject);
                    childBox.transform.GetChild(0).GetChild(0).GetChild(0).gameObject.GetComponent<Image>().enabled = true;
                    int controllerCount = childBox.transform.GetChild(0).GetChild(0).GetChild(1).gameObject.GetComponent<KeyboardLayoutTrigger>().ControllerCount;

                    Text[] texts = childBox.transform.GetChild(0).GetChild(0).GetChild(2).GetComponentsInChildren<Text>();
                    foreach (Text text in texts)
                    {
                        text.enabled = true;
                    }
                    childBox.transform.GetChild(0).GetChild(0).GetChild(1).gameObject.GetComponent<Image>().enabled = controllerCount > 0 ? true : false;
                    childBox.transform.GetChild(0).GetChild(0).GetChild(1).GetChild(0).gameObject.GetComponent<Image>().enabled = controllerCount > 0 ? false : true;

                    childBox.GetComponent<PlayerBoxSet>().Choosed = false;
                    childBox.GetComponent<PlayerBoxSet>().PlayerId = -1;
                }

                childBox.GetComponent<Animator>().SetTrigger("trigger");
                childBox.transform.localScale = new Vector3(0, 0, 0);
            }

            DismissChooseCharacterSettingsAfterGoBack();
            
            return;
        }
    }

    /// <summary>
    /// Resets the per-visit state. With IsInitialized cleared, the next visible Update runs
    /// Initialize and replays the box zoom-in; online play also disconnects from the match.
    /// </summary>
    private void DismissChooseCharacterSettingsAfterGoBack()
    {
        KeyboardControllIsConnected = false;
        JoinedPlayersCount = 0;
        PlayersReadyCount = 0;
        // The head objects themselves were destroyed by the caller; only the list is cleared here.
        activePlayerHeads.Clear();
        GlobalPlayersManager.Instance.PlayerIds.Clear();
        IsInitialized = false;

        if (MatchSettingsManager.OnlinePlaying)
        {
            NetworkManager.instance.DisconnectPlayer();
        }
    }

    /// <summary>
    /// Runs once per frame for each Rewired player, in order; count is that player's index in the
    /// loop. At most one choose or cancel is applied per frame, because each success returns.
    /// </summary>
    private void GetPressStartButton()
    {
        int count = 0;

        // A queued remote choice or cancel is promoted only when none is pending, so RPCs received
        // in one frame are applied one per frame.
        if (!SomeoneChoosedCharacter && RecivedOnlineCharactersToChoose.Count > 0)
        {
            KeyValuePair<int, string> choice = RecivedOnlineCharactersToChoose.Dequeue();
            RecivedOnlineCharacterIdToChoose = choice.Key;
            RecivedSteamUserId = choice.Value;
            SomeoneChoosedCharacter = true;
        }

        if (!SomeOneCancelledCharacter && RecivedOnlineCharacterIdsToCancel.Count > 0)
        {
            RecivedOnlineCharacterIdToCancel = RecivedOnlineCharacterIdsToCancel.Dequeue();
            SomeOneCancelledCharacter = true;
        }

        foreach (Player player in players)
        {
            // A pending remote choice makes this test true for the first player in the loop,
            // whatever that player pressed.
            if (player.GetButtonDown("Start") || SomeoneChoosedCharacter)
            {
                foreach (GameObject box in ChoosePlayerBoxes)
                {
                    // If some player falls from sky do not move
                    if (box.GetComponent<PlayerBoxSet>().CharacterZoomIn)
                    {
                        // While any box is still zooming in, the method returns and a pending
                        // remote choice stays set for a later frame.
                        return;
                    }
                }

                bool isCharacterChosed = false;

                int currentPlayersId = -1;
                string steamId = string.Empty;

                if (MatchSettingsManager.OnlinePlaying)
                {
                    // Online, the id and name come either from the pending RPC or from this peer's
                    // own player id and Steam persona name.
                    currentPlayersId = SomeoneChoosedCharacter ? RecivedOnlineCharacterIdToChoose : OnlineGlobalPlayersManager.instance.CurrentPlayerId;
                    steamId = SomeoneChoosedCharacter ? RecivedSteamUserId : SteamFriends.GetPersonaName();
                }
                else
                {
                    currentPlayersId = player.id;
                }

                CharacterChoose(count, currentPlayersId, steamId, out isCharacterChosed);

                // Only a choice made on this peer is broadcast, buffered so that late joiners
                // receive it; a replayed one isn't sent back out.
                if (isCharacterChosed)
                {
                     if (MatchSettingsManager.OnlinePlaying)
                     {
                          if (!SomeoneChoosedCharacter)
                          {
                              GetComponent<NetworkView>().RPC("CharacterChooseRPC", RPCMode.OthersBuffered, count, OnlineGlobalPlayersManager.instance.CurrentPlayerId, SteamFriends.GetPersonaName(), GetComponent<NetworkView>().viewID);
                          }

                          SomeoneChoosedCharacter = false;
                     }

                     return;
                }
                else
                {
                    // A pending remote choice that fails is not retried.
                    SomeoneChoosedCharacter = false;
                }
            }

            // Back, or a pending remote cancel, works like Start above; a local cancel is
            // broadcast to all peers.
            if (player.GetButtonDown("Back") || SomeOneCancelledCharacter)
            {
                bool isCharacterCanveled = false;

                int currentPlayerId = -1;

                if (MatchSettingsManager.OnlinePlaying)
                {
                    currentPlayerId = SomeOneCancelledCharacter ? RecivedOnlineCharacterIdToCancel : OnlineGlobalPlayersManager.instance.CurrentPlayerId;
                }
                else
                {
                    currentPlayerId = player.id;
                }

                CharacterChooseCancell(currentPlayerId, out isCharacterCanveled);

                if (isCharacterCanveled)
                {
                    if (MatchSettingsManager.OnlinePlaying)
                    {
                        if (!SomeOneCancelledCharacter)
                        {
                            GetComponent<NetworkView>().RPC("CharacterCancelRPC", RPCMode.AllBuffered, count, OnlineGlobalPlayersManager.instance.CurrentPlayerId, GetComponent<NetworkView>().viewID);
                        }

                        SomeOneCancelledCharacter = false;
                    }

                    return;
                }
                else
                {
                    SomeOneCancelledCharacter = false;
                }
            }

            // Only a player whose Start didn't claim or lock a character above gets here, for
            // example someone already locked in pressing Start again while the ready indicator is
            // shown.
            if (player.GetButtonDown("Start") && StartWhenReady.activeSelf)
            {
                GameIsStarting = true;
                audioSources[1].clip = StartGameSound;
                audioSources[1].Play();

                // Online, only the server moves on; other peers set GameIsStarting and then wait
                // for ReadyForGameRPC.
                if (MatchSettingsManager.OnlinePlaying)
                {
                    if (Network.isServer)
                    {
                        SaveCharacterStateForGameStart();
                        return;
                    }
                }
                else
                {
                    SaveCharacterStateForGameStart();

                    GetComponent<Canvas>().enabled = false;

                    // Campaign moves on to the planet choice and versus play to the game mode
                    // menu.
                    if (MatchSettingsManager.IsCampaign)
                    {
                        ChoosePlanetMenuCanvas.enabled = true;
                        ChoosePlanetMenuCanvas.gameObject.GetComponent<ChoosePlanetCanvas>().ZoomInAnim();
                    }
                    else
                    {
                        ChooseGameModeCanvas.enabled = true;
                        ChooseGameModeCanvas.gameObject.GetComponent<ChooseGameMode>().AnimationIn();
                        ChooseGameModeCanvas.GetComponent<ChooseGameMode>().RefreshLanguageForMenuView();
                    }

                    break;
                }
            }

            count++;
        }
    }

    /// <summary>
    /// Sent by the server to all peers, buffered. Clients copy the server's match and battle
    /// settings, and the server keeps its own. Match type 1 opens team selection, and any other
    /// type starts the game.
    /// </summary>
    [RPC]
    void ReadyForGameRPC(NetworkViewID viewId, int matchType, int killCount, float levelTime, int weaponInGameType, bool bonusesAvailable, float charactersLife, float gameSpeed, bool firstWeaponPickup)
    {
        if(!Network.isServer)
        {
           MatchSettingsManager.KillsCount = killCount;
           MatchSettingsManager.TotalLevelTime = levelTime;
           MatchSettingsManager.Matchtype = matchType;
           BattleOptionsManager.instance.WeaponInGameType = weaponInGameType;
           BattleOptionsManager.instance.BonusItemsAvailable = bonusesAvailable;
           BattleOptionsManager.instance.CharactersLife = charactersLife;
           BattleOptionsManager.instance.GameSpeed = gameSpeed;
           BattleOptionsManager.instance.FirstWeaponPickUp = firstWeaponPickup;
        }

         if (MatchSettingsManager.Matchtype == 1)
         {
              GetComponent<Canvas>().enabled = false;
              TdmCanvas.enabled = true;
              TdmCanvas.GetComponent<ChooseTeam>().InstantiateOnlineChooseBox(OnlineGlobalPlayersManager.instance.CurrentCharacterPlayerId);
         }
         else
         {
             PrepareForStartGame();
         }
    }

    /// <summary>
    /// Closes the menu through the OpenChooseCharacters component on the last child and calls
    /// StartGame two seconds later; Invoke finds it by name, so the string must match the method.
    /// </summary>
    public void PrepareForStartGame() 
    {
        Invoke("StartGame", 2.0f);

        transform.GetChild(transform.childCount - 1).gameObject.GetComponent<OpenChooseCharacters>().CloseLevel();
    }
    
    /// <summary>
    /// Only the online server loads the level, and the build index is the world number plus 2:
    /// world 1 loads level 3. Local play does nothing here.
    /// </summary>
    private void StartGame() 
    {
        if (MatchSettingsManager.OnlinePlaying)
        {
            if (Network.isServer)
            {
                int currentLevelNumber = MatchSettingsManager.CurrentWorldNumber + 2;
                NetworkManager.instance.LoadLevel(currentLevelNumber);
            }
        }
    }

    /// <summary>
    /// Online, the server only broadcasts the settings and nothing is saved locally. In local play,
    /// earlier character keys are removed from PlayerPrefs before the current picks are written.
    /// </summary>
    private void SaveCharacterStateForGameStart()
    {
        GameIsStarting = true;

        if (MatchSettingsManager.OnlinePlaying)
        {
            if (Network.isServer)
            {
                GetComponent<NetworkView>().RPC("ReadyForGameRPC", RPCMode.AllBuffered, GetComponent<NetworkView>().viewID, MatchSettingsManager.Matchtype, MatchSettingsManager.KillsCount, MatchSettingsManager.TotalLevelTime,
                    BattleOptionsManager.instance.WeaponInGameType, BattleOptionsManager.instance.BonusItemsAvailable, BattleOptionsManager.instance.CharactersLife, BattleOptionsManager.instance.GameSpeed, BattleOptionsManager.instance.FirstWeaponPickUp);
            }
        }

        if (MatchSettingsManager.OnlinePlaying)
        {
            return;
        }

        FinalPlayersAndIds.Clear();

        PlayerPrefs.DeleteKey(Globals.GunarKey);
        PlayerPrefs.DeleteKey(Globals.EinarKey);
        PlayerPrefs.DeleteKey(Globals.OlafKey);
        PlayerPrefs.DeleteKey(Globals.AlessaKey);
        PlayerPrefs.DeleteKey(Globals.TotalInGamePlayersCountString);

        foreach (GameObject box in ChoosePlayerBoxes)
        {
            // Only boxes that hold a head have a character to save.
            if (box.transform.childCount > 1)
            {
                HeadChoose headChoose = box.transform.GetChild(1).gameObject.GetComponent<HeadChoose>();

                string tag = string.Empty;

                // Children of the head from index 3 on are the character models; the tag of the
                // first active one names the character, and the tag stays empty if none is active.
                for (var i = 3; i < box.transform.GetChild(1).transform.childCount; i++)
                {
                    if (box.transform.GetChild(1).transform.GetChild(i).gameObject.activeSelf)
                    {
                        tag = box.transform.GetChild(1).transform.GetChild(i).gameObject.tag;
                        break;
                    }
                }

                // The same count and dictionary value are written once per box that holds a head.
                PlayerPrefs.SetInt(Globals.TotalInGamePlayersCountString, PlayersReadyCount);
                PlayerPrefs.SetString(Globals.ActivePlayersArrayString, ActivePlayers.ToString());

                // Saves the owning Rewired player's id under the character tag, so the game scene
                // can bind each character to its controller.
                PlayerPrefs.SetInt(tag, headChoose.CurrentPlayer.id);

                FinalPlayersAndIds[tag] = headChoose.CurrentPlayer.id;
            }
        }
    }
}
