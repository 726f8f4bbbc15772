// Stand-in for the Puppet2D plugin (Puppet2D_GlobalControl): the rig's control, only its flip setting.
using UnityEngine;

public class Puppet2D_GlobalControl : MonoBehaviour
{
	public bool flip;
}
