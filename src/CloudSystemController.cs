/*
 * Starts and stops the ParticleSystem on this same GameObject; Awake caches it, so Play and Stop
 * depend on Awake having run first.
 */
using UnityEngine;

/// <summary>
/// Dust cloud under a running metalhead.
/// </summary>
public class CloudSystemController : MonoBehaviour
{
	private ParticleSystem	dust;

	// --------------------------------------
	void Awake ()
	{
		// Looked up once here, so each later Play or Stop call reuses it.
		dust = GetComponent<ParticleSystem>();
	}

	// --------------------------------------
	public void Play()
	{
		dust.Play();
	}

	// --------------------------------------
	public void Stop()
	{
		dust.Stop();
	}
}
