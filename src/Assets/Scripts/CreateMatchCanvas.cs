/*
 * Runs the host-an-online-match menu: the player fills in a room name, a player count, a port and
 * a password, then starts a server and waits for the lobby to fill. Update reads Rewired input
 * each frame, but only once the menu's in-animation has finished and cleared MenuInAction, and
 * only for players registered in playersData. Start and Back record a CurrentMenuActionIndex and
 * play the out-animation; CreateMatchMenuAnimOutDone then uses that index to pick the next canvas.
 * While ServerIsStarted is set, selection is locked. When NetworkManager reports as many connected
 * players as its maximum, control passes to the character-selection canvas.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Rewired;
using SmartLocalization;

/// <summary>
/// Host-side lobby menu. Items 0 and 2 of MenuItems are input fields, item 1 cycles a player count,
/// and the last item is the begin entry.
/// </summary>
public class CreateMatchCanvas : MenuManager
{
	private string GameName;
	/// <summary>
	/// Room name typed into GameTypeInputField; read again each time StartServer runs.
	/// </summary>
	private string RoomName;
	/// <summary>
	/// Player count sent to the server, taken from PlayerCountIntValues at StartServer time.
	/// </summary>
	private int PlayersCount;
	private string ServerPassword;
	/// <summary>
	/// Parsed from the port field's text child; it is only set when that text is non-empty.
	/// </summary>
	private int PortNumber;

	/// <summary>
	/// Set once the lobby fills and the menu hands off. It stops all Update work until ResetView
	/// clears it.
	/// </summary>
	private bool StartingTheMatch;

	[SerializeField]
	private GameObject MenuCanvas;
	[SerializeField]
	private GameObject BeginButton;
	[SerializeField]
	private GameObject BattleOptionsButton;
	[SerializeField]
	private GameObject ServerNameInputField;
	[SerializeField]
	private GameObject GameTypeInputField;
	[SerializeField]
	private GameObject PortNumberInputField;
	[SerializeField]
	private GameObject ServerPasswordInputField;
	[SerializeField]
	private Canvas OnlineGameModeMenuCanvas;
	[SerializeField]
	private Canvas BattleOptionsMenuCanvas;
	[SerializeField]
	private Canvas ChooseGameModeCanvas;
	[SerializeField]
	private Canvas ChoosePlayersCanvas;
	/// <summary>
	/// Choices cycled on menu item 1; entry 0 is shown at Start, and ItemsHorizontalCounter indexes
	/// into this array.
	/// </summary>
	[SerializeField]
	private int[] PlayerCountIntValues;
	[SerializeField]
	private Text CreateMatchStatusText;

	/// <summary>
	/// Set on the first input-ready frame of Update, so the Rewired player list is fetched once.
	/// </summary>
	private bool IsInitialized;
	private IList<Player> players;
	/// <summary>
	/// One entry per controlled player, matched to Rewired players by id; input from players
	/// without an entry is ignored.
	/// </summary>
	private PlayersData[] playersData;
	private int playerCount;

	/// <summary>
	/// Audio volume range, with x as the volume at setting 0 and y as the volume at setting 1.
	/// </summary>
	public Vector2 SoundVolumeLimit;
	/// <summary>
	/// Index into PlayerCountIntValues that wraps at both ends, so it always stays within the
	/// array.
	/// </summary>
	private int ItemsHorizontalCounter;

	/// <summary>
	/// True from a successful StartServer until ResetView; it blocks vertical and horizontal
	/// selection and changes what Back does.
	/// </summary>
	private bool ServerIsStarted;

	/// <summary>
	/// MenuInAction starts true, so no input is handled until CreateMatchMenuAnimInDone clears it.
	/// </summary>
	void Start()
	{
		RoomName = string.Empty;
		MenuInAction = true;
		MenuItemScaleInValue = 1.5f;
		MenuItemScaleOutValue = 1.3f;
		SelectColor = new Color(0.80392156862745f, 0.39607843137255f, 1);
		NonSelectColor = new Color(1, 0.97254901960784f, 0.5450980392156863f);
		GameObject SelectedChild = MenuItems[CurrentMenuItemSelectionIndex].transform.GetChild(MenuItems[CurrentMenuItemSelectionIndex].transform.childCount - 1).gameObject;
		SelectedChild.GetComponent<Text>().color = SelectColor;
		audioSource = GetComponent<AudioSource>();
		CurrentMenuItemSelectionIndex = 0;
		SelectColor = new Color(0.80392156862745f, 0.39607843137255f, 1);
		CorrectSoundVolume(GlobalGameSoundManager.GetSoundVolume());
		CanChoose = true;
		MenuItems[CurrentMenuItemSelectionIndex].GetComponent<EditBoxHighLighter>().HighLightInputColor(true);
		// Shows the first player-count option, matching ItemsHorizontalCounter's default of 0.
		MenuItems[1].transform.GetChild(0).gameObject.GetComponent<Text>().text = PlayerCountIntValues[0].ToString();
	}

	/// <summary>
	/// Refreshes the localized texts in Awake, so they are in place before Start and the first
	/// frame.
	/// </summary>
	void Awake()
	{
		RefreshLocalization();
	}

	void Initialize()
	{
		players = ReInput.players.GetPlayers();
		IsInitialized = true;
		RemapControllers();
	}

	/// <summary>
	/// Gives every controlled player gamepad-only maps, then enables the keyboard for the last one
	/// only. This runs only when Rewired reports more than one player.
	/// </summary>
	void RemapControllers()
	{
		if(players.Count > 1)
		{
			// One player per connected joystick plus one for the keyboard, capped at
			// Globals.MaxPlayerCount. For example, 2 joysticks with a cap of 4 give 3 players, and
			// the keyboard goes to index 2.
			playerCount = Input.GetJoystickNames().Length + 1;
			playerCount = playerCount > Globals.MaxPlayerCount ? Globals.MaxPlayerCount : playerCount;
			playersData = new PlayersData[playerCount];
			for(int i = 0; i < playerCount; i++)
			{
				players[i].controllers.maps.SetMapsEnabled(false, "Keyboard");
				playersData[i] = new PlayersData(players[i]);
			}
			// The last registered player receives the keyboard maps that the loop above disabled.
			players[playerCount - 1].controllers.maps.SetMapsEnabled(true, "Keyboard");
		}
	}

	/// <summary>
	/// Maps a 0..1 setting linearly into SoundVolumeLimit. For example, with limits (0.2, 0.8) a
	/// setting of 0.5 gives 0.2 + 0.6 * 0.5 = 0.5.
	/// </summary>
	public void CorrectSoundVolume(float newVolume)
	{
		float soundVolume = SoundVolumeLimit.x + (SoundVolumeLimit.y - SoundVolumeLimit.x) * newVolume;
		audioSource.volume = soundVolume;
	}

	void Update()
	{
		// Once the match hand-off has begun, or while the canvas is hidden, the menu ignores all
		// input.
		if (StartingTheMatch || !GetComponent<Canvas>().enabled)
		{
			return;
		}

		// Waits for Rewired to be ready and for the in-animation to finish (MenuInAction) before
		// touching players.
		if (!ReInput.isReady || MenuInAction || !GetComponent<Canvas>().enabled)
		{
			return;
		}

		if (!IsInitialized)
		{
			Initialize();
		}
		// Rewritten every active frame, so the online flag stays set for as long as this menu is
		// in use.
		MatchSettingsManager.OnlinePlaying = true;
		foreach(Player player in players)
		{
			// Start on the last item launches the server directly. Start anywhere else (server not
			// yet started) sets action 2 and plays the out-animation, which opens game-mode
			// selection.
			if(player.GetButtonDown("Start"))
			{
				foreach(PlayersData data in playersData)
				{
					if(data.CurrentPlayer.id == player.id)
					{
						// Action index 0 is set first, so the out-animation played when the lobby
						// later fills triggers no further canvas switch.
						if(CurrentMenuItemSelectionIndex == MenuItems.Length - 1 && !ServerIsStarted)
						{
							CurrentMenuActionIndex = 0;
							StartServer();
							return;
						}
						else
						{
							// Once the server is running, Start does nothing.
							if(!ServerIsStarted)
							{
								CurrentMenuActionIndex = 2;
								MenuIn(false);
								return;
							}
						}
					}
				}
			}

			else if(player.GetButtonDown("Back"))
			{
				// Back either cancels a running server or returns to the online mode menu through
				// action 3.
				foreach(PlayersData data in playersData)
				{
					if(data.CurrentPlayer.id == player.id)
					{
						if(ServerIsStarted)
						{
							// Re-shows only child 3 of the first child, one of the objects that
							// EnableSomeHudAfterServerCreating hid when the server started.
							transform.GetChild(0).GetChild(3).gameObject.SetActive(true);
							DisconnectServer();
						}
						else
						{
							CurrentMenuActionIndex = 3;
							MenuIn(false);
						}
					}
				}
			}
		}
		NavigateInMenu();

		// Polled every frame while the server runs, so the status text keeps the live player
		// count.
		if(NetworkManager.instance.ServerIsInitialized)
		{
			CreateMatchStatusText.enabled = true;
			CreateMatchStatusText.text = LanguageManager.Instance.GetTextValue("Online.Waiting") + "... (" + NetworkManager.instance.GetMasterServerPlayerCount() + " / " + NetworkManager.instance.MaxPlayersCount + " )";
			// A full lobby hands control to the character-selection canvas and resets this menu's
			// own state for the next visit.
			if(NetworkManager.instance.GetMasterServerPlayerCount() == NetworkManager.instance.MaxPlayersCount)
			{
				// Marks the character menu as reached by hosting, not by joining.
				ChoosePlayersCanvas.GetComponent<ChooseCharactersMenu>().ConnectedFromJoin = false;
				GetComponent<Canvas>().enabled = false;
				ChoosePlayersCanvas.enabled = true;
				NetworkManager.instance.GoToChoosePlayers();
				StartingTheMatch = true;
				CreateMatchStatusText.enabled = false;

				BeginButton.SetActive(false);
				CanChoose = true;
				ServerIsStarted = false;
				// ServerIsStarted is already false and CanChoose true, so when 1 exceeds DeadZone
				// this steps the selection forward. From the last item it wraps to item 0.
				MenuItemNextSelection(1);
				MenuInAction = true;
				MenuIn(false);
			}
		}
	}

	/// <summary>
	/// true resets the view and focuses the room-name field before the in-animation; false only
	/// triggers the out-animation, whose end event runs CreateMatchMenuAnimOutDone.
	/// </summary>
	public void MenuIn(bool inOutFlag)
	{
		string menuAction = string.Empty;
		if(inOutFlag)
		{
			ResetView();
			menuAction = "menu_in";
			MenuItems[0].GetComponent<InputField>().ActivateInputField();
		}
		else
		{
			menuAction = "menu_out";
		}
		GetComponent<Animator>().SetTrigger(menuAction);
	}

	/// <summary>
	/// Handles at most one player's move per frame, because each branch returns once a registered
	/// player matches. A player whose vertical input moved or just released has their horizontal
	/// input skipped that frame.
	/// </summary>
	protected override void NavigateInMenu()
	{
		foreach(Player player in players)
		{
			// Raw axes are passed on, and MenuItemNextSelection and MenuItemHorizontalSelection
			// apply DeadZone themselves.
			float verticalMoveDirection = player.GetAxisRaw("Move Vertical");
			float horizontalMoveDirection = player.GetAxisRaw("Move Horizontal");

			if(verticalMoveDirection != 0)
			{
				foreach(PlayersData data in playersData)
				{
					if(data.CurrentPlayer.id == player.id)
					{
						// The axis is negated, so a positive vertical axis steps the selection
						// index down and a negative one steps it up.
						MenuItemNextSelection(-verticalMoveDirection);
						data.CurrentVerticalInput = verticalMoveDirection;
						return;
					}
				}
			}
			else
			{
				// On release, the zero is passed on once so the selection re-arms CanChoose, and
				// the stored input is cleared.
				foreach(PlayersData data in playersData)
				{
					if(data.CurrentPlayer.id == player.id && data.CurrentVerticalInput != 0)
					{
						MenuItemNextSelection(-verticalMoveDirection);
						data.CurrentVerticalInput = verticalMoveDirection;
						return;
					}
				}
			}

			// Horizontal input is negated the same way. A positive horizontal axis arrives as a
			// negative value and steps the player-count index back.
			if(horizontalMoveDirection != 0)
			{
				foreach(PlayersData data in playersData)
				{
					if(data.CurrentPlayer.id == player.id)
					{
						MenuItemHorizontalSelection(-horizontalMoveDirection);
						data.CurrentHorizontalInput = horizontalMoveDirection;
						return;
					}
				}
			}
			else
			{
				foreach(PlayersData data in playersData)
				{
					if(data.CurrentPlayer.id == player.id && data.CurrentHorizontalInput != 0)
					{
						MenuItemHorizontalSelection(-horizontalMoveDirection);
						data.CurrentHorizontalInput = horizontalMoveDirection;
						return;
					}
				}
			}
		}
	}

	/// <summary>
	/// Moves the selection one step per push: CanChoose latches after a step and only an exactly
	/// zero direction re-arms it. The index wraps at both ends and then updates highlights, input
	/// focus, buttons and sound.
	/// </summary>
	protected override void MenuItemNextSelection(float direction)
	{
		if(ServerIsStarted)
		{
			return;
		}

		if(direction > DeadZone && CanChoose)
		{
			CanChoose = false;
			// The last item's label is never recoloured, so only the other items lose the select
			// colour here.
			GameObject SelectedChild = MenuItems[CurrentMenuItemSelectionIndex].transform.GetChild(MenuItems[CurrentMenuItemSelectionIndex].transform.childCount - 1).gameObject;
			if(CurrentMenuItemSelectionIndex != MenuItems.Length - 1)
			{
				SelectedChild.GetComponent<Text>().color = NonSelectColor;
			}

			CurrentMenuItemSelectionIndex++;
			if(CurrentMenuItemSelectionIndex > MenuItems.Length - 1)
			{
				CurrentMenuItemSelectionIndex = 0;
			}

			// Child 1 of the player-count item is visible only while that item is selected.
			if(CurrentMenuItemSelectionIndex == 1)
			{
				MenuItems[CurrentMenuItemSelectionIndex].transform.GetChild(1).gameObject.SetActive(true);
			}
			else
			{
				MenuItems[1].transform.GetChild(1).gameObject.SetActive(false);
			}

			// Items 0 and 2 are text fields: they take keyboard focus and highlighting when
			// selected and release them otherwise.
			if(CurrentMenuItemSelectionIndex == 0)
			{
				MenuItems[CurrentMenuItemSelectionIndex].GetComponent<InputField>().ActivateInputField();
				MenuItems[CurrentMenuItemSelectionIndex].GetComponent<EditBoxHighLighter>().HighLightInputColor(true);
			}
			else
			{
				MenuItems[0].GetComponent<InputField>().DeactivateInputField();
				MenuItems[0].GetComponent<EditBoxHighLighter>().HighLightInputColor(false);
			}

			if(CurrentMenuItemSelectionIndex == 2)
			{
				MenuItems[CurrentMenuItemSelectionIndex].GetComponent<InputField>().ActivateInputField();
				MenuItems[CurrentMenuItemSelectionIndex].GetComponent<EditBoxHighLighter>().HighLightInputColor(true);
			}
			else
			{
				MenuItems[2].GetComponent<InputField>().DeactivateInputField();
				MenuItems[2].GetComponent<EditBoxHighLighter>().HighLightInputColor(false);
			}

			// Off the last item, the begin entry stops animating and the Battle Options button
			// replaces the Begin button.
			if(CurrentMenuItemSelectionIndex != MenuItems.Length - 1)
			{
				SelectedChild = MenuItems[CurrentMenuItemSelectionIndex].transform.GetChild(MenuItems[CurrentMenuItemSelectionIndex].transform.childCount - 1).gameObject;
				SelectedChild.GetComponent<Text>().color = SelectColor;
				// Scale is reset after the Animator is disabled, so the entry does not keep
				// whatever scale its animation last set.
				MenuItems[MenuItems.Length - 1].transform.GetChild(0).GetComponent<Animator>().enabled = false;
				MenuItems[MenuItems.Length - 1].transform.GetChild(0).localScale = new Vector3(1, 1, 1);
				BeginButton.SetActive(false);
				BattleOptionsButton.SetActive(true);
			}
			else
			{
				// On the last item, the begin entry animates and the Begin button replaces Battle
				// Options.
				MenuItems[MenuItems.Length - 1].transform.GetChild(0).GetComponent<Animator>().enabled = true;
				BeginButton.SetActive(true);
				BattleOptionsButton.SetActive(false);
			}

			if(MenuStandartChooseSound)
			{
				audioSource.clip = MenuStandartChooseSound;
				audioSource.Play();
			}
		}
		else if(direction < -DeadZone && CanChoose)
		{
			CanChoose = false;
			GameObject SelectedChild = MenuItems[CurrentMenuItemSelectionIndex].transform.GetChild(MenuItems[CurrentMenuItemSelectionIndex].transform.childCount - 1).gameObject;
			if(CurrentMenuItemSelectionIndex != MenuItems.Length - 1)
			{
				SelectedChild.GetComponent<Text>().color = NonSelectColor;
			}

			CurrentMenuItemSelectionIndex--;
			if(CurrentMenuItemSelectionIndex < 0)
			{
				CurrentMenuItemSelectionIndex = MenuItems.Length - 1;
			}

			if(CurrentMenuItemSelectionIndex == 1)
			{
				MenuItems[CurrentMenuItemSelectionIndex].transform.GetChild(1).gameObject.SetActive(true);
			}
			else
			{
				MenuItems[1].transform.GetChild(1).gameObject.SetActive(false);
			}

			if(CurrentMenuItemSelectionIndex == 0)
			{
				MenuItems[CurrentMenuItemSelectionIndex].GetComponent<InputField>().ActivateInputField();
				MenuItems[CurrentMenuItemSelectionIndex].GetComponent<EditBoxHighLighter>().HighLightInputColor(true);
			}
			else
			{
				MenuItems[0].GetComponent<InputField>().DeactivateInputField();
				MenuItems[0].GetComponent<EditBoxHighLighter>().HighLightInputColor(false);
			}

			if(CurrentMenuItemSelectionIndex == 2)
			{
				MenuItems[CurrentMenuItemSelectionIndex].GetComponent<InputField>().ActivateInputField();
				MenuItems[CurrentMenuItemSelectionIndex].GetComponent<EditBoxHighLighter>().HighLightInputColor(true);
			}
			else
			{
				MenuItems[2].GetComponent<InputField>().DeactivateInputField();
				MenuItems[2].GetComponent<EditBoxHighLighter>().HighLightInputColor(false);
			}

			if(CurrentMenuItemSelectionIndex != MenuItems.Length - 1)
			{
				SelectedChild = MenuItems[CurrentMenuItemSelectionIndex].transform.GetChild(MenuItems[CurrentMenuItemSelectionIndex].transform.childCount - 1).gameObject;
				SelectedChild.GetComponent<Text>().color = SelectColor;
				MenuItems[MenuItems.Length - 1].transform.GetChild(0).GetComponent<Animator>().enabled = false;
				MenuItems[MenuItems.Length - 1].transform.GetChild(0).localScale = new Vector3(1, 1, 1);
				BeginButton.SetActive(false);
				BattleOptionsButton.SetActive(true);
			}
			else
			{
				MenuItems[MenuItems.Length - 1].transform.GetChild(0).GetComponent<Animator>().enabled = true;
				BeginButton.SetActive(true);
				BattleOptionsButton.SetActive(false);
			}

			if(MenuStandartChooseSound)
			{
				audioSource.clip = MenuStandartChooseSound;
				audioSource.Play();
			}
		}

		// Only an exact zero re-arms the choice, which NavigateInMenu sends on release.
		if(direction == 0)
		{
			CanChoose = true;
		}
	}

	/// <summary>
	/// Cycles PlayerCountIntValues, but only while item 1 is selected; it uses the same
	/// one-step-per-push latch (CanHorizontalChoose) as vertical selection.
	/// </summary>
	protected override void MenuItemHorizontalSelection(float MoveDirection)
	{
		if(ServerIsStarted)
		{
			return;
		}

		if(MoveDirection > DeadZone && CanHorizontalChoose && CurrentMenuItemSelectionIndex == 1)
		{
			CanHorizontalChoose = false;
			ItemsHorizontalCounter ++;
			if(ItemsHorizontalCounter > PlayerCountIntValues.Length - 1)
			{
				ItemsHorizontalCounter = 0;
			}
			// Wraps around: with four values, stepping past index 3 returns to index 0 and shows
			// entry 0.
			MenuItems[1].transform.GetChild(0).gameObject.GetComponent<Text>().text = PlayerCountIntValues[ItemsHorizontalCounter].ToString();

			if(MenuStandartChooseSound)
			{
				audioSource.clip = MenuStandartChooseSound;
				audioSource.Play();
			}
		}
		else if(MoveDirection < -DeadZone && CanHorizontalChoose && CurrentMenuItemSelectionIndex == 1)
		{
			CanHorizontalChoose = false;
			ItemsHorizontalCounter --;
			if(ItemsHorizontalCounter < 0)
			{
				ItemsHorizontalCounter = PlayerCountIntValues.Length - 1;
			}
			MenuItems[1].transform.GetChild(0).gameObject.GetComponent<Text>().text = PlayerCountIntValues[ItemsHorizontalCounter].ToString();

			if(MenuStandartChooseSound)
			{
				audioSource.clip = MenuStandartChooseSound;
				audioSource.Play();
			}
		}

		// Releasing the horizontal axis re-arms the next step.
		if(MoveDirection == 0)
		{
			CanHorizontalChoose = true;
		}
	}

	/// <summary>
	/// Called from the in-animation's end; this is what lets Update start handling input.
	/// </summary>
	public void CreateMatchMenuAnimInDone()
	{
		MenuInAction = false;
	}

	/// <summary>
	/// Called from the out-animation's end, and acts on the CurrentMenuActionIndex recorded before
	/// the animation started.
	/// </summary>
	public void CreateMatchMenuAnimOutDone()
	{
		switch(CurrentMenuActionIndex)
		{
			// Action 0, used around server start and the lobby-full hand-off, needs no further
			// transition.
			case 0:
				break;

			case 1:
				MenuInAction = true;
				GetComponent<Canvas>().enabled = false;
				BattleOptionsMenuCanvas.enabled = true;
				BattleOptionsMenuCanvas.gameObject.GetComponent<Animator>().SetTrigger("menu_in");
				break;

			case 2:
				// Stores the chosen player count before game-mode selection opens, so later
				// screens can read it from PlayerPrefs.
				PlayerPrefs.SetInt(Globals.TotalInGamePlayersCountString, PlayerCountIntValues[ItemsHorizontalCounter]);
				MenuInAction = true;
				GetComponent<Canvas>().enabled = false;
				ChooseGameModeCanvas.enabled = true;
				ChooseGameModeCanvas.gameObject.GetComponent<ChooseGameMode>().AnimationIn();
				ChooseGameModeCanvas.GetComponent<ChooseGameMode>().RefreshLanguageForMenuView();
				break;

			// Back to the online mode menu, whose MenuIn(true) starts its in-animation.
			case 3:
				OnlineGameModeMenuCanvas.gameObject.GetComponent<OnlineGameModeMenu>().MenuIn(true);
				GetComponent<Canvas>().enabled = false;
				MenuInAction = true;
				OnlineGameModeMenuCanvas.enabled = true;
				break;
		}
	}

	/// <summary>
	/// Builds the server request from the form. A room name and a port are both required; if either
	/// is blank, an error marker is shown and no server is started.
	/// </summary>
	public void StartServer()
	{
        ChooseGameModeCanvas.GetComponent<ChooseGameMode>().SaveGameState();
		RoomName = GameTypeInputField.GetComponent<InputField>().text;
		ServerPassword = ServerPasswordInputField.GetComponent<InputField>().text;
		// The port is read from the text child at childCount-2 of the port field, not from its
		// InputField component.
		string PortText = PortNumberInputField.transform.GetChild(PortNumberInputField.transform.childCount - 2).gameObject.GetComponent<Text>().text;
		// Int32.Parse throws a FormatException when the port text is not a number.
		if(RoomName != string.Empty && PortText != string.Empty)
		{
			PortNumber = Int32.Parse(PortText);
			// The child at childCount-3 of each field is its error marker, hidden again once both
			// values are present.
			GameTypeInputField.transform.GetChild(GameTypeInputField.transform.childCount - 3).gameObject.SetActive(false);
			PortNumberInputField.transform.GetChild(PortNumberInputField.transform.childCount - 3).gameObject.SetActive(false);
			string gameMode = string.Empty;
			string GameTitleForJoin = string.Empty;
			string killsCount = string.Empty;
			string serializedString = string.Empty;
			// World numbers outside 0..3 leave the title empty; match types outside 0..3 leave the
			// mode empty.
			switch(MatchSettingsManager.CurrentWorldNumber)
			{
				case 0:
					GameTitleForJoin = "NUSA";
					break;
				case 1:
					GameTitleForJoin = "IRKALLA";
					break;
				case 2:
					GameTitleForJoin = "LEMURIA";
					break;
				case 3:
					GameTitleForJoin = "CAMELOT";
					break;
			}
			switch(MatchSettingsManager.Matchtype)
			{
				case 0:
					gameMode = LanguageManager.Instance.GetTextValue("ChooseGameMode.DeathMatch");
					break;
				case 1:
					gameMode = LanguageManager.Instance.GetTextValue("ChooseGameMode.TDM");
					break;
				case 2:
					gameMode = LanguageManager.Instance.GetTextValue("ChooseGameMode.CTF");
					break;
				case 3:
					gameMode = LanguageManager.Instance.GetTextValue("ChooseGameMode.HeadHunter");
					break;
			}
			
			killsCount = MatchSettingsManager.KillsCount.ToString();
			// Packs the match details as mode+world+kills. For example, match type 1, world 2 and
			// 10 kills give the localized TDM text, then "+LEMURIA+10".
			serializedString = gameMode + "+" + GameTitleForJoin + "+" + killsCount;
			GameName = Globals.WinkingsOnLineMatchType;
			PlayersCount = PlayerCountIntValues[ItemsHorizontalCounter];
			NetworkManager.instance.StartServer(RoomName, GameName, PlayersCount, ServerPassword, PortNumber, serializedString);
			CreateMatchStatusText.text = "Creating Server";
			// From here on, selection is locked and Back disconnects instead of leaving the menu.
			ServerIsStarted = true;

			// Hides every child of the first child from index 3 onward, then hides the begin item.
			EnableSomeHudAfterServerCreating(false);
			MenuItems[MenuItems.Length - 1].SetActive(false);
		}
		else if(RoomName == string.Empty)
		{
			// Only the room-name marker shows when both fields are empty, because the room name is
			// checked first.
			GameTypeInputField.transform.GetChild(GameTypeInputField.transform.childCount - 3).gameObject.SetActive(true);
		}
		else if(PortText == string.Empty)
		{
			// Reached only when the room name is filled but the port text is empty.
			PortNumberInputField.transform.GetChild(PortNumberInputField.transform.childCount - 3).gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// The flag applies to children 3 and up of the first child; the children at indices 0 to 2 are
	/// left unchanged.
	/// </summary>
	void EnableSomeHudAfterServerCreating(bool someEnableFlag)
	{
		for(int i = 3; i < transform.GetChild(0).childCount; i++)
		{
			transform.GetChild(0).GetChild(i).gameObject.SetActive(someEnableFlag);
		}
	}

	/// <summary>
	/// Leaves the network session, then restores the form so the player can edit it and start a
	/// server again.
	/// </summary>
	public void DisconnectServer()
	{
		NetworkManager.instance.DisconnectPlayer();
		ResetView();
	}

	/// <summary>
	/// Clears the status text and server flags and re-shows the begin item, so the menu is ready to
	/// host again.
	/// </summary>
	void ResetView()
	{
		CreateMatchStatusText.enabled = false;
		CreateMatchStatusText.text = string.Empty;
		ServerIsStarted = false;
		MenuItems[MenuItems.Length - 1].SetActive(true);
		StartingTheMatch = false;
	}
}
