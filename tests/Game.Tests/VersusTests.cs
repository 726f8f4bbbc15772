/*
 * Drives local versus and campaign matches through the test host and checks their rules from
 * outside. Each test starts a scene with Play.Start, feeds controller input with Play.Press or a
 * scripted input run, and reads the result from scene objects, statics and PlayerPrefs. Most
 * versus tests chain three helpers: StartMatch sets up a match and waits out its countdown, Kill
 * ends a round by sword, and NextRound waits until the first viking object is replaced, which
 * marks the next level's start. WaitFor polls rather than waiting a fixed time, so slow
 * transitions still pass. Most tests end by asserting that the host log holds no exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class VersusTests
	{
		static GameManager Game() { return UnityEngine.Object.FindObjectOfType<GameManager>(); }
		static InGameHud Hud() { return UnityEngine.Object.FindObjectOfType<InGameHud>(); }
		static VikingsController Viking(int i) { return Game().AllCharactersInGame[i].GetComponent<VikingsController>(); }
		static bool Crowned(int i) { return Viking(i).CharCrownObject.activeSelf; }
		static bool Shown(string canvas) { return Play.Find(canvas).GetComponent<Canvas>().enabled; }
		static string Level() { return Play.Find("LevelManager").transform.GetChild(0).name; }
		static string TeamWins(int box) { return Hud().TeamBoxes[box].transform.GetChild(0).GetComponent<Text>().text; }
		static string Winner() { return UnityEngine.Object.FindObjectOfType<GameWin>().WinnerNameText.text; }

		/// <summary>
		/// Polls every 0.25 s, which is 16 frames because Play.Seconds truncates 0.25 × 60 to 15
		/// and adds one. It stops early once the condition holds, so a 10 s limit gives at most 40
		/// polls. The final assert fails the test if the condition never became true.
		/// </summary>
		static void WaitFor(Func<bool> condition, float seconds)
		{
			for (float t = 0; t < seconds && !condition(); t += 0.25f) Play.Seconds(0.25f);
			Assert.True(condition());
		}

		/// <summary>A GameScene_1 match as the menus leave it (match type, vikings, the menu's wins/kills choice), the
		/// tutorial dismissed (player 0's gamepad), then the game-mode picture and the fight countdown waited for.</summary>
		static void StartMatch(int matchType, int vikings, int winsOrKills = 5, Dictionary<string, object> saved = null)
		{
			// The joystick count is one less than the number of vikings. Play.Start resets every
			// static field, so the versus settings and KillsCount must be set after it. KillsCount
			// comes after PrepareVersus so that this test's value is the one left in place.
			Play.Start("GameScene_1", vikings - 1, saved);
			Host.Scenes.PrepareVersus(matchType, vikings);
			MatchSettingsManager.KillsCount = winsOrKills;
			Play.Seconds(1.5f);
			Play.Press(0, "Jump");
			WaitFor(() => Game().GameIsStarted && Viking(0).PlayerReady, 10f);
		}

		/// <summary>The killer goes up to the victim (on its left, facing it) and hits it with the sword until it dies.</summary>
		static void Kill(int killer, int victim)
		{
			VikingsController k = Viking(killer), v = Viking(victim);
			// Standing 1.2 units to the victim's left puts it in sword reach, and the press toward
			// +1 turns the killer to face it before the first swing.
			k.transform.position = v.transform.position + new Vector3(-1.2f, 0, 0);
			Play.Press(k.PlayerIndex, "Move Horizontal", 1);
			// Each swing is a six-frame press followed by 0.3 s. The loop tries at most five
			// swings, stops once the victim is dead, and the assert fails if five were not enough.
			for (int i = 0; i < 5 && !v.IsDead; i++)
			{
				Play.Press(k.PlayerIndex, "Fire");
				Play.Seconds(0.3f);
			}
			Assert.True(v.IsDead);
		}

		/// <summary>Waits for the next round: the level closes, the next one opens with new vikings, the countdown ends.</summary>
		static void NextRound()
		{
			// New vikings replace the first character object when the next level spawns.
			// PlayerReady then marks the end of the countdown, and 15 s covers the close, the load
			// and the countdown together.
			GameObject last = Game().AllCharactersInGame[0];
			WaitFor(() => Game().AllCharactersInGame[0] != last && Viking(0).PlayerReady, 15f);
		}

		static void ChooseOnGameWin(int item)
		{
			// Each down press moves the game-win selection by one, so item 1 is the second entry.
			// Jump confirms it, and the 3 s wait lets the scene load finish.
			for (int i = 0; i < item; i++) Play.Press(0, "Move Vertical", -1);
			Play.Press(0, "Jump");
			Play.Seconds(3f);
		}

		[Fact]
		public void J10_DeathMatchSpawnsApartCountsDownCrownsTheLeaderAndTheFifthWinEndsTheMatch()
		{
			// Set up without StartMatch so that the tutorial and countdown can be checked. Here
			// player 1's Fire dismisses the tutorial instead of player 0's Jump.
			Play.Start("GameScene_1", 1);
			Host.Scenes.PrepareVersus(0, 2);
			MatchSettingsManager.KillsCount = 5;
			Play.Seconds(1.5f);
			Assert.True(Play.Find("TutorialPanel").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("TutorialIn"));
			Play.Press(1, "Fire");
			Play.Seconds(0.5f);
			Assert.True(Play.Find("GameModes").transform.GetChild(0).gameObject.activeSelf);
			Assert.False(Game().GameIsStarted);
			// Eight seconds covers the game-mode picture and the countdown before the fight
			// starts.
			Play.Seconds(8f);
			Assert.True(Game().GameIsStarted);
			Assert.Equal(new[] { "Gunar(Clone)", "Einar(Clone)" }, Game().AllCharactersInGame.Select(v => v.name));
			Assert.True(Vector2.Distance(Viking(0).transform.position, Viking(1).transform.position) > 10f);
			Assert.True(Play.Find("GunarPanel").transform.GetChild(0).gameObject.activeSelf);
			Assert.False(Play.Find("AlessaPanel").transform.GetChild(0).gameObject.activeSelf);

			Kill(1, 0);
			Assert.Equal(1, Viking(1).WinCount);
			Assert.True(Crowned(1));
			Assert.Equal("Level_1_1(Clone)", Level());
			// Einar already has one win, so Gunar needs five rounds to win and the match runs six
			// rounds in all. The loop's last kill is Gunar's fifth win.
			for (int round = 0; round < 5; round++)
			{
				NextRound();
				// the arenas in turn, the boss level (the third) skipped
				Assert.Equal(round % 2 == 0 ? "Level_1_2(Clone)" : "Level_1_1(Clone)", Level());
				// The crown is expected on Einar only before Gunar's first win, and on Gunar from
				// round 1 on, including the one-all tie at that round.
				Assert.Equal(round == 0, Crowned(1));
				Assert.Equal(round > 0, Crowned(0));
				Kill(0, 1);
			}
			Play.Seconds(3f);
			Assert.Equal(5, Viking(0).WinCount);
			Assert.True(Shown("GameWinCanvas"));
			Assert.Equal("Gunar", Winner());

			ChooseOnGameWin(1);
			Assert.Equal(new[] { "GameScene_1", "MainMenu" }, Play.Loaded);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void J10_TeamDeathMatchCountsEachTeamsRoundsInItsBoxAndTheTeamAtTheWinsTakesTheMatch()
		{
			StartMatch(1, 2);
			Assert.Equal(Globals.AlphaTeamIndex, Viking(0).TeamIndex);
			Assert.Equal(Globals.BravoTeamIndex, Viking(1).TeamIndex);
			Assert.True(Hud().TeamBoxes.All(b => b.activeSelf));

			Kill(1, 0);
			// Box 0 counts Alpha (viking 0) and box 1 counts Bravo (viking 1), as the team asserts
			// above show.
			Assert.Equal(new[] { "0", "1" }, new[] { TeamWins(0), TeamWins(1) });
			for (int round = 0; round < 5; round++)
			{
				NextRound();
				Kill(0, 1);
			}
			Play.Seconds(3f);
			Assert.Equal(new[] { "5", "1" }, new[] { TeamWins(0), TeamWins(1) });
			Assert.True(Shown("GameWinCanvas"));
			Assert.Equal("Alpha", Winner());
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void J10_HeadHunterEndsTheMatchAtTheKillsEvenMidRound()
		{
			// With three vikings, one kill doesn't end the round. Kills go 2 + 2 + 1, so the third
			// round ends the match at Gunar's fifth kill while viking 2 is still alive.
			StartMatch(3, 3);
			Kill(0, 1);
			Assert.Equal("1", Play.Find("GunarPanel").transform.GetChild(1).GetComponent<Text>().text);
			Assert.False(Game().LevelIsEnded);
			Kill(0, 2);
			Assert.True(Game().LevelIsEnded);
			Assert.Equal(new[] { 2, 1 }, new[] { Viking(0).KillCount, Viking(0).WinCount });

			NextRound();
			Kill(0, 1);
			Kill(0, 2);
			NextRound();
			Kill(0, 1);
			Play.Seconds(3f);
			Assert.Equal(5, Viking(0).KillCount);
			Assert.False(Viking(2).IsDead);
			Assert.True(Shown("GameWinCanvas"));
			Assert.Equal("Gunar", Winner());
			Assert.Empty(Play.Errors);
		}

		/// <summary>Einar's climb (input script lines, frames from now) from his spawn point on the floor to the flag on the
		/// middle platform: onto the low platform, up to the low step by the wall, the step over the low platform, the middle.</summary>
		static readonly string[] ClimbToTheFlag =
		{
			"6;1;Move Horizontal;-1", "13;1;Jump;1", "51;1;Move Horizontal;0", "51;1;Jump;0",
			"58;1;Jump;1", "64;1;Move Horizontal;1", "96;1;Move Horizontal;0", "96;1;Jump;0",
			"102;1;Jump;1", "104;1;Move Horizontal;-1", "140;1;Jump;0", "156;1;Jump;1", "216;1;Move Horizontal;0", "216;1;Jump;0",
		};

		[Fact]
		public void J10_CaptureTheFlagGivesTheRoundToWhoHeldTheFlagForTheLevelTime()
		{
			StartMatch(2, 2);
			for (int round = 0; round < 5; round++)
			{
				if (round > 0) NextRound();
				// Round 0 plays the scripted climb for 240 frames, whose last line is at frame
				// 216. Later rounds put Einar on the flag directly.
				if (round == 0) Host.Program.Run(Host.InputScript.Read(ClimbToTheFlag), 240);
				else Viking(1).transform.position = GameObject.FindGameObjectWithTag("flag").transform.position;
				Play.Seconds(1f);
				Assert.True(Viking(1).GotFlag);
				// Brackets the round win within two seconds: the win count is still `round` at the
				// first check and one higher at the second.
				Play.Seconds(MatchSettingsManager.TotalLevelTime - 2f);
				Assert.Equal(round, Viking(1).WinCount);
				Play.Seconds(2f);
				Assert.Equal(round + 1, Viking(1).WinCount);
			}
			Play.Seconds(2f);
			Assert.Equal("5", Play.Find("EinarPanel").transform.GetChild(1).GetComponent<Text>().text);
			Assert.True(Shown("GameWinCanvas"));
			Assert.Equal("Einar", Winner());
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void J10_FourVikingsSpawnEachAtTheSpawnPointFarthestFromThoseAlreadyIn()
		{
			StartMatch(0, 4);
			// Sorting the x positions shows that each of the four spawn points was used exactly
			// once.
			float[] xs = Game().AllCharactersInGame.Select(v => v.transform.position.x).OrderBy(x => x).ToArray();
			Assert.Equal(new[] { -16f, -8f, 8f, 16f }, xs);
		}

		[Fact]
		public void J15_StartPausesForThatPlayerWhoseControllerAloneResumesRestartsOrLeaves()
		{
			StartMatch(0, 2);
			AudioSource music = Play.Find("MusicManager").GetComponent<AudioSource>();
			float volume = music.volume;
			Kill(1, 0);
			NextRound();

			// Player 1 pauses, so only that controller drives the pause menu. Player 0's down and
			// Start leave the first item selected (its colour stays non-white) and the game still
			// paused.
			Play.Press(1, "Start");
			Pause pause = Play.Find("PauseCanvas").GetComponent<Pause>();
			Assert.True(Game().GameIsPaused);
			Assert.Equal(0f, Time.timeScale);
			Assert.True(Shown("PauseCanvas"));
			// Paused music is at half volume, compared to four decimal places.
			Assert.Equal(volume / 2, music.volume, 4);
			Play.Press(0, "Move Vertical", -1);
			Play.Press(0, "Start");
			Assert.NotEqual(new Color(1, 1, 1), pause.MenuItems[0].GetComponent<Text>().color);
			Assert.True(Game().GameIsPaused);

			// resume
			Play.Press(1, "Fire");
			Assert.False(Game().GameIsPaused);
			Assert.Equal(1f, Time.timeScale);
			Assert.False(Shown("PauseCanvas"));
			Assert.Equal(volume, music.volume, 4);

			// restart: the first arena again, the wins gone
			Play.Press(0, "Start");
			// The presses show the menu order: item 0 resumes, item 1 restarts and item 2 goes to
			// the main menu. Player 0 paused this time, so player 0's controller now drives the
			// menu.
			Play.Press(0, "Move Vertical", -1);
			Play.Press(0, "Jump");
			Assert.False(Game().GameIsPaused);
			NextRound();
			Assert.Equal("Level_1_1(Clone)", Level());
			Assert.Equal(0, Viking(1).WinCount);

			// main menu
			Play.Press(0, "Start");
			Play.Press(0, "Move Vertical", -1);
			Play.Press(0, "Move Vertical", -1);
			Play.Press(0, "Jump");
			Play.Seconds(3f);
			Assert.Equal(new[] { "GameScene_1", "MainMenu" }, Play.Loaded);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void J21_VersusKillsCrossTheSavedCountersThresholdsAndTheCountersAreReadBackAtTheNextStart()
		{
			// Each saved counter is one short of its threshold, so Einar's single melee kill
			// crosses all three. Gunn's counter has no saved value, so its achievement isn't
			// stored.
			StartMatch(0, 2, saved: new Dictionary<string, object>
			{
				{ AchievementsList.DIE_10000_TIMES, AchievementsList.GLOBAL_100_KILL_COUNT - 1 },
				{ AchievementsList.MELEE_KILL_300, AchievementsList.MALEE_KILL_COUNT - 1 },
				{ AchievementsList.EINAR_500_KILLS, AchievementsList.GLOBAL_500_KILL_COUNT - 1 },
			});
			Kill(1, 0);
			Assert.Contains(AchievementsList.KILLS_100, SteamUserStats.StoredAchievements);
			Assert.Contains(AchievementsList.MELEE_KILL_300, SteamUserStats.StoredAchievements);
			Assert.Contains(AchievementsList.EINAR_500_KILLS, SteamUserStats.StoredAchievements);
			Assert.DoesNotContain(AchievementsList.GUNN_500_KILLS, SteamUserStats.StoredAchievements);

			NextRound();
			Play.Press(0, "Start");
			Play.Press(0, "Move Vertical", -1);
			Play.Press(0, "Move Vertical", -1);
			Play.Press(0, "Jump");
			Play.Seconds(3f);
			// Unlike Play.Start, Restart keeps the prefs file, so the counters read back are the
			// ones this run saved. The expected values are literals, so they match only if the
			// threshold constants hold 100, 300 and 500.
			Play.Restart("MainMenu");
			Play.Frames(2);
			Assert.Equal(new[] { 100, 300, 500, 0 }, new[]
			{
				AchievementsList.GlobalKillCounter, AchievementsList.GlobalMeleeKillCounter,
				AchievementsList.GlobalEinarKillCounter, AchievementsList.GlobalGunnKillCounter
			});
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void CampaignWinUnlocksTheNextLevelOfTheWorldForTheDifficultyButNotPastTheLast()
		{
			// World and difficulty are set after Play.Start, because it resets the statics.
			Play.Start("GameScene_2");
			MatchSettingsManager.CurrentWorldNumber = 1;
			MatchSettingsManager.GameDifficulty = GameManager.GameDifficulty.Hard;
			LevelManager levels = Play.Find("LevelManager").GetComponent<LevelManager>();
			// A key is the difficulty's prefix, the world number with an underscore, then the
			// level number. Winning level index 0 of world 1 on Hard writes the Hard prefix plus
			// "1_1".
			string key = Globals.CampaignLevelUnlockKeys[(int)GameManager.GameDifficulty.Hard] + "1_";

			MatchSettingsManager.CurrentCampaignLevelNumber = 0;
			levels.UnlockNextLevel();
			Assert.Equal(1, PlayerPrefs.GetInt(key + "1"));
			Assert.False(PlayerPrefs.HasKey(Globals.CampaignLevelUnlockKeys[(int)GameManager.GameDifficulty.Easy] + "1_1"));

			// For the last index, say 2 of 3 levels, no key ending in 3 may appear, so nothing is
			// unlocked past the end of the world.
			MatchSettingsManager.CurrentCampaignLevelNumber = levels.Levels.Length - 1;
			levels.UnlockNextLevel();
			Assert.False(PlayerPrefs.HasKey(key + levels.Levels.Length));
		}
	}
}
