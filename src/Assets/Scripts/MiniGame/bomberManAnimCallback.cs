using UnityEngine;

public class bomberManAnimCallback : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void Shoot(){
		this.GetComponentInParent<BomberMan> ().ShootGrenade ();
	}
}
