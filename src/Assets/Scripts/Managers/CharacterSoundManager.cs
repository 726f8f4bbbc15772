/*
 * Routes character sound requests to one GameObject per effect, and can pause and resume all child
 * audio. Each Play method fetches the SfxManager on its assigned GameObject and passes the flag
 * through, so every field must be set in the Inspector. Pausing and resuming share pauseStates,
 * which records which sources this script itself paused.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterSoundManager : MonoBehaviour {
	public GameObject JumpUpSfxGameObject;
	public GameObject JumpDownSfxGameObject;
	public GameObject DeathSfxGameObject;
	public GameObject MaleeAttackSfxGameObject;
	public GameObject RoundWinSfxGameObject;
	public GameObject JetPackSfxGameObject;
	public GameObject GetHitSfxGameObject;
	public GameObject GetHitOnArmorSfxGameObject;
	public GameObject BigTeleportSfxGameObject;
	public GameObject BlastSfxGameObject;
	/// <summary>
	/// Maps each child AudioSource to whether PauseCharacterSounds paused it, so resuming replays
	/// only those and leaves sounds that were already stopped silent.
	/// </summary>
	private Dictionary<AudioSource, bool> pauseStates = new Dictionary<AudioSource, bool>();

	// Use this for initialization
	void Start () {
		AudioSource[] audioSources = GetComponentsInChildren<AudioSource>();

		foreach (AudioSource audiosource in audioSources) {
			// Seeds every child source present at start as not paused, so a resume before any
			// pause finds an entry and does nothing.
			pauseStates[audiosource] = false;
		}
	}

	public void PauseCharacterSounds(bool pauseFlag){
		AudioSource[] audioSources = GetComponentsInChildren<AudioSource>();

		foreach (AudioSource audiosource in audioSources) {
			if (pauseFlag) {
				// Only sources that are playing when the pause happens get marked; for example, if
				// three sources exist and one is playing, only that one is replayed on resume.
				if (audiosource.isPlaying) {
					audiosource.Pause();
					pauseStates[audiosource] = true;
				}
			} else {
				if (pauseStates[audiosource]) {
					audiosource.Play();
					pauseStates[audiosource] = false;
				}
			}
		}


	}
	
	// Update is called once per frame
	void Update () {
	}

	public void PlayJumpUpSound(bool playFlag){
		JumpUpSfxGameObject.GetComponent<SfxManager>().PlaySfx(playFlag);
	}

	public void PlayJumpDown(bool playFlag){
		JumpDownSfxGameObject.GetComponent<SfxManager>().PlaySfx(playFlag);
	}

	public void PlayDeathSound(bool playFlag){
		DeathSfxGameObject.GetComponent<SfxManager>().PlaySfx(playFlag);
	}

	public void PlayMaleeAttackSound(bool playFlag){
		MaleeAttackSfxGameObject.GetComponent<SfxManager>().PlaySfx(playFlag);
	}
	
	public void PlayRoundWinSound(bool playFlag){
		RoundWinSfxGameObject.GetComponent<SfxManager>().PlaySfx(playFlag);
	}
	
	public void PlayJetpackSound(bool playFlag){
		JetPackSfxGameObject.GetComponent<SfxManager>().PlaySfx(playFlag);
	}
	
	/// <summary>
	/// Stops the jetpack effect at once through SfxManager.InterruptCurrentSound instead of a
	/// PlaySfx call.
	/// </summary>
	public void InterruptJetpackSound(){
		JetPackSfxGameObject.GetComponent<SfxManager>().InterruptCurrentSound();
	}
	
	public void PlayGetHitSound(bool playFlag){
		GetHitSfxGameObject.GetComponent<SfxManager>().PlaySfx(playFlag);
	}
	
	public void PlayGetHitOnArmorSound(bool playFlag){
		GetHitOnArmorSfxGameObject.GetComponent<SfxManager>().PlaySfx(playFlag);
	}
	
	public void PlayBigTeleportSound(bool playFlag){
		BigTeleportSfxGameObject.GetComponent<SfxManager>().PlaySfx(playFlag);
	}
	
	public void PlayBlastSound(bool playFlag){
		BlastSfxGameObject.GetComponent<SfxManager>().PlaySfx(playFlag);
	}
}
