using UnityEngine;

public class DragonBullet : EnemyBullet
{
	// Use this for initialization
	void Start ()
    {
        DeathCounterConst = 5.0f;

        AudioSource audioSource = GetComponent<AudioSource>();
        audioSource.volume = GlobalGameSoundManager.GetSoundVolume();
        audioSource.clip = ShootSounds[Random.Range(0, ShootSounds.Length)];
        audioSource.Play();
	}
	
	// Update is called once per frame
	public override void Update ()
    {
        base.Update();
	}
}
