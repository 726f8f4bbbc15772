/*
 * Launches a comet animation every five seconds, after a one-second delay, at a random horizontal
 * position.
 */
using UnityEngine;

public class CometController : MonoBehaviour {
	
	private Animator cometAnimator;
	public Vector2 RandomXRange;
	
	// Use this for initialization
	void Start () 
	{		
		cometAnimator = transform.GetChild(0).gameObject.GetComponent<Animator>();
		InvokeRepeating("RunComet",1f,5f);
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	private void RunComet()
	{
		// With floats, Random.Range includes both ends; x is the lower bound and y the upper.
		float XPos = Random.Range(RandomXRange.x,RandomXRange.y);
		transform.localPosition = new Vector3(XPos,transform.localPosition.y,transform.localPosition.z);
		cometAnimator.SetTrigger("runcomet");	
	}
}
