/*
 * Draws the texture loaded as ratti4 and rotates it with the car's steering. Start resizes the
 * attached GUITexture and reads its screen rect, then computes a draw rectangle and its centre
 * pivot using a 1107 by 696 design size. OnGUI rotates the GUI matrix around that pivot by four
 * times currentSteerAngle, clamped to plus or minus 45, and restores the matrix after drawing.
 */
using System;
using UnityEngine;

[Serializable]
public class RattiScript : MonoBehaviour
{
    public float xpos;

    public int scaledWidth;

    public int scaledHeight;

    public float imageRatio;

    public int originalWidth;

    public int originalHeight;

    public float screenRatio;

    /// <summary>
    /// Static, so all instances share it; Start overwrites it with the resized GUITexture's screen
    /// size.
    /// </summary>
    [NonSerialized] private static Vector2 size = new Vector2(433f, 363f);

    private float virtualWidth;

    private float virtualHeight;

    private Matrix4x4 guiMatrix;

    public Texture myRotatingTexture;

    public GameObject targetObj;

    public CarControleScript targetScript;

    public float xsize;

    public float ysize;

    public Rect rect;

    public Vector2 pos;

    public Vector2 pivot;

    public Rect origrect;

    public GameObject car;

    public RattiScript()
    {
        virtualWidth = 1107f;
        virtualHeight = 696f;
        pos = new Vector2(0f, 0f);
    }

    public virtual void Start()
    {
        targetObj = GameObject.Find("datsun_no_bg");
        targetScript = (CarControleScript) (targetObj.GetComponent(typeof(CarControleScript)));
        var scaling = new Vector3(Screen.width / virtualWidth, Screen.height / virtualHeight, 1f);
        guiMatrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scaling);
        myRotatingTexture = (Texture) (Resources.Load("ratti4"));
        ResizeGUITexture(Screen.width / virtualWidth, Screen.width / virtualWidth);
        origrect = guiTexture.GetScreenRect();
        size.x = origrect.width;
        size.y = origrect.height;
        xsize = (size.x / 1114f) * Screen.width;
        ysize = (size.y / virtualHeight) * Screen.height;
        // The left edge sits a third of xsize left of the screen centre.
        origrect.x = (Screen.width / 2) - (xsize / 3f);
        origrect.y = (-0.15517241f) * Screen.height;
        origrect.width = (xsize / 1114f) * Screen.width;
        origrect.height = (ysize / virtualHeight) * Screen.height;
        pos = new Vector2(origrect.x, origrect.y);
        // GUI y runs downward: origrect.y (about -0.155 screen heights) plus Screen.height, minus
        // 0.0216 heights, gives about 494 on a 600-pixel screen (600 - 93.1 - 12.9). The rect
        // keeps the texture's own size.
        rect = new Rect(origrect.x, (origrect.y + Screen.height) - (0.021551725f * Screen.height), size.x, size.y);
        // The pivot is the rect's centre, so the texture spins in place.
        pivot = new Vector2(rect.xMin + ((rect.width) * 0.5f), rect.yMin + ((rect.height) * 0.5f));
        xsize = (size.x / virtualWidth) * Screen.width;
        ysize = (size.y / virtualHeight) * Screen.height;
    }

    public virtual void OnGUI()
    {
        // A steer angle of 15 gives 60, which is clamped to 45.
        var angle = targetScript.currentSteerAngle * 4;
        if (!(angle <= 45)) {
            angle = 45;
        }

        if (!(angle >= -45)) {
            angle = -45;
        }

        // RotateAroundPivot changes GUI.matrix, so it is saved and restored to keep later GUI
        // drawing unrotated.
        var savematrix = GUI.matrix;
        GUIUtility.RotateAroundPivot(angle, pivot);
        GUI.depth = 1000;
        GUI.DrawTexture(rect, myRotatingTexture);
        GUI.matrix = savematrix;
    }

    public virtual void Update()
    {
    }

    public virtual void ResizeGUITexture(float widthScale, float heightScale)
    {
        var inset = guiTexture.pixelInset;
        inset.width = inset.width * widthScale;
        inset.height = inset.height * heightScale;
        inset.x = -inset.width / 2f;
        inset.y = -inset.height / 2f;
        guiTexture.pixelInset = inset;
    }

    /// <summary>
    /// Fits the texture to an eighth of the screen on its limiting axis and pins it 10 pixels from
    /// the left and bottom; a 2:1 image on a 1.78 screen is the wider, so its width becomes
    /// Screen.width / 8.
    /// </summary>
    public virtual void ScaleImage()
    {
        originalWidth = guiTexture.texture.width;
        originalHeight = guiTexture.texture.height;
        screenRatio = (float) Screen.width / Screen.height;
        imageRatio = (float) originalWidth / originalHeight;
        if (!(imageRatio > screenRatio)) {
            scaledHeight = Screen.height / 8;
            scaledWidth = (int) (scaledHeight * imageRatio);
        } else {
            scaledWidth = Screen.width / 8;
            scaledHeight = (int) (scaledWidth / imageRatio);
        }

        xpos = 10;
        transform.position = Vector3.zero;
        // With zero scale, the GUITexture takes its size from pixelInset alone.
        transform.localScale = Vector3.zero;
        guiTexture.pixelInset = new Rect(xpos, Screen.height - scaledHeight - 10, scaledWidth, scaledHeight);
    }
}
