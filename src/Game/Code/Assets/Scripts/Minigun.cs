/*
 * Sets minigun stats: the lowest damage, 18, paired with the smallest shootRate, 0.05.
 */
using UnityEngine;

public class Minigun: AbstractWeapon {
		public Minigun()
		{
				bulletLifeTime = 2;
				damage = MinigunDamage;
				speed = 40;
				shootRate = 0.05f;
				weaponType = WeaponType.MinigunWeaponType;
				WeaponId = MinigunWeaponId;
				ScaleConst = 0.005f;
		}	
}
