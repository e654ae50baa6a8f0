/*
 * Turns a serialized map of channel names to mixer groups into one AudioSource per name. All of
 * them are added to this object in Awake and routed to their group. Every public method looks the
 * source up by that name: setters and playback calls do nothing for an unknown name, while the
 * getters log a warning and return -1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class SoundManager : MonoBehaviour
{

[SerializeField]
public StringAmgDictionary audioSourcesStore = SerializableDictionary<string, AudioMixerGroup>.New<StringAmgDictionary>();

[SerializeField]
private Dictionary<string, AudioSource> audioSources = new Dictionary<string, AudioSource>();




	/// <summary>
	/// Read-only view of the store's dictionary, which is filled by deserialization or by the New
	/// factory.
	/// </summary>
	private Dictionary<string, AudioMixerGroup> audioSourcesGroups
	{
        get { return audioSourcesStore.dictionary; }
	}




	public static SoundManager GetSoundManager()
	{
		return GameObject.FindGameObjectWithTag("SoundManager").
				GetComponent<SoundManager>();
	}




	private void Awake()
	{
        foreach (KeyValuePair<string, AudioMixerGroup> entry in audioSourcesGroups)
		{
			// Sources stay silent until a method here plays them. Names come from a dictionary, so
			// Add never meets a duplicate key.
			AudioSource source = gameObject.AddComponent<AudioSource>();
			source.outputAudioMixerGroup = entry.Value;

			// to manually attach the sound we want to play
			source.playOnAwake = false;
			audioSources.Add(entry.Key, source);
        }
	}




	private void Update()
	{
		
	}




	public void setVolume(string source, float volume)
	{
        AudioSource instance;
        if (audioSources.TryGetValue(source, out instance))
		{
			instance.volume = volume;
		}
	}




	public float getVolume(string source)
	{
        AudioSource instance;
        if (audioSources.TryGetValue(source, out instance))
		{
			return (instance.volume);
		}
        Debug.LogWarning("Trying to access " + gameObject.name + " : " + source
						+ " but it does not exists...");

		// -1 lies outside the 0..1 volume range, so it marks a missing source.
		return (-1);
	}




	public int getPriority(string source)
	{
        AudioSource instance;
        if (audioSources.TryGetValue(source, out instance))
		{
			return (instance.priority);
		}
        Debug.LogWarning("Trying to access " + gameObject.name + " : " + source
						+ " but it does not exists...");

		return (-1);
	}




	public void setPriority(string source, int priority)
	{
        AudioSource instance;
        if (audioSources.TryGetValue(source, out instance))
		{
			instance.priority = priority;
		}
	}




	public void setPitch(string source, float pitch)
	{
        AudioSource instance;
        if (audioSources.TryGetValue(source, out instance))
		{
			instance.pitch = pitch;
		}
	}




	public float getPitch(string source)
	{
        AudioSource instance;
        if (audioSources.TryGetValue(source, out instance))
		{
			return (instance.pitch);
		}
        Debug.LogWarning("Trying to access " + gameObject.name + " : " + source
						+ " but it does not exists...");

		return (-1);
	}




	// replace clip is needed for some sound since there is no clip per sound
	public void PlaySound(string source, AudioClip clip,
						bool replace = false, bool loop = false)
	{
        AudioSource instance;
        if (audioSources.TryGetValue(source, out instance))
		{
			// Loop is set before either branch. With replace, the clip becomes the source's own
			// and restarts; otherwise PlayOneShot layers the clip over whatever is playing without
			// changing the source's clip.
			instance.loop = loop;
			if (replace)
			{
				instance.clip = clip;
				instance.Play();
			}
			else
			{
				instance.PlayOneShot(clip);
			}
		}
	}




	public void Restart(string source)
	{
        AudioSource instance;
        if (audioSources.TryGetValue(source, out instance))
		{
			// Plays the source's current clip from the start.
			instance.Play();
		}
	}




	public void Stop(string source)
	{
        AudioSource instance;
        if (audioSources.TryGetValue(source, out instance))
		{
			instance.Stop();
		}
	}




	public void Play(string source)
	{
        AudioSource instance;
        if (audioSources.TryGetValue(source, out instance))
		{
			// Resumes a paused source through UnPause; starting the clip over is done by Restart.
			instance.UnPause();
		}
	}

}
