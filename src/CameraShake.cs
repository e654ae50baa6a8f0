using UnityEngine;

/// <summary>
/// Shakes the camera around where it stands, then puts it back.
/// </summary>
public class CameraShake : MonoBehaviour
{
	private Vector3	restPosition;
	private float	shakeAmount;
	private float	shakeTime;

	// --------------------------------------
	// Update is called once per frame
	void Update ()
	{
		if (shakeTime > 0.0f)
		{
			shakeTime -= Time.deltaTime;
			transform.localPosition = shakeTime > 0.0f
				? restPosition + (Vector3)(Random.insideUnitCircle * shakeAmount)
				: restPosition;
		}
	}

	// --------------------------------------
	public void ShakeCamera(float amount, float duration)
	{
		// A shake during a shake keeps the first rest position.
		if (shakeTime <= 0.0f)
		{
			restPosition = transform.localPosition;
		}
		shakeAmount = amount;
		shakeTime = duration;
	}
}
