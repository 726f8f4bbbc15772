/*
 * Sets rifle stats; its 0.15 shootRate is the only positive rate above 0.05.
 */
using UnityEngine;

public class Rifle: AbstractWeapon {
		public Rifle()
		{
				bulletLifeTime = 3;
				damage = RifleDamage;
				speed = 30;
				shootRate = 0.15f;
				ScaleConst = 0.015f;
				weaponType = WeaponType.RifleWeaponType;
				WeaponId = RifleWeaponId;
		}	
}
