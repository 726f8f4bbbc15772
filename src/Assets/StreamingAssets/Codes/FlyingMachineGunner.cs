/*
 * Makes a FlyingShooter variant that patrols the same way but fires one aimed bullet at the
 * nearest character instead of the four-way burst. The timer in EnemyAction only fires the "shoot"
 * animation trigger. The animation's callback then reaches Shoot, which runs this Attack override.
 * Patroling adds head-sprite flipping based on the side of the current patrol point.
 */
using UnityEngine;

public class FlyingMachineGunner : FlyingShooter
{
	void Start ()
	{
        Init();
	}
	
	public override void Update ()
	{  
		EnemyAction();
	}
    protected override void EnemyAction ()
	{
        ShootIntervalCounter += Time.deltaTime;

        if (ShootIntervalCounter >= ShootInterval)
        {
            GetComponentInChildren<Animator>().SetTrigger("shoot");
            ShootIntervalCounter = 0;
        }

		Patroling();
	}

    protected override void Attack()
    {
        // CharactersArray is filled once in FlyingShooter.Init, so it is null until Init has run.
        if (CharactersArray == null)
        {
            return;
        }

        if (CharactersArray.Length > 0)
        {
            // Get nearest Character

            GameObject nearestCharacter = GetNearestCharacter();

            if (nearestCharacter != null)
            {
                // SoundPlay
                PlayShootSound();

                // Shoot force
                Vector2 Force = nearestCharacter.transform.position - transform.position;

                var distance = Force.magnitude;

                // Dividing by the length gives a unit direction, so bullet speed depends only on
                // ShootForce: an offset of (3, 4) has length 5 and gives a direction of (0.6,
                // 0.8).
                Vector2 Direction = Force / distance;

                var Bullet = Instantiate(ShootBullet, new Vector3(transform.position.x, transform.position.y,transform.position.z), Quaternion.identity) as GameObject;

                // The bullet spawns at this enemy's center, so collisions between the two are
                // turned off to keep it from hitting its shooter.
                Physics2D.IgnoreCollision(Bullet.GetComponent<Collider2D>(), GetComponent<Collider2D>());

                // aiming

                Vector3 relative = nearestCharacter.transform.position - transform.position;

                // The offset is expressed in the character's local axes before the angle is taken;
                // the sprite is then turned by that angle plus 180 degrees.
                relative = nearestCharacter.transform.InverseTransformDirection(relative);

                var theta = Mathf.Atan2(relative.y, relative.x) * Mathf.Rad2Deg;

                Bullet.transform.localRotation = Quaternion.Euler(0,0,theta+180);

                Bullet.GetComponent<Rigidbody2D>().AddForce(new Vector2(Direction.x * ShootForce, Direction.y * ShootForce));
            }
        }
    }

    protected override void Patroling()
    {
        base.Patroling();

        if (HeadSpriteRenderer)
        {
            // flipX is set while the patrol target lies to the left, that is, when the current x
            // is greater than NextPoint.x.
            if ((transform.position.x - NextPoint.x) > 0)
            {
                HeadSpriteRenderer.GetComponent<SpriteRenderer>().flipX = true;
            }
            else
            {
                HeadSpriteRenderer.GetComponent<SpriteRenderer>().flipX = false;
            }
        }
    }
}
