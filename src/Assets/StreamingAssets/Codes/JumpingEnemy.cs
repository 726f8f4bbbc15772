/*
 * Makes an enemy that hops in a fixed horizontal direction. While airborne, Move drives its
 * horizontal velocity. OnCollisionEnter2D detects a landing on top of another collider, stops the
 * enemy, plays an idle animation and uses Invoke to call JumpAfterGround 0.5 seconds later.
 * JumpAfterGround launches it upward and clears IsOnTheGround, so the cycle repeats. Bullets and
 * melee weapons damage it, fallspike collisions kill it, and an active enemy is teleported by a
 * bigportal.
 */
using UnityEngine;

public class JumpingEnemy : Enemy
{
    protected GameObject CurrentGroundObject;

    protected GameObject[] Characters;

    protected bool IsOnTheGround;

    private Animator animator;

    public AudioClip[] jumpingEnemyLandSounds;

	// Use this for initialization
	void Start ()
    {
        Init();
	}

    protected override void Init()
    {
        base.Init();

        // The direction comes from the spawn side: a negative x moves toward -x, while zero or a
        // positive x moves toward +x.
        if (transform.position.x < 0)
        {
            MoveDirection = new Vector2(-1, 0);
        }
        else
        {
            MoveDirection = new Vector2(1, 0);

        }

        animator = GetComponentInChildren<Animator>();

        // Collisions within this object's own layer are turned off, so enemies on that layer pass
        // through each other.
        Physics2D.IgnoreLayerCollision(gameObject.layer, gameObject.layer, true);
    }

    protected override void PlayWalkSound()
    {
        // The integer range 0 to 2 gives a one in three chance; when an audio source exists,
        // jumpingEnemyLandSounds must hold at least one clip to pick from.
        if (Random.Range(0 ,3)==0)
        {
            BallanceSounds();

            if (audioSources.Length > 0)
            {

                audioSources[0].clip = jumpingEnemyLandSounds[Random.Range(0, jumpingEnemyLandSounds.Length)];

                audioSources[0].Play();
            }
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        Move();

        CheckOutOfBound();

        RestrictVelocity();
	}

    protected override void Move()
    {
        if (Activated)
        {
            // Velocity is set only while airborne, so after landing the enemy stays still until
            // the delayed jump.
            if (!IsOnTheGround)
            {
                GetComponent<Rigidbody2D>().velocity = new Vector2(MoveSpeed * MoveDirection.x, GetComponent<Rigidbody2D>().velocity.y);

                // The last child is mirrored through its x scale, -1 while moving toward +x and 1
                // otherwise.
                transform.GetChild(transform.childCount-1).localScale = new Vector2(GetComponent<Rigidbody2D>().velocity.x > 0 ? -1 : 1, 1);
            }
        }
    }

    protected virtual void JumpAfterGround()
    {
        // The landing code zeroed the velocity, so the x part of this force is normally 0 and the
        // push is upward by JumpForce.
        GetComponent<Rigidbody2D>().AddForce(new Vector2(GetComponent<Rigidbody2D>().velocity.x,JumpForce));

        IsOnTheGround = false;

        animator.SetTrigger("jump");
    }

    void OnCollisionEnter2D(Collision2D col2D)
    {
        if (col2D.gameObject.tag == "Ground" || col2D.gameObject.tag == "enemy" || col2D.gameObject.tag == "Ground2" || col2D.gameObject.tag == "Player")
        {
            if (!IsOnTheGround)
            {
                var Indexer = 0.6f;

                // TopObject holds this collider's bottom edge, and BottomObject holds the other
                // collider's top edge.
                var TopObject = GetComponent<Collider2D>().bounds.center.y - GetComponent<Collider2D>().bounds.extents.y;

                var BottomObject = col2D.collider.bounds.center.y + col2D.collider.bounds.extents.y;

                var Value = Mathf.Abs(TopObject - BottomObject);

                // A gap above 0 and below 0.6 counts as landing: a bottom edge at 2.05 on a top
                // edge at 2.0 gives 0.05. An exact 0 or a side hit with a larger gap is ignored.
                if (Value>0 && Value < Indexer)
                {
                    Activated = true;

                    GetComponent<Rigidbody2D>().velocity = Vector2.zero;

                    IsOnTheGround = true;

                    CurrentGroundObject = col2D.gameObject;

                    animator.SetTrigger("idle");

                    // Invoke finds the method by its string name, so renaming JumpAfterGround
                    // would silently stop the jumping.
                    Invoke("JumpAfterGround", 0.5f);

                    PlayWalkSound();
                }
            }
        }

        if (col2D.gameObject.tag == "fallspike")
        {
            Death();
        }
    }

    void OnTriggerEnter2D(Collider2D col2D)
    {
        if (col2D.gameObject.tag == "bullet"  || col2D.gameObject.tag == "grenadeblast")
        {
            if (col2D.gameObject.tag == "bullet")
            {
                BulletDamage(col2D.GetComponent<Bullet>());
            }
        }
        else if (col2D.gameObject.tag == "bigportal" && Activated)
        {
            BigTeleport(col2D.gameObject);
        }

        if (col2D.gameObject.tag == "malee")
        {
            MeleeDamage(col2D.gameObject.GetComponent<MaleeWeapon>());
        }
    }

    /// <summary>
    /// This override is empty, so changes to the speed percentage leave this enemy's MoveSpeed as
    /// it is.
    /// </summary>
    public override void RefreshMovespeedWithnewPercentage(float newSpeedPercentage)
    {
    }
}
