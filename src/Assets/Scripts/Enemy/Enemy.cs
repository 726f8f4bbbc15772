/*
 * Base enemy component that holds life, movement and audio settings, and sends bullet, blast,
 * melee and flame damage through GetHit. GetHit tints the sprites, subtracts life, scales the life
 * bar and calls Death at zero. Death spawns the death particle, destroys the object, frees the
 * spawn point and notifies the parent EnemyWave. ReleaseObject does the same cleanup without the
 * effects. Subclasses override the empty hooks and call Init; without Init, StartLife stays 0 and
 * GetHit never rescales the life bar. The audio helpers share pauseStates: BallanceSounds
 * registers each AudioSource, and resuming in PauseAudio reads those entries.
 */
using UnityEngine;

using System.Collections.Generic;

public class Enemy : MonoBehaviour {

		/// <summary>
		/// Set by Death. Every damage entry point returns early once it is set, so a dying object
		/// is not killed or credited twice.
		/// </summary>
		[HideInInspector]
		public bool isDead;
		[HideInInspector]
		public bool Dying;
		
		/// <summary>
		/// Filled from objects tagged "Player" only while it is null, so it stays as first found
		/// for this enemy's lifetime.
		/// </summary>
		protected GameObject[] CharactersArray;
		public int HitParticleInex;

		[HideInInspector]
		public float CurrentBlastTime;
		[HideInInspector]
		public bool IsInBlast;

		/// <summary>
		/// These three fields are recorded on a killing or tracked hit so that BulletDamage(float),
		/// which blasts use, can still credit the shooter and weapon.
		/// </summary>
		[HideInInspector]
		public VikingsController lastShooterViking;
		[HideInInspector]
		public AbstractWeapon.WeaponType lastWaponType;
		[HideInInspector]
		public int lastWaponId;
		
		public bool IsMinion;

		public bool Exploding;

		public bool Boss;

		/// <summary>
		/// While true, bullet, melee and flame damage are ignored. The float BulletDamage overload
		/// does not check it.
		/// </summary>
		protected bool Shielded;
		
		protected EnemyState CurrentEnemyState;
		protected bool EnemyIsActive;
		
		/// <summary>
		/// Life at Init or RefreshLife time; it is the denominator of the life bar fraction in
		/// GetHit.
		/// </summary>
		protected float StartLife;
		public float Life;
		
		public float JumpForce;
		
		public Vector2 MoveDirection;

		[HideInInspector]
		public Vector2 PrevMoveDirection;

		public float MoveSpeed;
		
		protected bool IsMoving;
		
		public bool Activated;

		public GameObject LifeBarOn;
		public GameObject LifeBarOff;

		public float HitDamage;
		
		public GameObject DeathParticle;
		
		public EnemyWave ParentEnemyLauncher;
		
		[HideInInspector]
		public Transform SpawnPoint;
		protected bool needsSpecialspawnPoint;

		public bool NeedsSpecialspawnPoint
		{
			get { return needsSpecialspawnPoint; }
		}

		public bool BomberEnemy;

		public bool RocketEnemy;

		public bool FallingEnemy;

		public GameObject ScoreNumberParent;
		
		[HideInInspector]
		public Color ShooterVikingColor;

		public bool NonOrganic;
		/// <summary>
		/// x is the volume when the global sound volume is 0, and y is the volume when it is 1;
		/// BallanceSounds interpolates linearly between them.
		/// </summary>
		public Vector2 SfxVolumeLimiters;

		public AudioClip[] enemyDamageHitAudioClips;
		protected AudioSource[] audioSources;

		public bool FlyingDamage;

		protected enum EnemyState{
			idle,
			attack,
			patrol,
			defense,
			evade
		}
		
		/// <summary>
		/// Per AudioSource, true when PauseAudio paused it. BallanceSounds resets every entry to
		/// false.
		/// </summary>
		private Dictionary<AudioSource,bool> pauseStates = new Dictionary<AudioSource, bool>();

		void Start(){
	}

		/// <summary>
		/// Pausing affects only sources that are playing and have a clip, and marks them. Resuming
		/// plays only the marked ones. Once the map is non-empty, every current AudioSource is
		/// expected to have an entry.
		/// </summary>
		public void PauseAudio(bool pauseFlag)
		{
			audioSources = GetComponents<AudioSource>();

			foreach (var audioSource in audioSources)
			{
				if (pauseFlag)
				{
					if (audioSource.isPlaying && audioSource.clip != null)
					{
						audioSource.Pause();
						pauseStates[audioSource] = true;
					}
				}
				else
				{
					// The Count check stops any lookup while no source has been registered yet, so
					// nothing resumes in that case.
					if (pauseStates.Count > 0 && pauseStates[audioSource] && audioSource.clip != null)
					{
						audioSource.Play();
						pauseStates[audioSource] = false;
					}
				}
			}
		}

		protected virtual void BallanceSounds()
		{
			float soundVolume = GlobalGameSoundManager.GetSoundVolume();
			audioSources = GetComponents<AudioSource>();
			
			foreach (var audioSource in audioSources)
			{
				pauseStates[audioSource] = false;
				// Example: limiters (0.2, 0.8) and a global volume of 0.5 give 0.2 + 0.6 × 0.5 =
				// 0.5.
				audioSource.volume = SfxVolumeLimiters.x + (SfxVolumeLimiters.y-SfxVolumeLimiters.x) * soundVolume;
			}
		}

		/// <summary>
		/// By convention the first AudioSource is the looping walk sound and the second
		/// (PlayVoiceSound) is the looping voice sound. A missing source is simply skipped.
		/// </summary>
		protected virtual void PlayWalkSound()
		{
			BallanceSounds();
			if (audioSources.Length > 0)
			{
				audioSources[0].loop = true;
				audioSources[0].Play();
			}
		}
		
		protected virtual void PlayVoiceSound()
		{
			BallanceSounds();
			if (audioSources.Length > 1)
			{
				audioSources[1].loop = true;
				audioSources[1].Play();
			}
		}
		
		protected virtual void PlayHitSound()
		{}
		protected virtual void PlayShootSound()
		{}

		public virtual void Update(){}
		
		protected virtual void CheckOutOfBound()
		{
			// The distance is measured from the world origin, not from any player or camera.
			if(Vector2.Distance(Vector2.zero, transform.position) > Globals.EnemyDisappearDistance)
			{
				Death();
			}
		}
		
		/// <summary>
		/// Captures the authored Life as the full-bar value. Enemies with 10 life or less get their
		/// life bar's parent hidden; otherwise the bar's visibility is left as authored.
		/// </summary>
		protected virtual void Init()
		{
			StartLife = Life;
			
			if(StartLife > 0 && LifeBarOn != null)
			{
				if(Life <= 10)
				{
					LifeBarOn.transform.parent.gameObject.SetActive(false);
				}
			}
		}
		
		/// <summary>
		/// Resets both current and starting life, so the bar fraction restarts at full. It uses the
		/// same threshold of 10 as Init to hide or show the bar.
		/// </summary>
		public void RefreshLife(float newLife)
		{
			StartLife = Life = newLife;
			
			if(StartLife > 0 && LifeBarOn != null)
			{
				if(Life <= 10)
				{
					LifeBarOn.transform.parent.gameObject.SetActive(false);
				}
				else
				{
					LifeBarOn.transform.parent.gameObject.SetActive(true);	
				}
			}
		}
		
		public void RefreshLifeWithPercentage(float newLifePercentage)
		{
			// Example: Life 40 and +25 gives 50. -150 gives -20, which is clamped to 1 so the
			// enemy is never spawned dead.
			float rndLife = Life + Life * newLifePercentage/100.0f;
			rndLife = (rndLife <= 0)?1.0f: rndLife;
			RefreshLife(rndLife);
		}

		public virtual void RefreshMovespeedWithnewPercentage(float newSpeedPercentage)
		{ 
				// Scales the current speed, so repeated calls compound: two +10 calls give 1.21 ×
				// the original speed.
				MoveSpeed = MoveSpeed + MoveSpeed * newSpeedPercentage/100.0f;
		}
		
		protected virtual void Move()
		{}
		
		protected virtual void Jump()
		{}
		
		protected virtual void Idle()
		{}

		protected virtual void Attack()
		{}

		protected virtual void Patroling()
		{}
		
		protected virtual void EnemyAction()
		{}

		public virtual void AttackAgain()
		{}

		public virtual void Blast()
		{}
		
		protected virtual void ShowScoreNumber()
		{
			if(ScoreNumberParent)
			{
				var tmp = Instantiate(ScoreNumberParent, transform.position, Quaternion.identity) as GameObject;
				// The prefab is expected to carry a TextMesh in its children, which takes the
				// killer's colour.
				tmp.GetComponentInChildren<TextMesh>().color = ShooterVikingColor;	
			}
		}
		
		/// <summary>
		/// Order matters: isDead is set first so later hits are ignored, then effects, destroy,
		/// spawn point release, the wave notification, and the boss flag.
		/// </summary>
		protected virtual void Death()
		{
			isDead = true;
			
			if(DeathParticle)
			{
				var deathParticle = Instantiate(DeathParticle, transform.position, Quaternion.identity) as GameObject;
				var audioSource = deathParticle.GetComponent<AudioSource>();
				var enemyManager = GetComponentInParent<EnemyManager>();

				// Death sounds are throttled through the EnemyManager found in the parents. If it
				// allows a sound, the particle keeps its sound and the manager's flag is reset.
				// Otherwise the particle's AudioSource is disabled before Play. A parent
				// EnemyManager must exist.
				if (enemyManager.canPlayChildSound)
				{
					enemyManager.ResetChildSoundPlayFlag();
				}
				else if (audioSource)
				{
					deathParticle.GetComponent<AudioSource>().enabled = false;
				}
				deathParticle.GetComponent<ParticleSystem>().Play();
			}
			
			// Unity defers Destroy to the end of the frame, so the cleanup below still runs on
			// this object.
			Destroy(gameObject);
					
			if(ParentEnemyLauncher)
			{
				if(SpawnPoint.GetComponent<EnemySpawnPoint>())
				{
					SpawnPoint.GetComponent<EnemySpawnPoint>().SpecialEnemySpawned = false;

					// Only bomber and rocket enemies also put their spawn point on cooldown.
					if (BomberEnemy || this.RocketEnemy)
					{
						SpawnPoint.GetComponent<EnemySpawnPoint>().RunSpawnPointCooldown();
					}
				}
				ParentEnemyLauncher.ChildDied(this);
			}
			
			if(Boss)
			{
				MatchSettingsManager.BossIsJustDead = true;
			}
		}

		/// <summary>
		/// Same spawn point and wave cleanup as Death, but with no particle, boss flag, cooldown or
		/// isDead. EnemyDeathAnimatorCallback calls it.
		/// </summary>
		public virtual void ReleaseObject()
		{
			Destroy(gameObject);
			if(ParentEnemyLauncher)
			{
				if(SpawnPoint.GetComponent<EnemySpawnPoint>())
				{
					SpawnPoint.GetComponent<EnemySpawnPoint>().SpecialEnemySpawned = false;
				}
				ParentEnemyLauncher.ChildDied(this);
			}
		}
	
		protected virtual void RestrictVelocity()
		{
			// Clamps only the downward speed to 30 units per second. Upward and horizontal
			// velocity are untouched.
			float maxVelocity = -30f;

			if(GetComponent<Rigidbody2D>() != null)
			{
				if(GetComponent<Rigidbody2D>().velocity.y < maxVelocity)
				{
					GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, maxVelocity);
				}
			}
		}
	
		/// <summary>
		/// The portal's name selects a sibling under the portal's parent (index 1, 0, 3 or 2) as
		/// the exit. The move happens only when the enemy is on the approaching side. Example:
		/// BigPortal_1 above the enemy moves it to that sibling's collider centre y plus 2 × the
		/// portal's half-height. Unknown names leave the position unchanged.
		/// </summary>
		protected void BigTeleport(GameObject currentPortal)
		{
			Vector2 desiredPosition = Vector2.zero;

			float factor = 2f;
			float shiftX = 1.8f;
			bool shiftPlayer = false;

			switch(currentPortal.name)
			{
			case "BigPortal_1":
				if(currentPortal.transform.position.y > transform.position.y)
				{
					float yShift = currentPortal.transform.parent.GetChild(1).gameObject.GetComponent<Collider2D>().bounds.center.y + factor * currentPortal.GetComponent<Collider2D>().bounds.extents.y;
					desiredPosition = new Vector2(transform.position.x, yShift);
					shiftPlayer = true;
				}
				break;
			case "BigPortal_2":
				if(currentPortal.transform.position.y < transform.position.y)
				{
					float yShift = currentPortal.transform.parent.GetChild(0).gameObject.GetComponent<Collider2D>().bounds.center.y - factor * currentPortal.GetComponent<Collider2D>().bounds.extents.y;
					desiredPosition = new Vector2(transform.position.x, yShift);
					shiftPlayer = true;
				}
				break;
			case "BigPortal_3":
				if(currentPortal.transform.position.x < transform.position.x)
				{
					float xShift = currentPortal.transform.parent.GetChild(3).gameObject.GetComponent<Collider2D>().bounds.center.x - shiftX * currentPortal.GetComponent<Collider2D>().bounds.extents.x;
					desiredPosition = new Vector2(xShift, transform.position.y);
					shiftPlayer = true;
				}
				break;
			case "BigPortal_4":
				if(currentPortal.transform.position.x > transform.position.x)
				{
					float xShift = currentPortal.transform.parent.GetChild(2).gameObject.GetComponent<Collider2D>().bounds.center.x + shiftX * currentPortal.GetComponent<Collider2D>().bounds.extents.x;
					desiredPosition = new Vector2(xShift, transform.position.y);
					shiftPlayer = true;
				}
				break;
			}

			if (shiftPlayer)
			{
				transform.position = desiredPosition;
			}
		}
	
		/// <summary>
		/// Example: StartLife 100, Life 100 and damage 30 leave Life 70, and the bar's x scale
		/// becomes 0.7.
		/// </summary>
		protected virtual void GetHit(float damage)
		{
			SetDmgColorCharacterToSprites();
			
			Life -= damage;
			
			if(Life <= 0)
			{
				Death();
			}
			else
			{
				// The zero and NaN guard keeps the division below from producing an infinite or
				// NaN scale.
				if(LifeBarOn && !float.IsNaN(StartLife) && StartLife != 0)
				{
					float decreaseTo = Life;
					decreaseTo = decreaseTo/StartLife;
					LifeBarOn.transform.localScale = new Vector3(decreaseTo, LifeBarOn.transform.localScale.y);
				}
			}
		}

		/// <summary>
		/// Makes two passes. The first seeds nearDistance with the distance to the first living
		/// viking. The second keeps the minimum, and because the test is &lt;=, ties go to the
		/// later index. Destroyed entries and dead vikings are skipped. It returns null when no
		/// living character remains.
		/// </summary>
		protected GameObject GetNearestCharacter()
		{
			int nearest = -1;
			float nearDistance = -1;

			if (CharactersArray == null) {
				CharactersArray = GameObject.FindGameObjectsWithTag("Player");
			}

			if (CharactersArray == null) {
				return null;
			}
			
			foreach (GameObject targetChar in CharactersArray)
            {
				if (targetChar)
				{
					VikingsController characterController = targetChar.GetComponent<VikingsController>();
					if (characterController && !characterController.IsDead)
					{
						nearDistance = Vector2.Distance(transform.position, targetChar.transform.position);
						break;
					}
				}
            }
			
			for (var i = 0; i < CharactersArray.Length; i++)
            {
				if (CharactersArray[i])
				{
					VikingsController characterController = CharactersArray[i].GetComponent<VikingsController>();
					if (characterController && !characterController.IsDead)
					{
						//get dist between each player and current avatar
						float dist = Vector2.Distance(transform.position, CharactersArray[i].transform.position);
			
						if(dist <= nearDistance)
						{
							nearDistance = dist;
							nearest = i;
						}
					}
				}
            }
			
			return (nearest == -1)? null: CharactersArray[nearest];
		}

		/// <summary>
		/// For the matching weapon id, the global counter is compared before it is incremented. If
		/// the limit is N, the achievement fires on the kill made when N kills are already counted,
		/// and counting continues afterwards.
		/// </summary>
		protected virtual void CheckWeaponMasteryAchievement(AbstractWeapon.WeaponType weaponType, float weaponDamage, int weaponId)
		{
			if (weaponId == AbstractWeapon.PistolWeaponId)
			{
				if (AchievementsList.GlobalPistolKillCounter == AchievementsList.WEAPON_MASTERY_KILL_COUNT)
				{
					MySteamManager.GainAchievement(AchievementsList.PISTOL_500_KILL);	
					AchievementsList.GlobalPistolKillCounter++;
				}
				else
				{
					AchievementsList.GlobalPistolKillCounter++;
				}
			}
			if (weaponId == AbstractWeapon.RifleWeaponId)
			{
				if (AchievementsList.GlobalRifleKillCounter == AchievementsList.WEAPON_MASTERY_KILL_COUNT)
				{
					MySteamManager.GainAchievement(AchievementsList.RIFLE_500_KILL);	
					AchievementsList.GlobalRifleKillCounter++;
				}
				else
				{
					AchievementsList.GlobalRifleKillCounter++;
				}
			}
			if (weaponId == AbstractWeapon.ShotgunWeaponId)
			{
				if (AchievementsList.GlobalShotgunKillCounter == AchievementsList.WEAPON_MASTERY_KILL_COUNT)
				{
					MySteamManager.GainAchievement(AchievementsList.SHOTGUN_500_KILL);	
					AchievementsList.GlobalShotgunKillCounter++;
				}
				else
				{
					AchievementsList.GlobalShotgunKillCounter++;
				}
			}
			if (weaponId == AbstractWeapon.MinigunWeaponId)
			{
				if (AchievementsList.GlobalMinigunKillCounter == AchievementsList.WEAPON_MASTERY_KILL_COUNT)
				{
					MySteamManager.GainAchievement(AchievementsList.MINIGUN_500_KILL);	
					AchievementsList.GlobalMinigunKillCounter++;
				}
				else
				{
					AchievementsList.GlobalMinigunKillCounter++;
				}
			}
			if (weaponId == AbstractWeapon.SniperWeaponId)
			{
				if (AchievementsList.GlobalSniperKillCounter == AchievementsList.WEAPON_MASTERY_KILL_COUNT)
				{
					MySteamManager.GainAchievement(AchievementsList.SNIPER_500_KILL);	
					AchievementsList.GlobalSniperKillCounter++;
				}
				else
				{
					AchievementsList.GlobalSniperKillCounter++;
				}
			}
			if (weaponId == AbstractWeapon.RocketWeaponId)
			{
				if (AchievementsList.GlobalRocketKillCounter == AchievementsList.WEAPON_MASTERY_KILL_COUNT)
				{
					MySteamManager.GainAchievement(AchievementsList.ROCKET_500_KILL);	
					AchievementsList.GlobalRocketKillCounter++;
				}
				else
				{
					AchievementsList.GlobalRocketKillCounter++;
				}
			}
			if (weaponId == AbstractWeapon.GrenadeWeaponId)
			{
				if (AchievementsList.GlobalGrenadeKillCounter == AchievementsList.WEAPON_MASTERY_KILL_COUNT)
				{
					MySteamManager.GainAchievement(AchievementsList.GRENADE_500_KILL);	
					AchievementsList.GlobalGrenadeKillCounter++;
				}
				else
				{
					AchievementsList.GlobalGrenadeKillCounter++;
				}
			}
			if (weaponId == AbstractWeapon.FlameThrowerWeaponId)
			{
				if (AchievementsList.GlobalFlameKillCounter == AchievementsList.WEAPON_MASTERY_KILL_COUNT)
				{
					MySteamManager.GainAchievement(AchievementsList.FLAME_500_KILL);	
					AchievementsList.GlobalFlameKillCounter++;
				}
				else
				{
					AchievementsList.GlobalFlameKillCounter++;
				}
			}
		}
		
		/// <summary>
		/// Hits whose bullet has no shooter are ignored. Life &lt;= damage predicts the kill that
		/// GetHit will apply, so the shooter and weapon are recorded and credited before the hit
		/// lands. Minions give no kill count or mastery.
		/// </summary>
		public virtual void BulletDamage(Bullet bullet)
		{
			if(bullet.ShooterViking == null) return;
			
			if(Shielded || isDead) return;
			
			float damage = bullet.DamageIndex;
			
			if(Life <= damage)
			{
				lastWaponId = bullet.weapon.WeaponId;
				lastWaponType = bullet.weapon.weaponType;
				
				lastShooterViking = bullet.ShooterViking.GetComponent<VikingsController>();
				
				if(!IsMinion)
				{
					bullet.ShooterViking.GetComponent<VikingsController>().UpdateKillCount();
					
					CheckWeaponMasteryAchievement(bullet.weapon.weaponType, damage, bullet.weapon.WeaponId);
				}
			}
			GetHit(damage);
		}
		
		/// <summary>
		/// Used for blast damage via DieAfterBlastTime. Credit goes to the last recorded shooter
		/// and weapon after GetHit. Zero damage is ignored, and Shielded is not checked here.
		/// </summary>
		public virtual void BulletDamage(float bulletDamage)
		{
			if(isDead || bulletDamage == 0) return;
			
			GetHit(bulletDamage);
		
			if(Life <= 0 && lastShooterViking != null && !IsMinion)
			{
				lastShooterViking.GetComponent<VikingsController>().UpdateKillCount();
				
				CheckWeaponMasteryAchievement(this.lastWaponType, bulletDamage, lastWaponId);
			}
		}
		
		/// <summary>
		/// Always records the attacker so that a later blast can be credited to them. A melee kill
		/// counts for the kill total but not for weapon mastery.
		/// </summary>
		public void MeleeDamage(MaleeWeapon malee)
		{
			if(Shielded || isDead) return;
			
			lastShooterViking = malee.CharacterObj.GetComponent<VikingsController>();			
			
			GetHit(malee.damage);			
			
			if(Life <= 0 && !IsMinion)
			{
				malee.CharacterObj.GetComponent<VikingsController>().UpdateKillCount();	
			}
		}
		
		/// <summary>
		/// On a kill, the flamethrower is recorded as the last weapon, so mastery and later blast
		/// credit go to it.
		/// </summary>
		public void FlameDamage(VikingsController shooterViking, float damage)
		{
			if(Shielded || isDead) return;
			
			this.lastShooterViking = shooterViking;			
			
			GetHit(damage);			
			
			if(Life <= 0)
			{
				lastWaponId = AbstractWeapon.FlameThrowerWeaponId;
				lastWaponType = AbstractWeapon.WeaponType.FlameThrowerWeaponType;
				
				if(!IsMinion)
				{
					CheckWeaponMasteryAchievement(AbstractWeapon.WeaponType.FlameThrowerWeaponType, damage, AbstractWeapon.FlameThrowerWeaponId);
					
					shooterViking.UpdateKillCount();
				}
			}
		}

		/// <summary>
		/// Divides green and blue by 1.6 on non-Default-layer sprites, so white becomes (1, 0.625,
		/// 0.625). Repeated hits keep darkening them, and each hit restarts the 0.17 s reset timer.
		/// </summary>
		protected virtual void SetDmgColorCharacterToSprites()
		{
			var rateFactor = 1.6f;
			var renderers = GetComponentsInChildren<SpriteRenderer>();
			
			foreach (var childRenderer in renderers)
			{
				if (childRenderer.gameObject.layer != LayerMask.NameToLayer("Default")){
					childRenderer.color = new Color(childRenderer.color.r,childRenderer.color.g/rateFactor,childRenderer.color.b/rateFactor,childRenderer.color.a);
				}
			}
			
			if(IsInvoking("ResetDmgColorToCharacterSprites")){
				CancelInvoke("ResetDmgColorToCharacterSprites");
			}
			Invoke("ResetDmgColorToCharacterSprites", 0.17f);
		}

		/// <summary>
		/// Schedules DieAfterBlastTime after CurrentBlastTime seconds. If the enemy is still alive
		/// then, Globals.BlastDamage is applied through the float overload.
		/// </summary>
		public virtual void ReadyToBlast()
		{
			Invoke("DieAfterBlastTime", CurrentBlastTime);
		}

		protected virtual void DieAfterBlastTime()
		{
			if(!isDead)
			{
				this.BulletDamage(Globals.BlastDamage);
			}
		}

	/// <summary>
	/// Sets green and blue back to 1 on the same renderers, keeping red and alpha.
	/// </summary>
	protected virtual void ResetDmgColorToCharacterSprites()
	{
		var renderers = GetComponentsInChildren<SpriteRenderer>();
		
		foreach (var childRenderer in renderers)
		{
			if (childRenderer.gameObject.layer != LayerMask.NameToLayer("Default")){
				childRenderer.color = new Color(childRenderer.color.r,1,1, childRenderer.color.a);
			}
		}
	}	

	public virtual void GrenadeDamageAction(){
	}
}
