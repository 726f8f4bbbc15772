/*
 * Once ActivateChildrens is set, each frame enables every child's colliders and raises its sprite
 * alpha. When all children are fully opaque, activation stops and the parent starts spinning at 90
 * degrees per second. RotateChildrens is virtual so that subclasses can change the spin.
 */
using UnityEngine;

public class ChildProtectorParent : MonoBehaviour {

    [HideInInspector]
    public bool ActivateChildrens;
    public float RortateSpeed;
    public float ActivationTimerSpeed;
    protected bool RotateAround;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        ActivatingChildrens();
        RotateChildrens();
    }

    protected virtual  void RotateChildrens() {
        if (RotateAround) {
            transform.Rotate(new Vector3(0, 0, 90) * Time.deltaTime );
        }
    }

    private void ActivatingChildrens() {
        if (ActivateChildrens) {
            // The count restarts every frame, so spinning begins only in a frame where every child
            // has alpha of at least 1.
            int CircleCounter = 0;
            foreach (Transform child in transform)
            {
                child.gameObject.GetComponent<Collider2D>().enabled = true;
                // Each child must itself have a first child with a 3D Collider.
                child.GetChild(0).GetComponent<Collider>().enabled = true;
                SpriteRenderer childSprite = child.gameObject.GetComponent<SpriteRenderer>();
                float channelA = childSprite.color.a;
                // Alpha rises by one per second, so a fade from 0 takes about one second.
                channelA += Time.deltaTime;
                childSprite.color = new Color(childSprite.color.r, childSprite.color.g, childSprite.color.b, channelA);
                if (channelA >= 1)
                {
                    CircleCounter += 1;
                    if(CircleCounter == transform.childCount)
                    {
                        RotateAround = true;
                        ActivateChildrens = false;
                    }
                }
            }
        }
    }
}
