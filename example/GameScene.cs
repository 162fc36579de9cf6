/*
 * Builds the game's scene in code on an emptied Host and then registers the prefabs, so a host
 * only needs to call Build before stepping frames. Build creates objects and assigns the fields
 * the scripts read; the scripts themselves run later, through Host.Step. The helpers make
 * children, screen elements placed by viewport fraction, textures named after their objects, and
 * the car's box mesh. One array of four WheelColliders ties the car scripts together: the control,
 * suspension and anti-roll scripts all get the same wheels.
 */
using System;
using UnityEngine;

/// <summary>
/// Does the engine's scene loading: the objects, components and field values the scripts expect,
/// and the prefabs registered with Resources. The score server's address comes from the setting
/// SCORE_SERVER_URL; without it the high-score calls fail.
/// </summary>
public static class GameScene
{
    public static void Build()
    {
        // Host.Reset empties the scene, prefabs and input and restores the game's static fields,
        // so a second Build starts from nothing instead of adding a second car.
        Host.Reset();

        // The car comes first: its Start finds the lights that the road's Start uses. It faces its
        // local +x and sits on layer 8, which its own ground ray skips.
        var car = new GameObject("datsun_no_bg", typeof(Rigidbody), typeof(AudioSource)) { layer = 8 };
        // The body is a 4 by 1.2 by 2 box on a child object, with its long side along x to match
        // the car's +x heading.
        Child(car, "Cube3_Cube3_auv", typeof(MeshFilter), typeof(MeshRenderer)).GetComponent<MeshFilter>().mesh = Box(new Vector3(4, 1.2f, 2));
        var wheels = new WheelCollider[4];
        string[] wheelNames = { "FrontLeftWheel", "FrontRightWheel", "BackLeftWheel", "BackRightWheel" };
        for (int i = 0; i < 4; i++)
        {
            GameObject wheel = Child(car, wheelNames[i], typeof(WheelCollider));
            // Index 0 and 1 are the front pair at x = +1.3, and even indices are the left side at
            // z = +0.9, which is left when facing +x. For example, i = 3 (BackRightWheel) gives
            // (-1.3, -0.5, -0.9).
            wheel.transform.localPosition = new Vector3(i < 2 ? 1.3f : -1.3f, -0.5f, i % 2 == 0 ? 0.9f : -0.9f);
            Child(wheel, "Rengas", typeof(MeshFilter));
            // The array keeps the wheelNames order, front left, front right, back left, back
            // right, and every script below takes its wheels by these indices.
            wheels[i] = wheel.GetComponent<WheelCollider>();
        }
        // The holder sits at x = 2.2, just ahead of the body's front face at x = 2.
        Child(car, "LightHolder").transform.localPosition = new Vector3(2.2f, 0, 0);
        GameObject bottom = Child(car, "ColliderBottom", typeof(BoxCollider));
        // This collider is on layer 8 like the car, so the car's ground ray also skips its own
        // floor.
        bottom.layer = 8;
        bottom.GetComponent<BoxCollider>().size = new Vector3(4, 0.1f, 2);
        // The collider is 0.1 thick and 0.6 below centre, at the body's underside (half of 1.2),
        // with the same 4 by 2 footprint.
        bottom.transform.localPosition = new Vector3(0, -0.6f, 0);
        var controls = car.AddComponent<CarControleScript>();
        controls.FrontLeftWheel = wheels[0];
        controls.FrontRightWheel = wheels[1];
        controls.BackLeftWheel = wheels[2];
        controls.BackRightWheel = wheels[3];
        controls.GearRatio = new[] { 3.5f, 2.6f, 1.9f, 1.4f, 1.0f };
        car.AddComponent<MeshDeformer>();
        var suspension = car.AddComponent<WheelSuspensionScript>();
        suspension.FrontLeftWheel = wheels[0];
        suspension.FrontRightWheel = wheels[1];
        suspension.BackLeftWheel = wheels[2];
        suspension.BackRightWheel = wheels[3];
        // With i = 0 and i = 2 this adds two anti-roll scripts, one for the front pair (0, 1) and
        // one for the back pair (2, 3).
        for (int i = 0; i < 4; i += 2)
        {
            var antiRoll = car.AddComponent<WheelAntiRollScript>();
            antiRoll.WheelL = wheels[i];
            antiRoll.WheelR = wheels[i + 1];
        }

        // CrushballScript finds this object with GameObject.Find("RoadHolder"), so the name must
        // stay.
        var road = new GameObject("RoadHolder");
        controls.Road = road;
        var roadScript = road.AddComponent<CreateProceduralRoad>();
        roadScript.target = car.transform;
        // The tree that createTree shapes and createTrees copies, kept out of sight as createTree does.
        roadScript.myTree = new GameObject("Tree", typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider));
        // The tree is parked at (1000, 1000, -1000), far from the road.
        roadScript.myTree.transform.position = new Vector3(1000, 1000, -1000);

        new GameObject("SaveObject").AddComponent<HSController>().serverUrl = Environment.GetEnvironmentVariable("SCORE_SERVER_URL") ?? "";
        new GameObject("Directional light", typeof(Light));
        var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        var follow = camera.AddComponent<CarCameraScript>();
        follow.car = car.transform;
        follow.Road = road;
        camera.AddComponent<iAdScript>();

        GuiText("TimeElapsed", 0.02f, 0.95f).AddComponent<TimeElapsedScript>();
        GuiText("StatsGuiText", 0.02f, 0.8f).AddComponent<TextScript>();
        GuiText("ShowCoins", 0.8f, 0.95f).AddComponent<TextScript>();
        GameObject nextLevelText = GuiText("NextLevelText", 0.5f, 0.6f);
        // Host.Shown lists only enabled GUIElements, so this text stays off screen until something
        // enables it.
        nextLevelText.GetComponent<GUIText>().enabled = false;
        nextLevelText.AddComponent<NextLevel>();
        roadScript.nextlevelobj = nextLevelText;

        foreach (string pedal in new[] { "GasPedal", "BreakPedal", "LeftPedal", "RightPedal" })
            GuiTexture(pedal, 0.15f, 0.35f).AddComponent<GasPedalScript>();
        var menu = new GameObject("Menu");
        var manager = menu.AddComponent<MenuManager>();
        // MenuWindow.SetAction finds its manager with GetComponent on its own object, so the
        // window must sit on the menu object itself.
        manager.windows = new[] { menu.AddComponent<MenuWindow>() };
        menu.AddComponent<OpenByButton>();
        var shop = GuiTexture("OpenMainMenu", 0.9f, 0.9f).AddComponent<OpenShopScript>();
        shop.mainmenu = manager;
        shop.MenuObject = manager.windows[0];
        GuiTexture("SoundButton", 0.9f, 0.7f).AddComponent<SoundOnOffScript>();
        GuiTexture("TouchToStart", 0.5f, 0.5f).AddComponent<TouchtoStartScript>().car = car;
        GuiTexture("Ratti", 0.5f, 0.1f).AddComponent<RattiScript>();
        GameObject score = GuiTexture("ScoreTexture", 0.5f, 0.5f);
        // The texture is disabled, and the GUIText added next carries what this object shows.
        score.GetComponent<GUITexture>().enabled = false;
        score.AddComponent<GUIText>();
        score.AddComponent<NextLevel>();
        roadScript.nextleveltext = score;
        new GameObject("ScoreFlash").AddComponent<ScoreFlash>();

        // From here on, each object is taken out of the scene when it is registered, so its
        // scripts never run in place; only copies made from it do.
        Prefab(new GameObject("CarHeadlight", typeof(Light)));
        Prefab(new GameObject("Crushball_prefab", typeof(Rigidbody), typeof(BoxCollider), typeof(CrushballScript)));
        var jump = new GameObject("Jump_prefab", typeof(BoxCollider));
        for (int i = 0; i < 3; i++) Child(jump, "JumpPart" + i);
        Prefab(jump);
        var human = new GameObject("Human_prefab");
        foreach (string part in new[] { "Head", "Body", "LeftLeg", "RightLeg" })
            Child(human, part, typeof(Rigidbody), typeof(BoxCollider)).GetComponent<Rigidbody>().isKinematic = true;
        Prefab(human);
        var lady = new GameObject("LadyLifter2", typeof(Rigidbody), typeof(BoxCollider), typeof(Animator), typeof(LadylifterScript)) { layer = 10 };
        lady.GetComponent<Rigidbody>().isKinematic = true;
        // The child also gets layer 10 and its own LadylifterScript.
        Child(lady, "Mia_B_Body_Mid_Geo", typeof(LadylifterScript)).layer = 10;
        Prefab(lady);
        foreach (string item in new[] { "KPBorder", "GoldCoin_prefab", "Diamond_prefab", "GoalLine_prefab", "TurboAhdin_prefab" })
            Prefab(new GameObject(item, typeof(BoxCollider)));
        Prefab(new GameObject("FallingRock_prefab", typeof(BoxCollider), typeof(Rigidbody)));
    }

    /// <summary>
    /// The child is attached with transform.parent, and callers set its localPosition afterwards.
    /// </summary>
    static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        var child = new GameObject(name, components);
        child.transform.parent = parent.transform;
        return child;
    }

    /// <summary>
    /// The registry key is the object's name, so renaming a prefab changes the path it loads from.
    /// </summary>
    static void Prefab(GameObject prefab) => Host.RegisterPrefab(prefab.name, prefab);

    /// <summary>
    /// x and y are viewport fractions that GetScreenRect multiplies by the screen size. For
    /// example, (0.02, 0.95) on 1107 by 600 gives pixel (22.14, 570).
    /// </summary>
    static GameObject GuiText(string name, float x, float y)
    {
        var g = new GameObject(name, typeof(GUIText));
        g.transform.position = new Vector3(x, y, 0);
        return g;
    }

    /// <summary>A button-sized screen texture at a viewport position, with blank placeholder art.</summary>
    static GameObject GuiTexture(string name, float x, float y)
    {
        var g = new GameObject(name, typeof(GUITexture));
        g.transform.position = new Vector3(x, y, 0);
        GUITexture t = g.GetComponent<GUITexture>();
        // Naming the texture after its object makes Host.Shown print it as "[GasPedal]",
        // "[SoundButton]" and so on. At (0.9, 0.9) the 100 by 100 inset covers pixels from (996.3,
        // 540).
        t.texture = new Texture2D(100, 100) { name = name };
        t.pixelInset = new Rect(0, 0, 100, 100);
        return g;
    }

    /// <summary>A plain box mesh (blank art for the car body), with corners to dent.</summary>
    static Mesh Box(Vector3 size)
    {
        var vertices = new Vector3[8];
        for (int i = 0; i < 8; i++)
            vertices[i] = new Vector3((i & 1) == 0 ? -size.x / 2 : size.x / 2, (i & 2) == 0 ? -size.y / 2 : size.y / 2, (i & 4) == 0 ? -size.z / 2 : size.z / 2);
        var mesh = new Mesh { name = "box" };
        mesh.vertices = vertices;
        // There are 36 indices: two triangles for each of the six faces.
        mesh.triangles = new[] { 0, 2, 1, 1, 2, 3, 4, 5, 6, 5, 7, 6, 0, 1, 4, 1, 5, 4, 2, 6, 3, 3, 6, 7, 0, 4, 2, 2, 4, 6, 1, 3, 5, 3, 7, 5 };
        mesh.RecalculateNormals();
        return mesh;
    }
}
