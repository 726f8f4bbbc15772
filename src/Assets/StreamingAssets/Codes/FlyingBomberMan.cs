/*
 * Makes a bomber enemy that stays inactive until it touches Ground, then switches between idle and
 * attack based on distance to the Player-tagged object. While attacking it lobs a grenade every
 * ShootInterval seconds. Update finds the player lazily, Idle and Attack move the shared
 * CurrentEnemyState between the two states, and Shoot spawns and pushes each grenade. A bullet or
 * grenadeblast trigger kills it.
 */
using UnityEngine;

public class FlyingBomberMan : BomberMan {


	void Start () {
        CurrentEnemyState = EnemyState.idle; 
        // Shoot multiplies GrenadeShootForce.x by the x of this vector, so with 1 the grenade is
        // pushed toward +x at the full configured horizontal force.
        GrenadeShootForceIndexer =new Vector2( 1, 0);
	}
	
	// Update is called once per frame
	 void Update () {

        if (!PlayerGameOBj)
        {
            PlayerGameOBj = GameObject.FindGameObjectWithTag("Player");
        }

        // EnemyIsActive only becomes true in OnCollisionEnter2D with a Ground-tagged object, so
        // the enemy neither idles nor attacks before it lands.
        if (!EnemyIsActive)
        {
            return;
        }

        switch (CurrentEnemyState)
        {
            case EnemyState.idle:

                Idle();

                break;

            case EnemyState.attack:

                Attack();

                break;
        }
	}

    protected override void Idle()
    {
        if (!EnemyIsActive)
        {
            return;
        }

        // if Player is close enough to attack
        DistanceToCharacter = Vector2.Distance(PlayerGameOBj.transform.position, transform.position);

        if (DistanceToCharacter <= ActionDistance)
        {
            CurrentEnemyState = EnemyState.attack;

            // The counter is reset together with the immediate shot below, so the next grenade
            // comes a full ShootInterval after entering attack.
            ShootIntervalCounter = 0;

         
            Shoot();
        }
    }

    protected override void Attack()
    {
        if (!EnemyIsActive)
        {
            return;
        }

     

        DistanceToCharacter = Vector2.Distance(PlayerGameOBj.transform.position, transform.position);

        // Leaving range switches back to idle, but the timer below still runs on this frame, so
        // one more grenade can still fire.
        if (DistanceToCharacter > ActionDistance)
        {
            CurrentEnemyState = EnemyState.idle;
        }
        
        ShootIntervalCounter += Time.deltaTime;

        if (ShootIntervalCounter >= ShootInterval)
        {
            Shoot();

            ShootIntervalCounter = 0;
        }
    }

    private void Shoot()
    {
        // Instatitate bullet
        var GrenadePosition = new Vector3(transform.position.x, transform.position.y + (2 *GetComponent<Collider2D>().bounds.extents.y), transform.position.z);

        GameObject CurrentGrenade = Instantiate(GrenadeObject, GrenadePosition, Quaternion.Euler(0, 0, -90)) as GameObject;

        // Shoot force;
        var Force = new Vector2(GrenadeShootForceIndexer.x * GrenadeShootForce.x, GrenadeShootForce.y);

        //Add Force to bullet
        CurrentGrenade.GetComponent<Rigidbody2D>().AddForce(Force);
    }

    void OnCollisionEnter2D(Collision2D col2D)
    {
        if (col2D.gameObject.tag == "Ground")
        {
            EnemyIsActive = true;
        }
    }

    void OnTriggerEnter2D(Collider2D col2D)
    {
        if (col2D.gameObject.tag == "bullet" || col2D.gameObject.tag == "grenadeblast")
        {
            Death();
        }
    }
}
