/*
 * Draws the HUD with IMGUI and picks what to draw by GameObject name: ShowCoins shows the coin
 * count and global position, and StatsGuiText shows a damage bar and a crash banner. Start finds
 * the car and road, caches the car's CarControleScript, and scales the fonts and GUITexture
 * against a 1107 by 600 design size. Update sets barDisplay from carDamage and blanks the GUIText;
 * OnGUI draws outlined labels from the Score GUI Skin.
 */
using System;
using UnityEngine;

[Serializable]
public class TextScript : MonoBehaviour
{
    private float startTime;

    public string textTime;

    [NonSerialized] public static Transform playerTransform;

    [NonSerialized] public static Transform road;

    private GUITexture mytexture;

    private float virtualWidth;

    private float virtualHeight;

    public int fontSize;

    public Texture BGTexture;

    public Texture FGTexture;

    public Texture CarCrashTexture;

    public int myFontSize;

    public CarControleScript ccs;

    public GUISkin ScoreSkin;

    /// <summary>
    /// Fraction of the damage bar to fill: 100 damage gives 0.25.
    /// </summary>
    public float barDisplay;

    /// <summary>
    /// Grows the damage display from 1 to 1.5 once damage reaches 400.
    /// </summary>
    public float enlargeFactor;

    /// <summary>
    /// Real time of the last enlarge step; 0 means enlargement has not started.
    /// </summary>
    public float sinceStartup;

    public int prevpos;

    public TextScript()
    {
        virtualWidth = 1107f;
        virtualHeight = 600f;
        enlargeFactor = 1f;
        prevpos = 100;
    }

    public virtual void Start()
    {
        CarCrashTexture = (Texture) (Resources.Load("CARCRASHED_a"));
        BGTexture = (Texture) (Resources.Load("health3 pohja"));
        FGTexture = (Texture) (Resources.Load("health3 gradient"));
        startTime = Time.time;
        playerTransform = (GameObject.Find("datsun_no_bg")).transform;
        road = (GameObject.Find("RoadHolder")).transform;
        ccs = (CarControleScript) (playerTransform.GetComponent(typeof(CarControleScript)));
        ResizeGUITexture(Screen.width / virtualWidth, Screen.width / virtualWidth);
        // The font scales with screen width, so 20 on a 2214-wide screen becomes 40.
        guiText.fontSize = Mathf.RoundToInt((guiText.fontSize * Screen.width) / virtualWidth);
        ScoreSkin = (GUISkin) (Resources.Load("Score GUI Skin"));
        // Scaled copy of the skin's label size; OnGUI swaps it in and then restores the original.
        myFontSize = Mathf.RoundToInt((ScoreSkin.label.fontSize * Screen.width) / virtualWidth);
    }

    public virtual void ResizeGUITexture(float widthScale, float heightScale)
    {
        if (guiTexture) {
            var inset = guiTexture.pixelInset;
            inset.width = inset.width * widthScale;
            inset.height = inset.height * heightScale;
            inset.x = -inset.width / 2f;
            inset.y = -inset.height / 2f;
            guiTexture.pixelInset = inset;
        }
    }

    public virtual void ResizeTexture(float widthScale, float heightScale, Texture texture)
    {
    }

    /// <summary>
    /// Draws the text four times in outColor, shifted by half of size left, right, up and down,
    /// then once in inColor at the original spot. With size 3, the offsets are 1.5 pixels. The
    /// passed style keeps inColor as its text colour afterwards.
    /// </summary>
    public virtual void DrawOutline(Rect rect, string text, GUIStyle style, Color outColor, Color inColor, float size)
    {
        var d = size * 0.5f;
        var textStyle = new GUIStyle(style);
        var c = GUI.color;
        style.normal.textColor = outColor;
        GUI.color = outColor;
        rect.x = rect.x - d;
        GUI.Label(rect, text, style);
        rect.x = rect.x + size;
        GUI.Label(rect, text, style);
        rect.x = rect.x - d;
        rect.y = rect.y - d;
        GUI.Label(rect, text, style);
        rect.y = rect.y + size;
        GUI.Label(rect, text, style);
        rect.y = rect.y - d;
        style.normal.textColor = inColor;
        GUI.color = c;
        GUI.Label(rect, text, style);
        style = textStyle;
    }

    public virtual void OnGUI()
    {
        GUI.skin = ScoreSkin;
        // The original size is restored at the end, so the skin asset that Start reads keeps its
        // design size.
        var size = ScoreSkin.label.fontSize;
        GUI.skin.label.fontSize = myFontSize;
        if ((gameObject.name) == "ShowCoins") {
            var rect1 = guiText.GetScreenRect();
            // GetScreenRect counts y from the bottom and GUI counts it from the top: y 500 with
            // height 50 on a 600-pixel screen becomes 50.
            rect1.y = Screen.height - rect1.y - rect1.height;
            rect1.width = 450;
            rect1.height = 200;
            DrawOutline(rect1, ccs.goldCoins.ToString(), ScoreSkin.label, Color.black, Color.yellow, 3f);
            GUI.skin.label.fontSize = (int) (myFontSize / 2.5f);
            rect1.y = rect1.y - (35 * (Screen.width / virtualWidth));
            var pos = ccs.calcPosition();
            // A position of 0 hides this line.
            if (pos != 0) {
                DrawOutline(rect1, "Global position: #" + pos, ScoreSkin.label, Color.black, Color.yellow, 3f);
            }

            prevpos = pos;
        }

        if ((gameObject.name) == "StatsGuiText") {
            var rect = guiText.GetScreenRect();
            rect.y = Screen.height - rect.y - rect.height;
            rect.width = 300;
            rect.height = 200;
            // Zero damage resets the enlargement, so it can run again later.
            if (ccs.carDamage == 0) {
                enlargeFactor = 1f;
                sinceStartup = 0;
            }

            if (ccs.carDamage >= 400) {
                if (sinceStartup == 0) {
                    sinceStartup = Time.realtimeSinceStartup;
                }

                // Adds the real seconds since the last call, so the factor reaches 1.5 about half
                // a second after damage hits 400; after 0.2 s it is 1.2.
                enlargeFactor = enlargeFactor + (Time.realtimeSinceStartup - sinceStartup);
                sinceStartup = Time.realtimeSinceStartup;
                if (!(enlargeFactor <= 1.5f)) {
                    enlargeFactor = 1.5f;
                }
            }

            var lengthInPixels = Screen.width / virtualWidth * 128f * enlargeFactor;
            var hInPixels = Screen.width / virtualWidth * 44f * enlargeFactor;
            var crashWidth = Screen.width / virtualWidth * 512f * enlargeFactor;
            var crashHeight = Screen.width / virtualWidth * 128f * enlargeFactor;
            rect.width = 300 * enlargeFactor;
            rect.height = 200 * enlargeFactor;
            GUI.skin.label.fontSize = (int) (myFontSize * 0.5f);
            var rectg = rect;
            // The label sits 28 design pixels above the bar, scaled by screen height.
            rectg.y = rectg.y - ((28f * Screen.height) / virtualHeight);
            GUI.Label(rectg, "Damage:");
            DrawOutline(rectg, "Damage:", ScoreSkin.label, Color.black, Color.yellow, 3f);
            GUI.BeginGroup(rect);
            GUI.DrawTexture(new Rect(0, 0, lengthInPixels, hInPixels), BGTexture, ScaleMode.StretchToFill);
            // The inner group clips the foreground to barDisplay of the bar's length, so 0.5 shows
            // half the gradient over the background.
            GUI.BeginGroup(new Rect(0, 0, lengthInPixels * barDisplay, rect.height));
            GUI.DrawTexture(new Rect(0, 0, lengthInPixels, hInPixels), FGTexture, ScaleMode.StretchToFill);
            GUI.EndGroup();
            GUI.EndGroup();
            if (ccs.carDamage >= 400) {
                rect = new Rect(0, 0, Screen.width, Screen.height);
                GUI.BeginGroup(rect);
                {
                    // The crash banner shows only while the factor is still growing and disappears
                    // once it reaches 1.5.
                    if (!(enlargeFactor >= 1.5f)) {
                        GUI.DrawTexture(new Rect((Screen.width / 2) - (crashWidth / 2), (Screen.height / 2) - (crashHeight / 2), crashWidth, crashHeight), CarCrashTexture, ScaleMode.StretchToFill);
                    }
                }
                GUI.EndGroup();
            }
        }

        ScoreSkin.label.fontSize = size;
    }

    public virtual void Update()
    {
        // Float division lets partial damage fill part of the bar.
        barDisplay = ccs.carDamage / 400f;
        GUI.backgroundColor = Color.white;
        if ((gameObject.name) == "ShowCoins") {
            // The GUIText shows only spaces; OnGUI uses its screen rect to place the drawn labels.
            textTime = "     ";
        }

        if ((gameObject.name) == "StatsGuiText") {
            textTime = " ";
        }

        guiText.text = textTime;
    }
}
