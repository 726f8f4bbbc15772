/*
 * Boss that patrols and fires volleys through the FlyingMachineGunner base. Its life is scaled by
 * difficulty and player count. Every bullet or melee hit raises its move speed and body spin, and
 * on Hard or Insanity a bullet hit also shortens the shoot interval. Death is staged: Death hides
 * the head and tells the body rotator to slow down. When the spin is slow enough, the rotator
 * calls PrepareToDeath, which drops the boss under gravity. FinalDeath then runs the base death
 * half a second later.
 */
using UnityEngine;
using UnityEngine.UI;

public class Windmillboss : FlyingMachineGunner {

    private GameManager gameManager;
    private bool DeffenceActivated;
    public bool ReadytoAttack;


    public float ShootInteralCounter;
    /// <summary>
    /// Straight-up force given to the rocket child launched by AttackAgain.
    /// </summary>
    private Vector2 GrenadeShootForce = new Vector2(0, 1000);
    public GameObject WindmillBossBody;
    public GameObject RocketChildPrefab;
    private bool startedRocketAttack = false;

    public float[] LifeIncreaseConstsArray;

    private float maxMoveSpeed = 15.0f;
    private float maxShootInterval = 0.5f;
    private float speedChangeDelta = 2.0f;

    private bool Damagable;

    public GameObject HeadSplatParticle;
    private int totalInGamePlayersLength;

    // Use this for initialization
    void Start () {
        
         Init();	
    }

    protected override void Init() {
        base.Init();
        Damagable = true;
        ReadytoAttack = true;
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        // The difficulty enum value is used as an index, so LifeIncreaseConstsArray needs an entry
        // for each difficulty.
        int gameLifeIndexer = (int)gameManager.gameDifficulty;
        float lifeIncreaseConstFromCharacter = 100.0f;
        VikingsController[] inGameCharacters = FindObjectsOfType<VikingsController>();
        totalInGamePlayersLength = inGameCharacters.Length;
        // Each player beyond the first adds 100 life: with a base of 500 and three players, 500 +
        // 100 * 2 = 700; with one player it stays 500.
        StartLife = Life = LifeIncreaseConstsArray[gameLifeIndexer] + (totalInGamePlayersLength > 1 ? (lifeIncreaseConstFromCharacter * (totalInGamePlayersLength - 1)) : 0.0f);
        BallanceSounds();
    }

    

    protected override void PlayShootSound() {      
        audioSources[0].Play();
    }

    // Update is called once per frame
    public override void Update () {
        // Nothing runs before the game starts or while it is paused, so the shoot timer also
        // stops.
        if (!gameManager.GameIsStarted || gameManager.GameIsPaused)
        {
            return;
        }
        EnemyAction();

    }

    private void PlaySpinSound() {
        audioSources[2].Play();
    }

    /// <summary>
    /// Left empty, so hits on the boss itself play no hit sound.
    /// </summary>
    protected override void PlayHitSound()
    {
      
    }


    /// <summary>
    /// AttackAgain launches one rocket child upward from the boss and marks the boss as its
    /// launcher. It turns off the rocket's own rotate sound and plays the boss's spin sound from
    /// the third source half a second later.
    /// </summary>
    public override void AttackAgain() {
        if (Dying)
        {
            return;
        }
        GameObject RocketChild = Instantiate(RocketChildPrefab, transform.position, Quaternion.identity) as GameObject;
        Physics2D.IgnoreCollision(GetComponent<Collider2D>(), RocketChild.GetComponent<Collider2D>());
        Vector2 force = new Vector2(GrenadeShootForce.x, GrenadeShootForce.y);
        RocketChild.GetComponent<Rigidbody2D>().AddForce(force);
        RocketChild.GetComponent<EnemyRocket>().parentEnemyLauncher = this;
        RocketChild.GetComponent<EnemyRocket>().playRotateSound = false;

        Invoke("PlaySpinSound", 0.5f);
    }

    protected override void Attack()
    {
        // Time accumulates until ShootInterval is reached, then one volley fires and the counter
        // resets.
        ShootIntervalCounter += Time.deltaTime;


        if (ShootIntervalCounter >= ShootInterval)
        {
            ShootIntervalCounter = 0;
            if (CharactersArray.Length > 0)
            {
                // Each volley fires one bullet at every living character. The rocket child is
                // launched only on the first volley that finds a living character, as guarded by
                // startedRocketAttack.
                foreach (GameObject character in CharactersArray)
                {
                    if(character!=null && !character.GetComponent<VikingsController>().IsDead)
                    {
                        if (!startedRocketAttack)
                        {
                            AttackAgain();
                            startedRocketAttack = true;
                        }
                        Vector2 difference = character.transform.position - transform.position;
                        float distance = difference.magnitude;
                        Vector2 direction = difference / distance;


                        GameObject GrenadeShoot = Instantiate(ShootBullet, new Vector3(transform.position.x, transform.position.y, transform.position.z), Quaternion.identity) as GameObject;
                        Physics2D.IgnoreCollision(GrenadeShoot.GetComponent<Collider2D>(), GetComponent<Collider2D>());
                        Physics2D.IgnoreCollision(GrenadeShoot.GetComponent<Collider2D>(), WindmillBossBody.GetComponent<Collider2D>());

                        Vector3 RelativePostion = character.transform.position - transform.position;
                        // The bullet's rotation comes from the boss-to-character vector expressed
                        // in the character's local axes, turned 180 degrees; its travel comes from
                        // the force below, not from this rotation.
                        RelativePostion = character.transform.InverseTransformDirection(RelativePostion);
                        float angle = (Mathf.Atan2(RelativePostion.y, RelativePostion.x) * Mathf.Rad2Deg);
                        GrenadeShoot.transform.localRotation = Quaternion.Euler(0, 0, angle + 180);
                        GrenadeShoot.transform.localScale *= 1.5f;
                        float localShootMultiplier = 1.8f;
                        // Bullets are 1.5 times larger and pushed along the unit direction with
                        // 1.8 times ShootForce.
                        GrenadeShoot.GetComponent<Rigidbody2D>().AddForce(new Vector2(direction.x * ShootForce * localShootMultiplier, direction.y * ShootForce * localShootMultiplier));

                    }
                }

                // One shoot sound plays per volley, however many bullets were fired.
                PlayShootSound();
            }
            
        }
        
    }

    protected override void Patroling()
    {
        base.Patroling();
    }
    protected override void EnemyAction()
    {
        if (Dying)
        {
            return;
        }
        Patroling();
        Attack();
    }

    void OnTriggerEnter2D(Collider2D col2D)
    {
        if (col2D.gameObject.tag == "bullet" || col2D.gameObject.tag == "grenadeblast" || col2D.gameObject.tag == "fallspike" || col2D.gameObject.tag == "malee" || col2D.gameObject.tag == "grenade")
        {
            if (Dying)
            {
                return;
            }
            // Grenades are damaged through BulletDamage using their Bullet component, the same as
            // bullets.
            if (col2D.gameObject.tag == "bullet" || col2D.gameObject.tag == "grenade")
            {              
                BulletDamage(col2D.GetComponent<Bullet>());
            }

            if (col2D.gameObject.tag == "malee")
            {
                MeleeDamage(col2D.gameObject.GetComponent<MaleeWeapon>());
                // Melee hits speed the boss up here, because they do not go through BulletDamage.
                SpeedUp();
            }
        }
    }

    public override void BulletDamage(Bullet bullet)
    {
        
        base.BulletDamage(bullet);
        SpeedUp();
        bool isHardGameDifficulty = gameManager.gameDifficulty == GameManager.GameDifficulty.Hard || gameManager.gameDifficulty == GameManager.GameDifficulty.Insanity;
        if (isHardGameDifficulty)
        {
            // Inside this branch the difficulty is already Hard or Insanity, so the step is 0.2.
            // Starting at 1.2, the interval goes 1.0, 0.8, 0.6, 0.4, and the next hit resets it to
            // 0.5, because a value at or below 0.5 is clamped.
            float withDifficultyLessInterval = gameManager.gameDifficulty == GameManager.GameDifficulty.Hard || gameManager.gameDifficulty == GameManager.GameDifficulty.Insanity ? 0.2f : 0.07f;
            if (ShootInterval <= maxShootInterval)
            {
                ShootInterval = maxShootInterval;
            }
            else
            {
                ShootInterval -= withDifficultyLessInterval;
            }
        }
            
    }

    private void SpeedUp()
    {
        // MoveSpeed rises by 2 per hit and is clamped only once it reaches 15, so 14 becomes 16
        // and the next hit sets it to 15.
        if (MoveSpeed >= maxMoveSpeed)
        {
            MoveSpeed = maxMoveSpeed;
        }
        else
        {
            MoveSpeed += speedChangeDelta;
        }
        
        // The body spin increases by 1 per hit with no cap.
        GetComponentInChildren<WindmillBossBodyRotate>().SpeedUp();
    }


    protected override void Death() {
        // Setting Dying stops EnemyAction, AttackAgain and damage handling in this class; the base
        // Death is held back until FinalDeath.
        Dying = true;
        HeadSpriteRenderer.SetActive(false);
        GetComponentInChildren<Animator>().enabled = false;
        transform.GetChild(1).gameObject.SetActive(false);
        GetComponentInChildren<WindmillBossBodyRotate>().Die();

        GameObject HeadSplat = Instantiate(HeadSplatParticle, transform.position, Quaternion.identity) as GameObject;
        HeadSplat.GetComponent<ParticleSystem>().Play();
    }
    

    public void PrepareToDeath() {
        // Making the body non-kinematic with gravity lets the boss fall before it is finally
        // removed.
        GetComponent<Rigidbody2D>().isKinematic = false;
        GetComponent<Rigidbody2D>().gravityScale = 1;
        Invoke("FinalDeath", 0.5f);
    }

    void FinalDeath()
    {
        // Runs the inherited FlyingMachineGunner death as the last step of the staged sequence.
        base.Death();
    }
}
