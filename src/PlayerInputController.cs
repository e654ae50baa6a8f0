/*
 * Reads keyboard input each frame, with two sets of letter keys plus the arrows, into an x and z
 * direction. It sends the same values to CharacterController for motion and to PlayerController
 * for animation, and Escape forwards to GameController.OnQuit.
 */
using UnityEngine;

public class PlayerInputController : MonoBehaviour
{
	[SerializeField]
	private string upKeyFR = "z";
	[SerializeField]
	private string upKeyUS = "w";
	[SerializeField]
	private string downKey = "s";
	[SerializeField]
	private string leftKeyFR = "q";
	[SerializeField]
	private string leftKeyUS = "a";
	[SerializeField]
	private string rightKey = "d";

	private CharacterController	characterController;
	private PlayerController	playerController;
	private GameController		gameController;

	// --------------------------------------
	// Use this for initialization
	void Start ()
	{
		characterController = GetComponent<CharacterController>();
		playerController = GetComponent<PlayerController>();
		GameObject	go = GameObject.FindGameObjectWithTag("GameController");
		if (go != null)
		{
			gameController = go.GetComponent<GameController>();
		}
	}
	
	// --------------------------------------
	// Update is called once per frame
	void Update ()
	{
		float	z = 0.0f;
		float	x = 0.0f;
		//Move Left
		if (Input.GetKey(leftKeyFR) || Input.GetKey(leftKeyUS) || Input.GetKey(KeyCode.LeftArrow))
		{
			x -= 1.0f;
		}
		//Move Right
		if (Input.GetKey(rightKey) || Input.GetKey(KeyCode.RightArrow))
		{
			x += 1.0f;
		}
		//Move downward
		if (Input.GetKey(downKey) || Input.GetKey(KeyCode.DownArrow))
		{
			z -= 1.0f;
		}
		//Move upward
		if (Input.GetKey(upKeyFR) || Input.GetKey(upKeyUS) || Input.GetKey(KeyCode.UpArrow))
		{
			z += 1.0f;
		}
		// GetKey reports a held key, so OnQuit is called on every frame Escape stays down.
		if (Input.GetKey(KeyCode.Escape) && gameController != null)
		{
			gameController.OnQuit();
		}
		if (x != 0.0f || z != 0.0f)
		{	
	    	// Normalizes diagonals so they are not faster: (1, 1) becomes about (0.707, 0.707).
	    	Vector2 axisCorrection = new Vector2(x, z).normalized;
			characterController.Move(axisCorrection.x, axisCorrection.y);
			playerController.Move(axisCorrection.x, axisCorrection.y);
		}
		else
		{
			// Zero input is still forwarded so the controllers can stop and switch to idle
			// animations.
			characterController.Move(x, z);
			playerController.Move(x, z);
		}
	}
}
