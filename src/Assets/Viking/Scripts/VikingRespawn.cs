/*
 * Counts down a respawn delay each frame while respawning is set, either by the RPC or from
 * outside. When the delay ends it moves the object to OptimalRespawnPos, resets and re-enables the
 * VikingsController, and starts a timed invincibility window with particle effects.
 * RespawnCooldown runs before InvincibilityCooldown in Update, so invincibility begins counting in
 * the same frame as the respawn. An ended level cancels a pending respawn.
 */
using UnityEngine;

public class VikingRespawn : MonoBehaviour {

	[HideInInspector]
	public bool respawning;
	private float RespawnTimeCounter;
	public float RespawnTime;
	public float InvincibilityTimer;
	private float InvincibilityCounter;
	[HideInInspector]
	public bool Respawn;
	// For Online
	[HideInInspector]
	public Vector2 OptimalRespawnPos;

	public GameObject RespawnParticle;
	public GameObject InvincibilityParticle;

	private bool SpawnLightHasDone;

	[HideInInspector]
	public bool InvincibilityFlag;

	GameManager gameManager = null;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		RespawnCooldown();  
		InvincibilityCooldown();
	}
	private void RespawnCooldown() {
		if (!gameManager) {
			// The GameManager is found by object name on the first Update and then cached for
			// later frames.
			gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
		}
		if (respawning) {
			RespawnTimeCounter += Time.deltaTime;
			// Once the level ends, the counter is zeroed, so the check below only respawns if
			// RespawnTime is zero or less.
			if (gameManager.LevelIsEnded) { 
				RespawnTimeCounter = 0;
				respawning = false;
			}
			// For example, a RespawnTime of 3 at 60 fps takes about 180 frames.
			if (RespawnTimeCounter >= RespawnTime) {
				RespawnViking();
			}
		}
	}

	public void RespawnViking() {
        RespawnParticle.GetComponent<ParticleSystem>().Play();
        GetComponent<VikingsController>().respawning = false;
		RespawnTimeCounter = 0; 
		// Z is forced to 0 because only the 2D position is stored.
		transform.position = new Vector3(OptimalRespawnPos.x, OptimalRespawnPos.y, 0);
		GetComponent<VikingsController>().ResetCharacter();
		GetComponent<VikingsController>().Respawn = false;
        GetComponent<VikingsController>().enabled = true;
        GetComponent<VikingsController>().PlayerReady = true;
        respawning = false;
        SpawnLightHasDone = false;
        InvincibilityFlag = true;
        InvincibilityParticle.GetComponent<ParticleSystem>().Play();
        GetComponent<VikingsController>().Invincible = true;
		GetComponent<Rigidbody2D>().isKinematic = false;
    }

	[RPC]
	private void VikingRespawnRPC(NetworkViewID viewID, Vector3 pointToSpawn) {
		// The RPC only records the spawn point, dropping z, and starts the countdown.
		OptimalRespawnPos = new Vector2(pointToSpawn.x, pointToSpawn.y);
		respawning = true;
	}

	public void ResetInvincibility() {
		RespawnParticle.GetComponent<ParticleSystem>().Stop();
		// Zeroing the counter lets the next invincibility window run its full length.
		InvincibilityCounter = 0; 
		InvincibilityFlag = false;
		InvincibilityParticle.GetComponent<ParticleSystem>().Stop();
	}

	void InvincibilityCooldown() {
		if (InvincibilityFlag) {
			InvincibilityCounter += Time.deltaTime;
			// For example, with an InvincibilityTimer of 2, the controller stays invincible for
			// about 2 seconds of frames, and then its marker is hidden.
			if (InvincibilityCounter >= InvincibilityTimer) {
				InvincibilityCounter = 0; 
				InvincibilityFlag = false;
				InvincibilityParticle.GetComponent<ParticleSystem>().Stop();
				GetComponent<VikingsController>().Invincible = false;
				GetComponent<VikingsController>().PlayerMarkObject.SetActive(false);
			}
		}
	}
}
