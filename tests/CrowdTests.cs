using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

public class CrowdTests : EngineTest
{
    private readonly MetalheadSpawner spawner;
    private readonly Transform crowd;

    // The Concert with its music running, a spawner with a metalhead prefab and a circle of death test.
    public CrowdTests()
    {
        // A fixed seed makes spawn positions and behaviours repeat on every run, and the asserts
        // that pick a hopper or count Pogo metalheads rely on it.
        Random.InitState(3);
        LoadConcert();
        GameObject prefab = Engine.Prefab("Metalhead");
        Make("CloudSystem", prefab, null, typeof(ParticleSystem), typeof(CloudSystemController));
        GameObject body = Make("Body", prefab, null, typeof(SpriteRenderer));
        Make("Head", body, null, typeof(SpriteRenderer));
        GameObject arms = Make("Arms", body, null);
        Make("Arm_left", arms, null, typeof(SpriteRenderer));
        Make("Arm_right", arms, null, typeof(SpriteRenderer));
        Make("Foot", prefab, null, typeof(SpriteRenderer));
        prefab.AddComponent<CharacterController>();
        Engine.Set(prefab.AddComponent<MetalheadController>(), "baseBounceForce", 5f);
        MetalheadRenderer looks = prefab.AddComponent<MetalheadRenderer>();
        // Every part list shares one Blank sprite, so whichever entry the renderer picks, the
        // head's sprite is named Blank.
        looks.heads = looks.body = looks.armL = looks.armR = looks.foot = new[] { new Sprite("Blank") };
        looks.castShadow = false;

        spawner = Make("Spawner", null, null, typeof(MetalheadSpawner), typeof(BoxCollider)).GetComponent<MetalheadSpawner>();
        spawner.metalHead = prefab;
        spawner.quantity = 4;
        crowd = new GameObject("Crowd").transform;
        GameObject test = Make("CircleOfDeathTest", null, null, typeof(CircleOfDeathCreator), typeof(CircleOfDeathTest));
        Engine.Set(test.GetComponent<CircleOfDeathTest>(), "circleOfDeathCreator", test.GetComponent<CircleOfDeathCreator>());
    }

    /// <summary>
    /// Each access searches Crowd again, so an index taken from one result is valid on another only
    /// while the child order stays the same.
    /// </summary>
    private MetalheadController[] Metalheads => crowd.gameObject.GetComponentsInChildren<MetalheadController>();

    private static void Land(MetalheadController metalhead) =>
        metalhead.SendMessage("OnCollisionEnter", new Collision(new GameObject("Floor") { tag = "Floor" }, Vector3.zero));

    [Fact]
    public void TheCrowdSpawnsHopsOnTheBeatAndPogoes()
    {
        spawner.Spawn(crowd, 2);
        // The asserts expect one more metalhead than quantity: 4 gives 5 here, and in the later
        // tests 0 gives one and 1 gives two.
        Assert.Equal(5, Metalheads.Length);
        foreach (MetalheadController metalhead in Metalheads)
        {
            Vector3 p = metalhead.transform.position;
            Assert.Equal(1, p.y);
            // Positions must lie inside the ellipse with half-axes 40 along x and 5 along z. For x
            // 20 and z 4 the sum is 0.25 + 0.64 = 0.89.
            Assert.True(p.x / 40 * (p.x / 40) + p.z / 5 * (p.z / 5) <= 1.0001f);
            Assert.Equal(MetalheadController.Behavior.Pogo, metalhead.GetBehavior());
        }
        Engine.Frame();
        SpriteRenderer head = Metalheads[0].transform.Find("Body/Head").GetComponent<SpriteRenderer>();
        Assert.Equal("Blank", head.sprite.name);
        Assert.Equal(ShadowCastingMode.Off, head.shadowCastingMode);

        // The first beat (0.5 s) steps each one aside and starts a hop, but for those that never bounce.
        Vector3[] starts = Metalheads.Select(metalhead => metalhead.transform.position).ToArray();
        Engine.Run(0.6f);
        // FindIndex gives -1 when no one is above y 1, and indexing with -1 throws, so the test
        // needs at least one hopper 0.6 s in.
        int hopper = System.Array.FindIndex(Metalheads, metalhead => metalhead.transform.position.y > 1);
        MetalheadController one = Metalheads[hopper];
        Vector3 start = starts[hopper];
        Engine.Run(1);
        Vector3 stepped = one.transform.position;
        Assert.Equal(1, stepped.y);
        Assert.True(new Vector2(stepped.x - start.x, stepped.z - start.z).magnitude > 1);

        // No hop and no step until a floor contact.
        Engine.Run(1);
        // ToString rounds to two decimals, so drift below about 0.005 per axis still passes.
        Assert.Equal(stepped.ToString(), one.transform.position.ToString());
        Land(one);
        Engine.Run(0.6f);
        Assert.True(one.transform.position.y > 1);

        // A metalhead that is destroyed leaves the music's events.
        Object.Destroy(one.gameObject);
        Engine.Frame();
        Assert.DoesNotContain(one, Listeners("OnBounce").Concat(Listeners("OnBehave")));
    }

    [Fact]
    public void ThePogoRatioSetsTheShareOfPogoAndSomeOfEachKindNeverHop()
    {
        spawner.quantity = 39;
        spawner.Spawn(crowd, 0.1f);
        // With 40 metalheads and 0.1, between 1 and 10 must be Pogo, which leaves room for the
        // random draw.
        Assert.InRange(Metalheads.Count(metalhead => metalhead.GetBehavior() == MetalheadController.Behavior.Pogo), 1, 10);

        Engine.Run(0.6f);
        // A key with no entries yields an empty sequence, so a missing group fails Contains rather
        // than throwing.
        ILookup<bool, MetalheadController.Behavior> hopped = Metalheads.ToLookup(metalhead => metalhead.transform.position.y > 1, metalhead => metalhead.GetBehavior());
        Assert.Contains(MetalheadController.Behavior.Neutral, hopped[true]);
        Assert.Contains(MetalheadController.Behavior.Neutral, hopped[false]);
        Assert.Contains(MetalheadController.Behavior.Pogo, hopped[false]);
    }

    [Fact]
    public void APogoMetalheadOutsideItsGroundAreaStepsBackTowardsIt()
    {
        spawner.quantity = 0;
        spawner.Spawn(crowd, 2);
        MetalheadController metalhead = Metalheads[0];
        metalhead.transform.position = new Vector3(30, 1, 0);
        metalhead.SendMessage("OnTriggerExit", spawner.GetComponent<BoxCollider>());

        Engine.Run(1.1f);
        // Starting from x 30, the metalhead must end at least 3 units nearer the origin without
        // passing it, and z must stay 0 to three decimal places.
        Assert.InRange(metalhead.transform.position.x, 0, 27);
        Assert.Equal(0, metalhead.transform.position.z, 3);
    }

    [Fact]
    public void CircleOfDeathTestKeyMakesTheNearCrowdRunAround()
    {
        spawner.quantity = 1;
        spawner.Spawn(crowd, 0);
        MetalheadController near = Metalheads[0], far = Metalheads[1];
        near.transform.position = new Vector3(5, 1, 0);
        far.transform.position = new Vector3(30, 1, 0);
        Engine.Frame();

        Hold("a", 1);
        Assert.True(near.Busy && !far.Busy);
        Assert.True(near.transform.Find("CloudSystem").GetComponent<ParticleSystem>().isPlaying);
        Assert.True(near.transform.position.z > 1);
        // The x–z distance from the world origin must round to 5 at zero decimals, roughly 4.5 to
        // 5.5, which is the near one's starting radius.
        Assert.Equal(5, new Vector2(near.transform.position.x, near.transform.position.z).magnitude, 0);
        Assert.Equal((30f, 0f), (far.transform.position.x, far.transform.position.z));

        // A second circle takes no one who is busy: the runner stops when the first one ends.
        Hold("a", 0.1f);
        Engine.Run(7);
        Assert.False(near.Busy);
        Assert.False(near.transform.Find("CloudSystem").GetComponent<ParticleSystem>().isPlaying);
        Vector3 stopped = near.transform.position;
        Engine.Run(0.3f);
        Assert.Equal(stopped.ToString(), near.transform.position.ToString());
    }
}
