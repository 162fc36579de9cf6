/*
 * Draws the player's elapsed time and the best time as outlined yellow text at this GUIText's
 * screen position, with a smaller caption above. While newrecorno is 1, OnGUI counts effectTime
 * down from 2 and enlarges the font; once it drops below 0, both are reset. Update keeps the
 * GUIText's own text as whitespace. Start fills the static transforms.
 */
using UnityEngine;

[System.Serializable]
public class TimeElapsedScript : MonoBehaviour {
  private float startTime;
  public string textTime;
  
  public static Transform playerTransform;
  public static Transform road;

  private float virtualWidth = 1107;
  private float virtualHeight = 600;
  
  public int fontSize;
  
  public int myFontSize;

  public GUISkin ScoreSkin;
  
  public int newrecorno = -1;
  
  /// <summary>
  /// Static, so all instances share this countdown.
  /// </summary>
  public static float effectTime = 2;
  
  void Start () {
    ScoreSkin = (GUISkin)Resources.Load("Score GUI Skin");
	startTime = Time.time;
    playerTransform = GameObject.Find("datsun_no_bg").transform;
    road            = GameObject.Find("RoadHolder").transform;
	
	// For example, a 40-point skin font on a 1107-wide screen gives 24.
	myFontSize = Mathf.RoundToInt( ScoreSkin.label.fontSize * Screen.width / virtualWidth * 0.6f);
  }

  /// <summary>
  /// Draws the text in outColor four times, shifted left, right, up and down by half of size (1.5
  /// pixels for size 3), then once in inColor at the original rect.
  /// </summary>
  public void DrawOutline(Rect rect, string text, GUIStyle style, Color outColor, Color inColor, float size){
    float d = size * 0.5f;
    GUIStyle backup = new GUIStyle(style);
    Color tempColor = GUI.color;

    style.normal.textColor = outColor;
    GUI.color = outColor;
    rect.x -= d;
    GUI.Label(rect, text, style);
    rect.x += size;
    GUI.Label(rect, text, style);
    rect.x -= d;
    rect.y -= d;
    GUI.Label(rect, text, style);
    rect.y += size;
    GUI.Label(rect, text, style);
    rect.y -= d;
          
    style.normal.textColor = inColor;
    GUI.color = tempColor;
    GUI.Label(rect, text, style);
    // This reassigns only the parameter, so the passed style keeps inColor as its text colour.
    style = backup;
  }
	
  void OnGUI() {
    int tempsize;
    if(newrecorno == 1){
      effectTime = effectTime - Time.deltaTime;
    }
    
    if(effectTime < 0){
      newrecorno = -1;
      effectTime = 2;
    }
    
    
    GUI.skin = ScoreSkin;
	
    
	tempsize = ScoreSkin.label.fontSize;
	
	// The font grows by 15 points per second of the effect: at effectTime 1.2 it is myFontSize +
	// 12, and at rest (2) it is myFontSize.
	GUI.skin.label.fontSize = (int)(myFontSize + (2-effectTime)*15);
	
        
    Rect rect = GetComponent<GUIText>().GetScreenRect();
    
    // GetScreenRect measures y from the bottom, but GUI.Label measures from the top, so y is
    // flipped.
    rect.y = Screen.height - rect.y - rect.height;
    
    rect.width = 300;
    rect.height = 200;
           
    string bestTimeText;
    
    // A bestTime of 10000000 is shown as "n.a".
    if(CarControleScript.bestTime == 10000000)
      bestTimeText = "n.a";
    else
      bestTimeText = CarControleScript.bestTime.ToString("#.00");
    
    DrawOutline(rect, playerTransform.GetComponent<CarControleScript>().elapsedTime.ToString("#.00") + "/" + bestTimeText , ScoreSkin.label, Color.black, Color.yellow, 3);

    GUI.skin.label.fontSize = (int)(myFontSize * 0.8f);
    
    Rect shadow = rect;
    // Places the caption 23 virtual pixels above the time, scaled to the screen height.
    shadow.y -=  23 * Screen.height / virtualHeight;
    DrawOutline(shadow, "Elapsed" +" / "+ "Record" , ScoreSkin.label, Color.black, Color.yellow, 3);
    
    // Restores the skin font size saved before drawing.
    ScoreSkin.label.fontSize = tempsize;
  }
  
  
  void Update () {
    GUI.backgroundColor = Color.white;
    textTime = "     ";
    if(gameObject.name == "ShowCoins")
      textTime = "     ";
    if(gameObject.name == "StatsGuiText")
      textTime = " ";
      
    GetComponent<GUIText>().text = textTime;      
  }
}
