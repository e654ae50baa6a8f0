/*
 * Drives the concert's player through input, collisions, triggers and game over, and checks
 * CameraShakeTest in a scene of its own. Keys are held for a given number of seconds, and
 * collisions and triggers are delivered with SendMessage. Console output is captured with Output
 * to match logged sounds, warnings and the final score. The asserts pin the numbers the player
 * keeps: beer and health starting at 100, speed 5, and the start position (0, 1, 11).
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayerTests : EngineTest
{
    [Fact]
    public void KeysMoveThePlayerAndPickItsAnimation()
    {
        GameObject player = LoadConcert();
        Animator animator = player.transform.Find("Renderer").GetComponent<Animator>();

        Hold("d", 1);
        // Starting from (0, 1, 11), one second of d at speed 5 moves x by 5.
        Assert.Equal(new Vector3(5, 1, 11).ToString(), player.transform.position.ToString());
        Assert.Equal("front", animator.state);

        Hold("up", 0.2f);
        // Moving up shows the back animation; the next frame, with no key pressed, switches to the
        // idle back one.
        Assert.Equal("back", animator.state);
        Engine.Frame();
        Assert.Equal("idle back", animator.state);

        // Diagonals are normalised: one second of z + q covers speed 5 in all.
        Vector3 start = player.transform.position;
        Engine.KeyDown("q");
        Hold("z", 1);
        Engine.KeyUp("q");
        Assert.Equal(5, (player.transform.position - start).magnitude, 3);
        Assert.True(player.transform.position.x < start.x && player.transform.position.z > start.z);
    }

    [Fact]
    public void AHitCostsBeerAndHealthShakesTheCameraAndSpraysBeer()
    {
        GameObject player = LoadConcert();
        PlayerController playerController = player.GetComponent<PlayerController>();
        Transform camera = GameObject.Find("Main Camera").transform;
        Text message = GameObject.Find("Message").GetComponent<Text>();
        var crowd = new GameObject("Metalhead");
        Hold("z", 0.1f);
        Vector3 rest = camera.localPosition;

        // An impulse of 8 takes 8 beer and half as much health, 4: 100 − 8 = 92 beer and 100 − 4 =
        // 96 health.
        string hit = Output(() => playerController.SendMessage("OnCollisionEnter", new Collision(crowd, new Vector3(8, 0, 0))));
        Assert.Equal(92, playerController.GetBeerQuantity());
        Assert.Equal(96, playerController.GetHealthQuantity());
        Assert.Matches(@"audio: SoundManager \[playerHit\] plays Hit\d\n", hit);
        // The spray plays at the facing (back) position.
        Assert.True(player.transform.Find("BackBeerPosition/BeerSystem").GetComponent<ParticleSystem>().isPlaying);
        Engine.Run(0.5f);
        Vector3 shaken = camera.localPosition - rest;
        // Halfway through the shake, the camera is displaced by more than zero and at most 2.
        // After 1.1 s in all, it is back at rest.
        Assert.True(shaken.magnitude > 0 && shaken.magnitude <= 2);
        Engine.Run(0.6f);
        Assert.Equal(rest.ToString(), camera.localPosition.ToString());

        // Losing the last of the beer shows the message for 3 s.
        playerController.SendMessage("OnCollisionEnter", new Collision(crowd, new Vector3(0, 0, 92)));
        Assert.Equal(0, playerController.GetBeerQuantity());
        Assert.Equal(50, playerController.GetHealthQuantity());
        Assert.Equal("I droped the beer! :'(", message.text);
        Engine.Run(3.1f);
        Assert.Equal("", message.text);
        Hold("d", 0.1f);
        // With the beer gone, the walking animation takes its NoBeer form.
        Assert.Equal("backNoBeer", player.transform.Find("Renderer").GetComponent<Animator>().state);

        string refill = Output(playerController.RefillBeer);
        Assert.Equal(100, playerController.GetBeerQuantity());
        Assert.Equal("A beer for the singer!", message.text);
        Assert.True(player.transform.Find("BackBeerPosition/BeerRefillSystem").GetComponent<ParticleSystem>().isPlaying);
        Assert.Contains("[fillBeer] plays BeerRefill", refill);

        // The floor is no hit.
        playerController.SendMessage("OnCollisionEnter", new Collision(new GameObject("Floor") { tag = "Floor" }, new Vector3(8, 0, 0)));
        Assert.Equal(100, playerController.GetBeerQuantity());
    }

    [Fact]
    public void APushLeavesTheAnimationAloneUntilItEnds()
    {
        GameObject player = LoadConcert();
        Animator animator = player.transform.Find("Renderer").GetComponent<Animator>();
        Engine.Frame();
        Assert.Equal("idle front", animator.state);

        // The push of 4 moves x to 1.2 within 0.3 s while z stays at 11. So the held s key neither
        // moves the player nor changes the animation until the push ends, and 0.4 s later the
        // front animation shows.
        player.transform.SendMessage("OnCollisionEnter", new Collision(new GameObject("Metalhead"), new Vector3(4, 0, 0)));
        Hold("s", 0.3f);
        Assert.Equal("idle front", animator.state);
        Assert.Equal(new Vector3(1.2f, 1, 11).ToString(), player.transform.position.ToString());
        Hold("s", 0.4f);
        Assert.Equal("front", animator.state);
    }

    [Fact]
    public void DeathStopsTheGameOnceWithTheScore()
    {
        GameObject player = LoadConcert();
        PlayerController playerController = player.GetComponent<PlayerController>();
        Engine.Run(1);
        GameObject trigger = Make("Difficulty", null, null, typeof(Difficulty), typeof(BoxCollider));
        Engine.Set(trigger.GetComponent<Difficulty>(), "multiplier", 2f);
        // Entering a Difficulty trigger with multiplier 2 doubles the per-step score gain used in
        // the total below.
        playerController.SendMessage("OnTriggerEnter", trigger.GetComponent<BoxCollider>());
        Engine.Run(1);
        playerController.BringBeer();
        Assert.Equal(0, playerController.GetBeerQuantity());

        var crowd = new GameObject("Metalhead");
        string output = Output(() =>
        {
            playerController.SendMessage("OnCollisionEnter", new Collision(crowd, new Vector3(200, 0, 0)));
            // A second deadly hit in the same batch must not end the game again; the single Game
            // over match below checks this.
            playerController.SendMessage("OnCollisionEnter", new Collision(crowd, new Vector3(200, 0, 0)));
            Engine.Run(1);
        });
        // 50 fixed steps x 0.01 x 2, then 1 x 100 beer.
        Match gameOver = Regex.Match(output, @"Game over! Final score: ([\d.]+)");
        Assert.Equal(101, float.Parse(gameOver.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture), 3);
        Assert.Single(Regex.Matches(output, "Game over"));
        // Game over freezes time by setting timeScale to 0.
        Assert.Equal(0, Time.timeScale);

        playerController.Reset();
        Assert.Equal(100, playerController.GetHealthQuantity());
        Assert.Equal(new Vector3(0, 1, 11).ToString(), player.transform.position.ToString());

        // Escape quits: the frame loop ends.
        float before = Time.unscaledTime;
        Hold("escape", 1);
        // Had the loop kept going, a full second of unscaled time would have passed. The 4-digit
        // tolerance leaves room only for a single step.
        Assert.Equal(before + Engine.Step, Time.unscaledTime, 4);
    }

    [Fact]
    public void WithoutAGameControllerThePlayerOnlyWarns()
    {
        PlayerController playerController = LoadConcert().GetComponent<PlayerController>();
        // The game controller is removed before any frame runs, so the player's next update finds
        // none.
        Object.DestroyImmediate(GameObject.Find("GameController"));

        string output = Output(() => Engine.Run(0.1f));
        Assert.Contains("Warning: No game controller!", output);
        Assert.DoesNotContain("Error", output);
        playerController.BringBeer();
        // BringBeer still empties the beer, and nothing in the run is logged as an error.
        Assert.Equal(0, playerController.GetBeerQuantity());
    }

    [Fact]
    public void CameraShakeTestShakesTheCameraWithItsValues()
    {
        Load("Shake", () =>
        {
            GameObject camera = Make("Main Camera", null, "MainCamera", typeof(Camera), typeof(CameraShake));
            GameObject test = Make("CameraShakeTest", null, null, typeof(CameraShakeTest));
            Engine.Set(test.GetComponent<CameraShakeTest>(), "cameraShake", camera.GetComponent<CameraShake>());
            Engine.Set(test.GetComponent<CameraShakeTest>(), "amount", 0.5f);
            Engine.Set(test.GetComponent<CameraShakeTest>(), "duration", 0.4f);
        });
        Transform camera = GameObject.Find("Main Camera").transform;

        Hold("a", 0.2f);
        // At 0.2 s into a 0.4 s shake of amount 0.5, the camera offset is non-zero and at most
        // 0.5. After 0.3 s more, the shake is over and the camera is back at the origin.
        Assert.InRange(camera.localPosition.magnitude, 0.0001f, 0.5f);
        Engine.Run(0.3f);
        Assert.Equal(Vector3.zero.ToString(), camera.localPosition.ToString());
    }
}
