/*
 * Plays menu, per-world and boss music on the first AudioSource of a single object that survives
 * scene loads. A music setting from 0 to 1, read from GlobalGameSoundManager, is mapped into
 * separate menu and in-game ranges, and each play call recomputes both before choosing a clip.
 * Update can fade the track out, and pause handling halves the volume and later restores it.
 */
using UnityEngine;


public class MusicManager : MonoBehaviour {

	public AudioClip[] MusicClips;
	public AudioClip[] AmbientClips;
	private AudioSource[] audioSources;
	private static MusicManager _instance;

	private float maxAmbientSoundVolume = 0.7f;
	private float minAmbientSoundVolume = 0.3f;

	public Vector2 MainMenuMusicVolumeLimiter;
	public Vector2 InGameMusicVolumeLimiter;
	public Vector2 World_5_MusicVolumeLimiter;
	private float musicVolumeBeforePause;
	private float ambientmusicVolumeBeforePause;

	[HideInInspector]
	public bool bossMusicIsPlaying = false;

	/// <summary>
	/// If Awake has not run yet, falls back to finding an instance in the scene and marks it as
	/// persistent.
	/// </summary>
	public static MusicManager instance{
		get{
			if(_instance == null){
				_instance = FindObjectOfType<MusicManager>();
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance;
		}
	}

	private float inGameScaledMusicVolume;
	private float menuScaledMusicVolume;

	private bool playingMenuMusic;

	void Update(){
		MusicVolumeLerpDown ();
	}
	
	[HideInInspector]
	public bool musicLerpDown;
	/// <summary>
	/// While musicLerpDown is set, drops the volume by a fifth per second, so full volume fades to
	/// 0 in five seconds; each play call clears the flag.
	/// </summary>
	void MusicVolumeLerpDown(){
		if(musicLerpDown){
			if(audioSources[0] != false){
				audioSources[0].volume -= Time.deltaTime/5;
			}
		}
	}
	

	void Awake(){
		if(_instance == null){
			_instance = this;
			DontDestroyOnLoad(this);
		}else{
			// Any later copy, such as one in a reloaded scene, destroys its own GameObject so only
			// the first instance plays.
			if(this != _instance){
				Destroy(gameObject);
			}
		}
	}

	public void PlayMenuMusic(bool playFlag){

		musicLerpDown = false;
		playingMenuMusic = true;
		bossMusicIsPlaying = false;

		if (audioSources == null) {
			audioSources = GetComponents<AudioSource>();
		}

		SetAllMusicVolume (GlobalGameSoundManager.GetMusicVolume());

		if (playFlag) {
			audioSources [0].volume = menuScaledMusicVolume;
			audioSources [0].clip = MusicClips [0];	
			audioSources[0].Play();
		} else {
			audioSources [0].Stop ();
		}
	}
	
	public void PlayInGameMusic(bool flag, int worldNumber, bool isBossMusic){

		musicLerpDown = false;
		playingMenuMusic = false;

		if (audioSources == null) {
			audioSources = GetComponents<AudioSource>();
		}

		SetAllMusicVolume (GlobalGameSoundManager.GetMusicVolume());

		float correctInGameScaledMusicVolume = inGameScaledMusicVolume;

		if (flag) {
			if (!bossMusicIsPlaying) {
				// The world 5 boost of 0.1 applies only when the scaled volume is non-zero. While
				// boss music is playing, the clip and volume are left unchanged and only Play is
				// called again.
				if (inGameScaledMusicVolume != 0) {
					if (worldNumber == 5) {
						correctInGameScaledMusicVolume += 0.1f;
					} 
				}
				audioSources [0].volume = correctInGameScaledMusicVolume;

				if (isBossMusic) {
					
					bossMusicIsPlaying = true;
					audioSources [0].clip = MusicClips [MusicClips.Length - 1];

				} else {
					// MusicClips holds the per-world tracks indexed by world number, and its last
					// entry is used for the boss.
					audioSources [0].clip = MusicClips [worldNumber];	
				}
			}
			audioSources[0].Play();
		} else {
			audioSources[0].Stop();
		}
	}

	public void SetMusicVolume(float newVolume){

		if (audioSources == null) {
			audioSources = GetComponents<AudioSource>();
		}

		SetAllMusicVolume (newVolume);


		// The in-game volume is only stored here and takes effect on the next PlayInGameMusic
		// call.
		if (playingMenuMusic) {
			audioSources [0].volume = menuScaledMusicVolume;
		}

	}

	private void SetAllMusicVolume(float newVolume){
		menuScaledMusicVolume = scaleGlobalMusicVolume (newVolume, MainMenuMusicVolumeLimiter);
		inGameScaledMusicVolume = scaleGlobalMusicVolume (newVolume, InGameMusicVolumeLimiter);
	}



	public void SetSoundsVolume(float newVolume){
		//Faz nada
	}

	public void SaveSoundAndMusicVolumes(float soundVolume, float musicVolume){
		GlobalGameSoundManager.SaveMusicVolume (musicVolume);
		GlobalGameSoundManager.SaveSoundVolume (soundVolume);
		SetAllMusicVolume (musicVolume);
		audioSources[0].volume = menuScaledMusicVolume;
	}

	/// <summary>
	/// Linear map where x is the volume at setting 0 and y is the volume at setting 1; for example,
	/// limiter (0.2, 0.8) with setting 0.5 gives 0.2 + 0.6 × 0.5 = 0.5.
	/// </summary>
	private float scaleGlobalMusicVolume(float currentSoundVolume, Vector2 globalScale){
		return globalScale.x + (globalScale.y - globalScale.x)*currentSoundVolume;
	}

	public void GamePauseProcessing(bool gameIsPaused){
		if (gameIsPaused) {
			musicVolumeBeforePause = audioSources[0].volume;
			audioSources[0].volume = musicVolumeBeforePause / 2;
		} else {
			audioSources[0].volume = musicVolumeBeforePause;
		}
	}




}
