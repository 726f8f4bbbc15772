/*
 * Runs the boot path from the intro scene to the main menu, advancing play time with Play.Seconds,
 * and checks the menu's music volume against a saved setting; each test starts its own scene, so
 * neither depends on the other.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class BootTests
	{
		[Fact]
		public void J1_IntroShowsTheLogoThenTheLoadingEnemyThenTheMainMenuWithItsTextsAndMusic()
		{
			Play.Start("Intro");
			// At 5 s the logo is still up and the loading enemy not yet; one more second swaps
			// them.
			Play.Seconds(5f);
			Assert.NotNull(Play.Find("TelrolinLogo"));
			Assert.Null(Play.Find("LoadingEnemy"));

			Play.Seconds(1f);
			Assert.Null(Play.Find("TelrolinLogo"));
			Assert.NotNull(Play.Find("LoadingEnemy"));

			Play.Seconds(3f);
			Assert.Equal(new[] { "Intro", "MainMenu" }, Play.Loaded);
			string[] texts = Object.FindObjectOfType<MainMenuManager>().MenuItems.Select(i => i.GetComponent<Text>().text).ToArray();
			Assert.Equal(new[] { "Local Game", "Single Player", "Settings", "About", "Quit" }, texts);
			AudioSource music = Play.Find("MusicManager").GetComponent<AudioSource>();
			Assert.True(music.isPlaying);
			Assert.Equal("menu_music", music.clip.name);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void J20_MenuMusicPlaysAtTheSavedVolumeScaledByTheMenuLimiter()
		{
			Play.Start("MainMenu", saved: new Dictionary<string, object> { { GlobalGameSoundManager.MUSIC_VOLUME_KEY, 0.5f } });
			Play.Frames(2);

			MusicManager manager = Play.Find("MusicManager").GetComponent<MusicManager>();
			Vector2 limit = manager.MainMenuMusicVolumeLimiter;
			AudioSource music = manager.GetComponent<AudioSource>();
			Assert.True(music.isPlaying);
			// The saved 0.5 picks the limiter's midpoint: limits (0.2, 0.8) would give 0.2 + 0.6 ×
			// 0.5 = 0.5.
			Assert.Equal(limit.x + (limit.y - limit.x) * 0.5f, music.volume, 4);
		}
	}
}
