using UnityEngine;

// The crown over a viking's head: it grows from nothing to its size each time it is shown.
public class CharacterWinCrown : MonoBehaviour
{
	public float CrownAnimTime = 0.3f;

	private Vector3 CrownScale;
	private bool CrownScaleIsKnown;
	private float CrownAnimTimer;
	private bool CrownAnimIsRunning;

	public void StartCrownAnim()
	{
		if (!CrownScaleIsKnown) {
			CrownScale = transform.localScale;
			CrownScaleIsKnown = true;
		}

		transform.localScale = Vector3.zero;
		CrownAnimTimer = 0f;
		CrownAnimIsRunning = true;
	}

	void Update()
	{
		if (!CrownAnimIsRunning) {
			return;
		}

		CrownAnimTimer += Time.deltaTime;
		float progress = CrownAnimTimer / CrownAnimTime;
		if (progress >= 1f) {
			progress = 1f;
			CrownAnimIsRunning = false;
		}

		transform.localScale = Vector3.Lerp (Vector3.zero, CrownScale, progress);
	}
}
