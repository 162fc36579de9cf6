/*
 * Turns a GUITexture into a button that toggles all game audio and saves the choice under the
 * PlayerPrefs key sounds. Start restores the saved state (default on), sets the matching texture
 * and AudioListener volume, and resizes the button. Update tracks one latched finger through
 * TouchState and calls TouchHandler, which toggles only on Began, so a held finger flips the sound
 * once.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundOnOffScript : MonoBehaviour
{
    /// <summary>
    /// Static, so every instance shares the sound state; 0 means off and any other value means on.
    /// </summary>
    [NonSerialized] private static int soundson = 1;

    /// <summary>
    /// Together with latchedId and latchedPosition, this records the finger that first touched the
    /// button; latchedId is -1 when no finger is latched.
    /// </summary>
    private bool fingerLatched;

    private int latchedId;

    private Vector2 latchedPosition;

    private GUITexture button;

    private TouchState touchState;

    [NonSerialized] public static Transform playerTransform;

    private float virtualWidth;

    private float virtualHeight;

    public Texture SoundOnTexture;

    public Texture SoundOffTexture;

    public SoundOnOffScript()
    {
        virtualWidth = 1107f;
        virtualHeight = 600f;
    }

    public virtual void Start()
    {
        var btn = (GUITexture) (GetComponent(typeof(GUITexture)));
        // Without a GUITexture, Start returns before textures, button or state are set.
        if (btn == null) {
            return;
        }

        SoundOnTexture = (Texture) (Resources.Load("sounds on"));
        SoundOffTexture = (Texture) (Resources.Load("sounds off"));
        soundson = PlayerPrefs.GetInt("sounds", 1);
        Debug.Log("soundson:" + soundson);
        if (soundson == 0) {
            guiTexture.texture = SoundOffTexture;
            AudioListener.volume = 0;
        } else {
            guiTexture.texture = SoundOnTexture;
            AudioListener.volume = 1;
        }

        button = btn;
        fingerLatched = false;
        latchedId = -1;
        touchState = TouchState.Idle;
        latchedPosition = Vector2.zero;
        // With zero scale, pixelInset alone sizes the GUITexture.
        transform.localScale = Vector3.zero;
        playerTransform = (GameObject.Find("datsun_no_bg")).transform;
        // The width ratio is used for both axes, so a 2214-wide screen doubles the inset.
        ResizeGUITexture(Screen.width / virtualWidth, Screen.width / virtualWidth);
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

    public virtual void Awake()
    {
    }

    /// <summary>
    /// Flips soundson, swaps the texture, sets the volume and saves the new value.
    /// </summary>
    public virtual void OpenCloseMenu()
    {
        if (soundson != 0) {
            Debug.Log("pressing soundsoff!");
            guiTexture.texture = SoundOffTexture;
            soundson = 0;
            AudioListener.volume = 0;
            PlayerPrefs.SetInt("sounds", 0);
        } else {
            Debug.Log("pressing soundsoONONO!");
            guiTexture.texture = SoundOnTexture;
            soundson = 1;
            AudioListener.volume = 1;
            PlayerPrefs.SetInt("sounds", 1);
        }
    }

    public virtual void TouchHandler()
    {
        if (touchState == TouchState.Began) {
            OpenCloseMenu();
        }
    }

    public virtual void Update()
    {
        // Reset every frame; it stays Idle if no touch is over the button.
        touchState = TouchState.Idle;
        for (var i = 0; i < Input.touchCount; i++) {
            var touch = Input.GetTouch(i);
            if (button.HitTest(touch.position)) {
                // While a finger is latched, touches from other fingers over the button leave the
                // state unchanged.
                if (fingerLatched) {
                    if (touch.fingerId == latchedId) {
                        if (touch.position == latchedPosition) {
                            touchState = TouchState.Stationary;
                        } else {
                            touchState = TouchState.Moving;
                            latchedPosition = touch.position;
                        }
                    }
                } else {
                    latchFinger(touch);
                    // Began is the only state that toggles the sound.
                    touchState = TouchState.Began;
                }
            }
        }

        // If nothing over the button reported this frame, the latch ends, so the next touch counts
        // as a new press.
        if (touchState == TouchState.Idle && fingerLatched) {
            unLatch();
            touchState = TouchState.Ended;
        }

        if (touchState != TouchState.Idle) {
            TouchHandler();
        }
    }

    public virtual void latchFinger(Touch touch)
    {
        fingerLatched = true;
        latchedId = touch.fingerId;
        latchedPosition = touch.position;
    }

    public virtual void unLatch()
    {
        fingerLatched = false;
        latchedId = -1;
        latchedPosition = Vector2.zero;
    }
}
