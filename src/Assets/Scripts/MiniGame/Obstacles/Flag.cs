/*
 * Moves a physics-driven flag that has a capped fall speed, jumps across linked big portals and,
 * in online matches, is kept in step through a NetworkView. The owning copy simulates and writes
 * its state in OnSerializeNetworkView. Other copies read that state and move toward the received
 * position in Update. Entering a portal sets BigTeleportFlag, which UpdateTeleportFlagCounter
 * clears after 0.1 seconds; while it is set, remote copies snap to the target instead of gliding.
 */
using UnityEngine;

public class Flag : MonoBehaviour
{
    const float TeleportFlagCounterLimit = 0.1f;
    Vector3 PlayerScale = Vector3.zero;
    Vector3 m_startPosition = Vector3.zero;
    Vector3 m_endPosition = Vector3.zero;
    /// <summary>
    /// Update clamps any vertical velocity below this value, so a y velocity of -42 becomes -30 and
    /// x is kept.
    /// </summary>
    float MaxJumpDownVelodity = -30;
    /// <summary>
    /// Each received packet sets the start and end positions and the gap since the previous packet,
    /// and Update advances m_syncTime across that gap.
    /// </summary>
    float m_lastSynchronizationTime;
    float m_syncDelay;
    float m_syncTime;

    Vector2 StartPosition;
    [HideInInspector]
    public bool BigTeleportFlag = false;
    float TeleportFlagCounter;
    NetworkView networkView;
    [HideInInspector]
    public bool FlagIsTaken;
    void OnEnable()
    {
        StartPosition = transform.position;
        networkView = GetComponent<NetworkView>();
    }
    void Start()
    {
        // Copies owned by another player stop running Update and become kinematic, so only the
        // owner simulates the flag.
        if (MatchSettingsManager.OnlinePlaying && !GetComponent<NetworkView>().isMine)
        {
            enabled = false;
            GetComponent<Rigidbody2D>().isKinematic = true;
        }
    }
    void Update()
    {
        if (GetComponent<Rigidbody2D>().velocity.y < MaxJumpDownVelodity)
        {
            GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, MaxJumpDownVelodity);
        }
        UpdateTeleportFlagCounter();
        if (!MatchSettingsManager.OnlinePlaying)
        {
            return;
        }
        // With packets 0.1 s apart, 0.05 s after one arrives the flag sits halfway between start
        // and end, and Lerp holds it at the end once the gap has passed.
        if (!networkView.isMine)
        {
            if (GetComponent<Rigidbody2D>().isKinematic)
            {
                return;
            }
            m_syncTime += Time.deltaTime;
            transform.position = 
                BigTeleportFlag? m_endPosition : Vector3.Lerp(m_startPosition, m_endPosition, m_syncTime / m_syncDelay);
        }
    }
    void UpdateTeleportFlagCounter()
    {
        if (BigTeleportFlag)
        {
            TeleportFlagCounter += Time.deltaTime;
            if (TeleportFlagCounter >= TeleportFlagCounterLimit)
            {
                TeleportFlagCounter = 0;
                BigTeleportFlag = false;
            }
        }
    }
    public void ResetPosition()
    {
        transform.position = StartPosition;
    }
    void OnTriggerEnter2D(Collider2D coll2D)
    {
        if (coll2D.gameObject.tag == "bigportal")
        {
            BigTeleportFlag = true;
            TeleportFlagCounter = 0;
            GetBigPortalToTeleport(coll2D.gameObject);
        }
    }
    /// <summary>
    /// Places the flag just outside the paired portal under the same parent. Portals 1 and 2 use
    /// sibling indices 1 and 0 on y, and portals 3 and 4 use 3 and 2 on x; the other coordinate is
    /// kept. For BigPortal_1, a sibling center y of -4 and extents.y of 0.5 give -4 + 1.7 × 0.5 =
    /// -3.15. Any other name leaves the target at zero and moves the flag to the origin.
    /// </summary>
    void GetBigPortalToTeleport(GameObject currentPortal)
    {
        Vector2 teleportPosition = Vector2.zero;
        float offsetTeleportPortal = 1.7f;
        switch (currentPortal.name)
        {
            case "BigPortal_1":
                float positionY = currentPortal.transform.parent.GetChild(1).gameObject.GetComponent<Collider2D>().bounds.center.y +
                    offsetTeleportPortal * currentPortal.GetComponent<Collider2D>().bounds.extents.y;
                teleportPosition = new Vector2(transform.position.x, positionY);
                break;
            case "BigPortal_2":
                positionY = currentPortal.transform.parent.GetChild(0).gameObject.GetComponent<Collider2D>().bounds.center.y -
                    offsetTeleportPortal * currentPortal.GetComponent<Collider2D>().bounds.extents.y;
                teleportPosition = new Vector2(transform.position.x, positionY);
                break;
            case "BigPortal_3":
                float positionX = currentPortal.transform.parent.GetChild(3).gameObject.GetComponent<Collider2D>().bounds.center.x
                   - offsetTeleportPortal *
                   currentPortal.GetComponent<Collider2D>().bounds.extents.x;
                teleportPosition = new Vector2(positionX, transform.position.y);
                break;
            case "BigPortal_4":
                positionX = currentPortal.transform.parent.GetChild(2).gameObject.GetComponent<Collider2D>().bounds.center.x +
                    offsetTeleportPortal * currentPortal.GetComponent<Collider2D>().bounds.extents.x;
                teleportPosition = new Vector2(positionX, transform.position.y);
                break;
        }
        transform.position = teleportPosition;
    }

    void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
    {
        if (!MatchSettingsManager.OnlinePlaying)
        {
            return;
        }
        // Both branches serialize the same six values in the same order, so each read lines up
        // with its write.
        Vector3 syncPosition = Vector3.zero;
        bool frozenState = GetComponent<Rigidbody2D>().isKinematic;
        bool boxColliderState = GetComponent<BoxCollider2D>().enabled;
        bool takeFlag = false;
        if (stream.isWriting)
        {
            syncPosition = transform.position;
            PlayerScale = transform.localScale;
            BigTeleportFlag = GetComponent<Flag>().BigTeleportFlag;
            takeFlag = FlagIsTaken;
            stream.Serialize(ref syncPosition);
            stream.Serialize(ref PlayerScale);
            stream.Serialize(ref BigTeleportFlag);
            stream.Serialize(ref frozenState);
            stream.Serialize(ref boxColliderState);
            stream.Serialize(ref takeFlag);
        }
        else
        {
            stream.Serialize(ref syncPosition);
            stream.Serialize(ref PlayerScale);
            stream.Serialize(ref BigTeleportFlag);
            stream.Serialize(ref frozenState);
            stream.Serialize(ref boxColliderState);
            stream.Serialize(ref takeFlag);
            // The time since the last packet sets how long Update spends gliding to the new
            // position.
            m_syncTime = 0f;
            m_syncDelay = Time.time - m_lastSynchronizationTime;
            m_lastSynchronizationTime = Time.time;

            m_startPosition = transform.position;
            // A NaN position keeps the previous target.
            if (!float.IsNaN(syncPosition.x))
            {
                m_endPosition = syncPosition;
            }
            // The received scale and kinematic state are not applied. Scale is reset to one, and
            // only the collider and taken state are copied.
            transform.localScale = new Vector3(1, 1, 1);
            GetComponent<BoxCollider2D>().enabled = boxColliderState;
            FlagIsTaken = takeFlag;
        }
    }
}
