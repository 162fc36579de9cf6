using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

// The scene and the engine stand-in hold static state: one scene per test, no parallel runs.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds the example's scene for each test and gives input the way the engine passes it on.</summary>
public abstract class SceneTest
{
    protected static GameObject Car => GameObject.Find("datsun_no_bg");
    protected static CarControleScript Controls => Car.GetComponent<CarControleScript>();
    protected static CreateProceduralRoad Road => GameObject.Find("RoadHolder").GetComponent<CreateProceduralRoad>();
    protected static HSController Scores => GameObject.Find("SaveObject").GetComponent<HSController>();

    /// <summary>The scene's first frame (Awake, Start), with the score server's address set as the setting would.</summary>
    protected static void Start(string serverUrl = "", RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
    {
        GameScene.Build();
        Host.platform = platform;
        UnityEngine.Random.seed = 7;
        Scores.serverUrl = serverUrl;
        Host.Step();
    }

    protected static WheelCollider[] Wheels => new[] { Controls.FrontLeftWheel, Controls.FrontRightWheel, Controls.BackLeftWheel, Controls.BackRightWheel };

    /// <summary>Puts the car in the middle of a road segment (0..31 over both slots), above the road.</summary>
    protected static void PutCarOnSegment(int segment) =>
        Car.transform.position = (Road.vertices[segment * 4] + Road.vertices[segment * 4 + 3]) / 2 + Vector3.up;

    protected static void AssertNear(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 1E-3f);

    /// <summary>A key press releases the start lock.</summary>
    protected static void Drive()
    {
        Host.anyKeyDown = true;
        Host.Step();
    }

    protected static void Touch(string button)
    {
        Rect r = GameObject.Find(button).GetComponent<GUITexture>().GetScreenRect();
        Host.touches.Clear();
        Host.touches.Add(new Touch { position = new Vector2(r.x + r.width / 2, r.y + r.height / 2), fingerId = 1 });
    }

    protected static void HoldAndRelease(string button, float seconds)
    {
        Touch(button);
        StepSeconds(seconds);
        Host.touches.Clear();
        Host.Step();
    }

    /// <summary>Ends the run with these coins, as a fall does, and waits for the score screen.</summary>
    protected static void EndRunWith(int coins)
    {
        Controls.goldCoins = coins;
        Road.fellDown = 1;
        StepSeconds(0.5f);
    }

    protected static void Collide(GameObject target, Collider other, Vector3 relativeVelocity, Vector3 point) =>
        target.SendMessage("OnCollisionEnter", new Collision(other, relativeVelocity, point));

    protected static void StepSeconds(float seconds) => Host.Step(Mathf.RoundToInt(seconds / Host.frameTime));

    protected static ScoreServer StartServer(out string url)
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        url = "http://127.0.0.1:" + port;
        return new ScoreServer(port);
    }
}
