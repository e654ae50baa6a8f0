/*
 * Test hook that finds the AmbiantController object at the scene root once in Start, then each
 * frame calls StartAmbiant when A is pressed or StopAmbiant when E is pressed.
 */
using UnityEngine;

public class AmbiantTest : MonoBehaviour
{
	private AmbiantController	ambiantController;

	// --------------------------------------
	// Use this for initialization
	void Start ()
	{
		// The leading slash limits the search to a root-level object, so a nested
		// AmbiantController is not found.
		ambiantController = GameObject.Find("/AmbiantController").GetComponent<AmbiantController>();
	}
	
	// --------------------------------------
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown("a"))
		{
			ambiantController.StartAmbiant();
		}
		else if (Input.GetKeyDown("e"))
		{
			ambiantController.StopAmbiant();
		}
	}
}
