/*
 * Makes a sprite shimmer by cycling its alpha between 1 and 0.7, starting after a random delay of
 * 0.1 to 1 seconds.
 */
using UnityEngine;

public class ShinningDiamond : MonoBehaviour {

	/// <summary>
	/// Only fadeOut is initialised to true; fadeIn and StartFading start false, so the first phase
	/// is fading out.
	/// </summary>
	private bool fadeIn, StartFading,fadeOut = true;

	private float diamondFadeLimit = 0.7f;
	private float diamondShineSpeed = 0.1f;

	private void Start() {
		Invoke("StartDiamondFading", Random.Range(0.1f,1f));
	}

	private void StartDiamondFading() {
		StartFading = true;
	}
	
	private void Update() {
		if(!StartFading)
			return;
		if(fadeOut) {
			// At 0.1 alpha per second, going from 1 down to 0.7 takes about 3 seconds.
			GetComponent<SpriteRenderer>().color = new Color(GetComponent<SpriteRenderer>().color.r, GetComponent<SpriteRenderer>().color.g,GetComponent<SpriteRenderer>().color.b,  GetComponent<SpriteRenderer>().color.a - diamondShineSpeed *Time.deltaTime);
			if(GetComponent<SpriteRenderer>().color.a <= diamondFadeLimit) {
				fadeIn = true;
				fadeOut = false;
			}
		}else if(fadeIn) {
			GetComponent<SpriteRenderer>().color = new Color(GetComponent<SpriteRenderer>().color.r, GetComponent<SpriteRenderer>().color.g,GetComponent<SpriteRenderer>().color.b,  GetComponent<SpriteRenderer>().color.a + diamondShineSpeed * Time.deltaTime);
			if(GetComponent<SpriteRenderer>().color.a >= 1) {
				fadeIn = false;
				fadeOut = true;
			}
		}
	}

}
