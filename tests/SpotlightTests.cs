/*
 * Checks the concert's spotlights and billboard against the music's events. The main test adds a
 * static spotlight beside the scene's moving one. It steps 350 frames while recording every
 * intensity and rotation seen, then destroys the moving spotlight and inspects the event listener
 * lists. The other tests force a track and rotate the camera.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SpotlightTests : EngineTest
{
    [Fact]
    public void ASpotlightBlinksSweepsAndFadesToTheTrackColour()
    {
        LoadConcert();
        GameObject still = Make("StaticSpotlight", null, null, typeof(SpotlightController));
        Engine.Set(still.GetComponent<SpotlightController>(), "isStatic", true);
        still.transform.rotation = Quaternion.Euler(10, 0, 0);
        Light stillLight = still.GetComponent<Light>();
        stillLight.intensity = 0.5f;
        Light light = GameObject.Find("Spotlight").GetComponent<Light>();
        Transform spot = light.transform;

        Engine.Frame();
        // Before any colour change, the light starts black.
        Assert.Equal(Color.black, light.color);
        var intensities = new HashSet<float>();
        var rotations = new HashSet<string>();
        for (int frame = 0; frame < 350; frame++)
        {
            Engine.Frame();
            intensities.Add(light.intensity);
            rotations.Add(spot.rotation.ToString());
        }

        // The 4 s check of the Intro fades towards its red over 2 s.
        Assert.Equal(new Color(1, 0, 0), light.color);
        Assert.Equal(new HashSet<float> { 0, 1 }, intensities);
        // Blinks switch the intensity strictly between 0 and 1, while the sweep produces many
        // distinct rotations.
        Assert.True(rotations.Count > 100);
        Assert.Equal(Quaternion.Euler(10, 0, 0).ToString(), still.transform.rotation.ToString());
        // The static spotlight ignores both blink and sweep: it keeps the rotation, colour and 0.5
        // intensity it was given.
        Assert.Equal((Color.white, 0.5f), (stillLight.color, stillLight.intensity));

        // A spotlight that is destroyed leaves the music's events.
        SpotlightController spotlight = spot.GetComponent<SpotlightController>();
        Object.Destroy(spot.gameObject);
        Engine.Frame();
        Assert.DoesNotContain(spotlight, Listeners("OnLightBlink").Concat(Listeners("OnLightMove")).Concat(Listeners("OnMusicChanged")));
    }

    [Fact]
    public void ABlinkRhythmOfMinusOneKeepsTheLightOff()
    {
        LoadConcert();
        Light light = GameObject.Find("Spotlight").GetComponent<Light>();
        Engine.Run(0.1f);
        GameObject.Find("MusicController").GetComponent<MusicController>().ForceMusic("WallOfDeath");
        // Forcing the track does not turn the light off at once. The 0.6 s run lets the -1 rhythm
        // take effect before each of the 100 frames is checked.
        Assert.Equal(1, light.intensity);

        Engine.Run(0.6f);
        for (int frame = 0; frame < 100; frame++)
        {
            Engine.Frame();
            Assert.Equal(0, light.intensity);
        }
    }

    [Fact]
    public void TheBillboardTakesItsRotationFromTheMainCamera()
    {
        LoadConcert();
        GameObject.Find("Main Camera").transform.rotation = Quaternion.Euler(40, 0, 0);
        // The billboard is added after the camera is tilted, and its own yaw of 30 must survive
        // the update.
        Transform billboard = Make("Billboard", null, null, typeof(OrientationController)).transform;
        billboard.rotation = Quaternion.Euler(0, 30, 0);

        // The camera's pitch, the billboard's own yaw and roll, every frame.
        Engine.Run(0.04f);
        Assert.Equal(Quaternion.Euler(40, 30, 0).ToString(), billboard.rotation.ToString());
    }
}
