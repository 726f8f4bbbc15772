/*
 * Teleports the player vertically when it enters a portal that is not marked as an exit, to the
 * height of the linked portal.
 */
using UnityEngine;

public class BigPortal : MonoBehaviour
{
    public bool OutPortal = false;
    public GameObject SecondBigPortal;

    void Start()
    {

    }

    void Update()
    {

    }

    void OnTriggerEnter2D(Collider2D col2D)
    {
        if (col2D.gameObject.tag == "Player" && !OutPortal)
        {
            GameObject player = col2D.gameObject;
            // Only y changes, to the linked portal's y; x and z stay, and velocity is zeroed so
            // fall speed does not carry over.
            player.transform.position = new Vector3(player.transform.position.x,
                SecondBigPortal.transform.position.y,
                player.transform.position.z);
            player.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        }
    }
}
