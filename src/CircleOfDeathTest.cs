using UnityEngine;

/// <summary>
/// Manual test that creates a circle of death at the origin when a is pressed.
/// </summary>
public class CircleOfDeathTest : MonoBehaviour
{
	[SerializeField]
	private	CircleOfDeathCreator circleOfDeathCreator;

	// --------------------------------------
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// --------------------------------------
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown("a"))
		{
			// Fixed test arguments passed to CreateCircleOfDeath.
			circleOfDeathCreator.CreateCircleOfDeath(Vector2.zero, 15, 8);
		}
	}
}
