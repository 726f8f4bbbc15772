/*
 * Sets grenade stats: the slowest speed, 10, and the highest damage, 201, with CooldownDelta left
 * at 0.
 */
using UnityEngine;

public class ThrowGrenade: AbstractWeapon {
		public ThrowGrenade()
		{
				bulletLifeTime = 3;
				damage = GrenadeDamage;
				speed = 10;
				shootRate = -1;
				weaponType = WeaponType.GreandeWeaponType;
				WeaponId = GrenadeWeaponId;
		}	
}
