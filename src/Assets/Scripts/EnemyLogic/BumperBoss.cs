/*
 * Drives a flying boss that shoots on a timer and bounces between marker walls. Init sets life
 * from the difficulty and the player count, speeds the boss up on the hard modes and rolls a
 * random StartVelocity. Each frame, EnemyAction fires the animator's shoot trigger every
 * ShootInterval and turns the sprite toward the nearest character. The animation then calls Shoot,
 * which runs Attack to spawn bullets according to attackType. Collisions with named Ground markers
 * mirror StartVelocity, and on death the boss hands its voice line to another living BumperBoss if
 * none is already speaking.
 */
using UnityEngine;

public class BumperBoss : FlyingMachineGunner {
    private Vector2 StartVelocity;

    /// <summary>
    /// The marker that last flipped StartVelocity; touching the same marker again is ignored, so
    /// one wall cannot flip the velocity twice in a row.
    /// </summary>
    private GameObject lastCollider;
    private float maxVelocity;
    /// <summary>
    /// Applied to MoveSpeed on Hard and Insanity, e.g. a speed of 5 becomes 6.
    /// </summary>
    private float moveSpeedIncreaserDelta = 1.2f;

    public Transform bulletSpawnPos;

    public GameObject SpriteObject;

    private GameManager gameManager;

    public float[] LifeIncreaseConstsArray;

    public int attackType;

    [HideInInspector]
    private bool PlayingVoice;

    private int totalInGamePlayersLength;

    // Use this for initialization
    void Start () {
        this.Init();
    }

    /// <summary>
    /// Audio source layout used by these overrides: index 0 is the voice, index 1 is shooting and
    /// the last index is hit sounds.
    /// </summary>
    protected override void PlayShootSound()
    {
        audioSources[1].Play();
    }

    protected override void PlayVoiceSound()
    {
        audioSources[0].Play();
    }

    protected override void PlayHitSound()
    {
        // Random.Range with ints excludes the upper bound, so any clip from index 0 to Length-1
        // can be picked.
        audioSources[audioSources.Length - 1].clip = this.enemyDamageHitAudioClips[
            Random.Range(0, enemyDamageHitAudioClips.Length)];
        audioSources[audioSources.Length - 1].Play();
    }

    protected override void Init()
    {
        base.Init();

        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        int gameDificultyIndex = (int)gameManager.gameDifficulty;
        float additionalLifeDelta = 100;

        VikingsController[] vikingsController = FindObjectsOfType<VikingsController>();
        // Equals the number of VikingsController objects in the scene, and is zero when none
        // exist.
        totalInGamePlayersLength = vikingsController.Length > 0 ? vikingsController.Length : 0;

        // Life is the difficulty's base value plus 100 for each extra player: with a base of 500
        // and three players, 500 + 100*2 = 700. The difficulty enum's integer value indexes
        // LifeIncreaseConstsArray, so the array needs an entry for each difficulty.
        StartLife = Life = LifeIncreaseConstsArray[gameDificultyIndex] + (totalInGamePlayersLength > 1 ? additionalLifeDelta*(totalInGamePlayersLength-1) : 0);
        // Passing false re-enables collisions between this layer and the Ground layer in the
        // global 2D layer matrix, so the boss can hit objects on the Ground layer.
        Physics2D.IgnoreLayerCollision(this.gameObject.layer, LayerMask.NameToLayer("Ground"), false);

        if (gameManager.gameDifficulty == GameManager.GameDifficulty.Hard || gameManager.gameDifficulty == GameManager.GameDifficulty.Insanity)
        {
            MoveSpeed *= this.moveSpeedIncreaserDelta;
        }

        // Each component is drawn separately from [-MoveSpeed, MoveSpeed], so both the starting
        // heading and the starting speed vary from spawn to spawn.
        StartVelocity = new Vector2(Random.Range(-MoveSpeed, MoveSpeed), Random.Range(-MoveSpeed, MoveSpeed));

        BallanceSounds();
    }

    public override void Update()
    {
        EnemyAction();
    }

    protected override void EnemyAction()
    {
        this.ShootIntervalCounter += Time.deltaTime;
        if (ShootIntervalCounter >= ShootInterval)
        {
            // No bullets are spawned here; the shoot trigger starts an animation that later calls
            // Shoot. The counter resets even when no character is found.
            GameObject character = GetNearestCharacter();
            if (character != null)
            {
                GetComponentInChildren<Animator>().SetTrigger("shoot");
                // Mirrors the last child horizontally: x scale is -1 when the character is to the
                // right of the boss, and 1 otherwise.
                transform.GetChild(transform.childCount-1).localScale = new Vector3((character.transform.position.x > transform.position.x) ? -1 : 1, 1, 1);
            }

            ShootIntervalCounter = 0;
        }

        Patroling();
    }

    protected override void Attack()
    {
        PlayShootSound();

        // attackType 1 fires four bullets in a cross, and 2 and 3 fire one aimed shot; any other
        // value plays only the sound.
        if (attackType == 1)
        {
            // The horizontal bullets spawn at -2 and +4 collider extents, and the vertical ones at
            // +1 extent in x, so the cross is centred one extent right of the pivot. Each bullet's
            // rotation matches the push it gets below.
            GameObject HorizontalShoot1 = Instantiate(ShootBullet, new Vector3(transform.position.x - gameObject.GetComponent<Collider2D>().bounds.extents.x * 2,
                transform.position.y, transform.position.z), Quaternion.Euler(0, 0, 0)) as GameObject;

            GameObject VertiacalShoot1 = Instantiate(ShootBullet, new Vector3(transform.position.x + gameObject.GetComponent<Collider2D>().bounds.extents.x,
                transform.position.y + gameObject.GetComponent<Collider2D>().bounds.extents.y * 2, transform.position.z), Quaternion.Euler(0, 0, 270)) as GameObject;

            GameObject HorizontalShoot2 = Instantiate(ShootBullet, new Vector3(transform.position.x + gameObject.GetComponent<Collider2D>().bounds.extents.x * 4,
                transform.position.y, transform.position.z), Quaternion.Euler(0, 0, 180)) as GameObject;

            GameObject VerticalShoot2 = Instantiate(ShootBullet, new Vector3(transform.position.x + gameObject.GetComponent<Collider2D>().bounds.extents.x, 
                transform.position.y - gameObject.GetComponent<Collider2D>().bounds.extents.y * 2, transform.position.z), Quaternion.Euler(0, 0, 90)) as GameObject;

            HorizontalShoot1.GetComponent<Rigidbody2D>().AddForce(new Vector2(-ShootForce, 0));
            VertiacalShoot1.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, ShootForce));
            HorizontalShoot2.GetComponent<Rigidbody2D>().AddForce(new Vector2(ShootForce, 0));
            VerticalShoot2.GetComponent<Rigidbody2D>().AddForce(new Vector2(0, -ShootForce));
        }

        else if (attackType == 2 || attackType == 3)
        {
            if (CharactersArray.Length > 0)
            {
                GameObject characterObject = GetNearestCharacter();
                if (characterObject != null)
                {
                    //Calculate Direction
                    Vector2 directionVector = (characterObject.transform.position - transform.position);
                    float directionMagnitude = directionVector.magnitude;
                    // This is a unit vector toward the character, so ShootForce alone sets how
                    // hard the bullet is pushed.
                    Vector2 directionVectorNormalized = directionVector / directionMagnitude;

                    GameObject toInstiateBullet = Instantiate(ShootBullet, bulletSpawnPos.position, Quaternion.identity) as GameObject;
                    Vector2 pushForceVector = new Vector2(directionVectorNormalized.x * ShootForce, directionVectorNormalized.y * ShootForce);

                    if (attackType == 2)
                    {
                        // The grenade's y force never ends up negative. An upward pull is boosted
                        // 2.3x, and a downward one is flipped and scaled: y = -100 becomes 105, so
                        // the grenade is lobbed upward.
                        float multiplyerDir = (pushForceVector.y > 0) ? 2.3f : -1.05f;
                        pushForceVector = new Vector2(pushForceVector.x, pushForceVector.y * multiplyerDir);
                        toInstiateBullet.GetComponent<EnemyGrenade>().SetActiavated();
                        toInstiateBullet.GetComponent<EnemyGrenade>().BlastOnTouchWithCharacter = true;

                        // This changes the global layer matrix, so every object on the grenade's
                        // layer stops colliding with flyingEnemyLayer from then on.
                        Physics2D.IgnoreLayerCollision(toInstiateBullet.layer, LayerMask.NameToLayer("flyingEnemyLayer"));
                    }

                    toInstiateBullet.GetComponent<Rigidbody2D>().AddForce(pushForceVector);
                }
            }
        }
    }

    protected override void Patroling()
    {
        base.Patroling();
    }

    void OnCollisionEnter2D(Collision2D col2D)
    {
        if (col2D.gameObject.tag == "Ground")
        {
            // Markers 1 and 2 invert the y component of StartVelocity, and markers 3 and 4 invert
            // the x component.
            if (col2D.gameObject.name == "Dir_Change_1" || col2D.gameObject.name == "Dir_Change_2")
            {
                if (lastCollider != col2D.gameObject)
                {
                    lastCollider = col2D.gameObject;
                    StartVelocity = new Vector2(this.StartVelocity.x, -this.StartVelocity.y);
                }

            }

            else if (col2D.gameObject.name == "Dir_Change_3" || col2D.gameObject.name == "Dir_Change_4")
            {
                if (lastCollider != col2D.gameObject)
                {
                    lastCollider = col2D.gameObject;
                    StartVelocity = new Vector2(-this.StartVelocity.x, this.StartVelocity.y);
                }

            }
        }

    }

    //Called from Animator
    public override void Shoot()
    {
        // This is the only place bullets are spawned, and it runs after EnemyAction has fired the
        // shoot trigger.
        Attack();
    }

    protected override void Death()
    {
        // Searches the other BumperBoss objects. If any of them is already playing its voice
        // source, the search stops and nothing is played. Otherwise the last other boss found
        // plays its voice, and with no other boss nothing is played. base.Death runs in every
        // case.
        BumperBoss[] bumperBossArray = FindObjectsOfType<BumperBoss>();
        bool isEnemyVoicePlaying = false;
        BumperBoss anotherBumperBoss = null;
        foreach(BumperBoss boss in bumperBossArray)
        {
            if (boss  && boss != this)
            {
                if (boss.audioSources[0].isPlaying)
                {
                    isEnemyVoicePlaying = true;
                    break;
                }
                else
                {
                    anotherBumperBoss = boss;
                }
            }
        }

        if (!isEnemyVoicePlaying && anotherBumperBoss)
        {
            anotherBumperBoss.PlayVoiceSound();
        }

        base.Death();
    }
}
