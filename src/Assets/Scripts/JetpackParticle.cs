using UnityEngine;

public class JetpackParticle : MonoBehaviour {
    public string SortingName;
    public int SortingOrder;
	// Use this for initialization
	void Start () {
        GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = SortingName;
        GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = SortingOrder;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
