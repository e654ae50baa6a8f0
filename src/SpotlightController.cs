/*
 * Sweeps a light between two mirrored random rotations, and changes its intensity and colour with
 * the music events. OnMove starts each sweep, OnBlink switches intensity, and OnMusicChanged
 * chooses new angles and starts a fade toward the track's colour. FixedUpdate applies both blends.
 * After a music change, switchingMusic lets the old sweep finish and blends into the new angles
 * over the next two OnMove events. Static lights never subscribe and keep their inspector setup.
 */
using UnityEngine;

[RequireComponent(typeof(Light))]
public class SpotlightController : MonoBehaviour
{
	[SerializeField]
	private bool isStatic = false;

	[Header("Set angles")]
	[SerializeField]
	private float angleZMin;
	[SerializeField]
	private float angleZMax;
	[SerializeField]
	private float angleXMin;
	[SerializeField]
	private float angleXMax;

	private bool isPositionA = true;

	private	Light			myLight;
	private MusicController musicController;

	private	Quaternion		initialRotation;
	private	Quaternion		rotationA, rotationB;
	/// <summary>
	/// Multiplies elapsed time in the rotation lerp; OnMove sets it to one over the move interval.
	/// </summary>
	private	float			rotationSpeed = 0.5f;
	private	float			rotationElapsedTime = 0.0f;
	private	Quaternion 		sourceRotation, targetRotation;
	[SerializeField]
	private	float			changeColorSpeed = 0.5f;
	private	float			colorElapsedTime = 0.0f;
	private	Color			currentColor;
	private	Color			newColor;
	private	Quaternion		previousSourceRotation;
	private	Quaternion		previousTargetRotation;
	/// <summary>
	/// 0 is a normal sweep, 1 finishes the sweep saved at the last music change, and 2 blends from
	/// that sweep's end to the new target.
	/// </summary>
	private	int				switchingMusic = 0;
	// --------------------------------------
	void Awake()
	{
		myLight = gameObject.GetComponent<Light>();
		musicController = GameObject.Find("MusicController").GetComponent<MusicController>();
	}

	// --------------------------------------
	// Use this for initialization
	void Start ()
	{
		if (!isStatic)
		{
			MusicController.OnLightBlink += OnBlink;
			MusicController.OnLightMove += OnMove;
			MusicController.OnMusicChanged += OnMusicChanged;
			initialRotation = transform.rotation;
			RandomizeAngles();
			transform.rotation = rotationA;
			currentColor = Color.black;
			newColor = currentColor;
			myLight.color = currentColor;
		}
	}

	// --------------------------------------
	void OnDestroy()
	{
		MusicController.OnLightBlink -= OnBlink;
		MusicController.OnLightMove -= OnMove;
		MusicController.OnMusicChanged -= OnMusicChanged;
	}

	// --------------------------------------
	void FixedUpdate()
	{
		if (!isStatic)
		{
			rotationElapsedTime += Time.deltaTime;
			if (switchingMusic == 0)
			{
				// Lerp clamps its factor at 1, so the light rests at the target once a sweep
				// finishes.
				transform.rotation = Quaternion.Lerp(sourceRotation, targetRotation, rotationElapsedTime * rotationSpeed);
			}
			else if (switchingMusic == 1)
			{
				transform.rotation = Quaternion.Lerp(previousSourceRotation, previousTargetRotation, rotationElapsedTime * rotationSpeed);
			}
			else
			{
				transform.rotation = Quaternion.Lerp(previousTargetRotation, targetRotation, rotationElapsedTime * rotationSpeed);
			}
			
			colorElapsedTime += Time.deltaTime;
			myLight.color = Color.Lerp(currentColor, newColor, colorElapsedTime * changeColorSpeed);
			// Once the fade arrives, the start colour is moved to the target; the factor keeps
			// rising past 1, so the colour holds.
			if (myLight.color == newColor)
			{
				currentColor = newColor;
			}
		}
    }

	// --------------------------------------
	private void RandomizeAngles()
	{
		float	angleA, angleB, angleC, rMultiplyer;
		angleA = Random.Range(angleZMin, angleZMax);
		angleB = Random.Range(angleXMin, angleXMax);
		angleC = Random.Range(angleXMin, angleXMax);
		// A random sign mirrors the pair, so lights do not all tilt the same way first.
		rMultiplyer = Random.Range(0, 2) > 0 ? -1 : 1;
		// The two rotations share the tilt size on z with opposite signs, take separate x tilts,
		// and are applied on top of initialRotation.
		rotationA = Quaternion.Euler(angleB, 0, angleA * rMultiplyer) * initialRotation;
		rotationB = Quaternion.Euler(angleC, 0, -angleA * rMultiplyer) * initialRotation;
		sourceRotation = isPositionA ? rotationB : rotationA;
		targetRotation = isPositionA ? rotationA : rotationB;
	}

	// --------------------------------------
	// Event
	public void OnBlink()
	{
		if (myLight != null)
		{
			float	intensity = myLight.intensity;
			// Blink value 0 means always on and -1 always off; any other value switches between 1
			// and 0, and a light starting at another intensity goes to 1 first.
			if (musicController.GetCurrentMusicDesc().GetLightBlinkRhythm() == 0)
			{
				intensity = 1.0f;
			}
			else if (musicController.GetCurrentMusicDesc().GetLightBlinkRhythm() == -1)
			{
				intensity = 0.0f;
			}
			else if (intensity == 1.0f)
			{
				intensity = 0.0f;
			}
			else
			{
				intensity = 1.0f;
			}
			myLight.intensity = intensity;
		}
	}

	// --------------------------------------
	// Event
	public	void OnMove()
	{
		rotationElapsedTime = 0.0f;
		// Example: a move interval of 2 s gives speed 0.5, so each sweep ends as the next OnMove
		// arrives.
		rotationSpeed = 1.0f / musicController.GetCurrentMusicDesc().GetLightMoveRhythm();
		isPositionA = !isPositionA;
		sourceRotation = isPositionA ? rotationB : rotationA;
		targetRotation = isPositionA ? rotationA : rotationB;
		if (switchingMusic > 0)
		{
			// Steps 1 to 2 to 0 over two moves, then stays 0 until the next music change.
			switchingMusic = (switchingMusic + 1) % 3;
		}
	}

	// --------------------------------------
	// Event
	public void OnMusicChanged()
	{
		// Saves the sweep in progress so FixedUpdate can finish it before moving to the new
		// angles.
		previousSourceRotation = sourceRotation;
		previousTargetRotation = targetRotation;
		switchingMusic = 1;
		if (myLight != null)
		{
			myLight.intensity = 1.0f;
		}
		RandomizeAngles();
		colorElapsedTime = 0.0f;
		// Fades towards the new track's colour from the one shown now.
		currentColor = myLight.color;
		newColor = musicController.GetCurrentMusicDesc().GetLightColor();
	}
}
