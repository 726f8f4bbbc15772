using UnityEngine;

// On the bonus items of an online match: the server sends the item's place and the view id of the bonus spawn
// that made it (viewId), so that the viking who picks the item up can tell that spawn to make the next one.
public class BonusItemNetworkSerializer : MonoBehaviour
{
    [HideInInspector]
    public NetworkViewID viewId;

    private void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
    {
        if (MatchSettingsManager.OnlinePlaying == false) return;

        Vector3 syncPosition = Vector3.zero;

        if (stream.isWriting)
        {
            Item item = GetComponent<Item>();
            if (item.bonusSpawnParent)
            {
                viewId = item.bonusSpawnParent.GetComponent<NetworkView>().viewID;
            }
            syncPosition = transform.position;

            stream.Serialize(ref viewId);
            stream.Serialize(ref syncPosition);
        }
        else
        {
            stream.Serialize(ref viewId);
            stream.Serialize(ref syncPosition);

            if (!float.IsNaN(syncPosition.x))
            {
                transform.position = syncPosition;
            }
        }
    }
}
