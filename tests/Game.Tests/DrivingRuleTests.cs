/*
 * Checks boundary cases of driving on a built scene. It covers the top-five position and jump
 * payouts at their limits, recovery from leaving the road, and the touch brake and steering
 * pedals.
 */
using UnityEngine;
using Xunit;

/// <summary>The rules behind driving: position in the top five, jump bounds, recovery and the touch pedals.</summary>
public class DrivingRuleTests : SceneTest
{
    /// <summary>
    /// Scores 50, 20 and 5 are read in order, and the first one the coins beat gives the place. 60
    /// beats 50 for 1, 30 beats 20 for 2, and 1 beats none for 0. A 0 at place 2 makes 10 give 0
    /// even though it beats the 5 after it. A lengthofscores of 0 gives 0 even for 60.
    /// </summary>
    [Fact]
    public void Global_position_is_the_first_beaten_score_and_nothing_past_an_empty_entry_or_below_all()
    {
        Start();
        Scores.topfivescores = new[] { 50, 20, 5, 0, 0 };
        Scores.lengthofscores = 3;
        Controls.goldCoins = 60;
        Assert.Equal(1, Controls.calcPosition());
        Controls.goldCoins = 30;
        Assert.Equal(2, Controls.calcPosition());
        Controls.goldCoins = 1;
        Assert.Equal(0, Controls.calcPosition());
        Scores.topfivescores = new[] { 50, 0, 5, 0, 0 };
        Controls.goldCoins = 10;
        Assert.Equal(0, Controls.calcPosition());
        Scores.lengthofscores = 0;
        Controls.goldCoins = 60;
        Assert.Equal(0, Controls.calcPosition());
    }

    /// <summary>
    /// Releases the lock, lifts all wheels off the ground and sends the car up at 25 for the given
    /// number of frames. It then lands the car and stops it, so the next Step judges the landing.
    /// </summary>
    static void Jump(int frames)
    {
        Start();
        Drive();
        foreach (WheelCollider w in Wheels) w.grounded = false;
        Car.GetComponent<Rigidbody>().velocity = new Vector3(0, 25, 0);
        Host.Step(frames);
        foreach (WheelCollider w in Wheels) w.grounded = true;
        Car.GetComponent<Rigidbody>().velocity = Vector3.zero;
    }

    /// <summary>
    /// JobTests reads a length of 15.5 after 31 frames, so 24 frames keep the jump within the
    /// twelve-unit limit. The 31-frame jump is moved 30 units down before landing, which pays
    /// nothing and clears jumpLength.
    /// </summary>
    [Fact]
    public void A_jump_of_twelve_units_or_a_landing_five_below_the_road_pays_nothing()
    {
        Jump(24);
        Host.Step();
        Assert.Equal(0, Controls.goldCoins);
        Jump(31);
        Car.transform.position -= new Vector3(0, 30, 0);
        Host.Step();
        Assert.Equal(0, Controls.goldCoins);
        Assert.Equal(0f, Controls.jumpLength);
    }

    /// <summary>
    /// While startinglock holds, the car stays at (5000, 0, 5000) for half a second. Once Drive
    /// releases it, 0.3 seconds off the road, more than a fifth of a second, puts it back at the
    /// start and counts one fall.
    /// </summary>
    [Fact]
    public void Off_the_road_for_a_fifth_of_a_second_puts_the_car_back_but_not_while_it_is_locked()
    {
        Start();
        Car.transform.position = new Vector3(5000, 0, 5000);
        StepSeconds(0.5f);
        Assert.Equal(new Vector3(5000, 0, 5000), Car.transform.position);
        Assert.Equal(0, Road.fellDown);
        Drive();
        StepSeconds(0.3f);
        AssertNear(Road.StartPositionforPlayer, Car.transform.position);
        Assert.Equal(1, Road.fellDown);
    }

    [Fact]
    public void A_car_driving_backwards_along_the_road_is_turned_to_face_along_it()
    {
        Start();
        Drive();
        Vector3 along = Car.transform.right;
        Car.transform.rotation = Quaternion.FromToRotation(Vector3.right, -along);
        Car.GetComponent<Rigidbody>().velocity = -along * 40;
        Host.Step();
        Assert.True(Vector3.Dot(Car.transform.right, along) > 0.9f);
    }

    /// <summary>
    /// In JobTests one unit of brake hold costs 3 coins. Here two units with only 2 coins leave the
    /// count at 0, not below.
    /// </summary>
    [Fact]
    public void The_brake_cost_stops_at_zero_coins()
    {
        Start(platform: RuntimePlatform.Android);
        Controls.goldCoins = 2;
        HoldAndRelease("BreakPedal", 2);
        Assert.Equal(0, Controls.goldCoins);
    }

    /// <summary>
    /// Half a second on the right pedal gives 0.6 of the steering, and another second reaches full
    /// lock at 1. One step with no touches brings it back to 0.
    /// </summary>
    [Fact]
    public void Holding_the_right_pedal_steers_up_to_full_lock_and_letting_go_centres()
    {
        Start(platform: RuntimePlatform.Android);
        Touch("RightPedal");
        StepSeconds(0.5f);
        Assert.Equal(0.6f, Controls.leftorright, 3);
        StepSeconds(1);
        Assert.Equal(1f, Controls.leftorright);
        Host.touches.Clear();
        Host.Step();
        Assert.Equal(0f, Controls.leftorright);
    }
}
