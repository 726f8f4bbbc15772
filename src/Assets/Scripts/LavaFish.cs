/*
 * Makes a fish jump out of the lava every FishAnimateTime seconds, at a random x within
 * StartPositionXRange and at the y it started on.
 */
using UnityEngine;

public class LavaFish : MonoBehaviour {
	Animator fishAnimator;
	float RandomFishX;
	Vector2 FishStartPosition;

	public Vector2 StartPositionXRange;
	public float FishAnimateTime;
	// Use this for initialization
	void Start () {
		FishStartPosition = transform.position;
		fishAnimator = GetComponentInChildren<Animator> ();
		StartFishAnimation ();
	}
	
	void StartFishAnimation(){
		// The first jump fires after one interval and then repeats forever. A zero or negative
		// FishAnimateTime would break the repeat.
		InvokeRepeating ("AnimateFish", FishAnimateTime, FishAnimateTime);
	}

	void AnimateFish(){
		RandomFishX = Random.Range(StartPositionXRange.x,StartPositionXRange.y);
		// The sign of x picks the facing: a negative x flips the sprite horizontally, and zero or
		// above faces it right.
		if(RandomFishX >= 0)
			transform.localScale = new Vector3 (1, transform.localScale.y, transform.localScale.z);
		else 
			transform.localScale = new Vector3 (-1, transform.localScale.y, transform.localScale.z);
		transform.position = new Vector2 (RandomFishX, FishStartPosition.y);
		transform.rotation = Quaternion.Euler (0, 0, 0);
		fishAnimator.SetTrigger ("jump");
	}
	// Update is called once per frame
	void Update () {
		
	}
}
