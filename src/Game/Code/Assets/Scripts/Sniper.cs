/*
 * Sets sniper stats: the fastest speed, 50, with shootRate -1 and a 0.8 CooldownDelta.
 */
using UnityEngine;

public class Sniper: AbstractWeapon {
		public Sniper()
		{
				bulletLifeTime = 1.6f;
				damage = SniperDamage;
				speed = 50;
				shootRate = -1;
				CooldownDelta = 0.8f;
				weaponType = WeaponType.SniperWeaponType;
				WeaponId = SniperWeaponId;
				ScaleConst = 0.015f;
		}	
}
