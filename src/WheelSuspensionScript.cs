/*
 * Sets the same suspension on all four wheel colliders every frame: radius, suspension distance,
 * spring stiffness and damper, with front and rear pairs using separate stiffness values. Radius
 * and spring length are forced to fixed values each frame before use, so inspector changes to them
 * do not last.
 */
using UnityEngine;
 
public class WheelSuspensionScript : MonoBehaviour {
 
	public WheelCollider FrontLeftWheel;
	public WheelCollider FrontRightWheel;
	public WheelCollider BackLeftWheel;
	public WheelCollider BackRightWheel;
 
	public float wheelRadius = .18f;
	public float springLength = 0.12f;
	public float damperForce = 50f;
	public float springForceFront = 8500f;
	public float springForceRear = 5500f;
	
	// Update is called once per frame
	void Update () {
 
		// Overwrites the public fields every frame, so values set elsewhere are lost before they
		// are applied.
		wheelRadius = .175f;
		springLength = 0.12f;
		 
		FrontLeftWheel.radius = wheelRadius;
		FrontLeftWheel.suspensionDistance = springLength;
		// JointSpring is a struct, so it is copied, changed and assigned back; changing the copy
		// alone would not reach the collider.
		JointSpring suspensionF1 = FrontLeftWheel.suspensionSpring;
		suspensionF1.spring = springForceFront;
		FrontLeftWheel.suspensionSpring = suspensionF1;
		// Read again after the assignment so the new spring value is kept when the damper is set.
		JointSpring suspensionF2 = FrontLeftWheel.suspensionSpring;
		suspensionF2.damper = damperForce;
		FrontLeftWheel.suspensionSpring = suspensionF2;
		
		FrontRightWheel.radius = wheelRadius;
		FrontRightWheel.suspensionDistance = springLength;
		JointSpring suspensionF3 = FrontRightWheel.suspensionSpring;
		suspensionF3.spring = springForceFront;
		FrontRightWheel.suspensionSpring = suspensionF3;
		JointSpring suspensionF4 = FrontRightWheel.suspensionSpring;
		suspensionF4.damper = damperForce;
		FrontRightWheel.suspensionSpring = suspensionF4;
		
		BackLeftWheel.radius = wheelRadius;
		BackLeftWheel.suspensionDistance = springLength;
		// Rear wheels take springForceRear instead of springForceFront; the damper is shared by
		// all four.
		JointSpring suspensionR1 = BackLeftWheel.suspensionSpring;
		suspensionR1.spring = springForceRear;
		BackLeftWheel.suspensionSpring = suspensionR1;
		JointSpring suspensionR2 = BackLeftWheel.suspensionSpring;
		suspensionR2.damper = damperForce;
		BackLeftWheel.suspensionSpring = suspensionR2;
		 
		BackRightWheel.radius = wheelRadius;
		BackRightWheel.suspensionDistance = springLength;
		JointSpring suspensionR3 = BackRightWheel.suspensionSpring;
		suspensionR3.spring = springForceRear;
		BackRightWheel.suspensionSpring = suspensionR3;
		JointSpring suspensionR4 = BackRightWheel.suspensionSpring;
		suspensionR4.damper = damperForce;
		BackRightWheel.suspensionSpring = suspensionR4;
	}
	 
}
