using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a character's message at its position for a while, then clears it.
/// </summary>
public class HUD : MonoBehaviour
{
	[SerializeField]
	private Text	message;

	private float	messageTime;

	// --------------------------------------
	// Update is called once per frame
	void Update ()
	{
		if (messageTime > 0.0f)
		{
			messageTime -= Time.deltaTime;
			if (messageTime <= 0.0f)
			{
				message.text = string.Empty;
			}
		}
	}

	// --------------------------------------
	public void ShowMessage(CharacterController speaker, string text, float duration)
	{
		message.text = text;
		message.transform.position = speaker.transform.position;
		messageTime = duration;
	}
}
