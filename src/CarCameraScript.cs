/*
 * Keeps the camera behind and above the car, easing its yaw and height toward targets each
 * LateUpdate while FixedUpdate chooses the target yaw and widens the field of view with speed.
 * Height is checked against the road vertex nearest the car, so a fall below the road keeps the
 * last accepted height. Start must find the car object and road script before LateUpdate runs.
 */
using UnityEngine;

public class CarCameraScript : MonoBehaviour {
	
	public Transform car;
	private float distance = 8.0f;
	private float height = 4.0f;
	public float rotationDamping = 3.0f;
	public float heightDamping = 2.0f;
	public Vector3 temp1;
	public float zoomRatio = .5f;
	private Vector3 rotationVector;
	public float temp;
	public float defaultFOV = 10f;
	public static Transform playerTransform;

	public GameObject Road;
	public CreateProceduralRoad RoadScript;
	public GameObject targetObj;
	public CarControleScript carscript;
	public float prevHeight;
	
	
	// Use this for initialization
	void Start () {
		playerTransform = GameObject.Find ("datsun_no_bg").transform;		
		RoadScript = (CreateProceduralRoad)Road.GetComponent(typeof(CreateProceduralRoad));
		targetObj = GameObject.Find ("datsun_no_bg");
		carscript = (CarControleScript)targetObj.GetComponent(typeof(CarControleScript));
	}

	void OnPostRender()
	{
	}

	/// <summary>
	/// State for rand, set by srand; int multiplication wraps on overflow.
	/// </summary>
	public int next = 1;
	public uint rand() 
	{
		next = next * 1103515245 + 12345;
		// Results lie in 0..32767 even when next is negative, because the final modulo bounds the
		// uint.
		return ((uint)(next/65536) % 32768);
	}
	
	public void srand(int seed) 
	{
		next = seed;
	}

	// Update is called once per frame
	void LateUpdate () {

		float wantedRotationAngle = rotationVector.y;
		float wantedHeight = car.position.y + height;
		
		float currentRotationAngle = transform.eulerAngles.y;
		float currentHeight = transform.position.y;
		
		// Damp the rotation around the y-axis
		currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping * Time.deltaTime);
		 
		// Damp the height
		currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping * Time.deltaTime);
		// Convert the angle into a rotation
		Quaternion currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);
		 
		// Set the position of the camera on the x-z plane to:
		// distance meters behind the target.
		transform.position = car.position; 
		transform.position -= currentRotation * Vector3.forward * distance;

		// Uses the vertex at four times the closest point index as the road height reference.
		int returnValueOfClosestPoint = RoadScript.checkWhichRoadPointIsClosestandReturn();
		Vector3 roadPoint = RoadScript.vertices[returnValueOfClosestPoint*4];
		// If the eased height drops more than 3 units below that vertex, the camera keeps
		// prevHeight, which is updated only on accepted heights.
		if(currentHeight < roadPoint.y-3f)
		{
			transform.position = new Vector3(transform.position.x, prevHeight, transform.position.z);
		}else{
			transform.position = new Vector3(transform.position.x, currentHeight, transform.position.z);
			prevHeight = currentHeight;
		}
		// Always look at the target.
		transform.LookAt(car);

	}

	void FixedUpdate()
	{

		Vector3 localVelocity = car.InverseTransformDirection(car.rigidbody.velocity);
		
		// Target yaw is the car's yaw plus 90, or plus 270 once sideways local velocity falls
		// below -0.5.
		if(localVelocity.x>=-.5f) {
			rotationVector.y = car.eulerAngles.y+90;
		}else{
			rotationVector.y = car.eulerAngles.y+270;
		}
		temp1 = localVelocity;
		float zoom = car.rigidbody.velocity.magnitude;
		// Example: speed 20, zoomRatio 0.5, deltaTime 0.02 gives 10 + 0.2 = 10.2.
		camera.fieldOfView = defaultFOV+zoom*zoomRatio*Time.deltaTime;
	}

	
}
