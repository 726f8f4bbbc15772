/*
 * Runs an online server-browser menu. Each frame, while Rewired is ready, its canvas is enabled
 * and no menu animation is running, it polls the Rewired players, moves a highlight through server
 * rows and handles refresh, join and back actions. A refresh destroys the old rows, sets
 * RefreshingServersList and asks NetworkManager for hosts. UpdateHostListOnCanvas then builds one
 * prefab row per host, names each row by its index, and sizes and scrolls the content.
 * ServerListCounter is the shared index into the content's children, RecivedHostData and
 * ServerListObjects, so all three must stay in the same order. Joining runs through JoinToServer
 * and an optional password panel, and JoinedToServer or CouldNotJoinToServer then update the view.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;
using SmartLocalization;

public class JoinMatchCanvas : MenuManager
{
    /// <summary>
    /// Set while a host-list request is outstanding. It blocks navigation and repeated refreshes,
    /// and UpdateHostListOnCanvas ignores any list that arrives while it is false.
    /// </summary>
    private bool RefreshingServersList;
    private bool ServersListRecived;
    /// <summary>
    /// Set when a join is sent without a password, or when JoinedToServer runs. It freezes
    /// navigation, stops further Start and WeaponDrop actions, and makes Back disconnect.
    /// </summary>
    private bool JoinedToServerFlag;
    /// <summary>
    /// True while the password panel is open. The next JoinToServer call then reads the password
    /// instead of reopening the panel, and Back closes the panel.
    /// </summary>
    private bool PasswordPopUp;
    [SerializeField]
    private GameObject MenuCanvas;
    public GameObject ScrollViewParent;
    public GameObject ServerListPrefab;
    [SerializeField]
    private GameObject JoinButton;
    [SerializeField]
    private Button DisconnectServerButton;
    [SerializeField]
    private Text JoinGameWarningLabel;
    [SerializeField]
    private Canvas CreateOnlineMatchMenuCanvas;
    [SerializeField]
    private Canvas ChoosePlayersMenuCanvas;
    /// <summary>
    /// Host chosen by a click or by JoinToServer; its gameName appears in the joining and waiting
    /// labels.
    /// </summary>
    private HostData CurrentServerDataToJoin;
    [SerializeField]
    private GameObject RefreshPageLoadingIndicator;
    [SerializeField]
    private GameObject NoMatchFoundWarnObject;
    [SerializeField]
    private Scrollbar ServerBrowserScrollBar;
    [SerializeField]
    private GameObject MenuTitleTextObject;
    [SerializeField]
    private GameObject PasswordProtectPanel;
    [SerializeField]
    private GameObject PasswordPopupWarrningLabel;

    private float ScrollViewContentStartY;
    private float ScrollViewContentStartPos = -100f;
    /// <summary>
    /// Vertical step between rows. Row i sits at (i + 1) * -180, so row 0 is at -180 and row 4 at
    /// -900; its absolute value also sizes the content.
    /// </summary>
    private float ScrollViewDeltaY = -180f;
    /// <summary>
    /// Row index past which stepping down shifts the content up by 180. Stepping up shifts it back
    /// for indices above limit - 1, so going from row 5 to 6 and back from 6 to 5 shift by the same
    /// row.
    /// </summary>
    private float scrollMoveItemsLimit = 5f;
    /// <summary>
    /// Index of the highlighted row. It starts at -1 and is reset to 0 by each refresh, and
    /// JoinToServer also uses it to index RecivedHostData.
    /// </summary>
    private int ServerListCounter;
    private GameObject CurrentCellObjectToJoin;
    /// <summary>
    /// Rows in creation order, so the index parsed from a row's name maps back to its object.
    /// </summary>
    private List<GameObject> ServerListObjects;
    /// <summary>
    /// Last array passed to UpdateHostListOnCanvas. While it is null, JoinToServer does nothing.
    /// </summary>
    private HostData[] RecivedHostData;
    private bool IsInitialized;
    private IList<Player> players;//rewired players
    /// <summary>
    /// One entry per active player, built by RemapControllers. Every input handler acts only for
    /// players that have an entry here.
    /// </summary>
    private PlayersData[] playersData;
    private int playerCount;

    public Vector2 SoundVolumeLimit;

    /// <summary>
    /// Sets the row highlight colours (163/255 ≈ 0.64 grey for idle rows, 245/255 ≈ 0.96 for the
    /// selected row), creates the row list and records the content's starting Y.
    /// </summary>
    void Start()
    {

        NonSelectColor = new Color(163 / (float)255, 163 / (float)255, 163 / (float)255);
        SelectColor = new Color(245 / (float)255, 245 / (float)255, 245 / (float)255);
        ServerListObjects = new List<GameObject>();
        ServerListCounter = -1;
        ScrollViewContentStartY = ScrollViewParent.GetComponent<RectTransform>().anchoredPosition.y;
    }

    /// <summary>
    /// Runs on the first Update after Rewired is ready and the canvas is enabled, so the players
    /// exist before they are remapped. The false argument leaves out Rewired's System player.
    /// </summary>
    void Initialize()
    {
        // Get the list of Players
        players = ReInput.players.GetPlayers(false);

        IsInitialized = true;

        RemapControllers();
    }

    /// <summary>
    /// With more than one player, it keeps one player per joystick plus one extra, capped at
    /// Globals.MaxPlayerCount; two joysticks give 3 entries. Keyboard maps are switched off for
    /// each entry, then switched back on only for the last one, so the keyboard drives the extra
    /// player. With one player or none, nothing is remapped.
    /// </summary>
    void RemapControllers()
    {
        if (players.Count > 1)
        {
            playerCount = Input.GetJoystickNames().Length + 1; // single joystick + number of joysticks
            playerCount = (playerCount) > Globals.MaxPlayerCount ? Globals.MaxPlayerCount : playerCount;
            playersData = new PlayersData[playerCount];

            for (int a = 0; a < playerCount; a++)
            {
                players[a].controllers.maps.SetMapsEnabled(false, "Keyboard");
                playersData[a] = new PlayersData(players[a]);
            }
            players[playerCount - 1].controllers.maps.SetMapsEnabled(true, "Keyboard");
        }
    }


    void Update()
    {
        if (!ReInput.isReady) return;// can't get player unless ReInput is ready
        // Input is ignored while a menu in/out animation runs; MenuInOutAnimDone clears
        // MenuInAction again.
        if (MenuInAction) return;
        // Only the visible menu reacts. ResetView disables the canvas, which stops this loop.
        if (!GetComponent<Canvas>().enabled) return;

        // Do one time initialization
        if (!IsInitialized) Initialize();
        // Marks play as online in the shared match settings on every active frame.
        MatchSettingsManager.OnlinePlaying = true;

        // Get All Current Joystick Inputs
        NavigateInMenu();

        // Start joins the highlighted server, WeaponDrop refreshes the list and Back steps out.
        // Each acts only for a player found in playersData.
        foreach (Player player in players)
        {
            if (player.GetButtonDown("Start"))
            {
                foreach (PlayersData data in playersData)
                {
                    if (data.CurrentPlayer.id == player.id && !JoinedToServerFlag)
                    {
                        JoinToServer();
                    }
                }
            }
            else if (player.GetButtonDown("WeaponDrop"))
            {
                foreach (PlayersData data in playersData)
                {
                    // A refresh is refused while one is already running or after a server has been
                    // joined.
                    if (data.CurrentPlayer.id == player.id && !RefreshingServersList && !JoinedToServerFlag)
                    {
                        // The join button stays hidden until the rows are rebuilt.
                        // UpdateHostListOnCanvas hides the loading indicator again when the list
                        // arrives.
                        JoinButton.SetActive(false);
                        ServerListCounter = 0;
                        RefreshHostList();
                        RefreshingServersList = true;
                        RefreshPageLoadingIndicator.SetActive(true);
                    }
                }
            }
            else if (player.GetButtonDown("Back"))
            {
                foreach (PlayersData data in playersData)
                {
                    if (data.CurrentPlayer.id == player.id)
                    {
                        RefreshingServersList = false;
                        // Back undoes the latest step: it leaves a joined server first, otherwise
                        // closes an open password panel, and only otherwise animates the menu out.
                        if (JoinedToServerFlag)
                        {
                            MenuTitleTextObject.SetActive(true);
                            JoinGameWarningLabel.text = string.Empty;
                            DisconectFromServer();
                            JoinButton.SetActive(true);
                        }
                        else if (PasswordPopUp)
                        {
                            // The password field is the panel's last child, the same lookup that
                            // JoinToServer and JoinedToServer use.
                            GameObject password = PasswordProtectPanel.transform.GetChild(PasswordProtectPanel.transform.childCount - 1).gameObject;
                            password.gameObject.GetComponent<InputField>().text = string.Empty;
                            PasswordProtectPanel.SetActive(false);
                            PasswordPopUp = false;
                        }
                        else
                        {
                            MenuIn(false);
                        }
                        JoinedToServerFlag = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Passes at most one player's vertical axis per frame to MenuItemNextSelection, then returns.
    /// The axis is negated, so pushing down (a negative axis) becomes a positive direction and
    /// moves to the next row. A zero axis is passed only for a player whose stored input was
    /// nonzero, which lets MenuItemNextSelection re-arm CanChoose once the stick is centred.
    /// </summary>
    protected override void NavigateInMenu()
    {
        foreach (Player player in players)
        {

            float verticalInput = player.GetAxisRaw("Move Vertical");
            if (verticalInput != 0)
            {
                foreach (PlayersData d in playersData)
                {
                    if (d.CurrentPlayer.id == player.id)
                    {
                        MenuItemNextSelection(-verticalInput);
                        d.CurrentVerticalInput = verticalInput;
                        return;
                    }
                }

            }
            else
            {
                foreach (PlayersData d in playersData)
                {
                    if (d.CurrentPlayer.id == player.id && d.CurrentVerticalInput != 0)
                    {
                        MenuItemNextSelection(-verticalInput);
                        d.CurrentVerticalInput = verticalInput;
                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Moves the highlight one row per stick push. CanChoose is cleared on any push past DeadZone,
    /// even at the end of the list, and is set again only by a direction of exactly 0, so a held
    /// stick does not repeat.
    /// </summary>
    protected override void MenuItemNextSelection(float direction)
    {
        // Don't Change if we are refreshing or joined already
        if (RefreshingServersList || JoinedToServerFlag) return;

        if (direction > DeadZone && CanChoose)
        {
            CanChoose = false;
            // Moving down needs a next row. A highlight has two parts: the first child's Image
            // colour and the row's last child being active.
            if (ScrollViewParent.transform.childCount > 0 && ServerListCounter < (ScrollViewParent.transform.childCount - 1))
            {
                // Deselect Current
                ScrollViewParent.transform.GetChild(ServerListCounter).transform.GetChild(ScrollViewParent.transform.GetChild(ServerListCounter).transform.childCount - 1).gameObject.SetActive(false);
                ScrollViewParent.transform.GetChild(ServerListCounter).transform.GetChild(0).gameObject.GetComponent<Image>().color = NonSelectColor;
                ServerListCounter++;
                ScrollViewParent.transform.GetChild(ServerListCounter).transform.GetChild(0).gameObject.GetComponent<Image>().color = SelectColor;

                // Next Element Scrolling
                if (ServerListCounter > scrollMoveItemsLimit)
                {
                    // From row 6 on, each step down raises the content by 180, one row height, to
                    // keep the highlight in view; stepping from row 5 to row 6 adds 180.
                    ScrollViewParent.GetComponent<RectTransform>().anchoredPosition =
                        new Vector2(ScrollViewParent.GetComponent<RectTransform>().anchoredPosition.x,
                        ScrollViewParent.GetComponent<RectTransform>().anchoredPosition.y + 180f);
                }

                // Select Next
                ScrollViewParent.transform.GetChild(ServerListCounter).transform.GetChild(ScrollViewParent.transform.GetChild(ServerListCounter).transform.childCount - 1).gameObject.SetActive(true);
            }

        }
        else if (direction < -DeadZone && CanChoose)
        {
            CanChoose = false;
            // Moving up stops at row 0. The childCount check keeps the index inside the current
            // rows.
            if (ScrollViewParent.transform.childCount > 0 && ServerListCounter <= (ScrollViewParent.transform.childCount - 1) && ServerListCounter != 0)
            {

                ScrollViewParent.transform.GetChild(ServerListCounter).transform.GetChild(ScrollViewParent.transform.GetChild(ServerListCounter).transform.childCount - 1).gameObject.SetActive(false);
                ScrollViewParent.transform.GetChild(ServerListCounter).transform.GetChild(0).gameObject.GetComponent<Image>().color = NonSelectColor;
                ServerListCounter--;
                ScrollViewParent.transform.GetChild(ServerListCounter).transform.GetChild(0).gameObject.GetComponent<Image>().color = SelectColor;


                // Reverses the matching shift. Reaching row 5 from row 6 subtracts 180, mirroring
                // the step down.
                if (ServerListCounter > scrollMoveItemsLimit - 1)
                {
                    ScrollViewParent.GetComponent<RectTransform>().anchoredPosition =
                        new Vector2(ScrollViewParent.GetComponent<RectTransform>().anchoredPosition.x,
                        ScrollViewParent.GetComponent<RectTransform>().anchoredPosition.y - 180f);
                }

                ScrollViewParent.transform.GetChild(ServerListCounter).transform.GetChild(ScrollViewParent.transform.GetChild(ServerListCounter).transform.childCount - 1).gameObject.SetActive(true);
            }

        }
        // Don't choose until player changes joystick position to the middle
        if (direction == 0)
        {
            CanChoose = true;
        }
    }

    /// <summary>
    /// Builds 21 fixed rows using the same layout as UpdateHostListOnCanvas. It appends to the
    /// prefab's own label texts instead of replacing them, and stores no HostData for the rows.
    /// </summary>
    void FillPanelWithTestData()
    {
        // Don't change windows until refresh
        if (!RefreshingServersList) return;
        int count = 21;
        float height = ScrollViewParent.GetComponent<RectTransform>().sizeDelta.y;
        ServerListCounter = 0;
        for (int i = 0; i < count; i++)
        {
            // Save a server info
            GameObject obj = Instantiate(ServerListPrefab, Vector2.zero, Quaternion.identity) as GameObject;
            // Name for identify object
            obj.name = i.ToString();
            // Fill the server info
            obj.transform.GetChild(1).gameObject.GetComponent<Text>().text += ":  Rowan's Death Match Server";
            obj.transform.GetChild(2).gameObject.GetComponent<Text>().text += ":  DeathMatch";
            obj.transform.GetChild(3).gameObject.GetComponent<Text>().text += ":  " + 1 + " / " + 3;
            obj.transform.GetChild(5).gameObject.GetComponent<Text>().text += ":  Irkalla";

            // Add On Click Event To Slot
            obj.transform.GetChild(4).gameObject.GetComponent<Button>().onClick.AddListener(SelectCurrentServerSlot);


            // Change button position in the scrool view
            obj.transform.SetParent(ScrollViewParent.transform);
            // Positioning The Game Panel
            obj.GetComponent<RectTransform>().anchoredPosition = new Vector2(50f, (i + 1) * ScrollViewDeltaY);
            obj.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);

            // Save the object
            ServerListObjects.Add(obj);

        }

        // +1 for last offset
        float fillUpHeight = count * Mathf.Abs(ScrollViewDeltaY);
        // 21 rows need 21 * 180 = 3780. If that exceeds the content height, the content grows to
        // 3960 (one spare row) and moves to -180 * 21 / 2 = -1890.
        if (fillUpHeight > height)
        {
            Vector2 delta = ScrollViewParent.GetComponent<RectTransform>().sizeDelta;
            delta = new Vector2(delta.x, fillUpHeight + Mathf.Abs(ScrollViewDeltaY));
            ScrollViewParent.GetComponent<RectTransform>().sizeDelta = delta;
            ScrollViewParent.GetComponent<RectTransform>().anchoredPosition =
                new Vector2(ScrollViewParent.GetComponent<RectTransform>().anchoredPosition.x, ScrollViewDeltaY * count / 2f);
        }
        ServerBrowserScrollBar.value = 1f;
        RefreshPageLoadingIndicator.SetActive(false);
        RefreshingServersList = false;

        // Row 0 is highlighted. The row's last-child marker is shown only when more than one row
        // exists.
        ScrollViewParent.transform.GetChild(ServerListCounter).transform.GetChild(0).gameObject.GetComponent<Image>().color = SelectColor;
        if (count > 1) ScrollViewParent.transform.GetChild(ServerListCounter).transform.GetChild(ScrollViewParent.transform.GetChild(ServerListCounter).transform.childCount - 1).gameObject.SetActive(true);


        JoinButton.SetActive(true);
    }

    /// <summary>
    /// Clears the old rows and resets the index, then requests hosts of
    /// Globals.WinkingsOnLineMatchType. RefreshingServersList must be true for the reply to be
    /// accepted.
    /// </summary>
    public void RefreshHostList()// Refresh Button Calls This Function
    {
        // Remove Old game panels to be regenerated
        foreach (Transform child in ScrollViewParent.transform)
        {
            // Unity delays Destroy until the end of the frame, so the old rows still count toward
            // childCount during this frame.
            Destroy(child.gameObject);
        }
        ServerListObjects.Clear();
        NoMatchFoundWarnObject.SetActive(false);
        ServerListCounter = 0;
        RefreshingServersList = true;
        NetworkManager.instance.RefreshHostList(Globals.WinkingsOnLineMatchType);
    }

    public void UpdateHostListOnCanvas(HostData[] hostData)
    {
        // Don't change windows until refresh
        if (!RefreshingServersList) return;

        RecivedHostData = hostData;

        // An empty array shows only the no-match warning and leaves the join button hidden.
        int count = hostData.Length;
        float height = ScrollViewParent.GetComponent<RectTransform>().sizeDelta.y;

        RefreshPageLoadingIndicator.SetActive(false);
        RefreshingServersList = false;

        if (count == 0)
        {
            NoMatchFoundWarnObject.SetActive(true);
        }
        else
        {
            NoMatchFoundWarnObject.SetActive(false);
        }
            
        // Each row gets localized server name, match type, player count and map texts, a ping and
        // a click handler. Naming row i by i lets SelectCurrentServerSlot find hostData[i] again.
        for (int i = 0; i < count; i++)
        {
            // Save a server info
            GameObject obj = Instantiate(ServerListPrefab, Vector2.zero, Quaternion.identity) as GameObject;
            // Name for identify object
            obj.name = i.ToString();
            // Fill the server info
            HostData data = hostData[i];

            // Calculate self connection ping
            Ping p = new Ping(hostData[i].ip[0]);

            
            // Split the comment for [0]Match Type And [1]Map Name
            string[] matchInfo = data.comment.Split('+');
            int playersCount = data.connectedPlayers;
            string serverNameString = LanguageManager.Instance.GetTextValue("Online.ServerName") + ":  " + data.gameName;
            string matchTypeString = LanguageManager.Instance.GetTextValue("ChooseGameMode.MatchType") + ":  " + matchInfo[0];
            // The capacity shown is playerLimit - 1, the same bound JoinToServer checks; with a
            // limit of 5 and 2 players connected, the row reads "2 / 4".
            string playerCountString = LanguageManager.Instance.GetTextValue("Online.PlayersCount") + ":  " + playersCount + " / " + (data.playerLimit - 1);
            string mapNameString = LanguageManager.Instance.GetTextValue("Online.Map") + ":  " + matchInfo[1];

            obj.transform.GetChild(1).gameObject.GetComponent<Text>().text = serverNameString;

            obj.transform.GetChild(2).gameObject.GetComponent<Text>().text = matchTypeString;

            obj.transform.GetChild(3).gameObject.GetComponent<Text>().text = playerCountString; 

            obj.transform.GetChild(5).gameObject.GetComponent<Text>().text = mapNameString; 

            // Child 6 receives the ping text and is made active only for password-protected hosts.
            StartCoroutine(ShowPing(p, obj.transform.GetChild(6).gameObject.GetComponent<Text>()));
            if (data.passwordProtected)
            {
                obj.transform.GetChild(6).gameObject.SetActive(true);
            }

            // Change button position in the scrool view
            obj.transform.SetParent(ScrollViewParent.transform);
            // Positioning The Game Panel
            obj.GetComponent<RectTransform>().anchoredPosition = new Vector2(50f, (i + 1) * ScrollViewDeltaY);
            obj.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);

            // Add On Click Event To Slot
            obj.transform.GetChild(4).gameObject.GetComponent<Button>().onClick.AddListener(SelectCurrentServerSlot);


            // Save the object
            ServerListObjects.Add(obj);

        }

        // +1 for last offset
        float fillUpHeight = count * Mathf.Abs(ScrollViewDeltaY);
        // Same sizing as above: 3 rows need 540, and the content grows only when that exceeds its
        // current height.
        if (fillUpHeight > height)
        {
            Vector2 delta = ScrollViewParent.GetComponent<RectTransform>().sizeDelta;
            delta = new Vector2(delta.x, fillUpHeight + Mathf.Abs(ScrollViewDeltaY));
            ScrollViewParent.GetComponent<RectTransform>().sizeDelta = delta;
            ScrollViewParent.GetComponent<RectTransform>().anchoredPosition =
                new Vector2(ScrollViewParent.GetComponent<RectTransform>().anchoredPosition.x, ScrollViewDeltaY * count / 2f);
        }
        if (count != 0)
        {
            ServerBrowserScrollBar.value = 1f;
            // Whether or not the content was resized, it ends at this fixed Y whenever the list is
            // non-empty.
            ScrollViewParent.GetComponent<RectTransform>().anchoredPosition =
                new Vector2(ScrollViewParent.GetComponent<RectTransform>().anchoredPosition.x, 
                -558.1002f// last visible (when 30 elements) element anchored position
                );
            RefreshPageLoadingIndicator.SetActive(false);
            RefreshingServersList = false;

            // RefreshHostList reset ServerListCounter to 0, so row 0 is the one highlighted.
            ScrollViewParent.transform.GetChild(ServerListCounter).transform.GetChild(0).gameObject.GetComponent<Image>().color = SelectColor;
            if (count > 1) ScrollViewParent.transform.GetChild(ServerListCounter).transform.GetChild(ScrollViewParent.transform.GetChild(ServerListCounter).transform.childCount - 1).gameObject.SetActive(true);

            JoinButton.SetActive(true);
        }
    }

    // The ping's time once it answers, frames later (a host that never answers keeps its cell's text)
    IEnumerator ShowPing(Ping p, Text pingText)
    {
        // Polls once per frame. The pingText check matters because a refresh may destroy the row
        // before the ping finishes.
        while (!p.isDone)
        {
            yield return null;
        }
        if (pingText) pingText.text = "Ping: " + p.time;
    }

    // On click event in elements
    public void SelectCurrentServerSlot()
    {

        // Resets the previously clicked row to the idle colour before the new row is selected.
        if (CurrentCellObjectToJoin) CurrentCellObjectToJoin.transform.GetChild(0).gameObject.GetComponent<Image>().color = NonSelectColor;
        // The clicked button is a child of its row, so its parent is the row itself.
        CurrentCellObjectToJoin = EventSystem.current.currentSelectedGameObject.transform.parent.gameObject;
        // The row's name is its index. That index selects the matching ServerListObjects entry and
        // host, and it syncs ServerListCounter with joystick navigation.
        int x = int.Parse(CurrentCellObjectToJoin.name);
        ServerListCounter = x;
        CurrentCellObjectToJoin = ServerListObjects[x];
        CurrentServerDataToJoin = RecivedHostData[x];

        CurrentCellObjectToJoin.transform.GetChild(0).gameObject.GetComponent<Image>().color = SelectColor;
        JoinButton.SetActive(true);
    }

    /// <summary>
    /// Takes the host at ServerListCounter and joins only while connectedPlayers &lt; playerLimit -
    /// 1; a limit of 5 allows a join at 3 players but not at 4. A protected host needs two calls:
    /// the first opens the password panel and focuses its field, and the second reads the field and
    /// sends the join.
    /// </summary>
    public void JoinToServer()
    {
        if (RecivedHostData != null) {

            if (RecivedHostData.Length == 0) {
                return;
            }

            CurrentServerDataToJoin = RecivedHostData[ServerListCounter];


            if (CurrentServerDataToJoin.connectedPlayers < (CurrentServerDataToJoin.playerLimit - 1))
            {
                if (CurrentServerDataToJoin.passwordProtected && !PasswordPopUp)
                {
                    PasswordProtectPanel.SetActive(true);
                    PasswordProtectPanel.transform.GetChild(PasswordProtectPanel.transform.childCount - 1).GetComponent<InputField>().ActivateInputField();
                    PasswordPopUp = true;
                }
                else
                {
                    string password = string.Empty;
                    if (PasswordPopUp)
                    {
                        password = PasswordProtectPanel.transform.GetChild(PasswordProtectPanel.transform.childCount - 1).gameObject.GetComponent<InputField>().text;
                    }
                    else
                    {
                        // Only a password-free join sets the flag here. With a password, the flag
                        // waits for JoinedToServer, so Back can still close the panel after a
                        // rejected password.
                        JoinedToServerFlag = true;
                    }

                    JoinGameWarningLabel.text = "Joining to " + CurrentServerDataToJoin.gameName;
                    MenuTitleTextObject.SetActive(false);
                    NetworkManager.instance.JoinServer(CurrentServerDataToJoin, password);
                    PasswordProtectPanel.transform.GetChild(PasswordProtectPanel.transform.childCount - 1).GetComponent<InputField>().ActivateInputField();
                }
                

                
            }
        }
    }

    /// <summary>
    /// Confirms a join. It shows the localized waiting text with the server name, clears and hides
    /// the password panel and its warning, and hides the join button. Setting JoinedToServerFlag
    /// locks navigation and makes Back disconnect.
    /// </summary>
    public void JoinedToServer()
    {
        string joinText = LanguageManager.Instance.GetTextValue("Online.Join");
        string waitingText = LanguageManager.Instance.GetTextValue("Online.Waiting");
        PasswordProtectPanel.SetActive(false);
        JoinGameWarningLabel.text = joinText + " '" + CurrentServerDataToJoin.gameName + "'... " + waitingText;
        PasswordPopUp = false;

        GameObject password = PasswordProtectPanel.transform.GetChild(PasswordProtectPanel.transform.childCount - 1).gameObject;
        password.gameObject.GetComponent<InputField>().text = string.Empty;

        PasswordProtectPanel.SetActive(false);
        JoinedToServerFlag = true;
        PasswordPopupWarrningLabel.SetActive(false);
        
        JoinButton.SetActive(false);
        
    }

    public void CouldNotJoinToServer()
    {
        // Only a password attempt gets feedback, by showing the panel's warning label.
        if (PasswordPopUp)
        {
            PasswordPopupWarrningLabel.gameObject.SetActive(true);
        }
    }

    public void DisconectFromServer()
    {
        NetworkManager.instance.DisconnectPlayer();
    }

    /// <summary>
    /// Ignored while joined. Otherwise it resets this view, drops any connection, and enables and
    /// animates in the online game mode menu.
    /// </summary>
    public void JoinGameCanvasGoToMenu()
    {
        if (JoinedToServerFlag) return;
        MenuInAction = true;
        ResetView();
        NetworkManager.instance.DisconnectPlayer();
        CreateOnlineMatchMenuCanvas.enabled = true;
        CreateOnlineMatchMenuCanvas.GetComponent<OnlineGameModeMenu>().MenuIn(true);
    }

    /// <summary>
    /// Both directions set MenuInAction, which blocks input until MenuInOutAnimDone runs. Entering
    /// the menu also clears JoinedToServerFlag.
    /// </summary>
    public void MenuIn(bool menuInFlag)
    {
        if (menuInFlag)
        {
            
            MenuInAction = true;
            GetComponent<Animator>().SetTrigger("menu_in");

            JoinedToServerFlag = false;

        }
        else
        {
            MenuInAction = true;
            GetComponent<Animator>().SetTrigger("menu_out");


        }
    }

    /// <summary>
    /// Clears MenuInAction so that Update handles input again.
    /// </summary>
    public void MenuInOutAnimDone(int param)
    {
        MenuInAction = false;
    }

    /// <summary>
    /// Returns the menu to its empty state and disables the canvas, which stops Update.
    /// ServerListObjects and ServerListCounter keep their values until the next refresh clears
    /// them.
    /// </summary>
    public void ResetView()
    {
        // Title
        MenuTitleTextObject.SetActive(true);
        // Warning label text
        JoinGameWarningLabel.text = string.Empty;
        // Join button
        JoinButton.SetActive(false);
        // Selected Data For Join
        CurrentServerDataToJoin = null;
        CurrentCellObjectToJoin = null;

        // Menu
        GetComponent<Canvas>().enabled = false;
        // Remove generated server list
        foreach (Transform child in ScrollViewParent.transform)
        {
            Destroy(child.gameObject);
        }
        NoMatchFoundWarnObject.SetActive(false);
        RefreshingServersList = false;
        RefreshPageLoadingIndicator.SetActive(false);
    }
}
