// The GameScene's arena levels (as LevelManager loads them) and the level features of each world.
using System;
using System.Collections.Generic;
using DigitalRuby.RainMaker;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>The arena levels of a world (versus plays them in turn), each a prefab with its ground, spawn points,
		/// "Flag", bonus spawns and the world's level features.</summary>
		static LevelManager.LevelSettings[] GameLevels(GamePrefabs prefabs, int world)
		{
			List<GameObject> levels = new List<GameObject>();
			// the first level of each world is the one a versus match opens with
			switch (world)
			{
				case 1:
					levels.Add(GameArena(prefabs, world, 1, GameLayout.Floor, l =>
					{
						GamePortals(l, -19.5f, -8.5f, 19.5f, -8.5f);
						GameDiamond(l, -14f, 9f);
					}));
					levels.Add(GameArena(prefabs, world, 2, GameLayout.Floor, l =>
					{
						GameDarkBat(l, -14f, 5f);
						GameDarkBat(l, 14f, 5f);
						GameEye(l, -6f, 9f);
						GameEye(l, 6f, 9f);
					}));
					break;
				case 2:
					levels.Add(GameArena(prefabs, world, 1, GameLayout.Pit, l =>
					{
						GameFallZone(l);
						GameRockFall(l, -3f, 10f, 3f);
						GameRockFall(l, 3f, 10f, 4.5f);
						// above the left corner of the floor: a rock that no viking stops lies where it fell, and hurts
						// whoever runs into it
						GameRockFall(l, -19f, 10f, 12f);
						// the rocks falling past both sides of the top platform keep the vikings off it: the flag on the
						// middle-left platform
						l.FindChild("Flag").localPosition = new Vector3(-6f, 3.5f, 0f);
					}));
					levels.Add(GameArena(prefabs, world, 2, GameLayout.Floor, l =>
					{
						GameFade(l, "CaveGlow", 0f, 9f, 0.5f);
						GameDiamond(l, -14f, 9f);
						GameDiamond(l, 14f, 9f);
					}));
					break;
				case 3:
					levels.Add(GameArena(prefabs, world, 1, GameLayout.Pit, l => GameBattut(l, 0f, -11f, 8f)));
					levels.Add(GameArena(prefabs, world, 2, GameLayout.Pit, l =>
					{
						GameLava(l);
						GameFallZone(l);
					}));
					break;
				case 4:
					levels.Add(GameArena(prefabs, world, 1, GameLayout.Wrap, l =>
					{
						GameDiamond(l, 0f, 5f);
						// a rocket launcher where the first viking starts: its rockets cross the big portals too
						GameBonusSpawn(prefabs, l.FindChild("BonusSpawns"), "RocketSpawn", -16f, -9f, BonusSpawn.BonusType.WeaponStaticBonus, Item.ItemType.RocketLauncher);
					}));
					levels.Add(GameArena(prefabs, world, 2, GameLayout.Floor, l =>
					{
						PhysicsMaterial2D ice = new PhysicsMaterial2D();
						ice.name = "Ice";
						ice.friction = 0f;
						l.FindChild("Floor").GetComponent<BoxCollider2D>().sharedMaterial = ice;
						GameDiamond(l, -14f, 9f);
						GameDiamond(l, 14f, 9f);
						GameDiamond(l, 0f, 4f);
					}));
					break;
				case 5:
					levels.Add(GameArena(prefabs, world, 1, GameLayout.Floor, l =>
					{
						GameRunWorld(l.FindChild("Background"), RunWorld.WorldActions.RotateWorld);
						l.FindChild("Background").gameObject.AddComponent<WorldCameraFix>();
					}));
					levels.Add(GameArena(prefabs, world, 2, GameLayout.Pit, l =>
					{
						GameFallZone(l);
						l.FindChild("Background").gameObject.AddComponent<WorldCameraFix>();
					}));
					break;
				default:
					levels.Add(GameArena(prefabs, world, 1, GameLayout.Box, l =>
					{
						GameRunWorld(l, RunWorld.WorldActions.ChangeGravity);
						// a second in, the vikings fall to the ceiling and walk along it: the top weapons and the items hang
						// from it
						foreach (Transform spawn in l.FindChild("BonusSpawns"))
						{
							if (spawn.localPosition.y > 0f) spawn.localPosition = new Vector3(spawn.localPosition.x, 9.5f, 0f);
						}
						GamePortals(l, -19.5f, -8.5f, 19.5f, 7.5f);
					}));
					levels.Add(GameArena(prefabs, world, 2, GameLayout.Wrap, l =>
					{
						GameRunWorld(l, RunWorld.WorldActions.MakeDark);
						GameDarkBat(l, 0f, 8f);
					}));
					break;
			}

			LevelManager.LevelSettings[] settings = new LevelManager.LevelSettings[levels.Count + 1];
			for (int i = 0; i < levels.Count; i++)
			{
				settings[i] = new LevelManager.LevelSettings { LevelObject = levels[i] };
			}
			settings[levels.Count] = BossLevel(prefabs, world);
			return settings;
		}

		enum GameLayout { Floor, Pit, Wrap, Box }

		/// <summary>An arena (the camera sees x -21..21, y -12..12): Background (child 0), ground (tagged Ground, layer
		/// Ground) with platforms, CharacterSpawnPoints (four points apart), the Flag, the BonusSpawns, then the features.
		/// Floor: a full floor between two walls, closed above the screen by a ceiling that holds only the vikings and the
		/// ghosts; Box: a Floor with a ceiling on screen (for the world whose gravity turns over);
		/// Pit: the floor has a pit in its middle; Wrap: no walls, a pit, and the big portals around the screen wrap the
		/// vikings, rockets, items and flag to the other side.</summary>
		static GameObject GameArena(GamePrefabs prefabs, int world, int number, GameLayout layout, Action<Transform> features)
		{
			GameObject root = Obj("Level_" + world + "_" + number, null);
			Transform l = root.transform;
			GameObject background = Obj("Background", l, typeof(SpriteRenderer));
			background.transform.localPosition = new Vector3(0, 0, 10);
			background.GetComponent<SpriteRenderer>().sprite = Art("world_" + world + "_background");

			float halfWidth = layout == GameLayout.Wrap ? 26f : 20f;
			bool full = layout == GameLayout.Floor || layout == GameLayout.Box;
			if (full)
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
			if (layout == GameLayout.Box)
			{
				GameGround(l, "Ceiling", 0f, 10.5f, 40f, 1f);
			}
			// on the walls' top (above the screen): what holds the vikings and the ghosts in (layer Ceiling meets only theirs)
			else if (layout != GameLayout.Wrap) GameGround(l, "Ceiling", 0f, 13.5f, 42f, 1f).layer = LayerMask.NameToLayer("Ceiling");
			// the low platforms: a jump from the floor reaches them
			float lowX = 8f, lowY = -7f;
			GameGround(l, "PlatformLeft", -lowX, lowY, 6f, 1f);
			GameGround(l, "PlatformRight", lowX, lowY, 6f, 1f);
			// the steps up (a jump lifts a viking about 3.8): from the low platforms out to the walls, then in to the
			// middle platforms, which lead up to the top ones
			float stepX = full ? 8.5f : 11.5f, topX = full ? 11f : 14f;
			GameGround(l, "StepLowLeft", -15.5f, -3.95f, 3f, 0.5f);
			GameGround(l, "StepLowRight", 15.5f, -3.95f, 3f, 0.5f);
			GameGround(l, "StepLeft", -stepX, -0.75f, 3f, 0.5f);
			GameGround(l, "StepRight", stepX, -0.75f, 3f, 0.5f);
			if (full)
			{
				GameGround(l, "PlatformMiddle", 0f, 2f, 10f, 1f);
			}
			else
			{
				// the column above the pit stays open (falling rocks, vikings dropping through)
				GameGround(l, "PlatformMiddleLeft", -7f, 2f, 6f, 1f);
				GameGround(l, "PlatformMiddleRight", 7f, 2f, 6f, 1f);
				GameGround(l, "PlatformTop", 0f, 5f, 4f, 1f);
			}
			GameGround(l, "PlatformTopLeft", -topX, 5f, 6f, 1f);
			GameGround(l, "PlatformTopRight", topX, 5f, 6f, 1f);

			GameObject spawns = Obj("CharacterSpawnPoints", l);
			Vector2[] points = { new Vector2(-16f, -8.5f), new Vector2(16f, -8.5f), new Vector2(-lowX, lowY + 1.5f), new Vector2(lowX, lowY + 1.5f) };
			for (int i = 0; i < points.Length; i++)
			{
				Obj("SpawnPoint_" + (i + 1), spawns.transform).transform.localPosition = points[i];
			}

			GameSceneFlag(l, 0f, full ? 3.5f : 6.5f);

			GameObject bonuses = Obj("BonusSpawns", l);
			Item.ItemType[] weapons = { Item.ItemType.Rifle, Item.ItemType.Shotgun, Item.ItemType.RocketLauncher, Item.ItemType.Sniper, Item.ItemType.MiniGun, Item.ItemType.FlameThrower };
			GameBonusSpawn(prefabs, bonuses.transform, "WeaponSpawnLeft", -topX, 6f, BonusSpawn.BonusType.WeaponStaticBonus, weapons[(world + number) % weapons.Length]);
			GameBonusSpawn(prefabs, bonuses.transform, "WeaponSpawnRight", topX, 6f, BonusSpawn.BonusType.WeaponStaticBonus, weapons[(world + number + 2) % weapons.Length]);
			GameBonusSpawn(prefabs, bonuses.transform, "WeaponSpawnLow", -lowX, lowY + 1f, BonusSpawn.BonusType.WeaponStaticBonus, Item.ItemType.Pistol);
			GameBonusSpawn(prefabs, bonuses.transform, "GrenadeSpawn", lowX, lowY + 1f, BonusSpawn.BonusType.WeaponStaticBonus, Item.ItemType.ThrowGrenade);
			Item.ItemType[] items = { Item.ItemType.Life, Item.ItemType.Armor, Item.ItemType.Jetpack, Item.ItemType.Freeze };
			float itemX = full ? 3.5f : 7f;
			GameBonusSpawn(prefabs, bonuses.transform, "ItemSpawnLeft", -itemX, 3f, BonusSpawn.BonusType.ItemStaticBonus, items[(world + number) % items.Length]);
			GameBonusSpawn(prefabs, bonuses.transform, "ItemSpawnRight", itemX, 3f, BonusSpawn.BonusType.ItemStaticBonus, items[(world + number + 1) % items.Length]);

			// the second arena of each world: an item no bonus spawn brings (high jump, flying, shield, super power in
			// turn), on the low step by the left wall
			if (number == 2) UnityEngine.Object.Instantiate(prefabs.OtherItems[(world + 2) % 4], new Vector3(-15.5f, -3.2f, 0f), Quaternion.identity).transform.SetParent(l, false);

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
			// the thrown grenades are 3D bodies: they land on (and are armed by) a 3D collider on layer "fire", one as
			// wide as the ground, so that a grenade rolling along it meets no seam
			GameObject grenadeGround = Obj("GrenadeGround", ground.transform, typeof(Collider));
			grenadeGround.layer = LayerMask.NameToLayer("fire");
			grenadeGround.GetComponent<Collider>().size = new Vector3(width, height, 1f);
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
			GameObject go = Obj(name, parent, typeof(BonusSpawn), typeof(NetworkView));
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
		/// tagged bigportal): whatever crosses one comes out at the opposite one (the vikings, flag, items and rockets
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

		/// <summary>A falling rock: child 0 (tagged fallingrock) falls FallTimer after the level starts, hurts the viking it
		/// hits (and is gone with its RockFall), and comes back up FallTimer after it has left the screen (through a pit).</summary>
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

		/// <summary>The level's world action, a second after it starts, on the given object: RotateWorld turns on its
		/// Animator (whose clip turns it: GameWorldRotationClip), ChangeGravity turns the gravity over, MakeDark has nothing
		/// to switch in RunWorld (the level is dark by its art).</summary>
		static void GameRunWorld(Transform world, RunWorld.WorldActions action)
		{
			Animator animator = world.gameObject.AddComponent<Animator>();
			animator.state = "WorldRotating";
			animator.enabled = false;
			if (action == RunWorld.WorldActions.RotateWorld) world.gameObject.AddComponent<GameWorldRotationClip>();
			world.gameObject.AddComponent<RunWorld>().CurrentWorldAction = action;
		}
	}

	/// <summary>Stands for the world-rotation clip of RunWorld's Animator (clips can't be had): while that Animator is
	/// enabled, its GameObject turns about z at DegreesPerSecond.</summary>
	public class GameWorldRotationClip : MonoBehaviour
	{
		public float DegreesPerSecond = 6f;

		void Update()
		{
			if (GetComponent<Animator>().enabled) transform.Rotate(Vector3.forward, DegreesPerSecond * Time.deltaTime);
		}
	}
}
