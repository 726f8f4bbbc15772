/*
 * Base for picking random sounds without repeats: an array of clips is copied into a list, and
 * each draw removes the chosen clip until the list is rebuilt.
 */
using UnityEngine;
using System.Collections.Generic;


public class SfxRandomer : MonoBehaviour {

	protected bool SfxIsTurnedOff;
	public int RandomSoundsMinimalLimit = 2;

	// Use this for initialization
	void Start () {
	}

	protected void CheckSoundAvailability(){
	}

	// Update is called once per frame
	void Update () {
	}
	

	protected List<AudioClip> InitSoundsArrayList(AudioClip[] audioClipsArray){
	
		List<AudioClip> tempList = new List<AudioClip>();
	
		foreach (AudioClip audioClip in audioClipsArray) {
			tempList.Add(audioClip);
		}
		
		return tempList;
	
	}
	
	protected virtual void InitFirstStateOfSounds(){
	
	}
	
	protected virtual AudioClip GetRandomaudioClipFromList(List<AudioClip> list){
		// The integer Random.Range excludes its upper bound, so the index runs from 0 to Count-1;
		// an empty list makes the indexer throw.
		AudioClip randomSound = list [Random.Range (0, list.Count)];
		
		list.Remove (randomSound);
		
		return randomSound;
	}

	protected void RemoveRandomSoundAtList(List<AudioClip> list){	
		list.RemoveAt(Random.Range (0, list.Count));
	}

}
