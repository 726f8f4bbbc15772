/*
 * Relays animation events from the game-mode menu to the ChooseGameMode component in its parents,
 * and fires the "choosegamemodeout" trigger on its own Animator. In Start it sets its AudioSource
 * volume from the global sound volume, scaled into SoundVolumeLimit.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class ChooseGameModeMenuAnimCallback : MonoBehaviour {
	
	public Vector2 SoundVolumeLimit;

	AudioSource audioSource;
	
	// Use this for initialization
	void Start () {
		audioSource = GetComponent<AudioSource> ();
		CorrectSoundVolume(GlobalGameSoundManager.GetSoundVolume());
	}
	
	// Update is called once per frame
	void Update () {

	}

	public void MenuAnimationDone()
	{
		transform.GetComponentInParent<ChooseGameMode> ().MenuStartAnimationHasDone ();
	}

	public void ChooseMenuAnimationOut()
	{

			GetComponent<Animator>().SetTrigger("choosegamemodeout");

	}

	public void ChooseMenuAnimationOutDone()
	{

		transform.GetComponentInParent<ChooseGameMode> ().MenuStartAnimationOutHasDone ();

	}

	public void CorrectSoundVolume(float newVolume)
	{
		// Maps a 0–1 volume linearly onto the range x..y; for example x 0.2, y 0.8 and volume 0.5
		// give 0.2 + 0.6 * 0.5 = 0.5.
		float finalVolume = SoundVolumeLimit.x + (SoundVolumeLimit.y - SoundVolumeLimit.x) * newVolume;

		audioSource.volume = finalVolume;
	}
}
