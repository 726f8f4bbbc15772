/*
 * Grenade that the owner throws, that arms on touching the fire layer and that explodes once its
 * fuse runs out. Throw launches it with a 3D Rigidbody force. Each frame, Update runs the fuse,
 * holds the fall speed at a floor and wraps the position around the arena edges. Bash explodes it
 * once: it hides the sprite, damages targets in range and shakes the camera. After the blast
 * clip's length, ReleaseObject destroys the object. CorrectBulletSounds must run before Bash,
 * Throw or DestroyBullet, because it binds the two audio sources and the blast-sound child.
 */
using UnityEngine;


public class Grenade : Bullet
{
    [HideInInspector]
    public float GrenadeShootStrength;
    public bool Throwable;

    public float ThrowSpeed;

    public float BlastTime;

    private GameObject Timer;

    private TextMesh timerTextMesh;

    //Grenade throw direction
    public Vector2 ThrowDirection;

    [HideInInspector]
    public bool exploded, playingLoopSounds;

    public float BigBangTimeLimit;

    /// <summary>
    /// Half-size of the playfield used by ObserveTeleport; crossing ±18 on x or ±11 on y wraps the
    /// grenade to the opposite side.
    /// </summary>
    private Vector2 TeleportLimits = new Vector2(18f, 11f);

    private Vector2 TimerInnerOffset;

    //Blast radius
    public GameObject BlastRadiusObject;

    public bool Preparing;

    protected bool Activated;

    protected SpriteRenderer sprRenderer;

    private ParticleSystem childParticle;
    /// <summary>
    /// Set in Start but not read anywhere in this class.
    /// </summary>
    private float MaleeRikoshetPower;

    protected GameObject SoundChild;

    protected AudioSource throwSound, bounceSound;

    //Explosion sounds
    public AudioClip[] BlastSounds, GrenadeHitSounds;

    public float MaxVelocityLimitY, MaxThrowDownVelocity;

    /// <summary>
    /// Set by the first successful Bash so that a later call stops right after the world blast
    /// effect.
    /// </summary>
    private bool BigBang;

    public Vector2 ThrowSoundLimiter, BounceSoundLimiter;
    //Grenade statements

    [HideInInspector]
    public bool DontCheckBlastRadius, CanDirectlyHitToViking;


    void Start()
    {
        sprRenderer = GetComponent<SpriteRenderer>();
        childParticle = transform.GetChild(0).gameObject.GetComponent<ParticleSystem>();
        MaleeRikoshetPower = 50f;
    }
    void Awake()
    {
        CorrectBulletSounds(GlobalGameSoundManager.GetSoundVolume());

    }

    /// <summary>
    /// Sets a floor on vertical speed, on whichever of Rigidbody or Rigidbody2D is present, and
    /// only for Throwable grenades. For example, with MaxThrowDownVelocity -10, a velocity.y of -14
    /// becomes -10, while -6 is left alone.
    /// </summary>
    protected virtual void RestrictVelocity()
    {
        if (Throwable)
        {
            if (GetComponent<Rigidbody>())
            {
                if (GetComponent<Rigidbody>().velocity.y <= MaxThrowDownVelocity)
                {
                    GetComponent<Rigidbody>().velocity = new Vector2(GetComponent<Rigidbody>().velocity.x, MaxThrowDownVelocity);
                }
            }
            else if (GetComponent<Rigidbody2D>())
            {
                if (GetComponent<Rigidbody2D>().velocity.y <= MaxThrowDownVelocity)
                {
                    GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, MaxThrowDownVelocity);
                }
            }
        }
    }

    /// <summary>
    /// Maps the global volume (0..1) linearly between each limiter's x and y. For example, a
    /// limiter of (0.2, 0.8) at volume 0.5 gives 0.2 + 0.6 * 0.5 = 0.5. It expects at least two
    /// AudioSources on this object: index 0 is the throw sound and index 1 is the bounce sound.
    /// </summary>
    protected override void CorrectBulletSounds(float newVolume)
    {
        throwSound = GetComponents<AudioSource>()[0];
        bounceSound = GetComponents<AudioSource>()[1];

        var vol = ThrowSoundLimiter.x + (ThrowSoundLimiter.y - ThrowSoundLimiter.x) * newVolume;
        throwSound.volume = vol;

        vol = BounceSoundLimiter.x + (BounceSoundLimiter.y - BounceSoundLimiter.x) * newVolume;
        bounceSound.volume = vol;

        // The last child holds the blast AudioSource. Its clip is picked at random only once, on
        // first binding, and it takes the throw volume.
        if (!SoundChild)
        {
            SoundChild = transform.GetChild(transform.childCount - 1).gameObject;
            SoundChild.GetComponent<AudioSource>().clip = BlastSounds[Random.Range(0, BlastSounds.Length)];
            SoundChild.GetComponent<AudioSource>().volume = throwSound.volume;
        }
    }

    // Update is called once per frame
    void Update()
    {
        LifeTimeCounter += Time.deltaTime;
        // Becomes true once the grenade has lived 0.05 s.
        CanDirectlyHitToViking = LifeTimeCounter >= 0.05f ? true : false;

        // Fuse: once activated, the particle start colour loses green and blue at one unit per
        // second. Green starting at 1 therefore reaches 0 after about one second, which triggers
        // Bash. Preparing is set first so that the fuse stops running.
        if (Activated && !Preparing)
        {
            Color newColor = childParticle.startColor;
            newColor.g -= Time.deltaTime;
            newColor.b -= Time.deltaTime;

            if (newColor.g <= 0)
            {
                Preparing = true;
                Bash();
            }

            childParticle.startColor = newColor;
        }
        RestrictVelocity();
        ObserveTeleport();
    }

    /// <summary>
    /// Wraps the position one unit inside the opposite edge. For example, x = 18.2 becomes -17, and
    /// y = -11.5 becomes 10.
    /// </summary>
    private void ObserveTeleport()
    {
        //TeleportTest
        if (transform.position.x > TeleportLimits.x)
        {
            transform.position = new Vector3(-TeleportLimits.x + 1f, transform.position.y, transform.position.z);
        }

        if (transform.position.x < -TeleportLimits.x)
        {
            transform.position = new Vector3(TeleportLimits.x - 1f, transform.position.y, transform.position.z);
        }

        if (transform.position.y > TeleportLimits.y)
        {
            transform.position = new Vector3(transform.position.x, -TeleportLimits.y + 1f, transform.position.z);
        }

        if (transform.position.y < -TeleportLimits.y)
        {
            transform.position = new Vector3(transform.position.x, TeleportLimits.y - 1f, transform.position.z);
        }
    }

    /// <summary>
    /// The collider check makes this run at most once, because a completed Bash disables the
    /// collider at the end. ReleaseObject is scheduled for the length of the blast clip, so the
    /// sound finishes before the object is destroyed. Online, the camera shake goes out as a
    /// buffered RPC carrying this grenade's view ID.
    /// </summary>
    public void Bash()
    {
        if (!GetComponent<Collider>().enabled)
            return;

        BulletBlastOnWorld();

        if (BigBang)
            return;

        transform.GetComponentInChildren<ParticleSystem>().Stop();

        SoundChild.GetComponent<AudioSource>().Play();
        GetComponent<SpriteRenderer>().enabled = false;
        GetComponent<TrailRenderer>().enabled = false;
        Shoot = false;

        Invoke("ReleaseObject", SoundChild.GetComponent<AudioSource>().clip.length);

        if (MatchSettingsManager.OnlinePlaying)
        {
            Camera.main.GetComponent<NetworkView>().RPC("ScreenShakeEnabledRPC", RPCMode.AllBuffered, new object[] { true, GetComponent<NetworkView>().viewID });
        }
        else
        {
            Camera.main.GetComponent<ScreenShake>().ShakeEnabled = true;
        }

        // DontCheckBlastRadius skips only the damage pass; the sound, hiding and shake still
        // happen.
        if (!DontCheckBlastRadius)
        {
            CheckPlayersInBash();
        }

        BigBang = true;
        GetComponent<Collider>().enabled = false;
        GetComponentInChildren<ParticleSystem>().Stop();
    }

    /// <summary>
    /// Applies damage within 3.5 units, measured in 2D. In versus play it hits every object tagged
    /// Player, including the thrower. A shooter with no VikingsController blocks the damage
    /// entirely. LastKillViking is credited only when the victim's VikingName differs from the
    /// shooter's. In campaign it hits objects tagged enemy, calling BulletDamage on an Enemy or
    /// FlameDamage on an EnemyRocket.
    /// </summary>
    void CheckPlayersInBash()
    {
        float distLimit = 3.5f; //The blast radius limiter 
        if (!MatchSettingsManager.IsCampaign)
        {
            GameObject[] vikingPlayers = GameObject.FindGameObjectsWithTag("Player");

            foreach (var vik in vikingPlayers)
            {
                Vector2 vikingPos = new Vector2(vik.transform.position.x, vik.transform.position.y);
                Vector2 grenadePos = transform.position;

                if (Vector2.Distance(vikingPos, grenadePos) < distLimit)
                {
                    if (!ShooterViking || ShooterViking.GetComponent<VikingsController>())
                    {
                        if (ShooterViking && vik.GetComponent<VikingsController>().VikingName != ShooterViking.GetComponent<VikingsController>().VikingName)
                        {
                            vik.GetComponent<VikingsController>().LastKillViking = ShooterViking;
                        }
                        vik.GetComponent<VikingsController>().GrenadeBlast(gameObject);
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
                Vector2 grenadePos = transform.position;

                if (Vector2.Distance(enemyPos, grenadePos) < distLimit)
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

    /// <summary>
    /// Marks the bullet as destroyed before removing it.
    /// </summary>
    void ReleaseObject()
    {
        Destroyed = true;
        DestroyBullet();
    }

    //Used for button event
    //We throw grenade up to down
    //So while 90 degree throw we can't throw for horizantal direction
    public void Throw()
    {
        // Rebinds the audio sources so that the throw sound uses the current volume.
        CorrectBulletSounds(GlobalGameSoundManager.GetSoundVolume());

        GetComponent<Collider>().enabled = true;
        Shoot = true;
        transform.parent = null;
        // Horizontal sign: only facing 1 or -1 gives x movement. Any other facing leaves UD at 0,
        // so the throw is purely vertical.
        int UD = 0;

        if (facing == 1 || facing == -1)
        {
            UD = facing;
        }

        float upDownMultiplyer = 2f;

        // The vertical part is doubled. Facing 4 inverts it (a downward throw), and facing 3 gets
        // a further 1.5, so 3 × ThrowDirection.y.
        float ThrowDirY = facing == 4 ? -upDownMultiplyer * ThrowDirection.y : facing == 3 ? 1.5f * upDownMultiplyer * ThrowDirection.y : upDownMultiplyer * ThrowDirection.y;
        Vector2 throwDir = new Vector2(ThrowDirection.x * UD, ThrowDirY);

        float speedMultiplyerLimit = facing == 3 ? 1.3f : 1;
        // ThrowSpeed is kept when it is below GrenadeShootStrength; otherwise it becomes
        // GrenadeShootStrength times 1.3 (facing 3) or 1. For example, with ThrowSpeed 500,
        // strength 400 and facing 3, the result is 520.
        ThrowSpeed = ThrowSpeed < GrenadeShootStrength ? ThrowSpeed : GrenadeShootStrength * speedMultiplyerLimit;

        GetComponent<Rigidbody>().AddForce(new Vector3(throwDir.x * ThrowSpeed, throwDir.y * ThrowSpeed));

        if (throwSound.clip)
        {
            throwSound.Play();
        }
    }

    /// <summary>
    /// Touching anything on the fire layer starts the fuse (only the first time matters) and plays
    /// a random hit clip on every contact.
    /// </summary>
    void OnCollisionEnter(Collision col2D)
    {
        if (col2D.gameObject.layer == LayerMask.NameToLayer("fire"))
        {
            if (!Activated)
            {
                Activated = true;
            }

            bounceSound.clip = GrenadeHitSounds[Random.Range(0, GrenadeHitSounds.Length)];
            bounceSound.Play();
        }
    }

    /// <summary>
    /// Re-enables the trail only while the grenade is still visible, so a trail never returns after
    /// the blast.
    /// </summary>
    void EnableTrailRendererInTime()
    {
        if (GetComponent<SpriteRenderer>().enabled)
        {
            GetComponent<TrailRenderer>().enabled = true;
        }
    }

    public void GrenadeTeleport(GameObject teleportObject)
    {
        TeleportObj(teleportObject);
    }

    /// <summary>
    /// Each big portal places the grenade relative to a sibling under the same parent. BigPortal_2
    /// sets y to the center of sibling 0 minus twice this portal's y extent. For example, a sibling
    /// center y of 10 with extents 0.5 gives y = 9. BigPortal_3 and BigPortal_4 do the same on x
    /// using siblings 3 and 2. BigPortal_1 and unknown names leave the position unchanged. In every
    /// case, the trail is turned off afterwards.
    /// </summary>
    protected void TeleportObj(GameObject portal)
    {
        Vector2 posInPortal = Vector2.zero;
        float scalarLimit = 2f;

        switch (portal.name)
        {
            case "BigPortal_1":
                break;
            case "BigPortal_2":
                float yLimit2 = portal.transform.parent.GetChild(0).gameObject.GetComponent<Collider2D>().bounds.center.y - scalarLimit * portal.GetComponent<Collider2D>().bounds.extents.y;
                posInPortal = new Vector2(transform.position.x, yLimit2);
                transform.position = posInPortal;
                break;
            case "BigPortal_3":
                float xLimit3 = portal.transform.parent.GetChild(3).gameObject.GetComponent<Collider2D>().bounds.center.x - scalarLimit * portal.GetComponent<Collider2D>().bounds.extents.x;
                posInPortal = new Vector2(xLimit3, transform.position.y);
                transform.position = posInPortal;
                break;
            case "BigPortal_4":
                float xLimit4 = portal.transform.parent.GetChild(2).gameObject.GetComponent<Collider2D>().bounds.center.x + scalarLimit * portal.GetComponent<Collider2D>().bounds.extents.x;
                posInPortal = new Vector2(xLimit4, transform.position.y);
                transform.position = posInPortal;
                break;
        }

        GetComponent<TrailRenderer>().enabled = false;

    }

    /// <summary>
    /// The blast-sound child is destroyed after its clip length. Online, only the owning peer calls
    /// Network.Destroy; other peers do nothing here.
    /// </summary>
    public override void DestroyBullet()
    {
        if (SoundChild.GetComponent<AudioSource>().clip)
        {
            Destroy(SoundChild, SoundChild.GetComponent<AudioSource>().clip.length);
        }

        if (MatchSettingsManager.OnlinePlaying)
        {
            if (GetComponent<NetworkView>().isMine)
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
