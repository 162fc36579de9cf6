/*
 * Applies an anti-roll force to the car body from the difference in suspension extension between a
 * left and a right wheel, pushing the two sides in opposite directions along each wheel's up axis.
 */
using System;
using UnityEngine;


[Serializable()]
public class WheelAntiRollScript : MonoBehaviour
{
    public WheelCollider WheelL;
    public WheelCollider WheelR;
    public float AntiRoll = 5000.0f;
    public virtual void FixedUpdate()
    {
        WheelHit hit;
        // A wheel that is off the ground counts as fully extended (1.0).
        float travelL = 1.0f;
        float travelR = 1.0f;
        var groundedL = WheelL.GetGroundHit(out hit);
        // WheelCollider.GetGroundHit() returns false when wheel isn't grounded
        if (groundedL) travelL = (-WheelL.transform.InverseTransformPoint(hit.point).y - WheelL.radius) / WheelL.suspensionDistance;
        var groundedR = WheelR.GetGroundHit(out hit);
        // WheelCollider.GetGroundHit() returns false when wheel isn't grounded
        if (groundedR) travelR = (-WheelR.transform.InverseTransformPoint(hit.point).y - WheelR.radius) / WheelR.suspensionDistance;
        // With travelL 0.2, travelR 0.6 and AntiRoll 5000, the force is -2000, so the left side
        // gets +2000 along its up axis and the right side gets -2000.
        float antiRollForce = (travelL - travelR) * AntiRoll;
        if (groundedL) this.rigidbody.AddForceAtPosition(WheelL.transform.up * -antiRollForce, WheelL.transform.position);
        if (groundedR) this.rigidbody.AddForceAtPosition(WheelR.transform.up * antiRollForce, WheelR.transform.position);
    }

    public virtual void Main()
    {
    }
}
