/*
 * Moves a projectile sideways each frame at BulletSpeed in the direction of facing while Shoot is
 * set, and calls DestroyBulletInTime once DeathCounter reaches DeathCounterConst. On its first
 * trigger contact it stops and becomes a child of the object it hit. It then disables its
 * collider, removes its Rigidbody2D and plays a child ParticleSystem if there is one.
 */
using UnityEngine;

public class SunBossBullet : EnemyGrenade
{
	public float BulletSpeed;

	// Use this for initialization
	public override void Start()
	{
		base.Start ();
		Shoot = true;
	}

	// Update is called once per frame
	public override void Update()
	{
		base.Update();
		if (Shoot) {
			NormalShoot ();
			DeathCounter += Time.deltaTime;
			if (DeathCounter >= DeathCounterConst) {
				DestroyBulletInTime();
			}
		}
	}

	protected override void NormalShoot()
	{
		if (Shoot) {
			float m_x = transform.position.x;
			m_x += facing * BulletSpeed * Time.deltaTime;
			transform.position = new Vector2(m_x, transform.position.y);
		}
	}

	private void OnTriggerEnter2D(Collider2D coll2D) {
		Shoot = false;
		Activated = true;
		transform.SetParent(coll2D.gameObject.transform);
		GetComponent<Collider2D>().enabled = false;
		Destroy(GetComponent<Rigidbody2D>());

		if (GetComponentInChildren<ParticleSystem>()) {
			GetComponentInChildren<ParticleSystem>().Play();
		}
	}

	protected override void CorrectBulletSounds(float newVolume) {
		// Maps newVolume onto the limiter range, so 0 gives x and 1 gives y; with x 0.2, y 0.8 and
		// newVolume 0.5 the volume is 0.2 + 0.6 * 0.5 = 0.5.
		float throwVolume = ThrowSoundLimiter.x + (ThrowSoundLimiter.y - ThrowSoundLimiter.x) * newVolume;
		GetComponents<AudioSource>()[0].volume = throwVolume;

		float bounceVolume = BounceSoundLimiter.x + (BounceSoundLimiter.y - BounceSoundLimiter.x) * newVolume;
		GetComponents<AudioSource>()[1].volume = bounceVolume;

		if (!SoundChild) {
			// The last child is cached as SoundChild only once, with a random blast clip and the
			// throw volume.
			SoundChild = transform.GetChild(transform.childCount - 1).gameObject;
			SoundChild.GetComponent<AudioSource>().clip = BlastSounds[ Random.Range (0, BlastSounds.Length)];
			SoundChild.GetComponent<AudioSource>().volume = GetComponents<AudioSource>()[0].volume;
		}
	}
}
