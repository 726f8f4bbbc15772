// The MainMenu scene's lobby part: the choose-characters canvas (player boxes, heads), the game-mode canvas, the battle
// variants canvas, the team canvas and the online canvases (online game mode, create match, join match), each with the
// children in the index order its script walks, its serialized fields, and the animation-event tables its menus wait on.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		// clip lengths (seconds) of the menus' animations, as their animation events fall
		const float LobbyMenuAnim = 0.5f, LobbyBoxZoomIn = 0.5f;

		/// <summary>
		/// Index i is viking i everywhere below: head_(i+1) gets tag LobbyVikings[i] and voice clip
		/// from it, and a team box's picture for viking i is the child with this name, so
		/// reordering the array moves tags, clips and picture names together.
		/// </summary>
		static readonly string[] LobbyVikings = { "Gunar", "Einar", "Alessa", "Olaf" };
		/// <summary>
		/// Parallel to LobbyVikings by index; the heads use it as the viking's colour, while the
		/// team boxes use the same index as the player's number, so player 1's label gets the first
		/// viking's colour whichever viking they pick.
		/// </summary>
		static readonly Color[] LobbyVikingColors =
		{
			new Color(0.91f, 0.30f, 0.24f), new Color(0.20f, 0.60f, 0.86f), new Color(0.80f, 0.40f, 1f), new Color(0.30f, 0.80f, 0.35f)
		};

		/// <summary>
		/// First of two wiring passes: it builds the seven lobby canvases and links them only to
		/// one another; LinkLobby reads the fields set here, so it has to run after this.
		/// </summary>
		static void MakeLobby(MenuScene s)
		{
			// Each builder stands alone and returns its canvas root, so none of the cross-links
			// below can be made until all seven exist.
			s.ChooseCharacters = LobbyChooseCharacters();
			s.ChooseGameMode = LobbyChooseGameMode();
			s.ChooseTeam = LobbyChooseTeam();
			s.BattleVariants = LobbyBattleVariants();
			s.OnlineGameMode = LobbyOnlineGameMode();
			s.CreateMatch = LobbyCreateMatch();
			s.JoinMatch = LobbyJoinMatch();

			// the lobby canvases pointing at one another
			Canvas chooseCharacters = s.ChooseCharacters.GetComponent<Canvas>();
			// Most target fields take the Canvas component, but a few take the GameObject itself,
			// so both forms are used below.
			Canvas chooseGameMode = s.ChooseGameMode.GetComponent<Canvas>();
			Canvas chooseTeam = s.ChooseTeam.GetComponent<Canvas>();
			Canvas battleVariants = s.BattleVariants.GetComponent<Canvas>();
			Canvas onlineGameMode = s.OnlineGameMode.GetComponent<Canvas>();
			Canvas createMatch = s.CreateMatch.GetComponent<Canvas>();
			Canvas joinMatch = s.JoinMatch.GetComponent<Canvas>();

			// ChooseCharactersMenu's two canvases that TdmCanvas and ChooseGameModeCanvas name are
			// set directly; the match canvases go through SetField, which takes the member's name
			// as a string, so a renamed field would not be caught when compiling.
			ChooseCharactersMenu characters = s.ChooseCharacters.GetComponent<ChooseCharactersMenu>();
			characters.ChooseGameModeCanvas = chooseGameMode;
			characters.TdmCanvas = chooseTeam;
			SetField(characters, "JoinMatchCanvas", joinMatch);
			SetField(characters, "CreateMatchCanvas", createMatch);

			ChooseGameMode gameMode = s.ChooseGameMode.GetComponent<ChooseGameMode>();
			gameMode.ChooseCharactersCanvas = chooseCharacters;
			gameMode.CreateMatchMenuCanvas = createMatch;
			// TeamDeathMatchCanvas takes the team canvas GameObject, not its Canvas component as
			// the other two fields do.
			gameMode.TeamDeathMatchCanvas = s.ChooseTeam;

			ChooseTeam team = s.ChooseTeam.GetComponent<ChooseTeam>();
			SetField(team, "ChoosePlayerCanvasObj", chooseCharacters);
			// Like TeamDeathMatchCanvas above, ChooseGameModeCanvas here gets the GameObject
			// rather than the Canvas.
			team.ChooseGameModeCanvas = s.ChooseGameMode;

			// The battle options menu only needs the create-match canvas from inside the lobby;
			// its planet canvas comes in LinkLobby.
			s.BattleVariants.GetComponent<BattleVariantsCanvas>().CreateMatchMenuCanvas = createMatch;

			OnlineGameModeMenu online = s.OnlineGameMode.GetComponent<OnlineGameModeMenu>();
			SetField(online, "CreateMatchCanvas", createMatch);
			SetField(online, "JoinMatchCanvas", joinMatch);

			// Create match is the hub of the online flow: it can reach the online game mode,
			// battle options, game mode and character canvases.
			CreateMatchCanvas create = s.CreateMatch.GetComponent<CreateMatchCanvas>();
			SetField(create, "OnlineGameModeMenuCanvas", onlineGameMode);
			SetField(create, "BattleOptionsMenuCanvas", battleVariants);
			SetField(create, "ChooseGameModeCanvas", chooseGameMode);
			SetField(create, "ChoosePlayersCanvas", chooseCharacters);

			// Join match can return to the online game mode canvas or move on to character choice.
			JoinMatchCanvas join = s.JoinMatch.GetComponent<JoinMatchCanvas>();
			SetField(join, "CreateOnlineMatchMenuCanvas", onlineGameMode);
			SetField(join, "ChoosePlayersMenuCanvas", chooseCharacters);
		}

		/// <summary>
		/// Second wiring pass: links the lobby to canvases made outside it; s.MainMenu,
		/// s.ChoosePlanet, s.ChooseDifficulty and s.Crown must already be set, and MakeLobby must
		/// already have run.
		/// </summary>
		static void LinkLobby(MenuScene s)
		{
			Canvas mainMenu = s.MainMenu.GetComponent<Canvas>();
			Canvas choosePlanet = s.ChoosePlanet.GetComponent<Canvas>();

			// Characters can lead to the main menu, the planet choice or the difficulty choice,
			// and it gets the crown object.
			ChooseCharactersMenu characters = s.ChooseCharacters.GetComponent<ChooseCharactersMenu>();
			characters.MainMenuCanvas = mainMenu;
			characters.ChoosePlanetMenuCanvas = choosePlanet;
			characters.ChooseDifficultyCanvas = s.ChooseDifficulty.GetComponent<Canvas>();
			characters.CrownObject = s.Crown;

			// ChooseGameMode's "level" canvas is the planet canvas (it calls its ChoosePlanetCanvas)
			s.ChooseGameMode.GetComponent<ChooseGameMode>().ChooseLevelCanvas = choosePlanet;

			// Battle options goes on to the same planet canvas as the game mode menu.
			s.BattleVariants.GetComponent<BattleVariantsCanvas>().ChoosePlanetCanvas = choosePlanet;

			OnlineGameModeMenu online = s.OnlineGameMode.GetComponent<OnlineGameModeMenu>();
			SetField(online, "MainMenuCanvas", mainMenu);
			// The online menu shares the same s.Crown object that the characters menu holds.
			SetField(online, "CrownObject", s.Crown);

			// The managers these menus reach (BattleVariantsCanvas finds BattleOptionsManager in the scene; the online
			// menus call NetworkManager.instance): kept across loads by their own Awake, so made only when none is there yet.
			if (UnityEngine.Object.FindObjectOfType<BattleOptionsManager>() == null)
				Obj("BattleOptionsManager", null, typeof(BattleOptionsManager));
			// Only the NetworkManager object also gets a NetworkView.
			if (UnityEngine.Object.FindObjectOfType<NetworkManager>() == null)
				Obj("NetworkManager", null, typeof(NetworkView), typeof(NetworkManager));
		}

		// ---------------------------------------------------------------- choose characters (local and online lobby)

		static GameObject LobbyChooseCharacters()
		{
			// found by name: ChooseTeam.InstantiateBoxes looks it up with GameObject.Find("ChoosePlayerMenu")
			GameObject root = Canvas("ChoosePlayerMenu", false, typeof(ChooseCharactersMenu), typeof(AudioSource), typeof(AudioSource), typeof(NetworkView));
			// Child 0 of the canvas, so the title and the boxes parent follow it at children 1 and
			// 2.
			Ui("Background", root.transform, typeof(Image));
			Label("Title", root.transform, 0, 480, "Choose your viking");

			GameObject boxesParent = Ui("PlayerBoxes", root.transform);
			GameObject headPrefab = LobbyHeadChoosePrefab();
			// The two arrays are parallel: boxes[i] and emptySlots[i] both belong to player slot
			// i.
			GameObject[] boxes = new GameObject[4];
			GameObject[] emptySlots = new GameObject[4];
			for (int i = 0; i < 4; i++)
			{
				boxes[i] = LobbyPlayerBox(i, boxesParent.transform, out emptySlots[i]);
			}

			// Starts hidden; the menu holds it through StartWhenReady.
			GameObject startWhenReady = Label("StartWhenReady", root.transform, 0, -470, "Press Start when ready").gameObject;
			startWhenReady.SetActive(false);

			// last child: the level-closing curtain (PrepareForStartGame closes it before an online match loads)
			LevelCurtain(root.transform);

			// The head chooser is a prefab here, not a child of a box; a joining player's copy
			// becomes the box's child 1, per LobbyPlayerBox's summary.
			ChooseCharactersMenu menu = root.GetComponent<ChooseCharactersMenu>();
			menu.ChoosePlayerBoxes = boxes;
			menu.EmptySlotImages = emptySlots;
			menu.VikingsHeadPrefab = headPrefab;
			menu.StartWhenReady = startWhenReady;
			menu.CharactersFirstShowInSound = Sound("characters_first_show_in", 0.6f);
			menu.WhooshOutSound = Sound("whoosh_out", 0.5f);
			menu.StartGameSound = Sound("start_game", 1f);
			// Every menu in this file gets the same 0..1 SoundVolumeLimit.
			menu.SoundVolumeLimit = new Vector2(0f, 1f);
			return root;
		}

		/// <summary>A player box: child 0 is its frame with the empty slot (EmptyImgChoose) whose children are the slot image,
		/// the start button (KeyboardLayoutTrigger) and the "press start" texts; a joined player's head becomes child 1.</summary>
		static GameObject LobbyPlayerBox(int index, Transform parent, out GameObject emptySlot)
		{
			// Named PlayerBox_1 to PlayerBox_4 from the zero-based index.
			GameObject box = Ui("PlayerBox_" + (index + 1), parent, typeof(Animator), typeof(PlayerBoxSet), typeof(AudioSource));
			// The four boxes sit 480 apart centred on 0: x is -720, -240, 240 and 720 for index 0
			// to 3.
			box.transform.localPosition = new Vector3(-720 + 480 * index, 0, 0);
			// Scale zero keeps the box invisible until its zoom_in animation plays.
			box.transform.localScale = Vector3.zero;

			Animator animator = box.GetComponent<Animator>();
			// The zoom_in trigger moves to ZoomIn at once; LobbyBoxZoomIn seconds later it calls
			// ZoomInAnimCallback and moves to Shown, so both happen when the clip ends.
			animator.state = "Idle";
			animator.StateOnTrigger("zoom_in", "ZoomIn");
			animator.OnTrigger("zoom_in", LobbyBoxZoomIn, "ZoomInAnimCallback");
			animator.StateOnTrigger("zoom_in", "Shown", LobbyBoxZoomIn);
			// first_choose plays FirstChoose, and the plain trigger brings the box back to Idle.
			animator.StateOnTrigger("first_choose", "FirstChoose");
			animator.StateOnTrigger("trigger", "Idle");

			// The box's four sounds go to its PlayerBoxSet, each loaded with its own level.
			PlayerBoxSet set = box.GetComponent<PlayerBoxSet>();
			set.FirstAppearCharacterSound = Sound("character_first_appear", 0.5f);
			set.CharacterSelectingSound = Sound("character_selecting", 0.2f);
			set.CharacterChooseSound = Sound("character_choose", 0.4f);
			set.CharacterCancelSound = Sound("character_cancel", 0.3f);
			set.SoundVolumeLimit = new Vector2(0f, 1f);

			// Child 0 of the box; the empty slot lives inside it rather than on the box itself.
			GameObject frame = Ui("Frame", box.transform, typeof(Image));

			// its name starts with the number of the viking head it stands for (head_N)
			emptySlot = Ui((index + 1) + "_EmptySlot", frame.transform, typeof(EmptyImgChoose), typeof(Animator));

			// Child 0 of the slot, so the start button and the press-start group follow it at
			// children 1 and 2.
			Ui("Silhouette", emptySlot.transform, typeof(Image));

			GameObject startButton = Ui("StartButton", emptySlot.transform, typeof(Image), typeof(KeyboardLayoutTrigger));
			// 120 units under the slot's centre, above the press-start texts at -180 and -220.
			startButton.transform.localPosition = new Vector3(0, -120, 0);
			GameObject keyboardKey = Ui("KeyboardKey", startButton.transform, typeof(Image));
			KeyboardLayoutTrigger trigger = startButton.GetComponent<KeyboardLayoutTrigger>();
			// The trigger gets the key image under the button and the ps_options_button art
			// through SetField.
			SetField(trigger, "KeyboardLayoutImg", keyboardKey.GetComponent<Image>());
			SetField(trigger, "PsButtonImage", Art("ps_options_button"));

			GameObject pressStart = Ui("PressStart", emptySlot.transform);
			Text press = Label("PressText", pressStart.transform, 0, -180, "Press Start");
			// Its highlight string is the label's own text, "Press Start".
			press.gameObject.AddComponent<PlayerSetItem>().StringTohighlghit = "Press Start";
			Label("JoinText", pressStart.transform, 0, -220, "to join");
			return box;
		}

		/// <summary>The head chooser a joining player gets: children 0 and 1 are the arrows (Texts coloured as the viking),
		/// child 2 the player's mark (gamepad image, keyboard image, name); the viking heads go from child 3 on.</summary>
		static GameObject LobbyHeadChoosePrefab()
		{
			// The chooser gets a NetworkView and the vikingsheadsgui tag.
			GameObject head = Ui("VikingsHeadChoose", null, typeof(HeadChoose), typeof(NetworkView));
			head.tag = "vikingsheadsgui";
			// The arrows sit 160 units either side of centre as children 0 and 1.
			Label("LeftArrow", head.transform, -160, 0, "<");
			Label("RightArrow", head.transform, 160, 0, ">");
			GameObject mark = Ui("PlayerMark", head.transform);
			// Gamepad and keyboard images share one spot at (-60, -200); the keyboard image starts
			// disabled, so the gamepad image shows at first.
			Ui("Gamepad", mark.transform, typeof(Image)).transform.localPosition = new Vector3(-60, -200, 0);
			GameObject keyboard = Ui("Keyboard", mark.transform, typeof(Image));
			keyboard.transform.localPosition = new Vector3(-60, -200, 0);
			keyboard.GetComponent<Image>().enabled = false;
			// The player's name starts empty, 100 units to the right of the two images.
			Label("PlayerName", mark.transform, 40, -200, "");

			// The four heads are made as their own prefabs and handed over in HeadsArray; none is
			// parented under the chooser here.
			GameObject[] heads = new GameObject[4];
			for (int i = 0; i < 4; i++)
			{
				heads[i] = LobbyVikingHeadPrefab(i);
			}

			HeadChoose choose = head.GetComponent<HeadChoose>();
			choose.HeadsArray = heads;
			// All four heads share the offset (0, 40).
			choose.CharIconPositions = new Vector2[] { new Vector2(0, 40), new Vector2(0, 40), new Vector2(0, 40), new Vector2(0, 40) };
			choose.SoundVolumeLimit = new Vector2(0f, 1f);
			// What is returned is the result of Engine.Prefab, not the object built above.
			return Engine.Prefab(head);
		}

		/// <summary>A viking's head: named head_N (the key of ChooseCharactersMenu.ActivePlayers), tagged with the viking's name
		/// (the PlayerPrefs key of the chosen viking); child 0 its name in its colour, child 1 the "ready" text.</summary>
		static GameObject LobbyVikingHeadPrefab(int index)
		{
			// Named head_1 to head_4 from the zero-based index.
			GameObject viking = Ui("head_" + (index + 1), null, typeof(Image), typeof(Animator), typeof(AudioSource));
			viking.tag = LobbyVikings[index];
			// The voice clip name comes from the lowercased viking name, e.g. "gunar_voice" for
			// index 0.
			viking.GetComponent<AudioSource>().clip = Sound(LobbyVikings[index].ToLower() + "_voice", 0.8f);

			// Uppercased name 150 units above the head, e.g. "GUNAR".
			Text name = Label("Name", viking.transform, 0, 150, LobbyVikings[index].ToUpper());
			name.color = LobbyVikingColors[index];
			// The ready text starts empty and hidden, 150 units below the head, in the same colour
			// as the name.
			Text ready = Label("Ready", viking.transform, 0, -150, "");
			ready.color = LobbyVikingColors[index];
			ready.gameObject.SetActive(false);
			return Engine.Prefab(viking);
		}

		// ---------------------------------------------------------------- game mode

		static GameObject LobbyChooseGameMode()
		{
			// The canvas carries two AudioSources besides the menu's own.
			GameObject root = Canvas("ChooseGameModeCanvas", false, typeof(ChooseGameMode), typeof(AudioSource), typeof(AudioSource));
			Ui("Background", root.transform, typeof(Image));

			// child 1: the animated menu (AnimationIn triggers it; its callback script reports the clips' ends)
			GameObject menu = Ui("ChooseGameModeMenu", root.transform, typeof(Animator), typeof(ChooseGameModeMenuAnimCallback), typeof(AudioSource));
			// The callback script and the animation events sit on the same object.
			menu.GetComponent<ChooseGameModeMenuAnimCallback>().SoundVolumeLimit = new Vector2(0f, 1f);
			Animator animator = menu.GetComponent<Animator>();
			animator.OnTrigger("choosegamemodein", LobbyMenuAnim, "MenuAnimationDone");
			animator.OnTrigger("choosegamemodeout", LobbyMenuAnim, "ChooseMenuAnimationOutDone");

			Label("Title", menu.transform, 0, 420, "Game Mode");

			// the items: 0 game mode, 1 wins/kills, 2 time, 3 begin; each value is GetChild(0).GetChild(0)
			GameObject items = Ui("Items", menu.transform, typeof(AudioSource));
			// Parallel to plainLabels; only Match Type gets a translation key, and a null entry
			// keeps the plain text.
			string[] labels = { "ChooseGameMode.MatchType", null, null };
			string[] plainLabels = { "Match Type", "Wins", "Time" };
			// Four heights, the three value items then Begin; BcChooseImageCoords is built from
			// the same array, so the selection image follows any change here.
			float[] itemY = { 200, 60, -80, -240 };
			GameObject[] menuObjects = new GameObject[4];
			// Only the three value items are made here; Begin has no value frame or label and is
			// added after the loop.
			for (int i = 0; i < 3; i++)
			{
				GameObject item = Ui(new[] { "GameMode", "Wins", "Time" }[i], items.transform, typeof(Animator));
				item.transform.localPosition = new Vector3(0, itemY[i], 0);
				item.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
				// Adding ValueFrame first makes it child 0 and its Value child 0 of that, which is
				// the GetChild(0).GetChild(0) path; the Label then becomes child 1.
				GameObject valueFrame = Ui("ValueFrame", item.transform, typeof(Image));
				Label("Value", valueFrame.transform, 0, 0, "");
				Text label = Label("Label", item.transform, -400, 0, plainLabels[i]);
				if (labels[i] != null) label.gameObject.AddComponent<CustomTextTranslator>().LicalizedValueKey = labels[i];
				menuObjects[i] = item;
			}
			// the game mode's pictures, one a mode (only the chosen one shown)
			GameObject modeImages = Ui("ModeImages", menuObjects[0].transform);
			// Order of the mode pictures, the same as the modes named in the TDM warning and menu
			// texts.
			string[] modes = { "DeathMatch", "TeamDeathMatch", "CaptureTheFlag", "HeadHunter" };
			for (int i = 0; i < modes.Length; i++)
			{
				GameObject picture = Ui(modes[i], modeImages.transform, typeof(Image));
				// All four pictures share one spot 400 to the right; only DeathMatch (i == 0)
				// starts active.
				picture.transform.localPosition = new Vector3(400, 0, 0);
				picture.SetActive(i == 0);
			}
			GameObject begin = Ui("Begin", items.transform, typeof(Animator));
			begin.transform.localPosition = new Vector3(0, itemY[3], 0);
			begin.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
			GameObject beginButton = Label("BeginGameButton", begin.transform, 0, 0, "Begin").gameObject;
			// The Begin button stays hidden when the menu opens.
			beginButton.SetActive(false);
			menuObjects[3] = begin;
			// The loop starts at 1, so GameMode (index 0) keeps the only running Animator at the
			// start.
			for (int i = 1; i < menuObjects.Length; i++) menuObjects[i].GetComponent<Animator>().enabled = false;

			// child count - 4: the local-only hints (hidden online)
			GameObject localHints = Ui("LocalHints", menu.transform);
			Label("ChangeHint", localHints.transform, 0, -360, "Move: change");

			// With Title, Items and LocalHints before it, this is child 3 of six, which is
			// childCount - 3; TDMWarning is childCount - 2 and Buttons last, so any child added in
			// between shifts these counts.
			GameObject selection = Ui("ItemsBcImage", menu.transform, typeof(Image), typeof(Animator));
			// Begin's own highlight is a child of the selection image and starts disabled, while
			// the whole selection starts hidden.
			GameObject beginSelection = Ui("BeginBcImage", selection.transform, typeof(Image));
			beginSelection.GetComponent<Image>().enabled = false;
			selection.SetActive(false);

			GameObject tdmWarning = Label("TDMWarning", menu.transform, 0, -40, "Team Deathmatch needs three or more players").gameObject;
			tdmWarning.SetActive(false);

			// last child: the buttons row; its child 1 is the online "continue" button
			GameObject buttons = Ui("Buttons", menu.transform);
			// Child 0 of the buttons row, translated by MainMenu.Back.
			Label("BackButton", buttons.transform, -600, -460, "Back").gameObject.AddComponent<CustomTextTranslator>().LicalizedValueKey = "MainMenu.Back";
			// Child 1, hidden at the start.
			Label("OnlineContinueButton", buttons.transform, 600, -460, "Continue").gameObject.SetActive(false);

			ChooseGameMode mode = root.GetComponent<ChooseGameMode>();
			mode.MenuParentTransform = items.transform;
			mode.ItemsBcImageObject = selection;
			// These three get four empty slots each, the count set in EachMenuItemsContentCount;
			// no texts are put in them here.
			mode.GameModeVariants = new string[4];
			mode.GameWinVariants = new string[4];
			mode.HeadHunterGameWinVariants = new string[4];
			// Parallel to LevelTimeArr: "3 Minutes" goes with 180, "5 Minutes" with 300, index 2
			// with -1 and "10 Minutes" with 600.
			mode.TimeVariants = new[] { "3 Minutes", "5 Minutes", "", "10 Minutes" };
			// Parallel to CaptureTheFlagTimesArr in seconds, e.g. "1:30" goes with 90.
			mode.CapturetheFlagGameWinVariants = new[] { "0:30", "1:00", "1:30", "2:00" };
			// the values in the order of the localized texts (10, 20, 30, 5 wins; 20, 30, 5, 10 kills)
			mode.TotalWinsCountArr = new[] { 10, 20, 30, 5 };
			mode.TotalKillsCountArr = new[] { 20, 30, 5, 10 };
			// -1: no time limit
			mode.LevelTimeArr = new[] { 180f, 300f, -1f, 600f };
			mode.CaptureTheFlagTimesArr = new[] { 30, 60, 90, 120 };
			mode.MenuObjects = menuObjects;
			mode.TDMWarningObject = tdmWarning;
			mode.BeginGameButton = beginButton;
			mode.MenuEnterSwoosh = Sound("whoosh_in", 0.5f);
			mode.MenuOutWhoosh = Sound("whoosh_out", 0.5f);
			mode.MenuChooseClickSound = Sound("menu_click", 0.2f);
			mode.StartGameSound = Sound("start_game", 1f);
			mode.FightSound = Sound("fight", 1.5f);
			// One point a menu item from itemY, so index 3 puts the selection image at (0, -240)
			// over Begin.
			mode.BcChooseImageCoords = new[] { new Vector2(0, itemY[0]), new Vector2(0, itemY[1]), new Vector2(0, itemY[2]), new Vector2(0, itemY[3]) };
			// Matches the length of every variants array set above.
			mode.EachMenuItemsContentCount = 4;
			mode.SoundVolumeLimit = new Vector2(0f, 1f);
			return root;
		}

		// ---------------------------------------------------------------- team choice (team deathmatch)

		static GameObject LobbyChooseTeam()
		{
			// The team canvas also carries a NetworkView and two AudioSources.
			GameObject root = Canvas("ChooseTeamCanvas", false, typeof(ChooseTeam), typeof(AudioSource), typeof(AudioSource), typeof(NetworkView));

			// child 0: the animated panel, the first Animator under the canvas (AnimIn/AnimOut trigger it); its clips end
			// with ChooseTeamAnimationActionCallback(0) when in and (1) when out
			GameObject panel = Ui("ChooseTeamPanel", root.transform, typeof(Animator), typeof(ChooseTeamAnimCallback));
			Animator animator = panel.GetComponent<Animator>();
			animator.OnTrigger("menu_in", LobbyMenuAnim, "ChooseTeamAnimationActionCallback", 0);
			animator.OnTrigger("menu_out", LobbyMenuAnim, "ChooseTeamAnimationActionCallback", 1);

			Label("Title", panel.transform, 0, 420, "Choose your team");
			// The two team frames sit 445 to either side; TDMMainFrames gets them as index 0 Alpha
			// and 1 Bravo.
			GameObject alpha = Label("AlphaFrame", panel.transform, -445, 300, "Team Alpha").gameObject;
			GameObject bravo = Label("BravoFrame", panel.transform, 445, 300, "Team Bravo").gameObject;
			// Empty container for the team boxes, handed to ChooseBoxesSet; none is parented under
			// it here.
			GameObject boxes = Ui("ChooseBoxes", panel.transform);
			GameObject pressStart = Label("PressStart", panel.transform, 0, -460, "Press Start to fight").gameObject;
			pressStart.SetActive(false);

			// last child: the level-closing curtain (the online start closes it)
			LevelCurtain(root.transform);

			// Four box prefabs, one per player index.
			GameObject[] playerBoxes = new GameObject[4];
			for (int i = 0; i < 4; i++)
			{
				playerBoxes[i] = LobbyTeamBoxPrefab(i);
			}

			ChooseTeam team = root.GetComponent<ChooseTeam>();
			team.ChooseBoxesSet = boxes;
			team.PlayerBoxes = playerBoxes;
			team.PressStartGameObject = pressStart;
			team.TDMMainFrames = new[] { alpha.transform, bravo.transform };
			team.MenuChooseClickSound = Sound("menu_click", 0.2f);
			team.StartGameSound = Sound("start_game", 1f);
			team.WhooshInSound = Sound("whoosh_in", 0.5f);
			// This field is spelled with a lowercase first letter, unlike the others.
			team.whooshOutSound = Sound("whoosh_out", 0.5f);
			team.SoundVolumeLimit = new Vector2(0f, 1f);
			return root;
		}

		/// <summary>A player's team box (one a controller): child 0's child 0 holds the vikings' pictures named as the vikings
		/// (child i is viking i), children 1 and 2 the Alpha and Bravo marks, then the player's label (its first Text).</summary>
		static GameObject LobbyTeamBoxPrefab(int index)
		{
			// Named TeamChooseBox_1 to TeamChooseBox_4.
			GameObject box = Ui("TeamChooseBox_" + (index + 1), null, typeof(Image), typeof(BoxChoose), typeof(NetworkView));
			GameObject portrait = Ui("Portrait", box.transform);
			GameObject vikings = Ui("Vikings", portrait.transform);
			// One hidden picture a viking, named from LobbyVikings, e.g. "Gunar" at child 0.
			for (int i = 0; i < 4; i++)
			{
				Ui(LobbyVikings[i], vikings.transform, typeof(Image)).SetActive(false);
			}
			// Alpha and Bravo marks sit 120 to the left and right as children 1 and 2.
			Ui("AlphaMark", box.transform, typeof(Image)).transform.localPosition = new Vector3(-120, 0, 0);
			Ui("BravoMark", box.transform, typeof(Image)).transform.localPosition = new Vector3(120, 0, 0);
			// The label reads "Player - 1" for index 0 and is coloured by the player's number.
			Label("PlayerLabel", box.transform, 0, -60, "Player - " + (index + 1)).color = LobbyVikingColors[index];
			return Engine.Prefab(box);
		}

		// ---------------------------------------------------------------- battle variants

		static GameObject LobbyBattleVariants()
		{
			// Here the Animator is on the canvas root itself, and only its menu_out end is
			// reported.
			GameObject root = Canvas("BattleVariantsCanvas", false, typeof(Animator), typeof(BattleVariantsCanvas), typeof(AudioSource), typeof(AudioSource));
			Animator animator = root.GetComponent<Animator>();
			animator.OnTrigger("menu_out", LobbyMenuAnim, "MenuAnimationDone");

			Label("Title", root.transform, 0, 420, "Battle Options");
			GameObject itemsParent = Ui("Items", root.transform);
			// Five items in this order: weapons, bonuses, life, speed, first pick-up, matching the
			// pairs of string and value arrays set below; the item count follows titles.Length.
			string[] titles = { "Weapons in game", "Bonuses", "Characters' life", "Game speed", "First weapon pick-up" };
			GameObject[] items = new GameObject[titles.Length];
			for (int i = 0; i < titles.Length; i++)
			{
				// children: childCount-3 the title, 1 (childCount-2) the value, childCount-1 the selection mark
				GameObject item = Ui("Item_" + i, itemsParent.transform, typeof(HorizontalItemChoose));
				// Rows 120 apart from the top: y is 240, 120, 0, -120, -240.
				item.transform.localPosition = new Vector3(0, 240 - 120 * i, 0);
				Label("Title", item.transform, -300, 0, titles[i]);
				Label("Value", item.transform, 300, 0, "");
				Ui("Selection", item.transform, typeof(Image)).SetActive(false);
				items[i] = item;
			}
			// The Applied text starts hidden, above the hints.
			GameObject applied = Label("Applied", root.transform, 0, -360, "Applied").gameObject;
			applied.SetActive(false);
			// The three hints share a row at y -460, at x -500, 0 and 500.
			GameObject hints = Ui("Hints", root.transform);
			Label("ApplyHint", hints.transform, -500, -460, "Jump: apply");
			Label("RandomHint", hints.transform, 0, -460, "Fire: random");
			Label("ResetHint", hints.transform, 500, -460, "Drop: defaults");

			BattleVariantsCanvas variants = root.GetComponent<BattleVariantsCanvas>();
			variants.MenuItems = items;
			variants.MenuStandartChooseSound = Sound("menu_choose", 0.2f);
			variants.MenuClickPlaySound = Sound("menu_click", 0.2f);
			// Ten slots, one for each entry of the values below.
			variants.WeaponsInGameChooseStrings = new string[10];
			// all weapons, then one weapon (Item.ItemType: pistol .. flamethrower), then none
			variants.WeaponsInGameChooseValues = new[] { -1, 0, 1, 2, 3, 4, 5, 6, 7, -2 };
			variants.BonusesInGameChooseStrings = new string[2];
			// Two entries: bonuses on, then off.
			variants.BonusesInGameChooseValues = new[] { true, false };
			// life above 100 is armour
			variants.CharactersLifeChooseStrings = new[] { "100%", "50%", "150%", "200%" };
			// Parallel to the strings: "150%" gives 150.
			variants.CharactersLifeChooseValues = new[] { 100f, 50f, 150f, 200f };
			variants.GameSpeedChooseStrings = new[] { "100%", "75%", "125%", "150%" };
			// Parallel to the strings: "125%" is the multiplier 1.25.
			variants.GameSpeedChooseValues = new[] { 1f, 0.75f, 1.25f, 1.5f };
			// manual, auto
			variants.FirstWeaponPickChooseStrings = new string[2];
			variants.FirstWeaponPickChooseValues = new[] { false, true };
			variants.SoundVolumeLimit = new Vector2(0f, 1f);
			variants.AppliedGameObject = applied;
			variants.WhooshInAudioClip = Sound("whoosh_in", 0.5f);
			variants.WhooshOutAudioclip = Sound("whoosh_out", 0.5f);
			return root;
		}

		// ---------------------------------------------------------------- online: game mode, create match, join match

		static GameObject LobbyOnlineGameMode()
		{
			GameObject root = Canvas("OnlineGameModeCanvas", false, typeof(Animator), typeof(OnlineGameModeMenu), typeof(AudioSource));
			Animator animator = root.GetComponent<Animator>();
			// Only the out animation reports its end.
			animator.OnTrigger("menu_out", LobbyMenuAnim, "OnlineMenuOutAnimCallBack");

			Label("Title", root.transform, 0, 420, "Online");
			// The items are 120 apart; MenuItems takes them as index 0 create and 1 join.
			GameObject create = Label("CreateMatch", root.transform, 0, 60, "Create Match").gameObject;
			GameObject join = Label("JoinMatch", root.transform, 0, -60, "Join Match").gameObject;
			GameObject selector = Ui("Selector", root.transform, typeof(Image));

			OnlineGameModeMenu menu = root.GetComponent<OnlineGameModeMenu>();
			menu.MenuItems = new[] { create, join };
			// The selector's Image goes in MenuItemSelectObject.
			menu.MenuItemSelectObject = selector.GetComponent<Image>();
			menu.MenuStandartChooseSound = Sound("menu_choose", 0.2f);
			menu.MenuClickPlaySound = Sound("menu_click", 0.2f);
			menu.SoundVolumeLimit = new Vector2(0f, 1f);
			return root;
		}

		static GameObject LobbyCreateMatch()
		{
			GameObject root = Canvas("CreateMatchCanvas", false, typeof(Animator), typeof(CreateMatchCanvas), typeof(AudioSource));
			Animator animator = root.GetComponent<Animator>();
			// Both the in and out clips report their ends after LobbyMenuAnim seconds.
			animator.OnTrigger("menu_in", LobbyMenuAnim, "CreateMatchMenuAnimInDone");
			animator.OnTrigger("menu_out", LobbyMenuAnim, "CreateMatchMenuAnimOutDone");

			// child 0: the panel; its children from 3 on are the hints hidden while the server runs
			GameObject panel = Ui("Panel", root.transform);
			Label("Title", panel.transform, 0, 420, "Create Match");
			GameObject items = Ui("Items", panel.transform);
			// the items: 0 server name, 1 players count, 2 password, last the begin item
			GameObject serverName = LobbyInputItem("ServerName", items.transform, 200, "Online.ServerName", "Server Name", "WinKings");
			// The players count is not an input: an empty value 300 to the right, hidden arrows,
			// and a translated label.
			GameObject players = Ui("PlayersCount", items.transform);
			players.transform.localPosition = new Vector3(0, 80, 0);
			Label("Value", players.transform, 300, 0, "");
			Ui("Arrows", players.transform, typeof(Image)).SetActive(false);
			Text playersLabel = Label("Label", players.transform, -300, 0, "Players");
			playersLabel.gameObject.AddComponent<CustomTextTranslator>().LicalizedValueKey = "Online.PlayersCount";
			// The password label keeps its plain text (no key) and starts empty.
			GameObject password = LobbyInputItem("Password", items.transform, -40, null, "Password", "");
			GameObject begin = Ui("Begin", items.transform);
			begin.transform.localPosition = new Vector3(0, -180, 0);
			GameObject beginText = Label("BeginText", begin.transform, 0, 0, "Create").gameObject;
			// The Create text gets a disabled Animator.
			beginText.AddComponent<Animator>().enabled = false;
			// Port is a child of the panel, not of Items, so it is not among the menu items.
			GameObject port = LobbyInputItem("Port", panel.transform, -300, null, "Port", "25000");

			Label("BackHint", panel.transform, -600, -460, "Back").gameObject.AddComponent<CustomTextTranslator>().LicalizedValueKey = "MainMenu.Back";
			// BeginButton and GameModeButton share one spot; BeginButton starts hidden, so only
			// the game mode hint shows at first.
			GameObject beginButton = Label("BeginButton", panel.transform, 600, -460, "Start: create the match").gameObject;
			beginButton.SetActive(false);
			GameObject battleOptionsButton = Label("GameModeButton", panel.transform, 600, -460, "Start: game mode").gameObject;

			// The status text is on the canvas root, not the panel, and starts with its Text
			// disabled while the object stays active.
			Text status = Label("StatusText", root.transform, 0, -380, "");
			status.enabled = false;

			CreateMatchCanvas create = root.GetComponent<CreateMatchCanvas>();
			// Menu items in order 0 server name, 1 players, 2 password, 3 begin.
			create.MenuItems = new[] { serverName, players, password, begin };
			create.MenuStandartChooseSound = Sound("menu_choose", 0.2f);
			create.MenuClickPlaySound = Sound("menu_click", 0.2f);
			create.SoundVolumeLimit = new Vector2(0f, 1f);
			SetField(create, "MenuCanvas", panel);
			SetField(create, "BeginButton", beginButton);
			SetField(create, "BattleOptionsButton", battleOptionsButton);
			SetField(create, "ServerNameInputField", serverName);
			SetField(create, "GameTypeInputField", serverName);
			SetField(create, "PortNumberInputField", port);
			SetField(create, "ServerPasswordInputField", password);
			// The choices for the players count: 2, 3 or 4.
			SetField(create, "PlayerCountIntValues", new[] { 2, 3, 4 });
			SetField(create, "CreateMatchStatusText", status);
			return root;
		}

		/// <summary>An input item: InputField and its highlighter (Animator bool anim_in); children: childCount-3 the
		/// warning (shown when left empty), childCount-2 the typed text, childCount-1 the label.</summary>
		static GameObject LobbyInputItem(string name, Transform parent, float y, string labelKey, string label, string text)
		{
			// The item carries its own Image, InputField, Animator and highlighter.
			GameObject item = Ui(name, parent, typeof(Image), typeof(InputField), typeof(Animator), typeof(EditBoxHighLighter));
			item.transform.localPosition = new Vector3(0, y, 0);
			// The InputField and the Text label below both start with the same text.
			item.GetComponent<InputField>().text = text;
			// The three children are added in the order Warning, Text, Label, which gives the
			// childCount-based indices in the summary.
			Label("Warning", item.transform, 300, -40, "Please fill in").gameObject.SetActive(false);
			Label("Text", item.transform, 300, 0, text);
			Text labelText = Label("Label", item.transform, -300, 0, label);
			if (labelKey != null) labelText.gameObject.AddComponent<CustomTextTranslator>().LicalizedValueKey = labelKey;
			return item;
		}

		static GameObject LobbyJoinMatch()
		{
			GameObject root = Canvas("JoinMatchCanvas", false, typeof(Animator), typeof(JoinMatchCanvas), typeof(AudioSource));
			Animator animator = root.GetComponent<Animator>();
			animator.OnTrigger("menu_in", LobbyMenuAnim, "MenuInOutAnimDone");
			// Leaving is reported to JoinGameCanvasGoToMenu, entering to MenuInOutAnimDone.
			animator.OnTrigger("menu_out", LobbyMenuAnim, "JoinGameCanvasGoToMenu");

			GameObject panel = Ui("Panel", root.transform);
			GameObject title = Label("Title", panel.transform, 0, 420, "Join Match").gameObject;
			// The warning label shares the title's spot and starts empty.
			Text warning = Label("JoinWarningLabel", panel.transform, 0, 420, "");

			GameObject browser = Ui("ServerBrowser", panel.transform);
			GameObject viewport = Ui("Viewport", browser.transform);
			GameObject content = Ui("Content", viewport.transform);
			RectTransform contentRect = content.GetComponent<RectTransform>();
			// The content is 1400 wide, 100 wider than a server cell.
			contentRect.sizeDelta = new Vector2(1400, 720);
			contentRect.anchoredPosition = new Vector2(0, 0);
			GameObject scrollbar = Ui("Scrollbar", browser.transform, typeof(Scrollbar));
			// The scrollbar starts at 1, the end of its 0..1 range.
			scrollbar.GetComponent<Scrollbar>().value = 1f;

			// Searching and no-match share the panel's centre and both start hidden.
			GameObject loading = Label("RefreshIndicator", panel.transform, 0, 0, "Searching...").gameObject;
			loading.SetActive(false);
			GameObject noMatch = Label("NoMatchFound", panel.transform, 0, 0, "No match found").gameObject;
			noMatch.SetActive(false);
			GameObject joinButton = Label("JoinButton", panel.transform, 600, -460, "Start: join").gameObject;
			joinButton.SetActive(false);
			// The disconnect control has a real Button, handed over as a Button; it starts hidden.
			GameObject disconnect = Ui("DisconnectButton", panel.transform, typeof(Image), typeof(Button));
			disconnect.SetActive(false);

			// the password pop-up: its last child is the password's InputField
			GameObject passwordPanel = Ui("PasswordPanel", panel.transform, typeof(Image));
			// Children: Label 0, WrongPassword 1, then the input as the last child.
			Label("Label", passwordPanel.transform, 0, 60, "Password");
			GameObject passwordWarning = Label("WrongPassword", passwordPanel.transform, 0, -60, "Wrong password").gameObject;
			passwordWarning.SetActive(false);
			Ui("PasswordInput", passwordPanel.transform, typeof(Image), typeof(InputField));
			passwordPanel.SetActive(false);

			GameObject hints = Ui("Hints", panel.transform);
			Label("RefreshHint", hints.transform, 0, -460, "Drop: refresh");
			Label("BackHint", hints.transform, -600, -460, "Back").gameObject.AddComponent<CustomTextTranslator>().LicalizedValueKey = "MainMenu.Back";

			JoinMatchCanvas join = root.GetComponent<JoinMatchCanvas>();
			// Server cells go under Content, the scrolled object.
			join.ScrollViewParent = content;
			join.ServerListPrefab = LobbyServerCellPrefab();
			join.SoundVolumeLimit = new Vector2(0f, 1f);
			join.MenuStandartChooseSound = Sound("menu_choose", 0.2f);
			join.MenuClickPlaySound = Sound("menu_click", 0.2f);
			SetField(join, "MenuCanvas", panel);
			SetField(join, "JoinButton", joinButton);
			SetField(join, "DisconnectServerButton", disconnect.GetComponent<Button>());
			SetField(join, "JoinGameWarningLabel", warning);
			SetField(join, "RefreshPageLoadingIndicator", loading);
			SetField(join, "NoMatchFoundWarnObject", noMatch);
			SetField(join, "ServerBrowserScrollBar", scrollbar.GetComponent<Scrollbar>());
			SetField(join, "MenuTitleTextObject", title);
			SetField(join, "PasswordProtectPanel", passwordPanel);
			SetField(join, "PasswordPopupWarrningLabel", passwordWarning);
			return root;
		}

		/// <summary>A host's cell in the server list: 0 background (colour marks the selection), 1 name, 2 match type,
		/// 3 players, 4 the select button, 5 map, 6 ping (shown for a password-protected host), last the selection frame.</summary>
		static GameObject LobbyServerCellPrefab()
		{
			GameObject cell = Ui("ServerCell", null, typeof(ServerListScrollCellView));
			cell.GetComponent<RectTransform>().sizeDelta = new Vector2(1300, 160);
			// Background is child 0 with its colour set to a fixed grey.
			Ui("Background", cell.transform, typeof(Image)).GetComponent<Image>().color = new Color(163 / 255f, 163 / 255f, 163 / 255f);
			Label("ServerName", cell.transform, -400, 40, "Server Name");
			Label("MatchType", cell.transform, -400, -40, "Match Type");
			Label("Players", cell.transform, 200, 40, "Players");
			Ui("SelectButton", cell.transform, typeof(Image), typeof(Button));
			Label("Map", cell.transform, 200, -40, "Map");
			// Ping starts hidden, and the selection frame added next is the last child.
			Label("Ping", cell.transform, 550, 0, "Ping").gameObject.SetActive(false);
			Ui("Selected", cell.transform, typeof(Image)).SetActive(false);
			return Engine.Prefab(cell);
		}
	}
}
