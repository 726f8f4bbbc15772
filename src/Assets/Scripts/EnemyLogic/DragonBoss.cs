/*
 * Drives a dragon boss that first enables its segment animators one by one, then keeps reappearing
 * at a random start point and flying in a straight line to that point's end point. Update runs
 * EnableChildAnimators, which starts the first route through GenerateNextRandomPositions once it
 * finishes. It then runs EnemyAction, which fades the looping voice, shoots flames at the nearest
 * character on a timer and advances Patroling. Attacks and damage count only while the head
 * collider lies inside the camera frustum captured at Init. Death sets off timed explosions across
 * the DragonChild segments before the base death runs.
 */
using UnityEngine;
using Steamworks;

public class DragonBoss : FlyingMachineGunner {
    private int childIndexer;

    public Transform FlameSpawnPos;
    public Transform LifeBarObject;
    public float[] LifeIncreaseConstsArray;
    
    /// <summary>
    /// Delay in seconds between enabling one segment animator and the next.
    /// </summary>
    private float childAnimatorEnableTime = 0.1f;
    private float childAnimatorEnablerCounter;
    private bool enableChildAnimators;
    private bool goToNextPoint;

    private Vector2 RandomSpawnPoints;

    private Transform DragonPositionsTransform;
    /// <summary>
    /// The point GetRandomStartPos refuses to pick again; GenerateNextRandomPositions fills it from
    /// the previous end point.
    /// </summary>
    private Transform lastDragonStartPosition;
    private Transform dragonNextStartPosition;
    private Transform dragonNextEndPosition;

    private GameManager gameManager;

    public GameObject SplatParticle;

    Camera mainCamera;
    /// <summary>
    /// Frustum planes are computed once in Init, so later camera movement does not update them.
    /// </summary>
    Plane[] planes;
    private Collider headCollider;

    /// <summary>
    /// Holds the voice source's volume from before Init muted it, and scales both fade rates.
    /// </summary>
    private float voiceSoundVolumeCounter;
    /// <summary>
    /// Fade rates, as fractions of that volume per second: index 0 is fade-in and index 1 is
    /// fade-out.
    /// </summary>
    private float[] voiceFadeInOutParameters = { 0.28f, 0.25f };
    /// <summary>
    /// Fade requests: index 0 asks for fade-in and index 1 for fade-out, and fade-in wins when both
    /// are set.
    /// </summary>
    private bool[] soundFadeInOutFlags = { true, false };

    // Use this for initialization
    void Start () {
        Init();
	}

    protected override void Init()
    {
        base.Init();

        mainCamera = Camera.main;
        planes = GeometryUtility.CalculateFrustumPlanes(mainCamera);
        // The last child must carry a 3D Collider; its bounds decide whether attacks and hits
        // count.
        headCollider = transform.GetChild(transform.childCount - 1).gameObject.GetComponent<Collider>();

        enableChildAnimators = true;
        // childIndexer is still 0 here, so the first segment starts animating at once.
        transform.GetChild(0).GetChild(childIndexer).gameObject.GetComponent<Animator>().enabled = true;
        
        DragonPositionsTransform = GameObject.Find("DragonSpawnPos").transform;

        VikingsController[] vikingsArray = FindObjectsOfType<VikingsController>();
        for(int i = 0; i < vikingsArray.Length; ++i)
        {
            // Turns every player's flamethrower damage collider from a trigger into a solid
            // collider for this fight.
            vikingsArray[i].FlameThrowerDamageCollider.GetComponent<Collider>().isTrigger = false;
        }

        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();

        int gameDificultyIndex = (int)gameManager.gameDifficulty;

        // The difficulty enum value indexes LifeIncreaseConstsArray, and no per-player bonus is
        // added.
        StartLife = Life = LifeIncreaseConstsArray[gameDificultyIndex];

        this.BallanceSounds();

        // The voice starts silent and looping, and UpdateVoiceSoundFade raises it toward
        // SfxVolumeLimiters.y.
        voiceSoundVolumeCounter = audioSources[0].volume;
        audioSources[0].volume = 0;
        audioSources[0].loop = true;
        audioSources[0].Play();
    }

    void UpdateVoiceSoundFade()
    {
        if(audioSources[0].isPlaying)
        {
            if (soundFadeInOutFlags[0])
            {
                // With an initial volume of 1, fade-in adds 0.28 per second, so from 0 it reaches
                // a limit of 1 in about 3.6 s. The clamp stops it from overshooting.
                audioSources[0].volume += voiceSoundVolumeCounter * Time.deltaTime * voiceFadeInOutParameters[0];
                if (audioSources[0].volume >= SfxVolumeLimiters.y)
                {
                    soundFadeInOutFlags[0] = false;
                    audioSources[0].volume = SfxVolumeLimiters.y;
                }
            }
            else if (soundFadeInOutFlags[1])
            {
                // Fade-out runs only while fade-in is off, removing 0.25 of the initial volume per
                // second down to SfxVolumeLimiters.x.
                audioSources[0].volume -= voiceSoundVolumeCounter * Time.deltaTime * voiceFadeInOutParameters[1];
                if (audioSources[0].volume <= SfxVolumeLimiters.x)
                {
                    soundFadeInOutFlags[1] = false;
                    audioSources[0].volume = SfxVolumeLimiters.x;
                }
            }
        }
    }

    protected override void PlayHitSound()
    {
        audioSources[1].clip = this.enemyDamageHitAudioClips[Random.Range(0, enemyDamageHitAudioClips.Length)];
        this.audioSources[1].Play();
    }

    /// <summary>
    /// Pause, unlike Stop, keeps the playback position, so a later Play resumes the loop where it
    /// left off.
    /// </summary>
    private void PlayVoice(bool playFlag)
    {
        if(playFlag)
        {
            if(!audioSources[0].isPlaying)
            {
                audioSources[0].Play();
            }
        }
        else
        {
            if(audioSources[0].isPlaying)
            {
                audioSources[0].Pause();
            }
        }
    }

    protected override void PlayShootSound()
    {
        audioSources[audioSources.Length - 1].Play();
    }

    //Called From Animation
    void PlayExplosion()
    {
        // The second-to-last audio source holds the explosion sound, and the last one holds the
        // shot sound.
        audioSources[audioSources.Length - 2].Play();
    }

    // Update is called once per frame
    public override void Update () {
        EnableChildAnimators();
        EnemyAction();
	}

    protected override void Patroling()
    {
        if (goToNextPoint)
        {
            // MoveTowards lands exactly on the target once the remaining distance is less than one
            // step, so the equality test below does end the route.
            transform.position = Vector2.MoveTowards(transform.position, new Vector2(dragonNextEndPosition.position.x, dragonNextEndPosition.position.y), MoveSpeed * Time.deltaTime);
            Vector2 currDragonPos = new Vector2(transform.position.x, transform.position.y);
            Vector2 nextDragonPos = new Vector2(dragonNextEndPosition.transform.position.x, dragonNextEndPosition.transform.position.y);
            if (currDragonPos == nextDragonPos)
            {
                GenerateNextRandomPositions();
            }
        }

    }

    protected override void EnemyAction()
    {
        if (Dying)
        {
            // While dying, the dragon only eases MoveSpeed toward zero; the fade, attacks and
            // patrol are all skipped.
            MoveSpeed = Mathf.Lerp(MoveSpeed, 0f, Time.deltaTime);
            return;
        }

        UpdateVoiceSoundFade();
        
        ShootIntervalCounter += Time.deltaTime;
        if (ShootIntervalCounter >= ShootInterval)
        {
            Attack();
            ShootIntervalCounter = 0;
        }

        Patroling();
    }

    private Transform GetRandomStartPos()
    {
        goToNextPoint = false;

        Transform randomStartPosition = null;

        // Random.Range with ints excludes the upper bound, so any child of DragonSpawnPos can be
        // chosen. A pick that matches lastDragonStartPosition is redrawn recursively, which needs
        // at least two children to end.
        randomStartPosition = DragonPositionsTransform.GetChild(Random.Range(0, DragonPositionsTransform.childCount));
        if (lastDragonStartPosition && randomStartPosition.gameObject == lastDragonStartPosition.gameObject)
        {
            randomStartPosition = GetRandomStartPos();
        }

        return randomStartPosition;
    }

    private void GenerateNextRandomPositions()
    {
        float previousScale = 2;

        dragonNextStartPosition = this.GetRandomStartPos();
        // Stored after the pick, so the next call avoids the end point of the route that has just
        // finished.
        lastDragonStartPosition = dragonNextEndPosition;

        // Every start point must carry DragonSpawnProperties, which names its end point and
        // rotation.
        dragonNextEndPosition = dragonNextStartPosition.gameObject.GetComponent<DragonSpawnProperties>().DragonMoveEndPosition;
        // The dragon jumps straight to the start point, and Patroling then flies it to the end
        // point.
        transform.position = new Vector2(dragonNextStartPosition.position.x, dragonNextStartPosition.position.y);

        float rotationAngle = dragonNextStartPosition.gameObject.GetComponent<DragonSpawnProperties>().DragonRotationAngle;
        transform.localRotation = Quaternion.Euler(0, 0, rotationAngle);

        //underside case
        if (Mathf.Abs(rotationAngle) == 180)
        {
            transform.localScale = new Vector3(1, -1, 1);
            LifeBarObject.transform.localScale = new Vector3(-previousScale, previousScale, previousScale);
        }
        else
        {
            transform.localScale = new Vector3(1, 1, 1);
            LifeBarObject.transform.localScale = new Vector3(previousScale, previousScale, previousScale);
        }

        // Each new route requests a fade-in, and a voice that is playing drops to 0 so it fades in
        // from silence.
        soundFadeInOutFlags[1] = false;
        soundFadeInOutFlags[0] = true;

        if (audioSources[0].isPlaying)
        {
            audioSources[0].volume = 0;
        }

        // Set last because GetRandomStartPos cleared it, which keeps Patroling idle until the
        // route is ready.
        goToNextPoint = true;
    }

    protected override void Attack()
    {
        // Flames fire only while the head is inside the frustum. Otherwise a voice fade-out is
        // requested, so it starts within one ShootInterval of the head leaving view.
        if(GeometryUtility.TestPlanesAABB(planes, headCollider.bounds))
        {
            soundFadeInOutFlags[1] = false;
            soundFadeInOutFlags[0] = true;

            if (CharactersArray.Length > 0)
            {
                //Get Closest Character
                GameObject nearestCharacter = GetNearestCharacter();
                if (nearestCharacter != null)
                {
                    //Calculate Direction
                    Vector2 directionVector = (nearestCharacter.transform.position - transform.position);
                    float directionMagnitude = directionVector.magnitude;
                    Vector2 directionVectorNormalized = directionVector / directionMagnitude;

                    GameObject toInstiateBullet =  Instantiate(ShootBullet, FlameSpawnPos.position, Quaternion.identity) as GameObject;
                    // The flame ignores the dragon's own collider, so it is not blocked where it
                    // spawns.
                    Physics2D.IgnoreCollision(toInstiateBullet.GetComponent<Collider2D>(), GetComponent<Collider2D>());

                    toInstiateBullet.GetComponent<Rigidbody2D>().AddForce(new Vector2(directionVectorNormalized.x * ShootForce, directionVectorNormalized.y * ShootForce));
                }

            }
        }
        else
        {
            soundFadeInOutFlags[1] = true;
        }


    }

    void EnableChildAnimators()
    {

        // Every 0.1 s one more segment animator is enabled. One tick after the last one, enabling
        // stops and the first route starts; with 10 segments that takes 11 ticks, about 1.1 s.
        if (enableChildAnimators)
        {
            childAnimatorEnablerCounter += Time.deltaTime;
            if (childAnimatorEnablerCounter >= childAnimatorEnableTime)
            {
                childAnimatorEnablerCounter = 0;

                if (childIndexer == transform.GetChild(0).childCount)
                {
                    enableChildAnimators = false;
                    this.GenerateNextRandomPositions();
                    return;
                }

                transform.GetChild(0).GetChild(childIndexer++).gameObject.GetComponent<Animator>().enabled = true;

            }
        }
    }

    void OnTriggerEnter2D(Collider2D col2D)
    {
        // Only these four tags are handled. A fall spike deals no damage, a grenade blast passes
        // 0, melee passes 50 and a bullet passes its own DamageIndex.
        bool isTagBullet = col2D.gameObject.tag == "bullet";
        bool isTagGrenadeBlast = col2D.gameObject.tag == "grenadeblast";
        bool isTagFallSpike = col2D.gameObject.tag == "fallspike";
        bool isTagMalee = col2D.gameObject.tag == "malee";

        if (isTagBullet || isTagGrenadeBlast || isTagFallSpike || isTagMalee)
        {
            if(Dying)
            {
                return;
            }

            // Hits count only while the head is inside the stored frustum.
            if (GeometryUtility.TestPlanesAABB(planes, headCollider.bounds))
            {
                if (isTagBullet || isTagGrenadeBlast || isTagMalee)
                {
                    float hitDamageIndex = 0;
                    if (isTagBullet)
                    {
                        hitDamageIndex = col2D.gameObject.GetComponent<Bullet>().DamageIndex;
                    }
                    else if (isTagMalee)
                    {
                        hitDamageIndex = 50;
                    }

                    this.GetHit(hitDamageIndex);

                    if(Life <= 0)
                    {
                        //Gaining Achievement.
                        string[] dragonBossLevelAchievements = { AchievementsList.WIN_CAMPAIGN_MATCH_EASY, AchievementsList.WIN_CAMPAIGN_MATCH, AchievementsList.WIN_CAMPAIGN_MATCH_HARD,
                                    AchievementsList.WIN_CAMPAIGN_MATCH_VIKING };
                        // The four achievements are indexed by difficulty, so the enum needs
                        // values 0 to 3 in this order.
                        int gameDificultyIndex = (int)gameManager.gameDifficulty;
                        MySteamManager.GainAchievement(dragonBossLevelAchievements[gameDificultyIndex]);
                    }
                }


            }
        }
    }


    protected override void Death()
    {

        // Dying is set first so that EnemyAction and OnTriggerEnter2D stop acting at once.
        Dying = true;
        // Child 1 is deactivated before the search below, and GetComponentsInChildren skips
        // inactive objects by default, so any DragonChild under it does not explode.
        this.transform.GetChild(1).gameObject.SetActive(false);
        Camera.main.GetComponent<ScreenShake>().ShakeEnabled = true;

        DragonChild[] dragonChildArray = GetComponentsInChildren<DragonChild>();
        float totalExplosionTime = 0;
        float explosionExtraDelta = 0.3f;

        // Segment i explodes after 0.3*i seconds. With 10 segments the last one goes at 2.7 s, and
        // FinalDeath runs at 3 + 1 = 4 s.
        for (int i = 0; i < dragonChildArray.Length; ++i)
        {
            dragonChildArray[i].StartPlayingExplosion(totalExplosionTime);
            totalExplosionTime += explosionExtraDelta;
        }

        SharedMenuManager.Instance.LoadLevelSelect = false;
        this.PlayVoice(false);

        // Invoke finds the method by its name, so renaming FinalDeath would stop the delayed base
        // death from running.
        Invoke("FinalDeath", totalExplosionTime+1);
    }

    void FinalDeath()
    {
        base.Death();
    }


}
