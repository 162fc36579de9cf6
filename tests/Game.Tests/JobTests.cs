/*
 * Runs each job of the game through the scene one host frame at a time and checks it by its
 * visible results. The jobs are road and terrain building, keyboard and touch controls, jumps,
 * damage, recovery, run ends and records. They also include the HUD, camera, sound, menu, people,
 * rivals, upgrades, trees and the score service. Every test begins with Start, and tests that use
 * the score service pass the URL from StartServer, whose using block wraps the test. Input is
 * faked by writing Host's axes, buttons, touches and mouse fields before a Step. Results are read
 * back from script fields, meshes, Host.labels and Host.drawn.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a job of the game, through the example's scene and the stand-in's frame loop.</summary>
public class JobTests : SceneTest
{
    /// <summary>
    /// Road.vertices holds four vertices per segment, and the first patch fills segments 0 to 15.
    /// So index 15*4+1 = 61 is set while 16*4+1 = 65 is still zero. The car rests 3 units above the
    /// mean height of segment 2's four vertices, locked with startinglock 1.
    /// </summary>
    [Fact]
    public void Start_builds_the_first_patch_with_terrain_items_and_light_and_places_the_locked_car()
    {
        Start();
        Assert.NotEqual(Vector3.zero, Road.vertices[15 * 4 + 1]);
        Assert.Equal(Vector3.zero, Road.vertices[16 * 4 + 1]);
        Assert.Equal(Road.vertices.ToArray(), GameObject.Find("RoadHolder").GetComponent<MeshFilter>().mesh.vertices);
        Mesh terrain = Road.myTerrain.GetComponent<MeshFilter>().mesh;
        // Terrain rows hold 8 vertices, so 1*8+3 is row 1's fourth vertex. Its height must differ
        // from road vertex 4, the first of segment 1.
        Assert.NotEqual(Road.vertices[4].y, terrain.vertices[1 * 8 + 3].y);
        Assert.True(terrain.colors[0].g >= 0.6f);
        Assert.NotEmpty(GameObject.FindGameObjectsWithTag("coin").Concat(GameObject.FindGameObjectsWithTag("rock")));
        Assert.Equal(0.65f, GameObject.Find("Directional light").GetComponent<Light>().intensity, 4);
        Assert.Equal(0.6f, Road.dayColor.r, 4);
        AssertNear(Road.StartPositionforPlayer, Car.transform.position);
        Assert.Equal(Road.vertices.Skip(2 * 4).Take(4).Average(v => v.y) + 3, Car.transform.position.y, 3);
        Assert.Equal(1, Controls.startinglock);
    }

    /// <summary>
    /// The second patch fills segments 16 to 31 (index 31*4+1 = 125 is set), and eventroadsInserted
    /// becomes 2. The coin placed 5000 units away has no ground under it and is destroyed, so it
    /// compares equal to null afterwards.
    /// </summary>
    [Fact]
    public void A_car_four_segments_into_the_newest_slot_gets_the_next_patch_and_items_without_ground_go()
    {
        Start();
        var stray = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("GoldCoin_prefab"));
        stray.tag = "coin";
        stray.transform.position = new Vector3(5000, 0, 5000);
        PutCarOnSegment(6);
        Host.Step();
        Assert.Equal(2, Road.RGLevels.eventroadsInserted);
        Assert.NotEqual(Vector3.zero, Road.vertices[31 * 4 + 1]);
        Assert.True(stray == null);
        // The new slot's first terrain row, left and right, is the first slot's closing row.
        for (int j = 0; j < 8; j++)
        {
            // Each slot holds 17 rows of 8 on the left, then 17 rows of 8 on the right, which is
            // 272 vertices. Slot 0's last left row starts at 16*8 = 128 and slot 1's first at
            // 2*17*8 = 272. On the right side, 17*8+16*8 = 264 pairs with 272+136 = 408.
            Assert.Equal(Road.terrainvertices[16 * 8 + j], Road.terrainvertices[2 * 17 * 8 + j]);
            Assert.Equal(Road.terrainvertices[17 * 8 + 16 * 8 + j], Road.terrainvertices[2 * 17 * 8 + 17 * 8 + j]);
        }
    }

    /// <summary>
    /// With both back wheels at rpm 1000, EngineRPM reads 1000 * 3.21 = 3210. The expected torque
    /// of 200*3.21*100 = 64200 and pitch of 3210/7000 + 0.5 ≈ 0.9586 use the same 3.21 factor. Two
    /// steps holding Jump then put 35000 of brake torque on the back wheel.
    /// </summary>
    [Fact]
    public void Keys_release_the_lock_and_give_torque_steering_handbrake_engine_pitch_and_headlight()
    {
        Start();
        Host.axes["Vertical"] = 1;
        Host.axes["Horizontal"] = 0.5f;
        Controls.BackLeftWheel.rpm = Controls.BackRightWheel.rpm = 1000;
        Drive();
        Host.Step();
        Assert.Equal(0, Controls.startinglock);
        Assert.Equal(200 * 3.21f * 100, Controls.BackLeftWheel.motorTorque, 1);
        Assert.Equal(35f, Controls.FrontLeftWheel.steerAngle, 3);
        Assert.Equal(3210f, Controls.EngineRPM, 1);
        Assert.Equal(3210f / 7000 + 0.5f, Car.GetComponent<AudioSource>().pitch, 4);
        AssertNear(GameObject.Find("LightHolder").transform.position, Controls.drivingLight.transform.position);
        Host.buttons.Add("Jump");
        Host.Step(2);
        Assert.Equal(35000f, Controls.BackLeftWheel.brakeTorque);
        // Reversing while rolling forward gives five times the reverse torque, however many
        // physics steps one frame has.
        Host.buttons.Clear();
        Host.axes["Vertical"] = -1;
        Host.Step(2);
        // The car is given 5 units per second along its right axis. Calling FixedUpdate twice by
        // hand must leave the same torque, 200*3.21*-5*100 = -321000, with nothing doubled or
        // added up.
        Car.GetComponent<Rigidbody>().velocity = Car.transform.right * 5;
        Controls.FixedUpdate();
        Controls.FixedUpdate();
        Assert.Equal(200 * 3.21f * -5 * 100, Controls.BackLeftWheel.motorTorque, 1);
    }

    /// <summary>
    /// On Android, the touch-to-start prompt shows until the gas pedal is touched. That first step
    /// clears startinglock, sets amountofGas to 1 and hides the prompt. A tilt of 0.5 on x gives a
    /// 45 degree steer angle. A brake hold of 1 then takes 3 coins, 10 down to 7, and shows "-3".
    /// </summary>
    [Fact]
    public void Pedals_and_tilt_drive_a_touch_device_and_releasing_the_brake_costs_coins()
    {
        Start(platform: RuntimePlatform.Android);
        GUITexture prompt = GameObject.Find("TouchToStart").GetComponent<GUITexture>();
        Assert.True(prompt.enabled);
        Touch("GasPedal");
        Host.Step();
        Assert.Equal(0, Controls.startinglock);
        Assert.Equal(1f, Controls.amountofGas);
        Assert.False(prompt.enabled);
        Host.acceleration = new Vector3(0.5f, 0, 0);
        Host.Step();
        Assert.Equal(45f, Controls.FrontLeftWheel.steerAngle);
        Controls.goldCoins = 10;
        HoldAndRelease("BreakPedal", 1);
        Assert.Equal(7, Controls.goldCoins);
        Assert.Contains("-3", Host.labels);
    }

    /// <summary>
    /// Thirty-one frames in the air read as a jump of 15.5, past the 12 limit. Landing pays 3
    /// coins, 100 to 103, shows "3" and resets the length to 0.
    /// </summary>
    [Fact]
    public void Landing_after_more_than_twelve_units_in_the_air_pays_the_length_in_coins_with_a_flash()
    {
        Start();
        Drive();
        Controls.goldCoins = 100;
        foreach (WheelCollider w in Wheels) w.grounded = false;
        Car.GetComponent<Rigidbody>().velocity = new Vector3(0, 25, 0);
        Host.Step(31);
        Assert.Equal(15.5f, Controls.jumpLength, 3);
        foreach (WheelCollider w in Wheels) w.grounded = true;
        Car.GetComponent<Rigidbody>().velocity = Vector3.zero;
        Host.Step();
        Assert.Equal(103, Controls.goldCoins);
        Assert.Contains("3", Host.labels);
        Assert.Equal(0f, Controls.jumpLength);
    }

    /// <summary>
    /// After Drive releases the lock, the car is nudged 0.3 along x and given no input. After 2.6
    /// seconds, just over the 2.5 limit, it is put back at the start and locked again. Time is
    /// frozen with timeScale 0 as the run ends.
    /// </summary>
    [Fact]
    public void A_car_stuck_for_two_and_a_half_seconds_goes_back_to_the_start_and_the_run_ends()
    {
        Start();
        Drive();
        Car.transform.position += new Vector3(0.3f, 0, 0);
        StepSeconds(2.6f);
        AssertNear(Road.StartPositionforPlayer, Car.transform.position);
        Assert.Equal(1, Controls.startinglock);
        Assert.Equal(0f, Time.timeScale);
    }

    /// <summary>
    /// One 10-speed hit on the body's vertex 7 moves only that vertex, by 0.3, and adds 1 damage.
    /// The next step shows it on the stats bar as 1/400 = 0.0025. Damage of 400 draws CARCRASHED_a
    /// and sets timeScale to 0, yet the wait still passes: updateState is 0 after 0.9 seconds and
    /// has changed by 1.1.
    /// </summary>
    [Fact]
    public void A_collision_dents_the_body_adds_damage_and_400_damage_ends_the_run_after_a_real_second()
    {
        Start();
        var wall = new GameObject("Wall", typeof(BoxCollider));
        MeshDeformer deformer = Car.GetComponent<MeshDeformer>();
        Vector3 corner = deformer.permaVerts[7];
        Collide(Car, wall.GetComponent<Collider>(), new Vector3(10, 0, 0), Car.transform.TransformPoint(corner));
        Assert.Equal(0.3f, (deformer.mesh.vertices[7] - corner).magnitude, 4);
        Assert.Equal(deformer.permaVerts[0], deformer.mesh.vertices[0]);
        Assert.Equal(1, Controls.carDamage);
        Host.Step();
        Assert.Equal(1 / 400f, GameObject.Find("StatsGuiText").GetComponent<TextScript>().barDisplay);
        Controls.carDamage = 400;
        Host.Step();
        Assert.Contains(Host.drawn, d => d.texture.name == "CARCRASHED_a");
        Assert.Equal(0f, Time.timeScale);
        StepSeconds(0.9f);
        Assert.Equal(0, Road.updateState);
        StepSeconds(0.2f);
        Assert.NotEqual(0, Road.updateState);
    }

    /// <summary>
    /// The rival's 10 is beaten by 30, so both record lines show above the tab and the score. After
    /// 2.5 seconds the score is first on the list under the name fentalia, and the 30 coins are
    /// stored under Coins. The coin count is then reset to 0, a one-patch road is built and time
    /// runs again.
    /// </summary>
    [Fact]
    public void A_run_end_shows_the_records_posts_a_score_over_25_and_starts_a_new_road_with_no_coins()
    {
        using (StartServer(out string url))
        {
            new WWW(url + "/add?name=rival&score=10");
            Start(url);
            EndRunWith(30);
            string shown = Road.nextlevelobj.GetComponent<NextLevel>().textTime;
            Assert.Equal("New personal record!\nNew country record!\n\n\t30", shown);
            Assert.Contains(shown, Host.Shown());
            StepSeconds(2.5f);
            Assert.StartsWith("fentalia\t30\n", new WWW(url + "/top").text);
            Assert.Equal(30, PlayerPrefs.GetInt("Coins"));
            Assert.Equal(0, Controls.goldCoins);
            Assert.Equal(1, Road.RGLevels.eventroadsInserted);
            Assert.Equal(1f, Time.timeScale);
        }
    }

    /// <summary>
    /// The server holds 50, 20 and 5, so 30 coins rank second, as calcPosition's rule gives. The
    /// steering wheel ratti4 is checked through its drawn matrix. Atan2 of the [1,0] and [0,0]
    /// entries is its rotation in the screen plane, 28 degrees for a Horizontal of 0.1.
    /// </summary>
    [Fact]
    public void The_hud_shows_time_coins_global_position_and_the_turned_steering_wheel()
    {
        using (StartServer(out string url))
        {
            foreach (int score in new[] { 50, 20, 5 }) new WWW(url + "/add?name=p&score=" + score);
            Start(url);
            Host.axes["Horizontal"] = 0.1f;
            Drive();
            Controls.goldCoins = 30;
            StepSeconds(1);
            Assert.Contains("1.02/n.a", Host.labels);
            Assert.Contains("30", Host.labels);
            Assert.Contains("Global position: #2", Host.labels);
            Host.Drawn wheel = Host.drawn.Single(d => d.texture.name == "ratti4");
            Assert.Equal(28, System.Math.Atan2(wheel.matrix[1, 0], wheel.matrix[0, 0]) * Mathf.Rad2Deg, 2);
        }
    }

    /// <summary>
    /// After 1.5 seconds the camera is 8 units from the car on the ground plane and aimed at it
    /// (cosine above 0.999). It sits behind the car along the car's right axis, which these tests
    /// use as the car's forward. At 20 units per second the field of view reads 10.2. The last
    /// lines check that seeding srand with 1 makes rand's first value 16838.
    /// </summary>
    [Fact]
    public void The_camera_follows_behind_the_car_looking_at_it_and_widens_with_speed()
    {
        Start();
        StepSeconds(1.5f);
        GameObject camera = GameObject.Find("Main Camera");
        Vector3 toCar = Car.transform.position - camera.transform.position;
        Assert.Equal(8f, new Vector3(toCar.x, 0, toCar.z).magnitude, 2);
        Assert.True(Vector3.Dot(camera.transform.forward, toCar.normalized) > 0.999f);
        Assert.True(Vector3.Dot(Car.transform.right, toCar.normalized) > 0.8f);
        Car.GetComponent<Rigidbody>().velocity = Car.transform.right * 20;
        Host.Step();
        Assert.Equal(10.2f, camera.GetComponent<Camera>().fieldOfView, 4);
        var script = camera.GetComponent<CarCameraScript>();
        script.srand(1);
        Assert.Equal(16838u, script.rand());
    }

    /// <summary>
    /// Two steps on the sound button mute AudioListener.volume, store 0 under sounds and switch to
    /// the "sounds off" texture. One step with no touches comes before the second touch, which
    /// unmutes and stores 1. The GetInt defaults (1, then 0) differ from the expected values, so a
    /// missing key fails the check.
    /// </summary>
    [Fact]
    public void The_sound_button_toggles_the_volume_and_remembers_it()
    {
        Start();
        GUITexture button = GameObject.Find("SoundButton").GetComponent<GUITexture>();
        Touch("SoundButton");
        Host.Step(2);
        Assert.Equal(0f, AudioListener.volume);
        Assert.Equal(0, PlayerPrefs.GetInt("sounds", 1));
        Assert.Equal("sounds off", button.texture.name);
        Host.touches.Clear();
        Host.Step();
        Touch("SoundButton");
        Host.Step();
        Assert.Equal(1f, AudioListener.volume);
        Assert.Equal(1, PlayerPrefs.GetInt("sounds", 0));
    }

    /// <summary>
    /// The menu's MenuManager starts disabled. A touch on OpenMainMenu enables it with window 0 and
    /// freezes time, and the "Menu" label appears on the following step. After a step with no
    /// touches, a new touch closes the window and restores timeScale 1, and releasing Escape opens
    /// it again.
    /// </summary>
    [Fact]
    public void The_menu_button_opens_the_menu_and_freezes_time_and_escape_toggles_it()
    {
        Start();
        var manager = GameObject.Find("Menu").GetComponent<MenuManager>();
        Assert.False(manager.enabled);
        Touch("OpenMainMenu");
        Host.Step();
        Assert.True(manager.enabled);
        Assert.True(manager.windows[0].enabled);
        Assert.Equal(0f, Time.timeScale);
        Host.Step();
        Assert.Contains("Menu", Host.labels);
        Host.touches.Clear();
        Host.Step();
        Touch("OpenMainMenu");
        Host.Step();
        Assert.False(manager.windows[0].enabled);
        Assert.Equal(1f, Time.timeScale);
        Host.keysUp.Add(KeyCode.Escape);
        Host.Step();
        Assert.True(manager.windows[0].enabled);
        Assert.Equal(0f, Time.timeScale);
    }

    /// <summary>
    /// With the score screen shown, a click at (553, 400) changes nothing while no video is
    /// available, leaving 5 coins. Once AdColony.videoAvailable is true, the same click adds 10,
    /// giving 15, and the button's texture is drawn.
    /// </summary>
    [Fact]
    public void The_more_coins_button_on_the_score_screen_adds_ten_only_when_a_video_is_shown()
    {
        Start();
        GameObject.Find("ScoreTexture").GetComponent<GUITexture>().enabled = true;
        Controls.goldCoins = 5;
        Host.mousePosition = new Vector3(553, 400, 0);
        Host.mouseDown = true;
        Host.Step();
        Assert.Equal(5, Controls.goldCoins);
        AdColony.videoAvailable = true;
        Host.mouseDown = true;
        Host.Step();
        Assert.Equal(15, Controls.goldCoins);
        Assert.Contains(Host.drawn, d => d.texture.name == "menu add more score");
    }

    /// <summary>
    /// A hitchhiker 3 units ahead of the stopped car walks to it while timeScale is 0. After 1.2
    /// seconds she has paid 25 coins and been removed, and timeScale is back to 1.
    /// </summary>
    [Fact]
    public void A_hitchhiker_near_a_stopped_car_walks_to_it_and_pays_25()
    {
        Start();
        Vector3 car = Car.transform.position;
        Road.addLifter(car.x + 3, car.y, car.z);
        Host.Step();
        Assert.Equal(0f, Time.timeScale);
        StepSeconds(1.2f);
        Assert.Equal(25, Controls.goldCoins);
        Assert.Null(GameObject.Find("LadyLifter2(Clone)"));
        Assert.Equal(1f, Time.timeScale);
    }

    /// <summary>
    /// The hit lands 1 unit short of child 1's position, with oldVelocity (1, 0, 0) and the car
    /// moving at (9, 9, 9). Afterwards the car's velocity is back to oldVelocity and every
    /// rigidbody under the human is non-kinematic. The struck part moves at 18 along x, and vertex
    /// 7 of the body is not dented.
    /// </summary>
    [Fact]
    public void Hitting_a_human_turns_its_parts_into_a_ragdoll_pushed_away()
    {
        Start();
        Vector3 car = Car.transform.position;
        Road.addHuman(car.x + 3, car.y, car.z);
        GameObject human = GameObject.Find("Human_prefab(Clone)");
        Transform part = human.transform.GetChild(1);
        Controls.oldVelocity = new Vector3(1, 0, 0);
        Car.GetComponent<Rigidbody>().velocity = new Vector3(9, 9, 9);
        Collide(Car, part.GetComponent<Collider>(), new Vector3(5, 0, 0), part.position - new Vector3(1, 0, 0));
        Assert.All(human.GetComponentsInChildren(typeof(Rigidbody)), r => Assert.False(((Rigidbody)r).isKinematic));
        Assert.Equal(18f, part.rigidbody.velocity.x, 2);
        Assert.Equal(new Vector3(1, 0, 0), Car.GetComponent<Rigidbody>().velocity);
        Assert.Equal(Vector3.zero, Car.GetComponent<MeshDeformer>().mesh.vertices[7] - Car.GetComponent<MeshDeformer>().permaVerts[7]);
    }

    /// <summary>
    /// With the car on segment 6, one step adds the second patch. The ball from addCrushBall starts
    /// at waypoint 30, the midpoint of road vertices 120 and 122, heading straight for it. Reaching
    /// a waypoint lowers the index, 30 to 29, so the ball works back along the road, and reaching
    /// waypoint 0 sends it to 30 again.
    /// </summary>
    [Fact]
    public void The_crushball_rolls_along_the_road_waypoints_towards_the_player()
    {
        Start();
        PutCarOnSegment(6);
        Host.Step();
        Road.addCrushBall();
        Host.Step();
        var ball = GameObject.Find("Crushball_prefab(Clone)").GetComponent<CrushballScript>();
        Assert.Equal(30, ball.currentWayPointIndex);
        Vector3 waypoint = (Road.vertices[30 * 4] + Road.vertices[30 * 4 + 2]) / 2;
        Assert.Equal(waypoint, ball.currentWayPoint);
        Assert.True(Vector3.Dot(ball.rigidbody.velocity.normalized, (waypoint - ball.transform.position).normalized) > 0.99f);
        ball.transform.position = waypoint;
        Host.Step();
        Assert.Equal(29, ball.currentWayPointIndex);
        ball.currentWayPointIndex = 0;
        ball.currentWayPoint = ball.transform.position;
        Host.Step();
        Assert.Equal(30, ball.currentWayPointIndex);
    }

    /// <summary>
    /// UpdateTires(1) leaves no Rengas filter with the WideTire mesh, and the ?. lets a filter with
    /// no mesh pass. UpdateTires(4) puts WideTire on each one. UpdateBody(1) gives Cube3_Cube3_auv
    /// the Datsun_with_spoiler mesh, and the deformer holds that same instance, so dents land on
    /// the body shown.
    /// </summary>
    [Fact]
    public void Tires_body_and_paint_can_be_changed()
    {
        Start();
        Controls.UpdateTires(1);
        Assert.All(Car.transform.GetComponentsInChildren<MeshFilter>().Where(f => f.name == "Rengas"), f => Assert.NotEqual("WideTire", f.mesh?.name));
        Controls.UpdateTires(4);
        Assert.All(Car.transform.GetComponentsInChildren<MeshFilter>().Where(f => f.name == "Rengas"), f => Assert.Equal("WideTire", f.mesh.name));
        Controls.UpdateBody(1);
        Mesh body = GameObject.Find("Cube3_Cube3_auv").GetComponent<MeshFilter>().mesh;
        Assert.Equal("Datsun_with_spoiler", body.name);
        Assert.Same(body, Car.GetComponent<MeshDeformer>().mesh);
        Controls.UpdateBody(2);
        Assert.NotNull(Car.transform.Find("TurboAhdin_prefab(Clone)"));
        Controls.UpdatePaint(1);
        Assert.Equal("kokodatsun_withflames", GameObject.Find("Cube3_Cube3_auv").renderer.material.mainTexture.name);
    }

    [Fact]
    public void Wheel_helpers_set_the_suspension_push_the_compressed_side_and_choose_gears()
    {
        Start();
        // The wheels get radius 0.175 and suspension distance 0.12. Springs are 8500 at the front
        // and 5500 at the back, with a back damper of 50.
        Assert.Equal(0.175f, Controls.FrontLeftWheel.radius);
        Assert.Equal(0.12f, Controls.BackRightWheel.suspensionDistance);
        Assert.Equal(8500f, Controls.FrontRightWheel.suspensionSpring.spring);
        Assert.Equal(5500f, Controls.BackLeftWheel.suspensionSpring.spring);
        Assert.Equal(50f, Controls.BackLeftWheel.suspensionSpring.damper);
        // One step with the front left wheel compressed by 0.1 and the front right off the ground
        // gives the car 0.06 of velocity along its own up axis.
        Controls.FrontLeftWheel.travel = 0.1f;
        Controls.FrontRightWheel.grounded = false;
        Host.Step();
        Assert.Equal(0.06f, Vector3.Dot(Car.GetComponent<Rigidbody>().velocity, Car.transform.up), 3);
        Controls.BackLeftWheel.rpm = Controls.BackRightWheel.rpm = 1000;
        Controls.EngineRPM = 7000;
        Controls.ShiftGears();
        Assert.Equal(2, Controls.CurrentGear);
        Controls.BackLeftWheel.rpm = Controls.BackRightWheel.rpm = 500;
        Controls.EngineRPM = 1000;
        Controls.ShiftGears();
        Assert.Equal(3, Controls.CurrentGear);
    }

    /// <summary>
    /// addComputer makes a second car whose CarControleScript has isComputer set to 1 and whose
    /// front wheel is its own child. After two steps it steers, non-zero, towards the segment-30
    /// midpoint while the player's steer angle stays 0. Reaching that point lowers its index to 29,
    /// as for the crushball.
    /// </summary>
    [Fact]
    public void A_computer_car_drives_its_own_wheels_towards_the_road_waypoints()
    {
        Start();
        PutCarOnSegment(6);
        Drive();
        Road.addComputer();
        Host.Step(2);
        GameObject rival = GameObject.Find("datsun_no_bg(Clone)");
        var ai = rival.GetComponent<CarControleScript>();
        Assert.Equal(1, ai.isComputer);
        Assert.Same(rival.transform, ai.FrontLeftWheel.transform.parent);
        Assert.Equal((Road.vertices[30 * 4] + Road.vertices[30 * 4 + 2]) / 2, ai.currentWayPoint);
        Assert.NotEqual(0f, ai.FrontLeftWheel.steerAngle);
        Assert.Equal(0f, Controls.FrontLeftWheel.steerAngle);
        rival.transform.position = ai.currentWayPoint;
        Host.Step();
        Assert.Equal(29, ai.currentWayPointIndex);
    }

    /// <summary>
    /// createTree builds a mesh of 16 vertices and 24 triangle indices, which is 8 triangles.
    /// createTrees then fills myTrees 25 to 49 with Tree(Clone) objects. Each stands 0.5 units
    /// across the ground from the nearest vertex in the first half of terrainvertices, slot 0.
    /// </summary>
    [Fact]
    public void Trees_are_made_two_sided_and_placed_on_the_newest_terrain_slot()
    {
        Start();
        GameObject tree = Road.myTree;
        Road.createTree();
        Road.createTrees();
        Assert.Equal(16, tree.GetComponent<MeshFilter>().mesh.vertices.Length);
        Assert.Equal(24, tree.GetComponent<MeshFilter>().mesh.triangles.Length);
        Vector3[] slot0 = Road.terrainvertices.Take(Road.terrainvertices.Count / 2).ToArray();
        for (int i = 25; i < 50; i++)
        {
            Vector3 p = Road.myTrees[i].transform.position;
            Assert.Equal("Tree(Clone)", Road.myTrees[i].name);
            Assert.Equal(0.5f, slot0.Min(v => new Vector3(v.x - p.x, 0, v.z - p.z).magnitude), 3);
        }
    }

    /// <summary>
    /// The three posts, the top-five read and the record check are all started as coroutines before
    /// a single Step. The top five comes back from high to low, padded with zeros to five entries,
    /// and the record is the highest score, 30.
    /// </summary>
    [Fact]
    public void The_score_service_stores_scores_and_answers_the_top_five_and_the_record()
    {
        using (StartServer(out string url))
        {
            Start(url);
            foreach (string score in new[] { "10", "30", "20" }) Scores.StartCoroutine(Scores.postScore("p", score));
            Scores.StartCoroutine(Scores.getAllScores());
            Scores.StartCoroutine(Scores.checkScores());
            Host.Step();
            Assert.Equal(new[] { 30, 20, 10, 0, 0 }, Scores.topfivescores);
            Assert.Equal(4, Scores.lengthofscores);
            Assert.Equal(30, Scores.fetchedScore);
        }
    }
}
