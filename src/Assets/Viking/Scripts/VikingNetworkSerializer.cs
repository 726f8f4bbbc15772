/*
 * Keeps non-owned copies of a viking in step with the instance that owns its NetworkView, and does
 * nothing unless MatchSettingsManager.OnlinePlaying is set. The owner's OnSerializeNetworkView
 * writes a fixed, ordered list of values taken from VikingsController, VikingRespawn, the animator
 * and the sprites. Other copies read that list back in the same order and apply it. Positions are
 * not set directly: the reader stores start and end points plus the time between packets. Update
 * then blends between them, snapping while teleporting or respawning.
 */
using UnityEngine;

public class VikingNetworkSerializer : MonoBehaviour
{

	// Player Stuff
	private Vector3 PlayerScale = Vector3.zero;
	/// <summary>
	/// Time.time when the last packet was read; the next packet measures m_syncDelay from it.
	/// </summary>
	private float m_lastSynchronizationTime = 0f;
	/// <summary>
	/// Seconds between the last two received packets, used as the length of one interpolation step.
	/// </summary>
	private float m_syncDelay = 0f;
	/// <summary>
	/// Seconds since the last packet. m_syncTime / m_syncDelay is the Lerp fraction, and
	/// Vector3.Lerp clamps it to 1, so a late packet leaves the copy resting on m_endPosition.
	/// </summary>
	private float m_syncTime = 0f;
	/// <summary>
	/// Where the copy stood when the last packet arrived (start), and the position that packet
	/// carried (end).
	/// </summary>
	private Vector3 m_startPosition = Vector3.zero;
	private Vector3 m_endPosition = Vector3.zero;
	/// <summary>
	/// Filled on the writer before serializing; on a reader, Grounded later decides whether the
	/// footstep particles play or stop.
	/// </summary>
	private float RigidbodyVelocityY;
	private bool Grounded;
	private float CurrentSpeed;

	// Shadow stuff
	private Vector3 ShadowPosition;
	/// <summary>
	/// Shadow counterparts of the body's timing and endpoints, advanced the same way but tracked
	/// separately.
	/// </summary>
	private Vector3 ShadowScale = Vector3.zero;
	private float m_lastShadowSynchronizationTime = 0f;
	private float m_shadowSyncDelay = 0f;
	private float m_shadowSyncTime = 0f;
	private Vector3 m_shadowStartPosition = Vector3.zero;
	private Vector3 m_shadowEndPosition = Vector3.zero;

	// Other Things
	private bool Teleporting;
	private bool respawning = false;
	private bool respawn = false;
	private Puppet2D_GlobalControl AnimatorGlobalControl;
	// Viking Network View Component
	private NetworkView networkView;
	/// <summary>
	/// Refreshed from VikingsController.FlameShooterViking on every serialize call and sent as is,
	/// so when no flame shooter is set the last known id goes out again.
	/// </summary>
	[HideInInspector]
	public NetworkViewID flameShooterVikingViewId;

	// Serializing Parameters
	private bool Flip;

	// Viking Components
	private Animator animator;

	// Use this for initialization
	void Start()
	{
		// Both endpoints start at the current position, so interpolation before the first packet
		// keeps the copy where it is.
		m_lastSynchronizationTime = 0f;
		m_syncDelay = 0f;
		m_syncTime = 0f;
		m_startPosition = m_endPosition = transform.position;

		m_lastShadowSynchronizationTime = 0f;
		m_shadowSyncDelay = 0f;
		m_shadowSyncTime = 0f;
		m_shadowStartPosition = m_shadowEndPosition = GetComponent<VikingsController>().ShadowObject.transform.position;
	}

	void Awake()
	{
		// Cached here for the isMine check in Update.
		networkView = GetComponent<NetworkView>();
		m_lastSynchronizationTime = 0f;
		m_lastShadowSynchronizationTime = 0f;
	}
	
	// Update is called once per frame
	void Update() {
        if (!MatchSettingsManager.OnlinePlaying) {
            return;
        }
        // Only copies not owned locally are moved here; the owner's own transform is what gets
        // written in OnSerializeNetworkView.
        if (!networkView.isMine) {
			m_syncTime += Time.deltaTime;
			// Example: packets 0.1 s apart give m_syncDelay 0.1, so 0.05 s after a packet the
			// fraction is 0.5 and the copy sits midway between m_startPosition and m_endPosition.
			Vector3 syncEndPosition = Vector3.Lerp(m_startPosition, m_endPosition, m_syncTime / m_syncDelay);
			Vector3 shadowSyncEndPosition = Vector3.Lerp(m_shadowStartPosition, m_shadowEndPosition, m_shadowSyncTime / m_shadowSyncDelay);

			Vector3 CalculatedPosition = (Teleporting || respawning) ? m_endPosition : syncEndPosition;

			// A zero fraction over a zero delay (0/0) gives NaN, which Lerp passes through; such
			// frames keep the previous position.
			if (!float.IsNaN(CalculatedPosition.x)) {
				transform.position = CalculatedPosition;
			}

			Vector3 CalculatedShadowPosition = (Teleporting) ? m_shadowEndPosition : shadowSyncEndPosition;
			// Advanced after the shadow Lerp, so the shadow trails the body by one frame. Right
			// after Start its fraction is 0/0, and the NaN check below then leaves the shadow in
			// place.
			m_shadowSyncTime += Time.deltaTime;
			if (!float.IsNaN (CalculatedShadowPosition.x)) {
				GetComponent<VikingsController>().ShadowObject.transform.position = CalculatedShadowPosition;
			}
		}
	}

	/// <summary>
	/// Unity's NetworkView calls this on the owner with stream.isWriting true, and on the other
	/// copies to read. Both branches must pass the same variables, of the same types, in the same
	/// order; changing one side shifts every later value on the other.
	/// </summary>
	private void OnSerializeNetworkView (BitStream stream, NetworkMessageInfo info)
	{
        if (!MatchSettingsManager.OnlinePlaying) {
            return;
        }
        // Quick fix nullreference when any player is between the main menu and the selection menu
        if (!animator) {
			animator = transform.GetChild(0).gameObject.GetComponent<Animator>();
		}

		// Serializing Parameters
		Vector3 CurrentPostion = Vector3.zero;
		Vector3 CurrentShadowPostion = Vector3.zero;
		int currentAnim = -1;
		Vector3 CurrentSpriteObject = Vector3.zero;
		Vector3 CurrentArmorObject = Vector3.zero;
		Vector3 CurrentLifeBarObject = Vector3.zero;
		int facing = 0;
		bool canDoubleJump = false;
		// Looked up from the first child on every call; the receive branch writes Flip to it.
		AnimatorGlobalControl = transform.GetChild(0).gameObject.GetComponent<Puppet2D_GlobalControl>();
		int PlayerIndex = -1;
		int TeamIndex = -1;

		float Life = 0f;
		float LifeBeforeBigBang = 0f;
		float ArmorBeforeBigBang = 0f;
		float FlackJacket = 0f;

		bool LandBool = false;
		bool ThrowGrenade = false;
		bool SwordAttack = false;
		bool IsInItemTrigger = false;
		bool WeGotWeapon = false;
		bool GotJetpack = false;
		bool armored = false;
		Vector3 ArmorBarScale = Vector3.zero;
		Vector3 LifeBarScale = Vector3.zero;
		bool IsMoving = false;
		bool IsDead = false;
		bool CharacterWonTheGame = false;
		bool IsInFlame = false;
		bool InFlames = false;
		bool MaleeWall = false;
		Vector3 FlagProgressBarRotation = Vector3.zero;
		bool FlagLoading = false;
		// Read from local components before branching. On the writer these are the values sent; on
		// a reader the stream overwrites them before they are applied.
		float LoadingValue = GetComponent<VikingsController>().FlagWinProgressBar.GetComponent<BindCircleForShader>().LoadingValue;
		float TotalFlagTimer = GetComponent<VikingsController>().TotalFlagTimer;
		bool Invincible = GetComponent<VikingsController>().Invincible;
		// respawning also drives the body snap in Update on reading copies, so it is stored in a
		// field.
		respawning = GetComponent<VikingRespawn>().respawning;
		respawn = GetComponent<VikingsController>().Respawn;
		int KC = 0;
		int WC = 0;
		bool GotFlag = GetComponent<VikingsController>().GotFlag;
		if (GetComponent<VikingsController>().FlameShooterViking) {
            flameShooterVikingViewId = GetComponent<VikingsController>().FlameShooterViking.GetComponent<NetworkView>().viewID;
		}
		// Mark stuff
		Vector3 mainColor = Vector3.zero;
		float oldAlpha = 0f;

		// END OF SERIALIZING PARAMETERS

		if (stream.isWriting) {
			PlayerIndex = GetComponent<VikingsController>().PlayerIndex;
			TeamIndex = GetComponent<VikingsController>().TeamIndex;
			CurrentPostion = transform.position;
			PlayerScale = transform.localScale;
			currentAnim = GetComponent<VikingsController>().CurrentAnimationId;
			Grounded = GetComponent<VikingsController>()._grounded;
			RigidbodyVelocityY = GetComponent<Rigidbody2D>().velocity.y;
			CurrentSpeed = GetComponent<VikingsController>().MovementVector.x;
			CurrentSpriteObject = GetComponent<VikingsController>().SpriteObject.transform.localPosition;
			CurrentArmorObject = GetComponent<VikingsController>().ArmorBarOBject.transform.localPosition;
			CurrentLifeBarObject = GetComponent<VikingsController>().LifeBarObject.transform.localPosition;
			facing = GetComponent<VikingsController>().facing;
			canDoubleJump = GetComponent<VikingsController>().CanJump;
			IsInItemTrigger = GetComponent<VikingsController>().IsInItemTrigger;
			WeGotWeapon = GetComponent<VikingsController>().WeGotWeapon;
			GotJetpack = GetComponent<VikingsController>().GotJetPack;
			armored = GetComponent<VikingsController>().Armored;
			ArmorBarScale = GetComponent<VikingsController>().ArmorBarOn.transform.localScale;
			LifeBarScale = GetComponent<VikingsController>().LifeBarOn.transform.localScale;
			IsMoving = GetComponent<VikingsController>().IsMoving;
			Teleporting = GetComponent<VikingsController>().BigTeleportFlag;

			Flip = AnimatorGlobalControl.flip;

			Life = GetComponent<VikingsController>().Life;
			LifeBeforeBigBang = GetComponent<VikingsController>().LifeBeforeBigBang;
			ArmorBeforeBigBang = GetComponent<VikingsController>().ArmorBeforeBigBang;
			FlackJacket = GetComponent<VikingsController>().FlackJacket;

			IsDead = GetComponent<VikingsController>().IsDead;
			// Shadow position is sent in world space, unlike the sprite and bar offsets, which are
			// local positions.
			CurrentShadowPostion = GetComponent<VikingsController>().ShadowObject.transform.position;
			ShadowScale = GetComponent<VikingsController>().ShadowObject.transform.localScale;

			// The three animator bools go across as they are and are set on the receiver's
			// animator under the same names.
			LandBool = animator.GetBool ("land_bool");
			ThrowGrenade = animator.GetBool ("throw_grenade_bool");
			SwordAttack = animator.GetBool ("sword_attack_bool");
			
			WC = GetComponent<VikingsController>().WinCount;
			KC = GetComponent<VikingsController>().KillCount;
			CharacterWonTheGame = GetComponent<VikingsController>().CharacterWonTheGame;

			IsInFlame = GetComponent<VikingsController>().IsInFire;
			InFlames = GetComponent<VikingsController>().InFlames;

			MaleeWall = GetComponent<VikingsController>().MaleeIsInWall;

			// The progress bar rotation is sent as Euler angles and rebuilt with Quaternion.Euler
			// on receipt.
			FlagProgressBarRotation = GetComponent<VikingsController>().FlagWinProgressBar.transform.localRotation.eulerAngles;
			FlagLoading = GetComponent<VikingsController>().FlagWinProgressBar.activeSelf;

			// When several sprites sit on the Player layer, the last one found sets the colour and
			// alpha that are sent; with none, zero colour and alpha go out.
			SpriteRenderer[] childrensRenderer = GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer sprite in childrensRenderer) {
				if (sprite.gameObject.layer == LayerMask.NameToLayer("Player")) {
					mainColor = new Vector3(sprite.color.r, sprite.color.g, sprite.color.b);
					oldAlpha = sprite.color.a;
				}
			}

			// Write order; the read branch lists the same calls in the same order and must stay
			// identical to it.
			stream.Serialize(ref PlayerIndex);
			stream.Serialize(ref TeamIndex);
			stream.Serialize(ref CurrentPostion);
			stream.Serialize(ref CurrentShadowPostion);
			stream.Serialize(ref PlayerScale);
			stream.Serialize(ref ShadowScale);
			stream.Serialize(ref currentAnim);
			stream.Serialize(ref Grounded);
			stream.Serialize(ref RigidbodyVelocityY);
			stream.Serialize(ref CurrentSpeed);
			stream.Serialize(ref Flip);
			stream.Serialize(ref CurrentSpriteObject);
			stream.Serialize(ref CurrentLifeBarObject);
			stream.Serialize(ref CurrentArmorObject);
			stream.Serialize(ref facing);
			stream.Serialize(ref canDoubleJump);
			// Animator bool parameters
			stream.Serialize(ref LandBool);
			stream.Serialize(ref ThrowGrenade);
			stream.Serialize(ref SwordAttack);
			stream.Serialize(ref IsInItemTrigger);
			stream.Serialize(ref WeGotWeapon);
			stream.Serialize(ref GotJetpack);
			stream.Serialize(ref armored);
			stream.Serialize(ref ArmorBarScale);
			stream.Serialize(ref LifeBarScale);
			stream.Serialize(ref IsMoving);
			stream.Serialize(ref Teleporting);
			stream.Serialize(ref Life);
			stream.Serialize(ref LifeBeforeBigBang);
			stream.Serialize(ref ArmorBeforeBigBang);
			stream.Serialize(ref FlackJacket);
			stream.Serialize(ref IsDead);
			stream.Serialize(ref CharacterWonTheGame);
			stream.Serialize(ref WC);
			stream.Serialize(ref KC);
			stream.Serialize(ref IsInFlame);
			stream.Serialize(ref InFlames);
			stream.Serialize(ref MaleeWall);
			stream.Serialize(ref GotFlag);
			stream.Serialize(ref FlagProgressBarRotation);
			stream.Serialize(ref FlagLoading);
			stream.Serialize(ref LoadingValue);
			stream.Serialize(ref TotalFlagTimer);
			stream.Serialize(ref Invincible);
			stream.Serialize(ref respawn);
			stream.Serialize(ref respawning);
			// Fire
			stream.Serialize(ref flameShooterVikingViewId);
			// Mark
			stream.Serialize(ref mainColor);
			stream.Serialize(ref oldAlpha);

		} else {
			stream.Serialize(ref PlayerIndex);
			stream.Serialize(ref TeamIndex);
			stream.Serialize(ref CurrentPostion);
			stream.Serialize(ref CurrentShadowPostion);
			stream.Serialize(ref PlayerScale);
			stream.Serialize(ref ShadowScale);
			stream.Serialize(ref currentAnim);
			stream.Serialize(ref Grounded);
			stream.Serialize(ref RigidbodyVelocityY);
			stream.Serialize(ref CurrentSpeed);
			stream.Serialize(ref Flip);
			stream.Serialize(ref CurrentSpriteObject);
			stream.Serialize(ref CurrentLifeBarObject);
			stream.Serialize(ref CurrentArmorObject);
			stream.Serialize(ref facing);
			stream.Serialize(ref canDoubleJump);
			// Animator bool parameters
			stream.Serialize(ref LandBool);
			stream.Serialize(ref ThrowGrenade);
			stream.Serialize(ref SwordAttack);
			stream.Serialize(ref IsInItemTrigger);
			stream.Serialize(ref WeGotWeapon);
			stream.Serialize(ref GotJetpack);
			stream.Serialize(ref armored);
			stream.Serialize(ref ArmorBarScale);
			stream.Serialize(ref LifeBarScale);
			stream.Serialize(ref IsMoving);
			stream.Serialize(ref Teleporting);
			stream.Serialize(ref Life);
			stream.Serialize(ref LifeBeforeBigBang);
			stream.Serialize(ref ArmorBeforeBigBang);
			stream.Serialize(ref FlackJacket);
			stream.Serialize(ref IsDead);
			stream.Serialize(ref CharacterWonTheGame);
			stream.Serialize(ref WC);
			stream.Serialize(ref KC);
			stream.Serialize(ref IsInFlame);
			stream.Serialize(ref InFlames);
			stream.Serialize(ref MaleeWall);
			stream.Serialize(ref GotFlag);
			stream.Serialize(ref FlagProgressBarRotation);
			stream.Serialize(ref FlagLoading);
			stream.Serialize(ref LoadingValue);
			stream.Serialize(ref TotalFlagTimer);
			stream.Serialize(ref Invincible);
			stream.Serialize(ref respawn);
			stream.Serialize(ref respawning);
			stream.Serialize(ref flameShooterVikingViewId);
			// Mark
			stream.Serialize(ref mainColor);
			stream.Serialize(ref oldAlpha);

			// Animator Bool Parameters
			animator.SetFloat("run", Mathf.Abs(CurrentSpeed));
			animator.SetBool("land_bool", LandBool);
			animator.SetBool("throw_grenade_bool", ThrowGrenade);
			animator.SetBool("sword_attack_bool", SwordAttack);

			// m_syncDelay becomes the time since the previous packet. The first packet after Awake
			// measures from zero, so its delay equals the current Time.time and that first glide
			// is slow.
			m_syncTime = 0f;
			m_syncDelay = (Time.time - m_lastSynchronizationTime);
			m_lastSynchronizationTime = Time.time;
			// Shadow
			m_shadowSyncTime = 0f;
			m_shadowSyncDelay = (Time.time - m_lastShadowSynchronizationTime);
			m_lastShadowSynchronizationTime = Time.time;

			// Interpolation restarts from where the copy is drawn now rather than from the old end
			// point, so a new packet continues from the current spot instead of jumping.
			m_startPosition = transform.position;
			m_shadowStartPosition = GetComponent<VikingsController>().ShadowObject.transform.position;
			// Received vectors are checked for NaN before use; a NaN leaves the previous value in
			// place.
			if (!float.IsNaN(CurrentPostion.x)) {
				m_endPosition = CurrentPostion;
			}
			if (!float.IsNaN(PlayerScale.x)) {
				transform.localScale = PlayerScale;
			}
			if (!float.IsNaN(ShadowScale.x)) {
				GetComponent<VikingsController>().ShadowObject.transform.localScale = ShadowScale;
			}
			if (!float.IsNaN(CurrentShadowPostion.x)) {
				m_shadowEndPosition = CurrentShadowPostion;
			}
			if (!float.IsNaN(CurrentSpriteObject.x)) {
				GetComponent<VikingsController>().SpriteObject.transform.localPosition = CurrentSpriteObject;
			}
			if (!float.IsNaN(CurrentLifeBarObject.x)) {
				GetComponent<VikingsController>().LifeBarObject.transform.localPosition = CurrentLifeBarObject;
			}
			if (!float.IsNaN(CurrentArmorObject.x)) {
				GetComponent<VikingsController>().ArmorBarOBject.transform.localPosition = CurrentArmorObject;
			}
			// Scalar and bool values are copied straight onto VikingsController without NaN
			// checks; only vectors are guarded.
			GetComponent<VikingsController>().PlayerIndex = PlayerIndex;
			GetComponent<VikingsController>().TeamIndex = TeamIndex;

			GetComponent<VikingsController>().facing = facing;
			GetComponent<VikingsController>().IsInItemTrigger = IsInItemTrigger;
			GetComponent<VikingsController>().WeGotWeapon = WeGotWeapon;
			AnimatorGlobalControl.flip = Flip;
			GetComponent<VikingsController>().GotJetPack = GotJetpack;
			// Jetpack and armor bar visibility follow the received flags directly.
			GetComponent<VikingsController>().JetpackObject.SetActive(GotJetpack);
			GetComponent<VikingsController>().Armored = armored;
			GetComponent<VikingsController>().ArmorBarOBject.SetActive(armored);
			GetComponent<VikingsController>().ArmorBarOn.transform.localScale = ArmorBarScale;
			GetComponent<VikingsController>().LifeBarOn.transform.localScale = LifeBarScale;
			GetComponent<VikingsController>().IsMoving = IsMoving;
			GetComponent<VikingsController>().Life = Life;
			GetComponent<VikingsController>().LifeBeforeBigBang = LifeBeforeBigBang;
			GetComponent<VikingsController>().ArmorBeforeBigBang = ArmorBeforeBigBang;
			GetComponent<VikingsController>().FlackJacket = FlackJacket;
			GetComponent<VikingsController>().IsDead = IsDead;
			GetComponent<VikingsController>().WinCount = WC;
			GetComponent<VikingsController>().KillCount = KC;
			GetComponent<VikingsController>().CharacterWonTheGame = CharacterWonTheGame;
			GetComponent<VikingsController>().MaleeIsInWall = MaleeWall;
			if (!float.IsNaN(FlagProgressBarRotation.x)) {
				GetComponent<VikingsController>().FlagWinProgressBar.transform.localRotation = Quaternion.Euler(FlagProgressBarRotation);
			}
			GetComponent<VikingsController>().FlagWinProgressBar.SetActive(FlagLoading);
			GetComponent<VikingsController>().FlagWinProgressBar.GetComponent<BindCircleForShader>().LoadingValue = LoadingValue;
			GetComponent<VikingsController>().TotalFlagTimer = TotalFlagTimer;
			GetComponent<VikingsController>().Invincible = Invincible;
			GetComponent<VikingRespawn>().respawning = respawning;
			GetComponent<VikingsController>().Respawn = respawn;
			GetComponent<VikingsController>().GotFlag = GotFlag;

			// Particles
			if (IsMoving && Grounded) {
				if (!GetComponent<VikingsController>().CurrentFootstepsPArticle.GetComponent<ParticleSystem>().isPlaying) {
					GetComponent<VikingsController>().CurrentFootstepsPArticle.GetComponent<ParticleSystem>().Play();
				}
			} else {
				if (Grounded) {
					GetComponent<VikingsController>().CurrentFootstepsPArticle.GetComponent<ParticleSystem>().Stop();
				}
			}
			// For Flame Thrower
			if (IsInFlame || InFlames) {
				if (!GetComponent<VikingsController>().FlameThrowerDamageFlame.GetComponent<ParticleSystem>().isPlaying) {
					GetComponent<VikingsController>().FlameThrowerDamageFlame.GetComponent<ParticleSystem>().Play();
				}
			} 
			if (!IsInFlame && !InFlames) {
				if (GetComponent<VikingsController>().FlameThrowerDamageFlame.GetComponent<ParticleSystem>().isPlaying) {
					GetComponent<VikingsController>().FlameThrowerDamageFlame.GetComponent<ParticleSystem>().Stop();
				}
			}
			// Mark Stuff
			SpriteRenderer[] childrensRenderer = GetComponentsInChildren<SpriteRenderer>();
			foreach (SpriteRenderer sprite in childrensRenderer) {
				if (sprite.gameObject.layer == LayerMask.NameToLayer("Player")) {
					sprite.color = new Color(mainColor.x, mainColor.y, mainColor.z, oldAlpha);
				}
			}
		}
	}
}
