/*
 * Plays hit sounds for a boss part, taking the inherited audio sources in turn so consecutive hits
 * use different sources. Hits reported through PlayHit play at full sound volume, and bullets
 * striking this collider play at a third of it.
 */
using UnityEngine;

public class AirplaneBody : Enemy {

    private int audioSourceCounter = 0;
    private bool bossHit;


    // Use this for initialization
    void Start () {
        BallanceSounds();
    }

    // Update is called once per frame
    void Update () {
	
	}

	protected override void PlayHitSound(){
        audioSources[audioSourceCounter].clip = enemyDamageHitAudioClips[Random.Range(0, enemyDamageHitAudioClips.Length)];
        // bossHit is set by the caller just before PlayHitSound, so it picks the volume for this
        // one sound only.
        audioSources[audioSourceCounter].volume = bossHit ?  GlobalGameSoundManager.GetSoundVolume() : GlobalGameSoundManager.GetSoundVolume() / 3.0f;
        audioSources[audioSourceCounter].Play();
        audioSourceCounter++;
        // Wraps the round-robin index, so with three sources the counter goes 0, 1, 2, 0.
        if(audioSourceCounter == audioSources.Length)
        {
            audioSourceCounter = 0;
        }
    }

    public void PlayHit(){
        bossHit = true;

        PlayHitSound();
    }

    void OnTriggerEnter2D(Collider2D coll2D)
    {
        if (coll2D.gameObject.tag == "bullet")
        {
            bossHit = false;
            PlayHitSound();
        }
    }
           
}
