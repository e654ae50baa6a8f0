// The start: plays the part of Unity, which loads the scene and calls the scripts. It loads the
// "Concert" scene, then reads lines "KEY SECONDS" (hold KEY for that much game time) or "SECONDS"
// (just run) from standard input, and ends with the player's position, beer and health.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Concert.Register();
SceneManager.LoadScene("Concert");
string line;
while ((line = Console.ReadLine()) != null)
{
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    if (words.Length > 1) Engine.KeyDown(words[0]);
    Engine.Run(float.Parse(words[words.Length - 1], CultureInfo.InvariantCulture));
    if (words.Length > 1) Engine.KeyUp(words[0]);
}
GameObject player = GameObject.Find("Player");
PlayerController playerController = player.GetComponent<PlayerController>();
Console.WriteLine($"player at {player.transform.position}, beer {playerController.GetBeerQuantity()}, health {playerController.GetHealthQuantity()}");

/// <summary>
/// The "Concert" scene as the Unity scene holds it: camera, sound channels, music tracks, a
/// spotlight, the HUD, the game controller and the player.
/// </summary>
public static class Concert
{
    public static void Register() => Engine.AddScene("Concert", Build);

    private static void Build()
    {
        GameObject camera = Make("Main Camera", null, "MainCamera", typeof(Camera), typeof(CameraShake));
        camera.transform.position = new Vector3(0, 10, -5);

        SoundManager soundManager = Make("SoundManager", null, "SoundManager", typeof(SoundManager)).GetComponent<SoundManager>();
        foreach (string channel in new[] { "music", "ambiant", "playerHit", "fillBeer" })
        {
            soundManager.audioSourcesStore.dictionary.Add(channel, new AudioMixerGroup(channel));
        }

        GameObject music = Make("MusicController", null, null, typeof(MusicController));
        Engine.Set(music.GetComponent<MusicController>(), "startMusic", "Intro");
        Track(music, "Intro", 0.5f, 0.5f, new[] { 1f, 0.5f }, 0.25f, 2, new Color(1, 0, 0));
        Track(music, "Idle", 0, 1, new[] { 1f }, 0, 4, new Color(0, 0, 1));
        Track(music, "Pogo", 0, 0.4f, new[] { 0.4f }, 0.2f, 0.8f, new Color(1, 0.5f, 0));
        Track(music, "CircleOfDeath", 0, 0.3f, new[] { 0.3f, 0.6f }, 0.3f, 1.2f, new Color(1, 0, 1));
        Track(music, "WallOfDeath", 1, 0.3f, new[] { 0.3f }, -1, 0.6f, new Color(1, 1, 1));
        Track(music, "Outro", 0, 1, new[] { 2f }, 0, 0, new Color(0, 1, 0));

        SpotlightController spotlight = Make("Spotlight", null, null, typeof(SpotlightController)).GetComponent<SpotlightController>();
        Engine.Set(spotlight, "angleZMin", 10f);
        Engine.Set(spotlight, "angleZMax", 30f);
        Engine.Set(spotlight, "angleXMin", 5f);
        Engine.Set(spotlight, "angleXMax", 20f);

        GameObject ui = Make("UIRoot", null, "UIRoot", typeof(HUD));
        Engine.Set(ui.GetComponent<HUD>(), "message", Make("Message", ui, null, typeof(Text)).GetComponent<Text>());
        Make("GameController", null, "GameController", typeof(GameController));

        GameObject player = Make("Player", null, null, typeof(CharacterController), typeof(PlayerController), typeof(PlayerInputController));
        player.transform.position = new Vector3(0, 1, 11);
        Engine.Set(player.GetComponent<PlayerController>(), "hitSounds", new[] { new AudioClip("Hit1"), new AudioClip("Hit2") });
        Engine.Set(player.GetComponent<PlayerController>(), "beerRefillSound", new AudioClip("BeerRefill"));
        Make("Renderer", player, null, typeof(Animator), typeof(SpriteRenderer));
        Make("BeerSystem", player, null, typeof(ParticleSystem));
        Make("BeerRefillSystem", player, null, typeof(ParticleSystem));
        Make("FrontBeerPosition", player, null).transform.localPosition = new Vector3(0, 0, -0.5f);
        Make("BackBeerPosition", player, null).transform.localPosition = new Vector3(0, 0, 0.5f);
    }

    // A track: a child of the MusicController with its MusicDesc and one clip of its name.
    private static void Track(GameObject music, string name, float delay, float bounceRhythm, float[] rhythm,
        float lightBlinkRhythm, float lightMoveRhythm, Color lightColor)
    {
        MusicDesc desc = Make(name, music, null, typeof(MusicDesc)).GetComponent<MusicDesc>();
        Engine.Set(desc, "delay", delay);
        Engine.Set(desc, "bounceRhythm", bounceRhythm);
        Engine.Set(desc, "rhythm", rhythm);
        Engine.Set(desc, "lightBlinkRhythm", lightBlinkRhythm);
        Engine.Set(desc, "lightMoveRhythm", lightMoveRhythm);
        Engine.Set(desc, "lightColor", lightColor);
        Engine.Set(desc, "music", new[] { new AudioClip(name) });
    }

    // An object with its tag and components, under parent (or at the root).
    public static GameObject Make(string name, GameObject parent, string tag, params Type[] components)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent?.transform);
        go.tag = tag ?? go.tag;
        foreach (Type type in components)
        {
            typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(type).Invoke(go, null);
        }
        return go;
    }
}
