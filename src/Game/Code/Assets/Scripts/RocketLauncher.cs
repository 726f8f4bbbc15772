/*
 * Sets rocket launcher stats: shootRate -1 with a 0.55 CooldownDelta, and ScaleConst left at 0.
 */
using UnityEngine;

public class RocketLauncher: AbstractWeapon {
		public RocketLauncher()
		{
				bulletLifeTime = 3f;
				damage = RocketDamage;
				speed = 20;
				shootRate = -1;
				CooldownDelta = 0.55f;
				weaponType = WeaponType.RocketLauncherWeaponType;
				WeaponId = RocketWeaponId;
		}	
}
