/*
 * Moves the boss back and forth between two x columns, each time at a random height, and drops
 * three grenades at a fixed interval during each frame that the game is started and not paused.
 * While ReadyForMainJumping is true, it stops throwing grenades and instead pushes itself toward
 * the other side of x = 0 at regular intervals. Bullet and melee hits go through the base damage
 * methods. The first time life falls below half, the boss switches once to a faster phase with
 * shorter grenade intervals and double speed.
 */
using UnityEngine;

public class TerminalBoss : FlyingMachineGunner {

    
    private GameManager gameManager;
    public GameObject GrenadeObj;

    public GameObject BulletObject;

    /// <summary>
    /// While this is true, Attack returns early and RandomJumpCounting applies the jumps; Init
    /// clears it.
    /// </summary>
    private bool ReadyForMainJumping;
    public Vector2 MainJumpVelocity;
    /// <summary>
    /// Counts seconds toward RandomJumpTimeLimit and returns to zero after each jump.
    /// </summary>
    private float RandomJumpCounter;

    /// <summary>
    /// The x values of Up and Bottom are the two columns that Patroling alternates between; their y
    /// values bound the random target height.
    /// </summary>
    public Vector2 RandomMovementXY_Up;
    public Vector2 RandomMovementXY_Bottom;

    public float RandomJumpTimeLimit;
    /// <summary>
    /// Makes sure the half-life phase change in OnTriggerEnter2D happens only once.
    /// </summary>
    private bool DeffenceActivated;
    // Use this for initialization
    void Start () {
            Init();
                    

    }

    protected override void Init()
    {
        base.Init();
        // The first patrol target is the Up column at a random height between the two y bounds.
        NextPoint.x = RandomMovementXY_Up.x;
        NextPoint.y = UnityEngine.Random.Range(RandomMovementXY_Bottom.y, RandomMovementXY_Up.y);
        // GameObject.Find returns null if no object is named GameManager, so this line would then
        // throw.
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        
        ReadyForMainJumping = false;
    }

    // Update is called once per frame
    public override void Update () {
       
        // Frames that return here add nothing to the shoot or jump timers.
        if (!gameManager.GameIsStarted || gameManager.GameIsPaused)
        {
            return;
        }

        Patroling();
        Attack();
        RandomJumpCounting();
    }

    private void RandomJumpCounting() {
        if (ReadyForMainJumping) {
            RandomJumpCounter += Time.deltaTime;
            if (RandomJumpCounter >= RandomJumpTimeLimit) {
                RandomJumpCounter = 0;
                Vector2 NextJumpTemp = Vector2.zero;
                // The push goes toward the other side of zero: at x = 3 with MainJumpVelocity
                // (200, 500) the force is (-200, 500); at x = -3 it is (200, 500).
                if (transform.position.x >= 0) {
                    NextJumpTemp = new Vector2(-MainJumpVelocity.x, MainJumpVelocity.y);
                }else {
                    NextJumpTemp = new Vector2(MainJumpVelocity.x, MainJumpVelocity.y);
                }
                GetComponent<Rigidbody2D>().AddForce(NextJumpTemp);
            }
        }
    }

    protected override void Attack()
    {
        if (ReadyForMainJumping) {
            return;
        }

        // With ShootInterval 2, a volley drops about every 2 seconds of unpaused play.
        ShootIntervalCounter += Time.deltaTime;
        if (ShootIntervalCounter >= ShootInterval)
        {
            ShootIntervalCounter = 0;
            InstantiateGrenades();
        }
    }

    private void InstantiateGrenades() {
        float bouncines = 0.4f;
        // Each grenade spawns below one of the first three children, offset by two thirds of that
        // child's collider height (height 1.5 gives 1 unit), so the boss needs at least three
        // children with Collider2D.
        GameObject grenade1 = Instantiate(GrenadeObj, new Vector3(gameObject.transform.GetChild(0).position.x, gameObject.transform.GetChild(0).position.y - (gameObject.transform.GetChild(0).gameObject.GetComponent<Collider2D>().bounds.size.y / 1.5f), gameObject.transform.GetChild(0).position.z), Quaternion.identity) as GameObject;
        GameObject grenade2 = Instantiate(GrenadeObj, new Vector3(gameObject.transform.GetChild(1).position.x, gameObject.transform.GetChild(1).position.y - (gameObject.transform.GetChild(1).gameObject.GetComponent<Collider2D>().bounds.size.y / 1.5f), gameObject.transform.GetChild(1).position.z), Quaternion.identity) as GameObject;
        GameObject grenade3 = Instantiate(GrenadeObj, new Vector3(gameObject.transform.GetChild(2).position.x, gameObject.transform.GetChild(2).position.y - (gameObject.transform.GetChild(2).gameObject.GetComponent<Collider2D>().bounds.size.y / 1.5f), gameObject.transform.GetChild(2).position.z), Quaternion.identity) as GameObject;
        // Each grenade gets a random horizontal push in [-ShootForce, ShootForce] and no vertical
        // force.
        grenade1.GetComponent<Rigidbody2D>().AddForce(new Vector2(UnityEngine.Random.Range(-ShootForce, ShootForce), 0));
        grenade2.GetComponent<Rigidbody2D>().AddForce(new Vector2(UnityEngine.Random.Range(-ShootForce, ShootForce), 0));
        grenade3.GetComponent<Rigidbody2D>().AddForce(new Vector2(UnityEngine.Random.Range(-ShootForce, ShootForce), 0));
        // Keeps the new grenades from colliding with the boss's own collider.
        Physics2D.IgnoreCollision(grenade1.GetComponent<Collider2D>(), GetComponent<Collider2D>(), true);
        Physics2D.IgnoreCollision(grenade2.GetComponent<Collider2D>(), GetComponent<Collider2D>(), true);
        Physics2D.IgnoreCollision(grenade3.GetComponent<Collider2D>(), GetComponent<Collider2D>(), true);
        // sharedMaterial is the shared asset, so this changes bounciness for every collider that
        // uses that material.
        grenade1.GetComponent<Collider2D>().sharedMaterial.bounciness = bouncines;
        grenade2.GetComponent<Collider2D>().sharedMaterial.bounciness = bouncines;
        grenade3.GetComponent<Collider2D>().sharedMaterial.bounciness = bouncines;
        
    }


    protected override void Patroling()
    {
        // moving beetwen two points
        if (transform.position.x == NextPoint.x)
        {
            if (transform.position.y == NextPoint.y)
            {
                // When the target is reached, swap columns and choose a new random height.
                if (NextPoint.x == RandomMovementXY_Up.x)
                {
                    NextPoint.x = RandomMovementXY_Bottom.x;
                }
                else if (NextPoint.x == RandomMovementXY_Bottom.x)
                {
                    NextPoint.x = RandomMovementXY_Up.x;
                }
                NextPoint.y = UnityEngine.Random.Range(RandomMovementXY_Bottom.y, RandomMovementXY_Up.y);
            }
        }
        transform.position = Vector2.MoveTowards(transform.position, NextPoint, MoveSpeed * Time.deltaTime);
    }


    protected override void EnemyAction()
    {
        base.EnemyAction();
    }




    void OnTriggerEnter2D(Collider2D col2D)
    {
        // Grenadeblast and fallspike hits pass this filter but apply no damage here; they still
        // run the half-life check below.
        if (col2D.gameObject.tag == "bullet" || col2D.gameObject.tag=="grenadeblast" || col2D.gameObject.tag == "fallspike" || col2D.gameObject.tag == "malee")
        {
            if (col2D.gameObject.tag == "bullet")
            {
                BulletDamage(col2D.GetComponent<Bullet>());
            }

            if (col2D.gameObject.tag == "malee")
            {
                MeleeDamage(col2D.gameObject.GetComponent<MaleeWeapon>());
            }
            // For example, with StartLife 100 and Life 49, ShootInterval 2 becomes about 1.67 and
            // MoveSpeed doubles.
            if (Life < StartLife/2 && !DeffenceActivated)
            {
                DeffenceActivated = true;
                ShootInterval = ShootInterval / 1.2f;
                MoveSpeed = MoveSpeed * 2;
            }
        }
    }

}
