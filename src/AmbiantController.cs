using UnityEngine;

/// <summary>
/// Loops the crowd ambiance on the SoundManager's "ambiant" channel.
/// </summary>
public class AmbiantController : MonoBehaviour
{
	[SerializeField]
	private AudioClip	ambiantClip;

	// --------------------------------------
	public void StartAmbiant()
	{
		SoundManager.GetSoundManager().PlaySound("ambiant", ambiantClip, true, true);
	}

	// --------------------------------------
	public void StopAmbiant()
	{
		SoundManager.GetSoundManager().Stop("ambiant");
	}
}
