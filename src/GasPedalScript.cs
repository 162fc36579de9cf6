/*
 * Turns touches on a GUITexture button into car-control values. Each frame, Update scans the
 * touches and works out a touch state from whether a finger is latched on the button. It then
 * calls TouchHandler, which branches on the game object's name to write gas, steering and coin
 * values into the CarControleScript on the player transform. Start places and sizes the button and
 * caches that transform in a static field shared by every instance. The latch fields persist
 * between frames, so a press is reported once as Began, then as Stationary or Moving, then as
 * Ended on the first frame no latched touch is found.
 */
using UnityEngine;

[System.Serializable]
public class GasPedalScript : MonoBehaviour {
  
  /// <summary>
  /// True from the frame a touch first hits the button until a frame where the latched finger is no
  /// longer found on it.
  /// </summary>
  private bool fingerLatched;
  private int latchedId;
  private Vector2 latchedPosition;
  private GUITexture button;
  
  private TouchState touchState;
  
  /// <summary>
  /// Reference resolution: pixel sizes are multiplied by Screen.width / 1107.
  /// </summary>
  private float virtualWidth = 1107;
  private float virtualHeight = 600;
  
  /// <summary>
  /// Static, so each instance's Start overwrites it with the same lookup; TouchHandler reads it on
  /// every press.
  /// </summary>
  public static Transform playerTransform;
  
  public float duration = 0.75f;
	/// <summary>
	/// Seconds held, accumulated only for BreakPedal, RightPedal and LeftPedal and reset to 0 when
	/// those are released.
	/// </summary>
	public float elapsedTime;

  
  void Start () {
  	GUITexture gt = GetComponent<GUITexture>();
    // Returns early when no GUITexture is attached, leaving every later setup step, including the
    // player lookup, undone.
    if (!gt) return;
    button = gt;
    fingerLatched = false;
    latchedId = -1;
    touchState = TouchState.Idle;
    latchedPosition = Vector2.zero;
    
    if (gameObject.name == "GasPedal")
    {
      // Each axis is written through a copy because transform.position returns a Vector3 by value;
      // the values are viewport fractions, so 0 is the left edge and 0.35 is about a third of the
      // way up.
      Vector3 position = transform.position; position.x = 0; transform.position = position;
      position = transform.position; position.y = 0.35f; transform.position = position;
        
    }
    if (gameObject.name == "RightPedal")
    {
      Vector3 position = transform.position; position.x = 0.85f; transform.position = position;
      position = transform.position; position.y = 0.05f; transform.position = position;
    }
    
    if (gameObject.name == "LeftPedal")
    {
      Vector3 position = transform.position; position.x = 0.6f; transform.position = position;
      position = transform.position; position.y = 0.05f; transform.position = position;
    }
    
    
    if (gameObject.name == "OpenMenu")
    {
      Vector3 position = transform.position; position.x = 0.85f; transform.position = position;
      position = transform.position; position.y = 0.85f; transform.position = position;
    }
    
    // With zero scale the GUITexture's drawn size comes from pixelInset alone, which
    // ResizeGUITexture sets in pixels.
    transform.localScale = Vector3.zero;
    
    // Both axes use the width ratio, so the button keeps its aspect ratio; on a 553-pixel-wide
    // screen a 100x50 inset becomes 50x25.
    ResizeGUITexture(Screen.width/virtualWidth, Screen.width/virtualWidth);
    playerTransform = GameObject.Find("datsun_no_bg").transform;
    
  }
  
  public void ResizeGUITexture(float widthScale, float heightScale)
  {
      // Scales the inset, then recentres it on the anchor; for example, a width of 80 gives x =
      // -40, so the texture spans -40..40 around the transform position.
      Rect temp = guiTexture.pixelInset;
      temp.width = temp.width * widthScale;
      temp.height = temp.height * heightScale;
      temp.x = -temp.width / 2;
      temp.y = -temp.height/2 ;
      guiTexture.pixelInset = temp;
  }
  
  void OnGUI() {}
  
  public void TouchHandler() {
    if (touchState == TouchState.Began)
    {
      // Any Began press on a button using this script clears startinglock, whatever the object's
      // name.
      playerTransform.GetComponent<CarControleScript>().startinglock = 0;
      if (gameObject.name == "GasPedal")
      {
        playerTransform.GetComponent<CarControleScript>().amountofGas = 1;
      }
      
      if (gameObject.name == "BreakPedal")
      {
        playerTransform.GetComponent<CarControleScript>().amountofGas = -1;
      }
     
      // These two lines clamp leftorright to -1..1.
      if (!(playerTransform.GetComponent<CarControleScript>().leftorright <= 1))  playerTransform.GetComponent<CarControleScript>().leftorright =  1;
      if (!(playerTransform.GetComponent<CarControleScript>().leftorright >= -1)) playerTransform.GetComponent<CarControleScript>().leftorright = -1;
    }

    if (touchState == TouchState.Stationary || touchState == TouchState.Moving) {
      
      if (gameObject.name == "BreakPedal")
        elapsedTime += Time.deltaTime;
      
      if (gameObject.name == "RightPedal")
      {
        elapsedTime += Time.deltaTime;
        // Dividing by 0.8 makes a 0.8-second hold move steering by 1, so from 0 it reaches the
        // clamp at 1 after 0.8 seconds.
        playerTransform.GetComponent<CarControleScript>().leftorright += Time.deltaTime/0.8f;
      }
      
      if (gameObject.name == "LeftPedal")
      {
        elapsedTime += Time.deltaTime;
        playerTransform.GetComponent<CarControleScript>().leftorright -= Time.deltaTime/0.8f;
      }

      if (!(playerTransform.GetComponent<CarControleScript>().leftorright <= 1))  playerTransform.GetComponent<CarControleScript>().leftorright =  1;
      if (!(playerTransform.GetComponent<CarControleScript>().leftorright >= -1)) playerTransform.GetComponent<CarControleScript>().leftorright = -1;
    }
    
    if (touchState == TouchState.Ended)
    {
      if (gameObject.name == "GasPedal")
      {
        // Releasing the gas leaves amountofGas at 1, the same value releasing the brake writes.
        playerTransform.GetComponent<CarControleScript>().amountofGas = 1;
      }
      
      if (gameObject.name == "BreakPedal")
      {
        playerTransform.GetComponent<CarControleScript>().amountofGas = 1;
        // The penalty is three coins per held second. A 2.4-second hold flashes "-7" (7.2 rounded)
        // and subtracts 7.2 before the int cast truncates, so 20 coins become 12; the total is
        // floored at 0.
        ScoreFlash.Instance.PushLocal("-" + Mathf.Round(elapsedTime*3));
        playerTransform.GetComponent<CarControleScript>().goldCoins = (int)(playerTransform.GetComponent<CarControleScript>().goldCoins - elapsedTime*3);
        if(playerTransform.GetComponent<CarControleScript>().goldCoins < 0)
          playerTransform.GetComponent<CarControleScript>().goldCoins = 0;
        elapsedTime = 0;
      }
      
      if (gameObject.name == "RightPedal")
      {
        // Releasing either steering button snaps steering back to 0 at once.
        playerTransform.GetComponent<CarControleScript>().leftorright = 0;
        elapsedTime = 0;
      }
      
      if (gameObject.name == "LeftPedal")
      {
        playerTransform.GetComponent<CarControleScript>().leftorright = 0;
        elapsedTime = 0;
      }
    }
  }
  
  
  void Update() {
    // The state is rebuilt every frame and stays Idle unless a touch lands on the button.
    touchState = TouchState.Idle;
    for (int i = 0; i < Input.touchCount; i++) {
      Touch touch = Input.GetTouch(i);
      // HitTest takes screen pixels, the same space as Touch.position.
      if (button.HitTest(touch.position)) {
      	if (fingerLatched) 
        {
          // While latched, only the latched finger changes the state; touches from other fingers
          // on the button leave it Idle.
          if (touch.fingerId == latchedId) {
            if (touch.position == latchedPosition)
              touchState = TouchState.Stationary;
            else
              {
                touchState = TouchState.Moving;
                // Storing the new position makes the next unchanged frame report Stationary.
                latchedPosition = touch.position;
              }
          }
        } 
        else 
        {
          // The first touch found on the button is latched; later touches in the same loop go
          // through the latched branch.
          latchFinger(touch);
          touchState = TouchState.Began;
        }
      }
    }
    
    // Ended is assigned after unLatch because unLatch resets the state to Idle.
    if (touchState == TouchState.Idle && fingerLatched) {
      unLatch();
      touchState = TouchState.Ended;
    }

    // Idle frames skip TouchHandler entirely.
    if (touchState != TouchState.Idle) TouchHandler();
  }

  public void latchFinger(Touch touch) {
    fingerLatched = true;
    latchedId = touch.fingerId;
    latchedPosition = touch.position;
  }
  
  public void unLatch() {
    fingerLatched = false;
    latchedId = -1;
    latchedPosition = Vector2.zero;
    touchState = TouchState.Idle;
  }


}
