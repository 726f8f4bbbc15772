/*
 * Enemy that either throws a spread of grenades (ShootsGrenades) or launches a single rocket at
 * the nearest character. Start defers setup by half a second, and Init then shows the matching
 * body child and schedules AttackAgain. Attack stores the nearest character in PlayerGameOBj and
 * fires the "shoot" animation trigger. ShootGrenade spawns the projectiles toward that stored
 * target. Idle turns the grenadier to face the target and switches to the attack state once the
 * target is within ActionDistance.
 */
using UnityEngine;

public class BomberMan : Enemy {

    public bool ShootsGrenades;
    public GameObject GrenadeObject;
    public Transform GrenadeObjectSpawn;
    protected GameObject PlayerGameOBj;
    protected float DistanceToCharacter;
    public float ActionDistance;
    public Vector2 GrenadeShootForce;
    protected Vector2 GrenadeShootForceIndexer;
    protected float ShootIntervalCounter;
    public float ShootInterval;
    public Vector2[] ShootForcesArray;
    

    private Animator animator;

    private float RocketManFirstShootForceScaler = 0.9f;

    // Use this for initialization
    void Start () {
       
        // Init runs half a second after Start, so until then CurrentEnemyState and the force
        // direction are not set by this class.
        Invoke("InitAfterParticleSpawn", 0.5f);


    }

    void InitAfterParticleSpawn()
    {
        CurrentEnemyState = EnemyState.idle;
        // Default direction is to the right; ShootGrenade overwrites it from the target's side
        // before each use.
        GrenadeShootForceIndexer = new Vector2(1f, 0f);
        Init();
    }

    protected override void Init()
    {
        base.Init();
         
        // The body child is shown only while Life is positive: the grenadier uses the last child
        // and the rocket man uses the first.
        if (Life > 0)
        {
            if (ShootsGrenades)
            {
                transform.GetChild(transform.childCount - 1).gameObject.SetActive(true);
            }else
            {
                transform.GetChild(0).gameObject.SetActive(true);

            }
           
           
        }

        if (ShootsGrenades)
        {            
            // The initial facing depends on which side of world x = 0 the enemy stands: negative x
            // gives -1. Idle and Attack later use the opposite test relative to the player.
            transform.GetChild(0).localScale = new Vector3(transform.position.x < 0 ? -1 : 1, 1, 1);
        }
        animator = GetComponentInChildren<Animator>();
        needsSpecialspawnPoint = true;
        EnemyIsActive = true;
        if (ShootsGrenades)
        {
            // ShootInterval is both the first delay and the period, so an interval of 3 attacks at
            // 3, 6, 9 seconds. The rocket man gets only one AttackAgain, scheduled two seconds
            // out.
            InvokeRepeating("AttackAgain", ShootInterval, ShootInterval);
        }
        else
        {
            Invoke("AttackAgain", 2f);
        }

        GetComponent<Collider2D>().enabled = true;
        GetComponentInChildren<Collider>().enabled = true;
        GetComponentInChildren<GrenadeCollisionListener>().enabled = true;
        animator.SetTrigger("start");
    }

    protected override void PlayShootSound()
    {
        BallanceSounds();
        // Guards the index so an enemy with no audio sources stays silent instead of failing.
        if (audioSources.Length > 0)
        {
            audioSources[0].Play();
        }
    }

    protected void PlayRocketManAppearSound()
    {
        BallanceSounds();
        // The appear sound lives in the third source, so at least three sources are needed.
        if (audioSources.Length > 2)
        {
            audioSources[2].Play();
        }
    }

    // Update is called once per frame
    void Update () {
   
    }

    protected override void Idle()
    {
        // Idle acts only after Attack has set PlayerGameOBj. Being within ActionDistance moves the
        // enemy to the attack state and resets the shoot counter.
        if (EnemyIsActive && PlayerGameOBj)
        {
            DistanceToCharacter = Vector2.Distance(PlayerGameOBj.transform.position, transform.position);
            if (DistanceToCharacter <= ActionDistance)
            {
                CurrentEnemyState = EnemyState.attack;
                ShootIntervalCounter = 0;
                animator.SetTrigger("shoot");
                if (!ShootsGrenades)
                {
                    PlayRocketManAppearSound();
                }
            }
            if (ShootsGrenades)
            {              
                // Scale x is 1 when the player is to the left and -1 when to the right.
                transform.GetChild(0).localScale = new Vector3(PlayerGameOBj.transform.position.x < transform.position.x ? 1 : -1, 1, 1);
            }

        }
    }

    public override void AttackAgain()
    {

        Attack();
    }

    protected override void Attack()
    {
        if (EnemyIsActive) {
            // The target is refreshed on every attack; if no character is found, nothing happens
            // and ShootGrenade keeps the previous target.
            PlayerGameOBj = GetNearestCharacter();
            if (PlayerGameOBj != null)
            {
                DistanceToCharacter = Vector2.Distance(PlayerGameOBj.transform.position, transform.position);
                animator.SetTrigger("shoot");

                ShootIntervalCounter = 0;
                if (ShootsGrenades)
                {
                    transform.GetChild(0).localScale = new Vector3(PlayerGameOBj.transform.position.x < transform.position.x ? 1 : -1, 1, 1);
                    PlayShootSound();
                }
                else
                {
                    PlayRocketManAppearSound();
                }
            }
        }
    }

    public  void ShootGrenade()
    {
        if (PlayerGameOBj)
        {
            if (ShootsGrenades)
            {
                // One grenade is thrown per entry in ShootForcesArray. Each spawn is offset 0.5
                // units per index toward the player and upward, so with the player on the left, i
                // = 2 spawns at x - 1.0, y + 1.0 from the spawn point.
                for (int i = 0; i < ShootForcesArray.Length; i++)
                {
                    if (transform.position.x < PlayerGameOBj.transform.position.x)
                    {
                        GrenadeShootForceIndexer = new Vector2(1f, 0f);
                    }
                    else
                    {
                        GrenadeShootForceIndexer = new Vector2(-1f, 0f);
                    }

                    GameObject GrenadeShoot = Instantiate(GrenadeObject, new Vector3(GrenadeObjectSpawn.position.x + (i * 0.5f * GrenadeShootForceIndexer.x), GrenadeObjectSpawn.position.y + (i * 0.5f), GrenadeObjectSpawn.position.z), Quaternion.identity) as GameObject;
                    // Keeps each projectile from colliding with the thrower's own collider at
                    // spawn.
                    Physics2D.IgnoreCollision(GetComponent<Collider2D>(), GrenadeShoot.GetComponent<Collider2D>());
                    // Only the horizontal component is mirrored toward the player; the vertical
                    // force is used as given.
                    Vector2 force = new Vector2(GrenadeShootForceIndexer.x * ShootForcesArray[i].x, ShootForcesArray[i].y);
                    GrenadeShoot.GetComponent<Rigidbody2D>().AddForce(force);
                }
            }
            else
            {
                if (transform.position.x < PlayerGameOBj.transform.position.x)
                {
                    GrenadeShootForceIndexer = new Vector2(1f, 0f);
                }
                else
                {
                    GrenadeShootForceIndexer = new Vector2(-1f, 0f);
                }

                GameObject GrenadeShoot = Instantiate(GrenadeObject, GrenadeObjectSpawn.position, Quaternion.identity) as GameObject;
                Physics2D.IgnoreCollision(GetComponent<Collider2D>(), GrenadeShoot.GetComponent<Collider2D>());
                // The rocket's vertical force is scaled by 0.9, so GrenadeShootForce (300, 500)
                // with the player on the left gives (-300, 450).
                Vector2 force = new Vector2(GrenadeShootForceIndexer.x * GrenadeShootForce.x, GrenadeShootForce.y * RocketManFirstShootForceScaler);
                GrenadeShoot.GetComponent<Rigidbody2D>().AddForce(force);
                GrenadeShoot.GetComponent<EnemyRocket>().parentEnemyLauncher = this;
                // Parenting the rocket to this enemy's parent, not to the enemy, keeps it from
                // following the enemy's own transform.
                GrenadeShoot.transform.SetParent(transform.parent);
            }
        }
    }

	void OnTriggerEnter2D(Collider2D col2D)
	{
		// Bullets are routed to BulletDamage and melee hits to MeleeDamage, both inherited.
		if(col2D.gameObject.tag == "bullet" || col2D.gameObject.tag=="grenadeblast" || col2D.gameObject.tag == "malee")
		{
            if (col2D.gameObject.tag == "bullet")
            {
                BulletDamage(col2D.GetComponent<Bullet>());
            }

            if (col2D.gameObject.tag == "malee")
            {
                MeleeDamage(col2D.gameObject.GetComponent<MaleeWeapon>());
            }
		}
	}
}
