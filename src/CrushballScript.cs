using UnityEngine;

/// <summary>
/// The crushball competitor: rolls along the road's waypoints towards the player, the way the
/// computer car follows them in CarControleScript.
/// </summary>
[System.Serializable]
public class CrushballScript : MonoBehaviour {

	public int currentWayPointIndex;
	public Vector3 currentWayPoint;
	public CreateProceduralRoad RoadScript;
	public float speed = 15f;

	void Start () {
		RoadScript = (CreateProceduralRoad)GameObject.Find("RoadHolder").GetComponent(typeof(CreateProceduralRoad));
	}

	void FixedUpdate () {
		if(Vector3.Distance(transform.position, currentWayPoint) < 4)
			currentWayPointIndex = currentWayPointIndex-1;

		if(currentWayPointIndex<0)
			currentWayPointIndex = RoadScript.SEGMENT_COUNT*2-2;

		currentWayPoint = (RoadScript.vertices[currentWayPointIndex*4] + RoadScript.vertices[currentWayPointIndex*4+2])/2;

		rigidbody.velocity = (currentWayPoint - transform.position).normalized * speed;
	}
}
