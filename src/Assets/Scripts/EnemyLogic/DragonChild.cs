/*
 * Handles one dragon segment's sounds and its timed explosion. Start sets the segment's audio
 * volume from the global setting, and bullets entering its trigger play a random hit clip.
 * DragonBoss.Death schedules PlayExplosion through StartPlayingExplosion; PlayExplosion spawns
 * particles, plays an explosion clip, hides the sprites and collider, and shakes the camera.
 */
using UnityEngine;

public class DragonChild : MonoBehaviour {
    public AudioClip[] hitSoundsArray;
    public AudioClip[] explosionClipsArray;

    public float DragonHitChildDamage;

    private AudioSource audioSource;

    public GameObject ExplosinParticleSystemPrefab;

    // Use this for initialization
    void Start () {
        audioSource = GetComponent<AudioSource>();
        if(audioSource)
        {
            audioSource.volume = GlobalGameSoundManager.GetSoundVolume();
        }
    }
	
	// Update is called once per frame
	void Update () {
	}

    void PlayHitSound()
    {
        audioSource.clip = hitSoundsArray[Random.Range(0, hitSoundsArray.Length)];
        audioSource.Play();
    }

    void OnTriggerEnter2D(Collider2D coll2D)
    {
        if (coll2D.gameObject.tag == "bullet" && audioSource)
        {
            this.PlayHitSound();
        }
    }

    public void StartPlayingExplosion(float explosionTime)
    {
        // Invoke finds the method by its name, so PlayExplosion must keep its name.
        Invoke("PlayExplosion", explosionTime);
    }

    void PlayExplosion()
    {
        GameObject explosionParticle =  Instantiate(ExplosinParticleSystemPrefab, transform.position, Quaternion.identity) as GameObject;
        explosionParticle.GetComponent<ParticleSystem>().Play();

        audioSource.clip = explosionClipsArray[Random.Range(0,explosionClipsArray.Length)];
        audioSource.Play();

        // Hides every SpriteRenderer under the parent, so the sibling segments vanish too, not
        // only this one.
        SpriteRenderer[] spriteRendererArray = transform.parent.GetComponentsInChildren<SpriteRenderer>();
        if(spriteRendererArray.Length > 0)
        {
            for(int i=0; i < spriteRendererArray.Length; ++i)
            {
                spriteRendererArray[i].enabled = false;
            }
        }

        if(GetComponent<Collider2D>())
        {
            GetComponent<Collider2D>().enabled = false;
        }

        if(GetComponent<SpriteRenderer>())
        {
            GetComponent<SpriteRenderer>().enabled = false;
        }
        
        Camera.main.GetComponent<ScreenShake>().ShakeEnabled = true;
    }
}
