/*
 * Generates an endless driving course. Road patches shaped as Bezier curves, with terrain strips
 * beside them, are written into two alternating slots of fixed-size vertex and index buffers, then
 * pushed into a road mesh and a separate terrain mesh, each with a collider. Start pre-sizes every
 * buffer and writes the first patch. Update calls AddPatchofRoad2 again once the car is far enough
 * into the newest slot. That method spawns props, rebuilds the road mesh and calls createTerrain,
 * which joins the new terrain to the row saved from the previous patch. When a run ends, time
 * freezes, ShowNewScore reports and saves scores, and Update clears everything before building a
 * fresh first patch.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

[System.Serializable]
public class CreateProceduralRoad : MonoBehaviour
{
	/// <summary>
	/// Set to QUALIFYING_TIME in Start and on restart; Update ends the run once it is negative.
	/// </summary>
	public float timeLeftOnStage;
	/// <summary>
	/// Update ends the run when this is 1; it is set back to 0 on restart.
	/// </summary>
	public int finished;
	/// <summary>
	/// Number of curve segments per road patch. Each segment is one quad of 4 road vertices, and
	/// each terrain side has SEGMENT_COUNT+1 rows. Start sizes every buffer from this value once,
	/// and all later index arithmetic assumes those sizes.
	/// </summary>
	public int SEGMENT_COUNT = 16;
	
	public GameObject nextlevelobj;
	public GameObject nextleveltext;
	/// <summary>
	/// Found by name in Start; its CarControleScript supplies the lights, damage and start lock
	/// used here.
	/// </summary>
	public GameObject targetObj;
	
	[System.NonSerialized]
	public static GrassScript grassScript;
	
	public GameObject myTerrain;

	public Vector3 startpos = Vector3.zero;
	
	/// <summary>
	/// Road vertex buffer holding two patch slots. Quad q owns indices 4q to 4q+3: left start, left
	/// end, right start, right end. With 16 segments, slot 0 is 0–63 and slot 1 is 64–127.
	/// </summary>
	public List<Vector3> vertices;
	public List<Vector3> normals;
	public List<Vector2> uv;
	/// <summary>
	/// Road triangle indices, 186 per slot with 16 segments. The first quad has 6 indices and each
	/// later quad has 12, the extra 6 bridging the gap to the previous quad.
	/// </summary>
	public List<int> faces;
	
	/// <summary>
	/// Terrain grid buffer. Each slot holds a left block then a right block, each SEGMENT_COUNT+1
	/// rows of TERRAIN_WIDTH columns (136 vertices with the defaults), so slot 1 starts at 272.
	/// </summary>
	public List<Vector3> terrainvertices;
	public List<Vector3> terrainnormals;
	public List<Vector2> terrainuv;
	/// <summary>
	/// Terrain indices. Each slot holds 672 for the left strip followed by 672 for the right strip
	/// with the defaults (16 rows × 7 cells × 6).
	/// </summary>
	public List<int> terrainfaces;
	
	public List<Vector3> treevertices;
	public List<Vector3> treenormals;
	public List<Vector2> treeuv;
	public List<int> treefaces;
	
	/// <summary>
	/// Transform that the position checks measure against; the first patch after a start places it
	/// on the road.
	/// </summary>
	public Transform target;
	
	public int verticescount;
	public int facescount;
	
	/// <summary>
	/// Control points of the most recent patch; of these, AddPatchofRoad2 reads back p12 to mirror
	/// it through the next joint.
	/// </summary>
	static Vector3 p02;
	static Vector3 p12;
	static Vector3 p22;
	static Vector3 p32;
	
	/// <summary>
	/// Incremented at the top of createTerrain, so it is 0 during the first terrain after a start
	/// or restart. Any higher value makes row 0 copy the saved edge rows.
	/// </summary>
	public int terrainsCreated = -1;

	static int RANDOMIZE_ROAD = 101;
	/// <summary>
	/// Sideways distance between the road edges. AddPatchofRoad2 lowers it by 0.3 per patch down to
	/// 5, so from 15 it reaches the floor on the 34th patch; a restart sets it back to 15.
	/// </summary>
	static float ROAD_WIDTH = 15.0f;
	
	/// <summary>
	/// Distance between neighbouring terrain columns; createTerrain sets it to 2 on mountain levels
	/// and 4.5 otherwise.
	/// </summary>
	static float terrainPatchWidth = 4.5f;
	public static int TERRAIN_WIDTH = 8;
	
	/// <summary>
	/// Nominal patch length. The first patch runs 40 units along +z, and later ones aim 40 units
	/// along the incoming tangent before random offsets.
	/// </summary>
	static float lengthofRoad = 40.0f;
	
	public static int TERRAIN_COUNT = 111; //patches
	/// <summary>
	/// A goal line appears on every QUALIFYING_TERRAINS-th patch; with the value 2, QUALIFYING_TIME
	/// is 8000 × 3 = 24000.
	/// </summary>
	static int QUALIFYING_TERRAINS = 2;
	public static float QUALIFYING_TIME = 8000 * (QUALIFYING_TERRAINS+1);
	
	/// <summary>
	/// Terrain height noise is sampled at (column/3, row/3). The noise minus 0.5, times Scale (4),
	/// shifts heights by about ±2 units around the road edge height.
	/// </summary>
	static float PerlinScale = 3.0f;
	static float PerlinScaley = 3.0f;
	static float Scale = 4.0f;
	
	/// <summary>
	/// Height change per column outward from the road; positive values lower the terrain, negative
	/// values raise it.
	/// </summary>
	static float steepness;
	
	/// <summary>
	/// Last terrain row of each side, saved by createTerrain so that row 0 of the next patch reuses
	/// it.
	/// </summary>
	public Vector3[] leftsidestart;
	public Vector3[] rightsidestart;
	
	/// <summary>
	/// Final left and right road edge points of the previous patch; the next patch starts its first
	/// quad from them. Zero means there is no previous patch.
	/// </summary>
	public Vector3 endofleftRoad = Vector3.zero;
	public Vector3 endofrightRoad = Vector3.zero;
	
	/// <summary>
	/// Centre of the third quad, 3 units up, recorded on every odd-numbered patch.
	/// </summary>
	public Vector3 StartPositionforPlayer;
	
	public int[] ravineroad;
	
	public Vector3 DirectionforPlayer;
	
	public Vector3 dirv1;
	public Vector3 dirv2;
	
	/// <summary>
	/// myTrees holds two halves of 25, one half per road slot.
	/// </summary>
	static int numberofTrees = 50;
	
	public Vector3 startrot1;
	public Vector3 startrot2;
	
	/// <summary>
	/// Curve end of the last patch. Zero marks that the next patch is the first one and starts at
	/// the origin. Update also measures the car's distance to this point.
	/// </summary>
	static Vector3 endofLastPatch = Vector3.zero;
	
	/// <summary>
	/// Slot counter. AddPatchofRoad2 increments it before writing, so it is 0 while slot 0 is built
	/// and 1 while slot 1 is built, then resets it to -1 after slot 1. Other methods read -1 as
	/// "slot 1 was written last".
	/// </summary>
	static int insertend = -1;
	public GameObject competitor;
	
	public float startProfile;
	public float startProfile2;
	public float startProfile3;
	
	public Color[] colors;
	public Material initMat;
	public Levels RGLevels;
	public GameObject saveObject;
	public HSController hsc;
	
	public GameObject[] myTrees;
	public Mesh newMesh3;
	
	public float startedforPause;
	public int stages;
	public GameObject[] myrocks;
	
	/// <summary>
	/// Calls AddPatchofRoad2 directly on the caller's thread.
	/// </summary>
	public void multiThreadedCreate()
	{
		AddPatchofRoad2();
	}
	
	public Vector3 eofR = Vector3.zero;
	
	/// <summary>
	/// Spawns the crush ball only when no competitor exists, at the middle of a quad near the end
	/// of the current slot, 2 units up. With insertend 0 it reads vertices 60 and 62, the start
	/// points of slot 0's last quad; with insertend 1 it reads 120 and 122, the second-to-last quad
	/// of slot 1. eofR keeps the right-hand point, or zero when nothing was spawned.
	/// </summary>
	public void addCrushBall()
	{
		eofR = Vector3.zero;
		if (competitor != null)
			return;
		if (!competitor)
			competitor = Instantiate(Resources.Load("Crushball_prefab")) as GameObject;
		Debug.Log("computer added");
		competitor.transform.position = target.position;
		competitor.transform.rotation = target.rotation;
		
		Vector3 tt = vertices[(insertend+1)*(SEGMENT_COUNT-1)*4];
		eofR = vertices[(insertend+1)*(SEGMENT_COUNT-1)*4+2];
		competitor.transform.Rotate(new Vector3(0,220,0));
		competitor.transform.position = (tt+eofR)/2;
		Vector3 competitorPos = competitor.transform.position;
		competitorPos.y = competitorPos.y + 2;
		competitor.transform.position = competitorPos;
		((CrushballScript)competitor.GetComponent(typeof(CrushballScript))).currentWayPointIndex = 30;
	}
	

	/// <summary>
	/// Same placement as addCrushBall, but it clones targetObj instead of loading a prefab and
	/// marks the clone as computer-driven.
	/// </summary>
	public void addComputer()
	{
		eofR = Vector3.zero;
		if (competitor != null)
			return;
		if (competitor == null) competitor = Instantiate(targetObj) as GameObject;
		competitor.transform.position = target.position;
		competitor.transform.rotation = target.rotation;
		
		Vector3 tt = vertices[(insertend+1)*(SEGMENT_COUNT-1)*4];
		eofR = vertices[(insertend+1)*(SEGMENT_COUNT-1)*4+2];
		competitor.transform.Rotate(new Vector3(0,220,0));
		competitor.transform.position = (tt+eofR)/2;
		Vector3 competitorPos = competitor.transform.position;
		competitorPos.y = competitorPos.y + 2;
		competitor.transform.position = competitorPos;
		((CarControleScript)competitor.GetComponent(typeof(CarControleScript))).isComputer = 1;
		((CarControleScript)competitor.GetComponent(typeof(CarControleScript))).currentWayPointIndex = 30;
	}
	
	
	/// <summary>
	/// Places a jump prefab near l1, 5 units up and moved by right/1.4, about 71% of the road width
	/// toward the right edge, since callers pass l3. A nonzero highJump moves it a further 2 units
	/// in x and z and 5 up. A random rad in [0, 1.25] stretches it by up to about 0.94 in y and
	/// tilts its third child by up to about 10 degrees.
	/// </summary>
	public void addJump(Vector3 l1,Vector3 right,Vector3 dirv1,Vector3 dirv2)
	{
		GameObject c = Instantiate(Resources.Load("Jump_prefab"),new Vector3(l1.x-right.x/1.4f-(highJump == 0 ? 0:2),l1.y+5.0f+(highJump == 0 ? 0:5),l1.z-right.z/1.4f-(highJump == 0 ? 0:2)),Quaternion.identity) as GameObject;
		Transform tiltedChild = c.transform.GetChild(2);
		
		float rad = Random.value*1.25f;
		
		c.transform.localScale = c.transform.localScale + new Vector3(0,0.75f*rad,0);
		// Turns the prefab's x axis toward the segment direction dirv2 - dirv1.
		c.transform.rotation = Quaternion.FromToRotation (Vector3.right, dirv2 - dirv1);

		tiltedChild.Rotate(0,0,7.98f*rad);
		c.tag = "rock";
	}
	
	public void addHuman(float x,float y,float z)
	{
		GameObject u = (GameObject)Instantiate(Resources.Load ("Human_prefab"));
		u.transform.position = new Vector3(x,y,z);
		u.tag = "rock";	
		u.transform.Rotate(new Vector3(0,Random.value*360,0));
	}
	
	/// <summary>
	/// Aligns the border's x axis with the segment and flips it 180 degrees about y. It then shifts
	/// the border one unit sideways along the unit horizontal normal cross(dirv2 - dirv1, up).
	/// </summary>
	public void addBorder(float x,float y,float z,Vector3 dirv1,Vector3 dirv2)
	{
		GameObject u = (GameObject)Instantiate(Resources.Load ("KPBorder"));
		u.transform.position = new Vector3(x,y,z);
		u.tag = "coin";	
		u.transform.rotation = Quaternion.FromToRotation (Vector3.right, dirv2 - dirv1);
		
		u.transform.Rotate(new Vector3(0,180,0));
		
		Vector3 pers = dirv2-dirv1;
		Vector3 p = Vector3.Cross(pers,Vector3.up);
		
		p /= p.magnitude;
		Vector3 borderPos = u.transform.position;
		borderPos.x = borderPos.x+p.x;
		borderPos.z = borderPos.z+p.z;
		u.transform.position = borderPos;
		
	}
	/// <summary>
	/// Spawns a lifter facing the player car.
	/// </summary>
	public void addLifter(float x,float y,float z)
	{
		GameObject u = (GameObject)Instantiate(Resources.Load ("LadyLifter2"));
		u.transform.position = new Vector3(x,y,z);
		u.tag = "lifter";	
		u.transform.LookAt(targetObj.transform);
	}
	
	public void addCoin(float x,float y,float z)
	{
		GameObject u = (GameObject)Instantiate(Resources.Load ("GoldCoin_prefab"));
		u.transform.position = new Vector3(x,y,z);
		u.tag = "coin";	
	}
	
	/// <summary>
	/// Falling rock with a uniform scale in [1, 2] and a random orientation.
	/// </summary>
	public void addRock(float x,float y,float z)
	{
		GameObject u = (GameObject)Instantiate(Resources.Load ("FallingRock_prefab"));
		u.transform.position = new Vector3(x,y,z);
		u.tag = "rock";	
		float h = Random.value+1;
		u.transform.localScale =  new Vector3(h,h,h);
		u.transform.eulerAngles = new Vector3(Random.value*360,Random.value*360,Random.value*360);
	}
	
	public void addDiamond(float x,float y,float z)
	{
		GameObject u = (GameObject)Instantiate(Resources.Load ("Diamond_prefab"));
		u.transform.position = new Vector3(x,y,z);
		u.tag = "coin";	
	}
	
	/// <summary>
	/// Reset to 0 at the start of each patch; nonzero values lift and shift the ramps in addJump.
	/// </summary>
	public int highJump = 0;
	
	/// <summary>
	/// Segment number of the last jump attempt. Real numbers lie between 1 and 32, so the start
	/// value 1000 lets the first attempt pass.
	/// </summary>
	public float distancetoPreviousJump = 1000;
	
	/// <summary>
	/// Builds the next road patch into slot insertend. It sets sky and lights for the day cycle,
	/// then picks quadratic Bezier control points that continue the previous curve. Next it walks
	/// SEGMENT_COUNT segments, writing four vertices, their uvs and the triangles per segment while
	/// spawning props. Finally it uploads the whole road mesh and calls createTerrain for the same
	/// slot.
	/// </summary>
	public void AddPatchofRoad2() 
	{
		insertend++;
		
		// The phase is eventroadsInserted % 6, taken before the increment below. By day the tint
		// is 0.6 − 0.1·phase and the light 0.65 − 0.1·phase; by night they are 0.1 + 0.1·phase and
		// 0.15 + 0.1·phase. Day phase 5 gives 0.1 and 0.15, the same as night phase 0, so the flip
		// every sixth patch causes no jump.
		if (RGLevels.getLevel().isDay) {
			dayColor = new Color(0.6f-(RGLevels.eventroadsInserted % 6)*0.1f,0.6f-(RGLevels.eventroadsInserted % 6)*0.1f,0.6f-(RGLevels.eventroadsInserted % 6)*0.1f);
			((CarControleScript)targetObj.GetComponent(typeof(CarControleScript))).dirLight.GetComponent<Light>().intensity = 0.65f-(RGLevels.eventroadsInserted % 6)*0.1f;
			// Phases 3–5 switch the car's driving light on by day and off by night.
			if ((RGLevels.eventroadsInserted % 6) == 3 || (RGLevels.eventroadsInserted % 6) == 4 || (RGLevels.eventroadsInserted % 6) == 5) ((CarControleScript)targetObj.GetComponent(typeof(CarControleScript))).drivingLight.GetComponent<Light>().enabled = true;
		}
		else {
			dayColor = new Color(0.1f+(RGLevels.eventroadsInserted % 6)*0.1f,0.1f+(RGLevels.eventroadsInserted % 6)*0.1f,0.1f+(RGLevels.eventroadsInserted % 6)*0.1f);
			((CarControleScript)targetObj.GetComponent(typeof(CarControleScript))).dirLight.GetComponent<Light>().intensity = 0.15f+(RGLevels.eventroadsInserted % 6)*0.1f;
			if ((RGLevels.eventroadsInserted % 6) == 3 || (RGLevels.eventroadsInserted % 6) == 4 || (RGLevels.eventroadsInserted % 6) == 5) ((CarControleScript)targetObj.GetComponent(typeof(CarControleScript))).drivingLight.GetComponent<Light>().enabled = false;
		}
		
		RenderSettings.skybox.SetColor ("_Tint", dayColor);
		
		// Counts this patch; everything below sees the new value, so the first patch after a
		// restart sees 1.
		RGLevels.eventroadsInserted++;
		
		ROAD_WIDTH-=0.3f;
		
		if (ROAD_WIDTH < 5) ROAD_WIDTH = 5;
		
		if (RGLevels.eventroadsInserted % 6 == 0) RGLevels.getLevel().isDay = !RGLevels.getLevel().isDay;
		
		Vector3 p0 = new Vector3();
		Vector3 p1 = new Vector3();
		Vector3 p2 = new Vector3();
		Vector3 p3 = new Vector3();
		Vector3 r = Vector3.zero;
		Vector3 t = Vector3.zero;
		
		highJump = 0;
		
		// First patch after a start or restart: a curve from the origin running 40 units along +z.
		// The middle control point is random within ±10 in x and ±5 in y; the end point is random
		// within ±10 in x.
		if (endofLastPatch == Vector3.zero)
		{
			p0.x = 0;
			p0.y = 0;
			p0.z = 0;
			p1.x = (Random.value - 0.5f)*20.0f;
			p1.y = (Random.value - 0.5f)*10.0f;
			p1.z = lengthofRoad/2;
			p2.x = (Random.value - 0.5f)*20.0f;
			p2.y = 0;
			p2.z = lengthofRoad;
			p3.y = 0;

			p02 = p0;
			p12 = p1;
			p22 = p2;
			endofLastPatch = p2;
			
		}
		else
		{
			p0.x = endofLastPatch.x;
			p0.y = endofLastPatch.y;
			p0.z = endofLastPatch.z;
			// Mirrors the previous middle control point through the joint (p1 = 2·p0 − p12). The
			// new curve therefore leaves with the same tangent the old one arrived with, and the
			// road has no kink.
			p1 = -p12 + 2*p0;
			
			Vector3 vadj = p1 - p0;
			
			// Offset ranges for the new end point, with lengthofRoad/80 = 0.5 and E =
			// eventroadsInserted. wad = 10·(0.3125·E + 50) is at least 500, so it is always capped
			// to 40. hod = 1.25·E + 10 gives 12.5 at E = 2 and reaches the cap of 16 from E = 5.
			float wad = (RGLevels.eventroadsInserted/4f*2.5f*(lengthofRoad/80f) + 20.0f*(lengthofRoad/80f)*5);
			float hod = (RGLevels.eventroadsInserted/4f*(lengthofRoad/80f) + 2.0f*(lengthofRoad/80f));
			
			wad *= 10;
			hod *= 10;
			
			if (wad > 80*(lengthofRoad/80f)) wad = 80*(lengthofRoad/80f);
			if (hod > 32*(lengthofRoad/80f)) hod = 32*(lengthofRoad/80f);
			
			Vector3 tempVec = p1-p0;
			
			// Draws end points until one lies ahead along the incoming tangent (positive dot with
			// p1 − p0), slopes less than 30 degrees from p1, and keeps both control legs longer
			// than 5 units. It repeats until a draw passes all four tests.
			while (true)
			{
				p2.x = endofLastPatch.x + vadj.normalized.x*lengthofRoad+Random.insideUnitSphere.x*wad*4;
				p2.y = endofLastPatch.y + Random.insideUnitSphere.y*hod*2;
				p2.z = endofLastPatch.z + vadj.normalized.z*lengthofRoad+Random.insideUnitSphere.x*wad*4;
			
				Vector3 pers = (p2 - p1);
				float dot = Vector3.Dot(pers,tempVec.normalized);
				float magn = new Vector3(pers.x,0,pers.z).magnitude;
				float yval = pers.y;
				// Slope in degrees. If the horizontal length is zero, the division gives infinity
				// or NaN, so the angle is 90 or NaN and the draw is rejected.
				float r1angle = Mathf.Abs(Mathf.Atan (yval/magn)*(180/3.14f));
				
				if (dot > 0 && r1angle < 30 && Vector3.Distance(p2,p1) > 5 && Vector3.Distance(p1,p0) > 5) break;
			}
			
			if (highJump != 0)
				p2 = endofLastPatch + (p1-p0)*20;
			
			p02 = p0;
			p12 = p1;
			p22 = p2;
			p32 = p3;
			endofLastPatch = p2;
		}
		
		GameObject banner = null;
		
		// Curve start (t = 0), equal to p0.
		Vector3 l1 = CalculateBezierPoint(0,p0,p1,p2,p3);
		// Segment i spans curve parameters (i−1)/SEGMENT_COUNT to i/SEGMENT_COUNT. The curve
		// itself forms the left edge, and the right edge is the curve shifted by −l3.
		for (int i = 1; i <= SEGMENT_COUNT; i++) 
		{
			float t0 = i * 1.0f / (SEGMENT_COUNT * 1.0f);
			Vector3 l2 = CalculateBezierPoint(t0,p0,p1,p2,p3);
			
			// The first quad starts from the previous patch's end edge, so consecutive patches
			// share their boundary points.
			if (i == 1)
			{
				if (endofleftRoad != Vector3.zero)
					r = endofleftRoad;
				if (endofrightRoad != Vector3.zero)
					t = endofrightRoad;
			}
			
			// r holds the previous quad's left end, so each left start after the first quad equals
			// the previous left end.
			if (r != Vector3.zero)
				vertices[insertend*SEGMENT_COUNT*4+(i-1) * 4] = r;
			else
			vertices[insertend*SEGMENT_COUNT*4+(i - 1) * 4] = l1;
			uv[insertend*SEGMENT_COUNT*4+(i - 1) * 4] = new Vector2(0, 0);

			vertices[insertend*SEGMENT_COUNT*4+(i-1) * 4+ 1] = l2;
			uv[insertend*SEGMENT_COUNT*4+(i - 1) * 4 + 1] = new Vector2(0, 1);
			
			r = l2;
			
			Vector3 norm = new Vector3(0, 1f, 0);
			// Horizontal vector across the road: the segment direction crossed with up, times
			// ROAD_WIDTH, so its length is ROAD_WIDTH times the cosine of the segment's slope.
			Vector3 l3 = Vector3.Cross((l2-l1).normalized, norm.normalized)*ROAD_WIDTH;

			// Right-edge vertices get pinned to endofrightRoad when the candidate right start l1 −
			// l3 lies on the positive side of right, the horizontal normal of the previous patch's
			// end edge. On the first patch both ends are zero, right is a zero vector and the dot
			// is 0, so nothing is pinned.
			Vector3 a2 = (l1 - l3 - endofrightRoad).normalized;
			Vector3 right = Vector3.Cross(endofleftRoad - endofrightRoad,Vector3.up);
			
			int changeendofinserted = 0;
			
			right = right.normalized;
			
			if (Vector3.Dot(right,a2) > 0)
				changeendofinserted = 1;
			
			// On odd-numbered patches (count 1, 3, 5, …), at the third quad, record the centre of
			// its four corners and its two left points as a start position and heading.
			if ((RGLevels.eventroadsInserted-1) % 2== 0)
			{
				if (i == 3)
				{
					StartPositionforPlayer = (l1+l2+(l1-l3)+(l2-l3))/4;
					startrot1 = l1;
					startrot2 = l2;
				}
			}
			
			dirv1 = l1;
			dirv2 = l2;
			
			if (i == 3 && (RGLevels.eventroadsInserted-1) % 2== 0)
				StartPositionforPlayer.y = StartPositionforPlayer.y + 3.0f;
			
			// Only the first patch after a start or restart finds startpos zero. The car is put on
			// the third quad's centre, 3 units up, turned so its x axis follows the road, and
			// locked with startinglock.
			if (startpos == Vector3.zero && i == 3)
			{
				startpos = l3;
				target.position = (l1+l2+(l1-l3)+(l2-l3))/4;
				Vector3 targetPos = target.position;
				targetPos.y = targetPos.y + 3.0f;
				target.position = targetPos;
				target.transform.rotation = Quaternion.FromToRotation (Vector3.right, dirv2 - dirv1);
				((CarControleScript)targetObj.GetComponent(typeof(CarControleScript))).startinglock = 1;
			}
			
			// About 10% of segments try a jump. With highJump 0, a ramp is placed only when the
			// segment number i + insertend·SEGMENT_COUNT is more than 4 from the last attempt. The
			// attempt is recorded even when no ramp is placed: last at 10, a draw at 13 places
			// nothing and records 13. Otherwise 70% of segments get a coin at the middle of the
			// segment end, 0.8 up.
			float jumpp = Random.value;
			if (jumpp > 0.90f || highJump != 0)
			{
				if ((Mathf.Abs((i+insertend*SEGMENT_COUNT)-distancetoPreviousJump) > 4 && highJump == 0) || (highJump != 0 && ((CarControleScript)targetObj.GetComponent(typeof(CarControleScript))).startinglock != 1 && Mathf.Abs((i+insertend*SEGMENT_COUNT)-distancetoPreviousJump) > 10))
					addJump(l2,l3,dirv1,dirv2);
				distancetoPreviousJump = (i+insertend*SEGMENT_COUNT);
			}
			else if (Random.value > 0.3f)
			{
				addCoin(l2.x-l3.x/2.0f,l2.y+0.8f,l2.z-l3.z/2.0f);
			}

			
			// Patches with count 5, 8, 11, … (count % 3 == 2, except 2) spawn a crush ball at
			// their last segment; addCrushBall does nothing while a competitor exists.
			if ((RGLevels.eventroadsInserted) % 3 == 2)
			if (i == SEGMENT_COUNT && RGLevels.eventroadsInserted != 2) addCrushBall();
			
			// On mountain levels, about a quarter of segments get a rock dropped 10 to 210 units
			// above the road middle. Segment 7 gets a border, and on counts 3, 6, 9, … segment 8
			// gets a lifter.
			if (RGLevels.getLevel().type == LevelTypes.mountains)
			{
				if(Random.value > 0.75f)
					addRock(l2.x-(l3.x/2.0f-Random.value*5),l2.y+Random.value*200+10,l2.z-(l3.z/2.0f-Random.value*5));
				if (i == 7) addBorder(l2.x,l2.y+0.33f,l2.z,dirv1,dirv2);
				if ((RGLevels.eventroadsInserted) % 3 == 0 && RGLevels.getLevel().type == LevelTypes.mountains)
				if (i == 8) addLifter(l2.x+1.2f,l2.y+0.1f,l2.z);
			}
				
			if (t != Vector3.zero)
			{
				vertices[insertend*SEGMENT_COUNT*4+(i-1) * 4 + 2] = t;
				if (changeendofinserted != 0)
					vertices[insertend*SEGMENT_COUNT*4+(i-1) * 4 + 2] = endofrightRoad;
			}
			else
			{
				vertices[insertend*SEGMENT_COUNT*4+(i-1) * 4 + 2] = l1 - l3;
				if (changeendofinserted != 0)
					vertices[insertend*SEGMENT_COUNT*4+(i-1) * 4 + 2] = endofrightRoad;
			}
			uv[insertend*SEGMENT_COUNT*4+(i - 1) * 4 + 2] = new Vector2(1, 0);

			vertices[insertend*SEGMENT_COUNT*4+(i-1) * 4 + 3] = l2 - l3;
			if (changeendofinserted != 0)
				vertices[insertend*SEGMENT_COUNT*4+(i-1) * 4 + 3] = endofrightRoad;
			uv[insertend*SEGMENT_COUNT*4+(i - 1) * 4 + 3] = new Vector2(1, 1);
			// t carries this quad's right end into the next quad's right start. This keeps the
			// right edge continuous even though l3 turns with every segment.
			t = l2 - l3;
			// Saved after the last quad so the next patch begins exactly here.
			if (i == SEGMENT_COUNT)
			{
				endofleftRoad = r;
				endofrightRoad = t;
			}
			l1 = l2;
			// From the second quad on, two triangles close the gap between the previous quad's end
			// edge (vertices 1 and 3, at base−3 and base−1) and this quad's start edge. Example:
			// slot 0, i = 2 gives base 4 and triangles (1, 4, 6) and (3, 1, 6), written to faces
			// 6–11.
			if (i > 1)
			{
				face f1;
				face f2;
				
				f1.f1 = (i+insertend*SEGMENT_COUNT-1)*4-3;
				f1.f2 = (i+insertend*SEGMENT_COUNT-1)*4+0;
				f1.f3 = (i+insertend*SEGMENT_COUNT-1)*4+2;
				f2.f1 = (i+insertend*SEGMENT_COUNT-1)*4+2-3;
				f2.f2 = (i+insertend*SEGMENT_COUNT-1)*4+0-3;
				f2.f3 = (i+insertend*SEGMENT_COUNT-1)*4+2;
				
				faces[insertend*(SEGMENT_COUNT*12-6)+(i-1) * 12 - 6] = f1.f1;
				faces[insertend*(SEGMENT_COUNT*12-6)+(i - 1) * 12 - 5] = f1.f2;
				faces[insertend*(SEGMENT_COUNT*12-6)+(i - 1) * 12 - 4] = f1.f3;
				faces[insertend*(SEGMENT_COUNT*12-6)+(i - 1) * 12 - 3] = f2.f1;
				faces[insertend*(SEGMENT_COUNT*12-6)+(i - 1) * 12 - 2] = f2.f2;
				faces[insertend*(SEGMENT_COUNT*12-6)+(i - 1) * 12 - 1] = f2.f3;
			}
			// The quad's own two triangles are (0, 1, 3) and (2, 0, 3) relative to base. For slot
			// 0, i = 2 they are (4, 5, 7) and (6, 4, 7), written to faces 12–17; for i = 1 they
			// fill faces 0–5.
			face f3;
			face f4;
			
			f3.f1 = (i+insertend*SEGMENT_COUNT-1)*4+0;
			f3.f2 = (i+insertend*SEGMENT_COUNT-1)*4+1;
			f3.f3 = (i+insertend*SEGMENT_COUNT-1)*4+3;
			f4.f1 = (i+insertend*SEGMENT_COUNT-1)*4+2;
			f4.f2 = (i+insertend*SEGMENT_COUNT-1)*4+0;
			f4.f3 = (i+insertend*SEGMENT_COUNT-1)*4+3;

			faces[insertend*(SEGMENT_COUNT*12-6)+(i - 1) * 12 + 0] = f3.f1;
			faces[insertend*(SEGMENT_COUNT*12-6)+(i - 1) * 12 + 1] = f3.f2;
			faces[insertend*(SEGMENT_COUNT*12-6)+(i - 1) * 12 + 2] = f3.f3;
			faces[insertend*(SEGMENT_COUNT*12-6)+(i - 1) * 12 + 3] = f4.f1;
			faces[insertend*(SEGMENT_COUNT*12-6)+(i - 1) * 12 + 4] = f4.f2;
			faces[insertend*(SEGMENT_COUNT*12-6)+(i - 1) * 12 + 5] = f4.f3;
		}

		// On even counts above 2, a goal line is placed across the middle quad. Index slot·64 + 32
		// is quad 8's left start and +2 its right start (96 and 98 in slot 1). The banner sits at
		// their midpoint, moved 2 units toward the left start, faces the midpoint of that quad's
		// end edge, and is then rotated by (270, 90, 0).
		if (RGLevels.eventroadsInserted % QUALIFYING_TERRAINS == 0 && RGLevels.eventroadsInserted > 2)
		{
			banner = Instantiate(Resources.Load("GoalLine_prefab")) as GameObject;
			banner.transform.position = (vertices[insertend*SEGMENT_COUNT*4+(SEGMENT_COUNT)*2]+vertices[insertend*SEGMENT_COUNT*4+(SEGMENT_COUNT)*2+2])/2f;
			Vector3 dir = vertices[insertend*SEGMENT_COUNT*4+(SEGMENT_COUNT)*2]-vertices[insertend*SEGMENT_COUNT*4+(SEGMENT_COUNT)*2+2];
			Vector3 bannerPos = banner.transform.position;
			bannerPos.x += dir.normalized.x*2;
			bannerPos.z += dir.normalized.z*2;
			banner.transform.position = bannerPos;
			Vector3 lookAt2 = (vertices[insertend*SEGMENT_COUNT*4+(SEGMENT_COUNT)*2+1]+vertices[insertend*SEGMENT_COUNT*4+(SEGMENT_COUNT)*2+3])/2f;
			banner.transform.rotation = Quaternion.LookRotation (lookAt2 - banner.transform.position, new Vector3(0, 1, 0));
			banner.tag = "goalline";
			banner.transform.Rotate(new Vector3(270,90,0));
		}
		
		// construct mesh positions and faces
		Mesh newMesh1 = (GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
		
		// Clear drops the old data before the arrays are reassigned, and MarkDynamic marks the
		// mesh as frequently rewritten. Both slots are uploaded every time, so the slot not being
		// rewritten stays in place. The normals are the constant up vectors filled in Start.
		newMesh1.Clear();
		newMesh1.MarkDynamic();
		newMesh1.vertices = vertices.ToArray();
		newMesh1.triangles = faces.ToArray();
		newMesh1.normals = normals.ToArray();
		newMesh1.uv = uv.ToArray();
		// Setting the collider's sharedMesh to null and back, just below, makes it pick up the
		// rebuilt mesh.
		newMesh1.RecalculateBounds();

		((MeshFilter)gameObject.GetComponent(typeof(MeshFilter))).mesh = newMesh1;
		((MeshCollider)gameObject.GetComponent(typeof(MeshCollider))).sharedMesh = null;
		((MeshCollider)gameObject.GetComponent(typeof(MeshCollider))).sharedMesh = newMesh1;
		verticescount = vertices.Count;
		facescount = faces.Count/3;
		createTerrain();
		// After slot 1 the counter returns to -1, so the next call writes slot 0 again;
		// createTerrain above still ran with 1.
		if (insertend == 1)
		{
			insertend = -1;
		}
	}
	
	
	
	public List<float> addpatchofroadtimes;
	public List<float> createterraintimes;
	
	public Color dayColor = new Color(0.6f,0.6f,0.6f);
	
	// Use this for initialization
	void Start()
	{
		// Start builds the level data and pre-fills every buffer with zeros to its full two-slot
		// size, because the builders only assign by index. It creates empty road and terrain
		// meshes with colliders, then writes the first patch.
		RGLevels = new Levels();
		
		finished = 0;
		
		targetObj = GameObject.Find("datsun_no_bg");
		
		saveObject = GameObject.Find("SaveObject");
		hsc = (HSController)saveObject.GetComponent(typeof(HSController));
		StartCoroutine(hsc.getAllScores());
		ravineroad = new int[SEGMENT_COUNT*6];
		
		CarControleScript.currStageBest = PlayerPrefs.GetInt("Coins", 0);
		
		// Posts the saved best coin count once, then stores the marker value so later starts skip
		// the post; any other stored value, including the default 0, triggers it.
		int testdate = PlayerPrefs.GetInt("datestoredbest");
		if (testdate != 1229)
		{
			Debug.Log("saving score:"+CarControleScript.currStageBest);
			StartCoroutine(((HSController)saveObject.GetComponent(typeof(HSController))).postScore("fentalia",""+CarControleScript.currStageBest));
			PlayerPrefs.SetInt("datestoredbest",1229);
		}
		
		// The terrain lives on its own object with a renderer, filter and collider, so it has a
		// material and mesh separate from the road on this object.
		myTerrain = new GameObject("Procedural Terrain", typeof(MeshRenderer), typeof(MeshFilter), typeof(MeshCollider));
		
		leftsidestart = new Vector3[TERRAIN_WIDTH];
		rightsidestart = new Vector3[TERRAIN_WIDTH];
		
		
		vertices = new List<Vector3>();
		normals =  new List<Vector3>();
		uv =  new List<Vector2>();
		faces =  new List<int>();
		
		terrainvertices = new List<Vector3>();
		terrainnormals =  new List<Vector3>();
		terrainuv =  new List<Vector2>();
		terrainfaces =  new List<int>();
		
		gameObject.AddComponent(typeof(MeshFilter));
		
		// Full sizes with the defaults: 16·4·2 = 128 road vertices, (64−2)·6 = 372 road indices,
		// 17·8·4 = 544 terrain vertices and 16·14·12 = 2688 terrain indices.
		for (int d = 0; d < SEGMENT_COUNT*4*2; d++)
		{
			vertices.Add(Vector3.zero);
			normals.Add(new Vector3(0,1,0));
			uv.Add(Vector2.zero);
		}
		for (int d = 0; d < ((SEGMENT_COUNT*4)-2)*3*2; d++)
			faces.Add(0);
		for (int d = 0; d < (SEGMENT_COUNT+1)*TERRAIN_WIDTH*2*2; d++)
		{
			terrainvertices.Add(Vector3.zero);
			terrainnormals.Add(new Vector3(0,1,0));
			terrainuv.Add(Vector2.zero);
		}
		for (int d = 0; d < SEGMENT_COUNT*((TERRAIN_WIDTH-1)*2)*2*3*2; d++)
			terrainfaces.Add(0);
		
		gameObject.AddComponent("MeshRenderer");
		gameObject.renderer.material = new Material(Shader.Find ("Diffuse"));
		gameObject.transform.position = Vector3.zero;
		
		Mesh newMesh = new Mesh();
		newMesh.vertices = vertices.ToArray();
		newMesh.triangles = faces.ToArray();
		newMesh.uv = uv.ToArray();
		newMesh.RecalculateNormals();
		newMesh.RecalculateBounds();
		newMesh.Optimize(); 
		(GetComponent(typeof(MeshFilter)) as MeshFilter).mesh = newMesh;
		gameObject.renderer.material.mainTexture = Resources.Load("asfaltti pengerretty") as Texture;
		
		MeshCollider mc = gameObject.AddComponent(typeof(MeshCollider)) as MeshCollider;
		mc.sharedMesh = newMesh;
		verticescount = vertices.Count;
		facescount = faces.Count/3;
		
		myTerrain.renderer.material = new Material(Shader.Find(" Vertex Colored"));
		myTerrain.transform.position = Vector3.zero;
		Mesh terrainMesh = new Mesh();
		terrainMesh.vertices = terrainvertices.ToArray();
		terrainMesh.triangles = terrainfaces.ToArray();
		terrainMesh.uv = terrainuv.ToArray();
		// One colour per terrain vertex, all default at first; createTerrain reads this array back
		// and fills one slot's half on each call.
		colors = new Color[terrainMesh.vertices.Length];
		terrainMesh.colors = colors;
		terrainMesh.RecalculateNormals();
		terrainMesh.RecalculateBounds();
		terrainMesh.Optimize();
		(myTerrain.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh = terrainMesh;
		myTerrain.renderer.material.mainTexture = Resources.Load("nurmi04_1") as Texture;
		myTerrain.renderer.material.mainTexture.wrapMode = TextureWrapMode.Repeat;
		((MeshCollider)myTerrain.GetComponent(typeof(MeshCollider))).sharedMesh = null;
		((MeshCollider)myTerrain.GetComponent(typeof(MeshCollider))).sharedMesh = terrainMesh;
		
		
		verticescount = vertices.Count;
		facescount = faces.Count/3;
		
		myTrees = new GameObject[numberofTrees];
		
		treevertices = new List<Vector3>();
		treenormals =  new List<Vector3>();
		treeuv =  new List<Vector2>();
		treefaces =  new List<int>();

		// Writes slot 0 (insertend goes from -1 to 0) and its terrain.
		AddPatchofRoad2();
		
		timeLeftOnStage = QUALIFYING_TIME;
	}
	
	
	/// <summary>
	/// Makes the tree mesh two-sided. Vertices and uvs are copied into a second half with negated
	/// normals. Each triangle is copied into that half with its last two indices swapped, reversing
	/// the winding so the back faces render. With createTree's mesh, 8 vertices become 16 and 12
	/// indices become 24.
	/// </summary>
	public void createbackside()
	{
		Mesh u = (myTree.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
		Vector3[] vertices = u.vertices;
		Vector2[] uvs = u.uv;
		Vector3[] normals = u.normals;
		int size = vertices.Length;
		Vector3[] vertices1 = new Vector3[size*2];
		Vector2[] uvs1 = new Vector2[size*2];
		Vector3[] normals1 = new Vector3[size*2];
		
		for (int i=0; i<size; i++)
		{
			vertices1[i] = vertices1[i+size] = vertices[i];
			uvs1[i] = uvs1[i+size] = uvs[i];
			normals1[i] = normals[i];
			normals1[i+size] = -normals[i];
		}
		
		int[] v1 = u.triangles;
		int z1 = v1.Length;
		int[] triangles = new int[z1*2];
		
		for (int j=0; j<z1; j+=3)
		{
			triangles[j]= v1[j];
			triangles[j+1] = v1[j+1];
			triangles[j+2] = v1[j+2];
			int k = j+z1;
			triangles[k]= v1[j]+size;
			triangles[k+2] = v1[j+1]+size;
			triangles[k+1] = v1[j+2]+size;
		}
		u.vertices = vertices1;
		u.uv = uvs1;
		u.normals = normals1;
		u.triangles = triangles;
		(myTree.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh = u;
	}
	
	public GameObject myTree;
	
	/// <summary>
	/// Full rebuild: destroys and re-creates this slot's half of the trees.
	/// </summary>
	public void createTrees()
	{
		createTrees(0);
	}

	/// <summary>
	/// Places half of myTrees on the terrain of the latest slot: indices 25–49 when insertend is 0,
	/// 0–24 otherwise. With onlyPlace 0 the old instances in that half are destroyed and new copies
	/// of myTree are made; any other value moves the existing ones.
	/// </summary>
	public void createTrees(int onlyPlace)
	{	
		int doloopin = 0;
		if (insertend != 0) doloopin = 0; else doloopin = numberofTrees/2;
		
		if (onlyPlace == 0)
			for (int i = doloopin; i < numberofTrees/2+doloopin; i++)
			{
				Destroy(myTrees[i]);
			}
		Vector3 c;
		Vector3 offset = Vector3.zero;
		Vector3 shift;
		// Half of treevertices[0] − treevertices[3]; with createTree's quad this is (−0.5, 0, 0),
		// which centres the unit-wide quad on the chosen vertex.
		offset = treevertices[0];
		shift = treevertices[3];
		offset = offset - shift;
		offset = offset/2.0f;
		
		for (int i = doloopin; i < numberofTrees/2+doloopin; i++)
		{
			int utr;
			int side;
			int dir;
			int ind;
			// Picks a random row 0–15, column 1–7 (row 0 is forced to column 2) and side, 0 left
			// or 1 right. The index is row·8 + column, plus 136 for the right side and
			// insertend·272 for the slot. Example: row 3, column 2, right side, slot 1 gives 24 +
			// 2 + 136 + 272 = 434.
			utr = Random.Range(0, SEGMENT_COUNT);
			side = Random.Range(1, TERRAIN_WIDTH);
			if (utr == 0)
				side = 2;
			dir = Random.Range(0, 2);
			ind = utr * TERRAIN_WIDTH + side + dir * ((SEGMENT_COUNT+1)*TERRAIN_WIDTH) + insertend*(SEGMENT_COUNT+1)*TERRAIN_WIDTH*2*2 / 2;
			
			c = terrainvertices[ind];
			float scalex = Random.value*3.0f+0.8f;
			if (onlyPlace == 0)
			{
				myTree.transform.position = c;
				myTree.transform.position = myTree.transform.position + offset;
				Vector3 treePos = myTree.transform.position;
				treePos.y = treePos.y-scalex*0.2f;
				myTree.transform.position = treePos;
				// Trees beyond column 2 get scale 0, so only columns 1 and 2 show a tree. Each
				// tree sinks by 0.2 of its scale, which lies in [0.8, 3.8].
				if (side > 2)
					scalex = 0;
				myTree.transform.localScale = new Vector3(scalex,scalex,scalex);
			}
			
			if (onlyPlace == 0) myTrees[i] = Instantiate(myTree) as GameObject;
			else
			{
				myTrees[i].transform.position = new Vector3(c.x+offset.x,c.y+offset.y-scalex*0.2f,c.z+offset.z);
				if (side > 2)
					scalex = 0;
				myTrees[i].transform.localScale = new Vector3(scalex,scalex,scalex);
			}
		}
	}
	
	/// <summary>
	/// Builds the template tree mesh on myTree: two unit quads crossing at right angles, one in the
	/// xy plane at z = 0 and one in the zy plane at x = 0.5. It is textured, given a thin box
	/// collider, made two-sided by createbackside, scaled by 3 and parked at (1000, 1000, −1000).
	/// </summary>
	public void createTree()
	{
	newMesh3 = new Mesh();
	
	for (int d = 0; d < 8; d++)
		{
			treevertices.Add(Vector3.zero);
			treenormals.Add(new Vector3(0,1,0));
			treeuv.Add(Vector2.zero);
		}
		for (int d = 0; d < 12; d++)
			treefaces.Add(0);			
		treevertices[0] = new Vector3(0,0,0);
		treeuv[0] = new Vector2(0,0);
		treevertices[1] = new Vector3(0,1,0);
		treeuv[1] = new Vector2(0,1);
		treevertices[2] = new Vector3(1,1,0);
		treeuv[2] = new Vector2(1,1);
		treevertices[3] = new Vector3(1,0,0);
		treeuv[3] = new Vector2(1,0);

		treevertices[4] = new Vector3(0.5f,0,-0.5f);
		treeuv[4] = new Vector2(0,0);

		treevertices[5] = new Vector3(0.5f,0,0.5f);
		treeuv[5] = new Vector2(1,0);

		treevertices[6] = new Vector3(0.5f,1,0.5f);
		treeuv[6] = new Vector2(1,1);

		treevertices[7] = new Vector3(0.5f,1,-0.5f);
		treeuv[7] = new Vector2(0,1);

		treefaces[0] = 0;
		treefaces[1] = 1;
		treefaces[2] = 2;
		treefaces[3] = 3;
		treefaces[4] = 0;
		treefaces[5] = 2;
		
		treefaces[6] = 4;
		treefaces[7] = 5;
		treefaces[8] = 6;
		treefaces[9] = 7;
		treefaces[10] = 4;
		treefaces[11] = 6;

		newMesh3.vertices = treevertices.ToArray();
		newMesh3.triangles = treefaces.ToArray();
		newMesh3.uv = treeuv.ToArray();
		newMesh3.RecalculateNormals();
		newMesh3.RecalculateBounds();

		(myTree.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh = newMesh3;
		myTree.renderer.material.mainTexture = Resources.Load("kuusiv4") as Texture;
		myTree.renderer.castShadows = true;
		((BoxCollider)(myTree.GetComponent(typeof(BoxCollider)))).center = new Vector3(.5f, .5f, 0.0f);
		((BoxCollider)(myTree.GetComponent(typeof(BoxCollider)))).size = new Vector3(0.2f, 1.0f, 0.2f);
		
		createbackside();
		
		myTree.transform.localScale = new Vector3(3,3,3);
		myTree.transform.position = new Vector3(1000,1000,-1000);
	}
	
	public void createTerrain()
	{
		// Builds terrain for slot insertend from the road vertices just written: a left and a
		// right strip of SEGMENT_COUNT+1 rows by TERRAIN_WIDTH columns, walking outward from the
		// road edges. Heights combine Perlin noise and a per-column slope. It then writes the
		// triangles and random green-based colours and uploads the whole terrain mesh.
		int ind;
		
		// v coordinate of odd rows: with length 40, 16 segments and width 4.5 it is about 0.56.
		// Even rows use 0, and u alternates between 0 and 1 by column.
		float texturemapping = (lengthofRoad/SEGMENT_COUNT/terrainPatchWidth); //how many tiles will fit the height
	
		terrainsCreated++;
		
		// The default slope grows by 1 per 25 patches and stops at 5; mountain levels override it
		// per side below.
		steepness = RGLevels.eventroadsInserted/25f;
		
		if (steepness > 5) steepness = 5;
		
		Vector3 first = Vector3.zero;
		Vector3 first2 = Vector3.zero;
		Vector3 dir = Vector3.zero;
		Vector3 a;
		Vector3 a2;
		
		int cc = 0;
		
		face f1;
		face f2;
		
		int rr = 0;
		
		int i;
		float py = 0;
		
		if (RGLevels.getLevel().type == LevelTypes.mountains)
			terrainPatchWidth = 2.0f;
		else
			terrainPatchWidth = 4.5f;
		
		for (i = 0; i < SEGMENT_COUNT; i++)
		{
			if (RGLevels.getLevel().type == LevelTypes.mountains)
				steepness = 6;
			// rr is the slot's first road vertex (64 per slot) and cc its first terrain vertex
			// (272 per slot).
			rr = (insertend) * SEGMENT_COUNT * 4;
			cc = (insertend) * (SEGMENT_COUNT+1)*TERRAIN_WIDTH*2;
			
			// dir points from the right edge to the left edge. It is averaged with the previous
			// quad's direction so neighbouring rows stay close on bends. Steps use only dir.x and
			// dir.z.
			if (i != 0)
			{
				first = vertices[rr+i*4];
				first2 = vertices[rr+i*4+2];
				a = vertices[rr+(i-1)*4];
				a2 = vertices[rr+(i-1)*4+2];
				dir = Vector3.Normalize(((first-first2)+(a-a2))/2);
			}
			else
			{
				first = vertices[rr+i*4];
				first2 = vertices[rr+i*4+2];
				dir = Vector3.Normalize(first-first2);
			}
			
			// py is the road edge height for this row; all columns of the row build on it.
			py = first.y;
			
			for (int j = 0; j < TERRAIN_WIDTH; j++)
			{
				// Each column stores the current point and then advances it. Column 0 is the road
				// edge itself, and column k lies k steps of terrainPatchWidth outward.
				terrainvertices[cc+i*TERRAIN_WIDTH+j] = first;
				terrainuv[cc+i*TERRAIN_WIDTH+j] = new Vector2(j%2,(i%2)*texturemapping);
				
				float temps = steepness;
				
				// The point stored in the next column is lowered by temps·j. Since j = 0 and 1 use
				// no slope, columns 1 and 2 sit at noise level; column 7 drops by 6·steepness,
				// which is 36 units on mountain levels.
				if (j == 0 || j == 1) temps = 0;
				
				if (i != 0)
				{
					float tmpy = (py+(Mathf.PerlinNoise(j/PerlinScale,i/PerlinScaley)-0.5f)*Scale);
					
					first.y = tmpy-temps*j;
					first.x = first.x+dir.x*terrainPatchWidth;	
					first.z = first.z+dir.z*terrainPatchWidth;	
				}
				else if (terrainsCreated > 0) {
					// Row 0 of every patch after the first reuses the last row saved from the
					// previous patch, so the terrain has no seam where the two slots meet. first is
					// stored in the next column, so it takes that column's saved point.
					first = leftsidestart[Mathf.Min(j+1, TERRAIN_WIDTH-1)];
				}
				else
				{
					// The very first terrain samples row 0 at row coordinate SEGMENT_COUNT, the
					// same coordinate the closing row below uses, because i equals SEGMENT_COUNT
					// after the loop.
					first.y = (py+(Mathf.PerlinNoise(j/PerlinScale,SEGMENT_COUNT/PerlinScaley)-0.5f)*Scale);
					first.x = first.x+dir.x*terrainPatchWidth;	
					first.z = first.z+dir.z*terrainPatchWidth;	
				}
				
				// Roughly 0.15% of points (3% × 5%) get a diamond 0.8 up. On normal levels this
				// applies where j is below 6; on mountain levels only at j 0 and 1.
				if (Random.value > 0.97f)
				{
					if (RGLevels.getLevel().type == LevelTypes.normal && j < TERRAIN_WIDTH-2 || RGLevels.getLevel().type == LevelTypes.mountains && (j == 0 || j == 1))
						if (Random.value <= 0.05f)
							addDiamond(first.x,first.y+0.8f,first.z);
				}
			}
		}
		// Row SEGMENT_COUNT starts from the last quad's end edge (vertices 1 and 3). Each column
		// is saved into leftsidestart for the next patch's row 0.
		first = vertices[rr+(SEGMENT_COUNT-1)*4+1];
		first2 = vertices[rr+(SEGMENT_COUNT-1)*4+3];
		dir = Vector3.Normalize(first-first2);
		
		for (int j = 0; j < TERRAIN_WIDTH; j++)
		{
			terrainvertices[cc+SEGMENT_COUNT*TERRAIN_WIDTH+j] = first;
			leftsidestart[j] = first;
			float temps = steepness;
			
			if (j == 0 || j == 1) temps = 0;
			
			terrainuv[cc+SEGMENT_COUNT*TERRAIN_WIDTH+j] = new Vector2(j%2,(i%2)*texturemapping);

			float tmpy = (py+(Mathf.PerlinNoise(j/PerlinScale,i/PerlinScaley)-0.5f)*Scale);
			
			first.y = tmpy-temps*j;
			first.x = first.x+dir.x*terrainPatchWidth;	
			first.z = first.z+dir.z*terrainPatchWidth;	
		}
		
		// The right strip mirrors the left, starting at road vertex 2 and walking along vertex 2 −
		// vertex 0. On mountain levels steepness is reset to −5 each row, so the terrain rises
		// outward. Elsewhere the square-wave term adds up row after row, starting from the left
		// strip's value.
		for (i = 0; i < SEGMENT_COUNT; i++)
		{
			if (RGLevels.getLevel().type == LevelTypes.mountains)
				steepness = -5;
			
			steepness = steepness+RGLevels.doSquareWaveRight(RGLevels.eventroadsInserted);
			
			first = vertices[rr+(i)*4+2];
			first2 = vertices[rr+(i)*4+0];
			if (i != 0)
			{
				a = vertices[rr+(i-1)*4+2];
				a2 = vertices[rr+(i-1)*4+0];
				dir = Vector3.Normalize(((first-first2)+(a-a2))/2);
			}
			else
				dir = Vector3.Normalize(first-first2);
			py = first.y;
			for (int j = 0; j < TERRAIN_WIDTH; j++)
			{
				// For rows after the first, column 1 is replaced by the midpoint of column 0 (the
				// road edge) and the point about to be stored in column 2.
				if (j == 2 && i != 0)
					terrainvertices[cc+(SEGMENT_COUNT+1)*TERRAIN_WIDTH+i*TERRAIN_WIDTH+(j-1)] = (terrainvertices[cc+(SEGMENT_COUNT+1)*TERRAIN_WIDTH+i*TERRAIN_WIDTH+j-2]+first)/2;
				//neg direction = to left
				terrainvertices[cc+(SEGMENT_COUNT+1)*TERRAIN_WIDTH+i*TERRAIN_WIDTH+j] = first;
				terrainuv[cc+(SEGMENT_COUNT+1)*TERRAIN_WIDTH+i*TERRAIN_WIDTH+j] = new Vector2(j%2,(i%2)*texturemapping);
				if (i != 0)
				{
				float temps = steepness;
			
				if (j == 0 || j == 1) temps = 0;
				
					float tmpy = (py+(Mathf.PerlinNoise(j/PerlinScale,i/PerlinScaley)-0.5f)*Scale);
					
					first.y = tmpy-temps*j; 
					first.x = first.x+dir.x*terrainPatchWidth;	
					first.z = first.z+dir.z*terrainPatchWidth;	
				}
				else if (terrainsCreated > 0) 
				{
					// Same seam reuse as on the left, using rightsidestart, whose entry 1 holds
					// the smoothed midpoint.
					first = rightsidestart[Mathf.Min(j+1, TERRAIN_WIDTH-1)];
				}
				else
				{
					first.y = (py+(Mathf.PerlinNoise(j/PerlinScale,SEGMENT_COUNT/PerlinScaley)-0.5f)*Scale);
					first.x = first.x+dir.x*terrainPatchWidth;	
					first.z = first.z+dir.z*terrainPatchWidth;	
				}
			}
		}
		// Closing right row, from the last quad's end edge (vertices 3 and 1); each column goes
		// into rightsidestart.
		first = vertices[rr+(SEGMENT_COUNT-1)*4+2+1];
		first2 = vertices[rr+(SEGMENT_COUNT-1)*4+0+1];
		dir = Vector3.Normalize(first-first2);
		
		for (int j = 0; j < TERRAIN_WIDTH; j++)
		{
			if (j == 2)
			{
				terrainvertices[cc+(SEGMENT_COUNT+1)*TERRAIN_WIDTH+SEGMENT_COUNT*TERRAIN_WIDTH+(j-1)] = (terrainvertices[cc+(SEGMENT_COUNT+1)*TERRAIN_WIDTH+SEGMENT_COUNT*TERRAIN_WIDTH+j-2]+first)/2;
				rightsidestart[j-1] = terrainvertices[cc+(SEGMENT_COUNT+1)*TERRAIN_WIDTH+SEGMENT_COUNT*TERRAIN_WIDTH+(j-1)];
			}
			terrainvertices[cc+(SEGMENT_COUNT+1)*TERRAIN_WIDTH+SEGMENT_COUNT*TERRAIN_WIDTH+j] = first;
			rightsidestart[j] = first;
			
			terrainuv[cc+(SEGMENT_COUNT+1)*TERRAIN_WIDTH+SEGMENT_COUNT*TERRAIN_WIDTH+j] = new Vector2(j%2,(i%2)*texturemapping);
			
			float temps = steepness;
			
			if (j == 0 || j == 1) temps = 0;
			
			float tmpy = (py+(Mathf.PerlinNoise(j/PerlinScale,i/PerlinScaley)-0.5f)*Scale);
			
			first.y = tmpy-temps*j;
			first.x = first.x+dir.x*terrainPatchWidth;	
			first.z = first.z+dir.z*terrainPatchWidth;	
		}
		
		// Face bases: 1344 indices per slot (7 cells × 6 × 16 rows × 2 sides). The left strip
		// fills the first 672 and the right strip the next 672.
		rr = insertend*(TERRAIN_WIDTH-1)*2*SEGMENT_COUNT*2*3; // * 2 because it includes both sides
		
		for (i = 0; i < SEGMENT_COUNT; i++)
		{
			ind = rr+i*(TERRAIN_WIDTH-1)*2*3;
			// Cell (row i, column j) becomes triangles (i,j)-(i,j+1)-(i+1,j) and
			// (i,j+1)-(i+1,j+1)-(i+1,j), each vertex at cc + row·8 + column.
			for (int j = 0; j < TERRAIN_WIDTH-1; j++)
			{
				f1.f1 = cc+i*TERRAIN_WIDTH+j+0;
				f1.f2 = cc+i*TERRAIN_WIDTH+j+1;
				f1.f3 = cc+(i+1)*TERRAIN_WIDTH+j+0;
				
				f2.f1 = cc+i*TERRAIN_WIDTH+j+1;
				f2.f2 = cc+(i+1)*TERRAIN_WIDTH+j+1;
				f2.f3 = cc+(i+1)*TERRAIN_WIDTH+j+0;

				terrainfaces[ind+j*6+0] = f1.f1;
				terrainfaces[ind+j*6+1] = f1.f2;
				terrainfaces[ind+j*6+2] = f1.f3;
				terrainfaces[ind+j*6+3] = f2.f1;
				terrainfaces[ind+j*6+4] = f2.f2;
				terrainfaces[ind+j*6+5] = f2.f3;
			}
		}

		rr = insertend*(TERRAIN_WIDTH-1)*2*SEGMENT_COUNT*2*3 + (TERRAIN_WIDTH-1)*2*SEGMENT_COUNT*2*3/2;
		
		for (i = 0; i < SEGMENT_COUNT; i++)
		{
			ind = rr+i*(TERRAIN_WIDTH-1)*2*3;
			for (int j = 0; j < TERRAIN_WIDTH-1; j++)
			{
				f1.f1 = cc+(SEGMENT_COUNT+1)*TERRAIN_WIDTH+i*TERRAIN_WIDTH+j+0;
				f1.f2 = cc+(SEGMENT_COUNT+1)*TERRAIN_WIDTH+i*TERRAIN_WIDTH+j+1;
				f1.f3 = cc+(SEGMENT_COUNT+1)*TERRAIN_WIDTH+(i+1)*TERRAIN_WIDTH+j+0;
				
				f2.f1 = cc+(SEGMENT_COUNT+1)*TERRAIN_WIDTH+i*TERRAIN_WIDTH+j+1;
				f2.f2 = cc+(SEGMENT_COUNT+1)*TERRAIN_WIDTH+(i+1)*TERRAIN_WIDTH+j+1;
				f2.f3 = cc+(SEGMENT_COUNT+1)*TERRAIN_WIDTH+(i+1)*TERRAIN_WIDTH+j+0;

				// The right strip runs in the mirrored direction, so its triangles are written in
				// reverse order to face the same way as the left strip's.
				terrainfaces[ind+j*6+0] = f1.f3;
				terrainfaces[ind+j*6+1] = f1.f2;
				terrainfaces[ind+j*6+2] = f1.f1;
				terrainfaces[ind+j*6+3] = f2.f3;
				terrainfaces[ind+j*6+4] = f2.f2;
				terrainfaces[ind+j*6+5] = f2.f1;
			}
		}

		
		
		Mesh terrainMesh = (myTerrain.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
		// Colours are read before Clear, which discards them, so the other slot's colours survive
		// the rebuild.
		Color[] tmpc = terrainMesh.colors;
		
		terrainMesh.Clear();
		terrainMesh.MarkDynamic();
		terrainMesh.vertices = terrainvertices.ToArray();
		terrainMesh.triangles = terrainfaces.ToArray();
		terrainMesh.normals = terrainnormals.ToArray();
		terrainMesh.uv = terrainuv.ToArray();
		
		// Only this slot's half is recoloured: 272 entries starting at insertend·272.
		int colorst = insertend*(tmpc.Length/2);
		int colorfin = (colorst)+tmpc.Length/2;
		
		Color colorh = new Color(1,1,1,1);
		for (i = colorst; i < colorfin; i++)
		{
			// Green is random between 0.6 − min(0.6, E/125) and 1. Red and blue start at 0.85 and
			// 0.5 of green and gain a random share that reaches full weight at E = 125. At E = 0,
			// green 0.8 gives red 0.68 and blue 0.4.
			colorh.g = Random.Range(0.6f-Mathf.Min(0.6f,RGLevels.eventroadsInserted/125f),1);
			colorh.r = colorh.g*0.85f + Random.Range(-colorh.g*0.85f,1)*Mathf.Min(1,RGLevels.eventroadsInserted/125f);
			colorh.b = colorh.g*0.5f + Random.Range(-colorh.g*0.5f,1)*Mathf.Min(1,RGLevels.eventroadsInserted/125f);
			
			tmpc[i] = colorh;
		}
		
		terrainMesh.colors = tmpc;
		terrainMesh.RecalculateBounds();
		
		((MeshFilter)myTerrain.GetComponent(typeof(MeshFilter))).mesh = terrainMesh;
		((MeshCollider)myTerrain.GetComponent(typeof(MeshCollider))).sharedMesh = null;
		((MeshCollider)myTerrain.GetComponent(typeof(MeshCollider))).sharedMesh = terrainMesh;
		myTerrain.renderer.castShadows = false;
		myTerrain.renderer.receiveShadows = false;
		
		// These report the road buffer sizes, not the terrain's.
		verticescount = vertices.Count;
		facescount = faces.Count/3;
	}
	
	/// <summary>
	/// Returns the road quad (0 to 2·SEGMENT_COUNT−1) whose left start vertex is nearest the
	/// target, or 0 when none is closer than 100000. The scan stops at the first new minimum under
	/// 3 units.
	/// </summary>
	public int checkWhichRoadPointIsClosestandReturn()
	{
		int indexAtPos = 0;
		float mind = 100000;
		for (int d = 0;d < SEGMENT_COUNT*2;d++)
		{
			float dist = Vector3.Distance(target.position,vertices[d*4]);
			if (dist < mind)
			{
				indexAtPos = d;
				mind = dist;
				if (dist < 3)
					break;
			}
		}
		return indexAtPos;
	}
	
	/// <summary>
	/// Finds the nearest quad the same way and maps it to the insertend value held just before its
	/// slot is written. Quads 4–15 give −1, quads 20–31 give 0, and the first four quads of either
	/// slot give false. So it is true only when the next AddPatchofRoad2 would write the slot
	/// behind the car. Example: slot 0 just written (insertend 0), car at quad 6: −1 ≠ 0, true.
	/// After slot 1 is written, insertend is −1 and the same spot gives false.
	/// </summary>
	public bool checkWhichRoadPointIsClosest()
	{
		int indexAtPos = 0;
		float mind = 100000;
		for (int d = 0;d < SEGMENT_COUNT*2;d++)
		{
			float dist = Vector3.Distance(target.position,vertices[d*4]);
			if (dist < mind)
			{
				indexAtPos = d;
				mind = dist;
				if (dist < 3)
					break;
			}
		}
		int startIndex = 2;
		if (indexAtPos >= 4 && indexAtPos < SEGMENT_COUNT)
			startIndex = -1;
		if (indexAtPos >= SEGMENT_COUNT+4 && indexAtPos < SEGMENT_COUNT*2)
			startIndex = 0;
		if (startIndex == 2) return false;
		return (startIndex != insertend);
	}
	
	/// <summary>
	/// Destroys props with no ground under them: rock-tagged objects with nothing within 500 units
	/// below, and coin-tagged objects with nothing within 5. The mask −1 − (1 &lt;&lt; 9) has every
	/// bit but bit 9 set, so the rays ignore layer 9. myrocks keeps the coin array found, including
	/// the ones being destroyed.
	/// </summary>
	public void clearRocksEtc()
	{
		GameObject[] items = GameObject.FindGameObjectsWithTag("rock");
		
		for (int i=0; i < items.Length; i++)
		{
			LayerMask maskLayer = -1-(1<<9);
			
			if (!Physics.Raycast(items[i].transform.position, Vector3.down, 500,maskLayer))
				Destroy(items[i]);
		}
		
		items = GameObject.FindGameObjectsWithTag("coin");
		myrocks = items;
		for (int i=0; i < items.Length; i++)
		{
			LayerMask maskLayer = -1-(1<<9);
			RaycastHit hit = new RaycastHit();
			
			if (!Physics.Raycast(items[i].transform.position, Vector3.down, out hit, 5,maskLayer))
					Destroy(items[i]);
		}
	}
	 
	/// <summary>
	/// A nonzero value forces Update into its patch branch; it is set back to 0 once
	/// terrainsCreated exceeds it.
	/// </summary>
	static int debugcreate = 0;
	
	/// <summary>
	/// Set to 1 to end the run; cleared on restart.
	/// </summary>
	public int fellDown = 0;
	
	public float temptimeleftonstage = -1;
	public float lastchg = -1;
	public float lastchg1 = 0;
	
	public int updateState = 0; //0 if not displaying new score, 1 if to show, 2 when showing, 3 when done
	
	/// <summary>
	/// Shows the end-of-run score while the game is frozen. It sets updateState to 2 so Update does
	/// not start it again, and announces and saves a personal record when coins beat currStageBest.
	/// It waits for checkScores and adds country-record text when coins beat a fetched score other
	/// than −1, then holds the message for 2 real seconds. It posts runs above 25 coins, hides the
	/// text, zeroes the coins and sets updateState to 3 for Update's reset.
	/// </summary>
	public IEnumerator ShowNewScore()
	{
		updateState = 2;
		float realTimeElapsed = 0;
		(nextlevelobj.GetComponent(typeof(GUIText)) as GUIText).enabled = false;
		int persrecord = 0;
		if (((CarControleScript)target.GetComponent(typeof(CarControleScript))).goldCoins > CarControleScript.currStageBest)
		{
			persrecord = 1;
			Debug.Log("personal record");
			PlayerPrefs.SetInt("Coins",((CarControleScript)target.GetComponent(typeof(CarControleScript))).goldCoins);
			((NextLevel)nextlevelobj.GetComponent(typeof(NextLevel))).textTime = "New personal record!\n";
			if (updateState == 0) updateState = 1;
			((NextLevel)nextlevelobj.GetComponent(typeof(NextLevel))).textTime = ((NextLevel)nextlevelobj.GetComponent(typeof(NextLevel))).textTime+"\n\n\t"+((CarControleScript)target.GetComponent(typeof(CarControleScript))).goldCoins;
			(nextleveltext.GetComponent(typeof(GUITexture)) as GUITexture).enabled = true;
			(nextlevelobj.GetComponent(typeof(GUIText)) as GUIText).enabled = true;
		}
		
		Debug.Log("updatescore");
		yield return StartCoroutine(((HSController)saveObject.GetComponent(typeof(HSController))).checkScores());
		Debug.Log("updatescore2");
		Debug.Log("score:"+((HSController)saveObject.GetComponent(typeof(HSController))).fetchedScore);
		if (((CarControleScript)target.GetComponent(typeof(CarControleScript))).goldCoins > ((HSController)saveObject.GetComponent(typeof(HSController))).fetchedScore && ((HSController)saveObject.GetComponent(typeof(HSController))).fetchedScore != -1)
		{
			if (persrecord == 0) {
			((NextLevel)nextlevelobj.GetComponent(typeof(NextLevel))).textTime = ((NextLevel)nextlevelobj.GetComponent(typeof(NextLevel))).textTime+"New country record!\n";
			((NextLevel)nextlevelobj.GetComponent(typeof(NextLevel))).textTime = ((NextLevel)nextlevelobj.GetComponent(typeof(NextLevel))).textTime+"\n\n\t"+((CarControleScript)target.GetComponent(typeof(CarControleScript))).goldCoins;
			}
		if (persrecord == 1) {
			((NextLevel)nextlevelobj.GetComponent(typeof(NextLevel))).textTime = "New personal record!\nNew country record!\n";
			((NextLevel)nextlevelobj.GetComponent(typeof(NextLevel))).textTime = ((NextLevel)nextlevelobj.GetComponent(typeof(NextLevel))).textTime+"\n\t"+((CarControleScript)target.GetComponent(typeof(CarControleScript))).goldCoins;
		}
		((GUITexture)nextleveltext.GetComponent(typeof(GUITexture))).enabled = true;
		((GUIText)nextlevelobj.GetComponent(typeof(GUIText))).enabled = true;
		Debug.Log("Record!!");
		}
		
		// realtimeSinceStartup is used because Update has set timeScale to 0, which halts scaled
		// time.
		realTimeElapsed = Time.realtimeSinceStartup + 2; // show score for 2 sec
		Debug.Log("this is for 2sec:"+((NextLevel)nextlevelobj.GetComponent(typeof(NextLevel))).textTime);
		// The wait is skipped only when textTime is exactly a newline, a tab and the coin count.
		if (((NextLevel)nextlevelobj.GetComponent(typeof(NextLevel))).textTime != "\n\t"+((CarControleScript)target.GetComponent(typeof(CarControleScript))).goldCoins)
		while (Time.realtimeSinceStartup < realTimeElapsed)
        {    
        	yield return null; 
        }
		Debug.Log("gc:"+((CarControleScript)target.GetComponent(typeof(CarControleScript))).goldCoins+" csb:"+CarControleScript.currStageBest);
		if (((CarControleScript)target.GetComponent(typeof(CarControleScript))).goldCoins > CarControleScript.currStageBest) PlayerPrefs.SetInt("Coins",((CarControleScript)target.GetComponent(typeof(CarControleScript))).goldCoins);
		
		Debug.Log("this is writen:"+((NextLevel)nextlevelobj.GetComponent(typeof(NextLevel))).textTime);
		if (((CarControleScript)target.GetComponent(typeof(CarControleScript))).goldCoins > 25) {
		Debug.Log("We are saving score to MYSQL!");
		StartCoroutine(((HSController)saveObject.GetComponent(typeof(HSController))).postScore("fentalia",""+((CarControleScript)target.GetComponent(typeof(CarControleScript))).goldCoins));
		}
        
		(nextlevelobj.GetComponent(typeof(GUIText)) as GUIText).enabled = false;
		((NextLevel)nextlevelobj.GetComponent(typeof(NextLevel))).textTime = "";
		(nextleveltext.GetComponent(typeof(GUITexture)) as GUITexture).enabled = false;
		((CarControleScript)target.GetComponent(typeof(CarControleScript))).goldCoins = 0;
		updateState = 3;
	}

	// Update is called once per frame
	public void Update()
	{
		// Starts the score coroutine once; ShowNewScore immediately moves updateState to 2.
		if (updateState == 1)
			StartCoroutine(ShowNewScore());
		
		// Acts when the run has ended (fell, finished, damage of 400 or more, time below 0) or
		// when debugcreate is set. It also acts when the car is within 120 units (3 × 40) of the
		// last curve end and checkWhichRoadPointIsClosest allows writing the other slot. && binds
		// tighter than ||, so the time test stands alone.
		if (fellDown == 1 || finished == 1 || ((CarControleScript)targetObj.GetComponent(typeof(CarControleScript))).carDamage >= 400 || debugcreate != 0 || (Vector3.Distance(target.position,endofLastPatch) < (lengthofRoad*3) && checkWhichRoadPointIsClosest() || timeLeftOnStage < 0))
		{
			if (debugcreate < terrainsCreated)
				debugcreate = 0;
			if (fellDown == 1 || finished == 1 || ((CarControleScript)targetObj.GetComponent(typeof(CarControleScript))).carDamage >= 400 || timeLeftOnStage < 0)
			{
				// Freezes the game and notes the real time once. After heavy damage, the score
				// screen waits a further real second.
				if (startedforPause == 0) startedforPause = Time.realtimeSinceStartup;
				Time.timeScale = 0;
				if ( ((CarControleScript)targetObj.GetComponent(typeof(CarControleScript))).carDamage >= 400  && !(Time.realtimeSinceStartup-startedforPause >= 1.0f))
					return;
				
				// updateState goes 0 → 1 (Update starts ShowNewScore next frame) → 2 (showing) →
				// 3, after which this block resets the whole course.
				if (updateState == 0) updateState = 1;
				if (updateState == 3)
				{
				
				temptimeleftonstage = -1;
				lastchg1 = 0;
				((MeshDeformer)targetObj.GetComponent(typeof(MeshDeformer))).mesh.vertices = ((MeshDeformer)targetObj.GetComponent(typeof(MeshDeformer))).permaVerts;
				
				((CarControleScript)targetObj.GetComponent(typeof(CarControleScript))).EngineTorque = 200;
				((CarControleScript)targetObj.GetComponent(typeof(CarControleScript))).elapsedTime = 0;
				CarControleScript.bestTime = PlayerPrefs.GetFloat("Best Time"+0,10000000);
				stages = 0;

				((TimeElapsedScript)GameObject.Find("TimeElapsed").GetComponent(typeof(TimeElapsedScript))).newrecorno = -1; //turn off new record noise
				// Keeps StagesFinished no higher than the last index of RGLevels.levels.
				if (RGLevels.StagesFinished > RGLevels.levels.Length-1) RGLevels.StagesFinished = RGLevels.levels.Length-1;
				
				CarControleScript.currStageBest = PlayerPrefs.GetInt("Coins", 0);
				Debug.Log("LOAD: "+CarControleScript.currStageBest+"");
				
				RGLevels.getLevel().isDay = true;
				((CarControleScript)targetObj.GetComponent(typeof(CarControleScript))).drivingLight.GetComponent<Light>().enabled = false;
				
				
				finished = 0;
				CarControleScript.timerTest = 0;
				fellDown = 0;
				((CarControleScript)target.GetComponent(typeof(CarControleScript))).carDamage = 0;
				Time.timeScale = 1;
				startedforPause = 0;
				ROAD_WIDTH = 15.0f;
				
				// Buffers are zeroed in place rather than replaced, so the sizes set in Start stay
				// valid for the index arithmetic.
				for (int d = 0; d < vertices.Count; d++)
					{
						vertices[d] = Vector3.zero;
						uv[d] = Vector2.zero;
					}
					for (int d = 0; d < faces.Count; d++)
						faces[d] = 0;
					for (int d = 0; d < terrainvertices.Count; d++)
					{
						terrainvertices[d] = Vector3.zero;
						terrainuv[d] = Vector2.zero;
					}
					for (int d = 0; d < terrainfaces.Count; d++)
						terrainfaces[d] = 0;
					for (int d = 0; d < treevertices.Count; d++)
					{
						treevertices[d] = Vector3.zero;
						treenormals[d] = Vector3.zero;
						treeuv[d] = Vector2.zero;
					}
					for (int d = 0; d < treefaces.Count; d++)
						treefaces[d] = 0;	
					for (int d = 0; d < numberofTrees; d++)
					{
						if (myTrees[d]) Destroy(myTrees[d]);
						myTrees[d] = null;
					}
					
					GameObject a = GameObject.Find("datsun_no_bg(Clone)");
					if (a) Destroy(a);
					
				
					// Destroys every spawned object by tag; the road and terrain objects stay and
					// are rebuilt.
					GameObject[] tagged = GameObject.FindGameObjectsWithTag("smoke");
					
					for(int i = 0;i < tagged.Length;i++)
					Destroy(tagged[i]);

					tagged = GameObject.FindGameObjectsWithTag("coin");
					
					for(int i = 0;i < tagged.Length;i++)
					Destroy(tagged[i]);
					
					tagged = GameObject.FindGameObjectsWithTag("rock");
					
					for(int i = 0;i < tagged.Length;i++)
					Destroy(tagged[i]);
					
					tagged = GameObject.FindGameObjectsWithTag("lifter");
					
					for(int i = 0;i < tagged.Length;i++)
					Destroy(tagged[i]);
					
					tagged = GameObject.FindGameObjectsWithTag("goalline");
					
					for(int i = 0;i < tagged.Length;i++)
					Destroy(tagged[i]);
					
					gameObject.transform.position = Vector3.zero;
					myTerrain.transform.position = Vector3.zero;
					
					// With endofLastPatch, the edge ends, startpos and terrainsCreated reset and
					// insertend set to −1, the next patch behaves as the first: origin start, slot
					// 0, car placement and no seam copy.
					endofLastPatch = Vector3.zero;
					
					terrainsCreated = -1;
					
					insertend = -1;
					
					startpos = Vector3.zero;
					target.rigidbody.velocity = Vector3.zero;
					target.rigidbody.angularVelocity = Vector3.zero;
			
					endofleftRoad = Vector3.zero;
					endofrightRoad = Vector3.zero;
					
					timeLeftOnStage = QUALIFYING_TIME;
					RGLevels.eventroadsInserted = 0;
					
					RGLevels.Reset();
					StartCoroutine(hsc.getAllScores());
					
					((TextScript)GameObject.Find("StatsGuiText").GetComponent(typeof(TextScript))).prevpos = 100;
					distancetoPreviousJump = 1000;
					updateState = 0;
					// Clears leftovers, then writes the fresh first patch.
					clearRocksEtc();
					multiThreadedCreate();
				}
			}
			else
			{
				// The new patch replaces the slot behind the car first, so the rays in
				// clearRocksEtc find no ground under props that stood on the replaced road.
				multiThreadedCreate();
				clearRocksEtc();
			}
		}
	}

	/// <summary>
	/// Configures AdColony; Awake runs before Start.
	/// </summary>
	public void Awake()
	{
		AdColony.Configure(  
    		"version:1.0,store:google",  
    		"YOUR_ADCOLONY_APP_ID",
    		"YOUR_ADCOLONY_ZONE_ID"
		);
	}
	
	/// <summary>
	/// Evaluates a quadratic Bézier, (1−t)²·p0 + 2(1−t)t·p1 + t²·p2; p3 does not enter the result.
	/// t = 0.5 gives 0.25·p0 + 0.5·p1 + 0.25·p2, and t = 0 and 1 return p0 and p2, so each patch
	/// ends exactly at its control end point.
	/// </summary>
	public Vector3 CalculateBezierPoint (float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3) 
				{
					return new Vector3((1 - t) * (1 - t) * (p0.x) +   	2 * (1 - t) * t *(p1.x) +       	 t * t * (p2.x), 
						  ((1 - t) * (1 - t) * (p0.y) +     2 * (1 - t) * t *(p1.y) +       	 t * t * (p2.y)),
						  (1 - t) * (1 - t) * (p0.z) +          2 * (1 - t) * t *(p1.z) +        	 t * t * (p2.z));
				}
	
}
