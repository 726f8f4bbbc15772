/*
 * Scrolls every child cloud left at MovementSpeed in local space and wraps any that pass -45 back
 * to +45. Subclasses can override MoveClouds to change the motion.
 */
using UnityEngine;

public class CloudsMovement : MonoBehaviour
{
    const float SidePositionX = 45f;

    public float MovementSpeed;
    public float DynamicSidePosition;
    void Start()
    {
    }
    void Update()
    {
        MoveClouds();
    }
    protected virtual void MoveClouds()
    {
        foreach (Transform childCloud in transform){
            // A wrapped cloud is not moved in the same frame; it resumes scrolling from +45 on the
            // next Update.
            if (childCloud.transform.localPosition.x < -SidePositionX)
            {
                childCloud.transform.localPosition =
                    new Vector3(SidePositionX,
                    childCloud.transform.localPosition.y,
                    childCloud.transform.localPosition.z);
                continue;
            }
            float positionX = childCloud.transform.localPosition.x;
            positionX -= MovementSpeed * Time.deltaTime;
            childCloud.transform.localPosition =
                new Vector3(positionX, childCloud.transform.localPosition.y, childCloud.transform.localPosition.z);
        } 
    }
}
