/*
 * Drives a flying boss that patrols, fires its ring of shooter pieces on a random timer, and can
 * be hurt only during a window after each volley. Attack fires the ring, hides the pieces and
 * calls UpgradeDamagableState. That call opens the window and schedules itself to close it after
 * DamagableStateInterval, which brings the pieces back and restarts the loop sound. Life, speed
 * and window length scale with GameManager's difficulty, and at half life the shot timer shrinks.
 * Death sets the boss spinning and falling, and the base death runs only once it touches Ground.
 */
using UnityEngine;

public class SunBoss : FlyingMachineGunner {

    private GameManager gameManager;
    public GameObject LifeOnBar;
    private bool DeffenceActivated;
    public GameObject FaceObject;
    /// <summary>
    /// Both arrays are indexed by the integer value of the difficulty enum, so each needs an entry
    /// for every difficulty.
    /// </summary>
    public float[] MoveSpeedIncreaseConstsArray;
    public float[] LifeIncreaseConstsArray;
    private bool Damagable;
    public float DamagableStateInterval;
    private float RotateSpeedUpConst = 2.7f;
    private float DeathForceY = 100;

    public Vector2 ShootIntervalRandomerRange;

    public AudioClip[] LoopSounds;

    private void Start()
    {
        ShootInterval = Random.Range(ShootIntervalRandomerRange.x, ShootIntervalRandomerRange.y);
        Init();
        StartLoopSound();
    }

    private void StartLoopSound()
    {
        // Slot 3 of audioSources carries the loop track: LoopSounds[0] plays once, then LoopSound
        // switches to the repeating LoopSounds[1] after that clip's length, and EndLoopSound plays
        // LoopSounds[2].
        audioSources[3].clip = LoopSounds[0];
        audioSources[3].loop = false;
        audioSources[3].Play();
        Invoke("LoopSound", audioSources[3].clip.length);
    }

    private void LoopSound()
    {
        audioSources[3].Stop();
        audioSources[3].clip = LoopSounds[1];
        audioSources[3].loop = true;
        audioSources[3].Play();
    }

    private void EndLoopSound()
    {
        audioSources[3].clip = LoopSounds[2];
        audioSources[3].loop = false;
        audioSources[3].Play();
    }

    protected override void PlayHitSound()
    {
        audioSources[2].clip = enemyDamageHitAudioClips[Random.Range(0, enemyDamageHitAudioClips.Length)];
        audioSources[2].Play();
    }

    private void PlayThrowSound()
    {
        audioSources[1].Play();
    }

    private void ChangeFaceDirection()
    {
        // Mirrors the face's local x on each call; Init repeats this every 3 seconds after a 5
        // second delay.
        FaceObject.transform.localPosition = new Vector3(-FaceObject.transform.localPosition.x, FaceObject.transform.localPosition.y, FaceObject.transform.localPosition.z);
    }

    private void UpgradeDamagableState()
    {
        // Only the call that opens the window schedules a follow-up, so each window closes exactly
        // once, after DamagableStateInterval.
        Damagable = !Damagable;
        if (Damagable)
        {
            Invoke("UpgradeDamagableState", DamagableStateInterval);
            EndLoopSound();
        }
        else if(!Damagable)
        {
            StartLoopSound();
            if (transform.childCount > 0 && transform.GetChild(0).GetComponent<ChildShooterParent>())
            {
                transform.GetChild(0).GetComponent<ChildShooterParent>().DisableChildObject(false);
            }
        }
    }

    protected override void Init()
    {
        base.Init();
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        InvokeRepeating("ChangeFaceDirection", 5, 3);
        int DifIndex = (int)gameManager.gameDifficulty;
        StartLife = Life = LifeIncreaseConstsArray[DifIndex];
        MoveSpeed = MoveSpeed * MoveSpeedIncreaseConstsArray[DifIndex];
        Damagable = false;
        //Set internal scripts
        ChildShooter[] scripts = GetComponentsInChildren<ChildShooter>();
        foreach(ChildShooter s in scripts)
        {
            s.gameManager = gameManager;
        }
        if (gameManager.gameDifficulty == GameManager.GameDifficulty.Hard || gameManager.gameDifficulty == GameManager.GameDifficulty.Insanity)
        {
            // Hard and Insanity shorten the damage window by one second, for example from 4 to 3.
            DamagableStateInterval--;
        }
        BallanceSounds();
        PlayWalkSound();
    }

    private new void Update()
    {
        if (!gameManager.GameIsStarted || gameManager.GameIsPaused)
        {
            return;
        }
        Patroling();
        Attack();
    }

    protected override void Patroling()
    {
        if (Dying)
        {
            transform.Rotate(0, 0, 200 * Time.deltaTime);
            return;
        }

        base.Patroling();
        
        if (HeadSpriteRenderer)
        {
            // The sprite is flipped while NextPoint lies to the left: at x 5 with NextPoint.x 2,
            // 5-2=3>0 gives true.
            HeadSpriteRenderer.GetComponent<SpriteRenderer>().flipX = transform.position.x - NextPoint.x > 0 ? true : false;
        }
    }

    new void ActivateDeffence()
    {
        // Runs once only. The flag is set even on Easy, where the interval stays the same. On
        // other difficulties a ShootInterval of 4 becomes 1.4 and a range of (2,6) becomes
        // (0.7,2.1).
        if (!DeffenceActivated)
        {
            DeffenceActivated = true;
            float DefenceIntervalConst = 0.35f;
            if (gameManager.gameDifficulty != GameManager.GameDifficulty.Easy)
            {
                ShootInterval = ShootInterval * DefenceIntervalConst;
                ShootIntervalRandomerRange = ShootIntervalRandomerRange * DefenceIntervalConst;
            }
        }
    }

    private new void OnTriggerEnter2D(Collider2D col2D)
    {
        if (Dying)
        {
            return;
        }

        // Hits tagged grenadeblast or fallspike do no damage here and only reach the half-life
        // check; bullet and malee hits hurt only while Damagable.
        if (col2D.gameObject.tag == "bullet" || col2D.gameObject.tag == "grenadeblast" || col2D.gameObject.tag == "fallspike" || col2D.gameObject.tag == "malee")
        {

            if (col2D.gameObject.tag == "bullet")
            {
                if (Damagable)
                {
                    BulletDamage(col2D.GetComponent<Bullet>());
                    PlayHitSound();
                }
            }

            if (col2D.gameObject.tag == "malee")
            {
                if (Damagable)
                {
                    MeleeDamage(col2D.gameObject.GetComponent<MaleeWeapon>());
                    PlayHitSound();
                }
            }

            if (Life <= StartLife / 2.0f)
            {
                //fast activate
                ActivateDeffence();
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D coll2D)
    {
        if (coll2D.gameObject.tag == "Ground")
        {
            FinalDeath();
        }
    }

    protected override void Death()
    {
        Dying = true;
        // The base death is held back until FinalDeath, when the boss touches Ground; until then
        // Patroling spins the body and Attack returns at once.
        if (GetComponentInChildren<ChildShooterParent>())
        {
            GetComponentInChildren<ChildShooterParent>().Die();
        }

        Animator[] anims = GetComponentsInChildren<Animator>();
        foreach(Animator t in anims)
        {
            t.enabled = false;
        }

        // A dynamic body with gravity 1 falls toward the Ground collision after a small upward
        // push of DeathForceY.
        GetComponent<Rigidbody2D>().gravityScale = 1;
        GetComponent<Rigidbody2D>().isKinematic = false;
        LifeBarOn.transform.parent.parent.gameObject.SetActive(false);
        GetComponent<Rigidbody2D>().AddForce(new Vector2(0, DeathForceY));
    }

    private void FinalDeath()
    {
        base.Death();
    }

    #region CoreMethods
    protected override void Attack()
    {
        if (Dying)
        {
            return;
        }
        ShootIntervalCounter += Time.deltaTime;
        if (ShootIntervalCounter >= ShootInterval)
        {
            PlayThrowSound();
            ShootIntervalCounter = 0;
            // Shooting comes before hiding, so each bullet spawns at a piece's position before the
            // piece vanishes; child 0 must carry ChildShooterParent.
            transform.GetChild(0).GetComponent<ChildShooterParent>().Shootchild();
            transform.GetChild(0).GetComponent<ChildShooterParent>().DisableChildObject(true);
            UpgradeDamagableState();
            // Adding DamagableStateInterval places the next volley after the window closes: a
            // range of (2,4) with a 3 s window gives 5 to 7 s.
            ShootInterval = Random.Range(ShootIntervalRandomerRange.x, ShootIntervalRandomerRange.y) + DamagableStateInterval;
        }
    }
    #endregion
}
