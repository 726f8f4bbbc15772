/*
 * Melee hit collider that is switched on and off through Malee and MaleeEnd. On contact in online
 * play, it damages players of another team with a buffered stamina RPC. It also damages boss
 * enemies directly, in any mode.
 */
using UnityEngine;

public class MaleeWeapon : MonoBehaviour
{

    Animator anim;
    public float damage;
    public VikingsController character;
    public GameObject CharacterObj;
    // Use this for initialization
    void Start()
    {
        character = CharacterObj.GetComponent<VikingsController>();
        anim = GetComponentInParent<Animator>();
        // Keeps the weapon from hitting its own owner's bullet hit collider.
        Physics2D.IgnoreCollision(GetComponent<Collider2D>(), GetComponentInParent<VikingsController>().BulletHitCollider.GetComponent<Collider2D>(), true);

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Malee(bool AttackFlag)
    {
        GetComponent<Collider2D>().enabled = AttackFlag;

    }

    public void MaleeEnd()
    {
        GetComponent<Collider2D>().enabled = false;
    }

    public void Attack()
    {
        anim.SetTrigger("attack");
    }

    void OnTriggerEnter2D(Collider2D coll2D)
    {
        if (coll2D.gameObject.tag == "Player" && MatchSettingsManager.OnlinePlaying)
        {
            float StaminaDecreaseAmountOnHit = 12.5f;
            VikingsController hittedViking = coll2D.gameObject.GetComponent<VikingsController>();
            VikingsController attackedViking = GetComponentInParent<VikingsController>();

            // Damage applies only to a player of another team who is not flagged MaleeIsInWall. It
            // is sent to all peers with a fixed stamina loss of 12.5.
            if (hittedViking.TeamIndex != attackedViking.TeamIndex && !hittedViking.MaleeIsInWall)
            {

                hittedViking.GetComponent<NetworkView>().RPC("MaleeDamageRPC", RPCMode.AllBuffered, attackedViking.GetComponent<NetworkView>().viewID, StaminaDecreaseAmountOnHit);
            }
        }


        // Regular enemies are ignored; only enemies with Boss set take melee damage.
        if (coll2D.gameObject.GetComponent<Enemy>() != null)
        {
            Enemy enemy = coll2D.gameObject.GetComponent<Enemy>();
            if (enemy.Boss)
            {
                enemy.MeleeDamage(this);
            }


        }
    }
}
