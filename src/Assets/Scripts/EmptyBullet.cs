/*
 * Spins a short-lived object at a random fixed rate that is reapplied every frame, and destroys
 * the object once about one second of frame time has passed.
 */
using UnityEngine;

public class EmptyBullet : MonoBehaviour {

    private float DeathCounterConst = 1f;
    private float angularStartVelocity;
    private float DeathCounter;
	void Start () {
        angularStartVelocity = Random.Range(-400, 400f);
	}
	
	void Update () {
        GetComponent<Rigidbody2D>().angularVelocity = angularStartVelocity;
        DeathCounter += Time.deltaTime;
        if (DeathCounter >= DeathCounterConst)
        {
            Destroy(gameObject);
        }
	}

    private void DeleteTimer()
    {
        Destroy(gameObject);
    }
}
