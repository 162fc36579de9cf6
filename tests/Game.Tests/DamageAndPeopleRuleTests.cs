/*
 * Checks the edge cases of the game's rules on a built scene. Some tests cover which hits dent the
 * car and count as damage, and when the hitchhiker stays put. Others cover what running her over
 * costs and how a tap knocks her down. The rest cover how the score client behaves with a dead or
 * empty server and a low run, and how screen prompts are sized.
 */
using UnityEngine;
using Xunit;

/// <summary>The rules of body damage, the hitchhiker and the score client.</summary>
public class DamageAndPeopleRuleTests : SceneTest
{
    /// <summary>
    /// Three hits change neither vertex 7 nor the damage: 0.5 against a wall, 100 against the road
    /// holder and 74 against the terrain. After that, eighty 10-speed hits on the wall leave damage
    /// at 76, and two on a new collider add just one. Each hit is aimed at vertex 7's current,
    /// already dented position.
    /// </summary>
    [Fact]
    public void Slow_or_ignored_impacts_leave_the_body_and_one_collider_adds_damage_for_76_clamps_only()
    {
        Start();
        MeshDeformer deformer = Car.GetComponent<MeshDeformer>();
        Vector3 at = Car.transform.TransformPoint(deformer.permaVerts[7]);
        Collider wall = new GameObject("Wall", typeof(BoxCollider)).GetComponent<Collider>();
        Collide(Car, wall, new Vector3(0.5f, 0, 0), at);
        Collide(Car, GameObject.Find("RoadHolder").GetComponent<Collider>(), new Vector3(100, 0, 0), at);
        Collide(Car, Road.myTerrain.GetComponent<Collider>(), new Vector3(74, 0, 0), at);
        Assert.Equal(deformer.permaVerts[7], deformer.mesh.vertices[7]);
        Assert.Equal(0, Controls.carDamage);
        for (int i = 0; i < 80; i++) Collide(Car, wall, new Vector3(10, 0, 0), Car.transform.TransformPoint(deformer.mesh.vertices[7]));
        Assert.Equal(76, Controls.carDamage);
        Collider rock = new GameObject("Rock", typeof(BoxCollider)).GetComponent<Collider>();
        for (int i = 0; i < 2; i++) Collide(Car, rock, new Vector3(10, 0, 0), Car.transform.TransformPoint(deformer.mesh.vertices[7]));
        Assert.Equal(77, Controls.carDamage);
    }

    /// <summary>
    /// Spawns a lifter ahead along world x and finds it by its clone name. Find picks any match, so
    /// the tests destroy one lifter before making the next.
    /// </summary>
    static GameObject Hitchhiker(float ahead)
    {
        Vector3 car = Car.transform.position;
        Road.addLifter(car.x + ahead, car.y, car.z);
        return GameObject.Find("LadyLifter2(Clone)");
    }

    /// <summary>
    /// Each case breaks one condition. The car at 5 units per second is near but too fast, and the
    /// stopped car is 6 units away, past 5. In both, Walking stays 0 and timeScale stays 1.
    /// </summary>
    [Fact]
    public void The_hitchhiker_waits_for_a_car_under_15_kmh_within_5_units()
    {
        Start();
        Car.GetComponent<Rigidbody>().velocity = Car.transform.right * 5;
        GameObject near = Hitchhiker(3);
        Host.Step();
        Assert.Equal(0, near.GetComponent<Animator>().GetInteger("Walking"));
        UnityEngine.Object.Destroy(near);
        Host.Step();
        Car.GetComponent<Rigidbody>().velocity = Vector3.zero;
        GameObject far = Hitchhiker(6);
        Host.Step();
        Assert.Equal(0, far.GetComponent<Animator>().GetInteger("Walking"));
        Assert.Equal(1f, Time.timeScale);
    }

    /// <summary>
    /// A 5-speed collision makes her rigidbody non-kinematic and switches off her animator and box
    /// collider. Running her over through ColliderBottom takes 50 from 30 coins and stops at 0, and
    /// the OUCH label shows on the next step. A click at the screen centre, with her 2.5 units in
    /// front of the camera, knocks her over too.
    /// </summary>
    [Fact]
    public void Hitting_running_over_or_tapping_the_hitchhiker_knocks_her_over_and_running_over_costs_50_down_to_zero()
    {
        Start();
        Controls.goldCoins = 30;
        GameObject hit = Hitchhiker(6);
        Host.Step();
        Collide(Car, hit.GetComponent<Collider>(), new Vector3(5, 0, 0), hit.transform.position);
        Assert.False(hit.rigidbody.isKinematic);
        Assert.False(hit.GetComponent<Animator>().enabled);
        Assert.False(hit.GetComponent<BoxCollider>().enabled);
        hit.SendMessage("OnTriggerEnter", GameObject.Find("ColliderBottom").GetComponent<Collider>());
        Assert.Equal(0, Controls.goldCoins);
        Host.Step();
        Assert.Contains("OUCH! -50!!!", Host.labels);
        UnityEngine.Object.Destroy(hit);
        StepSeconds(1.5f);
        Transform camera = GameObject.Find("Main Camera").transform;
        Vector3 front = camera.position + camera.forward * 2.5f;
        Road.addLifter(front.x, front.y, front.z);
        GameObject tapped = GameObject.Find("LadyLifter2(Clone)");
        Host.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        Host.mouseDown = true;
        Host.Step();
        Assert.False(tapped.rigidbody.isKinematic);
        Assert.False(tapped.GetComponent<Animator>().enabled);
    }

    /// <summary>
    /// The first server is disposed before Start, so its URL answers nothing. That leaves no record
    /// (-1) and no scores. A running but empty server also resets a fetchedScore of 5 to -1.
    /// </summary>
    [Fact]
    public void With_the_server_down_or_empty_there_is_no_record_and_no_position()
    {
        string url;
        using (StartServer(out url)) { }
        Start(url);
        Scores.StartCoroutine(Scores.checkScores());
        Host.Step();
        Assert.Equal(-1, Scores.fetchedScore);
        Assert.Equal(0, Scores.lengthofscores);
        using (StartServer(out url))
        {
            GameScene.Build();
            Scores.serverUrl = url;
            Scores.fetchedScore = 5;
            Scores.StartCoroutine(Scores.checkScores());
            Host.Step();
            Assert.Equal(-1, Scores.fetchedScore);
        }
    }

    /// <summary>
    /// A 10 beats neither the personal best of 50 nor the server's 100, so the record text stays
    /// hidden. At 25 or less it is not posted, and after 2.5 seconds the road restarts with one
    /// patch.
    /// </summary>
    [Fact]
    public void A_run_without_a_record_shows_no_score_text_and_a_run_of_25_or_less_is_not_posted()
    {
        using (StartServer(out string url))
        {
            new WWW(url + "/add?name=rival&score=100");
            Start(url);
            CarControleScript.currStageBest = 50;
            EndRunWith(10);
            Assert.False(Road.nextlevelobj.GetComponent<GUIText>().enabled);
            StepSeconds(2.5f);
            Assert.DoesNotContain("\t10\n", new WWW(url + "/top").text);
            Assert.Equal(1, Road.RGLevels.eventroadsInserted);
        }
    }

    /// <summary>
    /// The prompt comes out 75 by 75, and the 400 by 100 wheel about 138 by 34, keeping its 4:1
    /// shape. Both sit 10 pixels from the left, and their tops meet at 515 + 75 = 556 + 34 = 590.
    /// </summary>
    [Fact]
    public void Screen_fitting_takes_an_eighth_of_the_limiting_side()
    {
        Start();
        GameObject prompt = GameObject.Find("TouchToStart");
        prompt.GetComponent<TouchtoStartScript>().ScaleImage();
        Rect tall = prompt.GetComponent<GUITexture>().pixelInset;
        Assert.Equal(new[] { 10f, 515, 75, 75 }, new[] { tall.x, tall.y, tall.width, tall.height });
        GameObject wheel = GameObject.Find("Ratti");
        wheel.GetComponent<GUITexture>().texture = new Texture2D(400, 100);
        wheel.GetComponent<RattiScript>().ScaleImage();
        Rect wide = wheel.GetComponent<GUITexture>().pixelInset;
        Assert.Equal(new[] { 10f, 556, 138, 34 }, new[] { wide.x, wide.y, wide.width, wide.height });
    }
}
