// Part of the plain stand-in for Unity's engine (UnityEngine), written for this project from the
// documented behaviour; it is not Unity's code. Immediate-mode GUI, GUIText, the on-screen keyboard,
// and the UnityEngine.UI graphics.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUIElement : Behaviour { }

    public sealed class GUIText : GUIElement
    {
        Material _material;
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public Material material
        {
            get { if (_material == null) _material = new Material(); return _material; }
            set { _material = value; }
        }
        internal override void CopyFrom(Component src, Func<object, object> map)
        {
            GUIText s = (GUIText)src; text = s.text; color = s.color; _material = s._material;
        }
    }

    public sealed class GUIStyle
    {
        public GUIStyle() { }
        public int fontSize { get; set; }
        public Font font { get; set; }
    }

    public sealed class GUISkin : ScriptableObject
    {
        public GUISkin() { }
        public GUIStyle textField { get; set; } = new GUIStyle();
    }

    public static class GUI
    {
        public static Color color { get; set; } = Color.white;
        /// <summary>What DrawTexture drew this frame, with GUI.color (cleared at the start of each Tick), GUI y from the top.</summary>
        public static readonly List<(Rect rect, Texture tex, Color color)> drawn = new List<(Rect rect, Texture tex, Color color)>();
        public static void DrawTexture(Rect position, Texture image) { drawn.Add((position, image, color)); }
        /// <summary>True when mouse button 0 went down inside the rect this frame (GUI y from the top).</summary>
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            if (!Input.GetMouseButtonDown(0)) return false;
            Vector3 m = Input.mousePosition;
            return position.Contains(m.x, Screen.height - m.y);
        }
    }

    public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1 }

    /// <summary>The device keyboard: Open makes it the current one; the host types and closes it.</summary>
    public sealed class TouchScreenKeyboard
    {
        public static TouchScreenKeyboard current { get; set; }
        public string text { get; set; } = "";
        public bool done { get; set; }
        public bool active { get; set; }
        public bool wasCanceled { get; set; }
        public static bool visible { get { return current != null && current.active; } }
        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure)
        {
            current = new TouchScreenKeyboard { text = text ?? "", active = true };
            return current;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public Color color { get { return m_Color; } set { m_Color = value; } }
    }
    public class MaskableGraphic : Graphic { }
    public class Image : MaskableGraphic { }
}
