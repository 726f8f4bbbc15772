using UnityEngine;

// A progress circle (the flag win progress over a viking, the revive progress of a ghost).
// LoadingValue goes from 0 to 1; the circle's sprite (a SpriteRenderer on the same object) shows it by its alpha.
public class BindCircleForShader : MonoBehaviour
{
	// Set by the ghost: the circle shows a campaign revive
	[HideInInspector]
	public bool IsCampaignProgress;

	private float loadingValue;

	public float LoadingValue
	{
		get { return loadingValue; }
		set
		{
			loadingValue = value;

			float shownValue = Mathf.Max (0f, value);
			if (shownValue > 1f) {
				shownValue = 1f;
			}

			SpriteRenderer circle = GetComponent<SpriteRenderer> ();
			circle.color = new Color (circle.color.r, circle.color.g, circle.color.b, shownValue);
		}
	}
}
