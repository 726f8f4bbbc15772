/*
 * Teleports players, bullets and grenades that enter its trigger, and spins the light sprite on
 * its first child each frame. On entry it records in CurrentPortalInDirection which side the
 * object came from. It then passes itself to the object's VikingsController.Teleport, or to
 * Bullet.Teleport for bullets and grenades.
 */
using UnityEngine;

public class Portal : MonoBehaviour
{
    public GameObject SecondPortal;
    [HideInInspector]
    public PortalInDirection CurrentPortalInDirection;

    GameObject ChildLight;
    public float LightRotateSpeed;
    public enum PortalInDirection
    {
        LeftIn = 0,
        RightIn,
        UpperIn,
        BottomIn,
    }
    SpriteRenderer sprRenderer;
    bool rendererFadeIn;
    bool rendererFadeOut;
    float FadeCounter;
    void OnEnable()
    {
        // Child 0 must hold the light sprite, whose SpriteRenderer is cached here.
        ChildLight = transform.GetChild(0).gameObject;
        sprRenderer = ChildLight.GetComponent<SpriteRenderer>();
        rendererFadeIn = false;
        rendererFadeOut = true;
    }

    void Update()
    {
        if (ChildLight)
        {
            // The angle is negated around z, so a positive LightRotateSpeed turns the light
            // clockwise by that many degrees per second.
            ChildLight.transform.Rotate(Vector3.forward, -LightRotateSpeed * Time.deltaTime);
        }
    }
    void OnTriggerEnter2D(Collider2D clsn2D)
    {

        if (clsn2D.gameObject.tag == "Player" || clsn2D.gameObject.tag == "bullet" || clsn2D.gameObject.tag == "grenade")
        {
            GameObject clsnGameObject = clsn2D.gameObject;

            // minDist starts at zero on every entry, so each test only needs a nonzero offset, and
            // x is checked before y. An object at (2,5) entering a portal at (3,0) therefore
            // counts as LeftIn. y decides only when x is exactly equal, and an exact center match
            // leaves the previous direction.
            float minDist = 0;
            if (clsnGameObject.transform.position.x < transform.position.x)
            {
                if (Mathf.Abs(clsnGameObject.transform.position.x - transform.position.x) > minDist)
                {
                    minDist = Mathf.Abs(clsnGameObject.transform.position.x - transform.position.x);
                    CurrentPortalInDirection = PortalInDirection.LeftIn;
                }
            }
            else if (clsnGameObject.transform.position.x > transform.position.x)
            {
                if (Mathf.Abs(clsnGameObject.transform.position.x - transform.position.x) > minDist)
                {
                    minDist = Mathf.Abs(clsnGameObject.transform.position.x - transform.position.x);
                    CurrentPortalInDirection = PortalInDirection.RightIn;
                }
            }
            else if (clsnGameObject.transform.position.y < transform.position.y)
            {
                if (Mathf.Abs(clsnGameObject.transform.position.y - transform.position.y) > minDist)
                {
                    minDist = Mathf.Abs(clsnGameObject.transform.position.y - transform.position.y);
                    CurrentPortalInDirection = PortalInDirection.BottomIn;
                }
            }
            else if (clsnGameObject.transform.position.y> transform.position.y)
            {
                if (Mathf.Abs(clsnGameObject.transform.position.y - transform.position.y) > minDist)
                {
                    minDist = Mathf.Abs(clsnGameObject.transform.position.y - transform.position.y);
                    CurrentPortalInDirection = PortalInDirection.UpperIn;
                }
            }

            if (clsn2D.gameObject.tag == "Player")
            {
                clsnGameObject.GetComponent<VikingsController>().Teleport(gameObject);
            }
            else if (clsn2D.gameObject.tag == "bullet" || clsn2D.gameObject.tag == "grenade")
            {
                clsnGameObject.GetComponent<Bullet>().Teleport(gameObject);
            }
        }
    }
}
