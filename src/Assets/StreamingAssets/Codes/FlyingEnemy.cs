/*
 * Builds a flying enemy that moves straight toward the nearest character each frame, turning its
 * head sprite to match. Its speed is randomized once at Start. Non-boss instances stop colliding
 * with the Ground layer, and bullet or malee triggers apply damage through the base Enemy methods.
 */
using UnityEngine;

public class FlyingEnemy : Enemy {

    public GameObject HeadSpriteRenderer;

	// Use this for initialization
	void Start () {

        Init();

        Activated = true;

        float Indexer = 0.7f;

        // The speed is drawn within 0.7 of the configured value: a MoveSpeed of 3 becomes
        // something from 2.3 to 3.7.
        MoveSpeed = Random.Range(MoveSpeed - Indexer, MoveSpeed + Indexer);
	}

    protected override void Init()
    {
        base.Init();

        if (!Boss)
        {
            // IgnoreLayerCollision works on layers, so it also affects every other object sharing
            // this enemy's layer, not just this instance.
            Physics2D.IgnoreLayerCollision(gameObject.layer, LayerMask.NameToLayer("Ground"), true);
        }
    }
	
	// Update is called once per frame
	void Update () {

        Move();
	}

    protected override void Move()
    {
        if (Activated)
        {
            var NearestCharacter = GetNearestCharacter();


            if (NearestCharacter != null)
            {
                //head  pointing direction
                if ((transform.position.x - NearestCharacter.transform.position.x) > 0)
                {
                    HeadSpriteRenderer.GetComponent<SpriteRenderer>().flipX = false;
                }
                else
                {
                    HeadSpriteRenderer.GetComponent<SpriteRenderer>().flipX = true;
                }

                // MoveTowards never overshoots, so the enemy settles exactly on the character's
                // position instead of jittering past it.
                transform.position = Vector2.MoveTowards(transform.position, NearestCharacter.transform.position, Time.deltaTime * MoveSpeed);
            }
        }
    }

    void OnTriggerEnter2D(Collider2D col2D)
    {
        // Only the bullet and malee tags lead to damage here: bullets go through BulletDamage and
        // melee weapons through MeleeDamage.
        if (col2D.gameObject.tag == "bullet" || col2D.gameObject.tag == "grenadeblast" || col2D.gameObject.tag == "fallspike" || col2D.gameObject.tag == "malee")
        {
            if (col2D.gameObject.tag == "bullet" || col2D.gameObject.tag == "grenadeblast" || col2D.gameObject.tag == "malee")
            {
                if (col2D.gameObject.tag == "bullet")
                {
                    BulletDamage(col2D.GetComponent<Bullet>());
                }

                if (col2D.gameObject.tag == "malee")
                {
                    MeleeDamage(col2D.gameObject.GetComponent<MaleeWeapon>());
                }
            }
        }
    }
}
