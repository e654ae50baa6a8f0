/*
 * Inspector data for one track: its clips, the start delay, the bounce interval, a looping list of
 * rhythm intervals, and the light colour and timing. MusicController reads it when it swaps tracks
 * and on each event, and SpotlightController reads its light values.
 */
using System;
using UnityEngine;

public class MusicDesc : MonoBehaviour
{
	[SerializeField]
	private	float		bounceRhythm;
	[SerializeField]
	private	float[]		rhythm;
	[SerializeField]
	private	AudioClip[]	music;
	[SerializeField]
	private	float		delay;
	[SerializeField]
	private	Color		lightColor = Color.white;
	/// <summary>
	/// 0 and -1 are special values for the blink interval. Any other value is a blink period in
	/// seconds.
	/// </summary>
	[Tooltip("0 = ON / -1 = OFF")]
	[SerializeField]
	private	float		lightBlinkRhythm;
	[SerializeField]
	private	float		lightMoveRhythm;
	[SerializeField]
	private	bool		loopable = true;

	// --------------------------------------
	// Use this for initialization
	void Start ()
	{
	}
	
	// --------------------------------------
	// Update is called once per frame
	void Update ()
	{
	}

	// --------------------------------------
	public float GetDelay()
	{
		return delay;
	}

	// --------------------------------------
	public float GetLightDelay()
	{
		// A fixed half second, whatever the inspector values are.
		return 0.5f;
	}

	// --------------------------------------
	public float GetBounceRhythm()
	{
		return bounceRhythm;
	}

	// --------------------------------------
	public float GetLightBlinkRhythm()
	{
		return lightBlinkRhythm;
	}

	// --------------------------------------
	public float GetLightMoveRhythm()
	{
		return lightMoveRhythm;
	}

	// --------------------------------------
	public float GetRhythm(int i)
	{
		// Wraps the index. Example: with 3 entries, index 4 reads entry 1. An empty array throws.
		return rhythm[i % rhythm.Length];
	}

	// --------------------------------------
	public AudioClip GetMusic()
	{
		// A fresh random pick on every call, not a stored choice.
		return this.music[UnityEngine.Random.Range(0, this.music.Length)];
	}

	// --------------------------------------
	public Color GetLightColor()
	{
		return lightColor;
	}

	// --------------------------------------
	public bool GetLoopable()
	{
		// Passed to SoundManager.PlaySound as its last argument when the track starts.
		return loopable;
	}
}
