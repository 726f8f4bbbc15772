/*
 * Holds per-weapon tuning and the sound and effect behaviour built on SfxManager: shell-casing
 * ejection, minigun looping and its playlist, reload sounds and triggers, and the gun's shoot-down
 * pose. Start sets up gunAudioSource on GunWeaponObject and saves the flamethrower collider's rest
 * transform. RotateGunDown(false) restores that transform, and the playlist methods play through
 * that source. When online, casing and reload actions go through buffered RPCs so every peer
 * repeats them. The minigun methods share the flags and playListCounter, and they chain themselves
 * with Invoke and CancelInvoke by method name.
 */
using UnityEngine;

public class WeaponProperties : SfxManager {

	/// <summary>
	/// Seconds that MinigunLoop keeps looping before it schedules StopMinigunAtTime.
	/// </summary>
	private const float MinigunShootTime = 2f;

	//Flags
	public bool isAutomatic;
	[HideInInspector]
	public VikingsController vikingsController;

	public Vector2 WeaponUpRotateDelta = new Vector2 (0f, 0f);
	public Vector2 WeaponDownRotateDelta = new Vector2 (0f, 0f);
	public float WeaponShootDownRotationAngle = 0f;
	public float WeaponShootDownGunRotationAngle = 0f;

	public GameObject GunWeaponObject;
	/// <summary>
	/// Local position applied to GunWeaponObject by RotateGunDown(true); false resets it to the
	/// origin.
	/// </summary>
	public Vector2 GunWeaponObjectDeltaPos = new Vector2(0f, 0f);
	public Vector2 RecoilForce = new Vector2(0,0);
	/// <summary>
	/// Needs at least one clip. With none, Random.Range(0, 0) returns 0 and the indexing throws.
	/// </summary>
	public AudioClip[] CustomReloadClips;
	public AudioClip[] StartMinigunClips;
	public AudioClip[] EndMinigunClips;
	public AudioClip MinigunLoopClip;
	[HideInInspector]
	public bool ShootSoundIsPlaying;

	[HideInInspector]
	public Item.ItemType ItemType;

	public GameObject WeaponEmptyBulletPrefab;
	/// <summary>
	/// Set by MinigunLoop and cleared by StopMinigunAtTime.
	/// </summary>
	[HideInInspector]
	public bool IsMinigunReady = false;
	[HideInInspector]
	public bool MinigunStarted = false;
	[HideInInspector]
	public bool NeedCooldown = false;
	[HideInInspector]
	public bool NeedCancel = false;

	public Vector3 flameThrowerShootDownAngles = new Vector3 (0f, 0f, 0f);
	public Vector3 flamethrowerShootDownPos = new Vector3 (0f, 0f, 0f);
	
	// save prev rotaion
	Vector3 prevFlameThrowerShootDownAngles;
	
	// save prev position
	Vector3 prevFlamethrowerShootDownPos;

	/// <summary>
	/// AudioSource on GunWeaponObject used for the playlist and the end-casing clip. Every user
	/// checks it for null first.
	/// </summary>
	AudioSource gunAudioSource;
	
	/// <summary>
	/// Index into gunPlaylistAudioClips that wraps to 0 at Length; with three clips it runs 0, 1,
	/// 2, 0. Ending the playlist does not reset it, so the next start resumes from where it
	/// stopped.
	/// </summary>
	int playListCounter = 0;
	public AudioClip[] gunPlaylistAudioClips;
	
	public AudioClip gunEndEmptyBulletAudioClip;
	
	public Vector2 EmptyBulletSoundVolumeLimiter = new Vector2 (0.0f, 1f);
	
	// Use this for initialization
	protected override void Start () {
		
		// Lets SfxManager finish its own setup before this class adds to it.
		base.Start ();

		if( GetComponentInChildren<FlameThrowerParticleCollider> () ) {
			// Saves the collider's starting local pose so RotateGunDown(false) can put it back.
			GameObject flamethrowerColliderObject = GetComponentInChildren<FlameThrowerParticleCollider> ().gameObject;
			// init prev rotaion
			prevFlameThrowerShootDownAngles = flamethrowerColliderObject.transform.localRotation.eulerAngles;
			prevFlamethrowerShootDownPos = flamethrowerColliderObject.transform.localPosition;
		}
		gunAudioSource = GunWeaponObject.GetComponent<AudioSource> ();
		if( gunAudioSource ) {
			// Scales the global volume through EmptyBulletSoundVolumeLimiter.
			gunAudioSource.volume = GetCorrectedSoundVolume (GlobalGameSoundManager.GetSoundVolume (), EmptyBulletSoundVolumeLimiter);
		}

	}

	public void PlayWeaponWmptyBulletThrow(bool playFlag)
	{
		if(MatchSettingsManager.OnlinePlaying)
		{
			// AllBuffered makes peers that join later replay the throw.
			GetComponent<NetworkView>().RPC ("PlayWeaponWmptyBulletThrowRPC", RPCMode.AllBuffered, GetComponent<NetworkView>().viewID, playFlag);
		}
		else
		{
			WeaponEmptyBulletThrow ();
		}
	}
	
	public void WeaponEmptyBulletThrow()
	{
		GameObject emptyBulletGameObject = null;

		// Spawns at the last child of this transform's last child, so the order of the child
		// hierarchy decides where casings appear.
		emptyBulletGameObject = Instantiate (WeaponEmptyBulletPrefab, transform.GetChild (transform.childCount - 1).GetChild (transform.GetChild (transform.childCount - 1).childCount - 1).position, Quaternion.identity) as GameObject;
		// Keeps the casing from colliding with its own Viking.
		Physics2D.IgnoreCollision( emptyBulletGameObject.GetComponent<Collider2D>() , vikingsController.GetComponent<Collider2D>(), true );
		
		
		
		float hy = 400;
		// Fixed upward force of 400 with a random sideways push between -100 and 100.
		float hx = Random.Range (-100f, 100f);
		
		emptyBulletGameObject.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (hx, hy));
	}
	
	public void ShotgunWeaponEmptybulletThrow()
	{
		// Three casings, each with its own random sideways push.
		for( int i = 0 ; i < 3 ; i = i + 1 ) {
				GameObject emptyBulletGameObject = null;
				
				emptyBulletGameObject = Instantiate (WeaponEmptyBulletPrefab, transform.GetChild (transform.childCount - 1).GetChild (transform.GetChild (transform.childCount - 1).childCount - 1).position, Quaternion.identity) as GameObject;
				Physics2D.IgnoreCollision (emptyBulletGameObject.GetComponent<Collider2D> (), vikingsController.GetComponent<Collider2D> (), true);
				
				float hy = 400;
				float hx = Random.Range (-100f, 100f); 
				
				emptyBulletGameObject.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (hx, hy));
		}
	}
	
	public void PlayShotgunWeaponWmptyBulletThrow(bool playFlag)
	{
		if (MatchSettingsManager.OnlinePlaying) {
				GetComponent<NetworkView> ().RPC ("PlayShotgunWeaponWmptyBulletThrowRPC", RPCMode.AllBuffered, GetComponent<NetworkView> ().viewID, playFlag);
		} else {
				ShotgunWeaponEmptybulletThrow ();
		}
	}

	/// <summary>
	/// True starts the loop clip on this object's first AudioSource and begins the playlist. False
	/// stops that source and plays the end-casing clip through EndMinigunPlaylist.
	/// </summary>
	public void StartMinigun (bool startFlag) {
		if( startFlag ) {
				GetComponent<AudioSource> ().clip = MinigunLoopClip;
				GetComponent<AudioSource> ().Play ();
				// Start the minigun playlist
				StartMinigunPlaylist();
		}
		else{
				GetComponent<AudioSource> ().Stop ();
				EndMinigunPlaylist();
		}
	}
	
	private void StartMinigunPlaylist () {
		if( gunAudioSource ) {
			// Start playlist
			gunAudioSource.loop = false;
			// Needs a non-empty gunPlaylistAudioClips.
			gunAudioSource.clip = gunPlaylistAudioClips[playListCounter];
			gunAudioSource.Play();
			// Set the next call back
			Invoke ("MinigunAudioPlayilystPlaying", gunAudioSource.clip.length);
		}
	}
	
	private void MinigunAudioPlayilystPlaying () {
		playListCounter++;
		if( playListCounter == gunPlaylistAudioClips.Length ) {
			playListCounter = 0;
		}
		StartMinigunPlaylist();
	}
	
	private void EndMinigunPlaylist () {
		
		if( gunAudioSource ) {
			if( gunAudioSource.isPlaying ) {
				gunAudioSource.Stop();
			}
			// Cancels the pending step so the playlist does not restart after the end clip.
			if( IsInvoking("MinigunAudioPlayilystPlaying") ) {
				CancelInvoke ("MinigunAudioPlayilystPlaying");
			}
			gunAudioSource.clip = gunEndEmptyBulletAudioClip;
			gunAudioSource.Play();
		}
		
	}

	/// <summary>
	/// Cancels any pending MinigunLoop or StopMinigunAtTime, plays a random non-looping end clip
	/// and ends the playlist.
	/// </summary>
	private void StopMinigun()
	{
		if (IsInvoking ("MinigunLoop")) {
				CancelInvoke ("MinigunLoop");
		}
		if (IsInvoking ("StopMinigunAtTime")) {
				CancelInvoke ("StopMinigunAtTime");
		}

		
		GetComponent<AudioSource>().Stop();
		GetComponent<AudioSource>().loop = false;
		GetComponent<AudioSource>().clip = EndMinigunClips[Random.Range(0, EndMinigunClips.Length)];
		GetComponent<AudioSource>().Play();

		MinigunStarted = false;
		
		// Stop the minigun audio playlist!!
		EndMinigunPlaylist();
		
	}

	private void StopMinigunAtTime()
	{
		// StopMinigun is called only while MinigunStarted is set; the flags and playlist are
		// cleared either way.
		if (MinigunStarted) {
			StopMinigun();
		}
		NeedCooldown = false;
		IsMinigunReady = false;
		
		EndMinigunPlaylist();
	}

	private void MinigunLoop()
	{
		IsMinigunReady = true;
		GetComponent<AudioSource>().clip = MinigunLoopClip;
		GetComponent<AudioSource>().loop = true;
		GetComponent<AudioSource>().Play();
		// Stops automatically after MinigunShootTime unless StopMinigun cancels this first.
		Invoke ("StopMinigunAtTime",MinigunShootTime); 
		
	}

	private void ChargeMinigunAgain()
	{
	}

	[RPC] 
	private void PlayWeaponWmptyBulletThrowRPC ( NetworkViewID networkViewId, bool playFlag )
	{
		GameObject viking = NetworkView.Find (networkViewId).gameObject;

		// GetComponentInChildren also checks the found object itself, so this reaches the first
		// WeaponProperties in that object or its children.
		viking.GetComponentInChildren<WeaponProperties> ().WeaponEmptyBulletThrow ();
	}

	[RPC] 
	private void PlayShotgunWeaponWmptyBulletThrowRPC ( NetworkViewID networkViewId, bool playFlag )
	{
		GameObject viking = NetworkView.Find (networkViewId).gameObject;
		viking.GetComponentInChildren<WeaponProperties> ().ShotgunWeaponEmptybulletThrow ();
	}

	public void ReloadAnim()
	{
		// Waits 0.3 seconds before the reload sound and trigger; shotgun reloads wait 0.5 seconds.
		Invoke ("ReloadCallback",0.3f);
	}
	
	public void ShotgunReloadAnim()
	{
		Invoke ("ShotgunReloadCallback",0.5f);
	}

	public void RocketLauncherReloadAnim()
	{
		GetComponent<Animator>().SetTrigger ("rocket");
	}

	private void ReloadCallback()
	{			
			// Index 1 is this object's second AudioSource, so the object needs at least two.
			GetComponents<AudioSource>()[1].clip = CustomReloadClips[Random.Range(0, CustomReloadClips.Length)];
			GetComponents<AudioSource>()[1].Play();
		
		if(MatchSettingsManager.OnlinePlaying)
		{
					// The RPC is skipped once the Viking is dead; offline, the trigger is set
					// directly.
					if( ! vikingsController.IsDead ) {
					GetComponent<NetworkView>().RPC ("ReloadCallbackRPC", RPCMode.AllBuffered, GetComponent<NetworkView>().viewID);
					}
		}
		else
		{
			GetComponent<Animator>().SetTrigger ("reload");
		}
	}
	
	private void ShotgunReloadCallback()
	{
			GetComponents<AudioSource>()[1].clip = CustomReloadClips[Random.Range(0, CustomReloadClips.Length)];
			GetComponents<AudioSource>()[1].Play();
		if(MatchSettingsManager.OnlinePlaying)
		{
					if( ! vikingsController.IsDead ) {
					GetComponent<NetworkView>().RPC ("ShotgunReloadCallbackRPC", RPCMode.AllBuffered, GetComponent<NetworkView>().viewID);
					}
		}
		else
		{
			GetComponent<Animator>().SetTrigger ("shotgunreload");
		}
	}
	
	private void RocketLauncherReloadSoundCallback()
	{			
			GetComponents<AudioSource>()[1].clip = CustomReloadClips[Random.Range(0, CustomReloadClips.Length)];
			GetComponents<AudioSource>()[1].Play();
		
	}

	[RPC]
	private void ReloadCallbackRPC(NetworkViewID viewId)
	{
			// The owner already played the sound in ReloadCallback, so only the other peers play
			// it here. Every peer sets the trigger.
			if (!GetComponent<NetworkView>().isMine) {
					GetComponents<AudioSource>()[1].clip = CustomReloadClips[Random.Range(0, CustomReloadClips.Length)];
					GetComponents<AudioSource>()[1].Play();
			}
			
			GetComponent<Animator>().SetTrigger ("reload");
	}
	
	[RPC]
	private void ShotgunReloadCallbackRPC(NetworkViewID viewId)
	{
		if(!GetComponent<NetworkView>().isMine)
		{
															GetComponents<AudioSource>()[1].clip = CustomReloadClips[Random.Range(0, CustomReloadClips.Length)];
															GetComponents<AudioSource>()[1].Play();
		}
		
		GetComponent<Animator>().SetTrigger ("shotgunreload");
		
	}
	
	
	// Update is called once per frame
	void Update () {
			
		// Any GunWeaponObject rotation set elsewhere is replaced with identity on each Update.
		GunWeaponObject.transform.localRotation = Quaternion.Euler(0, 0, 0);

	}

	/// <summary>
	/// Records the flag and forwards it to PlaySfx. Automatic weapons start or end the playlist,
	/// while other weapons play the end-casing clip on every call, whether playFlag is true or
	/// false.
	/// </summary>
	public void PlayShoot(bool playFlag)
	{
		ShootSoundIsPlaying = playFlag;

		PlaySfx(playFlag);

		if (isAutomatic) {
			if( playFlag ) {
				StartMinigunPlaylist();
			}
			else {
				EndMinigunPlaylist();
			}
		}
		else {
			       if( gunAudioSource ) {
						gunAudioSource.clip = gunEndEmptyBulletAudioClip;
						gunAudioSource.Play();
				 }
		}
	}

	public void PlayMinigunShoot(bool Flag)
	{
	}
	
	
	public void RotateGunDown(bool rotateFlag)
	{
		// True applies the shoot-down angle, the offset and the flamethrower shoot-down pose.
		// False zeroes the gun and restores the pose saved in Start.
		if( rotateFlag == true ) {
			GunWeaponObject.transform.localRotation = Quaternion.Euler(0, 0, WeaponShootDownGunRotationAngle);
			GunWeaponObject.transform.localPosition = new Vector2(GunWeaponObjectDeltaPos.x, GunWeaponObjectDeltaPos.y);
			if( GetComponentInChildren<FlameThrowerParticleCollider>() ) {
				GameObject colliderObject = GetComponentInChildren<FlameThrowerParticleCollider>().gameObject;
				colliderObject.transform.localRotation = Quaternion.Euler (flameThrowerShootDownAngles); // new flame thrower angles
				colliderObject.transform.localPosition = flamethrowerShootDownPos; 	
			}
		} else {
			GunWeaponObject.transform.localRotation = Quaternion.Euler(0, 0, 0);
			GunWeaponObject.transform.localPosition = new Vector2(0, 0);
			if( GetComponentInChildren<FlameThrowerParticleCollider>() ) {
				GameObject colliderObject = GetComponentInChildren<FlameThrowerParticleCollider>().gameObject;
				colliderObject.transform.localRotation = Quaternion.Euler (prevFlameThrowerShootDownAngles); // reset flame thrower angles
				colliderObject.transform.localPosition = prevFlamethrowerShootDownPos; 	
			}
		}
	}
	
}
