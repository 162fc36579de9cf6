// Stand-in for the game engine (UnityEngine): the immediate-mode GUI and screen elements. Nothing
// is drawn: what a frame puts on screen is recorded for the host (Host.labels, Host.drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ScaleMode { StretchToFill }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyle() { }
        public GUIStyle(GUIStyle other) { fontSize = other.fontSize; normal = new GUIStyleState { textColor = other.normal.textColor }; }
    }

    public class GUISkin : Object
    {
        public GUIStyle label = new GUIStyle();
    }

    public static class GUI
    {
        static GUISkin skinSet;
        static readonly GUISkin defaultSkin = new GUISkin { name = "default" };
        static readonly Stack<Vector2> groups = new Stack<Vector2>();
        static Vector2 offset;
        public static Color color = Color.white, backgroundColor = Color.white;
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static int depth;

        /// <summary>A default skin when none is set.</summary>
        public static GUISkin skin { get => skinSet ?? defaultSkin; set => skinSet = value; }

        internal static void ResetState()
        {
            skinSet = null;
            color = backgroundColor = Color.white;
            matrix = Matrix4x4.identity;
            groups.Clear();
            offset = Vector2.zero;
        }

        static Rect Place(Rect r) => new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height);

        public static void Label(Rect position, string text) => Label(position, text, skin.label);
        /// <summary>
        /// The position and style are ignored here; only the text is recorded.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) => Host.labels.Add(text);
        public static void DrawTexture(Rect position, Texture image) => DrawTexture(position, image, ScaleMode.StretchToFill);
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) => Host.drawn.Add(new Host.Drawn(image, Place(position), matrix));

        /// <summary>True when the host's mouse press of this frame falls in the button.</summary>
        public static bool Button(Rect position, Texture image)
        {
            Rect r = Place(position);
            Host.drawn.Add(new Host.Drawn(image, r, matrix));
            // This returns true on the frame the mouse is pressed over the button. Unity's
            // GUI.Button returns true when the click is released over it.
            if (!Input.GetMouseButtonDown(0)) return false;
            Vector3 m = Input.mousePosition;
            return r.Contains(matrix.inverse.MultiplyPoint(new Vector3(m.x, Screen.height - m.y, 0)));
        }

        public static void BeginGroup(Rect position)
        {
            groups.Push(offset);
            offset = new Vector2(offset.x + position.x, offset.y + position.y);
        }

        public static void EndGroup() => offset = groups.Pop();
    }

    public static class GUIUtility
    {
        public static void RotateAroundPivot(float angle, Vector2 pivot) =>
            GUI.matrix = Matrix4x4.TRS(pivot, Quaternion.identity, Vector3.one) * Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, angle), Vector3.one)
                * Matrix4x4.TRS(-(Vector3)pivot, Quaternion.identity, Vector3.one) * GUI.matrix;
    }

    public class GUIElement : Behaviour
    {
        public Rect pixelInset;

        /// <summary>The viewport position times the screen size, plus the pixel inset (pixels, origin bottom left).</summary>
        public Rect GetScreenRect()
        {
            Vector3 p = transform.position;
            return new Rect(p.x * Screen.width + pixelInset.x, p.y * Screen.height + pixelInset.y, pixelInset.width, pixelInset.height);
        }

        public bool HitTest(Vector3 screenPosition) => GetScreenRect().Contains(screenPosition);
    }

    public class GUIText : GUIElement
    {
        public string text;
        public int fontSize;
    }

    public class GUITexture : GUIElement
    {
        public Texture texture;
    }
}
