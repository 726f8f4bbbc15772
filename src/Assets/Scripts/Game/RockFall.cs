/*
 * Repeatedly drops its first child rock: after FallTimer seconds the rock's Rigidbody2D turns
 * dynamic, and once it leaves the view it returns here and waits again.
 */
using UnityEngine;

public class RockFall : MonoBehaviour {

	private GameObject FallingObject;

	public float FallTimer;

	private void Start() {
		FallingObject = transform.GetChild(0).gameObject;
		FallingObject.GetComponent<Rock>().ParentObject = gameObject;
		Invoke("Fall",FallTimer);
	}

	void Fall() {
		FallingObject.GetComponent<Rigidbody2D>().isKinematic = false;
	}

	private void Update() {
		// Camera y minus orthographicSize is the bottom edge of the view.
		if(FallingObject.transform.position.y < Camera.main.transform.position.y - Camera.main.orthographicSize) {
			FallingObject.GetComponent<Rigidbody2D>().isKinematic = true;
			FallingObject.transform.parent = transform;
			FallingObject.transform.localPosition = Vector3.zero;
			Invoke("Fall" , FallTimer);
		}
	}
}
