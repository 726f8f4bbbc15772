/*
 * Keeps a flag object's position, scale and teleport state in step across peers during online
 * matches through a NetworkView. The owning peer writes its position, local scale and the Flag
 * component's BigTeleportFlag on each serialization pass. Other peers read the three values, snap
 * their transform to the received position and apply the scale unless it is NaN.
 */
using UnityEngine;

public class FlagNetworkSerializer : MonoBehaviour {
	private float m_lastSynchronizationTime;
	private float m_syncDelay;
	private float m_syncTime;
	private bool Teleporting;
	private NetworkView networkView;
	private Vector3 PlayerScale = Vector3.zero;
	private Vector3 m_startPosition = Vector3.zero;
	private Vector3 m_endPosition = Vector3.zero;

	private void Start()
	{
		m_lastSynchronizationTime = 0f;
		m_syncDelay = 0f;
		m_syncTime = 0f;
		m_startPosition = m_endPosition = transform.position;
	}

	private void Awake()
	{
		networkView = GetComponent<NetworkView>();
		m_lastSynchronizationTime = 0f;
	}
	
	private void Update()
	{
		if (MatchSettingsManager.OnlinePlaying == false) return;
		if(!networkView.isMine)
		{	
			m_syncTime += Time.deltaTime;
		}
	}

	private void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
	{
		
		if (MatchSettingsManager.OnlinePlaying == false) return;
		
		Vector3 syncPosition = Vector3.zero;
		
		if (stream.isWriting)
		{
			//serialize
			syncPosition = transform.position;
			PlayerScale = transform.localScale;
			Teleporting = GetComponent<Flag>().BigTeleportFlag;
		
			// Writes and reads must stay in this same order, because the BitStream is read back by
			// position.
			stream.Serialize(ref syncPosition);
			stream.Serialize(ref PlayerScale);
			stream.Serialize(ref Teleporting);
			
		}
		else
		{
			//deserialize
			stream.Serialize(ref syncPosition);
			stream.Serialize(ref PlayerScale);
			stream.Serialize(ref Teleporting);
			
			m_syncTime = 0f;
			// This is the time between the last two received packets; for example, arrivals at
			// 3.0s and 3.1s give 0.1.
			m_syncDelay = Time.time - m_lastSynchronizationTime;
			m_lastSynchronizationTime = Time.time;
			
			transform.position = syncPosition;

			if (!float.IsNaN(syncPosition.x))
			{
				m_endPosition = syncPosition;
			}
			
			if (!float.IsNaN(PlayerScale.x))
			{
				transform.localScale = PlayerScale;
			}
		}
	}

}
