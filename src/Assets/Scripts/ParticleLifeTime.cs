using UnityEngine;

public class ParticleLifeTime : MonoBehaviour {
    public float LifeConst;
    public Vector2 SfxVolumeLimit;

    AudioSource audioSource;
    public AudioClip[] SplatAudioClips;
    // Start is called before the first frame update
    void Start () {
        // Destruction is scheduled LifeConst seconds ahead, independently of the sound, so a clip
        // longer than that is cut off.
        Invoke("DestroyParticle", LifeConst);

        audioSource = GetComponent<AudioSource>();
        if (audioSource && SplatAudioClips.Length >0 && audioSource.enabled)
        {
            BallanceSounds();
            // The integer Random.Range excludes its upper bound, so the index stays within the
            // array.
            audioSource.clip = SplatAudioClips[Random.Range(0, SplatAudioClips.Length)];
            audioSource.Play();
        }
    }

    void BallanceSounds()
    {
        // Linear interpolation: limits (0.2, 0.6) and a global volume of 0.5 give 0.4.
        float volumeValue = SfxVolumeLimit.x + (SfxVolumeLimit.y - SfxVolumeLimit.x) * GlobalGameSoundManager.GetSoundVolume();
        audioSource.volume = volumeValue;
    }
    void DestroyParticle()
    {
        Destroy(this.gameObject);
    }
    // Update is called once per frame
    void Update () {
		
	}
}
