/*
 * Holds one player box's flags and plays its UI sounds through a single AudioSource. Each Play
 * method swaps in its clip and restarts the source, so a new sound cuts off the previous one. An
 * unassigned clip is skipped without sound. Start caches the source, sets PlayerId to -1 and
 * applies the global volume.
 */
using UnityEngine;

public class PlayerBoxSet : MonoBehaviour
{
    [HideInInspector]
    public bool CharacterZoomIn;

    [HideInInspector]
    public int PlayerId;

    [HideInInspector]
    public bool Choosed;

    [HideInInspector]
    public bool Activated;

    private AudioSource audioSource;
    public AudioClip FirstAppearCharacterSound;
    public AudioClip CharacterSelectingSound;
    public AudioClip CharacterChooseSound;
    public AudioClip CharacterCancelSound;
    public Vector2 SoundVolumeLimit;

	// Use this for initialization
	void Start ()
    {
        // Start must run before any Play method or CorrectSoundVolume, since both use this cached
        // source.
        audioSource = GetComponent<AudioSource>();
        PlayerId = -1;

        CorrectSoundVolume(GlobalGameSoundManager.GetSoundVolume());
	}

    public void CorrectSoundVolume(float newVolume)
    {
        // Linear map of a 0–1 volume into SoundVolumeLimit, so limits (0, 1) pass the volume
        // through unchanged.
        float corVol = SoundVolumeLimit.x + ((SoundVolumeLimit.y - SoundVolumeLimit.x) * newVolume);
        audioSource.volume = corVol;
    }
	
	// Update is called once per frame
	void Update ()
    {
	
	}

    void ZoomInEnd()
    {
    }

    public void PlayCharacterFirstAppearSound()
    {
        if (FirstAppearCharacterSound)
        {
            audioSource.clip = FirstAppearCharacterSound;
            audioSource.Play();
        }
    }

    public void PlayCharacterSelectingSound()
    {
        if (CharacterSelectingSound)
        {
            audioSource.clip = CharacterSelectingSound;
            audioSource.Play();
        }
    }

    public void PlayCharacterCancelSound()
    {
        if (CharacterCancelSound)
        {
            audioSource.clip = CharacterCancelSound;
            audioSource.Play();
        }
    }

    public void PlayCharacterChooseSound()
    {
        if (CharacterChooseSound)
        {
            audioSource.clip = CharacterChooseSound;
            audioSource.Play();
        }
    }

    public void ZoomInAnimCallback()
    {
        this.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
        CharacterZoomIn = false;
    }

    void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
    {
    }
}
