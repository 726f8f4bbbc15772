/*
 * Makes a flying enemy that drifts between random patrol points and fires on a timer. EnemyAction
 * counts up ShootIntervalCounter and, at each ShootInterval, fires only the "shoot" animation
 * trigger. The animation event, through FlyingShooteranimCallback, calls Shoot, which runs Attack
 * and sets the "fly" trigger. The base Attack spawns four bolts pushed left, up, right and down.
 * Triggers apply bullet or melee damage, playing a hit sound for bosses, and a bigportal teleports
 * it.
 */
using UnityEngine;

public class FlyingShooter : FlyingEnemy {

    public GameObject ShootBullet;

    public float ShootInterval;

    protected float ShootIntervalCounter;

    public float ShootForce;
   
   	// Use this for initialization
	void Start ()
	{
        Init();
	}

    void Awake()
    {
        // Awake runs before Start, so the first child is switched on only if Life is already
        // positive when the object is created.
        if (Life > 0)
        {
            transform.GetChild(0).gameObject.SetActive(true);
        }
    }

    public float PatrolingRadius;

    protected Vector2 NextPoint;

    public float YMovementDelta;

    protected override void Init()
    {
        base.Init();

        NextPoint = Vector2.zero;

        // Init picks a point PatrolingRadius away from the world origin, not from the spawn
        // position, and without the YMovementDelta offset that later picks add.
        var NextPointAngle = Random.Range(0f, 360f);

        NextPoint.x = PatrolingRadius * Mathf.Cos(NextPointAngle);

        NextPoint.y = PatrolingRadius * Mathf.Sin(NextPointAngle);

        // Players are looked up once here, so a Player-tagged object that appears later is never
        // in CharactersArray.
        CharactersArray = GameObject.FindGameObjectsWithTag("Player");

        BallanceSounds();
    }

    protected override void PlayShootSound()
    {
        // The integer Random.Range excludes its upper bound, giving values 0 to 2, so the shot
        // sound plays on about one shot in three, and only with at least two audio sources.
        if (Random.Range(0, 3) == 0)
        {
            if (audioSources.Length > 1)
            {
                audioSources[1].Play();
            }
        }
    }
	
	// Update is called once per frame
    void Update()
	{
		EnemyAction();
	}

    protected override void EnemyAction ()
	{
        ShootIntervalCounter += Time.deltaTime;

        if (ShootIntervalCounter >= ShootInterval)
        {
            // No bolt is fired here; if the animation never raises its Shoot event, the enemy
            // never fires.
            GetComponentInChildren<Animator>().SetTrigger("shoot");

            ShootIntervalCounter = 0;
        }

		Patroling();
	}

    //Shoot in 4 dircetion
    protected override void Attack()
    {
        //Top left
        var LeftTopBolt = Instantiate(ShootBullet, new Vector3(transform.position.x - (GetComponent<Collider2D>().bounds.extents.x * 2), transform.position.y, transform.position.z), Quaternion.Euler(0, 0, 0)) as GameObject;

        //Top bolt
        var TopBolt = Instantiate(ShootBullet, new Vector3(transform.position.x + GetComponent<Collider2D>().bounds.extents.x, transform.position.y + GetComponent<Collider2D>().bounds.extents.y * 2, transform.position.z), Quaternion.Euler(0, 0, 270)) as GameObject;

         var RightTopBolt = Instantiate(ShootBullet, new Vector3(transform.position.x + GetComponent<Collider2D>().bounds.extents.x*4 , transform.position.y, transform.position.z), Quaternion.Euler(0, 0, 180)) as GameObject;

         var RightBottomBolt = Instantiate(ShootBullet, new Vector3(transform.position.x + GetComponent<Collider2D>().bounds.extents.x, transform.position.y - GetComponent<Collider2D>().bounds.extents.y*2 , transform.position.z), Quaternion.Euler(0, 0,90)) as GameObject;

        LeftTopBolt.GetComponent<Rigidbody2D>().AddForce(new Vector2(-ShootForce, 0));

        TopBolt.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, ShootForce));

        RightTopBolt.GetComponent<Rigidbody2D>().AddForce(new Vector2(ShootForce, 0));

        RightBottomBolt.GetComponent<Rigidbody2D>().AddForce(new Vector2(0,-ShootForce));

        PlayShootSound();
    }

    // Can call from animation Callback
    public  virtual void Shoot()
    {
        // Attack runs first, then the "fly" trigger moves the animator away from the shooting
        // state.
        Attack();

        GetComponentInChildren<Animator>().SetTrigger("fly");

       
    }

    protected override void Patroling()
    {
        // Exact equality is reliable because MoveTowards lands exactly on NextPoint once it is
        // within one step, and only then is a new point picked.
        if (transform.position.x == NextPoint.x)
        {
            if (transform.position.y == NextPoint.y )
            {
                var NextPointAngle = Random.Range(0f, 360f);

                NextPoint.x = PatrolingRadius * Mathf.Cos(NextPointAngle);

                NextPoint.y = PatrolingRadius *  Mathf.Sin(NextPointAngle) +YMovementDelta;
            }
        }

        transform.position = Vector2.MoveTowards(transform.position, NextPoint, MoveSpeed * Time.deltaTime);
    }

    void OnTriggerEnter2D(Collider2D col2D)
    {
     
        // A grenadeblast passes this check but applies no damage; only bullet and malee do, and
        // bosses also play a hit sound.
        if (col2D.gameObject.tag == "bullet" || col2D.gameObject.tag == "grenadeblast" || col2D.gameObject.tag == "malee")
        {
            if (col2D.gameObject.tag == "bullet")
            {
                BulletDamage(col2D.GetComponent<Bullet>());

                if (Boss)
                {
                    PlayHitSound();
                }
            }

            if (col2D.gameObject.tag == "malee")
            {
                MeleeDamage(col2D.gameObject.GetComponent<MaleeWeapon>());

                if (Boss)
                {
                    PlayHitSound();
                }
            }

        }
        else if (col2D.gameObject.tag == "bigportal")
        {
            BigTeleport(col2D.gameObject);
        }
    }
}
