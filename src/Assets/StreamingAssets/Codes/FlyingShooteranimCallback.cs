/*
 * Forwards the animation event Shoot to the parent FlyingShooter's Shoot.
 */
using UnityEngine;

public class FlyingShooteranimCallback : MonoBehaviour {


	void Start () {
	
	}
	
	void Update () {
	
	}

    void Shoot()
    {
        GetComponentInParent<FlyingShooter>().Shoot();
    }
}
