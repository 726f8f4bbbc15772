/*
 * Drives an enemy rocket through three timed phases: it first falls under gravity, then hovers and
 * spins, then flies in a straight line at the nearest living player. Start and GoToCharacter chain
 * the phases with Invoke, and Update acts on the ReadyForShoot and MoveToCharacter flags they set.
 * The rocket is aimed once, on the first flight frame that finds a target. Hits, flame damage,
 * running past DestroyTime and BecameInvisible all end in DestroyBulletInTime, which also lets the
 * launching enemy attack again.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyRocket : Bullet {

    GameObject[] CharactersArray;
    bool FirstLaunch = false;
    bool ReadyForShoot = false;
    bool MoveToCharacter = false;

    public float BulletSpeed;
    Vector2 prevPos;

    [HideInInspector]
    public Enemy parentEnemyLauncher;

    public float DestroyTime;

    public AudioClip RotateSound;
    public AudioClip ShootSound;

    public bool playRotateSound = false;

    private Vector2 heading = Vector2.zero;
    Dictionary<AudioSource, bool> pauseStates = new Dictionary<AudioSource, bool>();

    void Start()
    {
        CorrectBulletSounds(GlobalGameSoundManager.GetSoundVolume());

        FirstLaunch = true;
        // The rocket falls freely for a random 0.3 to 0.7 s before the hover phase starts.
        Invoke("GoToCharacter", Random.Range(0.3f, 0.7f));
    }

    /// <summary>
    /// Pausing affects only sources that are playing a clip and records them in pauseStates.
    /// Resuming plays only the sources recorded as paused, so sources that were silent before the
    /// pause stay silent.
    /// </summary>
    public void PauseAudio(bool pauseFlag)
    {
        audioSources = GetComponents<AudioSource>();
        foreach (AudioSource audioSource in audioSources)
        {
            if (pauseFlag)
            {   /// поставить на паузу
                if (audioSource.isPlaying && audioSource.clip != null)
                {
                    audioSource.Pause();
                    pauseStates[audioSource] = true;
                }
            }
            else
            {
                bool wasPaused;
                if (pauseStates.Count > 0 && pauseStates.TryGetValue(audioSource, out wasPaused) && wasPaused && audioSource.clip != null)
                {
                    audioSource.Play();
                    pauseStates[audioSource] = false;
                }
            }
        }
    }


    void GoToCharacter()
    {
        ReadyForShoot = true;
        // Gravity is turned off so the rocket holds its place during the 1.5 to 2 s hover, while
        // PreparingForShooting clears its velocity each frame.
        GetComponent<Rigidbody2D>().gravityScale = 0;
        Invoke("StartShootTocharacter", Random.Range(1.5f, 2f));

        if (playRotateSound)
        {
            GetComponent<AudioSource>().clip = RotateSound;
            GetComponent<AudioSource>().Play();
        }

    }

    void StartShootTocharacter()
    {
        ReadyForShoot = false;
        MoveToCharacter = true;
    }

    void Update()
    {
        Action();
        PreparingForShooting();
    }

    void PreparingForShooting()
    {
        if (ReadyForShoot)
        {
            GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            transform.Rotate(0, 0, 45);
        }
    }

    /// <summary>
    /// Returns the nearest player whose VikingsController is not dead, or null when none is alive.
    /// The first loop seeds currMin with the distance to the first living player. The second loop
    /// keeps any distance less than or equal to currMin, so ties go to the later index: distances
    /// 5, 3, 3 pick index 2. The tagged objects are cached in CharactersArray on the first call.
    /// </summary>
    GameObject GetNearestCharacter() {
        int closestIdx = -1;
        float currMin = -1;
        if (CharactersArray == null)
        {
            CharactersArray = GameObject.FindGameObjectsWithTag("Player");
        }

        if (CharactersArray == null)
        {
            return null;
        }

        foreach (var character in CharactersArray) {
            if (character)
            {
                VikingsController vikingsController = character.GetComponent<VikingsController>();
                if (vikingsController && !vikingsController.IsDead) {
                    currMin = Vector2.Distance(transform.position, character.transform.position);
                    break;
                }
            }
        }

        for (int i = 0; i < CharactersArray.Length; i++)
        {
            if (CharactersArray[i])
            {
                VikingsController vikingsController = CharactersArray[i].GetComponent<VikingsController>();
                if (vikingsController && !vikingsController.IsDead)
                {
                    float magnitude = Vector2.Distance(transform.position, CharactersArray[i].transform.position);

                    if (magnitude <= currMin)
                    {
                        currMin = magnitude;
                        closestIdx = i;
                    }
                }
            }
        }

        return closestIdx != -1 ? CharactersArray[closestIdx] : null;

    }

    void Action()
    {
        ShootTocharacter();
        if (MoveToCharacter)
        {
            // The lifetime clock runs only in flight, so hover time does not count toward
            // DestroyTime.
            LifeTimeCounter += Time.deltaTime;
            if (LifeTimeCounter >= DestroyTime)
            {
                DestroyBulletInTime();
            }
        }
    }

    void ShootTocharacter()
    {
        if (MoveToCharacter)
        {
            // A nonzero heading marks the rocket as already aimed, so velocity and rotation are
            // set once and the rocket then flies straight.
            if (heading == Vector2.zero)
            {
                GameObject ClosestCharacter = null;
                // GetNearestCharacter fills CharactersArray, so the nearest player is looked up
                // only while that cache is still unset.
                if (CharactersArray == null)
                {
                    ClosestCharacter = GetNearestCharacter();
                }


                if (ClosestCharacter)
                {
                    heading = ClosestCharacter.transform.position - transform.position;
                    float distance = heading.magnitude;
                    // Example: heading (3, 4) has distance 5, which gives direction (0.6, 0.8);
                    // with BulletSpeed 10 the velocity is (6, 8).
                    Vector2 direction = heading / distance; // This is now the normalized direction.
                    GetComponent<Rigidbody2D>().velocity = new Vector2(direction.x * BulletSpeed, direction.y * BulletSpeed);
                    GetComponent<TrailRenderer>().enabled = true;

                    Vector3 relativePos = ClosestCharacter.transform.position - transform.position;
                    // relativePos is turned into the target's local axes before the angle is
                    // taken. Atan2 measures from +x, and subtracting 90 aims the rocket's +y axis,
                    // so a target along local +x gives a z rotation of -90.
                    relativePos = ClosestCharacter.transform.InverseTransformDirection(relativePos);
                    float angle = Mathf.Atan2(relativePos.y, relativePos.x) * Mathf.Rad2Deg;
                    transform.localRotation = Quaternion.Euler(0, 0, angle - 90);


                    GetComponent<AudioSource>().clip = ShootSound;
                    GetComponent<AudioSource>().Play();
                }
            }
        }
    }

    /// <summary>
    /// A "bulletHiCollider" object triggers the player blast, and "bullet" or "malee" objects
    /// trigger the world blast; in each case the rocket is destroyed 0.1 s later.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col2D)
    {
        if (col2D.gameObject.tag == "bulletHiCollider")
        {
            BulletBlastOnPlayer();
            Invoke("DestroyBulletInTime", 0.1f);
        }
        else if (col2D.gameObject.tag == "bullet" || col2D.gameObject.tag == "malee")
        {
            BulletBlastOnWorld();
            Invoke("DestroyBulletInTime", 0.1f);
        }

    }


    public void FlameDamage()
    {
        BulletBlastOnWorld();
        Invoke("DestroyBulletInTime", 0.1f);
    }

    /// <summary>
    /// Declared with new, so it replaces the base method only for calls made through an EnemyRocket
    /// reference. It stops the flight, hides the trail and sprite, freezes physics and plays a
    /// one-shot blast whose Y rotation follows facing. Online, the blast is repeated on every peer
    /// through a buffered RPC.
    /// </summary>
    new protected void BulletBlastOnPlayer()
    {
        MoveToCharacter = false;
        GetComponent<TrailRenderer>().enabled = false;
        GetComponent<Rigidbody2D>().isKinematic = true;
        GetComponent<SpriteRenderer>().enabled = false;

        BulletBlast = Instantiate(BulletBlastPlayerObj, transform.position, Quaternion.Euler(0, -facing * 90, 0)) as GameObject;
        BulletBlast.GetComponent<ParticleSystem>().loop = false;
        BulletBlast.GetComponent<ParticleSystem>().Play();

        if (MatchSettingsManager.OnlinePlaying)
        {
            GetComponent<NetworkView>().RPC("BulletBlastOnPlayerRPC", RPCMode.AllBuffered, GetComponent<NetworkView>().viewID);
        }

    }

    /// <summary>
    /// The launcher, if it still exists, is told to attack again before the base DestroyBullet
    /// runs.
    /// </summary>
    protected override void DestroyBulletInTime()
    {
        if (parentEnemyLauncher)
        {
            parentEnemyLauncher.AttackAgain();
        }
       base. DestroyBullet();

    }



    public void BecameInvisible()
    {
        DestroyBulletInTime();
    }


}
