using System.Collections.Generic;
using UnityEngine;

public class Utils
{
    private static Utils instance;

    public static Utils Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new Utils();
            }

            return instance;
        }
    }

    // The middle of the box that holds all the given objects (the point the camera frames)
    public Vector2 CalculateMidDistanceXYInList(List<GameObject> objects)
    {
        float minX = objects[0].transform.position.x;
        float maxX = minX;
        float minY = objects[0].transform.position.y;
        float maxY = minY;

        foreach (GameObject obj in objects)
        {
            Vector2 position = obj.transform.position;

            if (position.x < minX)
                minX = position.x;
            if (position.x > maxX)
                maxX = position.x;
            if (position.y < minY)
                minY = position.y;
            if (position.y > maxY)
                maxY = position.y;
        }

        return new Vector2((minX + maxX) / 2f, (minY + maxY) / 2f);
    }

    // The camera may follow a viking that is still in the level and alive (not a ghost waiting for its revive)
    public bool CanCameraLerp(GameObject viking)
    {
        return viking != null && viking.activeSelf && !viking.GetComponent<VikingsController>().IsDead;
    }
}
