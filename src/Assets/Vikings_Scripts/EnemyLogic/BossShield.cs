/*
 * Spawns and plays a hit particle at a bullet's position whenever the bullet enters the shield's
 * trigger; the bullet itself is left untouched.
 */
using UnityEngine;

public class BossShield : MonoBehaviour {
    public GameObject HitParticleObjectPrefab;

    // Use this for initialization
    void Start () {

	}
	
	// Update is called once per frame
	void Update () {

	}

    void OnTriggerEnter2D(Collider2D coll2D)
    {
        if(coll2D.gameObject.tag == "bullet")
        {
            GameObject hitParticleGameObject =  Instantiate(HitParticleObjectPrefab, coll2D.gameObject.transform.position, Quaternion.identity) as GameObject;
            hitParticleGameObject.GetComponent<ParticleSystem>().Play();
        }
    }
}
