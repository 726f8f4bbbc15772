using UnityEngine;

public class DragonSpawnProperties : MonoBehaviour {
    public Transform DragonMoveEndPosition;
    public float DragonRotationAngle;

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
