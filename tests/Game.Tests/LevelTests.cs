/*
 * Runs two-viking versus matches in each world's first level and checks the levels' features:
 * portals, big portals wrapping across the screen and up from the pit, the battut, rockfalls, item
 * respawn, camera shake, turned gravity and the turning world, then music and sound volumes,
 * pausing and the random sound picker. Match loads the world, prepares the match and steps frame
 * by frame until GameIsStarted. Walk drives a player's stick for a bounded time and always
 * releases it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class LevelTests
	{
		/// <summary>A local versus match (DeathMatch unless told) of two vikings in the world's first level, run until the
		/// fight countdown is over: the first tutorial is dismissed with Fire (the keyboard's button).</summary>
		static GameManager Match(int world, int matchType = 0, Dictionary<string, object> saved = null)
		{
			// Saved values reach Play.Start, so a test can begin with stored settings such as the
			// music volume.
			Play.Start("GameScene_" + world, 0, saved);
			Host.Scenes.PrepareVersus(matchType, 2);
			Play.Frames(2);
			Play.Press(0, "Fire");
			GameManager game = Object.FindObjectOfType<GameManager>();
			// 20 × 60 frames: 20 s at 60 frames a second before the assert gives up.
			for (int i = 0; i < 20 * 60 && !game.GameIsStarted; i++) Play.Frames(1);
			Assert.True(game.GameIsStarted);
			return game;
		}

		/// <summary>
		/// The vikings are told apart by their clone names.
		/// </summary>
		static VikingsController Viking(string name) { return Play.Find(name + "(Clone)").GetComponent<VikingsController>(); }

		static T Level<T>(string name) where T : Component
		{
			// First throws if no component of that type has the name.
			return Object.FindObjectsOfType<T>().First(c => c.name == name);
		}

		/// <summary>Holds the stick of a player until the condition holds (at most some seconds); true if it did.</summary>
		static bool Walk(int player, float direction, System.Func<bool> until, float seconds = 6f)
		{
			Rewired.ReInput.SetInput(player, "Move Horizontal", direction);
			bool reached = false;
			// The condition is checked before each frame, so one already true returns at once; the
			// default 6 s allows at most 360 frames, and the stick is released even on timeout.
			for (int i = 0; i < seconds * 60 && !(reached = until()); i++) Play.Frames(1);
			Rewired.ReInput.SetInput(player, "Move Horizontal", 0);
			return reached;
		}

		static Vector3 Low(Bounds b) { return b.center - b.extents; }
		static Vector3 High(Bounds b) { return b.center + b.extents; }

		static AudioSource Music() { return Play.Find("MusicManager").GetComponent<AudioSource>(); }

		// ---------------------------------------------------------------- J14 level features

		[Fact]
		public void J14_AVikingWalkingIntoAPortalComesOutBesideTheOtherPortal()
		{
			Match(1);
			VikingsController gunar = Viking("Gunar");
			Transform exit = Play.Find("Portal_2").transform;

			// Walking left, x can turn positive only through the portal.
			Assert.True(Walk(0, -1, () => gunar.transform.position.x > 0f));

			// Out 1.5 to 2.5 units left of Portal_2, at its height to one decimal.
			Assert.InRange(gunar.transform.position.x, exit.position.x - 2.5f, exit.position.x - 1.5f);
			Assert.Equal(exit.position.y, gunar.transform.position.y, 1);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void PortalSendsAVikingOutOnTheSideItCameFrom()
		{
			Match(1);
			VikingsController einar = Viking("Einar");
			Portal entry = Play.Find("Portal_2").GetComponent<Portal>();
			Transform exit = Play.Find("Portal_1").transform;

			// Einar walks right into Portal_2: he came in from its left, so he comes out on the right of Portal_1
			Assert.True(Walk(1, 1, () => einar.transform.position.x < 0f));

			// The entry portal records which side it was entered from.
			Assert.Equal(Portal.PortalInDirection.LeftIn, entry.CurrentPortalInDirection);
			Assert.InRange(einar.transform.position.x, exit.position.x + 1.5f, exit.position.x + 2.5f);
		}

		[Fact]
		public void AVikingComingDownOntoAPortalComesOutBesideTheOtherOnTheFloor()
		{
			Match(1);
			VikingsController gunar = Viking("Gunar");
			VikingsController einar = Viking("Einar");
			Portal entry = Play.Find("Portal_1").GetComponent<Portal>();
			Transform exit = Play.Find("Portal_2").transform;

			// Gunar comes down onto Portal_1 a little right of its middle, as down the wall beside it: he came in from its
			// right, so he comes out on the left of Portal_2 and stands on the floor, as Einar does
			gunar.transform.position = entry.transform.position + new Vector3(0.2f, 4f, 0f);
			// Two seconds for the fall through the portal and the landing.
			Play.Seconds(2f);

			Assert.Equal(Portal.PortalInDirection.RightIn, entry.CurrentPortalInDirection);
			Assert.InRange(gunar.transform.position.x, exit.position.x - 2.5f, exit.position.x - 1.5f);
			Assert.Equal(einar.transform.position.y, gunar.transform.position.y, 1);
		}

		[Fact]
		public void BigPortalsWrapAVikingAcrossTheScreenAndFromTheBottomToTheTop()
		{
			Match(4);
			VikingsController gunar = Viking("Gunar");
			VikingsController einar = Viking("Einar");
			Collider2D right = Play.Find("BigPortal_4").GetComponent<Collider2D>();
			Collider2D top = Play.Find("BigPortal_1").GetComponent<Collider2D>();

			// off the left edge: out before the right portal (its inner edge)
			Assert.True(Walk(0, -1, () => gunar.transform.position.x > 0f));
			// The right big portal's low x is its inner edge, so he lands between x 15 and it.
			Assert.InRange(gunar.transform.position.x, 15f, Low(right.bounds).x);
			// down the pit: out below the top portal
			Assert.True(Walk(1, -1, () => einar.transform.position.y > 0f));
			Assert.InRange(einar.transform.position.y, 5f, Low(top.bounds).y);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void ARocketFiredOffTheLeftEdgeComesInFromTheRightAndHitsTheVikingThere()
		{
			Match(4);
			VikingsController einar = Viking("Einar");
			// Gunar starts on a rocket launcher: he takes it, turns left and fires
			Play.Press(0, "WeaponDrop");
			Play.Press(0, "Move Horizontal", -1);
			// Fire held two frames then released: one rocket.
			Rewired.ReInput.SetInput(0, "Fire", 1);
			Play.Frames(2);
			Rewired.ReInput.SetInput(0, "Fire", 0);
			GrenadeLauncher rocket = Object.FindObjectOfType<GrenadeLauncher>();
			List<float> path = new List<float>();
			// The rocket's x is recorded each frame for up to 60 frames or until it is destroyed.
			for (int i = 0; i < 60 && rocket != null; i++)
			{
				path.Add(rocket.transform.position.x);
				Play.Frames(1);
			}

			// Past x −20 on the left yet last seen beyond 15 on the right, so it wrapped, and the
			// second viking lost life.
			Assert.True(path.Min() < -20f);
			Assert.True(path.Last() > 15f);
			Assert.True(einar.Life < 100f);
		}

		[Fact]
		public void TheFlagFallingIntoThePitComesOutAtTheTop()
		{
			Match(4, 2);
			// Match type 2 has flags; only the one active in the hierarchy is used.
			Flag flag = Object.FindObjectsOfType<Flag>().Single(f => f.gameObject.activeInHierarchy);
			Collider2D top = Play.Find("BigPortal_1").GetComponent<Collider2D>();

			flag.transform.position = new Vector3(0f, -11f, 0f);
			// Dropped into the pit at y −11, with up to 60 frames to come back above 0.
			for (int i = 0; i < 60 && flag.transform.position.y < 0f; i++) Play.Frames(1);

			Assert.InRange(flag.transform.position.y, 5f, Low(top.bounds).y);
			Assert.True(flag.BigTeleportFlag);
		}

		[Fact]
		public void TheBattutThrowsAVikingLandingOnItBackUp()
		{
			Match(3);
			VikingsController gunar = Viking("Gunar");
			Animator battut = Play.Find("Battut").GetComponent<Animator>();

			// The animator turns to Jump when the viking lands; he then rises near the middle,
			// between x −4 and 4.
			Assert.True(Walk(0, 1, () => battut.state == "Jump"));

			Assert.True(gunar.GetComponent<Rigidbody2D>().velocity.y > 0f);
			Assert.InRange(gunar.transform.position.x, -4f, 4f);
		}

		[Fact]
		public void AFallingRockKillsTheVikingUnderItAndIsGoneWithItsFall()
		{
			Match(2);
			VikingsController gunar = Viking("Gunar");
			// The lowest x is the corner rock; its parent holds the RockFall.
			Rock cornerRock = Object.FindObjectsOfType<Rock>().OrderBy(r => r.transform.position.x).First();
			RockFall cornerFall = cornerRock.transform.parent.GetComponent<RockFall>();

			// to the left wall, under the corner rock, and wait for it
			Walk(0, -1, () => false, 1f);
			for (int i = 0; i < 10 * 60 && cornerRock != null; i++) Play.Frames(1);

			Assert.True(cornerRock == null);
			// The RockFall is gone with its rock, and the viking under it is dead with no life
			// left.
			Assert.True(cornerFall == null);
			Assert.True(gunar.IsDead);
			Assert.Equal(0f, gunar.Life);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void AnItemTakenFromItsSpawnComesAgainAfterTheSpawnTime()
		{
			Match(1);
			VikingsController gunar = Viking("Gunar");
			BonusSpawn spawn = Play.Find("ItemSpawnLeft").GetComponent<BonusSpawn>();
			Assert.Equal(1, spawn.transform.childCount);

			// Half a unit above the spawn; WeaponDrop then takes its only child.
			gunar.transform.position = spawn.transform.position + new Vector3(0, 0.5f, 0);
			Play.Seconds(0.5f);
			Play.Press(0, "WeaponDrop");
			Assert.Equal(0, spawn.transform.childCount);
			// After NextSpawnTime plus half a second an Item is its child again.
			Play.Seconds(spawn.NextSpawnTime + 0.5f);
			Assert.Equal(1, spawn.transform.childCount);
			Assert.NotNull(spawn.GetComponentInChildren<Item>());
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void ABlastShakesTheCameraAroundItsPlaceForAMomentThenItIsBack()
		{
			Match(1);
			// Three seconds let the camera settle before its resting place is read.
			Play.Seconds(3f);
			ScreenShake shake = Camera.main.GetComponent<ScreenShake>();
			Vector3 rest = Camera.main.transform.position;

			// what a grenade's, a rocket's or a boss's blast does
			shake.ShakeEnabled = true;
			List<Vector3> shaken = new List<Vector3>();
			for (int i = 0; i < 6; i++)
			{
				Play.Frames(1);
				shaken.Add(Camera.main.transform.position);
			}
			Assert.True(shaken.Distinct().Count() > 1);
			// Every shaken position stays within 1.5 × ShakeAmount of rest; after ShakeTime it is
			// back within 0.05.
			Assert.All(shaken, p => Assert.InRange(Vector2.Distance(p, rest), 0f, shake.ShakeAmount * 1.5f));

			Play.Seconds(shake.ShakeTime);
			Assert.InRange((Camera.main.transform.position - rest).magnitude, 0f, 0.05f);
		}

		[Fact]
		public void RunWorldTurnsTheGravityOverAndTheVikingsFallToTheCeiling()
		{
			Match(6);
			VikingsController gunar = Viking("Gunar");

			Assert.True(Physics2D.gravity.y > 0f);
			Assert.True(Walk(0, -1, () => gunar.transform.position.y > 8f));
			Assert.True(gunar.GetComponent<Rigidbody2D>().velocity.y >= 0f);
			Play.Seconds(0.5f);
			// Half a second later the collider's top meets the ceiling's bottom to one decimal: he
			// rests against it.
			Assert.Equal(Low(Play.Find("Ceiling").GetComponent<Collider2D>().bounds).y, High(gunar.GetComponent<Collider2D>().bounds).y, 1);
		}

		[Fact]
		public void RunWorldSetsTheWorldTurningASecondAfterTheLevelStarts()
		{
			Play.Start("GameScene_5");
			Host.Scenes.PrepareVersus(0, 2);
			for (int i = 0; i < 60 && Object.FindObjectOfType<RunWorld>() == null; i++) Play.Frames(1);
			Transform world = Object.FindObjectOfType<RunWorld>().transform;
			Quaternion still = world.rotation;

			// Off at 0.8 s, on and turned by 1.2 s, so the turning starts between them.
			Play.Seconds(0.8f);
			Assert.False(world.GetComponent<Animator>().enabled);
			Assert.Equal(still, world.rotation);
			Play.Seconds(0.4f);
			Assert.True(world.GetComponent<Animator>().enabled);
			Assert.NotEqual(still, world.rotation);
		}

		// ---------------------------------------------------------------- J20 music and sound

		[Fact]
		public void J20_TheWorldsMusicPlaysInItsMatchAtTheSavedVolume()
		{
			Match(3, saved: new Dictionary<string, object> { { GlobalGameSoundManager.MUSIC_VOLUME_KEY, 0.5f } });

			Vector2 limit = Play.Find("MusicManager").GetComponent<MusicManager>().InGameMusicVolumeLimiter;
			Assert.True(Music().isPlaying);
			Assert.Equal("world_3_music", Music().clip.name);
			// Saved 0.5 gives the limiter's midpoint: limits 0.2 and 0.6 give 0.4.
			Assert.Equal(limit.x + (limit.y - limit.x) * 0.5f, Music().volume, 4);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void TheFifthWorldsMusicIsALittleLouderUnlessTheMusicIsOff()
		{
			Match(5, saved: new Dictionary<string, object> { { GlobalGameSoundManager.MUSIC_VOLUME_KEY, 0.5f } });
			Vector2 limit = Play.Find("MusicManager").GetComponent<MusicManager>().InGameMusicVolumeLimiter;
			Assert.Equal("world_5_music", Music().clip.name);
			// World 5 adds 0.1 to that value, but a saved volume of 0 stays 0, not 0.1.
			Assert.Equal(limit.x + (limit.y - limit.x) * 0.5f + 0.1f, Music().volume, 4);

			Match(5, saved: new Dictionary<string, object> { { GlobalGameSoundManager.MUSIC_VOLUME_KEY, 0f } });
			Assert.Equal(0f, Music().volume, 4);
		}

		[Fact]
		public void BossMusicTakesOverAndStaysUntilTheMusicIsStopped()
		{
			Match(2);
			MusicManager music = Play.Find("MusicManager").GetComponent<MusicManager>();

			// Once boss music plays, a call with false last still keeps it; only the call with
			// false first stops the music.
			music.PlayInGameMusic(true, 2, true);
			Assert.Equal("boss_music", Music().clip.name);
			music.PlayInGameMusic(true, 2, false);
			Assert.Equal("boss_music", Music().clip.name);
			Assert.True(Music().isPlaying);

			music.PlayInGameMusic(false, 0, false);
			Assert.False(Music().isPlaying);
		}

		[Fact]
		public void PausingHalvesTheMusicAndPausesTheVikingsSoundsUntilTheGameGoesOn()
		{
			Match(1);
			float volume = Music().volume;
			CharacterSoundManager sounds = Viking("Gunar").GetComponentInChildren<CharacterSoundManager>();
			AudioSource jetpack = sounds.JetPackSfxGameObject.GetComponents<AudioSource>()[1];
			sounds.PlayJetpackSound(true);
			Assert.True(jetpack.isPlaying);

			// Start pauses: music halves and the jetpack sound pauses; Start again restores both.
			Play.Press(0, "Start");
			Assert.Equal(volume / 2f, Music().volume, 4);
			Assert.False(jetpack.isPlaying);

			Play.Press(0, "Start");
			Assert.Equal(volume, Music().volume, 4);
			Assert.True(jetpack.isPlaying);
		}

		[Fact]
		public void TheVikingsSoundsPlayAtTheSavedSoundVolume()
		{
			Match(1, saved: new Dictionary<string, object> { { GlobalGameSoundManager.SOUND_VOLUME_KEY, 0.4f } });

			SfxManager death = Viking("Einar").GetComponentInChildren<CharacterSoundManager>().DeathSfxGameObject.GetComponent<SfxManager>();
			// Each source sits at 0.4 of the way through SoundVolumeLimit: limits 0 and 1 give
			// 0.4.
			foreach (AudioSource source in death.GetComponents<AudioSource>())
				Assert.Equal(death.SoundVolumeLimit.x + (death.SoundVolumeLimit.y - death.SoundVolumeLimit.x) * 0.4f, source.volume, 4);
		}

		[Fact]
		public void ARandomSoundIsNotPlayedAgainUntilItsListIsUsedUp()
		{
			Match(1);
			// The first AudioSource on this new object is the one whose LastOneShot is read below.
			GameObject holder = new GameObject("Sfx", typeof(AudioSource), typeof(AudioSource), typeof(SfxManager));
			SfxManager sfx = holder.GetComponent<SfxManager>();
			sfx.SoundsArray = Enumerable.Range(1, 6).Select(i => new AudioClip("clip_" + i, 0.2f)).ToArray();
			sfx.RandomSoundsMinimalLimit = 2;
			// One frame for the SfxManager to set itself up before playing.
			Play.Frames(1);

			// six clips, refilled when two are left: four different clips, then the list starts over
			List<string> played = new List<string>();
			// Three rounds of four: each round's clips differ, and more than four distinct clips
			// overall show the list was refilled.
			for (int round = 0; round < 3; round++)
			{
				List<string> taken = new List<string>();
				for (int i = 0; i < 4; i++)
				{
					sfx.PlaySfx(true);
					taken.Add(holder.GetComponent<AudioSource>().LastOneShot.name);
				}
				Assert.Equal(4, taken.Distinct().Count());
				played.AddRange(taken);
			}
			Assert.True(played.Distinct().Count() > 4);
		}
	}
}
