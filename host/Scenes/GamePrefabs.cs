// The GameScene's prefabs: templates outside the scene that its managers, vikings and levels instantiate.
// The four vikings (sprite rig with its weapon hand, ground checks, bars, marks, sounds, hit colliders), everything a
// viking instantiates (held weapons, bullets, rocket, grenade, shells, particles, RIP, ghost, super power) and the
// items that the bonus spawns and a thrown weapon make, plus the capture-the-flag flag.
using System;
using UnityEngine;
using static Host.Scenes;

namespace Host
{
	/// <summary>The prefabs (templates outside the scene) that the GameScene's managers and levels instantiate.</summary>
	public class GamePrefabs
	{
		/// <summary>Gunar, Einar, Alessa, Olaf: GameManager.CharacterPrefabs order (the PlayerPrefs keys of InitCharacters).</summary>
		public GameObject[] Vikings;
		/// <summary>Weapon items by Item.ItemType 0-7 (Pistol ... FlameThrower): BonusSpawn.WeaponBonusObjects.</summary>
		public GameObject[] WeaponItems;
		/// <summary>Life, Freeze, Armor, Jetpack: BonusSpawn.ItemBonusObjects (its GetBonusItemIndex order).</summary>
		public GameObject[] BonusItems;
		/// <summary>HighJump, Flying, Shield, SuperPower: items no bonus spawn index reaches (for levels that place them).</summary>
		public GameObject[] OtherItems;
		/// <summary>GameManager.FlagPrefab, and the "Flag" of a level (tag "flag").</summary>
		public GameObject Flag;

		/// <summary>The project's own layers (8 and up) in their order: the stand-in numbers layers as they are first named, and
		/// the scripts count on "Player" being 8 (VikingsController.EnableSprites), the RIP's layer being 13 and the bullets'
		/// 14 (Globals.RipParentLayerIndex, BulletParentLayerIndex). Level grounds: tag "Ground" on layer "Ground", and a 3D
		/// Collider on layer "fire" for the grenades to land on and arm (Grenade.OnCollisionEnter).</summary>
		public static readonly string[] ProjectLayers = { "Player", "Ground", "fire", "grenade", "itemsLayer", "RipParent", "BulletParent", "enemyLayer", "flyingEnemyLayer", "Ghost", "Ceiling" };

		/// <summary>The project's 2D gravity (Globals.GravityConst; Weapon.RotateWeapon compares against it).</summary>
		public static readonly Vector2 ProjectGravity = new Vector2(0f, -Globals.GravityConst);

		int playerLayer, grenadeLayer, itemsLayer, ripLayer, bulletLayer;

		// shared templates
		GameObject shell, footsteps, landDust, splat, bulletBlast, bulletBlastPlayer, rip, ghost, superPower, grenade, rocket;
		GameObject[] enemyBlasts;
		GameObject pistolBullet, rifleBullet, sniperBullet, shotgunBullet, minigunBullet, flameBullet;
		GameObject pistol, rifle, sniper, shotgun, minigun, rocketLauncher, flameThrower;

		/// <summary>Makes every template; call inside Engine.Build (the scene builder), as MakeGamePrefabs does.</summary>
		public void Make(int world)
		{
			foreach (string layer in ProjectLayers) LayerMask.NameToLayer(layer);
			playerLayer = LayerMask.NameToLayer("Player");
			grenadeLayer = LayerMask.NameToLayer("grenade");
			itemsLayer = LayerMask.NameToLayer("itemsLayer");
			ripLayer = Globals.RipParentLayerIndex;
			bulletLayer = Globals.BulletParentLayerIndex;
			Physics2D.gravity = ProjectGravity;

			MakeEffects();
			MakeBullets();
			MakeHeldWeapons();
			MakeItems();
			MakeFlag();
			Vikings = new[]
			{
				Viking("Gunar", new Color(0.85f, 0.2f, 0.2f)),
				Viking("Einar", new Color(0.2f, 0.4f, 0.9f)),
				Viking("Alessa", new Color(0.2f, 0.8f, 0.3f)),
				Viking("Olaf", new Color(0.95f, 0.8f, 0.2f)),
			};
		}

		// ---- small makers

		static Rigidbody2D Body(GameObject go, bool kinematic, float gravityScale)
		{
			Rigidbody2D rb = go.GetComponent<Rigidbody2D>() ?? go.AddComponent<Rigidbody2D>();
			rb.isKinematic = kinematic;
			rb.gravityScale = gravityScale;
			return rb;
		}

		/// <summary>A particle effect; lifeTime > 0: it removes itself (ParticleLifeTime).</summary>
		static GameObject Particle(string name, Transform parent, float lifeTime)
		{
			GameObject go = Obj(name, parent, typeof(ParticleSystem));
			if (lifeTime > 0f)
			{
				ParticleLifeTime life = go.AddComponent<ParticleLifeTime>();
				life.LifeConst = lifeTime;
				life.SfxVolumeLimit = new Vector2(0f, 1f);
				life.SplatAudioClips = new AudioClip[0];
			}
			return go;
		}

		static GameObject Template(GameObject go) { return Engine.Prefab(go); }

		// ---- effects, shells, RIP, ghost, super power

		void MakeEffects()
		{
			footsteps = Template(Particle("FootstepsParticle", null, 0f));
			landDust = Template(Particle("FallOnTheGroundParticle", null, 1f));
			splat = Template(Particle("SplatParticle", null, 2f));
			bulletBlast = Template(Particle("BulletBlast", null, 1f));
			bulletBlastPlayer = Template(Particle("BulletBlastPlayer", null, 1f));
			enemyBlasts = new GameObject[4];
			for (int i = 0; i < enemyBlasts.Length; i++) enemyBlasts[i] = Template(Particle("BulletBlastEnemy_" + i, null, 1f));

			// the shell a gun throws out: falls, spins and goes after a second (EmptyBullet)
			shell = Spr("EmptyBullet", null, "empty_bullet", 0f, 0f, typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(EmptyBullet));
			shell.tag = "emptybullet";
			Box<BoxCollider2D>(shell, 0.12f, 0.06f, false);
			Body(shell, false, 1f);
			Template(shell);

			// the RIP stone a dead viking leaves: thrown up, stops when its sensor child meets the ground
			rip = Spr("RIP", null, "rip_stone", 0f, 0f, typeof(Rigidbody2D), typeof(RIpObject));
			rip.tag = "ripobject";
			rip.layer = ripLayer;
			Body(rip, false, 1f);
			GameObject sensor = At(Obj("GroundSensor", rip.transform, typeof(BoxCollider2D), typeof(FallingObjectOnTheGround)), 0f, -0.35f);
			sensor.tag = "ripobject";
			sensor.layer = ripLayer;
			Box<BoxCollider2D>(sensor, 0.7f, 0.3f, true);
			Template(rip);

			// the ghost of a dead viking: flies with its player's input; child 1: its body, on a layer that meets the ground
			// and the arenas' ceiling only, so that they hold it (and where it revives its viking) in the arena; last child:
			// the campaign revive circle
			ghost = Obj("Ghost", null, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(NetworkView), typeof(GhostController));
			ghost.tag = "Ghost";
			Body(ghost, false, 0f);
			Box<BoxCollider2D>(ghost, 1f, 1.4f, true);
			GhostController gc = ghost.GetComponent<GhostController>();
			gc.MoveSpeed = 6f;
			gc.GhostSprite = Scenes.Art("ghost");
			GameObject ghostSprite = Spr("GhostSprite", ghost.transform, "ghost", 0f, 0f, typeof(Animator));
			ghostSprite.GetComponent<Animator>().state = "fly";
			GameObject ghostBody = Obj("GhostBody", ghost.transform, typeof(BoxCollider2D));
			ghostBody.layer = LayerMask.NameToLayer("Ghost");
			Box<BoxCollider2D>(ghostBody, 1f, 1.4f, false);
			// the arenas' ceiling (above the walls' top, layer Ceiling) meets the vikings and the ghosts only: all else comes
			// in from above and goes as before
			int ceiling = LayerMask.NameToLayer("Ceiling");
			for (int layer = 0; layer < 32; layer++)
			{
				if (layer != LayerMask.NameToLayer("Ground") && layer != ceiling) Physics2D.IgnoreLayerCollision(ghostBody.layer, layer);
				if (layer != playerLayer && layer != ghostBody.layer) Physics2D.IgnoreLayerCollision(ceiling, layer);
			}
			GameObject revive = Spr("ReviveProgress", ghost.transform, "progress_circle", 0f, 1.2f, typeof(BindCircleForShader));
			revive.GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
			Template(ghost);

			// the super power: a growing circle that hurts every other viking it reaches (tag "superpower")
			superPower = Spr("SuperPower", null, "super_power", 0f, 0f, typeof(CircleCollider2D), typeof(Rigidbody2D), typeof(UnleashSuper));
			superPower.tag = "superpower";
			superPower.GetComponent<CircleCollider2D>().radius = 0.5f;
			superPower.GetComponent<CircleCollider2D>().isTrigger = true;
			Body(superPower, true, 0f);
			UnleashSuper us = superPower.GetComponent<UnleashSuper>();
			us.SuperUnleashSpeed = 1f;
			us.SuperUnleashMaxRadius = 6f;
			Template(superPower);
		}

		// ---- bullets, rocket, grenade

		void BulletFields(Bullet b, string sound)
		{
			b.BulletRangeDelta = new Vector2(-1f, 1f);
			b.ShooterVikingCounterLimit = 0.05f;
			b.DamateDecreaser = 10f;
			b.PitchRandomer = new Vector2(0.9f, 1.1f);
			b.SoundEffectVolumeLimiter = new Vector2(0f, 1f);
			b.ShootSounds = Clips(sound + "_shoot", 2, 0.6f);
			b.HitSounds = Clips(sound + "_hit", 2, 0.3f);
			b.BulletBlastObj = bulletBlast;
			b.BulletBlastPlayerObj = bulletBlastPlayer;
			b.BulletBlastOnEnemyObjArray = enemyBlasts;
		}

		/// <summary>A bullet (tag "bullet", on the bullets' layer): moved by its script, a kinematic body and a trigger;
		/// child 0 carries its shot sound away (PlayBulletShootSound).</summary>
		GameObject MakeBullet(string name, float length, float width)
		{
			GameObject go = Spr(name, null, name.ToLowerInvariant(), 0f, 0f, typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(TrailRenderer),
				typeof(AudioSource), typeof(NetworkView), typeof(Bullet));
			go.tag = "bullet";
			go.layer = bulletLayer;
			go.transform.localScale = new Vector3(2f, 2f, 1f);
			go.GetComponent<SpriteRenderer>().enabled = false;
			go.GetComponent<TrailRenderer>().enabled = false;
			Box<BoxCollider2D>(go, length, width, true);
			Body(go, true, 0f);
			BulletFields(go.GetComponent<Bullet>(), name.ToLowerInvariant());
			GameObject sound = Obj("ShootSound", go.transform, typeof(AudioSource), typeof(ParticleLifeTime));
			ParticleLifeTime life = sound.GetComponent<ParticleLifeTime>();
			life.LifeConst = 3f;
			life.SfxVolumeLimit = new Vector2(0f, 1f);
			life.SplatAudioClips = new AudioClip[0];
			return Template(go);
		}

		void MakeBullets()
		{
			// each box long enough that, shrinking with its bullet over the arena's width, it meets a viking's 0.8 wide hit
			// box at a physics step (50 a second) however fast its bullet flies (two 60 Hz frames between steps), and
			// still when the bullet comes out of the gun inside him
			pistolBullet = MakeBullet("PistolBullet", 0.8f, 0.08f);
			rifleBullet = MakeBullet("RifleBullet", 0.3f, 0.08f);
			sniperBullet = MakeBullet("SniperBullet", 0.75f, 0.08f);
			shotgunBullet = MakeBullet("ShotgunBullet", 0.4f, 0.3f);
			minigunBullet = MakeBullet("MinigunBullet", 0.35f, 0.08f);
			flameBullet = MakeBullet("FlameThrowerBullet", 0.4f, 0.4f);

			// the rocket: follows a viking its Target child (a big trigger with a body of its own) finds; last child: blast sound
			rocket = Spr("Rocket", null, "rocket", 0f, 0f, typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(TrailRenderer), typeof(NetworkView), typeof(GrenadeLauncher));
			rocket.tag = "bullet";
			rocket.layer = bulletLayer;
			Box<BoxCollider2D>(rocket, 0.6f, 0.3f, true);
			Body(rocket, true, 0f);
			GrenadeLauncher gl = rocket.GetComponent<GrenadeLauncher>();
			BulletFields(gl, "rocket");
			gl.HitSounds = new AudioClip[0];
			gl.GrenadeLauncher = true;
			gl.BlastAudioClips = Clips("rocket_blast", 2, 1.2f);
			GameObject target = Obj("Target", rocket.transform, typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(GrenadeLauncherTarget));
			target.tag = "Ghost";
			target.layer = bulletLayer;
			Box<BoxCollider2D>(target, 14f, 12f, true);
			Body(target, true, 0f);
			GameObject blastSound = Obj("BlastSound", rocket.transform, typeof(AudioSource), typeof(ParticleLifeTime));
			ParticleLifeTime life = blastSound.GetComponent<ParticleLifeTime>();
			life.LifeConst = 1.5f;
			life.SfxVolumeLimit = new Vector2(0f, 1f);
			life.SplatAudioClips = new AudioClip[0];
			life.enabled = false;
			Template(rocket);

			// the hand grenade: 3D body and box (it lands on the levels' 3D "fire" layer colliders, which arm it); child 0 its fuse
			grenade = Spr("Grenade", null, "grenade", 0f, 0f, typeof(TrailRenderer), typeof(AudioSource), typeof(AudioSource), typeof(Rigidbody),
				typeof(Collider), typeof(NetworkView), typeof(Grenade));
			grenade.tag = "grenade";
			grenade.layer = grenadeLayer;
			grenade.GetComponent<Collider>().size = new Vector3(0.4f, 0.4f, 0.4f);
			grenade.GetComponents<AudioSource>()[0].clip = Scenes.Sound("grenade_throw", 0.4f);
			Grenade g = grenade.GetComponent<Grenade>();
			BulletFields(g, "grenade");
			g.HitSounds = new AudioClip[0];
			g.DamageIndex = AbstractWeapon.GrenadeDamage;
			g.Throwable = true;
			g.ThrowSpeed = 300f;
			g.BlastTime = 1f;
			g.ThrowDirection = new Vector2(0.6f, 0.5f);
			g.BigBangTimeLimit = 1f;
			g.MaxVelocityLimitY = 15f;
			g.MaxThrowDownVelocity = -15f;
			g.BlastSounds = Clips("grenade_blast", 2, 1.2f);
			g.GrenadeHitSounds = Clips("grenade_bounce", 2, 0.2f);
			g.ThrowSoundLimiter = new Vector2(0f, 1f);
			g.BounceSoundLimiter = new Vector2(0f, 1f);
			Obj("Fuse", grenade.transform, typeof(ParticleSystem));
			Obj("BlastSound", grenade.transform, typeof(AudioSource));
			Template(grenade);
		}

		// ---- the weapons a viking holds

		/// <summary>A held weapon: child 0 the gun (its own audio), last child the points: 0 bullet spawner (muzzle flash),
		/// 1 reload indicator, then the shell point (or flame particles, or the rocket's two rays).</summary>
		GameObject HeldWeapon(string name, Item.ItemType type, Vector2 recoil)
		{
			string art = name.ToLowerInvariant();
			GameObject w = Spr(name, null, art, 0f, 0f, typeof(AudioSource), typeof(AudioSource), typeof(Animator), typeof(NetworkView), typeof(WeaponProperties));
			w.tag = "weaponSpr";
			w.layer = playerLayer;
			w.transform.localPosition = new Vector3(0f, 0f, -0.1f);
			w.GetComponent<Animator>().state = "idle";
			GameObject gun = Spr("Gun", w.transform, art + "_gun", 0f, 0f, typeof(AudioSource));
			gun.tag = "weaponSpr";
			gun.layer = playerLayer;
			Transform points = Obj("Points", w.transform).transform;
			GameObject spawner = Spr("BulletSpawner", points, "muzzle_flash", 0.6f, 0f);
			spawner.GetComponent<SpriteRenderer>().enabled = false;
			Spr("ReloadIndicator", points, "reload_indicator", 0f, 0.25f);
			if (type == Item.ItemType.FlameThrower)
			{
				At(Obj("FlameParticle", points, typeof(ParticleSystem)), 0.6f, 0f);
				GameObject stream = At(Obj("FlameStream", points, typeof(ParticleSystem), typeof(FlameThrowerParticleCollider)), 0.6f, 0f);
				// the stream's particles burn what they reach (FlameThrowerParticleCollider.OnParticleCollision)
				ParticleSystem ps = stream.GetComponent<ParticleSystem>();
				ps.collisionMessages = true;
				ps.loop = true;
				ps.startLifetime = 0.5f;
				ps.startSize = 1f;
				ps.startSpeed = 10f;
				FlameThrowerParticleCollider f = stream.GetComponent<FlameThrowerParticleCollider>();
				f.ParticleDamage = 10f;
				f.FlameOutSpeed = 3f;
				f.BulletSpawn = spawner;
			}
			else if (type == Item.ItemType.RocketLauncher)
			{
				At(Obj("Ray2", points), 0.8f, -0.3f);
				At(Obj("Ray1", points), 0.8f, 0.3f);
				w.GetComponent<Animator>().OnTrigger("rocket", 0.4f, "RocketLauncherReloadSoundCallback");
			}
			else At(Obj("ShellPoint", points), 0f, 0.1f);

			WeaponProperties p = w.GetComponent<WeaponProperties>();
			p.isAutomatic = type == Item.ItemType.MiniGun;
			p.SfxHasLoop = type == Item.ItemType.FlameThrower;
			p.SoundsArray = Clips(art + "_shot", 3, 0.3f);
			p.LoopSoundStartSoundsArray = Clips(art + "_start", 1, 0.3f);
			p.SoundVolumeLimit = new Vector2(0f, 1f);
			p.WeaponUpRotateDelta = new Vector2(0f, 0.4f);
			p.WeaponDownRotateDelta = new Vector2(0f, -0.3f);
			p.WeaponShootDownRotationAngle = -90f;
			p.WeaponShootDownGunRotationAngle = 0f;
			p.GunWeaponObject = gun;
			p.RecoilForce = recoil;
			p.CustomReloadClips = Clips(art + "_reload", 2, 0.4f);
			p.StartMinigunClips = Clips(art + "_spinup", 2, 0.4f);
			p.EndMinigunClips = Clips(art + "_spindown", 2, 0.4f);
			p.MinigunLoopClip = Scenes.Sound(art + "_loop", 0.5f);
			p.gunPlaylistAudioClips = Clips(art + "_playlist", 3, 0.2f);
			p.gunEndEmptyBulletAudioClip = Scenes.Sound(art + "_shells", 0.3f);
			p.EmptyBulletSoundVolumeLimiter = new Vector2(0f, 1f);
			p.WeaponEmptyBulletPrefab = shell;
			return Template(w);
		}

		void MakeHeldWeapons()
		{
			pistol = HeldWeapon("Pistol", Item.ItemType.Pistol, new Vector2(3f, 0f));
			rifle = HeldWeapon("Rifle", Item.ItemType.Rifle, new Vector2(2f, 0f));
			sniper = HeldWeapon("Sniper", Item.ItemType.Sniper, new Vector2(8f, 0f));
			shotgun = HeldWeapon("Shotgun", Item.ItemType.Shotgun, new Vector2(10f, 0f));
			minigun = HeldWeapon("Minigun", Item.ItemType.MiniGun, new Vector2(1f, 0f));
			rocketLauncher = HeldWeapon("RocketLauncher", Item.ItemType.RocketLauncher, new Vector2(8f, 0f));
			flameThrower = HeldWeapon("FlameThrower", Item.ItemType.FlameThrower, Vector2.zero);
		}

		// ---- items and the flag

		/// <summary>An item (tag "Item"): a trigger the vikings walk into, a body that is kinematic until thrown; child 0 the
		/// solid box it lands with once thrown, last child its sound.</summary>
		GameObject ItemPrefab(string name, Item.ItemType type, bool weapon)
		{
			GameObject go = Spr(name, null, name.ToLowerInvariant(), 0f, 0f, typeof(BoxCollider2D), typeof(Rigidbody2D), typeof(Animator),
				typeof(NetworkView), typeof(BonusItemNetworkSerializer), typeof(Item));
			go.tag = "Item";
			go.layer = itemsLayer;
			Box<BoxCollider2D>(go, 1f, 0.8f, true);
			Body(go, true, 1f);
			go.GetComponent<Animator>().state = "idle";
			GameObject solid = Obj("Solid", go.transform, typeof(BoxCollider2D));
			solid.tag = "Item";
			solid.layer = itemsLayer;
			Box<BoxCollider2D>(solid, 0.8f, 0.4f, false).enabled = false;
			Obj("Sound", go.transform, typeof(AudioSource));
			Item item = go.GetComponent<Item>();
			item.itemType = type;
			item.IsWeapon = weapon;
			item.ActionTime = weapon ? 0f : 10f;
			item.MaxVelocityY = -20f;
			item.WeaponGotSound = Scenes.Sound(name.ToLowerInvariant() + "_got", 0.5f);
			item.WeaponThrowSound = Scenes.Sound(name.ToLowerInvariant() + "_throw", 0.4f);
			item.SoundVolumeLimit = new Vector2(0f, 1f);
			return Template(go);
		}

		void MakeItems()
		{
			WeaponItems = new GameObject[8];
			for (int i = 0; i < WeaponItems.Length; i++)
			{
				Item.ItemType type = (Item.ItemType)i;
				WeaponItems[i] = ItemPrefab(type + "Item", type, true);
			}
			BonusItems = new[]
			{
				ItemPrefab("LifeItem", Item.ItemType.Life, false),
				ItemPrefab("FreezeItem", Item.ItemType.Freeze, false),
				ItemPrefab("ArmorItem", Item.ItemType.Armor, false),
				ItemPrefab("JetpackItem", Item.ItemType.Jetpack, false),
			};
			OtherItems = new[]
			{
				ItemPrefab("HighJumpItem", Item.ItemType.HighJump, false),
				ItemPrefab("FlyingItem", Item.ItemType.Flying, false),
				ItemPrefab("ShieldItem", Item.ItemType.Shield, false),
				ItemPrefab("SuperPowerItem", Item.ItemType.SuperPower, false),
			};
		}

		void MakeFlag()
		{
			Flag = Spr("Flag", null, "flag", 0f, 0f, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(NetworkView), typeof(Flag), typeof(FlagNetworkSerializer));
			Flag.tag = "flag";
			Body(Flag, false, 1f);
			Box<BoxCollider2D>(Flag, 0.6f, 1.2f, false);
			Template(Flag);
		}

		// ---- the vikings

		static GameObject Sfx(string name, Transform parent, bool loop)
		{
			GameObject go = Obj(name, parent, typeof(AudioSource), typeof(AudioSource), typeof(SfxManager));
			SfxManager s = go.GetComponent<SfxManager>();
			s.SfxHasLoop = loop;
			s.SoundsArray = Clips(name, 3, 0.4f);
			s.LoopSoundStartSoundsArray = Clips(name + "_start", 1, 0.3f);
			s.SoundVolumeLimit = new Vector2(0f, 1f);
			return go;
		}

		/// <summary>A viking. Child 0 is the sprite rig (its Animator, Puppet2D control, AnimationCallback, and the sword: MaleeWeapon
		/// with its trigger, switched by the swing's clip through WeaponController.MaleeStart and MaleeWeapon.MaleeEnd); under
		/// it the weapon hand (Weapon, whose parent's parent is the viking; its child 0 the hand's WeaponController).</summary>
		GameObject Viking(string vikingName, Color color)
		{
			string art = vikingName.ToLowerInvariant();
			GameObject v = Obj(vikingName, null, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(NetworkView), typeof(VikingsController),
				typeof(VikingRespawn), typeof(VikingNetworkSerializer));
			v.tag = "Player";
			v.layer = playerLayer;
			Body(v, false, 1f);
			Box<BoxCollider2D>(v, 1f, 1.8f, false);
			Transform root = v.transform;

			// 0: the sprite rig
			GameObject rig = At(Obj("Sprite", root, typeof(Animator), typeof(Puppet2D_GlobalControl), typeof(AnimationCallback),
				typeof(WeaponController), typeof(NetworkView), typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(MaleeWeapon)), 0.3f, 0f);
			rig.tag = "malee";
			// the sword's trigger is a body of its own: what it touches is not the viking's own contact
			Body(rig, true, 0f);
			Box<BoxCollider2D>(rig, 2.8f, 1.2f, true).enabled = false;
			Animator body = rig.GetComponent<Animator>();
			body.state = "idle";
			body.OnBool("sword_attack_bool", true, 0.05f, "PlaySwordWhoosh");
			body.OnBool("sword_attack_bool", true, 0.1f, "StartSword");
			body.OnBool("sword_attack_bool", true, 0.1f, "MaleeStart");
			body.OnBool("sword_attack_bool", true, 0.3f, "EndSword");
			body.OnBool("sword_attack_bool", false, 0f, "MaleeEnd");
			body.OnBool("throw_grenade_bool", true, 0.15f, "ThrowGrenade");
			body.OnBool("throw_grenade_bool", true, 0.3f, "StopGrenade");
			MaleeWeapon sword = rig.GetComponent<MaleeWeapon>();
			sword.damage = 50f;
			sword.CharacterObj = v;
			sword.character = v.GetComponent<VikingsController>();
			Spr("Body", rig.transform, art + "_body", 0f, 0f).layer = playerLayer;
			Spr("Head", rig.transform, art + "_head", 0f, 0.6f).layer = playerLayer;
			GameObject leftHand = Spr("LeftHandIdle", rig.transform, art + "_hand", 0.3f, 0f);
			leftHand.layer = playerLayer;
			GameObject swordSprite = Spr("Sword", leftHand.transform, art + "_sword", 0.3f, 0.2f);
			swordSprite.tag = "malee";
			swordSprite.layer = playerLayer;
			GameObject rightHand = Spr("RightHandIdle", rig.transform, art + "_hand", -0.3f, 0f);
			rightHand.layer = playerLayer;
			GameObject grip = Spr("RightHandGrip", rightHand.transform, art + "_grip", 0f, 0f);
			grip.tag = "weaponSpr";
			grip.layer = playerLayer;
			GameObject wallCheck = Obj("MeleeCheckWall", rig.transform, typeof(BoxCollider2D), typeof(MAleeCheckWall));
			wallCheck.tag = "meleeCheckWallTag";
			// a body of its own, so that what the wall check touches is told to it only, not to the sword's MaleeWeapon
			Body(wallCheck, true, 0f);
			Box<BoxCollider2D>(wallCheck, 0.9f, 0.3f, true).offset = new Vector2(0f, 0.1f);

			// the weapon hand
			GameObject weaponObj = At(Obj("LeftHandRifle", rig.transform, typeof(NetworkView), typeof(Weapon)), 0.2f, 0f);
			GameObject hand = Spr("Hand", weaponObj.transform, art + "_hand", 0f, 0f, typeof(Animator), typeof(WeaponController), typeof(NetworkView));
			hand.tag = "weaponSpr";
			hand.layer = playerLayer;
			Animator handAnim = hand.GetComponent<Animator>();
			handAnim.state = "idle";
			handAnim.OnTrigger("single_shot", 0.1f, "WeaponCoolDown");
			handAnim.OnTrigger("full_auto_shot", 0.05f, "WeaponCoolDown");
			handAnim.OnTrigger("malee_attack", 0.05f, "PlayMaleeWhoosh");
			handAnim.OnTrigger("malee_attack", 0.1f, "MaleeStart");
			handAnim.OnTrigger("malee_attack", 0.3f, "MaleeIdle");
			GameObject weaponSprite = Spr("WeaponSprite", hand.transform, "pistol", 0.2f, 0f);
			weaponSprite.tag = "weaponSpr";
			weaponSprite.layer = playerLayer;
			weaponSprite.GetComponent<SpriteRenderer>().enabled = false;
			GameObject grenadeHand = Spr("GrenadeHand", weaponObj.transform, "grenade", 0.1f, 0.1f);
			grenadeHand.GetComponent<SpriteRenderer>().enabled = false;
			GameObject pin = Spr("GrenadePin", grenadeHand.transform, "grenade_pin", 0f, 0f);
			pin.GetComponent<SpriteRenderer>().enabled = false;
			Spr("GrenadeSpawner", pin.transform, "grenade_spawner", 0.2f, 0f).GetComponent<SpriteRenderer>().enabled = false;
			foreach (WeaponController wc in new[] { rig.GetComponent<WeaponController>(), hand.GetComponent<WeaponController>() })
			{
				wc.IdleLeftHand = leftHand;
				wc.Viking = v;
			}

			Weapon weapon = weaponObj.GetComponent<Weapon>();
			weapon.PistolBulletPrefab = pistolBullet;
			weapon.RifleBulletPrefab = rifleBullet;
			weapon.SniperBulletPrefab = sniperBullet;
			weapon.ShotgunBulletPrefab = shotgunBullet;
			weapon.MinigunBulletPrefab = minigunBullet;
			weapon.FlameThrowerBulletPrefab = flameBullet;
			weapon.GrenadeLauncherBulletPrefab = rocket;
			weapon.Grenade = grenade;
			weapon.PistolSprite = Scenes.Art("pistol");
			weapon.PistolGameOBject = pistol;
			weapon.GrenadeGameObject = grenadeHand;
			weapon.SwordSprite = swordSprite;
			weapon.RifleGameObject = rifle;
			weapon.ShotgunGameObject = shotgun;
			weapon.MinigunGameObject = minigun;
			weapon.RocketLauncherGameObject = rocketLauncher;
			weapon.FlameThrowerGameObject = flameThrower;
			weapon.SniperGameObject = sniper;
			weapon.PistolItemPrefab = WeaponItems[(int)Item.ItemType.Pistol];
			weapon.RifleItemPrefab = WeaponItems[(int)Item.ItemType.Rifle];
			weapon.SniperItemPrefab = WeaponItems[(int)Item.ItemType.Sniper];
			weapon.ShotgunItemPrefab = WeaponItems[(int)Item.ItemType.Shotgun];
			weapon.MinigunItemPrefab = WeaponItems[(int)Item.ItemType.MiniGun];
			weapon.FlameThrowerItemPrefab = WeaponItems[(int)Item.ItemType.FlameThrower];
			weapon.GrenadeLauncherItemPrefab = WeaponItems[(int)Item.ItemType.RocketLauncher];
			weapon.GrenadeItemPrefab = WeaponItems[(int)Item.ItemType.ThrowGrenade];
			weapon.WeaponSpriteObject = weaponSprite;
			weapon.LeftHandIdle = leftHand;
			weapon.RightHandIdle = rightHand;
			weapon.WeaponDeltaz = new Vector2(0f, 0f);
			weapon.MinigunShootDownWeaponDeltas = new Vector2(0.5f, -0.5f);

			// ground checks: the x comes from the collider (AdjustJumpColliders), the segments cross the feet
			Transform[] checks = new Transform[6];
			string[] checkNames = { "GroundCheck_1", "GroundCheck_1_1", "GroundCheck_2", "GroundCheck_2_2", "GroundCheck_3", "GroundCheck_3_3" };
			for (int i = 0; i < 6; i++) checks[i] = At(Obj(checkNames[i], root), (i / 2 - 1) * 0.5f, i % 2 == 0 ? -0.7f : -1.2f).transform;

			// bars over the head
			GameObject lifeBar = At(Obj("LifeBar", root), 0f, 1.3f);
			GameObject lifeOff = Spr("LifeBarOff", lifeBar.transform, "life_bar_off", 0f, 0f);
			GameObject lifeOn = Spr("LifeBarOn", lifeBar.transform, "life_bar_on", 0f, 0f);
			lifeOn.GetComponent<SpriteRenderer>().color = new Color(0f, 1f, 0f, 1f);
			GameObject lifeLimit = Spr("LifeBarLimit", lifeBar.transform, "life_bar_limit", 0f, 0f);
			foreach (GameObject bar in new[] { lifeOff, lifeOn, lifeLimit }) bar.transform.localScale = new Vector3(1f, 0.15f, 1f);
			GameObject armorBar = At(Obj("ArmorBar", root), 0f, 1.5f);
			GameObject armorOn = Spr("ArmorBarOn", armorBar.transform, "armor_bar_on", 0f, 0f);
			GameObject armorOff = Spr("ArmorBarOff", armorBar.transform, "armor_bar_off", 0f, 0f);
			foreach (GameObject bar in new[] { armorOn, armorOff }) bar.transform.localScale = new Vector3(1f, 0.1f, 1f);
			armorBar.SetActive(false);

			GameObject jetpack = Spr("Jetpack", root, art + "_jetpack", -0.4f, 0f);
			GameObject jetParticle = At(Obj("JetpackParticle", jetpack.transform, typeof(ParticleSystem), typeof(Renderer), typeof(JetpackParticle)), 0f, -0.5f);
			jetParticle.GetComponent<JetpackParticle>().SortingName = "Default";
			jetParticle.GetComponent<JetpackParticle>().SortingOrder = 5;
			jetpack.SetActive(false);

			GameObject shadow = Spr("Shadow", root, "shadow", 0f, -0.95f);

			// the player mark: one per team colour (0 free-for-all, 1 and 2 the teams), each with its number
			GameObject mark = At(Obj("PlayerMark", root), 0f, 1.9f);
			for (int i = 0; i < 3; i++)
			{
				GameObject m = Obj("Mark_" + i, mark.transform);
				GameObject arrow = Spr("Arrow", m.transform, "player_mark_" + i, 0f, 0f);
				Obj("Number", arrow.transform, typeof(TextMesh)).GetComponent<TextMesh>().text = "1";
				m.SetActive(false);
			}

			GameObject crown = Spr("Crown", root, "crown", 0f, 1.7f, typeof(CharacterWinCrown));
			crown.SetActive(false);

			GameObject sounds = Obj("Sounds", root, typeof(CharacterSoundManager));
			CharacterSoundManager csm = sounds.GetComponent<CharacterSoundManager>();
			csm.JumpUpSfxGameObject = Sfx("JumpUp", sounds.transform, false);
			csm.JumpDownSfxGameObject = Sfx("JumpDown", sounds.transform, false);
			csm.DeathSfxGameObject = Sfx("Death", sounds.transform, false);
			csm.MaleeAttackSfxGameObject = Sfx("MaleeAttack", sounds.transform, false);
			csm.RoundWinSfxGameObject = Sfx("RoundWin", sounds.transform, false);
			csm.JetPackSfxGameObject = Sfx("JetPack", sounds.transform, true);
			csm.GetHitSfxGameObject = Sfx("GetHit", sounds.transform, false);
			csm.GetHitOnArmorSfxGameObject = Sfx("GetHitOnArmor", sounds.transform, false);
			csm.BigTeleportSfxGameObject = Sfx("BigTeleport", sounds.transform, false);
			csm.BlastSfxGameObject = Sfx("Blast", sounds.transform, false);

			GameObject flame = Obj("FlameThrowerDamageFlame", root, typeof(ParticleSystem));
			// what the flame throwers' particles burn (tag "fire", a direct child: FlameThrowerParticleCollider)
			GameObject flameCollider = Obj("FlameThrowerDamageCollider", root, typeof(Collider));
			flameCollider.tag = "fire";
			flameCollider.GetComponent<Collider>().size = new Vector3(1f, 1.8f, 1f);
			flameCollider.GetComponent<Collider>().isTrigger = true;

			GameObject hitCollider = Obj("BulletHitCollider", root, typeof(BoxCollider2D), typeof(BulletHitCollider));
			hitCollider.tag = "bulletHitCollider";
			Box<BoxCollider2D>(hitCollider, 0.8f, 1.6f, true);

			GameObject flagParent = At(Obj("FlagParent", root), 0f, 1f);
			GameObject flagBar = Spr("FlagWinProgressBar", root, "progress_circle", 0f, 2.3f, typeof(BindCircleForShader));
			flagBar.SetActive(false);

			// grenades hit it (3D, solid in versus, a trigger in the campaign)
			GameObject enemyCollider = Obj("EnemyDamageCollider", root, typeof(Collider), typeof(VikingEnemyDamageCollider));
			enemyCollider.GetComponent<Collider>().size = new Vector3(0.9f, 1.7f, 1f);

			GameObject respawnParticle = Obj("RespawnParticle", root, typeof(ParticleSystem));
			GameObject invincibilityParticle = Obj("InvincibilityParticle", root, typeof(ParticleSystem));

			VikingRespawn respawn = v.GetComponent<VikingRespawn>();
			respawn.RespawnTime = 3f;
			respawn.InvincibilityTimer = 3f;
			respawn.RespawnParticle = respawnParticle;
			respawn.InvincibilityParticle = invincibilityParticle;

			VikingsController c = v.GetComponent<VikingsController>();
			c.VikingBaseColor = color;
			c.VikingName = vikingName;
			c.GroundCheckTransform_1 = checks[0];
			c.GroundCheckTransform_1_1 = checks[1];
			c.GroundCheckTransform_2 = checks[2];
			c.GroundCheckTransform_2_2 = checks[3];
			c.GroundCheckTransform_3 = checks[4];
			c.GroundCheckTransform_3_3 = checks[5];
			c.MaxJumpDownVelodity = -25f;
			c.Life = 100f;
			c.FlackJacket = 0f;
			c.MaxMoveSpeed = 8f;
			c.BattutJumpDownVelocityLimit = 5f;
			c.MoveSpeed = 8f;
			c.JetpackBoostForce = 8f;
			c.JumpSpeed = 900f;
			c.LifeBarObject = lifeBar;
			c.LifeBarOn = lifeOn;
			c.LifeBarOff = lifeOff;
			c.ArmorBarOBject = armorBar;
			c.ArmorBarOn = armorOn;
			c.LifeBarLimit = lifeLimit;
			c.JetpackObject = jetpack;
			c.RipObjectPrefab = rip;
			c.RicochetForce = new Vector2(200f, 0f);
			c.FireDeathValue = 150f;
			c.SuperPowerObject = superPower;
			c.DrowningDepth = 0.2f;
			c.DownDepthLimit = 1f;
			c.ColliderLeftRightFlipDelta = new Vector2(0.3f, -0.3f);
			c.BulletHitColliderFacingDelta = new Vector2(0f, 0f);
			c.SpriteObject = rig;
			c.LeftHandMalee = leftHand;
			c.LeftHandRifle = weaponObj;
			c.LifeSprites = new Sprite[6];
			c.ArmorSprites = new Sprite[6];
			for (int i = 0; i < 6; i++)
			{
				c.LifeSprites[i] = Scenes.Art("life_" + i);
				c.ArmorSprites[i] = Scenes.Art("armor_" + i);
			}
			c.ShadowObject = shadow;
			c.FootstepsParticleObjects = new[] { footsteps };
			c.CharacterFallOnTheGroundParticleObjects = new[] { landDust };
			c.SplatParticles = new[] { splat };
			c.CharCrownObject = crown;
			c.GameobjectsToHideAfterDeath = new[] { shadow };
			c.CharacterSoundManagerObj = sounds;
			c.PlayerMarkObject = mark;
			c.JumpDownHorizontalForceX = 100f;
			c.FlameThrowerDamageFlame = flame;
			c.FlameThrowerDamageCollider = flameCollider;
			c.BulletHitCollider = hitCollider;
			c.FlameBurnTime = 2f;
			c.FlagParentObject = flagParent.transform;
			c.FlagWinProgressBar = flagBar;
			c.MaleeCheckWallObject = wallCheck;
			c.GhostPrefabObject = ghost;
			return Template(v);
		}
	}

	public static partial class Scenes
	{
		static void MakeGamePrefabs(GamePrefabs p, int world)
		{
			p.Make(world);
		}
	}
}
