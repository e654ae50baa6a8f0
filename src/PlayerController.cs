/*
 * Holds the player's health, beer and score links. It picks walk and idle animations from the move
 * input, turns non-floor collisions into damage, beer loss, sound and camera shake, and adds
 * points through GameController. HUD, CameraShake, GameController and the named child objects are
 * all looked up in Start, and the other methods rely on them. Reset restores the starting values
 * for a new round.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
	[SerializeField]
	private	CameraShake cameraShake;
	[SerializeField]
	private	AudioClip	beerRefillSound;
	[SerializeField]
	private AudioClip[] hitSounds;
	[SerializeField]
	private	float healthQuantity = 100.0f;
	[SerializeField]
	private float beerQuantity = 100.0f;
	[SerializeField]
	private float shockFactor = 0.25f;
	[SerializeField]
	public Animator anim;
	[SerializeField]
	public bool isFacingBack;

	private ParticleSystem beerSystem;
	private ParticleSystem beerRefillSystem;
	private Transform frontBeerPosition;
	private Transform backBeerPosition;
	private SoundManager soundManager;
	private CharacterController characterController;
	private GameController gameController;
	/// <summary>
	/// Last multiplier read from a Difficulty trigger; 0 until the player enters one.
	/// </summary>
	private float currentMultiplier;
	private float lastMultiplier;
	private HUD hud;
	private bool isDead = false;
	private bool hasBeer = true;

	// --------------------------------------
	// Use this for initialization
	void Start ()
	{
		characterController = GetComponent<CharacterController>();
		//renderers
		foreach (Renderer child in gameObject.GetComponentsInChildren<Renderer>()) {
			child.receiveShadows = true;
			child.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
		}
		soundManager = SoundManager.GetSoundManager();
		//Hud
		GameObject	uiroot = GameObject.FindGameObjectWithTag("UIRoot");
		if (uiroot)
		{
			hud = uiroot.GetComponent<HUD>();
		}
		else
		{
			Debug.LogWarning("No HUD!");
		}
		//CameraShake
		cameraShake = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<CameraShake>();
		//GameController
		GameObject	gameController = GameObject.Find("GameController");
		if (gameController)
		{
			this.gameController = gameController.GetComponent<GameController>();
		}
		else
		{
			Debug.LogWarning("No game controller!");
		}
		anim = transform.Find("Renderer").GetComponent<Animator>();
		beerSystem = transform.Find("BeerSystem").GetComponent<ParticleSystem>();
		beerRefillSystem = transform.Find("BeerRefillSystem").GetComponent<ParticleSystem>();
		frontBeerPosition = transform.Find("FrontBeerPosition");
		backBeerPosition = transform.Find("BackBeerPosition");
	}

	// --------------------------------------
	// Update is called once per frame
	void Update ()
	{
	}

	// --------------------------------------
	void FixedUpdate()
	{
		if (gameController != null)
		{
			// Adds a small score every physics step, scaled by the difficulty zone the player is
			// in.
			gameController.AddPoints(0.01f, currentMultiplier);
		}
	}

	// --------------------------------------
	public void Move(float x, float z)
	{
		// A z of zero keeps the previous facing, so pure sideways movement keeps the last front or
		// back look.
		if (z > 0.0f)
		{
			isFacingBack = true;
		}
		else if (z < 0.0f)
		{
			isFacingBack = false;
		}
		// While the character is being pushed, the current animation is left playing.
		if (characterController.GetCurrentPushedTime() <= 0.0f)
		{
			// Example: x = 1, z = 0 after facing back plays the back walk; no input at all plays
			// the idle for the current facing.
			if((z > 0.0f || x != 0) && isFacingBack)//Facing Back Walking
			{
				// While the beer is carried, the animation with the beer is used.
				anim.Play(hasBeer ? "back" : "backNoBeer");
			}
			else if((z < 0.0f  || x != 0) && !isFacingBack)// Facing Front Walking
			{
				anim.Play(hasBeer ? "front" : "frontNoBeer");
			}
			else if(isFacingBack)//Idle Back
			{
				anim.Play(hasBeer ? "idle back" : "idle back NoBeer");			
			}
			else//Idle Front
			{
				anim.Play(hasBeer ? "idle front" : "idle front NoBeer");
			}
		}
	}

	public bool IsFacingBack()
	{
		return isFacingBack;
	}

	// --------------------------------------
	public	void	HelloText()
	{
		hud.ShowMessage(this.characterController, "I have to bring a beer to the singer!", 5.0f);
	}

	// --------------------------------------
	public	void	Die()
	{
		// The isDead flag makes StopGame run once per life until Reset clears it.
		if (gameController != null && !isDead)
		{
			Debug.Log("I am dead !! :( :( :( :(");
			isDead = true;
			gameController.StopGame();
		}
	}


	// --------------------------------------
	public void	RefillBeer()
	{
		hasBeer = true;
		beerQuantity = 100;
		// Only the beer values are restored when there is no HUD; the message, particles and sound
		// are skipped.
		if (hud)
		{
			hud.ShowMessage(this.characterController, "A beer for the singer!", 3.5f);
			if(IsFacingBack())
			{
				// Reparents the particle system to the anchor on the side the player faces, so the
				// effect appears at the beer.
				beerRefillSystem.transform.parent = backBeerPosition;
				beerRefillSystem.transform.localPosition = Vector3.zero;
			}
			else
			{
				beerRefillSystem.transform.parent = frontBeerPosition;
				beerRefillSystem.transform.localPosition = Vector3.zero;
			}
			beerRefillSystem.Play();
			soundManager.PlaySound("fillBeer", beerRefillSound, false, false);
		}
	}

	// --------------------------------------
	public void	BringBeer()
	{
		if (gameController != null)
		{
			// The remaining beer is the multiplier, so delivering a full 100 scores more than a
			// spilled one; the beer is then emptied.
			gameController.AddPoints(1.0f, beerQuantity);
		}
		hasBeer = false;
		beerQuantity = 0;
	}

	// --------------------------------------
	public float GetBeerQuantity()
	{
		return beerQuantity;
	}
	
	// --------------------------------------
	public float GetHealthQuantity()
	{
		return healthQuantity;
	}

	// --------------------------------------
	public void Reset()
	{
		// Restores a fresh round: full health and beer, alive again, and back at the spawn point.
		hasBeer = true;
		healthQuantity = 100.0f;
		beerQuantity = 100.0f;
		isDead = false;
		transform.position = new Vector3(0, 1, 11);
	}

	// --------------------------------------
	public void OnCollisionEnter(Collision collision)
	{
		// Only non-floor contacts hurt, so walking on the floor costs nothing.
		if (collision.gameObject.tag != "Floor")
		{
			AudioClip sound = hitSounds[Random.Range(0, hitSounds.Length)];
			soundManager.PlaySound("playerHit", sound, false, false);
			float	force = collision.relativeVelocity.magnitude;
			// Example: impact speed 8 with shockFactor 0.25 shakes by 2 for 1 second, takes 8 beer
			// and 4 health, and both are clamped at 0.
			cameraShake.ShakeCamera(force * shockFactor, force * shockFactor * 0.5f);
			beerQuantity -= force;
			healthQuantity -= force / 2;
			beerQuantity = Mathf.Max(beerQuantity, 0);
			healthQuantity = Mathf.Max(healthQuantity, 0);
			if(IsFacingBack())
			{
				beerSystem.transform.parent = backBeerPosition;
				beerSystem.transform.localPosition = Vector3.zero;
			}
			else
			{
				beerSystem.transform.parent = frontBeerPosition;
				beerSystem.transform.localPosition = Vector3.zero;
			}
			// The spill effect plays only while the player still carries beer.
			if (hasBeer)
			{
				beerSystem.Play();
			}
			// Death is checked first, so a fatal hit shows no dropped-beer message. The drop
			// message appears once because hasBeer turns false.
			if (healthQuantity <= 0)
			{
				Die();
			}
			else if (beerQuantity <= 0.0f && hasBeer == true)
			{
				this.hasBeer = false;
				hud.ShowMessage(this.characterController, "I droped the beer! :'(", 3.0f);
			}
		}
	}

	// --------------------------------------
	public	void	OnTriggerEnter(Collider other)
	{
		
		Difficulty	difficulty = other.gameObject.GetComponent<Difficulty>();
		if (difficulty != null)
		{
			// Only objects with a Difficulty component change the multiplier, and it keeps its
			// value after the player leaves the trigger.
			currentMultiplier = difficulty.GetMultiplier();
		}
	}
}
