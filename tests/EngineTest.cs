using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test on an empty engine. MusicController's static events outlive scenes, as in Unity,
/// so the handlers of earlier tests' objects are dropped too.
/// </summary>
public abstract class EngineTest
{
    protected EngineTest()
    {
        Engine.Reset();
        foreach (FieldInfo field in typeof(MusicController).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
        {
            if (typeof(Delegate).IsAssignableFrom(field.FieldType)) field.SetValue(null, null);
        }
    }

    // The scripts whose handlers one of MusicController's static events holds.
    protected static object[] Listeners(string musicEvent) =>
        (typeof(MusicController).GetField(musicEvent, BindingFlags.Static | BindingFlags.NonPublic).GetValue(null) as Delegate)
            ?.GetInvocationList().Select(handler => handler.Target).ToArray() ?? new object[0];

    protected static void Load(string name, Action build)
    {
        Engine.AddScene(name, build);
        SceneManager.LoadScene(name);
    }

    protected static GameObject LoadConcert()
    {
        Concert.Register();
        SceneManager.LoadScene("Concert");
        return GameObject.Find("Player");
    }

    protected static GameObject Make(string name, GameObject parent, string tag, params Type[] components) =>
        Concert.Make(name, parent, tag, components);

    protected static void Hold(string key, float seconds)
    {
        Engine.KeyDown(key);
        Engine.Run(seconds);
        Engine.KeyUp(key);
    }

    // What the game writes to standard output while action runs.
    protected static string Output(Action action)
    {
        TextWriter console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    protected static AudioSource Channel(string channel) =>
        Array.Find(GameObject.Find("SoundManager").GetComponentsInChildren<AudioSource>(), s => s.outputAudioMixerGroup.name == channel);
}
