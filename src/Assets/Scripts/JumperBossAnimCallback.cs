using UnityEngine;

public class JumperBossAnimCallback : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    private void JumpUp()
    {
        GetComponentInParent<JumperBoss>().JumpAnimallback();
    }
}
