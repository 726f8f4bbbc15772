/*
 * Sets shotgun stats: shootRate -1 and the longest CooldownDelta here, 1, paired with 125 damage.
 */
using UnityEngine;

public class Shotgun: AbstractWeapon {
		public Shotgun()
		{
				bulletLifeTime = 1.3f;
				damage = ShotgunDamage;
				speed = 35;
				shootRate = -1;
				CooldownDelta = 1f;
				ScaleConst = 0.008f;
				weaponType = WeaponType.ShotgunWeaponType;
				WeaponId = ShotgunWeaponId;
		}	
}
