/*
 * Drives one playable character in a 2D multiplayer fighter. Each frame, Update reads Rewired
 * input and moves the Rigidbody2D. It then runs the jetpack, burning, gravity-flip, flag-timer,
 * shadow and freeze logic, and clamps the fall speed. Most damage sources end in GetHit, which
 * drains armor (FlackJacket) before Life, shrinks the HUD bars and calls Death when Life runs out;
 * ResetCharacter later restores the character for its next life. Fields such as facing,
 * MovementVector, _grounded and jump are shared by the input, movement, jump and collision
 * callbacks. On the first activation OnEnable applies battle options before Start caches HUD
 * sizes, and online play mirrors state through NetworkView RPCs, several of which act only on
 * copies not owned by this machine.
 */
using System;
using UnityEngine;
using UnityEngine.UI;


public class VikingsController : MonoBehaviour {


	/// <summary>
	/// Seconds a Freeze bonus lasts. FreezeAction adds frame time to FreezeActionCounter on the
	/// character that picked the bonus up, and once the counter reaches this value it unfreezes
	/// every character.
	/// </summary>
	private float FreezeActionTimeLimit = 1f;
	/// <summary>
	/// Number of visible blinks after a campaign hit before invincibility ends. The blink routine
	/// runs every 0.125 s and each call flips sprite alpha, so one blink takes two calls: 8 blinks
	/// take 16 calls, about 2 seconds.
	/// </summary>
	private int campaignDamageRepeatCounterLimit = 8;
	private const float RespawnTime = 3f;
	/// <summary>
	/// BigTeleportFlag stays raised for this many seconds after the character enters a big portal;
	/// UpdateTeleportFlagCounter then clears it.
	/// </summary>
	private const float TeleportFlagCounterLimit = 0.1f;

	/// <summary>
	/// Largest vertical gap between a collision contact point and the top of the other collider for
	/// that contact to count as standing on top of it. Both the landing test and the
	/// walked-off-an-edge test use it.
	/// </summary>
	private const float Jump_EPS = 0.299f;

	public Color VikingBaseColor;
	[HideInInspector]
	public bool IsActive;
	private bool vikingPauseFlag;
	/// <summary>
	/// Direction used by ApplyGravity, scaled there by the current gravity magnitude.
	/// ResetGravityVector sets it back to straight down before each grounded jump and whenever
	/// contact with ground or a player ends.
	/// </summary>
	private Vector2 GravityVector;
	public string VikingName;
	public bool PlayerReady = false;
	public int PlayerIndex;
	public int PlayerQueue;
	[HideInInspector]
	public bool IsInGame = false;
	public int TeamIndex;
	/// <summary>
	/// Rewired input source for this character. It stays null until Initialize or SetPlayerIndexRPC
	/// assigns it, so Update runs Initialize before the first input read.
	/// </summary>
	private Rewired.Player player;

	//------------------ public variables for collider checkers
	public Transform GroundCheckTransform_1;
	/// <summary>
	/// These check points come in pairs (1 with 1_1, 2 with 2_2, 3 with 3_3), and each pair is one
	/// line that GroundCheck casts. AdjustJumpColliders moves their x to the box collider's left
	/// edge, right edge and centre, keeping the y values set in the scene.
	/// </summary>
	public Transform GroundCheckTransform_2;
	public Transform GroundCheckTransform_1_1;
	public Transform GroundCheckTransform_2_2;
	public Transform GroundCheckTransform_3;
	public Transform GroundCheckTransform_3_3;

	//------------------ Movement variables

	public float MaxJumpDownVelodity;

	//------------------ Health variables

	public float Life;
	/// <summary>
	/// Life and armor are snapshotted into these fields by GlobalDeathRPC before it applies its
	/// damage, even when the body is kinematic and no damage follows.
	/// </summary>
	[HideInInspector]
	public float LifeBeforeBigBang;
	[HideInInspector]
	public float ArmorBeforeBigBang;
	/// <summary>
	/// Armor points absorbed before Life; GetHit only spends them while Armored is true, and clears
	/// Armored once they reach zero or below.
	/// </summary>
	public float FlackJacket;
	/// <summary>
	/// Armor total that the armor bar width is measured against in GetHit. It is 100 for the Armor
	/// bonus and for battle options above 100 life, and extraHealth in campaign setup.
	/// </summary>
	private float	StartFlackJacket;
	public float MaxMoveSpeed;
	/// <summary>
	/// True while the jump button is held. A trampoline ("batut") collision only adds its extra
	/// push while this is set.
	/// </summary>
	private bool JumpIsDown;
	[HideInInspector]
	public bool IsMoving;
	[HideInInspector]
	public bool IsDead;
	[HideInInspector]
	public bool Exploded;
	[HideInInspector]
	public GameObject LastKillViking;
	/// <summary>
	/// Set by another character's Freeze bonus through FreezeCharacter; Update returns at once
	/// while it is true, so this character takes no input.
	/// </summary>
	private bool Frozen;
	/// <summary>
	/// Time since the Freeze bonus started, counted only on the character that picked it up.
	/// </summary>
	private float FreezeActionCounter;
	/// <summary>
	/// The trampoline push is only added while vertical velocity is below this value, which limits
	/// repeated boosts.
	/// </summary>
	public float BattutJumpDownVelocityLimit;

	//------------------ Respawn variables

	[HideInInspector]
	public bool Respawn;
	[HideInInspector]
	public bool respawning;
	/// <summary>
	/// While true, GetHit returns at once and enemy triggers are skipped. Campaign hits set it
	/// during the blink sequence, and ResetCharacter clears it.
	/// </summary>
	[HideInInspector]
	public bool Invincible;
	/// <summary>
	/// Inspector switch that makes GetHit ignore all damage.
	/// </summary>
	public bool GodMode;
	[HideInInspector]
	public Vector2 OptimalRespawnPos;
	private float RespawnTimeCounter;
	[HideInInspector]
	public Vector3 LastDeathPosition;


	//------------------ public viking variables
	public float MoveSpeed;
	public float JetpackBoostForce;
	public float JumpSpeed;
	private bool IsInitialized;
	/// <summary>
	/// Movement input for this frame. MovementInput snaps x to -1, 0 or 1 and copies the raw
	/// vertical axis into y; WeaponDirection, Flip, Jump, Land and recoil all read it.
	/// </summary>
	[HideInInspector]
	public Vector2 MovementVector;
	[HideInInspector]
	public Vector2 RotateVector;
	private bool IsShooting;
	/// <summary>
	/// True from a jump or jetpack boost until Land. JumpInput only cuts the rising speed while it
	/// is set, and walking off an edge sets it too.
	/// </summary>
	private bool jump;
	[HideInInspector]
	public bool CanJump;
	/// <summary>
	/// Set when landing on another player's top, so Jump is allowed while standing on their head
	/// even if GroundCheck finds no ground there.
	/// </summary>
	private bool JumpedOnCharacter;
	/// <summary>
	/// Within this class only GroundCheck writes this flag, and MoveCharacter calls GroundCheck
	/// once per frame.
	/// </summary>
	[HideInInspector]
	public bool _grounded;
	[HideInInspector]
	public bool Flying;
	[HideInInspector]
	public bool GotJetPack;
	[HideInInspector]
	public bool HighJump;
	[HideInInspector]
	public bool Armored;
	[HideInInspector]
	public bool GotSuperPower;
	[HideInInspector]
	public bool GotFreeze;
	/// <summary>
	/// While true the jetpack holds vertical speed at JetpackBoostForce each frame. The jump press
	/// sets it, and PlayJetpackParticle(false) on release clears it.
	/// </summary>
	private bool JetPackBoost;
	private float CurrentBonusActionTime;
	[HideInInspector]
	public  Item.ItemType CurrentWeaponItem;
	private Weapon CurrentWeapon;

	[HideInInspector]
	public bool WeGotWeapon;
	/// <summary>
	/// Copied from battle options. When set, entering an item trigger collects the item at once
	/// instead of waiting for the drop/pick-up button.
	/// </summary>
	private bool FirstWeaponPickup;
	/// <summary>
	/// Aim code passed to Weapon.Shoot and recoil: 1 and -1 for the two horizontal directions, 3
	/// when the vertical axis is above 0.7, and 4 when it is below -0.7.
	/// </summary>
	[HideInInspector]
	public int facing;
	/// <summary>
	/// Keeps the last horizontal facing (1 or -1), even while facing is 3 or 4 for vertical aim.
	/// </summary>
	[HideInInspector]
	public int horizontalFacing;

	[HideInInspector]
	public GameManager gameManager;

	//------------------ Health HUD variables ------------------- //
	public GameObject LifeBarObject;
	public GameObject LifeBarOn;
	public GameObject LifeBarOff;
	public GameObject ArmorBarOBject;
	public GameObject ArmorBarOn;
	public GameObject LifeBarLimit;
	/// <summary>
	/// Local HUD positions captured in Start; FLipPlayerHud puts the bars back at these x positions
	/// every frame.
	/// </summary>
	private Vector2 LifeBarObjectStartPosition;
	private Vector2 ArmorBarObjectStartPosition;


	//------------------ Extra gameobjects

	public GameObject JetpackObject;

	//------------------ Player rip prefab

	public GameObject RipObjectPrefab;
	[HideInInspector]
	public GameObject RipObject;

	//------------------ Colliders variables

	public Vector2 RicochetForce;
	private bool teleporting;
	/// <summary>
	/// HUD x position captured in Start.
	/// </summary>
	private float HudPositionX;
	/// <summary>
	/// Life bar x scale read in Start, which equals full life. DecreaseLife removes damage as a
	/// fraction of this width, and ResetCharacter restores it.
	/// </summary>
	private float StartLife;
	private float StartArmor;
	/// <summary>
	/// Zero until InitCharacterByBattleOptions has scaled the life bar. A non-zero value makes
	/// later OnEnable calls skip that scaling, so it is applied once.
	/// </summary>
	private float StartLifeBarScale;
	public float FireDeathValue;
	public GameObject SuperPowerObject;
	[HideInInspector]
	public bool IsInFire;
	private bool IsDrowning;
	[HideInInspector]
	public bool IsInItemTrigger;
	[HideInInspector]
	public GameObject CurrentItemObject;
	public float DrowningDepth;
	public float DownDepthLimit;

	/// <summary>
	/// Box collider offset and size saved in Start; Drowning writes them back whenever the
	/// character is not drowning.
	/// </summary>
	private Vector2 PreviousColliderCenter;
	public Vector2 ColliderLeftRightFlipDelta;
	public Vector2 BulletHitColliderFacingDelta;
	private Vector2 PreviousColliderSize;

	//------------------- Gravity -------------------
	private float DefaulGravityY; 

	private float PreviousMoveSpeed; 
	private int PreviousFacing;
	/// <summary>
	/// True while standing on a collider whose shared physics material has zero friction. With no
	/// input, horizontal speed then eases toward zero instead of stopping dead.
	/// </summary>
	private bool Icing;
	public bool RotatingWorld;
	/// <summary>
	/// Upright jump force saved in Start. GravityChange sets JumpSpeed to its negative while
	/// gravity points up and back to it when gravity points down again, comparing against the
	/// magnitude stored in DefaulGravityY.
	/// </summary>
	private float PreviousJumpSpeed;

	public GameObject SpriteObject;

	private Vector2 SpriteObjectStartPos;

	//------------------- Sprite Animation ------------------ //
	private Puppet2D_GlobalControl AnimatorGlobalControl;

	private Animator PlayerAnimator;
	[HideInInspector]
	public int CurrentAnimationId;

	//---------------------- Melee and Bullet spark prefabs -------------- //
	public GameObject LeftHandMalee;
	public GameObject LeftHandRifle;

	//---------------------- Life bar sprites ------------------- //
	public Sprite[] LifeSprites;
	public Sprite[] ArmorSprites;

	//------------------------ other variables -------------- //

	[HideInInspector]
	public int KillCount = 0;
	[HideInInspector]
	public int WinCount = 0;
	[HideInInspector]
	public bool LastWinner;
	[HideInInspector]
	public int DeathCount = 0;
	[HideInInspector]
	public GameObject KillCountTextObject;

	//---------------------- special mode variables --------------- //
	[HideInInspector]
	public GameObject FlagObject;
	[HideInInspector]
	public  bool  BigTeleportFlag;
	private float TeleportFlagCounter;
	[HideInInspector]
	public bool GotFlag;
	/// <summary>
	/// Total seconds this character has carried the flag, loaded from and saved to PlayerPrefs, so
	/// it grows across rounds.
	/// </summary>
	[HideInInspector]
	public float TotalFlagTimer;
	/// <summary>
	/// Flag win progress from 0 to 1, copied from the progress bar shader value; online, reaching 1
	/// sends the win RPC once.
	/// </summary>
	[HideInInspector]
	public float FlagTimer;
	[HideInInspector]
	public string FlagTimeString;

	//--------------------- Extra gameobjects --------------- //
	public GameObject ShadowObject;
	public GameObject[] FootstepsParticleObjects;
	[HideInInspector]
	public GameObject CurrentFootstepsPArticle;
	public GameObject[] CharacterFallOnTheGroundParticleObjects;
	public GameObject[] SplatParticles;
	private GameObject CurrentSplatParticle;

	//------------------- Platform Variables --------- //
	private bool CanjumpDownFromPlatform;
	/// <summary>
	/// Parent of the "platformdown" trigger the character is standing over. Jump ignores collision
	/// with its collider to drop through, and OnTriggerExit2D restores the collision.
	/// </summary>
	private GameObject CurrentPlatformToJumpDown;

	//------------------ End of the game --------------- //
	public GameObject CharCrownObject;

	public bool CharacterWonTheGame;

	//------------ Deathh objects to hide/show after character died ------ //
	public GameObject[] GameobjectsToHideAfterDeath;

	public GameObject CharacterSoundManagerObj;
	private CharacterSoundManager characterSoundManager;

	//-------------- Player ready to play ------------ //

	public GameObject PlayerMarkObject;

	//----------------- Other variables----------------- ///
	public float JumpDownHorizontalForceX;

	//--------------------- Flame thrower damage object ------------- //

	public GameObject FlameThrowerDamageFlame;
	public GameObject FlameThrowerDamageCollider;

	public GameObject BulletHitCollider;

	//---------------------- Flame Shooter viking ---------------- //

	public GameObject FlameShooterViking;
	[HideInInspector]
	public bool InFlames;
	public float FlameBurnTime;
	/// <summary>
	/// Seconds of burning left. It is set back to FlameBurnTime when the burn particle starts or
	/// when a burning character is hit by flame again.
	/// </summary>
	private float FlameStartBurnTime;

	public Transform FlagParentObject;

	public GameObject FlagWinProgressBar;

	[HideInInspector]
	public bool MaleeIsInWall;

	public GameObject MaleeCheckWallObject;

	//-------------------- Online Multiplayer variables ---------------- //
	public bool NetworkViewIsMine;
	/// <summary>
	/// Ensures the online flag win RPC is sent only once per match, even though the progress stays
	/// at 1 for many frames.
	/// </summary>
	private bool OnlineFlagMatchIsWon;

	//------------------------ Ghost prefab ---------- //

	public GameObject GhostPrefabObject;

	[HideInInspector]
	public GameObject ghostControllerObj;

	/// <summary>
	/// Visible blinks counted since the last campaign hit; GetHit sets it to zero and
	/// SetCampaignDmgColorCharacterToSprites counts up to the limit.
	/// </summary>
	private int campaignDamageRepeatCounter;

	/// <summary>
	/// Current rumble strength. Damage sets it to a Globals constant, and PadVibration eases it
	/// toward zero at a rate set by vibrationTime.
	/// </summary>
	[HideInInspector]
	public int vibrationValue;

	[HideInInspector]
	public float vibrationTime;

	private int prevVibrationValue;

	/// <summary>
	/// True while touching another player. MoveCharacter then keeps horizontal velocity instead of
	/// zeroing it when there is no input, so pushes between players are not cancelled.
	/// </summary>
	private bool contactingToOtherPlayer;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () 
	{


		// Stays false until the player presses a button or moves; Death uses it to track inactive
		// players offline.
		IsActive = false;

		GravityVector = new Vector2 (0f, -1f);

		// Box size and offset are saved so Drowning can restore them. The "as" cast yields null if
		// the first Collider2D is not a BoxCollider2D.
		PreviousColliderSize = (gameObject.GetComponent (typeof(Collider2D)) as BoxCollider2D).size;
		PreviousColliderCenter = (gameObject.GetComponent (typeof(Collider2D)) as BoxCollider2D).offset;

		Flying = false;
		HighJump = false;
		CanJump = true;

		// On the first activation OnEnable has already run InitCharacterByBattleOptions. StartLife
		// is therefore the life bar width after any battle-option scaling, and DecreaseLife and
		// the armor math measure damage against these values.
		HudPositionX = LifeBarObject.transform.localPosition.x;
		StartLife = LifeBarOn.transform.localScale.x;
		StartArmor = ArmorBarOn.transform.localScale.x;
		LifeBarObjectStartPosition = LifeBarObject.transform.localPosition;
		ArmorBarObjectStartPosition = ArmorBarOBject.transform.localPosition;
		PreviousJumpSpeed = JumpSpeed;
		DefaulGravityY = Mathf.Abs (Physics2D.gravity.y); 
		PreviousMoveSpeed = MoveSpeed;
		PreviousFacing = facing;

		AnimatorGlobalControl = SpriteObject.GetComponent <Puppet2D_GlobalControl> ();
		CurrentWeapon = LeftHandRifle.GetComponent<Weapon> ();

		// The scene must contain an object named exactly "GameManager" holding a GameManager;
		// otherwise the GetComponent call fails on null.
		gameManager = GameObject.Find ("GameManager").GetComponent<GameManager> ();
		FlagTimer = 0f;
		// Flag-carrying time builds up across rounds under a key made from the character name.
		// CharacterWon, Death and SetTotalFlagTimerRPC write it back.
		TotalFlagTimer = PlayerPrefs.GetFloat (VikingName + Globals.FLAG_TIMER_KEY);
		// The footstep particle is placed at the collider's bottom edge and parented to the
		// character so it follows it; MoveCharacter starts and stops it.
		CurrentFootstepsPArticle = Instantiate (FootstepsParticleObjects [0], new Vector3 (transform.position.x, GetComponent<Collider2D> ().bounds.center.y - GetComponent<Collider2D> ().bounds.extents.y, transform.position.z), Quaternion.identity) as GameObject;
		CurrentFootstepsPArticle.transform.SetParent (transform);

		// A splat particle is created and parented now; Death creates a new one at the death spot,
		// and ResetCharacter destroys the current one and makes a fresh one.
		CurrentSplatParticle = Instantiate (SplatParticles [0], new Vector3 (transform.position.x, transform.position.y, 0f), Quaternion.identity) as GameObject;
		CurrentSplatParticle.transform.SetParent (transform);

		SpriteObjectStartPos = SpriteObject.transform.localPosition;

		characterSoundManager = CharacterSoundManagerObj.GetComponent<CharacterSoundManager> ();

		FlameStartBurnTime = FlameBurnTime;

		FirstWeaponPickup = BattleOptionsManager.instance.FirstWeaponPickUp;

		FlagTimeString = "0:00.00";

		// The check points are aligned with the box bounds as they are at this moment; if the
		// collider is later resized, they are not moved again.
		AdjustJumpColliders ();
	}






	void AdjustJumpColliders()
	{
		// Only x is changed. For example, with a box centred at x 2 and half-width 0.5, the left,
		// right and middle pairs move to x 1.5, 2.5 and 2.
		BoxCollider2D box = GetComponent <BoxCollider2D> ();
		float leftCheckPointX = box.bounds.center.x - box.bounds.extents.x;
		float rightCheckPointX = box.bounds.center.x + box.bounds.extents.x;
		float middleCheckPointX = box.bounds.center.x;

		GroundCheckTransform_1.position = new Vector2 (leftCheckPointX, GroundCheckTransform_1.position.y);
		GroundCheckTransform_1_1.position = new Vector2 (leftCheckPointX, GroundCheckTransform_1_1.position.y);

		GroundCheckTransform_2.position = new Vector2 (rightCheckPointX, GroundCheckTransform_2.position.y);
		GroundCheckTransform_2_2.position = new Vector2 (rightCheckPointX, GroundCheckTransform_2_2.position.y);

		GroundCheckTransform_3.position = new Vector2 (middleCheckPointX, GroundCheckTransform_3.position.y);
		GroundCheckTransform_3_3.position = new Vector2 (middleCheckPointX, GroundCheckTransform_3_3.position.y);
	}

	void OnEnable()
	{
		//Set before Start as well: a hit can come while the controller waits disabled for the fight
		characterSoundManager = CharacterSoundManagerObj.GetComponent<CharacterSoundManager> ();
		// Runs on every enable, but the StartLifeBarScale guard inside makes the battle-option
		// setup happen only once.
		InitCharacterByBattleOptions ();

		PlayerAnimator = SpriteObject.GetComponent<Animator> (); 
		// The animator is fetched here rather than in Start, so Update and MoveCharacter can use
		// it on the first frame.
		PlayerAnimator.SetFloat ("run", MovementVector.x);

		PlayerMarkObject.SetActive (true);

		// Kill, win and death counts are stored per character name in PlayerPrefs and reloaded on
		// every enable.
		string killCountKey = Globals.PlayerKillCountKey + VikingName;
		string winCountKey = Globals.PlayerWinCountKey + VikingName;
		string deathCountKey = Globals.PlayerDeathCountKey + VikingName;

		KillCount = PlayerPrefs.GetInt (killCountKey, 0);
		WinCount = PlayerPrefs.GetInt (winCountKey, 0);
		DeathCount = PlayerPrefs.GetInt (deathCountKey, 0);

		FlagWinProgressBar.SetActive (false);

		// In campaign the respawn point is wherever the character stands when enabled.
		if (MatchSettingsManager.IsCampaign) {
			OptimalRespawnPos = new Vector2 (transform.position.x, transform.position.y);
		}
		// This changes the global Physics2D layer matrix, so it affects every object on layer 4,
		// not just this character.
		Physics2D.IgnoreLayerCollision (4, LayerMask.NameToLayer ("enemyLayer"));
		Physics2D.IgnoreLayerCollision (4, LayerMask.NameToLayer ("flyingEnemyLayer"));
	}


	private void SetDmgColorCharacterToSprites()
	{
		// Divides green and blue by 1.6 to tint red; white (1,1,1) becomes (1, 0.625, 0.625). A
		// second hit before the reset divides again, giving about 0.39.
		float rateLimitNum = 1.6f;
		SpriteRenderer[] spriteList =  GetComponentsInChildren<SpriteRenderer> ();
		foreach (SpriteRenderer spr in spriteList) {
			if (spr.gameObject.layer == LayerMask.NameToLayer ("Player") || spr.gameObject.tag == "weaponSpr") {
				spr.color = new Color (spr.color.r, spr.color.g / rateLimitNum, spr.color.b / rateLimitNum);
			}
		}

		// Cancelling and re-scheduling the reset means each hit restarts the full 0.17 s flash
		// instead of ending early on an older timer.
		if (IsInvoking ("ResetDmgColorToCharacterSprites")) {
			CancelInvoke ("ResetDmgColorToCharacterSprites");
		}
		Invoke ("ResetDmgColorToCharacterSprites", 0.17f);
	}

	private void SetCampaignDmgColorCharacterToSprites()
	{
		float rateLimitNum = 1.6f;
		SpriteRenderer[] spriteList =  GetComponentsInChildren<SpriteRenderer> ();
		float nonZero = -1f;
		foreach (SpriteRenderer spr in spriteList) {
			if (spr.gameObject.layer == LayerMask.NameToLayer ("Player"))
			{
				// Flips alpha between 0 and 1 on Player-layer sprites; nonZero ends up as the new
				// alpha of the last such sprite, or stays -1 if there are none.
				nonZero = (spr.color.a == 1f) ? 0 :  1;
				spr.color = new Color (spr.color.r, spr.color.g, spr.color.b, nonZero);
			}
		}

		// A blink is counted only on calls that make the sprites visible again, so invisible calls
		// never end the sequence. At the limit it stops repeating, forces full alpha and ends
		// invincibility.
		if (nonZero == 1f) {			
			campaignDamageRepeatCounter++;
			if (campaignDamageRepeatCounter == campaignDamageRepeatCounterLimit) {
				campaignDamageRepeatCounter = 0;
				Invincible = false;
				CancelInvoke ("SetCampaignDmgColorCharacterToSprites");
				foreach (SpriteRenderer spr in spriteList) {
					if (spr.gameObject.layer == LayerMask.NameToLayer ("Player")) {
						nonZero = (spr.color.a == 1f) ? 0 :  1;
						spr.color = new Color (spr.color.r, spr.color.g, spr.color.b, 1f);
					}
				}
			
			}
		}
	}

	public void PadVibration()
	{
		if (PlayerPrefs.GetInt (Globals.VIBRATION_IS_ON_KEY) == 1) {
			// Lerps toward zero with t = frame time × vibrationTime, and the int cast truncates;
			// for example, 100 with t 0.1 gives 90. Nothing happens when the vibration setting is
			// off.
			vibrationValue = (int)Mathf.Lerp ((float)vibrationValue, 0f, Time.deltaTime * vibrationTime);
		}
	}

	private void ResetDmgColorToCharacterSprites()
	{
		SpriteRenderer[] spriteList =  GetComponentsInChildren<SpriteRenderer> ();
		foreach (SpriteRenderer spr in spriteList) {
			if (spr.gameObject.layer == LayerMask.NameToLayer ("Player")) {
				// Restores only green and blue on Player-layer sprites and keeps alpha, so a
				// campaign blink in progress is not disturbed.
				spr.color = new Color (spr.color.r, 1f, 1f, spr.color.a);
			}
		}
		vibrationValue = 0;

	}


	[RPC]
	private void SetPlayerIndexRPC(int playerIndexToSet, NetworkViewID viewId)
	{
		// Only the instance whose NetworkView matches viewId applies it. Online, every machine
		// reads Rewired player 0 with its keyboard maps enabled, whatever index is set.
		if (viewId.Equals (GetComponent<NetworkView> ().viewID)) {
			PlayerIndex = playerIndexToSet;
			player = Rewired.ReInput.players.GetPlayer (0);
			IsInitialized = true;
			player.controllers.maps.SetMapsEnabled (true, "Keyboard");
		}
	}

	[RPC]
	private void SetPlayerReadyRPC(bool playerReadyFlag, NetworkViewID viewId)
	{
		if (viewId.Equals (GetComponent<NetworkView> ().viewID)) {
			PlayerReady = playerReadyFlag;
		}
	}

	[RPC]
	private void SetIsInGameRPC(bool isInGameEnabledFlag, NetworkViewID viewId)
	{
		if (viewId.Equals (GetComponent<NetworkView> ().viewID)) {
			IsInGame = isInGameEnabledFlag;
		}
	}

	[RPC]
	void SetTeamIndexRPC(int teamIndexToSet, int PlayerIndexToSet, NetworkViewID viewId)
	{
		// Unlike the other setters, this RPC checks no view id and applies on every instance that
		// receives it. It writes the player number into the label under the team's marker child.
		PlayerMarkObject.transform.GetChild (teamIndexToSet).
		GetChild (0).GetChild (0).gameObject.GetComponent<TextMesh> ().text = PlayerIndexToSet.ToString ();

		TeamIndex = teamIndexToSet;
	}

	public void EnablePlayerMarkWithIndex(int index)
	{
		PlayerMarkObject.transform.GetChild (index).gameObject.SetActive (true);
		// The label shows PlayerIndex + 1, so player index 0 is displayed as "1".
		PlayerMarkObject.transform.GetChild (index).GetChild (0).GetChild (0).gameObject.GetComponent<TextMesh> ().text = (PlayerIndex + 1).ToString ();
	}

	[RPC]
	void RemoveAllPlayerMarkers(int index, NetworkViewID viewId)
	{
		if (viewId.Equals (GetComponent<NetworkView> ().viewID)) {
			// Hides the first three marker children; more children would stay as they are.
			PlayerMarkObject.transform.GetChild (0).gameObject.SetActive (false);
			PlayerMarkObject.transform.GetChild (1).gameObject.SetActive (false);
			PlayerMarkObject.transform.GetChild (2).gameObject.SetActive (false);
		}
	}

	[RPC]
	void EnablePlayerMarkWithIndexRPC(int index, NetworkViewID viewId)
	{
		if (viewId.Equals (GetComponent<NetworkView> ().viewID)) {
			EnablePlayerMarkWithIndex (index);
		}
	}

	private void InitCharacterByBattleOptions()
	{
		// Runs once, while the scale field is still zero. For example, CharactersLife 60 shrinks
		// the life bar to 60% and sets Life to 60, while 150 keeps the bar full, turns on armor
		// with FlackJacket 50 against a reference of 100, and halves the armor bar. Above 100,
		// Life keeps its current value.
		if (StartLifeBarScale == 0f) {
			float startLifeBarScale;
			if(BattleOptionsManager.instance.CharactersLife > 100f){
				startLifeBarScale = LifeBarOn.transform.localScale.x;
			}else{
				startLifeBarScale = LifeBarOn.transform.localScale.x * (BattleOptionsManager.instance.CharactersLife / 100f);
			}
				
			LifeBarOn.transform.localScale = new Vector3 (startLifeBarScale, LifeBarOn.transform.localScale.y, LifeBarOn.transform.localScale.z);
			StartLifeBarScale = LifeBarOn.transform.localScale.x;

			if(BattleOptionsManager.instance.CharactersLife > 100f){
				ArmorBarOBject.SetActive (true);
				Armored = true;
				FlackJacket = BattleOptionsManager.instance.CharactersLife - 100f;
				StartFlackJacket = 100f;
				float extraArmor = FlackJacket / 100f;
				ArmorBarOn.transform.localScale = new Vector3 (ArmorBarOn.transform.localScale.x * extraArmor, ArmorBarOn.transform.localScale.y, ArmorBarOn.transform.localScale.z);
			}else{
				Life = BattleOptionsManager.instance.CharactersLife;
			}
		}
	}



	/// <summary>
	/// Campaigns the character special initialize.
	/// </summary>
	public void CampaignCharacterSpecialInit(bool armored, bool gotJetpack, float extraHealth)
	{
		if (armored) {
			// In campaign the armor amount also becomes the reference total, so the armor bar
			// starts full at the width of ArmorBarOBject's child 1 whatever extraHealth is.
			StartFlackJacket = FlackJacket = extraHealth;
			Armored = true;
			ArmorBarOBject.SetActive (true);
			ArmorBarOn.transform.localScale = new Vector3 (ArmorBarOBject.transform.GetChild (1).transform.localScale.x, ArmorBarOn.transform.localScale.y, ArmorBarOn.transform.localScale.z);
		}
		if (gotJetpack) {
			GotJetPack = true;
			JetpackObject.SetActive (true);
		}
	}

	private void Initialize()
	{
		// Offline, each character reads its own Rewired player by PlayerIndex and the keyboard is
		// reassigned across players. Online, player 0 with keyboard maps is always used.
		if(!MatchSettingsManager.OnlinePlaying){
			player = Rewired.ReInput.players.GetPlayer (PlayerIndex);
			RemapControllers ();
		}else{
			player = Rewired.ReInput.players.GetPlayer (0);
			Rewired.ReInput.players.GetPlayer (0).controllers.maps.SetMapsEnabled (true, "Keyboard");
		}

		IsInitialized = true;
	}

	private void RemapControllers()
	{
		// Examines joystick count + 1 players, capped at MaxPlayerCount; for example, 2 joysticks
		// give 3 players. Each loses its keyboard maps unless it has no joystick, which leaves the
		// keyboard to the players without pads. Nothing changes with only one Rewired player.
		if (Rewired.ReInput.players.allPlayerCount > 1) {
			int XboxJoystickCount = Rewired.ReInput.controllers.GetControllerCount (Rewired.ControllerType.Joystick) + 1;

			XboxJoystickCount = XboxJoystickCount > Globals.MaxPlayerCount ? Globals.MaxPlayerCount : XboxJoystickCount;
			for (int i = 0; i < XboxJoystickCount; i++) {
				Rewired.ReInput.players.GetPlayer (i).controllers.maps.SetMapsEnabled (false, "Keyboard");
				if (Rewired.ReInput.players.GetPlayer (i).controllers.joystickCount == 0) {
					Rewired.ReInput.players.GetPlayer (i).controllers.maps.SetMapsEnabled (true, "Keyboard");
				}
			}
		}
	}



	private void ApplyGravity()
	{
		// Adds the gravity magnitude along GravityVector to velocity directly, on top of the
		// physics engine's own gravity.
		GetComponent<Rigidbody2D> ().velocity += GravityVector * Mathf.Abs (Physics2D.gravity.y); 	
	}

	public void ApplyWeaponRecoilToViking(Vector2 weaponRecoil)
	{
		Vector2 weaponRecoilDir = Vector2.zero;
		// Facing sideways gives horizontal recoil only when there is no horizontal input.
		// Horizontal speed is zeroed first, then an impulse opposite the facing is applied; for
		// example, recoil (20,5) facing 1 gives (-20,5). While moving, the direction stays zero
		// and no impulse is felt.
		if (facing == 1 || facing == -1) {
			if (MovementVector.x == 0f) {
				GetComponent<Rigidbody2D> ().velocity = new Vector2 (0f, GetComponent<Rigidbody2D> ().velocity.y);
				weaponRecoilDir = new Vector2 (-weaponRecoil.x * facing, weaponRecoil.y);
			}

		} else if (facing == 3 || facing == 4) {
			// Vertical aim uses a tenth of the recoil's x as an up or down push: facing 3 gives
			// (0, -x/10) and facing 4 gives (0, x/10).
			weaponRecoilDir = (facing == 3) ? new Vector2(0f, -weaponRecoil.x / 10f) : new Vector2 (0f, weaponRecoil.x / 10f);
		}
		GetComponent<Rigidbody2D> ().AddForce (weaponRecoilDir, ForceMode2D.Impulse);
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () {
		
		// Rumble decays even on remote copies and when the player is not ready, because it runs
		// before the early returns.
		PadVibration ();

		// Online, copies owned by other machines are driven by network updates only, so none of
		// the local logic below runs for them.
		if (MatchSettingsManager.OnlinePlaying && !GetComponent<NetworkView> ().isMine) {

			return;
		}

		if (!PlayerReady) {
			PlayerAnimator.SetFloat ("run", 0f);
		}

		// Frozen characters and those not yet ready or waiting for Rewired skip everything below,
		// including the fall-speed clamp.
		if (!Rewired.ReInput.isReady || !PlayerReady || Frozen) {
			return;
		}
		if (!IsInitialized) {
			Initialize ();
		}

		// Must run before the pause check so the Start button can open the pause menu.
		PauseGame ();
		if (gameManager.GameIsPaused) {
			if (!vikingPauseFlag) {
				vikingPauseFlag = gameManager.GameIsPaused;
			}
			return;
		}

		// The first frame after a pause ends is also skipped, with the flag cleared, so input from
		// the unpausing frame is not acted on.
		if (vikingPauseFlag && !gameManager.GameIsPaused) {

			vikingPauseFlag = gameManager.GameIsPaused;
			return;
		}

		// Order matters: input must set MovementVector and JetPackBoost before MoveCharacter and
		// JetPackFlying read them in the same frame.
		GetInput ();
		MoveCharacter ();
		JetPackFlying ();
		CheckSuddenDeath ();
		FlameThrowerBurn ();
		GravityChange ();
		UpdateFlagTimer ();
		UpdateShadow ();

		FreezeAction ();

		// Clamps falling speed to MaxJumpDownVelodity, which acts as the terminal speed when
		// negative. Any vertical velocity below it is raised to it.
		if (GetComponent<Rigidbody2D> ().velocity.y < MaxJumpDownVelodity) {
			GetComponent<Rigidbody2D> ().velocity = new Vector2 (GetComponent<Rigidbody2D> ().velocity.x, MaxJumpDownVelodity);
		}

		UpdateTeleportFlagCounter ();
	}

	private void UpdateTeleportFlagCounter()
	{
		if(BigTeleportFlag){
			TeleportFlagCounter += Time.deltaTime;
			if (TeleportFlagCounter >= TeleportFlagCounterLimit) {
				TeleportFlagCounter = 0f;
				BigTeleportFlag = false;
			}
		}

	}

	private void UpdateShadow()
	{

		// Casts a line from the collider's bottom edge down to one collider height below the
		// pivot. The shadow is shown only when grounded and the hit is a solid "Ground" or
		// "Player" collider whose top is below the feet.
		Vector2 closestPoint = new Vector2 (transform.position.x, GetComponent<Collider2D> ().bounds.center.y - GetComponent<Collider2D> ().bounds.extents.y);
		Vector2 furthestPoint = new Vector2 (transform.position.x,transform.position.y - GetComponent<Collider2D> ().bounds.size.y);
		RaycastHit2D lineCast = Physics2D.Linecast (closestPoint, furthestPoint);
		if (lineCast.collider && _grounded) {
			if (lineCast.collider.gameObject.tag == "Ground"  || lineCast.collider.gameObject.tag == "Player") {
				if (!lineCast.collider.isTrigger) {
					if (GetComponent<Collider2D> ().bounds.center.y - GetComponent<Collider2D> ().bounds.extents.y > lineCast.collider.bounds.center.y + lineCast.collider.bounds.extents.y) {
						ShadowObject.transform.localScale = new Vector3 (1f, ShadowObject.transform.localScale.y, ShadowObject.transform.localScale.z);
						// The shadow sits slightly under the feet, at 1.1 half-heights below the
						// collider centre.
						ShadowObject.transform.position = new Vector3 (ShadowObject.transform.position.x, GetComponent<Collider2D> ().bounds.center.y - GetComponent<Collider2D> ().bounds.extents.y * 1.1f, ShadowObject.transform.position.z);
					} 
				}

			} 

		}else {
			// With no hit, or while airborne, the x scale is zeroed to hide the shadow. A hit that
			// fails the tag, trigger or height test leaves the shadow as it was.
			ShadowObject.transform.localScale = new Vector3 (0f, ShadowObject.transform.localScale.y, ShadowObject.transform.localScale.z);
		}
	}

	private void UpdateFlagTimer()
	{
		if (GotFlag) {
			// Progress grows by frame time divided by TotalLevelTime; for example, with a 60 s
			// level, a full bar means 60 s of continuous carrying.
			FlagWinProgressBar.GetComponent<BindCircleForShader> ().LoadingValue += Time.deltaTime / MatchSettingsManager.TotalLevelTime;
			FlagTimer = FlagWinProgressBar.GetComponent<BindCircleForShader> ().LoadingValue;

			TotalFlagTimer += Time.deltaTime;
			// For example, 75.456 s gives minutes "01", seconds "15" and hundredths floor(7545.6
			// mod 100) = 45. The pieces are already strings, so the format specifiers do not
			// change them and the result is "01:15.45".
			string minutes = Mathf.Floor (TotalFlagTimer / 60).ToString ("00");
			string seconds = (TotalFlagTimer % 60).ToString ("00");
			string milliseconds = Mathf.Floor ((TotalFlagTimer * 100) % 100).ToString ("00");
			FlagTimeString = string.Format ("{0:0}:{1:00}.{2:00}", minutes, seconds, milliseconds);

			// The progress bar is turned 180° around y when facing left so it reads the same way
			// as the sprite; vertical facings leave it as it is.
			if (facing == 1) {
				FlagWinProgressBar.transform.localRotation = Quaternion.Euler (0f, 0f, 0f);
			} else if (facing == -1) {
				FlagWinProgressBar.transform.localRotation = Quaternion.Euler (0f, 180f, 0f);
			}
			if (MatchSettingsManager.OnlinePlaying) {
				// Online, progress is held at 1 and the win RPC goes out buffered to all players
				// once.
				if (FlagTimer >= 1f) {
					FlagTimer = 1f;
					if (!OnlineFlagMatchIsWon) {
						OnlineFlagMatchIsWon = true;
						gameManager.GetComponent<NetworkView> ().RPC ("UpdateVikingWinCountRPC", RPCMode.AllBuffered, GetComponent<NetworkView> ().viewID);
					}
				}
			}
		}
	}

	private void GravityChange()
	{
		// Gravity pointing up eases the character toward a 180° roll at rate 20 × frame time and
		// reverses the jump force; normal gravity eases it back upright with the original force.
		// Any other gravity changes nothing.
		if (Physics2D.gravity == new Vector2 (0f, DefaulGravityY)) {
			transform.localRotation = Quaternion.Lerp (transform.localRotation, Quaternion.Euler (transform.localRotation.x, transform.localRotation.y, -180), 20f * Time.deltaTime);
			JumpSpeed = -PreviousJumpSpeed; 

		} else if (Physics2D.gravity == new Vector2 (0f, -DefaulGravityY)) {
			transform.localRotation = Quaternion.Lerp (transform.localRotation, Quaternion.Euler (transform.localRotation.x, transform.localRotation.y, 0), 20f * Time.deltaTime);
			JumpSpeed = PreviousJumpSpeed;
		}
	}

	private void CheckSuddenDeath()
	{
		FireDeathCheck ();
	}

	private void FlameThrowerBurn()
	{
		if (InFlames || IsInFire) {

			// Rumble is set every burning frame, even after death.
			vibrationValue = Globals.FlameDamageVibrationValue;
			vibrationTime = Globals.DamageVibrationTimeLerpConst;

			if (IsDead) {
				return;
			}
			// Restarts the burn timer each time the flame particle is not playing, so stepping
			// back into fire after it stopped burns for the full time again.
			if (!FlameThrowerDamageFlame.GetComponent<ParticleSystem> ().isPlaying) {
				FlameStartBurnTime = FlameBurnTime;
				FlameThrowerDamageFlame.GetComponent<ParticleSystem> ().Play ();
			}
			float nonKillerDamageIndex = 0.6f;
			// Deals 0.6 every frame, so the damage depends on frame rate; for example, 36 per
			// second at 60 frames per second.
			GetHit (nonKillerDamageIndex);
			if (IsInFire && IsDead && MatchSettingsManager.OnlinePlaying) {
				GetComponent<NetworkView> ().RPC ("NonKillDeathRPC", RPCMode.AllBuffered, GetComponent<NetworkView> ().viewID, 300f);
			}
			FlameStartBurnTime -= Time.deltaTime;
			// Only InFlames expires with the timer; IsInFire stays set until the character leaves
			// the fire trigger.
			if (FlameStartBurnTime <= 0f) {
				FlameThrowerDamageFlame.GetComponent<ParticleSystem> ().Stop (); 
				InFlames = false;
			}
			// A burn death from a flamethrower gives kill credit to the shooter: online through a
			// buffered RPC, offline directly, but only while the shooter is alive.
			if (InFlames && IsDead) {
				if (MatchSettingsManager.OnlinePlaying) {
					GetComponent<NetworkView> ().RPC ("FlameThrowerDamageRPC", RPCMode.AllBuffered, GetComponent<VikingNetworkSerializer> ().flameShooterVikingViewId, 2000f);
				} else {
					if (FlameShooterViking && !FlameShooterViking.GetComponent<VikingsController> ().IsDead) {
						FlameShooterViking.GetComponent<VikingsController> ().UpdateKillCount();
					}
				}
			}
		}
	}

	private void JetPackFlying()
	{
		if (GotJetPack && JetPackBoost) {
			// Holds vertical speed at a constant JetpackBoostForce instead of adding force.
			// Setting jump marks the character as airborne for landing and jump-release logic.
			GetComponent<Rigidbody2D> ().velocity = new Vector2 (GetComponent<Rigidbody2D> ().velocity.x, JetpackBoostForce); 
			jump = true;
		}
	}

	public void MaleeRicochet(GameObject enemyObject)
	{
		Vector2 ricochetForce = RicochetForce;
		// RicochetForce applies as set when the enemy is level with or left of this character, and
		// negated when the enemy is to the right.
		if (enemyObject.transform.position.x > transform.position.x) {
			ricochetForce *= -1f;
		}
		GetComponent<Rigidbody2D> ().AddForce (ricochetForce);
	}

	/// <summary>
	/// Gets the input.
	/// </summary>
	void GetInput()
	{
		// Order matters: movement fills MovementVector before FireInput passes facing to the
		// weapon, and MovementInput also sets IsActive.
		MovementInput ();
		FireInput ();
		JumpInput ();
		ThrowWeapon ();
	}

	void ThrowWeapon()
	{
		if (player.GetButtonDown ("WeaponDrop") || Input.GetMouseButtonDown (1)) {
			IsActive = true;
			// Inside an item trigger the same button picks the item up instead of dropping the
			// current weapon.
			if (IsInItemTrigger) {
				GetItem ();

			} else {
				// Online, the owner drops the weapon locally and broadcasts the weapon index; the
				// RPC is ignored on the owner so the drop happens once per machine.
				if (MatchSettingsManager.OnlinePlaying) {
					if (GetComponent<NetworkView> ().isMine) {
						CurrentWeapon.DropWeapon ();
					}

					int weaponIndex = (int)CurrentWeaponItem;
					GetComponent<NetworkView> ().RPC ("ThrowWeaponRPC", RPCMode.AllBuffered, GetComponent<NetworkView> ().viewID, weaponIndex, WeGotWeapon);
				} else {
					CurrentWeapon.DropWeapon ();
					// Offline, the item trigger state is cleared after a drop, presumably so the
					// dropped weapon is not picked up by the same press.
					IsInItemTrigger = false;
					CurrentItemObject = null;
				}
			}
		}
	}

	[RPC]
	void ThrowWeaponRPC(NetworkViewID viewId, int weaponIndex, bool WeaponGetFlag)
	{

		// Only remote copies act, and only if their own copy of the character still holds a
		// weapon.
		if (!GetComponent<NetworkView> ().isMine) {
			if (WeGotWeapon) {
				CurrentWeapon.DropWeaponOnline (weaponIndex);
			}

		}
	}



	void PauseGame()
	{
		// Dead characters cannot open the pause menu.
		if (player.GetButtonDown ("Start") && !IsDead) {
			IsActive = true;
			gameManager.PauseGame(PlayerIndex);
		}
	}

	public void PauseGameForPlayer(bool pauseFlag)
	{
		characterSoundManager.PauseCharacterSounds (pauseFlag);
		CurrentWeapon.PauseWeapon (pauseFlag);

		// Disabling the component stops Update and makes the collision and trigger-enter handlers
		// return early until it is enabled again.
		enabled = !pauseFlag;
	}

	private void UnPauseMusicInTime()
	{
		characterSoundManager.PauseCharacterSounds (false);
		CurrentWeapon.PauseWeapon (false);
	}

	void GotItem(NetworkViewID newViewId, Item.ItemType itemType)
	{
		// Weapons go to the weapon holder and bonuses to GotBonus; any other item type is ignored.
		switch (itemType) {
		case Item.ItemType.Pistol:
		case Item.ItemType.Rifle:
		case Item.ItemType.Sniper:
		case Item.ItemType.MiniGun:
		case Item.ItemType.Shotgun:
		case Item.ItemType.RocketLauncher:
		case Item.ItemType.ThrowGrenade:
		case Item.ItemType.FlameThrower:

			GotWeapon (newViewId,itemType);

			break;
		case Item.ItemType.Freeze:
		case Item.ItemType.HighJump:
		case Item.ItemType.Flying:
		case Item.ItemType.Jetpack:
		case Item.ItemType.Shield:
		case Item.ItemType.Life:
		case Item.ItemType.Armor:
		case Item.ItemType.SuperPower:
			
			GotBonus (itemType);

			break;
		}
	}

	void GotWeapon(NetworkViewID newViewId, Item.ItemType weaponItemType)
	{
		
		CurrentWeapon.GotWeapon (newViewId, weaponItemType);
		CurrentWeaponItem = weaponItemType;
		// WeGotWeapon is what switches the fire button from the sword attack to shooting, and
		// DismantleWeapon clears it.
		WeGotWeapon = true;
	}

	public void DismantleWeapon()
	{
		WeGotWeapon = false;
	}

	void GotBonus(Item.ItemType bonusItemType)
	{
		switch (bonusItemType) {
		case Item.ItemType.Freeze:
			// Freezes every other character; the picker's own FreezeAction unfreezes them after
			// FreezeActionTimeLimit.
			FreezeAllCharacters (true);

			break;
		case Item.ItemType.HighJump:
			HighJump = true;

			break;
		case Item.ItemType.Flying:
			Flying = true;

			break;
		case Item.ItemType.Jetpack:
			GotJetPack = true;
			JetpackObject.SetActive (true);
			break;
		// Shield changes nothing in this class.
		case Item.ItemType.Shield:
			
			break;
		case Item.ItemType.Life:
			// Restores Life to 100 and the bar to the full width of LifeBarOff, whatever the
			// battle-option life was.
			Life = 100f;
			LifeBarOn.transform.localScale = new Vector3 (LifeBarOff.transform.localScale.x, LifeBarOn.transform.localScale.y, LifeBarOn.transform.localScale.z);
			break;
		case Item.ItemType.Armor:

			GotArmor ();
			break;
		case Item.ItemType.SuperPower:

			GotSuperPower = true;

			break;
		}
	}

	private void FreezeAllCharacters(bool freezeFlag)
	{

		if (freezeFlag) {
			// Camera.main must exist; SendMessage calls EnableBloom or DisableBloom on components
			// of the main camera's object.
			Camera.main.gameObject.SendMessage ("EnableBloom");
		} else {
			Camera.main.gameObject.SendMessage ("DisableBloom");
		}
		GameObject[] characterList = GameObject.FindGameObjectsWithTag ("Player");
		GotFreeze = freezeFlag;
		FreezeActionCounter = 0f;
		foreach (GameObject controller in characterList) {
			// Characters are told apart by GameObject name, so any object tagged "Player" with the
			// same name counts as self. Self keeps GotFreeze so only it runs the countdown, while
			// the others are frozen and have GotFreeze cleared.
			if(controller.name != gameObject.name){
				controller.GetComponent<VikingsController> ().FreezeCharacter (freezeFlag);
			}else{
				controller.GetComponent<VikingsController> ().GotFreeze = freezeFlag;
			}
		}
	}

	public void FreezeCharacter(bool freezeflag)
	{
		PlayerAnimator.enabled = !freezeflag;
		// Kinematic stops physics on the body, and the early return in Update on Frozen stops
		// input; the animator is paused as well.
		GetComponent<Rigidbody2D> ().isKinematic = freezeflag;
		Frozen = freezeflag;
		FreezeActionCounter = 0f;
		GotFreeze = false;
	}

	private void FreezeAction()
	{
		if (GotFreeze) {
			FreezeActionCounter += Time.deltaTime;
			// FreezeAllCharacters(false) clears GotFreeze, so the unfreeze runs once.
			if (FreezeActionCounter >= FreezeActionTimeLimit) {
				FreezeAllCharacters (false);
			}
		}
	}

	private void GotArmor()
	{
		StartFlackJacket = FlackJacket = 100f;
		Armored = true;
		ArmorBarOBject.SetActive (true); 
		// The armor bar is set to the width of ArmorBarOBject's child 1, which is its full size
		// for 100 armor points.
		ArmorBarOn.transform.localScale = new Vector3 (ArmorBarOBject.transform.GetChild (1).transform.localScale.x, ArmorBarOn.transform.localScale.y, ArmorBarOn.transform.localScale.z); 
	}

	private void RemoveBonusAfterTime() 
	{
		Flying = false;
		GotJetPack = false;
		HighJump = false;
		CurrentBonusActionTime = 0f;
		JetpackObject.SetActive (false);

	}

	void MovementInput()
	{
		// A deadzone of 0.3 on the horizontal axis, raised to 0.39 while the vertical axis is
		// non-zero. For example, 0.35 sideways plus any up or down input counts as no horizontal
		// movement, which keeps vertical aiming from also walking.
		float tmpMaxMoveSpeed = 0.3f;
		string horizontalKey = "Move Horizontal";
		string verticalKey = "Move Vertical";
		Vector2 inputVector = Vector2.zero;
		inputVector.x = player.GetAxis (horizontalKey);
		MovementVector.y = player.GetAxisRaw (verticalKey);
		if (Mathf.Abs (MovementVector.y) > 0) {
			tmpMaxMoveSpeed *= 1.3f;
		}
		// Analog strength is discarded: any push past the threshold becomes a full -1 or 1.
		if(inputVector.x > tmpMaxMoveSpeed)
		{
			MovementVector.x = 1f;
		}
		else if (inputVector.x < -tmpMaxMoveSpeed)
		{
			MovementVector.x = -1f;
		}
		if (Mathf.Abs (inputVector.x) > tmpMaxMoveSpeed) {
			PlayerAnimator.SetFloat ("run", Mathf.Abs(MovementVector.x));
			IsActive = true;
		}

		// Below the threshold, horizontal movement and the run animation stop.
		if (Mathf.Abs (inputVector.x) < tmpMaxMoveSpeed) {
			PlayerAnimator.SetFloat ("run", 0f);
			MovementVector = new Vector2 (0f, MovementVector.y);
		}

		if (MovementVector.y == 0f) {
			MovementVector = new Vector2 (MovementVector.x, 0f);
		}
	}

	private void TriggerAnimationToState(string state)
	{
		PlayerAnimator.SetTrigger (state);
	}

	void JumpInput()
	{
		//For jumping

		if (player.GetButtonDown ("Jump")) {
			JumpIsDown = true;
			Jump ();
			IsActive = true;
		}
		// Releasing jump always stops the jetpack boost and its particle.
		if (player.GetButtonUp ("Jump")) {
			JumpIsDown = false;
			PlayJetpackParticle (false);
			if (!_grounded && jump) {
				float minVelocity = 10f;
				// Releasing early while still rising faster than 10 divides the upward speed by
				// 1.5; for example, 18 becomes 12, giving a shorter jump.
				if (GetComponent<Rigidbody2D> ().velocity.y > minVelocity) {
					float jumpedVelocityDecreaseRate = 1.5f;
					GetComponent<Rigidbody2D> ().velocity = new Vector2 (GetComponent<Rigidbody2D> ().velocity.x, GetComponent<Rigidbody2D> ().velocity.y / jumpedVelocityDecreaseRate);

				}
			}
		}
	}

	public void EndSuperPower() {
		if (WeGotWeapon) {
			CurrentWeapon.ReturWeaponAfterSuperUse ();
		}
	}

	private void MaleeAttack()
	{
		if (player.GetButtonDown ("Fire") || Input.GetMouseButtonDown (0)) {
			IsActive = true;
			// A stored super power is used up by the next fire press, even with a gun in hand.
			if (GotSuperPower) {
				UnleashSuperPower ();
				if (CurrentWeapon) {
					CurrentWeapon.ShowMaleeHand (false, false);
				}
				GotSuperPower = false;
			} else if (!WeGotWeapon) {
				PlayerAnimator.SetBool("sword_attack_bool", true);
				CurrentAnimationId = 3;
			}
		}
	}

	public void StartSword()
	{
	}

	public void EndSword()
	{
		PlayerAnimator.SetBool ("sword_attack_bool", false);
	}

	public void PlayMaleeSound()
	{
		characterSoundManager.PlayMaleeAttackSound (true);
	}

	void FireInput()
	{
		MaleeAttack ();

		if (!WeGotWeapon) {
			return;
		}
		if (player.GetButtonDown ("Fire") || Input.GetMouseButtonDown (0))
		{
			IsActive = true;
			// IsShooting makes the stop call go out only after a matching start, and it also keeps
			// MoveCharacter from zeroing horizontal speed while firing.
			IsShooting = true;

			CurrentWeapon.Shoot (true, CurrentWeaponItem, facing);
		}
		if (player.GetButtonUp ("Fire") || Input.GetMouseButtonUp (0)) {

			if (IsShooting) {
				IsShooting = false;
				CurrentWeapon.Shoot (false, CurrentWeaponItem, facing);
			}
		}
	}

	private void UnleashSuperPower()
	{
		GameObject superPowerObj = Instantiate (SuperPowerObject, transform.position, Quaternion.identity) as GameObject;
		// The spawned object takes the character's name; OnTriggerEnter2D skips "superpower"
		// objects with the same name, so the owner is not hit by its own blast.
		superPowerObj.name = gameObject.name;
		superPowerObj.GetComponent<UnleashSuper> ().CharacterObject = gameObject;
	}

	public void ShootGrenadeAnimation()
	{
		PlayerAnimator.SetBool ("throw_grenade_bool", true);
	}

	public void ShootGrenade()
	{
		CurrentWeapon.GrenadeShoot ();
		PlayerAnimator.SetBool ("throw_grenade_bool", true);
	}

	public void StopGrenade()
	{
		PlayerAnimator.SetBool ("throw_grenade_bool", false);
	}

	void MoveCharacter()
	{
		if (!PlayerAnimator) {
			PlayerAnimator = SpriteObject.GetComponent<Animator> ();
		}
		// GroundCheck runs here every frame and updates _grounded for the rest of this frame's
		// logic.
		PlayerAnimator.SetBool ("land_bool", GroundCheck ());
		float MoveSpeed = this.MoveSpeed;
		if (JetPackBoost || (!_grounded && GotJetPack) || (!_grounded && Flying)) {
			MoveSpeed = this.MoveSpeed / 2f; 
		} 
		// Adds one unit of horizontal speed per frame (times timeScale) and then clamps to
		// MaxMoveSpeed; for example, with MaxMoveSpeed 8 and timeScale 1, full speed takes 8
		// frames.
		GetComponent<Rigidbody2D>().velocity += new Vector2(MovementVector.x * Time.timeScale, 0); 

		if (Mathf.Abs(GetComponent<Rigidbody2D>().velocity.x) > MaxMoveSpeed) {
			GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x > 0 ? MaxMoveSpeed : -MaxMoveSpeed, GetComponent<Rigidbody2D>().velocity.y);
		}
		// With no input, horizontal speed is zeroed unless the character is on ice, touching
		// another player or shooting. On grounded ice it is eased toward zero with t = frame time.
		if (MovementVector.x == 0) {
			if (IsMoving) {
				IsMoving = false;
				if (!Icing) {
					GetComponent<Rigidbody2D> ().velocity = new Vector2 (0f, GetComponent<Rigidbody2D> ().velocity.y);
				}
			}
			if (Icing && _grounded) {
				GetComponent<Rigidbody2D> ().velocity = Vector2.Lerp (GetComponent<Rigidbody2D> ().velocity, new Vector2 (0f, GetComponent<Rigidbody2D> ().velocity.y), Time.deltaTime);

			} else if(!contactingToOtherPlayer && !IsShooting){
				GetComponent<Rigidbody2D> ().velocity = new Vector2 (0f, GetComponent<Rigidbody2D> ().velocity.y);
			}

		}
		// Footstep particles play only while grounded and moving; in the air they are left as they
		// are.
		if(IsMoving && _grounded) {			
			if (!CurrentFootstepsPArticle.GetComponent<ParticleSystem> ().isPlaying) {
				CurrentFootstepsPArticle.GetComponent<ParticleSystem> ().Play ();
			}

		} else if(_grounded) {
			CurrentFootstepsPArticle.GetComponent<ParticleSystem> ().Stop ();
		}
		Flip ();
		WeaponDirection();
	}

	void WeaponDirection()
	{
		float overallLook = 0.5f;
		float verticalLook = 0.7f;

		// MovementVector.x is always -1, 0 or 1, so any horizontal input passes the 0.5 test.
		if (MovementVector.x > overallLook || MovementVector.x < -overallLook || MovementVector == Vector2.zero) {
			
			if (MovementVector.x > overallLook) {
				facing = 1;
				horizontalFacing = facing;
				IsMoving = true;
			} else if (MovementVector.x < -overallLook) {
				facing = -1;
				horizontalFacing = facing;
				IsMoving = true;
			}
			// With no input at all, facing follows the puppet's flip flag, inverted when gravity
			// is not the normal downward one.
			if (MovementVector == Vector2.zero) {
				if (AnimatorGlobalControl.flip) {
					facing = Physics2D.gravity == new Vector2 (0f, -DefaulGravityY) ? -1 : 1;
				}
				if (!AnimatorGlobalControl.flip) {
					facing = Physics2D.gravity == new Vector2 (0f, -DefaulGravityY) ? 1 : -1;
				}
			}
		}
		// Vertical aim is tested last, so it overrides horizontal facing whenever the vertical
		// axis goes past 0.7 either way.
		if (MovementVector.y > verticalLook) {
			facing = 3;
		}
		if (MovementVector.y < -verticalLook) {
			facing = 4;
		}
	}

	void Flip()
	{
		float flipWithAnalog = 0.25f;
		bool playerFlipTag = AnimatorGlobalControl.flip;
		if (MovementVector.x > flipWithAnalog) {
			// Flipping only happens under normal downward gravity, so left and right stay as they
			// are while the world is upside down.
			if (Physics2D.gravity == new Vector2 (0f, -DefaulGravityY) && playerFlipTag) {
				playerFlipTag = false;
				facing = 1;
				horizontalFacing = facing;
			} 
		} else if (MovementVector.x < -flipWithAnalog) {
			if (Physics2D.gravity == new Vector2 (0f, -DefaulGravityY) && !playerFlipTag) {
				playerFlipTag = true;
				facing = -1;
				horizontalFacing = facing;
			}
		}
		// The flip flag is written back every frame, followed by the HUD and collider offsets that
		// depend on it.
		AnimatorGlobalControl.flip = playerFlipTag;
		FLipPlayerHud (playerFlipTag);
		FlipCollider ();
	}

	private void FlipCollider()
	{

		// The two fields are used as pairs of x offsets: .x for facing 1 and .y for facing -1.
		// Facings 3 and 4 keep the last placement.
		if (facing == 1) {
			SpriteObject.transform.localPosition = new Vector3 (ColliderLeftRightFlipDelta.x, SpriteObject.transform.localPosition.y, SpriteObject.transform.localPosition.z);
			BulletHitCollider.transform.localPosition = new Vector3 (BulletHitColliderFacingDelta.x, BulletHitCollider.transform.localPosition.y, BulletHitCollider.transform.localPosition.z);
		} else if (facing == -1) {
			SpriteObject.transform.localPosition = new Vector3 (ColliderLeftRightFlipDelta.y, SpriteObject.transform.localPosition.y, SpriteObject.transform.localPosition.z);
			BulletHitCollider.transform.localPosition = new Vector3 (BulletHitColliderFacingDelta.y, BulletHitCollider.transform.localPosition.y, BulletHitCollider.transform.localPosition.z);

		}
	}

	private void FLipPlayerHud(bool playerFlipX)
	{

		float tmpFLipRate = playerFlipX ? 1f : 0f; 

		float flipHorizontalHUD = tmpFLipRate * HudPositionX;
		// Both bars are put back at their starting x each frame, so the HUD does not mirror with
		// the sprite.
		LifeBarObject.transform.localPosition = (new Vector3 (LifeBarObjectStartPosition.x, LifeBarObject.transform.localPosition.y, 
			LifeBarObject.transform.localPosition.z));
		ArmorBarOBject.transform.localPosition = (new Vector3 (ArmorBarObjectStartPosition.x, ArmorBarOBject.transform.localPosition.y, 
			ArmorBarOBject.transform.localPosition.z));
	}

	void Drowning()
	{
		// While drowning, the collider's height eases toward DrowningDepth and its y offset toward
		// 4 × DrowningDepth at rate 2 × frame time. Death follows once the offset passes
		// DownDepthLimit. Otherwise the shape saved in Start is restored.
		if (IsDrowning) {			
			BoxCollider2D drowningCollider = (BoxCollider2D)GetComponent (typeof(Collider2D));
			drowningCollider.size = Vector2.Lerp (drowningCollider.size, 
				new Vector2 (drowningCollider.size.x,
					DrowningDepth), 2f * Time.deltaTime);
			
			Vector2 drowningOffset = drowningCollider.offset;
			drowningOffset = Vector2.Lerp (drowningOffset, 
				new Vector2 (drowningOffset.x,
					4f * DrowningDepth), 2f * Time.deltaTime);

			drowningCollider.offset = drowningOffset;
			if (drowningOffset.y > DownDepthLimit) {
				Death ();
			}
		} else {
			BoxCollider2D drowningCollider = (BoxCollider2D)GetComponent (typeof(Collider2D));
			drowningCollider.size = PreviousColliderSize;
			Vector2 drowningOffset = drowningCollider.offset;
			drowningOffset = PreviousColliderCenter;
			drowningCollider.offset = drowningOffset;
		}
	}

	private void PlayJetpackParticle(bool enableFlag)
	{
		
		GameObject JetpackParticle = JetpackObject.transform.GetChild (0).gameObject;
		if (enableFlag) {
			characterSoundManager.PlayJetpackSound (enableFlag);
			JetpackParticle.GetComponent<ParticleSystem> ().Play ();
		} else {
			// The sound stops only if the particle was actually playing, so repeated releases do
			// not re-send the stop.
			if (JetpackParticle.GetComponent<ParticleSystem> ().isPlaying) {
				JetpackParticle.GetComponent<ParticleSystem> ().Stop ();
				characterSoundManager.PlayJetpackSound (enableFlag);
			}
		}
		JetPackBoost = enableFlag;
		// Online the state is also broadcast buffered; PlayJetpackParticleRPC ignores it on the
		// owner, which has already applied it.
		if (MatchSettingsManager.OnlinePlaying) {
			GetComponent<NetworkView>().RPC("PlayJetpackParticleRPC", RPCMode.AllBuffered, GetComponent<NetworkView>().viewID, enableFlag);
		}
	}

	[RPC]
	private void PlayJetpackParticleRPC(NetworkViewID viewID, bool enableFlag)
	{
		if (GetComponent<NetworkView> ().isMine) {
			return;
		}
		GameObject JetpackParticle = JetpackObject.transform.GetChild (0).gameObject;
		if (enableFlag) {
			JetpackParticle.GetComponent<ParticleSystem> ().Play ();
		} else {
			if (JetpackParticle.GetComponent<ParticleSystem> ().isPlaying) {
				JetpackParticle.GetComponent<ParticleSystem> ().Stop ();
			}
		}
		JetPackBoost = enableFlag;
	}

	void Jump()
	{
		CurrentFootstepsPArticle.GetComponent<ParticleSystem> ().Stop ();
		// With a jetpack, every press boosts, even in mid-air, and the grounded test below is
		// skipped.
		if (GotJetPack) {
			JetPackBoost = true;
			PlayJetpackParticle (true);
		} else {
			// Otherwise a jump needs ground under the feet or another player's head.
			if (_grounded || JumpedOnCharacter) {
				ResetGravityVector ();
				// Holding down past -0.8 over a drop-through platform turns off collision with the
				// platform's collider (or its first child collider) instead of jumping;
				// OnTriggerExit2D turns it back on.
				if (MovementVector.y <= -0.8f && CanjumpDownFromPlatform) {
					if (CurrentPlatformToJumpDown.GetComponent<Collider2D> ()) {
						Physics2D.IgnoreCollision (GetComponent<Collider2D>(), CurrentPlatformToJumpDown.GetComponent<Collider2D> (), true);
					} else {
						Physics2D.IgnoreCollision (GetComponent<Collider2D>(), CurrentPlatformToJumpDown.GetComponentInChildren<Collider2D> (), true);
					}
				} else {
					// High Jump multiplies the force by 1.4; for example, JumpSpeed 500 becomes
					// 700. JumpSpeed is negative while gravity is flipped.
					float tempJumpSpeed = HighJump ? JumpSpeed * 1.4f : JumpSpeed;
					GetComponent<Rigidbody2D> ().AddForce(new Vector2 (0f, tempJumpSpeed));
				}

				//Play the jump sound
				characterSoundManager.PlayJumpUpSound (true);
				CanJump = false;
				jump = true;
				IsDrowning = false;
				Icing = false;
			} 
		}
	}

	/// <summary>
	/// Grounds the check.
	/// Check the hit points if the character's on the ground.
	/// </summary>
	/// <returns><c>true</c>, if check was done, <c>false</c> otherwise.</returns>
	bool GroundCheck()
	{
		// All three lines collect every collider they cross, not only the first.
		RaycastHit2D[] leftCheck = Physics2D.LinecastAll (new Vector2(GroundCheckTransform_1.position.x, GroundCheckTransform_1.position.y), new Vector2(GroundCheckTransform_1_1.position.x, GroundCheckTransform_1_1.position.y));
		RaycastHit2D[] rightCheck = Physics2D.LinecastAll (new Vector2(GroundCheckTransform_2.position.x, GroundCheckTransform_2.position.y), new Vector2(GroundCheckTransform_2_2.position.x, GroundCheckTransform_2_2.position.y));
		RaycastHit2D[] middle = Physics2D.LinecastAll (new Vector2(GroundCheckTransform_3.position.x, GroundCheckTransform_3.position.y), new Vector2(GroundCheckTransform_3_3.position.x, GroundCheckTransform_3_3.position.y));

		Debug.DrawLine (new Vector3(GroundCheckTransform_1.position.x, GroundCheckTransform_1.position.y, 0f), new Vector3(GroundCheckTransform_1_1.position.x, GroundCheckTransform_1_1.position.y, 0f), Color.red);
		Debug.DrawLine (new Vector3(GroundCheckTransform_2.position.x, GroundCheckTransform_2.position.y, 0f), new Vector3(GroundCheckTransform_2_2.position.x, GroundCheckTransform_2_2.position.y, 0f), Color.red);
		Debug.DrawLine (new Vector3(GroundCheckTransform_3.position.x, GroundCheckTransform_3.position.y, 0f), new Vector3(GroundCheckTransform_3_3.position.x, GroundCheckTransform_3_3.position.y, 0f), Color.red);
		bool leftGrounderFlag = false;

		// Each hit below the feet overwrites the side's flag, so the last such hit in array order
		// decides. A "Ground" or "enemygrenade" below the feet gives true, while any other tag
		// below them gives false. A hit not below the feet only sets true if tagged "Ground2".
		if (leftCheck.Length > 0) {
			for (int i = 0; i < leftCheck.Length; i++) {
				if (leftCheck [i].collider) {
					if (leftCheck [i].collider.bounds.center.y + leftCheck [i].collider.bounds.extents.y < GetComponent<Collider2D> ().bounds.center.y - GetComponent<Collider2D> ().bounds.extents.y) {

						leftGrounderFlag = leftCheck [i].collider.gameObject.tag == "Ground" || leftCheck [i].collider.gameObject.tag == "enemygrenade"; 
					} else if(leftCheck [i].collider.gameObject.tag == "Ground2") {
						
						leftGrounderFlag = true;
					}
				}
			}
		}

		bool rightGrounderFlag = false;

		if (rightCheck.Length > 0) {
			for (int i = 0; i < rightCheck.Length; i++) {
				if (rightCheck [i].collider) {
					if (rightCheck [i].collider.bounds.center.y + rightCheck [i].collider.bounds.extents.y < GetComponent<Collider2D> ().bounds.center.y - GetComponent<Collider2D> ().bounds.extents.y) {

						rightGrounderFlag = rightCheck [i].collider.gameObject.tag == "Ground" || rightCheck [i].collider.gameObject.tag == "enemygrenade"; 
					} else if(rightCheck [i].collider.gameObject.tag == "Ground2") {

						rightGrounderFlag = true;
					}
				}
			}
		}

		bool middleGrounderFlag = false;
		if (middle.Length > 0) {
			for (int i = 0; i < middle.Length; i++) {
				if (middle [i].collider) {
					if (middle [i].collider.bounds.center.y + middle [i].collider.bounds.extents.y < GetComponent<Collider2D> ().bounds.center.y - GetComponent<Collider2D> ().bounds.extents.y) {

						middleGrounderFlag = middle [i].collider.gameObject.tag == "Ground" || middle [i].collider.gameObject.tag == "enemygrenade"; 
					} else if(middle [i].collider.gameObject.tag == "Ground2") {

						middleGrounderFlag = true;
					}
				}
			}
		}
		// The character is grounded if any of the three lines finds support.
		_grounded = (leftGrounderFlag || rightGrounderFlag || middleGrounderFlag) ? true : false;
		return _grounded;
	}


	void Land()
	{
		if (!characterSoundManager) {
			characterSoundManager = CharacterSoundManagerObj.GetComponent<CharacterSoundManager> ();
		}
		characterSoundManager.PlayJumpDown (true);
		jump = false;
		CanJump = true;
		// Landing stops all motion first, including horizontal speed.
		GetComponent<Rigidbody2D>().velocity = Vector2.zero;

		// The land particle is created at the feet, turned 270° around x; it is not parented or
		// destroyed here.
		GameObject characterLandParticle = Instantiate (CharacterFallOnTheGroundParticleObjects [0], new Vector3 (transform.position.x, GetComponent<Collider2D> ().bounds.center.y - GetComponent<Collider2D> ().bounds.extents.y, transform.position.z), Quaternion.Euler(270f,0f,0f)) as GameObject;
		characterLandParticle.GetComponent<ParticleSystem> ().Play ();
		// A character that lands while holding a direction is pushed by JumpDownHorizontalForceX
		// in that direction so it keeps moving.
		if (MovementVector.x != 0 && PlayerReady) {
			GetComponent<Rigidbody2D> ().AddForce (new Vector2(JumpDownHorizontalForceX * MovementVector.x, 0f));
		}
	}

	public void GrenadeBlast(GameObject grenadeObject)
	{
		Grenade grenade = grenadeObject.GetComponent<Grenade> ();
		characterSoundManager.PlayBlastSound (true);
		// Online, a grenade thrown by someone else deals 300 with kill credit through
		// BulletDamageRPC; one's own grenade deals 300 through NonKillDeathRPC with no credit.
		if (MatchSettingsManager.OnlinePlaying) {
			NetworkViewID shooterViewId = grenadeObject.GetComponent<Grenade> ().characterViewId;
			if (shooterViewId != GetComponent<NetworkView> ().viewID) {
				GetComponent<NetworkView> ().RPC ("BulletDamageRPC", RPCMode.AllBuffered, shooterViewId, 300f, AbstractWeapon.GrenadeWeaponId);
			} else {
				GetComponent<NetworkView> ().RPC ("NonKillDeathRPC", RPCMode.AllBuffered, shooterViewId, 300f);
			}
		} else {
			if (grenade.ShooterViking) {
				// Offline, teammates' grenades do no harm and dead characters are skipped, but
				// one's own grenade still hurts. A grenade with no thrower always damages.
				if (IsDead || (grenade.ShooterViking.GetComponent<VikingsController>().TeamIndex == TeamIndex && grenade.ShooterViking != gameObject)) {
					return;
				}
			}
			BulletDamage (grenade);
		}
	}

	public void GrenadeBlast(float damage)
	{
		BulletDamage (damage);
	}

	public void RocketBlast(GameObject RocketLauncherObject)
	{
		GrenadeLauncher rocketLauncherBullet = RocketLauncherObject.GetComponent<GrenadeLauncher> ();
		characterSoundManager.PlayBlastSound (true);
		if (MatchSettingsManager.OnlinePlaying) {
			NetworkViewID shooterViewId = RocketLauncherObject.GetComponent<GrenadeLauncher> ().characterViewId;
			if (shooterViewId != GetComponent<NetworkView> ().viewID) {
				GetComponent<NetworkView> ().RPC ("BulletDamageRPC", RPCMode.AllBuffered, shooterViewId, 300f, AbstractWeapon.RocketWeaponId);
			} else {
				GetComponent<NetworkView> ().RPC ("NonKillDeathRPC", RPCMode.AllBuffered, shooterViewId, 300f);
			}
		} else {
			if (rocketLauncherBullet.ShooterViking) {
				int shooterVikingTeamIndex = rocketLauncherBullet.ShooterViking.GetComponent <VikingsController> ().TeamIndex;
				if (IsDead || (shooterVikingTeamIndex == TeamIndex && rocketLauncherBullet.ShooterViking != gameObject)) {
					return;
				}
			}
			// Exploded is set before damage, marking a rocket hit, and it is only set on the
			// offline path.
			Exploded = true;
			BulletDamage (rocketLauncherBullet);
		}
	}

	public void FlameThrowerDamage(float damage, NetworkViewID shooterViewId)
	{
		if (IsDead) {
			return;
		}
		// A second flame hit while already burning restarts the burn timer.
		if (InFlames) {
			FlameStartBurnTime = FlameBurnTime;
		}
		InFlames = true;
		GetHit (damage);

		// Online, a flame kill clears InFlames and sends the shooter's view id, so every machine
		// credits the kill.
		if (MatchSettingsManager.OnlinePlaying && IsDead) {
			InFlames = false;
			GetComponent<NetworkView> ().RPC ("FlameThrowerDamageRPC", RPCMode.AllBuffered, GetComponent<VikingNetworkSerializer>().flameShooterVikingViewId, damage);
		}
	}

	/// <summary>
	/// Enemies the hit.
	/// Get the hit from the enemy depeding on the enemy's damage value
	/// </summary>
	/// <param name="enemy">Enemy.</param>
	public void EnemyHit(Enemy enemy) 
	{
		GetHit (enemy.HitDamage);
	}
	/// <summary>
	/// Bullet hit for the viking.
	/// Depending on the player it will call different damage for each player.
	/// </summary>
	/// <param name="bulletObject">Bullet object.</param>
	public void BulletHit(GameObject bulletObject)
	{
		Bullet bullet = bulletObject.GetComponent <Bullet>();
		// A bullet that has already blasted deals no further damage.
		if(bullet.BulletBlasted){
			return;
		}

		// Another player's bullet from the same team passes through: collision between that bullet
		// and this box is disabled, and no damage is dealt.
		if (bullet.playerId != PlayerIndex && !bullet.BulletHitToDragonBody) {
			if (bullet.TeamIndex == TeamIndex) {
				Physics2D.IgnoreCollision (bulletObject.GetComponent<BoxCollider2D> (),
					GetComponent<BoxCollider2D> (), true);
				return;
			}
			BulletDamage (bullet);
			characterSoundManager.PlayGetHitOnArmorSound (true);
		} else {
			// Own bullets only hurt when they are allowed to hit their shooter or have hit the
			// dragon body; dragon-body bullets are then readied for destruction.
			if (bullet.CanHitToShooterViking || bullet.BulletHitToDragonBody) {
				BulletDamage (bullet);
				if (bullet.BulletHitToDragonBody) {
					bullet.PrepareBulletForDestroy ();
				}
			}
		}
	}

	/// <summary>
	/// Melees the hit.
	/// If the maleeObject's collider hits the player's collider the player will get hit.
	/// </summary>
	/// <param name="meleeObject">Melee object.</param>
	public void MeleeHit(GameObject meleeObject)
	{
		// Melee hits are ignored online.
		if (MatchSettingsManager.OnlinePlaying) {
			return;
		}
		MaleeWeapon maleeWeapon = meleeObject.GetComponent <MaleeWeapon>();
		// The attacker is matched by VikingName, so a character cannot hit itself. A dead attacker
		// or a weapon inside a wall deals nothing.
		if ((maleeWeapon.character).VikingName != VikingName && 
			!(maleeWeapon.character).IsDead
			&& !( maleeWeapon.character).MaleeIsInWall) {
			// Kinematic bodies (frozen or dead) and teammates take no melee damage.
			if (GetComponent<Rigidbody2D> ().isKinematic || maleeWeapon.character.TeamIndex == TeamIndex) {
			} else {
				vibrationValue = Globals.DamageVibrationValue;
				vibrationTime = Globals.DamageVibrationTimeLerpConst;

				characterSoundManager.PlayGetHitSound (true);
				GetHit (maleeWeapon.damage);
				if (IsDead) {
					maleeWeapon.CharacterObj.GetComponent<VikingsController> ().UpdateKillCount ();
					AchievementsList.GlobalMeleeKillCounter++;
					// The melee achievement is granted only when the global counter equals the
					// constant exactly.
					if (AchievementsList.GlobalMeleeKillCounter == AchievementsList.MALEE_KILL_COUNT) {
						MySteamManager.GainAchievement (AchievementsList.MELEE_KILL_300);
					}
				}
			}
		}
	}

	/// <summary>
	/// Gets the hit.
	/// If the player is invincible nothing happens, otherwise the player gets hit.
	/// </summary>
	/// <param name="WpnDamage">Wpn damage.</param>
	private void GetHit(float WpnDamage)
	{
		if (GodMode || Invincible) {
			return;
		}


		// Outside campaign, and in fire or flames, a hit gives a short red flash. Other campaign
		// hits start the blinking invincibility sequence instead, restarted from zero on each hit.
		if (!MatchSettingsManager.IsCampaign || IsInFire || InFlames) {
			vibrationValue = Globals.DamageVibrationValue;
			vibrationTime = Globals.WeaponDamageVibrationTimeLerpConst;
			SetDmgColorCharacterToSprites ();
		} else {
			vibrationValue = Globals.DamageVibrationValue;
			vibrationTime = Globals.DamageVibrationTimeLerpConst;

			// Interval between blink steps: 0.01 × 12.5 = 0.125 s.
			float invokingRateValueForCampaign =  0.01f * 12.5f;
			campaignDamageRepeatCounter = 0;
			Invincible = true;
			if (IsInvoking ("SetCampaignDmgColorCharacterToSprites")) {
				CancelInvoke ("SetCampaignDmgColorCharacterToSprites");
			}
			InvokeRepeating("SetCampaignDmgColorCharacterToSprites", Time.deltaTime, invokingRateValueForCampaign);
		}
		if (Armored) {
			float tempFlackjacket = FlackJacket;

			// Armor absorbs first. For example, 30 armor hit for 50 drops to -20: Armored is
			// cleared, the armor bar clamps at zero, and the remaining 20 comes off Life.
			FlackJacket -= WpnDamage;
			if (FlackJacket <= 0f) {
				Armored = false;
				ArmorBarOBject.SetActive (false);
			}
			// The bar shrinks by damage / StartFlackJacket of the full armor width StartArmor,
			// never below zero.
			float ArmorScaleValue = (ArmorBarOn.transform.localScale.x - (WpnDamage / StartFlackJacket) * StartArmor) < 0f ? 0f : (ArmorBarOn.transform.localScale.x - (WpnDamage / StartFlackJacket) * StartArmor);
			ArmorBarOn.transform.localScale = new Vector3 (ArmorScaleValue, ArmorBarOn.transform.localScale.y, ArmorBarOn.transform.localScale.z);

			//After the armor is gone, if the WpnDamage is higher then the tempFlackjacket then the remaining WpnDamage will be reduced 
			//from the character's life
			if (WpnDamage > tempFlackjacket) {
				float damageDifference = WpnDamage - tempFlackjacket;
				DecreaseLife (damageDifference);
			}
		} else {
			DecreaseLife (WpnDamage);
		}

	}


	private void DecreaseLife(float weaponDmg)
	{
		Life -= weaponDmg;
		if (Life <= 0f) {
			// Online, a death in fire or flames goes out as a buffered DeathRPC so every machine
			// runs Death; other deaths run Death only here.
			if (MatchSettingsManager.OnlinePlaying) {
				if (IsInFire || InFlames) {
					GetComponent<NetworkView> ().RPC ("DeathRPC", RPCMode.AllBuffered, GetComponent<NetworkView> ().viewID);

				} else {
					Death ();
				}
			} else {
				Death ();
			}
		} else {

			// The bar shrinks by damage as a share of min(CharactersLife, 100) times StartLife;
			// for example, with 100 life and StartLife 1, a 25 hit removes 0.25 of width.
			float battleOptionsLifeValue = BattleOptionsManager.instance.CharactersLife < 100f ? BattleOptionsManager.instance.CharactersLife : 100f;

			LifeBarOn.transform.localScale = new Vector3 (LifeBarOn.transform.localScale.x - (weaponDmg / battleOptionsLifeValue) * StartLife, LifeBarOn.transform.localScale.y, LifeBarOn.transform.localScale.z);
		}
	}

	private int GetProperLifePercentageIndex(float LifePercentage)
	{
		int lifePropotionIndex = 0;
		float tempCompareValueMax = 80f;
		float tempCompareValueMin = 20f;

		// Matches the percentage against 20-wide bands from the top. With 6 sprites, 80–100 gives
		// index 1, 60–80 gives 2, 40–60 gives 3 and 20–40 gives 4, the last band is 1–20 for index
		// 5, and below 1 gives 0. A value on a border, like 80, takes the earlier band.
		for (int i = 0; i < LifeSprites.Length - 1; i++) {
			float ExcludeValueIf100Percentage = i == LifeSprites.Length - 2 ? 1f : tempCompareValueMax;
			float NextCompareValueMax = tempCompareValueMax + tempCompareValueMin;
			if (LifePercentage >= ExcludeValueIf100Percentage && LifePercentage <= NextCompareValueMax) {
				lifePropotionIndex = i + 1;
				break;
			} else {
				tempCompareValueMax -= tempCompareValueMin;
			}
		}

		return lifePropotionIndex;
	}

	/// <summary>
	/// The character won the game.
	/// </summary>
	public void CharacterWon()
	{
		LifeBarObject.SetActive (false);
		ArmorBarOBject.SetActive (false);
		CharCrownObject.SetActive (true);
		CharCrownObject.GetComponent<CharacterWinCrown> ().StartCrownAnim ();
		// The crown and the win sound are shown on every call, but the counters below are skipped
		// once CharacterWonTheGame is set.
		Invoke ("PlayWinSoundAfterTime", 0.5f);

		if (CharacterWonTheGame) {
			return;
		}

		WinCount += 1;
		PlayerPrefs.SetInt (Globals.PlayerWinCountKey + VikingName, WinCount);
		// Only Head Hunter and Capture the Flag show the win count on the HUD counter; Capture the
		// Flag also saves the flag time.
		if (gameManager.CurrentGameModeType == GameManager.GameModeType.HeadHunter || gameManager.CurrentGameModeType == GameManager.GameModeType.CaptureTheFlag) {
			KillCountTextObject.GetComponent<Text> ().text = WinCount.ToString ();
			KillCountTextObject.GetComponent<Animator> ().SetTrigger ("killcountanim");
			KillCountTextObject.GetComponentInParent<LiveLeaderboard> ().UpdateLiveLeaderboard ();
			if (gameManager.CurrentGameModeType == GameManager.GameModeType.CaptureTheFlag) {
				
				PlayerPrefs.SetFloat (VikingName + Globals.FLAG_TIMER_KEY, TotalFlagTimer);
			}
		}

		LastWinner = true;
	}

	private void PlayWinSoundAfterTime()
	{
		// No round win sound is played in Head Hunter mode.
		if (gameManager.CurrentGameModeType != GameManager.GameModeType.HeadHunter) {
			characterSoundManager.PlayRoundWinSound (true);
		}
	}

	public void ShowCharacterWonCrown(bool showFlag)
	{
		CharCrownObject.SetActive (showFlag);
		CharCrownObject.GetComponent<CharacterWinCrown> ().StartCrownAnim ();
	}

	[RPC]
	private void ShowCharacterWonCrownRPC(bool showFlag)
	{
		ShowCharacterWonCrown (showFlag);
	}

	[RPC]
	private void DeathRPC(NetworkViewID viewID)
	{
		Death ();
	}

	/// <summary>
	/// Death this instance.
	/// </summary>
	public void Death()
	{
		// Motion stops and the main collider is turned off at once.
		GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		GetComponent<Collider2D> ().enabled = false;
		LastWinner = false;
		if (CurrentWeapon) {
			CurrentWeapon.ResetWeapon ();
			CurrentWeapon = null;
		}

		ShowCharacterWonCrown (false);

		JetpackObject.SetActive (false);

		// After resetting the current weapon, the left-hand rifle's Weapon is picked up again, so
		// CurrentWeapon is not null after death.
		CurrentWeapon = LeftHandRifle.GetComponent <Weapon> ();
		// The grave marker appears one collider height above the character at z 7. Velocity was
		// just zeroed, so its upward force is 500.
		RipObject = Instantiate (RipObjectPrefab, new Vector3 (transform.position.x, transform.position.y + GetComponent<Collider2D> ().bounds.size.y, 7f), Quaternion.identity) as GameObject;
		RipObject.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (0f, GetComponent <Rigidbody2D> ().velocity.y + 500f));

		CurrentSplatParticle = Instantiate (SplatParticles [0], new Vector3 (transform.position.x, transform.position.y, 0f), Quaternion.identity) as GameObject;
		if (CurrentSplatParticle) {
			CurrentSplatParticle.transform.position = new Vector3 (transform.position.x, transform.position.y, CurrentSplatParticle.transform.position.z);
			CurrentSplatParticle.GetComponent<ParticleSystem> ().Play ();
		}

		HideMiscObjectsAfterDeath (false);
		FlameThrowerDamageFlame.GetComponent<ParticleSystem> ().Stop ();
		FlameThrowerDamageFlame.SetActive (false);
		FlagWinProgressBar.SetActive (false);

		//Hide the Bullet Hit collider
		(BulletHitCollider.GetComponent <Collider2D> ()).enabled = false;

		// A carried flag is dropped where the character died: unparented, collider on, dynamic
		// again and marked free.
		if (GotFlag) {
			FlagWinProgressBar.GetComponent<BindCircleForShader> ().LoadingValue = 0f;
			FlagObject.transform.parent = null;
			(FlagObject.GetComponent<Collider2D> ()).enabled = true;
			FlagObject.GetComponent<Rigidbody2D> ().isKinematic = false;

			FlagObject.GetComponent<Flag> ().FlagIsTaken = false;
			FlagObject = null;
		}

		GotFlag = false;
		IsDead = true;
		(GetComponent<VikingsController> ()).enabled = false;
		LastDeathPosition = transform.position;

		GetComponent<Rigidbody2D> ().isKinematic = true;
		if (CurrentWeapon) {
			CurrentWeapon.Shoot (false, Item.ItemType.Pistol, facing);
		}

		EnableSprites (false);
		// Deaths are not counted once the game has been won, but the stored count is written
		// either way.
		if (!gameManager.GameHasWon) {
			DeathCount += 1;
		}
		PlayerPrefs.SetInt (Globals.PlayerDeathCountKey + VikingName, DeathCount);

		LifeBarObject.SetActive (false);
		Respawn = true;

		characterSoundManager.PlayDeathSound (true);
		FlameThrowerDamageCollider.SetActive (false);
		Life = 0f;
		// Online, every machine saves the flag time, and only the owner creates the networked
		// ghost. Offline, a local ghost is created and the flag time is saved here.
		if (MatchSettingsManager.OnlinePlaying) {
			GetComponent<NetworkView> ().RPC ("SetTotalFlagTimerRPC", RPCMode.AllBuffered,  GetComponent<NetworkView> ().viewID);

			if (GetComponent<NetworkView> ().isMine) {
				ghostControllerObj = (GameObject)Network.Instantiate (GhostPrefabObject, transform.position, Quaternion.identity, 0);
				ghostControllerObj.GetComponent<GhostController> ().RunGhost (this);
			}
		}else {
			ghostControllerObj = Instantiate(GhostPrefabObject, transform.position, Quaternion.identity) as GameObject;
			ghostControllerObj.GetComponent<GhostController> ().RunGhost (this);
			PlayerPrefs.SetFloat (VikingName + Globals.FLAG_TIMER_KEY, TotalFlagTimer);
		}
		if (!MatchSettingsManager.OnlinePlaying) {
			// Offline, a character that did nothing this life is removed once its inactivity
			// counter has reached 2; otherwise its activity is recorded.
			if (!IsActive) {
				int nonActivityCounter = GlobalPlayersManager.Instance.GetPlayersActivityCounter (VikingName);
				if (nonActivityCounter >= 2) {
					gameManager.RemoveInactiveCharacter (VikingName, PlayerIndex, PlayerQueue);
				} else {
					GlobalPlayersManager.Instance.UpdatePlayersActivity (VikingName, IsActive);
				}
			} else {
				GlobalPlayersManager.Instance.UpdatePlayersActivity (VikingName, IsActive);
			}
		}
		// Ends any campaign blinking and makes Player-layer sprites fully transparent.
		if (IsInvoking ("SetCampaignDmgColorCharacterToSprites")) {
			CancelInvoke ("SetCampaignDmgColorCharacterToSprites");
		}
		SpriteRenderer[] spriteList =  GetComponentsInChildren<SpriteRenderer> ();
		foreach (SpriteRenderer spr in spriteList) {
			if (spr.gameObject.layer == LayerMask.NameToLayer ("Player"))
			{
				spr.color = new Color (spr.color.r, spr.color.g, spr.color.b, 0f);
			}
		}
		if (CurrentFootstepsPArticle.GetComponent<ParticleSystem> ().isPlaying) {
			CurrentFootstepsPArticle.GetComponent<ParticleSystem> ().Stop ();
		}

		characterSoundManager.InterruptJetpackSound ();
		// The sound manager is turned off until ResetCharacter turns it back on.
		characterSoundManager.enabled = false;
		JetPackBoost = false;
	}

	[RPC]
	private void SetTotalFlagTimerRPC(NetworkViewID viewID)
	{
		PlayerPrefs.SetFloat (VikingName + Globals.FLAG_TIMER_KEY, TotalFlagTimer);
	}

	private void HideMiscObjectsAfterDeath(bool hideFlag)
	{
		foreach (GameObject obj in GameobjectsToHideAfterDeath) {
			obj.SetActive (hideFlag);
		}
	}

	private void EnableSprites(bool enableFlag)
	{
		SpriteRenderer[] spriteList =  gameObject.GetComponentsInChildren<SpriteRenderer> ();
		foreach (SpriteRenderer spr in spriteList) {
			// Only sprites on layer 8 and the life bar change alpha; colour channels are kept.
			if (spr.gameObject.layer == 8) {
				spr.color = enableFlag ? new Color (spr.color.r, spr.color.g, spr.color.b, 1f) : new Color (spr.color.r, spr.color.g, spr.color.b, 0f);
			}
		}
		LifeBarOn.GetComponent<SpriteRenderer>().color = new Color(LifeBarOn.GetComponent<SpriteRenderer>().color.r, LifeBarOn.GetComponent<SpriteRenderer>().color.g, LifeBarOn.GetComponent<SpriteRenderer>().color.b, (enableFlag ? 1 : 0));	
	}

	[RPC]
	private void GotFlagRPC(NetworkViewID viewID, bool gotFlagFlag)
	{
		// The owner attached the flag in OnCollisionEnter2D already, so only remote copies attach
		// the object tagged "flag" here.
		if (GetComponent<NetworkView> ().isMine) {
			return;
		}
		GameObject flagObj = GameObject.FindGameObjectWithTag ("flag");
		FlagObject = (flagObj.transform).gameObject;
		FlagObject.transform.SetParent (FlagParentObject);
		FlagObject.transform.localPosition = new Vector3 (0f, 0f, 0f);
		FlagObject.transform.localScale = new Vector3 (FlagObject.transform.localScale.x, FlagObject.transform.localScale.y, FlagObject.transform.localScale.z);
		FlagObject.GetComponent<Rigidbody2D> ().isKinematic = true;
		FlagObject.GetComponent<Flag> ().FlagIsTaken = true;
		GotFlag = gotFlagFlag;
	}




	private void OnCollisionEnter2D(Collision2D coll)
	{
		// A disabled controller (dead or paused) ignores all collisions.
		if (!enabled) {
			return;
		}
		bool previousExactJumpFlag = false;
		if (coll.gameObject.tag == "flag") {
			bool flagIsBusy = coll.gameObject.GetComponent<Flag> ().FlagIsTaken;
			// Online, only the owner may pick up the flag, and only while it is free.
			if (MatchSettingsManager.OnlinePlaying) {
				if (!GetComponent<NetworkView> ().isMine || flagIsBusy) {
					return;
				}
			}
			if (!GotFlag) {
				FlagWinProgressBar.SetActive (true);
				FlagWinProgressBar.GetComponent<BindCircleForShader> ().LoadingValue = 0f;
				FlagTimer = FlagWinProgressBar.GetComponent<BindCircleForShader> ().LoadingValue;
				GameObject flagObj = (coll.gameObject);
				FlagObject = (flagObj.transform).gameObject;
				FlagObject.transform.SetParent (FlagParentObject);
				FlagObject.transform.localPosition = new Vector3 (0f, 0f, 0f);
				flagObj.GetComponent<Flag> ().FlagIsTaken = true;
				FlagObject.transform.localScale = new Vector3 (FlagObject.transform.localScale.x, FlagObject.transform.localScale.y, FlagObject.transform.localScale.z);
				FlagObject.GetComponent<Rigidbody2D> ().isKinematic = true;
				// The flag's collider is disabled while carried, so no other character can collide
				// with it until Death turns it back on.
				coll.collider.enabled = false;
				GotFlag = true;
				if (MatchSettingsManager.OnlinePlaying) {
					GetComponent<NetworkView> ().RPC ("GotFlagRPC", RPCMode.AllBuffered, GetComponent<NetworkView> ().viewID, true);
				} 
				return;
			}
		}
		if (coll.gameObject.tag == "Ground" || coll.gameObject.tag == "Player") {
			
			//Perfect Jump Checking
			if (Physics2D.gravity == new Vector2 (0f, -DefaulGravityY)) {
				float ExactJumpLimitY = 0.5f;
				float ExactJumpLimitX = 0.3f;
				float CheckPointLeftVertical = GetComponent<Collider2D>().bounds.center.x - GetComponent<Collider2D>().bounds.extents.x;
				float CheckPointLeftRight = coll.collider.bounds.center.x + coll.collider.bounds.extents.x;
				float diffValueX = Mathf.Abs (CheckPointLeftVertical - CheckPointLeftRight);
					
				float CharcterGroundPointY = GetComponent<Collider2D>().bounds.center.y - GetComponent<Collider2D>().bounds.extents.y;
				float StandingObjectPoint = coll.collider.bounds.center.y + coll.collider.bounds.extents.y;
				float diffValue = Mathf.Abs (CharcterGroundPointY - StandingObjectPoint);
				if (diffValue > 0f && diffValue < ExactJumpLimitY && diffValueX > ExactJumpLimitX) {
					bool ExactJumpFlag = false;
					for (int i = 0; i < coll.contacts.Length; i++) {
						BoxCollider2D charBoxCollier = (BoxCollider2D)GetComponent (typeof(Collider2D));
						float YSideValue = coll.contacts [i].point.y;
						float otherColliderTopSideYpoint = coll.collider.bounds.center.y;
						float otherColliderExtentUpperValue = coll.collider.bounds.extents.y;
						float diffCharacterOtherYCollider = Mathf.Abs (YSideValue - (otherColliderTopSideYpoint + otherColliderExtentUpperValue));
						if (diffCharacterOtherYCollider <= Jump_EPS) {
							if (coll.gameObject.tag == "Ground" || coll.gameObject.tag == "Player") {
								ExactJumpFlag = true;
								break;
							}
						}
					}

					if (ExactJumpFlag) {
						previousExactJumpFlag = true;
						// The surface's zero-friction material sets Icing on landing; ground
						// without a material leaves it unchanged.
						PhysicsMaterial2D GroundMaterial = coll.gameObject.GetComponent<Collider2D> ().sharedMaterial;
						if (GroundMaterial) {
							if (GroundMaterial.friction == 0f) {
								Icing = true;
							} else {
								Icing = false;
							}
						}
						Land ();

						// Landing on a player allows jumping off their head until contact ends.
						if (coll.gameObject.tag == "Player") {
							JumpedOnCharacter = true;
						}
					}

				}
			}
		}
		// "Ground2" surfaces land the character on any contact, with no position test.
		if (coll.gameObject.tag == "Ground2") {
			Land ();
		}
		if (coll.gameObject.tag == "killergate") {
			// A killer gate only hurts when its bottom is at or above the character's top, so the
			// hit must come from above.
			if (coll.gameObject.GetComponent <Collider2D> ().bounds.center.y - coll.gameObject.GetComponent <Collider2D> ().bounds.extents.y >= GetComponent <Collider2D> ().bounds.center.y + GetComponent <Collider2D> ().bounds.extents.y) {
				GetHit (100f);
			}

		}

		if (coll.gameObject.tag == "spike" || coll.gameObject.tag == "fallingrock") {
			GetHit (100f);
		}

		if (coll.gameObject.tag == "batut") {
			coll.gameObject.GetComponent<BounceBattut> ().AnimateBattut ();
			// Holding jump on a trampoline adds half the jump force, but only while vertical speed
			// is below the limit.
			if (JumpIsDown) {
				if (GetComponent<Rigidbody2D> ().velocity.y < BattutJumpDownVelocityLimit) {
					GetComponent<Rigidbody2D> ().AddForce (new Vector2 (0, JumpSpeed / 2f));
				}

			}
		}


	}

	private void OnCollisionStay2D(Collision2D coll)
	{
		if (coll.gameObject.tag == "Player") {
			contactingToOtherPlayer = true;
		}
		// Keeps Icing in step with the current surface while the character slides across different
		// grounds.
		if (coll.gameObject.tag == "Ground") {
			PhysicsMaterial2D GroundMaterial = coll.gameObject.GetComponent<Collider2D> ().sharedMaterial;
			if (GroundMaterial) {
				if (GroundMaterial.friction == 0f) {
					Icing = true;
				} else {
					Icing = false;
				}
			}
		}
	}

	private void OnCollisionExit2D(Collision2D coll)
	{
		// Leaving ground or a player resets the gravity direction. If a contact was on the other
		// collider's top and no jump is in progress, the character walked off an edge, so jump is
		// set and ice is cleared.
		if (coll.gameObject.tag == "Ground" || coll.gameObject.tag == "Player") {
			ResetGravityVector ();
			for (int i = 0; i < coll.contacts.Length; i++) {
				BoxCollider2D charBoxCollier = (BoxCollider2D)GetComponent (typeof(Collider2D));
				float YSideValue = coll.contacts [i].point.y;
				float otherColliderTopSideYpoint = coll.collider.bounds.center.y;
				float otherColliderExtentUpperValue = coll.collider.bounds.extents.y;
				float diffCharacterOtherYCollider = Mathf.Abs( YSideValue - (otherColliderTopSideYpoint + otherColliderExtentUpperValue));

				if (diffCharacterOtherYCollider <= Jump_EPS && !jump) {
					Icing = false;
					jump = true;
					JumpedOnCharacter = false;
				}
			}
			if (coll.gameObject.tag == "Player") {
				JumpedOnCharacter = false;
			}
		}

		if (coll.gameObject.tag == "Player") {
			contactingToOtherPlayer = false;
		}
	}


	/// <summary>
	/// Resets the gravity vector.
	/// </summary>
	private void ResetGravityVector()
	{
		GravityVector = new Vector2 (0f, -1f);
	}

	/// <summary>
	/// Fires the death check.
	/// Checks if the character is in the fire
	/// </summary>
	private void FireDeathCheck()
	{
		if (IsInFire) {
			// Fire damage is FireDeathValue per second, taken as frame time × value.
			GetHit (Time.deltaTime * FireDeathValue);
		}
	}

	public void UpdateKillCount()
	{
		// After the game is won, kills are no longer counted.
		if (CharacterWonTheGame) {
			return;
		}

		KillCount += 1;
		PlayerPrefs.SetInt (Globals.PlayerKillCountKey + VikingName, KillCount);
		// The HUD counter shows kills only in Head Hunter and campaign; offline versus play also
		// feeds the kill achievements.
		if (gameManager.CurrentGameModeType == GameManager.GameModeType.HeadHunter || gameManager.CurrentGameModeType == GameManager.GameModeType.Compaign) {
			KillCountTextObject.GetComponent<Text> ().text = KillCount.ToString ();
			KillCountTextObject.GetComponent<Animator> ().SetTrigger ("killcountanim");
			KillCountTextObject.GetComponentInParent<LiveLeaderboard> ().UpdateLiveLeaderboard ();

		}
		if (!MatchSettingsManager.OnlinePlaying && !MatchSettingsManager.IsCampaign) {
			CheckLocalPlayerKillAchievement ();
		}
	}

	void GetItem()
	{
		if (IsInItemTrigger) {
			NetworkViewID newViewId = NetworkViewID.unassigned;
			if (!CurrentItemObject) {
				return;
			}
			Item item = CurrentItemObject.GetComponent <Item>();
			if (item) {
				// A second jetpack is not taken while one is already worn and visible.
				if (item.itemType == Item.ItemType.Jetpack && GotJetPack && JetpackObject.activeSelf) {
					return;
				}
				// The item is marked taken before anything else, so a later call from this or
				// another character returns here.
				if (item.ItemAlreadyGot) {
					return;
				}
				item.ItemAlreadyGot = true;
				// Online, a new view id is allocated and sent with the item type so every copy
				// creates the same networked weapon.
				if (MatchSettingsManager.OnlinePlaying) {
					newViewId = Network.AllocateViewID ();
					int itemIndex = (int)item.itemType;
					GetComponent<NetworkView> ().RPC ("GetItemRPC", RPCMode.AllBuffered, newViewId, itemIndex);
				}
				CurrentBonusActionTime = item.ActionTime;
				// For items placed by a spawner (not thrown), the owner finds the spawner whose
				// view id matches the item's and tells all machines to spawn the next item.
				if(MatchSettingsManager.OnlinePlaying && !item.ThrownItem){
					if (GetComponent<NetworkView> ().isMine) {
						
						NetworkViewID itemViewId = item.GetComponent <BonusItemNetworkSerializer> ().viewId;
						BonusSpawn[] allItems = FindObjectsOfType (typeof(BonusSpawn)) as BonusSpawn[];
						foreach (BonusSpawn curBonus in allItems) {
							if (curBonus.GetComponent <NetworkView> ().viewID == itemViewId) {
								GetComponent <NetworkView> ().RPC ("SpawnNextItemRPC", RPCMode.AllBuffered, curBonus.GetComponent <NetworkView> ().viewID);
								break;
							}
						}
					}
				}
				item.GetComponent <Item> ().PlayItemGotSound ();
				GotItem (newViewId, item.itemType);
				CurrentItemObject.GetComponent <Item> ().DestroyItem ();
				IsInItemTrigger = false;
			}
		}
	}

	[RPC]
	void SpawnNextItemRPC(NetworkViewID viewID)
	{
		BonusSpawn[] allItems = FindObjectsOfType (typeof(BonusSpawn)) as BonusSpawn[];
		foreach (BonusSpawn curBonus in allItems) {
			if (curBonus.GetComponent <NetworkView> ().viewID == viewID) {
				curBonus.SpawnNextItem ();
				break;
			}
		}
	}

	[RPC]
	void GetItemRPC(NetworkViewID newViewId, int index)
	{
		// Remote copies apply the item the owner took, using the owner's view id for weapons.
		if (!GetComponent <NetworkView> ().isMine) {
			Item.ItemType itemType = (Item.ItemType)index;
			switch (itemType) {
			case Item.ItemType.Pistol:
			case Item.ItemType.Rifle:
			case Item.ItemType.Sniper:
			case Item.ItemType.MiniGun:
			case Item.ItemType.Shotgun:
			case Item.ItemType.RocketLauncher:
			case Item.ItemType.ThrowGrenade:
			case Item.ItemType.FlameThrower:
				CurrentWeaponItem = itemType;
				WeGotWeapon = true;
				CurrentWeapon.GotWeaponOnline (newViewId, itemType);
				break;
			case Item.ItemType.Freeze:
			case Item.ItemType.HighJump:
			case Item.ItemType.Flying:
			case Item.ItemType.Jetpack:
			case Item.ItemType.Shield:
			case Item.ItemType.Life:
			case Item.ItemType.Armor:
			case Item.ItemType.SuperPower:
				GotBonus (itemType);
				break;
			}
		}
	}

	[RPC]
	private void GlobalDeathRPC(float damageIndex)
	{
		LifeBeforeBigBang = Life;
		ArmorBeforeBigBang = FlackJacket;

		// Kinematic characters (dead or frozen) take no global damage, but their life and armor
		// are still recorded.
		if (GetComponent<Rigidbody2D> ().isKinematic) {
			return;
		}
		if (!IsDead) {
			GetHit (damageIndex);
		}
	}

	[RPC]
	private void NonKillDeathRPC(NetworkViewID viewID, float damageIndex)
	{
		if (!IsDead) {
			GetHit (damageIndex);
		}
		// A death without credit still asks every machine to respawn the character in Capture the
		// Flag.
		if (IsDead && gameManager.CurrentGameModeType == GameManager.GameModeType.CaptureTheFlag) {
			GetComponent<NetworkView> ().RPC ("RespawnCharacterRPC", RPCMode.AllBuffered, GetComponent<NetworkView> ().viewID);
		}
	}


	private void CheckOnlinePlayerKillAchievement(VikingsController winnerController)
	{
		// Counts only when the killer is this machine's own character, adding to the victim's
		// per-character death counter, which grants its achievement when it equals the constant.
		if (winnerController.PlayerIndex == OnlineGlobalPlayersManager.instance.CurrentCharacterPlayerId) {
			
			if (VikingName == "Gunar") {
				AchievementsList.GlobalGunnDeathCounter++;
				if (AchievementsList.GlobalGunnDeathCounter == AchievementsList.CHARACTER_200_DEATH_COUNT) {
					MySteamManager.GainAchievement (AchievementsList.KILL_GUNN_200_TIMES);
				}
			}
			if (VikingName == "Einar") {
				AchievementsList.GlobalEinarDeathCounter++;
				if (AchievementsList.GlobalEinarDeathCounter == AchievementsList.CHARACTER_200_DEATH_COUNT) {
					MySteamManager.GainAchievement (AchievementsList.KILL_EINAR_200_TIMES);
				}
			}
			if (VikingName == "Alessa") {
				AchievementsList.GlobalAlessaDeathCounter++;
				if (AchievementsList.GlobalAlessaDeathCounter == AchievementsList.CHARACTER_200_DEATH_COUNT) {
					MySteamManager.GainAchievement (AchievementsList.KILL_ALESSA_200_TIMES);
				}
			}
			if (VikingName == "Olaf") {
				AchievementsList.GlobalOlafDeathCounter++;
				if (AchievementsList.GlobalOlafDeathCounter == AchievementsList.CHARACTER_200_DEATH_COUNT) {
					MySteamManager.GainAchievement (AchievementsList.KILL_OLAF_200_TIMES);
				}
			}
		}
	}

	private void CheckLocalPlayerKillAchievement()
	{
		// The else-if chain lets at most one global kill threshold fire per call, each tested by
		// exact equality.
		AchievementsList.GlobalKillCounter++;
		if (AchievementsList.GlobalKillCounter == AchievementsList.DIE_10000_TIMES_COUNT) {
			MySteamManager.GainAchievement (AchievementsList.DIE_10000_TIMES);
		} else if (AchievementsList.GlobalKillCounter == AchievementsList.GLOBAL_100_KILL_COUNT) {
			MySteamManager.GainAchievement (AchievementsList.KILLS_100);
		} else if (AchievementsList.GlobalKillCounter == AchievementsList.GLOBAL_500_KILL_COUNT) {
			MySteamManager.GainAchievement (AchievementsList.KILLS_500);
		} else if (AchievementsList.GlobalKillCounter == AchievementsList.GLOBAL_1000_KILL_COUNT) {
			MySteamManager.GainAchievement (AchievementsList.KILLS_1000);
		}
		// Each named character also has its own kill counter for a per-character achievement.
		if (VikingName == "Gunar") {
			AchievementsList.GlobalGunnKillCounter++;
			if (AchievementsList.GlobalGunnKillCounter == AchievementsList.GLOBAL_500_KILL_COUNT) {
				MySteamManager.GainAchievement (AchievementsList.GUNN_500_KILLS);
			}
		}
		if (VikingName == "Einar") {
			AchievementsList.GlobalEinarKillCounter++;
			if (AchievementsList.GlobalEinarKillCounter == AchievementsList.GLOBAL_500_KILL_COUNT) {
				MySteamManager.GainAchievement (AchievementsList.EINAR_500_KILLS);
			}
		}
		if (VikingName == "Alessa") {
			AchievementsList.GlobalAlessaKillCounter++;
			if (AchievementsList.GlobalAlessaKillCounter == AchievementsList.GLOBAL_500_KILL_COUNT) {
				MySteamManager.GainAchievement (AchievementsList.ALESSA_500_KILLS);
			}
		}
		if (VikingName == "Olaf") {
			AchievementsList.GlobalOlafKillCounter++;
			if (AchievementsList.GlobalOlafKillCounter == AchievementsList.GLOBAL_500_KILL_COUNT) {
				MySteamManager.GainAchievement (AchievementsList.OLAF_500_KILLS);
			}
		}
	}


	[RPC]
	private void BulletDamageRPC(NetworkViewID shooterViewId, float damageIndex, int weaponId)
	{

		// Dead or frozen characters ignore bullet damage.
		if (GetComponent<Rigidbody2D> ().isKinematic) {
			return;
		}
		if (!IsDead) {
			GetHit (damageIndex);
		}
		// A kill by someone else credits the shooter found by view id. In Capture the Flag every
		// machine is also told to respawn the victim.
		if (IsDead && shooterViewId != GetComponent <NetworkView>().viewID) {
			VikingsController shooterController = NetworkView.Find (shooterViewId).GetComponent <VikingsController> ();
			shooterController.UpdateKillCount ();
			CheckOnlinePlayerKillAchievement(shooterController);

			if (gameManager.CurrentGameModeType == GameManager.GameModeType.CaptureTheFlag) {
				GetComponent <NetworkView> ().RPC ("RespawnCharacterRPC", RPCMode.AllBuffered, GetComponent <NetworkView> ().viewID);
			}
		}
	}

	[RPC]
	private void FlameThrowerDamageRPC(NetworkViewID shooterViewId, float damageIndex)
	{
		if (shooterViewId != GetComponent <NetworkView>().viewID) {
			VikingsController shooterController = NetworkView.Find (shooterViewId).GetComponent <VikingsController> ();
			shooterController.UpdateKillCount ();
			CheckOnlinePlayerKillAchievement(shooterController);
			if (gameManager.CurrentGameModeType == GameManager.GameModeType.CaptureTheFlag) {
				GetComponent <NetworkView> ().RPC ("RespawnCharacterRPC", RPCMode.AllBuffered, GetComponent <NetworkView> ().viewID);
			}
		}
	}

	[RPC]
	private void RespawnCharacterRPC(NetworkViewID deadVikingViewId)
	{
		// Each receiving machine asks its own GameManager for a spawn point and hands it to the
		// dead character's VikingRespawn.
		VikingRespawn deadVikingObj = NetworkView.Find(deadVikingViewId).gameObject.GetComponent<VikingRespawn>();
		Vector2 validSpawnPoint = gameManager.GetValidSpawnPoints ();
		deadVikingObj.OptimalRespawnPos = validSpawnPoint;
		deadVikingObj.respawning = true;
	}

	[RPC]
	private void MaleeDamageRPC(NetworkViewID shooterViewId, float damageIndex)
	{

		if (GetComponent<Rigidbody2D> ().isKinematic) {
			return;
		}
		if (!IsDead) {
			GetHit (damageIndex);
		}
		if (IsDead && shooterViewId != GetComponent <NetworkView>().viewID) {
			VikingsController shooterController = NetworkView.Find (shooterViewId).GetComponent <VikingsController> ();
			shooterController.UpdateKillCount ();
			CheckOnlinePlayerKillAchievement(shooterController);
		}
	}

	[RPC]
	void RemapTeamIndexRPC(NetworkViewID viewId)
	{
		TeamIndex = OnlineGlobalPlayersManager.instance.CurrentTeamIndex;
	}

	public void BulletDamage(Bullet bullet)
	{
		if (GetComponent<Rigidbody2D> ().isKinematic) {
			return;
		}
		if (!IsDead) {
			GetHit (bullet.DamageIndex);
		}
		if (IsDead) {
			// Kill credit goes to the shooter unless the shooter has the same object name as this
			// character.
			if (bullet.ShooterViking) {
				if (bullet.ShooterViking.name != gameObject.name) {
					bullet.ShooterViking.GetComponent <VikingsController> ().UpdateKillCount ();
				}
			}
			if (bullet.playerId == PlayerIndex) {
				return;
			}
		} 
	}

	public void BulletDamage(float bulletDamage)
	{
		if (GetComponent<Rigidbody2D> ().isKinematic) {
			return;
		}
		if (!IsDead) {
			GetHit (bulletDamage);
		}
	}




	private void OnTriggerEnter2D(Collider2D col2D)
	{
		if (!enabled) {
			return;
		}
		if (col2D.gameObject.tag == "Item") {
			// Only a trigger collider carrying an Item counts as standing on an item; with
			// first-pickup on, it is collected at once.
			if (col2D.gameObject.GetComponent <Item>() && col2D.isTrigger) {
				IsInItemTrigger = true;
				CurrentItemObject = col2D.gameObject;
			}
			if (FirstWeaponPickup) {
				GetItem ();
			}
		}

		// Online, bullet triggers end processing here.
		if (col2D.gameObject.tag == "bullet" && MatchSettingsManager.OnlinePlaying) {
			return;
		}

		if (col2D.gameObject.tag == "grenadeblast") {
			
			// The blast trigger is a child of the grenade, so the Grenade sits on its parent.
			Grenade grenade = ((col2D.gameObject.transform.parent).gameObject).GetComponent<Grenade>();
			// A blast reaching an already dead character still gives kill credit to another
			// thrower. A living character takes 100 unless the thrower is on its team, which
			// includes its own blast.
			if (IsDead) {
				if (grenade.ShooterViking) {
					if (grenade.ShooterViking.name != gameObject.name) {
						grenade.ShooterViking.GetComponent <VikingsController> ().UpdateKillCount ();
					}
				}

			} else if (!grenade.ShooterViking || grenade.ShooterViking.GetComponent<VikingsController>().TeamIndex != TeamIndex) {
				GetHit (100f);
			}
		}

		if (col2D.gameObject.tag == "enemygrenadeblast" || col2D.gameObject.tag == "enemyrocket"
			|| col2D.gameObject.tag == "enemybullet") {
			float damageIndex = 0f;
			// Enemy grenade blasts deal a flat 100; enemy rockets and bullets use their Bullet
			// damage.
			if (col2D.gameObject.tag == "enemygrenadeblast") {
				damageIndex = 100f;
			} else {
				damageIndex = (col2D.gameObject.GetComponent <Bullet>()).DamageIndex;
			}
			GetHit (damageIndex);			
		}


		// Super power blasts carry their owner's name, so the owner is never hit; a kill credits
		// the owner.
		if (col2D.gameObject.tag == "superpower" && gameObject.name != col2D.gameObject.name) {
			
			GetHit (100f);

			if (IsDead) {
				((col2D.gameObject.GetComponent <UnleashSuper> ()).CharacterObject.GetComponent <VikingsController>()).UpdateKillCount ();
			}
		}



		// These triggers turn collision with their parent's collider off or on, so they control
		// which surfaces the character passes through.
		if (col2D.gameObject.tag == "ignorecollision") {
			Physics2D.IgnoreCollision (((col2D.gameObject.transform.parent).gameObject).GetComponent<Collider2D> () , GetComponent<Collider2D> (), true);
		}

		if (col2D.gameObject.tag == "enablecollision") {
			Physics2D.IgnoreCollision (((col2D.gameObject.transform.parent).gameObject).GetComponent<Collider2D> () , GetComponent<Collider2D> (), false);
		}

		// Falling spikes mark the character dead without running Death.
		if (col2D.gameObject.tag == "fallspike") {
			IsDead = true;
		}

		// The weapon is told about the teleport before the character is moved; BigTeleportFlag
		// stays up for TeleportFlagCounterLimit seconds.
		if (col2D.gameObject.tag == "bigportal") {
			LeftHandRifle.GetComponent<Weapon> ().TeleportWeapon (true);
			BigTeleportFlag = true;
			TeleportFlagCounter = 0f;
			BigTeleport (col2D.gameObject);
		}

		if (col2D.gameObject.tag == "fire") {
			IsInFire = true;
		}

		if (col2D.gameObject.tag == "enemy") {
			if (Invincible) {
				return;
			}
			float damageIndex = 0f;
			// Ground enemies hurt on entering the trigger, flying ones while staying in it.
			// Exploding or dying enemies do nothing here, and enemy rockets both damage and burst
			// into flame.
			if (col2D.gameObject.GetComponent <Enemy> ()) {
				Enemy enemy = col2D.gameObject.GetComponent <Enemy>();
				if (enemy.Exploding || enemy.Dying) {
					return;
				}
				damageIndex = enemy.HitDamage;
				if(!enemy.FlyingDamage){
					GetHit (damageIndex);
				}
			}else if (col2D.gameObject.GetComponent <EnemyRocket> ()) {
				EnemyRocket enemyRocket = col2D.gameObject.GetComponent <EnemyRocket>();
				damageIndex = enemyRocket.DamageIndex;
				enemyRocket.FlameDamage ();
				GetHit (damageIndex);
			}
		}
	}

	private void OnTriggerStay2D(Collider2D col2D)
	{
		if (col2D.gameObject.tag == "platformdown") {		
			// A drop-through platform is only armed while the feet are above the bottom of its
			// trigger.
			if (GetComponent<Collider2D> ().bounds.center.y - GetComponent<Collider2D> ().bounds.extents.y > col2D.bounds.center.y - col2D.bounds.extents.y) {
				CurrentPlatformToJumpDown = col2D.gameObject.transform.parent.gameObject;
				CanjumpDownFromPlatform = true;
			}
		}
		if (col2D.gameObject.tag == "Item" && col2D.gameObject.GetComponent <Item>()) {
			if (col2D.isTrigger) {
				IsInItemTrigger = true;
				CurrentItemObject = col2D.gameObject;
			}
		}

		if (col2D.gameObject.tag == "enemy") {
			if (Invincible) {
				return;
			}
			float damageIndex = 0f;
			if (col2D.gameObject.GetComponent <Enemy> ()) {
				Enemy enemy = col2D.gameObject.GetComponent <Enemy>();
				if (enemy.Dying) {
					return;
				}
				// Touching an exploding enemy triggers its blast.
				if (enemy.Exploding) {
					enemy.Blast ();
				}
				damageIndex = enemy.HitDamage;
				if(enemy.FlyingDamage){
					GetHit (damageIndex);
				}
			}
		} else if (col2D.gameObject.tag == "dragonchild") {
			if (Invincible) {
				return;
			}
			// Dragon children damage every physics step while touched, unless the character is
			// invincible.
			float damageIndex = col2D.gameObject.GetComponent <DragonChild> ().DragonHitChildDamage;
			GetHit (damageIndex);
		}
	}

	private void OnTriggerExit2D(Collider2D col2D)
	{
		if (col2D.gameObject.tag == "fire") {
			IsInFire = false;
			if (FlameThrowerDamageFlame.GetComponent <ParticleSystem> ().isPlaying) {
				FlameThrowerDamageFlame.GetComponent <ParticleSystem> ().Stop ();
			}
		}
		if (col2D.gameObject.tag == "platformdown") {
			// Leaving a drop-through platform always restores collision with it and disarms the
			// drop.
			if (CurrentPlatformToJumpDown) {
				if (CurrentPlatformToJumpDown.GetComponent<Collider2D> ()) {
					Physics2D.IgnoreCollision (GetComponent<Collider2D>(), CurrentPlatformToJumpDown.GetComponent<Collider2D> (), false);
				} else {
					Physics2D.IgnoreCollision (GetComponent<Collider2D>(), CurrentPlatformToJumpDown.GetComponentInChildren<Collider2D> (), false);
				}
			}
			CurrentPlatformToJumpDown = null;
			CanjumpDownFromPlatform = false;
		}
		// Leaving any item trigger clears the pick-up target.
		if (col2D.gameObject.tag == "Item") {
			IsInItemTrigger = false;
			CurrentItemObject = null;
		}
		if (col2D.gameObject.tag == "bigportal") {
			LeftHandRifle.GetComponent<Weapon> ().TeleportWeapon (false);
		}
	}

	public void Teleport(GameObject currentPortal)
	{
		Portal portalScript = currentPortal.GetComponent <Portal>();
		GameObject exitPortal = portalScript.SecondPortal;
		BoxCollider2D exitPortalCollider = (BoxCollider2D)(exitPortal.GetComponent (typeof(Collider2D)));
		float tmpOffsetX = 2f;
		// The character appears 2 units from the exit portal's centre, on the side opposite its
		// entry direction; for example, RightIn puts it at exit centre x - 2 at the exit portal's
		// height.
		if (portalScript.CurrentPortalInDirection == Portal.PortalInDirection.RightIn) {
			transform.position = new Vector3 (exitPortal.GetComponent<Collider2D> ().bounds.center.x - tmpOffsetX, exitPortal.transform.position.y, exitPortal.transform.position.z);
		} else if (portalScript.CurrentPortalInDirection == Portal.PortalInDirection.LeftIn) {
			transform.position = new Vector3 (exitPortal.GetComponent<Collider2D> ().bounds.center.x + tmpOffsetX, exitPortal.transform.position.y, exitPortal.transform.position.z);
		}
		if (portalScript.CurrentPortalInDirection == Portal.PortalInDirection.UpperIn) {
			transform.position = new Vector3 (exitPortal.transform.position.x, exitPortal.GetComponent<Collider2D> ().bounds.center.y - tmpOffsetX, exitPortal.transform.position.z);
		} else if (portalScript.CurrentPortalInDirection == Portal.PortalInDirection.BottomIn) {
			transform.position = new Vector3 (exitPortal.transform.position.x, exitPortal.GetComponent<Collider2D> ().bounds.center.y + tmpOffsetX, exitPortal.transform.position.z);
		}
	}

	private void BigTeleport(GameObject PortalObject)
	{
		GetBigPortalToTeleport (PortalObject);
	}

	private void GetBigPortalToTeleport(GameObject currentPortal)
	{
		Vector2 exitPortalPosition = Vector2.zero;
		float offsetXDimension = 1.8f;
		characterSoundManager.PlayBigTeleportSound (true);
		// The portal's name picks the exit: the sibling whose centre is used, plus 1.8 half-sizes
		// of this portal along that axis; for example, BigPortal_1 exits above child 1 and
		// BigPortal_3 exits left of child 3. An unmatched name leaves the target at (0,0).
		switch (currentPortal.name) {
		case "BigPortal_1":
			
			float adjustedPosYValue = (currentPortal.transform.parent.GetChild (1).gameObject.GetComponent <Collider2D> ().bounds.center.y) + (offsetXDimension * currentPortal.GetComponent<Collider2D> ().bounds.extents.y);
			exitPortalPosition = new Vector2 (transform.position.x, adjustedPosYValue);
			break;
		case "BigPortal_2":
			float adjustedNegYValue = (currentPortal.transform.parent.GetChild (0).gameObject.GetComponent <Collider2D> ().bounds.center.y) - (offsetXDimension * currentPortal.GetComponent<Collider2D> ().bounds.extents.y);
			exitPortalPosition = new Vector2 (transform.position.x, adjustedNegYValue);
			break;
		case "BigPortal_3":
			float adjustedNegXValue = (currentPortal.transform.parent.GetChild (3).GetComponent <Collider2D> ().bounds.center.x) - (offsetXDimension * currentPortal.GetComponent<Collider2D> ().bounds.extents.x);
			exitPortalPosition = new Vector2 (adjustedNegXValue, transform.position.y);
			break;
		case "BigPortal_4":
			float adjustedPosXValue = (currentPortal.transform.parent.GetChild (2).GetComponent <Collider2D> ().bounds.center.x) + (offsetXDimension * currentPortal.GetComponent<Collider2D> ().bounds.extents.x);
			exitPortalPosition = new Vector2 (adjustedPosXValue, transform.position.y);
			break;
		default:
			break;
		}
		LeftHandRifle.GetComponent <Weapon> ().TeleportWeapon (false);
		transform.position = exitPortalPosition;
	}

	/// <summary>
	/// Resets the character.
	/// Resets all the necessary variables to the characters default values
	/// </summary>
	public void ResetCharacter()
	{ 
		// The ghost exists only after a death, so it is destroyed only then.
		if(IsDead){
			Destroy(ghostControllerObj);
		}
		IsInItemTrigger = false;
		CharCrownObject.SetActive (false);
		(GetComponent <Collider2D> ()).enabled = true;
		PlayerReady = false;
		GetComponent<Rigidbody2D> ().velocity = Vector2.zero;
		Flying = false;
		HighJump = false;
		GotFlag = false;
		FlagWinProgressBar.GetComponent<BindCircleForShader> ().LoadingValue = 0f;
		FlagTimer = FlagWinProgressBar.GetComponent<BindCircleForShader> ().LoadingValue;
		FlagWinProgressBar.SetActive (false);
		Invincible = false;
		(BulletHitCollider.GetComponent <Collider2D> ()).enabled = true;
		// Respawn invincibility held by VikingRespawn is cleared together with Invincible.
		GetComponent <VikingRespawn> ().ResetInvincibility ();
		// A flag still attached at reset is destroyed rather than dropped.
		if (FlagObject) {
			FlagObject.transform.SetParent (null);
			Destroy (FlagObject);
		}
		// Life resets to 100 and both bars to the full life bar width, regardless of battle
		// options.
		Life = 100f;
		LifeBarObject.SetActive (true);
		ArmorBarOBject.SetActive (false);
		Armored = false;
		LifeBarOn.transform.localScale = new Vector3 (StartLife, LifeBarOn.transform.localScale.y, LifeBarOn.transform.localScale.z);
		ArmorBarOn.transform.localScale = new Vector3 (StartLife, ArmorBarOn.transform.localScale.y, ArmorBarOn.transform.localScale.z);
		FlackJacket = 100f;
		JetpackObject.SetActive (false);
		if (CurrentWeapon) {
			CurrentWeapon.ResetWeapon ();
		}
		IsDead = false;
		GotSuperPower = false;
		IsMoving = false;
		if (RipObject) {
			Destroy (RipObject);
		}
		Destroy (CurrentSplatParticle);
		// A new splat particle is made and parented, ready for the next death.
		CurrentSplatParticle = Instantiate (SplatParticles [0], new Vector3 (transform.position.x, transform.position.y, 0f), Quaternion.Euler(320f,0f,0f)) as GameObject;
		CurrentSplatParticle.transform.SetParent (transform);
		EnableSprites (true);
		Respawn = false;

		jump = false;
		LifeBarOn.gameObject.GetComponent<SpriteRenderer> ().color = new Color (0, 1, 0, 1);
		HideMiscObjectsAfterDeath (true);
		PlayerMarkObject.transform.GetChild (0).gameObject.SetActive (false);
		PlayerMarkObject.transform.GetChild (1).gameObject.SetActive (false);
		PlayerMarkObject.transform.GetChild (2).gameObject.SetActive (false);
		PlayerAnimator.SetTrigger ("land");
		jump = false;
		CanJump = true;
		FlameThrowerDamageFlame.GetComponent <ParticleSystem> ().Stop ();
		FlameThrowerDamageFlame.SetActive (true);
		InFlames = false;
		IsInFire = false;
		FlameThrowerDamageCollider.SetActive (true);
		// GotJetPack is not cleared here, so a character that had a jetpack gets it shown again.
		if (GotJetPack) {
			JetpackObject.SetActive (true);
		}
		// Re-enables the sound manager that Death disabled.
		characterSoundManager.enabled = true;
	}

	public void LostConnectionToServer(NetworkPlayer player)
	{
		// Losing the server connection always returns to the main menu; the player argument is not
		// used.
		gameManager.LoadMainMenu ();
	}
}
