/*
 * Plays sound effects through the object's AudioSource components, either as random one-shots or
 * as a start, loop and end sequence. Start caches the sources, scales them to the global volume
 * and builds the random pool. PlaySfx then dispatches to the loop methods or to a one-shot on the
 * first source. Looping keeps rescheduling SoundPlayingLoop by clip length through Invoke, so
 * stopping must cancel that pending call. Source 0 carries start clips and one-shots; source 1
 * carries loop and end clips.
 */
using UnityEngine;
using System.Collections.Generic;

public class SfxManager : SfxRandomer {

	public bool SfxHasLoop;
	public AudioClip[] SoundsArray;
	public AudioClip[] LoopSoundStartSoundsArray;
	private List<AudioClip> SoundsArrayList;
	protected AudioSource[] audioSources;

	public Vector2 SoundVolumeLimit;

	// Use this for initialization
	protected virtual void Start () {

		// Must run before CorrectSoundVolume, which iterates this array.
		audioSources = GetComponents<AudioSource>();
		CorrectSoundVolume (GlobalGameSoundManager.GetSoundVolume());
		InitFirstStateOfSounds();
	}

	public void CorrectSoundVolume (float newVolume){
		// Maps a 0–1 volume linearly into the limit range; with limits (0.2, 0.8) and 0.5 this
		// gives 0.2 + 0.6 × 0.5 = 0.5.
		float volumeToBeSet = SoundVolumeLimit.x + (SoundVolumeLimit.y - SoundVolumeLimit.x)*newVolume;

		foreach (AudioSource audiosource in audioSources) {
			audiosource.volume = volumeToBeSet;	
		}
	}

	protected float GetCorrectedSoundVolume(float newVolume, Vector2 volumeLimit){
		return volumeLimit.x + (volumeLimit.y - volumeLimit.x) * newVolume;
	}
	
	// Update is called once per frame
	void Update () {	
	}


	protected override void  InitFirstStateOfSounds(){
	
		// With an empty SoundsArray the pool stays unset; PlaySfx returns early in that case.
		if (SoundsArray.Length > 0) {
			SoundsArrayList = InitSoundsArrayList (SoundsArray);
		}

	}
	
	protected override AudioClip GetRandomaudioClipFromList(List<AudioClip> list){
	
		return list [Random.Range (1, list.Count - 1)];
	}

	public void PlaySfx(bool playFlag){
	
		if (SoundsArray.Length == 0) {
			return;
		}
	
		// A true flag without looping falls through to the one-shot below.
		if (playFlag) {
			if (SfxHasLoop) {
				StartPlayingLoopSound ();
				return;
				
			} 
		} else {
	
			if (SfxHasLoop) {
				EndPlayingLoopSounds ();
				return;
			} else {
				if (audioSources[0] != null) {
					  audioSources[0].Stop();
				}
				return;
				
			}
		}

		audioSources[0].PlayOneShot(base.GetRandomaudioClipFromList(SoundsArrayList));
		
		// Refills the pool once it shrinks to the minimal limit.
		if (SoundsArrayList.Count <= RandomSoundsMinimalLimit) {
			//Se tiver havendo neccessidade de repetição de musicas no random, rechecagem
			SoundsArrayList = InitSoundsArrayList(SoundsArray);
		}
	}

	protected void StartPlayingLoopSound(){

		if (SfxHasLoop){
			
			// Index 1 of SoundsArray is the looping body clip, while the start clip is picked at
			// random from all of LoopSoundStartSoundsArray.
			AudioClip LoopSoundClipToPlay = SoundsArray[1];

			audioSources[0].clip = LoopSoundStartSoundsArray[Random.Range(0,LoopSoundStartSoundsArray.Length)];
			audioSources[0].Play ();
			
			audioSources[1].clip = LoopSoundClipToPlay;
			audioSources[1].Play ();

			// Clearing any pending call keeps only one SoundPlayingLoop scheduled.
			if (IsInvoking ("SoundPlayingLoop")) {
				CancelInvoke ("SoundPlayingLoop");
			}
			// Replays the loop body after one full clip length.
			Invoke ("SoundPlayingLoop", LoopSoundClipToPlay.length); 

		} else {
			SoundPlayingLoop();
		}
	}

	protected void SoundPlayingLoop(){
	
		AudioClip SoundClipToPlay = null;
	
		if (SfxHasLoop) {
	
			SoundClipToPlay  = SoundsArray[1];
			
		} else {
		
			SoundClipToPlay = base.GetRandomaudioClipFromList(SoundsArrayList);
		}
		
		audioSources[1].clip = SoundClipToPlay;
		audioSources[1].Play ();
		
		if (SoundsArrayList.Count <= RandomSoundsMinimalLimit && !SfxHasLoop) {
			//Se tiver havendo neccessidade de repetição de musicas no random, rechecagem
			SoundsArrayList = InitSoundsArrayList(SoundsArray);
		}

		if (IsInvoking ("SoundPlayingLoop")) {
			CancelInvoke ("SoundPlayingLoop");
		}

		// Reschedules itself, so the loop continues until EndPlayingLoopSounds or
		// InterruptCurrentSound cancels it.
		Invoke ("SoundPlayingLoop", SoundClipToPlay.length); 	
	}

	protected void EndPlayingLoopSounds(){
	
		if (SfxHasLoop){
		
			// Index 2 is the closing clip, played on the loop source.
			AudioClip LoopSoundClipToPlay = SoundsArray[2];

			audioSources[1].clip = LoopSoundClipToPlay;
			audioSources[1].Play ();
		
		}	
	
		if (IsInvoking ("SoundPlayingLoop")) {
				CancelInvoke ("SoundPlayingLoop");
		}
	}
	
	public void InterruptCurrentSound(){

		// Stops both sources and then the pending replay.
		audioSources [0].Stop ();
		audioSources [1].Stop ();


		if (IsInvoking ("SoundPlayingLoop")) {
			CancelInvoke ("SoundPlayingLoop");
		}
	}

}
