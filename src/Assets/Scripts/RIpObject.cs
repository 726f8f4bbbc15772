using UnityEngine;

// The RIP stone a dead viking leaves: thrown up, it falls until its FallingObjectOnTheGround child touches the ground,
// and stays there.
public class RIpObject : MonoBehaviour
{
	private bool IsOnTheGround;

	public void FallToTheGround()
	{
		Rigidbody2D body = GetComponent<Rigidbody2D>();

		// going up through a platform is not landing on it
		if (IsOnTheGround || body.velocity.y > 0f)
			return;

		IsOnTheGround = true;
		body.velocity = Vector2.zero;
		body.isKinematic = true;
	}
}
