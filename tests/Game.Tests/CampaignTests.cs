/*
 * Plays campaign levels through Play and Host.Scenes and checks the campaign's rules: winning and
 * unlocking, ghosts and revives, game over and restart, armour after losses, wave scaling and
 * limits, and each enemy kind. The helpers look up the GameManager and EnemyManager on every use,
 * so they always read the scene now loaded, even after a restart or a second StartLevel. Enemies
 * and vikings are killed by calling BulletDamage directly, so the wave and death logic runs
 * without aiming any weapon.
 */
using System.Collections.Generic;
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class CampaignTests
	{
		static GameManager Game { get { return Object.FindObjectOfType<GameManager>(); } }
		static EnemyManager Enemies { get { return Object.FindObjectOfType<EnemyManager>(); } }

		static VikingsController Viking(int i)
		{
			// An index past the number of vikings started throws, so callers stay below the count
			// given to StartLevel.
			return Game.AllCharactersInGame[i].GetComponent<VikingsController>();
		}

		static List<Enemy> AliveEnemies()
		{
			// Only direct children of EnemiesParent count; `e &&` drops destroyed children and
			// those without an Enemy, and dead ones lingering for their death are left out.
			return Enemies.EnemiesParent.Cast<Transform>().Select(t => t.GetComponent<Enemy>()).Where(e => e && !e.isDead).ToList();
		}

		/// <summary>The waves of the campaign level now played (the EnemyManager's copy of the level's waves for this try).</summary>
		static EnemyWave[] Waves()
		{
			// The clone name is built from the one-based level number: level 0 gives
			// "Level_1_Waves(Clone)".
			return Play.Find("Level_" + (MatchSettingsManager.CurrentCampaignLevelNumber + 1) + "_Waves(Clone)").GetComponentsInChildren<EnemyWave>();
		}

		/// <summary>A campaign level (of world 1 unless said) as the single-player menus start it, with the tutorial dismissed and the
		/// fight counted down: the first wave is on.</summary>
		static void StartLevel(int level, GameManager.GameDifficulty difficulty, int vikings, int world = 1)
		{
			Play.Start("GameScene_" + world);
			Host.Scenes.PrepareCampaign(world, level, difficulty, vikings);
			// Thirty frames of setup, then two Fire presses a second apart and four seconds more
			// take the level past the tutorial and the countdown; the assert fails the test if the
			// game has not started by then.
			Play.Frames(30);
			Play.Press(0, "Fire");
			Play.Seconds(1f);
			Play.Press(0, "Fire");
			Play.Seconds(4f);
			Assert.True(Game.GameIsStarted);
		}

		/// <summary>The vikings' shots, as an explosion's damage, on every enemy alive.</summary>
		static void BlastEnemies()
		{
			// AliveEnemies is copied to a list first, so enemies dying during the loop don't
			// change what is iterated.
			foreach (Enemy enemy in AliveEnemies()) enemy.BulletDamage(200f);
		}

		static void KillViking(int i)
		{
			Viking(i).BulletDamage(200f);
		}

		// ---------------------------------------------------------------- J16 campaign level

		[Fact]
		public void J16_WhenEveryWaveIsBeatenTheLevelIsWonWithTheCrownAndTheNextLevelIsUnlockedAndLoaded()
		{
			StartLevel(0, GameManager.GameDifficulty.Hard, 1);
			EnemyWave[] waves = Waves();
			Assert.Equal(3, waves.Length);
			int launched = 0;
			// Every half second, for at most 60 s, all enemies alive are counted and then blasted,
			// stopping once the level is won.
			for (int s = 0; s < 120 && !Game.GameHasWon; s++)
			{
				Play.Seconds(0.5f);
				launched += AliveEnemies().Count;
				BlastEnemies();
			}
			Assert.True(Game.GameHasWon);
			// Enemies launched and blasted within one half second are never seen, so one miss per
			// wave is allowed: launch counts 5, 6 and 7 require at least 18 − 3 = 15.
			Assert.True(launched >= waves.Sum(w => w.m_launchCount) - waves.Length);
			// The unlock is stored only for the difficulty played: the Hard key is 1, the Medium
			// key for the same level stays 0.
			Assert.Equal(1, SavesManager.GetInt(Globals.CampaignLevelUnlockKeys[(int)GameManager.GameDifficulty.Hard] + "0_1", 0));
			Assert.Equal(0, SavesManager.GetInt(Globals.CampaignLevelUnlockKeys[(int)GameManager.GameDifficulty.Medium] + "0_1", 0));

			Play.Seconds(1.5f);
			Assert.True(Play.Find("CampaignWinCrown").activeSelf);
			Play.Seconds(6f);
			// Six seconds after the crown, level number 1 has replaced Level_1_1 and GameHasWon is
			// cleared for it.
			Assert.Equal(1, MatchSettingsManager.CurrentCampaignLevelNumber);
			Assert.NotNull(Play.Find("Level_1_2(Clone)"));
			Assert.Null(Play.Find("Level_1_1(Clone)"));
			Assert.False(Game.GameHasWon);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void J16_ADeadVikingBecomesAGhostWhoseReviveBarBringsItBackInsideTheArenaAfterThePlayerCountsTime()
		{
			StartLevel(0, GameManager.GameDifficulty.Medium, 3);
			// Killing the second of three vikings leaves two alive, so there is no game over.
			KillViking(1);
			Play.Frames(2);
			GhostController ghost = Object.FindObjectOfType<GhostController>();
			Assert.NotNull(ghost);
			Assert.True(Viking(1).IsDead);
			Assert.False(Game.GameOver);

			// three players: 12 s (ReviveTimeArray), not the 10 s of one or two; the ghost's player holds the stick towards
			// the nearer wall all along
			Rewired.ReInput.SetInput(1, "Move Horizontal", System.Math.Sign(Viking(1).transform.position.x));
			// 22 half seconds is 11 s: still dead then, past the one- or two-player time; the
			// frame loop below waits up to two more seconds for the revive.
			for (int s = 0; s < 22; s++)
			{
				Play.Seconds(0.5f);
				BlastEnemies();
			}
			Assert.True(Viking(1).IsDead);
			for (int f = 0; f < 120 && Viking(1).IsDead; f++)
			{
				Play.Frames(1);
			}
			Assert.False(Viking(1).IsDead);
			// back where the ghost was, between the walls (their inner faces at x = -20 and 20)
			Assert.InRange(Viking(1).transform.position.x, -20f, 20f);
			Assert.Null(Object.FindObjectOfType<GhostController>());
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void J16_AGhostHeldUpAndTowardsAWallStaysUnderTheWallsTopAndItsVikingRevivesInside()
		{
			StartLevel(0, GameManager.GameDifficulty.Medium, 2, 2);
			KillViking(0);
			Play.Frames(2);
			// Level_2_1 on Normal: Gunar's ghost held up and towards the left wall until he revives
			Rewired.ReInput.SetInput(0, "Move Horizontal", -1f);
			Rewired.ReInput.SetInput(0, "Move Vertical", 1f);
			// Up to 12 s, stopping at the revive, with the stick held left and up all along.
			for (int s = 0; s < 24 && Viking(0).IsDead; s++)
			{
				Play.Seconds(0.5f);
				BlastEnemies();
			}
			Assert.False(Viking(0).IsDead);
			// by the left wall (inner face x = -20), high up but under the walls' top (y 13)
			Assert.InRange(Viking(0).transform.position.x, -20f, -15f);
			Assert.InRange(Viking(0).transform.position.y, 5f, 13f);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void J16_WhenEveryVikingIsDeadTheGameOverScreenShowsAndRestartPlaysTheLevelAgainWithTheSameWaves()
		{
			StartLevel(1, GameManager.GameDifficulty.Hard, 2);
			EnemyWave first = Waves()[0];
			float interval = first.m_launchInterval, limit = first.m_maxCountOnScene;
			int launches = first.m_launchCount;
			KillViking(0);
			KillViking(1);
			// With both vikings dead, 2.5 s later the game over shows on the GameWinObject's
			// canvas and one loss is counted.
			Play.Seconds(2.5f);
			Assert.True(Game.GameOver);
			Assert.True(Game.GameWinObject.GetComponent<Canvas>().enabled);
			Assert.True(Play.Find("CampaignGameOver").activeSelf);
			Assert.Equal(1, MatchSettingsManager.TotalGameLooseCounter);

			// Fire on the game over screen restarts the same level, number 1, with both vikings
			// alive.
			Play.Press(0, "Fire");
			Play.Seconds(3f);
			Assert.False(Game.GameWinObject.GetComponent<Canvas>().enabled);
			Assert.Equal(1, MatchSettingsManager.CurrentCampaignLevelNumber);
			Assert.NotNull(Play.Find("Level_1_2(Clone)"));
			Assert.False(Viking(0).IsDead);
			Assert.False(Viking(1).IsDead);
			Play.Seconds(4f);
			Assert.True(Game.GameIsStarted);
			// The restarted first wave is enabled with the same interval, limit and launch count,
			// so the loss neither scaled nor used them up.
			EnemyWave again = Waves()[0];
			Assert.True(again.enabled);
			Assert.Equal(interval, again.m_launchInterval);
			Assert.Equal(limit, again.m_maxCountOnScene);
			Assert.Equal(launches, again.m_launchCount);
			Assert.Empty(Play.Errors);
		}

		// ---------------------------------------------------------------- J16 rules

		/// <summary>Loses the level (every viking killed) and restarts it from the game over screen.</summary>
		static void LoseAndRestart(int vikings)
		{
			for (int i = 0; i < vikings; i++) KillViking(i);
			// 2.5 s for the game over, Fire to restart, then up to 10 s until the first viking is
			// enabled and alive.
			Play.Seconds(2.5f);
			Play.Press(0, "Fire");
			Play.Seconds(1f);
			for (int s = 0; s < 20 && !(Viking(0).enabled && !Viking(0).IsDead); s++) Play.Seconds(0.5f);
		}

		[Fact]
		public void AfterTheDifficultysNumberOfLossesTheNextTryStartsWithArmour()
		{
			StartLevel(0, GameManager.GameDifficulty.Hard, 1);
			// The counter starts two short of Hard's first threshold: with a threshold of 3 it
			// goes 1, then 2 after the first loss (no armour), then 3 after the second, and that
			// try starts armoured.
			MatchSettingsManager.TotalGameLooseCounter = Globals.TotalGameLooseCount_Hard[0] - 2;
			LoseAndRestart(1);
			Assert.False(Viking(0).Armored);
			LoseAndRestart(1);
			Assert.Equal(Globals.TotalGameLooseCount_Hard[0], MatchSettingsManager.TotalGameLooseCounter);
			Assert.True(Viking(0).Armored);
			Assert.Equal(Globals.GameLooseWithotArmorPercentage[0], Viking(0).FlackJacket);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void OnInsanityLossesAreNotCountedAndNoTryStartsWithArmour()
		{
			StartLevel(0, GameManager.GameDifficulty.Insanity, 1);
			// Starting at a threshold, a loss on Insanity leaves the counter unchanged and gives
			// no armour.
			MatchSettingsManager.TotalGameLooseCounter = Globals.TotalGameLooseCount_Hard[1];
			LoseAndRestart(1);
			Assert.Equal(Globals.TotalGameLooseCount_Hard[1], MatchSettingsManager.TotalGameLooseCounter);
			Assert.False(Viking(0).Armored);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void TheDifficultyAndTheVikingCountScaleTheWavesIntervalLimitLaunchesAndEnemyLife()
		{
			StartLevel(0, GameManager.GameDifficulty.Medium, 1);
			EnemyWave medium = Waves()[0];
			float mediumInterval = medium.m_launchInterval, mediumLimit = medium.m_maxCountOnScene;
			int mediumLaunches = medium.m_launchCount;
			Play.Seconds(3f);
			float mediumLife = AliveEnemies()[0].Life;

			// A second StartLevel reloads the scene; Insanity with three vikings is compared
			// against the Medium single-viking values read above.
			StartLevel(0, GameManager.GameDifficulty.Insanity, 3);
			EnemyWave insane = Waves()[0];
			GameManager g = Game;
			// The interval shrinks by ExtremeModeLaunchCountPercentage: 2 s at 25 % gives 2 × 0.75
			// = 1.5 s.
			Assert.Equal(mediumInterval * (1 - g.ExtremeModeLaunchCountPercentage / 100f), insane.m_launchInterval, 3);
			// Limit and launches grow by the same percentage in integer arithmetic, so the added
			// part is truncated: 6 at 25 % gives 6 + 150 / 100 = 7.
			Assert.Equal(mediumLimit + (int)mediumLimit * g.ExtremeModeLaunchCountPercentage / 100, insane.m_maxCountOnScene);
			int perKind = mediumLaunches;
			Assert.Equal(perKind + perKind * g.ExtremeModeLaunchCountPercentage / 100, insane.m_launchCount);
			Play.Seconds(3f);
			// Enemy life grows by the extreme percentage plus the multiplayer entry at index 1: 50
			// and 20 turn a life of 100 into 170.
			float lifePercent = g.ExtremeModeEnemyLifePercentage + g.ExtremeModeMultiplayerEnemyLifePercentage[1];
			Assert.Equal(mediumLife * (1 + lifePercent / 100f), AliveEnemies()[0].Life, 3);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void AWaveNeverHasMoreEnemiesOnTheSceneThanItsLimit()
		{
			StartLevel(0, GameManager.GameDifficulty.Medium, 1);
			EnemyWave wave = Waves()[0];
			int most = 0;
			for (int s = 0; s < 24; s++)
			{
				Play.Seconds(0.5f);
				most = System.Math.Max(most, AliveEnemies().Count);
			}
			// Twelve seconds without blasting let enemies pile up; the most seen must equal the
			// limit exactly while launches remain, so the cap held the count down.
			Assert.Equal((int)wave.m_maxCountOnScene, most);
			Assert.False(wave.LaunchFinished());
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void ARestartedWaveLaunchesAgainWithTheSameIntervalLimitAndLaunches()
		{
			StartLevel(0, GameManager.GameDifficulty.Hard, 1);
			EnemyWave wave = Waves()[0];
			float interval = wave.m_launchInterval, limit = wave.m_maxCountOnScene;
			int launches = wave.m_launchCount;
			Play.Seconds(3f);

			wave.RestartEnemyLauncher();
			Assert.True(wave.enabled);
			Assert.Equal(interval, wave.m_launchInterval);
			Assert.Equal(limit, wave.m_maxCountOnScene);
			Assert.Equal(launches, wave.m_launchCount);
			BlastEnemies();
			Play.Frames(2);
			Assert.Empty(AliveEnemies());
			// After the restart and a blast that clears the scene, a new enemy comes within one
			// interval plus half a second.
			Play.Seconds(interval + 0.5f);
			Assert.NotEmpty(AliveEnemies());
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void AnInfiniteWaveGoesOnLaunchingOnceItsListedEnemiesAreOut()
		{
			StartLevel(0, GameManager.GameDifficulty.Medium, 1);
			EnemyWave wave = Waves()[0];
			wave.m_isInfinite = true;
			HashSet<Enemy> launched = new HashSet<Enemy>();
			for (int s = 0; s < 60; s++)
			{
				Play.Seconds(0.5f);
				List<Enemy> alive = AliveEnemies();
				// The set holds each enemy once, however many samples it appears in.
				launched.UnionWith(alive);
				// all but one shot, so that the wave is never beaten
				foreach (Enemy enemy in alive.Skip(1)) enemy.BulletDamage(200f);
			}
			// More than three beyond the listed launch count shows launching went on after the
			// list was out.
			Assert.True(launched.Count > wave.m_launchCount + 3, launched.Count + " of " + wave.m_launchCount);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void AGrenadeThrownAtAnotherVikingInTheCampaignHurtsItOnTouch()
		{
			StartLevel(0, GameManager.GameDifficulty.Medium, 2);
			Enemies.Run(false);
			BlastEnemies();
			Play.Frames(2);
			VikingsController gunar = Viking(0), einar = Viking(1);
			// The second viking stands 7 units right of the first, in the path of a grenade thrown
			// right.
			einar.transform.position = gunar.transform.position + new Vector3(7f, 0f, 0f);
			GameObject grenade = Object.FindObjectOfType<BonusSpawn>().WeaponBonusObjects[(int)Item.ItemType.ThrowGrenade];
			Object.Instantiate(grenade, gunar.transform.position, Quaternion.identity);
			Play.Frames(5);
			Play.Press(gunar.PlayerIndex, "WeaponDrop");
			Play.Press(gunar.PlayerIndex, "Move Horizontal", 1f);
			Play.Press(gunar.PlayerIndex, "Fire");
			Play.Seconds(2.5f);
			// The thrower's own life stays at 100.
			Assert.True(einar.IsDead);
			Assert.Equal(100f, gunar.Life);
			Assert.Empty(Play.Errors);
		}

		// ---------------------------------------------------------------- J17 enemies (world 2: its pit and floor levels send every kind)

		static GameObject EnemyPrefab(string name)
		{
			// the waves of every level of the world, the ones not running too
			return Enemies.LevelWaves.SelectMany(h => h.Cast<Transform>()).Select(t => t.GetComponent<EnemyWave>()).Where(w => w != null)
				.SelectMany(w => w.m_enemyPrefabs).First(p => p.name == name);
		}

		/// <summary>Puts an enemy from the waves' prefabs at (dx, dy) from the first viking, as a wave launches it.</summary>
		static Enemy Launch(string name, float dx, float dy)
		{
			Vector3 at = Viking(0).transform.position + new Vector3(dx, dy, 0f);
			GameObject enemy = Object.Instantiate(EnemyPrefab(name), at, Quaternion.identity);
			// Parented under EnemiesParent, so AliveEnemies and BlastEnemies treat it as a
			// launched enemy.
			enemy.transform.SetParent(Enemies.EnemiesParent);
			return enemy.GetComponent<Enemy>();
		}

		[Theory]
		[InlineData("Walker", -3f, 0f)]
		[InlineData("ExplodingWalker", -3f, 0f)]
		[InlineData("Jumper", 3f, 0f)]
		[InlineData("Faller", 5f, 0f)]
		[InlineData("Flyer", 6f, 4f)]
		[InlineData("FlyingMachineGunner", 6f, 6f)]
		[InlineData("FlyingSpiral", 6f, 4f)]
		[InlineData("BomberMan", 6f, 3f)]
		[InlineData("RocketMan", 6f, 3f)]
		public void J17_EachEnemyKindGoesForTheNearestVikingAndHurtsIt(string kind, float dx, float dy)
		{
			StartLevel(0, GameManager.GameDifficulty.Medium, 1, 2);
			Enemies.Run(false);
			BlastEnemies();
			Play.Frames(2);
			Enemy enemy = Launch(kind, dx, dy);
			float life = Viking(0).Life;
			// Up to 12 s, stopping at the first damage taken.
			for (int s = 0; s < 24 && Viking(0).Life == life; s++) Play.Seconds(0.5f);
			Assert.True(Viking(0).Life < life);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void J17_TwoFlyingSpiralsLaunchedTogetherBothStartAndOneWalkSoundPlaysAndASpiralBlastedAsItComesDies()
		{
			StartLevel(0, GameManager.GameDifficulty.Medium, 1, 2);
			Enemies.Run(false);
			BlastEnemies();
			Play.Frames(2);
			FLyingSpiral first = (FLyingSpiral)Launch("FlyingSpiral", 6f, 4f), second = (FLyingSpiral)Launch("FlyingSpiral", -6f, 4f);
			Play.Frames(2);
			Assert.Empty(Play.Errors);
			// Launched on opposite sides, exactly one of the two plays its walk sound.
			Assert.Equal(1, new[] { first, second }.Count(s => s.mainAudioSource.isPlaying));

			// two more, and a blast on one of them in the frame they come (before either has started)
			BlastEnemies();
			Play.Frames(2);
			Enemy third = Launch("FlyingSpiral", 6f, 4f);
			Launch("FlyingSpiral", -6f, 4f);
			// Blasted in the frame it was launched, before its first update; it must still die
			// without errors.
			third.BulletDamage(200f);
			Play.Frames(2);
			Assert.True(third.isDead);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void J17_AFlyingShooterShootsAndAFlyingBomberManThrowsGrenades()
		{
			StartLevel(1, GameManager.GameDifficulty.Medium, 1, 2);
			Enemies.Run(false);
			BlastEnemies();
			Launch("FlyingShooter", 6f, 6f);
			Launch("FlyingBomberMan", 6f, 3f);
			Play.Seconds(3.5f);
			Assert.NotEmpty(GameObject.FindGameObjectsWithTag("enemybullet"));
			Assert.NotEmpty(GameObject.FindGameObjectsWithTag("enemygrenade"));
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void J17_AnEnemyShotDeadCountsForTheShooterAndTowardTheWeaponsMastery()
		{
			StartLevel(0, GameManager.GameDifficulty.Medium, 1, 2);
			Enemies.Run(false);
			BlastEnemies();
			Play.Frames(2);
			// a pistol where the viking stands (as a bonus spawn puts one), picked up
			GameObject pistol = Object.FindObjectOfType<BonusSpawn>().WeaponBonusObjects[(int)Item.ItemType.Pistol];
			Object.Instantiate(pistol, Viking(0).transform.position, Quaternion.identity);
			Play.Frames(5);
			Play.Press(0, "WeaponDrop");
			int kills = Viking(0).KillCount;
			// Set at the mastery count, so the next pistol kill stores the achievement.
			AchievementsList.GlobalPistolKillCounter = AchievementsList.WEAPON_MASTERY_KILL_COUNT;
			Enemy walker = Launch("Walker", 5f, 0f);
			Play.Frames(10);
			// Up to ten Fire presses, stopping once the walker is destroyed (Unity's null check).
			for (int s = 0; s < 10 && walker; s++) Play.Press(0, "Fire");
			Assert.True(walker == null);
			Assert.Equal(kills + 1, Viking(0).KillCount);
			Assert.Equal((kills + 1).ToString(), Viking(0).KillCountTextObject.GetComponent<UnityEngine.UI.Text>().text);
			Assert.Contains(AchievementsList.PISTOL_500_KILL, SteamUserStats.StoredAchievements);
			Assert.Empty(Play.Errors);
		}
	}
}
