/*
 * Drives a two-phase flying boss that patrols between two horizontal edges and fires from the
 * children of its first child transform. While any of those children remain, it drops bullets from
 * each one on a timer and takes no bullet or melee damage. Once the last one is gone, Patroling
 * switches to a second phase: the flamethrower turns on, the boss speeds up, damage is accepted,
 * and grenade volleys repeat every 4 seconds. At zero life, Death makes the boss fall while
 * explosions play, and touching Ground finishes it through the base death.
 */
using System;
using UnityEngine;

public class AirplaneBoss : FlyingShooter
{
	public GameObject MainShooterObject;

	public GameObject FlameThrowerBullet;

	private GameManager gameManager;

	public GameObject GrenadeObj;

	public GameObject BulletObject;

	private bool ReadyForMainJumping;

	public Vector2 MainJumpVelocity;

	private float RandomJumpCounter;

	public Vector2 RandomMovementXY_Up;

	public Vector2 RandomMovementXY_Bottom;

	public float RandomJumpTimeLimit;

	private bool AngryModeActivated;

	/// <summary>
	/// Becomes true, and stays true, when the second phase begins; bullet and melee damage and the
	/// flame pulse depend on it.
	/// </summary>
	private bool HealthActivated;

	/// <summary>
	/// FireUp and FireDown choose which way the flame particle start speed is moving; exactly one
	/// of them is true.
	/// </summary>
	private bool FireUp;

	private bool FireDown;

	/// <summary>
	/// The flame's starting particle speed, read in Init; it is the low end of the flame pulse.
	/// </summary>
	private float StartFireLevel;

	private float EndFireLevel = 100f;

	private float FireUpDownSpeedMultiplier = 90f;

	private ParticleSystem fireParticleSystem;

	public GameObject EnemyGrenade;

	/// <summary>
	/// Counts grenades thrown in the current volley and resets to 0 when the volley ends.
	/// </summary>
	private int shootGrenadeCounter;

	private float ShootIntervalDecreaser = 0.2f;

	/// <summary>
	/// Grenades per volley; Patroling resets it to between 1 and 3 when the second phase starts.
	/// </summary>
	private int totalShootGrenades = 4;

	private float grenadeThrowStartRepeatTime = 0.1f;

	private float grenadeThrowRepeater = 0.8f;

	/// <summary>
	/// Starting life for each difficulty, indexed by the integer value of
	/// gameManager.gameDifficulty.
	/// </summary>
	public float[] LifeIncreaseConstsArray;

	public GameObject ExplodeParticle;

	public float ShootForceX;

	private int finalExplosionCounter;

	/// <summary>
	/// Number of Explosion calls after Death before the repeating explosions stop.
	/// </summary>
	private int finalExplosionCounterLimit = 3;

	private Vector2 currentDeathLerpPosition;

	private GameObject[] BigPortals;

	private int totalPlayersCount;

	/// <summary>
	/// The last player found in Init; single-grenade volleys aim toward it horizontally.
	/// </summary>
	private VikingsController onePlayer;

	public AudioClip[] FlameThrowerAudioClips;

	public AudioClip FinalDeathAudioClip;

	private void Start()
	{
		this.Init();
	}

	protected override void Init()
	{
		base.Init();
		this.BigPortals = GameObject.FindGameObjectsWithTag("bigportal");
		this.gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		this.ReadyForMainJumping = true;
		this.StartLife = this.Life;
		this.HealthActivated = false;
		// The flame particle system is taken from the last child of MainShooterObject, and
		// Patroling starts the same child.
		this.fireParticleSystem = this.MainShooterObject.transform.GetChild(this.MainShooterObject.transform.childCount - 1).gameObject.GetComponent<ParticleSystem>();
		this.NextPoint.x = this.RandomMovementXY_Up.x;
		// The first target is on the Up edge's x at a random height, so the boss first flies
		// toward that edge.
		this.NextPoint.y = UnityEngine.Random.Range(this.RandomMovementXY_Bottom.y, this.RandomMovementXY_Up.y);
		this.StartFireLevel = this.fireParticleSystem.startSpeed;
		this.FireUp = true;
		this.FireDown = false;
		VikingsController[] vikings = UnityEngine.Object.FindObjectsOfType<VikingsController>();
		this.totalPlayersCount = vikings.Length;
		// Player flamethrower damage colliders are made solid here, and onePlayer ends up as the
		// last player in the array.
		for (int i = 0; i < vikings.Length; i++)
		{
			VikingsController vikingsController = vikings[i];
			vikingsController.FlameThrowerDamageCollider.GetComponent<Collider>().isTrigger = false;
			this.onePlayer = vikingsController;
		}
		int gameDifficulty = (int)this.gameManager.gameDifficulty;
		// This replaces the Life copied into StartLife above, so the array needs an entry for
		// every difficulty value.
		this.StartLife = (this.Life = this.LifeIncreaseConstsArray[gameDifficulty]);
		base.BallanceSounds();
	}

	protected override void PlayVoiceSound()
	{
		if (this.audioSources.Length > 1)
		{
			this.audioSources[1].loop = true;
			this.audioSources[1].Play();
		}
	}

	protected override void PlayHitSound()
	{
		base.GetComponentInChildren<AirplaneBody>().PlayHit();
	}

	protected override void PlayShootSound()
	{
		// The second-to-last audio source is the shoot source, played at half the global sound
		// volume.
		this.audioSources[this.audioSources.Length - 2].volume = GlobalGameSoundManager.GetSoundVolume() / 2f;
		this.audioSources[this.audioSources.Length - 2].Play();
	}

	private void StartPlayingFlameThrowerSound()
	{
		this.audioSources[this.audioSources.Length - 1].clip = this.FlameThrowerAudioClips[0];
		this.audioSources[this.audioSources.Length - 1].Play();
		// The intro clip plays once, and the looping clip starts when its length has elapsed.
		base.Invoke("PlayFlameThrowerSound", this.audioSources[this.audioSources.Length - 1].clip.length);
	}

	private void PlayFlameThrowerSound()
	{
		this.audioSources[this.audioSources.Length - 1].clip = this.FlameThrowerAudioClips[1];
		this.audioSources[this.audioSources.Length - 1].loop = true;
		this.audioSources[this.audioSources.Length - 1].Play();
	}

	private void PlayFinalDeathSound()
	{
		this.audioSources[1].Stop();
		this.audioSources[1].loop = false;
		this.audioSources[1].clip = this.FinalDeathAudioClip;
		this.audioSources[1].Play();
	}

	private void PlayThrowSound()
	{
		this.audioSources[0].Play();
	}

	private void GrenadeShootRepeater()
	{
		this.PlayThrowSound();
		// One volley: the first grenade comes 0.1 s after the throw sound, then one every 0.8 s
		// until the count is reached.
		base.InvokeRepeating("GrenadeShootIntervalRepeater", this.grenadeThrowStartRepeatTime, this.grenadeThrowRepeater);
	}

	private void GrenadeShootIntervalRepeater()
	{
		if (this.Dying)
		{
			return;
		}
		Vector2 force = Vector2.zero;
		GameObject grenade = UnityEngine.Object.Instantiate(this.EnemyGrenade, new Vector3(base.transform.position.x, base.transform.position.y + 2f, base.transform.position.z), Quaternion.identity) as GameObject;
		for (int i = 0; i < this.BigPortals.Length; i++)
		{
			GameObject bigPortal = this.BigPortals[i];
			Physics2D.IgnoreCollision(grenade.GetComponent<Collider2D>(), bigPortal.GetComponent<Collider2D>(), true);
		}
		// Force choice: a single grenade is aimed toward onePlayer; two go left then right; with
		// three, counts 0 and 2 go left and right and count 1 keeps zero force, so it just falls.
		if (this.totalShootGrenades == 1)
		{
			float forceX = (base.transform.position.x <= this.onePlayer.transform.position.x) ? this.ShootForceX : (-this.ShootForceX);
			force = new Vector2(forceX, this.ShootForce / 1.5f);
		}
		else if (this.totalShootGrenades == 2)
		{
			force = new Vector2((this.shootGrenadeCounter != 0) ? this.ShootForceX : (-this.ShootForceX), this.ShootForce / 1.5f);
		}
		else if (this.shootGrenadeCounter == 0 || this.shootGrenadeCounter == 2)
		{
			force = new Vector2((this.shootGrenadeCounter != 0) ? this.ShootForceX : (-this.ShootForceX), this.ShootForce / 1.5f);
			if (this.totalShootGrenades == 1)
			{
				force = new Vector2(
					(UnityEngine.Random.Range(0, 2) != 0) ? this.ShootForceX : (-this.ShootForceX),
					force.y
				);
			}
		}
		grenade.GetComponent<Rigidbody2D>().AddForce(force);
		this.shootGrenadeCounter++;
		// Grenades ignore the boss's own colliders and the big portals, so they spawn 2 units
		// above the boss without hitting it.
		Physics2D.IgnoreCollision(base.GetComponent<Collider2D>(), grenade.GetComponent<Collider2D>(), true);
		Collider2D[] colliders = base.GetComponentsInChildren<Collider2D>();
		for (int j = 0; j < colliders.Length; j++)
		{
			Collider2D other = colliders[j];
			Physics2D.IgnoreCollision(other, grenade.GetComponent<Collider2D>(), true);
		}
		// The volley ends when the count reaches its size, which also readies the counter for the
		// next repeat.
		if (this.shootGrenadeCounter == this.totalShootGrenades)
		{
			this.shootGrenadeCounter = 0;
			base.CancelInvoke("GrenadeShootIntervalRepeater");
		}
	}

	private void Update()
	{
		if (!this.gameManager.GameIsStarted || this.gameManager.GameIsPaused)
		{
			return;
		}
		this.Patroling();
		// While dying, the boss keeps patrolling at reduced speed, but its upward velocity is
		// capped at 1 so it settles to the ground instead of climbing.
		if (this.Dying)
		{
			if (base.GetComponent<Rigidbody2D>().velocity.y > 1f)
			{
				base.GetComponent<Rigidbody2D>().velocity = new Vector2(base.GetComponent<Rigidbody2D>().velocity.x, 1f);
			}
			return;
		}
		this.Attack();
	}

	private void GoToDeathPosition()
	{
		base.transform.position = Vector2.Lerp(base.transform.position, this.currentDeathLerpPosition, Time.deltaTime);
	}

	private void ActivateAngryMode()
	{
		if (!this.AngryModeActivated)
		{
			this.AngryModeActivated = true;
			// Runs only once; with the doubling in Patroling, MoveSpeed ends at 2.4 times its
			// value, for example 5 becomes 12.
			this.ShootInterval /= 1.5f;
			this.MoveSpeed *= 1.2f;
		}
	}

	protected override void Attack()
	{
		// First phase: bullets fire only while shooter children remain, once every ShootInterval
		// seconds.
		if (base.transform.GetChild(0).childCount > 0)
		{
			this.ShootIntervalCounter += Time.deltaTime;
			if (this.ShootIntervalCounter >= this.ShootInterval)
			{
				this.ShootIntervalCounter = 0f;
				this.InstantiateGrenades();
			}
		}
		if (this.HealthActivated)
		{
			// In the second phase the flame start speed swings between StartFireLevel and 100 at
			// 90 per second; from 10 it takes 1 s to reach 100 and 1 s to return.
			if (this.FireUp)
			{
				this.fireParticleSystem.startSpeed += Time.deltaTime * this.FireUpDownSpeedMultiplier;
				if (this.fireParticleSystem.startSpeed >= this.EndFireLevel)
				{
					this.FireUp = false;
					this.FireDown = true;
				}
			}
			else if (this.FireDown)
			{
				this.fireParticleSystem.startSpeed -= Time.deltaTime * this.FireUpDownSpeedMultiplier;
				if (this.fireParticleSystem.startSpeed <= this.StartFireLevel)
				{
					this.FireUp = true;
					this.FireDown = false;
				}
			}
		}
	}

	private void InstantiateGrenades()
	{
		foreach (Transform childShooter in base.transform.GetChild(0))
		{
			GameObject bullet = UnityEngine.Object.Instantiate(this.BulletObject, new Vector3(childShooter.position.x, childShooter.position.y, childShooter.position.z), this.BulletObject.transform.localRotation) as GameObject;
			bullet.GetComponent<Rigidbody2D>().AddForce(new Vector2(0f, -this.ShootForce));
		}
		this.PlayShootSound();
	}

	public void SpeedUpshooting()
	{
		// Each destroyed child shooter makes the rest fire 0.2 s sooner; the interval has no lower
		// bound here.
		this.ShootInterval -= this.ShootIntervalDecreaser;
	}

	protected override void Patroling()
	{
		if (!this.Dying)
		{
			base.GetComponent<Rigidbody2D>().gravityScale = 0f;
		}
		// Vector3.MoveTowards returns the target exactly once it is within one step, so this exact
		// comparison detects arrival; the x then switches edges and a new random height is picked.
		if (base.transform.position.x == this.NextPoint.x && base.transform.position.y == this.NextPoint.y)
		{
			if (this.NextPoint.x == this.RandomMovementXY_Up.x)
			{
				this.NextPoint.x = this.RandomMovementXY_Bottom.x;
			}
			else if (this.NextPoint.x == this.RandomMovementXY_Bottom.x)
			{
				this.NextPoint.x = this.RandomMovementXY_Up.x;
			}
			this.NextPoint.y = UnityEngine.Random.Range(this.RandomMovementXY_Bottom.y, this.RandomMovementXY_Up.y);
		}
		base.transform.position = Vector3.MoveTowards(base.transform.position, new Vector3(this.NextPoint.x, this.NextPoint.y, base.transform.position.z), this.MoveSpeed * Time.deltaTime);
		// Second phase starts the first frame no shooter children remain; HealthActivated makes
		// this happen only once.
		if (!this.HealthActivated && base.transform.GetChild(0).childCount == 0)
		{
			this.StartPlayingFlameThrowerSound();
			this.HealthActivated = true;
			base.GetComponent<Collider2D>().enabled = true;
			this.MainShooterObject.GetComponent<Animator>().enabled = true;
			this.MainShooterObject.SetActive(true);
			this.MainShooterObject.transform.GetChild(0).gameObject.SetActive(true);
			this.MainShooterObject.transform.GetChild(this.MainShooterObject.transform.childCount - 1).gameObject.GetComponent<ParticleSystem>().Play();
			this.ActivateAngryMode();
			this.MoveSpeed *= 2f;
			// Volley size is difficulty plus 1; more than one player replaces it with the player
			// count, and it is capped at 3, so four players throw 3.
			this.totalShootGrenades = (int)(this.gameManager.gameDifficulty + 1);
			if (this.totalPlayersCount > 1)
			{
				this.totalShootGrenades = this.totalPlayersCount;
			}
			this.totalShootGrenades = ((this.totalShootGrenades <= 3) ? this.totalShootGrenades : 3);
			// Volleys begin 1 s after the second phase starts and repeat every 4 s until Death
			// cancels them.
			base.InvokeRepeating("GrenadeShootRepeater", 1f, 4f);
		}
	}

	protected override void EnemyAction()
	{
		base.EnemyAction();
	}

	private void OnCollisionEnter2D(Collision2D coll2D)
	{
		if (coll2D.gameObject.tag == "Ground" && this.Dying)
		{
			this.FinalDeath();
		}
	}

	private void OnTriggerEnter2D(Collider2D col2D)
	{
		if (col2D.gameObject.tag == "bullet" || col2D.gameObject.tag == "grenadeblast" || col2D.gameObject.tag == "fallspike" || col2D.gameObject.tag == "malee")
		{
			if (this.Dying)
			{
				return;
			}
			// Bullets and melee hurt only in the second phase; grenade blasts and fall spikes only
			// play the hit sound.
			if (col2D.gameObject.tag == "bullet" && this.HealthActivated)
			{
				base.BulletDamage(col2D.GetComponent<Bullet>());
			}
			if (col2D.gameObject.tag == "malee" && this.HealthActivated)
			{
				base.MeleeDamage(col2D.gameObject.GetComponent<MaleeWeapon>());
			}
			this.PlayHitSound();
		}
	}

	private void Explosion()
	{
		GameObject explosion = UnityEngine.Object.Instantiate(this.ExplodeParticle, base.transform.position, Quaternion.identity) as GameObject;
		explosion.GetComponent<ParticleSystem>().Play();
		this.finalExplosionCounter++;
		Camera.main.GetComponent<ScreenShake>().ShakeEnabled = true;
		// Explosions start 1 s after Death and repeat each second, stopping after the third.
		if (this.finalExplosionCounter == this.finalExplosionCounterLimit)
		{
			base.CancelInvoke("Explosion");
		}
	}

	public void FinalDeath()
	{
		Camera.main.GetComponent<ScreenShake>().ShakeEnabled = true;
		// This calls the inherited Death, not the override below, so the falling setup does not
		// run a second time.
		base.Death();
	}

	protected override void Death()
	{
		this.Dying = true;
		// The boss starts falling here; FinalDeath runs when it touches Ground.
		base.InvokeRepeating("Explosion", 1f, 1f);
		// The box collider is made four times wider, keeping its height, while the boss falls.
		base.GetComponent<BoxCollider2D>().size = new Vector2(base.GetComponent<BoxCollider2D>().size.x * 4f, base.GetComponent<BoxCollider2D>().size.y);
		base.GetComponent<Rigidbody2D>().isKinematic = false;
		base.GetComponent<Rigidbody2D>().gravityScale = 0.1f;
		if (base.IsInvoking("GrenadeShootIntervalRepeater"))
		{
			base.CancelInvoke("GrenadeShootIntervalRepeater");
		}
		base.CancelInvoke("GrenadeShootRepeater");
		// MoveSpeed drops to a tenth because Patroling keeps moving the boss during the fall.
		this.MoveSpeed /= 10f;
		this.MainShooterObject.SetActive(false);
	}

	protected override void SetDmgColorCharacterToSprites()
	{
		float rateFactor = 1.6f;
		SpriteRenderer[] renderers = base.GetComponentsInChildren<SpriteRenderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			SpriteRenderer spriteRenderer = renderers[i];
			// Only sprites outside the Default layer are tinted; dividing green and blue by 1.6
			// shifts them toward red, for example white becomes (1, 0.625, 0.625).
			if (spriteRenderer.gameObject.layer != LayerMask.NameToLayer("Default"))
			{
				spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g / rateFactor, spriteRenderer.color.b / rateFactor, spriteRenderer.color.a);
			}
		}
		if (base.IsInvoking("ResetDmgColorToCharacterSprites"))
		{
			base.CancelInvoke("ResetDmgColorToCharacterSprites");
		}
		// Each hit restarts the 0.1 s timer for ResetDmgColorToCharacterSprites; hits before it
		// fires compound the tint, for example green goes 0.625 then about 0.39.
		base.Invoke("ResetDmgColorToCharacterSprites", 0.1f);
	}
}
