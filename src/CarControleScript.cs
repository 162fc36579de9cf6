using UnityEngine;

[System.Serializable]

public class CarControleScript : MonoBehaviour
{
	
 	
 	public int carDamage;	

 	
 	public GameObject drivingLight;

 	
 	public GameObject Road;

 	
 	public CreateProceduralRoad RoadScript;

 	
 	public int playingAnimation;
  	
 	
 	public float fallSpeed;
 	
 	

 	
 	public Vector3 currentWayPoint;
 	
 	public int currentWayPointIndex=25;
 	
 	 	
 	
 	public WheelCollider FrontLeftWheel;
 	
 	
 	public WheelCollider FrontRightWheel;
 	
 	
 	public WheelCollider BackLeftWheel;
 	
 	
 	public WheelCollider BackRightWheel;
 	
 	
 	public float[] GearRatio;									
 	
 	
 	public float DifferentialRatio = 3.21f;
 	
 	
 	public int CurrentGear;
 	 	

 	
 	public float EngineTorque = 200.0f;

 	
 	public float MaxEngineRPM = 7000.0f;

 	
 	public float MinEngineRPM = 2000;

 	 
 	public float EngineRPM;
 	
 	public float currSpeed;
 	
 	
 	public float currentSteerAngle;
 	
 	
 	public float temp1;
 	public float temp2;
 	public float temp3;	 		
 	public static bool startedRace;
 	public bool handbrake; 	
 	
   
 	
 	public float TiltSpeed=5;
 
	
 	public Texture2D SpitsonWindscreen;
 	
 	
 	public int numofSpits=0;
 	
 	
 	public float accX = 0;
 	public float accY = 0;
 	
 	static float speedAc = 10;
 	public float amountofGas = 1;
 	public float leftorright=0;
 	
 	
 	
 	public float highestSpeed = 50;
 	public float lowSpeedSteerAngle = 10;
 	public float highSpeedSteerAngle = 1;
 	
 	public float iPhoneMaxAngle = 20f;
 
 	
 		
 	
 	public float distanceTraveled;
 	
 	
 	public float previoustravelSpeed;
 	
 	public Vector3 longPlace;
 	
 	public float timeNotMoving;
 	
 	public Vector3 lastPositionofPlayer = Vector3.zero;
 	
 	 
 	public static int currStageBest;
 	
 	 
 	public GameObject crushBall;
 	 	
 	public CrushballScript crushBallscript;
 	

 	public static float bestTime = 10000000;
 	
 	 
 	static float COMX=0.36f;
	static  float COMY=-0.36f;
	static float COMZ;
	public Quaternion initialRot;
	public float lastTimeUpright;
	public float lastTimeonRoad;
 	public int isComputer;
 	public static float timer;
	public static float timerTest;
 	public static string player_name;
 	public GameObject testObj;
 	public float temp11;
 	public float temp22;
 	
 	
 	
 	public bool isTouchDevice;
 	
 	
 	public enum TireTypes
    {
		normal = 0x0001,
		rallytires = 0x0002,
		widetires = 0x0004
    }
    
	private static TireTypes tires = TireTypes.normal;
	private static TireTypes seltires = TireTypes.normal;
    
    public enum BodyTypes
    {
		normal = 0x0001,	
		spoiler = 0x0002,
		turbo = 0x0004
    }
    
	private static BodyTypes bodys = BodyTypes.normal;
	private static BodyTypes selbodys = BodyTypes.normal;
	
	 public enum TextureTypes
    {
		normal = 0x0001,	
		flames = 0x0002
    }
    
	private static TextureTypes paints = TextureTypes.normal;
	private static TextureTypes selpaints = TextureTypes.normal;
	
 	
	public static float hSliderValue = 6.2f;
	public static float hSliderValue2 = 0.005f;
	public static float hSliderValue3 = 30f;
	
	public static float hSliderValue4 = 8f;     
	public static float hSliderValue5 = 2.5f;  
	public static float hSliderValue6 = 1f;     
	public static float hSliderValue7 = 0.8f;   
	public static float hSliderValue8 = 1.33f;    
	
	private static float sensV = 10;
	
	private static Vector3 zeroAc;
	private static Vector3 curAc;
	public static float GetAxisH;
	private static float GetAxisV;
	            
	public bool temp1bool;
	
 	
 	public float rotmomentumx;
 	public float rotmomentumy;
 	public float elapsedTime;
 	
 	
 	public GameObject lowReso;
 	
 
 	public Texture2D testTex;
 	
 	
 	
 	public GameObject firstCube;
 	
 	
 	public Transform LightHolderObj;
 	public int goldCoins;
 	public GameObject terrain;
 	public GameObject saveObject;
 	public HSController hsc;
 	public int startinglock = 1;
 	public float jumpLength;
 	public Vector3 oldVelocity;
 	public bool withground = true;
 	public float bonusrotation;
 	public float prevrotation;
 	public float lockrotation;
 	public float lockrotation2;
 	public Vector3 storelongpos;
 	public float droppedBackToRoadTime;
 	public float numbofcolls;
 	public GameObject debugcube;
 	public GameObject dirLight;
 	public float getHor;
 	
 	public virtual void Awake(){
 		
    if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)			 
	   isTouchDevice=true;
   	else
   	isTouchDevice=false;
 	
 }

	public virtual void OnCollisionEnter (Collision collision){

		if (collision.gameObject.transform.parent) {
			if(collision.gameObject.transform.parent.gameObject.name=="Human_prefab(Clone)"){
				Component[] components = collision.gameObject.transform.parent.gameObject.GetComponentsInChildren( typeof( Transform ) );	
			
			
				for( int i=0,ilen=components.Length; i<ilen; i++ )
				{
					if(((Transform)components[i]).gameObject.rigidbody)
						((Transform)components[i]).gameObject.rigidbody.isKinematic = false;
				}
				
				
				
				for (int i=0;i<collision.contacts.Length;i++)
				{	
				  	collision.gameObject.rigidbody.AddExplosionForce(1000f, collision.contacts[i].point, 10f, 1f);
				 }
				rigidbody.velocity = oldVelocity;
			}
		}
		
		if(collision.transform.gameObject.name=="LadyLifter2(Clone)") {
		
			
			collision.rigidbody.isKinematic=false;
			collision.rigidbody.useGravity=false;
			(collision.transform.gameObject.GetComponent("BoxCollider") as BoxCollider).enabled=false;
			
			(collision.transform.gameObject.GetComponent("Animator") as Animator).enabled=false;
		}
	
	}
 	
 	
 	public float inputSteer;
 	public float inputTorque;
 	public GameObject SlipPrefab;
 	
 	
 	public GameObject SlipPrefab2;
 	
 	public GameObject mysparks;
    
 	
 	public virtual void ResetAxes(){
 		zeroAc = Input.acceleration;
 		curAc = Vector3.zero;
 	}
 	
 	public virtual void UpdateTires(int tiretype){
 		
 		tires = (TireTypes)tiretype;
 		Transform[] allChildren = GetComponentsInChildren<Transform>();
		foreach (Transform child in allChildren) {
			if(child.transform.name=="Rengas" && (tires & TireTypes.widetires) != 0)
			{
				Mesh newMesh;
				newMesh = Resources.Load("WheelProps/WideTire",typeof(Mesh)) as Mesh;		
				(child.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh = newMesh;
				
				tires = tires | TireTypes.widetires;
			}
		}
 	}
 	
	public virtual void UpdateBody(int bodytype){
		
		bodys = (BodyTypes)bodytype;
		
		if(bodytype==1){
			Transform[] allChildren = GetComponentsInChildren<Transform>();
			for(int i=0; i<allChildren.Length; i++) {
				Transform child = allChildren[i];
				
			    if(child.transform.name=="Cube3_Cube3_auv")
				{
					Mesh newMesh;
				    newMesh = Resources.Load("CarProps/Datsun_with_spoiler",typeof(Mesh)) as Mesh;		
				    (child.GetComponent(typeof(MeshFilter)) as MeshFilter).mesh = newMesh;
				    
				    bodys = bodys | BodyTypes.spoiler;
				   
				    (gameObject.GetComponent(typeof(MeshDeformer)) as MeshDeformer).mesh=((gameObject.transform.Find("Cube3_Cube3_auv")).GetComponent(typeof(MeshFilter)) as MeshFilter).mesh;
					(gameObject.GetComponent(typeof(MeshDeformer)) as MeshDeformer).permaVerts=((gameObject.transform.Find("Cube3_Cube3_auv")).GetComponent(typeof(MeshFilter)) as MeshFilter).mesh.vertices;
					
					
				}
				
			}
		}
		
		if(bodytype==2){
			var go = Instantiate(Resources.Load("TurboAhdin_prefab")) as GameObject;
		
			go.transform.parent = gameObject.transform;
			go.transform.position = gameObject.transform.position;
			go.transform.rotation = gameObject.transform.rotation;
			
			bodys = bodys | BodyTypes.turbo;
		}
	}
	
	
	public virtual void UpdatePaint(int painttype){
		
		
		if(painttype==1) {
		
			GameObject.Find("Cube3_Cube3_auv").renderer.material.mainTexture = Resources.Load("TextureProps/kokodatsun_withflames",typeof(Texture2D)) as Texture2D;
			paints = paints | TextureTypes.flames;
		}
	}
	
	public int askforRating;
	
	public virtual int calcPosition(){
		for(int i = 0;i<hsc.lengthofscores;i++){
			
			if(hsc.topfivescores[i]==0)
			{   
				
				return 0;
			}else if(goldCoins > hsc.topfivescores[i])
			{
			
				return i+1;
			}
		}
		return 0;
		
	}
	public virtual void Start (){
		
		
		saveObject = GameObject.Find("SaveObject");
		
		
		hsc = saveObject.GetComponent(typeof(HSController)) as HSController;
		
		
		
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		
		
		if(terrain==null)
			terrain = GameObject.Find("Procedural Terrain");
			
 		RoadScript = Road.GetComponent(typeof(CreateProceduralRoad)) as CreateProceduralRoad;
 		
 		
		Screen.orientation = ScreenOrientation.LandscapeLeft;
		
 		var lastOpenPlayerPrefsDate = PlayerPrefs.GetInt("date");
		
 		
 		if(lastOpenPlayerPrefsDate!=1121){
 			PlayerPrefs.DeleteAll();
 			PlayerPrefs.SetInt("date", 1121);
 		}
 		
 		
 		if(drivingLight==null)
 			drivingLight = Instantiate(Resources.Load("CarHeadlight")) as GameObject;
 		
 		
 		
 		LightHolderObj = GameObject.Find("LightHolder").transform;
 		dirLight = GameObject.Find("Directional light");
 		
 		bestTime = PlayerPrefs.GetFloat("Best Time0",10000000);
 		
 		lastPositionofPlayer = transform.position;
 		
 		
 		rigidbody.angularDrag = 1;
 		
	 	lowReso = new GameObject("lowReso");
	 	lowReso.AddComponent("GUITexture");
		
	 	
	 	
		numofSpits = 0;
	 	
	 	
	 	Vector3 centerOfMass = rigidbody.centerOfMass;
	 	centerOfMass.x = COMX;
	 	centerOfMass.y = COMY;
	 	centerOfMass.z = COMZ;
	 	rigidbody.centerOfMass = centerOfMass;
	 	
		initialRot = transform.rotation;
	 
		rigidbody.mass = 1500;
	 	ResetAxes();
	 	
	 	startedRace=true;
 		
 	}
 	public virtual void FixedUpdate (){
 		   		
 		if(handbrake){
 			BackLeftWheel.brakeTorque=35000;
 			BackRightWheel.brakeTorque=35000;
 			
 			BackRightWheel.motorTorque=0;
 			BackLeftWheel.motorTorque=0;
 				
 		}else{
 			BackLeftWheel.brakeTorque=0;
 			BackRightWheel.brakeTorque=0;
 			FrontLeftWheel.brakeTorque=0;
 			FrontRightWheel.brakeTorque=0;
 		}
 		
 		
 		
 		
 		rigidbody.drag = rigidbody.velocity.magnitude/125;
		rigidbody.angularDrag = rigidbody.velocity.magnitude/100+2;
		
		
		
		
 	
 		EngineRPM = Mathf.Abs((BackLeftWheel.rpm + BackRightWheel.rpm)/2f) * DifferentialRatio;
		if(EngineRPM>10000)
			EngineRPM=10000;
		if(EngineRPM<0)
			EngineRPM=0;
		 
 
		float gasFactor = 1;
		if(amountofGas<0){
			if(transform.InverseTransformDirection(rigidbody.velocity).x>0)
			{
				if(isTouchDevice)
					amountofGas = -5; 
				else
					gasFactor = 5; 
			}else
			{
				
				if(isTouchDevice)
					amountofGas = -1; 
				
				
			}
		}
 		BackLeftWheel.motorTorque = EngineTorque * DifferentialRatio*amountofGas*gasFactor*100;
		BackRightWheel.motorTorque = EngineTorque * DifferentialRatio*amountofGas*gasFactor*100;
		
		
		WheelHit hit;
		
		var fl = FrontLeftWheel.GetGroundHit(out hit);
		var fr = FrontRightWheel.GetGroundHit(out hit);
		var rl = BackLeftWheel.GetGroundHit(out hit);
		var rr = BackRightWheel.GetGroundHit(out hit);
		
		
		withground = fl || rl || fr || rr;
		
		if (startinglock!=0){
			if(withground==true){
		
				rigidbody.drag=1000;
				if(isTouchDevice)
					amountofGas = 0;
				else if(!isTouchDevice)
					amountofGas = 0;
				
				if(Input.touchCount>0)
					amountofGas = 1;
				
				
				if(!isTouchDevice){
					
					if(Input.anyKeyDown)
						amountofGas=1;
				}
			}
		}
		
		
		if(withground==true && amountofGas!=0){
		
				startinglock=0;
			}
		
		if(withground==false && startinglock==0){
			
						jumpLength+=rigidbody.velocity.magnitude*Time.deltaTime;
			
			if(jumpLength>2){
					
				if(isTouchDevice==false){
						
						if(rotmomentumy<-0.1f)
						{
							rotmomentumy = Mathf.Min(-1,rotmomentumy);
						}
						
						if(rotmomentumy>0.1f)
						{
							rotmomentumy = Mathf.Max(1,rotmomentumy);
						}
						
						rotmomentumy *= 4f;
						
						
					}else{
						
						
						rotmomentumy *= -4f;
						
					}
						
						
											
						var absBonusRotation = Mathf.Abs(bonusrotation);
						
						
						if(rotmomentumy>0 && prevrotation<=0) {
							
							
							
							if(absBonusRotation>lockrotation)
							{
								
								if(absBonusRotation<180) {
									lockrotation = 0;
									
									
								} else if(absBonusRotation<360) {
									lockrotation = 180;
									
									
									
								} else if(absBonusRotation<540) {
									lockrotation = 360;
									
									
								} else if(absBonusRotation<720) {
									lockrotation = 540;
									
									
								} else if(absBonusRotation<900) {
									lockrotation = 720;
								}
								
							}
							
							if(bonusrotation<0)
								lockrotation2 = -lockrotation;
							
							bonusrotation=0;
					
						}
						
						if(rotmomentumy<0 && prevrotation>=0){
						
							
							if(absBonusRotation>lockrotation)
							{
								
								if(absBonusRotation<180) {
									lockrotation = 0;
									
									
								} else if(absBonusRotation<360) {
									lockrotation = 180;
									
									
									
								} else if(absBonusRotation<540) {
									lockrotation = 360;
									
									
								} else if(absBonusRotation<720) {
									lockrotation = 540;
									
									
								} else if(absBonusRotation<900) {
									lockrotation = 720;
								}
								
							}
							if(bonusrotation<0)
								lockrotation2 = -lockrotation;
							
							bonusrotation=0;
							
						}
						
						prevrotation = rotmomentumy;
						bonusrotation += rotmomentumy;
						
					
					
				}
			}else if(startinglock==0){
				if(jumpLength>12){
						
						if(lockrotation2<0 && bonusrotation<0)
							bonusrotation = Mathf.Abs(bonusrotation) + lockrotation;
						else if(lockrotation2>=0 && bonusrotation>=0)							
							bonusrotation = Mathf.Abs(bonusrotation) + lockrotation;
						else
							bonusrotation = Mathf.Abs(bonusrotation);
					
					
					
						lockrotation = 0;
						
						
						var current1 = RoadScript.checkWhichRoadPointIsClosestandReturn();
						var target1 = RoadScript.vertices[current1*4];
						
						
						if(transform.position.y >=target1.y-5){
						 	
						 	ScoreFlash.Instance.PushLocal(Mathf.FloorToInt(jumpLength)-12 );
						 	
						 	goldCoins+=Mathf.FloorToInt(jumpLength)-12;
						 	
						 	
						
							bonusrotation=0;
							rotmomentumy=0;
							rotmomentumx=0;
							prevrotation=0;
						}
				}
						jumpLength=0;
			}else
				jumpLength=0;
			
			
			distanceTraveled += (rigidbody.velocity.magnitude*3.6f + previoustravelSpeed)/2f*Time.deltaTime/3600;
			
			
			previoustravelSpeed = rigidbody.velocity.magnitude*3.6f;
			
			
			
			
			if(isTouchDevice) 
				Accelerometercontrol();
			
			
			oldVelocity = rigidbody.velocity; 
			
				 

	}
	
	
	
	
	
	public virtual bool isUpright(){
				if(playingAnimation !=0)
 					return true;
 				if(rigidbody.velocity.magnitude*3.6f>5)
 					return true;
 					
 				if(transform.rotation.eulerAngles.x < 30 || transform.rotation.eulerAngles.x > 330)
 					if(transform.rotation.eulerAngles.z < 30 || transform.rotation.eulerAngles.z > 330)
 						return true;
 						
 				return false;
 			}
 			
 	public float sensH=10;
 	
 	
	public float smooth=0.5f;
 	public virtual void OnGUI(){
 		
 	}

 	
 	
	public virtual void Accelerometercontrol(){
		
		smooth = hSliderValue2;
		sensH = hSliderValue;
		
		curAc = Vector3.Lerp (curAc, Input.acceleration, Time.deltaTime/smooth );
		GetAxisV = Mathf.Clamp (curAc.y * sensV, -1, 1);
		GetAxisH = Mathf.Clamp (curAc.x * sensH, -1, 1);
		
	 
		
		rotmomentumy = GetAxisH;
 		
 		var currSpeedaMS = rigidbody.velocity.magnitude/hSliderValue3;
 		
 		
 		currentSteerAngle = Mathf.Lerp(hSliderValue4, hSliderValue5, currSpeedaMS);
 		
 		currentSteerAngle = GetAxisH  * currentSteerAngle;
 		
 		
 		
 		if(Mathf.Abs(GetAxisH)<hSliderValue6){
			
			
			currentSteerAngle = Mathf.Lerp (currentSteerAngle,   GetAxisH/0.1f*hSliderValue7, 0.3f);
		}
 		else
		{     
 				float temp = Mathf.Abs(GetAxisH);
 				
 				
 				
 				
 				currentSteerAngle=hSliderValue7*hSliderValue6/0.1f + (temp - hSliderValue6)/0.1f *hSliderValue8;
 				
 				
 				if(GetAxisH<0)
 				currentSteerAngle = -currentSteerAngle;
 		}
 		
 		
 		
		if(Mathf.Abs(rigidbody.velocity.magnitude*3.6f)<4.5f)
		{
		
			if(GetAxisH>0)
			currentSteerAngle = 45; //angle change here
			else
			currentSteerAngle = -45;//angle change here
		}
		
		
 				
 		FrontLeftWheel.steerAngle = currentSteerAngle;
 		FrontRightWheel.steerAngle = currentSteerAngle;
 					
 		accX = currentSteerAngle;
	
	}
	
	
	
	public virtual void AccelerometercontrolBACKUP(){
		
		smooth = hSliderValue2;
		sensH = hSliderValue;
		
		curAc = Input.acceleration;
		GetAxisV = Mathf.Clamp (curAc.y * sensV, -1, 1);
		GetAxisH = Mathf.Clamp (curAc.x * sensH, -1, 1);
		
 		if(Mathf.Abs(GetAxisH)<hSliderValue6){
			
			
			currentSteerAngle = Mathf.Lerp (currentSteerAngle,   GetAxisH/0.1f*hSliderValue7, 0.3f);
		}
 		else
		{     
 				float temp = Mathf.Abs(GetAxisH);
 				
 				currentSteerAngle=hSliderValue7*hSliderValue6/0.1f + (temp - hSliderValue6)/0.1f *hSliderValue8;
 				
 				if(GetAxisH<0)
 				currentSteerAngle = -currentSteerAngle;
 		}
 		
 		
		if(Mathf.Abs(rigidbody.velocity.magnitude*3.6f)<1.5f)
		{
			if(GetAxisH>0)
			currentSteerAngle = 35; //angle change here
			else
			currentSteerAngle = -35;//angle change here
		}
 		
 				
 		FrontLeftWheel.steerAngle = currentSteerAngle;
 		FrontRightWheel.steerAngle = currentSteerAngle;
 					
 		accX = currentSteerAngle;
	
	}
	
	public virtual void raiseToTrack(){
	
		
		
		if(startinglock!=0)
			return;
			
		if(isComputer!=0){
			
			
			var item = GameObject.Find("datsun_no_bg(Clone)");
			
			Destroy(item);
			
		}else{
			startinglock = 1;
 		
		 		transform.position = (Road.GetComponent(typeof(CreateProceduralRoad)) as CreateProceduralRoad).StartPositionforPlayer;
		 		rigidbody.velocity = Vector3.zero;
		 		rigidbody.angularVelocity = Vector3.zero;
		
		 		
		 		
		 		
		 		transform.rotation = initialRot;
		 		
		 		
		 		BackLeftWheel.motorTorque=0;
		 		BackRightWheel.motorTorque=0;
		 		
		 		
		 		
		 		
		 		transform.rotation = Quaternion.FromToRotation(Vector3.right, (Road.GetComponent(typeof(CreateProceduralRoad)) as CreateProceduralRoad).startrot2 - (Road.GetComponent(typeof(CreateProceduralRoad)) as CreateProceduralRoad).startrot1 );
		 		
		 		(Road.GetComponent(typeof(CreateProceduralRoad)) as CreateProceduralRoad).fellDown=1;
 		
		}
	}
	
	
	public virtual bool areWeOppositevsPoint(){
 		var current = RoadScript.checkWhichRoadPointIsClosestandReturn() ;
 		
 		var next = current+1;
 		
 		if(next == RoadScript.SEGMENT_COUNT*2)
 			next = 0;
 		
 		var vertex=RoadScript.vertices[current*4];
 		
 		var vertex2=RoadScript.vertices[next*4];
 		
 		var vertex3=vertex2-vertex;
 		
 		var newAngle = Vector3.Angle(vertex3, transform.right);
 		
 		if(newAngle>100 && transform.InverseTransformDirection(rigidbody.velocity).x > 0)
 					return true;
 		
 		return false;
 	}
 	
 	
 	
 	public virtual void Update(){
 		
 		areWeOppositevsPoint();
 		
 		
 		if(carDamage>200){
 			if(SlipPrefab)
				Instantiate(SlipPrefab,LightHolderObj.position,Quaternion.identity);
 		
 		}
 		
 		if(startedRace) {
			timer+=Time.deltaTime;
			
			
			
			timerTest+=Time.deltaTime;
 		}
 		
 		if(startinglock==0)
 		elapsedTime+=Time.deltaTime;
 		
 		if(Vector3.Distance(lastPositionofPlayer,transform.position)<0.6f && startinglock==0){
			timeNotMoving+=Time.deltaTime;
		}else
		{
			lastPositionofPlayer=transform.position;	
			timeNotMoving = 0;
		}
		
		 
		if(timeNotMoving>2.5f && startinglock==0 && playingAnimation==0)
			{
			
			timeNotMoving=0;
			raiseToTrack();
		}
		
		
 		
 		if(isUpright() || startinglock!=0){
 			
 			lastTimeUpright = Time.time;
 			
 		}
 		
 		var passedTimeFromLastUp=Time.time - lastTimeUpright;
 		
 		
 		
 		
 		if(passedTimeFromLastUp>1 || areWeOppositevsPoint() || timeNotMoving>1){
 			
 			
 			
 			var current = RoadScript.checkWhichRoadPointIsClosestandReturn();
 			
 			
 			var tempnextpoint = current+1;
 			
 			
 			if(tempnextpoint  == RoadScript.SEGMENT_COUNT*2)
 				tempnextpoint  = 0;
 		
 		
 			
 			var target = RoadScript.vertices[current*4];
 			
 			var target2= RoadScript.vertices[tempnextpoint*4];
 			
 			
 			
 			
 			
 			
 			transform.rotation = initialRot;
 		
 			transform.rotation = Quaternion.FromToRotation(Vector3.right, target2 - target );
 			
 			
 			passedTimeFromLastUp=0;
 		}
 		
 		
 		var layerMask2 = 1 << 8;
 		
				
		layerMask2 = ~layerMask2;

 		
  		if(Physics.Raycast(transform.position, Vector3.down, 100, layerMask2)){
 			
 			lastTimeonRoad = Time.time;
 			
 		}else{
 			
 			var passedTimeFromLastOnRoad=Time.time - lastTimeonRoad;
 			
 			if(passedTimeFromLastOnRoad>0.2f)
 				raiseToTrack();
 			
 		}
		
		Vector3 centerOfMass = rigidbody.centerOfMass;
	 	centerOfMass.x = COMX;
	 	centerOfMass.y = COMY;
	 	centerOfMass.z = COMZ;
	 	rigidbody.centerOfMass = centerOfMass;
   		
   	
   		
 		audio.pitch = Mathf.Abs(EngineRPM / MaxEngineRPM) + 0.5f;
		if(audio.pitch > 1.5f)
			audio.pitch = 1.5f;
			
   		if(isTouchDevice==false && startinglock!=0)
			if(Input.anyKeyDown)
				handbrake = false;
			else
				handbrake = true;
		
		if(isTouchDevice==false && isComputer==0){
		
			if(handbrake==false){
			amountofGas = 1f;
			
			if(Input.GetAxis("Vertical")<0)
				amountofGas = Input.GetAxis("Vertical");
			}
		
			
			
			var speedChanged = rigidbody.velocity.magnitude/22;
			currentSteerAngle=Mathf.Lerp(35,3,speedChanged);
			
			if(rigidbody.velocity.magnitude*3.6f<7.5f)
				currentSteerAngle = 70;
			
			
			getHor = Input.GetAxis("Horizontal");
			
			currentSteerAngle*=getHor;
			
		
			
			rotmomentumy = getHor;
			
			temp3 = rigidbody.velocity.magnitude;
			
			FrontLeftWheel.steerAngle = currentSteerAngle;
			FrontRightWheel.steerAngle = currentSteerAngle;
			
			accX = currentSteerAngle;
			accY = Input.GetAxis("Vertical");
		}else{
			
			if(isComputer!=0){
				
				
				if((Vector3.Distance(transform.position, currentWayPoint) < 4))
					currentWayPointIndex = (currentWayPointIndex-1);
					
					if(currentWayPointIndex<0)
					currentWayPointIndex = RoadScript.SEGMENT_COUNT*2-2;
					
				currentWayPoint =  (RoadScript.vertices[currentWayPointIndex*4] +  RoadScript.vertices[currentWayPointIndex*4+2])/2;
			 
			 
				var localTarget = transform.InverseTransformPoint(new Vector3(currentWayPoint.x, transform.position.y, currentWayPoint.z));
				inputSteer = -localTarget.z / localTarget.magnitude;
				
				
				if(Mathf.Abs(inputSteer)<0.5f){
					inputTorque = localTarget.x / localTarget.magnitude * 2;
				}
				else{ 
					inputTorque = 0;
				}
				
				amountofGas = inputTorque*0.2f;
				
				
				FrontLeftWheel.steerAngle = inputSteer*25.0f;
			    FrontRightWheel.steerAngle = inputSteer*25.0f;
				
			}
		}	
		
		if(Input.GetButton("Jump"))
			handbrake=true;
		else if(isTouchDevice || startinglock==0)
			handbrake=false;
		
		
		
		drivingLight.transform.parent = LightHolderObj.transform;
		
		drivingLight.transform.rotation = LightHolderObj.transform.rotation;
	
 		
 		Vector3 lightAngles = drivingLight.transform.eulerAngles;
 		lightAngles.y = drivingLight.transform.eulerAngles.y-25;
 		drivingLight.transform.eulerAngles = lightAngles;
 	
 		lightAngles = drivingLight.transform.eulerAngles;
 		lightAngles.x = drivingLight.transform.eulerAngles.x+10;
 		drivingLight.transform.eulerAngles = lightAngles;
 		
		drivingLight.transform.position = LightHolderObj.transform.position;
 		
 		
 	}
 	
 			 
 	public virtual void ShiftGears() {
						
		temp1= 6.2f * FrontLeftWheel.radius * FrontLeftWheel.rpm* 60/1000; 
		
	
		if (EngineRPM >= MaxEngineRPM) {
			int AppropriateGear = CurrentGear; 
			
			for (int i = 0; i < GearRatio.Length; i ++) {
				if (Mathf.Abs( (BackLeftWheel.rpm + BackRightWheel.rpm)/2f )* GearRatio[i] * DifferentialRatio < MaxEngineRPM ) {
					AppropriateGear = i;
					break;
				}
			}
			
			CurrentGear = AppropriateGear;
		} 
		
		if (EngineRPM <= MinEngineRPM) {
			int AppropriateGear1 = CurrentGear;
			
			for (int j = GearRatio.Length-1; j >= 0; j --) {
				if (Mathf.Abs( (BackLeftWheel.rpm + BackRightWheel.rpm)/2f ) * GearRatio[j] * DifferentialRatio > MinEngineRPM ) {
					AppropriateGear1 = j;
					break;
				}
			}
			
			CurrentGear = AppropriateGear1;
		}
	}
}
