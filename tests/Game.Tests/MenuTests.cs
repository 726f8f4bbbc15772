/*
 * Covers the settings, about, campaign and versus planet paths, and localisation. Scenes start
 * through Play.Start with an optional set of saved PlayerPrefs values and a joystick count. Open
 * and ChooseDifficultyAndPlayer chain the main menu, the difficulty menu and the lobby up to the
 * planets. The volume helpers map a settings value onto the music source's range. The language
 * helpers read the shipped text file and collect the texts the scripts fill, so each shown string
 * can be checked against the file's values.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class MenuTests
	{
		static Canvas Canvas(string name) { return Play.Find(name).GetComponent<Canvas>(); }

		static void OpenMainMenu(Dictionary<string, object> saved = null, int joysticks = 0)
		{
			Play.Start("MainMenu", joysticks, saved);
			Play.Seconds(1.5f);
		}

		/// <summary>Moves the main menu's selection by that many items (down for positive) and opens the item.</summary>
		static void Open(int moves)
		{
			// Down is the negative axis, so the sign is flipped. Open(2) presses -1 twice,
			// Open(-2) presses +1 twice, and Open(0) only presses Start.
			for (int i = 0; i < Math.Abs(moves); i++) Play.Press(0, "Move Vertical", -Math.Sign(moves));
			Play.Press(0, "Start");
			Play.Seconds(1f);
		}

		/// <summary>One step of the stick, then time for the menu's slide.</summary>
		static void Step(string axis, float value)
		{
			Play.Press(0, axis, value);
			Play.Seconds(0.5f);
		}

		/// <summary>From the difficulty menu: the difficulty that many items below the saved one, one player joined and
		/// ready, on to the planets.</summary>
		static void ChooseDifficultyAndPlayer(int difficultyMoves)
		{
			for (int i = 0; i < difficultyMoves; i++) Play.Press(0, "Move Vertical", -1);
			Play.Press(0, "Start");
			Play.Seconds(1.5f);
			// The three Starts join player 0, confirm its viking and move on.
			Play.Press(0, "Start");
			Play.Press(0, "Start");
			Play.Press(0, "Start");
			Play.Seconds(1f);
		}

		static string Caption(string planet) { return Play.Find(planet).GetComponentInChildren<Text>().text; }

		static float MenuMusicVolume()
		{
			return Play.Find("MusicManager").GetComponent<AudioSource>().volume;
		}

		static float MenuMusicAt(float volume)
		{
			Vector2 limit = Play.Find("MusicManager").GetComponent<MusicManager>().MainMenuMusicVolumeLimiter;
			// This is a linear mapping between the limiter's x and y. For example, limits (0.2,
			// 0.8) and volume 0.7 give 0.2 + 0.6 × 0.7 = 0.62.
			return limit.x + (limit.y - limit.x) * volume;
		}

		/// <summary>The language file the game ships: key=value a line.</summary>
		static Dictionary<string, string> LanguageFile()
		{
			// Only lines with '=' after at least one character are kept. Each line splits at its
			// first '=', so a value may itself contain '='. A duplicate key makes ToDictionary
			// throw.
			return File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Localization", "Language.en.txt"))
				.Where(l => l.IndexOf('=') > 0)
				.ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1));
		}

		/// <summary>The texts the scripts fill on a canvas: the translated ones and its menu's item titles.</summary>
		static IEnumerable<Text> FilledTexts(Canvas canvas)
		{
			// Only enabled translators count.
			foreach (CustomTextTranslator translator in canvas.GetComponentsInChildren<CustomTextTranslator>().Where(t => t.enabled))
				yield return translator.GetComponent<Text>();
			// A canvas without a MenuManager contributes only its translated texts.
			MenuManager menu = canvas.GetComponent<MenuManager>();
			if (menu == null) yield break;
			foreach (GameObject item in menu.MenuItems)
				yield return item.GetComponent<Text>() ?? item.transform.GetChild(0).GetComponent<Text>();
		}

		static void AssertShownTextsFromLanguageFile(string name)
		{
			Canvas canvas = Canvas(name);
			Assert.True(canvas.enabled);
			Text[] texts = FilledTexts(canvas).ToArray();
			Assert.NotEmpty(texts);
			ICollection<string> values = LanguageFile().Values;
			// Each text only has to equal some value in the file, not the value of a particular
			// key.
			Assert.All(texts, t => Assert.Contains(t.text, values));
		}

		[Fact]
		public void J3_SettingsChangeTheVolumesThatTheMusicFollowsAndTheNextStartReadsBack()
		{
			OpenMainMenu();
			Open(2);
			Assert.True(Canvas("SettingsMenuCanvas").enabled);

			// music 1 -> 0.7, then sound 1 -> 0.9
			for (int i = 0; i < 3; i++) Play.Press(0, "Move Horizontal", -1);
			// The comparison is to 4 decimal places, because the volumes are floats.
			Assert.Equal(MenuMusicAt(0.7f), MenuMusicVolume(), 4);
			Play.Press(0, "Move Vertical", -1);
			Play.Press(0, "Move Horizontal", -1);

			Play.Press(0, "Back");
			Assert.Equal(0.7f, GlobalGameSoundManager.GetMusicVolume(), 4);
			Assert.Equal(0.9f, GlobalGameSoundManager.GetSoundVolume(), 4);
			Play.Seconds(1f);
			Assert.True(Canvas("MainMenuCanvas").enabled);
			Assert.False(Canvas("SettingsMenuCanvas").enabled);

			// After the restart, the volumes can only come from what the settings stored before.
			Play.Restart("MainMenu");
			Play.Frames(2);
			Assert.Equal(MenuMusicAt(0.7f), MenuMusicVolume(), 4);
			// The sound volume is read from the main-menu canvas's AudioSource.
			Assert.Equal(0.9f, Play.Find("MainMenuCanvas").GetComponent<AudioSource>().volume, 4);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void J4_AboutScrollsTheCreditsUntilReadCreditsIsGainedAndBackReturns()
		{
			OpenMainMenu();
			Open(3);
			Transform credits = Play.Find("CreditsPanel").transform;
			float start = credits.localPosition.y;
			Play.Seconds(1f);
			// The credits panel moves upward while the About screen is open.
			Assert.True(credits.localPosition.y > start);
			Assert.DoesNotContain(AchievementsList.READ_CREDITS, SteamUserStats.StoredAchievements);

			// After ten more seconds of scrolling, the achievement has been stored.
			Play.Seconds(10f);
			Assert.Contains(AchievementsList.READ_CREDITS, SteamUserStats.StoredAchievements);

			Play.Press(0, "Back");
			Play.Seconds(1f);
			Assert.True(Canvas("MainMenuCanvas").enabled);
			Assert.False(Canvas("AboutMenuCanvas").enabled);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void J9_CampaignGoesThroughDifficultyPlayersWorldAndLevelToTheLevelsScene()
		{
			// Each unlock key indexes its array by the difficulty cast to int and appends a world
			// or world_level suffix.
			OpenMainMenu(new Dictionary<string, object>
			{
				{ Globals.CampaignWorldUnlockKeys[(int)GameManager.GameDifficulty.Hard] + "1", 1 },
				{ Globals.CampaignLevelUnlockKeys[(int)GameManager.GameDifficulty.Hard] + "1_1", 1 },
			});
			Open(1);
			// One step down from the saved difficulty reaches Hard, as the final assertion on
			// GameDifficulty confirms.
			ChooseDifficultyAndPlayer(1);
			Assert.True(Canvas("ChoosePlanetCanvas").enabled);

			Play.Press(0, "Start");
			Play.Seconds(1.5f);
			Assert.True(Canvas("ChooseLevelCanvas").enabled);
			Play.Press(0, "Fire");
			Play.Seconds(4f);

			// Play.Loaded lists the scenes loaded so far, in order.
			Assert.Equal(new[] { "MainMenu", "GameScene_2" }, Play.Loaded);
			Assert.Equal(1, MatchSettingsManager.CurrentWorldNumber);
			Assert.Equal(1, MatchSettingsManager.CurrentCampaignLevelNumber);
			Assert.Equal(GameManager.GameDifficulty.Hard, MatchSettingsManager.GameDifficulty);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void J9_BackFromASecondWorldsLevelsClosesItsViewForThePlanets()
		{
			OpenMainMenu(new Dictionary<string, object>
			{
				{ Globals.CampaignWorldUnlockKeys[(int)GameManager.GameDifficulty.Hard] + "1", 1 },
			});
			Open(1);
			ChooseDifficultyAndPlayer(1);
			Play.Press(0, "Start");
			Play.Seconds(1.5f);
			Transform levels = Play.Find("ChooseLevelCanvas").transform;
			// Child 1 of the levels canvas is the view that Back must hide again.
			Assert.True(levels.GetChild(1).gameObject.activeSelf);

			Play.Press(0, "Back");
			Play.Seconds(1.5f);
			Assert.True(Canvas("ChoosePlanetCanvas").enabled);
			Assert.False(Canvas("ChooseLevelCanvas").enabled);
			Assert.False(levels.GetChild(1).gameObject.activeSelf);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void J9_VersusOffersPlanetFourOrFiveOnlyOnceItsUnlockKeyIsSaved()
		{
			// World 4 is unlocked for versus, and one joystick is attached.
			OpenMainMenu(new Dictionary<string, object> { { Globals.CurrentVersusUnlockedWorldString + "4", 1 } }, 1);
			Open(0);
			// two players join and pick different vikings, then Start; DeathMatch begins (Jump on player 0's gamepad)
			Play.Press(0, "Start");
			Play.Press(0, "Start");
			Play.Press(1, "Start");
			Play.Press(1, "Move Horizontal", 1);
			Play.Press(1, "Start");
			Play.Press(0, "Start");
			Play.Seconds(1f);
			Play.Press(0, "Jump");
			Play.Seconds(2.5f);
			Assert.True(Canvas("ChoosePlanetCanvas").enabled);

			// planet index 5 (no key saved), then 4 (key saved): each captioned by its own key, not by the one left
			for (int i = 0; i < 5; i++) Step("Move Horizontal", 1);
			Assert.Equal(LanguageFile()["ChoosePlanet.Locked"], Caption("Planet_6"));
			Play.Press(0, "Start");
			Play.Seconds(4f);
			// A locked planet loads no scene, even after four seconds.
			Assert.Equal(new[] { "MainMenu" }, Play.Loaded);

			Step("Move Horizontal", -1);
			Assert.Equal(LanguageFile()["ChoosePlanet.World5"], Caption("Planet_5"));
			Play.Press(0, "Start");
			Play.Seconds(4f);
			Assert.Equal(new[] { "MainMenu", "GameScene_5" }, Play.Loaded);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void J22_EveryMenuTextTheScriptsFillComesFromTheLanguageFile()
		{
			OpenMainMenu();
			AssertShownTextsFromLanguageFile("MainMenuCanvas");
			Open(2);
			AssertShownTextsFromLanguageFile("SettingsMenuCanvas");
			Play.Press(0, "Back");
			Play.Seconds(1f);
			Open(1); // from Settings to About
			AssertShownTextsFromLanguageFile("AboutMenuCanvas");
			Play.Press(0, "Back");
			Play.Seconds(1f);
			Open(-2); // from About up to Single
			AssertShownTextsFromLanguageFile("ChooseDifficultyCanvas");
			// With no moves, the saved difficulty is kept.
			ChooseDifficultyAndPlayer(0);
			AssertShownTextsFromLanguageFile("ChoosePlanetCanvas");
			Play.Press(0, "Start");
			Play.Seconds(1.5f);
			AssertShownTextsFromLanguageFile("ChooseLevelCanvas");
		}

		[Fact]
		public void AWorldOrLevelUnlockedOnEasyStaysLockedOnHardAndStartOnItLeavesTheMenuWhereItWas()
		{
			// Only the Easy keys are saved, so on Hard the same world and level stay locked.
			OpenMainMenu(new Dictionary<string, object>
			{
				{ Globals.CampaignWorldUnlockKeys[(int)GameManager.GameDifficulty.Easy] + "1", 1 },
				{ Globals.CampaignLevelUnlockKeys[(int)GameManager.GameDifficulty.Easy] + "0_1", 1 },
			});
			Open(1);
			ChooseDifficultyAndPlayer(1);
			// to world 2 from world 1 (the planets open on the last unlocked one)
			Step("Move Horizontal", -1);
			Step("Move Horizontal", 1);
			// Start on the locked second world leaves the planet canvas up and the levels closed.
			Play.Press(0, "Start");
			Play.Seconds(1.5f);
			Assert.True(Canvas("ChoosePlanetCanvas").enabled);
			Assert.False(Canvas("ChooseLevelCanvas").enabled);

			Step("Move Horizontal", -1);
			Play.Press(0, "Start");
			Play.Seconds(1.5f);
			Assert.True(Canvas("ChooseLevelCanvas").enabled);
			Step("Move Horizontal", 1); // level 2
			// Fire on the locked level 2 loads nothing, so only MainMenu is listed.
			Play.Press(0, "Fire");
			Play.Seconds(4f);
			Assert.True(Canvas("ChooseLevelCanvas").enabled);
			Assert.Equal(new[] { "MainMenu" }, Play.Loaded);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void VolumesStayBetweenZeroAndOne()
		{
			OpenMainMenu();
			Open(2);
			// The music starts at 1, so a step right stays at 1.
			Play.Press(0, "Move Horizontal", 1);
			Assert.Equal(MenuMusicAt(1f), MenuMusicVolume(), 4);
			// Steps are 0.1 each, as J3's three steps from 1 to 0.7 show. Twelve steps would reach
			// -0.2 without the lower bound, but the volume stops at 0.
			for (int i = 0; i < 12; i++) Play.Press(0, "Move Horizontal", -1);
			Assert.Equal(MenuMusicAt(0f), MenuMusicVolume(), 4);
			Play.Press(0, "Back");
			Assert.Equal(0f, GlobalGameSoundManager.GetMusicVolume());
		}
	}
}
