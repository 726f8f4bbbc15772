/*
 * Passes trigger contacts to the parent VikingsController: objects tagged bullet become bullet
 * hits and objects tagged malee become melee hits.
 */
using UnityEngine;

public class BulletHitCollider : MonoBehaviour {

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    private void OnTriggerEnter2D(Collider2D coll2D)
    {
        if(coll2D.gameObject.tag == "bullet")
        {
            // In campaign matches, grenade-launcher bullets return early and never reach
            // BulletHit.
            if (MatchSettingsManager.IsCampaign && coll2D.gameObject.GetComponent<Bullet>().GrenadeLauncher == true)
                return;
            
            GetComponentInParent<VikingsController>().BulletHit(coll2D.gameObject);
        }
        else if(coll2D.gameObject.tag == "malee")
        {
            GetComponentInParent<VikingsController>().MeleeHit(coll2D.gameObject);
        }
    }
}
