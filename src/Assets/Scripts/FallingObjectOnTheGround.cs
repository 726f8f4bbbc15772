using UnityEngine;

public class FallingObjectOnTheGround : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    void OnTriggerEnter2D(Collider2D col2D)
    {
        if (col2D.gameObject.tag == "Ground")
        {
            transform.parent.gameObject.GetComponent<RIpObject>().FallToTheGround();
        }
    }
}
