/*
 * Puts a spawn point on a short cooldown. RunSpawnPointCooldown raises the flag, then each frame
 * Update adds the elapsed time until 0.3 seconds have passed, and the flag is cleared and the
 * counter reset.
 */
using UnityEngine;

public class EnemySpawnPoint : MonoBehaviour {



	public GameObject SpecialEnemyToSpawn;

	private bool specialEnemySpawned;

	public bool SpecialEnemySpawned
	{
get { return this.specialEnemySpawned; }
set { this.specialEnemySpawned = value; }
	}

	[HideInInspector]
	public bool SpawnPointCooldown = false;
		
	private float SpawnPointCooldownCounter = 0;
	private float SpawnPointCooldownTimerConst = 0.3f;




	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {

		SpawnPointCooldownCallback();

	}


	private void SpawnPointCooldownCallback() 
	{
		if (SpawnPointCooldown)
		{
			SpawnPointCooldownCounter += Time.deltaTime;
			
			if (SpawnPointCooldownCounter >= SpawnPointCooldownTimerConst)
			{
				SpawnPointCooldown = false;
				SpawnPointCooldownCounter = 0;
			}
		}
	}

	public void RunSpawnPointCooldown()
	{ 
	// Calling this again during a cooldown does not restart the timer.
	if (!SpawnPointCooldown)
	{
			SpawnPointCooldown = true;

	}
}
}
