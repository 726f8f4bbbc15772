/*
 * Sets flame thrower stats, with the shortest bullet lifetime here and ScaleConst left at 0.
 */
using UnityEngine;

public class FlameThrower: AbstractWeapon {
		public FlameThrower()
		{
				bulletLifeTime = 0.1f;
				damage = FlameThrowerDamage;
				speed = 30;
				shootRate = 0.05f;
				weaponType = WeaponType.FlameThrowerWeaponType;
				WeaponId = FlameThrowerWeaponId;
		}	
}
