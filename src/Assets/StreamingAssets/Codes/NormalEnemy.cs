/*
 * Drives a ground enemy that walks horizontally toward x = 0 once it first lands, and takes bullet
 * and melee damage. Init picks the direction and turns physics on, while Update moves the enemy
 * and clamps its velocity each frame. GetHit sends a lethal hit either to Death or, for exploding
 * enemies, to Blast. Blast spawns a one-shot explosion, damages nearby players and enemies, and
 * chains other exploding enemies on staggered timers.
 */
using UnityEngine;

public class NormalEnemy : Enemy
{
      public GameObject ExplodeParticle;

      GameObject ExplosionBlast;

      public bool hasLandSound;

      	// Use this for initialization
	 void Start ()
	 {
         Init();
	 }

     public override void Update()
	{
        Move();

        RestrictVelocity();
	}

    protected override void Init()
    {
        base.Init();

        // Turns off collisions between all objects on this layer, a global Physics2D setting, so
        // enemies sharing the layer pass through each other.
        Physics2D.IgnoreLayerCollision(gameObject.layer, gameObject.layer, true);

        // Heads toward the origin: x = -3 walks right, x = 4 walks left, and x = 0 counts as the
        // left side.
        if (transform.position.x<=0)
        {
            MoveDirection = new Vector2(1, 0);
        }
        else if(transform.position.x>0)
        {
            MoveDirection = new Vector2(-1, 0);
        }

        GetComponent<Rigidbody2D>().isKinematic = false;

    }

    protected virtual void PlayLandSound()
    {
        BallanceSounds();

        // The land sound is the third AudioSource, so at least three are required.
        if (audioSources.Length > 2)
        {
            audioSources[2].Play();
        }
    }

    protected override void Move()
    {
        if (Activated)
        {
            // Only the horizontal velocity is set, so gravity keeps acting on y.
            GetComponent<Rigidbody2D>().velocity = new Vector2(MoveSpeed * MoveDirection.x, GetComponent<Rigidbody2D>().velocity.y);

            // The last child is the visual that flips: moving right mirrors it with scale x = -1.
            transform.GetChild(transform.childCount - 1).localScale = new Vector2(GetComponent<Rigidbody2D>().velocity.x > 0 ? -1 : 1, 1);

            if (Exploding)
            {
                var Delta = 0.628f;
                // While exploding, the last two children shift 0.628 units right when the visual
                // is mirrored and back to 0 otherwise; both take the last child's y.
                if (transform.GetChild(transform.childCount - 1).localScale.x < 0)
                {
                    transform.GetChild(transform.childCount - 1).localPosition = new Vector2(Delta, transform.GetChild(transform.childCount - 1).localPosition.y);

                    transform.GetChild(transform.childCount - 2).localPosition = new Vector2(Delta, transform.GetChild(transform.childCount - 1).localPosition.y);
                }
                else
                {
                    transform.GetChild(transform.childCount - 2).localPosition = new Vector2(0, transform.GetChild(transform.childCount - 1).localPosition.y);

                    transform.GetChild(transform.childCount - 1).localPosition = new Vector2(0, transform.GetChild(transform.childCount - 1).localPosition.y);
                }
            }
        } 
    }

    public override void Blast()
    {
        // Effects and area damage run before Death removes this enemy.
        BlastActionParticle();

        CheckPlayersInBash();

        Death();
    }

    void BlastActionParticle()
    {
        ExplosionBlast = Instantiate(ExplodeParticle,transform.position,Quaternion.identity) as GameObject;

        // Looping is turned off so the explosion plays once.
        ExplosionBlast.GetComponent<ParticleSystem>().loop = false;

        ExplosionBlast.GetComponent<ParticleSystem>().Play();

        SpriteRenderer[] rendererArray = GetComponentsInChildren<SpriteRenderer>();

        foreach(SpriteRenderer renderer in rendererArray)
        {
            renderer.enabled = false;
        }

        GetComponentInChildren<ParticleSystem>().Stop();

        //callShake
        Camera.main.GetComponent<ScreenShake>().ShakeEnabled = true;
    }

    void CheckPlayersInBash()
    {
        GameObject[] CharactersArray = GameObject.FindGameObjectsWithTag("Player");

        // The blast radius is 3.5 units, measured in 2D from this enemy.
        var indexer = 3.5f;

        foreach (GameObject character in CharactersArray)
        {
            var newVec2 = new Vector2(character.transform.position.x, character.transform.position.y);

            var ExpVec2 = (Vector2)transform.position;

            if (Vector2.Distance(newVec2, ExpVec2) < indexer)
            {
                character.GetComponent<VikingsController>().GrenadeBlast(Globals.BlastDamage);
            }
        }

        GameObject[] EnemyArray = GameObject.FindGameObjectsWithTag("enemy");

        var expCounterIndexer = Globals.BlastTimeInterval;

        // Enemies already flagged IsInBlast are skipped, so one chain of blasts does not process
        // the same enemy twice.
        foreach (GameObject enemy in EnemyArray)
        {
            if (enemy.GetComponent<Enemy>())
            {
                if (enemy.GetComponent<Enemy>().IsInBlast == false)
                {
                    var newVec2 = new Vector2(enemy.transform.position.x, enemy.transform.position.y);

                    var ExpVec2 = (Vector2)transform.position;

                    if (Vector2.Distance(newVec2, ExpVec2) < indexer)
                    {
                        IsInBlast = true;

                        enemy.GetComponent<Enemy>().IsInBlast = true;

                        // Non-exploding neighbours take BlastDamage now and inherit this enemy's
                        // shooter and weapon, so the kill is credited to the same source;
                        // exploding neighbours inherit these only when a shooter is set.
                        if (enemy.GetComponent<Enemy>().Exploding == false)
                        {
                            // RegisterDamageCounting Obj
                            enemy.GetComponent<Enemy>().lastShooterViking = lastShooterViking;

                            enemy.GetComponent<Enemy>().lastWaponId = lastWaponId;

                            enemy.GetComponent<Enemy>().lastWaponType = lastWaponType;

                            //Immediate Damage
                            enemy.GetComponent<Enemy>().BulletDamage(Globals.BlastDamage);
                        }
                        else
                        {
                            if (lastShooterViking)
                            {
                                enemy.GetComponent<Enemy>().lastShooterViking = lastShooterViking;

                                enemy.GetComponent<Enemy>().lastWaponId = lastWaponId;

                                enemy.GetComponent<Enemy>().lastWaponType = lastWaponType;
                            }
                        }

                        // Each exploding neighbour gets a later timer: with an interval of 0.2,
                        // the first gets 0.2, the second 0.4 and the third 0.6, so chained blasts
                        // go off one after another.
                        if (enemy.GetComponent<Enemy>().Exploding == true)
                        {
                            enemy.GetComponent<Enemy>().CurrentBlastTime = expCounterIndexer;

                            enemy.GetComponent<Enemy>().ReadyToBlast();

                            expCounterIndexer += Globals.BlastTimeInterval;
                        }
                    }
                }
            }
            else if (enemy.GetComponent<EnemyRocket>())
            {
                IsInBlast = true;

                var newVec2 = new Vector2(enemy.transform.position.x, enemy.transform.position.y);

                var ExpVec2 = (Vector2)transform.position;

                // Rockets within the radius take FlameDamage instead.
                if (Vector2.Distance(newVec2, ExpVec2) < indexer)
                {
                    enemy.GetComponent<EnemyRocket>().FlameDamage();
                }
            }
        }
    }

    void OnCollisionEnter2D(Collision2D col2D)
    {
        if (col2D.gameObject.tag == "Ground" || col2D.gameObject.tag == "Ground2")
        {
            // The first Ground or Ground2 contact starts movement.
            if (!Activated)
            {
                Activated = true;
            }

            if (hasLandSound)
            {
                const float Indexer = 0.6f;

                // TopObject holds the lower edge of this collider and BottomObject the upper edge
                // of the ground collider; the land sound plays only when their gap is above 0 and
                // below 0.6.
                var TopObject = GetComponent<Collider2D>().bounds.center.y - GetComponent<Collider2D>().bounds.extents.y;

                var BottomObject = col2D.collider.bounds.center.y + col2D.collider.bounds.extents.y;

                var Value = Mathf.Abs(TopObject - BottomObject);

                if (Value > 0 && Value < Indexer)
                {
                    PlayLandSound();
                }
            }
        }

        if (col2D.gameObject.tag == "fallspike")
        {
            // Fall spikes kill outright, without the blast path.
            Death();
        }
    }

    void OnTriggerEnter2D(Collider2D col2D)
    {
        // Big portals only act once the enemy has landed.
        if (col2D.gameObject.tag == "bigportal" && Activated)
        {
            BigTeleport(col2D.gameObject);
        }

        if (col2D.gameObject.tag == "bullet" || col2D.gameObject.tag == "grenadeblast")
        {
            // A grenadeblast passes the outer test, but nothing inside handles it.
            if (col2D.gameObject.tag == "bullet")
            {
                BulletDamage(col2D.GetComponent<Bullet>());
            }
        }

        if (col2D.gameObject.tag == "malee")
        {
            MeleeDamage(col2D.gameObject.GetComponent<MaleeWeapon>());
        }
    }

    protected override void GetHit(float damage)
    {
        SetDmgColorCharacterToSprites();

        Life -= damage;

        if (Life <= 0)
        {
            // Exploding enemies blast on death instead of calling Death directly.
            if (Exploding)
            {
                Blast();
            }
            else
            {
                Death();
            }
        }
        else if (LifeBarOn && !float.IsNaN(StartLife) && StartLife != 0f)
        {
            // The NaN and zero checks keep this division valid; a life of 30 out of 120 scales the
            // bar to 0.25 in x.
            var Redusce = Life;

            Redusce /= StartLife;

            LifeBarOn.transform.localScale = new Vector3(Redusce, LifeBarOn.transform.localScale.y);
        }
    }
}
