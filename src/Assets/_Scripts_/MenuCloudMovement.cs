/*
 * Moves every child of this object left each frame at MovementSpeed units per second. Once a
 * child's local x passes -DynamicSidePosition, it is snapped back to x = 1700 with its y and z
 * kept, so the clouds loop endlessly.
 */
using UnityEngine;

public class MenuCloudMovement : CloudsMovement {

    private const float StartPosX = 1700;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        MoveClouds();
	}

    protected override void MoveClouds()
    {
        foreach (Transform child in transform)
        {
            float tempXPos;
            // A child past the bound is only reset on this frame, not moved. For example, with a
            // bound of 1000 a child at x = -1001 jumps to 1700 and starts moving again on the next
            // frame.
            if (child.transform.localPosition.x < -DynamicSidePosition)
            {
                child.transform.localPosition = new Vector3(StartPosX, child.transform.localPosition.y, child.transform.localPosition.z);
                continue;
            }
            else
            {
                //move
                tempXPos = child.transform.localPosition.x;
                tempXPos -= MovementSpeed * Time.deltaTime;
                child.transform.localPosition = new Vector3(tempXPos, child.transform.localPosition.y, child.transform.localPosition.z);
            }
        }
    }
}
