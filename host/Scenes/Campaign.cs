// The campaign's enemies: the enemy prefabs and the waves of each campaign level, under EnemyManager.
// PrepareCampaign sets what the single-player menus would have set before a campaign level loads.
using System;
using System.Collections.Generic;
using UnityEngine;
using static Host.Scenes;

namespace Host
{
	/// <summary>The enemy prefabs (templates outside the scene) that the campaign waves launch, one of each kind.</summary>
	public class CampaignEnemies
	{
		/// <summary>NormalEnemy walking, turned round by its side trigger (NormalEnemyHitTrigger).</summary>
		public GameObject Walker;
		/// <summary>NormalEnemy that explodes (Exploding): on touching a viking or when killed it blasts everything near.</summary>
		public GameObject ExplodingWalker;
		public GameObject Jumper;
		/// <summary>FallingEnemy: falls from its special spawn point, jumps and shoots a bolt each side.</summary>
		public GameObject Faller;
		public GameObject Flyer;
		public GameObject FlyingShooter;
		public GameObject FlyingMachineGunner;
		/// <summary>FLyingSpiral with its FlyingSpiralChild prefab circling round it.</summary>
		public GameObject FlyingSpiral;
		public GameObject FlyingBomberMan;
		/// <summary>BomberMan throwing grenades from its special spawn point.</summary>
		public GameObject BomberMan;
		/// <summary>BomberMan shooting rockets (RocketEnemy) from its special spawn point.</summary>
		public GameObject RocketMan;
		public GameObject SpiralChild, Bolt, Grenade, Rocket;

		int enemyLayer, flyingLayer;
		GameObject deathParticle, blast, blastPlayer, grenadeBlast;

		/// <summary>A particle effect that removes itself after lifeTime (ParticleLifeTime); with a sound of its own.</summary>
		static GameObject Particle(string name, float lifeTime)
		{
			GameObject go = Obj(name, null, typeof(ParticleSystem), typeof(AudioSource), typeof(ParticleLifeTime));
			ParticleLifeTime life = go.GetComponent<ParticleLifeTime>();
			life.LifeConst = lifeTime;
			life.SfxVolumeLimit = new Vector2(0f, 1f);
			life.SplatAudioClips = Clips(name.ToLowerInvariant(), 2, 0.5f);
			return Engine.Prefab(go);
		}

		/// <summary>Makes every template; call inside the scene builder.</summary>
		public void Make()
		{
			enemyLayer = LayerMask.NameToLayer("enemyLayer");
			flyingLayer = LayerMask.NameToLayer("flyingEnemyLayer");
			// the project's layer matrix: vikings and enemies pass through each other; an enemy touches a viking through
			// the viking's bullet-hit trigger (on the default layer), and hurts it there (VikingsController.OnTrigger*2D)
			int player = LayerMask.NameToLayer("Player");
			Physics2D.IgnoreLayerCollision(player, enemyLayer);
			Physics2D.IgnoreLayerCollision(player, flyingLayer);

			deathParticle = Particle("EnemyDeathParticle", 1f);
			blast = Particle("EnemyBulletBlast", 0.5f);
			blastPlayer = Particle("EnemyBulletBlastPlayer", 0.5f);
			grenadeBlast = Particle("EnemyGrenadeBlast", 1f);

			MakeShots();
			Walker = MakeWalker("Walker", false);
			ExplodingWalker = MakeWalker("ExplodingWalker", true);
			Jumper = MakeJumper();
			Faller = MakeFaller();
			Flyer = MakeFlyer();
			FlyingShooter = MakeFlyingShooter("FlyingShooter", false);
			FlyingMachineGunner = MakeFlyingShooter("FlyingMachineGunner", true);
			SpiralChild = MakeSpiralChild();
			FlyingSpiral = MakeFlyingSpiral();
			FlyingBomberMan = MakeFlyingBomberMan();
			BomberMan = MakeBomberMan("BomberMan", true);
			RocketMan = MakeBomberMan("RocketMan", false);
		}

		// ---- what the enemies shoot

		void MakeShots()
		{
			// an enemy bolt (EnemyBullet, tag enemybullet): moved by its facing (FallingEnemy) or by the force it was given
			Bolt = Spr("EnemyBolt", null, "enemy_bolt", 0f, 0f, typeof(Rigidbody2D), typeof(TrailRenderer), typeof(AudioSource), typeof(EnemyBullet));
			Bolt.tag = "enemybullet";
			Box<BoxCollider2D>(Bolt, 0.4f, 0.2f, true);
			Rigidbody2D body = Bolt.GetComponent<Rigidbody2D>();
			body.gravityScale = 0f;
			EnemyBullet bolt = Bolt.GetComponent<EnemyBullet>();
			bolt.BulletSpeed = 10f;
			bolt.DamageIndex = 15f;
			ShotFields(bolt);
			Engine.Prefab(Bolt);

			// a grenade a bomber throws (EnemyGrenade, tag enemygrenade): bounces, arms on its first touch, turns red and
			// blasts the vikings near it; audio 0 throw, 1 bounce, 2 fuse; last child its blast sound
			Grenade = Spr("EnemyGrenade", null, "enemy_grenade", 0f, 0f, typeof(Rigidbody2D), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource), typeof(EnemyGrenade));
			Grenade.tag = "enemygrenade";
			BoxCollider2D grenadeBox = Box<BoxCollider2D>(Grenade, 0.4f, 0.4f, false);
			PhysicsMaterial2D bouncy = new PhysicsMaterial2D();
			bouncy.name = "EnemyGrenade";
			bouncy.bounciness = 0.4f;
			grenadeBox.sharedMaterial = bouncy;
			GrenadeFuse(Grenade);
			EnemyGrenade grenade = Grenade.GetComponent<EnemyGrenade>();
			ShotFields(grenade);
			grenade.DamageIndex = 40f;
			grenade.GrenadeBlastObj = grenadeBlast;
			grenade.ActivateSpeed = 0.8f;
			grenade.Throwable = true;
			grenade.MaxThrowDownVelocity = -20f;
			grenade.BlastSounds = Clips("enemy_grenade_blast", 2, 1.2f);
			grenade.GrenadeHitSounds = Clips("enemy_grenade_bounce", 2, 0.2f);
			grenade.GrenadePowderSound = Scenes.Sound("enemy_grenade_powder", 1f);
			grenade.ThrowSoundLimiter = new Vector2(0f, 1f);
			grenade.BounceSoundLimiter = new Vector2(0f, 1f);
			Engine.Prefab(Grenade);

			// a rocket (EnemyRocket, tag enemy so that a viking's shot, blast or touch sets it off): rises, turns on the
			// spot, then flies at the nearest viking
			Rocket = Spr("EnemyRocket", null, "enemy_rocket", 0f, 0f, typeof(Rigidbody2D), typeof(TrailRenderer), typeof(AudioSource), typeof(EnemyRocket));
			Rocket.tag = "enemy";
			Box<BoxCollider2D>(Rocket, 0.4f, 0.8f, true);
			Rocket.GetComponent<TrailRenderer>().enabled = false;
			EnemyRocket rocket = Rocket.GetComponent<EnemyRocket>();
			ShotFields(rocket);
			rocket.DamageIndex = 30f;
			rocket.BulletSpeed = 12f;
			rocket.DestroyTime = 4f;
			rocket.RotateSound = Scenes.Sound("enemy_rocket_rotate", 1f);
			rocket.ShootSound = Scenes.Sound("enemy_rocket_shoot", 1f);
			rocket.playRotateSound = true;
			Engine.Prefab(Rocket);
		}

		void ShotFields(Bullet b)
		{
			b.BulletBlastObj = blast;
			b.BulletBlastPlayerObj = blastPlayer;
			b.BulletBlastOnEnemyObjArray = new GameObject[0];
			b.HitSounds = Clips("enemy_shot_hit", 2, 0.3f);
			b.ShootSounds = new AudioClip[0];
			b.PitchRandomer = new Vector2(0.9f, 1.1f);
			b.SoundEffectVolumeLimiter = new Vector2(0f, 1f);
		}

		// ---- the enemies

		/// <summary>What every enemy has: tag enemy, its layer, life and hit damage, death particle, sounds (audio 0 walk,
		/// 1 voice, 2 land) and a life bar (LifeBarOff, LifeBarOn) under the given parent index.</summary>
		GameObject MakeEnemy<T>(string name, bool flying, float life, float damage, float speed) where T : Enemy
		{
			GameObject go = Obj(name, null, typeof(AudioSource), typeof(AudioSource), typeof(AudioSource), typeof(T));
			go.tag = "enemy";
			go.layer = flying ? flyingLayer : enemyLayer;
			T e = go.GetComponent<T>();
			e.Life = life;
			e.HitDamage = damage;
			e.MoveSpeed = speed;
			e.DeathParticle = deathParticle;
			e.HitParticleInex = flying ? 1 : 0;
			e.SfxVolumeLimiters = new Vector2(0f, 1f);
			e.enemyDamageHitAudioClips = Clips(name.ToLowerInvariant() + "_hit", 2, 0.3f);
			AudioSource[] sources = go.GetComponents<AudioSource>();
			sources[0].clip = Scenes.Sound(name.ToLowerInvariant() + "_walk", 1f);
			sources[1].clip = Scenes.Sound(name.ToLowerInvariant() + "_voice", 1f);
			sources[2].clip = Scenes.Sound(name.ToLowerInvariant() + "_land", 0.3f);
			return go;
		}

		static GameObject LifeBar(Enemy e, Transform parent, float y)
		{
			GameObject bar = At(Obj("LifeBar", parent), 0f, y);
			e.LifeBarOff = Spr("LifeBarOff", bar.transform, "enemy_life_bar_off", 0f, 0f);
			e.LifeBarOn = Spr("LifeBarOn", bar.transform, "enemy_life_bar_on", 0f, 0f);
			return bar;
		}

		static Rigidbody2D Body(GameObject go)
		{
			Rigidbody2D body = go.AddComponent<Rigidbody2D>();
			body.gravityScale = 1f;
			return body;
		}

		/// <summary>Children: 0 the side trigger, 1 the life bar, (exploding: the fuse), last the sprite.</summary>
		GameObject MakeWalker(string name, bool exploding)
		{
			GameObject go = MakeEnemy<NormalEnemy>(name, false, exploding ? 20f : 30f, exploding ? 30f : 20f, exploding ? 4f : 3f);
			Body(go);
			Box<BoxCollider2D>(go, 1f, 1f, false);
			// turns the walker round at a wall; above the ground it walks on, on the enemies' layer (so it walks through
			// the vikings, hurting them, rather than turning round in front of them)
			GameObject side = At(Obj("SideTrigger", go.transform, typeof(NormalEnemyHitTrigger)), 0f, 0.15f);
			side.tag = "enemysidecollide";
			side.layer = enemyLayer;
			Box<BoxCollider2D>(side, 1.1f, 0.4f, true);
			NormalEnemy e = go.GetComponent<NormalEnemy>();
			LifeBar(e, go.transform, 0.8f);
			e.hasLandSound = true;
			e.Exploding = exploding;
			if (exploding)
			{
				e.ExplodeParticle = grenadeBlast;
				At(Obj("Fuse", go.transform, typeof(ParticleSystem)), 0f, 0.5f).GetComponent<ParticleSystem>().Play();
			}
			Spr("Sprite", go.transform, name.ToLowerInvariant(), 0f, 0f);
			return Engine.Prefab(go);
		}

		/// <summary>Children: 0 the life bar, last the sprite with its Animator (jump, idle).</summary>
		GameObject MakeJumper()
		{
			GameObject go = MakeEnemy<JumpingEnemy>("Jumper", false, 40f, 20f, 4f);
			Body(go);
			Box<BoxCollider2D>(go, 1f, 1f, false);
			JumpingEnemy e = go.GetComponent<JumpingEnemy>();
			e.JumpForce = 750f;
			e.jumpingEnemyLandSounds = Clips("jumper_land", 3, 0.3f);
			LifeBar(e, go.transform, 0.8f);
			Animated(Spr("Sprite", go.transform, "jumper", 0f, 0f, typeof(Animator)), "idle", "jump", "idle");
			return Engine.Prefab(go);
		}

		/// <summary>Children: 0 the life bar, last the sprite with its Animator (jump, idle).</summary>
		GameObject MakeFaller()
		{
			GameObject go = MakeEnemy<FallingEnemy>("Faller", false, 50f, 20f, 0f);
			Body(go);
			Box<BoxCollider2D>(go, 1.2f, 1.2f, false);
			FallingEnemy e = go.GetComponent<FallingEnemy>();
			e.FallingEnemy = true;
			e.JumpForce = 900f;
			e.ShootBullet = Bolt;
			e.fallingEnemyLandSounds = Clips("faller_land", 3, 0.3f);
			LifeBar(e, go.transform, 0.9f);
			Animated(Spr("Sprite", go.transform, "faller", 0f, 0f, typeof(Animator)), "idle", "jump", "idle");
			return Engine.Prefab(go);
		}

		static Animator Animated(GameObject go, string state, params string[] triggers)
		{
			Animator animator = go.GetComponent<Animator>();
			animator.state = state;
			foreach (string trigger in triggers) animator.StateOnTrigger(trigger, trigger);
			return animator;
		}

		/// <summary>A flyer: a trigger that hurts the viking it stays on (FlyingDamage); child 0 the life bar, 1 the head
		/// (turned towards the viking), last the body.</summary>
		GameObject MakeFlyer()
		{
			GameObject go = MakeEnemy<FlyingEnemy>("Flyer", true, 20f, 15f, 2.5f);
			Box<BoxCollider2D>(go, 1f, 1f, true);
			FlyingEnemy e = go.GetComponent<FlyingEnemy>();
			e.FlyingDamage = true;
			LifeBar(e, go.transform, 0.8f);
			e.HeadSpriteRenderer = Spr("Head", go.transform, "flyer_head", 0f, 0.2f);
			Spr("Body", go.transform, "flyer", 0f, 0f);
			return Engine.Prefab(go);
		}

		/// <summary>Children: 0 the life bar (shown once it has life), 1 the head, last the sprite whose Animator's shoot
		/// clip calls Shoot (FlyingShooteranimCallback) and goes back to flying.</summary>
		GameObject MakeFlyingShooter(string name, bool machineGunner)
		{
			GameObject go = machineGunner
				? MakeEnemy<FlyingMachineGunner>(name, true, 30f, 15f, 2f)
				: MakeEnemy<FlyingShooter>(name, true, 30f, 15f, 2f);
			Box<BoxCollider2D>(go, 1.2f, 1f, true);
			FlyingShooter e = go.GetComponent<FlyingShooter>();
			e.FlyingDamage = true;
			e.ShootBullet = Bolt;
			e.ShootInterval = machineGunner ? 2f : 3f;
			e.ShootForce = machineGunner ? 500f : 300f;
			e.PatrolingRadius = 8f;
			e.YMovementDelta = 3f;
			LifeBar(e, go.transform, 0.9f).SetActive(false);
			e.HeadSpriteRenderer = Spr("Head", go.transform, name.ToLowerInvariant() + "_head", 0f, 0.2f);
			GameObject sprite = Spr("Sprite", go.transform, name.ToLowerInvariant(), 0f, 0f, typeof(Animator), typeof(FlyingShooteranimCallback));
			Animator animator = Animated(sprite, "fly", "fly");
			animator.StateOnTrigger("shoot", "shoot");
			animator.OnTrigger("shoot", 0.3f, "Shoot");
			return Engine.Prefab(go);
		}

		GameObject MakeSpiralChild()
		{
			GameObject go = MakeEnemy<FlyingSpiralChild>("SpiralChild", true, 10f, 10f, 0f);
			Box<BoxCollider2D>(go, 0.5f, 0.5f, true);
			go.GetComponent<FlyingSpiralChild>().IsMinion = true;
			Spr("Sprite", go.transform, "spiral_child", 0f, 0f);
			return Engine.Prefab(go);
		}

		/// <summary>Children: 0 the holder of its spiral children, 1 the life bar, 2 the head, last the body.</summary>
		GameObject MakeFlyingSpiral()
		{
			GameObject go = MakeEnemy<FLyingSpiral>("FlyingSpiral", true, 40f, 15f, 2f);
			Box<BoxCollider2D>(go, 1.2f, 1.2f, true);
			Obj("Children", go.transform);
			FLyingSpiral e = go.GetComponent<FLyingSpiral>();
			e.FlyingDamage = true;
			e.FlyingSpiralChildPrefab = SpiralChild;
			e.ChildCount = 4;
			e.RotateSpeed = 120f;
			e.WalkSound = Scenes.Sound("flying_spiral_hum", 2f);
			e.childSoundPlayTime = 0.3f;
			LifeBar(e, go.transform, 1f);
			e.HeadSpriteRenderer = Spr("Head", go.transform, "flying_spiral_head", 0f, 0.2f);
			Spr("Body", go.transform, "flying_spiral", 0f, 0f);
			return Engine.Prefab(go);
		}

		/// <summary>Lands, then throws a grenade at the viking in reach every ShootInterval; a hit kills it.</summary>
		GameObject MakeFlyingBomberMan()
		{
			GameObject go = MakeEnemy<FlyingBomberMan>("FlyingBomberMan", false, 20f, 20f, 0f);
			Body(go);
			Box<BoxCollider2D>(go, 1f, 1.2f, false);
			FlyingBomberMan e = go.GetComponent<FlyingBomberMan>();
			e.GrenadeObject = Grenade;
			e.GrenadeShootForce = new Vector2(250f, 700f);
			e.ActionDistance = 14f;
			e.ShootInterval = 2.5f;
			Spr("Sprite", go.transform, "flying_bomber_man", 0f, 0f);
			return Engine.Prefab(go);
		}

		/// <summary>A bomber standing at its special spawn point. Grenades: child 0 the sprite (turned towards the viking),
		/// last the life bar. Rockets: child 0 the life bar. Either way the sprite's Animator shoot clip calls Shoot
		/// (bomberManAnimCallback), and a 3D child catches the vikings' grenades (GrenadeCollisionListener).</summary>
		GameObject MakeBomberMan(string name, bool grenades)
		{
			GameObject go = MakeEnemy<BomberMan>(name, false, grenades ? 60f : 50f, 20f, 0f);
			if (!grenades) go.AddComponent<RocketEnemy>();
			BoxCollider2D box = Box<BoxCollider2D>(go, 1.2f, 1.8f, false);
			box.enabled = false;
			BomberMan e = go.GetComponent<BomberMan>();
			e.ShootsGrenades = grenades;
			e.BomberEnemy = grenades;
			e.RocketEnemy = !grenades;
			e.ActionDistance = 20f;
			e.ShootInterval = 3f;
			e.GrenadeShootForce = new Vector2(100f, 600f);
			e.ShootForcesArray = new[] { new Vector2(250f, 700f), new Vector2(400f, 600f) };
			e.GrenadeObject = grenades ? Grenade : Rocket;

			GameObject bar = null;
			if (!grenades) bar = LifeBar(e, go.transform, 1.2f);
			GameObject sprite = Spr("Sprite", go.transform, name.ToLowerInvariant(), 0f, 0f, typeof(Animator), typeof(bomberManAnimCallback));
			if (!grenades) sprite.AddComponent<RocketManAnimCallback>();
			Animator animator = Animated(sprite, "hidden", "start", "shoot");
			animator.OnTrigger("shoot", 0.4f, "Shoot");
			e.GrenadeObjectSpawn = At(Obj("GrenadeSpawn", go.transform), 0f, 1.2f).transform;
			GameObject catcher = Obj("GrenadeCatcher", go.transform, typeof(Collider), typeof(GrenadeCollisionListener));
			catcher.tag = "enemyfirecollider";
			Collider collider = catcher.GetComponent<Collider>();
			collider.size = new Vector3(1.2f, 1.8f, 1f);
			collider.enabled = false;
			catcher.GetComponent<GrenadeCollisionListener>().enabled = false;
			if (grenades) bar = LifeBar(e, go.transform, 1.2f);
			bar.SetActive(false);
			return Engine.Prefab(go);
		}
	}

	public static partial class Scenes
	{
		static GamePrefabs campaignEnemiesOf;
		static CampaignEnemies campaignEnemies;

		/// <summary>The enemy prefabs of this GameScene build (made once, with its other prefabs).</summary>
		static CampaignEnemies CampaignEnemyPrefabs(GamePrefabs prefabs)
		{
			if (campaignEnemiesOf != prefabs)
			{
				campaignEnemiesOf = prefabs;
				campaignEnemies = new CampaignEnemies();
				campaignEnemies.Make();
			}
			return campaignEnemies;
		}

		/// <summary>One wave: its enemies with their share of the launches (percent).</summary>
		struct CampaignWave
		{
			public GameObject[] Enemies;
			public int[] Shares;
			public int LaunchCount, MaxOnScene;
			public float Interval;
		}

		/// <summary>The enemy waves of campaign level `level` of the world, made under holder (EnemyManager.LevelWaves[level]):
		/// the level's spawn points (child 0; drop points above its grounds, and special points for the falling enemy
		/// and the bombers), then three waves (disabled until EnemyManager runs them), harder in later levels and worlds.
		/// A level with a pit and no big portals has no walkers (a walker falling in would never end the wave).</summary>
		static void CampaignWaves(GamePrefabs prefabs, int world, int level, Transform holder)
		{
			CampaignEnemies e = CampaignEnemyPrefabs(prefabs);
			GameObject levelObject = GameObject.Find("LevelManager").GetComponent<LevelManager>().Levels[level].LevelObject;
			bool pit = levelObject.transform.FindChild("FloorRight") != null;
			bool wrap = levelObject.transform.FindChild("BigPortals") != null;

			GameObject points = Obj("EnemySpawnPoints", holder);
			foreach (float x in new[] { -17f, -9f, 0f, 9f, 17f })
			{
				if (CampaignGroundBelow(levelObject.transform, x) != null) Obj("DropPoint", points.transform).transform.position = new Vector3(x, 11f, 0f);
			}
			Transform left = levelObject.transform.FindChild("PlatformTopLeft"), right = levelObject.transform.FindChild("PlatformTopRight");
			Transform lowLeft = levelObject.transform.FindChild("PlatformLeft"), lowRight = levelObject.transform.FindChild("PlatformRight");
			CampaignSpecialPoint(points.transform, e.BomberMan, left, 0.9f);
			CampaignSpecialPoint(points.transform, e.BomberMan, right, 0.9f);
			CampaignSpecialPoint(points.transform, e.RocketMan, lowLeft, 0.9f);
			CampaignSpecialPoint(points.transform, e.RocketMan, lowRight, 0.9f);
			CampaignSpecialPoint(points.transform, e.Faller, lowLeft, 6f);
			CampaignSpecialPoint(points.transform, e.Faller, lowRight, 6f);

			int more = world - 1 + level * 2;
			List<CampaignWave> waves = new List<CampaignWave>();
			if (pit && !wrap)
			{
				waves.Add(Wave(6 + more, 3, 2f, e.Jumper, 50, e.Flyer, 50));
				waves.Add(Wave(8 + more, 4, 1.8f, e.Faller, 30, e.FlyingShooter, 20, e.FlyingMachineGunner, 20, e.Flyer, 30));
				waves.Add(Wave(9 + more, 5, 1.6f, e.FlyingSpiral, 30, e.RocketMan, 20, e.BomberMan, 20, e.FlyingBomberMan, 30));
			}
			else if (wrap)
			{
				waves.Add(Wave(6 + more, 3, 2f, e.Walker, 50, e.Jumper, 50));
				waves.Add(Wave(8 + more, 4, 1.8f, e.Flyer, 50, e.FlyingMachineGunner, 50));
				waves.Add(Wave(9 + more, 5, 1.6f, e.FlyingSpiral, 40, e.RocketMan, 20, e.ExplodingWalker, 40));
			}
			else
			{
				// a floor between two walls: enemies that come to the vikings
				waves.Add(Wave(6 + more, 3, 2f, e.Walker, 100));
				waves.Add(Wave(8 + more, 4, 1.8f, e.Walker, 60, e.Flyer, 40));
				waves.Add(Wave(9 + more, 5, 1.6f, e.ExplodingWalker, 40, e.FlyingSpiral, 30, e.Walker, 30));
			}

			// enemies get tougher world by world
			float toughness = 1f + 0.15f * (world - 1);
			for (int i = 0; i < waves.Count; i++)
			{
				CampaignWave w = waves[i];
				EnemyWave wave = Obj("Wave_" + (i + 1), holder, typeof(EnemyWave)).GetComponent<EnemyWave>();
				wave.enabled = false;
				wave.m_enemyPrefabs = w.Enemies;
				wave.m_enemiesWavePercentage = w.Shares;
				wave.EnemyLivesinWave = new float[w.Enemies.Length];
				for (int j = 0; j < w.Enemies.Length; j++) wave.EnemyLivesinWave[j] = w.Enemies[j].GetComponent<Enemy>().Life * toughness;
				wave.m_launchCount = w.LaunchCount;
				wave.m_launchInterval = w.Interval;
				wave.m_maxCountOnScene = w.MaxOnScene;
				wave.EnemySpawnPointsArrayObject = points;
			}
		}

		/// <summary>A wave: launches, most on the scene at once, seconds between launches, then (enemy, share) pairs.</summary>
		static CampaignWave Wave(int launches, int maxOnScene, float interval, params object[] enemyShares)
		{
			CampaignWave w = new CampaignWave { LaunchCount = launches, MaxOnScene = maxOnScene, Interval = interval };
			w.Enemies = new GameObject[enemyShares.Length / 2];
			w.Shares = new int[enemyShares.Length / 2];
			for (int i = 0; i < w.Enemies.Length; i++)
			{
				w.Enemies[i] = (GameObject)enemyShares[2 * i];
				w.Shares[i] = (int)enemyShares[2 * i + 1];
			}
			return w;
		}

		/// <summary>The level's ground (a child tagged Ground, wider than high) under x, if any.</summary>
		static Transform CampaignGroundBelow(Transform level, float x)
		{
			foreach (Transform child in level)
			{
				BoxCollider2D box = child.GetComponent<BoxCollider2D>();
				if (child.tag != "Ground" || box == null || box.size.x <= box.size.y) continue;
				if (Math.Abs(x - child.localPosition.x) < box.size.x / 2f - 0.5f) return child;
			}
			return null;
		}

		/// <summary>A special spawn point (EnemySpawnPoint) for that enemy, height above the platform's middle.</summary>
		static void CampaignSpecialPoint(Transform points, GameObject enemy, Transform platform, float height)
		{
			if (platform == null) return;
			GameObject point = Obj("SpecialPoint_" + enemy.name, points, typeof(EnemySpawnPoint));
			point.transform.position = new Vector3(platform.localPosition.x, platform.localPosition.y + height, 0f);
			point.GetComponent<EnemySpawnPoint>().SpecialEnemyToSpawn = enemy;
		}

		// ---------------------------------------------------------------- campaign preparation (tests)

		/// <summary>Sets what the main menu's Single item, the difficulty, characters, planet and level menus set before a
		/// campaign level loads: campaign match type, the difficulty, world (1 for GameScene_1) and level (0 the first),
		/// the first vikingCount vikings (Gunar, Einar, Alessa, Olaf) saved with the controller of player i, the joined
		/// players and the default battle options. Call it once the GameScene is built and before its first frame.</summary>
		public static void PrepareCampaign(int world, int level, GameManager.GameDifficulty difficulty, int vikingCount)
		{
			MatchSettingsManager.OnlinePlaying = false;
			MatchSettingsManager.IsCampaign = true;
			MatchSettingsManager.Matchtype = Globals.CampaignMatchTypeNumber;
			MatchSettingsManager.BossIsJustDead = false;
			MatchSettingsManager.TotalGameLooseCounter = 0;
			MatchSettingsManager.GameDifficulty = difficulty;
			MatchSettingsManager.CurrentWorldNumber = world - 1;
			MatchSettingsManager.CurrentCampaignLevelNumber = level;
			MatchSettingsManager.lastOpenedPlanet = world - 1;
			MatchSettingsManager.lastPlayedLevel = level;

			SharedMenuManager.Instance.IsInGame = true;
			SharedMenuManager.Instance.LoadLevelSelect = false;

			GlobalPlayersManager.Instance.Reset();
			foreach (string viking in GameVikings) PlayerPrefs.DeleteKey(viking);
			for (int i = 0; i < vikingCount; i++)
			{
				GlobalPlayer joined = new GlobalPlayer();
				joined.player = Rewired.ReInput.players.GetPlayer(i);
				joined.playerId = i;
				GlobalPlayersManager.Instance.PlayerIds.Add(joined);
				PlayerPrefs.SetInt(GameVikings[i], i);
			}
			PlayerPrefs.SetInt(Globals.TotalInGamePlayersCountString, vikingCount);

			BattleOptionsManager.instance.ResetBattleOptionsManager();
		}
	}
}
