/*
 * Applies damage from touching objects to the parent VikingsController. Objects tagged
 * enemyfirecollider call EnemyHit unless the viking is dead. Objects on the grenade layer that can
 * hit directly cause BulletDamage and are then bashed.
 */
using UnityEngine;

public class VikingEnemyDamageCollider : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// The trigger flag decides which Stay callback Unity sends: triggers get OnTriggerStay,
		// and solid colliders get OnCollisionStay.
		GetComponent<Collider>().isTrigger = MatchSettingsManager.IsCampaign;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerStay(Collider coll) {
		if (coll.gameObject.tag == "enemyfirecollider") {
			VikingsController vc = GetComponentInParent<VikingsController>();
			if (vc.IsDead) {
				return;
			}
            Enemy enemy = coll.gameObject.GetComponentInParent<Enemy>();
			vc.EnemyHit(enemy);
		}
		if (coll.gameObject.layer == LayerMask.NameToLayer ("grenade")) {
			Grenade bullet = coll.gameObject.GetComponent<Grenade>();
			if (GetComponentInParent<VikingsController>() && bullet.CanDirectlyHitToViking) {
				GetComponentInParent<VikingsController> ().BulletDamage (bullet.DamageIndex);
				bullet.Bash ();
			}
		}
	}

	void OnCollisionStay(Collision coll) {
		if (coll.gameObject.layer == LayerMask.NameToLayer ("grenade")) {
			Grenade bullet = coll.gameObject.GetComponent<Grenade>();
			if (GetComponentInParent<VikingsController>() && bullet.CanDirectlyHitToViking) {
                // Grenades are bashed in every mode but deal damage only in campaign.
                if (MatchSettingsManager.IsCampaign) {
				    GetComponentInParent<VikingsController> ().BulletDamage (bullet.DamageIndex);
                }
                bullet.Bash ();
			}
		}
	}
}
