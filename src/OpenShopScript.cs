/*
 * Opens or closes a MenuManager from a touch button, pausing the game while the menu is shown. It
 * uses the same per-frame finger latching as the pedal buttons. Awake starts the menu closed and
 * disabled. A Began touch on an object named OpenMainMenu calls OpenCloseMenu, which branches on
 * mainmenu.enabled: on opening it shows a Chartboost interstitial and sets Time.timeScale to 0,
 * and on closing it sets it back to 1. Update does nothing while a Chartboost impression is
 * visible.
 */
using UnityEngine;

[System.Serializable]
public class OpenShopScript : MonoBehaviour {
  
 private bool fingerLatched;
  private int latchedId;
  private Vector2 latchedPosition;
  private GUITexture button;
  
  private TouchState touchState;
  
  public static Transform playerTransform;
  
  private float virtualWidth = 1107;
  private float virtualHeight = 600;
  
  public MenuManager mainmenu;
  public MenuWindow MenuObject;
  
  public float duration = 0.75f;
  public float elapsedTime;
  
  void Start () {
    // Caches an interstitial at the default location so a later show call has one ready.
    ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default);
  	GUITexture gt = GetComponent<GUITexture>();
    if (!gt) return;
    button = gt;
    fingerLatched = false;
    latchedId = -1;
    touchState = TouchState.Idle;
    latchedPosition = Vector2.zero;
    
    // Only an object named OpenMenu is moved, to 0.85 across and 0.15 up in viewport space.
    if (gameObject.name == "OpenMenu")
    {
      transform.position = Vector3.zero;
      Vector3 position = transform.position; position.x = 0.85f; transform.position = position;
      position = transform.position; position.y = 0.15f; transform.position = position;
    }
    
    transform.localScale = Vector3.zero;
    playerTransform = GameObject.Find("datsun_no_bg").transform;
    ResizeGUITexture(Screen.width/virtualWidth, Screen.width/virtualWidth);
    
  }
  
  public void ResizeGUITexture(float widthScale, float heightScale){
		Rect temp = guiTexture.pixelInset;
		temp.width = temp.width * widthScale;
		temp.height = temp.height * heightScale;
		temp.x = -temp.width / 2;
		temp.y = -temp.height/2 ;
		guiTexture.pixelInset = temp;
  }
  
  void Awake(){
  	// Awake runs before Start, so the menu is closed and disabled before any touch is handled.
  	mainmenu.SetAction(Action.close_MenuManager);
  	mainmenu.enabled = false;
  }
  
  public void OpenCloseMenu(){
  	// Only the opening branch changes mainmenu.enabled; the closing branch sends the close action
  	// and restores time.
  	if(mainmenu.enabled){
  		mainmenu.SetAction(Action.close_MenuManager);
  		Time.timeScale = 1;
  	}else{
  		ChartboostSDK.Chartboost.cacheInterstitial(ChartboostSDK.CBLocation.Default);
    	ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.Default);
  		mainmenu.enabled = true;
  		// Sends GoToWindow with index 0 to MenuObject.
  		MenuObject.SetAction(Action.GoToWindow, 0);
  		// A time scale of 0 stops time-scaled motion while the menu is open.
  		Time.timeScale = 0;
  		
  	}
  }
  
  public void TouchHandler() {
    if (touchState == TouchState.Began)
    { 
      // Only Began acts, so a held or released finger does not toggle the menu again.
      if (gameObject.name == "OpenMainMenu"){
      	OpenCloseMenu();
      }
    }
  }
  
  
  void Update() {
  	//Check if chartboost is showing, if it is, do nothing
  	if(ChartboostSDK.Chartboost.isImpressionVisible()){return;}
    // The early return above leaves the latch fields untouched until the ad closes.
    touchState = TouchState.Idle;
    for (int i = 0; i < Input.touchCount; i++) {
      Touch touch = Input.GetTouch(i);
      if (button.HitTest(touch.position)) {
      	if (fingerLatched) 
        {
          if (touch.fingerId == latchedId) {
            if (touch.position == latchedPosition)
              touchState = TouchState.Stationary;
            else
              {
                touchState = TouchState.Moving;
                latchedPosition = touch.position;
              }
          }
        } 
        else 
        {
          latchFinger(touch);
          touchState = TouchState.Began;
        }
      }
    }
    
    if (touchState == TouchState.Idle && fingerLatched) {
      unLatch();
      touchState = TouchState.Ended;
    }

    if (touchState != TouchState.Idle) TouchHandler();
  }

  public void latchFinger(Touch touch) {
    fingerLatched = true;
    latchedId = touch.fingerId;
    latchedPosition = touch.position;
  }
  
  /// <summary>
  /// This version leaves touchState alone; Update assigns Ended right after the call.
  /// </summary>
  public void unLatch() {
    fingerLatched = false;
    latchedId = -1;
    latchedPosition = Vector2.zero;
  }
}
