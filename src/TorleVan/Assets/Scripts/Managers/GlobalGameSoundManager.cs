/*
 * Static wrappers store the music and sound volumes in PlayerPrefs under two keys and return 1
 * when a key is unset.
 */
using UnityEngine;

public class GlobalGameSoundManager : MonoBehaviour {
	
	public static string MUSIC_VOLUME_KEY = "musicvolume";
	public static string SOUND_VOLUME_KEY = "soundvolume";
	public static float MusicVolume;
	public static float SoundVolume;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}

	public static float GetMusicVolume()
	{
		return PlayerPrefs.GetFloat(MUSIC_VOLUME_KEY, 1);
	}

	public static float GetSoundVolume()
	{
		return PlayerPrefs.GetFloat(SOUND_VOLUME_KEY, 1);
	}

	public static void SaveMusicVolume(float value) 
	{
		PlayerPrefs.SetFloat(MUSIC_VOLUME_KEY, value);
	}
	
	public static void SaveSoundVolume(float value) 
	{
		PlayerPrefs.SetFloat(SOUND_VOLUME_KEY, value);
	}

	public static void SaveData()
	{
		// Values from the Set calls stay in memory until this flush or a normal application quit.
		PlayerPrefs.Save();
	}
}
