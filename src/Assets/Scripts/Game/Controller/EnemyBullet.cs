/*
 * Moves an enemy projectile horizontally at its own BulletSpeed and removes it after
 * DeathCounterConst seconds. Update replaces the base version, so shotgun movement, shooter-hit
 * timing, lifetime and damage decay are skipped. Solid contact hides the bullet at once and
 * destroys it 0.2 seconds later.
 */
using UnityEngine;

public class EnemyBullet : Bullet
{
    public float BulletSpeed;

    [HideInInspector]
    public Vector2 ShootDirection = Vector2.zero;

	// Use this for initialization
	void Start ()
    {
        
	}
	
	// Update is called once per frame
	public override void Update ()
    {
        NormalShoot();
        // The age check repeats on every frame after the limit until the object is gone.
        DeathCounter += Time.deltaTime;
        if(DeathCounter >= DeathCounterConst)
        {
            DestroyBulletInTime();
        }
	}

    protected override void NormalShoot()
    {
        if(Shoot)
        {
            float posX = transform.position.x;

            // Only x changes: facing 1 moves right and -1 moves left at BulletSpeed units per
            // second.
            posX += facing * BulletSpeed * Time.deltaTime;

            transform.position = new Vector2(posX, transform.position.y);
        }
    }

    private void OnTriggerEnter2D(Collider2D col2D)
    {
        // Reacts only to solid, non-trigger colliders that are not bullets, grenades or enemies,
        // so enemy shots pass through their own side.
        if(col2D.gameObject.tag != "bullet" && col2D.gameObject.tag != "grenade" && !col2D.isTrigger && col2D.gameObject.tag != "enemy" && col2D.gameObject.tag != "enemyMetal" && col2D.gameObject.tag != "emptybullet")
        {
            // Players and portals get no blast effect here, but the bullet is still hidden and
            // removed below.
            if(col2D.gameObject.tag != "Player" && col2D.gameObject.tag != "portal")
            {
                GetComponent<TrailRenderer>().enabled = false;
                BulletBlastOnWorld();
            }
            if(transform.childCount > 0)
            {
                transform.GetChild(0).gameObject.SetActive(false);
            }
            GetComponent<Collider2D>().enabled = false;
            GetComponent<SpriteRenderer>().enabled = false;
            GetComponent<Rigidbody2D>().isKinematic = true;
            // The short delay lets the blast start before the bullet object is destroyed.
            Invoke("DestroyBulletInTime", 0.2f);
        }
    }

    protected void BulletBlastOnPlayer()
    {
        BulletBlast = Instantiate(BulletBlastPlayerObj, transform.position, Quaternion.Euler(0.0f, -facing * 90.0f, 0.0f)) as GameObject;

        BulletBlast.GetComponent<ParticleSystem>().loop = false;
        BulletBlast.GetComponent<ParticleSystem>().Play();
    }

    protected virtual void DestroyBulletInTime()
    {
        DestroyBullet();
    }
}
