/*
 * Tells the parent VikingsController whether this trigger collider is overlapping an object tagged
 * "Ground".
 */
using UnityEngine;

public class MAleeCheckWall : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    private void OnTriggerEnter2D(Collider2D col2D)
    {
        if (col2D.gameObject.tag == "Ground")
        {
            // The flag is set on entering and cleared on leaving any Ground collider, so
            // overlapping two Ground colliders clears it when either one exits.
            transform.gameObject.GetComponentInParent<VikingsController>().MaleeIsInWall = true;
        }

    }
    private void OnTriggerExit2D(Collider2D col2D)
    {

        if(col2D.gameObject.tag == "Ground")
        {
            transform.gameObject.GetComponentInParent<VikingsController>().MaleeIsInWall = false;
        }
    }
}
