using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes the free metalheads around a point run in a circle around it for a while.
/// </summary>
public class CircleOfDeathCreator : MonoBehaviour
{
	// --------------------------------------
	public void CreateCircleOfDeath(Vector2 center, float radius, float duration)
	{
		List<MetalheadController> runners = new List<MetalheadController>();
		foreach (MetalheadController metalhead in FindObjectsOfType<MetalheadController>())
		{
			if (!metalhead.Busy && Offset(metalhead, center).magnitude <= radius)
			{
				metalhead.Busy = true;
				metalhead.PlayCloudSystem();
				runners.Add(metalhead);
			}
		}
		StartCoroutine(RunAround(runners, center, duration));
	}

	// --------------------------------------
	private IEnumerator RunAround(List<MetalheadController> runners, Vector2 center, float duration)
	{
		for (float elapsed = 0.0f; elapsed < duration; elapsed += Time.deltaTime)
		{
			yield return null;
			foreach (MetalheadController runner in runners)
			{
				// Along the tangent of the offset from the center.
				Vector2 offset = Offset(runner, center);
				Vector2 tangent = new Vector2(-offset.y, offset.x).normalized;
				runner.GetComponent<CharacterController>().Move(tangent.x, tangent.y);
			}
		}
		foreach (MetalheadController runner in runners)
		{
			runner.Busy = false;
			runner.StopCloudSystem();
		}
	}

	// --------------------------------------
	private Vector2 Offset(MetalheadController metalhead, Vector2 center)
	{
		return new Vector2(metalhead.transform.position.x - center.x, metalhead.transform.position.z - center.y);
	}
}
