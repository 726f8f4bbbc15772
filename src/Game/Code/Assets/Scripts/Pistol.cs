/*
 * Sets pistol stats, with shootRate -1 rather than a positive interval, and no cooldown.
 */
using UnityEngine;

public class Pistol: AbstractWeapon {
		public Pistol()
		{
				bulletLifeTime = 3;
				damage = PistolDamage;
				speed = 40;
				shootRate = -1;
				ScaleConst = 0.02f;
				weaponType = WeaponType.PistolWeaponType;
				WeaponId = PistolWeaponId;
		}	
}
