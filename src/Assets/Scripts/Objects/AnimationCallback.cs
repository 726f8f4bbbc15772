/*
 * Receives animation events on a child object and forwards each one to the VikingsController on
 * its parent, so the parent must carry that component; StartSword does nothing.
 */
using UnityEngine;

public class AnimationCallback : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	private void ShowWeaponAfterSuper()
	{
		transform.parent.GetComponent<VikingsController>().EndSuperPower();
	}
	
	
	public void ThrowGrenade()
	{
		transform.parent.gameObject.GetComponent<VikingsController>().ShootGrenade();
	}
	
	public void StopGrenade()
	{
		transform.parent.gameObject.GetComponent<VikingsController>().StopGrenade();
	}

	private void PlaySwordWhoosh()
	{
		transform.parent.GetComponent<VikingsController>().PlayMaleeSound();
	}

	private void StartSword()
	{
	}
	
	private void EndSword()
	{
		transform.parent.gameObject.GetComponent<VikingsController>().EndSword();
	}
}
