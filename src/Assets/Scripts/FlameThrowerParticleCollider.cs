/*
 * Drives a flamethrower particle system and applies damage when its particles hit players or
 * enemies. Play and Stop switch the flame on and off, and Update fades a stopped flame by
 * shrinking particle lifetime and size each frame. Update also linecasts from the flame object to
 * its grandparent and counts the flame as inside a wall when a Ground collider is hit, which
 * blocks player-owned damage to players. FlameThrowerInWall is a separate barrel check that stops
 * the flame and blocks Play until it reports clear.
 */
using UnityEngine;

public class FlameThrowerParticleCollider : MonoBehaviour {
    public float ParticleDamage;
    /// <summary>
    /// Live lifetime and size values written back to the particle system each frame while fading.
    /// Play resets them to the start values.
    /// </summary>
    private float StartLifeCounter, LifeCounter, ParticleSizeCounter;
    private bool StartFlameThrower;
    private bool StopFlameThrower;
    public float FlameOutSpeed;

    private float StartParticleSpeed;
    private float StartParticleSize;
    private bool FlameThrowerBarrelInWall;
    public GameObject BulletSpawn;
    private bool IsInWall;

    private float CharacterSpeedUpFlameSpeed = 15f;

	// Use this for initialization
	void Start () {
        // Start values are cached so Play can restore them after a fade-out.
        StartLifeCounter = GetComponent<ParticleSystem>().startLifetime;
        StartParticleSpeed = GetComponent<ParticleSystem>().startSpeed;
        StartParticleSize = GetComponent<ParticleSystem>().startSize;

        LifeCounter = StartLifeCounter;
       
	}
	
	// Update is called once per frame
	void Update () {
        // Stop only sets this flag: the particle system keeps running and the flame shrinks here.
        // With FlameOutSpeed at 2, lifetime drops by 2 per second and size by 4 per second.
        if (StopFlameThrower)
        {
            LifeCounter -= Time.deltaTime * FlameOutSpeed;
            ParticleSizeCounter -= Time.deltaTime * (FlameOutSpeed * 2);
            GetComponent<ParticleSystem>().startLifetime = LifeCounter;
            GetComponent<ParticleSystem>().startSize = ParticleSizeCounter;
            GetComponent<ParticleSystem>().startSpeed = StartParticleSpeed;
        }

        // Expects the parent's first child to be the flame particle object and the parent's own
        // parent to be the linecast target. The wall flag is only updated when that grandparent
        // exists.
        GameObject flameParticleObject = transform.parent.GetChild(0).gameObject;
        Transform blockingObject = transform.parent.parent;
        if (blockingObject != null)
        {
            RaycastHit2D hit = Physics2D.Linecast(
                (Vector2)flameParticleObject.transform.position, // raycast从谁开始. 
                (Vector2)new Vector3(blockingObject.transform.position.x, blockingObject.transform.position.y, flameParticleObject.transform.position.z)); // 往谁射出raycast.
            if (hit)
            {
                IsInWall = hit.collider.tag == "Ground" ? true : false;
            }
            else
            {
                IsInWall = false;
            }
        }
	}

    void OnParticleCollision(GameObject other)
    {
        // A flame owned by a boss or a dragon bullet damages any player it hits. A player's flame
        // skips its owner, teammates and anything behind a wall, records the shooter, and credits
        // a kill when the hit leaves the target dead.
        if (other.tag == "fire")
        {
            if (transform.GetComponentInParent<AirplaneBoss>() != null ||
                transform.GetComponentInParent<DragonBoss>() != null ||
                transform.GetComponentInParent<DragonBullet>() != null)
            {
                other.transform.parent.gameObject.GetComponent<VikingsController>().FlameThrowerDamage(ParticleDamage, other.transform.parent.gameObject.GetComponent<NetworkView>().viewID);
            }
            else if(other.GetComponentInParent<VikingsController>())
            {
                if (!IsInWall)
                {
                    VikingsController myViking = transform.GetComponentInParent<WeaponProperties>().vikingsController;
                    VikingsController otherViking = other.transform.parent.gameObject.GetComponent<VikingsController>();
                    if (myViking.VikingName != other.GetComponentInParent<VikingsController>().VikingName)
                    {
                        if (myViking.TeamIndex == otherViking.TeamIndex)
                        {
                            return;
                        }

                        other.transform.parent.gameObject.GetComponent<VikingsController>().
                            FlameThrowerDamage(ParticleDamage,
                                               other.transform.parent.gameObject.GetComponent<NetworkView>().viewID);
                        other.transform.parent.gameObject.GetComponent<VikingsController>().
                            FlameShooterViking = transform.GetComponentInParent<WeaponProperties>().vikingsController.gameObject;

                        if (other.transform.parent.gameObject.GetComponent<VikingsController>().IsDead)
                        {
                            transform.GetComponentInParent<WeaponProperties>().vikingsController.UpdateKillCount();
                        }
                    }
                }
            }
        }
        else if(other.tag == "enemyfirecollider")
        {
            // Enemy hits use a fixed 10 damage rather than ParticleDamage, credited to the viking
            // that owns the weapon.
            float damage = 10f;
            if (other.GetComponentInParent<Enemy>())
            {
                Enemy otherEnemy = other.GetComponentInParent<Enemy>();
                if (transform.GetComponentInParent<WeaponProperties>())
                {
                    otherEnemy.FlameDamage(transform.GetComponentInParent<WeaponProperties>().vikingsController, damage);
                }
            }
            else if (other.GetComponentInParent<EnemyRocket>())
            {
                EnemyRocket otherRocket = other.GetComponentInParent<EnemyRocket>();
                otherRocket.FlameDamage();       
            }
        }
    }

    public void Play()
    {
        // A barrel inside a wall cannot start firing.
        if (FlameThrowerBarrelInWall) return;
        LifeCounter = StartLifeCounter;
        ParticleSizeCounter = StartParticleSize;
        GetComponent<ParticleSystem>().startLifetime = LifeCounter;
        GetComponent<ParticleSystem>().startSize = ParticleSizeCounter;
        GetComponent<ParticleSystem>().Play();
        StartFlameThrower = true;
        StopFlameThrower = false;
    }

    public void Stop()
    {
        StopFlameThrower = true;
        StartFlameThrower = false;
    }

    /// <summary>
    /// Deals a fixed 3 damage per call, and only while firing.
    /// </summary>
    public void FlamethrowerDamageInPlayer(bool isInPlayerFlag, GameObject otherPlayer)
    {
        if (isInPlayerFlag && StartFlameThrower)
        {
            otherPlayer.GetComponent<VikingsController>().
                   FlameThrowerDamage(3, otherPlayer.GetComponent<NetworkView>().viewID);
        }
    }

    public void FlameThrowerInWall(bool isInWall)
    {
        FlameThrowerBarrelInWall = isInWall;

        // Entering a wall stops emission at once. Leaving it resumes firing only if the weapon's
        // shoot sound is still playing.
        if (isInWall && GetComponent<ParticleSystem>().isPlaying)
        {
            GetComponent<ParticleSystem>().Stop();
            Stop();
        }
        else if (!isInWall && base.gameObject.GetComponentInParent<WeaponProperties>().ShootSoundIsPlaying)
        {
            Play();
        }
    }
}
