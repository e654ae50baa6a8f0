/*
 * Debug helper: the keys A, Z, E, R, T and Y each queue a named track through
 * MusicController.SetMusic. The names must match child objects of the controller, or the call is
 * ignored.
 */
using UnityEngine;

public class MusicTest : MonoBehaviour
{
	[SerializeField]
	private	MusicController musicController;

	// --------------------------------------
	// Use this for initialization
	void Start ()
	{
		// Replaces any inspector value with the root-level MusicController found here.
		musicController = GameObject.Find("/MusicController").GetComponent<MusicController>();
	}
	
	// --------------------------------------
	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown("a"))
		{
			musicController.SetMusic("Intro");
		}
		else if (Input.GetKeyDown("z"))
		{
			musicController.SetMusic("Idle");
		}
		else if (Input.GetKeyDown("e"))
		{
			musicController.SetMusic("CircleOfDeath");
		}
		else if (Input.GetKeyDown("r"))
		{
			musicController.SetMusic("Pogo");
		}
		else if (Input.GetKeyDown("t"))
		{
			musicController.SetMusic("WallOfDeath");
		}
		else if (Input.GetKeyDown("y"))
		{
			musicController.SetMusic("Outro");
		}
	}
}
