// The MainMenu scene's menu part: the main menu canvas and its crown, the settings, about, difficulty, planet and level
// canvases, the warnings canvas, the scene's managers (music, achievements, input) and the decorations that move in the
// menu. Each object has the children in the index order its script walks, its serialized fields, and the animation
// events (the Animator's table) that its menu waits on, so that no navigation step stalls.
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		// clip lengths (seconds) of the menus' animations, where their end events fall
		const float MenusAnim = 0.5f, MenusCrownStart = 1f;
		// the campaign levels of each world, as the GameScene setups make them (LevelManager.Levels)
		const int MenusLevelsPerWorld = 3;
		const int MenusWorlds = 6;

		static readonly Color MenusSelectColor = new Color(205f / 255, 101f / 255, 1);

		static void MakeMenus(MenuScene s)
		{
			s.Music = MenusMusicManager();
			MenusSteamManager();
			s.RewiredInputManager = MenusRewiredInputManager();

			// the menus MainMenuManager.Start may open at once (the planet canvas, when the level select is asked for
			// on coming back from a level) come first, so that their Start has run by then
			s.Settings = MenusSettings();
			s.About = MenusAbout();
			s.ChooseDifficulty = MenusChooseDifficulty();
			s.ChoosePlanet = MenusChoosePlanet();
			s.ChooseLevel = MenusChooseLevel();
			s.Warnings = MenusWarnings();
			s.Crown = MenusCrown();
			s.MainMenu = MenusMainMenu();
			MenusDecorations();

			// the menus of this part pointing at one another
			Canvas mainMenuCanvas = s.MainMenu.GetComponent<Canvas>();
			Canvas planetCanvas = s.ChoosePlanet.GetComponent<Canvas>();

			MainMenuManager mainMenu = s.MainMenu.GetComponent<MainMenuManager>();
			mainMenu.CrownObject = s.Crown;
			mainMenu.SettingsMenuCanvas = s.Settings;
			mainMenu.AboutMenuCanvas = s.About;
			mainMenu.ChooseDifficultyCanvas = s.ChooseDifficulty.GetComponent<Canvas>();
			mainMenu.ChoosePlanetCanvasObj = planetCanvas;

			s.Crown.GetComponent<ShowMenu>().MainMenuCanvas = s.MainMenu;

			SettingsMenu settings = s.Settings.GetComponent<SettingsMenu>();
			settings.MainMenuCanvas = s.MainMenu;
			settings.CrownObject = s.Crown;

			AboutMenuCanvas about = s.About.GetComponent<AboutMenuCanvas>();
			about.MainMenuCanvas = s.MainMenu;
			about.CrownObject = s.Crown;

			ChooseDifficultyCanvas difficulty = s.ChooseDifficulty.GetComponent<ChooseDifficultyCanvas>();
			difficulty.MainMenuCanvas = mainMenuCanvas;
			difficulty.CrownObject = s.Crown;

			ChoosePlanetCanvas planet = s.ChoosePlanet.GetComponent<ChoosePlanetCanvas>();
			planet.MainMenuCanvas = mainMenuCanvas;
			planet.CrownObject = s.Crown;
			planet.ChooseLevelCanvas = s.ChooseLevel.GetComponent<Canvas>();

			s.ChooseLevel.GetComponent<ChooseLevelCanvas>().ChoosePlanetCanvas = planetCanvas;
		}

		/// <summary>The fields that point at the lobby canvases (made by MakeLobby).</summary>
		static void LinkMenus(MenuScene s)
		{
			Canvas chooseCharacters = s.ChooseCharacters.GetComponent<Canvas>();

			MainMenuManager mainMenu = s.MainMenu.GetComponent<MainMenuManager>();
			mainMenu.ChooseCharacterCanvas = chooseCharacters;
			SetField(mainMenu, "OnlineGameModeMenuCanvas", s.OnlineGameMode.GetComponent<Canvas>());

			s.ChooseDifficulty.GetComponent<ChooseDifficultyCanvas>().ChooseCharacterMenuCanvas = chooseCharacters;

			ChoosePlanetCanvas planet = s.ChoosePlanet.GetComponent<ChoosePlanetCanvas>();
			planet.BattleOptionsCanvas = s.BattleVariants.GetComponent<Canvas>();
			planet.ChooseGameModeCanvas = s.ChooseGameMode.GetComponent<Canvas>();
			planet.TeamDeathMatchCanvas = s.ChooseTeam.GetComponent<Canvas>();
			planet.ChoosePlayersCanvas = chooseCharacters;

			s.ChooseLevel.GetComponent<ChooseLevelCanvas>().ChooseCharacterCanvas = chooseCharacters;
		}

		/// <summary>A text whose key the CustomTextTranslator fills from the language file.</summary>
		static GameObject MenusTranslated(string name, Transform parent, float x, float y, string key)
		{
			GameObject go = Label(name, parent, x, y, "").gameObject;
			go.AddComponent<CustomTextTranslator>().LicalizedValueKey = key;
			return go;
		}

		// ---------------------------------------------------------------- managers

		/// <summary>Found by name (GameObject.Find("MusicManager")) and by tag (GapScene); kept across loads by its own
		/// Awake, which destroys a later copy. MusicClips: 0 the menu, 1-6 the worlds, then the boss.</summary>
		static GameObject MenusMusicManager()
		{
			GameObject music = Obj("MusicManager", null, typeof(MusicManager), typeof(AudioSource), typeof(AudioSource));
			music.tag = "musicmanager";
			MusicManager manager = music.GetComponent<MusicManager>();
			AudioClip[] clips = new AudioClip[MenusWorlds + 2];
			clips[0] = Sound("menu_music", 120f);
			for (int w = 1; w <= MenusWorlds; w++) clips[w] = Sound("world_" + w + "_music", 150f);
			clips[MenusWorlds + 1] = Sound("boss_music", 120f);
			manager.MusicClips = clips;
			manager.AmbientClips = new[] { Sound("ambient", 60f) };
			manager.MainMenuMusicVolumeLimiter = new Vector2(0f, 0.8f);
			manager.InGameMusicVolumeLimiter = new Vector2(0f, 0.6f);
			manager.World_5_MusicVolumeLimiter = new Vector2(0f, 0.7f);
			music.GetComponents<AudioSource>()[0].loop = true;
			return music;
		}

		/// <summary>Reads the achievement counters at Start; kept across loads by its own Awake.</summary>
		static void MenusSteamManager()
		{
			Obj("MySteamManager", null, typeof(MySteamManager)).GetComponent<MySteamManager>().DisableSteamPlatform = false;
		}

		/// <summary>Rewired's input manager: GameManager finds it by name and destroys it before going back to the menu.
		/// It is kept across loads and, as Rewired does, only the first one is kept.</summary>
		static GameObject MenusRewiredInputManager()
		{
			GameObject existing = GameObject.Find("RewiredInputManager");
			if (existing != null) return existing;
			GameObject input = Obj("RewiredInputManager", null);
			UnityEngine.Object.DontDestroyOnLoad(input);
			return input;
		}

		// ---------------------------------------------------------------- main menu and crown

		/// <summary>Canvas with MainMenuManager and two AudioSources (0 choose/click, 1 whoosh); child 0 the menu panel
		/// (Animator menu_in/menu_out, MainMenuAnimCallback) holding the five items and the selection image.</summary>
		static GameObject MenusMainMenu()
		{
			GameObject root = Canvas("MainMenuCanvas", true, typeof(MainMenuManager), typeof(AudioSource), typeof(AudioSource));

			GameObject panel = Ui("MainMenuPanel", root.transform, typeof(Animator), typeof(MainMenuAnimCallback));
			Animator animator = panel.GetComponent<Animator>();
			animator.OnTrigger("menu_in", 0f, "PlayMenuSound", 0);
			animator.OnTrigger("menu_out", 0f, "PlayMenuSound", 1);
			animator.StateOnTrigger("menu_out", "MainMenuOut");
			animator.StateOnTrigger("menu_in", "MainMenuIn");

			// texts filled every frame from the language file (MainMenu.Local ... MainMenu.Quit), and built with them, as
			// MainMenuManager.Start places the selection by the first one's width
			string[] names = { "Local", "Single", "Settings", "About", "Quit" };
			GameObject[] items = new GameObject[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				Text text = Label(names[i], panel.transform, 0, 160 - i * 80, SmartLocalization.LanguageManager.Instance.GetTextValue("MainMenu." + names[i]));
				text.fontSize = 48;
				items[i] = text.gameObject;
			}
			Image select = Ui("MenuItemSelect", panel.transform, typeof(Image)).GetComponent<Image>();

			MainMenuManager menu = root.GetComponent<MainMenuManager>();
			menu.MenuItems = items;
			menu.MenuItemSelectObject = select;
			menu.MenuStandartChooseSound = Sound("menu_choose", 0.2f);
			menu.MenuClickPlaySound = Sound("menu_click", 0.3f);
			menu.WhooshInAudioClip = Sound("whoosh_in", 0.5f);
			menu.WhooshOutAudioClip = Sound("whoosh_out", 0.5f);
			menu.SoundVolumeLimit = new Vector2(0f, 1f);
			return root;
		}

		/// <summary>The crown over the menu (switched on by MainMenuManager.Start): its animations' end events call
		/// ShowMenu, which shows the menu (crown_start) or passes the end on to MainMenuManager (crown_in, crown_out).</summary>
		static GameObject MenusCrown()
		{
			GameObject crown = Ui("CrownObject", null, typeof(Image), typeof(Animator), typeof(ShowMenu));
			crown.transform.localPosition = new Vector3(0, 380, 0);
			Animator animator = crown.GetComponent<Animator>();
			animator.OnTrigger("crown_start", MenusCrownStart, "CrownStartCallback");
			animator.OnTrigger("crown_in", MenusAnim, "CrownInCallback");
			animator.OnTrigger("crown_out", MenusAnim, "CrownOutCallback");
			animator.StateOnTrigger("crown_out", "MenuCrown_Out");
			animator.StateOnTrigger("crown_in", "MenuCrown_In");
			animator.StateOnTrigger("crown_start", "MenuCrown_Start");
			crown.SetActive(false);
			return crown;
		}

		// ---------------------------------------------------------------- settings and about

		/// <summary>Canvas with Animator (settings_menu_in/out), SettingsMenu and two AudioSources; MenuItems 0 music,
		/// 1 sound, each with child 0 its title and child 1 its value.</summary>
		static GameObject MenusSettings()
		{
			GameObject root = Canvas("SettingsMenuCanvas", false, typeof(Animator), typeof(SettingsMenu), typeof(AudioSource), typeof(AudioSource));
			Animator animator = root.GetComponent<Animator>();
			animator.OnTrigger("settings_menu_in", MenusAnim, "SettingsMenuInAnimDone");
			animator.OnTrigger("settings_menu_out", MenusAnim, "SettingsMenuOutAnimDone");

			GameObject panel = Ui("SettingsPanel", root.transform);
			string[] names = { "MusicVolume", "SoundVolume" };
			GameObject[] items = new GameObject[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				items[i] = Ui(names[i], panel.transform);
				items[i].transform.localPosition = new Vector3(0, 80 - i * 160, 0);
				Label("Title", items[i].transform, -200, 0, "");
				Label("Value", items[i].transform, 200, 0, "");
			}
			MenusTranslated("BackHint", panel.transform, 0, -400, "MainMenu.Back");

			SettingsMenu settings = root.GetComponent<SettingsMenu>();
			settings.MenuItems = items;
			settings.MenuStandartChooseSound = Sound("menu_choose", 0.2f);
			settings.MenuClickPlaySound = Sound("menu_click", 0.3f);
			settings.WhooshInSound = Sound("whoosh_in", 0.5f);
			settings.WhooshOutSound = Sound("whoosh_out", 0.5f);
			settings.SoundVolumeLimit = new Vector2(0f, 1f);
			settings.VolumeStep = 0.1f;
			return root;
		}

		/// <summary>Canvas with AboutMenuCanvas and an AudioSource; child 0 the about panel (Animator about_menu_in/out,
		/// AboutMenuAnimCallback) with the Back item, the scrolling credits (the five headings) and the logo below them:
		/// the READ_CREDITS achievement is set once the logo has scrolled above the middle (world y 0).</summary>
		static GameObject MenusAbout()
		{
			GameObject root = Canvas("AboutMenuCanvas", false, typeof(AboutMenuCanvas), typeof(AudioSource));

			GameObject panel = Ui("AboutPanel", root.transform, typeof(Animator), typeof(AboutMenuAnimCallback));
			Animator animator = panel.GetComponent<Animator>();
			animator.OnTrigger("about_menu_in", 0f, "PlayWhooshInSound");
			animator.OnTrigger("about_menu_out", 0f, "PlayWhooshOutSound");
			animator.OnTrigger("about_menu_out", MenusAnim, "AboutMenuAnimationDone");

			// MenuItems: 0 Back, 1-5 the credits' headings; each shows its text in its child 0
			GameObject[] items = new GameObject[6];
			items[0] = Ui("Back", panel.transform);
			items[0].transform.localPosition = new Vector3(-700, -450, 0);
			Label("Text", items[0].transform, 0, 0, "");

			GameObject credits = Ui("CreditsPanel", panel.transform);
			credits.transform.localPosition = new Vector3(0, -300, 0);
			string[] headings = { "Programming", "Art", "Sound", "Music", "SpecialThanks" };
			for (int i = 0; i < headings.Length; i++)
			{
				items[i + 1] = Ui(headings[i], credits.transform);
				items[i + 1].transform.localPosition = new Vector3(0, -i * 150, 0);
				Label("Text", items[i + 1].transform, 0, 0, "");
			}

			GameObject logo = Ui("TelrolinLogo", panel.transform, typeof(Image));
			logo.transform.localPosition = new Vector3(0, -1200, 0);

			AboutMenuCanvas about = root.GetComponent<AboutMenuCanvas>();
			about.MenuItems = items;
			about.CreditsPanel = credits;
			about.TelrolinLogo = logo;
			about.CreditsmoveSpeed = 120f;
			about.SoundVolumeLimit = new Vector2(0f, 1f);
			about.ClickSound = Sound("menu_click", 0.3f);
			about.WhooshInSound = Sound("whoosh_in", 0.5f);
			about.WhooshOutSound = Sound("whoosh_out", 0.5f);
			return root;
		}

		// ---------------------------------------------------------------- campaign: difficulty, planet, level

		/// <summary>Canvas with ChooseDifficultyCanvas and two AudioSources (0 choose/click, 1 whoosh); child 0 the panel
		/// (its first Animator: menuIn/menuOut, whose end events call AboutMenuAnimCallback.ChooseDifficultyAnimationCallback
		/// with 0 and 1) holding the four difficulties, GameManager.GameDifficulty's order.</summary>
		static GameObject MenusChooseDifficulty()
		{
			GameObject root = Canvas("ChooseDifficultyCanvas", false, typeof(ChooseDifficultyCanvas), typeof(AudioSource), typeof(AudioSource));

			GameObject panel = Ui("DifficultyPanel", root.transform, typeof(Animator), typeof(AboutMenuAnimCallback));
			Animator animator = panel.GetComponent<Animator>();
			animator.OnTrigger("menuIn", MenusAnim, "ChooseDifficultyAnimationCallback", 0);
			animator.OnTrigger("menuOut", MenusAnim, "ChooseDifficultyAnimationCallback", 1);

			string[] keys = { "Difficulty.Easy", "Difficulty.Normal", "Difficulty.Hard", "Difficulty.Viking" };
			GameObject[] items = new GameObject[keys.Length];
			for (int i = 0; i < keys.Length; i++)
			{
				items[i] = MenusTranslated(keys[i].Substring("Difficulty.".Length), panel.transform, 0, 120 - i * 80, keys[i]);
			}
			MenusTranslated("BackHint", panel.transform, -700, -450, "MainMenu.Back");

			ChooseDifficultyCanvas difficulty = root.GetComponent<ChooseDifficultyCanvas>();
			difficulty.MenuItems = items;
			difficulty.MenuStandartChooseSound = Sound("menu_choose", 0.2f);
			difficulty.MenuClickPlaySound = Sound("menu_click", 0.3f);
			difficulty.WhooshInSound = Sound("whoosh_in", 0.5f);
			difficulty.WhooshOutSound = Sound("whoosh_out", 0.5f);
			difficulty.SoundVolumeLimit = new Vector2(0f, 1f);
			return root;
		}

		/// <summary>Canvas with Animator (chooseplanetin/out: MenuStartAnimationDone, MenuEndAnimationHasDone),
		/// ChoosePlanetCanvas and two AudioSources (0 choose/move, 1 whoosh). Child 0 the panel: child 0 the hints (the
		/// last four: online hint, then back, choose and battle-variants hints), child 1 the planets area (child 0 the
		/// PlanetsParenter with the six planets, 855 apart; its children 5 and 6, the random planet and its hint, only
		/// in versus). Last child: the level-closing curtain (OpenChooseCharacters).</summary>
		static GameObject MenusChoosePlanet()
		{
			GameObject root = Canvas("ChoosePlanetCanvas", false, typeof(Animator), typeof(ChoosePlanetCanvas), typeof(AudioSource), typeof(AudioSource));
			Animator animator = root.GetComponent<Animator>();
			animator.OnTrigger("chooseplanetin", MenusAnim, "MenuStartAnimationDone");
			animator.OnTrigger("chooseplanetout", 0f, "PlayWhooshOutSound");
			animator.OnTrigger("chooseplanetout", MenusAnim, "MenuEndAnimationHasDone");

			GameObject panel = Ui("ChoosePlanetPanel", root.transform);

			GameObject hints = Ui("Hints", panel.transform);
			Ui("Title", hints.transform, typeof(Image)).transform.localPosition = new Vector3(0, 470, 0);
			GameObject online = Ui("OnlineHint", hints.transform, typeof(Image));
			online.transform.localPosition = new Vector3(0, -450, 0);
			GameObject back = Ui("BackHint", hints.transform, typeof(Image));
			back.transform.localPosition = new Vector3(-700, -450, 0);
			MenusTranslated("Text", back.transform, 60, 0, "MainMenu.Back");
			Ui("ChooseHint", hints.transform, typeof(Image)).transform.localPosition = new Vector3(0, -450, 0);
			Ui("BattleVariantsHint", hints.transform, typeof(Image)).transform.localPosition = new Vector3(700, -450, 0);

			GameObject area = Ui("PlanetsArea", panel.transform);
			GameObject parenter = Ui("PlanetsParenter", area.transform);
			for (int i = 1; i <= 4; i++) Ui("Decoration_" + i, area.transform, typeof(Image));
			Ui("RandomPlanet", area.transform, typeof(Image)).transform.localPosition = new Vector3(-700, 300, 0);
			Ui("RandomPlanetHint", area.transform, typeof(Image)).transform.localPosition = new Vector3(-700, 200, 0);

			GameObject[] planets = new GameObject[MenusWorlds];
			Vector2[] zoomIn = new Vector2[MenusWorlds];
			for (int i = 0; i < MenusWorlds; i++)
			{
				planets[i] = MenusPlanet(i, parenter.transform);
				zoomIn[i] = new Vector2(0, 40);
			}

			LevelCurtain(root.transform);

			ChoosePlanetCanvas planet = root.GetComponent<ChoosePlanetCanvas>();
			planet.PlanetObjects = planets;
			planet.PlanetsParenter = parenter;
			planet.ScaleInVar = 1.4f;
			planet.ZoomInPositions = zoomIn;
			planet.WhooshInAudio = Sound("whoosh_in", 0.5f);
			planet.WhooshOutAudio = Sound("whoosh_out", 0.5f);
			planet.ClickAudio = Sound("menu_click", 0.3f);
			planet.ChooseSound = Sound("planet_choose", 0.5f);
			planet.PlanetMoveSounds = new[] { Sound("planet_move_left", 0.3f), Sound("planet_move_right", 0.3f) };
			planet.SoundVolumeLimit = new Vector2(0f, 1f);
			return root;
		}

		/// <summary>A planet: child 0 its body (Animator idle/active, switched off while locked) with its images, then
		/// the info (child 0 the caption with two translators: the planet's text and the locked text; child 1 the
		/// selection mark), then the locked title.</summary>
		static GameObject MenusPlanet(int index, Transform parenter)
		{
			GameObject planet = Ui("Planet_" + (index + 1), parenter);
			planet.transform.localPosition = new Vector3(index * 855, 0, 0);

			GameObject body = Ui("PlanetBody", planet.transform, typeof(Animator));

			Ui("Planet", body.transform, typeof(Image));
			GameObject glow = Ui("Glow", body.transform);
			Ui("Ring", glow.transform, typeof(Image));

			GameObject info = Ui("Info", body.transform);
			GameObject caption = Label("Caption", info.transform, 0, -300, "").gameObject;
			caption.AddComponent<CustomTextTranslator>().LicalizedValueKey = "ChoosePlanet.World" + (index + 1);
			CustomTextTranslator locked = caption.AddComponent<CustomTextTranslator>();
			locked.LicalizedValueKey = "ChoosePlanet.Locked";
			locked.enabled = false;
			Ui("Selection", info.transform, typeof(Image));

			Ui("LockedTitle", body.transform, typeof(Image)).transform.localPosition = new Vector3(0, -300, 0);
			return planet;
		}

		/// <summary>Canvas with ChooseLevelCanvas and two AudioSources (0 choose/move, 1 whoosh). Children 0-5 the
		/// worlds' level panels (switched on when shown; Animator menuIn/menuOut whose end events call
		/// ChooseLevelMenuAnimCallback.MenuanimCallback with 0 and 1): child 1 the arrows (left, right), child
		/// count-3 the levels, 1100 apart, each with its lock as last child. Last child: the level-closing curtain.</summary>
		static GameObject MenusChooseLevel()
		{
			GameObject root = Canvas("ChooseLevelCanvas", false, typeof(ChooseLevelCanvas), typeof(AudioSource), typeof(AudioSource));

			for (int w = 0; w < MenusWorlds; w++)
			{
				GameObject world = Ui("World_" + (w + 1), root.transform, typeof(Animator), typeof(ChooseLevelMenuAnimCallback));
				Animator animator = world.GetComponent<Animator>();
				animator.OnTrigger("menuIn", MenusAnim, "MenuanimCallback", 0);
				animator.OnTrigger("menuOut", MenusAnim, "MenuanimCallback", 1);

				Ui("Title", world.transform, typeof(Image)).transform.localPosition = new Vector3(0, 470, 0);

				GameObject arrows = Ui("Arrows", world.transform);
				Ui("ArrowLeft", arrows.transform, typeof(Image)).transform.localPosition = new Vector3(-600, 0, 0);
				Ui("ArrowRight", arrows.transform, typeof(Image)).transform.localPosition = new Vector3(600, 0, 0);
				arrows.SetActive(false);

				GameObject levels = Ui("Levels", world.transform);
				for (int l = 0; l < MenusLevelsPerWorld; l++)
				{
					GameObject level = Ui("Level_" + (l + 1), levels.transform);
					level.transform.localPosition = new Vector3(l * 1100, 0, 0);
					Ui("LevelImage", level.transform, typeof(Image));
					Label("Number", level.transform, 0, -250, (l + 1).ToString());
					Ui("Lock", level.transform, typeof(Image));
				}

				GameObject back = Ui("BackHint", world.transform, typeof(Image));
				back.transform.localPosition = new Vector3(-700, -450, 0);
				MenusTranslated("Text", back.transform, 60, 0, "MainMenu.Back");
				Ui("ChooseHint", world.transform, typeof(Image)).transform.localPosition = new Vector3(700, -450, 0);

				world.SetActive(false);
			}

			LevelCurtain(root.transform);

			ChooseLevelCanvas chooseLevel = root.GetComponent<ChooseLevelCanvas>();
			chooseLevel.WhooshInAudio = Sound("whoosh_in", 0.5f);
			chooseLevel.WhooshOutAudio = Sound("whoosh_out", 0.5f);
			chooseLevel.PlanetMoveSounds = new[] { Sound("level_move_left", 0.3f), Sound("level_move_right", 0.3f) };
			chooseLevel.ClickAudio = Sound("menu_click", 0.3f);
			chooseLevel.ChooseAudio = Sound("level_choose", 0.5f);
			chooseLevel.SoundVolumeLimit = new Vector2(0f, 1f);
			return root;
		}

		// ---------------------------------------------------------------- warnings

		/// <summary>Found by name: child 0 the message box (ServerMsgBox, Animator msg_on/msg_off) shown when the
		/// player was disconnected from the server.</summary>
		static GameObject MenusWarnings()
		{
			GameObject root = Canvas("WarningsCanvas", true);
			GameObject box = Ui("ServerMsgBox", root.transform, typeof(Image), typeof(Animator), typeof(ServerMsgBox));
			Animator animator = box.GetComponent<Animator>();
			animator.state = "Hidden";
			animator.StateOnTrigger("msg_on", "Shown");
			animator.StateOnTrigger("msg_off", "Hidden");
			MenusTranslated("Text", box.transform, 0, 0, "Online.Disconnected");
			return root;
		}

		// ---------------------------------------------------------------- decorations

		/// <summary>The background's moving things: the menu clouds (canvas units, wrapped back to x 1700), the sky's
		/// clouds (world units, wrapped at x -45), the stars drifting round their places and the comet.</summary>
		static void MenusDecorations()
		{
			GameObject background = Canvas("BackgroundCanvas", true);
			GameObject menuClouds = Ui("MenuClouds", background.transform, typeof(MenuCloudMovement));
			for (int i = 0; i < 3; i++)
			{
				Ui("Cloud_" + (i + 1), menuClouds.transform, typeof(Image)).transform.localPosition = new Vector3(-800 + i * 900, 300 - i * 150, 0);
			}
			MenuCloudMovement menuCloudMovement = menuClouds.GetComponent<MenuCloudMovement>();
			menuCloudMovement.MovementSpeed = 40f;
			menuCloudMovement.DynamicSidePosition = 1700f;

			GameObject clouds = Obj("Clouds", null, typeof(CloudsMovement));
			for (int i = 0; i < 3; i++)
			{
				GameObject cloud = Obj("Cloud_" + (i + 1), clouds.transform, typeof(SpriteRenderer));
				cloud.transform.localPosition = new Vector3(-30 + i * 30, 6 - i * 2, 5);
				cloud.GetComponent<SpriteRenderer>().sprite = Art("menu_cloud_" + (i + 1));
			}
			clouds.GetComponent<CloudsMovement>().MovementSpeed = 1.5f;

			GameObject stars = Obj("Stars", null);
			Vector2[] places = { new Vector2(-15, 8), new Vector2(-6, 10), new Vector2(4, 9), new Vector2(12, 11), new Vector2(17, 6) };
			for (int i = 0; i < places.Length; i++)
			{
				GameObject star = Obj("Star_" + (i + 1), stars.transform, typeof(SpriteRenderer), typeof(MoveStar));
				star.transform.localPosition = new Vector3(places[i].x, places[i].y, 6);
				star.GetComponent<SpriteRenderer>().sprite = Art("menu_star");
			}

			GameObject comet = Obj("Comet", null, typeof(CometController));
			comet.transform.localPosition = new Vector3(0, 9, 6);
			comet.GetComponent<CometController>().RandomXRange = new Vector2(-15, 15);
			GameObject trail = Obj("CometTrail", comet.transform, typeof(SpriteRenderer), typeof(Animator));
			trail.GetComponent<SpriteRenderer>().sprite = Art("menu_comet");
		}
	}
}
