/*
 * Moves a team-selection box between a centre slot and two side frames in response to horizontal
 * input, and records the chosen team on the global player (offline) or on
 * OnlineGlobalPlayersManager (online). Each step sets the side frame's child objects visible or
 * hidden and plays a sound through the parent ChooseTeam. Online, a buffered RPC copies the child
 * visibility to other players, and network serialization keeps the box position in step.
 */
using UnityEngine;
using System.Collections.Generic;

public class BoxChoose : MonoBehaviour 
{
	[HideInInspector]
	public bool TeamChoosed;
	
	/// <summary>
	/// Starts false and becomes true only when an input of exactly 0 arrives, so each stick push
	/// moves the box one step and needs a neutral reading first.
	/// </summary>
	private bool CanChoose;
	
	/// <summary>
	/// Inputs within ±0.7 neither move the box nor re-arm CanChoose.
	/// </summary>
	private float DeadZone =0.7f;
	
	private float EndPositionX = 445f;
	
	private int TeamChooseFlag;
	
	private Vector2 StartPosition;
	
	private List<Vector2> PositionsArray;
	
	[HideInInspector]
	public GlobalPlayer globalPlayer;
	
	[HideInInspector]
	public int OnlinePlayerId;
	
	void OnEnable()
	{
		TeamChooseFlag = 0;		
		PositionsArray = new List<Vector2>();
	}
	
	void Update () 
	{
		
	}

	
	public void ChooseBox(float Horizontal)
	{
		if(Horizontal > DeadZone && CanChoose)
		{		
			CanChoose = false;
			
			if(transform.localPosition.x != EndPositionX)
			{
				// Stepping right goes from the centre to TDMMainFrames[1]'s x, and from any other
				// position back to 0. For example, a box at TDMMainFrames[0]'s x moves to 0.
				float PositioX = transform.localPosition.x == 0 ? GetComponentInParent<ChooseTeam>().TDMMainFrames[1].localPosition.x : 0;				
				transform.localPosition = new Vector2(PositioX,transform.localPosition.y);
				if (MatchSettingsManager.OnlinePlaying)
				{
					OnlineGlobalPlayersManager.instance.CurrentTeamIndex = Globals.BravoTeamIndex;
				}
				else
				{
					globalPlayer.TeamIndex = Globals.BravoTeamIndex;
				}
				// A positive x hides child 1 and shows child 2, and the centre shows both.
				if(transform.localPosition.x>0)
				{
					transform.GetChild(1).gameObject.SetActive(false);
					transform.GetChild(2).gameObject.SetActive(true);
					PlayChooseSound();
				}
				
				if(transform.localPosition.x == 0)
				{
					transform.GetChild(1).gameObject.SetActive(true);
					transform.GetChild(2).gameObject.SetActive(true);
					PlayChooseSound();
				}
				if (MatchSettingsManager.OnlinePlaying)
				{
					// AllBuffered means players who join later also receive the latest choice.
					GetComponent<NetworkView>().RPC("ChooseSideRPC", RPCMode.AllBuffered, transform.localPosition, Network.player);
				}
			}
		}
		else if (Horizontal < -DeadZone && CanChoose)
		{
			CanChoose = false;
			if(transform.localPosition.x != -EndPositionX)
			{
				// Stepping left goes from TDMMainFrames[1]'s x back to 0, and from anywhere else
				// to TDMMainFrames[0]'s x.
				float PositioX = transform.localPosition.x == GetComponentInParent<ChooseTeam>().TDMMainFrames[1].localPosition.x ? 0 : GetComponentInParent<ChooseTeam>().TDMMainFrames[0].localPosition.x;
				transform.localPosition = new Vector2(PositioX,transform.localPosition.y);
				if (MatchSettingsManager.OnlinePlaying)
				{
					OnlineGlobalPlayersManager.instance.CurrentTeamIndex = Globals.AlphaTeamIndex;
				}
				else
				{
					globalPlayer.TeamIndex = Globals.AlphaTeamIndex;
				}
				if(transform.localPosition.x<0)
				{
					transform.GetChild(1).gameObject.SetActive(true);
					transform.GetChild(2).gameObject.SetActive(false);
					PlayChooseSound();
				}
				
				if(transform.localPosition.x == 0)
				{
					transform.GetChild(1).gameObject.SetActive(true);
					transform.GetChild(2).gameObject.SetActive(true);
					PlayChooseSound();
				}
				
				if (MatchSettingsManager.OnlinePlaying)
				{
					GetComponent<NetworkView>().RPC("ChooseSideRPC", RPCMode.AllBuffered, transform.localPosition, Network.player);
				}
			}
		}

		if(Horizontal == 0)
		{
			CanChoose = true;
		}
		
		// A team counts as chosen only while the box is off the centre (x not 0).
		if(transform.localPosition.x == 0)
		{
			TeamChoosed = false;			
		}
		else
		{
			TeamChoosed = true;
		}
		
	}
	
	[RPC]
	private void ChooseSideRPC(Vector3 localPosition, NetworkPlayer player)
	{
		// The sender already set its own children in ChooseBox.
		if (player == Network.player)
		{
			return;
		}
		if(localPosition.x>0)
		{
			transform.GetChild(1).gameObject.SetActive(false);
			transform.GetChild(2).gameObject.SetActive(true);
			PlayChooseSound();
		}
				
		else if (localPosition.x < 0)
		{
			transform.GetChild(1).gameObject.SetActive(true);
			transform.GetChild(2).gameObject.SetActive(false);
			PlayChooseSound();
		}
		else
		{
			transform.GetChild(1).gameObject.SetActive(true);
			transform.GetChild(2).gameObject.SetActive(true);
			PlayChooseSound();
		}
	}
	private void PlayChooseSound()
	{
		gameObject.GetComponentInParent<ChooseTeam>().PlayChooseSound();
	}
	
	void OnSerializeNetworkView (BitStream stream, NetworkMessageInfo info)
	{
		if (!MatchSettingsManager.OnlinePlaying)
		{
			return;
		}
		Vector3 syncData = Vector3.zero;
		// The writing side sends its position and the reading side overwrites its own, so position
		// follows the network stream while child visibility comes from the RPC.
		if(stream.isWriting)
		{
			syncData = transform.localPosition;
			stream.Serialize(ref syncData);
		}
		else
		{
			stream.Serialize(ref syncData);
			transform.localPosition = syncData;
		}
	}
}
