/*
 * Handles one destructible gun under the boss: bullets and grenade blasts damage it, each accepted
 * hit starts about one second of blinking during which further hits are ignored, and it tells the
 * parent AirplaneBoss to fire faster once its life is gone.
 */
using System;
using UnityEngine;

public class AirplaneChildShooter : Enemy
{
	/// <summary>
	/// True from an accepted hit until DmgColorChange reaches 10 ticks; while it is true, new hits
	/// are ignored.
	/// </summary>
	private bool damageing;

	private float dmgInterval = 0.1f;

	private float dmgCounter;

	public AudioClip[] deathAudioClips;

	private void Start()
	{
		this.Init();
	}

	protected override void Init()
	{
		base.Init();
		base.BallanceSounds();
	}

	private void Update()
	{
	}

	protected override void PlayHitSound()
	{
		this.audioSources[0].clip = this.enemyDamageHitAudioClips[UnityEngine.Random.Range(0, this.enemyDamageHitAudioClips.Length)];
		this.audioSources[0].Play();
	}

	private void OnTriggerEnter2D(Collider2D col2D)
	{
		if (col2D.gameObject.tag == "bullet" || col2D.gameObject.tag == "grenadeblast")
		{
			if (!this.damageing)
			{
				this.damageing = true;
				float damage = 0f;
				if (col2D.gameObject.tag == "bullet")
				{
					// Grenade blasts leave the damage at 0, so only bullets lower life; a blast
					// still starts the blink and plays the hit sound.
					damage = col2D.gameObject.GetComponent<Bullet>().DamageIndex;
				}
				base.GetHit(damage);
				// Once life is at or below zero, every remaining boss gun fires 0.2 s sooner.
				if (this.Life <= 0f)
				{
					base.GetComponentInParent<AirplaneBoss>().SpeedUpshooting();
				}
				this.PlayHitSound();
			}
		}
	}

	protected override void SetDmgColorCharacterToSprites()
	{
		if (base.IsInvoking("DmgColorChange"))
		{
			base.CancelInvoke("DmgColorChange");
		}
		// Any running blink is cancelled and restarted, ticking every 0.1 s.
		base.InvokeRepeating("DmgColorChange", this.dmgInterval, this.dmgInterval);
	}

	private void DmgColorChange()
	{
		this.dmgCounter += 1f;
		// Odd ticks make sprites outside the Default layer fully transparent and even ticks
		// restore them, giving five blinks.
		if (this.dmgCounter % 2f != 0f)
		{
			SpriteRenderer[] renderers = base.GetComponentsInChildren<SpriteRenderer>();
			for (int i = 0; i < renderers.Length; i++)
			{
				SpriteRenderer spriteRenderer = renderers[i];
				if (spriteRenderer.gameObject.layer != LayerMask.NameToLayer("Default"))
				{
					spriteRenderer.color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, 0f);
				}
			}
		}
		else
		{
			this.ResetDmgColorToCharacterSprites();
		}
		// Tick 10, about 1 s after the hit, ends the blink, resets the counter and allows the next
		// hit.
		if (this.dmgCounter == 10f)
		{
			this.dmgCounter = 0f;
			this.damageing = false;
			if (base.IsInvoking("DmgColorChange"))
			{
				base.CancelInvoke("DmgColorChange");
			}
			this.ResetDmgColorToCharacterSprites();
		}
	}

	protected override void ResetDmgColorToCharacterSprites()
	{
		SpriteRenderer[] renderers = base.GetComponentsInChildren<SpriteRenderer>();
		for (int i = 0; i < renderers.Length; i++)
		{
			SpriteRenderer spriteRenderer = renderers[i];
			if (spriteRenderer.gameObject.layer != LayerMask.NameToLayer("Default"))
			{
				spriteRenderer.color = new Color(1f, 1f, 1f, 1f);
			}
		}
	}

	protected override void Death()
	{
		Camera.main.GetComponent<ScreenShake>().ShakeEnabled = true;
		this.isDead = true;
		GameObject deathParticle = UnityEngine.Object.Instantiate(this.DeathParticle, base.transform.position, Quaternion.identity) as GameObject;
		deathParticle.GetComponent<ParticleSystem>().Play();
		// Object.Destroy takes effect at the end of the frame, so the notifications below still
		// run.
		UnityEngine.Object.Destroy(base.gameObject);
		// If it came from a launcher, the spawn point is freed, bomber or rocket types start its
		// cooldown, and the launcher is told this child died.
		if (this.ParentEnemyLauncher)
		{
			if (this.SpawnPoint.GetComponent<EnemySpawnPoint>())
			{
				this.SpawnPoint.GetComponent<EnemySpawnPoint>().SpecialEnemySpawned = false;
				if (this.BomberEnemy || this.RocketEnemy)
				{
					this.SpawnPoint.GetComponent<EnemySpawnPoint>().RunSpawnPointCooldown();
				}
			}
			this.ParentEnemyLauncher.ChildDied(this);
		}
		if (this.Boss)
		{
			MatchSettingsManager.BossIsJustDead = true;
		}
	}
}
