/*
 * Each test builds the scene with Start, then moves the car, steps frames or calls AddPatchofRoad2
 * directly, and checks counters, vertices, lights and spawned objects. Road vertices come four per
 * segment, and the 32 segments split into two slots of 16.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the endless road rests on: slot bookkeeping, the per-patch cycle and the level's items.</summary>
public class RoadRuleTests : SceneTest
{
    [Fact]
    public void Only_a_car_four_segments_into_the_newest_slot_makes_the_other_slot_be_rewritten()
    {
        Start();
        PutCarOnSegment(2);
        Host.Step();
        Assert.Equal(1, Road.RGLevels.eventroadsInserted);
        PutCarOnSegment(6);
        Host.Step(2);
        Assert.Equal(2, Road.RGLevels.eventroadsInserted);
        // Segment 6's first vertex is saved before the third insertion so that the final assert
        // can show that slot's geometry changed.
        Vector3 slot0 = Road.vertices[6 * 4];
        // Segment 20 is 16 + 4, four segments into the second slot.
        PutCarOnSegment(20);
        Host.Step();
        Assert.Equal(3, Road.RGLevels.eventroadsInserted);
        Assert.NotEqual(slot0, Road.vertices[6 * 4]);
    }

    static float Width(int segment)
    {
        // Dividing by the cross product's magnitude removes slope: on a flat road it is 1, so the
        // width is just the vertex distance.
        int k = segment * 4;
        return Vector3.Distance(Road.vertices[k + 1], Road.vertices[k + 3]) / Vector3.Cross((Road.vertices[k + 1] - Road.vertices[k]).normalized, Vector3.up).magnitude;
    }

    [Fact]
    public void Patches_narrow_the_road_to_five_swap_day_and_night_every_sixth_and_place_goal_lines_and_a_crushball()
    {
        Start();
        // The third argument is decimal places, so 14.7 must match to three decimals.
        Assert.Equal(14.7f, Width(8), 3);
        Light drivingLight = Controls.drivingLight.GetComponent<Light>();
        for (int patch = 2; patch <= 36; patch++)
        {
            Road.AddPatchofRoad2();
            if (patch == 4) Assert.True(drivingLight.enabled);
            if (patch == 4) Assert.Null(GameObject.Find("Crushball_prefab(Clone)"));
            if (patch == 5) Assert.NotNull(GameObject.Find("Crushball_prefab(Clone)"));
            if (patch == 8) Assert.Equal(3, GameObject.FindGameObjectsWithTag("goalline").Length);
            if (patch == 6 || patch == 11) Assert.False(Road.RGLevels.getLevel().isDay);
            if (patch == 10) Assert.False(drivingLight.enabled);
            if (patch == 12) Assert.True(Road.RGLevels.getLevel().isDay);
        }
        // Segment 24 is segment 8 of the second slot, measured after all 35 patches.
        Assert.Equal(5f, Width(16 + 8), 3);
    }

    [Fact]
    public void Mountain_patches_add_borders_and_on_every_third_patch_a_hitchhiker()
    {
        Start();
        // With one stage finished, the following patches carry borders and hitchhikers.
        Road.RGLevels.StagesFinished = 1;
        Road.AddPatchofRoad2();
        Assert.NotNull(GameObject.Find("KPBorder(Clone)"));
        Assert.Null(GameObject.Find("LadyLifter2(Clone)"));
        Road.AddPatchofRoad2();
        // Start's insertion plus these two patches make three.
        Assert.Equal(3, Road.RGLevels.eventroadsInserted);
        Assert.NotNull(GameObject.Find("LadyLifter2(Clone)"));
    }

    [Fact]
    public void The_camera_keeps_its_last_height_rather_than_sinking_more_than_three_below_the_road()
    {
        Start();
        // One second of frames lets the camera settle before its height is sampled.
        StepSeconds(1);
        Transform camera = GameObject.Find("Main Camera").transform;
        float height = camera.position.y;
        // Twenty units down is well past three below the road.
        camera.position -= new Vector3(0, 20, 0);
        Host.Step();
        Assert.Equal(height, camera.position.y);
    }
}
