/*
 * Plays the current track and turns its timing data into static game events. Each frame, Update
 * counts four timers down and raises OnBehave, OnBounce, OnLightBlink and OnLightMove when they
 * run out. SetMusic and ForceMusic only queue a named child MusicDesc. OnClipEnds swaps it in,
 * resets the timers, starts playback and raises OnMusicChanged, and it reschedules itself through
 * Invoke, so a queued track starts at the next check at the latest.
 */
using UnityEngine;

public class MusicController : MonoBehaviour
{
	[SerializeField]
	private	string	startMusic;

	private	MusicDesc	musicDesc;

	/// <summary>
	/// Position in the MusicDesc rhythm array; it grows without bound and GetRhythm wraps it.
	/// </summary>
	private	int	rhythmIndex;
	/// <summary>
	/// The next* fields are countdowns in seconds to the next event of each kind.
	/// </summary>
	private	float nextBounce;
	private	float nextRhythm;
	private	float nextLightBlink;
	private	float nextLightMove;
	private	string	musicName;

	// Variable to swap next music;
	private	MusicDesc	nextMusicDesc;
	private	string		nextMusicName;

	public delegate void BounceAction();
	public static event BounceAction OnBounce;
	public delegate void BehaveAction();
	public static event BehaveAction OnBehave;
	public delegate void LightBlinkAction();
	public static event LightBlinkAction OnLightBlink;
	public delegate void LightMoveAction();
	public static event LightMoveAction OnLightMove;
	public delegate void MusicChangedAction();
	public static event MusicChangedAction OnMusicChanged;

	private	SoundManager soundManager = null;
	/// <summary>
	/// Stays false until the first valid SetMusic or ForceMusic, and Update does nothing until
	/// then.
	/// </summary>
	private	bool	playing = false;

	// --------------------------------------
	// Use this for initialization
	void Start ()
	{
		soundManager = SoundManager.GetSoundManager();
		SetMusic(startMusic);
	}
	
	// --------------------------------------
	// Update is called once per frame
	void Update ()
	{
		if (!playing)
		{
			return;
		}
		// When a timer goes below zero it gets its interval added instead of being reset, so frame
		// overshoot carries over and events stay on the beat. Each timer fires at most once per
		// frame.
		nextBounce -= Time.deltaTime;
		nextRhythm -= Time.deltaTime;
		nextLightBlink -= Time.deltaTime;
		nextLightMove -= Time.deltaTime;
		if (nextRhythm < 0.0f)
		{
			// The index is raised before the lookup. Example: delay 2 and rhythm [0.5, 1] give the
			// first OnBehave at 2 s, the next 1 s later using entry 1, then 0.5 s after that.
			rhythmIndex += 1;
			nextRhythm += musicDesc.GetRhythm(rhythmIndex);
			if (OnBehave != null)
			{
				OnBehave();
			}
		}
		if (nextBounce < 0.0f)
		{
			nextBounce += musicDesc.GetBounceRhythm();
			if (OnBounce != null)
			{
				OnBounce();
			}
		}
		if (nextLightBlink < 0.0f)
		{
			nextLightBlink += musicDesc.GetLightBlinkRhythm();
			if (OnLightBlink != null)
			{
				// With an interval of 0 the timer never climbs back above zero, so the event is
				// held back every frame. With -1 it sinks further and fires every frame, which
				// SpotlightController reads as lights off.
				if (musicDesc.GetLightBlinkRhythm() != 0)
				{
					OnLightBlink();
				}
			}
		}
		if (nextLightMove < 0.0f)
		{
			nextLightMove += musicDesc.GetLightMoveRhythm();
			if (OnLightMove != null)
			{
				if (musicDesc.GetLightMoveRhythm() != 0)
				{
					OnLightMove();
				}
			}
		}
	}

	// --------------------------------------
	public void SetMusic(string musicName)
	{
		// An empty name, or a name with no matching child, leaves everything unchanged.
		if (musicName != string.Empty)
		{
			Transform t = transform.Find(musicName);
			if (t)
			{
				nextMusicDesc = t.gameObject.GetComponent<MusicDesc>();
				nextMusicName = musicName;
				// Only the first call starts the OnClipEnds chain. Later calls just queue the
				// track, which starts at the next scheduled check.
				if (!playing)
				{
					playing = true;
					OnClipEnds();
				}
			}
		}
	}

	// --------------------------------------
	public void ForceMusic(string musicName)
	{
		if (musicName != string.Empty)
		{
			Transform t = transform.Find(musicName);
			if (t)
			{
				playing = true;
				nextMusicName = musicName;
				nextMusicDesc = t.gameObject.GetComponent<MusicDesc>();
				// The check runs now, in place of the one already scheduled.
				CancelInvoke("OnClipEnds");
				OnClipEnds();
			}
		}
	}

	// --------------------------------------
	// Swaps music at useful time
	private void OnClipEnds()
	{
		// Swaps only when nothing has played yet or the queued name differs, so queueing the
		// current track does not restart it.
		if ((musicDesc == null || musicName != nextMusicName) && nextMusicDesc != null)
		{
			// Switch to next music
			musicDesc = nextMusicDesc;
			musicName = nextMusicName;
			// Calculate next event
			nextBounce = musicDesc.GetDelay();
			rhythmIndex = 0;
			nextRhythm = musicDesc.GetDelay();
			nextLightMove = musicDesc.GetLightDelay();
			nextLightBlink = musicDesc.GetLightDelay();
			// Play
			soundManager.PlaySound("music", musicDesc.GetMusic(), true, musicDesc.GetLoopable());
		}
		// Raised on every check, even when no swap happened, so listeners such as spotlights react
		// every 4 or 8 seconds.
		if (OnMusicChanged != null)
		{
			OnMusicChanged();
		}
		// Intro is checked every 4 seconds and every other track every 8, which bounds how long a
		// queued change waits.
		Invoke("OnClipEnds", musicName == "Intro" ? 4.0f : 8.0f);
	}

	// --------------------------------------
	public MusicDesc GetCurrentMusicDesc()
	{
		// Before the first swap this returns the queued track, so listeners can read light
		// settings early.
		if (musicDesc == null)
		{
			return nextMusicDesc;
		}
		return musicDesc;
	}
}
