using UnityEngine;

public class BumperBossChildMove : MonoBehaviour {

    // Use this for initialization
    void Start ()
    {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void InfiniteMove()
    {
        this.GetComponent<Rigidbody>().AddForce(new Vector3(10f, 10f, 0), ForceMode.Acceleration);
    }
}
