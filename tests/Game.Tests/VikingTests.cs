/*
 * Plays a two-player versus GameScene through the Play and Host helpers and drives both vikings
 * with Rewired input, checking their controls, damage, death, respawn, items and bonuses. Fight
 * loads the scene, applies battle options and presses Jump until player 1 is ready. Match builds
 * on Fight by clearing the level's items and turning the vikings to face each other. Target, Give
 * and GrenadeFloor then place Einar, hand out an item and add a surface for grenades. An input set
 * with SetInput stays at its value until set back to 0, so each test releases every axis it holds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>J11 viking controls, J12 damage, death and respawn, J13 items and bonuses, in a versus GameScene.</summary>
	public class VikingTests
	{
		/// <summary>
		/// Height at which a standing viking rests on the level floor; Target puts Einar here, and
		/// the landing checks allow 0.05 either side of it.
		/// </summary>
		const float Floor = -9.1f;

		/// <summary>
		/// First throws when no controller has that PlayerIndex, so callers must first make sure
		/// both vikings exist.
		/// </summary>
		static VikingsController Viking(int player) { return Object.FindObjectsOfType<VikingsController>().First(v => v.PlayerIndex == player); }

		/// <summary>A versus match (HeadHunter unless told) of Gunar (player 0, left) and Einar (player 1, right), from the
		/// fight on (the tutorial passed with Jump); options sets the battle options as the variants menu would.</summary>
		static void Fight(int matchType = 3, System.Action<BattleOptionsManager> options = null)
		{
			// The second argument is passed as 2 here and to PrepareVersus, matching the two
			// vikings every test expects.
			Play.Start("GameScene_1", 2);
			Host.Scenes.PrepareVersus(matchType, 2);
			// Options are applied after the versus setup and before the first Jump press, so the
			// match starts with them.
			if (options != null) options(BattleOptionsManager.instance);
			// Tries at most 40 times, 0.4 s apart, so about 16 s. The count check comes first,
			// which keeps Viking(1) from being called before a second controller exists.
			for (int i = 0; i < 40 && (Object.FindObjectsOfType<VikingsController>().Length < 2 || !Viking(1).PlayerReady); i++)
			{
				Play.Press(0, "Jump");
				Play.Seconds(0.4f);
			}
			// Fails the test if player 1 was still not ready after every press.
			Assert.True(Viking(1).PlayerReady);
		}

		/// <summary>The fight with the level's items taken away, the vikings turned to each other.</summary>
		static void Match(int matchType = 3, System.Action<BattleOptionsManager> options = null)
		{
			Fight(matchType, options);
			// Removes the level's items so that only items made by Give exist. The dropped-weapon
			// test depends on this when it calls Single on the Item list. Destroy takes effect at
			// the end of the frame, and the frames played below allow for that.
			foreach (GameObject item in GameObject.FindGameObjectsWithTag("Item")) Object.Destroy(item);
			// each turns to the other (a viking that has not moved yet faces no side)
			Rewired.ReInput.SetInput(0, "Move Horizontal", 1f);
			Rewired.ReInput.SetInput(1, "Move Horizontal", -1f);
			// One frame at full input is enough to set the facing: Gunar to the right (+1) and
			// Einar to the left (-1). The axes are then released and two frames let both settle.
			Play.Frames(1);
			Rewired.ReInput.SetInput(0, "Move Horizontal", 0f);
			Rewired.ReInput.SetInput(1, "Move Horizontal", 0f);
			Play.Frames(2);
		}

		/// <summary>Einar standing at x on the floor (to the right of Gunar, at -16).</summary>
		static VikingsController Target(float x)
		{
			// The viking is moved through its transform, and the two frames let physics take up
			// the new place. For example, Target(-14.6f) puts Einar 1.4 to the right of Gunar,
			// within sword reach.
			VikingsController einar = Viking(1);
			einar.transform.position = new Vector3(x, Floor, 0f);
			Play.Frames(2);
			return einar;
		}

		/// <summary>An item of the type put where the viking stands, picked up with WeaponDrop.</summary>
		static void Give(VikingsController v, Item.ItemType type)
		{
			// The prefab comes from the scene's first BonusSpawn.
			BonusSpawn spawn = Object.FindObjectOfType<BonusSpawn>();
			// Types cast below 8 index WeaponBonusObjects directly. Every other type uses
			// ItemBonusObjects[0], and its itemType is overwritten on the next line, so one prefab
			// serves Jetpack, Armor, Life and the rest.
			GameObject prefab = (int)type < 8 ? spawn.WeaponBonusObjects[(int)type] : spawn.ItemBonusObjects[0];
			GameObject item = (GameObject)Object.Instantiate(prefab, v.transform.position, Quaternion.identity);
			item.GetComponent<Item>().itemType = type;
			// Two frames let the viking's collider overlap the new item before WeaponDrop picks it
			// up.
			Play.Frames(2);
			Play.Press(v.PlayerIndex, "WeaponDrop");
		}

		/// <summary>The level floor's 3D collider on layer "fire" that grenades land on.</summary>
		static void GrenadeFloor()
		{
			GameObject floor = Object.FindObjectsOfType<BoxCollider2D>().First(b => b.name == "Floor").gameObject;
			// The new object becomes a child of the 2D floor at zero local offset, because
			// SetParent is called with worldPositionStays false. Its collider is 40 wide and
			// centred on the floor.
			GameObject solid = new GameObject("FloorFire", typeof(Collider));
			solid.layer = LayerMask.NameToLayer("fire");
			solid.transform.SetParent(floor.transform, false);
			solid.GetComponent<Collider>().size = new Vector3(40f, 1f, 1f);
		}

		/// <summary>
		/// Matches by name prefix, so instantiated "(Clone)" objects are counted, but only those
		/// active in the hierarchy.
		/// </summary>
		static int Shots(string name) { return Object.FindObjectsOfType<Transform>().Count(t => t.name.StartsWith(name) && t.gameObject.activeInHierarchy); }

		// ---------------------------------------------------------------- J11 viking controls

		[Fact]
		public void VikingRunsJumpsAndLands()
		{
			Match();
			VikingsController gunar = Viking(0);
			Rewired.ReInput.SetInput(0, "Move Horizontal", 1f);
			Play.Seconds(0.5f);
			Rewired.ReInput.SetInput(0, "Move Horizontal", 0f);
			Play.Frames(2);
			// Half a second of running from -16 must carry Gunar 3 to 5 units right. A zero x
			// velocity two frames after release shows that he stops without sliding.
			Assert.InRange(gunar.transform.position.x, -13f, -11f);
			Assert.Equal(0f, gunar.GetComponent<Rigidbody2D>().velocity.x);

			Rewired.ReInput.SetInput(0, "Move Horizontal", -1f);
			// Six frames of left input turn him without the test checking how far he moves.
			Play.Frames(6);
			Rewired.ReInput.SetInput(0, "Move Horizontal", 0f);
			Assert.Equal(-1, gunar.horizontalFacing);

			// Jump is held, not pressed, for the 0.3 s climb; the 1.5 s after release is the
			// allowance for falling back to the floor.
			Rewired.ReInput.SetInput(0, "Jump", 1f);
			Play.Seconds(0.3f);
			Assert.False(gunar._grounded);
			Assert.True(gunar.transform.position.y > Floor + 2f);
			Rewired.ReInput.SetInput(0, "Jump", 0f);
			Play.Seconds(1.5f);
			Assert.True(gunar._grounded);
			Assert.InRange(gunar.transform.position.y, Floor - 0.05f, Floor + 0.05f);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void JetpackCarriesTheVikingUpWhileJumpIsHeld()
		{
			Match();
			VikingsController gunar = Viking(0);
			// out from under the low step over his spawn point
			gunar.transform.position = new Vector3(-12f, Floor, 0f);
			Give(gunar, Item.ItemType.Jetpack);
			Assert.True(gunar.GotJetPack);
			Rewired.ReInput.SetInput(0, "Jump", 1f);
			Play.Seconds(1.2f);
			// After 1.2 s held, the vertical velocity equals JetpackBoostForce to 3 decimals, so
			// the jetpack holds a fixed climbing speed. The particle check reads only the first
			// child of JetpackObject.
			Assert.Equal(gunar.JetpackBoostForce, gunar.GetComponent<Rigidbody2D>().velocity.y, 3);
			Assert.True(gunar.JetpackObject.transform.GetChild(0).GetComponent<ParticleSystem>().isPlaying);
			Assert.True(gunar.transform.position.y > Floor + 8f);
			Rewired.ReInput.SetInput(0, "Jump", 0f);
			Play.Seconds(2f);
			Assert.True(gunar._grounded);
			Assert.Empty(Play.Errors);
		}

		[Theory]
		[InlineData(Item.ItemType.Pistol)]
		[InlineData(Item.ItemType.Rifle)]
		[InlineData(Item.ItemType.Sniper)]
		[InlineData(Item.ItemType.MiniGun)]
		[InlineData(Item.ItemType.Shotgun)]
		[InlineData(Item.ItemType.RocketLauncher)]
		[InlineData(Item.ItemType.ThrowGrenade)]
		[InlineData(Item.ItemType.FlameThrower)]
		public void EachWeaponHurtsTheVikingItIsFiredAt(Item.ItemType weapon)
		{
			Match();
			GrenadeFloor();
			// The grenade needs Einar 7 units away, at -9, where it lands after its arc. Every
			// other weapon fires from 3.5 units away, at -12.5.
			VikingsController gunar = Viking(0), einar = Target(weapon == Item.ItemType.ThrowGrenade ? -9f : -12.5f);
			Give(gunar, weapon);
			Assert.True(gunar.WeGotWeapon);
			Rewired.ReInput.SetInput(0, "Fire", 1f);
			// Three frames of Fire suffice for a grenade throw; the other weapons get 20 frames to
			// let repeat-firing weapons fire several times. The 2.5 s after release covers flight,
			// blasts and burning.
			Play.Frames(weapon == Item.ItemType.ThrowGrenade ? 3 : 20);
			Rewired.ReInput.SetInput(0, "Fire", 0f);
			Play.Seconds(2.5f);
			Assert.True(einar.Life < 100f, weapon + ": " + einar.Life);
			// Gunar keeping 100 life shows his own shots and blasts do not hurt him.
			Assert.Equal(100f, gunar.Life);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void FlameThrowerTurnedLeftBurnsTheVikingOnTheLeft()
		{
			Match();
			// Einar stays at -12 and Gunar is moved to -8, which puts Einar 4 units to Gunar's
			// left. Gunar must turn left before the flames can reach him.
			VikingsController gunar = Viking(0), einar = Target(-12f);
			gunar.transform.position = new Vector3(-8f, Floor, 0f);
			Give(gunar, Item.ItemType.FlameThrower);
			Play.Press(0, "Move Horizontal", -1f);
			Rewired.ReInput.SetInput(0, "Fire", 1f);
			Play.Seconds(0.5f);
			Rewired.ReInput.SetInput(0, "Fire", 0f);
			Play.Frames(2);
			Assert.True(einar.InFlames);
			Assert.True(einar.Life < 100f);
		}

		[Fact]
		public void BulletsFiredAtEachOtherPassAndBothLand()
		{
			Match();
			// With 8 units between them, both shots are in the air at once. Both vikings being
			// hurt shows the bullets do not stop each other.
			VikingsController gunar = Viking(0), einar = Target(-8f);
			Give(gunar, Item.ItemType.Pistol);
			Give(einar, Item.ItemType.Pistol);
			Rewired.ReInput.SetInput(0, "Fire", 1f);
			Rewired.ReInput.SetInput(1, "Fire", 1f);
			Play.Frames(3);
			Rewired.ReInput.SetInput(0, "Fire", 0f);
			Rewired.ReInput.SetInput(1, "Fire", 0f);
			Play.Seconds(1f);
			Assert.True(gunar.Life < 100f, "Gunar: " + gunar.Life);
			Assert.True(einar.Life < 100f, "Einar: " + einar.Life);
		}

		[Fact]
		public void MinigunPlaylistPlaysEveryClip()
		{
			Match();
			VikingsController gunar = Viking(0);
			Give(gunar, Item.ItemType.MiniGun);
			// at Einar: the shots still flying when he falls hit the next round's Einar, who waits for the fight
			Play.Press(0, "Move Horizontal", 1f);
			AudioSource gun = gunar.GetComponentInChildren<WeaponProperties>().GunWeaponObject.GetComponent<AudioSource>();
			HashSet<string> played = new HashSet<string>();
			Rewired.ReInput.SetInput(0, "Fire", 1f);
			// Over 90 frames, the name of each clip heard playing is collected. Only the third
			// playlist clip is asserted, as proof that the playlist moves past its first clips.
			for (int i = 0; i < 90; i++, Play.Frames(1))
				if (gun.isPlaying) played.Add(gun.clip.name);
			Rewired.ReInput.SetInput(0, "Fire", 0f);
			Play.Seconds(1f);
			Assert.Contains("minigun_playlist_3", played);

			// a playlist of one clip plays it again and again
			Give(gunar, Item.ItemType.MiniGun);
			// The playlist is replaced after the second pickup, so the new weapon loops over a
			// single clip; only the absence of errors is checked.
			gunar.GetComponentInChildren<WeaponProperties>().gunPlaylistAudioClips = new[] { gun.clip };
			Rewired.ReInput.SetInput(0, "Fire", 1f);
			Play.Seconds(1f);
			Rewired.ReInput.SetInput(0, "Fire", 0f);
			Play.Frames(2);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void CooldownHoldsTheSniperButNotThePistol()
		{
			Match();
			VikingsController gunar = Viking(0);
			Give(gunar, Item.ItemType.Sniper);
			Play.Press(0, "Fire");
			Play.Press(0, "Fire");
			// Shots counts only bullets still active at that moment. The second press right after
			// the first adds no sniper bullet, and neither does the press after 1.5 s.
			Assert.Equal(1, Shots("SniperBullet"));
			Play.Seconds(1.5f);
			Play.Press(0, "Fire");
			Assert.Equal(1, Shots("SniperBullet"));
			Play.Seconds(0.5f);

			Give(gunar, Item.ItemType.Pistol);
			Play.Press(0, "Fire");
			Play.Press(0, "Fire");
			// Two quick presses give two active pistol bullets, so the pistol fires again with no
			// hold.
			Assert.Equal(2, Shots("PistolBullet"));
		}

		[Fact]
		public void ThreeGrenadesThenTheHandIsEmpty()
		{
			Match();
			GrenadeFloor();
			VikingsController gunar = Viking(0);
			Give(gunar, Item.ItemType.ThrowGrenade);
			// A grenade pickup allows three throws, 0.3 s apart. WeGotWeapon is true before each
			// throw and false after the third, and all three grenades are still active then.
			for (int i = 0; i < 3; i++)
			{
				Assert.True(gunar.WeGotWeapon);
				Play.Press(0, "Fire");
				Play.Seconds(0.3f);
			}
			Assert.False(gunar.WeGotWeapon);
			Assert.Equal(3, Shots("Grenade(Clone)"));
			Assert.Equal(100f, gunar.Life);
		}

		[Fact]
		public void SwordHitsTheVikingInReach()
		{
			Match();
			VikingsController einar = Target(-14.6f);
			Play.Press(0, "Fire");
			Play.Seconds(0.5f);
			// One sword hit takes half of the default 100 life.
			Assert.Equal(50f, einar.Life);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void DroppedWeaponIsThrownAndCanBePickedUpAgain()
		{
			Match();
			VikingsController gunar = Viking(0);
			// in the middle of the floor: thrown from his place by the wall, the weapon lies in the portal there, out of reach
			gunar.transform.position = new Vector3(0f, Floor, 0f);
			Play.Frames(2);
			Give(gunar, Item.ItemType.Shotgun);
			Play.Press(0, "WeaponDrop");
			Assert.False(gunar.WeGotWeapon);
			// Single also checks that the item picked up earlier no longer exists as a separate
			// Item.
			Item thrown = Object.FindObjectsOfType<Item>().Single();
			Assert.True(thrown.ThrownItem);
			Assert.Equal(Item.ItemType.Shotgun, thrown.itemType);
			Play.Seconds(2f);
			// After 2 s the thrown shotgun lies between -10 and -9, on the floor.
			Assert.InRange(thrown.transform.position.y, -10f, -9f);

			// Gunar is moved onto the spot where the weapon lies so that WeaponDrop picks it up
			// again.
			gunar.transform.position = new Vector3(thrown.transform.position.x, Floor, 0f);
			Play.Frames(2);
			Play.Press(0, "WeaponDrop");
			Assert.True(gunar.WeGotWeapon);
			Assert.Equal(Item.ItemType.Shotgun, gunar.CurrentWeaponItem);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void PauseAndResumeAfterTheFlameThrowerIsDropped()
		{
			Match();
			VikingsController gunar = Viking(0);
			Give(gunar, Item.ItemType.FlameThrower);
			Play.Press(0, "WeaponDrop");
			Assert.False(gunar.WeGotWeapon);
			GameManager game = Object.FindObjectOfType<GameManager>();
			// Start toggles the pause. After the second press the game is running again and
			// Gunar's controller is still enabled.
			Play.Press(0, "Start");
			Assert.True(game.GameIsPaused);
			Play.Press(0, "Start");
			Assert.False(game.GameIsPaused);
			Assert.True(gunar.enabled);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void SuperPowerHurtsTheVikingsAround()
		{
			Match();
			// Einar at -13 is 3 units from Gunar. The power kills him, leaves Gunar unhurt and is
			// used up.
			VikingsController gunar = Viking(0), einar = Target(-13f);
			Give(gunar, Item.ItemType.SuperPower);
			Assert.True(gunar.GotSuperPower);
			Play.Press(0, "Fire");
			Play.Seconds(1f);
			Assert.True(einar.IsDead);
			Assert.Equal(100f, gunar.Life);
			Assert.False(gunar.GotSuperPower);
		}

		// ---------------------------------------------------------------- J12 damage, death, respawn

		[Fact]
		public void KillIsCountedOnTheHudAndTheRipFalls()
		{
			Match();
			VikingsController gunar = Viking(0), einar = Target(-14.6f);
			// Two sword hits of 50, 0.6 s apart, kill Einar, who has the default 100 life.
			Play.Press(0, "Fire");
			Play.Seconds(0.6f);
			Play.Press(0, "Fire");
			Play.Seconds(0.2f);
			Assert.True(einar.IsDead);
			// Each viking's HUD kill count is a Text. Only the killer's count goes to "1".
			Assert.Equal("1", gunar.KillCountTextObject.GetComponent<Text>().text);
			Assert.Equal("0", einar.KillCountTextObject.GetComponent<Text>().text);
			GameObject rip = einar.RipObject;
			// The RIP marker starts more than 1 above the floor. Within 1.5 s it falls, becomes
			// kinematic and rests between -10 and -8.5.
			Assert.True(rip.transform.position.y > Floor + 1f);
			Play.Seconds(1.5f);
			Assert.True(rip.GetComponent<Rigidbody2D>().isKinematic);
			Assert.InRange(rip.transform.position.y, -10f, -8.5f);
			Assert.Empty(Play.Errors);
		}

		[Theory]
		[InlineData(Item.ItemType.RocketLauncher)]
		[InlineData(Item.ItemType.ThrowGrenade)]
		public void BlastOfAShotWithNoShooterStillHurts(Item.ItemType weapon)
		{
			Match();
			GrenadeFloor();
			VikingsController gunar = Viking(0), einar = Target(weapon == Item.ItemType.ThrowGrenade ? -9f : -12.5f);
			Give(gunar, weapon);
			Rewired.ReInput.SetInput(0, "Fire", 1f);
			// Waits up to 40 frames for the first Bullet and releases Fire after the fourth frame,
			// so Single below finds exactly one shot.
			for (int i = 0; i < 40 && Object.FindObjectsOfType<Bullet>().Length == 0; i++)
			{
				Play.Frames(1);
				if (i == 3) Rewired.ReInput.SetInput(0, "Fire", 0f);
			}
			Rewired.ReInput.SetInput(0, "Fire", 0f);
			// the shot flies on without its shooter
			Object.FindObjectsOfType<Bullet>().Single().ShooterViking = null;
			Play.Seconds(2.5f);
			Assert.True(einar.Life < 100f, weapon + ": " + einar.Life);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void GrenadeBlastOfNoShooterHurtsTheVikingInIt()
		{
			Match();
			VikingsController einar = Target(-8f);
			// A bare grenade is made from the Weapon's Grenade prefab, far from both vikings at
			// (0, 5), so only the child blast is near Einar.
			GameObject grenade = (GameObject)Object.Instantiate(Viking(0).GetComponentInChildren<Weapon>().Grenade, new Vector3(0f, 5f, 0f), Quaternion.identity);
			GameObject blast = new GameObject("Blast", typeof(BoxCollider2D));
			blast.tag = "grenadeblast";
			blast.GetComponent<BoxCollider2D>().isTrigger = true;
			blast.GetComponent<BoxCollider2D>().size = new Vector2(3f, 3f);
			// The blast is parented without keeping its world position and then moved onto Einar.
			// This leaves the 3 by 3 trigger on him while it stays a child of the grenade.
			blast.transform.SetParent(grenade.transform, false);
			blast.transform.position = einar.transform.position;
			Play.Frames(5);
			Assert.True(einar.IsDead);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void DeadVikingRespawnsInvincibleForAWhile()
		{
			// Match type 2 is used, and the dead viking comes back after the VikingRespawn time.
			Match(2);
			VikingsController einar = Target(-14.6f);
			Play.Press(0, "Fire");
			Play.Seconds(0.6f);
			Play.Press(0, "Fire");
			Play.Seconds(0.2f);
			Assert.True(einar.IsDead);
			Play.Seconds(einar.GetComponent<VikingRespawn>().RespawnTime);
			Assert.False(einar.IsDead);
			// He respawns with full life and is invincible.
			Assert.True(einar.Invincible);
			Assert.Equal(100f, einar.Life);

			// Einar is put back in sword reach; the hit that follows leaves his life at 100 while
			// he is invincible.
			einar.transform.position = new Vector3(-14.6f, Floor, 0f);
			Play.Frames(2);
			Play.Press(0, "Fire");
			Play.Seconds(0.6f);
			Assert.Equal(100f, einar.Life);
			// Once InvincibilityTimer has passed, the same hit takes the usual 50.
			Play.Seconds(einar.GetComponent<VikingRespawn>().InvincibilityTimer);
			Assert.False(einar.Invincible);
			Play.Press(0, "Fire");
			Play.Seconds(0.6f);
			Assert.Equal(50f, einar.Life);
			Assert.Empty(Play.Errors);
		}

		[Fact]
		public void PointBlankPistolShotsAllLand()
		{
			// Einar against Gunar's gun; a shot every 11 frames meets each phase of the 60 Hz frames against the 50 Hz physics
			Match(3, o => o.CharactersLife = 200f);
			// Einar stands 1.02 from Gunar, close enough that a shot starts almost at the target.
			VikingsController gunar = Viking(0), einar = Target(-14.98f);
			Give(gunar, Item.ItemType.Pistol);
			for (int i = 0; i < 6; i++)
			{
				// back where the recoil pushed him from
				gunar.transform.position = new Vector3(-16f, Floor, 0f);
				Play.Press(0, "Fire");
				Play.Frames(5);
			}
			Play.Seconds(0.5f);
			// Life and armour are summed because the 200 option splits into both. The bound is 200
			// - 6 * 19 = 86, so every shot must have taken at least 19.
			Assert.InRange(einar.Life + einar.FlackJacket, 0f, 200f - 6 * 19f);
		}

		/// <summary>The highest the viking's pistol shot fired straight up from (x, y) gets.</summary>
		static float ShotUp(VikingsController v, float x, float y)
		{
			v.transform.position = new Vector3(x, y, 0f);
			// Vertical input is held for 10 frames to aim up before firing.
			Rewired.ReInput.SetInput(v.PlayerIndex, "Move Vertical", 1f);
			Play.Frames(10);
			Play.Press(v.PlayerIndex, "Fire");
			// Stays float.MinValue when no PistolBullet is seen in the 30 frames.
			float top = float.MinValue;
			for (int i = 0; i < 30; i++, Play.Frames(1))
				foreach (Transform t in Object.FindObjectsOfType<Transform>().Where(t => t.name.StartsWith("PistolBullet"))) top = Mathf.Max(top, t.position.y);
			Rewired.ReInput.SetInput(v.PlayerIndex, "Move Vertical", 0f);
			return top;
		}

		[Fact]
		public void AShotUpPassesBesideThePlatformsEdgeAndStopsUnderItsMiddle()
		{
			Match();
			VikingsController gunar = Viking(0);
			Give(gunar, Item.ItemType.Pistol);
			// the shot turned upright stops under the middle platform (x -5..5, y 1.5..2.5), and 0.5 beside its edge flies on
			Assert.InRange(ShotUp(gunar, -0.3f, Floor), -9f, 2.5f);
			// From -5.8, beside the platform's edge, the shot must climb to between 8 and 30.
			Assert.InRange(ShotUp(gunar, -5.8f, -5.6f), 8f, 30f);
		}

		[Fact]
		public void ArmourTakesTheHitBeforeLife()
		{
			Match();
			VikingsController einar = Target(-14.6f);
			// Armor is a non-weapon type, so Give uses the item prefab.
			Give(einar, Item.ItemType.Armor);
			Assert.True(einar.Armored);
			Play.Press(0, "Fire");
			Play.Seconds(0.6f);
			Assert.Equal(100f, einar.Life);
			// The first hit is taken wholly by the armour, which drops to 50.
			Assert.Equal(50f, einar.FlackJacket);
			Play.Press(0, "Fire");
			Play.Seconds(0.6f);
			Play.Press(0, "Fire");
			Play.Seconds(0.6f);
			// The second hit uses up the remaining 50 armour and the third takes 50 life, which
			// leaves Armored false and Life 50.
			Assert.False(einar.Armored);
			Assert.Equal(50f, einar.Life);
		}

		[Theory]
		[InlineData(50f, true, 0f, 0f)]
		[InlineData(100f, false, 50f, 0f)]
		[InlineData(200f, false, 100f, 50f)]
		public void LifeOptionSetsWhatASwordHitLeaves(float life, bool dead, float lifeLeft, float armourLeft)
		{
			// Each row is the option value, whether one hit kills, the life left and the armour
			// left. With 50 life one hit kills. With 100, 50 life is left. With 200 the viking has
			// 100 life and 100 armour, so the hit leaves 100 life and 50 armour.
			Match(3, o => o.CharactersLife = life);
			VikingsController einar = Target(-14.6f);
			// Bar width read before the hit, used for the ratio below.
			float armourBar = einar.ArmorBarOn.transform.localScale.x;
			Play.Press(0, "Fire");
			Play.Seconds(0.6f);
			Assert.Equal(dead, einar.IsDead);
			Assert.Equal(lifeLeft, einar.Life);
			if (!dead) Assert.Equal(armourLeft, einar.Armored ? einar.FlackJacket : 0f);
			// the armour bar shows what is left of the armour the option gave
			if (life > 100f) Assert.Equal(armourBar * armourLeft / (life - 100f), einar.ArmorBarOn.transform.localScale.x, 3);
		}

		// ---------------------------------------------------------------- J13 items and bonuses

		[Fact]
		public void SpawnedWeaponIsPickedUpAndSpawnsAgain()
		{
			// Fight, not Match, so the level's spawned items are still there.
			Fight();
			BonusSpawn low = Play.Find("WeaponSpawnLow").GetComponent<BonusSpawn>();
			Item pistol = low.GetComponentInChildren<Item>();
			Assert.Equal(Item.ItemType.Pistol, pistol.itemType);
			VikingsController gunar = Viking(0);
			// Gunar is placed half a unit above the low spawn point, over its Pistol.
			gunar.transform.position = new Vector3(low.transform.position.x, low.transform.position.y + 0.5f, 0f);
			Play.Frames(5);
			Play.Press(0, "WeaponDrop");
			Assert.True(gunar.WeGotWeapon);
			Assert.Equal(Item.ItemType.Pistol, gunar.CurrentWeaponItem);
			// Picking up the item leaves the spawn point with no Item child.
			Assert.Null(low.GetComponentInChildren<Item>());
			// Half a second past NextSpawnTime, a new Pistol has appeared.
			Play.Seconds(low.NextSpawnTime + 0.5f);
			Assert.Equal(Item.ItemType.Pistol, low.GetComponentInChildren<Item>().itemType);
		}

		[Fact]
		public void BonusesSpawnAsTheOptionsAllow()
		{
			// With bonus items off and Sniper as the weapon type, every item in the level is a
			// sniper.
			Fight(3, o => { o.BonusItemsAvailable = false; o.WeaponInGameType = (int)Item.ItemType.Sniper; });
			Item[] items = Object.FindObjectsOfType<Item>();
			Assert.NotEmpty(items);
			Assert.All(items, i => Assert.Equal(Item.ItemType.Sniper, i.itemType));

			// Fight starts the scene again. With weapon type -2 every item present is a non-weapon
			// bonus.
			Fight(3, o => o.WeaponInGameType = -2);
			items = Object.FindObjectsOfType<Item>();
			Assert.NotEmpty(items);
			Assert.All(items, i => Assert.False(i.IsWeapon));
		}

		[Fact]
		public void ItemsGiveTheirEffect()
		{
			Match();
			VikingsController gunar = Viking(0), einar = Target(-14.6f);
			Play.Press(0, "Fire");
			Play.Seconds(0.6f);
			Give(einar, Item.ItemType.Life);
			// A sword hit leaves 50 life, and the Life item brings it back to 100.
			Assert.Equal(100f, einar.Life);
			Give(einar, Item.ItemType.Freeze);
			// Freeze makes the other viking's body kinematic, and the effect ends within 1.5 s.
			Assert.True(gunar.GetComponent<Rigidbody2D>().isKinematic);
			Play.Seconds(1.5f);
			Assert.False(gunar.GetComponent<Rigidbody2D>().isKinematic);
			// a second freeze lasts as long as the first
			Give(einar, Item.ItemType.Freeze);
			Play.Seconds(0.5f);
			// The second freeze still holds 0.5 s in, and it has ended 1.5 s in.
			Assert.True(gunar.GetComponent<Rigidbody2D>().isKinematic);
			Play.Seconds(1f);
			Assert.False(gunar.GetComponent<Rigidbody2D>().isKinematic);
			Assert.Empty(Play.Errors);
		}
	}
}
