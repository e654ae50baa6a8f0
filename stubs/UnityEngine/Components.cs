// Stand-in for the Unity engine: assets and engine components (audio, particles, animation, lights,
// renderers, camera, colliders). Nothing is drawn or simulated; audio writes a line instead of sounding.
using System;
using UnityEngine.Audio;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;
        public float pitch = 1;
        public int priority = 128;
        public bool playOnAwake = true;
        public AudioMixerGroup outputAudioMixerGroup;

        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            Report(clip, loop);
        }

        public void Stop() => isPlaying = false;

        // Nothing here pauses a source (the game never calls Pause), so there is no paused one to resume.
        public void UnPause() { }

        // Plays over the source without changing its clip.
        public void PlayOneShot(AudioClip oneShot) => Report(oneShot, false);

        // There is no sound device: each clip that starts writes one line.
        private void Report(AudioClip played, bool looped) =>
            Console.WriteLine($"audio: {name} [{outputAudioMixerGroup?.name}] plays {played?.name}{(looped ? " (loop)" : "")}");
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Animator : Component
    {
        internal string state;
        public void Play(string stateName) => state = stateName;
    }

    public class CanvasRenderer : Component
    {
        private float alpha = 1;
        public void SetAlpha(float value) => alpha = value;
        public float GetAlpha() => alpha;
    }

    public class Light : Component
    {
        public Color color = Color.white;
        public float intensity = 1;
    }

    public class Renderer : Component
    {
        public bool receiveShadows = true;
        public ShadowCastingMode shadowCastingMode = ShadowCastingMode.On;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Camera : Component
    {
        // The camera tagged MainCamera.
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
    }

    // No physics runs: the host makes contacts and sends them with SendMessage.
    public class Collision
    {
        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
        public Vector3 relativeVelocity { get; }

        public Collision(GameObject other, Vector3 relativeVelocity)
        {
            gameObject = other;
            this.relativeVelocity = relativeVelocity;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        public AudioMixerGroup(string name) { this.name = name; }
    }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On }
}
