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
			// the campaign waves of each level: one holder a level, so that LevelWaves[level] is there
			enemyManager.LevelWaves = new Transform[levelManager.Levels.Length];
			for (int i = 0; i < levelManager.Levels.Length; i++)
			{
				enemyManager.LevelWaves[i] = Obj("Level_" + (i + 1) + "_Waves", enemies.transform).transform;
				if (levelManager.Levels[i].IsBossLevel) BossWaves(prefabs, world, enemyManager.LevelWaves[i]);
				else CampaignWaves(prefabs, world, i, enemyManager.LevelWaves[i]);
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
			GameObject level = Ui("LevelOpenning", parent, typeof(Animator), typeof(AudioSource), typeof(OpenLevelLoad), typeof(NetworkView));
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
	}
}
