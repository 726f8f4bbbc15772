/*
 * Spawns weapon or item bonuses at this object's position and respawns them after a delay once
 * they are taken. Offline, each bonus is parented to the spawner, and Update detects a pickup by
 * the drop in child count. Online, only the server spawns, through Network.Instantiate, and
 * respawns are triggered by the NextSpawn flag, set through SpawnNextItem or its RPC. Weapon
 * spawns are limited by a global weapon cap checked in CheckWeaponValidCount.
 */
using UnityEngine;

public class BonusSpawn : MonoBehaviour
{
    /// <summary>
    /// Only WeaponStaticBonus and ItemStaticBonus lead to a spawn in the methods below; the other
    /// values spawn nothing here.
    /// </summary>
    public enum BonusType
    {
        WeaponDynamicBonus = 0,
        WeaponStaticBonus,
        ItemDynamicBonus,
        ItemStaticBonus,
        WeaponDynamicOnceBonus,
    }
    public BonusType CurrentBonusType;
    public Item.ItemType StaticBonusType;
    public GameObject[] WeaponBonusObjects;
    public GameObject[] ItemBonusObjects;
    public float FirstSpawnTime;
    public float NextSpawnTime;
    float SpawnTimeCounter;
    bool FirstSpawn;
    int StartTransformChildCount;
    [HideInInspector]
    public bool NextSpawn;
    void Start()
    {
        // Both spawn methods are called, and each returns without spawning unless CurrentBonusType
        // matches its kind. The child count is recorded after spawning, so it includes an offline
        // bonus that was parented here.
        FirstSpawn = true;
        NextSpawn = false;
        SpawnItem();
        SpawnWeapon();
        StartTransformChildCount = transform.childCount;
    }
    void Awake()
    {
    }
    [RPC]
    void SpawnWeaponRPC(int index)
    {
        if (!Network.isServer)
        {
            return;
        }
        SpawnWeapon();
        StartTransformChildCount = transform.childCount;
    }
    [RPC]
    void SpawnItemRPC(int index)
    {
        if (!Network.isServer)
        {
            return;
        }
        SpawnItem();
        StartTransformChildCount = transform.childCount;
    }
    public void SpawnNextItem()
    {
        NextSpawn = true;
    }
    [RPC]
    void SpawnNextItemRPC(NetworkViewID viewId)
    {
        NextSpawn = true;
    }
    void Update()
    {
        if (MatchSettingsManager.OnlinePlaying && !Network.isServer)
        {
            return;
        }
        // Online respawns wait for NextSpawn rather than a child count, because network-spawned
        // bonuses are not parented to the spawner.
        if (MatchSettingsManager.OnlinePlaying)
        {
            if (NextSpawn)
            {
                SpawnTimeCounter += Time.deltaTime;
                if (SpawnTimeCounter >= NextSpawnTime)
                {
                    if (CurrentBonusType == BonusType.WeaponStaticBonus)
                    {
                        SpawnWeapon();
                        NextSpawn = false;
                    }
                    else if (CurrentBonusType == BonusType.ItemStaticBonus)
                    {
                        SpawnItem();
                        NextSpawn = false;
                    }
                }
            }
            return;
        }
        // A pickup removes the bonus child. For example, 2 children after Start (one marker plus
        // one bonus) gives StartTransformChildCount 2. After a pickup the count is 1, the timer
        // runs, and a spawn is tried once NextSpawnTime is reached.
        bool spawn = transform.childCount == (StartTransformChildCount - 1);
        if (spawn)
        {
            SpawnTimeCounter += Time.deltaTime;
            if (SpawnTimeCounter >= NextSpawnTime)
            {
                // If SpawnWeapon returns early at its cap check, SpawnTimeCounter is not reset, so
                // the attempt repeats every frame until a weapon is allowed.
                if (CurrentBonusType == BonusType.WeaponStaticBonus)
                {
                    SpawnWeapon();
                }
                else if (CurrentBonusType == BonusType.ItemStaticBonus)
                {
                    SpawnItem();
                }
            }
        }
    }
    /// <summary>
    /// Counts every Item in the scene with IsWeapon set and refuses a spawn at GlobalWeaponsCount -
    /// 1 or more. For example, with a cap of 4 and 3 weapons present, the spawn is refused. The
    /// first call on this spawner always allows it, and each call clears FirstSpawn.
    /// </summary>
    bool CheckWeaponValidCount()
    {
        bool validAdd = true;
        int weaponCounter = 0;
        Item[] bonusObjects = FindObjectsOfType<Item>();
        foreach (Item bonus in bonusObjects)
        {
            if (bonus.IsWeapon)
            {
                weaponCounter++;
            }
        }
        if (weaponCounter >= BattleOptionsManager.instance.GlobalWeaponsCount - 1)
        {
            validAdd = false;
        }
        if (FirstSpawn)
        {
            validAdd = true;
        }
        FirstSpawn = false;
        return validAdd;
    }
    void SpawnWeapon()
    {
        // With WeaponInGameType -2, or with the cap reached: campaign play always returns, and
        // other play re-checks the cap. Because the first check already cleared FirstSpawn, the
        // re-check applies the normal count.
        if ((BattleOptionsManager.instance.WeaponInGameType == -2 || !CheckWeaponValidCount()))
        {
            if (!MatchSettingsManager.IsCampaign)
            {
                if (!CheckWeaponValidCount())
                {
                    return;
                }
            }
            else
            {
                return;
            }
        }
        GameObject bonusObject = null;
        if (CurrentBonusType == BonusType.WeaponStaticBonus)
        {
            int indexOfBonusType = -100;
            // A WeaponInGameType other than -1 is used directly as the prefab index. Otherwise the
            // inspector's StaticBonusType is used, so its enum order must match
            // WeaponBonusObjects.
            if (BattleOptionsManager.instance.WeaponInGameType != -1)
            {
                indexOfBonusType = BattleOptionsManager.instance.WeaponInGameType;
            }
            else
            {
                indexOfBonusType = (int)StaticBonusType;
            }
            if (!MatchSettingsManager.OnlinePlaying)
            {
                // A negative index, such as -2, skips instantiation, but the timer below is still
                // reset.
                if (indexOfBonusType >= 0)
                {
                    bonusObject = Instantiate(WeaponBonusObjects[indexOfBonusType], transform.position, Quaternion.identity) as GameObject;
                    bonusObject.transform.rotation = WeaponBonusObjects[indexOfBonusType].transform.rotation;
                    bonusObject.GetComponent<Item>().bonusSpawnParent = this;
                    if (bonusObject.GetComponent<Animator>())
                    {
                        bonusObject.GetComponent<Animator>().enabled = true;
                    }
                }

            }
            else
            {
                if (Network.isServer && indexOfBonusType >= 0)
                {
                    bonusObject = Network.Instantiate(WeaponBonusObjects[indexOfBonusType], transform.position,
                        WeaponBonusObjects[indexOfBonusType].transform.rotation, 0) as GameObject;
                    bonusObject.GetComponent<Item>().bonusSpawnParent = this;
                }
            }
            SpawnTimeCounter = 0;
        }
        if (bonusObject && !MatchSettingsManager.OnlinePlaying)
        {
            // Offline parenting is what the child-count respawn check in Update depends on.
            bonusObject.transform.parent = transform;
        }
        else
        {

        }
    }
    void SpawnItem()
    {
        if (!BattleOptionsManager.instance.BonusItemsAvailable && !MatchSettingsManager.IsCampaign)
        {
            return;
        }
        GameObject bonusObject = null;
        if (CurrentBonusType == BonusType.ItemStaticBonus)
        {
            // ItemBonusObjects must be ordered as GetBonusItemIndex expects.
            int indexOfBonusType =
                GetBonusItemIndex(StaticBonusType);
            if (!MatchSettingsManager.OnlinePlaying)
            {
                bonusObject = Instantiate(ItemBonusObjects[indexOfBonusType], transform.position, Quaternion.identity) as GameObject;
                bonusObject.GetComponent<Item>().bonusSpawnParent = this;
            }
            else
            {
                if (Network.isServer)
                {
                    bonusObject = Network.Instantiate(ItemBonusObjects[indexOfBonusType],
                        transform.position,
                        transform.rotation, 0) as GameObject;
                    bonusObject.GetComponent<Item>().bonusSpawnParent = this;
                }
            }
        }
        if (bonusObject && !MatchSettingsManager.OnlinePlaying)
        {
            bonusObject.transform.parent = transform;
        }
        else
        {

        }
        // Unlike SpawnWeapon, the timer is reset here even when nothing was spawned.
        SpawnTimeCounter = 0;
    }
    /// <summary>
    /// Maps item types to ItemBonusObjects slots: Life 0, Freeze 1, Armor 2, Jetpack 3. Any other
    /// type falls back to slot 0.
    /// </summary>
    int GetBonusItemIndex(Item.ItemType bonusType)
    {
        int indexOfBonusType = 0;
        switch (bonusType)
        {
            case Item.ItemType.Armor:
                indexOfBonusType = 2;
                break;
            case Item.ItemType.Life:
                indexOfBonusType = 0;
                break;
            case Item.ItemType.Freeze:
                indexOfBonusType = 1;
                break;
            case Item.ItemType.Jetpack:
                indexOfBonusType = 3;
                break;
        }
        return indexOfBonusType;
    }
    [RPC]
    void SetParentToItemRPC(NetworkViewID networkViewId, NetworkViewID bonusItemNetworkViewId)
    {
        // Both objects are found by their network view IDs, so the bonus becomes a child of this
        // spawner on the machine that runs the RPC.
        GameObject bonusItemOnline = NetworkView.Find(bonusItemNetworkViewId).gameObject;
        GameObject selfItem = NetworkView.Find(networkViewId).gameObject;
        bonusItemOnline.transform.SetParent(selfItem.transform);
    }
    void SpawnWeaponWithIndex(int index)
    {

    }
    void SpawnItemWithIndex(int index)
    {

    }
}
