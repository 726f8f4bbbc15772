/*
 * Homing rocket fired from a grenade launcher. Start points it along its facing. Each frame,
 * Update turns it toward CurrentVikingObject and moves it, shrinks it and blasts it when its
 * lifetime ends. A trigger hit on a non-ignored tag detaches and plays the blast-sound child, then
 * explodes the rocket. Big portals teleport it instead. Both explosion paths go through
 * BulletBlastOnWorld, which adds area damage to the base world effect.
 */
using System;
using UnityEngine;

public class GrenadeLauncher : Bullet
{
    //Ray Objects
    [HideInInspector]
    public Transform Ray1Transform, Ray2Transform;

    //To calculate ray rotation limit
    private Vector2 FirstRay1Position, FirstRay2Position, FirstBulletPosition;

    [HideInInspector]
    public bool TargetAssigned, FirstTargetTry;

    public AudioClip[] BlastAudioClips;

    private Vector2 prevPos = Vector2.zero;

    [HideInInspector]
    public GameObject CurrentVikingObject;

    private Vector3 RayAngle1, RayAngle2;

    private GameObject SoundChild;

    void Awake()
    {

        // The shooter cannot be hit by its own rocket for the first 0.3 s.
        ShooterVikingCounterLimit = 0.3f;

        Physics2D.IgnoreLayerCollision(Globals.RipParentLayerIndex, Globals.BulletParentLayerIndex, true);

        
        FirstRay1Position = Vector2.zero;
        FirstRay2Position = Vector2.zero;

        // The last child is the blast-sound object; it must be bound before CorrectBulletSounds
        // uses it.
        SoundChild = transform.GetChild(transform.childCount - 1).gameObject;
        CorrectBulletSounds(GlobalGameSoundManager.GetSoundVolume());
    }

    // Use this for initialization
    void Start()
    {
        // The rocket moves along -transform.right, so these rotations pick its travel direction.
        // Facing 1 uses 180°, so it flies toward +x. Facing 4 uses 90° and facing 3 uses -90°. Any
        // other value keeps 0°, so it flies toward -x.
        float rotationLimit = facing == 1 ? 180f : facing == 4 ? 90f : facing == 3 ? -90 : 0;
        transform.rotation = Quaternion.Euler(0, 0, rotationLimit);
    }

    protected override void CorrectBulletSounds(float newVolume)
    {
        var vol = SoundEffectVolumeLimiter.x + (SoundEffectVolumeLimiter.y - SoundEffectVolumeLimiter.x) * newVolume;
        SoundChild.GetComponent<AudioSource>().volume = vol;
    }

    private float ClampAngle(float angle)
    {
        float newAngle = angle;

        while (newAngle < -180)
        {
            newAngle += 360;
        }

        while (newAngle > 180)
        {
            newAngle -= 360;
        }

        return newAngle;
    }

    // Update is called once per frame
    void Update()
    {
        NormalShoot();
    }

    /// <summary>
    /// Moves only while Shoot is set. The scale shrinks by ScaleConst each frame while above
    /// ScaleConst. When the lifetime reaches bulletLifeTime, the rocket blasts where it is, even
    /// without hitting anything.
    /// </summary>
    protected override void NormalShoot()
    {
        if (Shoot)
        {
            ShooterVikingHitCounter += Time.deltaTime;

            if (ShooterVikingHitCounter >= ShooterVikingCounterLimit)
            {
                CanHitToShooterViking = true;
            }

            FollowToarget();

            transform.position += -transform.right * weapon.speed * Time.deltaTime;

            LifeTimeCounter += Time.deltaTime;

            if (transform.localScale.x > weapon.ScaleConst)
            {
                transform.localScale = new Vector2(transform.localScale.x - weapon.ScaleConst, transform.localScale.y - weapon.ScaleConst);
            }

            if (LifeTimeCounter >= weapon.bulletLifeTime)
            {
                LifeTimeCounter = 0;
                Destroyed = true;
                BulletBlastOnWorld();
                PrepareBulletForDestroy();
            }
        }
    }

    /// <summary>
    /// Atan2 gives the angle to the target's collider center. The rocket flies along -right, so
    /// 180° is subtracted. For a target straight to the right, 0° becomes -180°, which points
    /// -right toward +x. The rotation eases toward that angle at a rate of speed × 0.1 per second.
    /// </summary>
    void FollowToarget()
    {
        if (CurrentVikingObject)
        {
            Vector3 dir = CurrentVikingObject.GetComponent<Collider2D>().bounds.center - transform.position;
            dir.z = 0.0f;
            dir.Normalize();

            float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg - 180f;

            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(new Vector3(0, 0, angle)), weapon.speed * 0.1f * Time.deltaTime);
        }
    }

    protected override void OnTriggerEnter2D(Collider2D col2D)
    {
        // These tags pass through without exploding. Among them, only bigportal has its own branch
        // below.
        if (col2D.gameObject.tag != "bullet" && col2D.gameObject.tag != "grenade" && col2D.gameObject.tag != "Player" && col2D.gameObject.tag != "bigportal" && col2D.gameObject.tag != "boss" && col2D.gameObject.tag != "Item" && col2D.gameObject.tag != "meleeCheckWallTag" && col2D.gameObject.tag != "platformdown" && col2D.gameObject.tag != "enemysidecollide" && col2D.gameObject.tag != "fire" && col2D.gameObject.tag != "Ghost" && col2D.gameObject.tag != "emptybullet" && col2D.gameObject.tag != "malee")
        {
            // Online, only the owning peer resolves hits.
            if (MatchSettingsManager.OnlinePlaying && !GetComponent<NetworkView>().isMine)
            {
                return;
            }
            // In campaign, player hit colliders never stop the rocket. In versus, the shooter's
            // own collider is ignored until the immunity window ends.
            if (col2D.gameObject.tag == "bulletHitCollider")
            {
                if (!MatchSettingsManager.IsCampaign)
                {
                    if (col2D.gameObject.GetComponentInParent<VikingsController>().PlayerIndex == playerId && !CanHitToShooterViking)
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }

            if (!SoundChild)
            {
                SoundChild = transform.GetChild(transform.childCount - 1).gameObject;
                CorrectBulletSounds(GlobalGameSoundManager.GetSoundVolume());
            }
            // The sound child is detached from the rocket so the blast clip keeps playing after
            // the rocket is destroyed.
            SoundChild.GetComponent<ParticleLifeTime>().enabled = true;
            SoundChild.transform.SetParent(null);
            SoundChild.GetComponent<AudioSource>().clip = BlastAudioClips[UnityEngine.Random.Range(0, BlastAudioClips.Length)];
            SoundChild.GetComponent<AudioSource>().Play();

            CurrentWeaponProperties.PlayShoot(false);

            BulletBlastOnWorld();
            PrepareBulletForDestroy();
        }
        else if (col2D.gameObject.tag == "bigportal" && tag != "grenade")
        {
            Teleport(col2D.gameObject);
        }
    }

    protected override void BulletBlastOnWorld()
    {
        base.BulletBlastOnWorld();
        RocketBlastRadius();
    }

    /// <summary>
    /// The damage radius is 6 units in campaign and 3.3 in versus, measured in 2D. Versus damage
    /// covers every Player-tagged object with a VikingsController, the shooter included. Kill
    /// credit goes only to a different VikingName.
    /// </summary>
    void RocketBlastRadius()
    {
        float blastRange = MatchSettingsManager.IsCampaign ? 6f : 3.3f;

        if (!MatchSettingsManager.IsCampaign)
        {
            GameObject[] vikings = GameObject.FindGameObjectsWithTag("Player");

            foreach (var viking in vikings)
            {
                Vector2 vikingPos = new Vector2(viking.transform.position.x, viking.transform.position.y);
                Vector2 rocketPos = transform.position;

                if (Vector2.Distance(vikingPos, rocketPos) < blastRange)
                {
                    if (viking.GetComponent<VikingsController>() && (!ShooterViking || ShooterViking.GetComponent<VikingsController>()))
                    {
                        if (ShooterViking && viking.GetComponent<VikingsController>().VikingName != ShooterViking.GetComponent<VikingsController>().VikingName)
                        {
                            viking.GetComponent<VikingsController>().LastKillViking = ShooterViking;
                        }

                        viking.GetComponent<VikingsController>().RocketBlast(gameObject);
                    }
                }
            }
        }
        else
        {
            GameObject[] enemies = GameObject.FindGameObjectsWithTag("enemy");
            foreach (var enemy in enemies)
            {
                Vector2 enemyPos = new Vector2(enemy.transform.position.x, enemy.transform.position.y);
                Vector2 rocketPos = transform.position;

                if (Vector2.Distance(enemyPos, rocketPos) < blastRange)
                {
                    if (enemy.GetComponent<Enemy>())
                    {
                        enemy.GetComponent<Enemy>().BulletDamage(this);
                    }
                    else if (enemy.GetComponent<EnemyRocket>())
                    {
                        enemy.GetComponent<EnemyRocket>().FlameDamage();
                    }
                }
            }
        }
    }
}
