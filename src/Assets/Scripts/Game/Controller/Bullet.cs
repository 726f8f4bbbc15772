/*
 * Moves a player or enemy projectile each frame and handles what happens when it touches
 * something. Update moves the bullet along one of four directions, shrinks it, lowers its damage
 * over time and destroys it when its lifetime runs out. OnTriggerEnter2D picks the response from
 * the other object's tag: damaging, deflecting or reflecting the bullet, or ending it with a blast
 * effect. In online play only the owning instance moves the bullet and resolves hits. Effects are
 * mirrored to the other copies through RPCs whose handlers skip the owner, so the owner does not
 * play them twice.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    [HideInInspector]
    public bool Shoot;
    [HideInInspector]
    public int facing;
    protected float DeathCounter;
    /// <summary>
    /// Seconds after which EnemyBullet.Update destroys the bullet; a subclass may replace it before
    /// its first Update.
    /// </summary>
    protected float DeathCounterConst = 3.0f;

    public AbstractWeapon weapon;

    public bool GrenadeLauncher;

    [HideInInspector]
    public bool MissGroundRayCheck;
    protected float LifeTimeCounter;

    private Vector2 RandomRangeVector;
    /// <summary>
    /// Sideways drift factor, drawn once per bullet in Awake; NormalShoot moves the bullet 2 *
    /// RandY units per second across its line of flight.
    /// </summary>
    protected float RandY;

    private const float ShotgunShootDeltaY = 3.0f;

    public float HitTeamIndex;

    public Vector2 BulletRangeDelta;

    [HideInInspector]
    public GameObject ShooterViking;

    [HideInInspector]
    public WeaponProperties CurrentWeaponProperties;

    public GameObject BulletBlastObj;
    public GameObject BulletBlastPlayerObj;
    public GameObject[] BulletBlastOnEnemyObjArray;
    protected GameObject BulletBlast;

    public float DamageIndex;
    /// <summary>
    /// Holds -1 until the first DecreaseDamageIndex call, which records the real starting damage
    /// here.
    /// </summary>
    private float StartDamageIndex;
    /// <summary>
    /// Amount of damage removed per second of flight, down to a floor of one quarter of the
    /// starting damage.
    /// </summary>
    public float DamateDecreaser;
    public AudioClip[] HitSounds;
    public AudioClip[] ShootSounds;
    public Vector2 PitchRandomer;
    protected AudioSource[] audioSources;

    [HideInInspector]
    public bool IsShotgunBullet;

    [HideInInspector]
    public int ShotgunShootNumerer;

    /// <summary>
    /// Output volume range: x is used at zero game volume and y at full volume.
    /// </summary>
    public Vector2 SoundEffectVolumeLimiter;

    protected float ShooterVikingHitCounter;
    /// <summary>
    /// Seconds of flight before the bullet becomes visible and, outside campaign, able to hit its
    /// own shooter.
    /// </summary>
    public float ShooterVikingCounterLimit;

    [HideInInspector]
    public bool CanHitToShooterViking;

    [HideInInspector]
    public bool Destroyed;

    [HideInInspector]
    public bool BulletBlasted;

    [HideInInspector]
    public NetworkViewID characterViewId;

    [HideInInspector]
    public int TeamIndex;

    [HideInInspector]
    public string VikingName;

    [HideInInspector]
    public int playerId;

    [HideInInspector]
    public bool BulletHitToDragonBody;

    private void Awake()
    {
        // Turns off collisions between the two layers for the whole physics world, not just for
        // this bullet.
        Physics2D.IgnoreLayerCollision(Globals.RipParentLayerIndex, Globals.BulletParentLayerIndex);

        RandomRangeVector = new Vector2(BulletRangeDelta.x, BulletRangeDelta.y);
        // Example: BulletRangeDelta (-5, 5) gives RandY between -0.5 and 0.5, which is a drift of
        // at most 1 unit per second.
        RandY = Random.Range(RandomRangeVector.x, RandomRangeVector.y) / 10.0f;
        StartDamageIndex = -1.0f;

        audioSources = GetComponents<AudioSource>();
        CorrectBulletSounds(GlobalGameSoundManager.GetSoundVolume());

        // A remote copy of an online bullet stops running Update, and its position comes from the
        // owner. Trigger callbacks still reach a disabled script, so OnTriggerEnter2D repeats this
        // ownership check.
        if(MatchSettingsManager.OnlinePlaying && !GetComponent<NetworkView>().isMine)
        {
            enabled = false;
        }
    }

    protected virtual void CorrectBulletSounds(float newVolume)
    {
        foreach(AudioSource audioSource in audioSources)
        {
            // Linear blend between the limits. Example: limits (0.2, 0.8) and volume 0.5 give 0.2
            // + 0.6 * 0.5 = 0.5, applied to every AudioSource on the bullet.
            float t = SoundEffectVolumeLimiter.x + ((SoundEffectVolumeLimiter.y - SoundEffectVolumeLimiter.x) * newVolume);
            audioSource.volume = t;
        }
    }

    public virtual void Update()
    {
        if(IsShotgunBullet)
        {
            ShotgunShoot();
        }
        else
        {
            NormalShoot();
        }

        // The counter keeps running after it passes the limit, so these flags and renderers are
        // set again on every later frame.
        ShooterVikingHitCounter += Time.deltaTime;
        if(ShooterVikingHitCounter >= ShooterVikingCounterLimit)
        {
            // The shooter can never be hit by their own bullet in campaign.
            CanHitToShooterViking = !MatchSettingsManager.IsCampaign;
            GetComponent<SpriteRenderer>().enabled = true;
            if(GetComponent<TrailRenderer>())
            {
                GetComponent<TrailRenderer>().enabled = true;
            }
        }
    }

    private void CheckInvalidRayCast()
    {
        if(ShooterViking)
        {
            // Looks for solid geometry between the shooter and the bullet. Any non-trigger
            // collider in the way, other than the emptybullet or ripobject tags, ends the bullet
            // with a world blast.
            RaycastHit2D ray = Physics2D.Linecast(new Vector2(ShooterViking.transform.position.x, ShooterViking.transform.position.y), new Vector2(transform.position.x, transform.position.y));
            if(ray && ray.collider && !ray.collider.isTrigger && ray.collider.tag != "emptybullet" && ray.collider.tag != "ripobject")
            {
                BulletBlastOnWorld();
                PrepareBulletForDestroy();
            }
        }
    }

    private void ShotgunShoot()
    {
        if(Shoot)
        {
            if(facing == 1 || facing == -1)
            {
                float posX = transform.position.x;
                float posY = transform.position.y;
                // Same as posX += speed * dt * facing: facing 1 moves right and -1 moves left, at
                // weapon.speed units per second.
                posX -= weapon.speed * Time.deltaTime*-facing;
                float rayY = 0.0f;
                switch(ShotgunShootNumerer)
                {
                    case 0:
                    {
                        rayY = 0.0f;
                        break;
                    }
                    case 1:
                    {
                        rayY = -1.0f;
                        break;
                    }
                    case 2:
                    {
                        rayY = 1.0f;
                        break;
                    }
                }

                transform.position = new Vector2(posX, posY);
                // Turns the sprite to face its travel direction: 180 degrees when moving right, 0
                // when moving left.
                transform.rotation = Quaternion.Euler(0.0f, 0.0f, (facing == 1) ? 180.0f : 0.0f);
            }
            else
            {
                float posX = transform.position.x;
                float posY = transform.position.y;
                float rayX = 0.0f;
                switch(ShotgunShootNumerer)
                {
                    case 0:
                    {
                        rayX = 0.0f;
                        break;
                    }
                    case 1:
                    {
                        rayX = -1.0f;
                        break;
                    }
                    case 2:
                    {
                        rayX = 1.0f;
                        break;
                    }
                }
                posY -= weapon.speed * Time.deltaTime*((facing==4) ? 1 : -1);
                transform.position = new Vector2(posX, posY);
                // Moving down (facing 4) uses 90 degrees and moving up uses -90 degrees.
                transform.rotation = Quaternion.Euler(0.0f, 0.0f, (facing == 4) ? 90.0f : -90.0f);
            }

            LifeTimeCounter += Time.deltaTime;
            // Shrinks by a fixed step each frame, scaled by timeScale but not by deltaTime, until
            // the x scale is no longer above ScaleConst.
            if(transform.localScale.x > weapon.ScaleConst)
            {
                transform.localScale = new Vector2(transform.localScale.x -  weapon.ScaleConst * Time.timeScale, transform.localScale.y - weapon.ScaleConst * Time.timeScale);
                // Shotgun pellets also narrow their trail by the same step. The GetComponent calls
                // are not null-checked, so a shotgun bullet expects a TrailRenderer.
                float startWidth = GetComponent<TrailRenderer>().startWidth;
                float endWidth = GetComponent<TrailRenderer>().endWidth;
                startWidth -=  weapon.ScaleConst * Time.timeScale;
                endWidth -=  weapon.ScaleConst * Time.timeScale;
                GetComponent<TrailRenderer>().startWidth = startWidth;
                GetComponent<TrailRenderer>().endWidth = endWidth;
            }
            
            // The Destroyed flag lets the lifetime expiry trigger destruction only once.
            if(LifeTimeCounter >= weapon.bulletLifeTime && !Destroyed)
            {
                LifeTimeCounter = 0.0f;
                Destroyed = true;
                PrepareBulletForDestroy();
            }

            DecreaseDamageIndex();
        }
    }

    protected virtual void NormalShoot()
    {
        if(Shoot)
        {
            if(facing == 1 || facing == -1)
            {
                float posX = transform.position.x;
                float posY = transform.position.y;

                posX -= weapon.speed * Time.deltaTime * -facing;

                // The random drift is what spreads repeated shots, because it pushes each bullet
                // sideways to its travel axis.
                posY += 2.0f * Time.deltaTime * RandY;

                transform.position = new Vector2(posX, posY);

                transform.rotation = Quaternion.Euler(0.0f, 0.0f, (facing == 1) ? 180.0f : 0.0f);
            }
            else
            {
                float posX = transform.position.x;
                float posY = transform.position.y;

                posX += 2.0f * Time.deltaTime * RandY;

                // Vertical travel: facing 4 lowers y, and any other non-horizontal value raises
                // it.
                posY -= weapon.speed * Time.deltaTime * ((facing == 4) ? 1 : -1);

                transform.position = new Vector2(posX, posY);

                transform.rotation = Quaternion.Euler(0.0f, 0.0f, (facing == 4) ? 90.0f : -90.0f);
            }

            LifeTimeCounter += Time.deltaTime;
            if(transform.localScale.x > weapon.ScaleConst)
            {
                transform.localScale = new Vector2(transform.localScale.x -  weapon.ScaleConst * Time.timeScale, transform.localScale.y - weapon.ScaleConst * Time.timeScale);
            }

            if(LifeTimeCounter >= weapon.bulletLifeTime && !Destroyed)
            {
                LifeTimeCounter = 0.0f;
                Destroyed = true;
                PrepareBulletForDestroy();
            }

            DecreaseDamageIndex();
        }
    }

    private void DecreaseDamageIndex()
    {
        // Stops at one quarter of the start value. Example: start 20 and DamateDecreaser 5 lose 5
        // per second and stop after about 3 seconds near 5. Before the first call,
        // StartDamageIndex is -1, so the guard passes for any DamageIndex above -0.25.
        if(DamageIndex <= StartDamageIndex / 4.0f)
        {
            return;
        }
		
        // Records the starting damage on the first frame of flight, before any decrease.
        if(StartDamageIndex == -1.0f)
            StartDamageIndex = DamageIndex;
        
        DamageIndex -= DamateDecreaser * Time.deltaTime;
    }

    public void PrepareBulletForDestroy()
    {
        // Turns off the collider and sprite and freezes the body before destroying, so nothing
        // else hits or sees the bullet while the destroy is pending. This step needs a Collider2D,
        // SpriteRenderer and Rigidbody2D.
        GetComponent<Collider2D>().enabled = false;
        GetComponent<SpriteRenderer>().enabled = false;
        GetComponent<Rigidbody2D>().isKinematic = true;
        DestroyBullet();
    }

    protected virtual void OnTriggerEnter2D(Collider2D col2D)
    {
        // Hits are resolved only by the owner; remote copies get the results through RPCs.
        if(MatchSettingsManager.OnlinePlaying && !GetComponent<NetworkView>().isMine)
        {
            return;
        }
        // Bullets pass through other bullets of either side.
        if(col2D.gameObject.tag != "bullet" && col2D.gameObject.tag != "enemybullet")
        {
            // A bullet tagged grenade gets no hit handling in this method.
            if(tag != "grenade")
            {
                // These tags are skipped by the world and enemy handling. Of them, only
                // bulletHitCollider gets its own branch below, for hits on players.
                if(col2D.gameObject.tag != "Player" && col2D.gameObject.tag != "bigportal" && col2D.gameObject.tag != "boss" && col2D.gameObject.tag != "Item"
                   && col2D.gameObject.tag != "bulletHitCollider" && col2D.gameObject.tag != "meleeCheckWallTag" && col2D.gameObject.tag != "platformdown" &&
                   col2D.gameObject.tag != "enemysidecollide" && col2D.gameObject.tag != "fire" && col2D.gameObject.tag != "Ghost" && col2D.gameObject.tag != "emptybullet" && col2D.gameObject.tag != "malee")
                {
                    if(col2D.gameObject.tag == "enemy")
                    {
                        Enemy enemy = col2D.gameObject.GetComponent<Enemy>();

                        if(enemy)
                        {
                            // Marks the enemy with the shooter's base colour. This needs
                            // ShooterViking to be set and to carry a VikingsController.
                            enemy.ShooterVikingColor = ShooterViking.GetComponent<VikingsController>().VikingBaseColor;
                            if(enemy.NonOrganic)
                            {
                                BulletBlastOnPlayer();
                            }
                            else
                            {
                                BulletBlastOnEnemy(enemy);
                            }

                            // The bullet survives only when its remaining damage reaches the
                            // enemy's Life, so it keeps flying after such a hit. A Life of -1
                            // always stops it.
                            if(DamageIndex < enemy.Life || enemy.Life == -1.0f)
                                PrepareBulletForDestroy();
                        }
                        else
                        {
                            // An enemy-tagged object without an Enemy component stops most
                            // bullets, but shotgun and sniper bullets pass through it.
                            if(weapon.weaponType != AbstractWeapon.WeaponType.ShotgunWeaponType && weapon.weaponType != AbstractWeapon.WeaponType.SniperWeaponType)
                                PrepareBulletForDestroy();
                        }
                    }
                    else if(col2D.gameObject.tag == "dragonchild")
                    {
                        // Reflects the bullet back along its axis: 1 and -1 swap, 4 and 3 swap,
                        // and any other value becomes 4. The trail is then tinted orange (255,
                        // 185, 0).
                        facing = (facing == 1) ? -1 : (facing == -1) ? 1 : (facing == 4) ? 3 : (facing == 3) ? 4 : 4;
                        BulletBlastOnPlayer();
                        BulletHitToDragonBody = true;
                        if(GetComponent<TrailRenderer>())
                        {
                            GetComponent<TrailRenderer>().material.SetColor("_TintColor", new Color(255.0f/255.0f, 185.0f/255.0f, 0));
                        }
                    }
                    else if(col2D.gameObject.tag == "bossshield")
                    {
                        CircleCollider2D shieldCollider = col2D.gameObject.GetComponent<CircleCollider2D>();
                        var col = shieldCollider.bounds.center;
                        var objPos = transform.position;
                        // Deflects at a right angle away from the shield centre. A horizontal
                        // bullet goes up (3) if it is above the centre and down (4) otherwise. A
                        // vertical bullet goes right (1) if it is right of the centre and left
                        // (-1) otherwise.
                        if(facing == -1 || facing == 1)
                        {
                            if(objPos.y > col.y)
                            {
                                facing = 3;
                            }
                            else
                            {
                                facing = 4;
                            }
                        }
                        else if(facing == 3 || facing == 4)
                        {
                            if(objPos.x > col.x)
                            {
                                facing = 1;
                            }
                            else
                            {
                                facing = -1;
                            }
                        }

                        // Calls the boss's damage method with 0, so the shield hit deals no
                        // damage.
                        col2D.gameObject.GetComponentInParent<JumperBoss>().BulletDamage(0.0f);
                    }
                    else if(!MissGroundRayCheck)
                    {
                        // Any other solid contact ends the bullet unless MissGroundRayCheck is
                        // set. Metal uses the spark-style player effect, and everything else uses
                        // the world blast.
                        if(col2D.gameObject.tag == "enemyMetal")
                        {
                            BulletBlastOnPlayer();
                        }
                        else
                        {
                            BulletBlastOnWorld();
                        }
                        PrepareBulletForDestroy();
                    }
                }
                else if(col2D.gameObject.tag == "bulletHitCollider")
                {
                    // Repeats the owner check from the top of the method.
                    if(MatchSettingsManager.OnlinePlaying && !GetComponent<NetworkView>().isMine)
                    {
                        return;
                    }
                    // The tag is always bulletHitCollider in this branch, so the controller is
                    // always looked up on a parent of the hit collider.
                    VikingsController viking = (col2D.gameObject.tag == "bulletHitCollider") ? col2D.gameObject.GetComponentInParent<VikingsController>() : col2D.gameObject.GetComponent<VikingsController>();
                    if(viking.PlayerIndex != playerId)
                    {
                        if(MatchSettingsManager.OnlinePlaying)
                        {
                            // Online damage applies only between different teams, and only when
                            // this bullet has a nonzero team.
                            if(viking.TeamIndex != TeamIndex && TeamIndex != 0)
                            {
                                BulletBlastOnPlayer();
                                PrepareBulletForDestroy();

                                // Damage is sent to every client through the victim's NetworkView.
                                // It carries the shooter's view id, the current decayed damage and
                                // the weapon id.
                                viking.GetComponent<NetworkView>().RPC("BulletDamageRPC", RPCMode.All, new object[] {characterViewId, DamageIndex, weapon.WeaponId});
                            }
                            else if(TeamIndex != 0)
                            {
                                // Same-team bullets stop colliding with this player's box
                                // collider, so the bullet passes through instead of triggering
                                // again.
                                Physics2D.IgnoreCollision(col2D.gameObject.GetComponent<BoxCollider2D>(), GetComponent<BoxCollider2D>(), true);
                            }
                        }
                        else
                        {
                            // Offline, an enemy-team hit only plays the effect and removes the
                            // bullet; no damage call is made here.
                            if(viking.TeamIndex != TeamIndex)
                            {
                                BulletBlastOnPlayer();
                                PrepareBulletForDestroy();
                            }
                            else
                            {
                                Physics2D.IgnoreCollision(col2D.gameObject.GetComponent<BoxCollider2D>(), GetComponent<BoxCollider2D>(), true);
                            }
                        }
                    }
                    else
                    {
                        // Self hit: allowed only online, with a nonzero team and after the
                        // ShooterVikingCounterLimit delay has set CanHitToShooterViking.
                        if(CanHitToShooterViking && TeamIndex != 0 && MatchSettingsManager.OnlinePlaying)
                        {
                            BulletBlastOnPlayer();
                            PrepareBulletForDestroy();

                            viking.GetComponent<NetworkView>().RPC("NonKillDeathRPC", RPCMode.All, new object[] {characterViewId, DamageIndex});
                        }
                    }
                }
            }
        }
    }

    protected virtual void BulletBlastOnWorld()
    {
        BulletBlasted = true;

        // The blast effect is a separate object placed at the impact point, so it outlives the
        // bullet.
        BulletBlast = Instantiate(BulletBlastObj, transform.position, Quaternion.Euler(0.0f, 0.0f, 0.0f)) as GameObject;

        BulletBlast.GetComponent<ParticleSystem>().loop = false;
        BulletBlast.GetComponent<ParticleSystem>().Play();

        // Turns off whichever collider type is present, 2D first and 3D otherwise, so the blasting
        // bullet cannot hit again.
        if(GetComponent<Collider2D>())
        {
            GetComponent<Collider2D>().enabled = false;
        }
        else if(GetComponent<Collider>())
        {
            GetComponent<Collider>().enabled = false;
        }

        PlayBulletHitSound();
        // Rockets shake the camera: online through the camera's NetworkView for all clients,
        // offline directly on the local ScreenShake.
        if(weapon != null && weapon.damage == AbstractWeapon.RocketDamage)
        {
            if(MatchSettingsManager.OnlinePlaying)
            {
                Camera.main.GetComponent<NetworkView>().RPC("ScreenShakeEnabledRPC", RPCMode.All,  new object[]{true, GetComponent<NetworkView>().viewID});
            }
            else
            {
                Camera.main.GetComponent<ScreenShake>().ShakeEnabled = true;
            }
        }
        // RPCMode.All also reaches the sender, and the handler's isMine check keeps the owner from
        // spawning a second blast.
        if(MatchSettingsManager.OnlinePlaying)
        {
            GetComponent<NetworkView>().RPC("BulletBlastOnWorldRPC", RPCMode.All, new object[] {GetComponent<NetworkView>().viewID});
        }
    }

    [RPC]
    private void BulletBlastOnWorldRPC(NetworkViewID viewId)
    {
        // Runs only on copies the local player does not own, repeating the visual effect and sound
        // the owner already produced.
        if(!GetComponent<NetworkView>().isMine)
        {
            BulletBlast = Instantiate(BulletBlastObj, transform.position, Quaternion.Euler(0.0f, 0.0f, 0.0f)) as GameObject;

            BulletBlast.GetComponent<ParticleSystem>().loop = false;
            BulletBlast.GetComponent<ParticleSystem>().Play();

            PlayBulletHitSound();
        }
    }

    protected void BulletBlastOnPlayer()
    {
        // Turns the effect around y by -90 degrees per facing step. Example: facing 1 gives -90
        // and facing -1 gives 90.
        BulletBlast = Instantiate(BulletBlastPlayerObj, transform.position, Quaternion.Euler(0.0f, -facing * 90.0f, 0.0f)) as GameObject;

        BulletBlast.GetComponent<ParticleSystem>().loop = false;
        BulletBlast.GetComponent<ParticleSystem>().Play();

        if(MatchSettingsManager.OnlinePlaying)
        {
            GetComponent<NetworkView>().RPC("BulletBlastOnPlayerRPC", RPCMode.All, new object[] {GetComponent<NetworkView>().viewID});
        }
        else
        {
            // Offline only, rockets shake the local camera here; online, only the RPC is sent.
            if(weapon.damage == AbstractWeapon.RocketDamage)
            {
                if(MatchSettingsManager.OnlinePlaying)
                {
                    Camera.main.GetComponent<NetworkView>().RPC("ScreenShakeEnabledRPC", RPCMode.All,  new object[]{true, GetComponent<NetworkView>().viewID});
                }
                else
                {
                    Camera.main.GetComponent<ScreenShake>().ShakeEnabled = true;
                }
            }
        }
    }

    protected void BulletBlastOnEnemy(Enemy enemy)
    {
        // The enemy's HitParticleInex is cast to int and picks its effect prefab, so it must be a
        // valid index into BulletBlastOnEnemyObjArray. The effect is local only, with no RPC.
        BulletBlast = Instantiate(BulletBlastOnEnemyObjArray[(int)enemy.HitParticleInex], transform.position, Quaternion.Euler(0.0f, -facing * 90.0f, 0.0f)) as GameObject;

        BulletBlast.GetComponent<ParticleSystem>().loop = false;
        BulletBlast.GetComponent<ParticleSystem>().Play();
    }

    [RPC]
    private void BulletBlastOnPlayerRPC(NetworkViewID viewId)
    {
        if(!GetComponent<NetworkView>().isMine)
        {
            BulletBlast = Instantiate(BulletBlastPlayerObj, transform.position, Quaternion.Euler(0.0f, 0.0f, 0.0f)) as GameObject;

            BulletBlast.GetComponent<ParticleSystem>().loop = false;
            BulletBlast.GetComponent<ParticleSystem>().Play();

            PlayBulletHitSound();
        }
    }

    protected void PlayBulletHitSound()
    {
        // An empty HitSounds array plays nothing instead of failing on Random.Range.
        if(HitSounds.Length == 0)
        {
            return;
        }
        // The integer Random.Range excludes its upper bound, so every clip in the array can be
        // chosen. The clip plays on the first AudioSource with a random pitch from PitchRandomer.
        AudioClip sound = HitSounds[Random.Range(0, HitSounds.Length)];
        audioSources[0].clip = sound;
        audioSources[0].pitch = Random.Range(PitchRandomer.x, PitchRandomer.y);
        audioSources[0].Play();
    }

    public void PlayBulletShootSound()
    {
        AudioClip sound = ShootSounds[Random.Range(0, ShootSounds.Length)];
        // Sets the child particle's lifetime to the clip length, so the child object lasts as long
        // as its sound. ShootSounds must not be empty.
        GetComponentInChildren<ParticleLifeTime>().LifeConst = sound.length;
        AudioSource bulletShootParticlesAudio = transform.GetChild(0).gameObject.GetComponent<AudioSource>();
        bulletShootParticlesAudio.volume = GlobalGameSoundManager.GetSoundVolume();
        bulletShootParticlesAudio.clip = sound;
        bulletShootParticlesAudio.Play();
        // Detaches the first child so the shot sound keeps playing after the bullet itself is
        // destroyed.
        transform.GetChild(0).SetParent(null);
    }

    protected virtual void DestroyBulletInTime()
    {
        DestroyBullet();
    }


    public void Teleport(GameObject currentPortal)
    {
        Vector2 newPos = Vector2.zero;
        float extenter = 1.8f;
        // The portal's name picks the partner portal by child index under the same parent. The
        // bullet appears 1.8 times this portal's half-size past the partner's centre, and its
        // other coordinate is kept. Example: partner centre y 10 and this portal's extent y 2
        // place BigPortal_1 bullets at y 13.6.
        switch (currentPortal.name)
        {
            case "BigPortal_1":
                float posY_1 = currentPortal.transform.parent.GetChild(1).gameObject.GetComponent<Collider2D>().bounds.center.y + extenter * currentPortal.GetComponent<Collider2D>().bounds.extents.y;
                newPos = new Vector2(transform.position.x, posY_1);
                break;
            case "BigPortal_2":
                float posY_2 = currentPortal.transform.parent.GetChild(0).gameObject.GetComponent<Collider2D>().bounds.center.y - extenter * currentPortal.GetComponent<Collider2D>().bounds.extents.y;
                newPos = new Vector2(transform.position.x, posY_2);
                break;
            case "BigPortal_3":
                float posX_3 = currentPortal.transform.parent.GetChild(3).gameObject.GetComponent<Collider2D>().bounds.center.x - extenter * currentPortal.GetComponent<Collider2D>().bounds.extents.x;
                newPos = new Vector2(posX_3, transform.position.y);
                break;
            case "BigPortal_4":
                float posX_4 = currentPortal.transform.parent.GetChild(2).gameObject.GetComponent<Collider2D>().bounds.center.x + extenter * currentPortal.GetComponent<Collider2D>().bounds.extents.x;
                newPos = new Vector2(posX_4, transform.position.y);
                break;
        }
        // A portal name outside the four cases leaves newPos at (0, 0), so the bullet moves to the
        // world origin.
        transform.position = newPos;
    }

    private void OnCollisionEnter2D(Collision2D col2D)
    {
    }

    public virtual void DestroyBullet()
    {
        // Online, only the owner removes the bullet, and Network.Destroy removes it for every
        // client.
        if(MatchSettingsManager.OnlinePlaying)
        {
            if(GetComponent<NetworkView>().isMine)
            {
                Network.Destroy(gameObject);
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
