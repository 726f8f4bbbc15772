/*
 * Runs one shooter piece of the boss. ShootChild spawns the ShootBullet prefab at the piece and
 * pushes it directly away from the piece's grandparent, which is the boss object. Die turns the
 * piece itself into a falling body pushed the same way, and DisableChildAfterShoot hides or shows
 * it. The piece also plays a random hit clip when an object tagged bullet enters its trigger.
 * ShootForce is the push for both the spawned object and the dying piece.
 */
using UnityEngine;

public class ChildShooter : MonoBehaviour {
    #region Variables
    //----public
    public bool CanShoot;
    public Vector2 ShootAngle;
    public GameObject ShootBullet;
    //----private
    private float ShootForce = 1000;
    private SunBoss parentBoss;
    public Transform ChildShooterParent;

    private AudioSource audioSource;
    public AudioClip[] hitSounds;

    /// <summary>
    /// Filled in by SunBoss.Init for every ChildShooter under the boss.
    /// </summary>
    [HideInInspector] public GameManager gameManager;
    #endregion
    #region UnityEvents
    // Use this for initialization
    void Start () {
        audioSource = GetComponent<AudioSource>();
        if (audioSource)
        {
            audioSource.volume = GlobalGameSoundManager.GetSoundVolume();
        }
    }
    #endregion
    #region PublicMethods
    public void ShootChild()
    {
        // CanShoot is checked here as well as in ChildShooterParent.Shootchild, so a direct call
        // on a piece that cannot shoot does nothing.
        if (!CanShoot)
        {
            return;
        }
        //ChildIntance initialize
        GameObject ChildInstance = Instantiate(ShootBullet, transform.position, Quaternion.identity) as GameObject;

        //Ignore collisions
        if (ChildShooterParent)
        {
            // Every child of ChildShooterParent stops colliding with the new object, so sibling
            // pieces do not block it as it leaves; each child needs a Collider2D.
            foreach (Transform t in ChildShooterParent)
            {
                Physics2D.IgnoreCollision(t.GetComponent<Collider2D>(), ChildInstance.GetComponent<Collider2D>(), true);
            }
        }

        //Find parent boss
        GameObject ParentBossObject = transform.parent.parent.gameObject;
        parentBoss = ParentBossObject.GetComponent<SunBoss>();
        
        // This vector points from the piece toward the boss, and the force below negates it to
        // push outward. Example: a piece at (2,0) and a boss at (0,0) give (-2,0), distance 2,
        // unit (-1,0) and force (1000,0).
        Vector2 ShootDirection = (Vector2)ParentBossObject.transform.position - new Vector2(transform.position.x, transform.position.y);

        float distance = ShootDirection.magnitude;
        Vector2 directionNormalized = ShootDirection / distance;
        //Add Force
        ChildInstance.GetComponent<Rigidbody2D>().AddForce(new Vector2(-directionNormalized.x * ShootForce, -directionNormalized.y * ShootForce), ForceMode2D.Force);
    }

    public void DisableChildAfterShoot(bool disableFlag)
    {
        // True hides the sprite, colliders and trail, and false shows them again; any component
        // that is not found is skipped.
        if (GetComponent<SpriteRenderer>())
        {
            GetComponent<SpriteRenderer>().enabled = !disableFlag;
        }
        if (GetComponent<Collider2D>())
        {
            GetComponent<Collider2D>().enabled = !disableFlag;
        }
        if (GetComponent<Collider>())
        {
            GetComponentInChildren<Collider>().enabled = !disableFlag;
        }
        if (GetComponent<TrailRenderer>())
        {
            GetComponent<TrailRenderer>().enabled = !disableFlag;
        }
    }
    // Update is called once per frame
    void Update () {
		
	}

    public void Die()
    {
        if (GetComponent<Rigidbody2D>())
        {
            // A dynamic body with gravity 1 lets the piece fall after the outward push below.
            GetComponent<Rigidbody2D>().isKinematic = false;
            GetComponent<Rigidbody2D>().gravityScale = 1;
        }
        //Find parent boss
        GameObject ParentBossObject = transform.parent.parent.gameObject;

        Vector2 moveDirection = (Vector2)ParentBossObject.transform.position - new Vector2(transform.position.x, transform.position.y);

        float distance = moveDirection.magnitude;
        Vector2 directionNoralized = moveDirection / distance;
        //Add Force
        if (GetComponent<Rigidbody2D>())
        {
            GetComponent<Rigidbody2D>().AddForce(new Vector2(-directionNoralized.x * ShootForce, -directionNoralized.y * ShootForce), ForceMode2D.Force);
        }

        // Clearing the tag means any check against its former tag no longer matches the dead
        // piece.
        gameObject.tag = "Untagged";

        if (GetComponent<SpriteRenderer>())
        {
            GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
        }

    }

    void OnTriggerEnter2D(Collider2D coll2D)
    {
        if (coll2D.gameObject.tag == "bullet")
        {
            if (audioSource)
            {
                // Random.Range with ints leaves out the upper bound, so the index runs from 0 to
                // Length-1; hitSounds needs at least one clip.
                audioSource.clip = hitSounds[Random.Range(0, hitSounds.Length)];
                audioSource.Play();
            }
        }
    }
    #endregion
}
