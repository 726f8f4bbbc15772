/*
 * Drives the weapon sprite's Animator for malee, single, automatic and grenade actions, and passes
 * malee state to the parent Weapon and to the Viking's MaleeWeapon. The Animator is cached in
 * OnEnable, and GotWeapon fetches it again if it is still missing. The VikingsController is read
 * from Viking in Start, so PlayMaleeWhoosh needs Start to have run first. When playing online,
 * Shoot also broadcasts an RPC so every peer fires the same trigger.
 */
using UnityEngine;

public class WeaponController : MonoBehaviour {

	/// <summary>
	/// Cached in OnEnable rather than Start, so it is set again each time the object is re-enabled.
	/// </summary>
	private Animator anim;
	public GameObject IdleLeftHand;
	public GameObject Viking;
	private VikingsController vikingsController;

	/// <summary>
	/// Shoot sends these values as ints and ShootanimationRPC casts them back, so both ends depend
	/// on this declaration order (Malee 0, Auto 1, Single 2, Grenade 3).
	/// </summary>
	public enum ShootAnimationType{Malee, Auto, Single, Grenade};

	// Use this for initialization
	void Start () {
		vikingsController = Viking.GetComponent<VikingsController>();
	}

	void OnEnable()
	{
		anim = GetComponent<Animator>();
	}

	public void PlayMaleeWhoosh()
	{
		vikingsController.PlayMaleeSound();
	}

	

	
	// Update is called once per frame
	void Update () {
		
	}

	public void UpdateMaleeWithWeapon( Sprite newWeaponSprite ) {
		SpriteRenderer renderer = GetComponent<SpriteRenderer>();
		renderer.sprite = newWeaponSprite;
	}

	void WeaponCoolDown()
	{
		// Needs a parent object that carries a Weapon component.
		transform.parent.gameObject.GetComponent<Weapon>().WeaponCooldown();
	}

	/// <summary>
	/// Returns the Animator to malee idle and turns malee off both on the parent Weapon and on the
	/// first MaleeWeapon under Viking.
	/// </summary>
	public void MaleeIdle()
	{
		anim.SetTrigger ("malee_idle");

		transform.parent.GetComponent<Weapon>().MaleeAttack (false);
		Viking.GetComponentInChildren<MaleeWeapon>().Malee (false);
	}

	public void MaleeStart()
	{
		// Counterpart of the Malee(false) call in MaleeIdle.
		Viking.GetComponentInChildren<MaleeWeapon>().Malee (true);
	}

	public void GotWeapon()
	{
		// Covers a call made before OnEnable has cached the Animator.
		if (!anim) {
			anim = GetComponent<Animator> ();
		}

		anim.SetTrigger ("malee_idle");
	}

	/// <summary>
	/// With shootflag true, sets the start trigger for the given type. With false, Auto goes to
	/// "weapon_idle", Grenade goes to "grenade_throw", and Single and Malee set nothing. For
	/// example, Shoot(Auto, false) sets "weapon_idle".
	/// </summary>
	public void Shoot(ShootAnimationType shootAnimationType, bool shootflag)
	{
		if( shootflag == true ) {
			switch (shootAnimationType)
			{
				case ShootAnimationType.Malee:
				anim.SetTrigger ("malee_attack");
				break;
					
			case ShootAnimationType.Single:
				anim.SetTrigger ("single_shot");
				break;
					
			case ShootAnimationType.Auto:
				anim.SetTrigger ("full_auto_shot");
				break;
				
			case ShootAnimationType.Grenade:
				anim.SetTrigger ("grenade_start");
				break;
			}
		}
		else
		{
			switch (shootAnimationType)
			{
			case ShootAnimationType.Single:
				break;
			
			case ShootAnimationType.Auto:
				anim.SetTrigger ("weapon_idle");
				break;
				
			case ShootAnimationType.Grenade:
				anim.SetTrigger ("grenade_throw");
				break;
			}
		}

		if(MatchSettingsManager.OnlinePlaying)
		{
				// RPCMode.All includes the sender, so the caller also runs ShootanimationRPC with
				// its own viewID.
				GetComponent<NetworkView>().RPC ("ShootanimationRPC", RPCMode.All, (int)shootAnimationType, shootflag, GetComponent<NetworkView>().viewID);
		}
	}

	[RPC]
	void ShootanimationRPC ( int shootAnimationType, bool shootFlag, NetworkViewID viewId ) {
		ShootAnimationType shootAnimationTypeVar= (ShootAnimationType)shootAnimationType;
		// On copies this peer does not own, the same triggers are replayed on the cached Animator.
		if(!GetComponent<NetworkView>().isMine)
		{
				if( shootFlag == true ) {
						switch (shootAnimationTypeVar)
						{
							case ShootAnimationType.Malee:
							anim.SetTrigger ("malee_attack");
							break;
								
						case ShootAnimationType.Single:
							anim.SetTrigger ("single_shot");
							break;
								
						case ShootAnimationType.Auto:
							anim.SetTrigger ("full_auto_shot");
							break;
							
						case ShootAnimationType.Grenade:
							anim.SetTrigger ("grenade_start");
							break;
						}
				}
				else
				{
						switch (shootAnimationTypeVar)
						{
						case ShootAnimationType.Single:
							break;
					
						case ShootAnimationType.Auto:
							anim.SetTrigger ("weapon_idle");
							break;
							
						case ShootAnimationType.Grenade:
							anim.SetTrigger ("grenade_throw");
							break;
						}
				}
		}
		else
		{
			// On the owning peer, the Animator is found through the sent viewId instead of the
			// cached field.
			if( shootFlag == true ) {
						switch (shootAnimationTypeVar)
						{
							case ShootAnimationType.Malee:
							NetworkView.Find(viewId).GetComponent<Animator> ().SetTrigger ("malee_attack");
							break;
								
						case ShootAnimationType.Single:
							NetworkView.Find(viewId).GetComponent<Animator> ().SetTrigger ("single_shot");
							break;
								
						case ShootAnimationType.Auto:
							NetworkView.Find(viewId).GetComponent<Animator> ().SetTrigger ("full_auto_shot");
							break;
							
						case ShootAnimationType.Grenade:
							NetworkView.Find(viewId).GetComponent<Animator> ().SetTrigger ("grenade_start");
							break;
						}
				}
				else
				{
						switch (shootAnimationTypeVar)
						{
						case ShootAnimationType.Single:
							break;
					
						case ShootAnimationType.Auto:
							NetworkView.Find(viewId).GetComponent<Animator> ().SetTrigger ("weapon_idle");
							break;
							
						case ShootAnimationType.Grenade:
							NetworkView.Find(viewId).GetComponent<Animator> ().SetTrigger ("grenade_throw");
							break;
						}
				}
		}
	}
}
