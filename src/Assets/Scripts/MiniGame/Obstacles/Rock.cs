/*
 * Destroys the rock and its ParentObject as soon as an object tagged Player collides with it.
 */
using UnityEngine;

public class Rock : MonoBehaviour
{
    [HideInInspector]
    public GameObject ParentObject;
    void Start()
    {

    }
    void Update()
    {

    }
    void OnCollisionEnter2D(Collision2D col2D)
    {
        if (col2D.gameObject.tag == "Player")
        {
            Destroy(ParentObject);
            Destroy(gameObject);
        }
    }
}
