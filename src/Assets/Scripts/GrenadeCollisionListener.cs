/*
 * When a grenade-layer object hits this child's collider, damages the parent Enemy or EnemyRocket
 * unless that grenade's ShooterViking is the parent, then makes the grenade Bash.
 */
using UnityEngine;

public class GrenadeCollisionListener : MonoBehaviour {

	// Use this for initialization
	void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	}

    void OnCollisionEnter(Collision coll)
    {
        if (coll.gameObject.layer == LayerMask.NameToLayer("grenade"))
        {
            Grenade otherGrenade = coll.gameObject.GetComponent<Grenade>();

            bool isDragon = false;

            // A grenade whose ShooterViking is this object's parent is ignored entirely, neither
            // dealing damage nor bashing.
            if (otherGrenade.ShooterViking != transform.parent.gameObject)
            {
                if (GetComponentInParent<Enemy>())
                {
                    GetComponentInParent<Enemy>().BulletDamage(otherGrenade);
                }
                else if (GetComponentInParent<EnemyRocket>())
                {
                    GetComponentInParent<EnemyRocket>().FlameDamage();
                }

                if (GetComponentInParent<Enemy>())
                {
                    Enemy enemyClass = GetComponentInParent<Enemy>();
                    if (enemyClass.Boss)
                    {
                        isDragon = true;
                    }
                }
                // Only a parent Enemy marked Boss sets this to true; an EnemyRocket or any other
                // parent sets it to false.
                otherGrenade.DontCheckBlastRadius = isDragon;
                otherGrenade.Bash();
            }
        }
    }
}
