/*
 * Makes an enemy that lands, pauses and jumps in a loop, firing two bullets sideways on each jump.
 * A landing on ground or the player zeroes its velocity, records what it hit and schedules
 * JumpAfterGround one second later. The jump switches off collisions with every recorded object
 * for 0.7 seconds, and EnableCollision then restores them. Init creates the list that landings
 * fill.
 */
using System.Collections.Generic;
using UnityEngine;

public class FallingEnemy : Enemy {

	public GameObject ShootBullet;
	private GameObject CurrentGroundObject;
	private bool IsOnTheGround;

	private List<GameObject> collisionObjectsList;

	public AudioClip[] fallingEnemyLandSounds;


	// Use this for initialization
	void Start () {
		Init();
	}

	protected override void Init()
	{
		StartLife = Life;
				
		collisionObjectsList = new List<GameObject>();

		BallanceSounds();
	}

	public override void Update () {
		base.Update();
		RestrictVelocity();
	}
	

	private void JumpAfterGround()
	{
		GetComponent<Rigidbody2D>().AddForce(new Vector2(0, JumpForce));
		IsOnTheGround = false;
		
		IgnoreCollision(true);
		
		Invoke("EnableCollision", 0.7f);
		
		Shootbullets();
		
		GetComponentInChildren<Animator>().SetTrigger("jump");
	}

	private void Shootbullets()
	{
		var bulletPre = ShootBullet;
		// Each bullet is placed one collider width to the side so it starts clear of the enemy,
		// and the lines below also ignore collisions between them.
		GameObject bullet1 = Instantiate(bulletPre, new Vector2(transform.position.x + GetComponent<Collider2D>().bounds.size.x, transform.position.y), Quaternion.identity) as GameObject;
		GameObject bullet2 = Instantiate(bulletPre, new Vector2(transform.position.x - GetComponent<Collider2D>().bounds.size.x, transform.position.y), Quaternion.identity) as GameObject;
		
		Physics2D.IgnoreCollision(bullet1.GetComponent<Collider2D>(), GetComponent<Collider2D>());
		Physics2D.IgnoreCollision(bullet2.GetComponent<Collider2D>(), GetComponent<Collider2D>());
		// The right bullet is flipped and faces +1, while the left one keeps its sprite and faces
		// -1.
		bullet1.GetComponent<SpriteRenderer>().flipX = true;
		
		var rightBullet = bullet1.GetComponent<Bullet>();
		var leftBullet = bullet2.GetComponent<Bullet>();
		rightBullet.facing = 1;
		leftBullet.facing = -1;
		rightBullet.Shoot = leftBullet.Shoot = true;
		PlayShootSound();
	}

	protected override void PlayShootSound()
	{
		// The integer Random.Range excludes its upper bound, so 0 to 2 gives a one-in-three
		// chance. The length check guards the second audio source.
		if (Random.Range(0, 3) == 0 && audioSources.Length > 1)
		{
			audioSources[1].Play();
		}
	}

	protected override void PlayWalkSound()
	{
		if (Random.Range(0, 3) == 0 && audioSources.Length > 0)
		{
			audioSources[0].clip = fallingEnemyLandSounds[Random.Range(0, fallingEnemyLandSounds.Length)];
			audioSources[0].Play();
		}
	}
	
	private void EnableCollision()
	{
		IgnoreCollision(false);
	}
	
	private void IgnoreCollision(bool ignoreFlag)
	{
		if(collisionObjectsList.Count > 0) 
		{ 
			foreach(GameObject collisionObj in collisionObjectsList)
        	{
				// Destroyed objects compare as false in Unity, so they are skipped.
				if(collisionObj)
				{
					Physics2D.IgnoreCollision(GetComponent<Collider2D>(), collisionObj.GetComponent<Collider2D>(), ignoreFlag);
	   			} 
	   		}	
		}
	}
	void OnCollisionEnter2D(Collision2D col2D)
	{
		if(col2D.gameObject.tag == "Ground" || col2D.gameObject.tag == "Ground2" || col2D.gameObject.tag == "Player")
		{
			// IsOnTheGround stays true until the scheduled jump, so contacts in between schedule
			// no second jump.
			if(!IsOnTheGround)
			{
				GetComponent<Rigidbody2D>().velocity = Vector2.zero;

				IsOnTheGround = true;
				// Objects are never removed, so one object can be listed more than once.
				collisionObjectsList.Add(col2D.gameObject);
			
				if(!Activated)
				{
					Activated = true;	
				}
				GetComponentInChildren<Animator>().SetTrigger("idle");
				Invoke("JumpAfterGround", 1.0f);
				PlayWalkSound();
			}
		}
	}

	void OnTriggerEnter2D(Collider2D col2D)
	{
		if(col2D.gameObject.tag == "bullet" || col2D.gameObject.tag == "grenadeblast" || col2D.gameObject.tag == "malee")
		{
			if (col2D.gameObject.tag == "bullet" || col2D.gameObject.tag == "grenadeblast" || col2D.gameObject.tag == "malee")
			{
				if (col2D.gameObject.tag == "bullet")
				{
					BulletDamage(col2D.GetComponent<Bullet>());
				}
				if (col2D.gameObject.tag == "malee")
				{
					MeleeDamage (col2D.gameObject.GetComponent<MaleeWeapon>());
				}
			}
		}
		
		// A big portal turns collisions back on at once, without waiting for the timer.
		if(col2D.gameObject.tag == "bigportal" && Activated)
		{
			BigTeleport(col2D.gameObject);
			EnableCollision();
		}
	}
	
}
