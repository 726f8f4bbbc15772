// The GameScene_N scene (world N, build index N + 1): the managers the GameManager finds by name (SpawnManager,
// LevelManager with the world's arena levels, EnemyManager), the HUD canvas with its live leaderboard, the level
// curtain, fight crown, tutorial and game-mode images, the pause and game-win canvases, the main camera, and the
// animation-event tables the match flow waits on. PrepareVersus sets what the menus would have set for a versus match.
using System;
using System.Collections.Generic;
using DigitalRuby.RainMaker;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>Stands for an animation event whose method is on another GameObject: the Animator's event table calls
	/// Raise on the animator's own GameObject, which sends Method to the scripts of Target.</summary>
	public class GameSceneAnimationEvent : MonoBehaviour
	{
		public GameObject Target;
		public string Method;

		void Raise()
		{
			Target.SendMessage(Method);
		}
	}

	public static partial class Scenes
	{
		// clip lengths (seconds) of the game scene's animations, as their animation events fall
		const float GameLevelCurtain = 1f, GameModesOut = 0.5f, GameKillCountAnim = 0.3f, GameBattutJump = 0.3f;
		static readonly float[] GameFightCount = { 0.2f, 1f, 1.8f, 2.6f };
		const float GameFightCountEnd = 3.2f;

		static readonly string[] GameVikings = { "Gunar", "Einar", "Alessa", "Olaf" };
		static readonly Color[] GameVikingColors =
		{
			new Color(0.91f, 0.30f, 0.24f), new Color(0.20f, 0.60f, 0.86f), new Color(0.80f, 0.40f, 1f), new Color(0.30f, 0.80f, 0.35f)
		};
		// the worlds that have rain (a RainScript2D in the scene)
		static readonly bool[] GameWorldHasRain = { false, false, false, false, true, false };

		static void MakeGameScene(GamePrefabs prefabs, int world)
		{
			GameGlobalManagers();

			GameObject camera = Obj("Main Camera", null, typeof(Camera), typeof(ScreenShake), typeof(NetworkView), typeof(AudioListener));
			camera.tag = "MainCamera";
			camera.transform.position = new Vector3(0, 0, -10);
			camera.GetComponent<Camera>().orthographicSize = 12f;
			Obj("ScreenAspectRatio", null);

			GameObject managers = Obj("Managers", null);
			GameObject gameManagerObject = Obj("GameManager", managers.transform, typeof(GameManager), typeof(NetworkView));
			Obj("SpawnManager", managers.transform, typeof(SpawnManager));

			GameObject levels = Obj("LevelManager", null, typeof(LevelManager));
			LevelManager levelManager = levels.GetComponent<LevelManager>();
			levelManager.Levels = GameLevels(prefabs, world);
			// the music clip of the world (MusicManager.MusicClips: 0 the menu, 1-6 the worlds, then the boss)
			levelManager.WorldNumber = world;

			GameObject enemies = Obj("EnemyManager", managers.transform, typeof(EnemyManager));
			EnemyManager enemyManager = enemies.GetComponent<EnemyManager>();
			enemyManager.EnemiesParent = Obj("EnemiesParent", enemies.transform).transform;
			// the campaign waves of each level (later issue): one holder a level, so that LevelWaves[level] is there
			enemyManager.LevelWaves = new Transform[levelManager.Levels.Length];
			for (int i = 0; i < levelManager.Levels.Length; i++)
			{
				enemyManager.LevelWaves[i] = Obj("Level_" + (i + 1) + "_Waves", enemies.transform).transform;
			}

			GameHud();
			GameObject gameUi = Canvas("GameCanvas", true);
			GameObject blackScreen = Ui("FirstBlackScreen", gameUi.transform, typeof(Image));
			blackScreen.GetComponent<Image>().color = new Color(0, 0, 0, 1);
			blackScreen.GetComponent<Image>().enabled = false;
			GameTutorialPanel(gameUi.transform);
			GameModesImages(gameUi.transform, gameManagerObject);
			GameFightCrown(gameUi.transform);
			GameLevelOpenning(gameUi.transform);

			GameObject pause = GamePauseCanvas();
			GameObject gameWin = GameWinCanvas();

			if (GameWorldHasRain[world - 1]) Obj("Rain", null, typeof(RainScript2D));

			GameManager gameManager = gameManagerObject.GetComponent<GameManager>();
			gameManager.FlagPrefab = prefabs.Flag;
			gameManager.CharacterPrefabs = prefabs.Vikings;
			gameManager.ActiveCharacters = new List<GameObject>();
			gameManager.AllCharactersInGame = new List<GameObject>();
			gameManager.PauseMenuObject = pause;
			gameManager.GameWinObject = gameWin;
			gameManager.MinZoomRange = 8f;
			gameManager.MaxZoomRange = 14f;
			gameManager.CameraFollowSpeed = 2f;
			gameManager.ZoomCameraLerpSpeed = 2f;
			gameManager.OnePlayerMaximumZoomRange = 10f;
			gameManager.gameDifficultyToTest = GameManager.GameDifficulty.Medium;
			// campaign difficulty: each value is a change in percent (launch interval shortened / enemies on screen added,
			// enemy life and speed added); the arrays add enemy life and launches for 2, 3 and 4 players
			gameManager.EasyModeLaunchCountPercentage = -20;
			gameManager.EasyModeEnemyLifePercentage = -20;
			gameManager.EasyModeEnemySpeedPercentage = -10;
			gameManager.EasyModeMultiplayerEnemyLifePercentage = new[] { 20, 40, 60 };
			gameManager.EasyModeMultiplayerEnemyLaunchCountPercentage = new[] { 10, 20, 30 };
			gameManager.MediumModeLaunchCountPercentage = 0;
			gameManager.MediumModeEnemyLifePercentage = 0;
			gameManager.MediumModeEnemySpeedPercentage = 0;
			gameManager.MediumModeMultiplayerEnemyLifePercentage = new[] { 25, 50, 75 };
			gameManager.MediumMultiplayerEnemyLaunchCountPercentage = new[] { 15, 30, 45 };
			gameManager.HardModeLaunchCountPercentage = 20;
			gameManager.HardModeEnemyLifePercentage = 30;
			gameManager.HardModeEnemySpeedPercentage = 10;
			gameManager.HardModeMultiplayerEnemyLifePercentage = new[] { 30, 60, 90 };
			gameManager.HardMultiplayerEnemyLaunchCountPercentage = new[] { 20, 40, 60 };
			gameManager.ExtremeModeLaunchCountPercentage = 40;
			gameManager.ExtremeModeEnemyLifePercentage = 60;
			gameManager.ExtremeModeEnemySpeedPercentage = 20;
			gameManager.ExtremeModeMultiplayerEnemyLifePercentage = new[] { 40, 80, 120 };
			gameManager.ExtremeMultiplayerEnemyLaunchCountPercentage = new[] { 25, 50, 75 };
		}

		/// <summary>What normally comes from the menu and is kept across loads (the music, the achievement counters, the
		/// battle options, the input manager): made as the menu makes it only when the scene is started directly.</summary>
		static void GameGlobalManagers()
		{
			if (GameObject.Find("MusicManager") == null) MenusMusicManager();
			if (UnityEngine.Object.FindObjectOfType<MySteamManager>() == null) MenusSteamManager();
			if (UnityEngine.Object.FindObjectOfType<BattleOptionsManager>() == null)
				Obj("BattleOptionsManager", null, typeof(BattleOptionsManager));
			MenusRewiredInputManager();
		}

		// ---------------------------------------------------------------- versus preparation (tests, --scene runs)

		/// <summary>Sets what the lobby, game-mode and planet menus set before a local versus match loads: the match
		/// type (0 DeathMatch, 1 Team DeathMatch, 2 Capture the flag, 3 HeadHunter) with the menu's first wins/kills and
		/// time choices, the first vikingCount vikings (Gunar, Einar, Alessa, Olaf) saved with the controller of player i,
		/// the joined players (teams Alpha, Bravo in turn for TDM) and the default battle options. Call it once the
		/// GameScene is built (Program.Start) and before its first frame.</summary>
		public static void PrepareVersus(int matchType, int vikingCount)
		{
			MatchSettingsManager.OnlinePlaying = false;
			MatchSettingsManager.IsCampaign = false;
			MatchSettingsManager.BossIsJustDead = false;
			MatchSettingsManager.TotalGameLooseCounter = 0;
			MatchSettingsManager.ResetTeamWinCounes();
			MatchSettingsManager.Matchtype = matchType;
			// ChooseGameMode.SaveGameState with its first choices: 10 wins (HeadHunter: 20 kills), 180 s (CTF: 30 s)
			MatchSettingsManager.KillsCount = matchType == 3 ? 20 : 10;
			MatchSettingsManager.TotalLevelTime = matchType == 2 ? 30f : 180f;
			if (Engine.CurrentScene != null && Engine.CurrentScene.StartsWith("GameScene_"))
				MatchSettingsManager.CurrentWorldNumber = int.Parse(Engine.CurrentScene.Substring("GameScene_".Length)) - 1;

			SharedMenuManager.Instance.IsInGame = true;
			SharedMenuManager.Instance.LoadLevelSelect = false;

			GlobalPlayersManager.Instance.Reset();
			foreach (string viking in GameVikings) PlayerPrefs.DeleteKey(viking);
			for (int i = 0; i < vikingCount; i++)
			{
				Rewired.Player player = Rewired.ReInput.players.GetPlayer(i);
				GlobalPlayer joined = new GlobalPlayer();
				joined.player = player;
				joined.playerId = i;
				joined.TeamIndex = i % 2 == 0 ? Globals.AlphaTeamIndex : Globals.BravoTeamIndex;
				GlobalPlayersManager.Instance.PlayerIds.Add(joined);
				PlayerPrefs.SetInt(GameVikings[i], i);
			}
			PlayerPrefs.SetInt(Globals.TotalInGamePlayersCountString, vikingCount);

			if (UnityEngine.Object.FindObjectOfType<BattleOptionsManager>() == null)
				Obj("BattleOptionsManager", null, typeof(BattleOptionsManager));
			BattleOptionsManager.instance.ResetBattleOptionsManager();
		}

		// ---------------------------------------------------------------- HUD

		/// <summary>The HUD canvas: child 0 the live leaderboard (child 0 its frame, then a slot a viking whose child 0
		/// is the viking's panel: head image and kill count text, shown once the viking plays), then the team boxes,
		/// the timer, the start and level-won texts, and the campaign win crown.</summary>
		static void GameHud()
		{
			GameObject hud = Canvas("HudCanvas", true, typeof(InGameHud), typeof(NetworkView));
			GameObject board = Ui("LiveLeaderboard", hud.transform, typeof(LiveLeaderboard));
			board.transform.localPosition = new Vector3(-860, 300, 0);
			Ui("Frame", board.transform, typeof(Image));

			Transform[] panels = new Transform[4];
			for (int i = 0; i < 4; i++)
			{
				GameObject slot = Ui("Slot_" + (i + 1), board.transform, typeof(Animator));
				slot.transform.localPosition = new Vector3(0, 150 - 100 * i, 0);
				Animator slotAnimator = slot.GetComponent<Animator>();
				slotAnimator.state = "Idle";
				slotAnimator.StateOnTrigger("joinready", "JoinReady");

				GameObject panel = Ui(GameVikings[i] + "Panel", slot.transform);
				GameObject head = Ui("Head", panel.transform, typeof(Image));
				head.SetActive(false);
				GameObject kills = Ui("KillCount", panel.transform, typeof(Text), typeof(Animator));
				kills.transform.localPosition = new Vector3(80, 0, 0);
				Text killText = kills.GetComponent<Text>();
				killText.text = "0";
				killText.color = GameVikingColors[i];
				Animator killAnimator = kills.GetComponent<Animator>();
				killAnimator.state = "Idle";
				killAnimator.StateOnTrigger("killcountanim", "KillCountAnim");
				killAnimator.StateOnTrigger("killcountanim", "Idle", GameKillCountAnim);
				kills.SetActive(false);
				panels[i] = panel.transform;
			}

			GameObject[] teamBoxes = new GameObject[2];
			string[] teams = { "Alpha", "Bravo" };
			for (int i = 0; i < 2; i++)
			{
				teamBoxes[i] = Ui(teams[i] + "TeamBox", hud.transform, typeof(Image));
				teamBoxes[i].transform.localPosition = new Vector3(-200 + 400 * i, 480, 0);
				Label("Wins", teamBoxes[i].transform, 0, 0, "0");
				Label("Team", teamBoxes[i].transform, 0, 40, teams[i]);
				teamBoxes[i].SetActive(false);
			}

			Text timer = Label("Timer", hud.transform, 0, 500, "");
			Text startText = Label("GameStartText", hud.transform, 0, 0, "");
			Text wonText = Label("LevelWonText", hud.transform, 0, 120, "");

			GameObject crown = Ui("CampaignWinCrown", hud.transform, typeof(Image), typeof(Animator), typeof(CampaignWinCrownAnimCallback), typeof(AudioSource), typeof(AudioSource));
			crown.GetComponents<AudioSource>()[0].clip = Sound("fight", 1f);
			crown.GetComponents<AudioSource>()[1].clip = Sound("crown_out", 0.5f);
			Animator crownAnimator = crown.GetComponent<Animator>();
			crownAnimator.state = "Hidden";
			crownAnimator.StateOnTrigger("menuIn", "CrownIn");
			crownAnimator.OnTrigger("menuIn", 0.1f, "PlayFightSound");
			crownAnimator.OnTrigger("menuIn", 2f, "CrownNeedOut");
			crownAnimator.StateOnTrigger("menuOut", "CrownOut");
			crownAnimator.OnTrigger("menuOut", 0.1f, "PlayFightCrownOutSound");
			crownAnimator.OnTrigger("menuOut", 0.6f, "LoadNextLevel");
			crownAnimator.StateOnTrigger("menuOut", "Hidden", 0.6f);
			crown.SetActive(false);

			InGameHud inGameHud = hud.GetComponent<InGameHud>();
			inGameHud.CharacterPanels = panels;
			inGameHud.TeamBoxes = teamBoxes;
			inGameHud.TimerText = timer;
			inGameHud.GameStartText = startText;
			inGameHud.LevelWonText = wonText;
			inGameHud.CampaignWinCrown = crown;
			inGameHud.LevelEndProcessTime = 5f;
		}

		/// <summary>The first tutorial (controls): shown until a player presses Jump (Fire on the keyboard).</summary>
		static void GameTutorialPanel(Transform parent)
		{
			GameObject panel = Ui("TutorialPanel", parent, typeof(Image), typeof(Animator), typeof(FirstTutorial));
			Label("Continue", panel.transform, 0, -420, "Press Jump (keyboard: Fire) to continue");
			Animator animator = panel.GetComponent<Animator>();
			animator.state = "Hidden";
			animator.StateOnTrigger("showtutorial", "TutorialIn");
			animator.StateOnTrigger("idle", "Idle");
		}

		/// <summary>The game modes' pictures, one child a GameModeType (inactive until its match); when the picture goes
		/// out, the clip's event removes the first black screen and the game gets ready (GameManager.RemoveFirstBlackScreen).</summary>
		static void GameModesImages(Transform parent, GameObject gameManager)
		{
			GameObject modes = Ui("GameModes", parent, typeof(Animator), typeof(GameSceneAnimationEvent));
			string[] names = { "DeathMatch", "TeamDeathMatch", "CaptureTheFlag", "HeadHunter" };
			foreach (string mode in names)
			{
				GameObject picture = Ui(mode, modes.transform, typeof(Image));
				picture.SetActive(false);
			}
			GameSceneAnimationEvent relay = modes.GetComponent<GameSceneAnimationEvent>();
			relay.Target = gameManager;
			relay.Method = "RemoveFirstBlackScreen";
			Animator animator = modes.GetComponent<Animator>();
			animator.state = "Hidden";
			animator.StateOnTrigger("showtutorial", "GameModeIn");
			animator.StateOnTrigger("tutorialout", "GameModeOut");
			animator.OnTrigger("tutorialout", GameModesOut, "Raise");
			animator.StateOnTrigger("tutorialout", "Hidden", GameModesOut);
		}

		/// <summary>The fight countdown: 3, 2, 1, fight (a sound each, the last with the crown's), then the game starts.</summary>
		static void GameFightCrown(Transform parent)
		{
			GameObject crown = Ui("Fight_Crown", parent, typeof(Image), typeof(Animator), typeof(FightCrown), typeof(AudioSource), typeof(AudioSource));
			crown.GetComponents<AudioSource>()[1].clip = Sound("fight_crown", 1f);
			FightCrown fight = crown.GetComponent<FightCrown>();
			fight.FightAnimAudioClips = new[] { Sound("count_3", 0.6f), Sound("count_2", 0.6f), Sound("count_1", 0.6f), Sound("count_fight", 0.8f) };
			fight.SoundLimitOf_321 = new Vector2(0f, 1f);
			fight.FightCrownSoundLimit = new Vector2(0f, 1f);
			Animator animator = crown.GetComponent<Animator>();
			animator.state = "Hidden";
			animator.StateOnTrigger("run_Fight_Crown", "FightCounting");
			foreach (float t in GameFightCount) animator.OnTrigger("run_Fight_Crown", t, "PlayCountingSound");
			animator.OnTrigger("run_Fight_Crown", GameFightCountEnd, "FightCountintIsEnded");
			animator.StateOnTrigger("run_Fight_Crown", "Hidden", GameFightCountEnd);
		}

		/// <summary>The level curtain (OpenLevelLoad): children 0 and 1 are its halves (moved by hand when the game quits);
		/// opening ends with LevelOpened, closing (state LoadLevelInAnim until it opens again) with LevelClosed.</summary>
		static void GameLevelOpenning(Transform parent)
		{
			GameObject level = Ui("LevelOpenning", parent, typeof(Animator), typeof(AudioSource), typeof(OpenLevelLoad));
			Ui("TopHalf", level.transform, typeof(Image)).transform.localPosition = new Vector3(0, 1080, 0);
			Ui("BottomHalf", level.transform, typeof(Image)).transform.localPosition = new Vector3(0, -1080, 0);
			level.GetComponent<AudioSource>().clip = Sound("level_close", 1f);
			level.GetComponent<OpenLevelLoad>().SoundVolumeLimit = new Vector2(0f, 1f);
			Animator animator = level.GetComponent<Animator>();
			animator.state = "LevelClosed";
			animator.StateOnTrigger("level_open_out", "LoadLevelOutAnim");
			animator.OnTrigger("level_open_out", GameLevelCurtain, "LevelOpened");
			animator.StateOnTrigger("level_open_in", "LoadLevelInAnim");
			animator.OnTrigger("level_open_in", 0.1f, "PlayCloseSound");
			animator.OnTrigger("level_open_in", GameLevelCurtain, "LevelClosed");
		}

		/// <summary>The pause menu (disabled canvas): resume, restart, main menu.</summary>
		static GameObject GamePauseCanvas()
		{
			GameObject root = Canvas("PauseCanvas", false, typeof(Pause), typeof(AudioSource));
			Ui("Background", root.transform, typeof(Image)).GetComponent<Image>().color = new Color(0, 0, 0, 0.6f);
			Label("Title", root.transform, 0, 250, "Pause");
			Pause pause = root.GetComponent<Pause>();
			pause.MenuItemSelectObject = Ui("Selector", root.transform, typeof(Image)).GetComponent<Image>();
			pause.MenuItems = GameMenuItems(root.transform, new[] { "Resume", "Restart", "Main Menu" });
			pause.MenuStandartChooseSound = Sound("menu_choose", 0.2f);
			pause.MenuClickPlaySound = Sound("menu_click", 0.3f);
			return root;
		}

		/// <summary>The end of a match (winner's name) or of a lost campaign level (disabled canvas): restart, main menu.</summary>
		static GameObject GameWinCanvas()
		{
			GameObject root = Canvas("GameWinCanvas", false, typeof(GameWin), typeof(AudioSource), typeof(NetworkView));
			Ui("Background", root.transform, typeof(Image)).GetComponent<Image>().color = new Color(0, 0, 0, 0.6f);
			GameObject won = Ui("MatchWon", root.transform, typeof(Image));
			Label("Title", won.transform, 0, 300, "Winner");
			Text winner = Label("WinnerName", won.transform, 0, 220, "");
			won.SetActive(false);
			GameObject over = Ui("CampaignGameOver", root.transform);
			Label("Title", over.transform, 0, 300, "Game Over");
			over.SetActive(false);
			GameWin gameWin = root.GetComponent<GameWin>();
			gameWin.MenuItemSelectObject = Ui("Selector", root.transform, typeof(Image)).GetComponent<Image>();
			gameWin.MenuItems = GameMenuItems(root.transform, new[] { "Restart", "Main Menu" });
			gameWin.MatchWonObject = won;
			gameWin.WinnerNameText = winner;
			gameWin.CampaignGameOverObject = over;
			gameWin.MenuStandartChooseSound = Sound("menu_choose", 0.2f);
			gameWin.MenuClickPlaySound = Sound("menu_click", 0.3f);
			return root;
		}

		static GameObject[] GameMenuItems(Transform parent, string[] texts)
		{
			GameObject[] items = new GameObject[texts.Length];
			for (int i = 0; i < texts.Length; i++)
			{
				items[i] = Label(texts[i].Replace(" ", ""), parent, 0, 100 - 100 * i, texts[i]).gameObject;
			}
			return items;
		}

		// ---------------------------------------------------------------- levels

		/// <summary>The arena levels of a world (versus plays them in turn), each a prefab with its ground, spawn points,
		/// "Flag", bonus spawns and the world's level features.</summary>
		static LevelManager.LevelSettings[] GameLevels(GamePrefabs prefabs, int world)
		{
			List<GameObject> levels = new List<GameObject>();
			switch (world)
			{
				case 1:
					levels.Add(GameArena(prefabs, world, 1, GameLayout.Floor, l =>
					{
						GamePortals(l, -18.5f, -8.5f, 18.5f, -8.5f);
						GameDiamond(l, -14f, 9f);
					}));
					levels.Add(GameArena(prefabs, world, 2, GameLayout.Pit, l => GameBattut(l, 0f, -11f, 8f)));
					break;
				case 2:
					levels.Add(GameArena(prefabs, world, 1, GameLayout.Floor, l =>
					{
						GameDarkBat(l, -14f, 5f);
						GameDarkBat(l, 14f, 5f);
						GameEye(l, -6f, 9f);
						GameEye(l, 6f, 9f);
					}));
					levels.Add(GameArena(prefabs, world, 2, GameLayout.Pit, l =>
					{
						GameFallZone(l);
						GameRockFall(l, -3f, 10f, 3f);
						GameRockFall(l, 3f, 10f, 4.5f);
					}));
					break;
				case 3:
					levels.Add(GameArena(prefabs, world, 1, GameLayout.Pit, l =>
					{
						GameLava(l);
						GameFallZone(l);
					}));
					levels.Add(GameArena(prefabs, world, 2, GameLayout.Floor, l =>
					{
						GameFade(l, "LavaGlow", 0f, -11f, 0.5f);
						GameDiamond(l, 14f, 9f);
					}));
					break;
				case 4:
					levels.Add(GameArena(prefabs, world, 1, GameLayout.Floor, l =>
					{
						PhysicsMaterial2D ice = new PhysicsMaterial2D();
						ice.name = "Ice";
						ice.friction = 0f;
						l.FindChild("Floor").GetComponent<BoxCollider2D>().sharedMaterial = ice;
						GameDiamond(l, -14f, 9f);
						GameDiamond(l, 14f, 9f);
						GameDiamond(l, 0f, 4f);
					}));
					levels.Add(GameArena(prefabs, world, 2, GameLayout.Wrap, l => GameDiamond(l, 0f, 5f)));
					break;
				case 5:
					levels.Add(GameArena(prefabs, world, 1, GameLayout.Floor, l =>
					{
						GameRunWorld(l, RunWorld.WorldActions.RotateWorld);
						l.FindChild("Background").gameObject.AddComponent<WorldCameraFix>();
					}));
					levels.Add(GameArena(prefabs, world, 2, GameLayout.Pit, l =>
					{
						GameFallZone(l);
						l.FindChild("Background").gameObject.AddComponent<WorldCameraFix>();
					}));
					break;
				default:
					levels.Add(GameArena(prefabs, world, 1, GameLayout.Wrap, l => GameRunWorld(l, RunWorld.WorldActions.MakeDark)));
					levels.Add(GameArena(prefabs, world, 2, GameLayout.Floor, l =>
					{
						GamePortals(l, -18.5f, -8.5f, 18.5f, 7.5f);
						GameDarkBat(l, 0f, 8f);
					}));
					break;
			}

			LevelManager.LevelSettings[] settings = new LevelManager.LevelSettings[levels.Count];
			for (int i = 0; i < levels.Count; i++)
			{
				settings[i] = new LevelManager.LevelSettings { LevelObject = levels[i] };
			}
			return settings;
		}

		enum GameLayout { Floor, Pit, Wrap }

		/// <summary>An arena (the camera sees x -21..21, y -12..12): Background (child 0), ground (tagged Ground, layer
		/// Ground) with platforms, CharacterSpawnPoints (four points apart), the Flag, the BonusSpawns, then the features.
		/// Floor: a full floor between two walls; Pit: the floor has a pit in its middle; Wrap: no walls, a pit, and the
		/// big portals around the screen wrap the vikings, bullets, items and flag to the other side.</summary>
		static GameObject GameArena(GamePrefabs prefabs, int world, int number, GameLayout layout, Action<Transform> features)
		{
			GameObject root = Obj("Level_" + world + "_" + number, null);
			Transform l = root.transform;
			GameObject background = Obj("Background", l, typeof(SpriteRenderer));
			background.transform.localPosition = new Vector3(0, 0, 10);
			background.GetComponent<SpriteRenderer>().sprite = Art("world_" + world + "_background");

			float halfWidth = layout == GameLayout.Wrap ? 26f : 20f;
			if (layout == GameLayout.Floor)
			{
				GameGround(l, "Floor", 0f, -10.5f, 40f, 1f);
			}
			else
			{
				float side = halfWidth - 4f;
				GameGround(l, "Floor", -(4f + side / 2f), -10.5f, side, 1f);
				GameGround(l, "FloorRight", 4f + side / 2f, -10.5f, side, 1f);
			}
			if (layout != GameLayout.Wrap)
			{
				GameGround(l, "LeftWall", -20.5f, 0f, 1f, 26f);
				GameGround(l, "RightWall", 20.5f, 0f, 1f, 26f);
			}
			float lowY = layout == GameLayout.Floor ? -4f : -3f;
			GameGround(l, "PlatformLeft", -11f, lowY, 8f, 1f);
			GameGround(l, "PlatformRight", 11f, lowY, 8f, 1f);
			if (layout == GameLayout.Floor)
			{
				GameGround(l, "PlatformMiddle", 0f, 2f, 10f, 1f);
			}
			else
			{
				// the column above the pit stays open (falling rocks, vikings dropping through)
				GameGround(l, "PlatformMiddleLeft", -7f, 2f, 6f, 1f);
				GameGround(l, "PlatformMiddleRight", 7f, 2f, 6f, 1f);
				GameGround(l, "PlatformTop", 0f, 7f, 4f, 1f);
			}
			GameGround(l, "PlatformTopLeft", -14f, 6.5f, 6f, 1f);
			GameGround(l, "PlatformTopRight", 14f, 6.5f, 6f, 1f);

			GameObject spawns = Obj("CharacterSpawnPoints", l);
			Vector2[] points = { new Vector2(-16f, -8.5f), new Vector2(16f, -8.5f), new Vector2(-11f, lowY + 1.5f), new Vector2(11f, lowY + 1.5f) };
			for (int i = 0; i < points.Length; i++)
			{
				Obj("SpawnPoint_" + (i + 1), spawns.transform).transform.localPosition = points[i];
			}

			GameSceneFlag(l, 0f, layout == GameLayout.Floor ? 3.5f : 8.5f);

			GameObject bonuses = Obj("BonusSpawns", l);
			Item.ItemType[] weapons = { Item.ItemType.Rifle, Item.ItemType.Shotgun, Item.ItemType.RocketLauncher, Item.ItemType.Sniper, Item.ItemType.MiniGun, Item.ItemType.FlameThrower };
			GameBonusSpawn(prefabs, bonuses.transform, "WeaponSpawnLeft", -14f, 7.5f, BonusSpawn.BonusType.WeaponStaticBonus, weapons[(world + number) % weapons.Length]);
			GameBonusSpawn(prefabs, bonuses.transform, "WeaponSpawnRight", 14f, 7.5f, BonusSpawn.BonusType.WeaponStaticBonus, weapons[(world + number + 2) % weapons.Length]);
			GameBonusSpawn(prefabs, bonuses.transform, "WeaponSpawnLow", -11f, lowY + 1f, BonusSpawn.BonusType.WeaponStaticBonus, Item.ItemType.Pistol);
			GameBonusSpawn(prefabs, bonuses.transform, "GrenadeSpawn", 11f, lowY + 1f, BonusSpawn.BonusType.WeaponStaticBonus, Item.ItemType.ThrowGrenade);
			Item.ItemType[] items = { Item.ItemType.Life, Item.ItemType.Armor, Item.ItemType.Jetpack, Item.ItemType.Freeze };
			float itemX = layout == GameLayout.Floor ? 3.5f : 7f;
			GameBonusSpawn(prefabs, bonuses.transform, "ItemSpawnLeft", -itemX, 3f, BonusSpawn.BonusType.ItemStaticBonus, items[(world + number) % items.Length]);
			GameBonusSpawn(prefabs, bonuses.transform, "ItemSpawnRight", itemX, 3f, BonusSpawn.BonusType.ItemStaticBonus, items[(world + number + 1) % items.Length]);

			if (layout == GameLayout.Wrap) GameBigPortals(l);
			features(l);
			return Engine.Prefab(root);
		}

		static GameObject GameGround(Transform parent, string name, float x, float y, float width, float height)
		{
			GameObject ground = Obj(name, parent, typeof(SpriteRenderer), typeof(BoxCollider2D));
			ground.tag = "Ground";
			ground.layer = LayerMask.NameToLayer("Ground");
			ground.transform.localPosition = new Vector3(x, y, 0);
			ground.GetComponent<SpriteRenderer>().sprite = Art("ground");
			ground.GetComponent<BoxCollider2D>().size = new Vector2(width, height);
			return ground;
		}

		static GameObject GameTrigger(Transform parent, string name, string tag, float x, float y, float width, float height)
		{
			GameObject trigger = Obj(name, parent, typeof(BoxCollider2D));
			trigger.tag = tag;
			trigger.transform.localPosition = new Vector3(x, y, 0);
			BoxCollider2D box = trigger.GetComponent<BoxCollider2D>();
			box.size = new Vector2(width, height);
			box.isTrigger = true;
			return trigger;
		}

		/// <summary>The level's flag (found by name "Flag", tagged flag): a vikings' CTF flag that falls and is picked up
		/// by touch; outside CTF the GameManager hides it.</summary>
		static void GameSceneFlag(Transform parent, float x, float y)
		{
			GameObject flag = Obj("Flag", parent, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(NetworkView), typeof(Flag));
			flag.tag = "flag";
			flag.transform.localPosition = new Vector3(x, y, 0);
			flag.GetComponent<SpriteRenderer>().sprite = Art("flag");
			flag.GetComponent<BoxCollider2D>().size = new Vector2(0.8f, 1.6f);
		}

		/// <summary>A bonus spawn: a weapon (WeaponItems in Item.ItemType order) or a bonus item (BonusItems: life,
		/// freeze, armor, jetpack) spawns on it, again some time after it is picked up.</summary>
		static void GameBonusSpawn(GamePrefabs prefabs, Transform parent, string name, float x, float y, BonusSpawn.BonusType type, Item.ItemType item)
		{
			GameObject go = Obj(name, parent, typeof(BonusSpawn));
			go.transform.localPosition = new Vector3(x, y, 0);
			BonusSpawn spawn = go.GetComponent<BonusSpawn>();
			spawn.CurrentBonusType = type;
			spawn.StaticBonusType = item;
			spawn.WeaponBonusObjects = prefabs.WeaponItems;
			spawn.ItemBonusObjects = prefabs.BonusItems;
			spawn.FirstSpawnTime = 0f;
			spawn.NextSpawnTime = type == BonusSpawn.BonusType.WeaponStaticBonus ? 5f : 10f;
		}

		// ---------------------------------------------------------------- level features

		/// <summary>A portal pair: each a trigger whose child 0 is its turning light; a viking or bullet entering one comes
		/// out beside the other.</summary>
		static void GamePortals(Transform parent, float x1, float y1, float x2, float y2)
		{
			GameObject a = GamePortal(parent, "Portal_1", x1, y1);
			GameObject b = GamePortal(parent, "Portal_2", x2, y2);
			a.GetComponent<Portal>().SecondPortal = b;
			b.GetComponent<Portal>().SecondPortal = a;
		}

		static GameObject GamePortal(Transform parent, string name, float x, float y)
		{
			GameObject portal = Obj(name, parent, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Portal));
			portal.transform.localPosition = new Vector3(x, y, 0);
			portal.GetComponent<SpriteRenderer>().sprite = Art("portal");
			BoxCollider2D box = portal.GetComponent<BoxCollider2D>();
			box.size = new Vector2(1f, 3f);
			box.isTrigger = true;
			portal.GetComponent<Portal>().LightRotateSpeed = 90f;
			Obj("Light", portal.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Art("portal_light");
			return portal;
		}

		/// <summary>The big portals around the screen (children 0 top, 1 bottom, 2 left, 3 right, named BigPortal_1..4,
		/// tagged bigportal): whatever crosses one comes out at the opposite one (the vikings, flag, items and bullets
		/// do it themselves by the portal's name; BigPortal is an out portal here).</summary>
		static void GameBigPortals(Transform parent)
		{
			GameObject frame = Obj("BigPortals", parent);
			GameObject[] portals =
			{
				GameTrigger(frame.transform, "BigPortal_1", "bigportal", 0f, 14f, 56f, 4f),
				GameTrigger(frame.transform, "BigPortal_2", "bigportal", 0f, -14f, 56f, 4f),
				GameTrigger(frame.transform, "BigPortal_3", "bigportal", -24f, 0f, 4f, 32f),
				GameTrigger(frame.transform, "BigPortal_4", "bigportal", 24f, 0f, 4f, 32f),
			};
			int[] opposite = { 1, 0, 3, 2 };
			for (int i = 0; i < 4; i++)
			{
				BigPortal big = portals[i].AddComponent<BigPortal>();
				big.OutPortal = true;
				big.SecondBigPortal = portals[opposite[i]];
			}
		}

		/// <summary>The trampoline (tagged batut, bouncy): a viking landing on it bounces.</summary>
		static void GameBattut(Transform parent, float x, float y, float width)
		{
			GameObject battut = Obj("Battut", parent, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Animator), typeof(BounceBattut));
			battut.tag = "batut";
			battut.transform.localPosition = new Vector3(x, y, 0);
			battut.GetComponent<SpriteRenderer>().sprite = Art("battut");
			PhysicsMaterial2D bouncy = new PhysicsMaterial2D();
			bouncy.name = "Battut";
			bouncy.bounciness = 0.9f;
			BoxCollider2D box = battut.GetComponent<BoxCollider2D>();
			box.size = new Vector2(width, 1f);
			box.sharedMaterial = bouncy;
			Animator animator = battut.GetComponent<Animator>();
			animator.state = "Idle";
			animator.StateOnTrigger("jump_batut", "Jump");
			animator.StateOnTrigger("jump_batut", "Idle", GameBattutJump);
		}

		/// <summary>Below the pit: a viking falling in dies (tagged fallspike).</summary>
		static void GameFallZone(Transform parent)
		{
			GameTrigger(parent, "FallZone", "fallspike", 0f, -15f, 60f, 2f);
		}

		/// <summary>A falling rock: child 0 (tagged fallingrock) falls after FallTimer, hurts the viking it hits, and
		/// comes back up once it has left the screen.</summary>
		static void GameRockFall(Transform parent, float x, float y, float timer)
		{
			GameObject fall = Obj("RockFall", parent, typeof(RockFall));
			fall.transform.localPosition = new Vector3(x, y, 0);
			fall.GetComponent<RockFall>().FallTimer = timer;
			GameObject rock = Obj("Rock", fall.transform, typeof(SpriteRenderer), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(Rock));
			rock.tag = "fallingrock";
			rock.GetComponent<SpriteRenderer>().sprite = Art("rock");
			rock.GetComponent<Rigidbody2D>().isKinematic = true;
			rock.GetComponent<BoxCollider2D>().size = new Vector2(1.2f, 1.2f);
		}

		/// <summary>A bat hanging in the dark: child 0 its eyes, shut and opened now and then.</summary>
		static void GameDarkBat(Transform parent, float x, float y)
		{
			GameObject bat = Obj("DarkBat", parent, typeof(SpriteRenderer), typeof(DarkBat));
			bat.transform.localPosition = new Vector3(x, y, 1);
			bat.GetComponent<SpriteRenderer>().sprite = Art("dark_bat");
			Obj("Eyes", bat.transform, typeof(SpriteRenderer)).GetComponent<SpriteRenderer>().sprite = Art("dark_bat_eyes");
		}

		static void GameEye(Transform parent, float x, float y)
		{
			GameObject eye = Obj("Eye", parent, typeof(SpriteRenderer), typeof(Animator), typeof(EyeAnimation));
			eye.transform.localPosition = new Vector3(x, y, 2);
			eye.GetComponent<SpriteRenderer>().sprite = Art("eye");
			eye.GetComponent<Animator>().state = "Idle";
			EyeAnimation animation = eye.GetComponent<EyeAnimation>();
			animation.EyeCloseRandomerRange = new Vector2(2f, 5f);
			animation.EyeOpenRandomerRange = new Vector2(0.2f, 0.5f);
		}

		/// <summary>The lava pit (a trigger tagged fire, layer fire: it burns) with a fish jumping out of it now and then
		/// and a glow fading in and out.</summary>
		static void GameLava(Transform parent)
		{
			GameObject lava = GameTrigger(parent, "Lava", "fire", 0f, -11.5f, 8f, 2f);
			lava.layer = LayerMask.NameToLayer("fire");
			lava.AddComponent<SpriteRenderer>().sprite = Art("lava");
			GameFade(parent, "LavaGlow", 0f, -10.5f, 0.5f);

			GameObject fish = Obj("LavaFish", parent, typeof(LavaFish));
			fish.transform.localPosition = new Vector3(0, -11f, 0);
			LavaFish lavaFish = fish.GetComponent<LavaFish>();
			lavaFish.StartPositionXRange = new Vector2(-3f, 3f);
			lavaFish.FishAnimateTime = 4f;
			GameObject body = Obj("Fish", fish.transform, typeof(SpriteRenderer), typeof(Animator));
			body.GetComponent<SpriteRenderer>().sprite = Art("lava_fish");
			Animator animator = body.GetComponent<Animator>();
			animator.state = "Hidden";
			animator.StateOnTrigger("jump", "Jump");
			animator.StateOnTrigger("jump", "Hidden", 1.5f);
		}

		static void GameFade(Transform parent, string name, float x, float y, float minimum)
		{
			GameObject fade = Obj(name, parent, typeof(SpriteRenderer), typeof(DynamicFadeObject));
			fade.transform.localPosition = new Vector3(x, y, 1);
			fade.GetComponent<SpriteRenderer>().sprite = Art(name.ToLower());
			DynamicFadeObject dynamic = fade.GetComponent<DynamicFadeObject>();
			dynamic.CurrentRendererType = DynamicFadeObject.RendererType.SprRenderer;
			dynamic.MinFadeLimit = minimum;
		}

		static void GameDiamond(Transform parent, float x, float y)
		{
			GameObject diamond = Obj("ShinningDiamond", parent, typeof(SpriteRenderer), typeof(ShinningDiamond));
			diamond.transform.localPosition = new Vector3(x, y, 1);
			diamond.GetComponent<SpriteRenderer>().sprite = Art("diamond");
		}

		/// <summary>The level's world action, a second after it starts (RotateWorld turns on the level's Animator).</summary>
		static void GameRunWorld(Transform level, RunWorld.WorldActions action)
		{
			Animator animator = level.gameObject.AddComponent<Animator>();
			animator.state = "WorldRotating";
			animator.enabled = false;
			level.gameObject.AddComponent<RunWorld>().CurrentWorldAction = action;
		}
	}
}
