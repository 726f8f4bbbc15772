/*
 * Flying enemy that moves in a straight line toward the nearest living player, ignores collisions
 * with its own layer and with Ground, and spawns ChildCount follower children. Init starts the
 * walk loop only when no other spiral's main source is already playing, which keeps the loop from
 * stacking. Update also drives a timer flag, canPlayChildSound, which rises after
 * childSoundPlayTime and is lowered by ResetChildSoundPlayFlag.
 */
using UnityEngine;

public class FLyingSpiral : FlyingEnemy {

	public GameObject FlyingSpiralChildPrefab;
	public float RotateSpeed;
	public int ChildCount;
	public AudioClip WalkSound;
	[HideInInspector]
	public AudioSource mainAudioSource;
	private bool soundIsAlreadyPlaying = false;

	private float childSoundPlayCounter = 0;
	public float childSoundPlayTime;
	[HideInInspector]
	public bool canPlayChildSound;

	// Use this for initialization
	void Start () {

		Init();
	}

	protected override void Init()
	{	
		base.Init();
	
		Activated = true;
			
		Physics2D.IgnoreLayerCollision(this.gameObject.layer, gameObject.layer, true);	
		Physics2D.IgnoreLayerCollision(this.gameObject.layer, LayerMask.NameToLayer("Ground"), true);

		InstantiateChildren();

		mainAudioSource = GetComponents<AudioSource>()[0];

		var spirals = FindObjectsOfType<FLyingSpiral>();
		foreach (var spiral in spirals)
		{
			if (spiral.mainAudioSource && spiral.mainAudioSource.isPlaying)
			{
				soundIsAlreadyPlaying = true;
				break;
			}
		}

		if (!soundIsAlreadyPlaying)
		{
			BallanceSounds();
			mainAudioSource.clip = WalkSound;
			mainAudioSource.Play();
		}
	}

	protected override void Death()
	{
		var spirals = FindObjectsOfType<FLyingSpiral>();
		
		foreach (var spiral in spirals)
		{
			if (spiral && spiral != this && spiral.mainAudioSource && spiral.mainAudioSource.isPlaying)
			{
				break;
			}
		}

		// Restarts the walk clip on its own first source just before base.Death destroys the
		// object.
		mainAudioSource = GetComponents<AudioSource>()[0];
		mainAudioSource.clip = WalkSound;
		mainAudioSource.Play();

		base.Death();
	}

	private void InstantiateChildren()
	{
		for(int i = 0; i < ChildCount; ++i)
		{
			var tmp = Instantiate(FlyingSpiralChildPrefab, transform.position, Quaternion.identity) as GameObject;
			// Children sit under the first child transform, which is the container that
			// RefreshChildren iterates.
			tmp.transform.SetParent(this.transform.GetChild(0));
			tmp.GetComponent<FlyingSpiralChild>().ParentObjectToFollow = this.gameObject.transform;
			tmp.GetComponent<FlyingSpiralChild>().Activated = true;
		}
	}

	public void RefreshChildren()
	{
		foreach(Transform child in this.transform.GetChild(0))
		{
			// Only children that have no children of their own are sped up.
			if(child.childCount == 0)
			{
				child.gameObject.GetComponent<FlyingSpiralChild>().SpeedUpChild();
			}
		}
	}

	// Update is called once per frame
	void Update () {
				Move();
		UpdateChildSoundPlayFlag();
	}

	void UpdateChildSoundPlayFlag()
	{
		childSoundPlayCounter += Time.deltaTime;
		// The flag stays true until ResetChildSoundPlayFlag zeroes the counter.
		if (childSoundPlayCounter >= childSoundPlayTime)
		{
			canPlayChildSound = true;
		}
	}

	public void ResetChildSoundPlayFlag()
	{
		childSoundPlayCounter = 0;
		canPlayChildSound = false;
	}

	protected override void Move()
	{
		if(Activated)
		{
			GameObject nearestObj = GetNearestCharacter();
			if(nearestObj)
			{
				// MoveTowards limits each step to MoveSpeed × deltaTime and never overshoots the
				// target.
				transform.position = Vector2.MoveTowards(transform.position, nearestObj.transform.position, Time.deltaTime*MoveSpeed);
			}
		}
	}

	void OnTriggerEnter2D(Collider2D col2D)
	{
		// The grenadeblast and fallspike tags pass this check but cause no damage here; only
		// bullet and malee do.
		if(col2D.gameObject.tag == "bullet" || col2D.gameObject.tag == "grenadeblast" || col2D.gameObject.tag == "fallspike" || col2D.gameObject.tag == "malee")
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
	}
}
