/*
 * Handles crown animation events: it triggers the exit animation, plays two sounds at the current
 * volume, and asks the parent InGameHud to load the next level.
 */
using UnityEngine;

public class CampaignWinCrownAnimCallback : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	private void CrownNeedOut()
	{
		GetComponent<Animator>().SetTrigger("menuOut");
	}  
	
	private void LoadNextLevel()
	{
		GetComponentInParent<InGameHud>().LoadNextLevelAfterCampaignAnimationEnds();
	}

	private void PlayFightCrownOutSound()
	{
		// Needs a second AudioSource on this object; index 0 is the fight sound.
		GetComponents<AudioSource>()[1].volume = GlobalGameSoundManager.GetSoundVolume();
		GetComponents<AudioSource>()[1].Play();
	}
	
	private void PlayFightSound()
	{
		GetComponents<AudioSource>()[0].volume = GlobalGameSoundManager.GetSoundVolume();
		GetComponents<AudioSource>()[0].Play();
	}
}
