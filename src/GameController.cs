using UnityEngine;

/// <summary>
/// Keeps the score, stops the game and quits.
/// </summary>
public class GameController : MonoBehaviour
{
	private float score;

	// --------------------------------------
	public void AddPoints(float points, float multiplier)
	{
		score += points * multiplier;
	}

	// --------------------------------------
	public void StopGame()
	{
		Time.timeScale = 0.0f;
		Debug.Log("Game over! Final score: " + score);
	}

	// --------------------------------------
	public void OnQuit()
	{
		Application.Quit();
	}
}
