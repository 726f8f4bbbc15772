/*
 * Switches this object's SpriteRenderer off and on forever, starting from Start. Each wait before
 * a switch, whether closing or reopening, is drawn from EyeCloseRandomerRange, and each handler
 * schedules the opposite one with Invoke.
 */
using UnityEngine;

public class EyeAnimation : MonoBehaviour
{
    public Vector2 EyeCloseRandomerRange;
    public Vector2 EyeOpenRandomerRange;

    Animator anim;

    void Start()
    {
        anim = GetComponent<Animator>();
        float randomer = Random.Range(EyeCloseRandomerRange.x, EyeCloseRandomerRange.y);
        Invoke("CloseEye", randomer);
    }
    void CloseEye()
    {
        GetComponent<SpriteRenderer>().enabled = false;
        float randomer = Random.Range(EyeCloseRandomerRange.x, EyeCloseRandomerRange.y);
        Invoke("OpenEye", randomer);

    }
    void OpenEye()
    {
        GetComponent<SpriteRenderer>().enabled = true;
        float randomer = Random.Range(EyeCloseRandomerRange.x, EyeCloseRandomerRange.y);
        Invoke("CloseEye", randomer);
    }
    void Update()
    {

    }
}
