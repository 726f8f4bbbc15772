// Stand-in for the Puppet2D plugin (Puppet2D_GlobalControl): the rig's control, only its flip setting, which mirrors the
// rig: turned half round about y while flip is set (Weapon.ThrowWeapon reads that turn as the rig's facing).
using UnityEngine;

public class Puppet2D_GlobalControl : MonoBehaviour
{
	public bool flip;

	void LateUpdate()
	{
		transform.localRotation = Quaternion.Euler(0f, flip ? 180f : 0f, 0f);
	}
}
