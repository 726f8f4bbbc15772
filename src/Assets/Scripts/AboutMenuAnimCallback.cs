/*
 * Relays animation events to the nearest AboutMenuCanvas or ChooseDifficultyCanvas above this
 * object, letting clips report completion and cue sounds.
 */
using UnityEngine;

public class AboutMenuAnimCallback : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void AboutMenuAnimationDone()
	{
		// Searching from the parent skips any AboutMenuCanvas on this object itself.
		transform.parent.gameObject.GetComponentInParent<AboutMenuCanvas>().AboutMenuAnimationDone();
	}
	
	public void PlayWhooshOutSound()
	{
		transform.parent.gameObject.GetComponentInParent<AboutMenuCanvas>().PlayWhooshOutSound();
	}
	
	public void PlayWhooshInSound()
	{
		transform.parent.gameObject.GetComponentInParent<AboutMenuCanvas>().PlayWhooshInSound();
	}
	
	public void ChooseDifficultyAnimationCallback(int actionId)
	{
		// This lookup includes this object itself.
		GetComponentInParent<ChooseDifficultyCanvas>().chooseDifficultyMenuAnimationDone(actionId);
	}
}
