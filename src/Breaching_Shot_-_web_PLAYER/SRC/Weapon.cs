/*
 * Manages the weapon a viking holds: it builds the held weapon model from a picked-up item type,
 * fires projectiles when Shoot is pressed or released, throws grenades, and drops or throws the
 * weapon item back into the level. GotWeapon or GotWeaponOnline must run before Shoot, because
 * they set CurrentWeaponItemType, CurrentWeaponObject and BulletSpawner, and every shot path reads
 * them. LateUpdate runs each frame: it copies the owner's facing, rotates the weapon mount, prunes
 * finished bullets and fades the reload tint. Rifle and minigun fire repeatedly through
 * InvokeRepeating on the method names "RifleShoot" and "MinigunShoot"; releasing the trigger,
 * unpausing, equipping and resetting each cancel those repeats. Online play spawns objects through
 * Network.Instantiate and mirrors the spawner sprite and the flame through buffered RPCs.
 */
using System.Collections.Generic;
using UnityEngine;

public class Weapon : MonoBehaviour {
	/// <summary>
	/// While a grenade is held, facing 3 or 4 is remembered for this long after it ends. The
	/// counter is set to 0.1 and falls at 0.3 per second, and GrenadeShoot keeps using the
	/// remembered facing while the counter is at least 0.02. That lasts (0.1 - 0.02) / 0.3 ≈ 0.27 s
	/// after the viking stops facing that way.
	/// </summary>
	private const float grenadeCharacterFacingTime = 0.1f;
	private const float grenadeCharacterFacingTimeDecreaseSpeed = 0.3f;

	/// <summary>
	/// Weapon stats object that each shot path creates anew for its type. Bullets read damage from
	/// it, repeating fire reads shootRate, and CooldownWeaponAfterShoot reads CooldownDelta;
	/// TeleportWeapon reads weaponType to detect the flamethrower.
	/// </summary>
	private AbstractWeapon CurrentWeapon;

	//weapon properties
	public GameObject PistolBulletPrefab;
	/// <summary>
	/// Projectile prefabs, one per firing type; Shoot, RifleShoot, MinigunShoot, FlameThrowerShoot
	/// and GrenadeShoot each spawn their own.
	/// </summary>
	public GameObject RifleBulletPrefab;
	public GameObject SniperBulletPrefab;
	public GameObject ShotgunBulletPrefab;
	public GameObject MinigunBulletPrefab;
	public GameObject FlameThrowerBulletPrefab;
	public GameObject GrenadeLauncherBulletPrefab;
	public GameObject Grenade;
	/// <summary>
	/// The type that was equipped last. GotWeapon and GotWeaponOnline set it to the new type only
	/// at their very end, so DismantleWeapon, ThrowWeapon and ShowMaleeHand still see the type
	/// being dropped.
	/// </summary>
	Item.ItemType previousWeaponType;
	/// <summary>
	/// Spawn point for shots: the first child of the weapon model's last child, or a child of the
	/// grenade sprite. Its SpriteRenderer is switched on when a shot fires and off on release or
	/// cooldown.
	/// </summary>
	private GameObject BulletSpawner;

	//weapon assets
	public Sprite PistolSprite;
	/// <summary>
	/// Weapon models that GotWeapon instantiates under WeaponSpriteObject; GrenadeGameObject and
	/// SwordSprite are already in the rig, and the code only shows or hides them.
	/// </summary>
	public GameObject PistolGameOBject;
	public GameObject GrenadeGameObject;
	public GameObject SwordSprite;
	public GameObject RifleGameObject;
	public GameObject ShotgunGameObject;
	public GameObject MinigunGameObject;
	public GameObject RocketLauncherGameObject;
	public GameObject FlameThrowerGameObject;
	public GameObject SniperGameObject;

	//weapon prefab
	public GameObject PistolItemPrefab;
	/// <summary>
	/// Pickup item prefabs that ThrowWeapon spawns when a weapon is dropped, chosen by
	/// previousWeaponType.
	/// </summary>
	public GameObject RifleItemPrefab;
	public GameObject SniperItemPrefab;
	public GameObject ShotgunItemPrefab;
	public GameObject MinigunItemPrefab;
	public GameObject FlameThrowerItemPrefab;
	public GameObject GrenadeLauncherItemPrefab;
	public GameObject GrenadeItemPrefab;

	/// <summary>
	/// Projectiles spawned by this weapon. Start creates the list, so Shoot and GrenadeShoot must
	/// not run before Start. UpdateBullets prunes it offline.
	/// </summary>
	private List<GameObject> BulletsArray;
	//current weapon object 
	[HideInInspector]
	public GameObject CurrentWeaponObject;
	/// <summary>
	/// Type of the weapon currently equipped. GotWeapon assigns it first, before it drops the old
	/// weapon.
	/// </summary>
	Item.ItemType CurrentWeaponItemType;

	public GameObject WeaponSpriteObject;
	public GameObject LeftHandIdle;
	public GameObject RightHandIdle;

	/// <summary>
	/// Facing value stored just before the last frame when facing was 3 or 4; GrenadeShoot uses it
	/// while the facing counter is still high enough.
	/// </summary>
	private int previousCharacterFacing;
	/// <summary>
	/// Copied from WeaponOwner.facing in every LateUpdate. Shoot and the shot paths also overwrite
	/// it with their characterFacing argument.
	/// </summary>
	private int CurrentCharacterFacing;
	public int CurrentCharacterFacingGetter {
		get { return CurrentCharacterFacing; }
	}
	private int grenadeCharacterFacing;

	/// <summary>
	/// Throw strength for the next grenade. Pressing the grenade trigger resets it to the start
	/// value, and GrenadeShootStrengthIncrease raises it while the trigger is held.
	/// </summary>
	private float grenadeShootStrength = Globals.GrenadeDamageIncreaserStartVal;
	/// <summary>
	/// Counts down from grenadeCharacterFacingTime toward 0; it is refilled on every frame with
	/// facing 3 or 4.
	/// </summary>
	private float grenadeCharacterFacingCounter = 0;

	/// <summary>
	/// Checked before repeating fire, flame or minigun spin-up starts. Release, unpause, equip and
	/// reset set it back to false.
	/// </summary>
	private bool FullAutoShoot;

	/// <summary>
	/// The mount's resting local position. RotateWeapon restores it whenever the weapon is not
	/// aimed up or down, and ResetWeapon restores it too.
	/// </summary>
	private Vector3 StartWeaponPosition;

	//weapon owner
	[HideInInspector]
	public VikingsController WeaponOwner;

	//flag whether a viking have a weapon
	[HideInInspector]
	public bool WeGotWeapon;

	//bullet spawner delta
	public Vector2 WeaponDeltaz;
	/// <summary>
	/// X offsets for the spawn point while facing 4: RifleShoot and MinigunShoot add x when
	/// horizontalFacing is 1 and y otherwise. Both are added to this mount's world x.
	/// </summary>
	public Vector2 MinigunShootDownWeaponDeltas;

	/// <summary>
	/// Grenades left. GrenadeShoot decrements it and dismantles at zero. DismantleWeapon copies it
	/// to lastGrenadeCount and then zeroes it, so a grenade item picked up again can restore the
	/// saved count.
	/// </summary>
	private int GrenadeCounter;
	private int lastGrenadeCount;

	WeaponController weaponAnimatinController;

	/// <summary>
	/// Unity calls OnEnable before Start, so both set StartWeaponPosition and the animation
	/// controller. Only Start creates BulletsArray and sets bulletDeltaX.
	/// </summary>
	private void Start() {
		StartWeaponPosition = transform.localPosition;
		weaponAnimatinController = transform.GetChild(0).gameObject.GetComponent<WeaponController>(); 
		BulletsArray = new List<GameObject>();
		bulletDeltaX = 1.0f;
	}


	//pause weapons sounds and shooting on pause
	//resume weapons sounds and character shooting on unpause
	Dictionary<AudioSource,bool> pauseStates = new Dictionary<AudioSource, bool>();
	/// <summary>
	/// Pass true to pause and false to resume. Pausing only pauses sounds. Resuming restarts those
	/// sounds and then stops minigun, rifle and flamethrower fire, so a trigger held across the
	/// pause must be pressed again.
	/// </summary>
	public void PauseWeapon(bool pauseFlag){
		if(pauseFlag){
			AudioSource[] audios = GetComponentsInChildren<AudioSource> ();
			foreach(AudioSource au in audios){
				// The entry is reset to false for every source first, so a sound left from an
				// earlier pause is not restarted unless it is playing now.
				pauseStates [au] = false;
				if(au.isPlaying ){
					au.Pause ();
					pauseStates [au] = true;
				}
			}
		} else {
			AudioSource[] audios = GetComponentsInChildren<AudioSource> ();
			foreach(AudioSource au in audios){
				if(pauseStates[au]){
					au.Play ();
					pauseStates [au] = false;
				}
			}
			// The minigun is also spun down through WeaponProperties so its sound and animation
			// stop with the repeating fire.
			if (IsInvoking ("MinigunShoot")) {
				CancelInvoke ("MinigunShoot");
				FullAutoShoot = false;
				CurrentWeaponObject.GetComponent<WeaponProperties>().StartMinigun(false);
			}
			if (IsInvoking ("RifleShoot")) {
				CancelInvoke ("RifleShoot");
				FullAutoShoot = false;
			}
			// The flame is a particle stream, not an invoke, so it is stopped directly and only
			// when a flamethrower is held.
			if (WeGotWeapon && CurrentWeaponItemType == Item.ItemType.FlameThrower) {
				EnableFlameThrowerFlame (false);
				CurrentWeaponObject.GetComponent<WeaponProperties>().PlayShoot (false);
				FullAutoShoot = false;
			}
		}
	}

	private void OnEnable(){
		// The owner is found two levels up the hierarchy, and the weapon animation controller is
		// on the first child. Moving this object elsewhere in the rig breaks both lookups.
		WeaponOwner = transform.parent.parent.GetComponent<VikingsController>();
		StartWeaponPosition = transform.localPosition;
		weaponAnimatinController = transform.GetChild(0).gameObject.GetComponent<WeaponController>();
	}

	//called whem meany attack
	public void MaleeAttack(bool MaleeAttackFlag){
		if(!MaleeAttackFlag && WeGotWeapon){
			return;
		}
		if (MaleeAttackFlag) {
			weaponAnimatinController.Shoot (WeaponController.ShootAnimationType.Malee, true);
		}
		ShowMaleeHand (MaleeAttackFlag,false);
	}
	/// <summary>
	/// Switches only SpriteRenderers tagged "malee" or "weaponSpr" under the left idle hand, the
	/// right idle hand and this object. The right hand is touched only for two-handed weapons or
	/// the two vikings named in the check. The last loop sets every tagged sprite under this object
	/// to the inverse of gotTwoHandedWeapon after the hand loops, so it decides the final state of
	/// any hand sprite that is also under this object.
	/// </summary>
	public void ShowMaleeHand(bool showHandFlag, bool gotTwoHandedWeapon){
		//left hand
		Component[] leftHandSprites = LeftHandIdle.GetComponentsInChildren<SpriteRenderer> ();
		Component[] handSprites = GetComponentsInChildren<SpriteRenderer> (); 
		Component[] rightHandSprites = RightHandIdle.GetComponentsInChildren<SpriteRenderer> ();
		foreach(SpriteRenderer sr in leftHandSprites){
			if(sr.gameObject.tag == "malee" || sr.gameObject.tag == "weaponSpr"){
				// Showing while a weapon is held: grenades show the hand. For the two vikings
				// named in the check, a pistol hides only the sword and leaves the hand as it is;
				// every other case hides the hand.
				if(showHandFlag){
					if(CurrentWeaponItemType == Item.ItemType.ThrowGrenade){
						sr.enabled = showHandFlag;
					}else{
						if(WeaponOwner.VikingName == "Alessa" || WeaponOwner.VikingName == "Olaf"){
							if(CurrentWeaponItemType == Item.ItemType.Pistol){
								SwordSprite.GetComponent<SpriteRenderer> ().enabled = false;
							}else{
								sr.enabled = !showHandFlag;
							}
						}else{
							sr.enabled = !showHandFlag;
						}
					}
				}else if(!showHandFlag){
					if(previousWeaponType == Item.ItemType.ThrowGrenade){
						sr.enabled = !showHandFlag;
					} else {
						// Hiding: the result comes down to enabled = !WeGotWeapon. DismantleWeapon
						// clears WeGotWeapon before it calls this, so a dropped rifle gives
						// enabled = true and the bare hands come back.
						sr.enabled = !WeGotWeapon ? !showHandFlag : showHandFlag;
					}
				}
			}
		}

		//right hand
		if(gotTwoHandedWeapon || WeaponOwner.VikingName == "Alessa" || WeaponOwner.VikingName == "Olaf"){
			foreach (SpriteRenderer sr in rightHandSprites) {
				if (sr.gameObject.tag == "malee" || sr.gameObject.tag == "weaponSpr") {
					if (showHandFlag) {
						// Same rule as the left hand: a grenade shows the right hand and any other
						// weapon hides it.
						sr.enabled = CurrentWeaponItemType == Item.ItemType.ThrowGrenade ? showHandFlag : !showHandFlag;
					} else if (!showHandFlag) {
						if (previousWeaponType == Item.ItemType.ThrowGrenade) {
							sr.enabled = !showHandFlag;
						} else {
							sr.enabled = !WeGotWeapon ? !showHandFlag : showHandFlag;
						}
					}
				}
			}
		}
		// Worked case: equipping a rifle passes gotTwoHandedWeapon = true, so the tagged sprites
		// here are disabled. A pistol passes false, so they are enabled.
		foreach(SpriteRenderer sr in handSprites){
			if(sr.gameObject.tag == "malee" || sr.gameObject.tag == "weaponSpr"){
				sr.enabled = !gotTwoHandedWeapon;
			}
		}
	}
	//return right hand after viking super is end
	public void ReturWeaponAfterSuperUse(){
		//left hand
		Component[] leftHandSprites = LeftHandIdle.GetComponentsInChildren<SpriteRenderer> ();
		Component[] handSprites = GetComponentsInChildren<SpriteRenderer> (); 
		foreach(SpriteRenderer sr in leftHandSprites){
			if(sr.gameObject.tag == "malee" || sr.gameObject.tag == "weaponSpr"){
				sr.enabled = false;
			}
		}

		//right hand
		foreach(SpriteRenderer sr in handSprites){
			if(sr.gameObject.tag == "malee" ){
				sr.enabled = false;
			}
			if(sr.gameObject.tag == "weaponSpr") {
				sr.enabled = true;
			}
		}
	}

	//remove destroyed bullets from memory
	private void UpdateBullets(){
		if(MatchSettingsManager.OnlinePlaying){
			return;
		}
		if(BulletsArray.Count > 0){
			for(int i = 0; i < BulletsArray.Count;i++){
				if(BulletsArray[i].gameObject == null){
					return; 
				}
				if(BulletsArray[i].gameObject.GetComponent<Bullet>().Destroyed){
					BulletsArray[i].gameObject.GetComponent<Bullet>().DestroyBullet();
					BulletsArray.RemoveAt(i);
					break;
				}
			}
		}
	}
	/// <summary>
	/// MoveTowards never passes 0, so the counter settles at 0 rather than going negative. At 60
	/// fps it drops about 0.005 per frame.
	/// </summary>
	void UpdateGrenadeFacingCounter(){
		grenadeCharacterFacingCounter = Mathf.MoveTowards(grenadeCharacterFacingCounter,0.0f,Time.deltaTime * grenadeCharacterFacingTimeDecreaseSpeed);
	}
	/// <summary>
	/// Every frame with facing 3 or 4 refills the counter and records that facing. The decay then
	/// runs on the same frame, so the stored value is already slightly below 0.1.
	/// </summary>
	void UpdateGrenadeFacing(){
		if(CurrentCharacterFacing == 3 || CurrentCharacterFacing == 4){
			grenadeCharacterFacingCounter = grenadeCharacterFacingTime;
			previousCharacterFacing = CurrentCharacterFacing;
		}
		UpdateGrenadeFacingCounter();
	}

	/// <summary>
	/// The owner's facing is copied first so that grenade memory and rotation use this frame's
	/// value. Shoot may overwrite it later in the frame from its argument.
	/// </summary>
	private void LateUpdate(){
		CurrentCharacterFacing = WeaponOwner.facing;
		UpdateGrenadeFacing();
		RotateWeapon();
		UpdateBullets();
		CooldownWeaponAfterShoot();

		// Draws the spawner-to-model line that the ground linecast in the shot paths tests,
		// visible only in the Scene view.
		if(BulletSpawner && CurrentWeaponObject)
		Debug.DrawLine(BulletSpawner.transform.position,CurrentWeaponObject.transform.position,Color.red);
	}

	//rotate weapon on character to up and down direction
	private void RotateWeapon(){
		if(WeGotWeapon){
			Vector2 curRotDelta = CurrentWeaponItemType == Item.ItemType.ThrowGrenade ? 
				new Vector2(3,8) : CurrentWeaponObject.GetComponent<WeaponProperties>().WeaponUpRotateDelta;
			if(CurrentCharacterFacing == 3){
				transform.localPosition = new Vector3(curRotDelta.x,curRotDelta.y,transform.localPosition.z);
				transform.localRotation = Quaternion.Euler(transform.localRotation.x,transform.localRotation.y,90.0f);
			} else {
				// Exact comparison with (0, -GravityConst): if the level changes gravity to any
				// other vector, aiming down is skipped and the mount stays in its resting pose
				// even when facing 4.
				if(Physics2D.gravity == new Vector2(0,-Globals.GravityConst)){
					if(CurrentCharacterFacing == 4){
						Vector2 curDownRotDelta =CurrentWeaponItemType == Item.ItemType.ThrowGrenade ? 
							new Vector2(3,8) : CurrentWeaponObject.GetComponent<WeaponProperties>().WeaponDownRotateDelta;
						CurrentWeaponObject.GetComponent<WeaponProperties>().RotateGunDown(true);
						transform.localPosition = new Vector3(curDownRotDelta.x,curDownRotDelta.y,transform.localPosition.z);
						transform.localRotation = Quaternion.Euler(transform.localRotation.x,transform.localRotation.y,CurrentWeaponObject.GetComponent<WeaponProperties>().WeaponShootDownRotationAngle);
					}else {
						CurrentWeaponObject.GetComponent<WeaponProperties>().RotateGunDown(false);
						transform.localRotation = Quaternion.Euler(transform.localRotation.x,transform.localRotation.y,0.0f);
						transform.localPosition = StartWeaponPosition;
					}
				} else {
					transform.localRotation = Quaternion.Euler(transform.localRotation.x,transform.localRotation.y,0.0f);
					transform.localPosition = StartWeaponPosition;
				}
			}
		}
	}


	//called when player click dismantle weapon button
	public void DropWeapon(){
		if(WeGotWeapon || GrenadeCounter != 0){
			DismantleWeapon();
			ThrowWeapon();
		}
	}

	/// <summary>
	/// Online variant: it removes the held weapon locally without spawning a thrown pickup.
	/// </summary>
	public void DropWeaponOnline(int weaponIndex){
		if(WeGotWeapon || GrenadeCounter != 0){
			DismantleWeapon();
		}
	}

	//called when viking get Level Teleport or Online Player try to dash
	public void TeleportWeapon(bool teleportFalg){
		if(!WeGotWeapon){
			return;
		}

		//fex for fire thrower
		if(!teleportFalg && CurrentWeapon != null && CurrentWeapon.weaponType == AbstractWeapon.WeaponType.FlameThrowerWeaponType){
			if(CurrentWeaponObject){
				// The particle system is the third child of the model's last child; the model
				// prefab must keep that layout.
				ParticleSystem ps = CurrentWeaponObject.transform.GetChild(CurrentWeaponObject.transform.childCount - 1).GetChild(2).gameObject.GetComponent<ParticleSystem>();
				if(ps){
					if(ps.isPlaying){
						ps.Pause();
					}
					Invoke("ResumeFlameThrowerShootInTime",Time.deltaTime);
				}
			}
		}
	}

	/// <summary>
	/// Resumes only if the particle system is still paused, so a flame stopped in the meantime
	/// stays stopped.
	/// </summary>
	private void ResumeFlameThrowerShootInTime(){
		if(CurrentWeaponObject){
			ParticleSystem ps = CurrentWeaponObject.transform.GetChild(CurrentWeaponObject.transform.childCount - 1).GetChild(2).gameObject.GetComponent<ParticleSystem>();
			if(ps.isPaused){
				ps.Play ();
			}
		}
	}
	/// <summary>
	/// Runs only on the owning peer. It finds the thrown item by its network view and turns off
	/// collision between the item's first-child BoxCollider2D and the BoxCollider2D of every object
	/// tagged "Player".
	/// </summary>
	[RPC]
	private void SetThrownItemOnlineProperties(NetworkViewID thrownItemNetworkViewId){
		NetworkView viewObject;
		if(!GetComponent<NetworkView>().isMine){
			return;
		}
		viewObject = NetworkView.Find(thrownItemNetworkViewId);
		GameObject thrownItem = viewObject.gameObject;
		GameObject[] playerObjectArray = GameObject.FindGameObjectsWithTag("Player");
		if (playerObjectArray.Length > 0) {
			foreach (GameObject playerObject in playerObjectArray) {
				Physics2D.IgnoreCollision(thrownItem.transform.GetChild(0).gameObject.GetComponent<BoxCollider2D>(), 
				                          playerObject.GetComponent<BoxCollider2D>(), 
				                          true);
			}
		}
	}

	/// <summary>
	/// Spawns a pickup for the dropped type at the owner's horizontal facing offset in x and, in y,
	/// 1.8 times the owner's collider height above this mount. A collider 2 units tall puts it 3.6
	/// units up. The item is then launched with a force of 450 along x and 450 up.
	/// </summary>
	private void ThrowWeapon(){
		GameObject wpn = null;
		switch(previousWeaponType){
		case Item.ItemType.Pistol: wpn = PistolItemPrefab; break;
		case Item.ItemType.Rifle: wpn = RifleItemPrefab; break;
		case Item.ItemType.Sniper: wpn = SniperItemPrefab; break;
			case Item.ItemType.MiniGun: wpn = MinigunItemPrefab; break;
		case Item.ItemType.ThrowGrenade: wpn = GrenadeItemPrefab; break;
		case Item.ItemType.RocketLauncher: wpn = GrenadeLauncherItemPrefab; break;
		case Item.ItemType.FlameThrower: wpn = FlameThrowerItemPrefab; break;
		case Item.ItemType.Shotgun: wpn = ShotgunItemPrefab; break;
		}
		float ThrowDeltaY = 1.8f;
		float trowForce = 450f;
		GameObject thrownItem = null;
		// Offline the item's Animator is turned off. Online the item is spawned for all peers,
		// pushed along -horizontalFacing, and the method returns before the player-collision step
		// below.
		if(!MatchSettingsManager.OnlinePlaying){
			thrownItem = Instantiate(wpn, new Vector2(transform.position.x + WeaponOwner.horizontalFacing,transform.position.y + ThrowDeltaY * transform.parent.parent.GetComponent<Collider2D>().bounds.size.y), Quaternion.identity) as GameObject;
			if(thrownItem.GetComponent<Animator>()){
				thrownItem.GetComponent<Animator>().enabled = false;
			}
		}else{
			thrownItem = Network.Instantiate(wpn, new Vector2(transform.position.x + WeaponOwner.horizontalFacing,transform.position.y + ThrowDeltaY * transform.parent.parent.GetComponent<Collider2D>().bounds.size.y), Quaternion.identity,0) as GameObject;
			thrownItem.transform.GetChild(0).gameObject.GetComponent<Collider2D>().enabled = true;
			thrownItem.GetComponent<Rigidbody2D>().isKinematic = false;
			thrownItem.GetComponent<Rigidbody2D>().AddForce(new Vector2(-WeaponOwner.horizontalFacing*trowForce,trowForce));
			thrownItem.GetComponent<Item>().ThrownItem = true;
			thrownItem.GetComponent<Item>().PlayItemThrowSound();
			return;
		}
		// Every "Player" object ignores the thrown item's collider, so the throw does not hit the
		// vikings.
		GameObject[] playerObjectArray = GameObject.FindGameObjectsWithTag("Player");
		if (playerObjectArray.Length > 0) {
			foreach (GameObject playerObject in playerObjectArray) {
				Physics2D.IgnoreCollision(thrownItem.transform.GetChild(0).gameObject.GetComponent<BoxCollider2D>(), 
				                          playerObject.GetComponent<BoxCollider2D>(), 
				                          true);
			}
		}
		thrownItem.transform.GetChild(0).gameObject.GetComponent<Collider2D>().enabled = true;
		thrownItem.GetComponent<Rigidbody2D>().isKinematic = false;
		int throwDirection = 0;
		// The euler angle is cast to int, which truncates: 180.4 becomes 180 and throws toward +x,
		// while 179.9 becomes 179 and throws toward -x.
		int spriteAngleY = (int)WeaponOwner.SpriteObject.transform.localRotation.eulerAngles.y;
		if(spriteAngleY == 180 ){
			throwDirection = 1;
		}else{
			throwDirection = -1;
		}
		thrownItem.GetComponent<Rigidbody2D>().AddForce(new Vector2(throwDirection*trowForce,trowForce));
		thrownItem.GetComponent<Item>().ThrownItem = true;
		thrownItem.GetComponent<Item>().PlayItemThrowSound();
	}

	//called when weapon drops
	private void DismantleWeapon(){
		if(WeaponSpriteObject.transform.childCount > 0){
			Destroy(WeaponSpriteObject.transform.GetChild(0).gameObject);
		}
		transform.parent.parent.gameObject.GetComponent<VikingsController>().DismantleWeapon();
		WeGotWeapon = false;
		// Grenades and pistols count as one-handed; every other type counts as two-handed.
		bool gotTwoHandedWeapon = (previousWeaponType == Item.ItemType.ThrowGrenade || 
								   previousWeaponType == Item.ItemType.Pistol) ? false : true;
		ShowMaleeHand(false,gotTwoHandedWeapon);
		WeaponSpriteObject.GetComponent<SpriteRenderer>().enabled = false;

		//grenade weapon
		if(previousWeaponType == Item.ItemType.ThrowGrenade){
			GrenadeGameObject.GetComponent<SpriteRenderer>().enabled = false;
			GrenadeGameObject.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().enabled = false;
			SwordSprite.GetComponent<SpriteRenderer>().enabled = true;
		}
		lastGrenadeCount = GrenadeCounter;
		GrenadeCounter = 0;
	}

	/// <summary>
	/// Network entry point that runs the same local dismantle on the peer receiving it.
	/// </summary>
	[RPC]
	private void DismantleWeaponRPC(int index){
		DismantleWeapon();
	}

	/// <summary>
	/// Hides the spawner sprite after a shot, except for grenades whose spawner is part of the
	/// grenade sprite. Online it also broadcasts a buffered RPC, so peers that join later receive
	/// the hidden state too.
	/// </summary>
	public void WeaponCooldown(){
		if(previousWeaponType != Item.ItemType.ThrowGrenade && BulletSpawner){
			BulletSpawner.GetComponent<SpriteRenderer>().enabled = false;
			if(MatchSettingsManager.OnlinePlaying){
				GetComponent<NetworkView>().RPC("WeaponCooldownRPC",RPCMode.AllBuffered,GetComponent<NetworkView>().viewID, false);
			}
		}
	}

	/// <summary>
	/// The owning peer sets its own spawner sprite and returns. Other peers update the spawner of
	/// the Weapon behind the given view id, and do so only while this weapon's owner is alive.
	/// </summary>
	[RPC]
	private void WeaponCooldownRPC(NetworkViewID viewId, bool enableFlag){
		if(GetComponent<NetworkView>().isMine){
			if(BulletSpawner){
			BulletSpawner.GetComponent<SpriteRenderer>().enabled = enableFlag;
			}
			return;
		}
		if(!WeaponOwner.IsDead){
			NetworkView view = NetworkView.Find(viewId);
			if(view){
				view.gameObject.GetComponent<Weapon>().BulletSpawner.GetComponent<SpriteRenderer>().enabled = enableFlag;
			}
		}
	}

	/// <summary>
	/// Set by sniper, shotgun and rocket shots and blocks their next shot while true.
	/// CooldownWeaponAfterShoot clears it once the tint is back to white; equipping and resetting
	/// also clear it.
	/// </summary>
	bool CooldownFlag;
	/// <summary>
	/// A shot tints the indicator red (1,0,0), and each frame adds deltaTime × CooldownDelta to
	/// green and blue. With CooldownDelta 2 at 60 fps that is about +0.033 a frame, so both reach 1
	/// and the weapon is ready after 0.5 s. It runs only while a model is under WeaponSpriteObject.
	/// </summary>
	private void CooldownWeaponAfterShoot(){
		if(CooldownFlag){
			if(WeaponSpriteObject.transform.childCount > 0){
				SpriteRenderer indicatorSprite = CurrentWeaponObject.transform.GetChild(CurrentWeaponObject.transform.childCount - 1).GetChild(1).gameObject.GetComponent<SpriteRenderer>();
				if(indicatorSprite){
					indicatorSprite.color = new Color(indicatorSprite.color.r,indicatorSprite.color.g + Time.deltaTime * CurrentWeapon.CooldownDelta,indicatorSprite.color.b + Time.deltaTime * CurrentWeapon.CooldownDelta);
					if(indicatorSprite.color.g >= 1.0f){
						if(indicatorSprite.color.b >= 1.0f){
							CooldownFlag = false;
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Entry point for trigger presses (shootFlag true) and releases (false). Pistol, sniper,
	/// shotgun and rocket fire once per press; rifle and minigun start repeating fire; the
	/// flamethrower toggles its stream; a grenade press starts charging and a release throws. The
	/// block after the switch handles release for every type.
	/// </summary>
	public void Shoot(bool shootFlag, Item.ItemType currentWeaponItem, int characterFacing){
		switch(currentWeaponItem){
		case Item.ItemType.Pistol: 
			{
				if(shootFlag){
					// Linecast from the spawner back to the model's pivot. A "Ground" hit means
					// the barrel is inside terrain, and then the shot plays only its effects and
					// recoil without spawning a bullet. This is skipped when facing is 3, or when
					// IsBulletHitToViking reports an enemy on the near side of that ground.
					RaycastHit2D[] hit2DArray = Physics2D.LinecastAll(BulletSpawner.transform.position,
					                                                  new Vector3(CurrentWeaponObject.transform.position.x,CurrentWeaponObject.transform.position.y, BulletSpawner.transform.position.z));
					bool bulletHitToViking = IsBulletHitToViking(hit2DArray);
					foreach(RaycastHit2D hit in hit2DArray){
						if(hit){
							if(CurrentCharacterFacing != 3 && hit.collider.tag == "Ground"){
								if(!bulletHitToViking){
									weaponAnimatinController.Shoot (WeaponController.ShootAnimationType.Auto,true); 
									WeaponOwner.gameObject.GetComponent<VikingsController>().ApplyWeaponRecoilToViking(CurrentWeaponObject.GetComponent<WeaponProperties>().RecoilForce);
									CurrentWeaponObject.GetComponent<WeaponProperties>().vikingsController = WeaponOwner;
									CurrentWeaponObject.GetComponent<WeaponProperties>().PlayWeaponWmptyBulletThrow(true);
									BulletSpawner.GetComponent<SpriteRenderer>().enabled = true;
									CurrentWeaponObject.GetComponent<WeaponProperties>().PlayShoot(true);
									return;
								}
							}
						}
					}
					// The pistol has no cooldown check, so each press spawns a bullet.
					CurrentWeapon = new Pistol(); 
					CurrentWeapon.ParentObject = this.gameObject;
					float bulletSpawnerPosX = BulletSpawner.transform.position.x; 
					Vector2 shootPos = new Vector2(bulletSpawnerPosX,
					                               BulletSpawner.transform.position.y);
					WeaponOwner.gameObject.GetComponent<VikingsController>().ApplyWeaponRecoilToViking(CurrentWeaponObject.GetComponent<WeaponProperties>().RecoilForce);
					weaponAnimatinController.Shoot (WeaponController.ShootAnimationType.Single,true); 
					BulletSpawner.GetComponent<SpriteRenderer>().enabled = true;
					CurrentWeaponObject.GetComponent<WeaponProperties>().vikingsController = WeaponOwner;
					CurrentWeaponObject.GetComponent<WeaponProperties>().PlayWeaponWmptyBulletThrow(true);
					CurrentWeaponObject.GetComponent<WeaponProperties>().PlayShoot(true);
					if(MatchSettingsManager.OnlinePlaying){
						GetComponent<NetworkView>().RPC ("WeaponCooldownRPC",RPCMode.AllBuffered,GetComponent<NetworkView>().viewID, true);
					}
					// Rotation of the spawned bullet: facing 1 → 180°, 3 → -90°, 4 → 90°, anything
					// else → 0°. It uses the facing from LateUpdate, because the argument is
					// stored only a few lines below.
					float instantiateObjectAngle = CurrentCharacterFacing == 1 ? 180 : CurrentCharacterFacing == 3 ? -90 : CurrentCharacterFacing == 4 ? 90 : 0;
					GameObject bullet = null;
					if(MatchSettingsManager.OnlinePlaying){
						bullet = Network.Instantiate(PistolBulletPrefab, shootPos, Quaternion.Euler(0.0f,0.0f,instantiateObjectAngle),0) as GameObject;
					}else{
						bullet = Instantiate(PistolBulletPrefab, shootPos, Quaternion.Euler(0.0f,0.0f,instantiateObjectAngle)) as GameObject;
					}
					Bullet scriptBullet = bullet.GetComponent<Bullet>();
					scriptBullet.DamageIndex = CurrentWeapon.damage; 
					scriptBullet.weapon = CurrentWeapon;
					// Chained assignment: the caller's characterFacing goes into both the bullet
					// and CurrentCharacterFacing.
					scriptBullet.facing = CurrentCharacterFacing = characterFacing; 
					scriptBullet.Shoot = true;
					// When the ground check found an enemy viking in front of the ground, the
					// bullet is flagged so it can pass that ground test.
					scriptBullet.MissGroundRayCheck = bulletHitToViking;
					scriptBullet.ShooterViking = WeaponOwner.gameObject;
					scriptBullet.characterViewId = WeaponOwner.gameObject.GetComponent<NetworkView>().viewID;
					scriptBullet.TeamIndex = WeaponOwner.TeamIndex;
					scriptBullet.VikingName = WeaponOwner.VikingName;
					scriptBullet.playerId = WeaponOwner.PlayerIndex;
					BulletsArray.Add(bullet);
					CurrentWeaponObject.GetComponent<WeaponProperties>().vikingsController = WeaponOwner;
					if(MatchSettingsManager.OnlinePlaying && GetComponent<NetworkView>().isMine){
						CurrentWeaponObject.GetComponent<WeaponProperties>().vikingsController = WeaponOwner;
					}
				}
				break;
			}
		case Item.ItemType.Sniper:
			{
				// Blocked while the reload tint fades. Even the barrel-in-ground branch sets
				// CooldownFlag and the red tint, so a blocked sniper shot still costs a reload.
				if(shootFlag && !CooldownFlag){
					RaycastHit2D[] hit2DArray = Physics2D.LinecastAll(BulletSpawner.transform.position,
					                                                  new Vector3(CurrentWeaponObject.transform.position.x,CurrentWeaponObject.transform.position.y, BulletSpawner.transform.position.z));
					bool bulletHitToViking = IsBulletHitToViking(hit2DArray);
					foreach(RaycastHit2D hit in hit2DArray){
						if(hit){
							if(CurrentCharacterFacing != 3 && hit.collider.tag == "Ground"){
								if(!bulletHitToViking){
									CurrentWeapon = new Sniper();
									weaponAnimatinController.Shoot (WeaponController.ShootAnimationType.Single,true);
									BulletSpawner.GetComponent<SpriteRenderer>().enabled = true;
									WeaponOwner.gameObject.GetComponent<VikingsController>().ApplyWeaponRecoilToViking(CurrentWeaponObject.GetComponent<WeaponProperties>().RecoilForce);
									CooldownFlag = true;
									SpriteRenderer indicatorSprite = CurrentWeaponObject.transform.GetChild(CurrentWeaponObject.transform.childCount - 1).GetChild(1).gameObject.GetComponent<SpriteRenderer>();
									indicatorSprite.color = new Color(1.0f,0.0f,0.0f);
									CurrentWeaponObject.GetComponent<WeaponProperties>().PlayShoot(true);
									CurrentWeaponObject.GetComponent<WeaponProperties>().ReloadAnim();
									CurrentWeaponObject.GetComponent<WeaponProperties>().vikingsController = WeaponOwner;
									CurrentWeaponObject.GetComponent<WeaponProperties>().PlayShotgunWeaponWmptyBulletThrow(true);
									return;
								}
							}
						}
					}
					CurrentWeapon = new Sniper(); CurrentWeapon.ParentObject = this.gameObject;
					float sniperSpawnerPosX = BulletSpawner.transform.position.x;
					Vector2 sniperShootPos = new Vector2(sniperSpawnerPosX,
					                                     BulletSpawner.transform.position.y);
					float instantiateObjectAngle = this.CurrentCharacterFacing == 1 ? 180 : CurrentCharacterFacing == 3 ? -90 : CurrentCharacterFacing == 4 ? 90 : 0;
					WeaponOwner.gameObject.GetComponent<VikingsController>().ApplyWeaponRecoilToViking(CurrentWeaponObject.GetComponent<WeaponProperties>().RecoilForce);
					weaponAnimatinController.Shoot (WeaponController.ShootAnimationType.Single,true);
					BulletSpawner.GetComponent<SpriteRenderer>().enabled = true;
					CooldownFlag = true;
					SpriteRenderer reloadIndicator = CurrentWeaponObject.transform.GetChild(CurrentWeaponObject.transform.childCount - 1).GetChild(1).gameObject.GetComponent<SpriteRenderer>();
					reloadIndicator.color = new Color(1.0f,0.0f,0.0f);
					CurrentWeaponObject.GetComponent<WeaponProperties>().ReloadAnim();
					CurrentWeaponObject.GetComponent<WeaponProperties>().vikingsController = WeaponOwner;
					CurrentWeaponObject.GetComponent<WeaponProperties>().PlayWeaponWmptyBulletThrow(true);
					// The sniper sends the cooldown RPC only from the owning peer while the owner
					// is alive, unlike the pistol, which sends it whenever play is online.
					if(MatchSettingsManager.OnlinePlaying && GetComponent<NetworkView>().isMine && !WeaponOwner.IsDead){
						GetComponent<NetworkView>().RPC ("WeaponCooldownRPC",RPCMode.AllBuffered,GetComponent<NetworkView>().viewID, true);
					}
					GameObject bullet = null;
					if(MatchSettingsManager.OnlinePlaying){
						bullet = Network.Instantiate(SniperBulletPrefab, sniperShootPos, Quaternion.Euler(0.0f,0.0f,instantiateObjectAngle),0) as GameObject;
					}else{
						bullet = Instantiate(SniperBulletPrefab, sniperShootPos, Quaternion.Euler(0.0f,0.0f,instantiateObjectAngle)) as GameObject;
					}
					Bullet scriptBullet = bullet.GetComponent<Bullet>();
					scriptBullet.PlayBulletShootSound();
					scriptBullet.DamageIndex = CurrentWeapon.damage;
					scriptBullet.weapon = CurrentWeapon;
					scriptBullet.facing = CurrentCharacterFacing = characterFacing;
					scriptBullet.Shoot = true;
					scriptBullet.MissGroundRayCheck = bulletHitToViking;
					scriptBullet.ShooterViking = WeaponOwner.gameObject;
					scriptBullet.characterViewId = WeaponOwner.gameObject.GetComponent<NetworkView>().viewID;
					scriptBullet.TeamIndex = WeaponOwner.TeamIndex;
					scriptBullet.VikingName = WeaponOwner.VikingName;
					scriptBullet.playerId = WeaponOwner.PlayerIndex;
					if(MatchSettingsManager.OnlinePlaying && GetComponent<NetworkView>().isMine){
						CurrentWeaponObject.GetComponent<WeaponProperties>().vikingsController = WeaponOwner;
					}
				}
				break;
			}
		case Item.ItemType.RocketLauncher: 
			{ 
				if(shootFlag && !CooldownFlag){
					bulletDeltaX = 2.5f;
					CurrentWeapon = new RocketLauncher(); CurrentWeapon.ParentObject = this.gameObject;
					float shootPosX = BulletSpawner.transform.position.x;
					// The rocket spawn height depends on facing. Facing 4 uses the owner's y minus
					// half its collider height, facing 3 uses the owner's y plus 1.3 heights, and
					// other facings use the spawner's y. With a 2-unit collider at y = 0 that
					// gives -1, 2.6 or the spawner height.
					Vector2 shootPosition = new Vector2(shootPosX,CurrentCharacterFacing == 4 ? WeaponOwner.gameObject.transform.position.y - WeaponOwner.gameObject.GetComponent<Collider2D>().bounds.size.y/2 : 
				                                    	CurrentCharacterFacing == 3 ? WeaponOwner.gameObject.transform.position.y + 1.3f * (WeaponOwner.gameObject.GetComponent<Collider2D>().bounds.size.y)
				                                    	: BulletSpawner.transform.position.y);
					// Rockets use their own rotation table: facing 3 → 90°, 4 → -90°, 1 → 0°,
					// anything else → -180°. These signs are the reverse of the bullet prefabs' 3
					// → -90° and 4 → 90°.
					float instantiateObjectAngle = this.CurrentCharacterFacing == 3 ? 90 : CurrentCharacterFacing == 4 ? -90 : CurrentCharacterFacing == 1 ? 0 : -180;
					GameObject bullet = null;
					if(MatchSettingsManager.OnlinePlaying){
						bullet = Network.Instantiate(GrenadeLauncherBulletPrefab, shootPosition, Quaternion.Euler(0.0f,0.0f,instantiateObjectAngle),0) as GameObject;
					}else{
						bullet = Instantiate(GrenadeLauncherBulletPrefab, shootPosition, Quaternion.Euler(0.0f,0.0f,instantiateObjectAngle)) as GameObject;
					}
					GrenadeLauncher scriptBullet = bullet.GetComponent<GrenadeLauncher>();
					scriptBullet.CurrentWeaponProperties = CurrentWeaponObject.GetComponent<WeaponProperties>();
					scriptBullet.DamageIndex = CurrentWeapon.damage; 
					scriptBullet.weapon = CurrentWeapon;
					scriptBullet.facing = CurrentCharacterFacing = characterFacing; 
					scriptBullet.Shoot = true;
					scriptBullet.characterViewId = WeaponOwner.gameObject.GetComponent<NetworkView>().viewID;
					scriptBullet.TeamIndex = WeaponOwner.TeamIndex;
					scriptBullet.VikingName = WeaponOwner.VikingName;
					scriptBullet.playerId = WeaponOwner.PlayerIndex;
					// The rocket receives the last and second-to-last children of the model's last
					// child as ray transforms; the launcher prefab must keep those at the end of
					// that group.
					Transform ray1 = CurrentWeaponObject.transform.GetChild(CurrentWeaponObject.transform.childCount - 1).GetChild(CurrentWeaponObject.transform.GetChild(CurrentWeaponObject.transform.childCount - 1).childCount - 1);
					Transform ray2 = CurrentWeaponObject.transform.GetChild(CurrentWeaponObject.transform.childCount - 1).GetChild(CurrentWeaponObject.transform.GetChild(CurrentWeaponObject.transform.childCount - 1).childCount - 2);
					scriptBullet.Ray1Transform = ray1;scriptBullet.Ray2Transform = ray2;
					scriptBullet.FirstTargetTry = true;
					BulletsArray.Add(bullet);
					scriptBullet.ShooterViking = WeaponOwner.gameObject;
					WeaponOwner.gameObject.GetComponent<VikingsController>().ApplyWeaponRecoilToViking(CurrentWeaponObject.GetComponent<WeaponProperties>().RecoilForce);
					CooldownFlag = true;
					SpriteRenderer indicatorSprite = CurrentWeaponObject.transform.GetChild(CurrentWeaponObject.transform.childCount - 1).GetChild(1).gameObject.GetComponent<SpriteRenderer>();
					indicatorSprite.color = new Color(1.0f,0.0f,0.0f);
					CurrentWeaponObject.GetComponent<WeaponProperties>().PlayShoot(true);
					if(MatchSettingsManager.OnlinePlaying && GetComponent<NetworkView>().isMine){
						CurrentWeaponObject.GetComponent<WeaponProperties>().vikingsController = WeaponOwner;
					}
					if(MatchSettingsManager.OnlinePlaying){
						GetComponent<NetworkView>().RPC("WeaponCooldownRPC",RPCMode.AllBuffered,GetComponent<NetworkView>().viewID, true);
					}
					if(MatchSettingsManager.OnlinePlaying && GetComponent<NetworkView>().isMine){
						CurrentWeaponObject.GetComponent<WeaponProperties>().vikingsController = WeaponOwner;
					}
					CurrentWeaponObject.GetComponent<WeaponProperties>().RocketLauncherReloadAnim();
				}
				break;
			}
		// A press resets strength to the start value and raises it every 0.01 s; any earlier
		// charge invoke is cancelled first, so charges do not stack. A release triggers the
		// owner's throw animation and stops charging, and leaves the strength as it is for
		// GrenadeShoot to read.
		case Item.ItemType.ThrowGrenade:
			{
				if(!shootFlag){
					RunGrenadeShoot();
					if(IsInvoking("GrenadeShootStrengthIncrease")){
						CancelInvoke("GrenadeShootStrengthIncrease");
					}
				} else {
					grenadeShootStrength = Globals.GrenadeDamageIncreaserStartVal;
					if(IsInvoking("GrenadeShootStrengthIncrease")){
						CancelInvoke("GrenadeShootStrengthIncrease");
					}
					InvokeRepeating("GrenadeShootStrengthIncrease",Time.deltaTime,0.01f);
				}
				break;
			}
		// Works like the sniper: blocked during cooldown, ground-blocked shots still start the
		// reload, and the bullet is marked as a shotgun bullet with number 0.
		case Item.ItemType.Shotgun:
			{
				if(shootFlag && !CooldownFlag){
					RaycastHit2D[] hit2DArray = Physics2D.LinecastAll(BulletSpawner.transform.position,
					                                                  new Vector3(CurrentWeaponObject.transform.position.x,CurrentWeaponObject.transform.position.y, BulletSpawner.transform.position.z));
					bool bulletHitToViking = IsBulletHitToViking(hit2DArray);
					foreach(RaycastHit2D hit in hit2DArray){
						if(hit){
							if(CurrentCharacterFacing != 3 && hit.collider.tag == "Ground"){
								if(!bulletHitToViking){
									CurrentWeapon = new Shotgun(); 
									weaponAnimatinController.Shoot (WeaponController.ShootAnimationType.Single,true); 
									BulletSpawner.GetComponent<SpriteRenderer>().enabled = true;
									WeaponOwner.gameObject.GetComponent<VikingsController>().ApplyWeaponRecoilToViking(CurrentWeaponObject.GetComponent<WeaponProperties>().RecoilForce);
									CooldownFlag = true;
									SpriteRenderer indicatorSprite2 = CurrentWeaponObject.transform.GetChild(CurrentWeaponObject.transform.childCount - 1).GetChild(1).gameObject.GetComponent<SpriteRenderer>();
									indicatorSprite2.color = new Color(1.0f,0.0f,0.0f);
									CurrentWeaponObject.GetComponent<WeaponProperties>().PlayShoot(true);
									CurrentWeaponObject.GetComponent<WeaponProperties>().ShotgunReloadAnim();
									CurrentWeaponObject.GetComponent<WeaponProperties>().vikingsController = WeaponOwner;
									CurrentWeaponObject.GetComponent<WeaponProperties>().PlayShotgunWeaponWmptyBulletThrow(true);
									return;
								}
							}
						}
					}
					float bulletSpawnerPosX = BulletSpawner.transform.position.x;
					Vector2 shootPos = new Vector2(bulletSpawnerPosX,
					                               BulletSpawner.transform.position.y);
					float instantiateObjectAngle = this.CurrentCharacterFacing == 1 ? 180 : CurrentCharacterFacing == 3 ? -90 : CurrentCharacterFacing == 4 ? 90 : 0;
					GameObject bullet = null;
					if(MatchSettingsManager.OnlinePlaying){
						bullet = Network.Instantiate(ShotgunBulletPrefab, shootPos, Quaternion.Euler(0.0f,0.0f,instantiateObjectAngle),0) as GameObject;
					}else{
						bullet = Instantiate(ShotgunBulletPrefab, shootPos, Quaternion.Euler(0.0f,0.0f,instantiateObjectAngle)) as GameObject;
					}
					CurrentWeapon = new Shotgun(); CurrentWeapon.ParentObject = this.gameObject;
					Bullet scriptBullet = bullet.GetComponent<Bullet>();
					scriptBullet.PlayBulletShootSound();
					scriptBullet.IsShotgunBullet = true;
					scriptBullet.ShotgunShootNumerer = 0;
					scriptBullet.DamageIndex = CurrentWeapon.damage;
					scriptBullet.weapon = CurrentWeapon;
					scriptBullet.ShooterViking = WeaponOwner.gameObject;
					scriptBullet.characterViewId = WeaponOwner.gameObject.GetComponent<NetworkView>().viewID;
					scriptBullet.TeamIndex = WeaponOwner.TeamIndex;
					scriptBullet.VikingName = WeaponOwner.VikingName;
					scriptBullet.playerId = WeaponOwner.PlayerIndex;
					scriptBullet.facing = CurrentCharacterFacing = characterFacing; 
					scriptBullet.Shoot = true; 
					scriptBullet.MissGroundRayCheck = bulletHitToViking;
					BulletsArray.Add(bullet);
					weaponAnimatinController.Shoot (WeaponController.ShootAnimationType.Single,true); 
					BulletSpawner.GetComponent<SpriteRenderer>().enabled = true;
					WeaponOwner.gameObject.GetComponent<VikingsController>().ApplyWeaponRecoilToViking(CurrentWeaponObject.GetComponent<WeaponProperties>().RecoilForce);
					CooldownFlag = true;
					SpriteRenderer indicatorSprite = CurrentWeaponObject.transform.GetChild(CurrentWeaponObject.transform.childCount - 1).GetChild(1).gameObject.GetComponent<SpriteRenderer>();
					indicatorSprite.color = new Color(1.0f,0.0f,0.0f);
					if(MatchSettingsManager.OnlinePlaying && GetComponent<NetworkView>().isMine){
						CurrentWeaponObject.GetComponent<WeaponProperties>().vikingsController = WeaponOwner;
					}
					if(MatchSettingsManager.OnlinePlaying){
						GetComponent<NetworkView>().RPC ("WeaponCooldownRPC",RPCMode.AllBuffered,GetComponent<NetworkView>().viewID, true);
					}
					CurrentWeaponObject.GetComponent<WeaponProperties>().ShotgunReloadAnim();
					CurrentWeaponObject.GetComponent<WeaponProperties>().vikingsController = WeaponOwner;
					CurrentWeaponObject.GetComponent<WeaponProperties>().PlayShotgunWeaponWmptyBulletThrow(true);
				}
				break;
			}
		// Each call makes a fresh Rifle. A press fires once at once and then every shootRate
		// seconds through InvokeRepeating; any old repeat is cancelled first so that only one
		// runs. A release cancels it and stops the firing sound.
		case Item.ItemType.Rifle: 
			CurrentWeapon = new Rifle();
			CurrentWeapon.ParentObject = this.gameObject;
			CurrentCharacterFacing = characterFacing;
			if(shootFlag){
				if(!FullAutoShoot){
					if(IsInvoking("RifleShoot")){
						CancelInvoke("RifleShoot");
					}
					RifleShoot();
					InvokeRepeating("RifleShoot",CurrentWeapon.shootRate,CurrentWeapon.shootRate);
				}
			} else {
				if(IsInvoking("RifleShoot")){
					CancelInvoke("RifleShoot");
				}
				FullAutoShoot = false;
				CurrentWeaponObject.GetComponent<WeaponProperties>().PlayShoot(false);
			}
			break;
		// The flame is a continuous particle stream started on press and stopped on release;
		// unlike the rifle and minigun, no invoke is scheduled here.
		case Item.ItemType.FlameThrower: 
			CurrentWeapon = new FlameThrower();
			CurrentWeapon.ParentObject = this.gameObject;
			CurrentCharacterFacing = characterFacing;
			if(shootFlag){
				if (!FullAutoShoot) {
					CurrentWeaponObject.GetComponent<WeaponProperties>().PlayShoot(true);
					EnableFlameThrowerFlame(true);
				}
			} else {
				EnableFlameThrowerFlame(false);
				CurrentWeaponObject.GetComponent<WeaponProperties>().PlayShoot(false);
				FullAutoShoot = false;
			}
			break;
		// The minigun spins up through StartMinigun(true) and fires once before the repeat starts.
		// A release cancels the repeat and spins it down.
		case Item.ItemType.MiniGun: 
			CurrentWeapon = new Minigun();
			CurrentWeapon.ParentObject = this.gameObject;
			CurrentCharacterFacing = characterFacing;
			if(shootFlag){
				if(!FullAutoShoot){
					CurrentWeaponObject.GetComponent<WeaponProperties>().StartMinigun(true);
					if(IsInvoking("MinigunShoot")){
						CancelInvoke("MinigunShoot");
					}
					MinigunShoot();
					InvokeRepeating("MinigunShoot",CurrentWeapon.shootRate,CurrentWeapon.shootRate);
				}
			} else {
				if(IsInvoking("MinigunShoot")){
					CancelInvoke("MinigunShoot");
				}
				FullAutoShoot = false;
				CurrentWeaponObject.GetComponent<WeaponProperties>().StartMinigun(false);
			}
			break; 
		}

		// Release clean-up for every type, grenades included: cancels every repeating shot, stops
		// the flame only if a FlameThrowerShoot invoke was pending, and hides the spawner sprite
		// unless a grenade is equipped.
		if(!shootFlag){
			if(IsInvoking("MinigunShoot")){
				CancelInvoke("MinigunShoot");
			}
			if(IsInvoking("FlameThrowerShoot")){
				CancelInvoke("FlameThrowerShoot");
				EnableFlameThrowerFlame(false);
			}
			if(IsInvoking("RifleShoot")){
				CancelInvoke("RifleShoot");
			}
			if(BulletSpawner){
				if(previousWeaponType != Item.ItemType.ThrowGrenade){
					BulletSpawner.GetComponent<SpriteRenderer>().enabled = false;
				}
			}
		}
	}  

	/// <summary>
	/// The flame object is the last child of the model's last child. On the owning peer the change
	/// is also broadcast as a buffered RPC, so peers that join later see the same flame state.
	/// </summary>
	private void EnableFlameThrowerFlame(bool enableFlag){
		GameObject flameStreamParticle = CurrentWeaponObject.transform.GetChild(CurrentWeaponObject.transform.childCount - 1).GetChild(CurrentWeaponObject.transform.GetChild(CurrentWeaponObject.transform.childCount - 1).childCount - 1).gameObject;
		if(enableFlag){
			flameStreamParticle.GetComponent<FlameThrowerParticleCollider>().Play();
		}else{
			flameStreamParticle.GetComponent<FlameThrowerParticleCollider>().Stop();
		}
		if(MatchSettingsManager.OnlinePlaying && GetComponent<NetworkView>().isMine){
			GetComponent<NetworkView>().RPC("EnableFlameThrowerFlameRPC",RPCMode.AllBuffered,enableFlag);
		}
	}
	[RPC]
	private void EnableFlameThrowerFlameRPC(bool enableFlag){
		if(GetComponent<NetworkView>().isMine){
			return;
		}
		GameObject flameStreamParticle = CurrentWeaponObject.transform.GetChild(CurrentWeaponObject.transform.childCount - 1).GetChild(CurrentWeaponObject.transform.GetChild(CurrentWeaponObject.transform.childCount - 1).childCount - 1).gameObject;
		if(enableFlag){
			flameStreamParticle.GetComponent<FlameThrowerParticleCollider>().Play();
		}else{
			flameStreamParticle.GetComponent<FlameThrowerParticleCollider>().Stop();
		}
	}

	/// <summary>
	/// Each call adds GrenadeDamageIncreaserConst × the frame's deltaTime, not the 0.01 s interval,
	/// so the charge gained depends on the frame time.
	/// </summary>
	private void GrenadeShootStrengthIncrease(){
		grenadeShootStrength += Globals.GrenadeDamageIncreaserConst * Time.deltaTime;
	}

	/// <summary>
	/// Online, only the owning peer starts the throw animation; offline it always starts.
	/// </summary>
	private void RunGrenadeShoot(){
		if(MatchSettingsManager.OnlinePlaying){
			if(GetComponent<NetworkView>().isMine){
				WeaponOwner.ShootGrenadeAnimation();
			}
		}else{
			WeaponOwner.ShootGrenadeAnimation();
		}
	}

	/// <summary>
	/// Spawns one grenade from the owner's collider bounds. Facing 4 places it 1.5 extents below
	/// the centre, facing 3 1.5 extents above, and facing 1 or -1 puts it two x-extents to the
	/// horizontalFacing side. With centre (0,0) and extents (0.5,1), facing 3 gives (0,1.5) and
	/// facing 1 with horizontalFacing 1 gives (1,0). Non-owners return online, so only one peer
	/// spawns the grenade.
	/// </summary>
	public void GrenadeShoot(){
		if(MatchSettingsManager.OnlinePlaying && !GetComponent<NetworkView>().isMine){
			return;
		}
		CurrentWeapon = new ThrowGrenade(); CurrentWeapon.ParentObject = this.gameObject;

		//grenade spawn parametrs
		GameObject grenade = null; 
		Vector3 shootPos = (Vector3) Vector2.zero;
		// If facing 3 or 4 ended less than about 0.27 s ago, the grenade still goes in that
		// remembered direction.
		int localFac = grenadeCharacterFacingCounter >= 0.02f ? previousCharacterFacing : CurrentCharacterFacing;
		float yPos = localFac == 4 ? WeaponOwner.GetComponent<Collider2D>().bounds.center.y - 1.5f * WeaponOwner.GetComponent<Collider2D>().bounds.extents.y :
			localFac == 3 ? WeaponOwner.GetComponent<Collider2D>().bounds.center.y + 1.5f * WeaponOwner.GetComponent<Collider2D>().bounds.extents.y :
				WeaponOwner.GetComponent<Collider2D>().bounds.center.y ;

		float xPos = localFac == 1 || localFac == -1 ? WeaponOwner.GetComponent<Collider2D>().bounds.center.x + WeaponOwner.horizontalFacing * WeaponOwner.GetComponent<Collider2D>().bounds.extents.x*2 :
			WeaponOwner.GetComponent<Collider2D>().bounds.center.x;

		shootPos = new Vector3(xPos,yPos,0);

		//spawn grenade on network or offline
		if(!MatchSettingsManager.OnlinePlaying){
			grenade = Instantiate(Grenade, shootPos, Quaternion.identity) as GameObject;
		}else{
			grenade = Network.Instantiate(Grenade, shootPos, Quaternion.identity,0) as GameObject;
		}

		Grenade scriptBullet = grenade.GetComponent<Grenade>();
		scriptBullet.weapon = CurrentWeapon; 
		scriptBullet.facing = localFac;
		float velocityDelta = 40.0f;
		// The owner's speed along the throw axis adds to the strength, multiplied by 40: a
		// horizontal throw while moving at x-velocity -3 adds 120.
		float velocDeltaStrength = localFac == 1 || localFac == -1 ? 
			Mathf.Abs(WeaponOwner.GetComponent<Rigidbody2D>().velocity.x) * velocityDelta : Mathf.Abs(WeaponOwner.GetComponent<Rigidbody2D>().velocity.y) * velocityDelta;
		scriptBullet.GrenadeShootStrength = grenadeShootStrength + velocDeltaStrength; 

		// The grenade's collider starts disabled; a 2D collider is checked first, and a 3D one
		// only if there is no 2D collider.
		if(grenade.GetComponent<Collider2D>()){
			grenade.GetComponent<Collider2D>().enabled = false;
		} else if(grenade.GetComponent<Collider>()){
			grenade.GetComponent<Collider>().enabled = false;
		}

		scriptBullet.characterViewId = WeaponOwner.gameObject.GetComponent<NetworkView>().viewID;
		scriptBullet.TeamIndex = WeaponOwner.TeamIndex;
		scriptBullet.VikingName = WeaponOwner.VikingName;
		scriptBullet.playerId = WeaponOwner.PlayerIndex;
		scriptBullet.Throw();
		scriptBullet.ShooterViking = WeaponOwner.gameObject;
		BulletsArray.Add(scriptBullet.gameObject);
		// The last grenade dismantles the loadout, which saves a count of 0.
		GrenadeCounter--;
		if(GrenadeCounter == 0){
			DismantleWeapon();
		}
	}

	//used when player changes weapon
	public void GotWeaponOnline(NetworkViewID newViewId, Item.ItemType weaponOnlineItemType){
		CurrentWeaponItemType = weaponOnlineItemType;
		CooldownFlag = false;
		WeaponOwner.gameObject.GetComponentInChildren<MaleeWeapon>().Malee(false);
		if(weaponOnlineItemType != Item.ItemType.ThrowGrenade) {
			bool gotTwoHandedWeapon = weaponOnlineItemType == Item.ItemType.Pistol || weaponOnlineItemType == Item.ItemType.ThrowGrenade ? false : true;
			ShowMaleeHand(true,gotTwoHandedWeapon);
		}else{
			ShowMaleeHand(true,false);
		}
		// The WeaponSpriteObject's own renderer is visible only for pistols; every other type
		// shows its instantiated model.
		WeaponSpriteObject.GetComponent<SpriteRenderer>().enabled = CurrentWeaponItemType == Item.ItemType.Pistol ? true : false;
		FullAutoShoot = false;

		if(WeaponSpriteObject.transform.childCount > 0){
			Destroy(WeaponSpriteObject.transform.GetChild(0).gameObject);
		}
		float weaponPositionZ = 0.2f;
		switch(weaponOnlineItemType){
		case Item.ItemType.Pistol: 
			CurrentWeaponObject = Instantiate(PistolGameOBject, new Vector3(transform.position.x,transform.position.y,weaponPositionZ), Quaternion.identity) as GameObject;
			CurrentWeaponObject.transform.parent = WeaponSpriteObject.transform;
			CurrentWeaponObject.transform.localPosition = new Vector3(0,0,CurrentWeaponObject.transform.localPosition.z);
			CurrentWeaponObject.transform.localRotation = Quaternion.Euler(0,0,0);
			CurrentWeaponObject.GetComponent<WeaponProperties>().ItemType = Item.ItemType.Pistol;
			CurrentWeaponObject.GetComponent<NetworkView>().viewID = newViewId; 
			// Each model case points BulletSpawner at the first child of the model's last child; a
			// prefab without that layout fails here.
			BulletSpawner = CurrentWeaponObject.transform.GetChild(CurrentWeaponObject.transform.childCount - 1).GetChild(0).gameObject;
			WeGotWeapon = true;
			break;
		case Item.ItemType.Rifle: 
			CurrentWeaponObject = Instantiate(RifleGameObject, new Vector3(transform.position.x,transform.position.y,weaponPositionZ), Quaternion.identity) as GameObject;
			CurrentWeaponObject.transform.parent = WeaponSpriteObject.transform;
			CurrentWeaponObject.transform.localPosition = new Vector3(0,0,-8.32f);
			CurrentWeaponObject.transform.localRotation = Quaternion.Euler(0,0,0);
			CurrentWeaponObject.transform.localScale = new Vector3(CurrentWeaponObject.transform.localScale.x,CurrentWeaponObject.transform.localScale.y,1);
			CurrentWeaponObject.GetComponent<WeaponProperties>().ItemType = Item.ItemType.Rifle;
			CurrentWeaponObject.GetComponent<NetworkView>().viewID = newViewId; 
			BulletSpawner = CurrentWeaponObject.transform.GetChild(CurrentWeaponObject.transform.childCount - 1).GetChild(0).gameObject;
			WeGotWeapon = true;
			break;
		case Item.ItemType.Shotgun: 
			CurrentWeaponObject = Instantiate(ShotgunGameObject, new Vector3(transform.position.x,transform.position.y,weaponPositionZ), Quaternion.identity) as GameObject;
			CurrentWeaponObject.transform.parent = WeaponSpriteObject.transform;
			CurrentWeaponObject.transform.localPosition = new Vector3(0,0,-0.1f);
			CurrentWeaponObject.transform.localRotation = Quaternion.Euler(0,0,0);
			CurrentWeaponObject.transform.localScale = new Vector3(CurrentWeaponObject.transform.localScale.x,CurrentWeaponObject.transform.localScale.y,1);
			CurrentWeaponObject.GetComponent<WeaponProperties>().ItemType = Item.ItemType.Shotgun;
			CurrentWeaponObject.GetComponent<NetworkView>().viewID = newViewId; 
			BulletSpawner = CurrentWeaponObject.transform.GetChild(CurrentWeaponObject.transform.childCount - 1).GetChild(0).gameObject;
			WeGotWeapon = true;
			break;
		case Item.ItemType.MiniGun: 
			CurrentWeaponObject = Instantiate(MinigunGameObject, new Vector3(transform.position.x,transform.position.y,weaponPositionZ), Quaternion.identity) as GameObject;
			CurrentWeaponObject.transform.parent = WeaponSpriteObject.transform;
			CurrentWeaponObject.transform.localPosition = new Vector3(0,0,CurrentWeaponObject.transform.localPosition.z);
			CurrentWeaponObject.transform.localRotation = Quaternion.Euler(0,0,0);
			CurrentWeaponObject.transform.localScale = new Vector3(CurrentWeaponObject.transform.localScale.x,CurrentWeaponObject.transform.localScale.y,1);
			CurrentWeaponObject.GetComponent<WeaponProperties>().ItemType = Item.ItemType.MiniGun;
			CurrentWeaponObject.GetComponent<NetworkView>().viewID = newViewId; 
			BulletSpawner = CurrentWeaponObject.transform.GetChild(CurrentWeaponObject.transform.childCount - 1).GetChild(0).gameObject;
			WeGotWeapon = true;
			break;  
		case Item.ItemType.RocketLauncher: 
			CurrentWeaponObject = Instantiate(RocketLauncherGameObject, new Vector3(transform.position.x,transform.position.y,weaponPositionZ), Quaternion.identity) as GameObject;
			CurrentWeaponObject.transform.parent = WeaponSpriteObject.transform;
			CurrentWeaponObject.transform.localPosition = new Vector3(0,0,-0.1f);
			CurrentWeaponObject.GetComponent<WeaponProperties>().ItemType = Item.ItemType.RocketLauncher;
			BulletSpawner = CurrentWeaponObject.transform.GetChild(CurrentWeaponObject.transform.childCount - 1).GetChild(0).gameObject;
			CurrentWeaponObject.transform.localRotation = Quaternion.Euler(0,0,0);
			CurrentWeaponObject.transform.localScale = new Vector3(CurrentWeaponObject.transform.localScale.x,CurrentWeaponObject.transform.localScale.y,1);
			WeGotWeapon = true;  
			break;       
		// Grenades build no model and do not set WeGotWeapon; they show the rig's grenade sprites
		// and aim BulletSpawner at the grenade's child. The sword stays visible only for the two
		// vikings named in the check.
		case Item.ItemType.ThrowGrenade: 
			GrenadeGameObject.GetComponent<SpriteRenderer>().enabled = true;
			GrenadeGameObject.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().enabled = true;
			if(WeaponOwner.VikingName != "Alessa" && WeaponOwner.VikingName != "Olaf"){
				SwordSprite.GetComponent<SpriteRenderer>().enabled = false;
			}
			BulletSpawner = GrenadeGameObject.transform.GetChild(0).GetChild(0).gameObject;
			break;     
		case Item.ItemType.Sniper: 
			CurrentWeaponObject = Instantiate(SniperGameObject, new Vector3(transform.position.x,transform.position.y,weaponPositionZ), Quaternion.identity) as GameObject;
			CurrentWeaponObject.transform.parent = WeaponSpriteObject.transform;
			CurrentWeaponObject.transform.localPosition = new Vector3(0,0,-0.1f);
			CurrentWeaponObject.transform.localRotation = Quaternion.Euler(0,0,0);
			CurrentWeaponObject.transform.localScale = new Vector3(CurrentWeaponObject.transform.localScale.x,CurrentWeaponObject.transform.localScale.y,1);
			CurrentWeaponObject.GetComponent<WeaponProperties>().ItemType = Item.ItemType.Sniper;
			BulletSpawner = CurrentWeaponObject.transform.GetChild(CurrentWeaponObject.transform.childCount - 1).GetChild(0).gameObject;
			CurrentWeaponObject.GetComponent<NetworkView>().viewID = newViewId; 
			WeGotWeapon = true;
			break;  
		case Item.ItemType.FlameThrower: 
			CurrentWeaponObject = Instantiate(FlameThrowerGameObject, new Vector3(transform.position.x,transform.position.y,weaponPositionZ), Quaternion.identity) as GameObject;
			CurrentWeaponObject.transform.parent = WeaponSpriteObject.transform;
			CurrentWeaponObject.transform.localPosition = new Vector3(0,0,-0.1f);
			CurrentWeaponObject.transform.localRotation = Quaternion.Euler(0,0,0);
			CurrentWeaponObject.transform.localScale = new Vector3(CurrentWeaponObject.transform.localScale.x,CurrentWeaponObject.transform.localScale.y,1);
			CurrentWeaponObject.GetComponent<WeaponProperties>().ItemType = Item.ItemType.FlameThrower;
			BulletSpawner = CurrentWeaponObject.transform.GetChild(CurrentWeaponObject.transform.childCount - 1).GetChild(0).gameObject;
			CurrentWeaponObject.GetComponent<WeaponProperties>().vikingsController = WeaponOwner;
			WeGotWeapon = true;
			break;  
		}
		// Recorded last, so the next equip or dismantle knows which type this was.
		previousWeaponType = CurrentWeaponItemType;
	}

	//called after player pick a weapon
	//sets all modules and properties
	public void GotWeapon(NetworkViewID newViewId, Item.ItemType weaponItemType){
		CurrentWeaponItemType = weaponItemType;
		DropWeapon();
		CooldownFlag = false;
		WeaponOwner.gameObject.GetComponentInChildren<MaleeWeapon>().Malee(false);
		if(IsInvoking("MinigunShoot")){
			CancelInvoke("MinigunShoot");
		}
		if(IsInvoking("FlameThrowerShoot")){
			CancelInvoke("FlameThrowerShoot");
		}
		if(IsInvoking("RifleShoot")){
			CancelInvoke("RifleShoot");
		}
		if(weaponItemType != Item.ItemType.ThrowGrenade) {
			bool gotTwoHandedWeapon = weaponItemType == Item.ItemType.Pistol || weaponItemType == Item.ItemType.ThrowGrenade  ? false : true;
			ShowMaleeHand(true,gotTwoHandedWeapon);
		}else{
			ShowMaleeHand(true,false);
		}
		if(!WeGotWeapon){
			weaponAnimatinController.GotWeapon ();
		}else{
			weaponAnimatinController.Shoot(WeaponController.ShootAnimationType.Auto,false); 
		}
		// Only the pistol uses the WeaponSpriteObject renderer itself; other types draw their
		// instantiated model.
		WeaponSpriteObject.GetComponent<SpriteRenderer>().enabled = CurrentWeaponItemType == Item.ItemType.Pistol ? true : false;
		FullAutoShoot = false;
		if(WeaponSpriteObject.transform.childCount > 0){
			Destroy(WeaponSpriteObject.transform.GetChild(0).gameObject);
		}

		//hide grenade sprites left from previous grenade weapon
		if(previousWeaponType == Item.ItemType.ThrowGrenade){
			GrenadeGameObject.GetComponent<SpriteRenderer>().enabled = false;
			GrenadeGameObject.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().enabled = false;
			SwordSprite.GetComponent<SpriteRenderer>().enabled = false;
		}
		float weaponPositionZ = -0.2f;
		switch(weaponItemType){
		case Item.ItemType.Pistol: 
			CurrentWeaponObject = Instantiate(PistolGameOBject, new Vector3(transform.position.x,transform.position.y,weaponPositionZ), Quaternion.identity) as GameObject;
			CurrentWeaponObject.transform.parent = WeaponSpriteObject.transform;
			CurrentWeaponObject.transform.localPosition = new Vector3(0,0,CurrentWeaponObject.transform.localPosition.z);
			CurrentWeaponObject.transform.localRotation = Quaternion.Euler(0,0,0);
			CurrentWeaponObject.GetComponent<WeaponProperties>().ItemType = Item.ItemType.Pistol;
			CurrentWeaponObject.GetComponent<NetworkView>().viewID = newViewId; 
			BulletSpawner = CurrentWeaponObject.transform.GetChild(CurrentWeaponObject.transform.childCount - 1).GetChild(0).gameObject;
			WeGotWeapon = true;
			break;
		case Item.ItemType.Rifle: 
			CurrentWeaponObject = Instantiate(RifleGameObject, new Vector3(transform.position.x,transform.position.y,weaponPositionZ), Quaternion.identity) as GameObject;
			CurrentWeaponObject.transform.parent = WeaponSpriteObject.transform;
			CurrentWeaponObject.transform.localPosition = new Vector3(0,0,-8.32f);
			CurrentWeaponObject.transform.localRotation = Quaternion.Euler(0,0,0);
			CurrentWeaponObject.transform.localScale = new Vector3(CurrentWeaponObject.transform.localScale.x,CurrentWeaponObject.transform.localScale.y,1);
			CurrentWeaponObject.GetComponent<WeaponProperties>().ItemType = Item.ItemType.Rifle;
			CurrentWeaponObject.GetComponent<NetworkView>().viewID = newViewId; 
			BulletSpawner = CurrentWeaponObject.transform.GetChild(CurrentWeaponObject.transform.childCount - 1).GetChild(0).gameObject;
			WeGotWeapon = true;
			break;
		case Item.ItemType.Shotgun: 
			CurrentWeaponObject = Instantiate(ShotgunGameObject, new Vector3(transform.position.x,transform.position.y,weaponPositionZ), Quaternion.identity) as GameObject;
			CurrentWeaponObject.transform.parent = WeaponSpriteObject.transform;
			CurrentWeaponObject.transform.localPosition = new Vector3(0,0,-0.1f);
			CurrentWeaponObject.transform.localRotation = Quaternion.Euler(0,0,0);
			CurrentWeaponObject.transform.localScale = new Vector3(CurrentWeaponObject.transform.localScale.x,CurrentWeaponObject.transform.localScale.y,1);
			CurrentWeaponObject.GetComponent<WeaponProperties>().ItemType = Item.ItemType.Shotgun;
			CurrentWeaponObject.GetComponent<NetworkView>().viewID = newViewId; 
			BulletSpawner = CurrentWeaponObject.transform.GetChild(CurrentWeaponObject.transform.childCount - 1).GetChild(0).gameObject;
			WeGotWeapon = true;
			break;
		case Item.ItemType.MiniGun: 
			CurrentWeaponObject = Instantiate(MinigunGameObject, new Vector3(transform.position.x,transform.position.y,weaponPositionZ), Quaternion.identity) as GameObject;
			CurrentWeaponObject.transform.parent = WeaponSpriteObject.transform;
			CurrentWeaponObject.transform.localPosition = new Vector3(0,0,CurrentWeaponObject.transform.localPosition.z);
			CurrentWeaponObject.transform.localRotation = Quaternion.Euler(0,0,0);
			CurrentWeaponObject.transform.localScale = new Vector3(CurrentWeaponObject.transform.localScale.x,CurrentWeaponObject.transform.localScale.y,1);
			CurrentWeaponObject.GetComponent<WeaponProperties>().ItemType = Item.ItemType.MiniGun;
			CurrentWeaponObject.GetComponent<NetworkView>().viewID = newViewId; 
			BulletSpawner = CurrentWeaponObject.transform.GetChild(CurrentWeaponObject.transform.childCount - 1).GetChild(0).gameObject;
			WeGotWeapon = true;
			break;  
		case Item.ItemType.RocketLauncher: 
			CurrentWeaponObject = Instantiate(RocketLauncherGameObject, new Vector3(transform.position.x,transform.position.y,weaponPositionZ), Quaternion.identity) as GameObject;
			CurrentWeaponObject.transform.parent = WeaponSpriteObject.transform;
			CurrentWeaponObject.transform.localPosition = new Vector3(0,0,-0.1f);
			CurrentWeaponObject.GetComponent<WeaponProperties>().ItemType = Item.ItemType.RocketLauncher;
			BulletSpawner = CurrentWeaponObject.transform.GetChild(CurrentWeaponObject.transform.childCount - 1).GetChild(0).gameObject;
			CurrentWeaponObject.transform.localRotation = Quaternion.Euler(0,0,0);
			CurrentWeaponObject.transform.localScale = new Vector3(CurrentWeaponObject.transform.localScale.x,CurrentWeaponObject.transform.localScale.y,1);
			WeGotWeapon = true;  
			break;       
		case Item.ItemType.ThrowGrenade: 
			// A fresh grenade pickup gives 3. A pickup that was thrown restores lastGrenadeCount,
			// or 3 if that is 0. Dropping with 2 left empty-handed and picking the item up again
			// gives 2. If a rifle was held, DropWeapon's dismantle first sets lastGrenadeCount to
			// 0, so the pickup gives 3.
			Item item = WeaponOwner.CurrentItemObject.GetComponent<Item>();
			if(item.ThrownItem){
				if(lastGrenadeCount == 0){
					lastGrenadeCount = 3;
				}
				GrenadeCounter = lastGrenadeCount;
			}else{
				GrenadeCounter = 3;
			}
			GrenadeGameObject.GetComponent<SpriteRenderer>().enabled = true;
			GrenadeGameObject.transform.GetChild(0).gameObject.GetComponent<SpriteRenderer>().enabled = true;
			if(WeaponOwner.VikingName != "Alessa" && WeaponOwner.VikingName != "Olaf"){
				SwordSprite.GetComponent<SpriteRenderer>().enabled = false;
			}
			BulletSpawner = GrenadeGameObject.transform.GetChild(0).GetChild(0).gameObject;
			break;     
		case Item.ItemType.Sniper: 
			CurrentWeaponObject = Instantiate(SniperGameObject, new Vector3(transform.position.x,transform.position.y,weaponPositionZ), Quaternion.identity) as GameObject;
			CurrentWeaponObject.transform.parent = WeaponSpriteObject.transform;
			CurrentWeaponObject.transform.localPosition = new Vector3(0,0,-0.1f);
			CurrentWeaponObject.transform.localRotation = Quaternion.Euler(0,0,0);
			CurrentWeaponObject.transform.localScale = new Vector3(CurrentWeaponObject.transform.localScale.x,CurrentWeaponObject.transform.localScale.y,1);
			CurrentWeaponObject.GetComponent<WeaponProperties>().ItemType = Item.ItemType.Sniper;
			BulletSpawner = CurrentWeaponObject.transform.GetChild(CurrentWeaponObject.transform.childCount - 1).GetChild(0).gameObject;
			CurrentWeaponObject.GetComponent<NetworkView>().viewID = newViewId; 
			WeGotWeapon = true;
			break;  
		case Item.ItemType.FlameThrower: 
			CurrentWeaponObject = Instantiate(FlameThrowerGameObject, new Vector3(transform.position.x,transform.position.y,weaponPositionZ), Quaternion.identity) as GameObject;
			CurrentWeaponObject.transform.parent = WeaponSpriteObject.transform;
			CurrentWeaponObject.transform.localPosition = new Vector3(0,0,-0.1f);
			CurrentWeaponObject.transform.localRotation = Quaternion.Euler(0,0,0);
			CurrentWeaponObject.transform.localScale = new Vector3(CurrentWeaponObject.transform.localScale.x,CurrentWeaponObject.transform.localScale.y,1);
			CurrentWeaponObject.GetComponent<WeaponProperties>().ItemType = Item.ItemType.FlameThrower;
			BulletSpawner = CurrentWeaponObject.transform.GetChild(CurrentWeaponObject.transform.childCount - 1).GetChild(0).gameObject;
			CurrentWeaponObject.GetComponent<WeaponProperties>().vikingsController = WeaponOwner;
			WeGotWeapon = true;
			break;  
		}
		previousWeaponType = CurrentWeaponItemType;
	}

	/// <summary>
	/// Scans the linecast hits, skipped entirely while facing 3. It keeps the last collider in
	/// array order that belongs to another player's viking and the last collider tagged "Ground".
	/// It returns true only for facing 1 or -1 when both were found and, for facing 1, the viking's
	/// x is below the ground's x (for -1, above). Viking at x 2 and ground at x 3 with facing 1
	/// gives true.
	/// </summary>
	public bool IsBulletHitToViking(RaycastHit2D[] hit2DArray){
		bool bulletMissGroundGetterRay = false;
		GameObject hitVikingObject = null;
		GameObject groundTileHit = null;
		foreach(RaycastHit2D hit in hit2DArray){
			if(hit && CurrentCharacterFacing != 3){
				VikingsController vk = hit.collider.gameObject.GetComponentInParent<VikingsController>();
				if(vk){
					// Hits on the shooter's own viking are ignored by comparing PlayerIndex.
					if(vk.PlayerIndex != WeaponOwner.gameObject.GetComponent<VikingsController>().PlayerIndex){
						hitVikingObject = vk.gameObject;
					}
				} else if(hit.collider.gameObject.tag == "Ground"){
					groundTileHit = hit.collider.gameObject;
				}
			}
		}
		if(hitVikingObject && groundTileHit){
			if(CurrentCharacterFacing == -1 || CurrentCharacterFacing == 1){
				if(CurrentCharacterFacing == 1){
					if(hitVikingObject.transform.position.x < groundTileHit.transform.position.x){
						bulletMissGroundGetterRay = groundTileHit.tag == "Ground" ?  true :  false;
					}
				}
				if(CurrentCharacterFacing == -1){
					if(hitVikingObject.transform.position.x > groundTileHit.transform.position.x){
						bulletMissGroundGetterRay = groundTileHit.tag == "Ground" ?  true :  false;
					}
				}
			}
		}
		return bulletMissGroundGetterRay;
	}

	private float bulletDeltaX;
	/// <summary>
	/// Runs once per shootRate while the rifle trigger is held. It returns if the model is gone,
	/// and otherwise uses the same barrel-in-ground test as single shots. When facing 4, the spawn
	/// x is this mount's x plus a MinigunShootDownWeaponDeltas component chosen by
	/// horizontalFacing. Offline the bullet spawns at z 5; online it spawns from the 2D position at
	/// z 0.
	/// </summary>
	private void RifleShoot(){
		if(CurrentWeaponObject == null){ return; }
		RaycastHit2D[] hit2DArray = Physics2D.LinecastAll(BulletSpawner.transform.position,
		                                                  new Vector3(CurrentWeaponObject.transform.position.x,CurrentWeaponObject.transform.position.y, BulletSpawner.transform.position.z));
		bool bulletHitToViking = IsBulletHitToViking(hit2DArray);
		foreach(RaycastHit2D hit in hit2DArray){
			if(hit){
				if(CurrentCharacterFacing != 3 && hit.collider.tag == "Ground"){
					if(!bulletHitToViking){
						weaponAnimatinController.Shoot (WeaponController.ShootAnimationType.Auto,true);  
						WeaponOwner.gameObject.GetComponent<VikingsController>().ApplyWeaponRecoilToViking(CurrentWeaponObject.GetComponent<WeaponProperties>().RecoilForce);
						CurrentWeaponObject.GetComponent<WeaponProperties>().vikingsController = WeaponOwner;
						CurrentWeaponObject.GetComponent<WeaponProperties>().PlayWeaponWmptyBulletThrow(true);
						CurrentWeaponObject.GetComponent<WeaponProperties>().PlayShoot(true);
						BulletSpawner.GetComponent<SpriteRenderer>().enabled = true;
						return;
					}
				}
			}
		}
		// horizontalFacing 1 selects the x component of the deltas and any other value the y
		// component.
		float bulletSpawnerPosX = (WeaponOwner.GetComponent<VikingsController>().horizontalFacing == 1 ? 
		                           MinigunShootDownWeaponDeltas.x : MinigunShootDownWeaponDeltas.y);
		Vector2 shootPos = new Vector2(CurrentCharacterFacing == 4 ? transform.position.x + bulletSpawnerPosX : BulletSpawner.transform.position.x,
		                               BulletSpawner.transform.position.y);
		weaponAnimatinController.Shoot (WeaponController.ShootAnimationType.Auto, true);
		BulletSpawner.GetComponent<SpriteRenderer>().enabled = true;
		CurrentWeaponObject.GetComponent<WeaponProperties>().PlayShoot(true);
		WeaponOwner.gameObject.GetComponent<VikingsController>().ApplyWeaponRecoilToViking(CurrentWeaponObject.GetComponent<WeaponProperties>().RecoilForce);
		CurrentWeaponObject.GetComponent<WeaponProperties>().vikingsController = WeaponOwner;
		CurrentWeaponObject.GetComponent<WeaponProperties>().PlayWeaponWmptyBulletThrow(true);
		float instantiateObjectAngle = this.CurrentCharacterFacing == 1 ? 180 : CurrentCharacterFacing == 3 ? -90 : CurrentCharacterFacing == 4 ? 90 : 0;
		if(MatchSettingsManager.OnlinePlaying){
			GetComponent<NetworkView>().RPC ("WeaponCooldownRPC",RPCMode.AllBuffered,GetComponent<NetworkView>().viewID, true);
		}
		GameObject bullet = null;
		if(MatchSettingsManager.OnlinePlaying){
			bullet = Network.Instantiate(RifleBulletPrefab, shootPos, Quaternion.Euler(0.0f,0.0f,instantiateObjectAngle),0) as GameObject;
		}else{
			Vector3 heightPos = new Vector3(shootPos.x,shootPos.y,5.0f);
			bullet = Instantiate(RifleBulletPrefab, heightPos , Quaternion.Euler(0.0f,0.0f,instantiateObjectAngle)) as GameObject;
		}
		Bullet scriptBullet = bullet.GetComponent<Bullet>();
		scriptBullet.weapon = CurrentWeapon;
		scriptBullet.DamageIndex = CurrentWeapon.damage;
		scriptBullet.facing = CurrentCharacterFacing; 
		scriptBullet.Shoot = true;
		scriptBullet.characterViewId = WeaponOwner.gameObject.GetComponent<NetworkView>().viewID;
		scriptBullet.TeamIndex = WeaponOwner.TeamIndex;
		scriptBullet.VikingName = WeaponOwner.VikingName;
		scriptBullet.playerId = WeaponOwner.PlayerIndex;
		scriptBullet.MissGroundRayCheck = bulletHitToViking;
		BulletsArray.Add(bullet);
		scriptBullet.ShooterViking = WeaponOwner.gameObject;
	}
	/// <summary>
	/// Spawns a flame bullet with a local Instantiate only. For facings 3 and 4 it starts at the
	/// owner's y. It is then pushed by speed × deltaTime: facing 1 moves it toward -x, facing -1
	/// toward +x, and any vertical facing moves it up. Speed 10 at deltaTime 0.02 with facing 1
	/// moves it 0.2 toward -x.
	/// </summary>
	private void FlameThrowerShoot(){
		float bulletSpawnerPosX = CurrentCharacterFacing == 3 || CurrentCharacterFacing == 4 ? BulletSpawner.transform.position.x : BulletSpawner.transform.position.x;
		Vector2 shootPos = new Vector2(bulletSpawnerPosX,
		                               CurrentCharacterFacing == 3 || CurrentCharacterFacing == 4 ? WeaponOwner.gameObject.transform.position.y : BulletSpawner.transform.position.y);
		GameObject bullet = Instantiate(FlameThrowerBulletPrefab, shootPos, Quaternion.identity) as GameObject;
		if(CurrentCharacterFacing == 1 || CurrentCharacterFacing == -1){
			float x = bullet.transform.position.x;
			float y = bullet.transform.position.y;
			x -= CurrentWeapon.speed * Time.deltaTime * CurrentCharacterFacing;
			bullet.transform.position = new Vector2(x,y);
		} else {
			float x = bullet.transform.position.x;
			float y = bullet.transform.position.y;
			y -= CurrentWeapon.speed * Time.deltaTime * -1;
			bullet.transform.position = new Vector2(x,y);
		}
		Bullet scriptBullet = bullet.GetComponent<Bullet>();
		scriptBullet.ShooterViking = WeaponOwner.gameObject;
		scriptBullet.weapon = CurrentWeapon;
		scriptBullet.facing = CurrentCharacterFacing; 
		scriptBullet.Shoot = true;
		scriptBullet.characterViewId = WeaponOwner.gameObject.GetComponent<NetworkView>().viewID;
		scriptBullet.TeamIndex = WeaponOwner.TeamIndex;
		scriptBullet.VikingName = WeaponOwner.VikingName;
		scriptBullet.playerId = WeaponOwner.PlayerIndex;
		BulletsArray.Add(bullet);
	}
	/// <summary>
	/// Repeating minigun shot, the same as RifleShoot except that it plays no shot sound, shows the
	/// spawner before positioning, and spawns at z 0 both offline and online.
	/// </summary>
	private void MinigunShoot(){
		if(CurrentWeaponObject == null){ return; }
		RaycastHit2D[] hit2DArray = Physics2D.LinecastAll(BulletSpawner.transform.position,
		                                                  new Vector3(CurrentWeaponObject.transform.position.x,CurrentWeaponObject.transform.position.y, BulletSpawner.transform.position.z));
		bool bulletHitToViking = IsBulletHitToViking(hit2DArray);
		foreach(RaycastHit2D hit in hit2DArray){
			if(hit){
				if(CurrentCharacterFacing != 3 && hit.collider.tag == "Ground"){
					if(!bulletHitToViking){
						weaponAnimatinController.Shoot (WeaponController.ShootAnimationType.Auto,true);  
						WeaponOwner.gameObject.GetComponent<VikingsController>().ApplyWeaponRecoilToViking(CurrentWeaponObject.GetComponent<WeaponProperties>().RecoilForce);
						CurrentWeaponObject.GetComponent<WeaponProperties>().vikingsController = WeaponOwner;
						CurrentWeaponObject.GetComponent<WeaponProperties>().PlayWeaponWmptyBulletThrow(true);
						BulletSpawner.GetComponent<SpriteRenderer>().enabled = true;
						return;
					}
				}
			}
		}
		BulletSpawner.GetComponent<SpriteRenderer>().enabled = true;
		
		float bulletSpawnerPosX = WeaponOwner.GetComponent<VikingsController>().horizontalFacing == 1 ? MinigunShootDownWeaponDeltas.x : MinigunShootDownWeaponDeltas.y;
		Vector2 shootPos = new Vector2(CurrentCharacterFacing == 4 ? transform.position.x + bulletSpawnerPosX : BulletSpawner.transform.position.x,
		                               BulletSpawner.transform.position.y);
		weaponAnimatinController.Shoot (WeaponController.ShootAnimationType.Auto,true);  
		WeaponOwner.gameObject.GetComponent<VikingsController>().ApplyWeaponRecoilToViking(CurrentWeaponObject.GetComponent<WeaponProperties>().RecoilForce);
		CurrentWeaponObject.GetComponent<WeaponProperties>().vikingsController = WeaponOwner;
		CurrentWeaponObject.GetComponent<WeaponProperties>().PlayWeaponWmptyBulletThrow(true);
		float instantiateObjectAngle = this.CurrentCharacterFacing == 1 ? 180 : CurrentCharacterFacing == 3 ? -90 : CurrentCharacterFacing == 4 ? 90 : 0;
		if(MatchSettingsManager.OnlinePlaying){
			GetComponent<NetworkView>().RPC ("WeaponCooldownRPC",RPCMode.AllBuffered,GetComponent<NetworkView>().viewID, true);
		}
		GameObject bullet = null;
		if(MatchSettingsManager.OnlinePlaying){
			bullet = Network.Instantiate(MinigunBulletPrefab, shootPos, Quaternion.Euler(0.0f,0.0f,instantiateObjectAngle),0) as GameObject;
		}else{
			bullet = Instantiate(MinigunBulletPrefab, shootPos, Quaternion.Euler(0.0f,0.0f,instantiateObjectAngle)) as GameObject;
		}
		Bullet scriptBullet = bullet.GetComponent<Bullet>();
		scriptBullet.DamageIndex = CurrentWeapon.damage;
		scriptBullet.weapon = CurrentWeapon;
		scriptBullet.facing = CurrentCharacterFacing; 
		scriptBullet.Shoot = true;
		scriptBullet.characterViewId = WeaponOwner.gameObject.GetComponent<NetworkView>().viewID;
		scriptBullet.TeamIndex = WeaponOwner.TeamIndex;
		scriptBullet.VikingName = WeaponOwner.VikingName;
		scriptBullet.playerId = WeaponOwner.PlayerIndex;
		scriptBullet.MissGroundRayCheck = bulletHitToViking;
		BulletsArray.Add(bullet);
		scriptBullet.ShooterViking = WeaponOwner.gameObject;
	}  

	/// <summary>
	/// Zeroes the grenade count before DismantleWeapon, so the saved lastGrenadeCount becomes 0 and
	/// a later thrown grenade pickup starts again at 3. It then restores the resting pose, cancels
	/// all repeating fire and stops the firing animation.
	/// </summary>
	public void ResetWeapon(){
		GrenadeCounter = 0;
		CooldownFlag = false;
		DismantleWeapon();
		transform.localPosition = StartWeaponPosition;
		if(IsInvoking("MinigunShoot")){
			CancelInvoke("MinigunShoot");
		}
		if(IsInvoking("FlameThrowerShoot")){
			CancelInvoke("FlameThrowerShoot"); 
		}
		if(IsInvoking("RifleShoot")){
			CancelInvoke("RifleShoot");
		}
		FullAutoShoot = false;
		weaponAnimatinController.Shoot (WeaponController.ShootAnimationType.Auto,false); 
		WeGotWeapon = false;
	}
}
