using UnityEngine;

/// <summary>
/// Moves a character: walks at speed, slides while pushed and hops under gravity back to the height
/// it stood at.
/// </summary>
public class CharacterController : MonoBehaviour
{
	[SerializeField]
	private float	speed = 5.0f;
	[SerializeField]
	private float	pushDuration = 0.5f;
	[SerializeField]
	private float	gravity = 20.0f;

	private Vector3	pushVelocity;
	private float	pushedTime;
	private bool	hopping;
	private float	verticalSpeed;
	private float	groundHeight;

	// --------------------------------------
	// Update is called once per frame
	void Update ()
	{
		if (pushedTime > 0.0f)
		{
			transform.position += pushVelocity * Time.deltaTime;
			pushedTime = Mathf.Max(pushedTime - Time.deltaTime, 0.0f);
		}
		if (hopping)
		{
			verticalSpeed -= gravity * Time.deltaTime;
			Vector3 position = transform.position;
			position.y = Mathf.Max(position.y + verticalSpeed * Time.deltaTime, groundHeight);
			transform.position = position;
			// Back on the ground: the hop ends at the height it started from.
			hopping = position.y > groundHeight;
		}
	}

	// --------------------------------------
	// Walks along (x, z); no step is taken while pushed.
	public void Move(float x, float z)
	{
		if (pushedTime <= 0.0f)
		{
			transform.position += new Vector3(x, 0.0f, z) * speed * Time.deltaTime;
		}
	}

	// --------------------------------------
	// Pushes: the character slides with velocity (force.x, 0, force.y) for pushDuration.
	public void Move(Vector2 force)
	{
		pushVelocity = new Vector3(force.x, 0.0f, force.y);
		pushedTime = pushDuration;
	}

	// --------------------------------------
	public float GetCurrentPushedTime()
	{
		return pushedTime;
	}

	// --------------------------------------
	public void Bounce(float force)
	{
		if (!hopping)
		{
			groundHeight = transform.position.y;
			hopping = true;
		}
		verticalSpeed = force;
	}

	// --------------------------------------
	public void OnCollisionEnter(Collision collision)
	{
		// Anything but the floor pushes along the impact.
		if (collision.gameObject.tag != "Floor")
		{
			Move(new Vector2(collision.relativeVelocity.x, collision.relativeVelocity.z));
		}
	}
}
