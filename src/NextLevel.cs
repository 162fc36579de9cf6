/*
 * Shows textTime in the attached GUIText. On the object named ScoreTexture, it also draws a
 * transparent button over its GUITexture that requests an ad video and adds 10 coins. Start scales
 * the texture and font against a 1107-pixel design width and caches the car's CarControleScript,
 * which OnGUI changes.
 */
using System;
using UnityEngine;

[Serializable]
public class NextLevel : MonoBehaviour
{
    private float startTime;

    public string textTime;

    [NonSerialized] public static Transform playerTransform;

    private float virtualWidth;

    private float virtualHeight;

    public GameObject targetObj;

    public CarControleScript carscript;

    public Texture textureButton;

    public GUITexture mytexture;

    public NextLevel()
    {
        virtualWidth = 1107f;
        virtualHeight = 600f;
    }

    public virtual void Start()
    {
        // Both axes use the width ratio, so the texture keeps its aspect; a 1107-wide screen gives
        // a factor of 2.
        ResizeGUITexture((Screen.width / virtualWidth) * 2f, (Screen.width / virtualWidth) * 2f);
        guiText.fontSize = Mathf.RoundToInt((guiText.fontSize * Screen.width) / virtualWidth);
        if ((gameObject.name) == "ScoreTexture") {
            textureButton = (Texture) Resources.Load("menu add more score");
            mytexture = (GUITexture) (gameObject.GetComponent(typeof(GUITexture)));
        }

        targetObj = GameObject.Find("datsun_no_bg");
        carscript = (CarControleScript) (targetObj.GetComponent(typeof(CarControleScript)));
    }

    public virtual void ResizeGUITexture(float widthScale, float heightScale)
    {
        // Objects without a GUITexture skip resizing.
        if (guiTexture) {
            var inset = guiTexture.pixelInset;
            inset.width = inset.width * widthScale;
            inset.height = inset.height * heightScale;
            // The inset is re-centred on the object's position after scaling.
            inset.x = -inset.width / 2f;
            inset.y = -inset.height / 2f;
            guiTexture.pixelInset = inset;
        }
    }

    public virtual void OnGUI()
    {
        guiText.text = textTime;
        if ((gameObject.name) == "ScoreTexture" && mytexture.enabled) {
            var textureRect = mytexture.GetScreenRect();
            GUI.backgroundColor = Color.clear;
            // The button is 506.4 by 169.2 pixels and centred horizontally on the texture (half
            // width 253.2), with its top 250 pixels above textureRect.y plus height.
            if (GUI.Button(new Rect((textureRect.x + ((textureRect.width) / 2)) - 253.2f, (textureRect.y + textureRect.height) - 250, 506.4f, 169.2f), textureButton)) {
                Debug.Log("button pressed to get more coins!");
                if (AdColony.IsVideoAvailable("YOUR_ADCOLONY_ZONE_ID")) {
                    Debug.Log("Play AdColony Video");
                    AdColony.ShowVideoAd("YOUR_ADCOLONY_ZONE_ID");

                    // Coins are added as soon as a video is available and has been requested.
                    carscript.goldCoins += 10;
                } else {
                    Debug.Log("Video Not Available");
                }
            }
        }
    }
}
