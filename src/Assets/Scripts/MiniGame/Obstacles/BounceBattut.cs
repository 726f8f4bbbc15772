/*
 * Plays the jump animation by setting a trigger on the nearest Animator on this object or above
 * it.
 */
using UnityEngine;

public class BounceBattut : MonoBehaviour
{
    Animator anim;
    void Start()
    {
        anim = transform.GetComponentInParent<Animator>();
    }
    void Update()
    {
    }
    public void AnimateBattut()
    {
        anim.SetTrigger("jump_batut");
    }
}
