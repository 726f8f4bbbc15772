// The campaign's bosses: each world's last level (the boss's arena), the boss prefabs with the children, shots and
// effects their scripts reach, and the wave (EnemyWave under EnemyManager.LevelWaves of the boss level) that brings
// them in, so that Enemy.Death finds the EnemyManager above the boss.
// The worlds: 1 SunBoss (its ring of ChildShooters), 2 Windmillboss (turning blades, homing rocket), 3 TerminalBoss then
// JumperBoss (two waves: the JumperBoss clears the BossIsJustDead its forerunner left), 4 AirplaneBoss (its grenades
// ignore the level's big portals), 5 three BumperBosses (attack types 1-3, bouncing off the Dir_Change walls),
// 6 DragonBoss (the last: the campaign-win achievements; DragonSpawnPos in its level).
using System;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>The world's last level, the boss's arena (versus skips it).</summary>
		static LevelManager.LevelSettings BossLevel(GamePrefabs prefabs, int world)
		{
			Action<Transform> features = l => { };
			if (world == 4) features = GameBigPortals;
			if (world == 5) features = BossDirChangeWalls;
			if (world == 6) features = BossDragonSpawnPositions;
			return new LevelManager.LevelSettings { LevelObject = GameArena(prefabs, world, 3, GameLayout.Floor, features), IsBossLevel = true };
		}

		/// <summary>The boss level's waves, made under holder (EnemyManager.LevelWaves of the boss level).</summary>
		static void BossWaves(GamePrefabs prefabs, int world, Transform holder)
		{
			BossKit kit = new BossKit();
			switch (world)
			{
				case 1: BossWave(holder, "SunBossWave", new Vector2(0f, 5f), BossSun(kit)); break;
				case 2: BossWave(holder, "WindmillBossWave", new Vector2(0f, 5f), BossWindmill(kit)); break;
				case 3:
					BossWave(holder, "TerminalBossWave", new Vector2(0f, 7f), BossTerminal(kit));
					BossWave(holder, "JumperBossWave", new Vector2(0f, 9f), BossJumper(kit));
					break;
				case 4: BossWave(holder, "AirplaneBossWave", new Vector2(-14f, 9f), BossAirplane(kit)); break;
				case 5: BossWave(holder, "BumperBossWave", new Vector2(0f, 4f), BossBumper(kit, 1), BossBumper(kit, 2), BossBumper(kit, 3)); break;
				default: BossWave(holder, "DragonBossWave", new Vector2(0f, 30f), BossDragon(kit)); break;
			}
		}

		/// <summary>A wave launching each boss once (disabled: EnemyManager enables it in its turn), from one spawn point.</summary>
		static void BossWave(Transform holder, string name, Vector2 spawn, params GameObject[] bosses)
		{
			GameObject points = Obj(name + "SpawnPoints", holder);
			Obj("SpawnPoint", points.transform).transform.position = spawn;
			EnemyWave wave = Obj(name, holder, typeof(EnemyWave)).GetComponent<EnemyWave>();
			wave.enabled = false;
			wave.m_enemyPrefabs = bosses;
			wave.m_enemiesWavePercentage = new int[bosses.Length];
			for (int i = 0; i < bosses.Length; i++) wave.m_enemiesWavePercentage[i] = 100 / bosses.Length;
			wave.EnemyLivesinWave = new float[0];
			wave.m_launchCount = bosses.Length;
			wave.m_maxCountOnScene = bosses.Length;
			wave.m_launchInterval = 1.5f;
			wave.EnemySpawnPointsArrayObject = points;
		}

		// ---------------------------------------------------------------- level features of the boss arenas

		/// <summary>The BumperBosses' arena: walls named Dir_Change_1/2 (top, bottom: they turn the vertical way) and
		/// Dir_Change_3/4 (left, right: the horizontal way) around the screen.</summary>
		static void BossDirChangeWalls(Transform level)
		{
			GameGround(level, "Dir_Change_1", 0f, 12.5f, 42f, 1f);
			GameGround(level, "Dir_Change_2", 0f, -11.5f, 42f, 1f);
			GameGround(level, "Dir_Change_3", -21.5f, 0f, 1f, 26f);
			GameGround(level, "Dir_Change_4", 21.5f, 0f, 1f, 26f);
		}

		/// <summary>"DragonSpawnPos": the points off screen where the dragon comes in (children: DragonSpawnProperties with
		/// the end point across the screen, a child of the start point, and the dragon's angle: 180 flies it leftwards,
		/// upside down).</summary>
		static void BossDragonSpawnPositions(Transform level)
		{
			GameObject positions = Obj("DragonSpawnPos", level);
			float[,] lines = { { -34f, 6f, 34f, 6f, 0f }, { 34f, 0f, -34f, 0f, 180f }, { -34f, -5f, 34f, -5f, 0f }, { 34f, 8f, -34f, 8f, 180f } };
			for (int i = 0; i < lines.GetLength(0); i++)
			{
				GameObject start = Obj("DragonStart_" + (i + 1), positions.transform, typeof(DragonSpawnProperties));
				start.transform.localPosition = new Vector3(lines[i, 0], lines[i, 1], 0f);
				GameObject end = Obj("DragonEnd", start.transform);
				end.transform.localPosition = new Vector3(lines[i, 2] - lines[i, 0], lines[i, 3] - lines[i, 1], 0f);
				DragonSpawnProperties properties = start.GetComponent<DragonSpawnProperties>();
				properties.DragonMoveEndPosition = end.transform;
				properties.DragonRotationAngle = lines[i, 4];
			}
		}

		// ---------------------------------------------------------------- shared pieces

		/// <summary>The templates the bosses share (shots, grenades, effects), made once a scene.</summary>
		class BossKit
		{
			public GameObject Blast, BlastPlayer, DeathParticle, Explosion, ShieldHit, GrenadeBlast;
			public GameObject Bullet, Bomb, Grenade, SunBullet, Rocket, DragonBullet;
		}

		static GameObject BossParticle(string name, float life)
		{
			GameObject go = Obj(name, null, typeof(ParticleSystem), typeof(AudioSource), typeof(ParticleLifeTime));
			go.GetComponent<AudioSource>().clip = Sound(name.ToLowerInvariant(), 0.8f);
			ParticleLifeTime lifeTime = go.GetComponent<ParticleLifeTime>();
			lifeTime.LifeConst = life;
			lifeTime.SfxVolumeLimit = new Vector2(0f, 1f);
			lifeTime.SplatAudioClips = new AudioClip[0];
			return Engine.Prefab(go);
		}

		static void BossSounds(GameObject go, int count, string name)
		{
			for (int i = 0; i < count; i++) go.AddComponent<AudioSource>().clip = Sound(name + "_" + i, 1f);
		}

		static GameObject BossSprite(string name, Transform parent, float x, float y)
		{
			GameObject go = Obj(name, parent, typeof(SpriteRenderer));
			go.transform.localPosition = new Vector3(x, y, 0f);
			go.GetComponent<SpriteRenderer>().sprite = Art(name.ToLowerInvariant());
			go.layer = LayerMask.NameToLayer("enemyLayer");
			return go;
		}

		static T BossBox<T>(GameObject go, float width, float height, bool trigger) where T : Collider2D
		{
			T collider = go.AddComponent<T>();
			if (collider is BoxCollider2D) (collider as BoxCollider2D).size = new Vector2(width, height);
			if (collider is CircleCollider2D) (collider as CircleCollider2D).radius = width / 2f;
			collider.isTrigger = trigger;
			return collider;
		}

		static void BossBulletFields(Bullet bullet, BossKit kit, float damage)
		{
			bullet.DamageIndex = damage;
			bullet.SoundEffectVolumeLimiter = new Vector2(0f, 1f);
			bullet.PitchRandomer = new Vector2(0.9f, 1.1f);
			bullet.HitSounds = new AudioClip[0];
			bullet.ShootSounds = Clips("enemy_shot", 2, 0.4f);
			bullet.BulletBlastObj = kit.Blast;
			bullet.BulletBlastPlayerObj = kit.BlastPlayer;
			bullet.BulletBlastOnEnemyObjArray = new GameObject[0];
		}

		/// <summary>A shot that flies by the force its shooter gives it (a body without gravity, a trigger that hurts the
		/// viking it touches: tag enemybullet).</summary>
		static GameObject BossShot<T>(BossKit kit, string name, float size, float damage) where T : EnemyBullet
		{
			GameObject go = BossSprite(name, null, 0f, 0f);
			go.tag = "enemybullet";
			go.AddComponent<Rigidbody2D>().gravityScale = 0f;
			BossBox<CircleCollider2D>(go, size, size, true);
			go.AddComponent<TrailRenderer>();
			go.AddComponent<AudioSource>();
			BossBulletFields(go.AddComponent<T>(), kit, damage);
			return Engine.Prefab(go);
		}

		/// <summary>An enemy grenade (EnemyGrenade or SunBossBullet): armed when it lands (or sticks), then it reddens and
		/// blasts, hurting the vikings near it (and the enemies too when EnemyDamagable). Sounds 0 throw, 1 bounce, 2 powder;
		/// child 0 its fuse, the last child carries the blast sound away.</summary>
		static GameObject BossGrenade<T>(BossKit kit, string name, float gravity, bool trigger) where T : EnemyGrenade
		{
			GameObject go = BossSprite(name, null, 0f, 0f);
			go.tag = "grenade";
			go.layer = LayerMask.NameToLayer("grenade");
			go.AddComponent<Rigidbody2D>().gravityScale = gravity;
			CircleCollider2D circle = BossBox<CircleCollider2D>(go, 0.6f, 0.6f, trigger);
			circle.sharedMaterial = new PhysicsMaterial2D();
			circle.sharedMaterial.name = name + "Material";
			circle.sharedMaterial.bounciness = 0.4f;
			BossSounds(go, 3, name.ToLowerInvariant());
			GrenadeFuse(go);
			T grenade = go.AddComponent<T>();
			BossBulletFields(grenade, kit, 100f);
			grenade.GrenadeBlastObj = kit.GrenadeBlast;
			grenade.ActivateSpeed = 1.2f;
			grenade.BlastSounds = Clips("enemy_grenade_blast", 2, 1f);
			grenade.GrenadeHitSounds = Clips("enemy_grenade_hit", 2, 0.2f);
			grenade.GrenadePowderSound = Sound("enemy_grenade_powder", 1f);
			grenade.ThrowSoundLimiter = new Vector2(0f, 1f);
			grenade.BounceSoundLimiter = new Vector2(0f, 1f);
			return Engine.Prefab(go);
		}

		static BossKit BossShared(BossKit kit)
		{
			if (kit.Blast != null) return kit;
			kit.Blast = BossParticle("EnemyShotBlast", 1f);
			kit.BlastPlayer = BossParticle("EnemyShotBlastPlayer", 1f);
			kit.DeathParticle = BossParticle("BossDeathParticle", 2f);
			kit.Explosion = BossParticle("BossExplosion", 1.5f);
			kit.ShieldHit = BossParticle("BossShieldHit", 0.5f);
			kit.GrenadeBlast = BossParticle("EnemyGrenadeBlast", 1f);
			kit.Bullet = BossShot<EnemyBullet>(kit, "BossBullet", 0.5f, 30f);
			kit.Bomb = BossShot<EnemyBullet>(kit, "AirplaneBomb", 0.7f, 40f);
			kit.Grenade = BossGrenade<EnemyGrenade>(kit, "BossGrenade", 1f, false);
			kit.SunBullet = BossGrenade<SunBossBullet>(kit, "SunBossBullet", 0.3f, true);
			kit.SunBullet.GetComponent<SunBossBullet>().ActivateSpeed = 1f;
			kit.DragonBullet = BossShot<DragonBullet>(kit, "DragonFireBall", 1f, 30f);

			// the windmill's rocket: thrown up, it turns, then flies at the nearest viking (tag enemy: the viking it
			// touches takes its damage and it blows); when it goes, the windmill throws the next one
			GameObject rocket = BossSprite("WindmillRocket", null, 0f, 0f);
			rocket.tag = "enemy";
			rocket.AddComponent<Rigidbody2D>().gravityScale = 1f;
			BossBox<BoxCollider2D>(rocket, 0.5f, 1f, true);
			rocket.AddComponent<TrailRenderer>().enabled = false;
			rocket.AddComponent<AudioSource>();
			EnemyRocket enemyRocket = rocket.AddComponent<EnemyRocket>();
			BossBulletFields(enemyRocket, kit, 60f);
			enemyRocket.BulletSpeed = 12f;
			enemyRocket.DestroyTime = 4f;
			enemyRocket.RotateSound = Sound("rocket_rotate", 1f);
			enemyRocket.ShootSound = Sound("rocket_shoot", 1f);
			kit.Rocket = Engine.Prefab(rocket);
			return kit;
		}

		/// <summary>A boss's root: the Enemy script with its sounds, a body (kinematic unless it falls by itself), its
		/// collider (tag enemy), the values every Enemy reads, and the difficulty's life (Easy, Medium, Hard, Insanity).</summary>
		static T BossRoot<T>(BossKit kit, string name, bool flying, int sounds, float width, float height) where T : Enemy
		{
			GameObject go = Obj(name, null, typeof(Rigidbody2D));
			go.tag = "enemy";
			go.layer = LayerMask.NameToLayer(flying ? "flyingEnemyLayer" : "enemyLayer");
			Rigidbody2D body = go.GetComponent<Rigidbody2D>();
			body.isKinematic = flying;
			body.gravityScale = flying ? 0f : 1f;
			BossBox<BoxCollider2D>(go, width, height, false);
			BossSounds(go, sounds, name.ToLowerInvariant());
			T boss = go.AddComponent<T>();
			boss.Boss = true;
			boss.HitDamage = 30f;
			boss.DeathParticle = kit.DeathParticle;
			boss.SfxVolumeLimiters = new Vector2(0f, 1f);
			boss.enemyDamageHitAudioClips = Clips(name.ToLowerInvariant() + "_hit", 3, 0.3f);
			return boss;
		}

		/// <summary>The life bar over the boss: LifeBar, its back (LifeBarOff) and the bar that shrinks (LifeBarOn).</summary>
		static GameObject BossLifeBar(Enemy boss, float y)
		{
			GameObject bar = Obj("LifeBar", boss.transform);
			bar.transform.localPosition = new Vector3(0f, y, 0f);
			GameObject off = Obj("LifeBarOff", bar.transform, typeof(SpriteRenderer));
			off.GetComponent<SpriteRenderer>().sprite = Art("life_bar_off");
			GameObject on = Obj("LifeBarOn", off.transform, typeof(SpriteRenderer));
			on.GetComponent<SpriteRenderer>().sprite = Art("life_bar_on");
			boss.LifeBarOff = off;
			boss.LifeBarOn = on;
			return bar;
		}

		// ---------------------------------------------------------------- the bosses

		/// <summary>World 1, the sun: patrols round the middle; every few seconds its ring (child 0, ChildShooterParent)
		/// throws sticking sun bullets from the children that can shoot and hides, and only then, for DamagableStateInterval
		/// seconds, does the sun take damage; half its life gone: it throws faster. Dying, it spins and falls, and ends on
		/// the ground. Children: 0 the ring, 1 the head, 2 the face (swapping sides), 3 the life bar.</summary>
		static GameObject BossSun(BossKit kit)
		{
			BossShared(kit);
			SunBoss sun = BossRoot<SunBoss>(kit, "SunBoss", true, 4, 3f, 3f);
			Transform root = sun.transform;
			GameObject ring = Obj("ChildShooterParent", root, typeof(ChildShooterParent));
			ChildShooterParent parent = ring.GetComponent<ChildShooterParent>();
			parent.Shooter = ring.transform;
			parent.RortateSpeed = 45f;
			parent.ActivationTimerSpeed = 1f;
			for (int i = 0; i < 6; i++)
			{
				float angle = i * (float)Math.PI / 3f;
				GameObject child = BossSprite("SunChild_" + (i + 1), ring.transform, 3.5f * (float)Math.Cos(angle), 3.5f * (float)Math.Sin(angle));
				child.tag = "enemy";
				Rigidbody2D childBody = child.AddComponent<Rigidbody2D>();
				childBody.isKinematic = true;
				childBody.gravityScale = 0f;
				BossBox<CircleCollider2D>(child, 1.2f, 1.2f, true);
				child.AddComponent<AudioSource>();
				ChildShooter shooter = child.AddComponent<ChildShooter>();
				shooter.CanShoot = true;
				shooter.ShootBullet = kit.SunBullet;
				shooter.ChildShooterParent = ring.transform;
				shooter.hitSounds = Clips("sun_child_hit", 2, 0.2f);
			}
			GameObject head = BossSprite("SunHead", root, 0f, 0f);
			head.AddComponent<Animator>().state = "Idle";
			GameObject face = BossSprite("SunFace", root, 0.4f, 0.2f);
			GameObject bar = BossLifeBar(sun, 3f);

			sun.HeadSpriteRenderer = head;
			sun.FaceObject = face;
			sun.LifeOnBar = bar;
			sun.Life = 1000f;
			sun.LifeIncreaseConstsArray = new[] { 800f, 1000f, 1300f, 1600f };
			sun.MoveSpeed = 3f;
			sun.MoveSpeedIncreaseConstsArray = new[] { 0.8f, 1f, 1.2f, 1.4f };
			sun.PatrolingRadius = 6f;
			sun.YMovementDelta = 4f;
			sun.ShootIntervalRandomerRange = new Vector2(3f, 5f);
			sun.DamagableStateInterval = 4f;
			sun.LoopSounds = new[] { Sound("sun_loop_start", 1f), Sound("sun_loop", 2f), Sound("sun_loop_end", 1f) };
			return Engine.Prefab(sun.gameObject);
		}

		/// <summary>World 2, the windmill: patrols; shoots at every living viking and keeps a homing rocket in the air;
		/// each hit speeds it (and its blades) up. Dying, its head goes, its Animator stops, its blades slow down, then it
		/// falls. Children: 0 the head, 1 the life bar, 2 the blades (WindmillBossBody, WindmillBossBodyRotate).</summary>
		static GameObject BossWindmill(BossKit kit)
		{
			BossShared(kit);
			Windmillboss windmill = BossRoot<Windmillboss>(kit, "Windmillboss", true, 3, 2.5f, 2.5f);
			Transform root = windmill.transform;
			GameObject head = BossSprite("WindmillHead", root, 0f, 0f);
			windmill.gameObject.AddComponent<Animator>().state = "Idle";
			BossLifeBar(windmill, 3f);
			GameObject blades = BossSprite("WindmillBossBody", root, 0f, 0f);
			blades.tag = "enemyMetal";
			BossBox<BoxCollider2D>(blades, 6f, 6f, true);
			WindmillBossBodyRotate rotate = blades.AddComponent<WindmillBossBodyRotate>();
			rotate.RotateSpeed = 3f;
			rotate.RotateAngle = 60f;

			windmill.HeadSpriteRenderer = head;
			windmill.WindmillBossBody = blades;
			windmill.RocketChildPrefab = kit.Rocket;
			windmill.ShootBullet = kit.Bullet;
			windmill.HeadSplatParticle = kit.Explosion;
			windmill.Life = 1000f;
			windmill.LifeIncreaseConstsArray = new[] { 900f, 1100f, 1400f, 1700f };
			windmill.MoveSpeed = 3f;
			windmill.PatrolingRadius = 7f;
			windmill.YMovementDelta = 3f;
			windmill.ShootInterval = 2.5f;
			windmill.ShootForce = 500f;
			return Engine.Prefab(windmill.gameObject);
		}

		/// <summary>World 3, first wave, the terminal: flies between its two points and drops a grenade from each of its three
		/// cannons (children 0-2) every ShootInterval; under half its life it shoots and moves faster. Children: 0-2
		/// the cannons, 3 the life bar, 4 its body.</summary>
		static GameObject BossTerminal(BossKit kit)
		{
			BossShared(kit);
			TerminalBoss terminal = BossRoot<TerminalBoss>(kit, "TerminalBoss", true, 2, 5f, 2.5f);
			Transform root = terminal.transform;
			for (int i = 0; i < 3; i++)
			{
				GameObject cannon = BossSprite("TerminalCannon_" + (i + 1), root, -2f + 2f * i, -1.5f);
				cannon.tag = "enemyMetal";
				BossBox<BoxCollider2D>(cannon, 0.8f, 0.8f, true);
			}
			BossLifeBar(terminal, 2.5f);
			BossSprite("TerminalBody", root, 0f, 0f);

			terminal.GrenadeObj = kit.Grenade;
			terminal.BulletObject = kit.Bullet;
			terminal.ShootBullet = kit.Bullet;
			terminal.Life = 500f;
			terminal.MoveSpeed = 4f;
			terminal.ShootInterval = 3f;
			terminal.ShootForce = 300f;
			terminal.RandomMovementXY_Up = new Vector2(-12f, 8f);
			terminal.RandomMovementXY_Bottom = new Vector2(12f, 4f);
			terminal.MainJumpVelocity = new Vector2(300f, 600f);
			terminal.RandomJumpTimeLimit = 3f;
			return Engine.Prefab(terminal.gameObject);
		}

		/// <summary>World 3, second wave, the jumper: falls in, then jumps from side to side (the sprite's "jumpup" clip calls
		/// JumpUp when it leaves the ground) and throws grenades at the nearest viking. Its shield takes every shot; a
		/// grenade blast beside it drops the shield for three seconds. Under half its life it throws faster (not on Easy).
		/// Children: 0, 1 the ground-check points, 2 the life bar, 3 the shield, 4 the landing dust, 5, 6 the legs' dust,
		/// 7 the sprite (its Animator, JumperBossAnimCallback).</summary>
		static GameObject BossJumper(BossKit kit)
		{
			BossShared(kit);
			JumperBoss jumper = BossRoot<JumperBoss>(kit, "JumperBoss", false, 7, 3f, 3f);
			Transform root = jumper.transform;
			jumper.RayPoint1 = BossPoint(root, "RayPoint1", 0f, -1.4f);
			jumper.RayPoint2 = BossPoint(root, "RayPoint2", 0f, -1.8f);
			BossLifeBar(jumper, 2.5f);
			GameObject shield = BossSprite("BossShield", root, 0f, 0f);
			shield.tag = "bossshield";
			// on a layer that doesn't meet the ground: the ground it touches would count as landed (JumperBoss.OnTriggerEnter2D)
			shield.layer = LayerMask.NameToLayer("bossShield");
			Physics2D.IgnoreLayerCollision(shield.layer, LayerMask.NameToLayer("Ground"));
			BossBox<CircleCollider2D>(shield, 4.4f, 4.4f, true);
			shield.AddComponent<BossShield>().HitParticleObjectPrefab = kit.ShieldHit;
			jumper.JumpDownParticle = Obj("JumpDownParticle", root, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
			jumper.LegsJumpdownParticle = new[]
			{
				Obj("LeftLegParticle", root, typeof(ParticleSystem)).GetComponent<ParticleSystem>(),
				Obj("RightLegParticle", root, typeof(ParticleSystem)).GetComponent<ParticleSystem>(),
			};
			GameObject sprite = BossSprite("JumperSprite", root, 0f, 0f);
			sprite.AddComponent<JumperBossAnimCallback>();
			Animator animator = sprite.AddComponent<Animator>();
			animator.state = "Idle";
			animator.StateOnTrigger("jumpdown", "JumpDown");
			animator.StateOnTrigger("jumpup", "JumpUp");
			animator.OnTrigger("jumpup", 0.3f, "JumpUp");

			jumper.ShieldObject = shield;
			jumper.bullet = kit.Grenade;
			jumper.ExplodeParticle = kit.Explosion;
			jumper.ExplosionSounds = Clips("jumper_explosion", 2, 0.8f);
			jumper.LandingSounds = Clips("jumper_land", 2, 0.5f);
			jumper.jumpingEnemyLandSounds = jumper.LandingSounds;
			jumper.Life = 1000f;
			jumper.LifeIncreaseConstsArray = new[] { 800f, 1000f, 1300f, 1600f };
			jumper.MoveSpeed = 6f;
			jumper.JumpForce = 1300f;
			jumper.MovementBorders = new Vector2(-15f, 15f);
			jumper.ShootInterval = 3f;
			jumper.ShootSpeed = 900f;
			return Engine.Prefab(jumper.gameObject);
		}

		static GameObject BossPoint(Transform parent, string name, float x, float y)
		{
			GameObject point = Obj(name, parent);
			point.transform.localPosition = new Vector3(x, y, 0f);
			return point;
		}

		/// <summary>World 4, the airplane: flies from side to side dropping bombs from its shooters (child 0); only once
		/// they are all shot down does its own collider take hits: then it gets angry (faster), its flame thrower (child 1)
		/// burns and it throws grenades. Dying, it explodes three times and falls until it hits the ground. Children: 0 the
		/// shooters (AirplaneChildShooter), 1 the flame thrower (inactive; child 0 the flame, last its particles), 2 its body
		/// (AirplaneBody: the hit sounds), 3 the life bar.</summary>
		static GameObject BossAirplane(BossKit kit)
		{
			BossShared(kit);
			AirplaneBoss airplane = BossRoot<AirplaneBoss>(kit, "AirplaneBoss", true, 4, 8f, 2.5f);
			Transform root = airplane.transform;
			airplane.GetComponent<BoxCollider2D>().enabled = false;
			GameObject shooters = Obj("AirplaneShooters", root);
			for (int i = 0; i < 3; i++)
			{
				GameObject child = BossSprite("AirplaneChildShooter_" + (i + 1), shooters.transform, -3f + 3f * i, -1.4f);
				child.tag = "enemy";
				BossBox<BoxCollider2D>(child, 1f, 1f, true);
				child.AddComponent<AudioSource>();
				AirplaneChildShooter shooter = child.AddComponent<AirplaneChildShooter>();
				shooter.Life = 150f;
				shooter.NonOrganic = true;
				shooter.DeathParticle = kit.Explosion;
				shooter.SfxVolumeLimiters = new Vector2(0f, 1f);
				shooter.enemyDamageHitAudioClips = Clips("airplane_shooter_hit", 2, 0.2f);
				shooter.deathAudioClips = Clips("airplane_shooter_death", 2, 0.6f);
			}
			GameObject main = Obj("MainShooter", root, typeof(Animator));
			main.transform.localPosition = new Vector3(4.5f, 0f, 0f);
			main.GetComponent<Animator>().state = "Flame";
			main.GetComponent<Animator>().enabled = false;
			GameObject flame = BossSprite("Flame", main.transform, 3f, 0f);
			flame.SetActive(false);
			GameObject flameParticle = Obj("FlameParticle", main.transform, typeof(ParticleSystem), typeof(FlameThrowerParticleCollider));
			flameParticle.GetComponent<ParticleSystem>().startSpeed = 20f;
			FlameThrowerParticleCollider flameCollider = flameParticle.GetComponent<FlameThrowerParticleCollider>();
			flameCollider.ParticleDamage = 2f;
			flameCollider.FlameOutSpeed = 1f;
			main.SetActive(false);
			GameObject body = BossSprite("AirplaneBody", root, 0f, 0f);
			body.tag = "enemyMetal";
			BossBox<BoxCollider2D>(body, 7f, 2f, true);
			BossSounds(body, 3, "airplane_body");
			AirplaneBody airplaneBody = body.AddComponent<AirplaneBody>();
			airplaneBody.SfxVolumeLimiters = new Vector2(0f, 1f);
			airplaneBody.enemyDamageHitAudioClips = Clips("airplane_body_hit", 3, 0.2f);
			BossLifeBar(airplane, 2.5f);

			airplane.MainShooterObject = main;
			airplane.BulletObject = kit.Bomb;
			airplane.EnemyGrenade = kit.Grenade;
			airplane.GrenadeObj = kit.Grenade;
			airplane.FlameThrowerBullet = kit.Bullet;
			airplane.ShootBullet = kit.Bomb;
			airplane.ExplodeParticle = kit.Explosion;
			airplane.FlameThrowerAudioClips = new[] { Sound("flame_start", 0.5f), Sound("flame_loop", 2f) };
			airplane.FinalDeathAudioClip = Sound("airplane_final_death", 2f);
			airplane.Life = 1000f;
			airplane.LifeIncreaseConstsArray = new[] { 700f, 900f, 1200f, 1500f };
			airplane.MoveSpeed = 4f;
			airplane.ShootInterval = 2.5f;
			airplane.ShootForce = 600f;
			airplane.ShootForceX = 350f;
			airplane.RandomMovementXY_Up = new Vector2(-14f, 9f);
			airplane.RandomMovementXY_Bottom = new Vector2(14f, 5f);
			airplane.RandomJumpTimeLimit = 3f;
			return Engine.Prefab(airplane.gameObject);
		}

		/// <summary>World 5, a bumper (three come, attack types 1 four ways, 2 a grenade that blows on touch, 3 an aimed
		/// shot): patrols round the middle; every ShootInterval it turns to the nearest viking and its "shoot" clip calls
		/// Shoot. When one dies, another's voice goes on. Children: 0 the head, 1 the life bar, 2 the shot's spawn point,
		/// 3 the sprite (turned to the viking).</summary>
		static GameObject BossBumper(BossKit kit, int attackType)
		{
			BossShared(kit);
			BumperBoss bumper = BossRoot<BumperBoss>(kit, "BumperBoss_" + attackType, true, 3, 2.5f, 2.5f);
			Transform root = bumper.transform;
			GameObject head = BossSprite("BumperHead", root, 0f, 0.5f);
			BossLifeBar(bumper, 2.2f);
			GameObject spawn = BossPoint(root, "BulletSpawnPos", 0f, -1.5f);
			GameObject sprite = BossSprite("BumperSprite", root, 0f, 0f);
			Animator animator = bumper.gameObject.AddComponent<Animator>();
			animator.state = "Idle";
			animator.StateOnTrigger("shoot", "Shoot");
			animator.OnTrigger("shoot", 0.3f, "Shoot");
			animator.StateOnTrigger("shoot", "Idle", 0.5f);

			bumper.attackType = attackType;
			bumper.HeadSpriteRenderer = head;
			bumper.SpriteObject = sprite;
			bumper.bulletSpawnPos = spawn.transform;
			bumper.ShootBullet = attackType == 2 ? kit.Grenade : kit.Bullet;
			bumper.Life = 600f;
			bumper.LifeIncreaseConstsArray = new[] { 400f, 500f, 650f, 800f };
			bumper.MoveSpeed = 3f + attackType;
			bumper.PatrolingRadius = 5f + 2f * attackType;
			bumper.YMovementDelta = 2f;
			bumper.ShootInterval = 2f + attackType;
			bumper.ShootForce = attackType == 2 ? 500f : 600f;
			return Engine.Prefab(bumper.gameObject);
		}

		/// <summary>World 6, the dragon: once its body's animators have woken one by one, it crosses the screen between the
		/// level's DragonSpawnPos points, breathing fireballs at the nearest viking while its head is on screen; hits count
		/// only then. Its body (child 0, DragonChild, tag dragonchild) hurts whoever touches it and bounces shots; dying,
		/// the body blows up piece by piece. Children: 0 the body, 1 the life bar, last the head (3D collider, the flame's
		/// spawn point).</summary>
		static GameObject BossDragon(BossKit kit)
		{
			BossShared(kit);
			DragonBoss dragon = BossRoot<DragonBoss>(kit, "DragonBoss", true, 4, 3f, 2f);
			Transform root = dragon.transform;
			GameObject body = Obj("DragonBody", root);
			for (int i = 0; i < 8; i++)
			{
				GameObject part = BossSprite("DragonChild_" + (i + 1), body.transform, -2f - 1.6f * i, 0f);
				part.tag = "dragonchild";
				BossBox<BoxCollider2D>(part, 1.6f, 1.4f, true);
				part.AddComponent<AudioSource>();
				Animator animator = part.AddComponent<Animator>();
				animator.state = "Wave";
				animator.enabled = false;
				DragonChild child = part.AddComponent<DragonChild>();
				child.DragonHitChildDamage = 1f;
				child.hitSoundsArray = Clips("dragon_child_hit", 2, 0.2f);
				child.explosionClipsArray = Clips("dragon_child_explosion", 2, 0.8f);
				child.ExplosinParticleSystemPrefab = kit.Explosion;
			}
			GameObject bar = BossLifeBar(dragon, 2.5f);
			GameObject head = BossSprite("DragonHead", root, 0f, 0f);
			head.AddComponent<Collider>().size = new Vector3(3f, 2f, 1f);
			GameObject flame = BossPoint(head.transform, "FlameSpawnPos", 1.8f, 0f);

			dragon.HeadSpriteRenderer = head;
			dragon.FlameSpawnPos = flame.transform;
			dragon.LifeBarObject = bar.transform;
			dragon.ShootBullet = kit.DragonBullet;
			dragon.SplatParticle = kit.Explosion;
			dragon.Life = 1500f;
			dragon.LifeIncreaseConstsArray = new[] { 1200f, 1500f, 1900f, 2400f };
			dragon.MoveSpeed = 9f;
			dragon.ShootInterval = 2f;
			dragon.ShootForce = 800f;
			return Engine.Prefab(dragon.gameObject);
		}
	}
}
