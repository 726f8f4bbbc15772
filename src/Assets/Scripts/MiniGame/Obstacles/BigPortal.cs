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
            GameObject respectiveWeapon = col2D.gameObject;
            respectiveWeapon.transform.position = new Vector3(respectiveWeapon.transform.position.x,
                SecondBigPortal.transform.position.y,
                respectiveWeapon.transform.position.z);
            respectiveWeapon.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        }
    }
}
