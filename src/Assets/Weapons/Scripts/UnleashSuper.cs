/*
 * Grows the object's scale each frame and destroys it once the x scale reaches
 * SuperUnleashMaxRadius. Trigger contacts with objects named "Item" are only logged.
 */
using UnityEngine;

public class UnleashSuper : MonoBehaviour {

	public float SuperUnleashSpeed;
	public float SuperUnleashMaxRadius;
	private bool SuperUnleashed;
	[HideInInspector]
	public GameObject CharacterObject;
	private float PrevSuperPowerColliderSize;
	// Use this for initialization
	void Start () {
		SuperUnleashed = true;
	}
	
	// Update is called once per frame
	void Update () {
		if (SuperUnleashed) {
			// Lerp with Time.deltaTime closes that fraction of the remaining gap each frame.
			// Aiming at twice the radius lets the scale actually cross the threshold below rather
			// than creep toward it.
			transform.localScale = new Vector2(Mathf.Lerp(transform.localScale.x, 2 * SuperUnleashMaxRadius, Time.deltaTime), Mathf.Lerp(transform.localScale.y, 2 * SuperUnleashMaxRadius, Time.deltaTime));
			if (transform.localScale.x >= SuperUnleashMaxRadius) {
				SuperUnleashed = false;
				Destroy(gameObject);
			}
		}
	}

	void OnTriggerEnter2D(Collider2D col2D) {
		if (col2D.gameObject.name == "Item") {
			print (col2D.gameObject.name);
		}
	}
}
