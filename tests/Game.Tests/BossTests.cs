using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
	public class BossTests
	{
		static GameManager Game() { return UnityEngine.Object.FindObjectOfType<GameManager>(); }
		static VikingsController Viking()
		{
			// The first viking that is alive.
			return Game().AllCharactersInGame.Select(v => v.GetComponent<VikingsController>()).FirstOrDefault(v => !v.IsDead);
		}

		/// <summary>The boss level (the third) of the world as the single-player menus leave it: campaign, the difficulty,
		/// the first vikings (one alone plays on the keyboard; two: Gunar on a gamepad, Einar on the keyboard); the tutorial dismissed and the countdown waited for.</summary>
		static void BossLevel(int world, GameManager.GameDifficulty difficulty, int vikings = 1)
		{
			Play.Start("GameScene_" + world, vikings - 1);
			// Level index 2 is the third level of the world, the boss level.
			Host.Scenes.PrepareCampaign(world, 2, difficulty, vikings);
			Play.Seconds(1.5f);
			Play.Press(0, vikings > 1 ? "Jump" : "Fire");
			WaitFor(() => Game().GameIsStarted, 10f);
		}

		static void WaitFor(Func<bool> condition, float seconds)
		{
			// Polls every quarter second for up to `seconds`, then fails if the condition still
			// does not hold.
			for (float t = 0; t < seconds && !condition(); t += 0.25f) Play.Seconds(0.25f);
			Assert.True(condition());
		}

		/// <summary>The boss, once its wave has brought it in.</summary>
		static T Boss<T>() where T : Enemy
		{
			WaitFor(() => UnityEngine.Object.FindObjectOfType<T>() != null, 10f);
			return UnityEngine.Object.FindObjectOfType<T>();
		}

		/// <summary>The viking goes up to the boss (on its left, or its right when side is 1, facing it) and swings the
		/// sword, up to `times` times or until the boss is dying.</summary>
		static void Hit(Enemy boss, int times, int side = -1)
		{
			VikingsController viking = Viking();
			for (int i = 0; i < times && boss && !boss.Dying && !boss.isDead; i++)
			{
				viking.transform.position = boss.transform.position + new Vector3(1.5f * side, 0, 0);
				viking.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
				// -side faces the boss: on its left (-1) the viking pushes right (+1).
				Play.Press(viking.PlayerIndex, "Move Horizontal", -side);
				// The viking is put back after the turning press so every swing starts 1.5 units
				// from the boss.
				viking.transform.position = boss.transform.position + new Vector3(1.5f * side, 0, 0);
				Play.Press(viking.PlayerIndex, "Fire");
			}
		}

		[Fact]
		public void J18_TheWindmillFallsAfterItsLifeAndItsDeathEndsWorld2ThroughTheGapSceneIntoWorld3Unlocked()
		{
			BossLevel(2, GameManager.GameDifficulty.Easy);
			Windmillboss windmill = (Windmillboss)Boss<Windmillboss>();
			// Up to 30 swings, enough for the windmill's life on Easy.
			Hit(windmill, 30);
			Assert.True(windmill.Dying);
			// Dying but not yet dead: the death plays out before the gap scene loads.
			Assert.False(windmill.isDead);
			Assert.Equal(new[] { "GameScene_2" }, Play.Loaded);

			WaitFor(() => Play.Loaded.Count == 3, 15f);
			Assert.Equal(new[] { "GameScene_2", "GapScene", "GameScene_3" }, Play.Loaded);
			// The unlock is saved under the finished world's number for the Easy key.
			Assert.Equal(1, SavesManager.GetInt("campaign_world_unlocked_easy_2", 0));
			Assert.Equal(2, MatchSettingsManager.CurrentWorldNumber);
			// The campaign restarts at level 0 of the next world.
			Assert.Equal(0, MatchSettingsManager.CurrentCampaignLevelNumber);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void J18_TheDragonDiesAfterItsLifeAndItsDeathEndsTheLastWorldAtTheMainMenu()
		{
			BossLevel(6, GameManager.GameDifficulty.Easy, 2);
			DragonBoss dragon = (DragonBoss)Boss<DragonBoss>();
			// the viking swings at the head from the front, and only while it is on screen (only then do hits count)
			for (int i = 0; i < 400 && !dragon.Dying; i++)
			{
				// |x| < 16 stands for the head being on screen. Off screen the viking waits 6
				// frames.
				if (Mathf.Abs(dragon.transform.position.x) < 16f) Hit(dragon, 1, dragon.transform.right.x > 0 ? 1 : -1);
				else Play.Frames(6);
			}
			Assert.True(dragon.Dying);

			WaitFor(() => Play.Loaded.Count == 3, 20f);
			Assert.Equal(new[] { "GameScene_6", "GapScene", "MainMenu" }, Play.Loaded);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void J18_TheDragonShotDeadSetsTheCampaignWinAchievementOfTheDifficulty()
		{
			BossLevel(6, GameManager.GameDifficulty.Hard);
			DragonBoss dragon = (DragonBoss)Boss<DragonBoss>();
			VikingsController viking = Viking();
			// a minigun where the viking stands, picked up (a sword's blow doesn't reach the dragon's own hit handler that
			// awards the win); then it fires at the head from the front while the head is on screen, and waits on the floor
			GameObject gun = UnityEngine.Object.FindObjectOfType<BonusSpawn>().WeaponBonusObjects[(int)Item.ItemType.MiniGun];
			UnityEngine.Object.Instantiate(gun, viking.transform.position, Quaternion.identity);
			Play.Frames(5);
			Play.Press(viking.PlayerIndex, "WeaponDrop");
			// Capped at 3000 frames. The loop also stops if the viking dies.
			for (int i = 0; i < 3000 && !dragon.Dying && !viking.IsDead; i++)
			{
				bool onScreen = Mathf.Abs(dragon.transform.position.x) < 16f;
				float side = dragon.transform.right.x > 0 ? 1f : -1f;
				// Off screen the viking waits on the floor, at (0, -9.1).
				viking.transform.position = onScreen ? dragon.transform.position + new Vector3(4.5f * side, 0f, 0f) : new Vector3(0f, -9.1f, 0f);
				viking.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
				Rewired.ReInput.SetInput(viking.PlayerIndex, "Move Horizontal", onScreen ? -side : 0f);
				Rewired.ReInput.SetInput(viking.PlayerIndex, "Fire", onScreen ? 1f : 0f);
				Play.Frames(1);
			}
			// Fire is released so the held input does not outlast the loop.
			Rewired.ReInput.SetInput(viking.PlayerIndex, "Fire", 0f);
			Assert.True(dragon.Dying);
			// Only the Hard achievement is stored, not the Easy one or the plain one.
			Assert.Contains(AchievementsList.WIN_CAMPAIGN_MATCH_HARD, Steamworks.SteamUserStats.StoredAchievements);
			Assert.DoesNotContain(AchievementsList.WIN_CAMPAIGN_MATCH_EASY, Steamworks.SteamUserStats.StoredAchievements);
			Assert.DoesNotContain(AchievementsList.WIN_CAMPAIGN_MATCH, Steamworks.SteamUserStats.StoredAchievements);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void TheGapSceneAfterWorld4SavesTheNextWorldForTheDifficultyAndTheFifthVersusPlanet()
		{
			Play.Start("GameScene_4");
			// Insanity is saved under the "viking" key, so the easy key for world 4 stays 0.
			Host.Scenes.PrepareCampaign(4, 2, GameManager.GameDifficulty.Insanity, 1);
			Play.Frames(2);
			SceneManager.LoadScene("GapScene");
			Play.Seconds(3f);

			Assert.Equal(new[] { "GameScene_4", "GapScene", "GameScene_5" }, Play.Loaded);
			Assert.Equal(1, SavesManager.GetInt("campaign_world_unlocked_viking_4", 0));
			Assert.Equal(0, SavesManager.GetInt("campaign_world_unlocked_easy_4", 0));
			// The fifth versus planet is saved as "4", and "3" is not written here.
			Assert.Equal(1, SavesManager.GetInt(Globals.CurrentVersusUnlockedWorldString + "4", 0));
			Assert.Equal(0, SavesManager.GetInt(Globals.CurrentVersusUnlockedWorldString + "3", 0));
		}

		[Fact]
		public void TheSunThrowsItsRingAsStickingBulletsThenTheRingComesBackAfterItsDamagableInterval()
		{
			BossLevel(1, GameManager.GameDifficulty.Medium);
			SunBoss sun = (SunBoss)Boss<SunBoss>();
			SpriteRenderer ring = sun.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>();
			Assert.True(ring.enabled);
			Assert.Null(UnityEngine.Object.FindObjectOfType<SunBossBullet>());

			WaitFor(() => !ring.enabled, 6f);
			// One throw makes six sticking bullets.
			Assert.Equal(6, UnityEngine.Object.FindObjectsOfType<SunBossBullet>().Length);
			// 0.5 s before DamagableStateInterval ends the ring is still off, and 0.5 s after it
			// the ring is back.
			Play.Seconds(sun.DamagableStateInterval - 0.5f);
			Assert.False(ring.enabled);
			Play.Seconds(1f);
			Assert.True(ring.enabled);
		}

		[Fact]
		public void ABossThatAVikingWalksIntoWithoutSwingingLosesNoLifeAndASwingTakesTheSwordsDamage()
		{
			BossLevel(1, GameManager.GameDifficulty.Medium);
			SunBoss sun = (SunBoss)Boss<SunBoss>();
			VikingsController viking = Viking();
			// Walking into the sun for 30 frames without Fire must not change its life.
			float life = sun.Life;
			for (int i = 0; i < 30; i++)
			{
				viking.transform.position = sun.transform.position + new Vector3(-1.5f, 0, 0);
				Rewired.ReInput.SetInput(viking.PlayerIndex, "Move Horizontal", 1f);
				Play.Frames(1);
			}
			Rewired.ReInput.SetInput(viking.PlayerIndex, "Move Horizontal", 0f);
			Assert.Equal(life, sun.Life);
			// the sword's blow (the sun is not in its damageable state: only the sword's own hit counts)
			Hit(sun, 1);
			Play.Seconds(0.5f);
			// One sword hit takes 50.
			Assert.Equal(life - 50f, sun.Life);
		}

		[Fact]
		public void UnderHalfItsLifeTheSunThrowsItsRingFasterThrowAfterThrow()
		{
			BossLevel(1, GameManager.GameDifficulty.Medium);
			SunBoss sun = (SunBoss)Boss<SunBoss>();
			// Time from one throw to the next above half life lies between fastest and slowest.
			float slowest = sun.ShootIntervalRandomerRange.y + sun.DamagableStateInterval;
			float fastest = sun.ShootIntervalRandomerRange.x + sun.DamagableStateInterval;
			float half = sun.Life / 2f;
			while (sun.Life > half) Hit(sun, 1);
			// the throws after it, each with a new interval, come sooner than any throw above half its life
			for (int i = 0; i < 3; i++)
			{
				SpriteRenderer ring = sun.transform.GetChild(0).GetChild(0).GetComponent<SpriteRenderer>();
				WaitFor(() => ring.enabled, slowest);
				WaitFor(() => !ring.enabled, slowest);
				// Every throw below half life comes sooner than the fastest one above it.
				Assert.True(sun.ShootInterval < fastest);
			}
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void ABossThatABlastLeavesAliveCountsNoKillAndTheBlastThatKillsItCountsOne()
		{
			BossLevel(3, GameManager.GameDifficulty.Medium);
			TerminalBoss terminal = (TerminalBoss)Boss<TerminalBoss>();
			VikingsController viking = Viking();
			int kills = viking.KillCount;
			// the sword's blow (once it reaches it) makes the viking the last to hit it; then explosions' damage
			float life = terminal.Life;
			// Up to 20 swings, until the first one lands and makes the viking the last to hit.
			for (int i = 0; i < 20 && terminal.Life == life; i++) Hit(terminal, 1);
			// 200 per blast: the terminal survives while its life is above 200.
			while (terminal.Life > 200f)
			{
				terminal.BulletDamage(200f);
				Assert.False(terminal.isDead);
				Assert.Equal(kills, viking.KillCount);
			}
			terminal.BulletDamage(200f);
			Assert.True(terminal.isDead);
			Assert.Equal(kills + 1, viking.KillCount);
		}

		[Fact]
		public void TheJumperComesAfterTheTerminalAndItsShieldTakesEveryHitUntilAGrenadeBlastDropsItForThreeSeconds()
		{
			BossLevel(3, GameManager.GameDifficulty.Medium);
			TerminalBoss terminal = (TerminalBoss)Boss<TerminalBoss>();
			float speed = terminal.MoveSpeed, interval = terminal.ShootInterval, half = terminal.Life / 2f;
			while (terminal.Life >= half)
			{
				Assert.Equal(speed, terminal.MoveSpeed);
				Hit(terminal, 1);
			}
			// Crossing half life doubles the speed once.
			Assert.Equal(speed * 2, terminal.MoveSpeed);
			// once: the hits after it don't speed it up again
			Hit(terminal, 2);
			Assert.Equal(speed * 2, terminal.MoveSpeed);
			// The shoot interval is divided by 1.2 once as well.
			Assert.Equal(interval / 1.2f, terminal.ShootInterval);
			Hit(terminal, 10);
			Assert.True(terminal.isDead);
			Assert.Null(UnityEngine.Object.FindObjectOfType<JumperBoss>());

			// it lands on the middle platform (x -5..5, top 2.5), then jumps off it
			JumperBoss jumper = (JumperBoss)Boss<JumperBoss>();
			// y 4 is the jumper resting on the middle platform.
			WaitFor(() => Mathf.Abs(jumper.transform.position.y - 4f) < 0.05f, 5f);
			// |x| > 6.5 is past the platform's edge at 5.
			WaitFor(() => Mathf.Abs(jumper.transform.position.x) > 6.5f, 5f);
			float life = jumper.Life;
			Hit(jumper, 2);
			// While the shield is up, the two swings take nothing.
			Assert.Equal(life, jumper.Life);
			Assert.True(jumper.ShieldObject.activeSelf);

			jumper.GrenadeDamageAction();
			Assert.False(jumper.ShieldObject.activeSelf);
			Hit(jumper, 2);
			// Two sword hits of 50 each give 100.
			Assert.Equal(life - 100f, jumper.Life);
			Play.Seconds(3f);
			// The shield returns after the three seconds.
			Assert.True(jumper.ShieldObject.activeSelf);
		}
	}
}
