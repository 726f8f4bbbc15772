/*
 * Plays an animated transition with its sound. OnEnable caches the Animator and AudioSource and
 * sets the volume from the global level. CloseLevel fires the close trigger only while scene index
 * 1 is loaded, and LevelClosed clears the level_open_in_bool parameter.
 */
using UnityEngine;

public class OpenChooseCharacters : MonoBehaviour
{
    private Animator anim;
    private AudioSource audioSource;
    public Vector2 SoundVolumeLimit;

    void OnEnable()
    {
        anim = GetComponent<Animator>();
        audioSource = GetComponent<AudioSource>();

        CorrectSoundVolume(GlobalGameSoundManager.GetSoundVolume());
    }

    public void CorrectSoundVolume(float newVolume)
    {
        // Maps a 0–1 volume linearly into SoundVolumeLimit.
        float corVol = SoundVolumeLimit.x + ((SoundVolumeLimit.y - SoundVolumeLimit.x) * newVolume);
        audioSource.volume = corVol;
    }

    // Update is called once per frame
    void Update ()
    {
    }

    void LevelClosed()
    {
        anim.SetBool("level_open_in_bool", false);
    }

    void LevelOpened()
    {
    }

    public void CloseLevel()
    {
        if(Application.loadedLevel == 1)
        {
            anim.SetTrigger("level_open_in");
        }
    }

    public void PlayCloseSound()
    {
        audioSource.Play();
    }

    public void StopMenuMusic()
    {
        GameObject.Find("MusicManager").GetComponent<MusicManager>().PlayMenuMusic(false);
    }
}
