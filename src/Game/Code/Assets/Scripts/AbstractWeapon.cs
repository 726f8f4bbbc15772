/*
 * Holds the numeric ID and base damage for each of eight weapons, plus the per-instance tuning
 * fields that each weapon subclass constructor fills in from those statics. Shoot is an empty
 * virtual, and none of the weapon classes here override it.
 */
using UnityEngine;

public class AbstractWeapon
{

	//CONST ID
	public static int PistolWeaponId = 0;
	public static int RifleWeaponId = 1;
	public static int ShotgunWeaponId = 2;
	public static int SniperWeaponId = 3;
	public static int MinigunWeaponId = 4;
	public static int FlameThrowerWeaponId = 5;
	public static int RocketWeaponId = 6;
	public static int GrenadeWeaponId = 7;


	//CONST DAMAGE
	public static int PistolDamage = 20;
	public static int RifleDamage = 30;
	public static int ShotgunDamage = 125;
	public static int SniperDamage = 100;
	public static int MinigunDamage = 18;
	public static int FlameThrowerDamage = 120;
	public static int RocketDamage = 200;
	public static int GrenadeDamage = 201;
	
	public int WeaponId;
	/// <summary>
	/// The enum order differs from the ID order: SniperWeaponType is ordinal 2 and
	/// ShotgunWeaponType is 3, while SniperWeaponId is 3 and ShotgunWeaponId is 2, so do not cast
	/// between them.
	/// </summary>
	public enum WeaponType {PistolWeaponType, RifleWeaponType, SniperWeaponType, ShotgunWeaponType, MinigunWeaponType, FlameThrowerWeaponType, GreandeWeaponType, RocketLauncherWeaponType};
	public WeaponType weaponType;
	public int damage;
	public float speed;
	public float shootRate;
	public float bulletLifeTime;
	public GameObject ParentObject;
	public float CooldownDelta = 0;
	public Vector2 RecoilForce = new Vector2(0,0);
	public float ScaleConst = 0f;
	
	public virtual void Shoot(){}
}
