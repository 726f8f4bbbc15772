/*
 * A jumping boss: it lands on "Ground", plays a landing animation, jumps again, and steers between
 * two x borders while in the air. On a timer it lobs grenades at the nearest player. Init sets its
 * life from difficulty and player count and starts it shielded. Bullet and melee hits are ignored
 * while Shielded, and GrenadeDamageAction drops the shield for three seconds. After landing,
 * JumpAfterGround starts the "jumpup" animation, whose callback JumpAnimallback applies the jump
 * force. Death runs a short chain of explosions before the base death.
 */
using System.Collections.Generic;
using UnityEngine;

public class JumperBoss : JumpingEnemy {
    public GameObject RayPoint1;
    public GameObject RayPoint2;

    public Vector2 MovementBorders;
    private GameManager gameManager;

    private float LifeUnit;

    private bool _grounded;

    public GameObject bullet;

    private float ShootIntervalCounter;
    private float DefenceShootIntervalCounter;

    private bool FastMovementIsActivated;

    public float ShootInterval;
    public float ShootSpeed;

    private bool DeffenceActivated;
    public ParticleSystem JumpDownParticle;
    public ParticleSystem[] LegsJumpdownParticle;
    public GameObject ShieldObject;

    public float[] LifeIncreaseConstsArray;

    public GameObject ExplodeParticle;
    private int explosionTimeCounter;
    /// <summary>
    /// Explosion calls base.Death on the call where explosionTimeCounter reaches this limit.
    /// </summary>
    private int explosionTimeCountLimit = 3;
    private float explosionRotateSpeed = 10;

    public AudioClip[] ExplosionSounds;
    public AudioClip[] LandingSounds;

    private List<EnemyGrenade> grenadesList;

    private int totalInGamePlayersLength;

    private void Start () {
        Init();
    }

    protected override void Init () {
        MatchSettingsManager.BossIsJustDead = false;
        base.Init();
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        int DifIndex = (int)gameManager.gameDifficulty;
        float ExtraPlayerConstLife = 100;
        VikingsController[] vikings = GameObject.FindObjectsOfType<VikingsController>();
        totalInGamePlayersLength = vikings.Length;
        
        // Each player beyond the first adds 100 life. With three players this is
        // LifeIncreaseConstsArray[DifIndex] + 200; with one player it is the array value alone.
        StartLife = Life = LifeIncreaseConstsArray[DifIndex] + (totalInGamePlayersLength > 1 ? ExtraPlayerConstLife * (totalInGamePlayersLength - 1) : 0);
        // Gravity stays off until Update first runs with the game started and unpaused, so the
        // boss hangs in place before that.
        GetComponent<Rigidbody2D>().gravityScale = 0;
        Shielded = true;
        BallanceSounds();
        PlayWalkSound();
        grenadesList = new List<EnemyGrenade>();
	}

    private void PlayLandSound()
    {
        audioSources[0].Play();
    }

    private void PlayShieldRemoveEquipSound()
    {
        audioSources[1].Play();
    }

    private void PlayGrenadeThrowSound()
    {
        audioSources[2].Play();
    }

    protected override void PlayWalkSound()
    {
        audioSources[3].Play();
    }

    private void PlayExplosionSound()
    {
        // The last audio source is reserved for explosions and gets a random clip from
        // ExplosionSounds each time.
        audioSources[audioSources.Length - 1].clip = ExplosionSounds[Random.Range(0, ExplosionSounds.Length)];
        audioSources[audioSources.Length - 1].Play();
    }

    protected override void PlayHitSound()
    {
        if (audioSources.Length > 3)
        {
            // This swaps the clip on source 3, which PlayWalkSound also plays.
            audioSources[3].clip = enemyDamageHitAudioClips[Random.Range(0, enemyDamageHitAudioClips.Length)];
            audioSources[3].Play();
        }
    }

    private void PlayJumpSound()
    {
        if (audioSources.Length > 5)
        {
            audioSources[5].Play();
        }
    }

    public void HitSound()
    {
        PlayHitSound();
    }

    private bool GroundCheck()
    {
        RaycastHit2D hit = Physics2D.Linecast(new Vector2(RayPoint1.transform.position.x, RayPoint1.transform.position.y), new Vector2(RayPoint2.transform.position.x, RayPoint2.transform.position.y));
        Debug.DrawLine(new Vector2(RayPoint1.transform.position.x, RayPoint1.transform.position.y), new Vector2(RayPoint2.transform.position.x, RayPoint2.transform.position.y), Color.blue);
        bool resultFlag = false;
        if (hit)
        {
            // Only solid colliders tagged "Ground" or "swarm" count as ground; trigger colliders
            // are rejected.
            resultFlag = hit.collider && !hit.collider.isTrigger && (hit.collider.tag == "Ground" || hit.collider.tag == "swarm");
        }

        return resultFlag;
    }

    // Update is called once per frame
    void Update () {
        if (!gameManager.GameIsStarted || gameManager.GameIsPaused)
        {
            return;
        }
        // This is set every running frame, which releases the gravity that Init disabled.
        GetComponent<Rigidbody2D>().gravityScale = 1;
        Move();
        Attack();
        DeathRotate();
    }

    private void DeathRotate()
    {
        if (Dying)
        {
            // Each frame the rotation moves part of the way toward -127 degrees on z. At 60 fps
            // the fraction is 10/60, about 0.17, so it eases in rather than snapping.
            transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.Euler(0, 0, -127), explosionRotateSpeed * Time.deltaTime);
        }
    }

    private void ActivateDeffence()
    {
        if (gameManager.gameDifficulty != GameManager.GameDifficulty.Easy && !DeffenceActivated)
        {
            // Easy never reaches this line because of the guard, so Medium halves the interval and
            // any other difficulty divides it by 2.7. For example, 3 s becomes 1.5 s or about 1.11
            // s. DeffenceActivated keeps this from running more than once.
            ShootInterval = gameManager.gameDifficulty == GameManager.GameDifficulty.Medium || gameManager.gameDifficulty == GameManager.GameDifficulty.Easy ? ShootInterval / 2 : ShootInterval / 2.7f;
            DeffenceActivated = true;
        }
    }

    protected override void  Move()
    {
        if (Dying)
        {
            return;
        }
        // Horizontal steering happens only while airborne after the first landing. Left of
        // MovementBorders.x the boss turns right, and past MovementBorders.y it turns left.
        // Between the borders it keeps its current direction.
        if (Activated && !IsOnTheGround)
        {
            if (transform.position.x < MovementBorders.x)
            {
                MoveDirection = new Vector2(1, 0);
            }
            else if (transform.position.x > MovementBorders.y)
            {
                MoveDirection = new Vector2(-1, 0);
            }
            GetComponent<Rigidbody2D>().velocity = new Vector2(MoveSpeed * MoveDirection.x, GetComponent<Rigidbody2D>().velocity.y);
            // The last child is mirrored to face the way it moves: x scale is -1 when moving right
            // and 1 otherwise.
            transform.GetChild(transform.childCount - 1).localScale = new Vector3(GetComponent<Rigidbody2D>().velocity.x > 0 ? -1 : 1, transform.GetChild(transform.childCount - 1).localScale.y, transform.GetChild(transform.childCount - 1).localScale.z);
        }
    }

    protected override void  JumpAfterGround()
    {
        if (Dying)
        {
            return;
        }
        // The animation event on "jumpup" reaches JumpAnimallback through
        // JumperBossAnimCallback.JumpUp, and that is where the boss actually leaves the ground.
        GetComponentInChildren<Animator>().SetTrigger("jumpup");
    }

    public void JumpAnimallback()
    {
        if (Dying)
        {
            return;
        }
        PlayJumpSound();
        // The force is applied once in Force mode, so JumpForce must be large enough to lift the
        // body in a single step. Clearing IsOnTheGround lets Move steer again and lets the next
        // landing be detected.
        GetComponent<Rigidbody2D>().AddForce(new Vector2(GetComponent<Rigidbody2D>().velocity.x, JumpForce), ForceMode2D.Force);
        IsOnTheGround = false;
        LegsJumpdownParticle[0].Play();
        LegsJumpdownParticle[1].Play();
    }

    private void OnCollisionEnter2D(Collision2D col2D)
    {
        // The IsOnTheGround check makes only the first contact of each landing run this block. The
        // first landing also sets Activated, which Move and the big portal both require.
        if (col2D.gameObject.tag == "Ground" && !IsOnTheGround)
        {
            PlayLandSound();
            Activated = true;
            GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            IsOnTheGround = true;
            CurrentGroundObject = col2D.gameObject;
            JumpDownParticle.Play();
            LegsJumpdownParticle[0].Play();
            LegsJumpdownParticle[1].Play();
            Camera.main.GetComponent<ScreenShake>().ShakeEnabled = true;

            GetComponentInChildren<Animator>().SetTrigger("jumpdown");
            // This delays the next jump by one second after each landing.
            Invoke("JumpAfterGround", 1);
        }
        if (col2D.gameObject.tag == "fallspike")
        {
            // Hitting a fallspike calls base.Death directly, skipping the explosion sequence in
            // the override.
            base.Death();
        }
    }

    protected override void Attack()
    {
        if (Dying)
        {
            return;
        }
        ShootIntervalCounter += Time.deltaTime;
        if(ShootIntervalCounter >= ShootInterval)
        {
            // The counter resets even when no character is found, so the next shot waits a full
            // interval.
            ShootIntervalCounter = 0;
            GameObject closestCharacter = GetNearestCharacter();

            if (closestCharacter)
            {
                Vector2 direction = closestCharacter.transform.position - transform.position;
                float distance = direction.magnitude;
                Vector2 direction_normalized = direction / distance;
                
                GameObject BulletObjectInstance = Instantiate(bullet, new Vector3(transform.position.x, transform.position.y, transform.position.z), Quaternion.identity) as GameObject;
                Physics2D.IgnoreCollision(BulletObjectInstance.GetComponent<Collider2D>(), GetComponent<Collider2D>(), true);
                BulletObjectInstance.GetComponent<EnemyGrenade>().EnemyDamagable = true;
                BulletObjectInstance.GetComponent<EnemyGrenade>().CustomEnemyExplodeRadius = 4.5f;
                // This halves whatever ActivateSpeed the grenade prefab carries.
                BulletObjectInstance.GetComponent<EnemyGrenade>().ActivateSpeed = 
                    BulletObjectInstance.GetComponent<EnemyGrenade>().ActivateSpeed / 2.0f;
                BulletObjectInstance.GetComponent<EnemyGrenade>().PlayPowderSound();
                Physics2D.IgnoreCollision(BulletObjectInstance.GetComponent<Collider2D>(), gameObject.GetComponent<Collider2D>(), true);
                BulletObjectInstance.GetComponent<Rigidbody2D>().AddForce(new Vector2(direction_normalized.x * ShootSpeed, direction_normalized.y * ShootSpeed), ForceMode2D.Force);

                PlayGrenadeThrowSound();
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D col2D)
    {
        if(col2D.gameObject.tag == "bullet" || col2D.gameObject.tag == "malee")
        {
            if (Shielded || Dying)
            {
                return;
            }

            if (col2D.gameObject.tag == "bullet")
            {
                BulletDamage(col2D.GetComponent<Bullet>());
                PlayHitSound();
            }
            if (col2D.gameObject.tag == "malee")
            {
                MeleeDamage(col2D.gameObject.GetComponent<MaleeWeapon>());
                PlayHitSound();
            }

            // Defence starts once Life drops below half of StartLife. For example, with StartLife
            // 400 it starts when Life is under 200.
            if (Life < StartLife / 2.0f)
            {
                //fast activate
                ActivateDeffence();
            }
            if (Life <= 0)
            {
                // This static flag is cleared again in Init when a boss starts.
                MatchSettingsManager.BossIsJustDead = true;
            }
        }
        // A trigger ground contact lands the boss without the sound, particles, animation or jump
        // that OnCollisionEnter2D adds.
        if(col2D.gameObject.tag == "Ground" && !IsOnTheGround)
        {
            Activated = true;
            GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            IsOnTheGround = true;
            CurrentGroundObject = col2D.gameObject;
        }
        if (col2D.gameObject.tag == "bigportal" && Activated)
        {
            BigTeleport(col2D.gameObject);
        }
    }

    public override void GrenadeDamageAction()
    {
        // Grenade hits while the shield is down do nothing. That means the three-second timer is
        // never extended or stacked.
        if (Shielded)
        {
            PlayShieldRemoveEquipSound();
            Shielded = false;
            ShieldObject.SetActive(Shielded);
            Invoke("EnableShieldAftertime", 3);
        }
    }

    private void Explosion()
    {
        GameObject particle1 = Instantiate(ExplodeParticle, transform.position, Quaternion.identity) as GameObject;
        particle1.GetComponent<ParticleSystem>().Play();
        Camera.main.GetComponent<ScreenShake>().ShakeEnabled = true;
        explosionTimeCounter++;
        // With calls at 0.01 s, 0.51 s and 1.01 s, the third call reaches the limit, stops the
        // repetition and finishes the death.
        if (explosionTimeCounter == explosionTimeCountLimit)
        {
            if (IsInvoking("Explosion"))
            {
                CancelInvoke("Explosion");
            }
            base.Death();
        }
    }

    protected override void Death()
    {
        Dying = true;
        // Dying is set first so that Move, Attack, JumpAfterGround and EnableShieldAftertime all
        // stop acting.
        InvokeRepeating("Explosion", 0.01f, 0.5f);
        transform.GetChild(2).gameObject.SetActive(false);
        // A boss at rest vertically is popped upward with half the jump force before it falls and
        // explodes.
        if (GetComponent<Rigidbody2D>().velocity.y == 0)
        {
            IsOnTheGround = false;
            GetComponent<Rigidbody2D>().AddForce(new Vector2(GetComponent<Rigidbody2D>().velocity.x, JumpForce / 2), ForceMode2D.Force);
        }
        ShieldObject.SetActive(false);
    }

    private void EnableShieldAftertime()
    {
        // This stops a pending shield restore from bringing the shield back during death.
        if (Dying)
        {
            return;
        }
        Shielded = true;
        ShieldObject.SetActive(Shielded);
        PlayShieldRemoveEquipSound();
    }
}
