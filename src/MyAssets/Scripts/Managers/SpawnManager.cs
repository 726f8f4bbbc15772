using System.Collections.Generic;
using UnityEngine;

public class SpawnManager : MonoBehaviour
{
    // A spawn point for a viking entering the level: the point farthest from the vikings already in it
    public Vector2 GetCharacterSpawnPoint(GameObject spawnPointsObject)
    {
        List<GameObject> vikingsInLevel = new List<GameObject>(GameObject.FindGameObjectsWithTag("Player"));

        return GetOptimalSpawnPoint(spawnPointsObject, vikingsInLevel);
    }

    // The child of spawnPointsObject whose nearest viking in play is the farthest; a random one when no viking is in play
    public Vector2 GetOptimalSpawnPoint(GameObject spawnPointsObject, List<GameObject> currentPlayersList)
    {
        Transform spawnPoints = spawnPointsObject.transform;
        List<Vector2> vikingPositions = new List<Vector2>();

        foreach (GameObject player in currentPlayersList)
        {
            if (!player.GetComponent<VikingsController>().IsDead)
            {
                vikingPositions.Add(player.transform.position);
            }
        }

        if (vikingPositions.Count == 0)
        {
            return spawnPoints.GetChild(Random.Range(0, spawnPoints.childCount)).position;
        }

        Vector2 optimalPoint = spawnPoints.GetChild(0).position;
        float optimalDistance = -1f;

        foreach (Transform spawnPoint in spawnPoints)
        {
            float nearestVikingDistance = float.MaxValue;

            foreach (Vector2 vikingPosition in vikingPositions)
            {
                float distance = Vector2.Distance(spawnPoint.position, vikingPosition);
                if (distance < nearestVikingDistance)
                {
                    nearestVikingDistance = distance;
                }
            }

            if (nearestVikingDistance > optimalDistance)
            {
                optimalDistance = nearestVikingDistance;
                optimalPoint = spawnPoint.position;
            }
        }

        return optimalPoint;
    }
}
