/*
 * Drives one crowd member. A Behavior value chooses which handler is subscribed to
 * MusicController.OnBehave, and that handler may push the character every rhythm tick. OnBounce,
 * raised on the bounce beat, launches it upward. Collisions with the Floor tag track whether it is
 * airborne, and the groundArea trigger tracks whether it has left its area. Awake builds the
 * behavior table before the first SetBehavior, so MetalheadSpawner can call SetBehavior straight
 * after Instantiate. OnDestroy removes both static subscriptions.
 */
using System.Collections.Generic;
using UnityEngine;

public class MetalheadController : MonoBehaviour
{
	[SerializeField]
	private Collider	groundArea;
	[SerializeField]
	private float		baseBounceForce;
	[SerializeField]
	private float		bounceRandomness;
	[SerializeField]
	private float		pogoForce = 7.0f;
	[SerializeField]
	private float		pogoRandomness = 6f;
	[SerializeField]
	private Behavior	startingBehavior;

	/// <summary>
	/// Exposed for other scripts; this class never reads or writes it.
	/// </summary>
	public bool Busy { set; get; }
	private CharacterController								characterController;
	/// <summary>
	/// Set by SetBehavior and checked in OnBounce: Pogo always sets it to true, and Neutral sets it
	/// to true or false at random.
	/// </summary>
	private bool											isBouncing = true;
	private CloudSystemController							cloudSystemController;
	/// <summary>
	/// Maps each Behavior to the handler that SetBehavior subscribes to OnBehave.
	/// </summary>
	private Dictionary<Behavior, MusicController.BehaveAction>	behaviors = new Dictionary<Behavior, MusicController.BehaveAction>();
	/// <summary>
	/// The handler that is subscribed now, kept so it can be removed again.
	/// </summary>
	private MusicController.BehaveAction					behaviorAction;
	private Behavior										currentBehavior;
	private float											finalBounceForce;
	private float											finalPogoForce;
	/// <summary>
	/// Set by the groundArea trigger callbacks: true after leaving the area, false after entering
	/// it.
	/// </summary>
	private bool											isOutside;
	/// <summary>
	/// True while the character is off the floor. OnBounce and leaving a Floor collision set it,
	/// and touching a Floor collider clears it.
	/// </summary>
	private bool											bouncing;

	public enum Behavior
	{
		Neutral,
		Pogo
	};

	// --------------------------------------
	// Use this for initialization
	void Awake ()
	{
		behaviors.Add(Behavior.Neutral, new MusicController.BehaveAction(NeutralBehavior));
		behaviors.Add(Behavior.Pogo, new MusicController.BehaveAction(PogoBehaviour));
		SetBehavior(startingBehavior);
		// Fixed for the object's lifetime, so about half of all metalheads never bounce, whatever
		// their behavior.
		if (Random.Range(0, 2) == 0) {
			neverBounce = false;
		} else {
			neverBounce = true;
		}
	}

	bool neverBounce;

	// --------------------------------------
	// Use this for initialization
	void Start ()
	{
		characterController = GetComponent<CharacterController>();
		cloudSystemController = transform.Find("CloudSystem").GetComponent<CloudSystemController>();
		MusicController.OnBounce += OnBounce;
		// Both ranges use the float overload, so with the default pogo values finalPogoForce falls
		// between 7 and 13.
		finalBounceForce = baseBounceForce + Random.Range(0, bounceRandomness);
		finalPogoForce = pogoForce + Random.Range(0, pogoRandomness);
	}

	// --------------------------------------
	void OnDestroy ()
	{
		MusicController.OnBounce -= OnBounce;
		// Drops the behavior handler too, so the static event does not keep calling a destroyed
		// object.
		MusicController.OnBehave -= behaviorAction;
	}

	// --------------------------------------
	// Update is called once per frame
	void Update ()
	{
	}

	// --------------------------------------
	public void PlayCloudSystem()
	{
		cloudSystemController.Play();
	}

	// --------------------------------------
	public void StopCloudSystem()
	{
		cloudSystemController.Stop();
	}

	// --------------------------------------
	public Behavior GetBehavior()
	{
		return currentBehavior;
	}

	// --------------------------------------
	public	void	SetBehavior(Behavior behavior)
	{
		// The old handler is removed before the new one is added, so each controller has at most
		// one OnBehave subscription even after repeated calls.
		if (behaviorAction != null)
		{
			MusicController.OnBehave -= behaviorAction;
		}
		currentBehavior = behavior;
		// Throws if the behavior has no entry, which is why Awake fills the table before this
		// call.
		behaviorAction = behaviors[behavior];
		// Example: a Neutral metalhead bounces only when this draw gives true and neverBounce is
		// false, roughly one in four; a Pogo one bounces unless neverBounce is true, roughly one
		// in two.
		switch (behavior) {
		case Behavior.Neutral:
			if (Random.Range(0, 2) == 0)
			{
				isBouncing = false;
			}
			else
			{
				isBouncing = true;
			}
			break;
		case Behavior.Pogo:
			isBouncing = true;
			break;
		}
		MusicController.OnBehave += behaviorAction;
	}

	// --------------------------------------
	private	void	NeutralBehavior()
	{
	}

	// --------------------------------------
	private	void	PogoBehaviour()
	{
		// Pushes only while on the floor. Outside the ground area the push points toward the
		// area's centre on the XZ plane; inside it the direction is random and the strength is
		// finalPogoForce.
		if (!bouncing) {
			if (isOutside)
			{
				float	x = groundArea.transform.position.x - transform.position.x;
				float	z = groundArea.transform.position.z - transform.position.z;
				Vector2	direction = new Vector2(x, z).normalized * finalPogoForce;
				characterController.Move(direction);
			}
			else
			{
				Vector2	direction = Random.insideUnitCircle.normalized * finalPogoForce;
				characterController.Move(direction);
			}
		}
	}

	// --------------------------------------
	public void	OnBounce()
	{
		// Skips the push while already airborne, so one jump is not stacked on another.
		if (!bouncing && isBouncing && !neverBounce)
		{
			characterController.Bounce(finalBounceForce);
			bouncing = true;
		}
	}

	// --------------------------------------
	public void OnCollisionExit(Collision collision)
	{
		// Leaving the floor counts as airborne even without a bounce, for example after a pogo
		// push.
		if (collision.transform.tag == "Floor")
		{
			bouncing = true;
		}
	}

	// --------------------------------------
	public void OnCollisionEnter(Collision collision)
	{
		if (collision.transform.tag == "Floor")
		{
			bouncing = false;
		}
	}

	// --------------------------------------
	public void	OnTriggerExit(Collider collider)
	{
		// Only the assigned groundArea collider counts; other triggers are ignored.
		if (collider == groundArea)
		{
			isOutside = true;
		}
	}

	// --------------------------------------
	public void	OnTriggerEnter(Collider collider)
	{
		if (collider == groundArea)
		{
			isOutside = false;
		}
	}

	// --------------------------------------
	public	void	SetGroundArea(Collider collider)
	{
		groundArea = collider;
	}
}
