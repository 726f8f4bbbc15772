/*
 * Defines a pickup bonus and the behaviour it has once spawned. It caps fall speed, ignores
 * collisions with players and enemies, plays pickup and throw sounds on its last child, and jumps
 * between paired portals. DestroyItem removes it, either locally or through the network, and first
 * detaches the sound child so a playing clip is not cut off.
 */
using UnityEngine;

public class Item : MonoBehaviour
{
    public enum ItemType
    {
        Pistol = 0,
        Rifle,
        Sniper,
        MiniGun,
        Shotgun,
        RocketLauncher,
        ThrowGrenade,
        FlameThrower,
        Freeze,
        HighJump,
        Flying,
        Jetpack,
        Shield,
        Life,
        Armor,
        SuperPower,
    }
    /// <summary>
    /// Minimum time after a teleport before another portal contact counts toward TeleportCount.
    /// </summary>
    const float TeleportTimeDeltaConst = 0.3f;
    [HideInInspector]
    public bool ItemAlreadyGot;
    public ItemType itemType;
    int TeleportCount;
    public float ActionTime;
    public bool IsWeapon;
    public float MaxVelocityY;
    GameObject SoundChild;
    public AudioClip WeaponGotSound;
    public AudioClip WeaponThrowSound;
    public bool ThrownItem;
    public Vector2 SoundVolumeLimit;
    public bool MustDestroyOnline;
    /// <summary>
    /// Set by BonusSpawn when it creates this item.
    /// </summary>
    public BonusSpawn bonusSpawnParent;
    float TeleportTimeDeltaCounter;
    bool Teleporting;
    void Start()
    {
        // The sound source is expected to be the last child, and the item collider to be child 0.
        SoundChild = transform.GetChild(transform.childCount - 1).gameObject;
        IgnoreCollision();
    }
    void Awake()
    {
        Teleporting = false;
    }
    void IgnoreCollision()
    {
        GameObject[] Players = GameObject.FindGameObjectsWithTag("Player");
        if (Players.Length > 0)
        {
            foreach (GameObject Player in Players)
            {
                // Physics stops item/player contact, so pickups have to be handled through
                // triggers.
                Physics2D.IgnoreCollision(transform.GetChild(0).gameObject.GetComponent<BoxCollider2D>(),
                    Player.GetComponent<BoxCollider2D>(), true);
            }
        }
        Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("itemsLayer"), LayerMask.NameToLayer("enemyLayer"), true);
    }
    void CorrectSoundVolume(float newVolume)
    {
        // Maps a 0–1 volume into the SoundVolumeLimit range. For example, limits (0.2, 0.8) and an
        // input of 0.5 give 0.2 + 0.6 × 0.5 = 0.5.
        float volume = SoundVolumeLimit.x + (SoundVolumeLimit.y - SoundVolumeLimit.x) * newVolume;
        SoundChild.GetComponent<AudioSource>().volume = volume;
    }
    void Update()
    {
        if (GetComponent<Rigidbody2D>())
        {
            // MaxVelocityY acts as a terminal fall speed. With MaxVelocityY -5, a velocity.y of -8
            // is set to -5, keeping x. Kinematic bodies are left alone.
            if (GetComponent<Rigidbody2D>().velocity.y < MaxVelocityY && !GetComponent<Rigidbody2D>().isKinematic)
            {
                GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, MaxVelocityY);
            }
        }
        if (Teleporting)
        {
            TeleportTimeDeltaCounter += Time.deltaTime;
        }
    }
    public void PlayItemGotSound()
    {
        if (WeaponGotSound)
        {
            // The child is looked up again here, so these methods work even if Start has not run
            // yet.
            SoundChild = transform.GetChild(transform.childCount - 1).gameObject;
            if (SoundChild.GetComponent<AudioSource>())
            {
                SoundChild.GetComponent<AudioSource>().clip = WeaponGotSound;
                CorrectSoundVolume(GlobalGameSoundManager.GetSoundVolume());
                SoundChild.GetComponent<AudioSource>().Play();
            }
        }
        return;
    }
    public void PlayItemThrowSound()
    {
        if (WeaponThrowSound)
        {
            SoundChild = transform.GetChild(transform.childCount - 1).gameObject;
            SoundChild.GetComponent<AudioSource>().clip = WeaponThrowSound;
            CorrectSoundVolume(GlobalGameSoundManager.GetSoundVolume());
            SoundChild.GetComponent<AudioSource>().Play();
        }
        return;
    }
    void OnTriggerEnter2D(Collider2D col2D)
    {
        if (col2D.gameObject.tag == "bigportal")
        {
            GameObject currentPortal = col2D.gameObject;
            Vector2 teleportPosition = Vector2.zero;
            float offsetTeleportPortal = 2;
            // Contacts within 0.3 s of an earlier teleport do not count, so touching the exit
            // portal right after arrival does not add a second count.
            if (!Teleporting || TeleportTimeDeltaCounter >= TeleportTimeDeltaConst)
            {
                TeleportCount++;
            }
            // The second counted portal entry destroys the item. The switch below still runs in
            // that call.
            if (TeleportCount == 2)
            {
                DestroyItem();
            }
            // Each portal sends the item to a sibling under the same parent: children 0 and 1 pair
            // on y, and children 2 and 3 pair on x. The exit is pushed two extents of the entered
            // portal's collider past the target's center. For example, a target center y of 10 and
            // an extent of 0.5 give y = 11.
            switch (currentPortal.name)
            {
                case "BigPortal_1":
                    float positionY = currentPortal.transform.parent.GetChild(1).
                        gameObject.GetComponent<Collider2D>().bounds.center.y +
                        offsetTeleportPortal * currentPortal.GetComponent<Collider2D>().bounds.extents.y;
                    teleportPosition = new Vector2(transform.position.x, positionY);
                    transform.position = teleportPosition;
                    Teleporting = true;
                    break;
                case "BigPortal_2":
                    positionY = currentPortal.transform.parent.GetChild(0).gameObject.GetComponent<Collider2D>().bounds.center.y -
                        offsetTeleportPortal * currentPortal.GetComponent<Collider2D>().bounds.extents.y;
                    teleportPosition = new Vector2(transform.position.x, positionY);
                    transform.position = teleportPosition;
                    Teleporting = true;
                    break;
                case "BigPortal_3":
                    float positionX = currentPortal.transform.parent.GetChild(3).gameObject.GetComponent<Collider2D>().bounds.center.x -
                        offsetTeleportPortal * currentPortal.GetComponent<Collider2D>().bounds.extents.x;
                    teleportPosition = new Vector2(positionX, transform.position.y);
                    transform.position = teleportPosition;
                    Teleporting = true;
                    break;
                case "BigPortal_4":
                    positionX = currentPortal.transform.parent.GetChild(2).gameObject.GetComponent<Collider2D>().bounds.center.x +
                        offsetTeleportPortal * currentPortal.GetComponent<Collider2D>().bounds.extents.x;
                    teleportPosition = new Vector2(positionX, transform.position.y);
                    transform.position = teleportPosition;
                    Teleporting = true;
                    break;
            }
        }
    }
    public void DestroyItem()
    {
        if (!MatchSettingsManager.OnlinePlaying)
        {
            // Detaching keeps the sound child alive after the item is destroyed; it is destroyed
            // once its clip length has passed.
            SoundChild.transform.parent = null;
            if (SoundChild.GetComponent<AudioSource>())
            {
                if (SoundChild.GetComponent<AudioSource>().clip)
                {
                    Destroy(SoundChild, SoundChild.GetComponent<AudioSource>().clip.length);
                }
            }
            Destroy(gameObject);
        }
        else
        {
            // The serializer is disabled before Network.Destroy, and MustDestroyOnline marks the
            // item as being removed.
            GetComponent<BonusItemNetworkSerializer>().enabled = false;
            MustDestroyOnline = true;
            Network.Destroy(gameObject);
        }
    }
    [RPC]
    void DestroyItemRPC(int index)
    {
        MustDestroyOnline = true;
        // Destruction is delayed by 0.5 s, while the sound child is detached at once so it
        // outlives the item.
        Invoke("DestroyItemInTime", 0.5f);
        SoundChild.transform.parent = null;
    }
    void DestroyItemInTime()
    {
        if (SoundChild)
        {
            SoundChild.transform.parent = null;
            if (SoundChild.GetComponent<AudioSource>().clip)
            {
                Destroy(SoundChild, SoundChild.GetComponent<AudioSource>().clip.length);
            }
        }
        Destroy(gameObject);
    }
    void OnDestroy()
    {
        MustDestroyOnline = true;
        // Clears the RPCs buffered for this item's network view, so they are not replayed for an
        // object that no longer exists.
        Network.RemoveRPCs(GetComponent<NetworkView>().viewID);
    }
}
