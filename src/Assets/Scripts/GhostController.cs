/*
 * Controls the ghost that a player becomes after dying. The ghost rises a short way, is then flown
 * by that player's Rewired input and can pass through portal pairs. In campaign mode it fills a
 * revive ring, and when the ring is full the viking respawns at the ghost's position and the ghost
 * is destroyed. RunGhost must run first because it sets the viking, the revive time and the input
 * player that Update relies on. Online, the owning peer sends position, scale and sprite alpha,
 * and other peers interpolate toward each received position. The viking's vibration value is set
 * to Globals.DamageVibrationValue in RunGhost and eased toward zero every frame.
 */
using UnityEngine;

public class GhostController : MonoBehaviour
{
    /// <summary>
    /// This is the target point of the opening rise, two units above where RunGhost finds the
    /// ghost.
    /// </summary>
    private Vector2 StartPositionOfGhostAppearPos = Vector2.zero;
    private float firstAppearDeltaY = 2f;
    private float firstAppearTimeDeltaConst = 5f;


    GameManager gameManager;
    VikingsController viking;
    float ReviveTime;
    bool revive = false;
    public float MoveSpeed;

    Vector2 MovementVector = Vector2.zero;

    public Sprite GhostSprite;
    bool dead = false;
    /// <summary>
    /// Setting Dead to true hides the last child, which RunGhostReviveTimer also uses as the revive
    /// ring; setting it to false shows that child again.
    /// </summary>
    public bool Dead
    {
        get { return dead; }
        set {
            dead = value;
            transform.GetChild(transform.childCount - 1).gameObject.SetActive(!dead);
        }
    }

    bool initialized = false;
    bool FirstAppear;

    int playerId;
    Rewired.Player player;

    private float m_lastSynchronizationTime = 0.0f;
    private float m_syncDelay = 0.0f;
    private float m_syncTime = 0.0f;
    private Vector3 m_startPosition = Vector3.zero;
    private Vector3 m_endPosition = Vector3.zero;

    float lastDirectionX = 0;

    Animator animator;

    void Start()
    {
        animator = GetComponentInChildren<Animator>();
    }

    public void RunGhost(VikingsController viking) {

        // The array is indexed by player count minus one, so two players in the game read index 1.
        ReviveTime = MatchSettingsManager.ReviveTimeArray[GlobalPlayersManager.Instance.InGamePlayersCount - 1];
        this.viking = viking;
        this.gameManager = viking.gameManager;
        viking.vibrationValue = Globals.DamageVibrationValue;
        m_endPosition = m_startPosition = transform.position;
        m_lastSynchronizationTime = 0;
        m_syncDelay = 0;
        m_syncTime = 0;
        playerId = viking.PlayerIndex;
        StartPositionOfGhostAppearPos = new Vector2(transform.position.x, transform.position.y + firstAppearDeltaY);
        FirstAppear = true;

        // If Rewired is not ready, input and the revive ring are never set up, so Update neither
        // reads input nor advances revival.
        if (!Rewired.ReInput.isReady) return;
        InitializeInput();
        RunGhostReviveTimer();
    }

    BindCircleForShader reviveProgressBar;

    void RunGhostReviveTimer()
    {
        reviveProgressBar = transform.GetChild(transform.childCount - 1).gameObject.GetComponent<BindCircleForShader>();
        reviveProgressBar.IsCampaignProgress = MatchSettingsManager.IsCampaign;
        // The ring is shown only in campaign mode, and RevieveProgress also returns early outside
        // campaign mode.
        reviveProgressBar.gameObject.SetActive(reviveProgressBar.IsCampaignProgress);
    }
    void RevieveProgress()
    {
        if (reviveProgressBar != null)
        {
  
            if (!reviveProgressBar.IsCampaignProgress || gameManager.GameOver || gameManager.GameHasWon) return;
            // LoadingValue grows by deltaTime / ReviveTime and reaches 1 after ReviveTime seconds;
            // with ReviveTime 10 it gains 0.1 per second. It stops growing once the game is over
            // or won.
            reviveProgressBar.LoadingValue += Time.deltaTime / ReviveTime;
            if (reviveProgressBar.LoadingValue >= 1)
            {
                revive = true;
                VikingRespawn vikingRespawn = viking.gameObject.GetComponent<VikingRespawn>();
                vikingRespawn.OptimalRespawnPos = new Vector2(transform.position.x, transform.position.y);
                vikingRespawn.RespawnViking();
                Destroy(gameObject);
            }
        }
    }

    void InitializeInput()
    {
        if (!MatchSettingsManager.OnlinePlaying)
        {
            player = Rewired.ReInput.players.GetPlayer(playerId);
        }
        else
        {
            // When playing online, each peer drives its ghost with local player 0 and turns on
            // that player's "Keyboard" maps.
            player = Rewired.ReInput.players.GetPlayer(0);

            Rewired.ReInput.players.GetPlayer(0).controllers.maps.SetMapsEnabled(true, "Keyboard");

        }
        initialized = true;
    }

    void GhostFirstApear()
    {
        if (FirstAppear)
        {
            // Each frame the ghost covers deltaTime*5 of the remaining distance, so the rise slows
            // near the target. The rise ends when the ghost reaches that height or when GetInput
            // sees any movement input.
            transform.position = Vector2.Lerp(transform.position, StartPositionOfGhostAppearPos, Time.deltaTime * firstAppearTimeDeltaConst);
            if (transform.position.y >= StartPositionOfGhostAppearPos.y)
            {
                FirstAppear = false;
            }
        }
    }

    void GetInput()
    {
        if (!Rewired.ReInput.isReady) return;

        float deadZone = 0.3f;
        MovementVector.x = player.GetAxisRaw("Move Horizontal");
        MovementVector.y = player.GetAxisRaw("Move Vertical");

        if (MovementVector.x != 0 || MovementVector.y != 0)
        {
            if (MovementVector.x != 0)
            {
                // Only nonzero horizontal input updates lastDirectionX, so the ghost keeps its
                // last facing when input is zero or only vertical.
                lastDirectionX = MovementVector.x;
            }
            FirstAppear = false;
        }

        // Child 0 is mirrored on x: a positive last direction gives scale 1, and zero or negative
        // gives -1. The y and z scale are copied from the root.
        transform.GetChild(0).localScale = new Vector3(lastDirectionX > 0 ? 1 : -1, transform.localScale.y, transform.localScale.z);
        animator.SetFloat("fly", Mathf.Abs(MovementVector.x));
        FightInput();
    }

    void MoveCharacter()
    {
        // Without input, velocity eases toward zero at rate 5*deltaTime. Input is then added
        // scaled by timeScale, so it adds nothing while time is stopped.
        if (MovementVector.x == 0 && MovementVector.y == 0)
        {
            GetComponent<Rigidbody2D>().velocity = Vector2.Lerp(new Vector2(GetComponent<Rigidbody2D>().velocity.x, GetComponent<Rigidbody2D>().velocity.y),
                Vector2.zero, firstAppearTimeDeltaConst * Time.deltaTime);
        }
        GetComponent<Rigidbody2D>().velocity += new Vector2(MovementVector.x * Time.timeScale, MovementVector.y * Time.timeScale);
        // Each axis is clamped to ±MoveSpeed on its own, so diagonal speed can reach about 1.41
        // times MoveSpeed. Example: with MoveSpeed 4, an x velocity of 3.5 plus input 1 gives 4.5,
        // which is clamped to 4.
        if (Mathf.Abs(GetComponent<Rigidbody2D>().velocity.x) > MoveSpeed)
        {
            GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x > 0 ? MoveSpeed : -MoveSpeed, GetComponent<Rigidbody2D>().velocity.y);
        }
        if (Mathf.Abs(GetComponent<Rigidbody2D>().velocity.y) > MoveSpeed)
        {
            GetComponent<Rigidbody2D>().velocity = new Vector2(GetComponent<Rigidbody2D>().velocity.x, GetComponent<Rigidbody2D>().velocity.y > 0 ? MoveSpeed : -MoveSpeed);
        }
    }


    void Update()
    {
        if (initialized)
        {
            GetInput();
        }
        GhostFirstApear();
        MoveCharacter();
        RevieveProgress();
        SerializeGhostOverNetwork();

        if (viking != null && PlayerPrefs.GetInt(Globals.VIBRATION_IS_ON_KEY) == 1)
        {
            // The int cast truncates each lerped value, so a positive vibration drops by at least
            // one per frame while time advances.
            viking.vibrationValue = (int)Mathf.Lerp(viking.vibrationValue, 0, Time.deltaTime * Globals.FinalDeathVibrationTimerLerpConst);
        }
    }

    void FightInput() {
        if (!Rewired.ReInput.isReady) return;
        if (player.GetButtonDown("Fire")) {
            
            animator.SetTrigger("attack");
        }
    }

    void SerializeGhostOverNetwork()
    {
        if (!MatchSettingsManager.OnlinePlaying)
        {
            return;
        }
        // Only copies the ghost does not own are moved here. m_syncTime / m_syncDelay is the
        // elapsed share of the last packet interval, and Vector3.Lerp clamps it at 1, so the ghost
        // waits at the received position if the next packet is late.
        if (!GetComponent<NetworkView>().isMine)
        {
            m_syncTime += Time.deltaTime;

            Vector3 pos = Vector3.Lerp(m_startPosition, m_endPosition, m_syncTime / m_syncDelay);

            // Before a second packet arrives m_syncDelay is 0, so the ratio is infinite, or NaN
            // when deltaTime is also 0; the NaN case is skipped here.
            if (!float.IsNaN(pos.x))
            {
                transform.position = pos;
            }
        }
    }

    void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
    {
        if (!MatchSettingsManager.OnlinePlaying)
        {
            return;
        }
        Vector3 syncPosition = Vector3.zero;
        Vector3 syncScale = Vector3.zero;
        float syncColorShowKoof = 0;

        // Writer and reader serialize position, scale and alpha in the same order, and the stream
        // depends on that order matching.
        if (stream.isWriting)
        {
            syncPosition = transform.position;
            syncScale = transform.localScale;
            syncColorShowKoof = GetComponentInChildren<SpriteRenderer>().color.a;
            stream.Serialize(ref syncPosition);
            stream.Serialize(ref syncScale);
            stream.Serialize(ref syncColorShowKoof);
        }
        else
        {
            stream.Serialize(ref syncPosition);
            stream.Serialize(ref syncScale);
            stream.Serialize(ref syncColorShowKoof);

            m_syncTime = 0f;
            // The delay is the measured gap between packets. Packets at 1.0 s and 1.1 s give 0.1
            // s, so the ghost glides from its current position to the new one over 0.1 s.
            m_syncDelay = Time.time - m_lastSynchronizationTime;
            m_lastSynchronizationTime = Time.time;

            m_startPosition = transform.position;

            if (!float.IsNaN(syncPosition.x))
            {
                m_endPosition = syncPosition;
            }
            if (!float.IsNaN(syncScale.x))
            {
                transform.localScale = syncScale;
            }
            if (!float.IsNaN(syncColorShowKoof))
            {
                // Only alpha is replaced; the red, green and blue channels are kept.
                GetComponentInChildren<SpriteRenderer>().color = new Color(GetComponentInChildren<SpriteRenderer>().color.r,
                    GetComponentInChildren<SpriteRenderer>().color.g, GetComponentInChildren<SpriteRenderer>().color.b, syncColorShowKoof);
            }

        }
    }

    void OnTriggerStay2D(Collider2D coll2D)
    {
        // When online, only the owning peer teleports its ghost; other peers get the new position
        // through serialization.
        if (MatchSettingsManager.OnlinePlaying)
        {
            if (!GetComponent<NetworkView>().isMine)
            {
                return;
            }
        }
        GameObject other = coll2D.gameObject;
        if (other.tag == "bigportal")
        {
            // The ghost cannot teleport during its opening rise.
            if (FirstAppear) return;

            Vector2 DesTraveling = Vector2.zero;
            // The ghost keeps one coordinate and is placed 1.7 of the entered portal's half-sizes
            // past the center of a sibling collider. Portal 1 uses child 1 and goes up, portal 2
            // uses child 0 and goes down, portal 3 uses child 3 and goes left, and portal 4 uses
            // child 2 and goes right. Example: a center y of 10 and a half-height of 1 give y
            // 11.7.
            float DeltaPosPortal = 1.7f;
            switch (other.name)
            {
                case "BigPortal_1":
                    {
                        float DesPortalOnWall = other.transform.parent.GetChild(1).gameObject.GetComponent<Collider2D>().bounds.center.y + DeltaPosPortal * other.GetComponent<Collider2D>().bounds.extents.y;
                        DesTraveling = new Vector2(this.transform.position.x, DesPortalOnWall);
                        break;
                    }
                case "BigPortal_2":
                    {
                        float DesPortalOnWall = other.transform.parent.GetChild(0).gameObject.GetComponent<Collider2D>().bounds.center.y - DeltaPosPortal * other.GetComponent<Collider2D>().bounds.extents.y;
                        DesTraveling = new Vector2(this.transform.position.x, DesPortalOnWall);
                        break;
                    }
                case "BigPortal_3":
                    {
                        float DesPortalOnWall = other.transform.parent.GetChild(3).gameObject.GetComponent<Collider2D>().bounds.center.x - DeltaPosPortal * other.GetComponent<Collider2D>().bounds.extents.x;
                        DesTraveling = new Vector2(DesPortalOnWall, this.transform.position.y);
                        break;
                    }
                case "BigPortal_4":
                    {

                        float DesPortalOnWall = other.transform.parent.GetChild(2).gameObject.GetComponent<Collider2D>().bounds.center.x + DeltaPosPortal * other.GetComponent<Collider2D>().bounds.extents.x;
                        DesTraveling = new Vector2(DesPortalOnWall, this.transform.position.y);
                        break;
                    }
            }
            this.transform.position = DesTraveling;
        }
    }
}
