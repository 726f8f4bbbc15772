/*
 * Turns on automatic sending for the first nine NetworkAnimator parameters when the local player
 * starts and before a client starts, and writes no custom serialization data.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PlayerOnStartNEtwork : NetworkBehaviour {

	#region Class Attributes

	private int AnimatorParametersCount = 9;

	#endregion
  
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public override void OnStartLocalPlayer()
	{
		SetAnimatorParametersAutoSend();
	}

	public override void PreStartClient()
	{
		SetAnimatorParametersAutoSend();
	}

	private void SetAnimatorParametersAutoSend()
	{
		// Covers indices 0 through 8.
		for(int i = 0; i < AnimatorParametersCount; i++)
		{
			GetComponent<NetworkAnimator>().SetParameterAutoSend(i, true);		
		}
	}

	private void UNetVersion() {}


	public override bool OnSerialize (NetworkWriter writer, bool forceAll)
	{
		// Returning false reports no state to send.
		return false;
	}

	public override void OnDeserialize (NetworkReader reader, bool initialState)
	{
	}
}
