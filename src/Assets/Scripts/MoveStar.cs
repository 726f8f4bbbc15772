/*
 * Makes a star wander at random inside a circle of radius 0.5 around its starting local position,
 * picking a new point and speed each time it arrives.
 */
using UnityEngine;

public class MoveStar : MonoBehaviour {
	float MoveSpeed;
	bool IsOnNextPosition;
	Vector2 NextMovementPoint;
	float Radius;
	Vector2 startPosition;
	// Use this for initialization
	void Start () {
		MoveSpeed = Random.Range(5f,10f);
		Radius = 0.5f;
		startPosition = transform.localPosition;
		NextMovementPoint = CalcNextMovementPoint () + startPosition;
	}
	
	// Update is called once per frame
	void Update () {

		// Exact equality works because MoveTowards lands exactly on the target once the remaining
		// distance is within one step.
		if(NextMovementPoint.x == transform.localPosition.x){
			if(NextMovementPoint.y == transform.localPosition.y)
				IsOnNextPosition = true;
		}
		if(IsOnNextPosition){
			NextMovementPoint = CalcNextMovementPoint()+startPosition;
			IsOnNextPosition = false;
		}
		// The step is deltaTime divided by MoveSpeed, so a larger MoveSpeed is slower: 5 gives 0.2
		// units per second, 10 gives 0.1.
		transform.localPosition = Vector2.MoveTowards(transform.localPosition, NextMovementPoint, Time.deltaTime/MoveSpeed);
	}

	Vector2 CalcNextMovementPoint(){
		Vector2 p = Vector2.zero;
		float rad = Random.Range(0f, 360f) * Mathf.Deg2Rad;
		p = new Vector2 (Radius * Mathf.Cos (rad), Radius * Mathf.Sin (rad));
		MoveSpeed = Random.Range(5f,10f);
		return  p;
	}
}
