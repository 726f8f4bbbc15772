/*
 * Runs an enemy grenade's fuse and explosion. A solid collision, a fire-layer hit or SetActiavated
 * starts the fuse, after which the sprite loses green and blue at ActivateSpeed until green runs
 * out and the grenade explodes. The blast plays effects, detaches the sound child and calls the
 * damage handler of every player, and optionally every enemy, within range. Half a second later
 * the blast effect and the grenade are destroyed. The powder loop follows the game's pause state
 * only after PlayPowderSound has run, because that call also finds the GameManager.
 */
using UnityEngine;

public class EnemyGrenade : Grenade {

    public GameObject GrenadeBlastObj;
    private GameObject CurentGrenadeBlast;

    float timerCounter = 0f;
    public float ActivateSpeed;


    public bool EnemyDamagable;
    bool touchedToPlayer = false;

    [HideInInspector]
    public float CustomEnemyExplodeRadius;
    [HideInInspector]
    public float CustomPlayerExplodeRadius;

    [HideInInspector]
    public bool BlastOnTouchWithCharacter;

    GameManager gameManager;
    public AudioClip GrenadePowderSound;



    public virtual void Start()
    {
        sprRenderer = GetComponent<SpriteRenderer>();
    }

    public void PlayPowderSound() {



        // Index 2 is the third AudioSource on the object, and the powder loop, PauseSounds and
        // both blast paths all use that same slot.
        GetComponents<AudioSource>()[2].clip = GrenadePowderSound;
        GetComponents<AudioSource>()[2].volume = GlobalGameSoundManager.GetSoundVolume();
        GetComponents<AudioSource>()[2].Play();

        playingLoopSounds = true;

        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();


    }

    public void SetActiavated() {
        Activated = true;
    }

    public override void Update()
    {
        if (Activated && sprRenderer.enabled)
        {
            Color currColor = sprRenderer.color;
            // The fuse lasts the starting green value divided by ActivateSpeed seconds; green 1
            // with ActivateSpeed 0.5 explodes after 2 s.
            currColor.g -= Time.deltaTime * ActivateSpeed;
            currColor.b -= Time.deltaTime * ActivateSpeed;
            sprRenderer.color = currColor;

            if (playingLoopSounds)
            {
                PauseSounds(gameManager.GameIsPaused);
            }


            if (currColor.g <= 0)
            {
                GetComponents<AudioSource>()[2].Stop();
                Blast();
                exploded = true;
                return;
            }
        }

        // Blast disables the sprite, which also keeps the fuse branch above from running again.
        // After that the grenade counts 0.5 s before removing the blast effect and itself.
        if (!sprRenderer.enabled)
        {
            timerCounter += Time.deltaTime;

            if (timerCounter >= 0.5f)
            {
                Destroy(CurentGrenadeBlast);
                Destroy(this.gameObject);
            }
        }

        RestrictVelocity();

    }


    public void PauseSounds(bool pauseflag)
    {

        if (pauseflag)
        {
            if (GetComponents<AudioSource>()[2].isPlaying)
            {
                GetComponents<AudioSource>()[2].Pause();
            }
        }
        else
        {
            if (!GetComponents<AudioSource>()[2].isPlaying)
            {
                GetComponents<AudioSource>()[2].Play();
            }
        }

    }


    void Blast()
    {
        this.CorrectBulletSounds(GlobalGameSoundManager.GetSoundVolume());

        SoundChild.GetComponent<ParticleLifeTime>().enabled = true;
        SoundChild.GetComponent<AudioSource>().Play();
        // Detaching the sound child lets the explosion sound keep playing after the grenade is
        // destroyed.
        SoundChild.transform.SetParent(null);

        CurentGrenadeBlast = Instantiate(GrenadeBlastObj, transform.position, Quaternion.identity) as GameObject;
        CurentGrenadeBlast.GetComponent<ParticleSystem>().loop = false;
        CurentGrenadeBlast.GetComponent<ParticleSystem>().Play();
        sprRenderer.enabled = false;
        Camera.main.GetComponent<ScreenShake>().ShakeEnabled = true;

        if (GetComponentInChildren<ParticleSystem>())
        {
            GetComponentInChildren<ParticleSystem>().Stop();
        }

        CheckPlayersInBash();
    }

    void CheckPlayersInBash()
    {
        GameObject[] AllPlayers = GameObject.FindGameObjectsWithTag("Player");

        // A radius left at 0 falls back to 3.5 units, and a target counts only when it is strictly
        // closer than the radius.
        var PlayerExplodeRadius = CustomPlayerExplodeRadius == 0 ? 3.5f : CustomPlayerExplodeRadius;

        var EnemyExplodeRadius = CustomEnemyExplodeRadius == 0 ? 3.5f : CustomEnemyExplodeRadius;

        for (int i = 0; i < AllPlayers.Length; i++)
        {
            Vector2 TargetPosition = new Vector2(AllPlayers[i].transform.position.x, AllPlayers[i].transform.position.y);
            Vector2 GrenadePosition = new Vector2(this.transform.position.x, this.transform.position.y);

            float Distance = Vector2.Distance(TargetPosition, GrenadePosition);
            if (Distance < PlayerExplodeRadius)
            {
                if (AllPlayers[i].GetComponent<VikingsController>())
                {
                    AllPlayers[i].GetComponent<VikingsController>().GrenadeBlast(this.gameObject);
                }
            }
        }


        // Enemies are damaged only when EnemyDamagable is set, and only objects tagged "enemy"
        // that have an Enemy component.
        if (EnemyDamagable)
        {
            GameObject[] AllEnemy = GameObject.FindGameObjectsWithTag("enemy");
            for (int i = 0; i < AllEnemy.Length; i++)
            {
                if (AllEnemy[i].GetComponent<Enemy>())
                {
                    Vector2 TargetPosition = new Vector2(AllEnemy[i].transform.position.x, AllEnemy[i].transform.position.y);
                    Vector2 GrenadePosition = new Vector2(transform.position.x, transform.position.y);

                    float Distance = Vector2.Distance(TargetPosition, GrenadePosition);
                    if (Distance < EnemyExplodeRadius)
                    {
                        AllEnemy[i].GetComponent<Enemy>().GrenadeDamageAction();
                    }
                }
            }
        }
    }

    void OnCollisionEnter2D(Collision2D col2D)
    {
        // Only solid colliders count here. Any such hit plays a random bounce sound and starts the
        // fuse. A player hit explodes the grenade at once when BlastOnTouchWithCharacter is set,
        // and exploded prevents a second blast.
        if (!col2D.gameObject.GetComponent<Collider2D>().isTrigger)
        {
            if (col2D.gameObject.tag == "Player")
            {
                touchedToPlayer = true;
                if (BlastOnTouchWithCharacter && !exploded)
                {
                    GetComponents<AudioSource>()[2].Stop();
                    Blast();
                    exploded = true;
                }
            }
            float speed = Mathf.Max(GetComponent<Rigidbody2D>().velocity.x, GetComponent<Rigidbody2D>().velocity.y);
            bounceSound.clip = GrenadeHitSounds[Random.Range(0, GrenadeHitSounds.Length)];
            bounceSound.Play();

            Activated = true;
        }
    }

    void OnCollisionEnter(Collision col2D)
    {
        // This 3D collision handler starts the fuse on contact with the "fire" layer.
        if (col2D.gameObject.layer == LayerMask.NameToLayer("fire"))
        {
            if (!Activated)
            {
                Activated = true;
            }
        }
    }

    void OnTriggerEnter2D(Collider2D col2D)
    {
        if (col2D.gameObject.tag == "bigportal")
        {
            this.Teleport(col2D.gameObject);
        }
    }

}
